/*
 * Holds the question, a newline-separated element list and a zero-based start row for a choice
 * dialog, which loads choicedialog.aspx.
 */
using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver.Application
{
	public sealed class ChoiceDialogElement : DialogElement
	{
		public string Question;
		public string ElementList;
		/// <summary>
		/// ChoiceDialog writes the grid's current selection back here, so this field also carries
		/// the answer.
		/// </summary>
		public int StartElement;


		public ChoiceDialogElement(WebElement creatingElement, WebUserApplication application, string title, string question, string elementList, int startElement)
			: base(creatingElement, "ChoiceDialog", application, title)
		{
			Question = question;
			ElementList = elementList;
			StartElement = startElement;
			PageName = "choicedialog.aspx";
		}
	}
}
