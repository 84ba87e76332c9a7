/*
 * Holds the settings for a file upload dialog and normalizes the file extension before the dialog
 * loads upload/filedialog.aspx.
 */
using System;
using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver.Application
{
	/// <summary>
	/// DialogElement less object (Element) to initiate a file upload Dialog.
	/// </summary>
	public sealed class FileDialogElement : DialogElement
	{		
		public string DialogName;
		public string Message;
		public string Path;
		public string Extension;
		public Compass2000Server.UI_FILE_DIALOG_FLAG Flags;

		public FileDialogElement(WebElement creatingElement, WebUserApplication application, string name, string msg, string path, string ext, Compass2000Server.UI_FILE_DIALOG_FLAG flags)
			: base(creatingElement, "FileDialog", application, "")
		{
			DialogName = name;
			// Only an exact match of the zip-open flag forces ".ZIP". Otherwise a missing dot is
			// added and the result is stored uppercased, so "txt" becomes ".TXT". ext must be
			// non-null unless that flag is set.
			if (flags == Compass2000Server.UI_FILE_DIALOG_FLAG.UI_FILE_OPEN_ZIP ) {
				ext = ".ZIP";
			} 
			else if (!ext.StartsWith(".")) {
				ext = "." + ext;
			}
			Message = msg;
			Path = path;
            Extension = ext.ToUpper();
			Flags = flags;

			PageName = "upload/filedialog.aspx";
		}
	}
}
