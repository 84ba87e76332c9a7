using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass
{
	/// <summary>The versions and the licence that the info dialog shows.</summary>
	public static class CompassVersion
	{
		/// <summary>The web server assembly's version.</summary>
		public static string getAssemblyVersion()
		{
			return typeof(CompassVersion).Assembly.GetName().Version.ToString();
		}

		public static string getCompassServerVersion(WebUser user)
		{
			return user.Session.Server.Version;
		}

		/// <summary>What the licence server says of the user's licence.</summary>
		public static string getLicenseInfoString(WebUser user)
		{
			return user.Session.LicenceInfo;
		}
	}
}
