using System.Collections.Generic;
using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver.Application
{
	/// <summary>
	/// A signed-in user's web application. The dialogs it opens are registered by their Id, where
	/// the dialog pages, which run without the session, find them.
	/// </summary>
	public class WebUserApplication
	{
		private static readonly Dictionary<string, WebElement> openElements = new Dictionary<string, WebElement>();
		public readonly WebUser User;

		public WebUserApplication(Compass2000Server.ServerSession session)
		{
			User = new WebUser(this, session);
		}

		public void Register(WebElement element)
		{
			lock (openElements)
				openElements[element.Id] = element;
		}

		public void Unregister(WebElement element)
		{
			lock (openElements)
				openElements.Remove(element.Id);
		}

		/// <summary>The open element of that Id, or null.</summary>
		public static WebElement Find(string id)
		{
			WebElement element;
			lock (openElements)
				openElements.TryGetValue(id ?? string.Empty, out element);
			return element;
		}
	}
}
