using System;
using System.Threading;

namespace Autodesk.Productstream.Compass.Webserver.Application
{
	/// <summary>
	/// A dialog that a page opens modally: the page to show, its size, and the answer that the
	/// dialog page hands to the waiting opener.
	/// </summary>
	public class DialogElement : WebElement, IDisposable
	{
		public readonly WebElement CreatingElement;
		public readonly string Title;
		public string PageName;
		/// <summary>The size of the dialog's iframe; a create() that sets none keeps 400 x 150.</summary>
		public int Width = 400;
		public int Height = 150;
		/// <summary>The layer that ModalWindowOpen shows the dialog in.</summary>
		public string PopupStyle;

		private readonly ManualResetEvent answered = new ManualResetEvent(false);
		private object answer;

		public DialogElement(WebElement creatingElement, string name, WebUserApplication application, string title)
			: base(name, application)
		{
			CreatingElement = creatingElement;
			Title = title;
		}

		/// <summary>The width of the dialog's longest text: here its title.</summary>
		public virtual int MaxTextWidth
		{
			get { return Title.Length * User.XOffset; }
		}

		/// <summary>Hands the answer to the waiting opener; only the first answer counts.</summary>
		public void SetAnswer(object value)
		{
			lock (answered)
			{
				if (!answered.WaitOne(0))
				{
					answer = value;
					answered.Set();
				}
			}
		}

		/// <summary>Waits for the answer while keepWaiting holds; null when it stops holding first.</summary>
		public object WaitForAnswer(Func<bool> keepWaiting)
		{
			while (!answered.WaitOne(1000))
			{
				if (!keepWaiting())
					return null;
			}
			return answer;
		}

		/// <summary>Ends the dialog: it leaves the user's application and OnDispose runs.</summary>
		public void Dispose()
		{
			Application.Unregister(this);
			OnDispose();
		}

		protected virtual void OnDispose()
		{
		}
	}
}
