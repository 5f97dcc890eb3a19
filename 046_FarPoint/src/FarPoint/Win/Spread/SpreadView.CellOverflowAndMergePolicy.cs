/*
 * Builds, for one row pane and one column pane, the list of pixel rectangles for cells that paint
 * over more than one grid cell, and supplies the helpers that feed it. ComputeCellOverflowLayout
 * adds four kinds of entries to one CellLayout, in this order: group rows, spans from the sheet's
 * span model, automatic merges, and overflow cells. The automatic merges and the overflow cells
 * are collected into scratch objects created for each call. AutoMergeCells fills the scratch span
 * model from per-column merge policies, and PaintCellOverflow fills the overflow iterator.
 * LayoutSuspended is held true while a layout is being built. Merge policies are read and written
 * on the axis models after view indexes are mapped to model indexes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Returns an empty layout when there is nothing to measure. Otherwise each rectangle is
		/// measured from the first visible row and column of the pane and then offset by the pane's
		/// first segment start. A pane index of -1 marks the frozen pane.
		/// </summary>
		private CellLayout ComputeCellOverflowLayout(int rowPane, int columnPane) {
			SheetView sheetView = GetSheetView();
			// This exit happens before LayoutSuspended is set, so that flag is left untouched
			// here.
			if (sheetView == null ||
			    !sheetView.IsRowVisibleAvailable ||
			    !sheetView.IsColumnVisibleAvailable ||
			    ((GrapeCity.Spreadsheet.ISheet)sheetView.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet) {
				return new CellLayout();
			}
			// Each return from this point on sets the flag back to false before leaving.
			LayoutSuspended = true;
			// When any row or column view index is set, the sheet span model is not enumerated and
			// overflow cells are not checked against it.
			bool viewIndexSet = sheetView.Models.IsAnyColumnViewIndexSet() || sheetView.Models.IsAnyRowViewIndexSet();
			ISheetSpanModel model = sheetView.SpanModel;
			// A fresh, empty span model for each call. Only the merge steps below add spans to it,
			// so automatic merges never reach the sheet's own span model.
			ISheetSpanModel spansHierSpread = new DefaultSheetSpanModel();
			// Collects the overflow cells that PaintCellOverflow finds. They are read back in the
			// last loop.
			CellIterator invalidatedRows = new CellIterator();
			RowSegmentList vrows = GetRowPane(rowPane, true);
			ColumnSegmentList vcols = GetColumnPane(columnPane, true);
			CellLayout spreadRects = new CellLayout();
			RowSegmentList cachedRows = null;
			float scaleX, scaleY;
			GetScaleFactors(sheetView, out scaleX, out scaleY);
			bool extendRange = this.spreadControl.UsesEnhancedBorders();
			// Cached row segments are looked up only for scrollable row panes. In the frozen pane
			// cachedRows stays null, so the expanded-row adjustments below are skipped.
			if (rowPane >= 0) {
				cachedRows = GetCachedRowPane(rowPane);
			}
			if (vrows.Count > 0 && vcols.Count > 0) {
				GridLayout2 viewportLayout = GetViewportLayout(true);
				int[] pinnedRows = viewportLayout.ColumnBands;
				int[] pinnedColumns = viewportLayout.RowBands;
				bool pinnedRowAvailable = IsPinnedRowAvailable();
				bool pinnedColumnAvailable = IsPinnedColumnAvailable();
				int frozenRowCount = sheetView.FrozenRowCount;
				int frozenColumnCount = sheetView.FrozenColumnCount;
				// Row segments are keyed by Origin and column segments by Index, so these are
				// sheet indexes rather than pane positions.
				int firstRow = vrows[0].Origin;
				int firstColumn = vcols[0].Index;
				int lastRow = vrows[vrows.Count - 1].Origin;
				int lastColumn = vcols[vcols.Count - 1].Index;
				// In the frozen column pane with pinned columns, the range is clipped to the
				// frozen columns. If no column remains, the empty layout is returned.
				if (columnPane == -1 & pinnedColumnAvailable) {
					lastColumn = Math.Min(frozenColumnCount - 1, lastColumn);
					if (firstColumn > lastColumn) {
						LayoutSuspended = false;
						return spreadRects;
					}
				}
				if (rowPane == -1 & pinnedRowAvailable) {
					lastRow = Math.Min(frozenRowCount - 1, lastRow);
					if (firstRow > lastRow) {
						LayoutSuspended = false;
						return spreadRects;
					}
				}
				int startRow = firstRow;
				int startColumn = firstColumn;
				int endRow = lastRow;
				int endColumn = lastColumn;
				bool frozenRowPane = rowPane == -1;
				bool frozenColumnPane = columnPane == -1;
				// With enhanced borders, the scanned range grows by one visible row or column on
				// each side. This lets spans that end just outside the pane still be found. Each
				// search result is used only when it is non-negative.
				if (extendRange) {
					int index;
					if (firstRow > 0) {
						index = FindPreviousVisibleRow(firstRow - 1, false);
						if (index >= 0) {
							startRow = index;
						}
					}
					if (firstColumn > 0) {
						index = FindPreviousVisibleColumn(firstColumn - 1, false, false);
						if (index >= 0) {
							startColumn = index;
						}
					}
					// Growing downward is skipped in the frozen row pane when pinned rows exist,
					// so it stays within the clip made above. The same rule holds for columns
					// below.
					if (lastRow < sheetView.RowCount - 1 && (rowPane != -1 || !pinnedRowAvailable)) {
						index = FindVisibleRow(lastRow + 1, false);
						if (index >= 0) {
							endRow = index;
						}
					}
					if (lastColumn < sheetView.ColumnCount - 1 && (columnPane != -1 || !pinnedColumnAvailable)) {
						index = GetVisibleColumn(lastColumn + 1, false, false);
						if (index >= 0) {
							endColumn = index;
						}
					}
				}
				// Built from the unextended first and last indexes. It is passed on to overflow
				// painting, while the extended start and end values drive the span searches.
				CellRange visibleRange = new CellRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
				// The optimized paths measure offsets with ComputeAxisExtent instead of summing
				// one column or row at a time. They are used only when no pinned bands exist. Rows
				// also need the absence of cached segments.
				bool optimizedColumns = !pinnedColumnAvailable && sheetView.IsOptimizedAxisEnabled(sheetView.ColumnAxisModel);
				bool optimizedRows = !pinnedRowAvailable && sheetView.CanOptimizeAxis(sheetView.RowAxisModel) && cachedRows == null;
				// When formulas are displayed, no merges or overflow are computed. The scratch
				// model and iterator stay empty, so only group rows and sheet spans are laid out.
				if (!((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.DisplayFormulas) {
					MergeRowSpansDeferred(sheetView, spansHierSpread, startRow, startColumn, endRow, endColumn);
					AutoMergeCellSpans(sheetView, spansHierSpread, startRow, startColumn, endRow, endColumn);
					if (AllowCellOverflow) {
						// The pane indexes are shifted by one, so the frozen pane -1 is passed as
						// 0.
						PaintCellOverflow(sheetView, invalidatedRows, startRow, startColumn, endRow, endColumn, spansHierSpread, rowPane + 1, columnPane + 1, ref RenderCells, ref RowPrintInfos, ref ColumnPrintInfos, GetMaximumCellOverflowWidth(), this.spreadControl.Font, AllowCellOverflow ? GetDiagonalLine(rowPane) : null, DefaultCellType, visibleRange);
					}
				}
				// Each visible group row gets a rectangle across every column of the sheet. Its
				// left edge is shifted back by the width of the columns scrolled out of view.
				for (int rowIndex = 0; rowIndex < vrows.Count; rowIndex++) {
					IGroupSupport groupSupport = sheetView.Models.Data as IGroupSupport;
					if (groupSupport != null) {
						int groupRow = vrows[rowIndex].Origin;
						if (groupSupport.IsGroup(groupRow)) {
							int offset = 0;
							int top = vrows[rowIndex].Start;
							int width = 0;
							int height = 0;
							// Example: with firstColumn 2, columns 50 px wide and scale 1, offset
							// is -100. The group rectangle then starts 100 px left of the pane's
							// first column.
							for (int column = 0; column < firstColumn; column++) {
								offset -= DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scaleX);
							}
							for (int column = 0; column < sheetView.ColumnCount; column++) {
								width += DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scaleX);
							}
							height = DoubleMath.CeilingRounded(sheetView.GetRowHeight(vrows[rowIndex].Origin) * scaleY);
							if (IsLeftToRight()) {
								spreadRects.Add(new CellSpanInfo(vrows[rowIndex].Origin, 0, 1, sheetView.ColumnCount, vcols[0].Start + offset, top, width, height));
							} else {
								spreadRects.Add(new CellSpanInfo(vrows[rowIndex].Origin, 0, 1, sheetView.ColumnCount, vcols[0].Start + vcols[0].Width - offset - width, top, width, height));
							}
						}
					}
				}
				// Used only to jump over hidden rows. It stays null when view indexes are set, and
				// then hidden rows are measured like any other row.
				IOptimizedSheetAxisModelSupport3 optimizedRowAxis = viewIndexSet ? null : sheetView.RowAxisModel as IOptimizedSheetAxisModelSupport3;
				int rangeRowCount = endRow - startRow + 1;
				int rangeColumnCount = endColumn - startColumn + 1;
				if (!viewIndexSet) {
					// Sheet spans are laid out only when no view index is set, because their
					// positions are model positions.
					IEnumerator spans = model.GetEnumerator(startRow, startColumn, rangeRowCount, rangeColumnCount);
					while (spans.MoveNext()) {
						CellRange span = (CellRange)spans.Current;
						if (!span.Intersects(startRow, startColumn, rangeRowCount, rangeColumnCount)) {
							continue;
						}
						// A span is skipped when all of its rows, or all of its columns, are
						// hidden or have zero size. The scan is clipped to the sheet's row and
						// column counts.
						bool rowVisible = false;
						int rowEnd = span.Row + span.RowCount;
						if (rowEnd > sheetView.RowCount) {
							rowEnd = sheetView.RowCount;
						}
						for (int row = span.Row; !rowVisible && row < rowEnd; row++) {
							if (sheetView.GetRowVisible(row) && sheetView.Rows[row].Height != 0f) {
								rowVisible = true;
							}
						}
						bool columnVisible = false;
						int columnEnd = span.Column + span.ColumnCount;
						if (columnEnd > sheetView.ColumnCount) {
							columnEnd = sheetView.ColumnCount;
						}
						for (int column = span.Column; !columnVisible && column < columnEnd; column++) {
							if (sheetView.GetColumnVisible(column) && sheetView.Columns[column].Width != 0f) {
								columnVisible = true;
							}
						}
						if (!rowVisible || !columnVisible) {
							continue;
						}
						// When preview rows are shown, the span is cut down to its first row.
						if (sheetView.PreviewRowInfo.Visible) {
							span = new CellRange(span.Row, span.Column, 1, span.ColumnCount);
						}
						int left = 0;
						int top = 0;
						int width = 0;
						int height = 0;
						// left is the signed distance from firstColumn to the span's first column.
						// Example: span.Column 1, firstColumn 3, widths 40 px: left is -80.
						// Columns in pinned bands are not counted unless this is the frozen pane.
						if (optimizedColumns) {
							left -= sheetView.ComputeAxisExtent(span.Column, firstColumn, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
							left += sheetView.ComputeAxisExtent(firstColumn, span.Column, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
							width += sheetView.ComputeAxisExtent(span.Column, Math.Min(span.Column + span.ColumnCount, sheetView.ColumnCount), scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
						} else {
							for (int column = span.Column; column < firstColumn; column++) {
								left -= DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scaleX);
							}
							for (int column = firstColumn; column < span.Column; column++) {
								if (frozenColumnPane || !ContainsPinnedIndex(column, pinnedColumns)) {
									left += DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scaleX);
								}
							}
							for (int column = span.Column; column < span.Column + span.ColumnCount && column < sheetView.ColumnCount; column++) {
								width += DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scaleX);
							}
						}
						// top is measured the same way as left. Its row loops use the
						// preview-inclusive height for the offset, while height sums plain row
						// heights.
						if (optimizedRows) {
							top -= sheetView.ComputeAxisExtent(span.Row, firstRow, scaleY, sheetView.RowAxisModel, -1, -1, 0);
							top += sheetView.ComputeAxisExtent(firstRow, span.Row, scaleY, sheetView.RowAxisModel, -1, -1, 0);
							height += sheetView.ComputeAxisExtent(span.Row, Math.Min(span.Row + span.RowCount, sheetView.RowCount), scaleY, sheetView.RowAxisModel, -1, -1, 0);
						} else {
							// When a hidden row is met and the optimized axis exists, row jumps to
							// the next visible row. A negative result ends the scan. Landing at or
							// past the target row goes on to the loop test, which ends the scan.
							for (int row = span.Row; row < firstRow; row++) {
								if (!sheetView.GetRowVisible(row)) {
									row = optimizedRowAxis != null ? optimizedRowAxis.NextRowVisible(row) : row;
									if (row < 0) {
										break;
									}
									if (row >= firstRow) {
										continue;
									}
								}
								top -= DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row) * scaleY);
								// For expanded rows, top also moves by the Count of each cached
								// segment whose Origin is that row.
								if (sheetView.IsRowExpanded(row) && cachedRows != null) {
									for (int segmentIndex = 0; segmentIndex < cachedRows.Count; segmentIndex++) {
										BandRange segment = cachedRows[segmentIndex];
										if (segment != null && segment.Origin == row) {
											top -= segment.Count;
										}
									}
								}
							}
							for (int row = firstRow; row < span.Row; row++) {
								if (frozenRowPane || !ContainsPinnedIndex(row, pinnedRows)) {
									if (!sheetView.GetRowVisible(row)) {
										row = optimizedRowAxis != null ? optimizedRowAxis.NextRowVisible(row) : row;
										if (row < 0) {
											break;
										}
										if (row >= span.Row) {
											continue;
										}
									}
									top += DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row) * scaleY);
									if (sheetView.IsRowExpanded(row) && cachedRows != null) {
										for (int segmentIndex = 0; segmentIndex < cachedRows.Count; segmentIndex++) {
											BandRange segment = cachedRows[segmentIndex];
											if (segment != null && segment.Origin == row) {
												top += segment.Count;
											}
										}
									}
								}
							}
							for (int row = span.Row; row < span.Row + span.RowCount && row < sheetView.RowCount; row++) {
								height += DoubleMath.CeilingRounded(sheetView.GetRowHeight(row) * scaleY);
							}
						}
						// In right-to-left layout, the rectangle is mirrored inside the first
						// column segment. Example: Start 0, Width 300, left 40 and width 60 give x
						// = 200.
						if (IsLeftToRight()) {
							spreadRects.Add(new CellSpanInfo(span.Row, span.Column, span.RowCount, span.ColumnCount, vcols[0].Start + left, vrows[0].Start + top, width, height));
						} else {
							spreadRects.Add(new CellSpanInfo(span.Row, span.Column, span.RowCount, span.ColumnCount, vcols[0].Start + vcols[0].Width - left - width, vrows[0].Start + top, width, height));
						}
					}
				}
				// Automatic merges are laid out like sheet spans. They are skipped when they touch
				// a pinned row or column band.
				IEnumerator mergedSpans = spansHierSpread.GetEnumerator(startRow, startColumn, rangeRowCount, rangeColumnCount);
				while (mergedSpans.MoveNext()) {
					CellRange span = (CellRange)mergedSpans.Current;
					if (!span.Intersects(startRow, startColumn, rangeRowCount, rangeColumnCount)) {
						continue;
					}
					if (pinnedColumnAvailable && RangeIntersectsPinned(span.Column, span.Column2, pinnedColumns)) {
						continue;
					}
					if (pinnedRowAvailable && RangeIntersectsPinned(span.Row, span.Row2, pinnedRows)) {
						continue;
					}
					bool rowVisible = false;
					int rowEnd = span.Row + span.RowCount;
					for (int row = span.Row; !rowVisible && row < rowEnd; row++) {
						if (sheetView.GetRowVisible(row) && sheetView.Rows[row].Height != 0f) {
							rowVisible = true;
						}
					}
					bool columnVisible = false;
					int columnEnd = span.Column + span.ColumnCount;
					for (int column = span.Column; !columnVisible && column < columnEnd; column++) {
						if (sheetView.GetColumnVisible(column) && sheetView.Columns[column].Width != 0f) {
							columnVisible = true;
						}
					}
					if (!rowVisible || !columnVisible) {
						continue;
					}
					if (sheetView.PreviewRowInfo.Visible) {
						span = new CellRange(span.Row, span.Column, 1, span.ColumnCount);
					}
					int left = 0;
					int top = 0;
					int width = 0;
					int height = 0;
					if (optimizedColumns) {
						left -= sheetView.ComputeAxisExtent(span.Column, firstColumn, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
						left += sheetView.ComputeAxisExtent(firstColumn, span.Column, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
						width += sheetView.ComputeAxisExtent(span.Column, span.Column + span.ColumnCount, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
					} else {
						for (int column = span.Column; column < firstColumn; column++) {
							left -= DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scaleX);
						}
						for (int column = firstColumn; column < span.Column; column++) {
							if (frozenColumnPane || !ContainsPinnedIndex(column, pinnedColumns)) {
								left += DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scaleX);
							}
						}
						for (int column = span.Column; column < span.Column + span.ColumnCount; column++) {
							width += DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scaleX);
						}
					}
					if (optimizedRows) {
						top -= sheetView.ComputeAxisExtent(span.Row, firstRow, scaleY, sheetView.RowAxisModel, -1, -1, 0);
						top += sheetView.ComputeAxisExtent(firstRow, span.Row, scaleY, sheetView.RowAxisModel, -1, -1, 0);
						height += sheetView.ComputeAxisExtent(span.Row, span.Row + span.RowCount, scaleY, sheetView.RowAxisModel, -1, -1, 0);
					} else {
						for (int row = span.Row; row < firstRow; row++) {
							if (!sheetView.GetRowVisible(row)) {
								row = optimizedRowAxis != null ? optimizedRowAxis.NextRowVisible(row) : row;
								if (row < 0) {
									break;
								}
								if (row >= firstRow) {
									continue;
								}
							}
							top -= DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row) * scaleY);
						}
						for (int row = firstRow; row < span.Row; row++) {
							if (frozenRowPane || !ContainsPinnedIndex(row, pinnedRows)) {
								if (!sheetView.GetRowVisible(row)) {
									row = optimizedRowAxis != null ? optimizedRowAxis.NextRowVisible(row) : row;
									if (row < 0) {
										break;
									}
									if (row >= span.Row) {
										continue;
									}
								}
								top += DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row) * scaleY);
							}
						}
						for (int row = span.Row; row < span.Row + span.RowCount; row++) {
							height += DoubleMath.CeilingRounded(sheetView.GetRowHeight(row) * scaleY);
						}
					}
					if (IsLeftToRight()) {
						// Merge entries use the longer CellSpanInfo form, which also carries the
						// span's anchor row and column.
						spreadRects.Add(new CellSpanInfo(span.Row, span.Column, span.RowCount, span.ColumnCount, vcols[0].Start + left, vrows[0].Start + top, width, height, span.Row, span.Column, 1, -1, -1, -1, -1, -1, -1));
					} else {
						spreadRects.Add(new CellSpanInfo(span.Row, span.Column, span.RowCount, span.ColumnCount, vcols[0].Start + vcols[0].Width - left - width, vrows[0].Start + top, width, height, span.Row, span.Column, 1, -1, -1, -1, -1, -1, -1));
					}
				}
				// Overflow cells come from PaintCellOverflow and are filtered with the same range
				// and pinned-band checks.
				IEnumerator overflowCells = invalidatedRows.GetEnumerator(startRow, startColumn, rangeRowCount, rangeColumnCount);
				while (overflowCells.MoveNext()) {
					ExtendedCellRange cell = (ExtendedCellRange)overflowCells.Current;
					if (!viewIndexSet) {
						// A cell that lies inside a sheet span, but is not that span's top-left
						// cell, is dropped.
						CellRange modelSpan = model.Find(cell.Row, cell.Column);
						if (modelSpan != null && (modelSpan.Row != cell.Row || modelSpan.Column != cell.Column)) {
							continue;
						}
					}
					if (!cell.Intersects(startRow, startColumn, rangeRowCount, rangeColumnCount)) {
						continue;
					}
					if (pinnedColumnAvailable && RangeIntersectsPinned(cell.Column, cell.Column2, pinnedColumns)) {
						continue;
					}
					if (pinnedRowAvailable && RangeIntersectsPinned(cell.Row, cell.Row2, pinnedRows)) {
						continue;
					}
					int left = 0;
					int top = 0;
					int width = 0;
					int height = 0;
					if (optimizedColumns) {
						left -= sheetView.ComputeAxisExtent(cell.Column, firstColumn, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
						left += sheetView.ComputeAxisExtent(firstColumn, cell.Column, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
						width += sheetView.ComputeAxisExtent(cell.Column, cell.Column + cell.ColumnCount, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
					} else {
						for (int column = cell.Column; column < firstColumn; column++) {
							left -= DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scaleX);
						}
						for (int column = firstColumn; column < cell.Column; column++) {
							if (frozenColumnPane || !ContainsPinnedIndex(column, pinnedColumns)) {
								left += DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scaleX);
							}
						}
						for (int column = cell.Column; column < cell.Column + cell.ColumnCount; column++) {
							width += DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scaleX);
						}
					}
					if (optimizedRows) {
						top -= sheetView.ComputeAxisExtent(cell.Row, firstRow, scaleY, sheetView.RowAxisModel, -1, -1, 0);
						top += sheetView.ComputeAxisExtent(firstRow, cell.Row, scaleY, sheetView.RowAxisModel, -1, -1, 0);
						height += sheetView.ComputeAxisExtent(cell.Row, cell.Row + cell.RowCount, scaleY, sheetView.RowAxisModel, -1, -1, 0);
					} else {
						for (int row = cell.Row; row < firstRow; row++) {
							top -= DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row) * scaleY);
						}
						for (int row = firstRow; row < cell.Row; row++) {
							if (frozenRowPane || !ContainsPinnedIndex(row, pinnedRows)) {
								// If the pane has a segment for the next row, top is reset
								// straight from that segment's position relative to the pane's
								// first row. Otherwise row heights are summed as in the other
								// loops.
								BandRange segment = GetRowPaneSegment(rowPane, row + 1);
								if (segment != null) {
									top = segment.Start - vrows[0].Start;
								} else {
									top += DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row) * scaleY);
								}
							}
						}
						for (int row = cell.Row; row < cell.Row + cell.RowCount; row++) {
							height += DoubleMath.CeilingRounded(sheetView.GetRowHeight(row) * scaleY);
						}
					}
					if (IsLeftToRight()) {
						spreadRects.Add(new CellSpanInfo(cell.Row, cell.Column, cell.RowCount, cell.ColumnCount, vcols[0].Start + left, vrows[0].Start + top, width, height, cell.ViewColumn, cell.ViewRow, 2, -1, -1, -1, -1, cell.ViewColumnCount, cell.ViewRowCount));
					} else {
						spreadRects.Add(new CellSpanInfo(cell.Row, cell.Column, cell.RowCount, cell.ColumnCount, vcols[0].Start + vcols[0].Width - left - width, vrows[0].Start + top, width, height, cell.ViewColumn, cell.ViewRow, 2, -1, -1, -1, -1, cell.ViewColumnCount, cell.ViewRowCount));
					}
				}
			}
			LayoutSuspended = false;
			return spreadRects;
		}

		/// <summary>
		/// Makes a measuring surface from the desktop window handle (IntPtr.Zero) and hands
		/// overflow expansion to ExpandCellOverflow. The Graphics and its wrapper are disposed when
		/// this method returns, after ExpandCellOverflow has finished with them.
		/// </summary>
		internal static void PaintCellOverflow(SheetView view, CellIterator oldInvalidRow, int row, int column, int row2, int column2, ISheetSpanModel spans, int rowCount, int columnCount, ref CellLayout[,] invalidatedRectangles, ref RowSegmentList[] invalidatedPageBreaksRows, ref ColumnSegmentList[] invalidatedPageBreaksCols, int maxCellOverflowWidth, Font font, CellRenderContext renderers, GeneralCellType alternateCellType, CellRange visibleRange) {
			using Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
			using GrapeCity.Spreadsheet.Win.SpreadWindowGraphics g = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 0);
			// The painter is told to scale when the sheet's scale mode is ZoomDpiSupport.
			SpreadCellPainter cellPainter = new SpreadCellPainter(g, graphics, view, view.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
			ExpandCellOverflow(cellPainter, view, oldInvalidRow, row, column, row2, column2, spans, rowCount, columnCount, ref invalidatedRectangles, ref invalidatedPageBreaksRows, ref invalidatedPageBreaksCols, maxCellOverflowWidth, font, renderers, false, alternateCellType, visibleRange);
		}

		/// <summary>
		/// Returns the stored hint. ComputeCellOverflowLayout passes it to PaintCellOverflow as the
		/// maximum overflow width.
		/// </summary>
		public int GetMaximumCellOverflowWidth() {
			return maxWidthHint;
		}

		/// <summary>
		/// Stores the hint and then calls ClearLayoutState.
		/// </summary>
		public void SetMaximumCellOverflowWidth(int width) {
			maxWidthHint = width;
			ClearLayoutState();
		}

		/// <summary>
		/// Removes border and grid line space from an available size when calculateAvailable is
		/// false, and adds it back when true. Each side uses the larger of the grid line size and
		/// the border size less its collapsed share. The result is never negative, and the size is
		/// returned unchanged when sheetView is null.
		/// </summary>
		internal Size ComputeBorderAdjustedSize(SheetView sheetView, bool showDefault, IBorder border, GridLine topLine, GridLine bottomLine, int availableWidth, int availableHeight, bool calculateAvailable) {
			int width = availableWidth;
			int height = availableHeight;
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			int num5 = 0;
			int num6 = 0;
			int num7 = 0;
			int num8 = 0;
			int num9 = 0;
			int num10 = 0;
			int num11 = 0;
			if (sheetView != null) {
				ReadBorderMetrics(sheetView, showDefault, border, topLine, bottomLine, out num, out num2, out num3, out num4);
				ReadGridLineSizes(sheetView, showDefault, topLine, bottomLine, out num5, out num6, out num7, out num8);
				ComputeCollapsedBorders(showDefault, num6, num7, num8, out num9, out num10, out num11);
				if (!calculateAvailable) {
					// Example: availableWidth 100, num6 1, num2 3, num9 1, num7 1, num3 1 and
					// num10 0 subtract max(1,2) and max(1,1), which gives 97.
					width = Math.Max(0, availableWidth - Math.Max(num6, num2 - num9) - Math.Max(num7, num3 - num10));
					height = Math.Max(0, availableHeight - Math.Max(num5, num - num11) - Math.Max(num8, num4));
				} else {
					width = Math.Max(0, availableWidth + Math.Max(num6, num2 - num9) + Math.Max(num7, num3 - num10));
					height = Math.Max(0, availableHeight + Math.Max(num5, num - num11) + Math.Max(num8, num4));
				}
			}
			return new Size(width, height);
		}

		/// <summary>
		/// row is a view index. It is mapped to a model row before the row axis model is asked, so
		/// the policy follows the row when the view is sorted or reordered.
		/// </summary>
		internal MergePolicy GetRowMergePolicy(int row) {
			SheetView sheetView = GetSheetView();
			int modelRowFromViewRow = sheetView.GetModelRowFromViewRow(row);
			return sheetView.RowAxisModel.GetMergePolicy(modelRowFromViewRow);
		}

		/// <summary>
		/// Stores the policy on the model row that the view row maps to.
		/// </summary>
		internal void SetRowMergePolicy(int row, MergePolicy policy) {
			SheetView sheetView = GetSheetView();
			int modelRowFromViewRow = sheetView.GetModelRowFromViewRow(row);
			sheetView.RowAxisModel.SetMergePolicy(modelRowFromViewRow, policy);
		}

		internal MergePolicy GetColumnMergePolicy(int column) {
			SheetView sheetView = GetSheetView();
			int modelColumnFromViewColumn = sheetView.GetModelColumnFromViewColumn(column);
			return sheetView.ColumnAxisModel.GetMergePolicy(modelColumnFromViewColumn);
		}

		internal void SetColumnMergePolicy(int column, MergePolicy policy) {
			SheetView sheetView = GetSheetView();
			int modelColumnFromViewColumn = sheetView.GetModelColumnFromViewColumn(column);
			sheetView.ColumnAxisModel.SetMergePolicy(modelColumnFromViewColumn, policy);
		}

		/// <summary>
		/// Adds vertical merges, one column wide, to spansHier for runs of equal, non-empty text in
		/// columns whose merge policy is not None. Cells holding image rich values never merge.
		/// Columns are handled from left to right, so a Restricted column can test the merges
		/// already made in the column to its left.
		/// </summary>
		internal static void AutoMergeCells(SheetView sheetView, ISheetSpanModel spansHier, int row, int column, int row2, int column2) {
			// Moves the start left across columns whose policy is neither None nor Always,
			// stopping at column 0. Example: columns 2 and 3 Restricted and column 1 Always,
			// starting at 3, gives column 1. This way the left neighbours that Restricted columns
			// depend on get merged first.
			while (column > 0) {
				MergePolicy mergePolicy = sheetView.ColumnAxisModel.GetMergePolicy(sheetView.GetModelColumnFromViewColumn(column));
				if (mergePolicy == MergePolicy.None || mergePolicy == MergePolicy.Always) {
					break;
				}
				column--;
			}
			for (int i = column; i <= column2; i++) {
				MergePolicy mergePolicy2 = sheetView.ColumnAxisModel.GetMergePolicy(sheetView.GetModelColumnFromViewColumn(i));
				if (mergePolicy2 == MergePolicy.None) {
					continue;
				}
				int num = row;
				object value = sheetView.GetValue(row, i);
				// If the first cell has text, the start moves upward while the rows above hold the
				// same text and are not already spanned. A run that begins above the range is then
				// merged whole. The comparison is exact and case-sensitive.
				if (value == null || !(value is GrapeCity.CalcEngine.IRichValue richValue) || !UniversalCellType.HasImageData(richValue)) {
					string text = sheetView.GetText(row, i);
					if (text != null && text.Length > 0) {
						for (num = row; num > 0; num--) {
							string text2 = sheetView.GetText(num - 1, i);
							if (text2 == null || text2.Length == 0 || !text.Equals(text2)) {
								break;
							}
							if (i > 0 && (sheetView.SpanModel.Find(num - 1, i) != null || spansHier.Find(num - 1, i) != null)) {
								break;
							}
						}
					}
				}
				int num2 = 0;
				// After a merge, num jumps past every merged row. Otherwise it moves on by one
				// row. Cells already in a span, image cells and empty cells never start a merge.
				for (; num <= row2; num += num2 + 1) {
					if (sheetView.SpanModel.Find(num, i) != null || spansHier.Find(num, i) != null) {
						num2 = 0;
						continue;
					}
					object value2 = sheetView.GetValue(num, i);
					if (value2 != null && value2 is GrapeCity.CalcEngine.IRichValue richValue2 && UniversalCellType.HasImageData(richValue2)) {
						num2 = 0;
						continue;
					}
					string text3 = sheetView.GetText(num, i);
					if (text3 == null || text3.Length == 0) {
						num2 = 0;
						continue;
					}
					CellRange cellRange = null;
					// A Restricted column starts a merge only next to an existing automatic merge
					// in the column to its left. In column 0 it behaves like Always.
					if (mergePolicy2 == MergePolicy.Restricted && i > 0) {
						cellRange = spansHier.Find(num, i - 1);
						if (cellRange == null) {
							num2 = 0;
							continue;
						}
					}
					num2 = 0;
					// The run grows while the next row exists, has the same non-empty text, is not
					// an image and is not spanned. For Restricted columns, the left neighbour's
					// merge must also be the same range. The run may go past row2 but never past
					// RowCount.
					while (num + num2 + 1 < sheetView.RowCount) {
						object value3 = sheetView.GetValue(num + num2 + 1, i);
						if (value3 != null && value3 is GrapeCity.CalcEngine.IRichValue richValue3 && UniversalCellType.HasImageData(richValue3)) {
							break;
						}
						string text4 = sheetView.GetText(num + num2 + 1, i);
						if (text4 == null || text4.Length == 0 || !text3.Equals(text4)) {
							break;
						}
						if (i >= 0 && (sheetView.SpanModel.Find(num + num2 + 1, i) != null || spansHier.Find(num + num2 + 1, i) != null)) {
							break;
						}
						if (mergePolicy2 == MergePolicy.Restricted && i > 0) {
							CellRange nextLeftSpan = spansHier.Find(num + num2 + 1, i - 1);
							if (nextLeftSpan == null || cellRange == null || !nextLeftSpan.Equals(cellRange)) {
								break;
							}
						}
						num2++;
					}
					// Example: rows 4 to 6 hold "A" and row 7 holds "B". This gives num 4 and num2
					// 2, so the span is (4, i, 3 rows, 1 column) and the next row tested is 7.
					if (num2 > 0) {
						spansHier.Add(num, i, num2 + 1, 1);
					}
				}
			}
		}

		/// <summary>
		/// Passes its arguments straight to AutoMergeCells.
		/// </summary>
		internal static void AutoMergeCellSpans(SheetView sheetView, ISheetSpanModel spansHier, int row, int column, int row2, int column2) {
			AutoMergeCells(sheetView, spansHier, row, column, row2, column2);
		}
	}
}
