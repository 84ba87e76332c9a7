using System;
using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver.Application
{
	/// <summary>
	/// An element of a user's web application: a page's own element, or a dialog that a page
	/// opens. Its Id names it in the dialog page's query.
	/// </summary>
	public class WebElement
	{
		public readonly string Id = Guid.NewGuid().ToString("N");
		public readonly string Name;
		public readonly WebUserApplication Application;

		public WebElement(string name, WebUserApplication application)
		{
			Name = name;
			Application = application;
		}

		public WebUser User
		{
			get { return Application.User; }
		}

		/// <summary>The folder that the element works in; none unless an element names one.</summary>
		public virtual WebFolder Folder
		{
			get { return null; }
		}

		/// <summary>Runs a server function for a record.</summary>
		public void CallFunction(WebRecord record, string function, string arg1, string arg2)
		{
			record.CallFunction(function, arg1, arg2);
		}
	}
}
