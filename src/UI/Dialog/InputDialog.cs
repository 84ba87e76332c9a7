/*
 * Asks for one line of text in a modal dialog and returns it as a string to the page that opened
 * it. create sets the element's labels and fixed size and opens it; createBodyContent builds the
 * message, the text box and the OK and Cancel buttons. Both a text change and OK send the box's
 * text back, while closing sends null. The returnedModal flag keeps only the first of these
 * answers.
 */
namespace Autodesk.Productstream.Compass.Webserver.UI.Dialog
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using java.io;
	using java.util;
	using Autodesk.Productstream.Compass.Webserver;
	using Autodesk.Productstream.Compass.Webserver.ComInterop;
	using Autodesk.Productstream.Compass.Webserver.UI;
	using Autodesk.Productstream.Compass.Webserver.Application;
	using Autodesk.Productstream.Compass.Webserver.UI.Pages;
	
	public class InputDialog : Dialog
	{
		private static String _popupStyle = "layer";
		
		private const string Button1ID = "Button1";
		private const string Button2ID= "Button2";		
		private const string inputBoxID = "InputBoxid";
		private InputDialogElement dialogElement;
		private TextBox inputBox;
		
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			this.dialogElement=(InputDialogElement)WebElement;
		}

		/// <summary>
		/// Hook for creating Body content
		/// </summary>
		/// <param name="control">Body Control</param>
		protected override void createBodyContent(System.Web.UI.Control control) {
			base.createBodyContent(control);
			
			Table table=new Table();
			table.Style.Add("width",Unit.Percentage(100).ToString());
			TableRow row=new TableRow();
			TableCell cell=new TableCell();
			Literal title=new Literal();
			title.Text=dialogElement.Message;
			cell.Controls.Add(title);
			cell.Height=Unit.Pixel(30);
			row.Controls.Add(cell);
			table.Rows.Add(row); 
			row=new TableRow();
			cell=new TableCell();
			cell.ColumnSpan=3;
			cell.Height=Unit.Pixel(30);
			row.Cells.Add(cell);
			table.Rows.Add(row); 
			row=new TableRow();
			cell=new TableCell();
			cell.ColumnSpan=3;
			inputBox=new TextBox();
			inputBox.ID=InputDialog.inputBoxID;
			inputBox.Text=string.Empty;
			inputBox.Width=Unit.Percentage(98);
			// When the text changed, ASP.NET raises TextChanged before OK's Click, so the answer
			// comes from inputChanged and the later Click is dropped by the returnedModal guard.
			inputBox.TextChanged+=new EventHandler(this.inputChanged);
			this.FocusControl=inputBox;		
			cell.Controls.Add(inputBox);
			row.Cells.Add(cell);
			table.Rows.Add(row); 
			control.Controls.Add(table); 
			row=new TableRow();
			row.HorizontalAlign=HorizontalAlign.Right;
			row.BorderWidth=0;
			cell=new TableCell();
			row.Cells.Add(cell);
			cell=new TableCell();
			cell.BorderWidth=0;
			System.Web.UI.WebControls.Button ok = new System.Web.UI.WebControls.Button();
			ok.ID=InputDialog.Button1ID;
			ok.Width=Unit.Pixel(80);
			ok.Text=this.dialogElement.LabelOK;
			ok.Click+=new EventHandler(this.buttonClick);			
			ok.CssClass="button";			
			cell.HorizontalAlign=HorizontalAlign.Right;
			cell.Width=ok.Width;
			cell.Controls.Add(ok);
			row.Cells.Add(cell);
			cell=new TableCell();	
			System.Web.UI.HtmlControls.HtmlInputButton cancel = new System.Web.UI.HtmlControls.HtmlInputButton();	
			cancel.Style.Add("width",Unit.Pixel(80).ToString());
			cancel.ID=InputDialog.Button2ID;		
			cancel.Attributes.Add("class","button");			
			cancel.Value=this.dialogElement.LabelCancel;
			// Without a close script the cancel button gets no click action.
			String closeScript = base.GetCloseScript();
			if( closeScript != null && closeScript.Length > 0 ) {
				cancel.Attributes["onClick"] = closeScript;
			}
			cell.Width=Unit.Pixel(80);
			cell.Controls.Add(cancel);
			row.Cells.Add(cell);
			// The row goes into the base dialog's buttonBar; its first, empty cell pushes the two
			// buttons to the right.
			base.buttonBar.Controls.Add(row);
		}

		public static String create(ref RenderablePage currentPage, String title, String message, String labelOk, String labelCancel) {
			InputDialogElement element = new InputDialogElement(
				currentPage.WebElement,
				currentPage.WebUser.WebUserApplication,
				title, message, labelOk, labelCancel);
			element.Width = 500;
			element.Height = 150;
			return (String)currentPage.ModalWindowOpen(element, ref currentPage, _popupStyle);
		}

		private void inputChanged(Object sender, EventArgs e) {
			this.ReturnFromModalWindow(this.inputBox.Text, _popupStyle);
		}

		private void buttonClick(object sender, EventArgs e) {						
			this.ReturnFromModalWindow(this.inputBox.Text,  _popupStyle);
		}

		/// <summary>
		/// Answers once per dialog: the flag is set before the base call, then closeSilent closes
		/// the window.
		/// </summary>
		public override void ReturnFromModalWindow(Object answer, String popupStyle) {
			if (this.returnedModal) {
				return;
			}
			this.returnedModal = true;
			base.ReturnFromModalWindow(answer, popupStyle);
			base.closeSilent(); 
		}

		/// <summary>
		/// Once an answer has been sent, closing does nothing. Otherwise null is returned before
		/// the base close runs, so create yields null on cancel.
		/// </summary>
		protected override void closeWindow(Object sender, EventArgs e) {
			if (this.returnedModal) {
				return;
			}
			base.ReturnFromModalWindow(null, _popupStyle);
			base.closeWindow(sender, e); 
		}
	}
}
