/*
 * Tests the upload dialog. It saves a chosen file under the demo work directory in App_Data and
 * answers its path; with the zip flag it unpacks an archive into a new directory there. Uploads go
 * as multipart posts through OpenDialog.Upload.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

[Collection("web app")]
public class FileDialogTests
{
	private readonly WebApp app;
	private readonly string workDirectory;

	public FileDialogTests(WebApp app)
	{
		this.app = app;
		workDirectory = Path.Combine(app.Root, "web", "App_Data", "work", "demo");
	}

	private OpenDialog open(string flags, string ext = "txt")
	{
		return new OpenDialog(app, "dialog=FileDialog&name=Import&msg=Choose%20a%20file&path=import&ext=" + ext + "&flags=" + flags);
	}

	/// <summary>
	/// Builds an in-memory zip from alternating entry names and texts. The archive must be disposed
	/// before ToArray so that its central directory gets written, and ToArray still works once the
	/// MemoryStream is closed.
	/// </summary>
	private static byte[] zip(params string[] namesAndTexts)
	{
		MemoryStream file = new MemoryStream();
		using (ZipArchive archive = new ZipArchive(file, ZipArchiveMode.Create))
			for (int i = 0; i < namesAndTexts.Length; i += 2)
				using (StreamWriter entry = new StreamWriter(archive.CreateEntry(namesAndTexts[i]).Open()))
					entry.Write(namesAndTexts[i + 1]);
		return file.ToArray();
	}

	private static bool refused(OpenDialog dialog)
	{
		// A rejected file makes the page show the required extension in red, so this marker tells
		// a refused upload from an accepted one.
		return dialog.Page.Contains("<span style=\"color:Red;\"> * .TXT</span>");
	}

	[Fact]
	public void UploadedFileIsSavedInTheWorkDirectory()
	{
		OpenDialog dialog = open("UFDF_DATA_FILE_INPUT");
		Assert.Contains("Choose a file", dialog.Page);
		dialog.Upload("a.txt", Encoding.UTF8.GetBytes("uploaded"));
		string path = dialog.Answer();
		Assert.Equal(workDirectory, Path.GetDirectoryName(path));
		Assert.Equal("uploaded", File.ReadAllText(path));
	}

	[Fact]
	public void FileWithoutTheExtensionOrNoFileKeepsTheDialogOpen()
	{
		OpenDialog dialog = open("UFDF_DATA_FILE_INPUT");
		Assert.False(refused(dialog));
		dialog.Upload("a.doc", Encoding.UTF8.GetBytes("x"));
		Assert.True(refused(dialog));
		dialog.Upload("", new byte[0]);
		Assert.Contains("Please choose a file to upload.", dialog.Page);
		dialog.Close();
		Assert.Equal("null", dialog.Answer());
	}

	[Fact]
	public void ZipGivesItsEntryWithTheExtensionOrIsRefusedWithoutOne()
	{
		OpenDialog dialog = open("UFDF_DATA_FILE_INPUT");
		// Of the two entries only b.txt has the wanted extension, so the saved file holds its
		// text.
		dialog.Upload("z.zip", zip("x.doc", "no", "b.txt", "bee"));
		Assert.Equal("bee", File.ReadAllText(dialog.Answer()));

		dialog = open("UFDF_DATA_FILE_INPUT");
		dialog.Upload("z.zip", zip("x.doc", "no"));
		Assert.True(refused(dialog));
		dialog.Close();
		Assert.Equal("null", dialog.Answer());
	}

	[Fact]
	public void ZipFlagUnpacksTheArchiveIntoANewDirectoryAndNothingOutsideIt()
	{
		OpenDialog dialog = open("UFDF_FILE_INPUT_ZIP", "zip");
		dialog.Upload("z.zip", zip("one.txt", "1", "sub/two.txt", "2", "../outside.txt", "3"));
		string directory = dialog.Answer();
		Assert.Equal(workDirectory, Path.GetDirectoryName(directory));
		// Substring drops the directory and its separator, which leaves relative paths such as
		// sub/two.txt. The ../ entry must show up neither inside the new directory nor beside it.
		Assert.Equal(new[] { "one.txt", Path.Combine("sub", "two.txt") },
			Directory.GetFiles(directory, "*", SearchOption.AllDirectories).Select(f => f.Substring(directory.Length + 1)).OrderBy(f => f));
		Assert.False(File.Exists(Path.Combine(workDirectory, "outside.txt")));
	}

	[Fact]
	public void FlagThatCannotBeHandledOpensNothing()
	{
		OpenDialog dialog = open("99");
		// With this flag the start page shows no iframe, so Url and Page stay null and the answer
		// is empty.
		Assert.Null(dialog.Url);
		Assert.Equal("", dialog.Answer());
	}
}
