/*
 * Holds the message text and an integer type for a message dialog with the given title, which
 * loads messagedialog.aspx.
 */
using System;
using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver.Application
{
	/// <summary>
	/// DialogElement less object (Element) to initiate a Message Dialog
	/// </summary>
	public sealed class MessageDialogElement : DialogElement
	{
		public System.String Message;
		/// <summary>
		/// Stored as passed; nothing in this class interprets it.
		/// </summary>
		public int Type;

		public MessageDialogElement(WebElement creatingElement, WebUserApplication application, System.String title, System.String message, int type)
			: base(creatingElement, "MessageDialog", application, title)
		{
			Message = message;
			Type = type;
			PageName = "messagedialog.aspx";
		}
	}
}
