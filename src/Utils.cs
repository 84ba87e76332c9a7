using System.Text.RegularExpressions;
using System.Web.UI;
using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver
{
	public static class Utils
	{
		/// <summary>A literal or wildcard pattern (".DWG", ".DW?", "*") as a regular expression.</summary>
		public static string convertToRegularExpression(string pattern)
		{
			return Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".");
		}

		/// <summary>The path without its drive and leading separators: "C:\a\b" gives "a\b", "/a/b" gives "a/b".</summary>
		public static string UnrootPath(string path)
		{
			if (path.Length > 1 && path[1] == ':')
				path = path.Substring(2);
			return path.TrimStart('/', '\\');
		}

		/// <summary>Closes a stream, if there is one, and ignores what goes wrong.</summary>
		public static void closeStreamSilent(java.io.Closeable stream)
		{
			try
			{
				if (stream != null)
					stream.close();
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>The URL of an image of the web app.</summary>
		public static string getWebImageUrl(string image, Control page)
		{
			return page.ResolveUrl("~/images/" + image);
		}

		/// <summary>The URL of an icon in the given pixel size.</summary>
		public static string getImageUrl(string icon, int size, Control page, WebUser user)
		{
			return page.ResolveUrl("~/images/" + size + "/" + icon);
		}
	}
}
