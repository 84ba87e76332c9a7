/*
 * Shows a modal password-change form and hands the outcome back to the page that opened it. create
 * builds the element with a fixed size and the minimum length, then opens it through
 * ModalWindowOpen. OnInit recovers that element, and createBodyContent builds the form and wires
 * OK to submitButton_Click. Each result is an object array passed to ReturnFromModalWindow with
 * the same "layer" style. Its first item is the new password's length, or 0 with a message as
 * fourth item when a check fails, -1 on close, and -2 when a non-empty new password comes with an
 * old one longer than MaxPasswordLength.
 */
namespace Autodesk.Productstream.Compass.Webserver.UI.Dialog
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;	
	using Autodesk.Productstream.Compass.Webserver.ComInterop;
	using Autodesk.Productstream.Compass.Webserver.Application;
	using Autodesk.Productstream.Compass.Webserver.UI.Pages;

	/// <summary>
	/// This class describes the Change PassWord Dialog
	/// </summary>
	public class ChangePasswordDialog : Dialog
	{
		/// <summary>
		/// Set in OnInit from WebElement; carries MinPasswordLength into both the form text and the
		/// length check.
		/// </summary>
		private ChangePasswordDialogElement element;
		protected Button submitButton = new Button();
		protected HtmlInputButton cancelButton = new HtmlInputButton();
		protected Label oldPasswordLabel = new Label();
		protected Label newPasswordLabel = new Label();
		protected Label newPasswordConfirmLabel = new Label();
		protected Label messageText = new Label();
		protected TextBox oldPassword = new TextBox();
		protected TextBox newPassword = new TextBox();
		protected TextBox newPasswordConfirm = new TextBox();
		/// <summary>
		/// Passed both to ModalWindowOpen and to each ReturnFromModalWindow call in this class.
		/// </summary>
		private static string _popupStyle = "layer";

		/// <summary>
		/// Returns whatever array the submit or close handler passed back. With minPasswordLength 0
		/// the hint is left out of the form and the minimum check never fails.
		/// </summary>
		public static object[] create(ref RenderablePage currentPage, WebFolder folder, WebRecord record, int minPasswordLength)
		{
			ChangePasswordDialogElement element = new ChangePasswordDialogElement(
				currentPage.WebElement,
				currentPage.WebUser.WebUserApplication,				
				folder,
				record);
			element.Width = 435;
			element.Height = 167;
			element.MinPasswordLength = minPasswordLength;
			return (object[])currentPage.ModalWindowOpen(element, ref currentPage, _popupStyle);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// Cast back to the element type that create passed in; createBodyContent and
			// submitButton_Click both read it.
			this.element = (ChangePasswordDialogElement)this.WebElement;
		}

		/// <summary>
		/// Runs the checks in a fixed order and stops at the first failure: old password,
		/// confirmation, difference from old, minimum length, maximum length. Each failure returns
		/// {0, null, null, message} without calling closeSilent; success returns {length, new, old}
		/// and then calls closeSilent.
		/// </summary>
		private void submitButton_Click(object sender, System.EventArgs e)
		{			
			string newPwd = this.newPassword.Text;
			string oldPwd = this.oldPassword.Text;
			// The old password reaches the substitution expression as a variable, so its text is
			// hashed as typed and never read as expression code.
			WebUser.SetEnv("typedOldPWD", oldPwd);
			string pwdCompString = "#(==mkPassWord(\"$typedOldPWD\"))";
			string unicodePwdCompString = "#(==mkUnicodePassWord(\"$typedOldPWD\"))";

			//Check old password
			string cipherPwd = WebUser.GetEnv("oldCipherPWD");
			string oldComplete = string.Empty;

			// A stored cipher whose first character is "U" is checked with the mkUnicodePassWord
			// expression; an empty cipher or any other first character uses mkPassWord.
			if((cipherPwd != string.Empty) && (cipherPwd.Substring(0,1) == "U"))
			{
				oldComplete = WebUser.Substitute(unicodePwdCompString);
			}
			else
			{
				oldComplete = WebUser.Substitute(pwdCompString);
			}		
			// Cleared right after the substitution so the typed old password is not kept in the
			// user environment.
			WebUser.SetEnv("typedOldPWD", string.Empty);

			// Different to old password?			
			if (oldComplete != cipherPwd)
			{
				// A typed old password whose result differs from the stored cipher ends here,
				// before the new password is looked at.
				string oldNotCorrectMsg = WebUser.Substitute("#TxPWD5006");
				ReturnFromModalWindow (new Object[]{0, null, null, oldNotCorrectMsg}, _popupStyle);
				return;
			}

			// New password and new password confirmed is the same
			if(newPasswordConfirm.Text != newPwd)
			{
				string notTheSameMsg = WebUser.Substitute("#TxPWD5007");
				ReturnFromModalWindow (new Object[]{0, null, null, notTheSameMsg}, _popupStyle);
				return ;
			}

			// new password must be different
			if(newPwd == oldPwd)
			{				
				// This message is read through getText, and its @(\n) markers are turned into HTML
				// line breaks.
				string samePasswordMsg = GlobalFunctions.getText("#TxPWD5110", WebUser, false);
				samePasswordMsg = samePasswordMsg.Replace("@(\\n)","<br>");
				ReturnFromModalWindow(new Object[]{0, null, null, samePasswordMsg}, _popupStyle) ;
				return ;
			}

			// New password minimum length check
			if(newPwd.Length < element.MinPasswordLength)
			{
				string tooShortMsg = WebUser.Substitute("#TxPWD5111");
				// Example: with MinPasswordLength 8 and a new password of 5 characters,
				// $passwordLen in the message becomes "8".
				tooShortMsg = tooShortMsg.Replace("$passwordLen", element.MinPasswordLength.ToString());
				ReturnFromModalWindow(new Object[]{0, null, null, tooShortMsg}, _popupStyle);
				return;
			}

			// New password dont exeed database maximum length
			if(newPwd.Length > ChangePasswordDialogElement.MaxPasswordLength)
			{
				string tooLongMsg = WebUser.Substitute("#TxPWD5113");
				// $MaxPWDLen in the message is replaced by the element's MaxPasswordLength.
				tooLongMsg = tooLongMsg.Replace("$MaxPWDLen", ChangePasswordDialogElement.MaxPasswordLength.ToString());
				ReturnFromModalWindow(new Object[]{0, null, null, tooLongMsg}, _popupStyle);
				return;
			}			
			
			// Return new password
			int newPasswordLength = 0;
			if(newPwd == null)
			{
				ReturnFromModalWindow(new Object[]{0, null, null}, _popupStyle);
			}
			else
			{
				newPasswordLength = newPwd.Length;
			}			
			// Example: a new password of 8 characters with an old one longer than
			// MaxPasswordLength returns {-2, new, old} instead of {8, new, old}.
			if( newPasswordLength > 0 && oldPwd != null && oldPwd.Length > 0 && oldPwd.Length > ChangePasswordDialogElement.MaxPasswordLength )
			{
				// set error code for exceeding old password length
				newPasswordLength = -2;
			}
			ReturnFromModalWindow(new Object[]{newPasswordLength, newPwd, oldPwd}, _popupStyle);
			closeSilent();			
		}

		/// <summary>
		/// Closing answers {-1, null, null} before the base class closes the window.
		/// </summary>
		protected override void  closeWindow(object sender, System.EventArgs e)
		{				
			ReturnFromModalWindow(new Object[]{-1,null,null}, _popupStyle);
			base.closeWindow(sender, e);
		}
		/// <summary>
		/// Hook for creating Body content
		/// </summary>
		/// <param name="control">Body Control</param>
		protected override void createBodyContent (System.Web.UI.Control control) 
		{
			base.createBodyContent(control);
					
			const string textAlign = "text-align" ;
			const string textRight = "right" ;

			Table t = new Table();
			TableRow row = new TableRow();
			TableCell cell = new TableCell();
			cell.ColumnSpan = 2 ;
			string msg = GlobalFunctions.substituteComplete("#TxPWD5002", null, this.Folder, WebUser);
			// The minimum length hint is appended to the intro text only when a minimum is set;
			// $passwordLen is filled in the same way as in the submit check.
			if (element.MinPasswordLength>0)
			{
				string minPasswordLength = "<br>" + GlobalFunctions.substitute("#TxPWD5111", null, this.Folder, WebUser);
				minPasswordLength = minPasswordLength.Replace("$passwordLen", this.element.MinPasswordLength.ToString());
				msg += minPasswordLength;
			}
			this.messageText.Text = msg;
			cell.Controls.Add (messageText);
			row.Cells.Add (cell);
			t.Rows.Add (row);
			// Empty row spanning both columns, leaving a gap under the message.
			row = new TableRow ();
			cell = new TableCell ();
			cell.ColumnSpan = 2;
			row.Cells.Add (cell);
			t.Rows.Add (row);
			row = new TableRow ();
			cell = new TableCell ();
			cell.Style.Add (textAlign, textRight);			
			this.oldPasswordLabel.Text = GlobalFunctions.getText("#TxPWD5003", WebUser, true);
			cell.Controls.Add (this.oldPasswordLabel);
			row.Cells.Add (cell);
			cell = new TableCell ();			
			// Each password box starts empty and in password mode; the old password box also gets
			// the focus.
			this.oldPassword.Text = string.Empty;			
			this.oldPassword.TextMode = TextBoxMode.Password ;
			this.FocusControl = this.oldPassword;
			cell.Controls.Add (this.oldPassword);
			row.Cells.Add (cell);
			t.Rows.Add (row);
			row = new TableRow ();
			cell = new TableCell ();
			cell.Style.Add (textAlign, textRight);			
			this.newPasswordLabel.Text = GlobalFunctions.getText("#TxPWD5004", WebUser, true) ;
			cell.Controls.Add (this.newPasswordLabel);
			row.Cells.Add (cell);
			cell = new TableCell ();			
			this.newPassword.Text = string.Empty;
			this.newPassword.TextMode = TextBoxMode.Password;
			cell.Controls.Add (this.newPassword);
			row.Cells.Add (cell);
			t.Rows.Add (row);
			row = new TableRow ();
			cell = new TableCell ();
			cell.Style.Add (textAlign, textRight);
			this.newPasswordConfirmLabel.Text = GlobalFunctions.getText("#TxPWD5005", WebUser, false) ;
			cell.Controls.Add (this.newPasswordConfirmLabel);
			row.Cells.Add (cell);
			cell = new TableCell ();
			this.newPasswordConfirm.Text = string.Empty;
			this.newPasswordConfirm.TextMode = TextBoxMode.Password;
			cell.Controls.Add (this.newPasswordConfirm);
			row.Cells.Add (cell);
			t.Rows.Add (row);
			row = new TableRow ();
			row.HorizontalAlign = HorizontalAlign.Right;
			row.BorderWidth = 0;
			cell = new TableCell ();
			cell.ColumnSpan = 3;
			cell.Style.Add (textAlign, textRight);
			cell.HorizontalAlign = HorizontalAlign.Right;
			cell.BorderWidth = 0;
			this.submitButton.Text = GlobalFunctions.getText("#TxGUI1415", WebUser, false) ;
			this.submitButton.ID = "OKBUTTON";
			// OK posts back to submitButton_Click; Cancel below is a plain HTML button with no
			// server handler.
			this.submitButton.Click += new System.EventHandler(this.submitButton_Click);			
			this.submitButton.CssClass="button";
			this.submitButton.Width=Unit.Pixel(80);			
			cell.Controls.Add(this.submitButton);
			this.cancelButton.Value = GlobalFunctions.getText("#TxGUI1416", WebUser, false) ;
			this.cancelButton.ID = "CANCELBUTTON";
			this.cancelButton.Style.Add("width",Unit.Pixel(80).ToString());
			this.cancelButton.Attributes.Add("class","button");
			String closeScript = base.GetCloseScript();
			// Without a close script the cancel button gets no click action at all.
			if( closeScript != null && closeScript.Length > 0 ) {
				this.cancelButton.Attributes["onClick"] = closeScript;
			}
			cell.Controls.Add(this.cancelButton);
			row.Cells.Add(cell);
			// The button row goes into the base dialog's buttonBar, not into the form table t.
			this.buttonBar.Rows.Add(row);
			control.Controls.Add(t);
		}
	}
}
