using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The title area above the grid: the spread's title and, under it, the active sheet's
	/// title, each shown when its TitleInfo is visible and styled from it.
	/// </summary>
	internal class TitleBar : Table
	{
		public TitleBar(RalraNo spread, bool designMode)
		{
			EnableViewState = false;
			CellPadding = 0;
			CellSpacing = 0;
			Width = Unit.Percentage(100.0);
			Style.Add("border-collapse", "collapse");

			double height = 0;
			if (spread.TitleInfo.Visible)
				height += AddTitle(spread.TitleInfo, "title");
			SheetView sheet = spread.ActiveSheetView;
			if (sheet != null && sheet.TitleInfo.Visible)
				height += AddTitle(sheet.TitleInfo, "subtitle");
			if (height > 0)
				Height = Unit.Pixel((int)height);
		}

		/// <summary>
		/// Adds one row for title and returns its pixel height (0 when it has none).
		/// </summary>
		private double AddTitle(TitleInfo title, string id)
		{
			TableRow row = new TableRow();
			TableCell cell = new TableCell();
			cell.ID = id;
			cell.Text = title.Text.Length == 0 ? "&nbsp;" : HttpUtility.HtmlEncode(title.Text);
			if (!title.BackColor.IsEmpty)
				cell.BackColor = title.BackColor;
			if (!title.ForeColor.IsEmpty)
				cell.ForeColor = title.ForeColor;
			cell.HorizontalAlign = title.HorizontalAlign;
			if (title.Font != null)
				cell.Font.CopyFrom(title.Font);
			Inset margin = title.Margin;
			if (margin != null)
				cell.Style.Add("padding", margin.Top + "px " + margin.Right + "px " + margin.Bottom + "px " + margin.Left + "px");
			if (title.Border != null)
				Border.ApplyBorder(cell, title.Border);
			if (!title.Height.IsEmpty)
				cell.Height = title.Height;
			row.Cells.Add(cell);
			Rows.Add(row);
			return title.Height.Type == UnitType.Pixel ? title.Height.Value : 0;
		}
	}
}
