using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>The web app served by ./start on a free port, for all tests.</summary>
public sealed class WebApp : IDisposable
{
	public readonly string Root;
	public readonly string Url;
	private readonly Process server;

	public WebApp()
	{
		Root = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(Root, "start")))
			Root = Path.GetDirectoryName(Root.TrimEnd('/'));
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		ProcessStartInfo start = new ProcessStartInfo("bash", "start") { WorkingDirectory = Root, UseShellExecute = false };
		start.EnvironmentVariables["PORT"] = port.ToString();
		server = Process.Start(start);
		Url = "http://127.0.0.1:" + port + "/";
		using (HttpClient client = new HttpClient())
			for (int i = 0; i < 240; i++)
			{
				try
				{
					if (client.GetAsync(Url).Result.IsSuccessStatusCode)
						return;
				}
				catch (AggregateException)
				{
				}
				Thread.Sleep(500);
			}
		throw new InvalidOperationException("The web app did not start");
	}

	public void Dispose()
	{
		Process.Start("kill", "-TERM " + server.Id).WaitForExit();
		server.WaitForExit(10000);
	}
}

[CollectionDefinition("web app")]
public class WebAppCollection : ICollectionFixture<WebApp>
{
}

/// <summary>
/// A dialog opened from the start page as a browser opens it: the start page's response shows
/// the dialog's layer and waits; the dialog page is fetched and posted back; then the start
/// page's response goes on with the answer.
/// </summary>
public sealed class OpenDialog
{
	private readonly HttpClient client;
	private readonly Stream opener;
	private readonly StringBuilder openerText = new StringBuilder();
	public readonly Uri Url;
	public string Page;

	public OpenDialog(WebApp app, string query, HttpClient client = null)
	{
		this.client = client ?? new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
		opener = this.client.GetAsync(app.Url + "?" + query, HttpCompletionOption.ResponseHeadersRead).Result.Content.ReadAsStreamAsync().Result;
		byte[] buffer = new byte[4096];
		int length;
		while (!openerText.ToString().Contains("</iframe>") && (length = opener.Read(buffer, 0, buffer.Length)) > 0)
			openerText.Append(Encoding.UTF8.GetString(buffer, 0, length));
		Match src = Regex.Match(openerText.ToString(), "<iframe src=\"([^\"]*)\"");
		if (src.Success)
		{
			Url = new Uri(new Uri(app.Url), src.Groups[1].Value);
			Page = this.client.GetStringAsync(Url).Result;
		}
	}

	/// <summary>A client with the same session, to open the next dialog.</summary>
	public HttpClient Client
	{
		get { return client; }
	}

	/// <summary>Posts the form with its hidden fields and the given names and values.</summary>
	public string Post(params string[] namesAndValues)
	{
		Dictionary<string, string> form = hiddenFields();
		for (int i = 0; i < namesAndValues.Length; i += 2)
			form[namesAndValues[i]] = namesAndValues[i + 1];
		return Page = client.PostAsync(Url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	/// <summary>Posts back the control as its client script does.</summary>
	public string PostBack(string target)
	{
		return Post("__EVENTTARGET", target, "__EVENTARGUMENT", "");
	}

	public string Close()
	{
		return PostBack("closeButton");
	}

	/// <summary>Chooses a file in the upload dialog and clicks OK.</summary>
	public string Upload(string fileName, byte[] content)
	{
		MultipartFormDataContent form = new MultipartFormDataContent();
		foreach (KeyValuePair<string, string> field in hiddenFields())
			form.Add(new StringContent(field.Value), field.Key);
		form.Add(new StringContent("OK"), "Button1");
		ByteArrayContent file = new ByteArrayContent(content);
		file.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"inputFile\"", FileName = "\"" + fileName + "\"" };
		form.Add(file);
		return Page = client.PostAsync(Url, form).Result.Content.ReadAsStringAsync().Result;
	}

	/// <summary>The name of the submit button that shows this text.</summary>
	public string ButtonNamed(string text)
	{
		return Regex.Match(Page, "name=\"([^\"]*)\" value=\"" + text + "\"").Groups[1].Value;
	}

	/// <summary>The answer that the start page shows once the dialog has ended, as HTML.</summary>
	public string Answer()
	{
		openerText.Append(new StreamReader(opener, Encoding.UTF8).ReadToEnd());
		return Regex.Match(openerText.ToString(), "<span id=\"answer\">(.*)</span>").Groups[1].Value;
	}

	private Dictionary<string, string> hiddenFields()
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (Match m in Regex.Matches(Page, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
			fields[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
		return fields;
	}
}
