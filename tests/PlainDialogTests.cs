/*
 * Covers the message, question, input and choice dialogs, which the page shows as buttons or table
 * rows. Each test reads these from the dialog page with regular expressions, posts a click or
 * closes the dialog, and checks the answer that the start page prints.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("web app")]
public class PlainDialogTests
{
	private readonly WebApp app;

	public PlainDialogTests(WebApp app)
	{
		this.app = app;
	}

	private static string[] buttons(string page)
	{
		// Values of the submit buttons named Button..., in page order.
		return Regex.Matches(page, "<input type=\"submit\" name=\"Button\\w+\" value=\"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
	}

	private static string focused(string page)
	{
		// Id of the element that the page script focuses, or empty when nothing is focused.
		return Regex.Match(page, @"getElementById\('(\w+)'\)\.focus\(\)").Groups[1].Value;
	}

	[Fact]
	public void MessageDialogShowsYesNoCancelWithNoFocusedAndAnswersZero()
	{
		OpenDialog dialog = new OpenDialog(app, "dialog=MessageDialog&title=Save&message=Save%20the%20changes%3F&flags=259");
		Assert.Contains("Save the changes?", dialog.Page);
		Assert.Equal(new[] { "Yes", "No", "Cancel" }, buttons(dialog.Page));
		Assert.Equal("ButtonNo", focused(dialog.Page));
		dialog.Post("ButtonNo", "No");
		Assert.Equal("0", dialog.Answer());
	}

	/// <summary>
	/// With flags 6 the page shows no buttons and focuses nothing, so both helpers give empty
	/// strings.
	/// </summary>
	[Theory]
	[InlineData(0, "OK", "ButtonOK")]
	[InlineData(2 | 512, "Abort Retry Ignore", "ButtonIgnore")]
	[InlineData(4 | 768, "Yes No", "ButtonYes")]
	[InlineData(6, "", "")]
	public void MessageDialogFlagsPickTheButtonsAndTheDefaultButton(int flags, string expected, string defaultButton)
	{
		OpenDialog dialog = new OpenDialog(app, "dialog=MessageDialog&title=T&message=M&flags=" + flags);
		Assert.Equal(expected, string.Join(" ", buttons(dialog.Page)));
		Assert.Equal(defaultButton, focused(dialog.Page));
		dialog.Close();
		Assert.Equal("0", dialog.Answer());
	}

	[Fact]
	public void QuestionDialogShowsTheLabelledButtonsAndAnswersWhichWasClicked()
	{
		string query = "dialog=QuestionDialog&title=Q&text=Keep%20it%3F&label1=Save&label2=Discard&label3=";
		OpenDialog dialog = new OpenDialog(app, query);
		Assert.Equal(new[] { "Save", "Discard" }, Regex.Matches(dialog.Page, "value=\"(\\w+)\" class=\"button\"").Cast<Match>().Select(m => m.Groups[1].Value));
		// The empty label3 yields no third button. The button is found by its text, and the answer
		// names it by position, so the second label gives ASKQ_Second.
		dialog.Post(dialog.ButtonNamed("Discard"), "Discard");
		Assert.Equal("ASKQ_Second", dialog.Answer());

		dialog = new OpenDialog(app, query);
		dialog.Close();
		Assert.Equal("ASKQ_Close", dialog.Answer());
	}

	[Fact]
	public void InputDialogAnswersTheTypedTextOrNullWhenClosed()
	{
		string query = "dialog=InputDialog&title=Name&message=Your%20name&labelOk=OK&labelCancel=Cancel";
		OpenDialog dialog = new OpenDialog(app, query);
		dialog.Post("InputBoxid", "Ada Lovelace", "Button1", "OK");
		Assert.Equal("Ada Lovelace", dialog.Answer());

		dialog = new OpenDialog(app, query);
		// The close button posts back through __doPostBack, with its quotes encoded as &#39;,
		// which is what Close imitates.
		Assert.Contains("onClick=\"__doPostBack(&#39;closeButton&#39;,&#39;&#39;)\"", dialog.Page);
		dialog.Close();
		Assert.Equal("null", dialog.Answer());
	}

	private static string[] rows(string page, out string selected)
	{
		// Group 1 marks the selected row, group 2 holds the row's postback target and group 3 the
		// text of its first cell. SingleOrDefault gives null when no row is selected and throws
		// when several are.
		MatchCollection found = Regex.Matches(page, "<tr( class=\"selected\")? onclick=\"__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">\\s*<td>(\\w+)</td>");
		selected = found.Cast<Match>().Where(m => m.Groups[1].Success).Select(m => m.Groups[3].Value).SingleOrDefault();
		return found.Cast<Match>().Select(m => m.Groups[2].Value).ToArray();
	}

	[Fact]
	public void ChoiceDialogAnswersTheClickedRowAfterOk()
	{
		OpenDialog dialog = new OpenDialog(app, "dialog=ChoiceDialog&question=Pick&label1=Which%3F&label2=a%0Ab%0Ac%0Ad%0Ae%0Af&startIndex=9");
		string selected;
		string[] targets = rows(dialog.Page, out selected);
		// The six lines of label2 show as four rows, and startIndex 9 lies beyond them, so the
		// first row is selected.
		Assert.Equal(4, targets.Length);
		Assert.Equal("a", selected);
		dialog.PostBack(targets[2]);
		rows(dialog.Page, out selected);
		Assert.Equal("c", selected);
		dialog.Post("Button1", "OK");
		// The answer is the zero-based index of the selected row, so the third row gives 2.
		Assert.Equal("2", dialog.Answer());

		dialog = new OpenDialog(app, "dialog=ChoiceDialog&question=Pick&label1=Which%3F&label2=a%0Ab&startIndex=9");
		dialog.Post("Button1", "OK");
		Assert.Equal("0", dialog.Answer());
	}

	[Fact]
	public void ChoiceDialogSelectsAStartIndexInRangeAndAnswersMinusOneWhenClosed()
	{
		OpenDialog dialog = new OpenDialog(app, "dialog=ChoiceDialog&question=Pick&label1=Which%3F&label2=a%0Ab%0Ac%0A%0A&startIndex=1");
		string selected;
		// The trailing empty lines yield no rows, and startIndex 1 selects the second row, b.
		Assert.Equal(3, rows(dialog.Page, out selected).Length);
		Assert.Equal("b", selected);
		dialog.Close();
		Assert.Equal("-1", dialog.Answer());
	}
}
