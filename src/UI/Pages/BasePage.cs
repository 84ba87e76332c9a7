using System;
using System.Web.UI;
using Autodesk.Productstream.Compass.Webserver.Application;
using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver.UI.Pages
{
	/// <summary>A page of the web server: its element and its user.</summary>
	public class BasePage : Page
	{
		public WebElement WebElement { get; protected set; }
		public WebUser WebUser { get; protected set; }

		/// <summary>Names the response's charset, which Mono leaves out of its Content-Type.</summary>
		protected override void OnPreInit(EventArgs e)
		{
			Response.Charset = "utf-8";
			base.OnPreInit(e);
		}
	}
}
