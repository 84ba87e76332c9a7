// Stand-in for the product-data server behind the Compass2000Server type library. The server is
// not rebuilt: this plain replacement reads a small data file (server.xml) holding its users, the
// text table, folders, the status model and records, and answers the calls that the web server's
// ComInterop wrappers make.
namespace Compass2000Server
{
	using System;
	using System.Collections.Generic;
	using System.Xml;

	/// <summary>
	/// The server's data, read once per data file and shared by all sessions, so that a status
	/// change stays for later requests.
	/// </summary>
	public class CompassServer
	{
		private static readonly Dictionary<string, CompassServer> servers = new Dictionary<string, CompassServer>();

		public readonly string Version;
		internal readonly Dictionary<string, string> Texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		internal readonly Dictionary<string, ServerStatus> Statuses = new Dictionary<string, ServerStatus>();
		internal readonly Dictionary<string, ServerObject> ElementTypes = new Dictionary<string, ServerObject>();
		private readonly Dictionary<string, ServerObject> records = new Dictionary<string, ServerObject>();
		private readonly Dictionary<string, ServerObject> folders = new Dictionary<string, ServerObject>();
		private readonly Dictionary<string, XmlElement> users = new Dictionary<string, XmlElement>();

		private CompassServer(string dataFile)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(dataFile);
			XmlElement root = doc.DocumentElement;
			Version = root.GetAttribute("version");
			foreach (XmlElement e in root.SelectNodes("text"))
				Texts[e.GetAttribute("id")] = e.InnerText;
			foreach (XmlElement e in root.SelectNodes("user"))
				users[e.GetAttribute("name")] = e;
			foreach (XmlElement e in root.SelectNodes("folder"))
				folders[e.GetAttribute("name")] = new ServerObject(e);
			foreach (XmlElement e in root.SelectNodes("etype"))
				ElementTypes[e.GetAttribute("name")] = new ServerObject(e);
			foreach (XmlElement e in root.SelectNodes("record"))
				records[e.GetAttribute("id")] = new ServerObject(e);
			foreach (XmlElement e in root.SelectNodes("status"))
			{
				ServerStatus status = new ServerStatus(e);
				Statuses[status.Uid] = status;
			}
		}

		/// <summary>The server of a data file, read on first use.</summary>
		public static CompassServer Open(string dataFile)
		{
			lock (servers)
			{
				CompassServer server;
				if (!servers.TryGetValue(dataFile, out server))
					servers[dataFile] = server = new CompassServer(dataFile);
				return server;
			}
		}

		/// <summary>Opens a session for a user of the data file, with its own copy of the user's environment.</summary>
		public ServerSession SignIn(string userName)
		{
			XmlElement user;
			if (!users.TryGetValue(userName, out user))
				throw new ArgumentException("Unknown user " + userName);
			return new ServerSession(this, user);
		}

		public ServerObject GetRecord(string id)
		{
			return records[id];
		}

		public ServerObject GetFolder(string name)
		{
			return folders[name];
		}

		internal ServerStatus StatusById(string id)
		{
			foreach (ServerStatus status in Statuses.Values)
				if (status.Id == id)
					return status;
			return null;
		}
	}

	/// <summary>
	/// A record, folder or element type of the data file: its attributes, and its variables
	/// (the var children) for $name substitution. A record's "status" attribute is its status UID.
	/// </summary>
	public class ServerObject
	{
		internal readonly Dictionary<string, string> Attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		internal readonly Dictionary<string, string> Variables = new Dictionary<string, string>();

		internal ServerObject(XmlElement e)
		{
			foreach (XmlAttribute a in e.Attributes)
				Attributes[a.Name] = a.Value;
			foreach (XmlElement v in e.SelectNodes("var"))
				Variables[v.GetAttribute("name")] = v.GetAttribute("value");
		}

		internal string Attribute(string name)
		{
			string value;
			return Attributes.TryGetValue(name, out value) ? value : string.Empty;
		}
	}

	/// <summary>A status of the status model with the UIDs of its next statuses either way.</summary>
	internal class ServerStatus
	{
		internal readonly string Uid, Id, Desc, Icon;
		internal readonly string[] Forward, Backward;

		internal ServerStatus(XmlElement e)
		{
			Uid = e.GetAttribute("uid");
			Id = e.GetAttribute("id");
			Desc = e.GetAttribute("desc");
			Icon = e.GetAttribute("icon");
			Forward = e.GetAttribute("forward").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			Backward = e.GetAttribute("backward").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
