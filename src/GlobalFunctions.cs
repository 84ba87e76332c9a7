using System;
using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver
{
	/// <summary>Texts, substitution and the error log, for all pages.</summary>
	public static class GlobalFunctions
	{
		/// <summary>The text of a text id; with label, followed by ":" as a field's label.</summary>
		public static string getText(string id, WebUser user, bool label)
		{
			return user.GetText(id) + (label ? ":" : string.Empty);
		}

		/// <summary>Substitutes expr once, for the record if there is one, else for the folder.</summary>
		public static string substitute(string expr, WebRecord record, WebFolder folder, WebUser user)
		{
			return user.Session.Substitute(expr, record != null ? record.Record : folder != null ? folder.Folder : null);
		}

		/// <summary>Substitutes expr again and again until nothing more changes.</summary>
		public static string substituteComplete(string expr, WebRecord record, WebFolder folder, WebUser user)
		{
			string last;
			do
			{
				last = expr;
				expr = substitute(expr, record, folder, user);
			}
			while (expr != last);
			return expr;
		}

		public static void logError(WebUser user, string message, Exception ex)
		{
			Console.Error.WriteLine("{0:u} {1}: {2}{3}{4}", DateTime.Now, user.Name, message, Environment.NewLine, ex);
		}

		public static void logError(WebUser user, Exception ex)
		{
			logError(user, ex.Message, ex);
		}
	}
}
