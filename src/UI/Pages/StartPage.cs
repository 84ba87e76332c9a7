using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Compass2000Server;
using Autodesk.Productstream.Compass.Webserver.Application;
using Autodesk.Productstream.Compass.Webserver.ComInterop;
using Autodesk.Productstream.Compass.Webserver.Configuration.WebViews;

namespace Autodesk.Productstream.Compass.Webserver.UI.Pages
{
	/// <summary>
	/// The web app's default page, standing in for the rest of the web server that opens the
	/// dialogs. ?dialog=MessageDialog&amp;title=T&amp;message=M&amp;flags=259 calls that dialog's
	/// create() with the query's values by parameter name (a record and a folder by their names
	/// in the server's data file) and shows its answer. A new session signs in as the query's user,
	/// else as the user that web.config sets.
	/// </summary>
	public class StartPage : RenderablePage
	{
		private string answer = string.Empty;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			WebUserApplication application = (WebUserApplication)Session["WebUserApplication"];
			if (application == null)
			{
				string dataFile = Path.Combine(HttpRuntime.AppDomainAppPath, ConfigurationManager.AppSettings["ServerData"]);
				Session["WebUserApplication"] = application = new WebUserApplication(CompassServer.Open(Path.GetFullPath(dataFile)).SignIn(Request.QueryString["user"] ?? ConfigurationManager.AppSettings["User"]));
			}
			WebUser = application.User;
			WebElement = new WebElement("StartPage", application);
			string dialog = Request.QueryString["dialog"];
			if (dialog == null)
				return;
			MethodInfo create = typeof(Dialog.Dialog).Assembly.GetType(typeof(Dialog.Dialog).Namespace + "." + dialog, true).GetMethod("create");
			ParameterInfo[] parameters = create.GetParameters();
			object[] args = new object[parameters.Length];
			args[0] = this;
			for (int i = 1; i < args.Length; i++)
				args[i] = argument(parameters[i].ParameterType, Request.QueryString[parameters[i].Name]);
			object result = create.Invoke(null, args);
			object[] items = result as object[] ?? new object[] { result };
			answer = string.Join(", ", Array.ConvertAll(items, item => item == null ? "null" : item.ToString()));
		}

		private object argument(Type type, string value)
		{
			if (type == typeof(WebRecord))
				return new WebRecord(WebUser, WebUser.Session.Server.GetRecord(value));
			if (type == typeof(WebFolder))
				return new WebFolder(WebUser.Session.Server.GetFolder(value));
			if (type == typeof(WebView))
				return new WebView();
			if (type.IsEnum)
				return Enum.Parse(type, value);
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>The answer, with the line breaks that a message may hold.</summary>
		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<!DOCTYPE html>\n<html><head><title>Dialogs</title></head><body><p>Answer: <span id=\"answer\">"
				+ HttpUtility.HtmlEncode(answer).Replace("&lt;br&gt;", "<br>") + "</span></p></body></html>");
		}
	}
}
