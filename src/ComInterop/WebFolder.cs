/*
 * Wraps one server folder, which substitution uses as its scope when no record is given.
 */
using Compass2000Server;

namespace Autodesk.Productstream.Compass.Webserver.ComInterop
{
	/// <summary>A folder of the server.</summary>
	public class WebFolder
	{
		internal readonly ServerObject Folder;

		public WebFolder(ServerObject folder)
		{
			Folder = folder;
		}
	}
}
