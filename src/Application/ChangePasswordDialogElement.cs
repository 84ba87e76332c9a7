using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver.Application
{
	/// <summary>
	/// DialogElement less object (Element) to initiate a ChangePassword Dialog
	/// </summary>
	public sealed class ChangePasswordDialogElement : DialogElement
	{
        /// <summary>
        /// Upper bound for a new password. The lower bound is set per instance in
        /// MinPasswordLength.
        /// </summary>
        public const int MaxPasswordLength = 80; 
		public WebFolder infoFolder;
		public WebRecord infoRecord;
		public int MinPasswordLength;

		/// <summary>
		/// MinPasswordLength is not set here and stays 0 until it is assigned.
		/// </summary>
		public ChangePasswordDialogElement(WebElement creatingElement, WebUserApplication application, WebFolder folder, WebRecord record)
			: base(creatingElement, "ChangePassword", application, " ") // some title space needed since title is set on client an modification does not happen until reload
		{
			infoFolder = folder;
			infoRecord = record;
			PageName = "changepassword.aspx";
		}

		/// <summary>
		/// The folder that the dialog works in.
		/// </summary>
		public override WebFolder Folder
		{
			get { return infoFolder; }
		}

		/// <summary>
		/// Drops the folder and record references after the base dispose runs.
		/// </summary>
		protected override void OnDispose()
		{
			base.OnDispose ();
			infoFolder = null;
			infoRecord = null;
		}
	}
}
