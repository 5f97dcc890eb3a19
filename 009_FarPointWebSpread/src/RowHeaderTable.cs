using System.Web.UI;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Row header table that writes a COLGROUP after its begin tag, so the widths of the row
	/// header columns come from COL elements under fixed table layout.
	/// </summary>
	internal class RowHeaderTable : Table
	{
		private RalraNo spread;

		public RowHeaderTable(RalraNo spread)
		{
			this.spread = spread;
		}

		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			base.RenderBeginTag(writer);
			if (spread == null || spread.ActiveSheetView == null)
				return;
			SheetView sheet = spread.ActiveSheetView;
			writer.WriteLine("<COLGROUP>");
			for (int col = 0; col < sheet.RowHeader.ColumnCount; col++)
			{
				if (!sheet.RowHeaderColumnAxisModel.GetVisible(col))
					continue;
				// The col width excludes CellSpacing and never drops below 1px.
				int colWidth = sheet.RowHeaderColumnAxisModel.GetSize(col) - sheet.CellSpacing;
				if (colWidth <= 0)
					colWidth = 1;
				string column = string.Format("<col index={0} width={1}px", col, colWidth);
				if (!sheet.RowHeaderColumnAxisModel.GetResizable(col))
					column += " Sizable=false";
				writer.WriteLine(column + ">");
			}
			writer.WriteLine("</COLGROUP>");
		}
	}
}
