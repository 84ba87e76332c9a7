namespace Autodesk.Productstream.Compass.Webserver.Configuration.WebViews
{
	/// <summary>The configured view that a page shows records in.</summary>
	public class WebView
	{
	}
}
