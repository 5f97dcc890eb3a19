/*
 * Turns one grid pane's visible area into a list of CellSpan rectangles used for painting.
 * BuildVisiblePaintParts finds the visible row and column bounds, adds automatic merges,
 * same-value spans and overflow ranges for that window into temporary models, and then converts
 * ranges from four sources into pixel rectangles: group rows, the sheet's own span model, the
 * automatic span model and the overflow map. Each rectangle is placed relative to the first row
 * and column segment of the pane and is mirrored for right-to-left layout. The remaining members
 * support that pass: measuring overflow with a screen graphics context, sizing cells around
 * borders, reading and writing merge policies by view index, and building vertical spans over runs
 * of equal text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;

using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
		/// <summary>
		/// Returns an empty list when the sheet view is missing, when row or column visibility is
		/// not yet available, when the worksheet is a table, or when either pane has no segments.
		/// Otherwise each added CellSpan holds a cell range plus an x, y, width and height in
		/// pixels. In left-to-right layout x is columnSegments[0].Origin plus an offset. In
		/// right-to-left layout it is mirrored from that segment's BodyEnd. y is always
		/// rowSegments[0].Origin plus an offset.
		/// </summary>
		private SpanList2 BuildVisiblePaintParts(int rowPaneIndex, int columnPaneIndex)
		{
			SheetView sheetView = this.GetSheetView();
			if (sheetView == null || !sheetView.IsRowVisibleAvailable || 
				!sheetView.IsColumnVisibleAvailable || ((GrapeCity.Spreadsheet.ISheet)sheetView.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Table)
			{
				return new SpanList2();
			}
			// Layout stays suspended while spans are built and is cleared just before the final
			// return; the early empty return above happens before it is set.
			this.LayoutSuspended = true;
			// With any row or column view index set, the sheet span model pass is skipped
			// entirely, overflow ranges are not filtered against it, and rowVisibility stays null.
			bool hasViewIndexes = sheetView.Models.IsAnyColumnViewIndexSet() || sheetView.Models.IsAnyRowViewIndexSet();
			FarPoint.Win.Spread.Model.ISheetSpanModel spanModel = sheetView.SpanModel;
			// A new model on every call, filled only with automatic merges and same-value spans
			// for the current window, so the sheet's own span model is not written here.
			FarPoint.Win.Spread.Model.ISheetSpanModel autoSpanModel = new FarPoint.Win.Spread.Model.DefaultSheetSpanModel();
			// Filled by RenderCellOverflow and read in the final overflow pass.
			CellOverflowMap overflowMap = new CellOverflowMap();

			SegmentList rowSegments = this.GetRowPane(rowPaneIndex, true);
			AxisBandList columnSegments = this.GetColumnPane(columnPaneIndex, true);
			SpanList2 spans = new SpanList2();
			SegmentList rowCells = null;
			float scaleX = 0f;
			float scaleY = 0f;
			// scaleX and scaleY turn model widths and heights into pixels; every per-column or
			// per-row conversion below rounds up individually with CeilToInt.
			this.GetScaledDimensions(sheetView, out scaleX, out scaleY);
			bool extendRange = this.spreadControl.UsesEnhancedBorderCollapse();
			if (rowPaneIndex >= 0)
			{
				// Row cell segments are only fetched for data panes (index 0 or more); they add
				// the sizes of expanded rows' extra segments and also turn off the optimized row
				// path.
				rowCells = this.GetRowCell(rowPaneIndex);
			}
			if (rowSegments.Count > 0 && columnSegments.Count > 0)
			{
				GridLayout gridLayout = this.GetRowHeaderPane(true);
				// These two arrays are what IsIndexPinned and OverlapsPinnedIndexes test against
				// below.
				int[] pinnedRowIndexes = gridLayout.columnOrder;
				int[] pinnedColumnIndexes = gridLayout.rowOrder;
				bool pinnedRows = this.IsPinnedRowAvailable();
				bool pinnedColumns = this.IsPinnedColumnAvailable();
				int frozenRowCount = sheetView.FrozenRowCount;
				int frozenColumnCount = sheetView.FrozenColumnCount;
				int firstRow = rowSegments[0].Index;
				int firstColumn = columnSegments[0].Index;
				int lastRow = rowSegments[rowSegments.Count - 1].Index;
				int lastColumn = columnSegments[columnSegments.Count - 1].Index;
				bool outsidePinnedArea = false;
				// In the header pane with pinned columns the window is cut to the frozen columns.
				// Example: frozenColumnCount 3 and lastColumn 10 give lastColumn 2. If firstColumn
				// is 5, then 5 > 2 marks the pane as outside the pinned area and nothing is built.
				if (columnPaneIndex == -1 & pinnedColumns)
				{
					lastColumn = Math.Min(frozenColumnCount - 1, lastColumn);
					if (firstColumn > lastColumn)
					{
						outsidePinnedArea = true;
					}
				}
				if (rowPaneIndex == -1 & pinnedRows)
				{
					lastRow = Math.Min(frozenRowCount - 1, lastRow);
					if (firstRow > lastRow)
					{
						outsidePinnedArea = true;
					}
				}
				if (!outsidePinnedArea)
				{
					int startRow = firstRow;
					int startColumn = firstColumn;
					int endRow = lastRow;
					int endColumn = lastColumn;
					bool isRowHeaderPane = rowPaneIndex == -1;
					bool isColumnHeaderPane = columnPaneIndex == -1;
					// visibleRange keeps the unextended bounds and is only passed on to
					// RenderCellOverflow. Example: rows 10 to 19 give RowCount 10.
					FarPoint.Win.Spread.Model.CellRange visibleRange = new FarPoint.Win.Spread.Model.CellRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
					bool optimizeColumns = false;
					bool optimizeRows = false;
					// With enhanced border collapse the working window start/end grows by the
					// nearest visible row and column found on each side, so neighbours of the
					// visible area are included in the span and overflow passes. Only non-negative
					// search results are used.
					if (extendRange)
					{
						if (firstRow > 0)
						{
							int previousRow = this.FindVisibleRowBackward(firstRow - 1, false);
							if (previousRow >= 0)
							{
								startRow = previousRow;
							}
						}
						if (firstColumn > 0)
						{
							int previousColumn = this.FindVisibleColumnBackward(firstColumn - 1, false, false);
							if (previousColumn >= 0)
							{
								startColumn = previousColumn;
							}
						}
						if (lastRow < sheetView.RowCount - 1)
						{
							// Forward row extension is skipped for the header pane when rows are
							// pinned, because lastRow there was already cut to the frozen rows.
							if (rowPaneIndex != -1 || !pinnedRows)
							{
								int nextRow = this.FindVisibleRowForward(lastRow + 1, false);
								if (nextRow >= 0)
								{
									endRow = nextRow;
								}
							}
						}
						if (lastColumn < sheetView.ColumnCount - 1)
						{
							if (columnPaneIndex != -1 || !pinnedColumns)
							{
								int nextColumn = this.GetVisibleColumnIndex(lastColumn + 1, false, false);
								if (nextColumn >= 0)
								{
									endColumn = nextColumn;
								}
							}
						}
					}
					// optimizeColumns and optimizeRows switch offset and size sums from per-index
					// loops to GetRangeSize. Rows also need rowCells to be null, because only the
					// loop path adds expanded-row segment sizes.
					optimizeColumns = (!pinnedColumns && sheetView.IsOptimizedAxisSupported(sheetView.ColumnAxisModel));
					optimizeRows = (!pinnedRows && sheetView.CanOptimizeRowAxis(sheetView.RowAxisModel) && rowCells == null);
					// While formulas are displayed no automatic merges, same-value spans or
					// overflow ranges are produced, so only group rows and sheet spans reach the
					// result.
					if (!((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.DisplayFormulas)
					{
						// Merges are written to autoSpanModel first; SpanSameValueCells then looks
						// cells up in that same model and skips any already covered, so the order
						// keeps the two from overlapping.
						this.MergeIdenticalCellsInRange(sheetView, autoSpanModel, startRow, startColumn, endRow, endColumn);
						this.SpanSameValueCellsInRange(sheetView, autoSpanModel, startRow, startColumn, endRow, endColumn);
						if (AllowCellOverflow)
						{
							// Pane indexes are shifted by one here, so the header pane index -1
							// becomes 0. The cell block grid and band arrays go by reference, so
							// the call can replace these fields.
							RenderCellOverflow(sheetView, overflowMap, startRow, startColumn, endRow, endColumn, autoSpanModel, rowPaneIndex + 1, columnPaneIndex + 1, 
								ref this.CellBlockGrid, ref this.RowBands, ref this.ColumnBands, GetMaximumCellOverflowWidth(), this.spreadControl.Font, AllowCellOverflow ? this.GetDiagonalLine(rowPaneIndex) : null, this.DefaultCellType, visibleRange);
						}
					}
					// Every row segment that the data model reports as a group gets one span
					// across all sheet columns, regardless of span models.
					for (int segmentIndex = 0; segmentIndex < rowSegments.Count; segmentIndex++)
					{
						if (sheetView.Models.Data is FarPoint.Win.Spread.Model.IGroupSupport groupSupport)
						{
							int groupRow = rowSegments[segmentIndex].Index;
							if (groupSupport.IsGroup(groupRow))
							{
								int offsetX = 0;
								int top = rowSegments[segmentIndex].Origin;
								int width = 0;
								int height = 0;
								// offsetX becomes minus the width of all columns before
								// firstColumn, so the group span starts where column 0 would lie.
								// Example: firstColumn 2, widths 50 and 60, scale 1, gives offsetX
								// -110 and x = Origin - 110.
								for (int column = 0; column < firstColumn; column++)
								{
									offsetX -= DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * scaleX);
								}
								for (int column = 0; column < sheetView.ColumnCount; column++)
								{
									width += DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * scaleX);
								}
								height = DoubleMath.CeilToInt(sheetView.GetRowHeight(rowSegments[segmentIndex].Index) * scaleY);
								if (this.IsLeftToRight())
								{
									spans.Add(new CellSpan(rowSegments[segmentIndex].Index, 0, 1, sheetView.ColumnCount, columnSegments[0].Origin + offsetX, top, width, height));
								}
								else
								{
									// Right-to-left mirror: with Origin 0, BodyEnd 500, offsetX
									// -110 and width 300, x is 0 + 500 + 110 - 300 = 310.
									spans.Add(new CellSpan(rowSegments[segmentIndex].Index, 0, 1, sheetView.ColumnCount, columnSegments[0].Origin + columnSegments[0].BodyEnd - offsetX - width, top, width, height));
								}
							}
						}
					}
					FarPoint.Win.Spread.Model.ISheetAxisModel rowAxisModel = sheetView.RowAxisModel;
					// rowVisibility lets the row loops below jump over hidden rows with
					// NextRowVisible; without it a hidden row keeps its index and its height is
					// still added.
					FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport3 rowVisibility = hasViewIndexes ? null : rowAxisModel as FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport3;

					if (!hasViewIndexes)
					{
						// The enumerator is asked for the extended window, and Intersects filters
						// again before any range is measured.
						IEnumerator enumerator = spanModel.GetEnumerator(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1);
						while (enumerator.MoveNext())
						{
							FarPoint.Win.Spread.Model.CellRange range = (FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
							if (range.Intersects(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1))
							{
								bool anyRowVisible = false;
								// Span ends are clamped to the sheet size. Example: a span at row
								// 98 with 5 rows in a 100-row sheet is checked only through row
								// 99.
								int rowEnd = range.Row + range.RowCount;
								if (rowEnd > sheetView.RowCount)
								{
									rowEnd = sheetView.RowCount;
								}
								for (int row = range.Row; !anyRowVisible && row < rowEnd; row++)
								{
									// A span is drawn only if at least one of its rows and one of
									// its columns is visible with a non-zero size; fully hidden
									// spans add nothing.
									if (sheetView.GetRowVisible(row) && sheetView.Rows[row].Height != 0f)
									{
										anyRowVisible = true;
									}
								}
								bool anyColumnVisible = false;
								int columnEnd = range.Column + range.ColumnCount;
								if (columnEnd > sheetView.ColumnCount)
								{
									columnEnd = sheetView.ColumnCount;
								}
								for (int column = range.Column; !anyColumnVisible && column < columnEnd; column++)
								{
									if (sheetView.GetColumnVisible(column) && sheetView.Columns[column].Width != 0f)
									{
										anyColumnVisible = true;
									}
								}
								if (anyRowVisible)
								{
									if (anyColumnVisible)
									{
										// When the preview row is visible the range is cut to its
										// first row, keeping all its columns.
										if (sheetView.PreviewRowInfo.Visible)
										{
											FarPoint.Win.Spread.Model.CellRange previewRange = new FarPoint.Win.Spread.Model.CellRange(range.Row, range.Column, 1, range.ColumnCount);
											range = previewRange;
										}
										int offsetX = 0;
										int offsetY = 0;
										int width = 0;
										int height = 0;
										// Spans starting before firstColumn get a negative offset
										// equal to the width scrolled past; spans starting after
										// it get the positive width between them.
										if (optimizeColumns)
										{
											offsetX -= sheetView.GetRangeSize(range.Column, firstColumn, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
											offsetX += sheetView.GetRangeSize(firstColumn, range.Column, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
											width += sheetView.GetRangeSize(range.Column, Math.Min(range.Column + range.ColumnCount, sheetView.ColumnCount), scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
										}
										else
										{
											// In the loop path only one of the two offset loops
											// runs for a given range. Example: range.Column 3,
											// firstColumn 5, widths 40 and 40 give offsetX -80.
											for (int column = range.Column; column < firstColumn; column++)
											{
												offsetX -= DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * scaleX);
											}
											for (int column = firstColumn; column < range.Column; column++)
											{
												// Outside the column header pane, pinned columns are
												// not counted in the positive offset.
												if (isColumnHeaderPane || !this.IsIndexPinned(column, pinnedColumnIndexes))
												{
													offsetX += DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * scaleX);
												}
											}
											// Width is the sum of per-column ceilings, clamped at
											// ColumnCount. Example: widths 10.2 and 10.2 at scale
											// 1 give 11 + 11 = 22, not 21.
											for (int column = range.Column; column < range.Column + range.ColumnCount && column < sheetView.ColumnCount; column++)
											{
												width += DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * scaleX);
											}
										}
										if (optimizeRows)
										{
											offsetY -= sheetView.GetRangeSize(range.Row, firstRow, scaleY, sheetView.RowAxisModel, -1, -1, 0);
											offsetY += sheetView.GetRangeSize(firstRow, range.Row, scaleY, sheetView.RowAxisModel, -1, -1, 0);
											height += sheetView.GetRangeSize(range.Row, Math.Min(range.Row + range.RowCount, sheetView.RowCount), scaleY, sheetView.RowAxisModel, -1, -1, 0);
										}
										else
										{
											// For rows above firstRow a hidden row jumps to the
											// next visible one. A negative result stops the loop,
											// and a jump to firstRow or beyond ends it through the
											// loop test. Otherwise the landed row's height is
											// subtracted.
											for (int row = range.Row; row < firstRow; row++)
											{
												if (!sheetView.GetRowVisible(row))
												{
													row = (rowVisibility != null ? rowVisibility.NextRowVisible(row) : row);
													if (row < 0)
													{
														break;
													}
													if (row >= firstRow)
													{
														continue;
													}
												}
												// Offsets use GetRowHeightWithPreview while the span
												// height below uses GetRowHeight, so a preview area
												// moves later spans without enlarging this one.
												offsetY -= DoubleMath.CeilToInt(sheetView.GetRowHeightWithPreview(row) * scaleY);
												// Extra segments of an expanded row are matched by
												// index in rowCells and their sizes shift the offset
												// by the same sign as the row itself.
												if (sheetView.IsRowExpanded(row) && rowCells != null)
												{
													for (int cellIndex = 0; cellIndex < rowCells.Count; cellIndex++)
													{
														SheetSegment segment = rowCells[cellIndex];
														if (segment != null && segment.Index == row)
														{
															offsetY -= segment.Size;
														}
													}
												}
											}
											for (int row = firstRow; row < range.Row; row++)
											{
												// Outside the row header pane, pinned rows are not
												// counted in the positive offset; hidden rows are
												// skipped the same way as above.
												if (isRowHeaderPane || !this.IsIndexPinned(row, pinnedRowIndexes))
												{
													if (!sheetView.GetRowVisible(row))
													{
														row = (rowVisibility != null ? rowVisibility.NextRowVisible(row) : row);
														if (row < 0)
														{
															break;
														}
														if (row >= range.Row)
														{
															continue;
														}
													}
													offsetY += DoubleMath.CeilToInt(sheetView.GetRowHeightWithPreview(row) * scaleY);
													if (sheetView.IsRowExpanded(row) && rowCells != null)
													{
														for (int cellIndex = 0; cellIndex < rowCells.Count; cellIndex++)
														{
															SheetSegment segment = rowCells[cellIndex];
															if (segment != null && segment.Index == row)
															{
																offsetY += segment.Size;
															}
														}
													}
												}
											}
											for (int row = range.Row; row < range.Row + range.RowCount && row < sheetView.RowCount; row++)
											{
												height += DoubleMath.CeilToInt(sheetView.GetRowHeight(row) * scaleY);
											}
										}
										// Left-to-right placement starts from the first column
										// segment's origin.
										if (this.IsLeftToRight())
										{
											spans.Add(new CellSpan(range.Row, 
												range.Column, 
												range.RowCount, 
												range.ColumnCount, 
												columnSegments[0].Origin + offsetX, 
												rowSegments[0].Origin + offsetY, 
												width, 
												height));
										}
										else
										{
											// Right-to-left placement mirrors the rectangle from
											// the right end of the first column segment's body.
											spans.Add(new CellSpan(range.Row, 
												range.Column, 
												range.RowCount, 
												range.ColumnCount, 
												columnSegments[0].Origin + columnSegments[0].BodyEnd - offsetX - width, 
												rowSegments[0].Origin + offsetY, 
												width, 
												height));
										}
									}
								}
							}
						}
					}
					// The automatic span pass runs even when view indexes are set. When rows or
					// columns are pinned, it drops any range touching a pinned index. Its loops
					// are not clamped to the sheet's row or column count.
					IEnumerator autoEnumerator = autoSpanModel.GetEnumerator(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1);
					while (autoEnumerator.MoveNext())
					{
						FarPoint.Win.Spread.Model.CellRange autoRange = (FarPoint.Win.Spread.Model.CellRange)autoEnumerator.Current;
						if (autoRange.Intersects(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1))
						{
							// Column to Column2 and Row to Row2 are the inclusive bounds tested
							// against the pinned index arrays.
							if (!pinnedColumns || !this.OverlapsPinnedIndexes(autoRange.Column, autoRange.Column2, pinnedColumnIndexes))
							{
								if (!pinnedRows || !this.OverlapsPinnedIndexes(autoRange.Row, autoRange.Row2, pinnedRowIndexes))
								{
									bool anyRowVisible = false;
									int rowEnd = autoRange.Row + autoRange.RowCount;
									for (int row = autoRange.Row; !anyRowVisible && row < rowEnd; row++)
									{
										if (sheetView.GetRowVisible(row) && sheetView.Rows[row].Height != 0f)
										{
											anyRowVisible = true;
										}
									}
									bool anyColumnVisible = false;
									int columnEnd = autoRange.Column + autoRange.ColumnCount;
									for (int column = autoRange.Column; !anyColumnVisible && column < columnEnd; column++)
									{
										if (sheetView.GetColumnVisible(column) && sheetView.Columns[column].Width != 0f)
										{
											anyColumnVisible = true;
										}
									}
									if (anyRowVisible)
									{
										if (anyColumnVisible)
										{
											if (sheetView.PreviewRowInfo.Visible)
											{
												FarPoint.Win.Spread.Model.CellRange previewRange = new FarPoint.Win.Spread.Model.CellRange(autoRange.Row, autoRange.Column, 1, autoRange.ColumnCount);
												autoRange = previewRange;
											}
											int offsetX = 0;
											int offsetY = 0;
											int width = 0;
											int height = 0;
											if (optimizeColumns)
											{
												offsetX -= sheetView.GetRangeSize(autoRange.Column, firstColumn, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
												offsetX += sheetView.GetRangeSize(firstColumn, autoRange.Column, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
												width += sheetView.GetRangeSize(autoRange.Column, autoRange.Column + autoRange.ColumnCount, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
											}
											else
											{
												for (int column = autoRange.Column; column < firstColumn; column++)
												{
													offsetX -= DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * scaleX);
												}
												for (int column = firstColumn; column < autoRange.Column; column++)
												{
													if (isColumnHeaderPane || !this.IsIndexPinned(column, pinnedColumnIndexes))
													{
														offsetX += DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * scaleX);
													}
												}
												for (int column = autoRange.Column; column < autoRange.Column + autoRange.ColumnCount; column++)
												{
													width += DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * scaleX);
												}
											}
											if (optimizeRows)
											{
												offsetY -= sheetView.GetRangeSize(autoRange.Row, firstRow, scaleY, sheetView.RowAxisModel, -1, -1, 0);
												offsetY += sheetView.GetRangeSize(firstRow, autoRange.Row, scaleY, sheetView.RowAxisModel, -1, -1, 0);
												height += sheetView.GetRangeSize(autoRange.Row, autoRange.Row + autoRange.RowCount, scaleY, sheetView.RowAxisModel, -1, -1, 0);
											}
											else
											{
												// Unlike the sheet span pass, this pass adds no
												// expanded-row segment sizes to the row offset.
												for (int row = autoRange.Row; row < firstRow; row++)
												{
													if (!sheetView.GetRowVisible(row))
													{
														row = (rowVisibility != null ? rowVisibility.NextRowVisible(row) : row);
														if (row < 0)
														{
															break;
														}
														if (row >= firstRow)
														{
															continue;
														}
													}
													offsetY -= DoubleMath.CeilToInt(sheetView.GetRowHeightWithPreview(row) * scaleY);
												}
												for (int row = firstRow; row < autoRange.Row; row++)
												{
													if (isRowHeaderPane || !this.IsIndexPinned(row, pinnedRowIndexes))
													{
														if (!sheetView.GetRowVisible(row))
														{
															row = (rowVisibility != null ? rowVisibility.NextRowVisible(row) : row);
															if (row < 0)
															{
																break;
															}
															if (row >= autoRange.Row)
															{
																continue;
															}
														}
														offsetY += DoubleMath.CeilToInt(sheetView.GetRowHeightWithPreview(row) * scaleY);
													}
												}
												for (int row = autoRange.Row; row < autoRange.Row + autoRange.RowCount; row++)
												{
													height += DoubleMath.CeilToInt(sheetView.GetRowHeight(row) * scaleY);
												}
											}
											if (this.IsLeftToRight())
											{
												// The longer constructor records the range's own
												// top-left cell as its anchor and passes 1 here,
												// where the overflow pass passes 2.
												spans.Add(new CellSpan(autoRange.Row, 
													autoRange.Column, 
													autoRange.RowCount, 
													autoRange.ColumnCount, 
													columnSegments[0].Origin + offsetX, 
													rowSegments[0].Origin + offsetY, 
													width, 
													height, 
													autoRange.Row, 
													autoRange.Column, 
													1, 
													-1, 
													-1, 
													-1, 
													-1, 
													-1, 
													-1));
											}
											else
											{
												spans.Add(new CellSpan(autoRange.Row, 
													autoRange.Column, 
													autoRange.RowCount, 
													autoRange.ColumnCount, 
													columnSegments[0].Origin + columnSegments[0].BodyEnd - offsetX - width, 
													rowSegments[0].Origin + offsetY, 
													width, 
													height, 
													autoRange.Row, 
													autoRange.Column, 
													1, 
													-1, 
													-1, 
													-1, 
													-1, 
													-1, 
													-1));
											}
										}
									}
								}
							}
						}
					}
					// Overflow ranges come from overflowMap and carry their own anchor and end
					// cells.
					IEnumerator overflowEnumerator = overflowMap.GetEnumerator(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1);
					while (overflowEnumerator.MoveNext())
					{
						ExtendedCellRange overflowRange = (ExtendedCellRange)overflowEnumerator.Current;
						// When no view index is set, an overflow range whose top-left cell lies
						// inside a sheet span that starts elsewhere is dropped. Example: a span
						// from (4,2) covering 3×3 hides an overflow range starting at (5,3), while
						// one starting exactly at (4,2) is kept.
						if (!hasViewIndexes)
						{
							FarPoint.Win.Spread.Model.CellRange spanRange = spanModel.Find(overflowRange.Row, overflowRange.Column);
							if (spanRange != null && (spanRange.Row != overflowRange.Row || spanRange.Column != overflowRange.Column))
							{
								continue;
							}
						}
						if (overflowRange.Intersects(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1))
						{
							if (!pinnedColumns || !this.OverlapsPinnedIndexes(overflowRange.Column, overflowRange.Column2, pinnedColumnIndexes))
							{
								if (!pinnedRows || !this.OverlapsPinnedIndexes(overflowRange.Row, overflowRange.Row2, pinnedRowIndexes))
								{
									int offsetX = 0;
									int offsetY = 0;
									int width = 0;
									int height = 0;
									if (optimizeColumns)
									{
										offsetX -= sheetView.GetRangeSize(overflowRange.Column, firstColumn, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
										offsetX += sheetView.GetRangeSize(firstColumn, overflowRange.Column, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
										width += sheetView.GetRangeSize(overflowRange.Column, overflowRange.Column + overflowRange.ColumnCount, scaleX, sheetView.ColumnAxisModel, -1, -1, 0);
									}
									else
									{
										for (int column = overflowRange.Column; column < firstColumn; column++)
										{
											offsetX -= DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * scaleX);
										}
										for (int column = firstColumn; column < overflowRange.Column; column++)
										{
											if (isColumnHeaderPane || !this.IsIndexPinned(column, pinnedColumnIndexes))
											{
												offsetX += DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * scaleX);
											}
										}
										for (int column = overflowRange.Column; column < overflowRange.Column + overflowRange.ColumnCount; column++)
										{
											width += DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * scaleX);
										}
									}
									if (optimizeRows)
									{
										offsetY -= sheetView.GetRangeSize(overflowRange.Row, firstRow, scaleY, sheetView.RowAxisModel, -1, -1, 0);
										offsetY += sheetView.GetRangeSize(firstRow, overflowRange.Row, scaleY, sheetView.RowAxisModel, -1, -1, 0);
										height += sheetView.GetRangeSize(overflowRange.Row, overflowRange.Row + overflowRange.RowCount, scaleY, sheetView.RowAxisModel, -1, -1, 0);
									}
									else
									{
										// Rows above firstRow are summed directly here, with no
										// jump over hidden rows.
										for (int row = overflowRange.Row; row < firstRow; row++)
										{
											offsetY -= DoubleMath.CeilToInt(sheetView.GetRowHeightWithPreview(row) * scaleY);
										}
										for (int row = firstRow; row < overflowRange.Row; row++)
										{
											if (isRowHeaderPane || !this.IsIndexPinned(row, pinnedRowIndexes))
											{
												// When the pane has a segment for the next row, the
												// offset is reset to that segment's real position
												// instead of being accumulated. The last iteration
												// looks up the range's own row. Example: firstRow
												// 10, overflow row 12, first segment at 100 and row
												// 12's segment at 140 give offsetY 40.
												SheetSegment rowSegment = this.GetRowSegmentInPane(rowPaneIndex, row + 1);
												if (rowSegment != null)
												{
													offsetY = rowSegment.Origin - rowSegments[0].Origin;
												}
												else
												{
													offsetY += DoubleMath.CeilToInt(sheetView.GetRowHeightWithPreview(row) * scaleY);
												}
											}
										}
										for (int row = overflowRange.Row; row < overflowRange.Row + overflowRange.RowCount; row++)
										{
											height += DoubleMath.CeilToInt(sheetView.GetRowHeight(row) * scaleY);
										}
									}
									if (this.IsLeftToRight())
									{
										// Overflow spans pass their anchor cell, the value 2 and
										// their end row and column, so painting can tell which
										// cell's content spills into the range.
										spans.Add(new CellSpan(overflowRange.Row, 
											overflowRange.Column, 
											overflowRange.RowCount, 
											overflowRange.ColumnCount, 
											columnSegments[0].Origin + offsetX, 
											rowSegments[0].Origin + offsetY, 
											width, 
											height, 
											overflowRange.AnchorRow, 
											overflowRange.AnchorColumn, 
											2, 
											-1, 
											-1, 
											-1, 
											-1, 
											overflowRange.EndRow, 
											overflowRange.EndColumn));
									}
									else
									{
										spans.Add(new CellSpan(overflowRange.Row, 
											overflowRange.Column, 
											overflowRange.RowCount, 
											overflowRange.ColumnCount, 
											columnSegments[0].Origin + columnSegments[0].BodyEnd - offsetX - width, 
											rowSegments[0].Origin + offsetY, 
											width, 
											height, 
											overflowRange.AnchorRow, 
											overflowRange.AnchorColumn, 
											2, 
											-1, 
											-1, 
											-1, 
											-1, 
											overflowRange.EndRow, 
											overflowRange.EndColumn));
									}
								}
							}
						}
					}
				}
			}
			this.LayoutSuspended = false;
			return spans;
		}

		/// <summary>
		/// Render the cells.
		/// </summary>
		/// <param name="sheetView">Processing sheet view.</param>
		/// <param name="overflowMap">Overflow map that receives the filling ranges.</param>
		/// <param name="firstRow">The first row of visible area.</param>
		/// <param name="firstColumn">The first column of visible area.</param>
		/// <param name="lastRow">The last row of visible area.</param>
		/// <param name="lastColumn">The last column of visible area.</param>
		/// <param name="spanModel">Sheet span model.</param>
		/// <param name="rowHeaderIndex">The index number for row headers.</param>
		/// <param name="columnHeaderIndex">The index number for column headers.</param>
		/// <param name="cellBlocks">2-dimensional array for visible cell region.</param>
		/// <param name="rowBands">Collection of row filling range info.</param>
		/// <param name="columnBands">Collection of column filling range info.</param>
		/// <param name="maxOverflowWidth">Maximum cell overflow width.</param>
		/// <param name="font">Spread associated font.</param>
		/// <param name="diagonalLine">Diagonal line info.</param>
		/// <param name="defaultCellType">Default cell type.</param>
		/// <param name="visibleRange">Visible cell range.</param>
		internal static void RenderCellOverflow(SheetView sheetView, CellOverflowMap overflowMap, int firstRow, int firstColumn, int lastRow, int lastColumn, FarPoint.Win.Spread.Model.ISheetSpanModel spanModel, int rowHeaderIndex, int columnHeaderIndex, ref SpanList2[,] cellBlocks, ref SegmentList[] rowBands, ref AxisBandList[] columnBands, int maxOverflowWidth, System.Drawing.Font font, TextRotationCache diagonalLine, FarPoint.Win.Spread.CellType.GeneralCellType defaultCellType, FarPoint.Win.Spread.Model.CellRange visibleRange)
		{
			// A Graphics for the screen (window handle zero) is created only to measure text,
			// wrapped in native graphics, and given to a painting context whose zoom flag follows
			// the sheet's scale mode.
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
			GrapeCity.Native.WindowsGraphics windowsGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 0);
			CellPaintingContext paintingContext = new CellPaintingContext(windowsGraphics, graphics, sheetView, sheetView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
			// The call fills overflowMap and may replace the arrays passed by reference. The
			// wrapper is then disposed before the Graphics it was built on.
			PaintVisibleCells(paintingContext, sheetView, overflowMap, firstRow, firstColumn, lastRow, lastColumn, spanModel, rowHeaderIndex, columnHeaderIndex, ref cellBlocks, ref rowBands, ref columnBands, maxOverflowWidth, font, diagonalLine, false, defaultCellType, visibleRange);
			windowsGraphics.Dispose();
			graphics.Dispose();
		}
		/// <summary>
		/// Returns the layoutVersion field, which the setter below writes and
		/// BuildVisiblePaintParts passes to RenderCellOverflow as the overflow width limit.
		/// </summary>
		public int GetMaximumCellOverflowWidth()
		{
			return this.layoutVersion;
		}
		public void SetMaximumCellOverflowWidth(int width)
		{
			// After storing the value it calls ResetSpanCache, on every call, even if the value
			// did not change.
			this.layoutVersion = width;
			this.ResetSpanCache();
		}
		/// <summary>
		/// Shrinks (expand false) or grows a cell size by its edge thickness. Each side uses the
		/// larger of the gridline size and the border size minus the collapsed share, and the
		/// bottom uses the full border size. Results never drop below 0, and a null sheetView
		/// returns the size unchanged. Example: width 100, gridLeft 1, borderLeft 3, collapsedLeft
		/// 1, gridRight 1, borderRight 0 give 100 - 2 - 1 = 97.
		/// </summary>
		internal Size GetBorderAdjustedSize(SheetView sheetView, bool collapseBorders, IBorder border, GridLine horizontalGridLine, GridLine verticalGridLine, int width, int height, bool expand)
		{
			int adjustedWidth = width;
			int adjustedHeight = height;
			int borderTop = 0;
			int borderLeft = 0;
			int borderRight = 0;
			int borderBottom = 0;
			int gridTop = 0;
			int gridLeft = 0;
			int gridRight = 0;
			int gridBottom = 0;
			int collapsedLeft = 0;
			int collapsedRight = 0;
			int collapsedTop = 0;
			if (sheetView != null)
			{
				this.ComputeBorderSizes(sheetView, collapseBorders, border, horizontalGridLine, verticalGridLine, out borderTop, out borderLeft, out borderRight, out borderBottom);
				this.ComputeGridLineSizes(sheetView, collapseBorders, horizontalGridLine, verticalGridLine, out gridTop, out gridLeft, out gridRight, out gridBottom);
				this.ComputeCollapsedBorderSizes(collapseBorders, gridLeft, gridRight, gridBottom, out collapsedLeft, out collapsedRight, out collapsedTop);
				if (!expand)
				{
					adjustedWidth = Math.Max(0, width - Math.Max(gridLeft, borderLeft - collapsedLeft) - Math.Max(gridRight, borderRight - collapsedRight));
					adjustedHeight = Math.Max(0, height - Math.Max(gridTop, borderTop - collapsedTop) - Math.Max(gridBottom, borderBottom));
				}
				else
				{
					adjustedWidth = Math.Max(0, width + Math.Max(gridLeft, borderLeft - collapsedLeft) + Math.Max(gridRight, borderRight - collapsedRight));
					adjustedHeight = Math.Max(0, height + Math.Max(gridTop, borderTop - collapsedTop) + Math.Max(gridBottom, borderBottom));
				}
			}
			return new Size(adjustedWidth, adjustedHeight);
		}
		/// <summary>
		/// Merge policies are read and written on the axis models by model index, so each accessor
		/// first converts the view row or column it receives.
		/// </summary>
		internal FarPoint.Win.Spread.Model.MergePolicy GetRowMergePolicy(int row)
		{
			SheetView sheetView = this.GetSheetView();
			int modelRow = sheetView.GetModelRowFromViewRow(row);
			return sheetView.RowAxisModel.GetMergePolicy(modelRow);
		}
		internal void SetRowMergePolicy(int row, FarPoint.Win.Spread.Model.MergePolicy mergePolicy)
		{
			SheetView sheetView = this.GetSheetView();
			int modelRow = sheetView.GetModelRowFromViewRow(row);
			sheetView.RowAxisModel.SetMergePolicy(modelRow, mergePolicy);
		}
		internal FarPoint.Win.Spread.Model.MergePolicy GetColumnMergePolicy(int column)
		{
			SheetView sheetView = this.GetSheetView();
			int modelColumn = sheetView.GetModelColumnFromViewColumn(column);
			return sheetView.ColumnAxisModel.GetMergePolicy(modelColumn);
		}
		internal void SetColumnMergePolicy(int column, FarPoint.Win.Spread.Model.MergePolicy mergePolicy)
		{
			SheetView sheetView = this.GetSheetView();
			int modelColumn = sheetView.GetModelColumnFromViewColumn(column);
			sheetView.ColumnAxisModel.SetMergePolicy(modelColumn, mergePolicy);
		}
		/// <summary>
		/// Adds vertical spans to spanModel for runs of two or more equal, non-empty texts in each
		/// column whose merge policy is not None. Cells already in the sheet's span model or in
		/// spanModel are skipped, and cells holding image rich values are never merged.
		/// </summary>
		internal static void SpanSameValueCells(SheetView sheetView, FarPoint.Win.Spread.Model.ISheetSpanModel spanModel, int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			// The start column moves left past every column whose policy is neither None nor
			// Always, stopping at column 0. Example: columns 3 and 2 Restricted and column 1
			// Always move firstColumn from 3 to 1.
			while (firstColumn > 0)
			{
				FarPoint.Win.Spread.Model.MergePolicy mergePolicy = sheetView.ColumnAxisModel.GetMergePolicy(sheetView.GetModelColumnFromViewColumn(firstColumn));
				if (mergePolicy == FarPoint.Win.Spread.Model.MergePolicy.None || mergePolicy == FarPoint.Win.Spread.Model.MergePolicy.Always)
				{
					break;
				}
				firstColumn--;
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				FarPoint.Win.Spread.Model.MergePolicy columnPolicy = sheetView.ColumnAxisModel.GetMergePolicy(sheetView.GetModelColumnFromViewColumn(column));

				if (columnPolicy != FarPoint.Win.Spread.Model.MergePolicy.None)
				{
					int row = firstRow;
					object value = sheetView.GetValue(firstRow, column);
					string text;

					// The starting row walks upward while the text above is equal, so a run that
					// began above the window is spanned from its real top. Example: rows 7 to 10
					// all "A" and row 6 "B" give row 7.
					if (!(value is GrapeCity.CalcEngine.IRichValue richValue && UniversalCellType.HasImageData(richValue)))
					{
						text = sheetView.GetText(firstRow, column);
						if (text != null && text.Length > 0)
						{
							for (row = firstRow; row > 0; row--)
							{
								string previousText = sheetView.GetText(row - 1, column);
								if (previousText == null || previousText.Length == 0 || !text.Equals(previousText))
								{
									break;
								}
								// For columns after the first, the walk also stops at a cell above
								// that already belongs to a span in either model.
								if (column > 0)
								{
									FarPoint.Win.Spread.Model.CellRange previousSpan = sheetView.SpanModel.Find(row - 1, column);

									if (previousSpan == null)
									{
										previousSpan = spanModel.Find(row - 1, column);
									}
									if (previousSpan != null)
									{
										break;
									}
								}
							}
						}
					}
					int count = 0;
					// After a run the loop skips past all of its rows with count + 1; every skip
					// path sets count to 0 so the next step moves one row.
					for (; row <= lastRow; row += count + 1)
					{
						FarPoint.Win.Spread.Model.CellRange span = sheetView.SpanModel.Find(row, column);

						if (span == null)
						{
							span = spanModel.Find(row, column);
						}
						if (span != null)
						{
							count = 0;
							continue;
						}
						value = sheetView.GetValue(row, column);
						if (value is GrapeCity.CalcEngine.IRichValue richValue2 && UniversalCellType.HasImageData(richValue2))
						{
							count = 0;
							continue;
						}
						text = sheetView.GetText(row, column);
						if (text == null || text.Length == 0)
						{
							count = 0;
						}
						else
						{
							// A Restricted column merges only cells whose left neighbour lies in a
							// span of spanModel, and the run stops once that left span changes
							// (see the Equals test below).
							if (columnPolicy == FarPoint.Win.Spread.Model.MergePolicy.Restricted && column > 0)
							{
								span = spanModel.Find(row, column - 1);
								if (span == null)
								{
									count = 0;
									continue;
								}
							}
							FarPoint.Win.Spread.Model.CellRange nextSpan = null;
							// The run may continue past lastRow up to the sheet's last row, so a
							// span can reach below the window.
							for (count = 0; row + count + 1 < sheetView.RowCount; count++)
							{
								value = sheetView.GetValue(row + count + 1, column);
								if (value is GrapeCity.CalcEngine.IRichValue richValue3 && UniversalCellType.HasImageData(richValue3))
								{
									break;
								}
								string nextText = sheetView.GetText(row + count + 1, column);
								if (nextText == null || nextText.Length == 0 || !text.Equals(nextText))
								{
									break;
								}
								if (column >= 0)
								{
									nextSpan = sheetView.SpanModel.Find(row + count + 1, column);

									if (nextSpan == null)
									{
										nextSpan = spanModel.Find(row + count + 1, column);
									}
									if (nextSpan != null)
									{
										break;
									}
								}
								if (columnPolicy == FarPoint.Win.Spread.Model.MergePolicy.Restricted && column > 0)
								{
									nextSpan = spanModel.Find(row + count + 1, column - 1);
									if (nextSpan == null || span == null || !nextSpan.Equals(span))
									{
										break;
									}
								}
							}
							// count 0 means a single cell, so no span is added. Example: rows 7 to
							// 10 equal and row 11 different give count 3 and a span of 4 rows
							// starting at row 7.
							if (count > 0)
							{
								spanModel.Add(row, column, count + 1, 1);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Forwards directly to SpanSameValueCells with the same arguments.
		/// </summary>
		internal static void SpanSameValueCellsInRange(SheetView sheetView, FarPoint.Win.Spread.Model.ISheetSpanModel spanModel, int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			SpanSameValueCells(sheetView, spanModel, firstRow, firstColumn, lastRow, lastColumn);
		}
	}
}
