/*
 * Holds the message and the OK and Cancel button labels for an input dialog with the given title,
 * which loads inputdialog.aspx.
 */
using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver.Application
{
	public sealed class InputDialogElement : DialogElement
	{
		public string Message;
		public string LabelOK;
		public string LabelCancel;

		public InputDialogElement(WebElement creatingElement, WebUserApplication application, string title, string message, string labelOk, string labelCancel) : base(creatingElement, "InputDialog", application, title)
		{
			Message = message;
			LabelOK = labelOk;
			LabelCancel = labelCancel;
			PageName = "inputdialog.aspx";
		}
	}
}
