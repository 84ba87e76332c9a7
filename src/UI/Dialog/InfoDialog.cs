/*
 * Builds a fixed-size modal information page with one OK button. The page shows a logo, a
 * scrollable block of trademark and third-party credit text, version lines and license details.
 * Callers go through create, which sizes an InfoDialogElement and opens it with ModalWindowOpen.
 * The page then runs OnInit, createBodyContent and OnPreRender on the Dialog base class. Pressing
 * OK hands back 1 and closing the window hands back 0, both through ReturnFromModalWindow with the
 * popup style that create used to open the window.
 */
namespace Autodesk.Productstream.Compass.Webserver.UI.Dialog
{
	using System;
	using System.Text;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Autodesk.Productstream.Compass.Webserver.UI.Controls;
	using Autodesk.Productstream.Compass.Webserver.Application;
	using Autodesk.Productstream.Compass.Webserver.ComInterop;
	using Autodesk.Productstream.Compass.Webserver.UI.Controls.Grid;
	using Autodesk.Productstream.Compass.Webserver.UI.Pages;
	using Autodesk.Productstream.Compass;

	/// <summary>
	/// Summary description for InfoDialog.
	/// </summary>
	public class InfoDialog : Dialog
	{
		public static string Name = "INFODIALOG";
		/// <summary>
		/// Control ID of the only button this dialog builds; keeping it fixed lets the posted-back
		/// click be matched to the recreated button.
		/// </summary>
		const string ButtonOkID = "ButtonOK";
		/// <summary>
		/// Value handed back to the opener when OK is pressed; closing the window hands back 0
		/// instead.
		/// </summary>
		const int IDOK = 1;
		private InfoDialogElement element;

		/// <summary>
		/// CreateDialog
		/// </summary>		
		public static int create(ref RenderablePage currentPage, WebFolder folder, WebRecord record)
		{
			// The element is tied to the calling page's element and application and carries the
			// given folder and record. Its fixed 578 by 450 size has to hold the absolutely placed
			// content: the credits box starts 190 pixels down and is 230 high, so it ends at 420.
			InfoDialogElement webElement = new InfoDialogElement(currentPage.WebElement, currentPage.WebUser.WebUserApplication, folder, record);
			webElement.Width  = 578;
			webElement.Height = 450;
			// The opener's result is cast to int and returned, so the caller gets 1 after OK and 0
			// after a close.
			return (int)currentPage.ModalWindowOpen(webElement,ref currentPage, _popupStyle);
		}
		
		/// <summary>
		/// Popup style used to open the window and in both ReturnFromModalWindow calls below; the
		/// message and question dialogs use a different value.
		/// </summary>
		static string _popupStyle = "layer";

		/// <summary>
		/// Init
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			// The cast happens once at init, so a WebElement of another type fails here with an
			// InvalidCastException rather than during rendering.
			element = (InfoDialogElement)WebElement;
		}
		/// <summary>
		/// closeWindow eventhandler
		/// </summary>		
		protected override void closeWindow(object sender, System.EventArgs e)
		{
			// Reports 0 to the opener before the base class closes the window, so a close can be
			// told apart from OK.
			ReturnFromModalWindow(0,_popupStyle);
			base.closeWindow (sender, e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
			// Assigned after base.OnPreRender, so within this method it is the last background
			// setting made before rendering.
			pageBody.BackColor = System.Drawing.Color.White;
		}
		
		/// <summary>
		///  createBodyContent
		/// </summary>		
		protected override void createBodyContent(System.Web.UI.Control control)
		{
			base.createBodyContent (control);

			// Stacking levels: the logo sits at 1 and every label with the info class at 2, so
			// text draws over the image where they overlap.
			int dialogIndex = 1;
			int infoIndex   = 2;

			// One style rule gives every text label below absolute positioning and the higher
			// stacking level; each label then sets only its own Left and Top.
			RegisterStyleSheet(".info{Z-Index:" + infoIndex + "; Position:absolute;}");
			
			// Full-width table whose first row holds a single cell containing the logo and all
			// labels; the second row carries the OK button.
			Table table = new Table();
			table.Style["width"] = Unit.Percentage(100).ToString();
			control.Controls.Add(table);
			
			TableRow row;
			TableCell cell;

			row = new TableRow();
			cell  = new TableCell();

			Image iLogo = new Image();
			// Placed at pixel 1,1 of its containing block and stacked beneath the labels.
			iLogo.Style[HtmlTextWriterStyle.ZIndex] = dialogIndex.ToString();
			iLogo.Style[HtmlTextWriterStyle.Left] = Unit.Pixel(1).ToString();
			iLogo.Style[HtmlTextWriterStyle.Top] = Unit.Pixel(1).ToString();
			iLogo.Style[HtmlTextWriterStyle.Position] = "absolute";
			iLogo.ImageUrl = Utils.getWebImageUrl("infodialog.gif",this);
			cell.Controls.Add(iLogo);

			Label label = new Label();
			// Label.Text is rendered without HTML encoding, so the pre and br tags here and in the
			// labels below take effect instead of showing as text.
			label.Text = "<pre>Trademarks and credits:</pre>";
			label.Style[HtmlTextWriterStyle.Left] = Unit.Pixel(300).ToString();
			label.Style[HtmlTextWriterStyle.Top]  = Unit.Pixel(170).ToString();	
			label.CssClass = "info";
			cell.Controls.Add(label);


			// A fixed 270 by 230 box with overflow auto: if the credits run taller than 230
			// pixels, the box scrolls instead of growing the dialog.
			label = new Label();
			label.Style[HtmlTextWriterStyle.Left] = Unit.Pixel(300).ToString();
			label.Style[HtmlTextWriterStyle.Top] = Unit.Pixel(190).ToString();				
			label.Style[HtmlTextWriterStyle.BorderStyle]= "solid";
			label.Style[HtmlTextWriterStyle.BorderWidth] = "1";
			label.Style[HtmlTextWriterStyle.BorderColor] = "#285481";
			label.Style[HtmlTextWriterStyle.Padding] = "5";
			label.CssClass = "info";
			label.Width = Unit.Pixel(270);
			label.Height = Unit.Pixel(230);
			label.Style[HtmlTextWriterStyle.Overflow] = "auto";
			
			//Infotext
			StringBuilder cont = new StringBuilder();
			
			// Each entry ends in a br tag so it starts a new line inside the box; a double br
			// leaves a blank line between groups.
			cont.Append("© 2009 Autodesk, Inc.  All rights reserved.<br>");
			cont.Append("All use of this Software is subject to the terms and conditions of the Autodesk End User License Agreement accepted upon installation of this Software and/or packaged with the Software.<br>"); 
			cont.Append("Trademarks<br>");
			cont.Append("Autodesk, 3ds Max, AutoCAD, AutoCAD LT, Autodesk (logo), Civil 3D, Autodesk Inventor, Autodesk Map, Autodesk MapGuide, Autodesk Streamline, Design Doctor, DesignProf, DWG, DWF, DXF, i-drop, Mechanical Desktop, Real DWG, ObjectARX, Autodesk Vault, Visual Syllabus, DWG TrueView, Volo, and WHIP!.<br>"); 
			cont.Append("All other brand names, product names or trademarks belong to their respective holders.<br>"); 
			cont.Append("Third-Party Software Credits and Attributions:<br>"); 
			cont.Append("Microsoft Microsoft SQL Server 2005 © 2005 Microsoft Corporation. All rights reserved.<br>");
			cont.Append("Microsoft Microsoft SQL Server 2008 © 2008 Microsoft Corporation. All rights reserved.<br>");
			cont.Append("Microsoft Visual C++ Redistributable Package © 1993–2007 Microsoft Corp.  All rights reserved.<br>");
			cont.Append("Microsoft .NET Framework Runtime 2.0 © Microsoft Corporation. All rights reserved.<br>");
			cont.Append("Microsoft .NET Framework Runtime 3.0 © Microsoft Corporation. All rights reserved.<br>");
			cont.Append("Microsoft Report Viewer Redistibutable 2005 © Microsoft Corporation. All rights reserved.<br><br>");
				
			cont.Append("FLEXnet © 2008 Acresso Software Inc. and/or InstallShield Co. Inc.<br>");
			cont.Append("Oracle Data provider for .NET  © Oracle Corporation 1998 - 2006<br>");
			cont.Append("HTML Help © 1995 - 2007 Microsoft Corp. All rights reserved.<br><br>");

			cont.Append("Hybrid TreeList Control © 1998 - 2000 Developer Express Inc.<br>");
			cont.Append("Xtreme CommandBars / Xtreme ShortcutBar © 1998-2008 Codejock Software. All rights reserved.<br>");
			cont.Append("XtraData  © 2000-2008 Developer Express Inc.<br>");
			cont.Append("XtraUtils © 2000-2008 Developer Express Inc.<br>");
			cont.Append("XtraBars © 2000-2008 Developer Express Inc.<br>");
			cont.Append("XtraEditors © 2000-2008 Developer Express Inc.<br>");
			cont.Append("XtraTreeList © 2000-2008 Developer Express Inc.<br>");
			cont.Append("zlib data compression library © 1095-2004 Jane Example, John Sample<br>");
			cont.Append("SharpZipLib for .NET Framework 2.0 © 2001-2007 Max Example, Erik Sample<br><br>");

			cont.Append("SmartLinks Framework for ASP.NET © 2002-2008 DevMansion.Com. All rights reserved.<br>");
			cont.Append("Coalesys.PanelBar Copyright © 2000-2008 Coalesys, Inc. All rights reserved<br>");
			cont.Append("Visual J# © 2008 Microsoft Corporation. All rights reserved.<br>");
			label.Text = cont.ToString();
	
			cell.Controls.Add(label);	

			// Base top for the version and license column. The later labels add 12, 40, 80 and
			// 130, giving tops of 170, 182, 210, 250 and 300. Unlike the credits, these labels set
			// no Left.
			int posT   = 170;
			label = new Label();
			// Version of the running assembly, wrapped in pre so spacing is kept.
			label.Text = "<pre>" + "Webserver Version " + CompassVersion.getAssemblyVersion() + "</pre>";
			label.CssClass = "info";
			label.Style[HtmlTextWriterStyle.Top] = Unit.Pixel(posT).ToString();
			cell.Controls.Add(label);

			label = new Label();
			// A text key is resolved through WebUser.GetText and followed by the server version
			// that CompassVersion reads for this user.
			label.Text = "<pre>" + WebUser.GetText("#TxGUI1312")  + " " + CompassVersion.getCompassServerVersion(WebUser) + "</pre>";
			label.CssClass = "info";
			label.Style[HtmlTextWriterStyle.Top] = Unit.Pixel(posT+12).ToString();
			cell.Controls.Add(label);

			label = new Label();
			label.Text = "<pre>" + "&copy; Copyright 2009 Autodesk, Inc." + "<br />" + "All rights reserved." + "</pre>";
			label.CssClass = "info";
			label.Style[HtmlTextWriterStyle.Top] = Unit.Pixel(posT+40).ToString();
			cell.Controls.Add(label);

			label = new Label();
			// Substitute resolves one text key and two dollar placeholders for this user; br tags
			// put the three parts on separate lines.
			label.Text = "<pre>" + WebUser.Substitute("#TxCMP4999") + ":" + "<br />" + WebUser.Substitute("$LicenceName") + "<br />" + WebUser.Substitute("$LicenceCompany") + "</pre>";
			label.CssClass = "info";
			label.Style[HtmlTextWriterStyle.Top] = Unit.Pixel(posT+80).ToString();
			cell.Controls.Add(label);

			label = new Label();
			// Assigned without a pre wrapper, so any HTML in the returned string is rendered as
			// is.
			label.Text = CompassVersion.getLicenseInfoString(WebUser);
			label.CssClass = "info";
			label.Style[HtmlTextWriterStyle.Top] = Unit.Pixel(posT+130).ToString();
			cell.Controls.Add(label);

			row.Controls.Add(cell);
			table.Rows.Add(row);	

			// Button row: an empty first cell, then a right-aligned cell as wide as the 80 pixel
			// button.
			row = new TableRow();
			row.HorizontalAlign = HorizontalAlign.Right;
			row.BorderWidth = Unit.Pixel(0);

			cell = new TableCell();
			row.Cells.Add(cell);

			cell = new TableCell();
			cell.BorderWidth = Unit.Pixel(0);

			Button buttonClose = new Button();
			buttonClose.ID = ButtonOkID;
			buttonClose.Width = Unit.Pixel(80);
			// The caption is looked up through GlobalFunctions.getText with the same key the
			// message dialog uses for its OK button.
			buttonClose.Text  = GlobalFunctions.getText("#TxGUI1415",WebUser,false);
			// The handler is wired each time the body is built, so it is in place when the
			// postback click is raised.
			buttonClose.Click += new EventHandler(buttonClick);
			buttonClose.CssClass = "button";
			cell.HorizontalAlign = HorizontalAlign.Right;
			cell.Width = buttonClose.Width;
			cell.Controls.Add(buttonClose);
			row.Cells.Add(cell);
			table.Rows.Add(row);
			// A control has only one parent, so adding the row to buttonBar takes it back out of
			// the table; it renders in the button bar.
			buttonBar.Controls.Add(row);	
		}

		/// <summary>
		/// buttonClick Eventhandler
		/// </summary>		
		private void buttonClick(object sender, System.EventArgs e)
		{
			// Reports IDOK (1) to the opener; unlike the message dialog, no closeSilent call
			// follows.
			ReturnFromModalWindow(IDOK,_popupStyle);
		}

	}
}
