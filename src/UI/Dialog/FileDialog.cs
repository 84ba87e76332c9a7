/*
 * Uploads a file through a modal dialog and returns the server path where it ended up. create
 * opens the dialog only for the four file-input flags that isHandleableFlag accepts, and otherwise
 * returns an empty string. On OK, uploadFile checks the extension against the requested one and
 * saves the upload to a temporary file in WorkDirectory. For zip uploads it then extracts either
 * one matching entry or the whole archive. The resulting path goes back through
 * ReturnFromModalWindow; a rejected upload instead marks the custom validator invalid and returns
 * nothing.
 */
namespace Autodesk.Productstream.Compass.Webserver.UI.Dialog
{
	using System;
	using System.IO;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using java.io;
	using java.util;
	using java.util.zip;
	using Autodesk.Productstream.Compass.Webserver;
	using Autodesk.Productstream.Compass.Webserver.ComInterop;
	using Autodesk.Productstream.Compass.Webserver.UI;
	using Autodesk.Productstream.Compass.Webserver.Application;
	using Autodesk.Productstream.Compass.Webserver.UI.Pages;
	
	public class FileDialog : Dialog
	{
		
		#region Declaration

		protected int handlingMethod;
		protected int recordid = -1;
		private static string _popupStyle = "uplayer";
		private const string Button1ID="Button1";
		private const string Button2ID="Button2";
		/// <summary>
		/// Set in OnInit; supplies the requested extension, the flags, the dialog name and the
		/// message.
		/// </summary>
		private FileDialogElement fileElement;
		private System.Web.UI.HtmlControls.HtmlInputFile inputFile;
		private Literal validLit;
		/// <summary>
		/// Starts at -1 so the first CreateTempDirectory call uses 0; each call raises it by one
		/// for this instance.
		/// </summary>
		private int _tempDirectoryCounter = -1;
		private System.Web.UI.WebControls.CustomValidator fileValidator;		
		
		/// <summary>
		/// Extension text the upload must match; also shown after the validator's asterisk.
		/// </summary>
		private string requestedExtension{
			get{return this.fileElement.Extension;}
		}
		#endregion

		#region Static Methods
		public static String create(ref  RenderablePage currentPage, String name, String msg, String path, String ext, Compass2000Server.UI_FILE_DIALOG_FLAG flags) {
			if(isHandleableFlag(flags))
			{		
				FileDialogElement element = new FileDialogElement(
					currentPage.WebElement, 
					currentPage.WebUser.WebUserApplication,
					name, msg, path, ext, flags);				
				// The modal answer is the path string that uploadFile produced.
				return (String)currentPage.ModalWindowOpen(element, ref currentPage, _popupStyle);					
			}
			return String.Empty;
		}
		#endregion

		#region Method Overrides
		protected override string getPagePath(string page)
		{
			return "../" + page;
		}
		protected override void createHeadContent(Control control)
		{
			base.createHeadContent(control);
			AddStyleSheet("../../../~/css", "dialog.css");			
			AddStyleSheet("../../../~/" + UI.Pages.UtilPage.DefaultStyleDirectory, this.DefaultStyleFile);
		}

		protected override void OnInit(EventArgs e) {
			base.OnInit(e);
			this.fileElement=(FileDialogElement)WebElement;
			
		}

		/// <summary>
		/// The element's name and message, the file input with its validator and the literal that
		/// ok_ButtonClick fills; OK and Cancel in the button bar.
		/// </summary>
		protected override void createBodyContent(Control control) {
			base.createBodyContent(control);
			Table table=new Table();
			table.Width=Unit.Percentage(100);
			TableRow row=new TableRow();
			TableCell cell=new TableCell();
			cell.Font.Bold=true;
			cell.Controls.Add(new LiteralControl(this.fileElement.DialogName));
			row.Cells.Add(cell);
			table.Rows.Add(row);
			row=new TableRow();
			cell=new TableCell();
			cell.Controls.Add(new LiteralControl(this.fileElement.Message));
			row.Cells.Add(cell);
			table.Rows.Add(row);
			row=new TableRow();
			cell=new TableCell();
			this.inputFile=new System.Web.UI.HtmlControls.HtmlInputFile();
			this.inputFile.ID="inputFile";
			this.FocusControl=this.inputFile;
			cell.Controls.Add(this.inputFile);
			// Shown by failValidation: the file does not have the requested extension, nor does
			// an entry of the zip file.
			this.fileValidator=new System.Web.UI.WebControls.CustomValidator();
			// With client script turned off, the mark appears only after a postback in which
			// failValidation set IsValid to false.
			this.fileValidator.Text=" * "+this.requestedExtension;
			this.fileValidator.Display=ValidatorDisplay.Dynamic;
			this.fileValidator.EnableClientScript=false;
			cell.Controls.Add(this.fileValidator);
			this.validLit=new Literal();
			// Hidden until ok_ButtonClick finds no file to upload.
			this.validLit.Visible=false;
			cell.Controls.Add(this.validLit);
			row.Cells.Add(cell);
			table.Rows.Add(row);
			control.Controls.Add(table);
			row=new TableRow();
			row.HorizontalAlign=HorizontalAlign.Right;
			cell=new TableCell();
			Button ok=new Button();
			ok.ID=FileDialog.Button1ID;
			ok.Width=Unit.Pixel(80);
			ok.Text=GlobalFunctions.getText("#TxGUI1415", WebUser, false);
			ok.CssClass="button";
			ok.Click+=new EventHandler(this.ok_ButtonClick);
			cell.Controls.Add(ok);
			HtmlInputButton cancel=new HtmlInputButton();
			cancel.ID=FileDialog.Button2ID;
			cancel.Style.Add("width",Unit.Pixel(80).ToString());
			cancel.Attributes.Add("class","button");
			cancel.Value=GlobalFunctions.getText("#TxGUI1416", WebUser, false);
			// Cancel has no server handler; its click runs the close script.
			cancel.Attributes["onClick"]=this.GetCloseScript();
			cell.Controls.Add(cancel);
			row.Cells.Add(cell);
			this.buttonBar.Rows.Add(row);
		}

		protected override void closeWindow(Object sender, EventArgs e) {	
			this.WindowClose(_popupStyle);
		}

		#endregion
		#region Event Handlers
		/// <summary>
		/// No posted file, or a file name that reduces to empty, shows the message in validLit
		/// instead of uploading. Any exception from uploadFile stops the answer from being
		/// returned. An ArgumentException (wrong extension, no match in the zip) goes straight to
		/// the validator; anything else is logged first.
		/// </summary>
		private void ok_ButtonClick(Object sender, EventArgs e){
			
			HttpPostedFile pFile = inputFile.PostedFile;
			string fileName = String.Empty;
			if(pFile != null)
			{
				fileName = Path.GetFileName(pFile.FileName);
				if(fileName != null && fileName != String.Empty)
				{
					try
					{
						this.ReturnFromModalWindow(this.uploadFile(pFile), FileDialog._popupStyle);			
						this.closeSilent();									
					}
					catch(ArgumentException)
					{
						this.failValidation();									
					}
					catch(Exception ex){
						GlobalFunctions.logError(this.WebUser, "Unexpected error at upload dialog",ex);
						this.failValidation();
					}					
					return;
				}
			}
			this.validLit.Text=GlobalFunctions.getText("#TxGUIW169", WebUser, false);
			this.validLit.Visible=true;

		}

		private void failValidation(){
			this.fileValidator.IsValid=false;
		}

		/// <summary>
		/// Only these four flags open the dialog; create answers String.Empty for all others.
		/// </summary>
		private static bool isHandleableFlag(Compass2000Server.UI_FILE_DIALOG_FLAG selectedFlag){

			switch(selectedFlag){
				case Compass2000Server.UI_FILE_DIALOG_FLAG.UFDF_DATA_FILE_INPUT: 
				case Compass2000Server.UI_FILE_DIALOG_FLAG.UFDF_DATA_FILE_INPUT_INVISIBLE:
				case Compass2000Server.UI_FILE_DIALOG_FLAG.UFDF_FILE_INPUT_ZIP:
				case Compass2000Server.UI_FILE_DIALOG_FLAG.UFDF_TRANSLATION_CONFIGURATION_INPUT:
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Anchors the converted pattern at the start, and the lookahead (?!.) forbids any
		/// character after the match, so the whole extension must match. If the pattern matches
		/// ".zip", ".zipx" is still rejected because "x" follows.
		/// </summary>
		private string getExactlyMatchString(string matchString) 
		{
			return "^" + Utils.convertToRegularExpression(matchString) + "(?!.)";
		}

		/// <summary>
		/// Returns the path of the saved file, of the extracted matching entry, or of the directory
		/// holding a whole extracted zip.
		/// </summary>
		private string uploadFile(HttpPostedFile pFile){
			// First check extension
			string fileName = pFile.FileName;
			bool needsExtraction = false;
			string fileExtension = Path.GetExtension(fileName);
			string regExpr = this.getExactlyMatchString(this.requestedExtension);
			System.Text.RegularExpressions.Regex regObj = new System.Text.RegularExpressions.Regex(regExpr, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			bool correct = false;			
			// A file without the requested extension is still accepted when its extension is .zip,
			// and is then searched for a matching entry.
			if(!(correct = regObj.IsMatch(fileExtension))){
				regExpr = this.getExactlyMatchString(".ZIP");
				regObj = new System.Text.RegularExpressions.Regex(regExpr, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				if(correct = regObj.IsMatch(fileExtension))
				{
					needsExtraction = true;
				}
			}
			if(!correct){
				throw new ArgumentException("File "+ fileName + " does not match extension "+this.requestedExtension);
			}
			// With the zip-input flag the archive is always unpacked whole, even when its own
			// extension was the requested one.
			bool isZipInput = this.fileElement.Flags == Compass2000Server.UI_FILE_DIALOG_FLAG.UFDF_FILE_INPUT_ZIP;
			// Create File Path in temp directory
			string saveFile = this.CreateTempFileName(this.WorkDirectory, fileName);
			// Save file to server
			pFile.SaveAs(saveFile);
			
			if(isZipInput)
			{
				needsExtraction = true;
			}
			if(needsExtraction)
			{
				// From here on, correct means a matching entry was found; the zip-input branch
				// never sets it.
				correct=false;
				string zipFilename = saveFile;
				if(isZipInput)
				{		
					// For zip input the result becomes a fresh directory, while zipFilename keeps
					// the archive path for reading and deletion.
					saveFile = this.CreateTempDirectory();
				}
				FileInputStream fileIn=null;
				ZipInputStream zipIn=null;				
				try
				{
					fileIn=new FileInputStream(zipFilename);
					zipIn=new ZipInputStream(fileIn);
					regExpr = this.getExactlyMatchString(this.requestedExtension);
					regObj = new System.Text.RegularExpressions.Regex(regExpr, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					ZipEntry entry; 
					string uncomprFilename=null;
					while((entry = zipIn.getNextEntry()) != null)
					{
						if(entry.isDirectory() == false)
						{
							try
							{
								uncomprFilename = entry.getName();
								// Each entry name is unrooted and the target path is checked
								// against the directory. An entry that would land outside throws
								// ArgumentException, which the per-entry catch logs before the
								// loop moves on.
								uncomprFilename = Utils.UnrootPath(uncomprFilename);
								if(isZipInput)
								{							
									this.uncompressFile(zipIn, ensureInsideDirectory(saveFile, Path.Combine(saveFile, uncomprFilename)));															
								}
								else{
									// Only the first entry whose extension matches is extracted;
									// break ends the loop, and saveFile now names that extracted
									// file.
									if(regObj.IsMatch(System.IO.Path.GetExtension(uncomprFilename)))
									{								
										this.uncompressFile(
											zipIn,
											saveFile=ensureInsideDirectory(this.WorkDirectory, this.CreateTempFileName(this.WorkDirectory, uncomprFilename)));
										correct=true;						
										break;														
									}
								}
							}
							catch(Exception ex){
								// A failing entry is logged and skipped instead of aborting the
								// whole archive.
								GlobalFunctions.logError(this.WebUser, this.WebUser.Substitute("#TxGUIW201"), ex);
							}					
						}
					}					
				}
				finally{
					// Both streams are closed before the archive is deleted; a failed delete is
					// only logged.
					Utils.closeStreamSilent(zipIn);
					Utils.closeStreamSilent(fileIn);
					try
					{
						System.IO.File.Delete(zipFilename);
					}
					catch(Exception ex)
					{
						GlobalFunctions.logError(this.WebUser, ex);
					}
					// Raising ArgumentException here lets ok_ButtonClick treat a zip without a
					// matching entry like a wrong extension.
					if(!(isZipInput) && !correct)
					{
						throw new ArgumentException("Could not find match in zip file");
					}
				}
			}
			// if zip input -> the archive is already unpacked into its folder so
			// nothing to do.
			if(!isZipInput)
			{
				// check if uploadfile was saved
				if (!System.IO.File.Exists(saveFile)) {
					// A non-zip result must exist on disk; ok_ButtonClick logs this exception as
					// unexpected before failing validation.
					throw new System.IO.FileNotFoundException("Uploaded file was not saved");
				}

			}
			return saveFile;
		}
		/// <summary>
		/// Both paths are made absolute, and the base gets exactly one trailing separator. With
		/// base C:\work, C:\work\a.txt passes while C:\workother\a.txt does not; the comparison
		/// ignores case. The path is returned as given, not in its full form.
		/// </summary>
		private static string ensureInsideDirectory(string baseDirectory, string path)
		{
			string fullBase = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(path);
			if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("Path " + path + " is outside of directory " + baseDirectory);
			}
			return path;
		}
		/// <summary>
		/// The name is the current tick count followed by the counter: ticks 1234 with counter 0
		/// give directory 12340 under WorkDirectory. The directory's full path is returned.
		/// </summary>
		public string CreateTempDirectory(){		
			// create temporary directory
			long ticks = System.DateTime.Now.Ticks;
			System.Threading.Interlocked.Increment(ref this._tempDirectoryCounter);
			System.IO.DirectoryInfo dirinfo = System.IO.Directory.CreateDirectory( System.IO.Path.Combine(this.WorkDirectory , ticks.ToString()+this._tempDirectoryCounter.ToString()) );
			return dirinfo.FullName;
		}
		/// <summary>
		/// Copies the entry the stream is positioned on, in 2048-byte blocks, until read returns -1
		/// at that entry's end. Missing parent directories are created first, and an existing file
		/// is overwritten.
		/// </summary>
		private void uncompressFile (ZipInputStream inputStream, string file) 
		{
			FileOutputStream outStream=null;
			try
			{
				int BUFFER_SIZE = 2048;
				string directoryname = System.IO.Path.GetDirectoryName(file);
				if (System.IO.Directory.Exists(directoryname) == false) 
				{
					System.IO.Directory.CreateDirectory(directoryname);
				}
				outStream = new FileOutputStream(file, false);
				sbyte[] buf = new sbyte[BUFFER_SIZE];
				int len;
				while((len = inputStream.read(buf)) != -1) 
				{
					outStream.write(buf, 0, len);
				}
			}
			finally
			{
				if(outStream != null)
				{
					outStream.flush();
				}
				Utils.closeStreamSilent(outStream);
			}
		}
		#endregion
	}
}
