/*
 * Shows a modal message box whose buttons and default button come from a flags value laid out like
 * the Windows MessageBox constants. create sizes a MessageDialogElement from the message length
 * and opens it. createBodyContent then reads the element's Type to choose the buttons and mark one
 * as default, and places the message in a table above the button bar. Each button's click maps its
 * control ID back to a numeric result for ReturnFromModalWindow; closing the window reports
 * IDCANCEL.
 */
namespace Autodesk.Productstream.Compass.Webserver.UI.Dialog
{
	using System;
	using System.Drawing;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Autodesk.Productstream.Compass;
	using Autodesk.Productstream.Compass.Webserver.Application;
	using Autodesk.Productstream.Compass.Webserver.ComInterop;
	using Autodesk.Productstream.Compass.Webserver.UI.Controls;
	using Autodesk.Productstream.Compass.Webserver.UI.Pages;

	/// <summary>
	/// Message Dialog
	/// </summary>
	public class MessageDialog : Dialog
	{
		/// <summary>
		/// Created along with the page object and filled in createBodyContent from the element's
		/// Message.
		/// </summary>
		private System.Web.UI.WebControls.Label messagetext = new System.Web.UI.WebControls.Label();

		#region CreateDialog
		/// <summary>
		/// Create a MessageBox
		/// </summary>
		/// <param name="currentPage">Page where dialog should be invoked</param>
		/// <param name="title">Title of dialog</param>
		/// <param name="message">Message to be displayed</param>
		/// <param name="flags">UserDefine flags for button type ans MsgIcon</param>
		public static int create(ref RenderablePage currentPage, string title, string message, int flags)
		{
			MessageDialogElement webElement = new MessageDialogElement(currentPage.WebElement, currentPage.WebUser.WebUserApplication, title, message, flags);

			// Width grows with message length, and the integer math runs left to right. For
			// example, XOffset 6 and a 20-character message give 6*20*3/2 + 32 = 212.
			int calcWidth = currentPage.WebUser.XOffset * message.Length * 3/2 + defaultIconSize;
			int calcHeight = 80;

			// Wider messages are clamped to 300 pixels. Height then grows by 2*XOffset for each
			// full 300 of the unclamped width: 50 characters at XOffset 6 give 482, so the height
			// is 80 + 12*1 = 92.
			if(calcWidth>300)
			{
				calcHeight += currentPage.WebUser.XOffset * 2 * (calcWidth/300);
				calcWidth = 300;
			}
			
			webElement.Width  = calcWidth; 
			webElement.Height = calcHeight;
			// The value from ModalWindowOpen is not kept, so callers of create get 0 whichever
			// button was pressed.
			currentPage.ModalWindowOpen( webElement, ref currentPage, _popupStyle);
			return 0;
		}
		#endregion

		/// <summary>
		/// Result codes that buttonClick and closeWindow report to the opener, numbered like the
		/// Windows IDOK to IDNO values.
		/// </summary>
		const int IDABORT  = 3;
		const int IDOK     = 1;
		const int IDRETRY  = 4;
		const int IDIGNORE = 5;
		const int IDCANCEL = 2;
		const int IDYES    = 6;
		const int IDNO     = 7;

		/// <summary>
		/// These IDs are also the case labels of buttonClick's switch, so each button must keep a
		/// distinct ID.
		/// </summary>
		const string ButtonAbortID  = "ButtonAbort";
		const string ButtonOkID     = "ButtonOK";
		const string ButtonRetryID  = "ButtonRetry";
		const string ButtonIgnoreID = "ButtonIgnore";
		const string ButtonCancelID = "ButtonCancel";
		const string ButtonYesID    = "ButtonYes";
		const string ButtonNoID     = "ButtonNo";

		/// <summary>
		/// Button-set values live in the low three bits of the flags and are read with msgFlags
		/// &amp; 7; values 6 and 7 match no case and build no buttons.
		/// </summary>
		const int MB_OK               = 0;
		const int MB_OKCANCEL         = 1;
		const int MB_ABORTRETRYIGNORE = 2;
		const int MB_YESNOCANCEL      = 3;
		const int MB_YESNO            = 4;
		const int MB_RETRYCANCEL      = 5;
		/// <summary>
		/// Default-button values sit in bits 8 and 9. MB_DEFMASK (768) extracts them and equals
		/// MB_DEFBUTTON4; zero in those bits means the first button.
		/// </summary>
		const int MB_DEFMASK          = 768;
		const int MB_DEFBUTTON2       = 256;
		const int MB_DEFBUTTON3       = 512;
		const int MB_DEFBUTTON4       = 768;

		static string _popupStyle = "uplayer";
		/// <summary>
		/// Added to the computed width in create.
		/// </summary>
		const int defaultIconSize = 32; // default icon size

		/// <summary>
		/// OnInit build Custom dialogs
		/// </summary>		
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
		}

		/// <summary>
		/// build Body-Content
		/// </summary>
		/// <param name="control"></param>
		protected override void createBodyContent(System.Web.UI.Control control)
		{
			base.createBodyContent (control);
			// Cast once; the element's Type carries the flags and its Message carries the text.
			MessageDialogElement webElement = (MessageDialogElement)WebElement;

			int msgFlags   = webElement.Type;
			bool abort  = false;
			bool okay   = false;
			bool retry  = false;
			bool ignore = false;
			bool cancel = false;
			bool yes    = false;
			bool no     = false;

			//Clear out table content
			Table elementTable = new Table();
			TableRow topRow    = new TableRow();
			TableRow bottomRow = new TableRow();

			//TableCells
			TableCell messageCell = new TableCell();
			TableCell buttonsCell = new TableCell();

			#region buildButtons
			//Build buttons depending on flags

			switch(msgFlags & 7)
			{
				case MB_ABORTRETRYIGNORE:
					ignore = abort = retry = true;
					break;
				case MB_OK:
					okay = true;
					break;
				case MB_OKCANCEL:
					cancel = okay = true;
					break;
				case MB_RETRYCANCEL:
					cancel = retry = true;
					break;
				case MB_YESNO:
					no = yes = true;
					break;
				case MB_YESNOCANCEL:
					cancel = no = yes = true;
					break;
			}
			// Every button is 50 points wide, a point unit rather than pixels.
			int buttonWidth    = 50;

			// Buttons are always added in the order Abort, Retry, Ignore, OK, Yes, No, Cancel,
			// whatever the flags; the default-button index below counts in this order.
			if(abort)
			{
				Button buttonAbort = new Button();
				buttonAbort.CssClass = "button";
				buttonAbort.ID        = ButtonAbortID;
				buttonAbort.Text      = GlobalFunctions.getText("#TxGUI1620",WebUser,false);
				buttonAbort.Click    += new EventHandler(buttonClick);
				buttonAbort.Width     = Unit.Point(buttonWidth);
				buttonsCell.Controls.Add(buttonAbort);
			}
			if(retry)
			{
				Button buttonRetry = new Button ();
				buttonRetry.CssClass  = "button";
				buttonRetry.ID        = ButtonRetryID;
				buttonRetry.Text      = GlobalFunctions.getText("#TxGUI1621",WebUser,false);
				buttonRetry.Click    += new EventHandler(buttonClick);
				buttonRetry.Width     = Unit.Point(buttonWidth);
				buttonsCell.Controls.Add(buttonRetry);
			}
			if(ignore)
			{
				Button buttonIgnore = new Button();
				buttonIgnore.CssClass = "button";
				buttonIgnore.ID       = ButtonIgnoreID;
				buttonIgnore.Text     = GlobalFunctions.getText("#TxAIMS129",WebUser,false);
				buttonIgnore.Click   += new EventHandler(buttonClick);
				buttonIgnore.Width    = Unit.Point(buttonWidth);
				buttonsCell.Controls.Add(buttonIgnore);
			}
			if(okay)
			{
				Button buttonOK = new Button();
				buttonOK.CssClass     = "button";
				buttonOK.ID           = ButtonOkID;
				buttonOK.Text         = GlobalFunctions.getText("#TxGUI1415",WebUser,false);
				buttonOK.Click       += new EventHandler(buttonClick);
				buttonOK.Width        = Unit.Point(buttonWidth);
				buttonsCell.Controls.Add(buttonOK);
			}
			if(yes)
			{
				Button buttonYes = new Button();
				buttonYes.CssClass    = "button";
				buttonYes.ID          = ButtonYesID;
				buttonYes.Text        = GlobalFunctions.getText("#TxMSG1003",WebUser,false);
				buttonYes.Click      += new EventHandler(buttonClick);
				buttonYes.Width       = Unit.Point(buttonWidth);
				buttonsCell.Controls.Add(buttonYes);
			}
			if(no)
			{
				Button buttonNo = new Button();
				buttonNo.CssClass     = "button";
				buttonNo.ID           = ButtonNoID;
				buttonNo.Text         = GlobalFunctions.getText("#TxMSG1004",WebUser,false);
				buttonNo.Click       += new EventHandler(buttonClick);
				buttonNo.Width        = Unit.Point(buttonWidth);
				buttonsCell.Controls.Add(buttonNo);
			}
			if(cancel)
			{
				Button buttonCancel = new Button();
				buttonCancel.CssClass = "button";
				buttonCancel.ID       = ButtonCancelID;
				buttonCancel.Text     = GlobalFunctions.getText("#TxGUI1416",WebUser,false);
				buttonCancel.Click   += new EventHandler(buttonClick);
				buttonCancel.Width    = Unit.Point(buttonWidth);
				buttonsCell.Controls.Add(buttonCancel);
			}

			//Set default Button
			int def = 0;

			// Example: flags 3 | 256 = 259 build Yes, No and Cancel and select index 1, the No
			// button. A position past the last button falls back to index 0. With no buttons and
			// no default bits, the result is -1 and focus is skipped.
			switch(msgFlags & MB_DEFMASK)
			{
				case MB_DEFBUTTON2:
					def = (buttonsCell.Controls.Count >= 2 ? 1 : 0);
					break;
				case MB_DEFBUTTON3:
					def = (buttonsCell.Controls.Count >= 3 ? 2 : 0);
					break;
				case MB_DEFBUTTON4:
					def = (buttonsCell.Controls.Count >= 4 ? 3 : 0);
					break;
				default:
					def = (buttonsCell.Controls.Count >= 1 ? 0 : -1);
					break;
			}
			if(def>=0)
			{
				Button defButton = (Button)buttonsCell.Controls[def];
				// The default button gets tab index 1 and focus. buildTabs then gives every other
				// button index 2, so Tab reaches the default first and the rest follow in document
				// order.
				defButton.TabIndex = 1;
				FocusControl = defButton;
				buildTabs(buttonsCell.Controls,2);
			}
			#endregion

			#region buildMessage
			//Build table content
			messagetext.Text = webElement.Message;

			//Build Message
			messageCell.Style[HtmlTextWriterStyle.TextAlign] = "center";
			// The message is assigned to a Label, which renders it without HTML encoding, so
			// markup in the message takes effect.
			messageCell.Controls.Add(messagetext);
			topRow.Cells.Add(messageCell);
			// The message row takes three quarters of the table height.
			topRow.Height = Unit.Percentage(75);

			//Build buttons
			buttonsCell.ColumnSpan = 3;
			buttonsCell.HorizontalAlign = HorizontalAlign.Right;
			buttonsCell.BorderWidth = Unit.Pixel(0);
			bottomRow.Cells.Add(buttonsCell);
			#endregion

			//Assemble content
			elementTable.Controls.Add(topRow);
			// Only the message table goes into the body; the button row is placed in the base
			// class's buttonBar.
			this.buttonBar.Rows.Add(bottomRow);

			//Style table to scroll on overflow
			elementTable.Style["table-layout"] = "fixed";
			elementTable.ControlStyle.Height = Unit.Percentage(100);
			elementTable.ControlStyle.Width  = Unit.Percentage(100);
	
			control.Controls.Add(elementTable);
		}

		/// <summary>
		/// Build tabs for keyboard navigation
		/// For all items without a given TabIndex
		/// </summary>		
		private void buildTabs(System.Web.UI.ControlCollection collection, short tabIndex)
		{
			// Each child is cast to Button, so the collection may hold only buttons, as
			// buttonsCell does here. Only buttons still at TabIndex 0 are changed, which leaves
			// the default at 1.
			foreach (Button button in collection)
			{
				if(button.TabIndex == 0)
				{
					button.TabIndex = tabIndex;
				}
			}
		}

		/// <summary>
		/// Buttonclick eventhandler
		/// </summary>		
		private void buttonClick(object sender, System.EventArgs e)
		{
			Button button = (Button)sender;

			// Maps the clicked control's ID to its result code; an ID matching no case reports
			// nothing but still closes.
			switch (button.ID)
			{
				case ButtonAbortID:
					ReturnFromModalWindow(IDABORT, _popupStyle);
					break;
				case ButtonOkID: 
					ReturnFromModalWindow(IDOK, _popupStyle);
					break;
				case ButtonRetryID:
					ReturnFromModalWindow(IDRETRY, _popupStyle);
					break;
				case ButtonIgnoreID:
					ReturnFromModalWindow(IDIGNORE, _popupStyle);
					break;
				case ButtonCancelID:
					ReturnFromModalWindow(IDCANCEL, _popupStyle);
					break;
				case ButtonYesID:
					ReturnFromModalWindow(IDYES, _popupStyle);
					break;
				case ButtonNoID:
					ReturnFromModalWindow(IDNO, _popupStyle);
					break;
			}	
			// Closes the window after the result is set, on every branch.
			closeSilent();
		}
		/// <summary>
		/// Eventhandler to close the window
		/// </summary>		
		protected override void closeWindow(object sender, System.EventArgs e)
		{
			// Closing the window counts as Cancel (2).
			ReturnFromModalWindow(IDCANCEL, _popupStyle);	
			base.closeWindow (sender, e);
		}
	}
}
