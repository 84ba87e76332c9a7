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
	}
}
