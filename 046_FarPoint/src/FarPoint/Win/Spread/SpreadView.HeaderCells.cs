/*
 * Computes pixel rectangles for the spanned cells of the row header, the column header and the
 * column footer of the active sheet. Each builder takes row and column segment lists, asks the
 * matching span model for spans in the visible block, and sums scaled widths and heights to get
 * each span's offset from the first visible segment and its size. A span that starts before the
 * first visible index gets a negative offset, so its rectangle reaches past the pane edge. A
 * missing sheet, a view index being set, an empty segment list or an empty span model yields an
 * empty CellLayout. GetScaleFactors gives the x scale twice, doubling the first when the worksheet
 * view displays formulas.
 */
using FarPoint.Win.Spread.Model;
using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The SpreadView class is normally used by applications that host a FarPoint Spread view inside of another control. The SpreadView is analogous to a border that overlays a windows control, defining the area where the contents of cells are placed.
	/// </summary>
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Rows come from the pane chosen by a and columns from GetColumnPanes; the Index of each
		/// column segment is treated as a row header column index.
		/// </summary>
		private CellLayout BuildRowHeaderCells(int a)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
				return new CellLayout();

			// Set before any layout work and cleared just before returning; the null-sheet return
			// above leaves it unchanged.
			LayoutSuspended = true;

			// When any row view index is set, no spans are measured and the returned layout stays
			// empty.
			bool layout = sheet.Models.IsAnyRowViewIndexSet();

			ISheetSpanModel model = sheet.RowHeaderSpanModel;
			RowSegmentList columnSegs = GetRowPane(a, true);
			ColumnSegmentList rowHeaderSegs = GetColumnPanes();
			CellLayout bounds = new CellLayout();
			if (!layout && columnSegs.Count > 0 && rowHeaderSegs.Count > 0 && !model.IsEmpty())
			{
				float scale = ScaleDimensionX;

				var renderScale = scale;

				// Rows are read from Origin and columns from Index, and both ends are inclusive,
				// so the block is bottom - top + 1 rows high: top 5 and bottom 9 give 5 rows.
				int top = columnSegs[0].Origin;
				int left = rowHeaderSegs[0].Index;
				int bottom = columnSegs[columnSegs.Count - 1].Origin;
				int right = rowHeaderSegs[rowHeaderSegs.Count - 1].Index;

				var defaultSheetRowHeaderColumnWidth = this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;

				var enumerator = model.GetEnumerator(top, left, bottom - top + 1, right - left + 1);
				while (enumerator.MoveNext())
				{
					CellRange range = (CellRange)enumerator.Current;
					// The enumerator is given the same block, but each range is still checked so
					// only overlapping spans are added.
					if (range.Intersects(top, left, bottom - top + 1, right - left + 1))
					{
						// With the preview row shown, each span is cut to its first row and keeps
						// its column count.
						if (sheet.PreviewRowInfo.Visible)
							range = new CellRange(range.Row, range.Column, 1, range.ColumnCount);

						int xOffset = 0;
						int yOffset = 0;
						int width = 0;
						int height = 0;

						// A value of -1 falls back to the last row header column.
						int autoTextIndex = sheet.RowHeaderAutoTextIndex;
						if (autoTextIndex == -1)
							autoTextIndex = sheet.RowHeaderColumnCount - 1;

						int autoTextIndexPixelWidth = 0;
						// The auto text column takes its width from its segment, already in
						// pixels, instead of scaling a stored width. If that column has no
						// segment, autoTextIndex becomes -1 so no column is substituted.
						ColumnSegment segment = rowHeaderSegs.GetSegment(autoTextIndex);
						if (segment != null)
						{
							autoTextIndexPixelWidth = segment.Width;
						}
						else
						{
							autoTextIndex = -1;
						}

						// At most one of the two offset terms is non-zero, because each loop only
						// runs when range.Column is on its side of left. Example at scale 1: left
						// 2, range.Column 0, widths 40 and 50 give xOffset -90.
						if (sheet.RowHeaderColumnAxisModel is IOptimizedSheetAxisModelSupport4)
						{
							xOffset -= sheet.ComputeAxisExtent(range.Column, left, renderScale, sheet.RowHeaderColumnAxisModel, defaultSheetRowHeaderColumnWidth, autoTextIndex, autoTextIndexPixelWidth);
							xOffset += sheet.ComputeAxisExtent(left, range.Column, renderScale, sheet.RowHeaderColumnAxisModel, defaultSheetRowHeaderColumnWidth, autoTextIndex, autoTextIndexPixelWidth);

							// Width stops at the row header's column count: a span at column 1
							// with count 3 and only 2 header columns sums column 1 alone.
							width += sheet.ComputeAxisExtent(range.Column, Math.Min(range.Column + range.ColumnCount, sheet.RowHeader.ColumnCount), renderScale, sheet.RowHeaderColumnAxisModel, defaultSheetRowHeaderColumnWidth, autoTextIndex, autoTextIndexPixelWidth);
						}
						else
						{
							for (var i = range.Column; i < left; ++i)
							{
								// Each column is rounded up before it is added, so a 33-unit width
								// at scale 1.5 adds 50, not 49.5.
								if (i == autoTextIndex)
									xOffset -= autoTextIndexPixelWidth;
								else
									xOffset -= DoubleMath.CeilingRounded(sheet.GetRowHeaderColumnWidthOrDefault(i, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * renderScale);
							}

							for (var i = left; i < range.Column; ++i)
							{
								if (i == autoTextIndex)
									xOffset += autoTextIndexPixelWidth;
								else
									xOffset += DoubleMath.CeilingRounded(sheet.GetRowHeaderColumnWidthOrDefault(i, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * renderScale);
							}

							for (var i = range.Column; i < range.Column + range.ColumnCount && i < sheet.RowHeader.ColumnCount; ++i)
							{
								if (i == autoTextIndex)
									width += autoTextIndexPixelWidth;
								else
									width += DoubleMath.CeilingRounded(sheet.GetRowHeaderColumnWidthOrDefault(i, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * renderScale);
							}
						}

						// Rows use no skin default and no auto text column, hence the -1, -1, 0
						// arguments.
						if (sheet.CanOptimizeAxis(sheet.RowAxisModel))
						{
							yOffset -= sheet.ComputeAxisExtent(range.Row, top, scale, sheet.RowAxisModel, -1, -1, 0);
							yOffset += sheet.ComputeAxisExtent(top, range.Row, scale, sheet.RowAxisModel, -1, -1, 0);

							height += sheet.ComputeAxisExtent(range.Row, Math.Min(range.Row + range.RowCount, sheet.RowCount), scale, sheet.RowAxisModel, -1, -1, 0);
						}
						else
						{
							// The offset loops add GetRowHeightWithPreview, while the height loop
							// sums GetRowHeight for the span's own rows, clamped to RowCount.
							for (var i = range.Row; i < top; ++i)
								yOffset -= DoubleMath.CeilingRounded(sheet.GetRowHeightWithPreview(i) * scale);
							for (var i = top; i < range.Row; ++i)
								yOffset += DoubleMath.CeilingRounded(sheet.GetRowHeightWithPreview(i) * scale);
							for (var i = range.Row; i < range.Row + range.RowCount && i < sheet.RowCount; ++i)
								height += DoubleMath.CeilingRounded(sheet.GetRowHeight(i) * scale);
						}

						// Left-to-right places the span at the first segment's Start plus xOffset;
						// y is always the first row segment's Start plus yOffset.
						if (IsLeftToRight())
						{
							bounds.Add(new CellSpanInfo(range.Row, range.Column, range.RowCount, range.ColumnCount,
								rowHeaderSegs[0].Start + xOffset,
								columnSegs[0].Start + yOffset,
								width, height));
						}
						else
						{
							// Right-to-left mirrors x inside the first column segment: with Start
							// 0, Width 100, xOffset 20 and width 30, x is 50, so the span covers
							// 50 to 80, the mirror of 20 to 50.
							bounds.Add(new CellSpanInfo(range.Row, range.Column, range.RowCount, range.ColumnCount,
								rowHeaderSegs[0].Start + rowHeaderSegs[0].Width - xOffset - width,
								columnSegs[0].Start + yOffset,
								width, height));
						}
					}
				}
			}
			// Cleared on every path that got past the null check, including when no spans were
			// measured.
			LayoutSuspended = false;
			return bounds;
		}

		/// <summary>
		/// Rows come from GetRowPanes(true), indexed by Origin as column header rows, and columns
		/// come from the pane chosen by a.
		/// </summary>
		private CellLayout BuildColumnHeaderCells(int a)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
				return new CellLayout();

			LayoutSuspended = true;

			// Any column view index being set leaves the layout empty.
			bool layout = sheet.Models.IsAnyColumnViewIndexSet();

			ISheetSpanModel model = sheet.ColumnHeaderSpanModel;
			RowSegmentList columnSegs = GetRowPanes(true);
			ColumnSegmentList rowSegs = GetColumnPane(a, true);
			CellLayout bounds = new CellLayout();
			if (!layout && columnSegs.Count > 0 && rowSegs.Count > 0 && !model.IsEmpty())
			{
				int top = columnSegs[0].Origin;
				int left = rowSegs[0].Index;
				int bottom = columnSegs[columnSegs.Count - 1].Origin;
				int right = rowSegs[rowSegs.Count - 1].Index;

				// Header row heights use this plain scale; only sheet column widths use itemScale
				// below.
				float scale = ScaleDimensionX;

				var renderScale = scale;

				// specical case for columnheaderdisplayformulas f7473
				float itemScale = renderScale * ((((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.DisplayFormulas) ? 2 : 1);

				// The skin default is passed to ComputeAxisExtent, and the loops read the skin
				// again with GetColumnHeaderRowHeightOrDefault.
				var defaultSheetColumnHeaderRowHeight = this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight;

				var enumerator = model.GetEnumerator(top, left, bottom - top + 1, right - left + 1);
				while (enumerator.MoveNext())
				{
					CellRange range = (CellRange)enumerator.Current;
					if (range.Intersects(top, left, bottom - top + 1, right - left + 1))
					{
						int xOffset = 0;
						int yOffset = 0;
						int width = 0;
						int height = 0;

						// Column widths use itemScale on both paths: at scale 1 with formulas
						// displayed, a 64-unit column adds 128 pixels.
						if (sheet.IsOptimizedAxisEnabled(sheet.ColumnAxisModel))
						{
							xOffset -= sheet.ComputeAxisExtent(range.Column, left, itemScale, sheet.ColumnAxisModel, -1, -1, 0);
							xOffset += sheet.ComputeAxisExtent(left, range.Column, itemScale, sheet.ColumnAxisModel, -1, -1, 0);

							width += sheet.ComputeAxisExtent(range.Column, Math.Min(range.Column + range.ColumnCount, sheet.ColumnCount), itemScale, sheet.ColumnAxisModel, -1, -1, 0);
						}
						else
						{
							for (var i = range.Column; i < left; ++i)
								xOffset -= DoubleMath.CeilingRounded(sheet.GetColumnWidth(i) * itemScale);
							for (var i = left; i < range.Column; ++i)
								xOffset += DoubleMath.CeilingRounded(sheet.GetColumnWidth(i) * itemScale);
							// The width is clamped to the sheet's column count, so a span past the
							// last column only counts existing columns.
							for (var i = range.Column; i < range.Column + range.ColumnCount && i < sheet.ColumnCount; ++i)
								width += DoubleMath.CeilingRounded(sheet.GetColumnWidth(i) * itemScale);
						}

						// The optimized path is taken only when the header row axis model
						// implements IOptimizedSheetAxisModelSupport4; otherwise each row height
						// is rounded up and summed.
						if (sheet.ColumnHeaderRowAxisModel is IOptimizedSheetAxisModelSupport4)
						{
							yOffset -= sheet.ComputeAxisExtent(range.Row, top, scale, sheet.ColumnHeaderRowAxisModel, defaultSheetColumnHeaderRowHeight, -1, 0);
							yOffset += sheet.ComputeAxisExtent(top, range.Row, scale, sheet.ColumnHeaderRowAxisModel, defaultSheetColumnHeaderRowHeight, -1, 0);

							// Height is clamped to the column header's row count.
							height += sheet.ComputeAxisExtent(range.Row, Math.Min(range.Row + range.RowCount, sheet.ColumnHeader.RowCount), scale, sheet.ColumnHeaderRowAxisModel, defaultSheetColumnHeaderRowHeight, -1, 0);
						}
						else
						{
							for (var i = range.Row; i < top; ++i)
								yOffset -= DoubleMath.CeilingRounded(sheet.GetColumnHeaderRowHeightOrDefault(i, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * scale);
							for (var i = top; i < range.Row; ++i)
								yOffset += DoubleMath.CeilingRounded(sheet.GetColumnHeaderRowHeightOrDefault(i, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * scale);
							for (var i = range.Row; i < range.Row + range.RowCount && i < sheet.ColumnHeader.RowCount; ++i)
								height += DoubleMath.CeilingRounded(sheet.GetColumnHeaderRowHeightOrDefault(i, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * scale);
						}

						// Same placement as the row header: mirrored inside the first column
						// segment when right-to-left.
						if (IsLeftToRight())
						{
							bounds.Add(new CellSpanInfo(range.Row, range.Column, range.RowCount, range.ColumnCount,
								rowSegs[0].Start + xOffset,
								columnSegs[0].Start + yOffset,
								width, height));
						}
						else
						{
							bounds.Add(new CellSpanInfo(range.Row, range.Column, range.RowCount, range.ColumnCount, 
								rowSegs[0].Start + rowSegs[0].Width - xOffset - width, 
								columnSegs[0].Start + yOffset, 
								width, height));
						}
					}
				}
			}

			LayoutSuspended = false;
			return bounds;
		}

		/// <summary>
		/// Same steps as BuildColumnHeaderCells, but rows come from GetRowResizePanes(true) and
		/// heights, defaults and counts come from the column footer.
		/// </summary>
		private CellLayout BuildColumnFooterCells(int a)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
				return new CellLayout();

			LayoutSuspended = true;

			// Checks column view indexes, as the column header builder does.
			bool layout = sheet.Models.IsAnyColumnViewIndexSet();

			ISheetSpanModel model = sheet.ColumnFooterSpanModel;
			RowSegmentList columnSegs = GetRowResizePanes(true);
			ColumnSegmentList rowSegs = GetColumnPane(a, true);
			CellLayout bounds = new CellLayout();
			if (!layout && columnSegs.Count > 0 && rowSegs.Count > 0 && !model.IsEmpty())
			{
				int top = columnSegs[0].Origin;
				int left = rowSegs[0].Index;
				int bottom = columnSegs[columnSegs.Count - 1].Origin;
				int right = rowSegs[rowSegs.Count - 1].Index;

				// Footer row heights use this scale; sheet column widths use itemScale.
				float scale = ScaleDimensionX;

				var renderScale = scale;

				// specical case for columnfooterdisplayformulas f7473
				float itemScale = renderScale * ((((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.DisplayFormulas) ? 2 : 1);

				var defaultSheetColumnFooterRowHeight = this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight;

				var enumerator = model.GetEnumerator(top, left, bottom - top + 1, right - left + 1);
				while (enumerator.MoveNext())
				{
					CellRange range = (CellRange)enumerator.Current;
					if (range.Intersects(top, left, bottom - top + 1, right - left + 1))
					{
						int xOffset = 0;
						int yOffset = 0;
						int width = 0;
						int height = 0;

						// Footer spans reuse the sheet's column axis, so their x positions line up
						// with the data columns above.
						if (sheet.IsOptimizedAxisEnabled(sheet.ColumnAxisModel))
						{
							xOffset -= sheet.ComputeAxisExtent(range.Column, left, itemScale, sheet.ColumnAxisModel, -1, -1, 0);
							xOffset += sheet.ComputeAxisExtent(left, range.Column, itemScale, sheet.ColumnAxisModel, -1, -1, 0);

							width += sheet.ComputeAxisExtent(range.Column, Math.Min(range.Column + range.ColumnCount, sheet.ColumnCount), itemScale, sheet.ColumnAxisModel, -1, -1, 0);
						}
						else
						{
							for (var i = range.Column; i < left; ++i)
								xOffset -= DoubleMath.CeilingRounded(sheet.GetColumnWidth(i) * itemScale);
							for (var i = left; i < range.Column; ++i)
								xOffset += DoubleMath.CeilingRounded(sheet.GetColumnWidth(i) * itemScale);
							for (var i = range.Column; i < range.Column + range.ColumnCount && i < sheet.ColumnCount; ++i)
								width += DoubleMath.CeilingRounded(sheet.GetColumnWidth(i) * itemScale);
						}

						// The footer skin default feeds both the optimized path and the per-row
						// loops.
						if (sheet.ColumnFooterRowAxisModel is IOptimizedSheetAxisModelSupport4)
						{
							yOffset -= sheet.ComputeAxisExtent(range.Row, top, scale, sheet.ColumnFooterRowAxisModel, defaultSheetColumnFooterRowHeight, -1, 0);
							yOffset += sheet.ComputeAxisExtent(top, range.Row, scale, sheet.ColumnFooterRowAxisModel, defaultSheetColumnFooterRowHeight, -1, 0);

							height += sheet.ComputeAxisExtent(range.Row, Math.Min(range.Row + range.RowCount, sheet.ColumnFooter.RowCount), scale, sheet.ColumnFooterRowAxisModel, defaultSheetColumnFooterRowHeight, -1, 0);
						}
						else
						{
							for (var i = range.Row; i < top; ++i)
								yOffset -= DoubleMath.CeilingRounded(sheet.GetColumnFooterRowHeightOrDefault(i, this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * scale);
							for (var i = top; i < range.Row; ++i)
								yOffset += DoubleMath.CeilingRounded(sheet.GetColumnFooterRowHeightOrDefault(i, this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * scale);
							// Height is clamped to the column footer's row count.
							for (var i = range.Row; i < range.Row + range.RowCount && i < sheet.ColumnFooter.RowCount; ++i)
								height += DoubleMath.CeilingRounded(sheet.GetColumnFooterRowHeightOrDefault(i, this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * scale);
						}

						// Placement matches the header: x is mirrored inside the first column
						// segment when right-to-left.
						if (IsLeftToRight())
						{
							bounds.Add(new CellSpanInfo(range.Row, range.Column, range.RowCount, range.ColumnCount,
								rowSegs[0].Start + xOffset,
								columnSegs[0].Start + yOffset,
								width, height));
						}
						else
						{
							bounds.Add(new CellSpanInfo(range.Row, range.Column, range.RowCount, range.ColumnCount, 
								rowSegs[0].Start + rowSegs[0].Width - xOffset - width, 
								columnSegs[0].Start + yOffset, 
								width, height));
						}
					}
				}
			}

			// Cleared before the layout is returned, whether or not spans were found.
			LayoutSuspended = false;
			return bounds;
		}

		/// <summary>
		/// Both out values start as ScaleDimensionX; only b is doubled, as the builders above do
		/// for column widths when formulas are displayed, so at scale 1.25 b becomes 2.5 and c
		/// stays 1.25.
		/// </summary>
		private void GetScaleFactors(SheetView a, out float b, out float c)
		{
			b = c = ScaleDimensionX;
			// specical case for columnheaderdisplayformulas f7473
			if (((GrapeCity.Spreadsheet.Worksheet)a.Worksheet).View.DisplayFormulas)
			{
				b *= 2f;
			}
		}
	}
}
