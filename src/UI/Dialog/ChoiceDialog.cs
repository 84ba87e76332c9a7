/*
 * Shows a modal choice list as a one-column grid with OK and Cancel buttons and hands the chosen
 * row index back to the opener. create builds a ChoiceDialogElement and opens it as a layer popup,
 * and OnInit recovers that element. createBodyContent then builds the table, binds the rows and
 * preselects the start row. Grid selection changes are written into the element's StartElement. OK
 * defers the return to PreRender, while closeWindow returns -1.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Autodesk.Productstream.Compass.Webserver.Application;
using Autodesk.Productstream.Compass.Webserver.Configuration;
using Autodesk.Productstream.Compass.Webserver.ComInterop;
using Autodesk.Productstream.Compass.Webserver.Configuration.WebViews;
using Autodesk.Productstream.Compass.Webserver.UI.Pages;
using Autodesk.Productstream.Compass.Webserver.UI;
using Autodesk.Productstream.Compass.Webserver.UI.WebControls;

namespace Autodesk.Productstream.Compass.Webserver.UI.Dialog
{
	public class ChoiceDialog : Dialog
	{
		protected int onlyOne;

		private ChoiceDialogElement choiceElement;
		protected WebGrid grid = new WebGrid();
        private static string _popupStyle = "layer";

		/// <summary>
		/// question becomes the title, label1 the question text and label2 the item list. The value
		/// from ModalWindowOpen is cast to the int returned.
		/// </summary>
		public static int create(ref RenderablePage currentPage, string question, string label1, string label2, int startIndex)
		{
			ChoiceDialogElement el = new ChoiceDialogElement(currentPage.WebElement, currentPage.WebUser.WebUserApplication, question, label1, label2, startIndex);
			el.Width = 320;
			el.Height = 200;
			return (int)currentPage.ModalWindowOpen(el, ref currentPage, _popupStyle);
		}


		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			choiceElement = (ChoiceDialogElement)WebElement;			
		}
				
		protected override void createBodyContent(Control control)
		{
			base.createBodyContent (control);
	
			Table t = new Table();
			TableRow row = new TableRow();
			TableCell cell = new TableCell();
			cell.Text = choiceElement.Question;
			row.Cells.Add(cell);
			cell = new TableCell();
			const string Button1ID = "Button1";
			Button okButton = new Button();
			okButton.ID = Button1ID;
			okButton.Text = GlobalFunctions.getText("#TxGUI1415", WebUser, false);
			okButton.CssClass = "button";
			okButton.Click += new EventHandler(buttonOkClick);
			FocusControl = okButton;
			cell.HorizontalAlign = HorizontalAlign.Right;
			cell.Style[HtmlTextWriterStyle.Width] = Unit.Percentage(100).ToString();
			cell.Controls.Add(okButton);
			t.Rows.Add(row);
			row = new TableRow();
			row.Cells.Add(cell);
			row.Cells.Add(new TableCell());
			cell = new TableCell();
			const string Button2ID = "Button2";
			System.Web.UI.HtmlControls.HtmlInputButton cancelButton = new System.Web.UI.HtmlControls.HtmlInputButton();
			cancelButton.ID = Button2ID;
			cancelButton.Value = GlobalFunctions.getText("#TxGUI1416", WebUser, false);
			cancelButton.Attributes.Add("class", "button");
			string closeScript = GetCloseScript();
			if (closeScript != null && closeScript.Length != 0) {
                cancelButton.Attributes["onClick"] = closeScript;
			}
			cell.HorizontalAlign = HorizontalAlign.Right;
			cell.Controls.Add(cancelButton);
			row.Cells.Add(cell);
			buttonBar.Rows.Add(row);
			row = new TableRow();
			cell = new TableCell();
			string elementList = choiceElement.ElementList;
			// The last two split pieces never become rows. For example, "A\nB\nC\n\n" splits into
			// five pieces and yields rows A, B and C with indexes 0 to 2. Fewer than three pieces
			// yield no rows.
			string[] datalist = elementList.Split('\n');
			DataTable dt = new DataTable();
			string datastr = "data";
			DataColumn dc = new DataColumn(datastr);
			dt.Columns.Add(dc);
			dc = new DataColumn();
			dt.Columns.Add(dc);
			int length = datalist.Length - 2;
			for (int i = 0; i < length; i++)
			{
				dt.Rows.Add(new object[] { datalist[i], i });
			}
			BoundColumn col = new BoundColumn();
			col.DataField = datastr;
			col.DataFormatString = "{0}";	
			grid.Columns.Add(col);
			ButtonColumn column = new ButtonColumn();
			column.CommandName = "Select";
			column.Visible = false;
			grid.Columns.Add(column);
			grid.ID = "choicegrid";
			grid.ShowFooter = false;
			grid.ShowHeader = false;
			grid.SelectedIndexChanged += new EventHandler(selectedIndexChanged);
			grid.BackColor = Color.White;
			grid.Height = Unit.Percentage(100);
			grid.Width = Unit.Percentage(100);
			cell.ColumnSpan = 2;
			HtmlDiv div = new HtmlDiv();
			div.Style.Add("overflow","auto");
			// The scroll box takes the element's size, 320 by 200 when opened through create, so
			// long lists scroll inside it.
			div.Style.Add("height",choiceElement.Height.ToString());
			div.Style.Add("width",choiceElement.Width.ToString());			
			div.Controls.Add(grid);
			cell.Controls.Add(div);
			row.Cells.Add(cell);
			t.Rows.Add(row);
			control.Controls.Add(t);
			grid.Page = this;
			// With generated columns off, only the display and hidden Select columns defined above
			// are rendered.
			grid.AutoGenerateColumns = false;
			grid.DataSource = dt;
			grid.DataBind();			
			// An out-of-range start index falls back to the first row, which OK then answers.
			if (choiceElement.StartElement < grid.Items.Count) 
			{
				grid.SelectedIndex = choiceElement.StartElement;
			} 
			else 
			{
				grid.SelectedIndex = 0;
				choiceElement.StartElement = 0;
			}
		}
		
		private void buttonOkClick(object sender, EventArgs e)
		{
			// Deferring to PreRender sends back whatever StartElement holds after this postback's
			// event handling.
			PreRender += new EventHandler(returnSelectedIndex);
		}


		private void selectedIndexChanged(object sender, EventArgs e)
		{
			// Keeps StartElement in step with the grid, so it is both the value OK returns and the
			// row preselected when the body is rebuilt.
			choiceElement.StartElement = grid.SelectedIndex;
		}


		protected override void closeWindow(object sender, EventArgs e)
		{
			// -1 tells the opener nothing was chosen, distinct from any row index.
			this.ReturnFromModalWindow(-1, _popupStyle);
			base.closeWindow (sender, e);
		}

		private void returnSelectedIndex(object sender, EventArgs e)
		{
			this.ReturnFromModalWindow(choiceElement.StartElement, _popupStyle);
			closeSilent();		
		}		
	}
}
