/*
 * Paints and prints the parts of a sheet view that lie outside cell content: the split box, grid
 * lines, cell borders and the gray area past the last cell. It also builds the row, column and
 * span layouts that printing uses for headers and footers. Screen painting draws straight onto a
 * GDI+ Graphics. The PDF grid path instead gathers line segments into a GridLineCanvas, passes
 * each merged-cell rectangle to the canvas's ClipSegments, and then draws everything in one call.
 * The layout helpers stack scaled, pixel-rounded sizes from a print rectangle's edge into
 * SegmentList or AxisBandList objects, which PrintGridLines, GetIntersectionRect and
 * GetHeaderSpanLayouts then read. Shared instance state includes clipRegion, which PaintGrayArea
 * grows, and tabButtonTheme, which DrawSplitBox creates once and then reuses.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win;
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// Draws the split-box tile at the given rectangle and nothing else. It tries, in order:
        /// the interface renderer, a managed visual-style element, the native theme API, and
        /// finally a hand-drawn classic bevel. Each themed attempt that fails clears the themed
        /// flag, and that flag alone decides whether the bevel is drawn at the end.
        /// </summary>
        private void DrawSplitBox(System.Drawing.Graphics paramGraphics, int paramX, int paramY, int paramWidth, int paramHeight)
        {
            // When the width or height is zero or negative, neither branch draws anything, because
            // the else branch repeats the same size test.
            if (this.InterfaceRenderer != null && paramWidth > 0 && paramHeight > 0)
            {
                this.InterfaceRenderer.PaintSplitBox(paramGraphics, paramX, paramY, paramWidth, paramHeight);
            }
            else
            {
                if ((paramWidth > 0) && (paramHeight > 0))
                {
                    SheetView activeSheetView = this.GetSheetView();
                    // A sheet setting other than Auto overrides the control-wide default style.
                    // With no sheet, the default is used.
                    VisualStyles styles = this.defaultVisualStyles;
                    if ((activeSheetView != null) && (activeSheetView.VisualStyles != VisualStyles.Auto))
                    {
                        styles = activeSheetView.VisualStyles;
                    }
                    Rectangle bounds = new Rectangle(paramX, paramY, paramWidth, paramHeight);
                    // Without an owning control, the tile is drawn in its enabled state.
                    bool enabled = (this.spreadControl != null) ? this.spreadControl.Enabled : true;
                    bool themed = false;
                    // The HDC is only held long enough to query device capabilities and is then
                    // released at once, because GDI+ refuses other calls on a Graphics while its
                    // HDC is outstanding.
                    IntPtr hdc = paramGraphics.GetHdc();
                    bool isRasterDisplay = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
                    paramGraphics.ReleaseHdc(hdc);
                    if (isRasterDisplay)
                    {
                        // Managed visual styles are considered only when the device passes the
                        // capability check and UseVisualStyles accepts the application's
                        // visual-style state together with the chosen style.
                        themed = VisualStyle.UseVisualStyles(Application.VisualStyleState, styles);
                    }
                    if (themed && isRasterDisplay)
                    {
                        System.Windows.Forms.VisualStyles.VisualStyleElement element;

                        // A tile taller than it is wide gets the horizontal thumb-button element;
                        // any other shape, including a square, gets the vertical one. A disabled
                        // control selects the Disabled state of that element.
                        if (paramHeight > paramWidth)
                        {
                            element = !enabled ? System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Disabled : System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Normal;
                        }
                        else
                        {
                            element = !enabled ? System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ThumbButtonVertical.Disabled : System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ThumbButtonVertical.Normal;
                        }

                        // When the current theme does not define the element, themed becomes
                        // false, so the classic bevel below is painted instead.
                        if (System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(element))
                        {
                            FpVisualStyleRenderer renderer = new FpVisualStyleRenderer(element);
                            renderer.DrawBackground(paramGraphics, bounds);
                        }
                        else
                        {
                            // Fallback to old style
                            themed = false;
                        }
                    }
                    else
                    {
                        // This native-theme path runs whenever the managed branch was skipped,
                        // including on devices that failed the capability check. It requires a
                        // Win32NT platform, an OS version at or above the threshold, and a style
                        // setting other than Off.
                        PlatformID platform = Environment.OSVersion.Platform;
                        Version version = Environment.OSVersion.Version;
                        Version minimumVersion = new Version("5.1.2600.0");
                        if (
                            (version >= minimumVersion)
                            && (platform == PlatformID.Win32NT)
                            && (styles != VisualStyles.Off)
                            )
                        {
                            IntPtr theme = IntPtr.Zero;
                            IntPtr emptyHandle = new IntPtr(0);
                            // The Scrollbar theme wrapper is created lazily on first use and then
                            // kept in the field for every later split-box paint.
                            if (tabButtonTheme == null)
                            {
                                tabButtonTheme = new VisualStyleTheme("Scrollbar");
                            }
                            themed = tabButtonTheme.IsThemeActive;
                            if (themed && themed)
                            {
                                theme = tabButtonTheme.hTheme;
                                // A zero theme handle means no usable theme, so drawing falls
                                // through to the classic bevel.
                                if (theme.Equals(IntPtr.Zero))
                                {
                                    themed = false;
                                }
                            }
                            if (themed)
                            {
                                VisualStyle.RECT themeRect;
                                VisualStyle.RECT clipRect;
                                // The scale factors are DPI divided by 96 and then truncated to an
                                // integer, so they only take whole values. For example, 120 DPI
                                // gives 1.25, which becomes 1 (no scaling), while 192 DPI gives
                                // exactly 2.
                                int scaleX = (int)(paramGraphics.DpiX / 96);
                                int scaleY = (int)(paramGraphics.DpiY / 96);
                                themeRect.left = paramX;
                                themeRect.top = paramY;
                                themeRect.bottom = paramY + paramHeight;
                                themeRect.right = paramX + paramWidth;
                                // The clip rectangle passed to the native call comes from
                                // Graphics.ClipBounds. Convert.ToInt32 rounds each float edge to
                                // the nearest integer, with halves going to the even integer.
                                clipRect.left = Convert.ToInt32(paramGraphics.ClipBounds.X);
                                clipRect.top = Convert.ToInt32(paramGraphics.ClipBounds.Y);
                                clipRect.bottom = Convert.ToInt32(paramGraphics.ClipBounds.Bottom);
                                clipRect.right = Convert.ToInt32(paramGraphics.ClipBounds.Right);
                                // From here until ReleaseHdc, nothing else draws through the
                                // Graphics, which keeps the HDC-locked rule satisfied.
                                IntPtr hDC = paramGraphics.GetHdc();
                                // Both rectangles are multiplied by the same truncated factors.
                                // For example, at 192 DPI a tile at x 10 with width 20 becomes
                                // left 20 and right 60.
                                themeRect.left *= scaleX;
                                themeRect.top *= scaleY;
                                themeRect.bottom *= scaleY;
                                themeRect.right *= scaleX;
                                clipRect.left *= scaleX;
                                clipRect.top *= scaleY;
                                clipRect.bottom *= scaleY;
                                clipRect.right *= scaleX;
                                // The same taller-than-wide test used for the managed element
                                // picks the part argument here, and the enabled flag picks the
                                // state argument.
                                if (paramHeight > paramWidth)
                                {
                                    VisualStyle.DrawThemeBackground(theme, hDC, 2, !enabled ? 4 : 1, ref themeRect, ref clipRect);
                                }
                                else
                                {
                                    VisualStyle.DrawThemeBackground(theme, hDC, 3, !enabled ? 4 : 1, ref themeRect, ref clipRect);
                                }
                                paramGraphics.ReleaseHdc(hDC);
                            }
                        }
                    }
                    // Classic bevel: light lines along the top and left edges, dark lines along
                    // the bottom and right edges, and the interior filled with the control color.
                    // For a 10×10 tile at (0,0), the light lines run along y=0 and x=0, the dark
                    // lines along y=9 and x=9, and the fill covers (1,1,8,8).
                    if ((((paramWidth > 0) && (paramHeight > 0)) && !themed))
                    {
                        paramGraphics.DrawLine(SystemPens.ControlLightLight, paramX, paramY, paramX + paramWidth - 1, paramY);
                        paramGraphics.DrawLine(SystemPens.ControlLightLight, paramX, paramY, paramX, paramY + paramHeight - 1);
                        paramGraphics.DrawLine(SystemPens.ControlDark, paramX, paramY + paramHeight - 1, paramX + paramWidth - 1, paramY + paramHeight - 1);
                        paramGraphics.DrawLine(SystemPens.ControlDark, paramX + paramWidth - 1, paramY, paramX + paramWidth - 1, paramY + paramHeight - 1);
                        paramGraphics.FillRectangle(SystemBrushes.Control, paramX + 1, paramY + 1, paramWidth - 2, paramHeight - 2);
                    }
                }
            }

        }

        /// <summary>
        /// Fits a rectangle to the laid-out bands. X and Y are not intersected but replaced by the
        /// first column's start and the first row's origin. Width and height are only ever reduced,
        /// and only when the range reaches past the last band's far edge. Null or empty row or
        /// column lists yield Rectangle.Empty.
        /// </summary>
        private Rectangle GetIntersectionRect(global::SegmentList paramRows, global::AxisBandList paramColumns, Rectangle paramRange)
        {
            if (((paramRows == null) || (paramColumns == null)) || ((paramRows.Count == 0) || (paramColumns.Count == 0)))
            {
                return Rectangle.Empty;
            }
            int firstIndex = 0;
            int lastIndex = paramColumns.Count - 1;
            // In right-to-left layouts, the column list runs from right to left. The last entry
            // therefore supplies X, and entry 0 supplies the right bound.
            if (this.IsRightToLeft())
            {
                firstIndex = paramColumns.Count - 1;
                lastIndex = 0;
            }
            paramRange.X = paramColumns[firstIndex].Start;
            paramRange.Y = paramRows[0].Origin;
            global::SheetSegment row = paramRows[paramRows.Count - 1];
            // The last row's bottom edge includes its Extra amount. Height is measured from the Y
            // just assigned, not from the caller's original Y. For example, with rows starting at
            // 0 and a last row at origin 80, size 20 and extra 5, a range height of 200 becomes
            // 105.
            if ((row.Origin + row.Size) + row.Extra < (paramRange.Y + paramRange.Height))
            {
                paramRange.Height = ((row.Origin + row.Size) + row.Extra) - paramRange.Y;
            }
            global::AxisBand column = paramColumns[lastIndex];
            // For example, with columns at 0 (size 50) and 50 (size 50) and a range width of 200,
            // the width becomes 100 - 0 = 100. A range width of 60 would stay 60.
            if ((column.Start + column.Size) < (paramRange.X + paramRange.Width))
            {
                paramRange.Width = (column.Start + column.Size) - paramRange.X;
            }
            return paramRange;
        }

        /// <summary>
        /// Collects grid-line segments for a printed cell area into a GridLineCanvas and draws them
        /// onto the PDF graphics. If any of the row, column or span lists is null, only the outline
        /// of paramCellRange is emitted. Otherwise every row and column that overlaps the range
        /// adds its edges, and the canvas clips each span rectangle before the final draw.
        /// </summary>
        private void PrintGridLines(FarPoint.PDF.PdfGraphics paramGraphics, SheetView paramSheetView, GridLine paramHorizontalGridLine, GridLine paramVerticalGridLine, global::SegmentList paramRows, global::AxisBandList paramColumns, global::SpanList2 paramSpans, RectangleF paramCellRange, bool paramMirrored)
        {
            // A grid line of type None turns off every segment in its direction, and also the span
            // clipping when both directions are off.
            bool drawHorizontal = paramHorizontalGridLine.Type != GridLineType.None;
            bool drawVertical = paramVerticalGridLine.Type != GridLineType.None;

            SpreadView.GridLineCanvas gridLinePoints = new SpreadView.GridLineCanvas();
            bool showGridColor = !paramSheetView.PrintInfo.ShowColor;
            if (gridLinePoints == null)
            {
                return;
            }
            // Outline mode: the four corners of the float range become one top and one bottom
            // horizontal line plus two vertical lines.
            if ((paramRows == null) || (paramColumns == null) || (paramSpans == null))
            {
                PointF topLeft = new PointF(paramCellRange.X, paramCellRange.Y);
                PointF topRight = new PointF(paramCellRange.X + paramCellRange.Width, paramCellRange.Y);
                PointF bottomRight = new PointF(paramCellRange.X + paramCellRange.Width, paramCellRange.Y + paramCellRange.Height);
                PointF bottomLeft = new PointF(paramCellRange.X, paramCellRange.Y + paramCellRange.Height);
                if (drawHorizontal)
                {
                    gridLinePoints.AddTopHorizontal(topLeft, topRight, paramCellRange.Width, paramCellRange.Height);
                    gridLinePoints.AddBottomHorizontal(bottomLeft, bottomRight, paramCellRange.Width, paramCellRange.Height);
                }
                if (drawVertical)
                {
                    // When mirrored, the roles swap: the physical left edge is registered through
                    // AddRightVertical and the physical right edge through AddLeftVertical.
                    if (paramMirrored)
                    {
                        gridLinePoints.AddRightVertical(topLeft, bottomLeft, paramCellRange.Width, paramCellRange.Height);
                        gridLinePoints.AddLeftVertical(topRight, bottomRight, paramCellRange.Width, paramCellRange.Height);
                    }
                    else
                    {
                        gridLinePoints.AddLeftVertical(topLeft, bottomLeft, paramCellRange.Width, paramCellRange.Height);
                        gridLinePoints.AddRightVertical(topRight, bottomRight, paramCellRange.Width, paramCellRange.Height);
                    }
                }
                gridLinePoints.DrawGridLines(paramGraphics, paramHorizontalGridLine, paramVerticalGridLine, Color.Empty);
            }
            else
            {
                if (drawHorizontal)
                {
                    // With ShowBorder off, the top edge of the first overlapping row is also
                    // registered once as a bottom-horizontal segment. The flag is then cleared so
                    // later rows skip this step.
                    bool drawTopBorder = !paramSheetView.PrintInfo.ShowBorder;
                    for (int i = 0; i < paramRows.Count; i++)
                    {
                        global::SheetSegment row = paramRows[i];
                        // The overlap test uses Rectangle.Truncate, which drops the fractional
                        // part of the float range first.
                        if (row.OverlapsBody(Rectangle.Truncate(paramCellRange)))
                        {
                            PointF lineStart;
                            PointF lineEnd;
                            if (drawTopBorder)
                            {
                                lineStart = new PointF(paramCellRange.X, row.Origin);
                                lineEnd = new PointF(paramCellRange.X + paramCellRange.Width, row.Origin);
                                gridLinePoints.AddBottomHorizontal(lineStart, lineEnd, paramCellRange.Width, row.Size);
                                drawTopBorder = false;
                            }
                            // Each overlapping row adds a top segment at its origin and a bottom
                            // segment at origin plus size, so each shared boundary appears twice.
                            // For example, rows (0,20) and (20,20) give top lines at 0 and 20 and
                            // bottom lines at 20 and 40.
                            lineStart = new PointF(paramCellRange.X, row.Origin);
                            lineEnd = new PointF(paramCellRange.X + paramCellRange.Width, row.Origin);
                            gridLinePoints.AddTopHorizontal(lineStart, lineEnd, paramCellRange.Width, row.Size);
                            lineStart = new PointF(paramCellRange.X, row.Origin + row.Size);
                            lineEnd = new PointF(paramCellRange.X + paramCellRange.Width, row.Origin + row.Size);
                            gridLinePoints.AddBottomHorizontal(lineStart, lineEnd, paramCellRange.Width, row.Size);
                        }
                    }
                }
                if (drawVertical)
                {
                    bool drawLeftBorder = !paramSheetView.PrintInfo.ShowBorder;
                    for (int j = 0; j < paramColumns.Count; j++)
                    {
                        global::AxisBand column = paramColumns[j];
                        if (column.Intersects(Rectangle.Truncate(paramCellRange)))
                        {
                            PointF lineStart;
                            PointF lineEnd;
                            // Mirrored columns place their leading line at Start plus the vertical
                            // line's TopInset() and their trailing line at Start plus Size. The
                            // continue skips the ShowBorder extra edge and the non-mirrored
                            // segments below.
                            if (paramMirrored)
                            {
                                int inset = paramMirrored ? paramVerticalGridLine.TopInset() : paramVerticalGridLine.LeadingInset();
                                lineStart = new PointF(column.Start + inset, paramCellRange.Y);
                                lineEnd = new PointF(column.Start + inset, paramCellRange.Y + paramCellRange.Height);
                                gridLinePoints.AddRightVertical(lineStart, lineEnd, column.Size, paramCellRange.Height);
                                lineStart = new PointF(column.Start + column.Size, paramCellRange.Y);
                                lineEnd = new PointF(column.Start + column.Size, paramCellRange.Y + paramCellRange.Height);
                                gridLinePoints.AddLeftVertical(lineStart, lineEnd, column.Size, paramCellRange.Height);
                                continue;
                            }
                            // With ShowBorder off and no mirroring, the first intersecting
                            // column's left edge is also registered once as a right-vertical
                            // segment.
                            if (drawLeftBorder)
                            {
                                lineStart = new PointF(column.Start, paramCellRange.Y);
                                lineEnd = new PointF(column.Start, paramCellRange.Y + paramCellRange.Height);
                                gridLinePoints.AddRightVertical(lineStart, lineEnd, column.Size, paramCellRange.Height);
                                drawLeftBorder = false;
                            }
                            lineStart = new PointF(column.Start, paramCellRange.Y);
                            lineEnd = new PointF(column.Start, paramCellRange.Y + paramCellRange.Height);
                            gridLinePoints.AddLeftVertical(lineStart, lineEnd, column.Size, paramCellRange.Height);
                            lineStart = new PointF(column.Start + column.Size, paramCellRange.Y);
                            lineEnd = new PointF(column.Start + column.Size, paramCellRange.Y + paramCellRange.Height);
                            gridLinePoints.AddRightVertical(lineStart, lineEnd, column.Size, paramCellRange.Height);
                        }
                    }
                }
                // Span clipping runs only when at least one direction is drawn. Indexing
                // paramColumns[0] and paramRows[0] requires both lists to be non-empty whenever
                // spans are present.
                if (drawHorizontal | drawVertical)
                {
                    for (int k = 0; k < paramSpans.Count; k++)
                    {
                        global::CellSpan span = paramSpans[k];
                        int mergedX, mergedY;
                        int totalWidth = 0;
                        int totalHeight = 0;
                        // The span's origin is raised with Math.Max so that it never lies before
                        // the first laid-out column or row.
                        mergedX = Math.Max(span.p_l, paramColumns[0].Start);
                        mergedY = Math.Max(span.p_m, paramRows[0].Origin);
                        // The width adds the sizes of the columns with indices p_i through p_i +
                        // p_k - 1. A column missing from the list adds 0. For example, found
                        // columns of sizes 30 and 40 give 70.
                        for (int m = span.p_i; m < (span.p_i + span.p_k); m++)
                        {
                            global::AxisBand spanColumn = paramColumns.FindByIndex(m);
                            if (spanColumn != null)
                            {
                                totalWidth += spanColumn.Size;
                            }
                        }
                        // The height is summed the same way over row indices p_f through p_f + p_j
                        // - 1, using only rows that FindSegment returns.
                        for (int n = span.p_f; n < (span.p_f + span.p_j); n++)
                        {
                            global::SheetSegment spanRow = paramRows.FindSegment(n);
                            if (spanRow != null)
                            {
                                totalHeight += spanRow.Size;
                            }
                        }
                        if (paramMirrored)
                        {
                            // The mirrored clip rectangle is shifted right by TopInset(), the same
                            // offset the mirrored vertical lines received above, so the clip area
                            // lines up with them.
                            gridLinePoints.ClipSegments(new RectangleF((float)(mergedX + paramVerticalGridLine.TopInset()), (float)mergedY, (float)totalWidth, (float)totalHeight));
                        }
                        else
                        {
                            gridLinePoints.ClipSegments(new RectangleF((float)mergedX, (float)mergedY, (float)totalWidth, (float)totalHeight));
                        }
                    }
                }
                gridLinePoints.DrawGridLines(paramGraphics, paramHorizontalGridLine, paramVerticalGridLine, Color.Empty);
            }
        }

        /// <summary>
        /// Draws a non-mirrored bevel by passing false for the mirror flag to DrawGridLineBevel.
        /// </summary>
        private void DrawGridLine(System.Drawing.Graphics paramGraphics, int paramX, int paramY, int paramWidth, int paramHeight, GridLine paramHorizontalGridLine, GridLine paramVerticalGridLine, Color paramColor, bool paramGrayScale)
        {
            this.DrawGridLineBevel(paramGraphics, paramX, paramY, paramWidth, paramHeight, paramHorizontalGridLine, paramVerticalGridLine, paramColor, false, paramGrayScale);
        }

        /// <summary>
        /// Paints a cell's grid line as filled strips inside the rectangle, in this order: leading
        /// vertical, top horizontal, trailing vertical, bottom horizontal. Later strips overwrite
        /// earlier ones at the corners. Flat lines use Color, Lowered uses ShadowColor on
        /// leading/top and HighlightColor on trailing/bottom, and Raised reverses that. A Flat
        /// horizontal line gets only a bottom strip. A non-positive width or height draws nothing.
        /// </summary>
        private void DrawGridLineBevel(Graphics paramGraphics, int paramX, int paramY, int paramWidth, int paramHeight, GridLine paramHorizontalGridLine, GridLine paramVerticalGridLine, Color paramColor, bool paramMirrored, bool paramGrayScale)
        {
            if ((paramWidth <= 0) || (paramHeight <= 0))
            {
                return;
            }
            // Mirroring swaps which vertical inset sets the left strip and which sets the right
            // strip. Horizontal insets are not affected by mirroring.
            int leadingInset = paramMirrored ? paramVerticalGridLine.TopInset() : paramVerticalGridLine.LeadingInset();
            int trailingInset = paramMirrored ? paramVerticalGridLine.LeadingInset() : paramVerticalGridLine.TopInset();
            // The top strip's thickness comes from the horizontal line's TrailingInset(), and the
            // bottom strip's from BottomInset().
            int topInset = paramHorizontalGridLine.TrailingInset();
            int bottomInset = paramHorizontalGridLine.BottomInset();
            // The fallback color is converted to grayscale once here. Explicit line colors are
            // converted separately at each point of use.
            paramColor = paramGrayScale ? ElementWindowless.ToGrayscale(paramColor) : paramColor;
            // This shared brush holds the fallback color. It is created only when the first strip
            // with an empty line color needs it, reused by every later such strip, and disposed at
            // the end. Brushes built from explicit colors are disposed right after their fill, and
            // the ReferenceEquals test keeps the shared one alive.
            System.Drawing.Brush brush = null;
            if (paramVerticalGridLine.Type == GridLineType.Flat)
            {
                // The strip thickness is the inset clamped to the rectangle's width, and an inset
                // of zero or less draws nothing. For example, width 3 with inset 5 gives a 3-pixel
                // strip.
                int size = Math.Min(paramWidth, leadingInset);
                if (size > 0)
                {
                    System.Drawing.Brush fillBrush;
                    if (paramVerticalGridLine.Color.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new SolidBrush(paramColor);
                        }
                        fillBrush = brush;
                    }
                    else
                    {
                        fillBrush = new SolidBrush(paramGrayScale ? ElementWindowless.ToGrayscale(paramVerticalGridLine.Color) : paramVerticalGridLine.Color);
                    }
                    paramGraphics.FillRectangle(fillBrush, new Rectangle(paramX, paramY, size, paramHeight));
                    if (!ReferenceEquals(fillBrush, brush))
                    {
                        fillBrush.Dispose();
                    }
                }
            }
            else if (paramVerticalGridLine.Type == GridLineType.Lowered)
            {
                int size = Math.Min(paramWidth, leadingInset);
                if (size > 0)
                {
                    System.Drawing.Brush fillBrush;
                    if (paramVerticalGridLine.ShadowColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new SolidBrush(paramColor);
                        }
                        fillBrush = brush;
                    }
                    else
                    {
                        fillBrush = new SolidBrush(paramGrayScale ? ElementWindowless.ToGrayscale(paramVerticalGridLine.ShadowColor) : paramVerticalGridLine.ShadowColor);
                    }
                    paramGraphics.FillRectangle(fillBrush, new Rectangle(paramX, paramY, size, paramHeight));
                    if (!ReferenceEquals(fillBrush, brush))
                    {
                        fillBrush.Dispose();
                    }
                }
            }
            else if (paramVerticalGridLine.Type == GridLineType.Raised)
            {
                int size = Math.Min(paramWidth, leadingInset);
                if (size > 0)
                {
                    System.Drawing.Brush fillBrush;
                    if (paramVerticalGridLine.HighlightColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new SolidBrush(paramColor);
                        }
                        fillBrush = brush;
                    }
                    else
                    {
                        fillBrush = new SolidBrush(paramGrayScale ? ElementWindowless.ToGrayscale(paramVerticalGridLine.HighlightColor) : paramVerticalGridLine.HighlightColor);
                    }
                    paramGraphics.FillRectangle(fillBrush, global::RectangleClamp.CreateClampedRectangle(paramX, paramY, size, paramHeight));
                    if (!ReferenceEquals(fillBrush, brush))
                    {
                        fillBrush.Dispose();
                    }
                }
            }
            if (paramHorizontalGridLine.Type == GridLineType.Lowered)
            {
                int size = Math.Min(paramHeight, topInset);
                if (size > 0)
                {
                    System.Drawing.Brush fillBrush;
                    if (paramHorizontalGridLine.ShadowColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new SolidBrush(paramColor);
                        }
                        fillBrush = brush;
                    }
                    else
                    {
                        fillBrush = new SolidBrush(paramGrayScale ? ElementWindowless.ToGrayscale(paramHorizontalGridLine.ShadowColor) : paramHorizontalGridLine.ShadowColor);
                    }
                    paramGraphics.FillRectangle(fillBrush, global::RectangleClamp.CreateClampedRectangle(paramX, paramY, paramWidth, size));
                    if (!ReferenceEquals(fillBrush, brush))
                    {
                        fillBrush.Dispose();
                    }
                }
            }
            else if (paramHorizontalGridLine.Type == GridLineType.Raised)
            {
                int size = Math.Min(paramHeight, topInset);
                if (size > 0)
                {
                    System.Drawing.Brush fillBrush;
                    if (paramHorizontalGridLine.HighlightColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new SolidBrush(paramColor);
                        }
                        fillBrush = brush;
                    }
                    else
                    {
                        fillBrush = new SolidBrush(paramGrayScale ? ElementWindowless.ToGrayscale(paramHorizontalGridLine.HighlightColor) : paramHorizontalGridLine.HighlightColor);
                    }
                    paramGraphics.FillRectangle(fillBrush, global::RectangleClamp.CreateClampedRectangle(paramX, paramY, paramWidth, size));
                    if (!ReferenceEquals(fillBrush, brush))
                    {
                        fillBrush.Dispose();
                    }
                }
            }
            if (paramVerticalGridLine.Type == GridLineType.Flat)
            {
                int size = Math.Min(paramWidth, trailingInset);
                if (size > 0)
                {
                    System.Drawing.Brush fillBrush;
                    if (paramVerticalGridLine.Color.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new SolidBrush(paramColor);
                        }
                        fillBrush = brush;
                    }
                    else
                    {
                        fillBrush = new SolidBrush(paramGrayScale ? ElementWindowless.ToGrayscale(paramVerticalGridLine.Color) : paramVerticalGridLine.Color);
                    }
                    // Trailing strips hug the far edge. For example, X=100, Width=50 and size 1
                    // put the strip at x=149.
                    paramGraphics.FillRectangle(fillBrush, global::RectangleClamp.CreateClampedRectangle((paramX + paramWidth) - size, paramY, size, paramHeight));
                    if (!ReferenceEquals(fillBrush, brush))
                    {
                        fillBrush.Dispose();
                    }
                }
            }
            else if (paramVerticalGridLine.Type == GridLineType.Lowered)
            {
                int size = Math.Min(paramWidth, trailingInset);
                if (size > 0)
                {
                    System.Drawing.Brush fillBrush;
                    if (paramVerticalGridLine.HighlightColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new SolidBrush(paramColor);
                        }
                        fillBrush = brush;
                    }
                    else
                    {
                        fillBrush = new SolidBrush(paramGrayScale ? ElementWindowless.ToGrayscale(paramVerticalGridLine.HighlightColor) : paramVerticalGridLine.HighlightColor);
                    }
                    paramGraphics.FillRectangle(fillBrush, new Rectangle((paramX + paramWidth) - size, paramY, size, paramHeight));
                    if (!ReferenceEquals(fillBrush, brush))
                    {
                        fillBrush.Dispose();
                    }
                }
            }
            else if (paramVerticalGridLine.Type == GridLineType.Raised)
            {
                int size = Math.Min(paramWidth, trailingInset);
                if (size > 0)
                {
                    System.Drawing.Brush fillBrush;
                    if (paramVerticalGridLine.ShadowColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new SolidBrush(paramColor);
                        }
                        fillBrush = brush;
                    }
                    else
                    {
                        fillBrush = new SolidBrush(paramGrayScale ? ElementWindowless.ToGrayscale(paramVerticalGridLine.ShadowColor) : paramVerticalGridLine.ShadowColor);
                    }
                    paramGraphics.FillRectangle(fillBrush, global::RectangleClamp.CreateClampedRectangle((paramX + paramWidth) - size, paramY, size, paramHeight));
                    if (!ReferenceEquals(fillBrush, brush))
                    {
                        fillBrush.Dispose();
                    }
                }
            }
            if (paramHorizontalGridLine.Type == GridLineType.Flat)
            {
                int size = Math.Min(paramHeight, bottomInset);
                if (size > 0)
                {
                    System.Drawing.Brush fillBrush;
                    if (paramHorizontalGridLine.Color.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new SolidBrush(paramColor);
                        }
                        fillBrush = brush;
                    }
                    else
                    {
                        fillBrush = new SolidBrush(paramGrayScale ? ElementWindowless.ToGrayscale(paramHorizontalGridLine.Color) : paramHorizontalGridLine.Color);
                    }
                    // Bottom strips start at Y + Height - size, so they sit inside the rectangle's
                    // lower edge.
                    paramGraphics.FillRectangle(fillBrush, global::RectangleClamp.CreateClampedRectangle(paramX, (paramY + paramHeight) - size, paramWidth, size));
                    if (!ReferenceEquals(fillBrush, brush))
                    {
                        fillBrush.Dispose();
                    }
                }
            }
            else if (paramHorizontalGridLine.Type == GridLineType.Lowered)
            {
                int size = Math.Min(paramHeight, bottomInset);
                if (size > 0)
                {
                    System.Drawing.Brush fillBrush;
                    if (paramHorizontalGridLine.HighlightColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new SolidBrush(paramColor);
                        }
                        fillBrush = brush;
                    }
                    else
                    {
                        fillBrush = new SolidBrush(paramGrayScale ? ElementWindowless.ToGrayscale(paramHorizontalGridLine.HighlightColor) : paramHorizontalGridLine.HighlightColor);
                    }
                    paramGraphics.FillRectangle(fillBrush, global::RectangleClamp.CreateClampedRectangle(paramX, (paramY + paramHeight) - size, paramWidth, size));
                    if (!ReferenceEquals(fillBrush, brush))
                    {
                        fillBrush.Dispose();
                    }
                }
            }
            else if (paramHorizontalGridLine.Type == GridLineType.Raised)
            {
                int size = Math.Min(paramHeight, bottomInset);
                if (size > 0)
                {
                    System.Drawing.Brush fillBrush;
                    if (paramHorizontalGridLine.ShadowColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new SolidBrush(paramColor);
                        }
                        fillBrush = brush;
                    }
                    else
                    {
                        fillBrush = new SolidBrush(paramGrayScale ? ElementWindowless.ToGrayscale(paramHorizontalGridLine.ShadowColor) : paramHorizontalGridLine.ShadowColor);
                    }
                    paramGraphics.FillRectangle(fillBrush, global::RectangleClamp.CreateClampedRectangle(paramX, (paramY + paramHeight) - size, paramWidth, size));
                    if (!ReferenceEquals(fillBrush, brush))
                    {
                        fillBrush.Dispose();
                    }
                }
            }
            if (brush != null)
            {
                brush.Dispose();
            }
        }

        /// <summary>
        /// Returns 0 for a null border. When mirrored, only IBorder2 borders report their right
        /// inset as the left one. Any other border keeps its physical left inset even when
        /// mirrored.
        /// </summary>
        private int GetBorderInsetLeft(IBorder paramBorder, bool paramMirrored)
        {
            if (paramBorder != null)
            {
                if (paramMirrored && paramBorder is IBorder2)
                {
                    return paramBorder.Inset.Right;
                }
                return paramBorder.Inset.Left;
            }
            return 0;
        }

        /// <summary>
        /// This is the mirror image of GetBorderInsetLeft: the left inset is returned only for
        /// mirrored IBorder2 borders.
        /// </summary>
        private int GetBorderInsetRight(IBorder paramBorder, bool paramMirrored)
        {
            if (paramBorder != null)
            {
                if (paramMirrored && paramBorder is IBorder2)
                {
                    return paramBorder.Inset.Left;
                }
                return paramBorder.Inset.Right;
            }
            return 0;
        }

        /// <summary>
        /// Top and bottom insets never swap, because mirroring is horizontal only.
        /// </summary>
        private int GetBorderInsetTop(IBorder paramBorder)
        {
            if (paramBorder != null)
            {
                return paramBorder.Inset.Top;
            }
            return 0;
        }

        private int GetBorderInsetBottom(IBorder paramBorder)
        {
            if (paramBorder != null)
            {
                return paramBorder.Inset.Bottom;
            }
            return 0;
        }

        /// <summary>
        /// Dispatches border painting. An exact LineBorder, when the caller asks for line-border
        /// painting, goes through Print. Any IBorder2 gets the grayscale-aware Paint. All other
        /// borders get the plain Paint, which ignores paramGrayScale. Subclasses of LineBorder fail
        /// the exact type test and fall through to the later branches.
        /// </summary>
        private void PaintBorder(System.Drawing.Graphics paramGraphics, int paramX, int paramY, int paramWidth, int paramHeight, IBorder paramBorder, bool paramGrayScale, bool paramMirrored, bool paramUseLineBorderForPainting)
        {
            if (paramBorder != null)
            {
                bool mirrored = false;
                // When mirrored, GetBorderGrayscale is called with true and its result is kept.
                // After painting, it is called again with that kept value.
                if (paramMirrored)
                {
                    mirrored = this.GetBorderGrayscale(paramBorder, paramMirrored);
                }
                if (paramUseLineBorderForPainting && paramBorder.GetType().Equals(typeof(LineBorder)))
                {
                    LineBorder lineBorder = (paramBorder as LineBorder);
                    lineBorder.Print(paramGraphics, paramX, paramY, paramWidth, paramHeight, paramGrayScale);
                }
                else if (paramBorder is IBorder2)
                {
                    ((IBorder2)paramBorder).Paint(paramGraphics, paramX, paramY, paramWidth, paramHeight, paramGrayScale);
                }
                else
                {
                    paramBorder.Paint(paramGraphics, paramX, paramY, paramWidth, paramHeight);
                }
                if (paramMirrored)
                {
                    this.GetBorderGrayscale(paramBorder, mirrored);
                }
            }
        }

        /// <summary>
        /// Prints a border to PDF graphics. An exact LineBorder uses Print. Every other border is
        /// cast to IBorder3, so a border that lacks that interface throws InvalidCastException, and
        /// a null border throws before any drawing.
        /// </summary>
        private void PrintBorder(FarPoint.PDF.PdfGraphics paramGraphics, int paramX, int paramY, int paramWidth, int paramHeight, IBorder paramBorder, bool paramGrayScale)
        {
            if (paramBorder.GetType().Equals(typeof(LineBorder)))
            {
                LineBorder lineBorder = (paramBorder as LineBorder);
                lineBorder.Print((IBorderGraphics)paramGraphics, paramX, paramY, paramWidth, paramHeight, paramGrayScale);
            }
            else
            {
                ((IBorder3)paramBorder).Paint((IBorderGraphics)paramGraphics, paramX, paramY, paramWidth, paramHeight, paramGrayScale);
            }
        }

        /// <summary>
        /// Fills the area beyond the sheet's cells and reports it through the control's
        /// PaintGrayArea event. A zero or negative size does nothing at all, including no change to
        /// clipRegion and no event.
        /// </summary>
        private void PaintGrayArea(System.Drawing.Graphics paramGraphics, int paramX, int paramY, int paramWidth, int paramHeight)
        {
            if (((paramWidth > 0) && (paramHeight > 0)))
            {
                // The rectangle is merged into the shared clipRegion unless all four corner
                // points, tested at X+Width and Y+Height, are already visible in it.
                if (!(((clipRegion.IsVisible(new Point(paramX, paramY)) && clipRegion.IsVisible(new Point(paramX + paramWidth, paramY + paramHeight))) && clipRegion.IsVisible(new Point(paramX + paramWidth, paramY))) && clipRegion.IsVisible(new Point(paramX, paramY + paramHeight))))
                {
                    clipRegion.Union(new Rectangle(paramX, paramY, paramWidth, paramHeight));
                }
                // The interface renderer paints the area only when classic style is not forced, a
                // renderer exists, and the sheet's gray-area color equals SystemColors.Control.
                // Any other color is painted as a solid fill so the custom color shows.
                if (!(this.forceClassicStyle || this.InterfaceRenderer == null) && (GetSheetView().GrayAreaBackColor == SystemColors.Control))
                {
                    this.InterfaceRenderer.PaintGrayArea(paramGraphics, paramX, paramY, paramWidth, paramHeight);
                }
                else
                {
                    SolidBrush brush;
                    if (this.forceClassicStyle)
                    {
                        // In forced classic style, the fill is yellow with alpha 60, which lets
                        // the content beneath show through.
                        brush = new SolidBrush(Color.FromArgb(60, Color.Yellow));
                    }
                    else
                    {
                        brush = new SolidBrush(GetSheetView().GrayAreaBackColor);
                    }
                    paramGraphics.FillRectangle(brush, paramX, paramY, paramWidth, paramHeight);
                    brush.Dispose();
                }
                // The event is raised only outside forced classic style, and that path needs
                // spreadControl to be non-null.
                if (!this.forceClassicStyle)
                {
                    this.spreadControl.RaisePaintGrayArea(this, paramGraphics, new Rectangle(paramX, paramY, paramWidth, paramHeight));
                }
            }
        }

        /// <summary>
        /// Lays out column-footer rows for printing. It starts at the top of the rectangle from
        /// m_dc and stacks rows downward. It stops after ColumnFooterRowCount rows, or once the
        /// next row would start at or below the bottom, so the last row may extend past the bottom.
        /// For example, with top 100, bottom 130 and rows of 20, the rows land at 100 and 120 and
        /// the loop stops at 140.
        /// </summary>
        private global::SegmentList GetFooterRows(SheetView paramSheetView)
        {
            global::SegmentList list = new global::SegmentList();
            int m, lastY;
            int rowHeaderColumnFooterRowCount = paramSheetView.ColumnFooterRowCount;
            int rowHeight;
            float scaleFactor = paramSheetView.PrintInfo.p_i;
            bool mirrored = this.spreadControl.IsPdfExport;
            GrapeCity.Spreadsheet.Worksheet activeSheet = paramSheetView.Worksheet;
            RectangleF paintRange = this.spreadControl.m_dc(paramSheetView, paramSheetView.PrintInfo.at, true);
            float top = paintRange.Y;
            float bottom = paintRange.Bottom;
            m = 0;
            lastY = (int)top;
            while (((m < rowHeaderColumnFooterRowCount) && (lastY < bottom)))
            {
                // Each height is the footer row size, or the skin default, times the PrintInfo.p_i
                // factor, rounded by ToPixels before it is added. Rounding happens row by row, so
                // the offsets do not accumulate fractional parts.
                rowHeight = ToPixels(paramSheetView.GetColumnSizeOrDefault(m, this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * scaleFactor);
                list.Add(new global::SheetSegment(m, lastY, rowHeight));
                m++;
                lastY += rowHeight;
            }
            return list;
        }

        /// <summary>
        /// Lays out column-header rows the same way as GetFooterRows, but it starts from the top of
        /// the GetHeaderRectangle result and sizes each row with GetRowSizeOrDefault and the
        /// header-row default.
        /// </summary>
        private global::SegmentList GetHeaderRows(SheetView paramSheetView)
        {
            global::SegmentList list = new global::SegmentList();
            int j, lastY;
            int columnHeaderRowCount = paramSheetView.ColumnHeaderRowCount;
            int rowHeight;
            bool mirrored = this.spreadControl.IsPdfExport;
            GrapeCity.Spreadsheet.Worksheet activeSheet = paramSheetView.Worksheet;
            RectangleF paintRange = this.spreadControl.GetHeaderRectangle(paramSheetView, paramSheetView.PrintInfo.at, true);
            float top = paintRange.Y;
            float bottom = paintRange.Bottom;
            float scaleFactor = paramSheetView.PrintInfo.p_i;
            j = 0;
            lastY = (int)top;
            while (((j < columnHeaderRowCount) && (lastY < bottom)))
            {
                rowHeight = ToPixels(paramSheetView.GetRowSizeOrDefault(j, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * scaleFactor);
                list.Add(new global::SheetSegment(j, lastY, rowHeight));
                j++;
                lastY += rowHeight;
            }
            return list;
        }

        /// <summary>
        /// Lays out row-header columns across the PrintInfo.ai rectangle, offset by PrintInfo.bg.
        /// Left-to-right, bands start at ai.X + bg and grow rightward. Otherwise they start at the
        /// right edge minus bg and grow leftward, each band's Start being its left edge. Layout
        /// stops at RowHeaderColumnCount or when the running edge leaves the shifted range.
        /// </summary>
        private global::AxisBandList GetRowHeaderColumns(SheetView paramSheetView)
        {
            global::AxisBandList list = new global::AxisBandList();
            int m, lastX;
            int rowHeaderColumnCount = paramSheetView.RowHeaderColumnCount;
            int columnWidth;
            float scaleFactor = paramSheetView.PrintInfo.p_i;
            if (!IsLeftToRight())
            {
                m = 0;
                // In right-to-left layout, each band is placed at lastX minus its width, so its
                // Start stays a left edge. For example, a right edge of 500, bg 10 and width 40
                // give a band at 450 and the next edge at 450.
                lastX = (int)paramSheetView.PrintInfo.ai.X + (int)paramSheetView.PrintInfo.ai.Width - (int)paramSheetView.PrintInfo.bg;
                while (((m < rowHeaderColumnCount) && (lastX > (paramSheetView.PrintInfo.ai.X - (int)paramSheetView.PrintInfo.bg))))
                {
                    columnWidth = ToPixels(paramSheetView.GetAxisSizeOrDefault(m, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * scaleFactor);
                    list.Add(new global::AxisBand(m, lastX - columnWidth, columnWidth));
                    m++;
                    lastX -= columnWidth;
                }
            }
            else
            {
                m = 0;
                // Left-to-right example: ai.X 50, bg 10 and widths of 40 give bands starting at
                // 60, 100, 140, and so on.
                lastX = (int)paramSheetView.PrintInfo.ai.X + (int)paramSheetView.PrintInfo.bg;
                while (((m < rowHeaderColumnCount) && (lastX < ((paramSheetView.PrintInfo.ai.X + paramSheetView.PrintInfo.ai.Width) + (int)paramSheetView.PrintInfo.bg))))
                {
                    columnWidth = ToPixels(paramSheetView.GetAxisSizeOrDefault(m, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * scaleFactor);
                    list.Add(new global::AxisBand(m, lastX, columnWidth));
                    m++;
                    lastX += columnWidth;
                }
            }
            return list;
        }

        /// <summary>
        /// Converts row-header span ranges that touch the laid-out rows and columns into pixel
        /// rectangles stored as CellSpan entries. It returns an empty list when any row view index
        /// is set, when either band list is empty, or when the span model is empty. Positions are
        /// measured as offsets from the first laid-out row and column, so spans that begin above or
        /// before the visible block get origins before those bands.
        /// </summary>
        private global::SpanList2 GetHeaderSpanLayouts(System.Drawing.Graphics paramGraphics, SheetView paramSheetView, global::SegmentList paramRows, global::AxisBandList paramColumns, int paramSkipCells)
        {
            bool spanned = paramSheetView.Models.IsAnyRowViewIndexSet();
            FarPoint.Win.Spread.Model.ISheetSpanModel span = paramSheetView.RowHeaderSpanModel;
            global::SpanList2 result = new global::SpanList2();
            float scaleFactor = paramSheetView.PrintInfo.p_i;
            bool displayFormulas = paramSheetView.Worksheet.View.DisplayFormulas;
            // This multiplier of 1 leaves every column width unchanged.
            int cellFormulaSpacing = 1;
            if (((!spanned && (paramRows.Count > 0)) && (paramColumns.Count > 0)) && (!span.IsEmpty()))
            {
                System.Drawing.Graphics context = paramGraphics;
                // When printing to PDF, row heights are measured with the shared measuring
                // Graphics instead of the target Graphics.
                if (paramSheetView.PrintInfo.PrintToPdf)
                {
                    context = global::DrawingHelper.MeasureGraphics;
                }
                // The visible block spans from the index of the first laid-out row and column to
                // the last. Both the enumeration and the intersection test use this block's row
                // and column counts.
                int activeCellRow = paramRows[0].Index;
                int activeCellColumn = paramColumns[0].Index;
                int lastRow = paramRows[paramRows.Count - 1].Index;
                int lastColumn = paramColumns[paramColumns.Count - 1].Index;
                IEnumerator enumerator = span.GetEnumerator(activeCellRow, activeCellColumn, (lastRow - activeCellRow) + 1, (lastColumn - activeCellColumn) + 1);
                while (enumerator.MoveNext())
                {
                    FarPoint.Win.Spread.Model.CellRange range = (FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
                    if (range.Intersects(activeCellRow, activeCellColumn, (lastRow - activeCellRow) + 1, (lastColumn - activeCellColumn) + 1))
                    {
                        int start = paramColumns[0].Start;
                        int spanY = paramRows[0].Origin;
                        int spanWidth = 0;
                        int spanHeight = 0;
                        // The start position is moved from the first visible column's Start by the
                        // widths of the columns in between. Left-to-right example: visible column
                        // 2 at Start 100, with a span beginning at column 0 and widths 30 and 40,
                        // gives 100 - 30 - 40 = 30. Right-to-left moves in the opposite
                        // directions.
                        if (!this.IsLeftToRight())
                        {
                            for (int column = range.Column + 1; column <= activeCellColumn; column++)
                            {
                                start += ToPixels(paramSheetView.GetAxisSizeOrDefault(column, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * scaleFactor * cellFormulaSpacing);
                            }
                            for (int column = activeCellColumn + 1; column <= range.Column; column++)
                            {
                                start -= ToPixels(paramSheetView.GetAxisSizeOrDefault(column, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * scaleFactor * cellFormulaSpacing);
                            }
                        }
                        else
                        {
                            for (int column = range.Column; column < activeCellColumn; column++)
                            {
                                start -= ToPixels(paramSheetView.GetAxisSizeOrDefault(column, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * scaleFactor * cellFormulaSpacing);
                            }
                            for (int column = activeCellColumn; column < range.Column; column++)
                            {
                                start += ToPixels(paramSheetView.GetAxisSizeOrDefault(column, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * scaleFactor * cellFormulaSpacing);
                            }
                        }
                        // The vertical origin moves by the heights of the rows between the span's
                        // first row and the first visible row. Hidden rows count as 0. With
                        // BestFitRows, a row's height is its preferred print height plus its
                        // preview height. Otherwise it is GetRowHeightWithPreview. Each row is
                        // scaled and rounded by ToPixels.
                        for (int row = range.Row; row < activeCellRow; row++)
                        {
                            spanY -= paramSheetView.GetRowVisible(row) ? ToPixels(paramSheetView.PrintInfo.BestFitRows ? ((paramSheetView.GetPreferredPrintRowHeight(context, row) * scaleFactor) + (paramSheetView.MeasurePreviewRowHeight(context, row) * scaleFactor)) : (paramSheetView.GetRowHeightWithPreview(row) * scaleFactor)) : 0;
                        }
                        for (int row = activeCellRow; row < range.Row; row++)
                        {
                            spanY += paramSheetView.GetRowVisible(row) ? ToPixels(paramSheetView.PrintInfo.BestFitRows ? ((paramSheetView.GetPreferredPrintRowHeight(context, row) * scaleFactor) + (paramSheetView.MeasurePreviewRowHeight(context, row) * scaleFactor)) : (paramSheetView.GetRowHeightWithPreview(row) * scaleFactor)) : 0;
                        }
                        // The width sums the span's columns, but not past the row header's
                        // ColumnCount. In right-to-left layout, start also moves left by every
                        // column after the first, which leaves it at the span's left edge.
                        for (int column = range.Column; (column < (range.Column + range.ColumnCount)) && (column < paramSheetView.RowHeader.ColumnCount); column++)
                        {
                            int columnWidth = ToPixels(paramSheetView.GetAxisSizeOrDefault(column, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * scaleFactor * cellFormulaSpacing);
                            if (!this.IsLeftToRight() && (column != range.Column))
                            {
                                start -= columnWidth;
                            }
                            spanWidth += columnWidth;
                        }
                        int spanRowCount = 0;
                        bool addSpan = true;
                        // While the preview row is shown, only the span's first row adds to the
                        // height, and spans narrower than 2 columns are dropped entirely.
                        if (paramSheetView.PreviewRowInfo.Visible)
                        {
                            spanRowCount = 1;
                            if (range.ColumnCount < 2)
                            {
                                addSpan = false;
                            }
                        }
                        else
                        {
                            spanRowCount = range.RowCount;
                        }
                        // Height stops at RowCount, and hidden rows add 0. Unlike the origin, each
                        // row here uses GetRowHeight, or the preferred print height with
                        // BestFitRows, without the preview height, and is rounded with
                        // Convert.ToInt32 rather than ToPixels.
                        for (int row = range.Row; (row < (range.Row + spanRowCount)) && (row < paramSheetView.RowCount); row++)
                        {
                            spanHeight += paramSheetView.GetRowVisible(row) ? Convert.ToInt32((paramSheetView.PrintInfo.BestFitRows ? ((float)(paramSheetView.GetPreferredPrintRowHeight(context, row) * scaleFactor)) : ((float)(paramSheetView.GetRowHeight(row) * scaleFactor)))) : 0;
                        }
                        if (addSpan)
                        {
                            // The CellSpan receives the model row, column, row count and column
                            // count, followed by the pixel x, y, width and height.
                            result.Add(new global::CellSpan(range.Row, range.Column, spanRowCount, range.ColumnCount, start, spanY, spanWidth, spanHeight));
                        }
                    }
                }
            }
            return result;
        }
    }
}
