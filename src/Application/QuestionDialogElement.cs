/*
 * Holds a question with up to three answer labels and turns text lengths into pixel widths.
 * MaxTextWidth comes from the widest label and is computed once, then cached. QuestionWidth comes
 * from the longest line of the question.
 */
using System;
using Autodesk.Productstream.Compass.Webserver.ComInterop;

namespace Autodesk.Productstream.Compass.Webserver.Application
{
	/// <summary>
	/// DialogElement less object (Element) to initiate a Question Dialog
	/// </summary>
	public sealed class QuestionDialogElement : DialogElement
	{	
		public string Question;
		public string Label1;
		public string Label2;
		public string Label3;
		/// <summary>
		/// -1 marks the cached width as not yet computed.
		/// </summary>
		private int maxTextWidth = -1;

		public QuestionDialogElement(WebElement creatingElement, WebUserApplication application, 
			string title, string question, string label1, string label2, string label3)
			: base(creatingElement, "QuestionDialog", application, title)
		{
			// question must be non-null. Newlines become <br>, and QuestionWidth later splits on
			// that same tag.
			Question = question.Replace("\n", "<br>"); // automatic line breaks (where expected by client)
			Label1 = label1;
			Label2 = label2;
			Label3 = label3;
			this.PageName = "questiondialog.aspx";
		}

		public override int MaxTextWidth
		{
			get 
			{
				if (maxTextWidth == -1) {
					int length1 = 0;
					int length2 = 0;
					int length3 = 0;
					if (this.Label1 != null) {
						length1 = Label1.Length;
					}
					if (this.Label2 != null) {
						length2 = Label2.Length;
					}
					if (this.Label3 != null) {
						length3 = Label3.Length;
					}

					// Null labels count as zero characters. For example, labels of 3, 8 and 5
					// characters with an XOffset of 7 give 8 * 7 = 56.
					maxTextWidth = Math.Max(length1,Math.Max(length2,length3)) * User.XOffset;
				}
				return maxTextWidth;
			}
		}

		public int QuestionWidth
		{
			get
			{
				int maxWidth = 0;
				if (this.Question != null) 
				{
					string[] newlineSeparator = { "<br>" };
					// Each line is measured on its own. With an XOffset of 7, "Yes<br>Continue"
					// gives 8 * 7 = 56, not the length of the whole string.
					string[] splittedQuestion = Question.Split(newlineSeparator, System.StringSplitOptions.None);
					for (int i = 0;i < splittedQuestion.Length; i++) 
					{
						if (splittedQuestion[i].Length * User.XOffset > maxWidth) 
						{
							maxWidth = splittedQuestion[i].Length * User.XOffset;	
						}
					}
				}
				return maxWidth;
			}
		}

		public int CellSpacing
		{
			get { return 10; }
		}
	}
}
