using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver.Application
{
	/// <summary>
	/// DialogElement less object (Element) to initiate a Info Dialog
	/// </summary>
	public sealed class InfoDialogElement : DialogElement
	{
		/// <summary>
		/// Folder and record shown by the info page. Both are cleared on dispose, after the base
		/// dispose runs.
		/// </summary>
		public WebFolder infoFolder;
		public WebRecord infoRecord;

		public InfoDialogElement(WebElement creatingElement, WebUserApplication application, WebFolder folder, WebRecord record)
			: base(creatingElement, "InfoPage", application, " ") // some title space needed since title is set on client an modification does not happen until reload
		{
			infoFolder = folder;
			infoRecord = record;
			PageName = "infodialog.aspx";
		}

		protected override void OnDispose()
		{
			base.OnDispose ();
			infoFolder = null;
			infoRecord = null;
		}
	}
}
