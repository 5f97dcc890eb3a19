/*
 * Paints the cell area of one sheet pane, either to the screen or to a non-screen target, and
 * locates spanned or overflowing cells that begin outside the visible columns. PaintCellGrid sets
 * up grid line and border sizes and paints the sheet's background fill and image. It then hands
 * each row band to PaintRowCells, followed by that band's child views and preview row, and
 * afterwards fills uncovered parts of the viewport with gray and draws page breaks and selection.
 * ComputeColumnBand and ComputeSpanBand rebuild a ColumnSegment from span layout data when a
 * column is absent from the visible list. The remaining helpers skip the cell under an open
 * editor, derive a General horizontal alignment from the formatted value, and copy a format's
 * rotation, wrap and shrink settings onto a GeneralCellType.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.PDF;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Paints one pane's cells in row-band order. The GetCustomIcon handler and a saved
		/// Graphics state bracket the whole call, so the sheet subscription and any clip change do
		/// not outlive it.
		/// </summary>
		private void PaintCellGrid(bool isScreen, SpreadCellPainter painter, int rowPane, int columnPane, CellRenderContext renderContext, GridLayout2 layout, RowSegmentList childRows, RowSegmentList rows, ColumnSegmentList columns, CellLayout cellLayout, Rectangle bounds, SheetView sheet, bool useViewport, RalraNo spread, bool showSelection, bool showFocus, bool drawBorders, int offsetX, int offsetY, int selectionRow, int selectionColumn, ColumnSegmentList overflowColumns, int level, VisualStyles visualStyles, float zoomX, float zoomY, bool paintBackground, bool paintHeaders)
		{
			Graphics graphics = ((GrapeCity.Spreadsheet.Win.SpreadWindowGraphics)painter.WindowGraphics).DeviceContext as Graphics;
			GridLine horizontalGridLine = sheet.HorizontalGridLine;
			GridLine verticalGridLine = sheet.VerticalGridLine;
			int gridOffset = 0;
			int leftInset = 0;
			int gridSize = 0;
			int topInset = 0;
			// GetGridLineSizes yields grid line thickness and insets, and ComputeBorderSizes turns
			// them into left, right and bottom extras that widen the painted area so borders on
			// cell edges are not clipped.
			GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out gridSize, out gridOffset, out leftInset, out topInset);
			int rightExtra = 0;
			int leftExtra = 0;
			int bottomExtra = 0;
			ComputeBorderSizes(gridOffset, leftInset, topInset, out rightExtra, out leftExtra, out bottomExtra);
			BandRange band = null;
			ColumnSegment column = null;
			GraphicsState state = null;
			// Removing before adding leaves at most one subscription of this handler, even if a
			// previous paint left it attached; it is removed again near the end.
			sheet.GetCustomIcon -= new GetCustomIconHandler(GetCustomIcon);
			sheet.GetCustomIcon += new GetCustomIconHandler(GetCustomIcon);
			int selectionLeft = 0;
			int selectionTop = 0;
			int selectionRight = 0;
			int selectionBottom = 0;
			int childStart = 0;
			int childEnd = 0;
			FarPoint.Win.Spread.OperationMode operationMode = sheet.OperationModeInternal;
			Rectangle viewportRect = default(Rectangle);
			Rectangle clipRect = default(Rectangle);
			Rectangle paintRect = default(Rectangle);
			List<CellSpanInfo> spans = new List<CellSpanInfo>();
			// Screen only. The viewport comes from the layout's pane start and size, and paintRect
			// is the clip widened by the border extras, e.g. clip X=100 W=200 with leftExtra 1 and
			// rightExtra 2 gives X=99 W=203. Spans crossing the viewport are collected so a row
			// outside the clip still paints when a span reaches into it.
			if (isScreen && layout != null)
			{
				viewportRect = new Rectangle(layout.GetColumnStart(columnPane), layout.GetRowStart(rowPane), layout.GetColumnSize(columnPane), layout.GetRowSize(rowPane));
				clipRect = Rectangle.Truncate(graphics.ClipBounds);
				paintRect = new Rectangle(clipRect.X - leftExtra, clipRect.Y, clipRect.Width + rightExtra + leftExtra, clipRect.Height + bottomExtra);
				spans = GetIntersectingCells(viewportRect, cellLayout);
			}
			// -1 means no active cell, which is what a non-screen paint passes on to every row.
			int activeRow = -1;
			int activeColumn = -1;
			SelectionStyles selectionStyle = SelectionStyles.None;
			bool isProtected = sheet.Protect;
			if (isScreen)
			{
				activeRow = sheet.ActiveRowIndex;
				activeColumn = sheet.ActiveColumnIndex;
				selectionStyle = sheet.SelectionStyle;
			}
			bool paintSelection = isScreen && IsSheetViewMissing();
			// When selection is not painted the model stays null, and PaintRowCells receives null.
			ISheetSelectionModel selectionModel = paintSelection ? sheet.SelectionModel : null;
			int rowCount = sheet.RowCount;
			// The state is saved before the viewport clip is intersected, so the Restore at the
			// end also removes that clip.
			state = graphics.Save();
			// The device context must be released before further GDI+ drawing on this Graphics;
			// the value is read once and passed to every row.
			IntPtr hdc = graphics.GetHdc();
			LevelKind technology = (LevelKind)VisualStyle.GetDeviceCaps(hdc, 2);
			graphics.ReleaseHdc(hdc);
			if (paintSelection)
			{
				graphics.IntersectClip(viewportRect);
			}
			int rowBandCount = rows.Count;
			int columnCount = columns.Count;
			bool hasChildRows = false;
			if (isScreen)
			{
				// Child rows are only considered in the top-left pane (row pane 0, column pane 0).
				hasChildRows = sheet.ChildRelationCount > 0 && childRows != null && childRows.Count > 0 && rowPane == 0 && columnPane == 0;
			}
			// Painting needs row and column bands, or child rows, plus a non-zero RowCount;
			// otherwise a screen paint fills the whole viewport gray.
			if (((rowBandCount > 0 && columnCount > 0) || hasChildRows) && rowCount > 0)
			{
				if (paintSelection)
				{
					GetSelectionBounds(painter, selectionRow, selectionColumn, ref selectionLeft, ref selectionTop, ref selectionRight, ref selectionBottom);
				}
				int previewWidth = 0;
				if (sheet.PreviewRowInfo.Visible)
				{
					// On screen the preview row spans the frozen columns' width scaled by zoomX;
					// off screen it spans the full bounds width.
					previewWidth = (int)(isScreen ? GetFrozenColumnsWidth(sheet, layout.ColumnCount, columnPane) * zoomX : bounds.Width);
				}
				// Conditional formats are turned off whenever the data model supports grouping.
				bool hasConditionalFormats = !(sheet.DataModel is IGroupSupport) && (sheet.ConditionalFormatting != null && ((ICollection<ConditionalFormatting>)sheet.ConditionalFormatting).Count > 0);
				// This overflow state is passed by ref through PaintRowCells, so once a row sets
				// it, later rows are limited to that column range (see the check on isDragging2
				// below).
				int firstOverflowColumn = -1;
				int lastOverflowColumn = -1;
				bool overflowActive = false;
				Dictionary<CellSpanInfo, Bitmap[]> bitmapCache;
				if (!headerPaintingDisabled)
				{
					// The sheet-wide style at (-1,-1) supplies the fill; backRect stays empty when
					// there are no row or column bands, so the fill then covers nothing.
					GrapeCity.Spreadsheet.Fill fill = sheet.GetStyleFormat(-1, -1, false).Fill;
					Color backColor = GrapeCity.Spreadsheet.Win.SCStyleExtensions.GetBackColorFromFill(ref fill, (GrapeCity.Spreadsheet.Workbook)sheet.Worksheet.Workbook, false);
					if (!backColor.IsEmpty)
					{
						Rectangle backRect = Rectangle.Empty;
						if (rows.Count > 0 && columns.Count > 0)
						{
							Point origin;
							GetImageRectangle(sheet, rows, columns, zoomX, zoomY, useViewport, out backRect, out origin, rowPane, columnPane);
						}
						using (Brush brush = new SolidBrush(backColor))
						{
							graphics.FillRectangle(brush, backRect);
						}
					}
				}
				// The background image is skipped for sheets with child relations and when header
				// painting is disabled.
				if (paintBackground && sheet.BackgroundImage != null && sheet.ChildRelationCount == 0 && !headerPaintingDisabled)
				{
					Point imageOrigin = Point.Empty;
					Rectangle imageRect = Rectangle.Empty;
					Rectangle tileRect = Rectangle.Empty;
					tileRect = GetImageRectangle(sheet, rows, columns, zoomX, zoomY, useViewport, out imageRect, out imageOrigin, rowPane, columnPane);
					PaintImageLayoutCore(graphics, sheet.BackgroundImage, sheet.BackgroundImageLayout, Color.Empty, imageRect, viewportRect, imageOrigin, useViewport, tileRect, true);
				}
				// With enhanced borders, the border engine is built for this pane with gridlines
				// on, and the header renderer runs between StartPainting and StopPainting before
				// any cell is drawn.
				if (spreadControl.UsesEnhancedBorders())
				{
					painter.SheetSubType = default(GrapeCity.Spreadsheet.WorksheetSubType);
					GrapeCity.Spreadsheet.UI.BorderLayoutEngine borderEngine = GetBorderLayoutEngine(sheet, rowPane, columnPane);
					borderEngine.PaintGridlines = true;
					painter.BorderEngine = borderEngine;
					painter.BorderEngine.StartPainting();
					PaintHeaderRenderer(painter, false, paintHeaders, true);
					painter.BorderEngine.StopPainting();
				}
				// One bitmap cache is shared by all rows in this call so span bitmaps can be
				// reused across rows; everything in it is disposed right after the loop.
				bitmapCache = new Dictionary<CellSpanInfo, Bitmap[]>();
				for (int rowBandIndex = 0; rowBandIndex < rowBandCount; rowBandIndex++)
				{
					band = rows[rowBandIndex];
					bool childrenPainted;
					// Off screen every band is painted; on screen only bands overlapping paintRect
					// or touched by a collected span are painted.
					if (!isScreen || band.OverlapsAllBands(paintRect) || IsRowInSpans(spans, band))
					{
						int rowIndex = band.Origin;
						int firstColumn = 0;
						int endColumn = columnCount;
						if (overflowActive && firstOverflowColumn > -1 && !isDragging2)
						{
							firstColumn = firstOverflowColumn;
							endColumn = lastOverflowColumn + 1;
						}
						// Layouts are queried for this row over the column indexes first..end-1 as
						// a start and count, e.g. indexes 3 to 7 give count 5; both lists are null
						// with no columns or no render context.
						List<ColumnSpanEntry<ColumnSpanLayout>> spanEntries = columnCount > 0 && renderContext != null ? renderContext.SpanLayouts.GetOverlappingCells(band.Origin, columns[firstColumn].Index, columns[endColumn - 1].Index - columns[firstColumn].Index + 1) : null;
						List<ColumnSpanEntry<ColumnSegmentLayout>> segmentEntries = columnCount > 0 && renderContext != null ? renderContext.SegmentLayouts.GetOverlappingCells(band.Origin, columns[firstColumn].Index, columns[endColumn - 1].Index - columns[firstColumn].Index + 1) : null;
						bool hasSpanEntries = spanEntries != null;
						bool hasSegmentEntries = segmentEntries != null;
						PaintRowCells(painter, firstColumn, endColumn, columns, overflowColumns, cellLayout, isScreen, ref overflowActive, ref firstOverflowColumn, ref lastOverflowColumn, paintRect, rowIndex, band, technology, rightExtra, leftExtra, bottomExtra, offsetX, offsetY, rowPane, columnPane, sheet, spread, showSelection, visualStyles, activeColumn, activeRow, hasConditionalFormats, hasSpanEntries, hasSegmentEntries, spanEntries, segmentEntries, zoomX, verticalGridLine, horizontalGridLine, layout, drawBorders, selectionStyle, selectionModel, isProtected, operationMode, useViewport, gridOffset, leftInset, gridSize, topInset, level, selectionLeft, selectionTop, selectionRight, selectionBottom, true, true, false, true, false, null, bitmapCache, rows, spans);
					}
					// Child views and the preview row are handled for every band, even when its
					// cells were skipped; childStart and childEnd carry position between bands.
					childrenPainted = false;
					if (isScreen)
					{
						childrenPainted = PaintChildViews(sheet, graphics, childRows, layout, columns, viewportRect, useViewport, rowPane, columnPane, clipRect, band, rowBandIndex, ref childStart, ref childEnd);
					}
					PaintPreviewRow(sheet, graphics, childrenPainted, band, columns, viewportRect, columnPane, useViewport, childEnd, previewWidth);
				}
				foreach (Bitmap[] bitmaps in bitmapCache.Values)
				{
					if (bitmaps != null)
					{
						// Slots are nulled before disposal so no array entry refers to a disposed
						// bitmap.
						for (int slot = bitmaps.Length - 1; slot >= 0; slot--)
						{
							Bitmap bitmap = bitmaps[slot];
							bitmaps[slot] = null;
							if (bitmap != null)
							{
								bitmap.Dispose();
							}
						}
					}
				}
				bitmapCache.Clear();
				if (isScreen)
				{
					if (rows.Count > 0)
					{
						band = rows[rows.Count - 1];
						// Trailing is read from the last row band before band may be replaced by a
						// child row entry.
						int trailing = band.Trailing;
						if (band.Origin > -1 && 0 <= rowPane && sheet.IsRowExpanded(band.Origin))
						{
							band = childRows[rows.Count - 1];
						}
						// Edges of the painted columns: in left-to-right order the right edge is
						// the end of the last segment and the left edge is the start of the first,
						// e.g. first Start 40 and last Start 300 Width 60 give 40 and 360;
						// right-to-left swaps them. Both stay -1 with no columns.
						int rightEdge = -1;
						int leftEdge = -1;
						if (columns.Count > 0)
						{
							column = columns[columns.Count - 1];
							if (IsLeftToRight())
							{
								rightEdge = column.Start + column.Width;
							}
							else
							{
								leftEdge = column.Start;
							}
						}
						else
						{
							column = null;
						}
						if (columns.Count > 0)
						{
							column = columns[0];
							if (IsLeftToRight())
							{
								leftEdge = column.Start;
							}
							else
							{
								rightEdge = column.Start + column.Width;
							}
						}
						// For each band the viewport outside the column edges is filled gray; with
						// no columns the band's full viewport width is filled.
						for (int index = 0, count = rows.Count; index < count; index++)
						{
							BandRange rowBand = rows[index];
							if (column == null)
							{
								PaintGrayArea(graphics, viewportRect.X, rowBand.Start, viewportRect.Width, rowBand.Count);
							}
							else
							{
								if (rightEdge < viewportRect.Right)
								{
									PaintGrayArea(graphics, rightEdge, rowBand.Start, viewportRect.Right - rightEdge, rowBand.Count);
								}
								if (leftEdge > viewportRect.Left)
								{
									PaintGrayArea(graphics, viewportRect.Left, rowBand.Start, leftEdge - viewportRect.X, rowBand.Count);
								}
							}
						}
						// With preview rows visible, the trailing height is added below the last
						// band before the remaining viewport is filled.
						if (sheet.PreviewRowInfo.Visible)
						{
							int previewBottom = band.Start + band.Count + trailing;
							if (previewBottom < viewportRect.Y + viewportRect.Height)
							{
								PaintGrayArea(graphics, viewportRect.X, previewBottom, viewportRect.Width, viewportRect.Y + viewportRect.Height - previewBottom);
							}
						}
						else if (band.Start + band.Count < viewportRect.Y + viewportRect.Height)
						{
							PaintGrayArea(graphics, viewportRect.X, band.Start + band.Count, viewportRect.Width, viewportRect.Y + viewportRect.Height - (band.Start + band.Count));
						}
						// Any gap between the viewport top and the first band is filled as well.
						BandRange firstBand = rows[0];
						if (firstBand.Start > viewportRect.Top)
						{
							PaintGrayArea(graphics, viewportRect.X, viewportRect.Top, viewportRect.Width, firstBand.Start - viewportRect.Y);
						}
					}
					// With zero sheet columns, the bottom of the content includes child views of
					// an expanded last row, and is clamped to the viewport top so the gray fill
					// never starts above it.
					if (sheet.ColumnCount == 0)
					{
						int bottom = 0;
						int bandCount = rows.Count;
						if (bandCount > 0)
						{
							BandRange lastBand = rows[bandCount - 1];
							bottom = lastBand.Start + lastBand.Count;
							if (sheet.IsRowExpanded(lastBand.Origin))
							{
								for (int relation = 0, relationCount = sheet.ChildRelationCount; relation < relationCount; relation++)
								{
									SheetView childView = sheet.FindChildView(lastBand.Origin, relation);
									if (childView != null)
									{
										bottom += GetChildViewWidth(childView);
									}
								}
							}
						}
						childEnd = Math.Max(viewportRect.Y, bottom);
						PaintGrayArea(graphics, viewportRect.X, childEnd, viewportRect.Width, viewportRect.Height - (childEnd - viewportRect.Y));
						if (bandCount > 0)
						{
							BandRange topBand = rows[0];
							if (topBand.Start > viewportRect.Top)
							{
								PaintGrayArea(graphics, viewportRect.X, viewportRect.Top, viewportRect.Width, topBand.Start - viewportRect.Y);
							}
						}
					}
				}
			}
			else if (isScreen)
			{
				PaintGrayArea(graphics, viewportRect.X, viewportRect.Y, viewportRect.Width, viewportRect.Height);
			}
			if (!isScreen)
			{
				// Off screen, data validation buttons are drawn here after the cells.
				PaintDataValidationButton(graphics, isScreen, rowPane, columnPane, false, sheet, rows, columns, cellLayout, zoomX, paintRect);
			}
			if (isScreen)
			{
				List<int> pageBreakRows = painter.PageBreakRows;
				List<int> pageBreakColumns = painter.PageBreakColumns;
				DrawPageBreakLines(graphics, rowPane, columnPane, pageBreakRows, pageBreakColumns);
			}
			if (!spreadControl.UsesEnhancedBorders() && isScreen)
			{
				// Without enhanced borders, selection is painted last on screen, using the bounds
				// gathered before the row loop.
				PaintSheet(painter, isScreen, selectionLeft, selectionTop, selectionRight, selectionBottom, zoomX);
			}
			sheet.GetCustomIcon -= new GetCustomIconHandler(GetCustomIcon);
			if (spans != null)
			{
				spans.Clear();
				spans = null;
			}
			// Restoring the state undoes the viewport clip and any transform changes made while
			// painting.
			graphics.Restore(state);
		}

		/// <summary>
		/// Outlines the dynamic array range that contains the given cell. It returns early for
		/// grouping data models, for a cached sheet view other than the current one, when drawing
		/// objects are selected, and when HasSheetView is true.
		/// </summary>
		private void PaintDynamicArrayRange(Graphics graphics, int rowPane, int columnPane, int row, int column, Rectangle viewport)
		{
			SheetView sheet = GetSheetView();
			if (sheet.DataModel is IGroupSupport || (cachedSheetView != null && cachedSheetView != sheet) || ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects || HasSheetView())
			{
				return;
			}
			GrapeCity.Spreadsheet.Reference range = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).GetDynamicArrayRange(row, column, false, false);
			if (!range.IsEmpty() && !range.IsOneCell())
			{
				// A negative column marks the error form of the range; the bitwise complement
				// recovers the index, e.g. -4 becomes 3.
				bool isError = range.Column < 0;
				ISelectionRenderer renderer = isError ? spreadControl.ActiveSkin.DynamicArrayErrorRenderer : spreadControl.ActiveSkin.DynamicArrayRenderer;
				if (renderer == null)
				{
					return;
				}
				if (isError)
				{
					range.Column = ~range.Column;
				}
				// Ranges reaching past the sheet's row or column count are not drawn.
				if (range.Row2 >= sheet.RowCount || range.Column2 >= sheet.ColumnCount)
				{
					return;
				}
				RowSegmentList rowSegments = GetRowPane(rowPane, true);
				ColumnSegmentList columnSegments = GetColumnPane(columnPane, true);
				if (rowSegments == null || rowSegments.Count == 0 || columnSegments == null || columnSegments.Count == 0)
				{
					return;
				}
				viewport = GetViewportRectangle(rowPane, columnPane, false);
				int firstColumn = columnSegments != null && columnSegments.Count > 0 ? columnSegments[0].Index : 0;
				int lastColumn = columnSegments != null && columnSegments.Count > 0 ? columnSegments[columnSegments.Count - 1].Index : 0;
				int firstRow = rowSegments != null && rowSegments.Count > 0 ? rowSegments[0].Origin : 0;
				int lastRow = rowSegments != null && rowSegments.Count > 0 ? rowSegments[rowSegments.Count - 1].Origin : 0;
				// The visible range runs from the first to the last segment of each pane list;
				// nothing is drawn unless the array range intersects it.
				GrapeCity.Spreadsheet.Reference visibleRange = new GrapeCity.Spreadsheet.Reference(firstRow, firstColumn, lastRow, lastColumn);
				// Saving before SetClip lets the Restore below drop the viewport clip whether or
				// not anything was drawn.
				GraphicsState state = graphics.Save();
				if (range.IsIntersected(ref visibleRange))
				{
					Rectangle rangeRect = GetRangeRectangle(range.Row, range.Column, range.Row2, range.Column2, rowPane, columnPane, false, false);
					graphics.SetClip(viewport, CombineMode.Replace);
					GridLine horizontalGridLine = sheet.HorizontalGridLine;
					GridLine verticalGridLine = sheet.VerticalGridLine;
					int gridOffset = 0;
					int leftInset = 0;
					int gridSize = 0;
					int topInset = 0;
					GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out gridSize, out gridOffset, out leftInset, out topInset);
					// The rectangle grows left and up by the grid insets so the outline also
					// covers the grid line on those edges.
					rangeRect.X -= leftInset;
					rangeRect.Width += leftInset;
					rangeRect.Y -= topInset;
					rangeRect.Height += topInset;
					if (rangeRect.IntersectsWith(viewport))
					{
						renderer.PaintSelection(graphics, rangeRect.X, rangeRect.Y, rangeRect.Width, rangeRect.Height);
					}
				}
				graphics.Restore(state);
			}
		}

		/// <summary>
		/// Returns the visible segment for the column, or builds one for a column outside the list
		/// from the span entry's layout. A column before firstColumn is placed back from the
		/// entry's last column; otherwise it is placed relative to the entry's first column.
		/// Off-list anchors fall back to the list ends plus zoomed widths of the columns between,
		/// e.g. last visible index 10 at Start 500 with endColumn 12 and widths 50 and 60 at zoom 1
		/// gives right = 110 + 500 + TrailingWidth.
		/// </summary>
		private ColumnSegment ComputeColumnBand(ColumnSpanEntry<ColumnSegmentLayout> entry, ColumnSegmentList columns, SheetView sheet, float zoom, int firstColumn, int lastColumn, int column, bool leading)
		{
			ColumnSegment segment = columns.GetSegment(column);
			if (segment == null)
			{
				int start = 0;
				ColumnSegmentLayout spanLayout = entry.Layout;
				if (column < firstColumn)
				{
					int endColumn = entry.LastColumn;
					ColumnSegment anchor = columns.GetSegment(endColumn);
					int right = 0;
					if (anchor == null)
					{
						anchor = columns[columns.Count - 1];
						for (int index = anchor.Index + 1; index <= endColumn; index++)
						{
							right += DoubleMath.CeilingRounded(sheet.GetColumnWidth(index) * zoom);
						}
					}
					right += anchor.Start + spanLayout.TrailingWidth;
					start = right - spanLayout.TrailingOffset - (leading ? 0 : spanLayout.Width);
				}
				else
				{
					int startColumn = entry.FirstColumn;
					ColumnSegment anchor = columns.GetSegment(startColumn);
					// Left starts at minus LeadingWidth and gains the widths of hidden columns
					// between startColumn and the first visible one; e.g. anchor Start 0 with
					// widths 30 and 40 gives start = LeadingWidth - 70 - LeadingOffset, less Width
					// when leading.
					int left = -spanLayout.LeadingWidth;
					if (anchor == null)
					{
						anchor = columns[0];
						for (int index = anchor.Index - 1; index >= startColumn; index--)
						{
							left += DoubleMath.CeilingRounded(sheet.GetColumnWidth(index) * zoom);
						}
					}
					start = anchor.Start - left - spanLayout.LeadingOffset - (leading ? spanLayout.Width : 0);
				}
				segment = new ColumnSegment(column, start, spanLayout.Width);
			}
			return segment;
		}

		/// <summary>
		/// Returns the visible segment for the column, or builds one placed from the span layout's
		/// Positions and Offsets at spanIndex. When the anchor column is not visible the next entry
		/// and nextAnchorColumn are used instead, and step moves so it ends as 0 or 1. A step of 1
		/// places the segment one column width to the left of the computed position; columnIndex
		/// receives the segment's index either way.
		/// </summary>
		private ColumnSegment ComputeSpanBand(ColumnSpanLayout spanLayout, int spanIndex, ColumnSegmentList columns, int anchorColumn, int nextAnchorColumn, int column, SheetView sheet, float zoom, int firstColumn, int lastColumn, ref int columnIndex, bool reversed)
		{
			ColumnSegment segment = columns.GetSegment(column);
			if (segment == null)
			{
				int anchorIndex = anchorColumn;
				int position = spanLayout.Positions[spanIndex];
				int step = reversed ? 1 : 0;
				ColumnSegment anchor = columns.GetSegment(anchorIndex);
				if (anchor == null)
				{
					spanIndex++;
					if (reversed)
					{
						step--;
					}
					else
					{
						step++;
					}
					anchorIndex = nextAnchorColumn;
					position = spanLayout.Positions[spanIndex];
					anchor = columns.GetSegment(anchorIndex);
				}
				int width = DoubleMath.CeilingRounded(sheet.GetColumnWidth(column) * zoom);
				int start = 0;
				if (anchor != null)
				{
					start = anchor.Start;
				}
				else if (anchorIndex > lastColumn)
				{
					anchor = columns.GetSegment(lastColumn);
					start = anchor.Start + anchor.Width;
					for (int index = lastColumn + 1; index < anchorIndex; index++)
					{
						start += DoubleMath.CeilingRounded(sheet.GetColumnWidth(index) * zoom);
					}
				}
				else
				{
					anchor = columns.GetSegment(firstColumn);
					start = anchor.Start;
					for (int index = firstColumn - 1; index >= anchorIndex; index--)
					{
						start -= DoubleMath.CeilingRounded(sheet.GetColumnWidth(index) * zoom);
					}
				}
				start += position - spanLayout.Offsets[spanIndex] - step * width;
				segment = new ColumnSegment(column, start, width);
			}
			columnIndex = segment.Index;
			return segment;
		}

		/// <summary>
		/// Fills the out parameters describing the cell to draw. With a span, row and column come
		/// from its Level and Depth, and the geometry from its View members. Border extras apply
		/// only where the span's anchor matches this segment or band. For PDF output the cell
		/// rectangle is widened by those extras and then cut to the clip; without a span it is
		/// simply the clip.
		/// </summary>
		private void CaptureSpanState(Graphics graphics, PdfGraphics pdfGraphics, CellLayout cellLayout, BandRange band, ColumnSegment segment, ref CellSpanInfo span, int leftExtra, int rightExtra, int topExtra, Rectangle clip, ref Rectangle cellRect, ref int row, ref int column, ref int x, ref int y, ref int width, ref int height, ref int leftOffset, ref int rightOffset, ref int topOffset)
		{
			if (span != null)
			{
				leftOffset = span.Depth == segment.Index ? leftExtra : 0;
				rightOffset = span.Depth == segment.Index ? rightExtra : 0;
				topOffset = span.Level == band.Origin ? topExtra : 0;
				row = span.Level;
				column = span.Depth;
				x = span.ViewColumn;
				y = span.ViewRow;
				width = span.ViewColumnCount;
				height = span.ViewRowCount;
				if (pdfGraphics != null)
				{
					cellRect = new Rectangle(segment.Start - leftOffset, band.Start - topOffset, segment.Width + leftOffset + rightOffset, band.Count + topOffset);
					cellRect.Intersect(clip);
				}
			}
			else
			{
				row = band.Origin;
				column = segment.Index;
				x = segment.Start;
				y = band.Start;
				width = segment.Width;
				height = band.Count;
				if (pdfGraphics != null)
				{
					cellRect = clip;
				}
			}
		}

		/// <summary>
		/// A cell is skipped only when an editor control is open on this row and column while
		/// editing and no span anchored elsewhere covers it; cells with zero width or height are
		/// never drawn.
		/// </summary>
		private bool ShouldDrawCell(int row, int column, bool isEditing, CellSpanInfo span, BandRange band, ColumnSegment segment, int width, int height)
		{
			return (!(editorControl != null && row == editRow && isEditing) || column != editColumn || (span != null && (span.Level != band.Origin || span.Depth != segment.Index))) && width > 0 && height > 0;
		}

		/// <summary>
		/// Only General alignment is resolved: the value is formatted with the workbook culture,
		/// numbers align right, logical values center, and other text uses rotation 90 for right
		/// and 255 for center. A failed format keeps General.
		/// </summary>
		private CellHorizontalAlignment ResolveHorizontalAlignment(Appearance appearance, object value, ref GrapeCity.Spreadsheet.StyleFormat format)
		{
			CellHorizontalAlignment alignment = appearance.HorizontalAlignment;
			if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
			{
				GrapeCity.Spreadsheet.IWorkbook workbook = spreadControl.AsWorkbook();
				GrapeCity.Spreadsheet.FormatResult result = format.GetFormatter(workbook, workbook.WorkbookSet.Culture).Format(value, default(GrapeCity.Spreadsheet.FormatOptions));
				if (result.Success)
				{
					GrapeCity.Spreadsheet.Alignment formatAlignment = format.Alignment;
					switch (result.DisplayStyle)
					{
						case GrapeCity.Spreadsheet.DisplayValueStyle.Number:
							alignment = CellHorizontalAlignment.Right;
							break;
						case GrapeCity.Spreadsheet.DisplayValueStyle.Logical:
							alignment = CellHorizontalAlignment.Center;
							break;
						default:
							if (formatAlignment.TextRotation == 90)
							{
								alignment = CellHorizontalAlignment.Right;
							}
							else if (formatAlignment.TextRotation == 255)
							{
								alignment = CellHorizontalAlignment.Center;
							}
							break;
					}
				}
			}
			return alignment;
		}

		/// <summary>
		/// Rotation values -90, 0, 90 and 255 map to fixed orientations, and any other value is
		/// kept as a custom angle. WrapText sets both Multiline and WordWrap; the same cellType is
		/// returned after the changes.
		/// </summary>
		internal static GeneralCellType ApplyTextOrientation(GeneralCellType cellType, ref GrapeCity.Spreadsheet.StyleFormat format)
		{
			int rotation = format.Alignment.TextRotation;
			switch (rotation)
			{
				case -90:
					cellType.TextOrientation = TextOrientation.TextVertical;
					break;
				case 0:
					cellType.TextOrientation = TextOrientation.TextHorizontal;
					break;
				case 90:
					cellType.TextOrientation = TextOrientation.TextVerticalFlipped;
					break;
				case 255:
					cellType.TextOrientation = TextOrientation.TextTopDown;
					break;
				default:
					cellType.TextRotationAngle = format.Alignment.TextRotation;
					cellType.TextOrientation = TextOrientation.TextRotateCustom;
					break;
			}
			cellType.ShrinkToFit = format.Alignment.ShrinkToFit;
			cellType.Multiline = cellType.WordWrap = format.Alignment.WrapText;
			return cellType;
		}
	}
}
