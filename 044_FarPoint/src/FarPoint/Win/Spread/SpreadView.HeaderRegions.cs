/*
 * Computes the on-screen rectangles of spanned cell ranges in the row header, column header and
 * column footer for one page, so that each span can be placed as a single cell. Each builder reads
 * the active sheet, the span model of its area, and two lists of visible indices with pixel
 * starts. It enumerates the spans inside the visible rectangle and turns each one into a CellSpan.
 * The span's position is measured from the first visible row and column by summing scaled sizes.
 * Each builder sets LayoutSuspended while measuring and clears it before returning, and
 * right-to-left layout mirrors x inside the first column band. GetScaledDimensions yields the same
 * width/height zoom pair that the column builders compute inline.
 */
namespace FarPoint.Win.Spread
{
	using FarPoint;
	using GrapeCity;
	using GrapeCity.Spreadsheet;
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Printing;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Security.Permissions;
	using System.Windows;
	using System.Windows.Forms;
	using System.Windows.Threading;
	using FarPoint.CalcEngine;

	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
		#region Methods
		#region Methods (non-public)
		
		/// <summary>
		/// Builds one CellSpan for each row-header span that intersects the visible rows of page
		/// pageNumber and the visible row-header columns. The list is empty when there is no sheet,
		/// when any row view index is set, when either index list is empty, or when the span model
		/// has no spans.
		/// </summary>
		private SpanList2 BuildRowHeaderRegions(int pageNumber)
		{
			SheetView activeSheetView = GetSheetView();
			if (activeSheetView == null)
			{
				return new SpanList2();
			}
			// Held true for the whole measurement and cleared only at the end; the null-sheet exit
			// above returns before it is touched.
			LayoutSuspended = true;
			// When any row view index is set, the whole span loop is skipped and the returned list
			// stays empty.
			bool rowViewIndexSet = activeSheetView.Models.IsAnyRowViewIndexSet();

			FarPoint.Win.Spread.Model.ISheetSpanModel rowHeaderSpanModel = activeSheetView.RowHeaderSpanModel;
			
			// The row segments for the page supply row indices and the y origin, and the column
			// bands supply row-header column indices and the x origin. Their first and last
			// entries are read below, so the Count checks in the next condition must stay.
			SegmentList viewportTopLeft = GetRowPane(pageNumber, true);
			AxisBandList columnRegionColumnInformationCollection = GetColumnPanes();

			SpanList2 rowRegionSpans = new SpanList2();

			if (!rowViewIndexSet && viewportTopLeft.Count > 0 && columnRegionColumnInformationCollection.Count > 0)
			{
				if (!rowHeaderSpanModel.IsEmpty())
				{
					// scale and zoomFactor both hold ScaleDimensionX: scale sizes row-header
					// columns and zoomFactor sizes rows.
					float zoomFactor = ScaleDimensionX;
					float scale = zoomFactor;
					// The first and last entries of each list bound the rectangle: rows
					// viewportTopLeftRow to viewportLeftCorner and columns viewportTopLeftCol to
					// viewportBottomLeftCol. Each count is last minus first plus one, so rows 3 to
					// 7 give 5.
					int viewportTopLeftRow = viewportTopLeft[0].Index;
					int viewportTopLeftCol = columnRegionColumnInformationCollection[0].Index;
					int viewportLeftCorner = viewportTopLeft[viewportTopLeft.Count - 1].Index;
					int viewportBottomLeftCol = columnRegionColumnInformationCollection[columnRegionColumnInformationCollection.Count - 1].Index;
					int defaultRowHeaderColumnWidth = spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;
					// The same rectangle is passed again to Intersects below, so any range the
					// enumerator yields outside it is not emitted.
					IEnumerator enumerator = rowHeaderSpanModel.GetEnumerator(viewportTopLeftRow, viewportTopLeftCol, viewportLeftCorner - viewportTopLeftRow + 1, viewportBottomLeftCol - viewportTopLeftCol + 1);
					while (enumerator.MoveNext())
					{
						FarPoint.Win.Spread.Model.CellRange current = (FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
						if (current.Intersects(viewportTopLeftRow, viewportTopLeftCol, viewportLeftCorner - viewportTopLeftRow + 1, viewportBottomLeftCol - viewportTopLeftCol + 1))
						{
							// With preview rows visible, the span is cut to its first row and
							// keeps its columns; a 3-row span at row 5 becomes row 5 only.
							if (activeSheetView.PreviewRowInfo.Visible)
							{
								FarPoint.Win.Spread.Model.CellRange range2 = new FarPoint.Win.Spread.Model.CellRange(current.Row, current.Column, 1, current.ColumnCount);
								current = range2;
							}
							int rowHeaderX = 0;
							int rowHeaderY = 0;
							int rowHeaderWidth = 0;
							int rowHeaderHeight = 0;
							// The auto-text column is RowHeaderAutoTextIndex, or the last
							// row-header column when that index is -1. Its width comes from the
							// matching column band's Size rather than from the axis. If no visible
							// band has that index, columnIndex becomes -1 and no column is treated
							// specially.
							int columnIndex = activeSheetView.RowHeaderAutoTextIndex;
							if (columnIndex == -1)
							{
								columnIndex = activeSheetView.RowHeaderColumnCount - 1;
							}
							int rowHeaderAutoTextWidth = 0;
							AxisBand columnInfo = columnRegionColumnInformationCollection.FindByIndex(columnIndex);
							if (columnInfo != null)
							{
								rowHeaderAutoTextWidth = columnInfo.Size;
							}
							else
							{
								columnIndex = -1;
							}
							// Optimized axis models are measured with GetRangeSize over index
							// ranges; otherwise the loops add each column's ceiling-rounded scaled
							// width. In both paths only one offset term is nonzero: the first when
							// the span starts left of the first visible column, the second when it
							// starts right of it.
							if (activeSheetView.RowHeaderColumnAxisModel is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport4)
							{
								rowHeaderX -= activeSheetView.GetRangeSize(current.Column, viewportTopLeftCol, scale, activeSheetView.RowHeaderColumnAxisModel, defaultRowHeaderColumnWidth, columnIndex, rowHeaderAutoTextWidth);
								rowHeaderX += activeSheetView.GetRangeSize(viewportTopLeftCol, current.Column, scale, activeSheetView.RowHeaderColumnAxisModel, defaultRowHeaderColumnWidth, columnIndex, rowHeaderAutoTextWidth);
								rowHeaderWidth += activeSheetView.GetRangeSize(current.Column, Math.Min(current.Column + current.ColumnCount, activeSheetView.RowHeader.ColumnCount), scale, activeSheetView.RowHeaderColumnAxisModel, defaultRowHeaderColumnWidth, columnIndex, rowHeaderAutoTextWidth);
							}
							else
							{
								// Example: a span at column 0 with the first visible column at 2,
								// and widths of 40 and 40 at scale 1.5, gives rowHeaderX = -60 -
								// 60 = -120. The span's left edge therefore lies 120 pixels before
								// the band start.
								for (int i = current.Column; i < viewportTopLeftCol; i++)
								{
									if (i == columnIndex)
									{
										rowHeaderX -= rowHeaderAutoTextWidth;
									}
									else
									{
										rowHeaderX -= DoubleMath.CeilToInt(activeSheetView.GetAxisSizeOrDefault(i, spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * scale);
									}
								}
								for (int j = viewportTopLeftCol; j < current.Column; j++)
								{
									if (j == columnIndex)
									{
										rowHeaderX += rowHeaderAutoTextWidth;
									}
									else
									{
										rowHeaderX += DoubleMath.CeilToInt(activeSheetView.GetAxisSizeOrDefault(j, spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * scale);
									}
								}
								// The width stops at RowHeader.ColumnCount, so a span claiming
								// more columns than the header has is measured only up to the last
								// header column. Each column is rounded up on its own: three
								// columns of 33.4 at 1.5 give 51+51+51 = 153, not ceil(150.3) =
								// 151.
								for (int i = current.Column; i < current.Column + current.ColumnCount && i < activeSheetView.RowHeader.ColumnCount; i++)
								{
									if (i == columnIndex)
									{
										rowHeaderWidth += rowHeaderAutoTextWidth;
									}
									else
									{
										rowHeaderWidth += DoubleMath.CeilToInt(activeSheetView.GetAxisSizeOrDefault(i, spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * scale);
									}
								}
							}
							// Rows follow the same pattern on the sheet's RowAxisModel with
							// zoomFactor, with no default size and no auto-text column (the -1,
							// -1, 0 arguments).
							if (activeSheetView.CanOptimizeRowAxis(activeSheetView.RowAxisModel))
							{
								rowHeaderY -= activeSheetView.GetRangeSize(current.Row, viewportTopLeftRow, zoomFactor, activeSheetView.RowAxisModel, -1, -1, 0);
								rowHeaderY += activeSheetView.GetRangeSize(viewportTopLeftRow, current.Row, zoomFactor, activeSheetView.RowAxisModel, -1, -1, 0);
								rowHeaderHeight += activeSheetView.GetRangeSize(current.Row, Math.Min(current.Row + current.RowCount, activeSheetView.RowCount), zoomFactor, activeSheetView.RowAxisModel, -1, -1, 0);
							}
							else
							{
								// The offsets use GetRowHeightWithPreview, so preview areas of
								// rows between the span and the first visible row move it. The
								// height loop below adds GetRowHeight only.
								for (int i = current.Row; i < viewportTopLeftRow; i++)
								{
									rowHeaderY -= DoubleMath.CeilToInt(activeSheetView.GetRowHeightWithPreview(i) * zoomFactor);
								}
								for (int i = viewportTopLeftRow; i < current.Row; i++)
								{
									rowHeaderY += DoubleMath.CeilToInt(activeSheetView.GetRowHeightWithPreview(i) * zoomFactor);
								}
								// The height is capped at the sheet's RowCount, as the width is
								// capped at the header column count.
								for (int i = current.Row; i < current.Row + current.RowCount && i < activeSheetView.RowCount; i++)
								{
									rowHeaderHeight += DoubleMath.CeilToInt(activeSheetView.GetRowHeight(i) * zoomFactor);
								}
							}
							// Left to right, x is the first column band's Start plus the offset.
							// Right to left, the rectangle is mirrored inside that band as Start +
							// Size - x - width; start 0, size 300, x 40 and width 60 give 200.
							if (this.IsLeftToRight())
							{
								rowRegionSpans.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, columnRegionColumnInformationCollection[0].Start + rowHeaderX, viewportTopLeft[0].Start + rowHeaderY, rowHeaderWidth, rowHeaderHeight));
							}
							else
							{
								rowRegionSpans.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, columnRegionColumnInformationCollection[0].Start + columnRegionColumnInformationCollection[0].Size - rowHeaderX - rowHeaderWidth, viewportTopLeft[0].Start + rowHeaderY, rowHeaderWidth, rowHeaderHeight));
							}
						}
					}
				}
			}
			LayoutSuspended = false;
			return rowRegionSpans;
		}

		/// <summary>
		/// Column-header counterpart of BuildRowHeaderRegions: columns come from GetColumnPane for
		/// the page and rows from GetRowSegments. It returns an empty list under the same
		/// conditions, but checks IsAnyColumnViewIndexSet.
		/// </summary>
		private SpanList2 BuildColumnHeaderRegions(int pageNumber)
		{
			SheetView activeSheetView = GetSheetView();
			if (activeSheetView == null)
			{
				return new SpanList2();
			}
			LayoutSuspended = true;
			bool rowViewIndexSet = activeSheetView.Models.IsAnyColumnViewIndexSet();
			FarPoint.Win.Spread.Model.ISheetSpanModel columnHeaderSpanModel = activeSheetView.ColumnHeaderSpanModel;
			
			SegmentList viewportTopLeft = GetRowSegments(true);
			AxisBandList rowRegionRowInformationCollection = GetColumnPane(pageNumber, true);

			SpanList2 colRegionSpans = new SpanList2();

			if (!rowViewIndexSet && viewportTopLeft.Count > 0 && rowRegionRowInformationCollection.Count > 0)
			{
				if (!columnHeaderSpanModel.IsEmpty())
				{
					int viewportTopLeftRow = viewportTopLeft[0].Index;
					int viewportTopLeftCol = rowRegionRowInformationCollection[0].Index;
					int viewportLeftCorner = viewportTopLeft[viewportTopLeft.Count - 1].Index;
					int viewportBottomLeftCol = rowRegionRowInformationCollection[rowRegionRowInformationCollection.Count - 1].Index;
					float zoomFactor = ScaleDimensionX;
					// Column widths use rowZoom, which doubles the zoom when the worksheet view
					// displays formulas, so 1.25 becomes 2.5. Header row heights keep the plain
					// zoomFactor, the same pair GetScaledDimensions returns.
					float rowZoom = zoomFactor * (activeSheetView.Worksheet.View.DisplayFormulas ? 2 : 1);
					int defaultColumnHeaderRowHeight = spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight;
					IEnumerator enumerator = columnHeaderSpanModel.GetEnumerator(viewportTopLeftRow, viewportTopLeftCol, viewportLeftCorner - viewportTopLeftRow + 1, viewportBottomLeftCol - viewportTopLeftCol + 1);
					while (enumerator.MoveNext())
					{
						FarPoint.Win.Spread.Model.CellRange current = (FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
						if (current.Intersects(viewportTopLeftRow, viewportTopLeftCol, viewportLeftCorner - viewportTopLeftRow + 1, viewportBottomLeftCol - viewportTopLeftCol + 1))
						{
							int columnHeaderX = 0;
							int columnHeaderY = 0;
							int columnHeaderWidth = 0;
							int columnHeaderHeight = 0;
							// Horizontal measures come from the sheet's ColumnAxisModel and
							// GetColumnWidth, and the width is capped at the sheet's ColumnCount.
							if (activeSheetView.IsOptimizedAxisSupported(activeSheetView.ColumnAxisModel))
							{
								columnHeaderX -= activeSheetView.GetRangeSize(current.Column, viewportTopLeftCol, rowZoom, activeSheetView.ColumnAxisModel, -1, -1, 0);
								columnHeaderX += activeSheetView.GetRangeSize(viewportTopLeftCol, current.Column, rowZoom, activeSheetView.ColumnAxisModel, -1, -1, 0);
								columnHeaderWidth += activeSheetView.GetRangeSize(current.Column, Math.Min(current.Column + current.ColumnCount, activeSheetView.ColumnCount), rowZoom, activeSheetView.ColumnAxisModel, -1, -1, 0);
							}
							else
							{
								for (int i = current.Column; i < viewportTopLeftCol; i++)
								{
									columnHeaderX -= DoubleMath.CeilToInt(activeSheetView.GetColumnWidth(i) * rowZoom);
								}
								for (int i = viewportTopLeftCol; i < current.Column; i++)
								{
									columnHeaderX += DoubleMath.CeilToInt(activeSheetView.GetColumnWidth(i) * rowZoom);
								}
								for (int i = current.Column; i < current.Column + current.ColumnCount && i < activeSheetView.ColumnCount; i++)
								{
									columnHeaderWidth += DoubleMath.CeilToInt(activeSheetView.GetColumnWidth(i) * rowZoom);
								}
							}
							// Header rows fall back to the skin's DefaultColumnHeaderRowHeight,
							// and the height is capped at ColumnHeader.RowCount.
							if (activeSheetView.ColumnHeaderRowAxisModel is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport4)
							{
								columnHeaderY -= activeSheetView.GetRangeSize(current.Row, viewportTopLeftRow, zoomFactor, activeSheetView.ColumnHeaderRowAxisModel, defaultColumnHeaderRowHeight, -1, 0);
								columnHeaderY += activeSheetView.GetRangeSize(viewportTopLeftRow, current.Row, zoomFactor, activeSheetView.ColumnHeaderRowAxisModel, defaultColumnHeaderRowHeight, -1, 0);
								columnHeaderHeight += activeSheetView.GetRangeSize(current.Row, Math.Min(current.Row + current.RowCount, activeSheetView.ColumnHeader.RowCount), zoomFactor, activeSheetView.ColumnHeaderRowAxisModel, defaultColumnHeaderRowHeight, -1, 0);
							}
							else
							{
								for (int i = current.Row; i < viewportTopLeftRow; i++)
								{
									columnHeaderY -= DoubleMath.CeilToInt(activeSheetView.GetRowSizeOrDefault(i, spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * zoomFactor);
								}
								for (int i = viewportTopLeftRow; i < current.Row; i++)
								{
									columnHeaderY += DoubleMath.CeilToInt(activeSheetView.GetRowSizeOrDefault(i, spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * zoomFactor);
								}
								for (int i = current.Row; i < current.Row + current.RowCount && i < activeSheetView.ColumnHeader.RowCount; i++)
								{
									columnHeaderHeight += DoubleMath.CeilToInt(activeSheetView.GetRowSizeOrDefault(i, spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * zoomFactor);
								}
							}
							// Mirrored for right-to-left in the same way as the row header, inside
							// the first column pane band.
							if (this.IsLeftToRight())
							{
								colRegionSpans.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, rowRegionRowInformationCollection[0].Start + columnHeaderX, viewportTopLeft[0].Start + columnHeaderY, columnHeaderWidth, columnHeaderHeight));
							}
							else
							{
								colRegionSpans.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, rowRegionRowInformationCollection[0].Start + rowRegionRowInformationCollection[0].Size - columnHeaderX - columnHeaderWidth, viewportTopLeft[0].Start + columnHeaderY, columnHeaderWidth, columnHeaderHeight));
							}
						}
					}
				}
			}
			LayoutSuspended = false;
			return colRegionSpans;
		}
		
		/// <summary>
		/// Footer counterpart of BuildColumnHeaderRegions, using the footer span model, the footer
		/// row axis and the skin's DefaultColumnFooterRowHeight. Its row bounds come from the first
		/// and last entries of GetColumnSegments(true).
		/// </summary>
		private SpanList2 BuildColumnFooterRegions(int pageNumber)
		{
			SheetView activeSheetView = GetSheetView();
			if (activeSheetView == null)
			{
				return new SpanList2();
			}
			LayoutSuspended = true;
			bool rowViewIndexSet = activeSheetView.Models.IsAnyColumnViewIndexSet();
			FarPoint.Win.Spread.Model.ISheetSpanModel columnFooterSpanModel = activeSheetView.ColumnFooterSpanModel;

			SegmentList viewportTopLeft = GetColumnSegments(true);
			AxisBandList rowRegionRowInformationCollection = GetColumnPane(pageNumber, true);

			SpanList2 colRegionSpans = new SpanList2();

			if (!rowViewIndexSet && viewportTopLeft.Count > 0 && rowRegionRowInformationCollection.Count > 0)
			{
				if (!columnFooterSpanModel.IsEmpty())
				{
					int viewportTopLeftRow = viewportTopLeft[0].Index;
					int viewportTopLeftCol = rowRegionRowInformationCollection[0].Index;
					int viewportLeftCorner = viewportTopLeft[viewportTopLeft.Count - 1].Index;
					int viewportBottomLeftCol = rowRegionRowInformationCollection[rowRegionRowInformationCollection.Count - 1].Index;
					float zoomFactor = ScaleDimensionX;
					// Widths are doubled under DisplayFormulas, as in the column header; footer
					// row heights use zoomFactor alone.
					float rowZoom = zoomFactor * (activeSheetView.Worksheet.View.DisplayFormulas ? 2 : 1);
					int defaultColumnFooterRowHeight = spreadControl.ActiveSkin.DefaultColumnFooterRowHeight;
					IEnumerator enumerator = columnFooterSpanModel.GetEnumerator(viewportTopLeftRow, viewportTopLeftCol, viewportLeftCorner - viewportTopLeftRow + 1, viewportBottomLeftCol - viewportTopLeftCol + 1);
					while (enumerator.MoveNext())
					{
						FarPoint.Win.Spread.Model.CellRange current = (FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
						if (current.Intersects(viewportTopLeftRow, viewportTopLeftCol, viewportLeftCorner - viewportTopLeftRow + 1, viewportBottomLeftCol - viewportTopLeftCol + 1))
						{
							int columnFooterX = 0;
							int columnFooterY = 0;
							int columnFooterWidth = 0;
							int columnFooterHeight = 0;
							if (activeSheetView.IsOptimizedAxisSupported(activeSheetView.ColumnAxisModel))
							{
								columnFooterX -= activeSheetView.GetRangeSize(current.Column, viewportTopLeftCol, rowZoom, activeSheetView.ColumnAxisModel, -1, -1, 0);
								columnFooterX += activeSheetView.GetRangeSize(viewportTopLeftCol, current.Column, rowZoom, activeSheetView.ColumnAxisModel, -1, -1, 0);
								columnFooterWidth += activeSheetView.GetRangeSize(current.Column, Math.Min(current.Column + current.ColumnCount, activeSheetView.ColumnCount), rowZoom, activeSheetView.ColumnAxisModel, -1, -1, 0);
							}
							else
							{
								for (int i = current.Column; i < viewportTopLeftCol; i++)
								{
									columnFooterX -= DoubleMath.CeilToInt(activeSheetView.GetColumnWidth(i) * rowZoom);
								}
								for (int i = viewportTopLeftCol; i < current.Column; i++)
								{
									columnFooterX += DoubleMath.CeilToInt(activeSheetView.GetColumnWidth(i) * rowZoom);
								}
								for (int i = current.Column; i < current.Column + current.ColumnCount && i < activeSheetView.ColumnCount; i++)
								{
									columnFooterWidth += DoubleMath.CeilToInt(activeSheetView.GetColumnWidth(i) * rowZoom);
								}
							}
							// Footer rows are measured by GetRangeSize on an optimized model;
							// otherwise GetColumnSizeOrDefault is called per row index with the
							// default footer row height. The height is capped at
							// ColumnFooter.RowCount.
							if (activeSheetView.ColumnFooterRowAxisModel is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport4)
							{
								columnFooterY -= activeSheetView.GetRangeSize(current.Row, viewportTopLeftRow, zoomFactor, activeSheetView.ColumnFooterRowAxisModel, defaultColumnFooterRowHeight, -1, 0);
								columnFooterY += activeSheetView.GetRangeSize(viewportTopLeftRow, current.Row, zoomFactor, activeSheetView.ColumnFooterRowAxisModel, defaultColumnFooterRowHeight, -1, 0);
								columnFooterHeight += activeSheetView.GetRangeSize(current.Row, Math.Min(current.Row + current.RowCount, activeSheetView.ColumnFooter.RowCount), zoomFactor, activeSheetView.ColumnFooterRowAxisModel, defaultColumnFooterRowHeight, -1, 0);
							}
							else
							{
								for (int i = current.Row; i < viewportTopLeftRow; i++)
								{
									columnFooterY -= DoubleMath.CeilToInt(activeSheetView.GetColumnSizeOrDefault(i, spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * zoomFactor);
								}
								for (int i = viewportTopLeftRow; i < current.Row; i++)
								{
									columnFooterY += DoubleMath.CeilToInt(activeSheetView.GetColumnSizeOrDefault(i, spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * zoomFactor);
								}
								for (int i = current.Row; i < current.Row + current.RowCount && i < activeSheetView.ColumnFooter.RowCount; i++)
								{
									columnFooterHeight += DoubleMath.CeilToInt(activeSheetView.GetColumnSizeOrDefault(i, spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * zoomFactor);
								}
							}
							// Right to left, x is mirrored inside the first band as Start + Size -
							// x - width.
							if (this.IsLeftToRight())
							{
								colRegionSpans.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, rowRegionRowInformationCollection[0].Start + columnFooterX, viewportTopLeft[0].Start + columnFooterY, columnFooterWidth, columnFooterHeight));
							}
							else
							{
								colRegionSpans.Add(new CellSpan(current.Row, current.Column, current.RowCount, current.ColumnCount, rowRegionRowInformationCollection[0].Start + rowRegionRowInformationCollection[0].Size - columnFooterX - columnFooterWidth, viewportTopLeft[0].Start + columnFooterY, columnFooterWidth, columnFooterHeight));
							}
						}
					}
				}
			}
			// Cleared on the normal return path whether or not any span was added.
			LayoutSuspended = false;
			return colRegionSpans;
		}

		/// <summary>
		/// Returns the horizontal scale in cx and the vertical scale in cy. Both start at
		/// ScaleDimensionX, and cx doubles when the sheet's view displays formulas, so 1.5 gives cx
		/// = 3 and cy = 1.5. sheet must be non-null because its Worksheet is read.
		/// </summary>
		private void GetScaledDimensions(SheetView sheet, out float cx, out float cy)
		{
			cx = cy = ScaleDimensionX;
			if (sheet.Worksheet.View.DisplayFormulas)
			{
				cx = cx * 2f;
			}
		}

		#endregion Methods (non-public)
		#endregion Methods
	}
}
