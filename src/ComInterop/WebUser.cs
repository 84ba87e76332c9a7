using Compass2000Server;
using Autodesk.Productstream.Compass.Webserver.Application;

namespace Autodesk.Productstream.Compass.Webserver.ComInterop
{
	/// <summary>The signed-in user: a wrapper over the user's session on the server.</summary>
	public class WebUser
	{
		public readonly WebUserApplication WebUserApplication;
		internal readonly ServerSession Session;

		public WebUser(WebUserApplication application, ServerSession session)
		{
			WebUserApplication = application;
			Session = session;
		}

		public string Name
		{
			get { return Session.UserName; }
		}

		/// <summary>Pixels per character of the user's font.</summary>
		public int XOffset
		{
			get { return Session.XOffset; }
		}

		/// <summary>An environment variable of the user's session; "" when it is not set.</summary>
		public string GetEnv(string name)
		{
			return Session.GetEnv(name);
		}

		/// <summary>Sets an environment variable of the user's session.</summary>
		public void SetEnv(string name, string value)
		{
			Session.CallFunction(null, "___Environment", name + "=" + value, string.Empty);
		}

		public string Substitute(string expr)
		{
			return Session.Substitute(expr, null);
		}

		public string GetText(string id)
		{
			return Session.GetText(id);
		}
	}
}
