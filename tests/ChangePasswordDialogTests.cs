/*
 * Drives the change-password dialog through the shared web app. Each test opens it with a minimum
 * length of 6, fills its three password fields and reads the answer that the start page prints
 * once the dialog ends. A change that succeeds answers 8 followed by the new and the old password.
 * A failed check answers 0, null, null and its message, and closing answers -1, null, null.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("web app")]
public class ChangePasswordDialogTests
{
	private readonly WebApp app;

	public ChangePasswordDialogTests(WebApp app)
	{
		this.app = app;
	}

	private OpenDialog open()
	{
		return new OpenDialog(app, "dialog=ChangePasswordDialog&folder=Projects&record=R1&minPasswordLength=6");
	}

	private static string change(OpenDialog dialog, string oldPassword, string newPassword, string confirmation)
	{
		// The names come from the page in order, so the page must show at least three password
		// fields: first the old password, then the new one, then its confirmation.
		string[] fields = Regex.Matches(dialog.Page, "type=\"password\" name=\"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
		dialog.Post(fields[0], oldPassword, fields[1], newPassword, fields[2], confirmation, "OKBUTTON", "OK");
		return dialog.Answer();
	}

	[Fact]
	public void RightOldPasswordAndANewOneTwiceGiveTheNewPassword()
	{
		OpenDialog dialog = open();
		Assert.Contains("The new password must have at least 6 characters.", dialog.Page);
		Assert.Equal("8, secret99, demo1234", change(dialog, "demo1234", "secret99", "secret99"));

		// The user ada has an old password with quotes, and the answer comes back as HTML, so the
		// quotes read as &quot;.
		dialog = new OpenDialog(app, "user=ada&dialog=ChangePasswordDialog&folder=Projects&record=R1&minPasswordLength=6");
		Assert.Equal("8, secret99, say&quot;cheese&quot;", change(dialog, "say\"cheese\"", "secret99", "secret99"));
	}

	[Theory]
	[InlineData("wrong", "secret99", "secret99", "The old password is not correct.")]
	[InlineData("demo1234", "secret99", "secret98", "The new password and its confirmation differ.")]
	[InlineData("demo1234", "demo1234", "demo1234", "The new password must differ from the old one.<br>Please choose another one.")]
	[InlineData("demo1234", "abc", "abc", "The new password must have at least 6 characters.")]
	[InlineData("demo1234", "0123456789012345678901234567890123456789012345678901234567890123456789012345678901", "0123456789012345678901234567890123456789012345678901234567890123456789012345678901", "The new password must not have more than 80 characters.")]
	public void FailedCheckGivesZeroAndItsMessage(string oldPassword, string newPassword, string confirmation, string message)
	{
		Assert.Equal("0, null, null, " + message, change(open(), oldPassword, newPassword, confirmation));
	}

	[Fact]
	public void ClosingGivesMinusOne()
	{
		OpenDialog dialog = open();
		dialog.Close();
		Assert.Equal("-1, null, null", dialog.Answer());
	}
}
