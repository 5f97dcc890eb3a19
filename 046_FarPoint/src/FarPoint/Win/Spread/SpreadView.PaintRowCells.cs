/*
 * Paints one row band of a sheet across a run of column segments, in layers. First comes an
 * optional row-wide background, then each cell's background, conditional-format effects and
 * sparklines, then content, and last grid lines, borders, note indicators, filter buttons and
 * focus. The main loop sorts each visible segment: standalone cells are drawn at once through
 * PaintGridCell, or become linked contexts when a cell holds two stacked span entries. Band and
 * merged cells get a CellPaintContext kept in a table keyed by model column and are listed as
 * deferred or spanned. Span-band and segment-band parts lying off the painted range get contexts
 * built after the loop, and the later passes read all contexts in a fixed order so that no
 * background is painted over a neighbour's content or border. paintStarted, firstIndex and
 * lastIndex carry state across calls by reference, and a span found in paintedSpans is treated as
 * already drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Color = System.Drawing.Color;


namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Takes its state as parameters, apart from members such as isVirtualRowMode,
		/// borderCollapseMode, spreadControl and DefaultCellType. startIndex and endIndex are a
		/// half-open range of positions in columns; each segment's Index is its model column, and
		/// row is the model row of this band. The caller receives paintStarted, firstIndex and
		/// lastIndex updated, and paintedSpans and spanImages are passed through from the caller.
		/// </summary>
		private void PaintRowCells(SpreadCellPainter painter, int startIndex, int endIndex, ColumnSegmentList columns, ColumnSegmentList viewColumns, CellLayout cellLayout, bool inViewport, ref bool paintStarted, ref int firstIndex, ref int lastIndex, Rectangle clipRect, int row, BandRange rowBand, LevelKind level, int insetLeft, int insetTop, int insetRight, int frozenRow, int frozenColumn, int rowViewport, int columnViewport, SheetView sheet, RalraNo spread, bool allowEdit, VisualStyles visualStyles, int activeColumn, int activeRow, bool allowOverflow, bool hasSpanBands, bool hasSegmentBands, List<ColumnSpanEntry<ColumnSpanLayout>> spanEntries, List<ColumnSpanEntry<ColumnSegmentLayout>> segmentEntries, float zoom, GridLine gridLine, GridLine groupGridLine, GridLayout2 layout, bool paintSelection, SelectionStyles selectionStyle, ISheetSelectionModel selectionModel, bool hasFocus, OperationMode operationMode, bool rightToLeft, int marginLeft, int marginTop, int marginRight, int marginBottom, int groupIndent, int focusTop, int focusLeft, int focusBottom, int focusRight, bool showNotes, bool showErrors, bool printing, bool opaque, bool paintExtras, Hashtable paintedSpans, Dictionary<CellSpanInfo, Bitmap[]> spanImages, RowSegmentList rowSegments, List<CellSpanInfo> visibleSpans)
		{
			// An empty or inverted range paints nothing and leaves the ref counters untouched.
			if (startIndex >= endIndex)
			{
				return;
			}
			// The painter's window graphics is cast to SpreadWindowGraphics, and its device
			// context is used as the GDI+ surface for every drawing call below.
			Graphics graphics = ((GrapeCity.Spreadsheet.Win.SpreadWindowGraphics)painter.WindowGraphics).DeviceContext as Graphics;
			// Grayscale is used only when printing with ShowColor off. The flag is copied onto
			// every Appearance and passed to the border and sparkline painters.
			bool grayscale = printing && !sheet.PrintInfo.ShowColor;
			// lastColumn is the model column whose far-side border offset is dropped in the border
			// passes. Without bands it is ColumnCount - 1; with bands it is the last visible
			// column found by FindPreviousVisibleColumn.
			int lastColumn = sheet.ColumnCount - 1;
			if (hasSpanBands || hasSegmentBands)
			{
				lastColumn = FindPreviousVisibleColumn(sheet.ColumnCount - 1, false, false);
				// The fill rectangle runs from the leftmost segment to the rightmost, and the
				// leftmost is the last one in right-to-left order. For example, left to right with
				// startIndex 2, endIndex 5, columns[2].Start 100, columns[4].Start 300 and width
				// 50, it starts at x 100 and is 300 + 50 - 100 = 250 wide, with the row band's
				// height.
				Rectangle rect = new Rectangle(columns[rightToLeft ? (endIndex - 1) : startIndex].Start, rowBand.Start, columns[rightToLeft ? startIndex : (endIndex - 1)].Start + columns[rightToLeft ? startIndex : (endIndex - 1)].Width - columns[rightToLeft ? (endIndex - 1) : startIndex].Start, rowBand.Count);
				// Column -1 asks for the row-level style, so the fill uses the row's back color
				// rather than any single cell's.
				StyleFormat rowFormat = sheet.GetStyleFormat(row, -1, false);
				Color color = CellPainter.GetBackColor(ref rowFormat, Owner.Workbook, false);
				if (!color.IsEmpty)
				{
					// When printing without the opaque option, the color takes PrintInfo.Opacity
					// as its alpha. A transparent color is first replaced by the window color, so
					// the alpha applies to a visible color.
					if (printing && !opaque)
					{
						color = Color.FromArgb(sheet.PrintInfo.Opacity, (color == Color.Transparent) ? SystemColors.Window : color);
					}
					graphics.FillRectangle(new SolidBrush(color), rect);
				}
			}
			// cellX, cellY, cellWidth and cellHeight are reused by every cell and pass; each call
			// that takes them by ref overwrites them, so a later read sees the most recent call's
			// values.
			int cellX = 0;
			int cellY = 0;
			int cellWidth = 0;
			int cellHeight = 0;
			ColumnSegment segment = null;
			CellSpanInfo span = null;
			List<CellSpanInfo> spans = new List<CellSpanInfo>();
			// deferredColumns and spannedColumns hold positions in columns, not model indexes.
			// spanEntryIndexes and spanSegmentIndexes run in step with deferredColumns: each names
			// the span-band entry and part whose offsets apply to that deferred cell, or -1 when
			// none do.
			List<int> spanEntryIndexes = new List<int>();
			List<int> spanSegmentIndexes = new List<int>();
			List<int> deferredColumns = new List<int>();
			List<int> spannedColumns = new List<int>();
			// Maps a model column to the CellPaintContext built for it, so the after-loop passes
			// can find the prepared state by column.
			Hashtable contexts = new Hashtable();
			ColumnSpanLayout spanLayout = null;
			int entryIndex = 0;
			// Modern styling applies when the Style flag is clear in LegacyBehaviors. It enables
			// the print-to-PDF text substitution and is passed to CellPainter.IsLocked.
			bool modernStyle = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
			Rectangle viewportRect = Rectangle.Empty;
			// The viewport rectangle is filled in only in virtual row mode inside a viewport.
			// Elsewhere it stays Empty, and any rectangle intersected with it is Empty too.
			if (isVirtualRowMode && inViewport)
			{
				viewportRect.X = GetViewportX(columnViewport);
				viewportRect.Width = GetViewportWidth(columnViewport, true);
				viewportRect.Y = GetViewportY(rowViewport);
				viewportRect.Height = GetViewportHeight(rowViewport, true);
			}
			// With visible spans given, startIndex walks back while the segment at it has an Index
			// at or above the smallest Row among those spans, stopping at 0. An empty list leaves
			// minRow at int.MaxValue, which stops the walk at once.
			if (visibleSpans != null)
			{
				int minRow = int.MaxValue;
				foreach (CellSpanInfo item in visibleSpans)
				{
					minRow = Math.Min(item.Row, minRow);
				}
				while (startIndex > 0)
				{
					if (columns[startIndex].Index < minRow)
					{
						break;
					}
					startIndex--;
				}
			}
			// Main pass: each segment in the range is classified and is either painted now or
			// given a context for the later passes.
			for (int index = startIndex; index < endIndex; index++)
			{
				segment = columns[index];
				// This lookup only decides visibility; the span entries actually painted come from
				// GetSpans below.
				span = cellLayout.GetSpan(rowBand.Origin, segment.Index);
				if (inViewport)
				{
					// Until painting has started, a segment is skipped while neither it nor its
					// span reaches the clip. A span other than Mode 2 counts only if it is listed
					// in visibleSpans. A Mode 2 span counts when the rectangle of ViewColumn,
					// ViewRow, ViewColumnCount and ViewRowCount meets clipRect.
					if (!paintStarted)
					{
						if (!segment.Intersects(clipRect) && (span == null || (span.Mode != 2 && !visibleSpans.Contains(span)) || (span.Mode == 2 && !clipRect.IntersectsWith(new Rectangle(span.ViewColumn, span.ViewRow, span.ViewColumnCount, span.ViewRowCount)))))
						{
							continue;
						}
						// firstIndex is recorded once and lastIndex follows each accepted segment,
						// but only while paintStarted was false on entry to this call.
						if (firstIndex < 0)
						{
							firstIndex = index;
						}
						lastIndex = index;
						// A zero-height row or zero-width column still counts toward firstIndex
						// and lastIndex, but it is painted only when a span covers it.
						if ((rowBand.Count == 0 || segment.Width == 0) && span == null)
						{
							continue;
						}
					}
					else if ((!segment.Intersects(clipRect) || rowBand.Count == 0 || segment.Width == 0) && (span == null || (span.Mode != 2 && !visibleSpans.Contains(span)) || (span.Mode == 2 && !clipRect.IntersectsWith(new Rectangle(span.ViewColumn, span.ViewRow, span.ViewColumnCount, span.ViewRowCount)))))
					{
						// Once painting has started, a segment outside the clip or of zero size is
						// skipped unless its span passes the same visibility test.
						continue;
					}
				}
				// spanActive turns false when the span was already painted or is handed to a span
				// band. leftRow and rightColumn start at this cell and may be moved by
				// GetCellBorderOffsets.
				bool spanActive = true;
				int modelColumn = segment.Index;
				int rightColumn = modelColumn;
				int leftRow = row;
				Image image = null;
				bool disposeImage = false;
				// GetSpans can return more than one entry for a cell. The inner loop runs once per
				// entry, and the two-entry case is handled specially below.
				spans = cellLayout.GetSpans(rowBand.Origin, segment.Index);
				// firstContext keeps the first entry's context so that the second can link to it
				// through Parent2. painted stops PaintGridCell from drawing the same segment twice
				// unless enhanced borders are on.
				CellPaintContext firstContext = null;
				bool painted = false;
				for (int spanIndex = 0; spanIndex < spans.Count; spanIndex++)
				{
					CellSpanInfo candidate = spans[spanIndex];
					// The EmptySpan sentinel is treated as no span at all.
					span = ReferenceEquals(candidate, CellLayout.EmptySpan) ? null : candidate;
					if (span != null)
					{
						// A span already in paintedSpans is dropped and marked inactive, so its
						// merged area is drawn once even when several segments or calls reach it.
						if (paintedSpans != null && paintedSpans.Contains(span))
						{
							span = null;
							spanActive = false;
						}
						else
						{
							// UpdateEditingVisibility may clear spanActive, and every later
							// classification step reads the result.
							UpdateEditingVisibility(inViewport, rowBand, segment, span, ref spanActive);
						}
					}
					// standalone means the cell is painted in this loop, and outsideBands that it
					// lies in no span band. isBandEnd marks a band's last column, and leadingEdge
					// and trailingEdge mark the band's outer ends. inSegment, isSpanStart and
					// isSpanEnd describe an active span inside a segment band, and inSpanBand
					// marks a cell that starts a band part.
					bool standalone = true;
					bool outsideBands = true;
					bool isBandEnd = false;
					bool inSegment = false;
					bool isSpanStart = false;
					bool isSpanEnd = false;
					bool leadingEdge = true;
					bool trailingEdge = true;
					bool inSpanBand = false;
					if (hasSpanBands)
					{
						for (entryIndex = 0; entryIndex < spanEntries.Count; entryIndex++)
						{
							ColumnSpanEntry<ColumnSpanLayout> spanEntry = spanEntries[entryIndex];
							spanLayout = spanEntry.Layout;
							// A span-band entry covers FirstColumn through LastColumn. Left to
							// right, leadingEdge stays true only at LastColumn and trailingEdge
							// only at FirstColumn; right to left they swap.
							if (spanEntry.FirstColumn <= modelColumn && modelColumn <= spanEntry.LastColumn)
							{
								isBandEnd = (modelColumn == spanEntry.LastColumn);
								outsideBands = false;
								leadingEdge = (leadingEdge && (rightToLeft ? (modelColumn == spanEntry.FirstColumn) : (modelColumn == spanEntry.LastColumn)));
								trailingEdge = (trailingEdge && (rightToLeft ? (modelColumn == spanEntry.LastColumn) : (modelColumn == spanEntry.FirstColumn)));
								// A non-negative result means this column is exactly a part start.
								// Parts run between consecutive starts, so the last start opens no
								// part. For example, with Starts {3, 6, 9} and Count 3, column 6
								// gives part 1 and is deferred; column 9 gives 2, which is not
								// below 2; column 4 gives a negative value.
								int position = Array.BinarySearch(spanLayout.Starts, modelColumn);
								if (position >= 0 && position < spanLayout.Count - 1)
								{
									// The part's start cell is deferred with its entry and part
									// numbers so the later passes can look up that part's Offsets.
									// Its own span is recorded as painted and dropped, since the
									// band part takes over its drawing.
									deferredColumns.Add(index);
									spanEntryIndexes.Add(entryIndex);
									spanSegmentIndexes.Add(position);
									standalone = false;
									inSpanBand = true;
									leadingEdge = (trailingEdge = true);
									if (paintedSpans != null && span != null)
									{
										paintedSpans.Add(span, span);
									}
									span = null;
									spanActive = false;
									break;
								}
							}
						}
						// A cell inside a band that starts no part goes to one of two lists. With
						// an active span it joins the spanned pass; without one it is deferred
						// with -1 indexes, meaning no span-part offsets apply.
						if (standalone && !outsideBands)
						{
							if (span != null && spanActive)
							{
								standalone = false;
								spannedColumns.Add(index);
							}
							else
							{
								deferredColumns.Add(index);
								spanEntryIndexes.Add(-1);
								spanSegmentIndexes.Add(-1);
							}
						}
					}
					// Segment bands are matched by their single column Index. An active span puts
					// the cell in the spanned list, and isSpanStart and isSpanEnd compare the
					// span's Column and last column with row.
					if (standalone && hasSegmentBands)
					{
						for (entryIndex = 0; entryIndex < segmentEntries.Count; entryIndex++)
						{
							ColumnSegmentLayout segmentLayout = segmentEntries[entryIndex].Layout;
							if (segmentLayout.Index == modelColumn)
							{
								standalone = false;
								if (span != null && spanActive)
								{
									spannedColumns.Add(index);
									inSegment = true;
									isSpanStart = (span.Column == row);
									isSpanEnd = (span.Column + span.ColumnCount - 1 == row);
								}
								// A cell also inside a span band was listed above, so only cells
								// outside span bands are deferred here. Such a cell can end up in
								// both the spanned and the deferred lists.
								if (!outsideBands)
								{
									break;
								}
								// isBandEnd is true when the segment layout has no trailing width.
								isBandEnd = (segmentLayout.TrailingWidth == 0);
								deferredColumns.Add(index);
								spanEntryIndexes.Add(-1);
								spanSegmentIndexes.Add(-1);
								break;
							}
						}
					}
					Appearance appearance = new Appearance();
					appearance.HitPart = GetViewportTopOffset(rowViewport);
					if (printing)
					{
						// When printing, IsInitialized is set to PrintToPdf, so later checks of
						// IsInitialized mean printing to PDF, and the PDF quality mode is copied
						// in.
						bool toPdf = (appearance.IsInitialized = sheet.PrintInfo.PrintToPdf);
						if (toPdf)
						{
							appearance.RenderQuality = sheet.PrintInfo.PdfQualityMode;
						}
					}
					appearance.Style = level;
					appearance.IsGrayscale = grayscale;
					int offsetLeft = 0;
					int offsetRight = 0;
					int offsetTop = 0;
					object value = null;
					bool isLocked = false;
					// ExtraState carries the painter inside the settings handed to
					// PrepareCellAppearance and the painting calls.
					ExtraRendererSettings extraSettings = new ExtraRendererSettings(sheet, PaintingLocation.Viewport, 0, 0, (IPrePaintTextConditionalFormattingRule)null);
					extraSettings.ExtraState = painter;
					IBorder border = null;
					// GetCellBorderOffsets fills in the cell rectangle and the left, right and top
					// offsets from the insets, and may move leftRow and rightColumn.
					// PrepareCellAppearance then works on copies of X and width, so the
					// border-based values stay available.
					GetCellBorderOffsets(graphics, segment, rowBand, span, spanActive, insetLeft, insetTop, insetRight, ref leftRow, ref rightColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, ref offsetLeft, ref offsetRight, ref offsetTop);
					int appearanceX = cellX;
					int appearanceWidth = cellWidth;
					// Resolves conditional formatting into result and reads the cell value, the
					// parse cell, lock state and border. It may also change appearanceX and
					// appearanceWidth.
					PrepareCellAppearance(inViewport, rowViewport, columnViewport, rowBand, segment, span, sheet, spread, allowEdit, frozenRow, frozenColumn, viewColumns, visualStyles, columns, spanActive, activeColumn, activeRow, appearance, out CfExecutedResult result, allowOverflow, leftRow, rightColumn, ref appearanceX, ref appearanceWidth, ref value, out int parseRow, out int parseColumn, ref isLocked, ref extraSettings, ref border, printing, paintExtras);
					bool enhancedBorders = spreadControl.UsesEnhancedBorders();
					// For a Mode 2 span under enhanced borders, at a column other than
					// rightColumn, this column's own rendered fill replaces the span's when the
					// two differ. An empty back color without a sheet background image then falls
					// back to the skin color.
					if (span != null && span.Mode == 2 && enhancedBorders && modelColumn != rightColumn)
					{
						sheet.GetRenderStyleForCell(row, modelColumn, out CfExecutedResult cellStyle);
						Fill fill = result.Format.Fill;
						if (!fill.Equals(cellStyle.Format.Fill))
						{
							result.Format.GradientFillEffect = cellStyle.Format.GradientFillEffect;
							result.Format.Fill = cellStyle.Format.Fill;
							appearance.BackColor = CellPainter.GetBackColor(ref cellStyle.Format, spreadControl.Workbook, true);
							Color backColor = appearance.BackColor;
							if (backColor.IsEmpty && sheet.BackgroundImage == null)
							{
								appearance.BackColor = Owner.ActiveSkin.GetBackColor();
							}
						}
					}
					// The renderer comes from the resolved format, falling back to the active
					// skin's renderer.
					IRenderer renderer = CellPainter.GetRenderer(ref result.Format);
					if (renderer == null)
					{
						renderer = Owner.ActiveSkin.Renderer;
					}
					bool isUniversal = renderer is UniversalCellType;
					// Only a UniversalCellType under Enhanced border collapse keeps the
					// border-derived X and width. Every other renderer uses the values from
					// PrepareCellAppearance.
					if (!isUniversal || borderCollapseMode != BorderCollapse.Enhanced)
					{
						cellX = appearanceX;
						cellWidth = appearanceWidth;
					}
					// Printing to PDF with modern styling swaps a universal renderer. An image
					// value is drawn with ImageCellType. Any other value gets a GeneralCellType
					// carrying the text orientation, a default window-text fore color, a resolved
					// alignment and a value formatted by FormatCellValue. DefaultCellType is
					// created on first use and kept.
					if (modernStyle && printing && appearance.IsInitialized && isUniversal)
					{
						// disposeImage says whether the returned image must be released. The image
						// is disposed after all span entries of this segment have been handled.
						image = (value != null) ? TryGetImageFromValue(ref ImageCellType, ref value, out disposeImage) : null;
						if (image != null)
						{
							renderer = ImageCellType;
						}
						else
						{
							if (DefaultCellType == null)
							{
								DefaultCellType = new GeneralCellType();
							}
							renderer = ApplyTextOrientation(DefaultCellType, ref result.Format);
							Color foreColor = appearance.ForeColor;
							if (foreColor.IsEmpty)
							{
								appearance.ForeColor = SystemColors.WindowText;
							}
							appearance.HorizontalAlignment = ResolveHorizontalAlignment(appearance, value, ref result.Format);
							value = FormatCellValue(value, ref result.Format, sheet.Worksheet);
						}
					}
					// An empty back color falls back to the skin color unless the sheet has a
					// background image.
					Color backColor2 = appearance.BackColor;
					if (backColor2.IsEmpty && sheet.BackgroundImage == null)
					{
						appearance.BackColor = Owner.ActiveSkin.GetBackColor();
					}
					bool nextSupportsOrientation = true;
					// With two stacked entries, the first round checks whether the renderer at the
					// second entry's Level and Depth supports ITextOrientationSupport2. That
					// decides whether the first entry is painted at once and whether its grid line
					// is dropped. The parse format for parseRow and parseColumn is read before the
					// lookup and written back after it, so the renderer keeps this cell's format.
					if (spans.Count == 2 && spanIndex == 0)
					{
						string parseFormat = string.Empty;
						IFormatProvider formatProvider = null;
						if (renderer is IParseFormatSupport)
						{
							((IParseFormatSupport)renderer).GetParseFormat(parseRow, parseColumn, ref parseFormat, ref formatProvider);
						}
						CellSpanInfo nextSpan = spans[1];
						int nextRow = nextSpan.Level;
						int nextColumn = nextSpan.Depth;
						IRenderer nextRenderer = sheet.GetRenderer(nextRow, nextColumn);
						if (nextRenderer == null)
						{
							nextRenderer = Owner.ActiveSkin.Renderer;
						}
						nextSupportsOrientation = (nextRenderer is ITextOrientationSupport2);
						if (renderer is IParseFormatSupport)
						{
							((IParseFormatSupport)renderer).SetParseFormat(parseRow, parseColumn, parseFormat, formatProvider);
						}
					}
					bool clipped = false;
					// In virtual row mode, a cell that does not fit wholly inside the viewport
					// rectangle is flagged as clipped; band part starts are exempt. For example, a
					// cell at y 90 and 30 high, against a viewport ending at y 100, intersects to
					// 10 high, which differs from the cell, so clipped is true.
					if (isVirtualRowMode && inViewport && !inSpanBand)
					{
						Rectangle cellRect = new Rectangle(cellX, cellY, cellWidth, cellHeight);
						Rectangle visibleRect = new Rectangle(cellX, cellY, cellWidth, cellHeight);
						visibleRect.Intersect(viewportRect);
						if (visibleRect != cellRect)
						{
							clipped = true;
						}
					}
					// A cell whose renderer lacks ITextOrientationSupport2 always takes the
					// immediate path, whatever the band checks found.
					if (!(renderer is ITextOrientationSupport2))
					{
						standalone = (outsideBands = true);
					}
					bool useEnhanced = spreadControl.UsesEnhancedBorders();
					Rectangle spanClip = Rectangle.Empty;
					if (standalone && outsideBands)
					{
						GraphicsState savedState = null;
						bool isFirstEdge = true;
						bool isLastEdge = true;
						// An active span is clipped while a segment paints its part of the merged
						// area, and the graphics state is saved first so it can be restored
						// afterwards. spanClip is the segment widened by the border offsets on
						// both sides and above.
						if (span != null && spanActive)
						{
							savedState = graphics.Save();
							spanClip = new Rectangle(segment.Start - offsetLeft, rowBand.Start - offsetTop, segment.Width + offsetLeft + offsetRight, rowBand.Count + offsetTop);
							bool clipToSpan = true;
							// In a viewport or with modern styling, the span is clipped only when
							// a selection color is set and the span is partly selected. In every
							// other case clipToSpan stays true.
							if (inViewport || (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0)
							{
								Color selectionColor = sheet.SelectionBackColor;
								if (selectionColor.IsEmpty)
								{
									selectionColor = sheet.SelectionForeColor;
								}
								clipToSpan = !selectionColor.IsEmpty && IsSpanPartlySelected(sheet.SelectionModel, span);
							}
							if (clipToSpan)
							{
								// With enhanced borders, the clip also takes in one extra pixel
								// above and on the left, or on the right for right-to-left, so the
								// border line shared on that side is drawn.
								if (enhancedBorders)
								{
									Rectangle edgeRect;
									if (rightToLeft)
									{
										edgeRect = new Rectangle(segment.Start, rowBand.Start - 1, segment.Width + 1, rowBand.Count + 1);
									}
									else
									{
										edgeRect = new Rectangle(segment.Start - 1, rowBand.Start - 1, segment.Width + 1, rowBand.Count + 1);
									}
									graphics.SetClip(Rectangle.Union(spanClip, edgeRect), CombineMode.Intersect);
								}
								else
								{
									graphics.SetClip(spanClip, CombineMode.Intersect);
								}
							}
							else
							{
								// When the span is not clipped to the segment, ComputeEdgeFlags
								// decides whether this segment is the span's first or last edge
								// among the rows and columns shown. breakColumn is the last column
								// in range, or the page break column when printing.
								int breakColumn = columns[endIndex - 1].Index;
								ColumnSegment firstSegment = columns[0];
								if (printing)
								{
									ListItem pageItem = sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex];
									int pageStart = pageItem.StartColumn;
									breakColumn = FindRowPageBreak(painter, segment).Index;
									// If the current page's start column or break column differs
									// from the segments painted here, the clip is replaced by the
									// span's printable range.
									if (pageStart != columns[0].Index || breakColumn != columns[endIndex - 1].Index)
									{
										Rectangle printClip = GetPrintCellRange(painter, span, rowBand, segment, out BandRange firstBand, out firstSegment, out BandRange lastBand, out ColumnSegment lastSegment);
										graphics.SetClip(printClip);
									}
								}
								ComputeEdgeFlags(rowBand, segment, span, rowSegments[0], rowSegments[rowSegments.Count - 1], firstSegment, columns[columns.Count - 1], breakColumn, out isFirstEdge, out isLastEdge);
								// A segment that is not the first edge, or any Mode 2 span, gets a
								// clip one pixel larger on each side when printing. The span clip
								// is applied here only without enhanced borders and only for Mode
								// 2.
								if (!isFirstEdge || span.Mode == 2)
								{
									if (printing)
									{
										spanClip.Inflate(1, 1);
									}
									if (!useEnhanced && span.Mode == 2)
									{
										graphics.SetClip(spanClip, CombineMode.Intersect);
									}
								}
							}
						}
						// The cell is painted now in four cases: the renderer is universal; there
						// is a single entry; the first of two entries involves a renderer lacking
						// orientation support; or a later entry reaches the last edge after the
						// cell was painted. With two entries whose second supports orientation,
						// the grid line is omitted unless the span is Mode 2.
						if (renderer is UniversalCellType || spans.Count == 1 || (spanIndex == 0 && (!(renderer is ITextOrientationSupport2) || !nextSupportsOrientation)) || (isLastEdge && painted && renderer is ITextOrientationSupport2))
						{
							if (!painted || useEnhanced)
							{
								painted = true;
								PaintGridCell(inViewport, painter, rowViewport, columnViewport, layout, rowBand, segment, span, sheet, rightToLeft, spread, allowEdit, paintSelection, frozenRow, frozenColumn, viewColumns, groupIndent, visualStyles, zoom, columns, spanActive, activeColumn, activeRow, appearance, ref result, focusLeft, focusRight, focusTop, focusBottom, allowOverflow, leftRow, rightColumn, cellX, cellY, cellWidth, cellHeight, groupGridLine, (spans.Count == 2 && nextSupportsOrientation && (span == null || span.Mode != 2)) ? new GridLine(GridLineType.None) : gridLine, operationMode, hasFocus, selectionModel, selectionStyle, marginLeft, marginTop, marginRight, marginBottom, insetLeft, insetTop, insetRight, value, parseRow, parseColumn, isLocked, extraSettings, border, showNotes, showErrors, printing, opaque, paintExtras, spanImages, clipped, viewportRect, isFirstEdge, isLastEdge, spanClip);
							}
						}
						else if (renderer is ITextOrientationSupport2)
						{
							// Otherwise the first of two entries becomes firstContext and is not
							// drawn yet. The second gets its own context linked through Parent2,
							// stored under its model column and listed as spanned, so the spanned
							// pass paints the parent's content and then its own.
							if (spanIndex == 0)
							{
								firstContext = CreateCellPaintState(painter, true, inViewport, graphics, rowViewport, columnViewport, layout, rowBand, segment, span, sheet, rightToLeft, spread, allowEdit, frozenRow, frozenColumn, viewColumns, groupIndent, visualStyles, zoom, columns, spanActive, activeColumn, activeRow, appearance, ref result, allowOverflow, leftRow, rightColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, operationMode, selectionModel, marginLeft, marginTop, marginRight, marginBottom, insetLeft, insetTop, insetRight, border, printing, opaque, leadingEdge, trailingEdge, offsetLeft, offsetRight, offsetTop, isBandEnd, value, parseRow, parseColumn, isLocked, extraSettings, inSegment, isSpanStart, isSpanEnd, out _, clipped);
							}
							else if (!painted)
							{
								CellPaintContext spanContext = CreateCellPaintState(painter, false, inViewport, graphics, rowViewport, columnViewport, layout, rowBand, segment, span, sheet, rightToLeft, spread, allowEdit, frozenRow, frozenColumn, viewColumns, groupIndent, visualStyles, zoom, columns, spanActive, activeColumn, activeRow, appearance, ref result, allowOverflow, leftRow, rightColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, operationMode, selectionModel, marginLeft, marginTop, marginRight, marginBottom, insetLeft, insetTop, insetRight, border, printing, opaque, leadingEdge, trailingEdge, offsetLeft, offsetRight, offsetTop, isBandEnd, value, parseRow, parseColumn, isLocked, extraSettings, inSegment, isSpanStart, isSpanEnd, out bool visible, clipped);
								spanContext.Parent2 = firstContext;
								// Hashtable.Add throws if this column already has a context; the
								// non-standalone path below uses the indexer, which replaces the
								// entry instead.
								contexts.Add(modelColumn, spanContext);
								spannedColumns.Add(index);
								// An invisible entry gets no background; the span clip is still restored below.
								if (visible && standalone)
								{
									// A hidden context paints only where its clip bounds meet the
									// viewport rectangle.
									Rectangle paintRect = spanContext.IsHidden ? Rectangle.Intersect(spanContext.ClipBounds, viewportRect) : spanContext.ClipBounds;
									PaintCellBackground(painter, value, renderer, CellPainter.IsLocked(ref result.Format, modernStyle), paintSelection, isLocked, selectionStyle, appearance, spread, hasFocus, zoom, 0, 0, 0, 0, paintRect, null, ref result);
								}
							}
						}
						// Restores the state saved before the span clip, so the clip does not
						// carry over to the next entry or segment.
						if (span != null && savedState != null)
						{
							graphics.Restore(savedState);
						}
					}
					else
					{
						// Band and spanned cells get a context now, and here at most their
						// background. Content, effects, borders and decorations follow in the
						// later passes, and the background is painted only for a visible cell
						// still marked standalone.
						CellPaintContext cellContext = CreateCellPaintState(painter, false, inViewport, graphics, rowViewport, columnViewport, layout, rowBand, segment, span, sheet, rightToLeft, spread, allowEdit, frozenRow, frozenColumn, viewColumns, groupIndent, visualStyles, zoom, columns, spanActive, activeColumn, activeRow, appearance, ref result, allowOverflow, leftRow, rightColumn, ref cellX, ref cellY, ref cellWidth, ref cellHeight, operationMode, selectionModel, marginLeft, marginTop, marginRight, marginBottom, insetLeft, insetTop, insetRight, border, printing, opaque, leadingEdge, trailingEdge, offsetLeft, offsetRight, offsetTop, isBandEnd, value, parseRow, parseColumn, isLocked, extraSettings, inSegment, isSpanStart, isSpanEnd, out bool cellVisible, clipped);
						contexts[modelColumn] = cellContext;
						if (cellVisible)
						{
							if (standalone)
							{
								Rectangle paintRect = cellContext.IsHidden ? Rectangle.Intersect(cellContext.ClipBounds, viewportRect) : cellContext.ClipBounds;
								PaintCellBackground(painter, value, renderer, CellPainter.IsLocked(ref result.Format, modernStyle), paintSelection, isLocked, selectionStyle, appearance, spread, hasFocus, zoom, 0, 0, 0, 0, paintRect, null, ref result);
							}
						}
					}
				}
				// The image taken for PDF printing is released after the segment's span entries
				// have been processed.
				if (disposeImage)
				{
					image.Dispose();
				}
			}
			// paintStarted is set once a call has accepted a visible segment, so later calls
			// sharing it use the other skip test.
			if (inViewport && !paintStarted && firstIndex > -1)
			{
				paintStarted = true;
			}
			// startColumn and endColumn are the model columns of the first and last accepted
			// segments, or of the whole range when none was recorded. The band passes compare band
			// columns with them to find parts lying off the painted range.
			int startColumn = columns[(paintStarted && firstIndex > -1) ? firstIndex : startIndex].Index;
			int endColumn = columns[(paintStarted && firstIndex > -1) ? lastIndex : (endIndex - 1)].Index;
			// Segment-band pass: each segment band gets its background, with Shift and Padding as
			// offsets, swapped for right-to-left. A band column seen in the main loop reuses its
			// context, and a column outside startColumn to endColumn gets a context built here. A
			// column inside that range but not visited is skipped.
			if (hasSegmentBands)
			{
				ColumnSegmentLayout segmentLayout = null;
				foreach (ColumnSpanEntry<ColumnSegmentLayout> entry in segmentEntries)
				{
					int left = row;
					segmentLayout = entry.Layout;
					int bandColumn = segmentLayout.Index;
					int right = bandColumn;
					segment = ComputeColumnBand(entry, columns, sheet, zoom, startColumn, endColumn, bandColumn, rightToLeft);
					int firstOffset = rightToLeft ? segmentLayout.Shift : segmentLayout.Padding;
					int secondOffset = rightToLeft ? segmentLayout.Padding : segmentLayout.Shift;
					CellPaintContext context = (CellPaintContext)contexts[bandColumn];
					if (context != null)
					{
						// A dirty context holds span bounds that depend on the band segment, so
						// they are recomputed. ColumnSpan and Level take the Y and height from
						// ReadCellBounds before ComputeTextBounds narrows the rectangle stored as
						// ClipBounds.
						if (context.IsDirty)
						{
							int boundsLeft = left;
							int boundsRight = right;
							ReadCellBounds(ref boundsLeft, ref boundsRight, ref cellX, ref cellY, ref cellWidth, ref cellHeight, segment, rowBand);
							context.ColumnSpan = cellY;
							context.Level = cellHeight;
							ComputeTextBounds(ref cellX, ref cellY, ref cellWidth, ref cellHeight, segment, rowBand, context.LineCount, context.FirstLine, marginLeft, marginTop, insetLeft, insetTop);
							context.ClipBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
						}
						// OffsetX and OffsetY keep the band's leading and trailing offsets,
						// swapped for right-to-left, for the border passes.
						context.OffsetX = (rightToLeft ? segmentLayout.TrailingOffset : segmentLayout.LeadingOffset);
						context.OffsetY = (rightToLeft ? segmentLayout.LeadingOffset : segmentLayout.TrailingOffset);
						Rectangle paintRect = context.IsHidden ? Rectangle.Intersect(context.ClipBounds, viewportRect) : context.ClipBounds;
						PaintCellBackground(painter, context.Context, context.Renderer, context.IsReadOnly, paintSelection, context.IsLocked, selectionStyle, context.CellAppearance, spread, hasFocus, zoom, firstOffset, secondOffset, firstOffset, secondOffset, paintRect, null, ref context.ConditionalResult);
					}
					else if (bandColumn < startColumn || bandColumn > endColumn)
					{
						// Builds a full context for a band column off the painted range with the
						// same preparation steps as the main loop. ClearCrossingSpan may clear the
						// span looked up here.
						bool active = true;
						int indent = 0;
						int paddingLeft = 0;
						int paddingTop = 0;
						span = cellLayout.GetSpan(rowBand.Origin, segment.Index);
						ClearCrossingSpan(hasSpanBands, ref span, spanEntries, row);
						UpdateEditingVisibility(inViewport, rowBand, segment, span, ref active);
						GetCellBorderOffsets(graphics, segment, rowBand, span, active, insetLeft, insetTop, insetRight, ref left, ref right, ref cellX, ref cellY, ref cellWidth, ref cellHeight, ref indent, ref paddingLeft, ref paddingTop);
						int contentX = cellX;
						int contentY = cellY;
						int contentWidth = cellWidth;
						int contentHeight = cellHeight;
						object cellValue = null;
						bool merged = false;
						bool locked = false;
						IBorder cellBorder = null;
						bool selectedCell = true;
						int textWidth = left;
						int textHeight = right;
						string displayText = null;
						Rectangle textBounds = Rectangle.Empty;
						ExtraRendererSettings settings = null;
						int lineCount = 0;
						int firstLine = 0;
						int lastLine = 0;
						int scrollOffset = 0;
						bool isClipped = true;
						Appearance cellAppearance = new Appearance();
						cellAppearance.IsGrayscale = grayscale;
						if (printing)
						{
							bool toPdf = (cellAppearance.IsInitialized = sheet.PrintInfo.PrintToPdf);
							if (toPdf)
							{
								cellAppearance.RenderQuality = sheet.PrintInfo.PdfQualityMode;
							}
						}
						cellAppearance.Style = level;
						PrepareCellAppearance(inViewport, rowViewport, columnViewport, rowBand, segment, span, sheet, spread, allowEdit, frozenRow, frozenColumn, viewColumns, visualStyles, columns, active, activeColumn, activeRow, cellAppearance, out CfExecutedResult cellResult, allowOverflow, left, right, ref cellX, ref cellWidth, ref cellValue, out int parseRow, out int parseColumn, ref locked, ref settings, ref cellBorder, printing, paintExtras);
						PrepareCellRenderArgs(inViewport, painter, rowViewport, columnViewport, layout, rowBand, segment, span, sheet, rightToLeft, spread, allowEdit, frozenRow, frozenColumn, viewColumns, groupIndent, visualStyles, zoom, columns, active, activeColumn, activeRow, cellAppearance, ref cellResult.Format, allowOverflow, left, right, ref cellX, ref cellY, ref cellWidth, ref cellHeight, operationMode, selectionModel, marginLeft, marginTop, marginRight, marginBottom, insetLeft, insetTop, insetRight, ref contentX, ref contentY, ref contentWidth, ref contentHeight, ref merged, cellBorder, ref selectedCell, ref textWidth, ref textHeight, ref displayText, ref textBounds, ref lineCount, ref firstLine, ref lastLine, ref scrollOffset, ref isClipped, printing, opaque);
						// outerX and outerWidth keep the border-based X and width before
						// ReadCellBounds replaces them with span bounds for an active span.
						int outerX = cellX;
						int outerWidth = cellWidth;
						context = new CellPaintContext();
						context.Rotation = cellY;
						context.Span = cellHeight;
						if (span != null && active)
						{
							int boundsLeft = left;
							int boundsRight = right;
							ReadCellBounds(ref boundsLeft, ref boundsRight, ref cellX, ref cellY, ref cellWidth, ref cellHeight, segment, rowBand);
						}
						// The context fields are storage slots used under their own names.
						// RowSpan, ColumnSpan, TabIndex and Level form the rectangle for the
						// rotation-aware PaintBorder. MaxWidth, MaxHeight, Indent and Baseline
						// form the cell rectangle for grid lines, notes, filter buttons and focus.
						// Depth, Order, Priority and Stage hold the content rectangle. Alignment
						// and VerticalAlignment hold the row and column from GetCellBorderOffsets,
						// and Rotation and Span the Y and height from PrepareCellRenderArgs.
						context.TextIndent = indent;
						context.PaddingLeft = paddingLeft;
						context.PaddingTop = paddingTop;
						context.OffsetX = rightToLeft ? segmentLayout.TrailingOffset : segmentLayout.LeadingOffset;
						context.OffsetY = rightToLeft ? segmentLayout.LeadingOffset : segmentLayout.TrailingOffset;
						context.Alignment = left;
						context.VerticalAlignment = right;
						context.RowSpan = outerX;
						context.MaxWidth = cellX;
						context.ColumnSpan = context.MaxHeight = cellY;
						context.TabIndex = outerWidth;
						context.Indent = cellWidth;
						context.Level = context.Baseline = cellHeight;
						context.Depth = contentX;
						context.Order = contentY;
						context.Priority = contentWidth;
						context.Stage = contentHeight;
						context.Context = cellValue;
						context.Row = parseRow;
						context.Column = parseColumn;
						context.IsMerged = merged;
						context.IsLocked = locked;
						context.Border = cellBorder;
						context.IsSelectedCell = selectedCell;
						context.TextWidth = textWidth;
						context.TextHeight = textHeight;
						context.DisplayText = displayText;
						context.TextBounds = textBounds;
						context.ExtraSettings = settings;
						context.LineCount = lineCount;
						context.FirstLine = firstLine;
						context.LastLine = lastLine;
						context.ScrollOffset = scrollOffset;
						context.IsClipped = isClipped;
						context.CellBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
						context.ContentBounds = new Rectangle(contentX, contentY, contentWidth, contentHeight);
						// The renderer is resolved from the format together with the legacy flags,
						// the skin renderer, DefaultCellType and the printing flag.
						IRenderer cellRenderer = CellPainter.ResolveRenderer(ref cellResult.Format, spreadControl.LegacyBehaviors, spreadControl.ActiveSkin.Renderer, DefaultCellType, printing, false);
						context.Renderer = cellRenderer;
						context.ConditionalResult = cellResult;
						context.IsReadOnly = CellPainter.IsLocked(ref cellResult.Format, modernStyle);
						context.CellType = CellPainter.GetCellType(ref cellResult.Format);
						// BackColor, NotePosition and CellSize carry the note indicator's color,
						// position and size for PaintNoteIndicator.
						context.BackColor = CellPainter.GetNoteIndicatorColor(ref cellResult.Format);
						context.NotePosition = CellPainter.GetNoteIndicatorPosition(ref cellResult.Format);
						context.CellSize = CellPainter.GetNoteIndicatorSize(ref cellResult.Format);
						context.CellAppearance = cellAppearance;
						// IsWrapped and IsDirty mark a band cell that belongs to an active span.
						// IsHovered and IsPressed record whether the span's Column or its last
						// column equals row. Wrapped contexts skip the deferred content and grid
						// passes, and these two flags feed PaintBorder's side arguments.
						context.IsDirty = (context.IsWrapped = span != null && active);
						context.IsHovered = (context.IsWrapped ? (span.Column == row) : false);
						context.IsPressed = (context.IsWrapped ? (span.Column + span.ColumnCount - 1 == row) : false);
						// The renderer's parse format is saved with the context and written back
						// through SetParseFormat before the content is painted. This matters
						// because the same renderer object, such as DefaultCellType or the skin
						// renderer, can serve other cells in between.
						if (context.Renderer is IParseFormatSupport)
						{
							string parseFormat = string.Empty;
							IFormatProvider formatProvider = null;
							((IParseFormatSupport)context.Renderer).GetParseFormat(parseRow, parseColumn, ref parseFormat, ref formatProvider);
							context.Note = parseFormat;
							context.Formatter = formatProvider;
						}
						// Add cannot collide here, since this branch runs only when the column had
						// no context.
						contexts.Add(bandColumn, context);
						Rectangle clipBounds = context.CellBounds;
						if (span != null && active)
						{
							ComputeTextBounds(ref cellX, ref cellY, ref cellWidth, ref cellHeight, segment, rowBand, context.LineCount, context.FirstLine, marginLeft, marginTop, insetLeft, insetTop);
							clipBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
						}
						context.ClipBounds = clipBounds;
						Rectangle paintRect = new Rectangle(clipBounds.X, clipBounds.Y, clipBounds.Width, clipBounds.Height);
						PaintCellBackground(painter, cellValue, context.Renderer, context.IsReadOnly, paintSelection, locked, selectionStyle, cellAppearance, spread, hasFocus, zoom, firstOffset, secondOffset, firstOffset, secondOffset, paintRect, null, ref cellResult);
					}
				}
			}
			if (hasSpanBands)
			{
				foreach (ColumnSpanEntry<ColumnSpanLayout> entry in spanEntries)
				{
					spanLayout = entry.Layout;
					for (int part = 0; part < spanLayout.Count - 1; part++)
					{
						int left = row;
						int partStart = spanLayout.Starts[part];
						int partEnd = spanLayout.Starts[part + 1];
						int firstBound = spanLayout.Ends[part];
						int secondBound = spanLayout.Ends[part + 1];
						// A part overlaps the painted range in any of four ways: its start falls
						// inside it; its next start falls inside it; it starts before the range
						// and one of its Ends reaches startColumn; or it starts after the range
						// and one of its Ends reaches back to endColumn. For example, with range 5
						// to 10, a part with Starts 2 and 4 and Ends[part] 7 passes the third
						// test.
						if ((startColumn <= partStart && partStart <= endColumn) || (startColumn <= partEnd && partEnd <= endColumn) || (partStart < startColumn && (firstBound >= startColumn || secondBound >= startColumn)) || (partStart > endColumn && (firstBound <= endColumn || secondBound <= endColumn)))
						{
							int bandColumn = startColumn;
							// ComputeSpanBand returns the segment for the part and sets bandColumn
							// to the column owning it. Offsets[part] and Offsets[part + 1] become
							// the near and far offsets, swapped for right-to-left.
							segment = ComputeSpanBand(spanLayout, part, columns, firstBound, secondBound, partStart, sheet, zoom, startColumn, endColumn, ref bandColumn, rightToLeft);
							int right = bandColumn;
							int firstOffset = rightToLeft ? spanLayout.Offsets[part + 1] : spanLayout.Offsets[part];
							int secondOffset = rightToLeft ? spanLayout.Offsets[part] : spanLayout.Offsets[part + 1];
							CellPaintContext context = (CellPaintContext)contexts[bandColumn];
							if (context != null)
							{
								Rectangle paintRect = context.IsHidden ? Rectangle.Intersect(context.ClipBounds, viewportRect) : context.ClipBounds;
								// Span-band backgrounds pass the offsets only as the first pair
								// and zeros as the second, while segment bands pass them for both
								// pairs.
								PaintCellBackground(painter, context.Context, context.Renderer, context.IsReadOnly, paintSelection, context.IsLocked, selectionStyle, context.CellAppearance, spread, hasFocus, zoom, firstOffset, secondOffset, 0, 0, paintRect, null, ref context.ConditionalResult);
							}
							else if (bandColumn < startColumn || bandColumn > endColumn)
							{
								// An off-range part gets a context built with no span and the same
								// storage layout as above, except that ClipBounds is the plain
								// cell rectangle.
								bool active = true;
								int indent = 0;
								int paddingLeft = 0;
								int paddingTop = 0;
								UpdateEditingVisibility(inViewport, rowBand, segment, null, ref active);
								GetCellBorderOffsets(graphics, segment, rowBand, null, active, insetLeft, insetTop, insetRight, ref left, ref right, ref cellX, ref cellY, ref cellWidth, ref cellHeight, ref indent, ref paddingLeft, ref paddingTop);
								int contentX = cellX;
								int contentY = cellY;
								int contentWidth = cellWidth;
								int contentHeight = cellHeight;
								object cellValue = null;
								bool merged = false;
								bool locked = false;
								IBorder cellBorder = null;
								bool selectedCell = true;
								int textWidth = left;
								int textHeight = right;
								string displayText = null;
								Rectangle textBounds = Rectangle.Empty;
								ExtraRendererSettings settings = null;
								int lineCount = 0;
								int firstLine = 0;
								int lastLine = 0;
								int scrollOffset = 0;
								bool isClipped = true;
								Appearance cellAppearance = new Appearance();
								cellAppearance.IsGrayscale = grayscale;
								if (printing)
								{
									bool toPdf = (cellAppearance.IsInitialized = sheet.PrintInfo.PrintToPdf);
									if (toPdf)
									{
										cellAppearance.RenderQuality = sheet.PrintInfo.PdfQualityMode;
									}
								}
								cellAppearance.Style = level;
								PrepareCellAppearance(inViewport, rowViewport, columnViewport, rowBand, segment, null, sheet, spread, allowEdit, frozenRow, frozenColumn, viewColumns, visualStyles, columns, active, activeColumn, activeRow, cellAppearance, out CfExecutedResult cellResult, allowOverflow, left, right, ref cellX, ref cellWidth, ref cellValue, out int parseRow, out int parseColumn, ref locked, ref settings, ref cellBorder, printing, paintExtras);
								PrepareCellRenderArgs(inViewport, painter, rowViewport, columnViewport, layout, rowBand, segment, null, sheet, rightToLeft, spread, allowEdit, frozenRow, frozenColumn, viewColumns, groupIndent, visualStyles, zoom, columns, active, activeColumn, activeRow, cellAppearance, ref cellResult.Format, allowOverflow, left, right, ref cellX, ref cellY, ref cellWidth, ref cellHeight, operationMode, selectionModel, marginLeft, marginTop, marginRight, marginBottom, insetLeft, insetTop, insetRight, ref contentX, ref contentY, ref contentWidth, ref contentHeight, ref merged, cellBorder, ref selectedCell, ref textWidth, ref textHeight, ref displayText, ref textBounds, ref lineCount, ref firstLine, ref lastLine, ref scrollOffset, ref isClipped, printing, opaque);
								context = new CellPaintContext();
								context.TextIndent = indent;
								context.PaddingLeft = paddingLeft;
								context.PaddingTop = paddingTop;
								context.Alignment = left;
								context.VerticalAlignment = right;
								context.RowSpan = (context.MaxWidth = cellX);
								context.Rotation = (context.ColumnSpan = (context.MaxHeight = cellY));
								context.TabIndex = (context.Indent = cellWidth);
								context.Span = (context.Level = (context.Baseline = cellHeight));
								context.Depth = contentX;
								context.Order = contentY;
								context.Priority = contentWidth;
								context.Stage = contentHeight;
								context.Context = cellValue;
								context.Row = parseRow;
								context.Column = parseColumn;
								context.IsMerged = merged;
								context.IsLocked = locked;
								context.Border = cellBorder;
								context.IsSelectedCell = selectedCell;
								context.TextWidth = textWidth;
								context.TextHeight = textHeight;
								context.DisplayText = displayText;
								context.TextBounds = textBounds;
								context.ExtraSettings = settings;
								context.LineCount = lineCount;
								context.FirstLine = firstLine;
								context.LastLine = lastLine;
								context.ScrollOffset = scrollOffset;
								context.IsClipped = isClipped;
								context.CellBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
								context.ContentBounds = new Rectangle(contentX, contentY, contentWidth, contentHeight);
								context.ClipBounds = context.CellBounds;
								context.ConditionalResult = cellResult;
								IRenderer cellRenderer = CellPainter.ResolveRenderer(ref cellResult.Format, spreadControl.LegacyBehaviors, spreadControl.ActiveSkin.Renderer, DefaultCellType, printing, false);
								context.Renderer = cellRenderer;
								context.IsReadOnly = CellPainter.IsLocked(ref cellResult.Format, modernStyle);
								context.CellType = CellPainter.GetCellType(ref cellResult.Format);
								context.BackColor = CellPainter.GetNoteIndicatorColor(ref cellResult.Format);
								context.NotePosition = CellPainter.GetNoteIndicatorPosition(ref cellResult.Format);
								context.CellSize = CellPainter.GetNoteIndicatorSize(ref cellResult.Format);
								context.CellAppearance = cellAppearance;
								if (context.Renderer is IParseFormatSupport)
								{
									string parseFormat = string.Empty;
									IFormatProvider formatProvider = null;
									((IParseFormatSupport)context.Renderer).GetParseFormat(parseRow, parseColumn, ref parseFormat, ref formatProvider);
									context.Note = parseFormat;
									context.Formatter = formatProvider;
								}
								contexts.Add(bandColumn, context);
								Rectangle clipBounds = context.ClipBounds;
								Rectangle paintRect = new Rectangle(clipBounds.X, clipBounds.Y, clipBounds.Width, clipBounds.Height);
								PaintCellBackground(painter, cellValue, context.Renderer, context.IsReadOnly, paintSelection, locked, selectionStyle, cellAppearance, spread, hasFocus, zoom, firstOffset, secondOffset, 0, 0, paintRect, null, ref cellResult);
							}
							// Every context reached through a span-band part is flagged IsFocused,
							// whether it was built here or earlier.
							if (context != null)
							{
								context.IsFocused = true;
							}
						}
					}
				}
			}
			// Deferred pass one paints conditional-format effects and sparklines for each deferred
			// context not wrapped by a span. Span-part offsets come from the recorded entry and
			// part, and a nonzero offset is passed to PaintEnhancedConditionalFormat as true.
			int count = deferredColumns.Count;
			for (int deferred = 0; deferred < count; deferred++)
			{
				segment = columns[deferredColumns[deferred]];
				CellPaintContext context = (CellPaintContext)contexts[segment.Index];
				if (context != null && !context.IsWrapped)
				{
					RectangleF effectBounds = RectangleF.Empty;
					int firstOffset = 0;
					int secondOffset = 0;
					if (spanEntryIndexes[deferred] > -1)
					{
						spanLayout = spanEntries[spanEntryIndexes[deferred]].Layout;
						firstOffset = (rightToLeft ? spanLayout.Offsets[spanSegmentIndexes[deferred] + 1] : spanLayout.Offsets[spanSegmentIndexes[deferred]]);
						secondOffset = (rightToLeft ? spanLayout.Offsets[spanSegmentIndexes[deferred]] : spanLayout.Offsets[spanSegmentIndexes[deferred] + 1]);
					}
					ITextOrientationSupport2 orientationSupport = context.Renderer as ITextOrientationSupport2;
					if (orientationSupport != null)
					{
						Rectangle effectRect = context.IsHidden ? Rectangle.Intersect(context.CellBounds, viewportRect) : context.CellBounds;
						float effectZoom = zoom;
						if (orientationSupport is UniversalCellType)
						{
							// A UniversalCellType takes the zoom divided by OwnerScaleDimension;
							// other renderers take it unchanged.
							effectZoom = zoom / OwnerScaleDimension;
						}
						orientationSupport.PaintEnhancedConditionalFormat(graphics, effectRect, context.CellAppearance, context.Context, context.IsMerged, context.IsReadOnly, effectZoom, context.ExtraSettings, ref effectBounds, firstOffset != 0 || secondOffset != 0);
					}
					// The sparkline width is the render span's ViewColumnCount when that span is
					// Mode 0, else the segment width.
					int sparklineWidth = (context.RenderContext != null && context.RenderContext.Mode == 0) ? context.RenderContext.ViewColumnCount : segment.Width;
					PaintSparkline(painter, graphics, context.MaxWidth, context.MaxHeight, sparklineWidth, context.Baseline, sheet, context.Row, context.Column, grayscale);
				}
			}
			// Content for span-band parts that start before startColumn but reach into the range.
			// The outer loop stops at the first entry whose SpanStart is at or after startColumn.
			// The inner loop stops at the first part starting at or after it, which also ends the
			// outer loop. entryIndex stays at the stopping entry so the after-range content pass
			// can continue from there.
			if (hasSpanBands)
			{
				for (entryIndex = 0; entryIndex < spanEntries.Count; entryIndex++)
				{
					ColumnSpanEntry<ColumnSpanLayout> entry = spanEntries[entryIndex];
					if (entry.SpanStart >= startColumn)
					{
						break;
					}
					if (entry.LastColumn >= startColumn)
					{
						bool stop = false;
						spanLayout = entry.Layout;
						for (int part = 0; part < spanLayout.Count - 1; part++)
						{
							int partStart = spanLayout.Starts[part];
							if (partStart < startColumn)
							{
								int firstBound = spanLayout.Ends[part];
								int secondBound = spanLayout.Ends[part + 1];
								int partEnd = spanLayout.Starts[part + 1];
								if (firstBound >= startColumn || secondBound >= startColumn || partEnd >= startColumn)
								{
									int bandColumn = startColumn;
									segment = ComputeSpanBand(spanLayout, part, columns, firstBound, secondBound, partStart, sheet, zoom, startColumn, endColumn, ref bandColumn, rightToLeft);
									int firstOffset = rightToLeft ? spanLayout.Offsets[part + 1] : spanLayout.Offsets[part];
									int secondOffset = rightToLeft ? spanLayout.Offsets[part] : spanLayout.Offsets[part + 1];
									CellPaintContext context = (CellPaintContext)contexts[bandColumn];
									if (context != null)
									{
										Rectangle contentRect = context.IsHidden ? Rectangle.Intersect(context.ContentBounds, viewportRect) : context.ContentBounds;
										IRenderer contextRenderer = context.Renderer;
										if (contextRenderer is IParseFormatSupport)
										{
											((IParseFormatSupport)contextRenderer).SetParseFormat(context.Row, context.Column, context.Note, context.Formatter);
										}
										PaintCellContent(painter, contextRenderer, paintSelection, selectionStyle, spread, hasFocus, firstOffset, secondOffset, contentRect, rightToLeft, printing, context);
									}
								}
							}
							else
							{
								stop = true;
								break;
							}
						}
						if (stop)
						{
							break;
						}
					}
				}
			}
			// Deferred pass two paints cell content, after every background and effect, so later
			// fills cannot cover it.
			for (int deferred = 0; deferred < count; deferred++)
			{
				segment = columns[deferredColumns[deferred]];
				CellPaintContext context = (CellPaintContext)contexts[segment.Index];
				if (context != null && !context.IsWrapped)
				{
					int firstOffset = 0;
					int secondOffset = 0;
					if (spanEntryIndexes[deferred] > -1)
					{
						spanLayout = spanEntries[spanEntryIndexes[deferred]].Layout;
						firstOffset = (rightToLeft ? spanLayout.Offsets[spanSegmentIndexes[deferred] + 1] : spanLayout.Offsets[spanSegmentIndexes[deferred]]);
						secondOffset = (rightToLeft ? spanLayout.Offsets[spanSegmentIndexes[deferred]] : spanLayout.Offsets[spanSegmentIndexes[deferred] + 1]);
					}
					Rectangle contentRect = context.IsHidden ? Rectangle.Intersect(context.ContentBounds, viewportRect) : context.ContentBounds;
					IRenderer contextRenderer = context.Renderer;
					if (contextRenderer == null)
					{
						contextRenderer = Owner.ActiveSkin.Renderer;
					}
					if (contextRenderer is IParseFormatSupport)
					{
						((IParseFormatSupport)contextRenderer).SetParseFormat(context.Row, context.Column, context.Note, context.Formatter);
					}
					// The print-to-PDF substitution is repeated for deferred cells. An image value
					// paints no content in this pass, and a text value is formatted and stored
					// back into the context.
					if (modernStyle && printing && context.CellAppearance.IsInitialized && contextRenderer is IUniversalCellType)
					{
						object cellValue = context.Context;
						bool disposeCellImage = false;
						Image cellImage = (cellValue != null) ? TryGetImageFromValue(ref ImageCellType, ref cellValue, out disposeCellImage) : null;
						if (cellImage != null)
						{
							if (disposeCellImage)
							{
								cellImage.Dispose();
							}
							continue;
						}
						Appearance cellAppearance = context.CellAppearance;
						StyleFormat format = context.ConditionalResult.Format;
						if (DefaultCellType == null)
						{
							DefaultCellType = new GeneralCellType();
						}
						contextRenderer = ApplyTextOrientation(DefaultCellType, ref format);
						Color foreColor = cellAppearance.ForeColor;
						if (foreColor.IsEmpty)
						{
							cellAppearance.ForeColor = SystemColors.WindowText;
						}
						cellAppearance.HorizontalAlignment = ResolveHorizontalAlignment(cellAppearance, cellValue, ref format);
						cellValue = FormatCellValue(cellValue, ref format, sheet.Worksheet);
						context.Context = cellValue;
					}
					PaintCellContent(painter, contextRenderer, paintSelection, selectionStyle, spread, hasFocus, firstOffset, secondOffset, contentRect, rightToLeft, printing, context);
				}
			}
			// Content for parts starting after endColumn whose Ends reach back into the range,
			// continuing from the entry where the before-range pass stopped. An entry qualifies
			// when its SpanEnd lies past endColumn and its FirstColumn does not.
			if (hasSpanBands)
			{
				for (; entryIndex < spanEntries.Count; entryIndex++)
				{
					ColumnSpanEntry<ColumnSpanLayout> entry = spanEntries[entryIndex];
					if (entry.SpanEnd > endColumn && entry.FirstColumn <= endColumn)
					{
						spanLayout = entry.Layout;
						for (int part = 0; part < spanLayout.Count - 1; part++)
						{
							int partStart = spanLayout.Starts[part];
							if (partStart > endColumn)
							{
								int firstBound = spanLayout.Ends[part];
								int secondBound = spanLayout.Ends[part + 1];
								if (firstBound <= endColumn || secondBound <= endColumn)
								{
									int bandColumn = startColumn;
									segment = ComputeSpanBand(spanLayout, part, columns, firstBound, secondBound, partStart, sheet, zoom, startColumn, endColumn, ref bandColumn, rightToLeft);
									int firstOffset = rightToLeft ? spanLayout.Offsets[part + 1] : spanLayout.Offsets[part];
									int secondOffset = rightToLeft ? spanLayout.Offsets[part] : spanLayout.Offsets[part + 1];
									CellPaintContext context = (CellPaintContext)contexts[bandColumn];
									if (context != null)
									{
										Rectangle contentRect = context.IsHidden ? Rectangle.Intersect(context.ContentBounds, viewportRect) : context.ContentBounds;
										IRenderer contextRenderer = context.Renderer;
										if (contextRenderer is IParseFormatSupport)
										{
											((IParseFormatSupport)contextRenderer).SetParseFormat(context.Row, context.Column, context.Note, context.Formatter);
										}
										PaintCellContent(painter, contextRenderer, paintSelection, selectionStyle, spread, hasFocus, firstOffset, secondOffset, contentRect, rightToLeft, printing, context);
									}
								}
							}
						}
					}
				}
			}
			// The first segment band's border is painted here when its column lies before the
			// painted range, using the offsets stored on its context.
			if (hasSegmentBands)
			{
				ColumnSpanEntry<ColumnSegmentLayout> firstEntry = segmentEntries[0];
				ColumnSegmentLayout firstLayout = firstEntry.Layout;
				int firstBandColumn = firstLayout.Index;
				if (firstBandColumn < startColumn)
				{
					CellPaintContext context = (CellPaintContext)contexts[firstBandColumn];
					if (context != null)
					{
						PaintBorder(graphics, context.RowSpan, context.ColumnSpan, context.TabIndex, context.Level, context.Border, insetLeft, 0, insetTop, context.OffsetX, context.OffsetY, rightToLeft, !context.IsWrapped || context.IsHovered, !context.IsWrapped || context.IsPressed, context.IsVisible, context.IsEnabled, true, context.Rotation, context.Span, grayscale);
					}
				}
			}
			// Grid lines and borders for span-band parts starting before the range, mirroring the
			// before-range content pass but restarting entryIndex at 0. The after-range border
			// pass continues from where this loop stops. At lastColumn the far-side offset is
			// dropped: the second one left to right, the first right to left.
			if (hasSpanBands)
			{
				for (entryIndex = 0; entryIndex < spanEntries.Count; entryIndex++)
				{
					ColumnSpanEntry<ColumnSpanLayout> entry = spanEntries[entryIndex];
					if (entry.SpanStart >= startColumn)
					{
						break;
					}
					if (entry.LastColumn >= startColumn)
					{
						bool stop = false;
						spanLayout = entry.Layout;
						for (int part = 0; part < spanLayout.Count - 1; part++)
						{
							int partStart = spanLayout.Starts[part];
							if (partStart < startColumn)
							{
								int firstBound = spanLayout.Ends[part];
								int secondBound = spanLayout.Ends[part + 1];
								if (firstBound >= startColumn || secondBound >= startColumn)
								{
									int bandColumn = startColumn;
									segment = ComputeSpanBand(spanLayout, part, columns, firstBound, secondBound, partStart, sheet, zoom, startColumn, endColumn, ref bandColumn, rightToLeft);
									int firstOffset = rightToLeft ? spanLayout.Offsets[part + 1] : spanLayout.Offsets[part];
									int secondOffset = rightToLeft ? spanLayout.Offsets[part] : spanLayout.Offsets[part + 1];
									CellPaintContext context = (CellPaintContext)contexts[bandColumn];
									if (context != null)
									{
										PaintCellWithGroupIndent(graphics, context.MaxWidth, context.MaxHeight, context.Indent, context.Baseline, context.Alignment, context.VerticalAlignment, groupIndent, false, sheet, groupGridLine, new GridLine(GridLineType.None), context.CellAppearance, rightToLeft, (object)sheet.DataModel as IGroupSupport);
										if (bandColumn == lastColumn)
										{
											if (rightToLeft)
											{
												firstOffset = 0;
											}
											else
											{
												secondOffset = 0;
											}
										}
										PaintBorder(graphics, context.RowSpan, context.ColumnSpan, context.TabIndex, context.Level, context.Border, insetLeft, 0, insetTop, firstOffset, secondOffset, rightToLeft, !context.IsWrapped || context.IsHovered, !context.IsWrapped || context.IsPressed, context.IsVisible, context.IsEnabled, false, context.Rotation, context.Span, grayscale);
									}
								}
							}
							else
							{
								stop = true;
								break;
							}
						}
						if (stop)
						{
							break;
						}
					}
				}
			}
			// Deferred pass three draws error icons, grid lines, borders, note indicators, filter
			// buttons and focus. Cells outside span bands take their offsets from OffsetX and
			// OffsetY and get the sheet grid line only when ShowText is set; band cells get no
			// grid line of their own.
			for (int deferred = 0; deferred < count; deferred++)
			{
				segment = columns[deferredColumns[deferred]];
				int modelColumn = segment.Index;
				CellPaintContext context = (CellPaintContext)contexts[modelColumn];
				if (context != null)
				{
					int firstOffset = 0;
					int secondOffset = 0;
					bool inBand = spanEntryIndexes[deferred] > -1;
					if (inBand)
					{
						spanLayout = spanEntries[spanEntryIndexes[deferred]].Layout;
						firstOffset = (rightToLeft ? spanLayout.Offsets[spanSegmentIndexes[deferred] + 1] : spanLayout.Offsets[spanSegmentIndexes[deferred]]);
						secondOffset = (rightToLeft ? spanLayout.Offsets[spanSegmentIndexes[deferred]] : spanLayout.Offsets[spanSegmentIndexes[deferred] + 1]);
					}
					GridLine cellGridLine = new GridLine(GridLineType.None);
					if (!inBand)
					{
						firstOffset = context.OffsetX;
						secondOffset = context.OffsetY;
						if (context.ShowText)
						{
							cellGridLine = gridLine;
						}
					}
					// An error icon is drawn only for a clipped, unwrapped cell when showErrors is
					// on. It is placed from the content rectangle and cut to the viewport when the
					// context is hidden.
					if (showErrors && context.IsClipped && !context.IsWrapped)
					{
						string errorText = string.Empty;
						Rectangle errorBounds = Rectangle.Empty;
						ComputeErrorIconBounds(graphics, segment, rowBand, null, marginLeft, marginTop, marginRight, insetLeft, insetTop, insetRight, context.LineCount, context.FirstLine, context.LastLine, zoom, context.Depth, context.Order, context.Priority, context.Stage, sheet, context.Alignment, context.VerticalAlignment, context.TextWidth, context.TextHeight, context.CellType, context.CellAppearance, ref errorText, ref errorBounds, context.IsHidden, viewportRect);
						Rectangle iconRect = new Rectangle(context.Depth, context.Order, context.Priority, context.Stage);
						Rectangle iconPaintRect = context.IsHidden ? Rectangle.Intersect(iconRect, viewportRect) : iconRect;
						PaintErrorIcon(graphics, iconPaintRect.X, iconPaintRect.Y, iconPaintRect.Width, iconPaintRect.Height, errorText, errorBounds, null, sheet, context.Alignment, context.VerticalAlignment);
					}
					cellX = context.MaxWidth;
					cellWidth = context.Indent;
					if (!context.IsWrapped)
					{
						// Grid lines are skipped when printing without ShowGrid.
						if (!printing || sheet.PrintInfo.ShowGrid)
						{
							PaintCellWithGroupIndent(graphics, cellX, context.MaxHeight, cellWidth, context.Baseline, context.Alignment, context.VerticalAlignment, groupIndent, false, sheet, groupGridLine, cellGridLine, context.CellAppearance, rightToLeft, (object)sheet.DataModel as IGroupSupport);
						}
					}
					// Rotation-aware borders use the border rectangle and the band offsets, with
					// the right inset dropped for band cells or whenever an offset is set. Other
					// borders use the plain cell rectangle, and wrapped cells draw no
					// rotation-aware border here.
					if (context.Border is IBorderRotationSupport)
					{
						if (!context.IsWrapped)
						{
							if (modelColumn == lastColumn)
							{
								if (rightToLeft)
								{
									firstOffset = 0;
								}
								else
								{
									secondOffset = 0;
								}
							}
							PaintBorder(graphics, context.RowSpan, context.ColumnSpan, context.TabIndex, context.Level, context.Border, insetLeft, (inBand || firstOffset != 0 || secondOffset != 0) ? 0 : insetRight, insetTop, firstOffset, secondOffset, rightToLeft, !context.IsWrapped || context.IsHovered, !context.IsWrapped || context.IsPressed, context.IsVisible, context.IsEnabled, !inBand, context.Rotation, context.Span, grayscale);
						}
					}
					else
					{
						PaintBorder(graphics, context.MaxWidth, context.MaxHeight, context.Indent, context.Baseline, context.Border, rightToLeft, grayscale, printing);
					}
					if (!context.IsWrapped)
					{
						if (showNotes)
						{
							Rectangle noteRect = new Rectangle(context.MaxWidth, context.MaxHeight, context.Indent, context.Baseline);
							noteRect = (context.IsHidden ? Rectangle.Intersect(noteRect, viewportRect) : noteRect);
							Rectangle noteContentRect = new Rectangle(context.Depth, context.Order, context.Indent, context.Baseline);
							noteContentRect = (context.IsHidden ? Rectangle.Intersect(noteContentRect, viewportRect) : noteContentRect);
							PaintNoteIndicator(graphics, noteRect.X, noteRect.Y, noteRect.Width, noteRect.Height, context.Alignment, context.VerticalAlignment, noteContentRect.X, noteContentRect.Y, noteContentRect.Width, noteContentRect.Height, sheet, context.BackColor, context.NotePosition, context.CellSize, null, segment, rowBand, context.DisplayText, context.LineCount, context.FirstLine, context.LastLine, insetLeft, insetTop, insetRight, marginLeft, marginTop, marginRight, rightToLeft, zoom, context.TextWidth, context.TextHeight, inViewport, rowViewport, columnViewport);
						}
						// Filter buttons are drawn only on screen and only without enhanced
						// borders.
						if (!printing && !spreadControl.UsesEnhancedBorders())
						{
							PaintFilterButton(graphics, context.MaxWidth, context.MaxHeight, context.Indent, context.Baseline, context.Alignment, context.VerticalAlignment, rowViewport, columnViewport, context.Depth, context.Order, context.Priority, context.Stage, sheet, context.IsReadOnly, context.CellAppearance);
						}
						GetGroupIndentOffsets(ref cellX, ref cellWidth, inViewport, (object)sheet.DataModel as IGroupSupport, context.VerticalAlignment, groupIndent, context.Alignment, false, sheet);
						PaintFocusIndicator(graphics, context.MaxWidth, context.MaxHeight, context.Indent, context.Baseline, rightToLeft, context.Alignment, context.VerticalAlignment, inViewport, rowViewport, columnViewport, null, segment, rowBand, focusLeft, focusTop, focusRight, focusBottom);
					}
				}
			}
			// Grid lines and borders for parts starting after endColumn, continuing from the entry
			// where the before-range border pass stopped.
			if (hasSpanBands)
			{
				for (; entryIndex < spanEntries.Count; entryIndex++)
				{
					ColumnSpanEntry<ColumnSpanLayout> entry = spanEntries[entryIndex];
					if (entry.SpanEnd > endColumn && entry.FirstColumn <= endColumn)
					{
						spanLayout = entry.Layout;
						for (int part = 0; part < spanLayout.Count - 1; part++)
						{
							int partStart = spanLayout.Starts[part];
							if (partStart > endColumn)
							{
								int firstBound = spanLayout.Ends[part];
								int secondBound = spanLayout.Ends[part + 1];
								if (firstBound <= endColumn || secondBound <= endColumn)
								{
									int bandColumn = startColumn;
									segment = ComputeSpanBand(spanLayout, part, columns, firstBound, secondBound, partStart, sheet, zoom, startColumn, endColumn, ref bandColumn, rightToLeft);
									int firstOffset = rightToLeft ? spanLayout.Offsets[part + 1] : spanLayout.Offsets[part];
									int secondOffset = rightToLeft ? spanLayout.Offsets[part] : spanLayout.Offsets[part + 1];
									CellPaintContext context = (CellPaintContext)contexts[bandColumn];
									if (context != null)
									{
										PaintCellWithGroupIndent(graphics, context.MaxWidth, context.MaxHeight, context.Indent, context.Baseline, context.Alignment, context.VerticalAlignment, groupIndent, false, sheet, groupGridLine, new GridLine(GridLineType.None), context.CellAppearance, rightToLeft, (object)sheet.DataModel as IGroupSupport);
										if (bandColumn == lastColumn)
										{
											if (rightToLeft)
											{
												firstOffset = 0;
											}
											else
											{
												secondOffset = 0;
											}
										}
										PaintBorder(graphics, context.RowSpan, context.ColumnSpan, context.TabIndex, context.Level, context.Border, insetLeft, 0, insetTop, firstOffset, secondOffset, rightToLeft, !context.IsWrapped || context.IsHovered, !context.IsWrapped || context.IsPressed, context.IsVisible, context.IsEnabled, false, context.Rotation, context.Span, grayscale);
									}
								}
							}
						}
					}
				}
			}
			// The last segment band's border is painted when its column lies after the painted
			// range.
			if (hasSegmentBands)
			{
				ColumnSpanEntry<ColumnSegmentLayout> lastEntry = segmentEntries[segmentEntries.Count - 1];
				ColumnSegmentLayout lastLayout = lastEntry.Layout;
				int lastBandColumn = lastLayout.Index;
				if (lastBandColumn > endColumn)
				{
					CellPaintContext context = (CellPaintContext)contexts[lastBandColumn];
					if (context != null)
					{
						PaintBorder(graphics, context.RowSpan, context.ColumnSpan, context.TabIndex, context.Level, context.Border, insetLeft, 0, insetTop, context.OffsetX, context.OffsetY, rightToLeft, !context.IsWrapped || context.IsHovered, !context.IsWrapped || context.IsPressed, context.IsVisible, context.IsEnabled, true, context.Rotation, context.Span, grayscale);
					}
				}
			}
			// Spanned pass: each spanned cell is painted in one go. Background, effects,
			// sparkline, content, error icon and grid line are drawn under a clip to its segment.
			// The border follows without the clip, then notes, filter button and focus under the
			// clip again.
			count = spannedColumns.Count;
			for (int spanned = 0; spanned < count; spanned++)
			{
				segment = columns[spannedColumns[spanned]];
				int modelColumn = segment.Index;
				CellPaintContext context = (CellPaintContext)contexts[modelColumn];
				if (context == null)
				{
					continue;
				}
				GraphicsState savedState = null;
				savedState = graphics.Save();
				// The clip is the segment widened by TextIndent on the near side and PaddingLeft
				// on the far side, and raised by PaddingTop. For example, a segment at x 100 and
				// 60 wide, with TextIndent 1 and PaddingLeft 1, clips from x 99 and is 62 wide.
				graphics.IntersectClip(new Rectangle(segment.Start - context.TextIndent, rowBand.Start - context.PaddingTop, segment.Width + context.TextIndent + context.PaddingLeft, rowBand.Count + context.PaddingTop));
				Rectangle backRect = context.IsHidden ? Rectangle.Intersect(context.ClipBounds, viewportRect) : context.ClipBounds;
				IRenderer contextRenderer = context.Renderer;
				PaintCellBackground(painter, context.Context, contextRenderer, context.IsReadOnly, paintSelection, context.IsLocked, selectionStyle, context.CellAppearance, spread, hasFocus, zoom, 0, 0, 0, 0, backRect, null, ref context.ConditionalResult);
				RectangleF effectBounds = RectangleF.Empty;
				ITextOrientationSupport2 orientationSupport = contextRenderer as ITextOrientationSupport2;
				if (orientationSupport != null)
				{
					float effectZoom = zoom;
					if (orientationSupport is UniversalCellType)
					{
						effectZoom = zoom / OwnerScaleDimension;
					}
					Rectangle effectRect = context.IsHidden ? Rectangle.Intersect(context.CellBounds, viewportRect) : context.CellBounds;
					orientationSupport.PaintEnhancedConditionalFormat(graphics, effectRect, context.CellAppearance, context.Context, context.IsMerged, context.IsReadOnly, effectZoom, context.ExtraSettings, ref effectBounds, false);
				}
				int sparklineWidth = (context.RenderContext != null && context.RenderContext.Mode == 0) ? context.RenderContext.ViewColumnCount : segment.Width;
				PaintSparkline(painter, graphics, context.MaxWidth, context.MaxHeight, sparklineWidth, context.Baseline, sheet, context.Row, context.Column, grayscale);
				bool hasParent = false;
				// A context linked through Parent2 is the second of two stacked entries. The first
				// entry's content is painted before the second's, so the second draws on top.
				if (context.Parent2 != null)
				{
					hasParent = true;
					CellPaintContext parent = context.Parent2;
					Rectangle parentRect = parent.IsHidden ? Rectangle.Intersect(parent.ContentBounds, viewportRect) : parent.ContentBounds;
					IRenderer parentRenderer = parent.Renderer;
					if (parentRenderer is IParseFormatSupport)
					{
						((IParseFormatSupport)parentRenderer).SetParseFormat(parent.Row, parent.Column, parent.Note, parent.Formatter);
					}
					PaintCellContent(painter, parentRenderer, paintSelection, selectionStyle, spread, hasFocus, 0, 0, parentRect, rightToLeft, printing, parent);
				}
				Rectangle contentRect = context.IsHidden ? Rectangle.Intersect(context.ContentBounds, viewportRect) : context.ContentBounds;
				if (contextRenderer is IParseFormatSupport)
				{
					((IParseFormatSupport)contextRenderer).SetParseFormat(context.Row, context.Column, context.Note, context.Formatter);
				}
				PaintCellContent(painter, contextRenderer, paintSelection, selectionStyle, spread, hasFocus, 0, 0, contentRect, rightToLeft, printing, context);
				if (showErrors && context.IsClipped)
				{
					string errorText = string.Empty;
					Rectangle errorBounds = Rectangle.Empty;
					ComputeErrorIconBounds(graphics, segment, rowBand, null, marginLeft, marginTop, marginRight, insetLeft, insetTop, insetRight, context.LineCount, context.FirstLine, context.LastLine, zoom, context.Depth, context.Order, context.Priority, context.Stage, sheet, context.Alignment, context.VerticalAlignment, context.TextWidth, context.TextHeight, context.CellType, context.CellAppearance, ref errorText, ref errorBounds, context.IsHidden, viewportRect);
					Rectangle iconRect = new Rectangle(context.Depth, context.Order, context.Priority, context.Stage);
					Rectangle iconPaintRect = context.IsHidden ? Rectangle.Intersect(iconRect, viewportRect) : iconRect;
					PaintErrorIcon(graphics, iconPaintRect.X, iconPaintRect.Y, iconPaintRect.Width, iconPaintRect.Height, errorText, errorBounds, null, sheet, context.Alignment, context.VerticalAlignment);
				}
				cellX = context.MaxWidth;
				cellWidth = context.Indent;
				// Spanned cells get no regular grid line; only the group grid line is passed.
				GridLine cellGridLine = new GridLine(GridLineType.None);
				if (!printing || sheet.PrintInfo.ShowGrid)
				{
					PaintCellWithGroupIndent(graphics, cellX, context.MaxHeight, cellWidth, context.Baseline, context.Alignment, context.VerticalAlignment, groupIndent, false, sheet, groupGridLine, cellGridLine, context.CellAppearance, rightToLeft, (object)sheet.DataModel as IGroupSupport);
				}
				// The border is drawn after the state is restored, so the segment clip does not
				// cut it.
				graphics.Restore(savedState);
				int firstOffset = context.OffsetX;
				int secondOffset = context.OffsetY;
				if (modelColumn == lastColumn)
				{
					if (rightToLeft)
					{
						firstOffset = 0;
					}
					else
					{
						secondOffset = 0;
					}
				}
				PaintBorder(graphics, context.RowSpan, context.ColumnSpan, context.TabIndex, context.Level, context.Border, insetLeft, insetRight, insetTop, firstOffset, secondOffset, rightToLeft, !context.IsWrapped || context.IsHovered, !context.IsWrapped || context.IsPressed, context.IsVisible, context.IsEnabled, true, context.Rotation, context.Span, grayscale);
				savedState = graphics.Save();
				graphics.IntersectClip(new Rectangle(segment.Start - context.TextIndent, rowBand.Start - context.PaddingTop, segment.Width + context.TextIndent + context.PaddingLeft, rowBand.Count + context.PaddingTop));
				if (showNotes)
				{
					Rectangle noteRect = new Rectangle(context.MaxWidth, context.MaxHeight, context.Indent, context.Baseline);
					noteRect = (context.IsHidden ? Rectangle.Intersect(noteRect, viewportRect) : noteRect);
					Rectangle noteContentRect = new Rectangle(context.Depth, context.Order, context.Indent, context.Baseline);
					noteContentRect = (context.IsHidden ? Rectangle.Intersect(noteContentRect, viewportRect) : noteContentRect);
					// The render span is passed to the note indicator only for a cell that has a
					// parent entry.
					CellSpanInfo noteSpan = hasParent ? context.RenderContext : null;
					PaintNoteIndicator(graphics, noteRect.X, noteRect.Y, noteRect.Width, noteRect.Height, context.Alignment, context.VerticalAlignment, noteContentRect.X, noteContentRect.Y, noteContentRect.Width, noteContentRect.Height, sheet, context.BackColor, context.NotePosition, context.CellSize, noteSpan, segment, rowBand, context.DisplayText, context.LineCount, context.FirstLine, context.LastLine, insetLeft, insetTop, insetRight, marginLeft, marginTop, marginRight, rightToLeft, zoom, context.TextWidth, context.TextHeight, inViewport, rowViewport, columnViewport);
				}
				if (!printing && !spreadControl.UsesEnhancedBorders())
				{
					PaintFilterButton(graphics, context.MaxWidth, context.MaxHeight, context.Indent, context.Baseline, context.Alignment, context.VerticalAlignment, rowViewport, columnViewport, context.Depth, context.Order, context.Priority, context.Stage, sheet, context.IsReadOnly, context.CellAppearance);
				}
				GetGroupIndentOffsets(ref cellX, ref cellWidth, inViewport, (object)sheet.DataModel as IGroupSupport, context.VerticalAlignment, groupIndent, context.Alignment, false, sheet);
				int focusX = context.MaxWidth;
				int focusY = context.MaxHeight;
				int focusWidth = context.Indent;
				int focusHeight = context.Baseline;
				int focusColumn = context.VerticalAlignment;
				// For a dirty context whose render span is not Mode 0, the focus indicator uses
				// the segment and row band rectangle and the model column instead of the stored
				// cell rectangle.
				if (context.IsDirty && context.RenderContext.Mode != 0)
				{
					focusX = segment.Start;
					focusY = rowBand.Start;
					focusWidth = segment.Width;
					focusHeight = rowBand.Count;
					focusColumn = modelColumn;
				}
				PaintFocusIndicator(graphics, focusX, focusY, focusWidth, focusHeight, rightToLeft, context.Alignment, focusColumn, inViewport, rowViewport, columnViewport, null, segment, rowBand, focusLeft, focusTop, focusRight, focusBottom);
				graphics.Restore(savedState);
			}
		}
	}
}
