using System.Web.UI;
using System.Web.UI.WebControls;

namespace Autodesk.Productstream.Compass.Webserver.UI.WebControls
{
	/// <summary>
	/// A DataGrid whose rows are clicked to select them: a click posts back the row's Select
	/// button, which may be in a hidden column, so the grid raises SelectedIndexChanged.
	/// </summary>
	public class WebGrid : DataGrid
	{
		public WebGrid()
		{
			SelectedItemStyle.CssClass = "selected";
		}

		protected override void Render(HtmlTextWriter writer)
		{
			foreach (DataGridItem item in Items)
				foreach (TableCell cell in item.Cells)
					foreach (Control control in cell.Controls)
					{
						IButtonControl button = control as IButtonControl;
						if (button != null && button.CommandName == SelectCommandName)
							item.Attributes["onclick"] = Page.ClientScript.GetPostBackEventReference(new PostBackOptions(control), true);
					}
			base.Render(writer);
		}
	}
}
