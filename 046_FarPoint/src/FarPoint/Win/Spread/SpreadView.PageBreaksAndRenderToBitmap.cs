/*
 * Provides the page-break, clipping and cell-painting helpers a SpreadView uses while printing or
 * drawing, and renders a cell range with optional headers into a Bitmap. While printing, the
 * page-break finders and GetPrintCellRange read the current page from PrintInfo.printSession and
 * trim a merged span to the painter's row and column layouts, which SetRenderContext fills for
 * each sheet part. PaintUniversalCell saves the Graphics clip, narrows it for background and then
 * content, and restores it at the end. RenderToBitmap builds a temporary SpreadView, sizes and
 * zooms it to the requested bitmap, paints cells, borders and headers into a GDI DIB section, and
 * copies the result into a managed Bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Returns the segment just before the first one, scanning forward from the given segment,
        /// whose Index is at or past the current page's StartColumn. If the given segment already
        /// lies at or past that column, or no later segment reaches it, the layout's last segment
        /// is returned. Example: indexes 3, 4, 5, 6 with StartColumn 5, starting at 3, give the
        /// segment with Index 4.
        /// </summary>
        private ColumnSegment FindRowPageBreak(SpreadCellPainter painter, ColumnSegment segment)
        {
            SheetView sheetView = painter.SourceSheetView;
            ListItem page = sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex];
            ColumnSegmentList segments = painter.ColumnLayout;
            ColumnSegment result = segments[segments.Count - 1];
            int pageBreak = page.StartColumn;
            if (segment.Index < pageBreak)
            {
                int startIndex = segments.IndexOf(segment);
                for (int index = startIndex; index < segments.Count; index++)
                {
                    if (segments[index].Index >= pageBreak)
                    {
                        // The segment at startIndex itself lies before the break, so a match can
                        // only occur at a later position and index - 1 stays within the list.
                        result = segments[index - 1];
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same scan as FindRowPageBreak over the painter's row bands, comparing each band's Origin
        /// with the current page's StartRow; the layout's last band is the fallback when the given
        /// band is already at or past that row or no later band reaches it.
        /// </summary>
        private BandRange FindColumnPageBreak(SpreadCellPainter painter, BandRange band)
        {
            SheetView sheetView = painter.SourceSheetView;
            ListItem page = sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex];
            RowSegmentList bands = painter.RowLayout;
            BandRange result = bands[bands.Count - 1];
            int pageBreak = page.StartRow;
            if (band.Origin < pageBreak)
            {
                int startIndex = bands.IndexOf(band);
                for (int index = startIndex; index < bands.Count; index++)
                {
                    if (bands[index].Origin >= pageBreak)
                    {
                        result = bands[index - 1];
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Trims a merged span's view rectangle to the part drawn on the current print page and
        /// reports the bands and segments that bound it. The first band and segment default to the
        /// layouts' first entries and move to the first entry at or past the page's start row or
        /// column when the span reaches that far; the last ones come from the two page-break
        /// finders, which both require the painter's layouts to be set.
        /// </summary>
        internal Rectangle GetPrintCellRange(SpreadCellPainter painter, CellSpanInfo span, BandRange band, ColumnSegment segment,
            out BandRange firstBand, out ColumnSegment firstSegment, out BandRange lastBand, out ColumnSegment lastSegment)
        {
            SheetView sheetView = painter.SourceSheetView;
            ListItem page = sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex];
            int columnBreak = page.StartColumn;
            int rowBreak = page.StartRow;
            RowSegmentList bands = painter.RowLayout;
            ColumnSegmentList segments = painter.ColumnLayout;
            firstBand = bands[0];
            firstSegment = segments[0];
            // Only a span whose LastColumn reaches the page's StartRow moves firstBand off the
            // layout's first band; otherwise bands[0] is kept.
            if (span.LastColumn >= rowBreak)
            {
                for (int index = 0; index < bands.Count; index++)
                {
                    if (bands[index].Origin >= rowBreak)
                    {
                        firstBand = bands[index];
                        break;
                    }
                }
            }
            lastBand = FindColumnPageBreak(painter, band);
            // Likewise, firstSegment moves to the first segment at or past StartColumn only when
            // the span's LastRow reaches that column.
            if (span.LastRow >= columnBreak)
            {
                for (int index = 0; index < segments.Count; index++)
                {
                    if (segments[index].Index >= columnBreak)
                    {
                        firstSegment = segments[index];
                        break;
                    }
                }
            }
            lastSegment = FindRowPageBreak(painter, segment);
            int left = span.ViewColumn;
            int top = span.ViewRow;
            int right = span.ViewLastColumn;
            int bottom = span.ViewLastRow;
            // Each edge keeps the span's own view coordinate unless the span runs past the
            // matching page edge, in which case that layout edge is used, so a span wholly inside
            // the page is unchanged.
            if (span.Row < firstSegment.Index)
                left = firstSegment.Start;
            if (span.Column < firstBand.Origin)
                top = firstBand.Start;
            if (span.LastRow > lastSegment.Index)
                right = lastSegment.End;
            if (span.LastColumn > lastBand.Origin)
                bottom = lastBand.StartPlusCount;
            // With enhanced borders the rectangle grows one pixel up, and in left-to-right layout
            // one pixel left too. Example: left 10, top 20, right 50, bottom 40 gives (9, 19, 41,
            // 21) left-to-right, (10, 19, 40, 21) right-to-left, and (10, 20, 40, 20) without
            // enhanced borders.
            if (spreadControl.UsesEnhancedBorders())
            {
                if (IsRightToLeftLayout())
                    return new Rectangle(left, top - 1, right - left, bottom - top + 1);
                return new Rectangle(left - 1, top - 1, right - left + 1, bottom - top + 1);
            }
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Narrows the current clip to the page's print area, pulled in to the given bounds on each
        /// side flagged in sides: bit 8 moves the bottom to bounds.Bottom, bit 1 moves the left
        /// edge to bounds.X while keeping the right edge, and bit 4 moves the right edge to
        /// bounds.Right. Bit 1 runs before bit 4 so the right edge is measured from the moved X.
        /// IntersectClip keeps any clip already set.
        /// </summary>
        private void ClipToBorderSides(Graphics graphics, int sides, RectangleF bounds)
        {
            RectangleF clip = spreadControl.PageState.PrintArea;
            if ((sides & 8) != 0)
                clip.Height = bounds.Bottom - clip.Y;
            if ((sides & 1) != 0)
            {
                clip.Width -= bounds.X - clip.X;
                clip.X = bounds.X;
            }
            if ((sides & 4) != 0)
                clip.Width = bounds.Right - clip.X;
            graphics.IntersectClip(clip);
        }

        /// <summary>
        /// Gives a one-pixel allowance for each header hidden on the printout, and zero for both
        /// whenever PrintInfo clips the outline border or shows a border. A header counts as hidden
        /// when its print setting is Hide, or Inherit while the sheet's header is not Visible;
        /// &amp;&amp; binds tighter than ||, so Inherit with a visible header yields zero.
        /// </summary>
        private void GetHiddenHeaderSizes(SheetView sheetView, out int rowHeaderSize, out int columnHeaderSize)
        {
            if (!sheetView.PrintInfo.OutlineBorderClipped && !sheetView.PrintInfo.ShowBorder)
            {
                if (sheetView.PrintInfo.ShowRowHeader == PrintHeader.Hide || sheetView.PrintInfo.ShowRowHeader == PrintHeader.Inherit && !sheetView.RowHeader.Visible)
                    rowHeaderSize = 1;
                else
                    rowHeaderSize = 0;
                if (sheetView.PrintInfo.ShowColumnHeader == PrintHeader.Hide || sheetView.PrintInfo.ShowColumnHeader == PrintHeader.Inherit && !sheetView.ColumnHeader.Visible)
                {
                    columnHeaderSize = 1;
                    return;
                }
                columnHeaderSize = 0;
                return;
            }
            rowHeaderSize = 0;
            columnHeaderSize = 0;
        }

        /// <summary>
        /// Computes the rectangle enclosing the printed cells plus the border and any hidden-header
        /// allowance from GetHiddenHeaderSizes. In right-to-left layout the last segment supplies
        /// the left edge and the first segment the right edge. Example: first segment Start 100,
        /// hidden row header allowance 1 and border width 1 give left 98.
        /// </summary>
        private RectangleF GetPrintContentBounds(SpreadCellPainter painter, SheetView sheetView, int borderWidth)
        {
            // A border width of -1 is counted as one pixel.
            if (borderWidth == -1)
                borderWidth = 1;
            int rowHeaderSize, columnHeaderSize;
            GetHiddenHeaderSizes(sheetView, out rowHeaderSize, out columnHeaderSize);
            BandRange firstBand = painter.RowLayout.GetFirst();
            BandRange lastBand = painter.RowLayout.GetLast();
            ColumnSegment firstSegment = painter.ColumnLayout.GetFirst();
            ColumnSegment lastSegment = painter.ColumnLayout.GetLast();
            float left, right;
            if (IsRightToLeftLayout())
            {
                left = lastSegment.Start;
                right = firstSegment.End;
            }
            else
            {
                left = firstSegment.Start;
                right = lastSegment.End;
            }
            left -= rowHeaderSize + borderWidth;
            float top = firstBand.Start - columnHeaderSize - borderWidth;
            // Right and bottom are capped at PrintableBounds, so content past the printable area
            // is not included.
            right = Math.Min(right, sheetView.PrintInfo.PrintableBounds.Right);
            // The last band's trailing space is added only while the preview row is visible.
            float bottom = Math.Min((float)(lastBand.StartPlusCount + (sheetView.PreviewRowInfo.Visible ? lastBand.Trailing : 0)), sheetView.PrintInfo.PrintableBounds.Bottom);
            return new RectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Replaces the alpha of the conditional-format fill colors with PrintInfo.Opacity, after
        /// converting them to ARGB through the workbook set's ColorManager. A Solid fill changes
        /// only its pattern color and keeps the background color as stored; any other pattern
        /// changes both colors. Automatic and None fills are left unchanged.
        /// </summary>
        private static void ApplyOpacityToFill(ref GrapeCity.Spreadsheet.CfExecutedResult result, SheetView sheetView, SpreadView view)
        {
            int opacity = sheetView.PrintInfo.Opacity;
            GrapeCity.Spreadsheet.Workbook workbook = view.spreadControl.Workbook;
            GrapeCity.Spreadsheet.Fill fill = result.Format.Fill;
            GrapeCity.Spreadsheet.ColorManager colorManager = ((GrapeCity.Spreadsheet.WorkbookBase)workbook).WorkbookSet.ColorManager;
            GrapeCity.Spreadsheet.PatternType pattern = result.Format.Fill.PatternType;
            if (pattern != GrapeCity.Spreadsheet.PatternType.Automatic && pattern != GrapeCity.Spreadsheet.PatternType.None)
            {
                if (pattern == GrapeCity.Spreadsheet.PatternType.Solid)
                {
                    GrapeCity.Spreadsheet.Color solidColor = colorManager.ToArgbColor(workbook, fill.PatternColor);
                    result.Format.Fill = new GrapeCity.Spreadsheet.Fill(fill.PatternType, GrapeCity.Spreadsheet.Color.FromArgb(opacity, solidColor.R, solidColor.G, solidColor.B), fill.BackgroundColor);
                    return;
                }
                GrapeCity.Spreadsheet.Color patternColor = colorManager.ToArgbColor(workbook, fill.PatternColor);
                GrapeCity.Spreadsheet.Color backgroundColor = colorManager.ToArgbColor(workbook, fill.BackgroundColor);
                result.Format.Fill = new GrapeCity.Spreadsheet.Fill(fill.PatternType,
                    GrapeCity.Spreadsheet.Color.FromArgb(opacity, patternColor.R, patternColor.G, patternColor.B),
                    GrapeCity.Spreadsheet.Color.FromArgb(opacity, backgroundColor.R, backgroundColor.G, backgroundColor.B));
            }
        }

        /// <summary>
        /// Paints one cell's background and content with separate clips and restores the caller's
        /// clip before returning. The background rectangle clip stays in effect while painting the
        /// background; content is clipped to contentRect. Centered text, horizontal Center or
        /// CenterContinuous, is laid out against the painter's overflow bounds so it can spread
        /// over neighboring cells.
        /// </summary>
        internal static void PaintUniversalCell(SpreadCellPainter painter, SpreadView view, FarPoint.Win.Spread.CellType.IUniversalCellType cellType,
            Rectangle contentRect, Rectangle backgroundRect, GraphicsPath path, ref GrapeCity.Spreadsheet.CfExecutedResult result, object value)
        {
            Graphics graphics = painter.Graphics;
            Region oldClip = graphics.Clip;
            bool hasBackground = !backgroundRect.IsEmpty;
            // An empty backgroundRect skips both the background clip and the background painting.
            if (hasBackground)
                graphics.SetClip(backgroundRect, CombineMode.Intersect);
            SheetView sheetView = painter.SourceSheetView;
            // When printing with an opacity other than 255, the fill colors in result are changed
            // before the background is painted, and the changed format is what the caller sees
            // afterwards through the ref parameter.
            if (painter.IsPrinting && sheetView.PrintInfo.Opacity != 255)
                ApplyOpacityToFill(ref result, sheetView, view);
            if (hasBackground)
                cellType.PaintBackground(painter, backgroundRect, path, value, ref result);
            if (!contentRect.IsEmpty)
            {
                // Set when the centered branch has already set the content clip, so the generic
                // clip reset below is skipped.
                bool centeredOverflow = false;
                GrapeCity.Spreadsheet.Alignment alignment = result.Format.Alignment;
                if (alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.HAlignment))
                {
                    GrapeCity.Spreadsheet.HorizontalAlignment horizontal = alignment.HAlignment;
                    if (horizontal == GrapeCity.Spreadsheet.HorizontalAlignment.Center || horizontal == GrapeCity.Spreadsheet.HorizontalAlignment.CenterContinuous)
                    {
                        centeredOverflow = true;
                        // With enhanced borders the background clip is dropped first, so centered
                        // content is clipped by contentRect alone; otherwise both clips stay
                        // intersected.
                        if (view.spreadControl.UsesEnhancedBorders())
                            graphics.Clip = oldClip;
                        graphics.SetClip(contentRect, CombineMode.Intersect);
                        Rectangle cellBounds;
                        // The overflow range stored on the painter gives the bounds centered text
                        // is measured against; an OverflowStartColumn of -1 takes GetCellBounds
                        // with the start row and OverflowEndRow instead of a range.
                        int startRow = painter.OverflowStartRow;
                        int startColumn = painter.OverflowStartColumn;
                        if (startColumn == -1)
                            cellBounds = painter.GetCellBounds(view, startRow, painter.OverflowEndRow);
                        else
                            cellBounds = painter.GetRangeBounds(view, startRow, startColumn, startRow, painter.OverflowEndColumn);
                        int row = painter.Row;
                        int column = painter.Column;
                        // When ShouldSkipDecoration holds, the content rectangle is stretched left
                        // to the overflow bounds' X while its right edge stays put.
                        if (((FarPoint.Win.Spread.CellType.UniversalCellType)cellType).ShouldSkipDecoration(painter, row, column, ref result))
                        {
                            int right = contentRect.Right;
                            contentRect.X = cellBounds.X;
                            contentRect.Width = right - cellBounds.X;
                        }
                        else
                        {
                            // Otherwise the rectangle is made symmetric about the overflow bounds'
                            // center, wide enough to cover the original rectangle. Example: bounds
                            // X 100, Width 60 gives center 130; content X 110, Right 170 gives
                            // halfWidth max(20, 40) = 40, so X 90 and Width 80. The clip set above
                            // still limits drawing to the original contentRect.
                            int center = cellBounds.X + cellBounds.Width / 2;
                            int halfWidth = Math.Max(center - contentRect.X, contentRect.Right - center);
                            contentRect.X = center - halfWidth;
                            contentRect.Width = halfWidth * 2;
                        }
                    }
                }
                if (!centeredOverflow)
                {
                    // Non-centered content drops the background clip and is clipped by contentRect
                    // alone.
                    graphics.Clip = oldClip;
                    graphics.SetClip(contentRect, CombineMode.Intersect);
                }
                cellType.PaintContent(painter, contentRect, value, ref result);
            }
            graphics.Clip = oldClip;
        }

        /// <summary>
        /// Replaces a cell's value with its formula text when formulas are shown or when the cell
        /// is the active cell during the Step2.Stage1 edit state, and returns true. Returns false,
        /// leaving format and value untouched, when neither holds or the cell has no expression.
        /// </summary>
        internal bool TryGetFormulaDisplay(SheetView sheetView, int row, int column, bool showFormulas, ref GrapeCity.Spreadsheet.StyleFormat format, ref object value)
        {
            bool isActiveCell = false;
            if (spreadControl.EditState == Step2.Stage1)
            {
                // The active cell is held as view indexes, so both are converted to model indexes
                // before comparing with row and column.
                int modelIndex = sheetView.GetModelRowFromViewRow(sheetView.ActiveRowIndex);
                if (modelIndex == row)
                {
                    modelIndex = sheetView.GetModelColumnFromViewColumn(sheetView.ActiveColumnIndex);
                    if (modelIndex == column)
                        isActiveCell = true;
                }
            }
            // The non-short-circuit | is harmless here because both operands are already computed
            // booleans.
            if (showFormulas | isActiveCell)
            {
                GrapeCity.Spreadsheet.Worksheet worksheet = sheetView.Worksheet;
                bool isArrayMember;
                GrapeCity.CalcEngine.Expression expression = worksheet.GetExpression2(row, column, out isArrayMember);
                if (!ReferenceEquals(expression, null))
                {
                    if (isArrayMember)
                    {
                        // An array member shows "=" only in the active cell and nothing elsewhere.
                        value = isActiveCell ? "=" : null;
                    }
                    else
                    {
                        // The edited alignment is written back to format so the formula text is
                        // laid out bottom-aligned, General horizontally, with no rotation and no
                        // indent.
                        GrapeCity.Spreadsheet.Alignment alignment = format.Alignment;
                        alignment.VAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Bottom;
                        alignment.HAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.General;
                        alignment.TextRotation = 0;
                        alignment.Indent = 0;
                        format.Alignment = alignment;
                        // The boolean argument asks for A1-style text when the calculation
                        // engine's reference style is A1.
                        value = "=" + worksheet.GetFormula(row, column, expression, worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1);
                    }
                    // General number format is set in both branches so the text value is not
                    // passed through the cell's number format.
                    format.NumberFormat = GrapeCity.Spreadsheet.NumberFormat.General;
                    return true;
                }
            }
            return false;
        }

        private object CreateRichValueWrapper(GrapeCity.CalcEngine.IRichValue richValue, string text)
        {
            return new RichValueWrapper(richValue, text);
        }

        /// <summary>
        /// Measures the drawing distance between two anchors at the given scale and adds the
        /// heights and width of whichever header parts subTypes selects. When the worksheet
        /// displays formulas, the first scale argument passed to GetDistance is doubled. Parts not
        /// selected contribute zero, so subTypes 0 returns the bare cell distances. Reads
        /// lastSheetView rather than a parameter.
        /// </summary>
        private void GetDrawingDistances(ref GrapeCity.Spreadsheet.Drawing.AnchorPoint start, ref GrapeCity.Spreadsheet.Drawing.AnchorPoint end, float scale, GrapeCity.Spreadsheet.WorksheetSubType subTypes,
            out int columnHeaderHeight, out int columnFooterHeight, out int rowHeaderWidth, out double width, out double height)
        {
            SheetView sheetView = lastSheetView;

            var workSheet = sheetView.Worksheet;
            var drawing = workSheet.Drawing;
            int viewScale = workSheet.View.DisplayFormulas ? 2 : 1;
            double distance, distanceY;
            drawing.GetDistance(ref start, ref end, out distance, out distanceY, scale * viewScale, scale);
            columnHeaderHeight = (subTypes & GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader) != 0 ? GetRowPanes(true).Span : 0;
            columnFooterHeight = (subTypes & GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter) != 0 ? GetRowResizePanes(true).Span : 0;
            rowHeaderWidth = (subTypes & GrapeCity.Spreadsheet.WorksheetSubType.RowHeader) != 0 ? GetColumnPanes().Span : 0;
            width = distance + rowHeaderWidth;
            height = distanceY + columnHeaderHeight + columnFooterHeight;
        }

        /// <summary>
        /// Fills header background rectangles with the skin's colors: column header areas, the band
        /// selected by the ColumnFooter bit, and row header areas when the RowHeader bit is set.
        /// Does nothing while headerPaintingDisabled is set. The Skin property falls back to
        /// ActiveSkin when null.
        /// </summary>
        internal void PaintHeaderBackgrounds(Graphics graphics, GrapeCity.Spreadsheet.WorksheetSubType subTypes)
        {
            SpreadSkin skin = Owner.Skin ?? Owner.ActiveSkin;

            GridLayout2 viewInfo = GetViewportLayout(true);

            RowSegmentList columns = GetRowPanes(true);
            // Empty pane lists are treated as null so the loop tests one condition per area.
            if (columns.Count == 0) columns = null;
            RowSegmentList rows = GetRowResizePanes(true);
            if (rows.Count == 0) rows = null;

            Brush bg = null, bg2 = null;
            ColumnSegmentList rinfos;
            bool visCH = (subTypes & GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader) != 0;
            bool visRH = (subTypes & GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter) != 0;

            if (!headerPaintingDisabled)
            {
                // Pane indexes run from -1 through ColumnCount inclusive; panes with no column
                // segments are skipped for the column header fill.
                for (int i = -1; i <= viewInfo.ColumnCount; i++)
                {
                    rinfos = GetColumnPane(i, true);
                    if (visCH && (rinfos.Count > 0) && columns != null)
                    {
                        Rectangle r = new Rectangle(GetColumnPaneXOffset(i), GetRowHeaderTotalWidth(), GetColumnPaneWidth(i), GetColumnHeaderHeight());
                        // Each brush is created on first use and shared by every pane, then
                        // disposed once after the loop.
                        if (bg == null)
                        {
                            Color skinBackColor = skin.GetHeaderBackColor();
                            bg = new SolidBrush(skinBackColor);
                        }
                        graphics.FillRectangle(bg, r);
                    }
                    if (visRH && rows != null)
                    {
                        Rectangle r = new Rectangle(GetColumnPaneX(i), GetColumnHeaderBandWidth(), GetColumnPaneWidthAt(i), GetColumnHeaderTotalHeight());
                        if (bg2 == null)
                        {
                            Color skinBackColor = skin.GetColumnFooterBackColor();
                            bg2 = new SolidBrush(skinBackColor);
                        }
                        graphics.FillRectangle(bg2, r);
                    }
                }
                if (bg != null) bg.Dispose();
                if (bg2 != null) bg2.Dispose();
                // bg is reset to null so the row header loop creates a fresh brush instead of
                // reusing the disposed one.
                bg = null;

                if ((subTypes & GrapeCity.Spreadsheet.WorksheetSubType.RowHeader) != 0)
                {
                    rinfos = GetColumnPanes();
                    if (rinfos.Count > 0)
                    {
                        for (int i = -1; i <= viewInfo.RowCount; i++)
                        {
                            RowSegmentList cinfos = GetRowPane(i, true);
                            if (cinfos.Count > 0)
                            {
                                Rectangle r = new Rectangle(GetRowHeaderAreaHeight(), GetRowPaneYOffset(i), GetRowHeaderWidth(), GetRowPaneHeight(i));

                                if (bg == null)
                                {
                                    Color skinBackColor = skin.GetHeaderBackColor();
                                    bg = new SolidBrush(skinBackColor);
                                }
                                graphics.FillRectangle(bg, r);
                            }
                        }
                        if (bg != null) bg.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Renders the inclusive range row..lastRow by column..lastColumn, plus the header parts
        /// selected by subTypes, into a new Bitmap. A temporary SpreadView is measured, zoomed so
        /// the range fits the requested size, laid out, and painted into a 32-bit DIB section. A
        /// width or height of zero or less means size to content. With keepSize the result is
        /// stretched back to the requested size. Returns null when the memory DC or DIB section
        /// cannot be created.
        /// </summary>
        internal static Bitmap RenderToBitmap(SheetView sheetView, int row, int column, int lastRow, int lastColumn, int bitmapWidth, int bitmapHeight, bool keepSize = false, GrapeCity.Spreadsheet.WorksheetSubType subTypes = 0, bool paintSelection = true)
        {
            var book = sheetView.Worksheet;
            var drawing = book.Drawing;

            SpreadView view = new SpreadView(sheetView, row, column, lastRow, lastColumn, subTypes);
            view.ZoomFactor = sheetView.ZoomFactor;
            var views = sheetView.SpreadViews;
            // Trace state is copied from the sheet's first existing view, if there is one, so the
            // rendering shows the same traces.
            var parent = ((views == null) || (views.Count <= 0)) ? null : (SpreadView)(views[0]);
            parent?.CopyTraceStateTo(view);

            GrapeCity.Spreadsheet.Drawing.AnchorPoint start = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(row, 0, column, 0);
            // The end anchor sits at the start of the next row and column, so the last row and
            // column are included in the measured distance.
            GrapeCity.Spreadsheet.Drawing.AnchorPoint end = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(lastRow + 1, 0, lastColumn + 1, 0);

            float ratio = view.ScaleDimensionX;
            double width, height;
            int x, y, rowHeaderWidth;

            // x receives the column header height, y the column footer height.
            view.GetDrawingDistances(ref start, ref end, ratio, subTypes, out x, out y, out rowHeaderWidth, out width, out height);

            // When a column footer is included, one pixel is taken off the height, never going
            // below zero.
            if (y > 0) height = Math.Max(0, height - 1);

            // A size of zero or less becomes the measured size plus one, capped at 10000; a larger
            // request is capped at MaxBitmapDimension.
            if (bitmapWidth <= 0)
                bitmapWidth = (int)Math.Min(10000, width + 1);
            else if (bitmapWidth > MaxBitmapDimension)
                bitmapWidth = MaxBitmapDimension;

            if (bitmapHeight <= 0)
                bitmapHeight = (int)Math.Min(10000, height + 1);
            else if (bitmapHeight > MaxBitmapDimension)
                bitmapHeight = MaxBitmapDimension;

            // The size before zoom adjustment is kept so keepSize can stretch the final image back
            // to it.
            int requestedWidth = bitmapWidth;
            int requestedHeight = bitmapHeight;

            // The larger of the two fit ratios is used, so the range fills at least the requested
            // width and height. Example: width 199 with bitmapWidth 400 gives 399 / 199, about
            // 2.005. A size derived from whole-number measurements gives a ratio of 1.
            float viewScale = (float)Math.Max((bitmapWidth - 1) / width, (bitmapHeight - 1) / height);

            // For any ratio other than 1 the view's zoom is scaled, the range is measured again at
            // the new scale, and the bitmap is sized from that measurement, rounded half away from
            // zero and capped at 10000.
            if (viewScale != 1.0f)
            {
                view.ZoomFactor = viewScale * sheetView.ZoomFactor;
                viewScale *= ratio;
                view.GetDrawingDistances(ref start, ref end, viewScale, subTypes, out x, out y, out rowHeaderWidth, out width, out height);
                double right = Math.Round(width + 1f, MidpointRounding.AwayFromZero);
                double bottom = Math.Round(height + 1f, MidpointRounding.AwayFromZero);
                bitmapWidth = (int)Math.Min(10000, right);
                bitmapHeight = (int)Math.Min(10000, bottom);
            }
            else
            {
                // At ratio 1 the first measurement is reused, with one pixel added for the
                // one-pixel offset applied when drawing.
                viewScale = ratio;
                bitmapWidth = (int)width + 1;
                bitmapHeight = (int)height + 1;
            }
            view.SetViewBounds(0, 0, (int)width, (int)height);

            // Layout is suspended while the viewport's origin and preferred size are set, then
            // resumed once all four values are in place.
            view.LayoutSuspended = true;
            view.SetViewportLeftColumnCore(0, column, false, false, false);
            view.SetViewportTopRowInternal(0, row, false, false, false);
            // Viewport width excludes the row header width and the one-pixel offset; height
            // excludes the header and footer heights and the same offset.
            view.SetViewportPreferredWidth(0, bitmapWidth - rowHeaderWidth - 1);
            view.SetViewportPreferredHeight(0, bitmapHeight - (y + x) - 1);
            view.LayoutSuspended = false;

            Bitmap img = null;
            // A memory DC compatible with the screen is created from a temporary screen Graphics,
            // whose DC is released and which is disposed right away.
            var graphics = Graphics.FromHwndInternal(IntPtr.Zero);
            var dc = graphics.GetHdc();
            var hdc = NativeMethods2.CreateCompatibleDC(dc);
            graphics.ReleaseHdc(dc);
            graphics.Dispose();
            if (hdc != IntPtr.Zero)
            {
                bool rightToLeft = view.IsRightToLeftLayout();
                // A top-level 32-bit BI_RGB DIB section of the final bitmap size is the drawing
                // surface.
                NativeMethods2.BitmapInfo dibinfo = new NativeMethods2.BitmapInfo(bitmapWidth, bitmapHeight, 32, NativeMethods2.BitmapDefaults.BI_RGB);
                IntPtr pmap, bits;
                pmap = NativeMethods2.CreateDIBSection(hdc, dibinfo, 0, out bits, IntPtr.Zero, 0);
                if (pmap != IntPtr.Zero)
                {
                    // The DC's previous bitmap is kept so it can be selected back before the DIB
                    // is deleted.
                    IntPtr own_bmp = NativeMethods2.SelectObject(hdc, pmap);
                    graphics = Graphics.FromHdc(hdc);
                    // Drawing is offset by one pixel down, and one pixel right in left-to-right
                    // layout or one pixel left in right-to-left layout.
                    if (rightToLeft)
                    {
                        graphics.TranslateTransform(-1f, 1f);
                    }
                    else
                        graphics.TranslateTransform(1f, 1f);
                    GrapeCity.Spreadsheet.Win.SpreadWindowGraphics winGraph = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 0);
                    // PreserveTransform keeps the window graphics from replacing the translation
                    // set on graphics.
                    winGraph.PreserveTransform = true;

                    if (rightToLeft)
                    {
                        // In right-to-left layout the drawing is shifted so the viewport's right
                        // edge lands on the bitmap's right edge.
                        int left = view.GetViewportX(0);
                        int width_ = view.GetViewportWidth(0, true);
                        graphics.TranslateTransform(bitmapWidth - (left + width_), 0);
                    }
                    winGraph.IsViewPainting = true;
                    graphics.Clear(Color.White);

                    // The drawing layer's painting simulation is started here and stopped with the
                    // returned value after all parts are painted.
                    var drawTo = book.Drawing.StartPaintingSimulation();

                    SpreadCellPainter vp = new SpreadCellPainter(winGraph, graphics, sheetView, sheetView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false) { RightToLeft = rightToLeft, ActiveView = view };

                    var bordercollapse = view.borderCollapseMode == BorderCollapse.Enhanced;
                    GrapeCity.Spreadsheet.UI.BorderLayoutEngine ai = null, ae = null, af = null, ag = null;
                    float gclefLeft, gclefTop, gclefRight, gclefBottom;

                    // The cell clip starts below the column header and ends above the footer when
                    // those parts are included, and excludes the row header on the side it
                    // occupies; parts not included take the clip bounds' own edge.
                    bool visCH = (subTypes & GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader) != 0;
                    if (visCH)
                        gclefTop = view.GetRowHeaderTotalWidth() + view.GetColumnHeaderHeight();
                    else
                        gclefTop = graphics.ClipBounds.Y;
                    bool visRH = (subTypes & GrapeCity.Spreadsheet.WorksheetSubType.RowHeader) != 0;
                    if (visRH)
                    {
                        if (vp.RightToLeft)
                        {
                            gclefLeft = graphics.ClipBounds.X;
                            gclefRight = view.GetRowHeaderAreaHeight();
                        }
                        else
                        {
                            gclefLeft = view.GetRowHeaderAreaHeight() + view.GetRowHeaderWidth();
                            gclefRight = graphics.ClipBounds.Right;
                        }
                    }
                    else
                    {
                        gclefLeft = graphics.ClipBounds.X;
                        gclefRight = graphics.ClipBounds.Right;
                    }
                    bool visRF = (subTypes & GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter) != 0;
                    if (visRF)
                        gclefBottom = view.GetColumnHeaderBandWidth();
                    else
                        gclefBottom = graphics.ClipBounds.Bottom;
                    graphics.SetClip(new RectangleF(gclefLeft, gclefTop, gclefRight - gclefLeft, gclefBottom - gclefTop));
                    // Cells are painted first, inside the clip, at viewScale in both directions.
                    view.PaintCellAt(vp, 0, 0, viewScale, viewScale, paintSelection);

                    // With enhanced border collapse, sheet borders are painted by a separate
                    // border engine with gridlines off, using a render context for the cell area.
                    if (bordercollapse)
                    {
                        ag = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(sheetView.Worksheet, 1, false, sheetView.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                        ag.StartPainting();
                        ag.PaintGridlines = false;
                        view.SetRenderContext(vp, GrapeCity.Spreadsheet.WorksheetSubType.None, 0, 0, ag);
                        view.PaintHeaderRenderer(vp, false, paintSelection, false);
                        view.PaintSheet(vp, true, 0, 0, 0, 0, viewScale);
                    }

                    // The clip is removed so headers, footers and corners can paint outside the
                    // cell area.
                    graphics.ResetClip();
                    if (bordercollapse)
                        view.PaintHeaderBackgrounds(graphics, subTypes);

                    // paint column header
                    if (visCH)
                    {
                        // paint column header separators
                        if (bordercollapse)
                        {
                            RowSegmentList cinfos = view.GetRowPanes(true);
                            ColumnSegmentList rinfos = view.GetColumnPane(0, true);
                            if ((cinfos.Count > 0) && (rinfos.Count > 0))
                            {
                                // Each header part follows the same order: a border engine is
                                // started with gridlines on and painted before the header
                                // contents, then painted again with gridlines off after them. The
                                // engine is created only when both of its layouts have entries.
                                ai = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(sheetView.Worksheet.ColumnHeader, 1, false, sheetView.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                ai.StartPainting();
                                ai.PaintGridlines = true;
                                view.SetRenderContext(vp, GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader, 0, 0, ai);
                                view.PaintHeaderRenderer(vp, false, paintSelection, true);
                            }
                        }
                        view.PaintColumnHeaders(vp, 0);
                        if (ai != null)
                        {
                            ai.PaintGridlines = false;
                            view.PaintHeaderRenderer(vp, false, paintSelection, false);
                        }
                    }

                    // paint column footer
                    if (visRF)
                    {
                        if (bordercollapse)
                        {
                            ColumnSegmentList rinfos = view.GetColumnPane(0, true);
                            RowSegmentList cinfos = view.GetRowResizePanes(true);
                            if ((cinfos.Count > 0) && (rinfos.Count > 0))
                            {
                                ae = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(sheetView.Worksheet.ColumnFooter, 1, false, sheetView.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                ae.StartPainting();
                                ae.PaintGridlines = true;
                                view.SetRenderContext(vp, GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter, 0, 0, ae);
                                view.PaintHeaderRenderer(vp, false, paintSelection, true);
                            }
                        }
                        view.PaintColumnFooter(vp, 0, viewScale);
                        if (ae != null)
                        {
                            ae.PaintGridlines = false;
                            view.PaintHeaderRenderer(vp, false, paintSelection, false);
                        }
                    }

                    // paint row header
                    if (visRH)
                    {
                        // paint row header separators
                        if (bordercollapse)
                        {
                            RowSegmentList cinfos = view.GetRowPane(0, true);
                            ColumnSegmentList rinfos = view.GetColumnPanes();
                            if ((cinfos.Count > 0) && (rinfos.Count > 0))
                            {
                                af = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(sheetView.Worksheet.RowHeader, 1, false, sheetView.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                af.StartPainting();
                                af.PaintGridlines = true;
                                view.SetRenderContext(vp, GrapeCity.Spreadsheet.WorksheetSubType.RowHeader, 0, 0, af);
                                view.PaintHeaderRenderer(vp, false, paintSelection, true);
                                view.PaintOutlineRowHeader(vp);
                            }
                        }
                        view.PaintRowHeaders(vp, 0, viewScale);
                        if (af != null)
                        {
                            af.PaintGridlines = false;
                            view.PaintHeaderRenderer(vp, false, paintSelection, false);
                        }

                        // paint corner portion
                        bool visDF = (subTypes & GrapeCity.Spreadsheet.WorksheetSubType.CornerHeader) != 0;
                        // Corners are painted only inside the row header branch, so CornerHeader
                        // has no effect without RowHeader; each corner also needs its column
                        // header or footer part.
                        if (visDF)
                        {
                            if (visCH) view.PaintSheetCorner(vp.Graphics, viewScale);
                            if (visRF) view.PaintFooterCorner(vp.Graphics, viewScale);
                        }
                    }

                    book.Drawing.StopPaintingSimulation(drawTo);
                    if (bordercollapse)
                    {
                        // Only the border engines that were created are stopped; each may be null.
                        ae?.StopPainting();
                        ai?.StopPainting();
                        af?.StopPainting();
                        ag?.StopPainting();
                    }

                    // Both graphics objects are disposed before FromHbitmap so all drawing is
                    // complete when the DIB is copied into the managed Bitmap.
                    winGraph.Dispose();
                    graphics.Dispose();
                    img = Bitmap.FromHbitmap(pmap);
                    // The original bitmap goes back into the DC before the DIB section is deleted,
                    // since a bitmap still selected into a DC cannot be deleted.
                    NativeMethods2.SelectObject(hdc, own_bmp);
                    NativeMethods2.DeleteObject(pmap);

                    // The rendered image is stretched back to the requested size only when zooming
                    // changed it, and the unstretched image is disposed.
                    if (keepSize)
                    {
                        if ((requestedWidth != bitmapWidth) || (requestedHeight != bitmapHeight))
                        {
                            Bitmap resizeImg = new Bitmap(requestedWidth, requestedHeight);
                            graphics = Graphics.FromImage(resizeImg);
                            graphics.DrawImage(img, 0, 0, requestedWidth, requestedHeight);
                            graphics.Dispose();
                            img.Dispose();
                            img = resizeImg;
                        }
                    }
                }
                // The memory DC is deleted whether or not the DIB section was created.
                NativeMethods2.DeleteDC(hdc);
            }

            return img;
        }

        /// <summary>
        /// Builds an Appearance from a style format, falling back to the control's font when the
        /// format supplies none and flagging right-to-left when the view is not left-to-right.
        /// </summary>
        private Appearance CreateCellAppearance(ref GrapeCity.Spreadsheet.StyleFormat format)
        {
            Appearance appearance = new Appearance();
            CellPainter.ApplyAppearance(ref format, Owner.Workbook, ref appearance, true);
            if (appearance.Font == null) appearance.Font = spreadControl.Font;
            if (!IsLeftToRight())
                appearance.RightToLeft = true;
            return appearance;
        }

        /// <summary>
        /// Stores the sub type, base row and column and border engine on the painter, then fills
        /// its row, column and merge layouts for that sheet part: print layouts built from the
        /// sheet when printing, cached pane layouts otherwise. The row and column layouts are set
        /// before the merge list because the print merge builders take them as input.
        /// </summary>
        internal void SetRenderContext(SpreadCellPainter painter, GrapeCity.Spreadsheet.WorksheetSubType subType, int baseRow, int baseColumn, GrapeCity.Spreadsheet.UI.BorderLayoutEngine borderEngine)
        {
            painter.SheetSubType = subType;
            painter.BaseRow = baseRow;
            painter.BaseColumn = baseColumn;
            painter.BorderEngine = borderEngine;
            Graphics g = painter.SecondaryGraphics;
            var sheetView = painter.SourceSheetView;
            bool isPrinting = painter.IsPrinting;
            switch (subType)
            {
                // Sub types not listed, and CornerFooter, keep the painter's existing layouts.
                default:
                    return;
                case GrapeCity.Spreadsheet.WorksheetSubType.None:
                    {
                        if (isPrinting)
                        {
                            painter.ColumnLayout = GetColumnPrintLayout(painter, g, sheetView, baseColumn);
                            painter.RowLayout = GetRowPrintLayout(painter, sheetView, baseRow);
                            // While printing cells, diagonal-line data is built from the row
                            // layout at the print zoom factor and passed to BuildSpanPrintList
                            // along with the default cell type.
                            CellRenderContext cells = CreateDiagonalLine(painter.Graphics, g, sheetView, painter.RowLayout, sheetView.PrintInfo.PrintingZoomFactor);
                            painter.MergeLayout = BuildSpanPrintList(painter, sheetView, baseRow, baseColumn, painter.RowLayout, painter.ColumnLayout, cells, DefaultCellType);
                        }
                        else
                        {
                            painter.RowLayout = GetRowPane(baseRow, true);
                            painter.ColumnLayout = GetColumnPane(baseColumn, true);
                            painter.MergeLayout = GetSpanCache(baseRow, baseColumn, true);
                        }
                        return;
                    }
                case GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader:
                    {
                        if (isPrinting)
                        {
                            painter.RowLayout = GetHeaderRowBands(sheetView);
                            painter.ColumnLayout = GetColumnPrintLayout(painter, g, sheetView, baseColumn);
                            painter.MergeLayout = CollectColumnHeaderSpans(g, sheetView, baseColumn, painter.RowLayout, painter.ColumnLayout);
                        }
                        else
                        {
                            painter.RowLayout = GetRowPanes(true);
                            painter.ColumnLayout = GetColumnPane(baseColumn, true);
                            painter.MergeLayout = GetColumnSpanCacheForRow(baseColumn);
                        }
                        return;
                    }
                case GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter:
                    {
                        if (isPrinting)
                        {
                            painter.RowLayout = GetFooterRowBands(sheetView);
                            // The column footer's print column layout is built without a Graphics,
                            // unlike the other parts.
                            painter.ColumnLayout = GetColumnPrintLayout(painter, null, sheetView, baseColumn);
                            painter.MergeLayout = GetColumnFooterSpans(g, sheetView, baseColumn, painter.RowLayout, painter.ColumnLayout);
                        }
                        else
                        {
                            painter.RowLayout = GetRowResizePanes(true);
                            painter.ColumnLayout = GetColumnPane(baseColumn, true);
                            painter.MergeLayout = GetColumnSpanCache(baseColumn);
                        }
                        return;
                    }
                case GrapeCity.Spreadsheet.WorksheetSubType.RowHeader:
                    {
                        if (isPrinting)
                        {
                            painter.RowLayout = GetRowPrintLayout(painter, sheetView, baseRow);
                            painter.ColumnLayout = GetRowHeaderColumnBands(sheetView);
                            painter.MergeLayout = GetRowHeaderSpans(g, sheetView, painter.RowLayout, painter.ColumnLayout, baseRow);
                        }
                        else
                        {
                            painter.RowLayout = GetRowPane(baseRow, true);
                            painter.ColumnLayout = GetColumnPanes();
                            painter.MergeLayout = GetRowSpanCache(baseRow);
                        }
                        return;
                    }
                case GrapeCity.Spreadsheet.WorksheetSubType.CornerFooter:
                    {
                        return;
                    }
            }
        }
    }
}
