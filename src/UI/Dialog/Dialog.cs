namespace Autodesk.Productstream.Compass.Webserver.UI.Dialog
{
	using System;
	using System.IO;
	using System.Configuration;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using Autodesk.Productstream.Compass.Webserver.Application;
	using Autodesk.Productstream.Compass.Webserver.ComInterop;
	using Autodesk.Productstream.Compass.Webserver.UI.Pages;

	/// <summary>
	/// Base page of the dialogs. Its element is the DialogElement named in the query
	/// (element=Id). It builds html, head and body around createHeadContent and
	/// createBodyContent: a title bar with the element's title and a close button, the body
	/// content, and buttonBar under it. The pages run without the session state, which the
	/// waiting opener's request holds.
	/// </summary>
	public class Dialog : RenderablePage
	{
		protected bool returnedModal;
		/// <summary>The control that has the focus when the dialog shows.</summary>
		public Control FocusControl;
		protected Table buttonBar = new Table();
		protected WebControl pageBody = new WebControl(HtmlTextWriterTag.Body);
		private readonly HtmlHead head = new HtmlHead();
		private readonly Button closeButton = new Button();

		private DialogElement element
		{
			get { return (DialogElement)WebElement; }
		}

		/// <summary>The style sheet of the web app's default style.</summary>
		public string DefaultStyleFile
		{
			get { return "default.css"; }
		}

		/// <summary>The folder that the dialog works in.</summary>
		public WebFolder Folder
		{
			get { return WebElement.Folder; }
		}

		/// <summary>The user's folder under the configured work root, made when it is missing.</summary>
		public string WorkDirectory
		{
			get
			{
				string root = Path.Combine(HttpRuntime.AppDomainAppPath, ConfigurationManager.AppSettings["WorkRoot"]);
				return Directory.CreateDirectory(Path.Combine(root, WebUser.Name)).FullName;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			WebElement = WebUserApplication.Find(Request.QueryString["element"]) as DialogElement;
			if (WebElement == null)
			{
				// The dialog has ended.
				Response.StatusCode = 404;
				Response.End();
			}
			WebUser = WebElement.User;
			base.OnInit(e);
		}

		/// <summary>The page is built once every OnInit, the subclasses' too, has run.</summary>
		protected override void OnInitComplete(EventArgs e)
		{
			base.OnInitComplete(e);
			Controls.Add(new LiteralControl("<!DOCTYPE html>\n<html>"));
			Controls.Add(head);
			createHeadContent(head);
			HtmlForm form = new HtmlForm();
			Controls.Add(pageBody);
			pageBody.Controls.Add(form);
			createBodyContent(form);
			form.Controls.Add(buttonBar);
			Controls.Add(new LiteralControl("</html>"));
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (FocusControl != null)
				ClientScript.RegisterStartupScript(typeof(Dialog), "focus", "document.getElementById('" + FocusControl.ClientID + "').focus();", true);
		}

		protected virtual void createHeadContent(Control control)
		{
			Title = element.Title;
			AddStyleSheet("dialog.css");
			AddStyleSheet(UtilPage.DefaultStyleDirectory, DefaultStyleFile);
		}

		/// <summary>Puts the title bar on top of the body: the element's title and the close button.</summary>
		protected virtual void createBodyContent(Control control)
		{
			Table titleBar = new Table();
			titleBar.CssClass = "titlebar";
			titleBar.Width = Unit.Percentage(100);
			TableRow row = new TableRow();
			TableCell cell = new TableCell();
			cell.Text = HttpUtility.HtmlEncode(element.Title);
			row.Cells.Add(cell);
			cell = new TableCell();
			cell.HorizontalAlign = HorizontalAlign.Right;
			closeButton.ID = "closeButton";
			closeButton.Text = "\u00D7";
			closeButton.CssClass = "close";
			closeButton.Click += new EventHandler(closeWindow);
			cell.Controls.Add(closeButton);
			row.Cells.Add(cell);
			titleBar.Rows.Add(row);
			control.Controls.Add(titleBar);
		}

		/// <summary>Posted back by the close button and by GetCloseScript.</summary>
		protected virtual void closeWindow(object sender, EventArgs e)
		{
			WindowClose(element.PopupStyle);
		}

		/// <summary>Hands the answer to the waiting opener, which then removes the dialog's layer.</summary>
		public virtual void ReturnFromModalWindow(object answer, string popupStyle)
		{
			returnedModal = true;
			element.SetAnswer(answer);
		}

		/// <summary>Hides the dialog's layer without answering.</summary>
		public void closeSilent()
		{
			ClientScript.RegisterStartupScript(typeof(Dialog), "close",
				"var l = parent.document.getElementById('" + element.PopupStyle + element.Id + "'); if (l) l.style.display = 'none';", true);
		}

		/// <summary>Closes the dialog; when nothing was returned, the opener gets null.</summary>
		public void WindowClose(string popupStyle)
		{
			if (!returnedModal)
				ReturnFromModalWindow(null, popupStyle);
			closeSilent();
		}

		/// <summary>The client script that closes the dialog as its close button does.</summary>
		public string GetCloseScript()
		{
			return ClientScript.GetPostBackEventReference(closeButton, string.Empty);
		}

		public void AddStyleSheet(string file)
		{
			AddStyleSheet(UtilPage.DefaultStyleDirectory, file);
		}

		/// <summary>Links a style sheet: from "~/" on, dir is rooted at the web app, else relative to the web app as getPagePath makes it.</summary>
		public void AddStyleSheet(string dir, string file)
		{
			string path = dir + "/" + file;
			int root = path.IndexOf("~/");
			string href = root >= 0 ? ResolveUrl(path.Substring(root)) : getPagePath(path);
			head.Controls.Add(new LiteralControl("<link rel=\"stylesheet\" type=\"text/css\" href=\"" + HttpUtility.HtmlAttributeEncode(href) + "\" />"));
		}

		/// <summary>Adds style rules to the page's head.</summary>
		public void RegisterStyleSheet(string css)
		{
			head.Controls.Add(new LiteralControl("<style type=\"text/css\">" + css + "</style>"));
		}

		/// <summary>A new file name in dir with the extension of fileName.</summary>
		public string CreateTempFileName(string dir, string fileName)
		{
			return Path.Combine(dir, Guid.NewGuid().ToString("N") + Path.GetExtension(fileName));
		}
	}
}
