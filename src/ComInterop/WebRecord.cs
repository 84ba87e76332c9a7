/*
 * Binds a server record to a user, so its substitutions and functions run in that user's session.
 */
using Compass2000Server;

namespace Autodesk.Productstream.Compass.Webserver.ComInterop
{
	/// <summary>A record of the server, seen by a user.</summary>
	public class WebRecord
	{
		private readonly WebUser user;
		internal readonly ServerObject Record;

		public WebRecord(WebUser user, ServerObject record)
		{
			this.user = user;
			Record = record;
		}

		public string Substitute(string expr)
		{
			// The record's own variables win over the session's environment for each $name.
			return user.Session.Substitute(expr, Record);
		}

		public void CallFunction(string function, string arg1, string arg2)
		{
			user.Session.CallFunction(Record, function, arg1, arg2);
		}
	}
}
