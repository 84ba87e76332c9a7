/*
 * A server control that renders as a plain div element.
 */
using System.Web.UI.HtmlControls;

namespace Autodesk.Productstream.Compass.Webserver.UI.WebControls
{
	/// <summary>A div element.</summary>
	public class HtmlDiv : HtmlGenericControl
	{
		public HtmlDiv() : base("div")
		{
		}
	}
}
