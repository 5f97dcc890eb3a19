/*
 * Builds the server-side HTML for a spread's column header: a DIV holding one fixed-layout table,
 * one row per emitted header row of the active sheet, filled with ColumnHeaderCell controls.
 * CreateControl runs in OnPreRender, or at once in design mode. It counts the visible header rows
 * and columns, then builds a LayoutModel of header spans so that cells covered by a span are
 * skipped. A frozen instance renders only the frozen columns, and the other renders the rest, with
 * browser flags on theSpread changing ranges and styles. For a nested spread, the header height is
 * also added to ancestor rows.
 */
using System;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls ;
using System.Web.UI.Design ;
using System.Web.UI.WebControls;
using FarPoint.Web.Spread.Design;
using FarPoint.Web.Spread.Model ;

namespace FarPoint.Web.Spread
{
	internal class SpreadColumnHeader :SSPanel
	{
		/// <summary>
		/// The owning spread; every method reads the active sheet and the firefox and safari flags
		/// through it, at call time.
		/// </summary>
		private RalraNo theSpread;
		private Appearance style;
		private int visibleRows;
		private int visibleCols;
		/// <summary>
		/// Rebuilt by each CreateControl before any row is created; CreateSheetHeader queries it by
		/// visible row index and visible column index.
		/// </summary>
		private LayoutModel colHeaderLayoutModel;
		/// <summary>
		/// True for the instance that renders only frozen columns; it selects the column range, the
		/// layout arguments, the table ID and whether the gray area cell is added.
		/// </summary>
		private bool frozenColumns;

		public SpreadColumnHeader(RalraNo spread, bool designMode) : this(spread, designMode, false) { }
		public SpreadColumnHeader(RalraNo spread, bool designMode, bool frozenColumns)
			: base("DIV")
		{
			this.theSpread = spread;
			// View state is off because OnPreRender discards the children and rebuilds them on
			// each render.
			this.EnableViewState = false;
			this.frozenColumns = frozenColumns;

			// Outside design mode nothing is built here; OnPreRender builds the content.
			if (designMode)
			{
				CreateControl(designMode);
			}
		}

		
		private int GetVisibleRowCount()
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int numVisibleRows = 0;
			for (int i = 0; i < sheetView.ColumnHeader.RowCount; i++)
			{
				// Counts header rows on the header row axis, not sheet rows.
				if (sheetView.ColumnHeaderRowAxisModel.GetVisible(i)) numVisibleRows++;
			}
			return numVisibleRows;
		}

		private int GetVisibleColCount()
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int numVisibleCols = 0;
			for (int i = 0; i < sheetView.ColumnCount; i++)
			{
				if (sheetView.GetColumnVisible(i)) numVisibleCols++;
			}
			return numVisibleCols;
		}

		private int GetVisibleFrozColCount()
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int numVisibleCols = 0;
			// On firefox no frozen columns are counted, so the frozen layout gets 0 visible
			// columns.
			if (!theSpread.firefox)
			{
				for (int i = 0; i < sheetView.FrozenColumnCount; i++)
				{
					if (sheetView.GetColumnVisible(i)) numVisibleCols++;
				}
			}
			return numVisibleCols;
		}


		protected void CreateControl(bool designMode)
		{
			if (theSpread.GetParentSpread() != null && theSpread.IsUpperLevel())
			{
				Attributes.CssStyle.Add("position", "absolute");
			}

			SheetView sheetView = theSpread.ActiveSheetView;

			// Without an active sheet the DIV is left empty apart from any position style set
			// above.
			if (sheetView == null)
				return;

         	if (!theSpread.firefox && !designMode)
				Attributes.CssStyle.Add("position", "relative");

            // create visible row count
			visibleRows = GetVisibleRowCount();            

            // create visible columns count
			visibleCols = GetVisibleColCount();

            // adjust layout
			colHeaderLayoutModel = new LayoutModel(theSpread);
			// The frozen layout covers columns 0 to FrozenColumnCount - 1. The non-frozen layout
			// passes FrozenColumnCount as its fourth argument, or 0 on safari, where
			// CreateSheetHeader also starts at firstCol rather than after the frozen columns.
			if (frozenColumns == true)
			{
				int c = GetVisibleFrozColCount();
				colHeaderLayoutModel.CreateLayoutModel(visibleRows, c , 0, 0, sheetView.ColumnHeader.RowCount, sheetView.FrozenColumnCount,
					sheetView.ColumnHeaderSpanModel, sheetView.ColumnHeaderRowAxisModel, sheetView.ColumnAxisModel, false, true);
			}
			else
			{
				colHeaderLayoutModel.CreateLayoutModel(visibleRows, visibleCols, 0, theSpread.safari ? 0 : sheetView.FrozenColumnCount, sheetView.ColumnHeader.RowCount, sheetView.ColumnCount,
					sheetView.ColumnHeaderSpanModel, sheetView.ColumnHeaderRowAxisModel, sheetView.ColumnAxisModel, false, true);
			}
	
			// Clearing first means a second CreateControl call replaces the table rather than
			// adding another.
			Controls.Clear();
			style = new Appearance();

			int tableHeight = 0;
			Table table = new ColFooterTable(theSpread, frozenColumns, designMode);
			table.Attributes.CssStyle.Add("TABLE-LAYOUT", "fixed");

			// setting appropriate attributes for SS100 to mimic a grid.
			table.CellPadding = 0;
			table.CellSpacing = sheetView.CellSpacing;
			table.BorderWidth = 0;

			// On safari with zero cell spacing, the table gets a 1px left border in the grid line
			// color.
			if (theSpread.safari && sheetView.CellSpacing == 0)
			{
                // initialize left border color.
				table.Attributes.CssStyle.Add("border-left", "1px solid " + RalraNo.GetColorValue(sheetView.GridLineColor));
			}

			// -1 means no auto-text index; any other value is written to the table as the
			// ColTextIndex attribute.
			if (sheetView.ColumnHeaderAutoTextIndex != -1)
				table.Attributes.Add("ColTextIndex", sheetView.ColumnHeaderAutoTextIndex.ToString());

			if (theSpread.GetParentSpread() == null || theSpread.firefox)
				table.Width = Unit.Percentage(100);

			if (sheetView.GridLines == GridLines.None)
				table.GridLines = GridLines.None;
			else
				table.GridLines = GridLines.Both;

			table.Height = Unit.Percentage(100);			
			// Distinct IDs tell the frozen table from the non-frozen one.
			if (frozenColumns)
				table.ID = "fcht";
			else
				table.ID = "cht";
			this.Controls.Add(table);

			if (theSpread.firefox && sheetView.CellSpacing > 0)
				table.GridLines = GridLines.None;

			int absoluteIndex = 0;
			int firstRow = sheetView.firstRow;
			// The loop runs over ColumnHeader.RowCount rows from sheetView.firstRow. In cell
			// layout only visible rows are emitted, while in row-template layout only the last of
			// these rows is. absoluteIndex counts the emitted rows and serves as the visible row
			// index for span lookups.
			for (int row = firstRow; row < firstRow + sheetView.ColumnHeader.RowCount; row++)
			{
				if (sheetView.ColumnHeaderRowAxisModel.GetVisible(row) && (int)sheetView.LayoutMode == (int)SheetView.LayoutModeType.CellLayoutMode
					|| (sheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode && row == firstRow+sheetView.ColumnHeader.RowCount - 1)) 
				{
					TableRowEx tableRow = new TableRowEx(sheetView, TableRowEx.SpreadPart.ColumnHeader);
					tableRow.Attributes.Add("RalraNo", "ch");

					table.Rows.Add(tableRow);
					int curHeight;
					if ((int)sheetView.LayoutMode == (int)SheetView.LayoutModeType.CellLayoutMode)
					curHeight = sheetView.ColumnHeaderRowAxisModel.GetVisible(row) ? sheetView.ColumnHeaderRowAxisModel.GetSize(row) : 0;
					else 
						curHeight = sheetView.ColumnHeaderRowAxisModel.GetSize(row);

					tableRow.Height = curHeight;
					// tableHeight adds each emitted row's height plus CellSpacing; two rows of 20
					// with spacing 1 give 42.
					tableHeight += curHeight + sheetView.CellSpacing;

					CreateSheetHeader(row, absoluteIndex, tableRow, designMode);
					absoluteIndex++;
				}
			}

			BackColor = theSpread.BackColor;

			// chainning
			// recalculate related height when spread within a spread.
			if (theSpread.GetParentSpread() != null && theSpread.HierarchicalView && sheetView.Parent != null)
			{
				// For a hierarchical child spread, this adds one more spacing, plus 1 pixel
				// (parent spacing 0) or 2 pixels when horizontal grid lines show. For example, 42
				// + 1 + 1 = 44 with spacing 1, grid lines on and parent spacing 0.
				tableHeight += sheetView.CellSpacing;
				if (sheetView.GridLines == GridLines.Both || sheetView.GridLines == GridLines.Horizontal)
				{
					if (sheetView.Parent.CellSpacing == 0)
						tableHeight++;
					else
						tableHeight += 2;
				}

				// The total is added to the row named ID + "rh" in each ancestor, walking up until
				// a spread has no parent.
				for (RalraNo curSpread = theSpread;
					curSpread != null && curSpread.GetParentSpread() != null;
					curSpread = curSpread.GetParentSpread())
				{
					// FindControl looks in the parent spread; if no such row is found, that level
					// is skipped.
					TableRow parentRow = (TableRow)curSpread.GetParentSpread().FindControl(curSpread.ID + "rh");
					if (parentRow != null)
						parentRow.Height = ((int)parentRow.Height.Value) + tableHeight;
				}
			}
		}

		private int GetRelationIndex(SheetView sheet, string relation)
		{
			// Returns the position of relation among the sheet's child relations, or 0 when none
			// matches, the same value a match at position 0 gives.
			for (int i = 0; i < sheet.ChildRelationCount; i++)
			{
				if (sheet.GetChildRelation(i) == relation)
					return i;
			}
			return 0;
		}

		/// <summary>
		/// Adds a hidden, zero-height row with one cell per visible column, each carrying its width
		/// and the FpCol, index, NAME and Sizable attributes, then writes the final index count to
		/// the table's COLS attribute.
		/// </summary>
		protected virtual void CreateHiddenRow(Table table, bool designMode)
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			TableRow row = new TableRow();
			table.Rows.Add(row);
			row.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
			row.Height = Unit.Pixel(0);

			string name = string.Empty;
			// For a nested spread, each NAME begins with the top spread's ID, followed by "_" and
			// a relation index for each level from this spread upward. With top ID "S" and one
			// level at relation 2, column 3 gets NAME "S_23".
			if (theSpread.GetTopSpread() != theSpread)
			{
				RalraNo topSpread = theSpread.GetTopSpread();
				name = topSpread.ID;
				for (RalraNo curSpread = theSpread; curSpread.GetParentSpread() != null; curSpread = curSpread.GetParentSpread())
				{
					name += "_" + GetRelationIndex(curSpread.GetParentSpread().ActiveSheetView, curSpread.ActiveSheetView.RelationName);
				}
			}

			int index = 0;

			int start = 0;
			int end = sheetView.ColumnCount;
			if (frozenColumns)
			{
				start = 0;
				end = sheetView.FrozenColumnCount;
			}
			else
			{
				// Outside the frozen table, index starts at the number of visible frozen columns,
				// so numbering continues after them; design mode resets it to 0 over all columns.
				index = 0;
				for (int i = 0; i < sheetView.FrozenColumnCount; i++)
				{
					if (sheetView.GetColumnVisible(i)) index++;
				}
				start = sheetView.FrozenColumnCount;
				if (theSpread.firefox)
					start = 0;
				end = sheetView.ColumnCount;
			}

			if (designMode)
			{
				index = 0;
				start = 0;
				end = sheetView.ColumnCount;
			}
			
			for (int col = start; col < end; col++)
			{
				if (sheetView.GetColumnVisible(col))
				{
					TableCell cell = new TableCell();
					cell.Text = "h";
					int w = 0;
					// With zero spacing and end above 1, the start column is widened by 1 and the
					// column at end - 1 is narrowed by 1; widths 50, 60, 70 from column 0 render
					// as 51, 60, 69.
					if (sheetView.CellSpacing == 0 && end > 1)
					{
						if (col == start)
							w = sheetView.GetColumnWidth(start) + 1;
						else if (col == end - 1)
							w = sheetView.GetColumnWidth(col) - 1;
						else
							w = sheetView.GetColumnWidth(col);
					}
					else
						w = sheetView.GetColumnWidth(col);
					// A negative width leaves the cell's width unset.
					if (w >= 0)
						cell.Width = w;
					cell.Attributes.Add("FpCol", col.ToString());
					cell.Attributes.Add("index", index.ToString());
					if (name.Length > 0)
					{
						cell.Attributes.Add("NAME", name + col.ToString());
					}
					if (!sheetView.GetColumnSizeable(col))
						cell.Attributes.Add("Sizable", "false");
					row.Cells.Add(cell);
					index++;
				}
			}
			// A top-level spread, or one whose parent sheet has no child relations, gets an extra
			// 1000px filler cell at the end of the row.
			if (theSpread.GetParentSpread() == null || theSpread.GetParentSpread().ActiveSheetView.ChildRelationCount == 0)
			{
				TableCell cell = new TableCell();
				cell.Width = Unit.Pixel(1000);
				row.Cells.Add(cell);
			}

			table.Attributes.Add("COLS", index.ToString());
		}


		/// <summary>
		/// index is the sheet's header row, used for styles and labels, while visibleRowIndex is
		/// the row's position in colHeaderLayoutModel.
		/// </summary>
		protected void CreateSheetHeader(int index, int visibleRowIndex, TableRow row, bool designMode)
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			ColumnHeaderCell cell = null;

			StyleInfo style = new StyleInfo ();
			int visibleIndex = 0;    //visible index reviese rows for spanning
			// Non-frozen columns start at firstCol or FrozenColumnCount, whichever is larger; on
			// safari they start at firstCol.
			int startCol = Math.Max(sheetView.firstCol, sheetView.FrozenColumnCount);
			if (theSpread.safari)
			{
				startCol = sheetView.firstCol;
			}
			int endCol = sheetView.DataModel.ColumnCount;
			if (frozenColumns)
			{
				startCol = 0;
				endCol = sheetView.FrozenColumnCount;
			}
			if (designMode)
			{
				visibleIndex = 0;
				startCol = sheetView.firstCol;
				endCol = sheetView.DataModel.ColumnCount;
			}
			for (int col = startCol; col < endCol; col++)
			{
				if (sheetView.GetColumnVisible(col) || (int)sheetView.LayoutMode != (int)SheetView.LayoutModeType.CellLayoutMode)
				{
					CellRange span = null;
					if ((int)sheetView.LayoutMode == (int)SheetView.LayoutModeType.CellLayoutMode)
					{
						// A cell that a span covers but does not anchor is skipped; visibleIndex
						// still advances, so later lookups stay aligned with the layout model.
						span = colHeaderLayoutModel.Find(visibleRowIndex, visibleIndex);
						if (span != null && (span.RowCount > 1 || span.ColumnCount > 1) && (span.Row != visibleRowIndex || span.Column != visibleIndex))
						{
							visibleIndex++;
							continue;
						}
					}
					
					cell = new ColumnHeaderCell(theSpread);
					row.Cells.Add(cell);

					style.Reset ();
					// The style object is reset and reused for every cell. The alternating slot is
					// index modulo AltRowCount, so with AltRowCount 2, header rows 0, 1 and 2 use
					// slots 0, 1 and 0; the view column is converted to a model column for the
					// lookup.
					sheetView.ColumnHeaderStyleModel.GetCompositeInfo(index, sheetView.GetModelColumnFromViewColumn(col), index % sheetView.ColumnHeaderStyleModel.AltRowCount, style);

					cell.CreateHeaderCell(index, col, style, sheetView.GetColumnLabel(index, col));
					if (span != null && (span.RowCount > 1 || span.ColumnCount > 1) && span.Row == visibleRowIndex && span.Column == visibleIndex)
					{
						cell.RowSpan = span.RowCount;
						cell.ColumnSpan = span.ColumnCount;
						cell.Attributes.Add("col", col.ToString());
						// scol is the visible index offset by startCol; with startCol 2 and
						// visibleIndex 1 it is "3".
						cell.Attributes.Add("scol", (visibleIndex + startCol).ToString());
					}

					visibleIndex++;
				}
			}
			
			//server have the same row spanning setting as client spread ex. server: 3, client: 5
			// to add extra cell for gray area color range correctly
			if ((theSpread.GetParentSpread() == null || theSpread.GetParentSpread().ActiveSheetView.ChildRelationCount == 0) && visibleRowIndex == 0 && !frozenColumns
				&& (int)sheetView.LayoutMode == (int)SheetView.LayoutModeType.CellLayoutMode
                || (sheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode && index == sheetView.firstRow + sheetView.ColumnHeader.RowCount - 1))
			{
				// The gray area cell follows the last header cell. It is added in the first
				// emitted row of a non-frozen, cell-layout header when the spread is top-level or
				// its parent sheet has no child relations, and on the last header row in
				// row-template layout. It spans all header rows, or 1 in template layout, and
				// takes 99% of the width.
				TableCell grayAreaCell = new TableCell();
				// An empty color falls back to SystemColors.Control; Transparent leaves BackColor
				// unset before the CSS color is written.
				if (sheetView.HeaderGrayAreaColor.IsEmpty)
				{
					grayAreaCell.BackColor = SystemColors.Control;
				}
				else if (sheetView.HeaderGrayAreaColor != Color.Transparent)
				{
					grayAreaCell.BackColor = sheetView.HeaderGrayAreaColor;
				}
				grayAreaCell.Attributes.CssStyle.Add("background-color", RalraNo.GetColorValue(grayAreaCell.BackColor));

				//Client mouseover CursorType
				string grayAreaCursorType = RalraNo.EnumConvorterToString(theSpread.ActiveSheetView.GrayAreaCursorType);
				// Client mouseover CursorUrl
				if (theSpread.ActiveSheetView.GrayAreaCursorImageUrl != null && theSpread.ActiveSheetView.GrayAreaCursorImageUrl.Length > 0)
				{
					// A cursor image URL is placed before the cursor type, with "auto" when the
					// type is empty or "notset"; URL "c.cur" with type "hand" gives "url('c.cur'),
					// hand".
					grayAreaCursorType = "url('" + theSpread.ActiveSheetView.GrayAreaCursorImageUrl + "'), " + (grayAreaCursorType.Length == 0 || grayAreaCursorType == "notset" ? "auto" : grayAreaCursorType);
				}
				// Only a cursor value that is exactly "auto", ignoring case, becomes "default"; a
				// value with an image URL is left unchanged.
				if (grayAreaCursorType.ToLowerInvariant() == "auto")
				{
					grayAreaCursorType = "default";
				}
				//Client mouseover CursorType
				if (grayAreaCursorType.Length > 0 && grayAreaCursorType != "notset")
				{
					grayAreaCell.Attributes.CssStyle.Add("cursor", grayAreaCursorType);
				}
				grayAreaCell.Attributes.Add("ControlType", "chgrayarea");
				grayAreaCell.Attributes.CssStyle.Add(HtmlTextWriterStyle.BackgroundImage, (theSpread.safari || theSpread.firefox ) ? "none" : "");
				if (!theSpread.safari && !theSpread.firefox)
				{
					grayAreaCell.Attributes.CssStyle.Add(HtmlTextWriterStyle.Filter, "");
				}
				grayAreaCell.RowSpan = sheetView.ColumnHeader.RowCount;
				if (sheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
				{
					grayAreaCell.RowSpan = 1;
				}
				grayAreaCell.Width = Unit.Percentage(99);
				row.Cells.Add(grayAreaCell);
				grayAreaCell.Text= "&nbsp;";

                // border-top attribute is not rendered for ColumnHeader row
                if (theSpread.safari) grayAreaCell.Attributes.CssStyle.Add("border-top", "0px");
			}

			// A header row that cannot be resized is marked Sizable="false".
			bool rowResizable = sheetView.ColumnHeaderRowAxisModel.GetResizable(index);
			if (!rowResizable)
				row.Attributes.Add("Sizable", "false");	// to display the row size cursor
		}

		/// <summary>
		/// Walks right from col until cr.ColumnCount visible columns are counted or the sheet ends,
		/// then returns the last column walked. With a span of 2 at column 4 and column 5 hidden,
		/// it returns 6.
		/// </summary>
		protected int GetNextColumn(CellRange cr, int col)
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int count = 0;
			int c = col;
			while (count < cr.ColumnCount)
			{
				if (sheetView.GetColumnVisible(c))
					count++;
				c++;
				if (c >= sheetView.ColumnCount)
					break;
			}
			return c - 1;
		}

		protected override void OnPreRender(EventArgs e)
		{

			this.Controls.Clear();
			this.ClearChildViewState();

			RalraNo curSpread = theSpread;
			bool sheetExists = curSpread != null;
			// Nothing is built when this spread or any of its ancestors has no sheets, which
			// leaves the DIV empty.
			while (curSpread != null)
			{
				if (curSpread.Sheets.Count == 0)
				{
					sheetExists = false;
					break;
				}

				curSpread = curSpread.GetParentSpread();
			}
            if (sheetExists)
            {
                CreateControl(false);
            }

			base.OnPreRender(e);

		}		
	}
}
