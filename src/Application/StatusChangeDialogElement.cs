using System;
using Autodesk.Productstream.Compass.Webserver.ComInterop;
using Autodesk.Productstream.Compass.Webserver.Application;

namespace Autodesk.Productstream.Compass.Webserver.Application
{
	/// <summary>
	/// DialogElement to show a status Diag
	/// </summary>
	public sealed class StatusChangeDialogElement : DialogElement
	{
		/// <summary>
		/// Record whose substitutions supply the status texts, icons and UID lists for the dialog.
		/// </summary>
		public WebRecord StatusRecord;

		/// <summary>
		/// Create new change status dialog element 
		/// </summary>
		public StatusChangeDialogElement(WebElement creatingElement, WebUserApplication application, System.String title, WebRecord record)
			: base(creatingElement, "StatusChangeDialog", application, title)
		{
						StatusRecord= record;
			// Must match the page that hosts StatusChangeDialog.
			PageName = "StatusChangeDialog.aspx";
		}
	}
}
