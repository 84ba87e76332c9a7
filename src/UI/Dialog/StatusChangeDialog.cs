/*
 * Shows a record's workflow status as a grid, with the current status in the middle. Backward
 * target statuses sit on the left and forward ones on the right, and each target can be clicked to
 * change the status. create composes a title from substitution expressions on the record and opens
 * a StatusChangeDialogElement as a layer popup. OnInit recovers that element, and
 * createBodyContent adds the title, the status grid and the Cancel bar in that order. Every label,
 * icon and transition list comes from StatusRecord.Substitute. Clicking a target closes the
 * dialog, sets environment values and asks the creating element to run the status change.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Autodesk.Productstream.Compass.Webserver.Configuration.WebViews;
using Autodesk.Productstream.Compass.Webserver.Application;
using Autodesk.Productstream.Compass.Webserver.UI.Pages;
using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver.UI.Dialog
{
	public partial class StatusChangeDialog : Dialog
	{
		private StatusChangeDialogElement m_statusChangeElement;
        private static string _popupStyle = "layer";
		
		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit (e);			
			m_statusChangeElement = (StatusChangeDialogElement)WebElement;			
		}
		
		protected override void createHeadContent(Control control)
		{
			base.createHeadContent (control);
			AddStyleSheet("statuschange.css");			
		}	

		protected override void createBodyContent(Control control)
		{
			base.createBodyContent (control);
            CreateStatusChange(control);
		}

		protected override void closeWindow(object sender, EventArgs e)
		{
			// Closing hands an empty string back to the opener before the base close logic runs.
			this.ReturnFromModalWindow(string.Empty, _popupStyle);
			base.closeWindow (sender, e);
		}

		/// <summary>
		/// Builds the dialog element for a record and opens it as a modal layer. Returns 0 once
		/// the dialog has closed; its answer is not handed back.
		/// </summary>
		public static int create(ref RenderablePage currentPage, WebView webview, WebRecord record)
		{
			string desc = null;
			// The title takes the STAT130 text when the $elementCount comparison substitutes to
			// TRUE. Otherwise it uses the record type's own status change description.
			if(record.Substitute("#(==gt(\"$elementCount\",\"1\"))") == "TRUE"){
			  desc = record.Substitute("#TxSTAT129") + record.Substitute("#TxSTAT130");
			}else{
				desc = record.Substitute("#TxSTAT129") + record.Substitute("#((#(ETYPE StatusChangeDescription)))");
			}
			// The composed description becomes the dialog title.
			StatusChangeDialogElement el = new StatusChangeDialogElement(currentPage.WebElement, currentPage.WebUser.WebUserApplication, desc, record);
			el.Width = 550;
			el.Height = 500;			
			
			currentPage.ModalWindowOpen(el, ref currentPage, _popupStyle);
			return 0;
		}

		private void AddTitle(Control control)
		{
			Table t = new Table();
			t.Width = Unit.Percentage(100);
			t.HorizontalAlign = HorizontalAlign.Left;
			t.CssClass = "line";
			TableRow r = new TableRow();
			TableCell c = new TableCell();
			
			c.Attributes.Add("class", "description");
			c.Text = this.m_statusChangeElement.StatusRecord.Substitute("#TxSTAT128");
			r.Cells.Add(c);
			t.Rows.Add(r);
			control.Controls.Add(t);
			
		}

		private void AddStatus(Control control)
		{
			string[] backward = new string[0];
			// The :v0 form is only tested for emptiness before the full list is fetched, and null
			// or empty leaves no backward targets. The full list is split on single spaces, so "12
			// 15" gives two UIDs. Doubled spaces give empty entries, which render as blank cells.
			string bnodes = m_statusChangeElement.StatusRecord.Substitute("#(Statusnextuid backward:v0)");

			if(bnodes != null && bnodes != string.Empty)
				backward = m_statusChangeElement.StatusRecord.Substitute("#(Statusnextuid backward)").Split(new char[]{' '});
		
			string[] forward = new string[0];
			string fnodes = m_statusChangeElement.StatusRecord.Substitute("#(Statusnextuid forward:v0)");
			if(fnodes != null && fnodes != string.Empty)
				forward = m_statusChangeElement.StatusRecord.Substitute("#(Statusnextuid forward)").Split(new char[]{' '});

		    // The longer side sets the row count. For example, 2 backward and 3 forward targets
		    // give 3 rows, and the shorter side is padded.
		    int numRows = forward.Length > backward.Length ? forward.Length : backward.Length;

		    Table tb = new Table();
			tb.CellPadding = 0;
			tb.CellSpacing = 10;
			tb.BorderWidth = 0;
			tb.Width = Unit.Percentage(100);
			tb.Height = Unit.Percentage(100);		    			
			for(int row=0; row<numRows; row++)
			{
				string status = string.Empty;
				TableRow tr = new TableRow();
				if(backward.Length > row)
				{	
				status = backward[row];
				addStatusCell(ref tr, status, true );
				}
				else
				{	
				addStatusCell(ref tr, null, false );
				}
				// Only row 0 gets the current-status cell, spanning every row so it sits between
				// both sides. With no transitions at all, no row is built and the current status
				// is not shown.
				if(row == 0)
				{
					TableCell c = new TableCell();
					// string.Empty asks for the current status: the record's own icon and
					// description, without a clickable link.
					NewStatusButton(ref c, numRows,string.Empty);
					tr.Cells.Add( c );
				}

				if(forward.Length > row)
				{	
				status = forward[row];
				addStatusCell(ref tr, status, false );
				}
				else
				{	
				addStatusCell(ref tr, null, false );
				}

				tb.Rows.Add(tr);
			}

			control.Controls.Add(tb);

		}

        private void NewStatusButton(ref TableCell cell, int rowSpan, string currentUID)
        {
            cell.RowSpan = rowSpan;

            // A null UID leaves only the row span on an empty cell. The callers here pass
            // string.Empty or a non-empty UID.
            if (currentUID == null)
                return;

            Table tb = new Table();
            tb.CellPadding = 0;
            tb.BorderWidth = 0;
            tb.CellSpacing = 0;
            tb.Width = 100;
            tb.Height = 60;

            TableRow tr = new TableRow();
            TableCell c = new TableCell();

            // statusTd styles the current status and targetTd styles the clickable targets.
            if (currentUID == string.Empty) {
                c.CssClass = "statusTd";
            } 
            else {
                c.CssClass = "targetTd";
            }

            System.Web.UI.WebControls.Image img = new System.Web.UI.WebControls.Image();

            string icon = string.Empty;
            string desc = string.Empty, id = string.Empty;
            if (currentUID != null) {
                if (currentUID != string.Empty) {
                    icon = m_statusChangeElement.StatusRecord.Substitute("#(StatusUID " + currentUID + " Icon)");
                    desc = m_statusChangeElement.StatusRecord.Substitute("#(StatusUID " + currentUID + " Desc)");
                    // The shown id takes two substitutions: the UID's Id is looked up first, then
                    // fed into a statusdesc expression.
                    id = m_statusChangeElement.StatusRecord.Substitute("#( statusdesc: " + m_statusChangeElement.StatusRecord.Substitute("#(StatusUID " + currentUID + " Id)") + ")");
                } 
                else{
                    icon = m_statusChangeElement.StatusRecord.Substitute("#(status:icon)");
                    desc = m_statusChangeElement.StatusRecord.Substitute("#(Status:desc)");
                }

                LinkButton lb = new LinkButton();
                lb.Click += new EventHandler(changeStatus);
                // The UID serves as both ID and Text. changeStatus reads Text to learn the picked
                // status, and the ID must be unique within the page.
                lb.ID = currentUID;
                lb.Text = currentUID;

                // The icon is requested at size 16, and the description is used as the alt text.
                img.ImageUrl = Utils.getImageUrl(icon, 16, this, m_statusChangeElement.User);
                img.BorderWidth = 0;
                img.AlternateText = desc;

                Label label = new Label();

                // Targets wrap the icon in the postback link and show the looked-up id below it.
                // The current status shows a plain icon and its description.
                if (currentUID != string.Empty) {
                    lb.Controls.Add(img);
                    c.Controls.Add(lb);
                    label.Text = "<br>" + id;
                    c.Controls.Add(label);
                    // onClick == lb.click results in dblclick popups...
                    c.Attributes.Add("OnClick", "javascript:document.getElementById('" + lb.ClientID + "').click();");
                } 
                else {
                    c.Controls.Add(img);
                    label.Text = "<br>" + desc;
                    c.Controls.Add(label);
                }
            }
            tr.Cells.Add(c);
            tb.Rows.Add(tr);
            
            cell.Controls.Add(tb);
        }

		private void addStatusCell(ref TableRow row,  string currentUID, bool isBackward)
		{
			TableCell cell = null;
			
			// Forward rows put the arrow before the button, and backward rows put it after. Either
			// way the arrows stay next to the central current-status cell, and every side adds
			// exactly two cells.
			if( ! isBackward)
			{
				cell = new TableCell();
				SetArrow(ref cell, "forward.gif",currentUID);
				row.Cells.Add( cell );
			}
			cell = new TableCell();
			// Null or empty UID leaves the button cell empty, so the padded side keeps both cells.
			if(currentUID != null && currentUID != string.Empty)
			{	
			NewStatusButton(ref cell, 0, currentUID);
			}
			row.Cells.Add( cell );
			if( isBackward )
			{
				cell = new TableCell();
				SetArrow(ref cell, "backward.gif",currentUID);
				row.Cells.Add( cell );
			}
		}		

		private void CreateStatusChange(Control control)
		{
			AddTitle	(control);
			AddStatus	(control);
			AddBottom	(control);
		}

		/// <summary>
		/// Adds the bottom bar: a Cancel button that closes the dialog through the close script.
		/// </summary>
		private void AddBottom(Control control)
		{
			Table t = new Table();
			t.Width = Unit.Percentage(100);
			TableRow r = new TableRow();
			TableCell c = new TableCell();
			c.HorizontalAlign = HorizontalAlign.Right;
			System.Web.UI.HtmlControls.HtmlInputButton cancel = new System.Web.UI.HtmlControls.HtmlInputButton();
			cancel.Value = GlobalFunctions.getText("#TxGUI1416", WebUser, false);
			cancel.Attributes.Add("class", "button");
			cancel.Attributes["onClick"] = GetCloseScript();
			c.Controls.Add(cancel);
			r.Cells.Add(c);
			t.Rows.Add(r);
			control.Controls.Add(t);
		}

		private void SetArrow(ref TableCell cell, string imageName,string currentUID)
		{
			// A target's arrow cell takes 25% of the width and shows its description above the
			// arrow image. Padding cells stay empty and unsized.
			if(currentUID != null && currentUID != string.Empty)
			{	
					cell.Width = Unit.Percentage(25);

                    Label desclabel = new Label();
                    desclabel.Text = m_statusChangeElement.StatusRecord.Substitute("#(StatusUID " + currentUID + " Desc)") + "<br>";
                    desclabel.CssClass = "statustext";
                    cell.Controls.Add(desclabel);

                    System.Web.UI.WebControls.Image img = new System.Web.UI.WebControls.Image();
                    img.ImageUrl = Utils.getWebImageUrl(imageName, this);
                    cell.Controls.Add(img);
			}
		}

		private void changeStatus(object sender, EventArgs args)
		{
			// Only the link buttons built in NewStatusButton subscribe here, so lb is a LinkButton
			// whose Text holds the picked UID.
			LinkButton lb = sender as LinkButton;

			// The dialog returns and closes first. Then multiChangeStatus is set to 0 and the
			// picked UID is stored as selected_status_UID. Finally ___ChangeStatus runs on the
			// creating element with -UID:selected_status, which reads that stored value.
			this.ReturnFromModalWindow(string.Empty, _popupStyle);
			closeSilent();		
			m_statusChangeElement.StatusRecord.CallFunction("___Environment","multiChangeStatus=0",string.Empty);
			m_statusChangeElement.StatusRecord.CallFunction("___Environment","selected_status_UID=" + lb.Text,string.Empty);
			m_statusChangeElement.CreatingElement.CallFunction( m_statusChangeElement.StatusRecord, "___ChangeStatus", "-UID:selected_status", string.Empty );
			// Reaches a fixed browser frame path and reloads that frame only when it holds exactly
			// two subframes and the first one's path contains "datasheet". This way a datasheet
			// shown there reflects the new status.
			string text = "<script>" +
			"var p = top.mainframe.window.frames['webpageFrame'].frames[1].frames[0];" +
			"if(p.length == 2){var dh = p.frames[0].location.pathname;" +
			"if(dh.indexOf('datasheet') != -1){p.location.reload(true);}}" +
			"</script>" ;
			Response.Write( text);
		}
	}
}
