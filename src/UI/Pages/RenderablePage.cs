using System;
using Autodesk.Productstream.Compass.Webserver.Application;

namespace Autodesk.Productstream.Compass.Webserver.UI.Pages
{
	/// <summary>A page that opens dialogs modally over itself.</summary>
	public class RenderablePage : BasePage
	{
		/// <summary>
		/// Shows the dialog of element in a layer over this page and returns its answer: the layer,
		/// an iframe of the element's size showing its page, goes out at once; the request then
		/// waits until the dialog page answers (null if the request's time runs out first), ends the
		/// element and removes the layer.
		/// </summary>
		public object ModalWindowOpen(WebElement element, ref RenderablePage currentPage, string popupStyle)
		{
			DialogElement dialog = (DialogElement)element;
			dialog.PopupStyle = popupStyle;
			dialog.Application.Register(dialog);
			string layer = popupStyle + dialog.Id;
			Response.Write("<div id=\"" + layer + "\" class=\"" + popupStyle + "\" style=\"position:fixed;left:0;top:0;width:100%;height:100%;z-index:100;background:rgba(0,0,0,0.3)\">"
				+ "<iframe src=\"" + getPagePath(dialog.PageName) + "?element=" + dialog.Id + "\" width=\"" + dialog.Width + "\" height=\"" + dialog.Height
				+ "\" frameborder=\"0\" style=\"display:block;margin:60px auto;background:#fff\"></iframe></div>");
			Response.Flush();
			// A browser that went away may not be noticed, so the wait ends with the request's time.
			DateTime end = Context.Timestamp.AddSeconds(Server.ScriptTimeout);
			object answer = dialog.WaitForAnswer(() => Response.IsClientConnected && DateTime.Now < end);
			dialog.Dispose();
			Response.Write("<script type=\"text/javascript\">var l = document.getElementById('" + layer + "'); l.parentNode.removeChild(l);</script>");
			return answer;
		}

		/// <summary>The URL of a page of the web app, relative to this page.</summary>
		protected virtual string getPagePath(string page)
		{
			return page;
		}
	}
}
