/*
 * Opens the info dialog and checks its picture, its credits, the version lines at fixed offsets
 * and the licence text. OK answers 1, and closing answers 0.
 */
using System.Net;
using Xunit;

[Collection("web app")]
public class InfoDialogTests
{
	private readonly WebApp app;

	public InfoDialogTests(WebApp app)
	{
		this.app = app;
	}

	[Fact]
	public void InfoDialogShowsVersionsAndLicenceAndEndsWithItsAnswer()
	{
		string query = "dialog=InfoDialog&folder=Projects&record=R1";
		OpenDialog dialog = new OpenDialog(app, query);
		Assert.Contains("<img src=\"/images/infodialog.gif\" style=\"z-index:1;", dialog.Page);
		Assert.Contains("<pre>Trademarks and credits:</pre>", dialog.Page);
		Assert.Contains("style=\"top:170px;\"><pre>Webserver Version 1.0.0.0</pre>", dialog.Page);
		Assert.Contains("style=\"top:182px;\"><pre>Server Version 2009.1 (stand-in)</pre>", dialog.Page);
		Assert.Contains("style=\"top:250px;\"><pre>Licensed to:<br /><br /></pre>", dialog.Page);
		Assert.Contains("style=\"top:300px;\">No licence is held.</span>", dialog.Page);
		dialog.Post("ButtonOK", "OK");
		Assert.Equal("1", dialog.Answer());
		// After OK the dialog page is gone. A fresh request for its URL gets 404, which WebClient
		// raises as a WebException.
		HttpWebResponse ended = (HttpWebResponse)Assert.Throws<WebException>(() => new WebClient().DownloadString(dialog.Url)).Response;
		Assert.Equal(HttpStatusCode.NotFound, ended.StatusCode);

		dialog = new OpenDialog(app, query);
		dialog.Close();
		Assert.Equal("0", dialog.Answer());
	}
}
