/*
 * Computes repaint rectangles for parts of the spreadsheet view and asks the hosting control to
 * redraw them. The parts are the focus row and column strips around the active cell, column header
 * and footer ranges, the cells next to the active cell, chart shapes that overlap a repainted
 * area, and cell ranges in one or all viewport panes. Each method turns sheet row and column
 * indexes into pixel rectangles through the panes' row band and column segment lists. It then
 * calls Invalidate, or for headers and footers while deferInvalidate is set, queues the rectangle
 * through AddInvalidRect. All InvalidateCells and InvalidateCellRange overloads end in
 * InvalidateCellRangeInPane, which also repaints merged spans and overlapping charts. The header,
 * footer and cell-range paths return early while layout is suspended, the view is disposing or
 * lastSheetView is set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using GrapeCity.Spreadsheet;
namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Repaints the strips of the active column above and below the active cell, and of the
		/// active row left and right of it, in every row and column pane, without repainting the
		/// active cell itself. The flags in focusCellMode choose which strips are repainted.
		/// </summary>
		protected internal void InvalidateFocusCellRange(FocusCellMode focusCellMode)
		{
			// No flag set means nothing to repaint.
			if (focusCellMode == 0)
			{
				return;
			}
			SheetView sheetView = this.GetSheetView();
			SpreadViewportInfo viewportInfo = this.GetCurrentViewportInfo();
			GrapeCity.Spreadsheet.Worksheet activeSheet = sheetView.Worksheet;
			int column = sheetView.ActiveColumnIndex;
			int row = sheetView.ActiveRowIndex;
			// The active cell reference comes from the current selection only when there is at
			// least one selection and a valid active selection index; otherwise it is the single
			// active row and column.
			bool hasSelections = activeSheet.View.SelectionCount > 0 && activeSheet.View.ActiveCellIndex >= 0;
			GrapeCity.Spreadsheet.Reference activeCellRef = (hasSelections ? activeSheet.View.GetSelection(activeSheet.View.ActiveCellIndex) : new GrapeCity.Spreadsheet.Reference(row, column));
			GrapeCity.Spreadsheet.Reference mergedRef;
			// When the active reference lies in a merged block, the whole merged block is treated
			// as the active cell, so the strips start and end outside the merge.
			activeSheet.LayoutManager.FindMergedCell(activeCellRef.Row, activeCellRef.Column, activeCellRef.Row2, activeCellRef.Column2, out mergedRef);
			if (!mergedRef.IsEmpty())
			{
				activeCellRef = mergedRef;
			}
			// selectInfoRef sets the cross extent of the strips: the active column's width for the
			// column strip, the active row's height for the row strip. It is widened to any merged
			// cell overlapping the active cell.
			GrapeCity.Spreadsheet.Reference selectInfoRef = new GrapeCity.Spreadsheet.Reference(row, column);
			mergedRef = activeSheet.LayoutManager.FindOverlapMergedCell(row, column, row, column);
			if (!mergedRef.IsEmpty())
			{
				selectInfoRef = mergedRef;
			}
			// Row pane indexes run from -1 through RowPaneCount inclusive, so the extra panes at
			// both ends are visited as well as the regular ones. Note that rowCount holds the
			// viewport's bottom row index, not a count.
			for (int pane = -1; pane <= viewportInfo.RowPaneCount; pane++)
			{
				int topRowIndex = this.GetViewportTopRow(pane);
				int rowCount = this.GetViewportBottomRow(pane);
				for (int c = -1; c <= viewportInfo.ColumnPaneCount; c++)
				{
					int leftColumnIndex = this.GetViewportLeftColumn(c);
					int columnCount = this.GetViewportRightColumn(c);
					// Column strip. It is skipped when there is no active column (-1) or when the
					// active reference has no row (Row < 0).
					if ((focusCellMode & FocusCellMode.Column) != 0 && column != -1)
					{
						int column2 = selectInfoRef.Column;
						int selectColumnCount = selectInfoRef.Column2 - column2 + 1;
						if (activeCellRef.Row >= 0)
						{
							int startRow = activeCellRef.Row;
							int endRow = activeCellRef.Row2;
							// For pane -1 the range is stretched to cover the row indexes returned
							// by GetPinnedIndexesAfterFrozen. It starts at row 0 when frozen rows
							// exist and at the first pinned row otherwise, and reaches at least
							// the last pinned row.
							if (pane == -1)
							{
								int[] rows = sheetView.GetPinnedIndexesAfterFrozen(true);
								if (rows != null && rows.Length > 0)
								{
									rowCount = Math.Max(rowCount, rows[rows.Length - 1]);
									topRowIndex = ((sheetView.FrozenRowCount > 0) ? 0 : rows[0]);
								}
							}
							// Example: top row 0, bottom row 20, active rows 5..5. The part above
							// covers rows 0..4 (count 5 - 0 = 5), and the part below covers rows
							// 6..20 (count 20 - 5 = 15). Either part is skipped when the active
							// cell touches that edge.
							if (startRow > topRowIndex)
							{
								FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(topRowIndex, column2, startRow - topRowIndex, selectColumnCount);
								Rectangle colHeaderRect = this.GetSelectionBounds(range, pane, c, false);
								this.spreadControl.Invalidate(colHeaderRect);
							}
							if (endRow < rowCount)
							{
								FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(endRow + 1, column2, rowCount - endRow, selectColumnCount);
								Rectangle colHeaderRect = this.GetSelectionBounds(range, pane, c, false);
								this.spreadControl.Invalidate(colHeaderRect);
							}
						}
					}
					// Row strip, mirroring the column strip with columns in place of rows. Pane -1
					// again widens the range to the pinned columns from
					// GetPinnedIndexesAfterFrozen(false).
					if ((focusCellMode & FocusCellMode.Row) != 0 && row != -1)
					{
						int selectRowIndex = selectInfoRef.Row;
						int selectRowCount = selectInfoRef.Row2 - selectRowIndex + 1;
						if (activeCellRef.Column >= 0)
						{
							int startColumn = activeCellRef.Column;
							int endColumn = activeCellRef.Column2;
							if (c == -1)
							{
								int[] columns = sheetView.GetPinnedIndexesAfterFrozen(false);
								if (columns != null && columns.Length > 0)
								{
									columnCount = Math.Max(columnCount, columns[columns.Length - 1]);
									leftColumnIndex = ((sheetView.FrozenColumnCount > 0) ? 0 : columns[0]);
								}
							}
							// As above, columnCount is the right column index. The left part ends
							// just before startColumn, and the right part runs from endColumn + 1
							// through that index.
							if (startColumn > leftColumnIndex)
							{
								FarPoint.Win.Spread.Model.CellRange range2 = new FarPoint.Win.Spread.Model.CellRange(selectRowIndex, leftColumnIndex, selectRowCount, startColumn - leftColumnIndex);
								Rectangle rect = this.GetSelectionBounds(range2, pane, c, false);
								this.spreadControl.Invalidate(rect);
							}
							if (endColumn < columnCount)
							{
								FarPoint.Win.Spread.Model.CellRange range2 = new FarPoint.Win.Spread.Model.CellRange(selectRowIndex, endColumn + 1, selectRowCount, columnCount - endColumn);
								Rectangle rect = this.GetSelectionBounds(range2, pane, c, false);
								this.spreadControl.Invalidate(rect);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Repaints column header cells in the header row range [row, row + rowCount) and column
		/// range [column, column + columnCount), across every column pane. Runs of adjacent header
		/// rows and columns are combined into one rectangle per run. Resize-indicator extensions,
		/// span-corner cells and merged header spans are added to that rectangle.
		/// </summary>
		protected internal void InvalidateColumnHeaderCells(int row, int column, int rowCount, int columnCount)
		{
			// Nothing is computed while layout is suspended, while disposing, while lastSheetView
			// is set, or before the band lists exist, because the segment lists used below would
			// be missing or stale.
			if (this.LayoutSuspended || this.isDisposing || this.lastSheetView != null)
			{
				return;
			}
			if (this.rowBandLists == null || this.bandRanges == null)
			{
				return;
			}
			SheetView sheetView = this.GetSheetView();
			// A hidden control has nothing to repaint. When sameColumnSpan is set on the sheet,
			// this method repaints nothing.
			if (sheetView == null || this.spreadControl == null || !this.spreadControl.Visible || sheetView.sameColumnSpan)
			{
				return;
			}
			RowSegmentList headerRows = this.GetRowPanes(false);
			if (headerRows == null || headerRows.Count == 0)
			{
				return;
			}
			GridLayout2 info = this.GetViewportLayout(true);
			// -1 is the wildcard: all header rows, or all sheet columns. An explicit column count
			// is clamped to the sheet's column count.
			if (row == -1)
			{
				row = 0;
				rowCount = sheetView.ColumnHeaderRowCount;
			}
			if (column == -1)
			{
				column = 0;
				columnCount = sheetView.ColumnCount;
			}
			else
			{
				columnCount = Math.Min(columnCount, sheetView.ColumnCount);
			}
			int gridLineWidthX = 0;
			int gridLineWidthY = 0;
			// With enhanced borders a cell's border can reach into its neighbours. The rectangle
			// is therefore inflated by half the larger width of the first and last visible
			// columns, and by half the larger height of the first and last header rows that have a
			// nonzero height. Example: edge columns 60 and 80 wide give gridLineWidthX = 40. A
			// first header row 0 high followed by one 20 high gives gridLineWidthY = 10.
			if (rowCount > 0 && columnCount > 0 && this.spreadControl.UsesEnhancedBorders())
			{
				gridLineWidthX = sheetView.GetColumnWidth(this.FindPreviousVisibleColumn(column + columnCount - 1, false, false)) / 2;
				int col = sheetView.GetColumnWidth(this.GetVisibleColumn(column, false, false)) / 2;
				gridLineWidthX = Math.Max(gridLineWidthX, col);
				BandRange headerRow = headerRows.GetSegment(row);
				int gridLineRowIndex = row;
				gridLineWidthY = headerRow.Count / 2;
				// Skips zero-height header rows from the top until one with height is found or the
				// range ends. The loop at the bottom does the same from the end upward.
				while (gridLineWidthY == 0 && gridLineRowIndex < row + rowCount - 1)
				{
					headerRow = headerRows.GetSegment(++gridLineRowIndex);
					gridLineWidthY = headerRow.Count / 2;
				}
				gridLineRowIndex = row + rowCount - 1;
				headerRow = headerRows.GetSegment(gridLineRowIndex);
				int gridLine2Y = headerRow.Count;
				while (gridLine2Y == 0 && gridLineRowIndex > row)
				{
					headerRow = headerRows.GetSegment(--gridLineRowIndex);
					gridLine2Y = headerRow.Count;
				}
				gridLineWidthY = Math.Max(gridLineWidthY, gridLine2Y / 2);
			}
			// getCorner and cornerHeight are declared once for the whole call and passed by ref.
			// Whatever GetColumnResizeBoundsCore or GetColumnResizeBounds sets carries into later
			// runs and panes.
			bool getCorner = false;
			int
			cornerHeight = 0;
			// Column pane indexes run from -1 through info.ColumnCount inclusive. For each pane,
			// clip is that pane's part of the column header band: its x offset and width, at the
			// row header's total width, with the column header's height.
			for (int i = -1; i < info.ColumnCount + 1; i++)
			{
				ColumnSegmentList leftColumns = this.GetColumnPane(i, true);
				CellLayout frozenCells = this.GetColumnSpanCacheForRow(i);
				Rectangle clip = new Rectangle(this.GetColumnPaneXOffset(i), this.GetRowHeaderTotalWidth(), this.GetColumnPaneWidth(i), this.GetColumnHeaderHeight());
				for (int j = 0; j < headerRows.Count; j++)
				{
					BandRange topHeaderRow = headerRows[j];
					// Finds the first header row band inside the requested row range, then
					// advances j over the following bands that are also inside. This yields one
					// top-to-bottom run, and the outer loop continues after it.
					if (!(row > topHeaderRow.Origin) && topHeaderRow.Origin < row + rowCount)
					{
						BandRange bottomHeaderRow = topHeaderRow;
						for (; j + 1 < headerRows.Count; j++)
						{
							BandRange headerRow = headerRows[j + 1];
							if (row > headerRow.Origin || headerRow.Origin >= row + rowCount)
							{
								break;
							}
							bottomHeaderRow = headerRow;
						}
						for (int k = 0; k < leftColumns.Count; k++)
						{
							ColumnSegment headerColumn = leftColumns[k];
							// Column runs are built the same way. With
							// ResizeZeroIndicator.Enhanced, zero-width columns past the end of the
							// range still join the run, so the resize indicator drawn for a hidden
							// column is repainted too.
							if (!(column > headerColumn.Index) && headerColumn.Index < column + columnCount)
							{
								ColumnSegment rightHeaderColumn = headerColumn;
								for (; k + 1 < leftColumns.Count; k++)
								{
									ColumnSegment column2 = leftColumns[k + 1];
									if (column > column2.Index || column2.Index >= column + columnCount && ((this.ResizeZeroIndicator != ResizeZeroIndicator.Enhanced || column2.Width != 0)))
									{
										break;
									}
									rightHeaderColumn = column2;
								}
								// Left to right, the run spans from headerColumn's start to the
								// right edge of rightHeaderColumn. The branch below mirrors this
								// for right-to-left, where the later column lies further left.
								if (this.IsLeftToRight())
								{
									Rectangle rect = new Rectangle(headerColumn.Start, topHeaderRow.Start, rightHeaderColumn.Start + rightHeaderColumn.Width - headerColumn.Start, bottomHeaderRow.Start + bottomHeaderRow.Count - topHeaderRow.Start);
									rect.Inflate(gridLineWidthX, gridLineWidthY);
									int startX = 0;
									int width = 0;
									// GetColumnResizeBoundsCore reports extra width and a leftward
									// shift for the resize indicator, and may set getCorner and
									// cornerHeight. Those values widen and lengthen the rectangle
									// before it is clipped to the pane's header band.
									this.GetColumnResizeBoundsCore(headerColumn, rightHeaderColumn, ref startX, ref width, sheetView, ref getCorner, ref cornerHeight);
									rect.Width += width;
									rect.X -= startX;
									rect.Height += cornerHeight;
									rect.Intersect(clip);
									// While deferInvalidate is set the rectangle is queued in
									// deferredRectangles instead of being repainted at once.
									if (this.deferInvalidate)
									{
										AddInvalidRect(ref this.deferredRectangles, rect);
									}
									else
									{
										this.spreadControl.Invalidate(rect);
									}
									// When no corner was reported, GetColumnHeaderSpanOffset gives
									// a segment offset from the last column of the run. If that
									// offset is nonzero and lands inside this pane's column list,
									// that column segment is also repainted, stretched vertically
									// by cornerHeight on both sides.
									if (!getCorner)
									{
										int adjust = 0;
										this.GetColumnHeaderSpanOffset(sheetView, rightHeaderColumn.Index, -1, ref adjust);
										if (adjust != 0 && k + adjust >= 0 && k + adjust < leftColumns.Count)
										{
											ColumnSegment cornerColumn = leftColumns[k + adjust];
											startX = 0;
											width = 0;
											rect = new Rectangle(cornerColumn.Start, topHeaderRow.Start, cornerColumn.Width, bottomHeaderRow.Start + bottomHeaderRow.Count - topHeaderRow.Start);
											this.GetColumnResizeBounds(cornerColumn, ref startX, ref width, sheetView, ref getCorner, ref cornerHeight);
											rect.Width += width;
											rect.X -= startX;
											rect.Inflate(0, cornerHeight);
											if (this.deferInvalidate)
											{
												AddInvalidRect(ref this.deferredRectangles, rect);
											}
											else
											{
												this.spreadControl.Invalidate(rect);
											}
										}
									}
								}
								else
								{
									// Right-to-left version. Here the rectangle is intersected
									// with the clip right after inflating, before the resize
									// width, shift and corner height are added.
									Rectangle rect = new Rectangle(rightHeaderColumn.Start, topHeaderRow.Start, headerColumn.Start + headerColumn.Width - rightHeaderColumn.Start, bottomHeaderRow.Start + bottomHeaderRow.Count - topHeaderRow.Start);
									rect.Inflate(gridLineWidthX, gridLineWidthY);
									rect.Intersect(clip);
									int startX = 0;
									int width = 0;
									this.GetColumnResizeBoundsCore(headerColumn, rightHeaderColumn, ref startX, ref width, sheetView, ref getCorner, ref cornerHeight);
									rect.Width += width;
									rect.X -= startX;
									rect.Height += cornerHeight;
									if (this.deferInvalidate)
									{
										AddInvalidRect(ref this.deferredRectangles, rect);
									}
									else
									{
										this.spreadControl.Invalidate(rect);
									}
									if (!getCorner)
									{
										int adjust = 0;
										this.GetColumnHeaderSpanOffset(sheetView, rightHeaderColumn.Index, -1, ref adjust);
										if (adjust != 0 && k + adjust >= 0 && k + adjust < leftColumns.Count)
										{
											ColumnSegment cornerColumn = leftColumns[k + adjust];
											startX = 0;
											width = 0;
											rect = new Rectangle(cornerColumn.Start, topHeaderRow.Start, cornerColumn.Width, bottomHeaderRow.Start + bottomHeaderRow.Count - topHeaderRow.Start);
											this.GetColumnResizeBounds(cornerColumn, ref startX, ref width, sheetView, ref getCorner, ref cornerHeight);
											rect.Width += width;
											rect.X -= startX;
											rect.Inflate(0, cornerHeight);
											if (this.deferInvalidate)
											{
												AddInvalidRect(ref this.deferredRectangles, rect);
											}
											else
											{
												this.spreadControl.Invalidate(rect);
											}
										}
									}
								}
							}
						}
					}
				}
				// The span cache entry is matched by comparing its Column fields with the
				// requested row range and its Row fields with the requested column range. Each
				// matching entry's view rectangle, clamped by RectangleClamp, is repainted or
				// queued.
				for (int l = 0; l < frozenCells.Count; l++)
				{
					CellSpanInfo frozenCell = frozenCells[l];
					if (row <= frozenCell.Column && frozenCell.Column < row + rowCount && column <= frozenCell.Row && frozenCell.Row < column + columnCount)
					{
						Rectangle rect = RectangleClamp.CreateClampedRectangle(frozenCell.ViewColumn, frozenCell.ViewRow, frozenCell.ViewColumnCount, frozenCell.ViewRowCount);
						if (this.deferInvalidate)
						{
							AddInvalidRect(ref this.deferredRectangles, rect);
						}
						else
						{
							this.spreadControl.Invalidate(rect);
						}
					}
				}
			}
		}
		/// <summary>
		/// Footer counterpart of InvalidateColumnHeaderCells. It has the same runs, resize
		/// extensions and span-offset corner cells, but row bands come from GetRowResizePanes,
		/// spans from GetColumnSpanCache, and nothing is clipped to a pane band.
		/// </summary>
		protected internal void InvalidateColumnFooterCells(int row, int column, int rowCount, int columnCount)
		{
			if (this.LayoutSuspended || this.isDisposing || this.lastSheetView != null)
			{
				return;
			}
			if (this.rowBandLists == null || this.bandRanges == null)
			{
				return;
			}
			SheetView sheetView = this.GetSheetView();
			if (sheetView == null || this.spreadControl == null || !this.spreadControl.Visible || sheetView.sameColumnSpan)
			{
				return;
			}
			RowSegmentList headerRows = this.GetRowResizePanes(false);
			if (headerRows == null || headerRows.Count == 0)
			{
				return;
			}
			GridLayout2 info = this.GetViewportLayout(true);
			// -1 selects all footer rows or all columns. Unlike the header path, an explicit
			// column count is not clamped here, and enhanced-border inflation is computed without
			// checking that the counts are positive.
			if (row == -1)
			{
				row = 0;
				rowCount = sheetView.ColumnFooterRowCount;
			}
			if (column == -1)
			{
				column = 0;
				columnCount = sheetView.ColumnCount;
			}
			int gridLineWidthX = 0;
			int gridLineWidthY = 0;
			if (this.spreadControl.UsesEnhancedBorders())
			{
				gridLineWidthX = sheetView.GetColumnWidth(this.FindPreviousVisibleColumn(column + columnCount - 1, false, false)) / 2;
				int col = sheetView.GetColumnWidth(this.GetVisibleColumn(column, false, false)) / 2;
				gridLineWidthX = Math.Max(gridLineWidthX, col);
				BandRange headerRow = headerRows.GetSegment(row);
				int gridLineRowIndex = row;
				gridLineWidthY = headerRow.Count / 2;
				while (gridLineWidthY == 0 && gridLineRowIndex < row + rowCount - 1)
				{
					headerRow = headerRows.GetSegment(++gridLineRowIndex);
					gridLineWidthY = headerRow.Count / 2;
				}
				gridLineRowIndex = row + rowCount - 1;
				headerRow = headerRows.GetSegment(gridLineRowIndex);
				int gridLine2Y = headerRow.Count;
				while (gridLine2Y == 0 && gridLineRowIndex > row)
				{
					headerRow = headerRows.GetSegment(--gridLineRowIndex);
					gridLine2Y = headerRow.Count;
				}
				gridLineWidthY = Math.Max(gridLineWidthY, gridLine2Y / 2);
			}
			// cornerHeight is reset to 0 at the start of every column run below, so a corner
			// height from one run does not lengthen the next. getCorner still carries over.
			bool getCorner = false;
			int
			cornerHeight = 0;
			for (int i = -1; i < info.ColumnCount + 1; i++)
			{
				ColumnSegmentList leftColumns = this.GetColumnPane(i, true);
				CellLayout frozenCells = this.GetColumnSpanCache(i);
				for (int j = 0; j < headerRows.Count; j++)
				{
					BandRange topHeaderRow = headerRows[j];
					if (!(row > topHeaderRow.Origin) && topHeaderRow.Origin < row + rowCount)
					{
						BandRange bottomHeaderRow = topHeaderRow;
						for (; j + 1 < headerRows.Count; j++)
						{
							BandRange headerRow = headerRows[j + 1];
							if (row > headerRow.Origin || headerRow.Origin >= row + rowCount)
							{
								break;
							}
							bottomHeaderRow = headerRow;
						}
						for (int k = 0; k < leftColumns.Count; k++)
						{
							ColumnSegment headerColumn = leftColumns[k];
							if (!(column > headerColumn.Index) && headerColumn.Index < column + columnCount)
							{
								ColumnSegment rightHeaderColumn = headerColumn;
								for (; k + 1 < leftColumns.Count; k++)
								{
									ColumnSegment column2 = leftColumns[k + 1];
									if (column > column2.Index || column2.Index >= column + columnCount && ((this.ResizeZeroIndicator != ResizeZeroIndicator.Enhanced || column2.Width != 0)))
									{
										break;
									}
									rightHeaderColumn = column2;
								}
								cornerHeight = 0;
								if (this.IsLeftToRight())
								{
									Rectangle rect = new Rectangle(headerColumn.Start, topHeaderRow.Start, rightHeaderColumn.Start + rightHeaderColumn.Width - headerColumn.Start, bottomHeaderRow.Start + bottomHeaderRow.Count - topHeaderRow.Start);
									rect.Inflate(gridLineWidthX, gridLineWidthY);
									int startX = 0;
									int width = 0;
									this.GetColumnResizeBoundsCore(headerColumn, rightHeaderColumn, ref startX, ref width, sheetView, ref getCorner, ref cornerHeight);
									rect.Width += width;
									rect.X -= startX;
									// Footer rectangles are queued in deferredFooterRectangles
									// while deferInvalidate is set. The span-offset corner
									// rectangles below are queued in deferredRectangles.
									if (this.deferInvalidate)
									{
										AddInvalidRect(ref this.deferredFooterRectangles, rect);
									}
									else
									{
										this.spreadControl.Invalidate(rect);
									}
									if (!getCorner)
									{
										int adjust = 0;
										this.GetColumnHeaderSpanOffset(sheetView, rightHeaderColumn.Index, -1, ref adjust);
										if (adjust != 0 && k + adjust >= 0 && k + adjust < leftColumns.Count)
										{
											ColumnSegment cornerColumn = leftColumns[k + adjust];
											startX = 0;
											width = 0;
											rect = new Rectangle(cornerColumn.Start, topHeaderRow.Start, cornerColumn.Width, bottomHeaderRow.Start + bottomHeaderRow.Count - topHeaderRow.Start);
											this.GetColumnResizeBounds(cornerColumn, ref startX, ref width, sheetView, ref getCorner, ref cornerHeight);
											rect.Width += width;
											rect.X -= startX;
											if (this.deferInvalidate)
											{
												AddInvalidRect(ref this.deferredRectangles, rect);
											}
											else
											{
												this.spreadControl.Invalidate(rect);
											}
										}
									}
								}
								else
								{
									Rectangle rect = new Rectangle(rightHeaderColumn.Start, topHeaderRow.Start, headerColumn.Start + headerColumn.Width - rightHeaderColumn.Start, bottomHeaderRow.Start + bottomHeaderRow.Count - topHeaderRow.Start);
									rect.Inflate(gridLineWidthX, gridLineWidthY);
									int startX = 0;
									int width = 0;
									this.GetColumnResizeBoundsCore(headerColumn, rightHeaderColumn, ref startX, ref width, sheetView, ref getCorner, ref cornerHeight);
									rect.Width += width;
									rect.X -= startX;
									if (this.deferInvalidate)
									{
										AddInvalidRect(ref this.deferredFooterRectangles, rect);
									}
									else
									{
										this.spreadControl.Invalidate(rect);
									}
									if (!getCorner)
									{
										int adjust = 0;
										this.GetColumnHeaderSpanOffset(sheetView, rightHeaderColumn.Index, -1, ref adjust);
										if (adjust != 0 && k + adjust >= 0 && k + adjust < leftColumns.Count)
										{
											ColumnSegment cornerColumn = leftColumns[k + adjust];
											startX = 0;
											width = 0;
											rect = new Rectangle(cornerColumn.Start, topHeaderRow.Start, cornerColumn.Width, bottomHeaderRow.Start + bottomHeaderRow.Count - topHeaderRow.Start);
											this.GetColumnResizeBounds(cornerColumn, ref startX, ref width, sheetView, ref getCorner, ref cornerHeight);
											rect.Width += width;
											rect.X -= startX;
											if (this.deferInvalidate)
											{
												AddInvalidRect(ref this.deferredRectangles, rect);
											}
											else
											{
												this.spreadControl.Invalidate(rect);
											}
										}
									}
								}
							}
						}
					}
				}
				// Merged footer spans from the pane's span cache, matched with the same crossed
				// Column/Row comparison as in the header path.
				for (int l = 0; l < frozenCells.Count; l++)
				{
					CellSpanInfo frozenCell = frozenCells[l];
					if (row <= frozenCell.Column && frozenCell.Column < row + rowCount && column <= frozenCell.Row && frozenCell.Row < column + columnCount)
					{
						Rectangle rect = RectangleClamp.CreateClampedRectangle(frozenCell.ViewColumn, frozenCell.ViewRow, frozenCell.ViewColumnCount, frozenCell.ViewRowCount);
						if (this.deferInvalidate)
						{
							AddInvalidRect(ref this.deferredFooterRectangles, rect);
						}
						else
						{
							this.spreadControl.Invalidate(rect);
						}
					}
				}
			}
		}
		/// <summary>
		/// Repaints the area around the active cell after the active cell changes. In row-selection
		/// mode this is the previous, current and next rows across all column panes plus their row
		/// headers; otherwise it is a block from the previous to the next visible row and column.
		/// </summary>
		internal void InvalidateActiveCellArea()
		{
			// Without a viewport layout there are no pane coordinates to map indexes onto.
			if (this.viewportLayout == null)
			{
				return;
			}
			SheetView sheetView = this.GetSheetView();
			if (sheetView != null)
			{
				// Row selection applies in RowMode. It also applies in any mode other than Normal
				// and ReadOnly, provided the selection unit is not Column.
				bool rowSelectMode = sheetView.OperationModeInternal == FarPoint.Win.Spread.OperationMode.RowMode || (sheetView.SelectionUnitInternal != FarPoint.Win.Spread.Model.SelectionUnit.Column && sheetView.OperationModeInternal != FarPoint.Win.Spread.OperationMode.Normal && sheetView.OperationModeInternal != FarPoint.Win.Spread.OperationMode.ReadOnly);
				if (rowSelectMode)
				{
					// Example: active row 10 with rows 9 and 11 visible gives startRow 9 and
					// endRow 11, so three rows are repainted. The clamps keep the neighbours
					// within 0 and RowCount - 1.
					int startRow = this.FindPreviousVisibleRow(Math.Max(0, sheetView.ActiveRowIndex - 1), false);
					int endRow = this.FindVisibleRow(Math.Min(sheetView.RowCount - 1, sheetView.ActiveRowIndex + 1), false);
					if (endRow >= startRow)
					{
						int columnPaneCount = this.GetColumnViewportCount();
						// The last column pane index is included only when trailing frozen columns
						// exist; otherwise the loop stops one pane earlier.
						for (int c = -1; c <= columnPaneCount - ((sheetView.FrozenTrailingColumnCount == 0) ? 1 : 0); c++)
						{
							int startCol = this.GetViewportLeftColumn(c);
							this.InvalidateCellRange(startRow, startCol, endRow - startRow + 1, this.GetViewportRightColumn(c) - startCol + 1, true);
							// The row header is repainted for every column pane visited, with the
							// same row range each time.
							this.InvalidateRowHeaderCells(startRow, -1, endRow - startRow + 1, -1);
						}
						return;
					}
				}
				else
				{
					// Outside row mode, the block reaches one visible row and column on each side
					// of the active cell, clamped to the sheet. Example: active cell (4, 7) with
					// all neighbours visible repaints rows 3..5 and columns 6..8. The check below
					// skips the repaint when the searches produce an inverted range.
					int startRow = this.FindPreviousVisibleRow(Math.Max(0, sheetView.ActiveRowIndex - 1), false);
					int startCol = this.FindPreviousVisibleColumn(Math.Max(0, sheetView.ActiveColumnIndex - 1), false, false);
					int endRow = this.FindVisibleRow(Math.Min(sheetView.RowCount - 1, sheetView.ActiveRowIndex + 1), false);
					int endCol = this.GetVisibleColumn(Math.Min(sheetView.ColumnCount - 1, sheetView.ActiveColumnIndex + 1), false, false);
					if (endRow >= startRow && endCol >= startCol)
					{
						this.InvalidateCellRange(startRow, startCol, endRow - startRow + 1, endCol - startCol + 1, true);
					}
				}
			}
		}
		/// <summary>
		/// For each chart shape that has a positive outline thickness and overlaps bounds, repaints
		/// the shape plus a margin, then repaints other charts that overlap that enlarged area.
		/// </summary>
		private void InvalidateChartShapesCore(SheetView sheetView, Rectangle bounds)
		{
			foreach (FarPoint.Win.Spread.DrawingSpace.PSObject item in sheetView.DrawingContainer.ContainedObjects)
			{
				object obj = item;
				if (!(obj is FarPoint.Win.Spread.Chart.ChartShape))
				{
					continue;
				}
				int num = (int)((FarPoint.Win.Spread.Chart.ChartShape)obj).ShapeOutlineThickness;
				// A thickness of -1 is treated as 1, and shapes with a thickness of 0 or less are
				// skipped.
				num = ((num == -1) ? 1 : num);
				if (num <= 0)
				{
					continue;
				}
				// The margin is the outline thickness plus 10 pixels on every side. Example:
				// thickness 2 inflates the zoomed rectangle by 12 horizontally and vertically.
				num += 10;
				Rectangle rectangle = Rectangle.Round(item.ZoomedRectangle);
				rectangle.Inflate(num, num);
				if (bounds.IntersectsWith(rectangle))
				{
					item.InvalidateRectangle(rectangle);
					// Only one level of neighbours is followed. InvalidateOtherChartShapes does
					// not call back into this method.
					this.InvalidateOtherChartShapes(sheetView, item, rectangle);
				}
			}
		}
		/// <summary>
		/// Guards the chart pass so that sheets with no drawing container, or no contained objects,
		/// skip it entirely.
		/// </summary>
		internal void InvalidateChartShapes(SheetView sheetView, Rectangle bounds)
		{
			if (sheetView.DrawingContainer != null && sheetView.DrawingContainer.ContainedObjects != null && sheetView.DrawingContainer.ContainedObjects.Count > 0)
			{
				this.InvalidateChartShapesCore(sheetView, bounds);
			}
		}
		/// <summary>
		/// Repaints chart shapes other than the given one whose inflated client rectangle meets
		/// bounds.
		/// </summary>
		private void InvalidateOtherChartShapes(SheetView sheetView, FarPoint.Win.Spread.DrawingSpace.PSObject shape, Rectangle bounds)
		{
			foreach (FarPoint.Win.Spread.DrawingSpace.PSObject item in sheetView.DrawingContainer.ContainedObjects)
			{
				object obj = item;
				if (!(obj is FarPoint.Win.Spread.Chart.ChartShape) || object.ReferenceEquals(shape, item))
				{
					continue;
				}
				int num = (int)((FarPoint.Win.Spread.Chart.ChartShape)obj).ShapeOutlineThickness;
				// Only outlines thicker than 1 count here, so the -1 = 1 rule of
				// InvalidateChartShapesCore does not apply. The margin is again thickness plus 10,
				// around the client rectangle rather than the zoomed one.
				if (num > 1)
				{
					num += 10;
					Rectangle rect = item.GetClientRectangle();
					rect.Inflate(num, num);
					if (bounds.IntersectsWith(rect))
					{
						item.InvalidateRectangle(rect);
					}
				}
			}
		}
		/// <summary>
		/// Each overload below fills in defaults and passes on: cells repainted, preview row
		/// excluded, no extra inflation. The last one passes -2, -2, which means every row and
		/// column pane.
		/// </summary>
		protected internal void InvalidateCells(int row, int column, int rowCount, int columnCount)
		{
			this.InvalidateCellRange(row, column, rowCount, columnCount, true);
		}
		internal void InvalidateCellRange(int row, int column, int rowCount, int columnCount, bool invalidateCells)
		{
			this.InvalidateCellRange(row, column, rowCount, columnCount, invalidateCells, false);
		}
		internal void InvalidateCellRange(int row, int column, int rowCount, int columnCount, bool invalidateCells, bool includePreviewRow)
		{
			this.InvalidateCellRange(row, column, rowCount, columnCount, invalidateCells, includePreviewRow, 0, 0);
		}
		internal void InvalidateCellRange(int row, int column, int rowCount, int columnCount, bool invalidateCells, bool includePreviewRow, int inflateX, int inflateY)
		{
			this.InvalidateCellRangeInPane(-2, -2, row, column, rowCount, columnCount, invalidateCells, includePreviewRow, inflateX, inflateY);
		}
		/// <summary>
		/// Repaints one reference within a single pane pair, using the reference's own row and
		/// column counts.
		/// </summary>
		internal void InvalidateReferenceInPane(int rowPane, int columnPane, GrapeCity.Spreadsheet.Reference reference)
		{
			this.InvalidateCellRangeInPane(rowPane, columnPane, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, true, false, 0, 0);
		}
		/// <summary>
		/// Central cell repaint. It maps [row, row + rowCount) x [column, column + columnCount) to
		/// a rectangle in each selected pane, adds grid line widths and enhanced-border inflation,
		/// and repaints that rectangle, merged spans and overlapping charts. rowPane and columnPane
		/// choose a single pane, or -2 for all. Row -1 or column -1 means the whole sheet in that
		/// direction.
		/// </summary>
		internal void InvalidateCellRangeInPane(int rowPane, int columnPane, int row, int column, int rowCount, int columnCount, bool invalidateCells, bool includePreviewRow, int inflateX, int inflateY)
		{
			if (this.LayoutSuspended || this.isDisposing || this.lastSheetView != null)
			{
				return;
			}
			// With invalidateCells false, the whole control is repainted instead; see the end of
			// the method.
			if (invalidateCells)
			{
				if (this.spreadControl == null || !this.spreadControl.Visible)
				{
					return;
				}
				SheetView sheetView = this.GetSheetView();
				if (sheetView == null)
				{
					return;
				}
				// Without band lists no pixel positions can be computed, so the whole control is
				// repainted.
				if (this.rowBandLists == null || this.bandRanges == null)
				{
					this.spreadControl.Invalidate();
					return;
				}
				GridLayout2 info = this.GetViewportLayout(true);
				// In right-to-left layout the left and right vertical grid line insets swap roles.
				bool rightToLeft = this.IsRightToLeftLayout();
				bool collapsedGridLines = this.borderCollapseMode != FarPoint.Win.Spread.BorderCollapse.Separate;
				int verticalGridLineWidth = rightToLeft ? sheetView.VerticalGridLine.GetRightInset() : sheetView.VerticalGridLine.GetLeftInset();
				int verticalGridLineWidth2 = rightToLeft ? sheetView.VerticalGridLine.GetLeftInset() : sheetView.VerticalGridLine.GetRightInset();
				int horizontalGridLineWidth = sheetView.HorizontalGridLine.GetBottomInset();
				int horizontalGridLineWidth2 = sheetView.HorizontalGridLine.GetTopInset();
				// In collapsed-border mode the rectangle is widened by the adjacent grid line,
				// with a zero inset counted as 1 pixel. Example: collapsed, left to right, right
				// inset 0 gives verticalMergedGridLineWidth 1. The first vertical width is used
				// only left to right and the second only right to left.
				int verticalMergedGridLineWidth = (collapsedGridLines && !rightToLeft) ? ((verticalGridLineWidth2 == 0) ? 1 : verticalGridLineWidth2) : 0;
				int verticalMergedGridLineWidth2 = (collapsedGridLines && rightToLeft) ? ((verticalGridLineWidth == 0) ? 1 : verticalGridLineWidth) : 0;
				int horizontalMergedGridLineWidth = collapsedGridLines ? ((horizontalGridLineWidth == 0) ? 1 : horizontalGridLineWidth) : 0;
				if (row == -1)
				{
					row = 0;
					rowCount = sheetView.RowCount;
				}
				if (column == -1)
				{
					column = 0;
					columnCount = sheetView.ColumnCount;
				}
				int rowMax = row + rowCount;
				int columnMax = column + columnCount;
				// With enhanced borders, a range touching the sheet's first or last row or column
				// is inflated by half that edge row's height or column's width. Example: first row
				// 20 high gives inflateY of at least 10. Where no inflation results, the range is
				// instead widened by one visible row or column on each side.
				if (rowCount > 0 && columnCount > 0 && this.spreadControl.UsesEnhancedBorders())
				{
					if (row == 0)
					{
						inflateY = Math.Max(inflateY, sheetView.GetRowHeight(this.FindVisibleRow(row, false)) / 2);
					}
					if (rowMax == sheetView.RowCount)
					{
						int col = sheetView.GetRowHeight(this.FindPreviousVisibleRow(rowMax - 1, false)) / 2;
						inflateY = Math.Max(inflateY, col);
					}
					if (inflateY == 0)
					{
						row = Math.Max(0, this.FindPreviousVisibleRow(row - 1, false));
						rowMax = Math.Min(sheetView.RowCount - 1, this.FindVisibleRow(rowMax, false)) + 1;
					}
					if (column == 0)
					{
						inflateX = Math.Max(inflateX, sheetView.GetColumnWidth(this.GetVisibleColumn(column, false, false)) / 2);
					}
					if (columnMax == sheetView.ColumnCount)
					{
						int col = sheetView.GetColumnWidth(this.FindPreviousVisibleColumn(columnMax - 1, false, false)) / 2;
						inflateX = Math.Max(inflateX, col);
					}
					if (inflateX == 0)
					{
						column = Math.Max(0, this.FindPreviousVisibleColumn(column - 1, false, false));
						columnMax = Math.Min(sheetView.ColumnCount - 1, this.GetVisibleColumn(columnMax, false, false)) + 1;
					}
				}
				// If the active editor overlay sits inside the range (both ends inclusive), its
				// bounds are repainted too.
				if (this.ActiveEditorOverlay != null && this.ActiveEditorOverlay.HasFields && row <= this.ActiveEditorOverlay.RowIndex && this.ActiveEditorOverlay.RowIndex <= rowMax && column <= this.ActiveEditorOverlay.ColumnIndex && columnMax >= this.ActiveEditorOverlay.ColumnIndex)
				{
					this.spreadControl.Invalidate(this.ActiveEditorOverlay.Bounds2);
				}
				// Pane indexes start at -1, so both arrays are shifted by one. When a single pane
				// is requested, only its entry is filled.
				RowSegmentList[] frozenRows = new RowSegmentList[info.RowCount + 2];
				ColumnSegmentList[] frozenColumns = new ColumnSegmentList[info.ColumnCount + 2];
				for (int y = -1; y < info.RowCount + 1; y++)
				{
					if (rowPane == -2 || y == rowPane)
					{
						frozenRows[y + 1] = this.GetRowPane(y, true);
					}
				}
				for (int x = -1; x <= info.ColumnCount; x++)
				{
					if (columnPane == -2 || x == columnPane)
					{
						frozenColumns[x + 1] = this.GetColumnPane(x, true);
					}
				}
				// ResetSpanIfCovered may change column and columnCount by ref for each row pane.
				// They are restored from these saved values before each pane, while columnMax
				// keeps growing to the widest result.
				int savedColumn = column;
				int savedColumnCount = columnCount;
				for (int y = -1; y < info.RowCount + 1; y++)
				{
					if (rowPane != -2 && y != rowPane)
					{
						continue;
					}
					int rowMax2 = row;
					int rowSpan2 = rowCount;
					RowSegmentList headerRows = frozenRows[y + 1];
					column = savedColumn;
					columnCount = savedColumnCount;
					this.ResetSpanIfCovered(sheetView, info, headerRows, y, row, ref column, rowCount, ref columnCount);
					columnMax = Math.Max(columnMax, column + columnCount);
					// When inflating vertically and the range ends exactly at this pane's first
					// row, that first row is recorded as a one-row range. The recursive call below
					// repaints it so the shared border is redrawn.
					if (inflateY > 0 && headerRows.Count > 0 && row + rowCount == headerRows[0].Origin && row + rowCount == headerRows[0].Origin)
					{
						rowMax2 = headerRows[0].Origin;
						rowSpan2 = 1;
					}
					int columnStart2 = column;
					int columnSpan2 = columnCount;
					BandRange rowMergedTopHeaderRow = null;
					BandRange rowMergedBottomHeaderRow = null;
					int rowMergedFirstRowIndex = row;
					int rowMergedLastRowIndex = rowMax;
					// Vertical inflation also widens the row search by one row on each side.
					// FindRowRuns returns the first and last row bands found; when it finds none,
					// this row pane adds no rectangle.
					if (inflateY > 0)
					{
						rowMergedFirstRowIndex--;
						rowMergedLastRowIndex++;
					}
					if (this.FindRowRuns(headerRows, rowMergedFirstRowIndex, rowMergedLastRowIndex - 1, ref rowMergedTopHeaderRow, ref rowMergedBottomHeaderRow))
					{
						for (int x = -1; x <= info.ColumnCount; x++)
						{
							if (columnPane != -2 && x != columnPane)
							{
								continue;
							}
							ColumnSegmentList leftColumns = frozenColumns[x + 1];
							int columnViewportWidth = this.GetViewportWidth(x, true);
							ColumnSegment columnMergedLeftColumn = null;
							ColumnSegment columnMergedRightColumn = null;
							int columnMergedFirstColumnIndex = column;
							int columnMergedLastColumnIndex = columnMax;
							// The column search is widened the same way. If FindColumnRuns finds
							// no segments, this column pane adds no rectangle.
							if (inflateX > 0)
							{
								columnMergedFirstColumnIndex--;
								columnMergedLastColumnIndex++;
							}
							if (this.FindColumnRuns(leftColumns, columnMergedFirstColumnIndex, columnMergedLastColumnIndex, ref columnMergedLeftColumn, ref columnMergedRightColumn))
							{
								Rectangle area = Rectangle.Empty;
								bool rowMerged = rowMergedBottomHeaderRow.Start != rowMergedTopHeaderRow.Start;
								if (!rightToLeft)
								{
									// When a preview row is visible and either requested or the
									// range starts at its column, the rectangle spans the whole
									// viewport width from the pane's first column, including the
									// bottom band's trailing preview area. Otherwise it spans the
									// found columns, with trailing space added only when a preview
									// row is visible.
									if (sheetView.PreviewRowInfo.Visible && (includePreviewRow || column == sheetView.PreviewRowInfo.ColumnIndex))
									{
										area = new Rectangle(leftColumns[0].Start - verticalMergedGridLineWidth, rowMergedTopHeaderRow.Start - horizontalMergedGridLineWidth, columnViewportWidth, rowMergedBottomHeaderRow.Start + rowMergedBottomHeaderRow.Count + rowMergedBottomHeaderRow.Trailing - rowMergedTopHeaderRow.Start + horizontalMergedGridLineWidth);
									}
									else
									{
										area = new Rectangle(columnMergedLeftColumn.Start - verticalMergedGridLineWidth, rowMergedTopHeaderRow.Start - horizontalMergedGridLineWidth, columnMergedRightColumn.Start + columnMergedRightColumn.Width - columnMergedLeftColumn.Start + verticalMergedGridLineWidth + verticalMergedGridLineWidth2, rowMergedBottomHeaderRow.Start + rowMergedBottomHeaderRow.Count - rowMergedTopHeaderRow.Start + horizontalMergedGridLineWidth + (sheetView.PreviewRowInfo.Visible ? rowMergedBottomHeaderRow.Trailing : 0));
									}
								}
								else
								{
									// Right-to-left mirror: the rectangle starts at the right
									// column's start, which lies furthest left, and the full-width
									// case ends at the first column's right edge.
									if (sheetView.PreviewRowInfo.Visible && (includePreviewRow || column == sheetView.PreviewRowInfo.ColumnIndex))
									{
										area = new Rectangle(leftColumns[0].Start + leftColumns[0].Width - columnViewportWidth - verticalMergedGridLineWidth, rowMergedTopHeaderRow.Start - horizontalMergedGridLineWidth, columnViewportWidth, rowMergedBottomHeaderRow.Start + rowMergedBottomHeaderRow.Count + rowMergedBottomHeaderRow.Trailing - rowMergedTopHeaderRow.Start + horizontalMergedGridLineWidth);
									}
									else
									{
										area = new Rectangle(columnMergedRightColumn.Start - verticalMergedGridLineWidth, rowMergedTopHeaderRow.Start - horizontalMergedGridLineWidth, columnMergedLeftColumn.Start + columnMergedLeftColumn.Width - columnMergedRightColumn.Start + verticalMergedGridLineWidth + verticalMergedGridLineWidth2, rowMergedBottomHeaderRow.Start + rowMergedBottomHeaderRow.Count - rowMergedTopHeaderRow.Start + horizontalMergedGridLineWidth + (sheetView.PreviewRowInfo.Visible ? rowMergedBottomHeaderRow.Trailing : 0));
									}
								}
								if (area != Rectangle.Empty)
								{
									if (inflateX != 0 || inflateY != 0)
									{
										area.Inflate(inflateX, inflateY);
									}
									// When there are no horizontal child relations, or
									// overflowMode is Middle, a rectangle starting at the pane's
									// first column is moved right and narrowed by the viewport's
									// positive left offset. The vertical check below does the same
									// with the top offset.
									if (!this.HasHorizontalChildRelations() || Alignment2.Middle == this.overflowMode)
									{
										if (object.ReferenceEquals(columnMergedLeftColumn, leftColumns[0]))
										{
											int offset = this.GetViewportLeftOffset(x);
											if (offset > 0)
											{
												area.X += offset;
												area.Width -= offset;
											}
										}
									}
									if (!this.HasVerticalChildRelations() || Alignment2.Middle == this.overflowMode)
									{
										if (object.ReferenceEquals(rowMergedTopHeaderRow, headerRows[0]))
										{
											int offset2 = this.GetViewportTopOffset(y);
											if (offset2 > 0)
											{
												area.Y += offset2;
												area.Height -= offset2;
											}
										}
									}
									// An overlapping active editor overlay is repainted in full;
									// otherwise an overlapping hover button area is. The cell
									// rectangle is repainted in either case.
									if (this.ActiveEditorOverlay != null && this.ActiveEditorOverlay.HasFields && area.IntersectsWith(this.ActiveEditorOverlay.Bounds2))
									{
										this.spreadControl.Invalidate(this.ActiveEditorOverlay.Bounds2);
									}
									else if (this.HoverButton != null && !this.HoverButton.Area2.IsEmpty && area.IntersectsWith(this.HoverButton.Area2))
									{
										this.spreadControl.Invalidate(this.HoverButton.Area2);
									}
									this.spreadControl.Invalidate(area);
									GrapeCity.Spreadsheet.Worksheet worksheet = (GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet;
									// Charts are repainted for this rectangle only when no drawing
									// object is selected.
									if (!worksheet.Drawing.ContainsSelectedDrawingObjects)
									{
										this.InvalidateChartShapes(sheetView, area);
									}
								}
							}
						}
					}
					for (int x = -1; x <= info.ColumnCount; x++)
					{
						if (columnPane != -2 && x != columnPane)
						{
							continue;
						}
						ColumnSegmentList leftColumns = frozenColumns[x + 1];
						// Column counterpart of the pane-edge rule above: when inflating and the
						// range ends exactly at this pane's first column, that single column is
						// repainted through a recursive call.
						if (inflateX > 0 && leftColumns.Count > 0 && column + columnCount == leftColumns[0].Index && column + columnCount == leftColumns[0].Index)
						{
							columnStart2 = leftColumns[0].Index;
							columnSpan2 = 1;
						}
						// Recursion happens only when a pane-edge row or column was recorded, and
						// it is confined to this row and column pane.
						if (rowMax2 != row || columnStart2 != column)
						{
							this.InvalidateCellRangeInPane(y, x, rowMax2, columnStart2, rowSpan2, columnSpan2, invalidateCells, includePreviewRow, inflateX, inflateY);
						}
						// Merged spans in this pane are repainted when they overlap the range in
						// both directions, whether the span starts inside the range or the range
						// starts inside the span. As elsewhere, a span's Column fields are
						// compared with rows and its Row fields with columns.
						if (this.spanCacheGrid != null)
						{
							CellLayout cells = this.GetSpanCache(y, x, false);
							if (cells != null)
							{
								for (int m = 0; m < cells.Count; m++)
								{
									CellSpanInfo cell = cells[m];
									bool intersect = false;
									intersect = row <= cell.Column && cell.Column < rowMax || (cell.Column <= row && row < cell.Column + cell.ColumnCount);
									intersect &= column <= cell.Row && cell.Row < columnMax || (cell.Row <= column && column < cell.Row + cell.RowCount);
									if (intersect)
									{
										// A span's rectangle gets the same grid line widening and
										// inflation as the main area. Charts are repainted here
										// without the selected-drawing check.
										Rectangle area = new Rectangle(cell.ViewColumn - verticalMergedGridLineWidth, cell.ViewRow - horizontalMergedGridLineWidth, cell.ViewColumnCount + verticalMergedGridLineWidth + verticalMergedGridLineWidth2, cell.ViewRowCount + horizontalMergedGridLineWidth);
										if (area != Rectangle.Empty)
										{
											if (inflateX != 0 || inflateY != 0)
											{
												area.Inflate(inflateX, inflateY);
											}
											this.spreadControl.Invalidate(area);
											this.InvalidateChartShapes(sheetView, area);
										}
									}
								}
							}
						}
					}
				}
				return;
			}
			// Reached only when invalidateCells is false; the whole visible control is repainted.
			if (this.spreadControl != null && this.spreadControl.Visible)
			{
				this.spreadControl.Invalidate();
			}
		}
	}
}
