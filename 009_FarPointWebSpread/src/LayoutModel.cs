using System;
using System.Design;
using System.Drawing.Design;
using System.Collections;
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
using System.Collections.Generic;

namespace FarPoint.Web.Spread {
	/// <summary>
	/// Layout
	/// </summary>
	internal class LayoutModel : DefaultSheetSpanModel {

		private RalraNo spread;
		private ArrayList tempRows;

		/// <summary>
		/// Only this constructor sets the spread and allocates tempRows. After the parameterless
		/// one, every layout call returns at once and TempRows is null.
		/// </summary>
		public LayoutModel(RalraNo spread) {
			this.spread = spread;
			tempRows = new ArrayList();
		}

		public LayoutModel() {
		}

		/// <summary>
		/// Gets the active sheet view.
		/// </summary>
		/// <returns>Returns the active sheet view.</returns>
		SheetView GetSheetView() {
			if (spread != null) {
				return this.spread.ActiveSheetView;
			}
			return null;
		}

		public ArrayList TempRows {
			get {
				return this.tempRows;
			}
		}

		/// <summary>
		/// Creates the row header cell layout model.
		/// </summary>
		/// <param name="visibleRows">The visible rows.</param>
		/// <param name="visibleCols">The visible cols.</param>
		/// <param name="bottomRow">The bottom row.</param>
		/// <param name="rightColumn">The right column.</param>
		public void CreateRowHeaderCellLayoutModel(int visibleRows, int visibleCols, int bottomRow, int rightColumn) {
			// Row headers use the sheet's row axis and the header's own column axis, starting at
			// the top row and column 0.
			SheetView sheetView = GetSheetView();
			if (sheetView == null) {
				return;
            }
            {
                CreateLayoutModel(visibleRows, visibleCols, sheetView.TopRow, 0, bottomRow, rightColumn, sheetView.RowHeaderSpanModel, sheetView.RowAxisModel, sheetView.RowHeaderColumnAxisModel, true, false);
            }
		}

		/// <summary>
		/// Creates the col header cell layout model.
		/// </summary>
		/// <param name="visibleRows">The visible rows.</param>
		/// <param name="visibleCols">The visible cols.</param>
		/// <param name="bottomRow">The bottom row.</param>
		/// <param name="rightColumn">The right column.</param>
		public void CreateColHeaderCellLayoutModel(int visibleRows, int visibleCols, int bottomRow, int rightColumn) {
			SheetView sheetView = GetSheetView();
			if (sheetView == null) {
				return;
            }
            {
                // Column headers start at row 0 of their own row axis and share the sheet's column
                // axis.
                CreateLayoutModel(visibleRows, visibleCols, 0, 0, bottomRow, rightColumn, sheetView.ColumnHeaderSpanModel, sheetView.ColumnHeaderRowAxisModel, sheetView.ColumnAxisModel, false, true);
            }
		}

		/// <summary>
		/// Creates the col footer cell layout model.
		/// </summary>
		/// <param name="visibleRows">The visible rows.</param>
		/// <param name="visibleCols">The visible cols.</param>
		/// <param name="bottomRow">The bottom row.</param>
		/// <param name="rightColumn">The right column.</param>
		public void CreateColFooterCellLayoutModel(int visibleRows, int visibleCols, int bottomRow, int rightColumn) {
			SheetView sheetView = GetSheetView();
			if (sheetView == null) {
				return;
            }
            {
                CreateLayoutModel(visibleRows, visibleCols, 0, 0, bottomRow, rightColumn, sheetView.ColumnFooterSpanModel, sheetView.ColumnFooterRowAxisModel, sheetView.ColumnAxisModel, false, true);
            }
		}

		/// <summary>
		/// Creates the cell layout model.
		/// </summary>
		/// <param name="visibleRows">The visible rows.</param>
		/// <param name="visibleCols">The visible cols.</param>
		/// <param name="bottomRow">The bottom row.</param>
		/// <param name="rightColumn">The right column.</param>
		/// <param name="spanModel">The span model.</param>
		public void CreateCellLayoutModel(int visibleRows, int visibleCols, int bottomRow, int rightColumn, ISheetSpanModel spanModel) {
			SheetView sheetView = GetSheetView();
			if (sheetView == null) {
				return;
            }
            // A null spanModel falls back to the sheet's own span model.
            if (spanModel == null)
            {
                CreateLayoutModel(visibleRows, visibleCols, sheetView.TopRow, 0, bottomRow, rightColumn, sheetView.SpanModel, sheetView.RowAxisModel, sheetView.ColumnAxisModel);
            }
            else
            {
                CreateLayoutModel(visibleRows, visibleCols, sheetView.TopRow, 0, bottomRow, rightColumn, spanModel, sheetView.RowAxisModel, sheetView.ColumnAxisModel);
            }
		}

		/// <summary>
		/// Create the Layout model
		/// </summary>
		/// <param name="visibleRows">total visible rows including spread headers,if any.</param>
		/// <param name="visibleCols">total visible columns including spread headers,if any.</param>
		/// <param name="topRow">visible row from the current view</param>
		/// <param name="leftColumn">visibile column from the current view</param>
		/// <param name="bottomRow">visible bottom row in the view</param>
		/// <param name="rightColumn">visible right column in the view</param>
		/// <param name="spanModel">Span Model</param>
		/// <param name="rowAxisModel">Row Axis Model</param>
		/// <param name="colAxisModel">Col Axis Model</param>
		public void CreateLayoutModel(int visibleRows, int visibleCols, int topRow, int leftColumn, int bottomRow, int rightColumn, ISheetSpanModel spanModel, ISheetAxisModel rowAxisModel, ISheetAxisModel colAxisModel) {
			CreateLayoutModel(visibleRows, visibleCols, topRow, leftColumn, bottomRow, rightColumn, spanModel, rowAxisModel, colAxisModel, false, false);
		}

		/// <summary>
		/// Create the Layout model
		/// </summary>
		/// <param name="visibleRows">total visible rows including spread headers,if any.</param>
		/// <param name="visibleCols">total visible columns including spread headers,if any.</param>
		/// <param name="topRow">visible row from the current view</param>
		/// <param name="leftColumn">visibile column from the current view</param>
		/// <param name="bottomRow">visible bottom row in the view</param>
		/// <param name="rightColumn">visible right column in the view</param>
		/// <param name="spanModel">Span Model</param>
		/// <param name="rowAxisModel">Row Axis Model</param>
		/// <param name="colAxisModel">Col Axis Model</param>
		/// <param name="rowHeader">if true, means CreateLayoutModel is called from Row header</param>
		/// <param name="columnHeader">if true, means CreateLayoutModel is called from Column header or footer</param>
		public void CreateLayoutModel(int visibleRows, int visibleCols, int topRow, int leftColumn, int bottomRow, int rightColumn, ISheetSpanModel spanModel, ISheetAxisModel rowAxisModel, ISheetAxisModel colAxisModel, bool rowHeader, bool columnHeader) {
			SheetView sheetView = GetSheetView();
			if (sheetView == null) {
				return;
			}
			// Group header rows are laid out here only for the data area, never for headers or
			// footers.
			if (!rowHeader && !columnHeader) {
				IGroupSupport groupModel = sheetView.DataModel as IGroupSupport;
				if (groupModel != null) {
					// curRow counts visible rows only, so a group row becomes a span over every
					// column at its rendered row index.
					int curRow = 0;
					for (int i = topRow; i <= bottomRow; i++) {
						if (sheetView.GetRowVisible(i)) {
							if (groupModel.IsGroup(i)) {
								Add(curRow, 0, 1, sheetView.ColumnCount);
							}
							curRow++;
						}
					}
				}
			}

			// Spans are fetched for the visible block only; the block size is inclusive, so top 3
			// to bottom 7 asks for 5 rows.
			IEnumerator spanEnum = spanModel.GetEnumerator(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1);
			while (spanEnum.MoveNext()) {
				CellRange cr = (CellRange) spanEnum.Current;

				// noticed there is offset in the cellrange, so just modify it here
                if (cr.Column != sheetView.GetViewColumnFromModelColumn(cr.Column))
                {
                    cr = new CellRange(cr.Row, sheetView.GetViewColumnFromModelColumn(cr.Column), cr.RowCount, cr.ColumnCount);
                }
				if (cr.Intersects(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1)) {
					if (columnHeader) {
						//for mergecell to work in ColumnHeader we need to intersect with the merge cells to add the cell in create layout.
						if (cr.Row < topRow || cr.Column < leftColumn || !rowAxisModel.GetVisible(cr.Row) || !colAxisModel.GetVisible(cr.Column)) {
							continue;
						}
					} else {
						//for mergecell to work in rowheader we need to intersect with the merge cells to add the cell in create layout.
						if (cr.Row < topRow || cr.Column < leftColumn || !sheetView.GetRowVisible(cr.Row) || !colAxisModel.GetVisible(cr.Column)) {
							continue;
						}
					}

					// The span anchor is turned from a sheet index into a rendered index by
					// counting only visible rows and columns before it.
					int row = 0;
					int column = 0;
					for (int colNo = leftColumn; colNo < cr.Column; colNo++) {
						if (colAxisModel.GetVisible(colNo)) {
							column++;
						}
					}

					for (int rowNo = topRow; rowNo < cr.Row; rowNo++) {
						if (columnHeader) {
							if (rowAxisModel.GetVisible(rowNo)) {
								row++;
							}
						} else {
							if (sheetView.GetRowVisible(rowNo)) {
								row++;
							}
						}
					}

					// Each group row in tempRows at or above the computed row pushes it down by
					// one. The list is read in order, so an earlier bump can carry the row past a
					// later entry.
					foreach (int grpRow in this.tempRows) {
						if (row >= grpRow) {
							row++;
						}
					}

                    // Without client script on a paged sheet past the first page, frozen rows are
                    // rendered above the page, so the row is shifted by their count.
                    if (!this.spread.EnableClientScript && this.spread.ActiveSheetView.FrozenRowCount != 0 && this.spread.ActiveSheetView.AllowPage && topRow > 0) {
                        row = row + this.spread.ActiveSheetView.FrozenRowCount;
                    }

					// The span size counts only its visible rows and columns, starting at 1 for
					// the anchor. A span over three columns with one hidden yields 2.
					int rowCount = 1;
					int columnCount = 1;

					for (int col = cr.Column + 1; col < cr.Column + cr.ColumnCount; col++) {
						if (colAxisModel.GetVisible(col)) {
							columnCount++;
                        }
                    }
					for (int r = cr.Row + 1; r < cr.Row + cr.RowCount; r++) {
						if (columnHeader) {
							if (rowAxisModel.GetVisible(r)) {
								rowCount++;
							}
						} else {
							if (sheetView.GetRowVisible(r)) {
								rowCount++;
							}
						}
					}

                    // With client script the row span is clipped to the rendered rows. Otherwise
                    // the test uses bottomRow but still clips to visibleRows. Both keep at least
                    // 1.
                    if (this.spread.EnableClientScript) {

                        // This is needed as part of the solution that allows row-span to expand the rendered rowspan to the actual visible rows
                        if (row + rowCount > visibleRows) {
                            rowCount = Math.Max(1, visibleRows - row);
                        }
                    }
                    else {
						if (row + rowCount > bottomRow)
							rowCount = Math.Max(1, visibleRows - row);
					}
					// A column span that runs past the rendered columns is cut to fit, never below
					// 1.
					if (column + columnCount > visibleCols)
						columnCount = Math.Max(1, visibleCols - column);
					Add(row, column, rowCount, columnCount);
				}
			}
		}

		/// <summary>
		/// Create Template Layout
		/// </summary>
		public void CreateRowTemplateLayoutModel(int visibleRows, int visibleCols, int topRow, int leftColumn, int bottomRow, int rightColumn, ISheetSpanModel spanModel, ISheetAxisModel rowAxisModel, ISheetAxisModel colAxisModel) {
			IEnumerator spanEnum = spanModel.GetEnumerator(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1);
			while (spanEnum.MoveNext()) {
				CellRange cr = (CellRange)spanEnum.Current;
				if (!cr.Intersects(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1))
					continue;
				if (cr.Row < topRow || cr.Column < leftColumn || !rowAxisModel.GetVisible(cr.Row) || !colAxisModel.GetVisible(cr.Column))
					continue;
				int row = cr.Row;
				int column = cr.Column;
				int rowCount = 1;
				int columnCount = 1;
				for (int col = cr.Column + 1; col < cr.Column + cr.ColumnCount; col++) {
					if (colAxisModel.GetVisible(col))
						columnCount++;
				}
				for (int r = cr.Row + 1; r < cr.Row + cr.RowCount; r++) {
					if (rowAxisModel.GetVisible(r))
						rowCount++;
				}
                if (row + rowCount > visibleRows)
                {
                    rowCount = Math.Max(1, visibleRows - row);
                }
                if (column + columnCount > visibleCols)
                {
                    columnCount = Math.Max(1, visibleCols - column);
                }
				Add(row, column, rowCount, columnCount);
			}
		}

    }
}
