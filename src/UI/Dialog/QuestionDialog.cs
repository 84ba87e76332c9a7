/*
 * Shows a modal question with up to three caller-labelled buttons and returns which one was
 * pressed as a UI_ASKQ_ENUM value. create builds and sizes a QuestionDialogElement and opens it.
 * OnInit keeps the cast element, and createBodyContent places the question in the body and the
 * buttons in the base class's button bar. Each button handler reports its position and then
 * closes; closing the window reports ASKQ_Close.
 */
namespace Autodesk.Productstream.Compass.Webserver.UI.Dialog
{
	using System;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Compass2000Server;
	using Autodesk.Productstream.Compass;
	using Autodesk.Productstream.Compass.Webserver.Application;
	using Autodesk.Productstream.Compass.Webserver.ComInterop;
	using Autodesk.Productstream.Compass.Webserver.UI.Controls;
	using Autodesk.Productstream.Compass.Webserver.UI.Pages;
	/// <summary>
	/// Summary description for QuestionDialog.
	/// </summary>
	public class QuestionDialog : Dialog
	{
		private QuestionDialogElement questionElement;
		/// <summary>
		/// Same popup style as the message dialog, used both to open the window and in every
		/// ReturnFromModalWindow call here.
		/// </summary>
		static string _popupStyle = "uplayer";

		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			questionElement = (QuestionDialogElement)WebElement;
		}

		protected override void createBodyContent(System.Web.UI.Control control)
		{
			base.createBodyContent (control);

			Table elementTable = new Table();
			TableRow topRow = new TableRow();
			topRow.CssClass = "firstrow";
			TableRow bottomRow = new TableRow();
			bottomRow.HorizontalAlign = HorizontalAlign.Right;

			elementTable.Rows.Add(topRow);

			TableCell cell = new TableCell();

			cell.ColumnSpan = 3;
			cell.HorizontalAlign = HorizontalAlign.Right;
			cell.BorderWidth = Unit.Pixel(0);

			Button button1 = new Button();
			button1.CssClass = "button";
			// The first button is always built, even when Label1 is empty.
			button1.Text  = questionElement.Label1;
			button1.Click += new EventHandler(buttonClick1);
			button1.Width = Unit.Pixel(80);
			cell.Controls.Add(button1);

			bottomRow.Cells.Add(cell);

			//Only draw second button if label is declared
			if (!string.IsNullOrEmpty(questionElement.Label2))
			{
				// Buttons two and three are skipped for null or empty labels, so ASKQ_Second or
				// ASKQ_Third can only come back when that label was given.
				Button button2 = new Button();
				button2.CssClass = "button";
				button2.Text  = questionElement.Label2;
				button2.Click += new EventHandler(buttonClick2);
				button2.Width = Unit.Pixel(80);
				cell.Controls.Add(button2);
			}

			//Only draw third button if label is declared
			if (!string.IsNullOrEmpty(questionElement.Label3))
			{
				Button button3 = new Button();
				button3.CssClass = "button";
				button3.Text  = questionElement.Label3;
				button3.Click += new EventHandler(buttonClick3);
				button3.Width = Unit.Pixel(80);
				cell.Controls.Add(button3);
				bottomRow.Cells.Add(cell);
			}

			buttonBar.Rows.Add(bottomRow);

			Literal question = new Literal();
			// Literal emits the question text unencoded, so markup in it is rendered.
			question.Text = questionElement.Question;
			cell = new TableCell();
			cell.Controls.Add(question);
			topRow.Cells.Add(cell);

			elementTable.Width  = Unit.Percentage(100);
			elementTable.Height = Unit.Percentage(100);
			// The element's CellSpacing becomes the CSS border-spacing in pixels.
			elementTable.Style["border-spacing"] = Unit.Pixel(questionElement.CellSpacing).ToString();
			
			control.Controls.Add(elementTable);

		}

		public static UI_ASKQ_ENUM create(ref RenderablePage currentPage, string title, string text, string label1, string label2, string label3)
		{
			QuestionDialogElement webElement = new QuestionDialogElement(currentPage.WebElement, currentPage.WebUser.WebUserApplication, title, text, label1, label2, label3);
			// The width reserves room for three button texts however many labels are set.
			// MaxTextWidth 60 and CellSpacing 4 give 180 + 20 + 80 = 280, which is used unless
			// QuestionWidth is larger.
			webElement.Width = Math.Max(webElement.QuestionWidth, 3 * webElement.MaxTextWidth + 5 * webElement.CellSpacing + 80);
			webElement.Height = 80;
		
			// The opener's result is cast to the enum, so it carries whichever value the pressed
			// button or the close reported.
			return (UI_ASKQ_ENUM)currentPage.ModalWindowOpen(webElement,ref currentPage, _popupStyle);
		}

		private void buttonClick1(object sender, System.EventArgs e)
		{
			// Reports the first position, then closes; the other two handlers follow the same
			// order.
			ReturnFromModalWindow(UI_ASKQ_ENUM.ASKQ_First, _popupStyle);
			closeSilent();
		}

		private void buttonClick2(object sender, System.EventArgs e)
		{
			ReturnFromModalWindow(UI_ASKQ_ENUM.ASKQ_Second, _popupStyle);
			closeSilent();
		}

		private void buttonClick3(object sender, System.EventArgs e)
		{
			ReturnFromModalWindow(UI_ASKQ_ENUM.ASKQ_Third, _popupStyle);
			closeSilent();
		}

		protected override void closeWindow(object sender, System.EventArgs e)
		{
			//close
			ReturnFromModalWindow(UI_ASKQ_ENUM.ASKQ_Close, _popupStyle);
			// ASKQ_Close is reported before the base class closes the window.
			base.closeWindow (sender, e);
		}
		
	}
}
