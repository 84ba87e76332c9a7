namespace Autodesk.Productstream.Compass.Webserver.UI.Pages
{
	public static class UtilPage
	{
		/// <summary>The web app's folder of style sheets.</summary>
		public const string DefaultStyleDirectory = "css";
	}
}
