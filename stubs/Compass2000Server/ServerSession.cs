// Part of the stand-in for the product-data server (see CompassServer.cs): a signed-in user's
// session, which evaluates the substitution forms and runs the functions that the dialogs send.
namespace Compass2000Server
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Security.Cryptography;
	using System.Text;
	using System.Xml;

	public class ServerSession
	{
		public readonly CompassServer Server;
		public readonly string UserName;
		public readonly int XOffset;
		private readonly ConcurrentDictionary<string, string> environment = new ConcurrentDictionary<string, string>();

		internal ServerSession(CompassServer server, XmlElement user)
		{
			Server = server;
			UserName = user.GetAttribute("name");
			XOffset = int.Parse(user.GetAttribute("xoffset"), CultureInfo.InvariantCulture);
			foreach (XmlElement v in user.SelectNodes("var"))
				environment[v.GetAttribute("name")] = v.GetAttribute("value");
		}

		/// <summary>What the licence server says of this user's licence.</summary>
		public string LicenceInfo
		{
			get { return LicenceServer.Request(UserName) ?? "No licence is held."; }
		}

		/// <summary>A text of the text table by its id ("#TxGUI1415" or "TxGUI1415"); an unknown id is given back.</summary>
		public string GetText(string id)
		{
			string text;
			return Server.Texts.TryGetValue(id.TrimStart('#'), out text) ? text : id;
		}

		/// <summary>An environment variable; "" when it is not set.</summary>
		public string GetEnv(string name)
		{
			string value;
			return environment.TryGetValue(name, out value) ? value : string.Empty;
		}

		/// <summary>
		/// Replaces in expr the text ids (#TxNNN), the variables ($name: the scope's own, else the
		/// environment; an unset one gives "") and the #(...) forms, in one pass from left
		/// to right. scope is the record or folder the expression is evaluated for, or null.
		/// </summary>
		public string Substitute(string expr, ServerObject scope)
		{
			StringBuilder result = new StringBuilder();
			int i = 0;
			while (i < expr.Length)
			{
				int end;
				if (expr[i] == '#' && i + 1 < expr.Length && expr[i + 1] == '(' && (end = closingParenthesis(expr, i + 1)) > 0)
				{
					result.Append(evaluate(expr.Substring(i + 2, end - i - 2), scope));
					i = end + 1;
				}
				else if (expr[i] == '#' && string.CompareOrdinal(expr, i + 1, "Tx", 0, 2) == 0)
				{
					end = wordEnd(expr, i + 1);
					result.Append(GetText(expr.Substring(i, end - i)));
					i = end;
				}
				else if (expr[i] == '$' && (end = wordEnd(expr, i + 1)) > i + 1)
				{
					result.Append(variable(expr.Substring(i + 1, end - i - 1), scope));
					i = end;
				}
				else
				{
					result.Append(expr[i++]);
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// Runs a server function: ___Environment "name=value" sets an environment variable;
		/// ___ChangeStatus "-UID:name" moves the record to the status whose UID the variable
		/// name_UID holds.
		/// </summary>
		public void CallFunction(ServerObject record, string function, string arg1, string arg2)
		{
			switch (function)
			{
				case "___Environment":
					int equals = arg1.IndexOf('=');
					environment[arg1.Substring(0, equals)] = arg1.Substring(equals + 1);
					break;
				case "___ChangeStatus":
					string uid = GetEnv(arg1.Substring(arg1.IndexOf(':') + 1) + "_UID");
					if (!Server.Statuses.ContainsKey(uid))
						throw new ArgumentException("Unknown status UID " + uid);
					record.Attributes["status"] = uid;
					break;
				default:
					throw new NotSupportedException("Unknown server function " + function);
			}
		}

		private string variable(string name, ServerObject scope)
		{
			string value;
			if (scope != null && scope.Variables.TryGetValue(name, out value))
				return value;
			return GetEnv(name);
		}

		/// <summary>The inside of #(...): #((X)), a function (=f(...) or ==f(...)) or a command.</summary>
		private string evaluate(string inner, ServerObject scope)
		{
			if (inner.StartsWith("(") && inner.EndsWith(")"))
				return Substitute(Substitute(inner.Substring(1, inner.Length - 2), scope), scope);
			if (inner.StartsWith("=="))
				return function(inner.Substring(2), scope, true);
			if (inner.StartsWith("="))
				return function(inner.Substring(1), scope, false);
			return command(inner.Split(new char[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries), scope);
		}

		/// <summary>
		/// name("a","b"); with substituteArguments the arguments are substituted first.
		/// gt compares two numbers (else two strings) and gives TRUE or FALSE; mkPassWord and
		/// mkUnicodePassWord give a password's one-way cipher.
		/// </summary>
		private string function(string call, ServerObject scope, bool substituteArguments)
		{
			int open = call.IndexOf('(');
			List<string> args = new List<string>();
			for (int i = call.IndexOf('"', open); i >= 0 && i < call.Length; i = call.IndexOf('"', i + 1))
			{
				int close = call.IndexOf('"', i + 1);
				string arg = call.Substring(i + 1, close - i - 1);
				args.Add(substituteArguments ? Substitute(arg, scope) : arg);
				i = close;
			}
			switch (call.Substring(0, open).Trim())
			{
				case "gt":
					double a, b;
					bool greater = double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out a)
						&& double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out b)
						? a > b : string.CompareOrdinal(args[0], args[1]) > 0;
					return greater ? "TRUE" : "FALSE";
				case "mkPassWord":
					return cipher(Encoding.UTF8.GetBytes(args[0]));
				case "mkUnicodePassWord":
					return "U" + cipher(Encoding.Unicode.GetBytes(args[0]));
				default:
					throw new NotSupportedException("Unknown server function " + call);
			}
		}

		private static string cipher(byte[] password)
		{
			using (SHA256 sha = SHA256.Create())
				return BitConverter.ToString(sha.ComputeHash(password)).Replace("-", string.Empty);
		}

		/// <summary>
		/// ETYPE attr; Statusnextuid forward|backward[:v0] (the space-separated UIDs, or with v0 the
		/// first); StatusUID uid Icon|Desc|Id; statusdesc: id; status:icon and status:desc (the
		/// record's current status).
		/// </summary>
		private string command(string[] words, ServerObject record)
		{
			ServerStatus current;
			Server.Statuses.TryGetValue(record.Attribute("status"), out current);
			switch (words[0].ToLowerInvariant())
			{
				case "etype":
					return Server.ElementTypes[record.Attribute("etype")].Attribute(words[1]);
				case "statusnextuid":
					string[] next = string.Equals(words[1], "forward", StringComparison.OrdinalIgnoreCase) ? current.Forward : current.Backward;
					if (words.Length > 2)
						return next.Length > 0 ? next[0] : string.Empty;
					return string.Join(" ", next);
				case "statusuid":
					return statusPart(Server.Statuses[words[1]], words[2]);
				case "statusdesc":
					ServerStatus status = Server.StatusById(words[1]);
					return status == null ? string.Empty : status.Desc;
				case "status":
					return statusPart(current, words[1]);
				default:
					throw new NotSupportedException("Unknown substitution #(" + string.Join(" ", words) + ")");
			}
		}

		private static string statusPart(ServerStatus status, string part)
		{
			switch (part.ToLowerInvariant())
			{
				case "icon": return status.Icon;
				case "desc": return status.Desc;
				case "id": return status.Id;
				default: throw new NotSupportedException("Unknown status part " + part);
			}
		}

		private static int wordEnd(string expr, int start)
		{
			int end = start;
			while (end < expr.Length && (char.IsLetterOrDigit(expr[end]) || expr[end] == '_'))
				end++;
			return end;
		}

		/// <summary>The index of the parenthesis that closes the one at open, skipping quoted strings; -1 if none.</summary>
		private static int closingParenthesis(string expr, int open)
		{
			int depth = 0;
			bool quoted = false;
			for (int i = open; i < expr.Length; i++)
			{
				char c = expr[i];
				if (c == '"')
					quoted = !quoted;
				else if (!quoted && c == '(')
					depth++;
				else if (!quoted && c == ')' && --depth == 0)
					return i;
			}
			return -1;
		}
	}
}
