/*
 * Drives the status change dialog for records R1 and R2. The page shows the current status in the
 * statusTd cell, with backward statuses to its left and forward ones to its right, each a postback
 * link with its number as id. Clicking a status answers 0, and the change shows when the same
 * session opens the dialog again.
 */
using System.Text.RegularExpressions;
using Xunit;

[Collection("web app")]
public class StatusChangeDialogTests
{
	private readonly WebApp app;

	public StatusChangeDialogTests(WebApp app)
	{
		this.app = app;
	}

	private static string title(OpenDialog dialog)
	{
		// Singleline lets the title span several lines, and the lazy group between the two \s*
		// drops the whitespace around the title.
		return Regex.Match(dialog.Page, "<title>\\s*(.*?)\\s*</title>", RegexOptions.Singleline).Groups[1].Value;
	}

	private static string current(OpenDialog dialog)
	{
		// Group 2 is the alt text of the current status's icon, which is the status name.
		return Regex.Match(dialog.Page, "<td class=\"statusTd\"><img src=\"/images/16/([^\"]*)\" alt=\"([^\"]*)\"").Groups[2].Value;
	}

	[Fact]
	public void ClickedForwardStatusBecomesTheCurrentOne()
	{
		OpenDialog dialog = new OpenDialog(app, "dialog=StatusChangeDialog&webview=default&record=R1");
		Assert.Equal("Change status: Drawing", title(dialog));
		Assert.Contains("<td class=\"description\">Choose the new status</td>", dialog.Page);
		Assert.Equal("In check", current(dialog));
		// The backward statuses 101 and 100 stand left of the current one, the forward one right.
		int backward = dialog.Page.IndexOf("<span class=\"statustext\">In work<br></span><img src=\"/images/backward.gif\" />");
		int middle = dialog.Page.IndexOf("statusTd");
		int forward = dialog.Page.IndexOf("<span class=\"statustext\">Released<br></span><img src=\"/images/forward.gif\" />");
		Assert.True(0 < backward && backward < middle && middle < forward);
		Assert.Contains("<a id=\"100\" href=\"javascript:__doPostBack(&#39;100&#39;,&#39;&#39;)\"><img src=\"/images/16/new.gif\"", dialog.Page);
		dialog.PostBack("103");
		Assert.Equal("0", dialog.Answer());

		// Passing dialog.Client reuses its cookie container, so the new dialog belongs to the same
		// session.
		dialog = new OpenDialog(app, "dialog=StatusChangeDialog&webview=default&record=R1", dialog.Client);
		Assert.Equal("Released", current(dialog));
		Assert.Contains("<a id=\"102\"", dialog.Page);
		// After clicking 103, Released is current: 102 is still offered as a link, but 103 no
		// longer is.
		Assert.DoesNotContain("<a id=\"103\"", dialog.Page);
		dialog.Close();
		Assert.Equal("0", dialog.Answer());
	}

	[Fact]
	public void SeveralElementsHaveTheirOwnTitleAndClosingChangesNothing()
	{
		OpenDialog dialog = new OpenDialog(app, "dialog=StatusChangeDialog&webview=default&record=R2");
		Assert.Equal("Change status: several elements", title(dialog));
		dialog.Close();
		Assert.Equal("0", dialog.Answer());
		// Closing left R2 at In work.
		Assert.Equal("In work", current(new OpenDialog(app, "dialog=StatusChangeDialog&webview=default&record=R2", dialog.Client)));
	}
}
