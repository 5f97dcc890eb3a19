/*
 * Writes a COLGROUP of col elements at the start of the table, with widths taken from the active
 * sheet view of the RalraNo control, so the browser sizes each column before it lays out any rows.
 * When the row header is visible and client script is off or the control is being designed, the
 * row header columns come first. The data column range then depends on the layout mode: in cell
 * layout with client script, the frozenColumns flag picks either the frozen part or the rest,
 * while designMode or the safari flag forces every column. In row template layout, the template's
 * columns are written instead.
 */
using System;
using System.Design;
using System.Drawing.Design;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Security.Permissions;
using System.Web.UI.WebControls;

using FarPoint.Web.Spread.Model;
using FarPoint.CalcEngine;
using Design=FarPoint.Web.Spread.Design;

namespace FarPoint.Web.Spread {
	internal class TableEx : Table {
		private RalraNo spread;
		private bool frozenColumns;
		private bool designMode;
		public TableEx(RalraNo spread, bool frozenColumns, bool designMode) {
			this.spread = spread;
			// Inside a designer the table gets fixed layout, so the col widths written below hold.
			if (spread.Site != null && spread.Site.DesignMode) {
				Attributes.CssStyle.Add("table-layout", "fixed");
			}
			this.frozenColumns = frozenColumns;
			this.designMode = designMode;
		}

		public override void RenderBeginTag(HtmlTextWriter output) {
			base.RenderBeginTag(output);
			if (spread != null && spread.ActiveSheetView != null) {
				output.WriteLine("<COLGROUP>");
				SheetView sheetView = spread.ActiveSheetView;
				string colWidth = string.Empty;
				
				// Write out Row Header col width
				if (spread.RowHeaderVisible) {
					if (!spread.EnableClientScript || (spread.Site != null && spread.Site.DesignMode)) {
						for (int j = 0; j < sheetView.RowHeaderDataModel.ColumnCount; j++) {
							if (!sheetView.RowHeaderColumnAxisModel.GetVisible(j) && sheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode) {
								continue;
							}
							if (sheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode && j != sheetView.RowHeaderDataModel.ColumnCount - 1) {
								continue;
							}
							// In row template mode only the last row header column gets here, and
							// it keeps its size even if hidden. Cell spacing is subtracted and the
							// result clamped at zero, e.g. size 40 with spacing 2 gives
							// width=38px.
							int   colValue = (sheetView.RowHeaderColumnAxisModel.GetVisible(j) || sheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode ? sheetView.RowHeaderColumnAxisModel.GetSize(j) : 0) - sheetView.CellSpacing;
							if (colValue < 0) { colValue = 0; }
							colWidth = "<col width=" + colValue.ToString() + "px>";
							output.WriteLine(colWidth);
						}
					}
				}


				int frozenIndex = 0;
				int colStart = 0;
				int colStop  = sheetView.ColumnCount;
				int colsUsed = 0;
				int lastCol  = 0;

				// Write out Columns width
				if (sheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode) {
					if (spread.EnableClientScript) {
						if (frozenColumns) {
							colStart = 0;
							colStop  = sheetView.FrozenColumnCount;

						} else {
							// frozenIndex starts past the visible frozen columns, so col ids in
							// this non-frozen table continue their numbering: 3 frozen columns
							// with 1 hidden start it at 2.
							for (int i = 0; i < sheetView.FrozenColumnCount; i++) {
								if (sheetView.GetColumnVisible(i)) {
									frozenIndex++;
								}
  							}
							colStart = sheetView.FrozenColumnCount;
							colStop  = sheetView.ColumnCount;
						}
					}
					if (designMode || spread.safari) {
						// okay, our design mode Width is the problem, its perfect, except for frozen columns.
						frozenIndex = 0;
						colStart = 0;
						colStop  = sheetView.ColumnCount;
					}

					// advance the start one col if the first column is not visible
					while (colStart < colStop && !sheetView.GetColumnVisible(colStart)) {
						colStart++;
					}

					// used to displaed frozen columns with table spacing as 0
					for (int col = colStart; col < colStop; col++) {
						if (sheetView.GetColumnVisible(col)) {
							colsUsed++;
							lastCol = col;
						}
					}
				}

				// Template Layout - contrived
				if (sheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode) {
					colStart = 0;
					colStop  = sheetView.RowTemplate.ColumnCount;
				}

				// write out the cols now
				for (int i = colStart; i < colStop; i++) {
					int cwidth = 0;
					if (sheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode) {
						if (!sheetView.GetColumnVisible(i)) {
							continue;
						}

                        // With no cell spacing and two or more visible columns, only the last
                        // visible one loses a pixel, clamped at zero: widths 50 and 60 become 50
                        // and 59.
                        if (sheetView.CellSpacing == 0 && colsUsed > 1)
                        {
							// only allow the last col to take up the slack.
							if (i == lastCol) {
								cwidth = Math.Max(sheetView.GetColumnWidth2(i) - 1, 0);
							} else {
								cwidth = sheetView.GetColumnWidth2(i);
							}
						} else {
							cwidth = sheetView.GetColumnWidth2(i);
						}
					}

					// Template Layout
					if (sheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode) {
						if (!sheetView.RowTemplate.GetColumnVisible(i)) {
							continue;
						}
						cwidth = sheetView.RowTemplate.LayoutColumnAxisModel.GetSize(i);
					}


					if (this.Rows.Count > 0) {
                        // Every written width is at least 1px. With client script on, the id and
                        // index carry frozenIndex, while FpCol carries the sheet column index i.
                        cwidth = Math.Max(cwidth, 1);
						if (spread.EnableClientScript) {
							colWidth = "<col width=" + cwidth + "px id=" + spread.ClientID + "col" + frozenIndex + "v index=" + frozenIndex + " FpCol=" + i + "";
							if (!sheetView.GetColumnSizeable(i)) {
								colWidth += " Sizable=false";
							}
						} else {
							colWidth = "<col width=" + cwidth + "px";
						}

						colWidth += ">";
					}
					output.WriteLine(colWidth);
					// Hidden columns leave the loop through continue before this point, so
					// frozenIndex counts only columns that were written.
					frozenIndex++;
				}

				output.WriteLine("</COLGROUP>");
			}
		}
		
	}
}
