/*
 * Paints one spreadsheet cell's borders, either to a GDI+ Graphics or to a PdfGraphics surface
 * when the painter context carries one. PaintBorders works out the row and column range that
 * border layout should use: the current printed page when printing, the whole sheet otherwise. It
 * then calls PaintBorder for each edge it wants drawn. PaintBorder gets line geometry through
 * GetBorderData and ResolveBorderData and skips edges hidden inside spans or past the sheet's end.
 * It then either paints a custom border object from extension data or hands the line to
 * DrawBorderLine, which picks a brush and draws single, double or two-stroke dashed lines.
 * Gridline brushes are cached on the instance until ReleaseBrushes clears them.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win;
using GrapeCity.Spreadsheet.UI;
using BorderLine = GrapeCity.Spreadsheet.BorderLine;
using System.Drawing.Drawing2D;
using System.Drawing;
using Color = GrapeCity.Spreadsheet.Color;
using Brush = System.Drawing.Brush;
using GrapeCity.Spreadsheet;
using FarPoint.PDF;
using GrapeCity.Spreadsheet.Win;
using IBorder = FarPoint.Win.IBorder;

/// <summary>
/// GetInstance hands out one static instance, so every caller of it shares the horizontalGridBrush
/// and verticalGridBrush cache held on that instance.
/// </summary>
internal class BorderPainter
{
    internal BorderPainter()
    {
    }

    /// <summary>
    /// Returns the instance built when the type is initialised. The internal constructor still
    /// allows other instances, and each of those has its own brush cache.
    /// </summary>
    internal static BorderPainter GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Precedence: a Border already stored on exdata is returned as is. A TableBorder payload
    /// becomes a ComplexBorder of its four sides and is cached. Any other payload is returned cast
    /// to IBorder, which gives null if it is not one, and is not cached. Only with no payload is a
    /// line border built from the sides of sBorder.
    /// </summary>
    private IBorder createBorder(GrapeCity.Spreadsheet.Border sBorder, BorderExtensionData exdata, GrapeCity.Spreadsheet.Workbook wb)
    {
        // Because of this cache, the first border built for an exdata object is returned on every
        // later call, whatever sBorder is passed then.
        if (exdata.Border != null)
            return exdata.Border;

        if (exdata.Payload is TableBorder tb)
        {
            ComplexBorder complex = new ComplexBorder(tb.Left, tb.Top, tb.Right, tb.Bottom);
            exdata.Border = complex;
            return complex;
        }
        else if (exdata.Payload != null)
            return exdata.Payload as IBorder;

        bool isL = sBorder.Left.HasSetting();
        bool isR = sBorder.Right.HasSetting();
        bool isT = sBorder.Top.HasSetting();
        bool isB = sBorder.Bottom.HasSetting();
        bool isD = sBorder.Diagonal.HasSetting();
        // The colour comes from the first side that has a setting, in the order left, right, top,
        // bottom. For example, with only top and bottom set, the top colour is used. With no side
        // set, the bottom colour is used and ToDrawingColor falls back to black where it cannot
        // resolve a colour.
        Color gcolor = isL ? sBorder.Left.Color : (isR ? sBorder.Right.Color : (isT ? sBorder.Top.Color : sBorder.Bottom.Color));
        System.Drawing.Color defaultColor = System.Drawing.Color.Black;

        IBorder b;

        // LineStyle 0 gives a LineBorder. Any other value gives a RoundedLineBorder. Both take the
        // thickness and the four side flags, in the order left, top, right, bottom.
        if (exdata.LineStyle == 0)
            b = new LineBorder(SCStyleExtensions.ToDrawingColor(gcolor, defaultColor, wb), exdata.Thickness, isL, isT, isR, isB);
        else
            b = new RoundedLineBorder(SCStyleExtensions.ToDrawingColor(gcolor, defaultColor, wb), exdata.Thickness, isL, isT, isR, isB);

        // The result is cached on exdata, so the Equals comparison in PaintBorder compares objects
        // built once per extension data.
        exdata.Border = b;
        return b;
    }

    /// <summary>
    /// Disposes brushes that getGridlineBrush created. A slot holding the shared static
    /// gridLineBrush is skipped, because getGridlineBrush caches that fallback too, and disposing
    /// it would break every later paint that uses it.
    /// </summary>
    internal void ReleaseBrushes()
    {
        if (horizontalGridBrush != null && horizontalGridBrush != gridLineBrush)
            horizontalGridBrush.Dispose();

        if (verticalGridBrush != null && verticalGridBrush != gridLineBrush)
            verticalGridBrush.Dispose();

        // Clearing both slots makes the next gridline paint rebuild its brushes from the current
        // GridLine settings and grayscale mode.
        horizontalGridBrush = verticalGridBrush = null;
    }

    /// <summary>
    /// row and col name the cell being painted, and startRow to endColumn give its span range. The
    /// range computed below is passed down to the layout engine as the bounds that borders are
    /// resolved within.
    /// </summary>
    public void PaintBorders(SpreadCellPainter ctx, GrapeCity.Spreadsheet.Worksheet sheet, int row, int col, int startRow, int startColumn, int endRow, int endColumn, GrapeCity.Drawing.Rect cellRect, GrapeCity.Drawing.Rect clipRect, int leftExtent, int topExtent, int rightExtent, CellSpanInfo span, bool isLockSpillCell, bool drawTop, bool drawLeft, bool drawDiagonals, bool backClip)
    {
        BorderLayoutEngine sEngine = ctx.BorderEngine;
        System.Drawing.Graphics g = ((SpreadWindowGraphics)ctx.WindowGraphics).DeviceContext as System.Drawing.Graphics;
        PdfGraphics gr = ctx.PdfGraphics;
        float dpix, dpiy;
        // PDF output has no device, so layout uses the fixed pdfDpi for both axes. On screen or to
        // a printer the Graphics object supplies DpiX and DpiY.
        if (gr != null)
        {
            dpix = dpiy = pdfDpi;
        }
        else
        {
            dpix = g.DpiX;
            dpiy = g.DpiY;
        }
        int iStartRow = 0;
        int iEndRow = 0;
        int iStartColumn = 0;
        int iEndColumn = 0;
        WorksheetSubType type = ctx.SheetSubType;
        SheetView sv = ctx.SourceSheetView;
        var info = sv.PrintInfo;
        ItemCollection srows = info.printSession;
        // When printing, the range starts as the current page's rows and columns, taken from the
        // print session by page index.
        if (ctx.IsPrinting)
        {
            var sp = sv.GetFirstOwnerSpread();
            int idx = sp.Sheets.IndexOf(sv);
            ListItem r = srows[info.currentPageIndex];
            iStartRow = r.StartRow;
            iEndRow = r.EndRow;
            iStartColumn = r.StartColumn;
            iEndColumn = r.EndColumn;
            // For the main sheet area and row headers the column range is adjusted here. On pages
            // after the first, a cell left of the page's first column gets the range from column 0
            // to the larger of the last frozen column and the stored column-break entry. Other
            // cells keep the page's columns.
            if (type == WorksheetSubType.None || type == WorksheetSubType.RowHeader || type == WorksheetSubType.None)
            {
                int fixColumn = sv.FrozenColumnCount;
                if (info.currentPageIndex > 0)
                {
                    if (col < r.StartColumn)
                    {
                        iStartColumn = 0;
                        iEndColumn = Math.Max((fixColumn - 1), sp.PageState.ColumnBreaks[idx]);
                    }
                    else
                    {
                        iStartColumn = r.StartColumn;
                        iEndColumn = r.EndColumn;
                    }
                }
                else
                {
                    // On the first page, frozen columns move the start to 0. Otherwise, when both
                    // stored entries are not -1, the start becomes the smaller of the row-break
                    // entry and the page start. For example, an entry of 2 with a page start of 5
                    // gives 2.
                    if (fixColumn > 0)
                        iStartColumn = 0;
                    else if (sp.PageState.RowBreaks[idx] != -1 && sp.PageState.ColumnBreaks[idx] != -1)
                        iStartColumn = Math.Min(sp.PageState.RowBreaks[idx], iStartColumn);
                }

                // Row headers take every row of the worksheet, from 0 to RowCount - 1, whatever
                // page is printing.
                if (type == WorksheetSubType.RowHeader || type == WorksheetSubType.None)
                {
                    iStartRow = 0;
                    iEndRow = ((WorksheetBase)sheet).RowCount - 1;
                }
            }

            // The main sheet area and column headers apply the same page rules to rows, using the
            // frozen row count and the stored row and column start entries.
            if (type == WorksheetSubType.None || type == WorksheetSubType.ColumnHeader)
            {
                int fixRow = sv.FrozenRowCount;
                if (info.currentPageIndex > 0)
                {
                    if (row < r.StartRow)
                    {
                        iStartRow = 0;
                        // The frozen-row end is the larger of the last frozen row and the last
                        // frozen or repeated row kept for the sheet.
                        iEndRow = Math.Max((fixRow - 1), sp.PageState.ColumnStarts[idx]);
                    }
                    else
                    {
                        iStartRow = r.StartRow;
                        iEndRow = r.EndRow;
                    }
                }
                else
                {
                    if (fixRow > 0)
                        iStartRow = 0;
                    else if (sp.PageState.RowStarts[idx] != -1 && sp.PageState.ColumnStarts[idx] != -1)
                        iStartRow = Math.Min(sp.PageState.RowStarts[idx], iStartRow);
                }

                // Column headers take every column of the worksheet, from 0 to ColumnCount - 1.
                if (type == WorksheetSubType.ColumnHeader)
                {
                    iStartColumn = 0;
                    iEndColumn = ((WorksheetBase)sheet).ColumnCount - 1;
                }
            }
        }
        else
        {
            // On screen the range is the whole sheet. The main area uses the SheetView's counts,
            // and headers use the worksheet's own row and column counts.
            iStartRow = 0;
            iStartColumn = 0;
            if (type == WorksheetSubType.None)
            {
                iEndRow = sv.RowCount - 1;
                iEndColumn = sv.ColumnCount - 1;
            }
            else
            {
                iEndRow = ((WorksheetBase)sheet).RowCount - 1;
                iEndColumn = ((WorksheetBase)sheet).ColumnCount - 1;
            }
        }

        // On later printed pages, a cell in the page's first column or first row gets its left or
        // top edge forced on, even when the caller passed false. This puts a line on the page
        // edge.
        if (ctx.IsPrinting && type == WorksheetSubType.None && info.currentPageIndex > 0)
        {
            ListItem svrow = srows[info.currentPageIndex];
            if (!drawLeft && col == svrow.StartColumn)
                drawLeft = true;
            if (!drawTop && row == svrow.StartRow)
                drawTop = true;
        }

        // Top and left are painted only when the flags ask for them. Right and bottom always
        // follow, in edgeOrder order.
        if (drawTop)
        {
            PaintBorder(ctx, sheet, BordersIndex.EdgeTop, row, col, startRow, endRow, startColumn, endColumn, cellRect, clipRect, leftExtent, topExtent, rightExtent, span, iStartRow, iStartColumn, iEndRow, iEndColumn, dpix, dpiy, isLockSpillCell, backClip);
        }

        if (drawLeft)
        {
            PaintBorder(ctx, sheet, BordersIndex.EdgeLeft, row, col, startRow, endRow, startColumn, endColumn, cellRect, clipRect, leftExtent, topExtent, rightExtent, span, iStartRow, iStartColumn, iEndRow, iEndColumn, dpix, dpiy, isLockSpillCell, backClip);
        }

        for (int i = 0, len = edgeOrder.Length; i < len; i++)
        {
            BordersIndex index = edgeOrder[i];
            // Because && binds tighter than ||, this reads as: drawDiagonals, or the index is not
            // a diagonal. So the two diagonals are skipped only when drawDiagonals is false.
            if (drawDiagonals || index != BordersIndex.DiagonalDown && index != BordersIndex.DiagonalUp)
            {
                PaintBorder(ctx, sheet, index, row, col, startRow, endRow, startColumn, endColumn, cellRect, clipRect, leftExtent, topExtent, rightExtent, span, iStartRow, iStartColumn, iEndRow, iEndColumn, dpix, dpiy, isLockSpillCell, backClip);
            }
        }
    }

    /// <summary>
    /// Draws one edge or diagonal of a cell. It may return early without drawing when the edge lies
    /// inside a span, sits past the last column or row with no line, or has no geometry. A custom
    /// border object from extension data is painted in place of the line when one exists.
    /// </summary>
    internal void PaintBorder(SpreadCellPainter ctx, GrapeCity.Spreadsheet.Worksheet worksheet, BordersIndex index, int row, int column, int startRow, int endRow, int startColumn, int endColumn, GrapeCity.Drawing.Rect cellRect, GrapeCity.Drawing.Rect clipRect, int leftExtent, int topExtent, int rightExtent, CellSpanInfo span, int rangeStartRow, int rangeStartColumn, int rangeEndRow, int rangeEndColumn, float dpix, float dpiy, bool isLockSpillCell, bool backClip)
    {
        BorderLayoutEngine sEngine = ctx.BorderEngine;
        double[] xData;
        double[] yData;
        double[] dashOffsets;
        double[] clipOffsetX;
        double[] clipOffsetY;
        BorderLine bl;
        SpreadWindowGraphics windowGraphics = (SpreadWindowGraphics)ctx.WindowGraphics;
        System.Drawing.Graphics g = windowGraphics.DeviceContext as System.Drawing.Graphics;
        PdfGraphics pg = ctx.PdfGraphics;
        System.Drawing.Drawing2D.GraphicsState state = null;
        object pdfState = null;

        object extend;
        WorksheetSubType subType = ctx.SheetSubType;
        SpreadView view = ctx.ActiveView;

        bool isDefault = false;
        // Diagonals skip the span and last-column checks and go straight to layout.
        if (index == BordersIndex.DiagonalDown || index == BordersIndex.DiagonalUp)
        {
            GetBorderData(ctx, worksheet, row, column, sEngine, cellRect, clipRect, startRow, startColumn, endRow, endColumn, index, rangeStartRow, rangeStartColumn, rangeEndRow, rangeEndColumn, dpix, dpiy, out bl, out extend, out xData, out yData, out clipOffsetX, out clipOffsetY, out dashOffsets);
        }
        else
        {
            // For spans in mode 2, backClip drops the left and right edges entirely. Otherwise
            // only the outer edges are kept. With span.Row 2 and RowCount 3 outside the main area,
            // spanEnd is 4, so the right edge is skipped at 2 and 3 and drawn at 4. Likewise the
            // left edge is drawn only at 2.
            if (span != null && span.Mode == 2)
            {
                if (backClip)
                {
                    if (index == BordersIndex.EdgeRight || index == BordersIndex.EdgeLeft)
                    {
                        return;
                    }
                }
                if (index == BordersIndex.EdgeRight)
                {
                    int spanEnd = (subType == WorksheetSubType.None) ? view.FindPreviousVisibleColumn(span.Row + span.RowCount - 1, false, false) : (span.Row + span.RowCount - 1);
                    if (span.Row <= column && column < spanEnd)
                    {
                        return;
                    }
                }
                else if (index == BordersIndex.EdgeLeft)
                {
                    int spanStart = (subType == WorksheetSubType.None) ? view.GetVisibleColumn(span.Row, false, false) : span.Row;
                    if (spanStart < column && column <= span.Row + span.RowCount - 1)
                    {
                        return;
                    }
                }
            }

            // The return value is true only when layout reported a default, undecorated edge.
            isDefault = GetBorderData(ctx, worksheet, row, column, sEngine, cellRect, clipRect, startRow, startColumn, endRow, endColumn, index, rangeStartRow, rangeStartColumn, rangeEndRow, rangeEndColumn, dpix, dpiy, out bl, out extend, out xData, out yData, out clipOffsetX, out clipOffsetY, out dashOffsets);

            // On screen, the last column with no trailing frozen columns and no right line gets no
            // right edge. The exception is a pinned column after the frozen ones, when pinned
            // columns are available. This stops a gridline being drawn past the sheet's end.
            if (!ctx.IsPrinting && column == ((WorksheetBase)worksheet).ColumnCount - 1 && ctx.SourceSheetView.FrozenTrailingColumnCount == 0)
            {
                if (subType == WorksheetSubType.None || subType == WorksheetSubType.RowHeader)
                {
                    if (index == BordersIndex.EdgeRight && bl.Style == BorderLineStyle.None)
                    {
                        if (!ctx.ActiveView.IsPinnedColumnAvailable() || !SpreadView.ContainsPinnedIndex(column, ctx.SourceSheetView.GetPinnedIndexesAfterFrozen(false)))
                        {
                            return;
                        }
                    }
                }
            }
            // The same rule applies to the bottom edge of the last row, but only in column
            // headers.
            if (!ctx.IsPrinting && row == ((WorksheetBase)worksheet).RowCount - 1 && ctx.SourceSheetView.FrozenTrailingRowCount == 0)
            {
                if (subType == WorksheetSubType.ColumnHeader)
                {
                    if (index == BordersIndex.EdgeBottom && bl.Style == BorderLineStyle.None)
                    {
                        if (!ctx.ActiveView.IsPinnedRowAvailable() || !SpreadView.ContainsPinnedIndex(row, ctx.SourceSheetView.GetPinnedIndexesAfterFrozen(true)))
                        {
                            return;
                        }
                    }
                }
            }
        }

        // A null xData means nothing to draw. ResolveBorderData nulls it for empty edges, and
        // GetBorderData nulls it for style None.
        if (xData != null)
        {
            // The drawing state is saved so that any state changes made while drawing, such as
            // diagonal clipping, are undone by the matching Restore afterwards.
            if (pg != null)
            {
                pdfState = pg.Save();
            }
            else
            {
                state = g.Save();
            }

            // Extension data carries a custom border object, which paints the cell as a whole
            // rather than one line.
            BorderExtensionData extData = extend as BorderExtensionData;
            if (extData != null)
            {
                GrapeCity.Spreadsheet.Workbook swb = worksheet.Workbook;
                int x = cellRect.X;
                int y = cellRect.Y;
                int w = cellRect.Width;
                int h = cellRect.Height;

                BorderSides renderSides;
                BorderSides borderSides;
                // This re-reads the flattened render border of this exact cell and builds the
                // border objects for both its extension data and this edge's data. It paints only
                // when the cell has extension data and both objects are Equal. bb stays null when
                // currentExtData is null, but the method returns in that case.
                GrapeCity.Spreadsheet.Border b = swb.Styles.GetFlatRenderBorder(worksheet, row, column, out renderSides, out borderSides, true);
                BorderExtensionData currentExtData = (BorderExtensionData)StyleUtils.GetBorderExtendData(ref b);
                IBorder bb = null;
                if (currentExtData == null || !(bb = createBorder(b, extData, swb)).Equals(createBorder(b, currentExtData, swb)))
                    return;

                // GetBorderGrayscale is called with true for this paint, and its result is kept in
                // isGrayScale so the same call can pass it back after painting.
                bool isGrayScale = false;
                if (ctx.IsGrayscale)
                {
                    isGrayScale = SpreadView.GetBorderGrayscale(bb, true);
                }

                // For each side with a zero inset on the range's outer edge, a NoLine is drawn
                // first. DrawBorderLine turns it into the gridline or skin colour under the custom
                // border. Left and right swap x positions in right-to-left layout.
                var inset = bb.Inset;
                if (inset.Left == 0 && column == startColumn)
                {
                    //left
                    DrawBorderLine(ctx, BorderLine.NoLine, ctx.RightToLeft ? new double[] { x + w - leftExtent, x + w - leftExtent } : new double[] { x - leftExtent, x - leftExtent }, new double[] { y, (y + h) }, null, null, null, bl.Color, BordersIndex.EdgeLeft, null);
                }
                if (inset.Top == 0 && row == startRow)
                {
                    //top
                    DrawBorderLine(ctx, BorderLine.NoLine, new double[] { x, x + w }, new double[] { y - topExtent, y - topExtent }, null, null, null, bl.Color, BordersIndex.EdgeTop, null);
                }
                if (inset.Right == 0 && column == endColumn)
                {
                    //right
                    DrawBorderLine(ctx, BorderLine.NoLine, ctx.RightToLeft ? new double[] { x - leftExtent, x - leftExtent } : new double[] { x + w - leftExtent, x + w - leftExtent }, new double[] { y, (y + h) }, null, null, null, bl.Color, BordersIndex.EdgeRight, null);
                }
                // The bottom line sits at y + h - 1, the last pixel row inside the cell.
                if (inset.Bottom == 0 && row == endRow)
                {
                    //bottom
                    DrawBorderLine(ctx, BorderLine.NoLine, new double[] { x, x + w }, new double[] { (y + h) - 1, (y + h) - 1 }, null, null, null, bl.Color, BordersIndex.EdgeBottom, null);
                }

                // The custom border covers the cell widened by leftExtent and rightExtent and
                // raised by topExtent, with no extension below. PDF output needs IBorder3. On
                // GDI+, IBorder2 gets the right-to-left flag and other borders use plain Paint.
                if (pg != null)
                {
                    if (bb is IBorder3 border3)
                        border3.Paint((IBorderGraphics)pg, (float)(x - leftExtent), (float)(y - topExtent), (float)(w + leftExtent + rightExtent), (float)(h + topExtent), ctx.RightToLeft);
                }
                else
                {
                    if (bb is IBorder2 ib2)
                        ib2.Paint(g, x - leftExtent, y - topExtent, w + leftExtent + rightExtent, h + topExtent, ctx.RightToLeft);
                    else
                        bb.Paint(g, x - leftExtent, y - topExtent, w + leftExtent + rightExtent, h + topExtent);
                }

                if (pg != null)
                {
                    pg.Restore(pdfState);
                }
                else
                {
                    g.Restore(state);
                }

                if (ctx.IsGrayscale)
                {
                    SpreadView.GetBorderGrayscale(bb, isGrayScale);
                }
                return;
            }

            // The plain line path goes through the virtual PaintBorderLine, so a subclass can
            // change how a single line is drawn.
            PaintBorderLine(ctx, bl, cellRect, xData, yData, dashOffsets, clipOffsetX, clipOffsetY, bl.Color, index, isLockSpillCell);

            if (pg != null)
                pg.Restore(pdfState);
            else
                g.Restore(state);
        }
    }

    /// <summary>
    /// The base version ignores cellRectangle and isLockSpillCell and draws with no custom brush,
    /// so header lines fall back to headerLineBrush.
    /// </summary>
    internal virtual void PaintBorderLine(SpreadCellPainter ctx, BorderLine bl, GrapeCity.Drawing.Rect cellRectangle, double[] xData, double[] yData, double[] dashOffsets, double[] clipOffsetX, double[] clipOffsetY, Color color, BordersIndex index, bool isLockSpillCell)
    {
        DrawBorderLine(ctx, bl, xData, yData, dashOffsets, clipOffsetX, clipOffsetY, color, index, null);
    }

    /// <summary>
    /// The brush is cached per orientation. Flat lines use Color, Lowered lines ShadowColor and
    /// Raised lines HighlightColor, converted to grayscale when the context asks for it. An empty
    /// colour or another type gives defaultBrush. The cached brush is reused until ReleaseBrushes,
    /// even if the GridLine or grayscale setting changes meanwhile.
    /// </summary>
    private Brush getGridlineBrush(SpreadCellPainter ctx, FarPoint.Win.Spread.GridLine gl, bool isVertical, Brush defaultBrush)
    {
        Brush b = isVertical ? verticalGridBrush : horizontalGridBrush;
        if (b == null)
        {
            if (gl.Type == GridLineType.Flat)
            {
                if (!gl.Color.IsEmpty)
                    b = new SolidBrush(ctx.IsGrayscale ? FarPoint.Win.ElementWindowless.ToGrayscale(gl.Color) : gl.Color);
            }
            else if (gl.Type == GridLineType.Lowered)
            {
                if (!gl.ShadowColor.IsEmpty)
                    b = new SolidBrush(ctx.IsGrayscale ? FarPoint.Win.ElementWindowless.ToGrayscale(gl.ShadowColor) : gl.ShadowColor);
            }
            else if (gl.Type == GridLineType.Raised)
            {
                if (!gl.HighlightColor.IsEmpty)
                    b = new SolidBrush(ctx.IsGrayscale ? FarPoint.Win.ElementWindowless.ToGrayscale(gl.HighlightColor) : gl.HighlightColor);
            }
            // The fallback is cached as well, which is why ReleaseBrushes compares each slot with
            // gridLineBrush before disposing.
            if (b == null)
                b = defaultBrush;
            if (isVertical)
            {
                verticalGridBrush = b;
            }
            else
            {
                horizontalGridBrush = b;
            }
        }
        return b;
    }

    /// <summary>
    /// x and y hold endpoint pairs. Entries 0 and 1 form the first line. Double borders read
    /// entries 4 and 5 for the second line, and slanted dash-dot borders read entries 2 and 3. Null
    /// arrays draw nothing.
    /// </summary>
    internal void DrawBorderLine(SpreadCellPainter ctx, BorderLine border, double[] x, double[] y, double[] dashOffsets, double[] clipOffsetX, double[] clipOffsetY, Color color, BordersIndex index, Brush custBrush = null)
    {
        if (x == null || y == null)
            return;

        bool isDiagonal = index == BordersIndex.DiagonalDown || index == BordersIndex.DiagonalUp;
        System.Drawing.Graphics g = ((SpreadWindowGraphics)ctx.WindowGraphics).DeviceContext as System.Drawing.Graphics;
        PdfGraphics pg = ctx.PdfGraphics;
        BorderLineData bld = BorderLayoutEngine.GetBorderLineData(border);
        GrapeCity.Spreadsheet.Workbook wb = (GrapeCity.Spreadsheet.Workbook)((ISheet)ctx.Worksheet).Workbook;
        SheetView sv = ctx.SourceSheetView;
        Brush brush;
        bool needdis = false;
        var style = border.Style;
        // An edge with no line falls back to a gridline. For the main sheet area, none is drawn
        // when printing with ShowGrid off, when the worksheet hides gridlines, or when the
        // matching orientation's GridLine type is None.
        if (BorderLayoutEngine.IsEmptyOrNoLine(style))
        {
            //no border drawn, then go to check grid line setting
            if (ctx.SheetSubType == WorksheetSubType.None)
            {
                if (ctx.IsPrinting && !ctx.SourceSheetView.PrintInfo.ShowGrid)//do not print gridline
                    return;

                //do not show gridline
                if (!((GrapeCity.Spreadsheet.Worksheet)sv.Worksheet).View.DisplayGridlines || ((index == BordersIndex.EdgeLeft || index == BordersIndex.EdgeRight) && sv.VerticalGridLine.Type == GridLineType.None)
                    || ((index == BordersIndex.EdgeBottom || index == BordersIndex.EdgeTop) && sv.HorizontalGridLine.Type == GridLineType.None))
                    return;
            }

            // A skin's gridline colour takes precedence over the GridLine settings. The brush is
            // new, so it is marked for disposal.
            if (sv.ActiveSkin != null)
            {
                if (ctx.IsGrayscale)
                    brush = new System.Drawing.SolidBrush(GraphicsDrawingContext.ToGrayscaleColor(sv.ActiveSkin.GridLineColor));
                else
                    brush = new System.Drawing.SolidBrush(sv.ActiveSkin.GridLineColor);
                needdis = true;
            }
            else if (ctx.SheetSubType == WorksheetSubType.None)
            {
                // In the main area, horizontal and vertical edges use the cached per-orientation
                // brushes. Any other index uses the shared gridLineBrush.
                if (index == BordersIndex.EdgeBottom || index == BordersIndex.EdgeTop)
                {
                    var gl = sv.HorizontalGridLine;
                    brush = getGridlineBrush(ctx, gl, false, gridLineBrush);
                }
                else if (index == BordersIndex.EdgeLeft || index == BordersIndex.EdgeRight)
                {
                    var gl = sv.VerticalGridLine;
                    brush = getGridlineBrush(ctx, gl, true, gridLineBrush);
                }
                else
                {
                    brush = gridLineBrush;
                }
            }
            else
            {
                // In headers, printing uses printLineBrush, and the screen uses custBrush when
                // given, else headerLineBrush. needdis stays false, so these shared brushes are
                // never disposed here.
                if (ctx.IsPrinting)
                {
                    brush = printLineBrush;
                }
                else
                {
                    brush = custBrush ?? headerLineBrush;
                }
            }
        }
        else if (color.IsNoDefinedColor())
        {
            // A line with no defined colour uses the system black brush, which is not disposed.
            brush = Brushes.Black;
        }
        else
        {
            // An explicit colour gets a new brush converted by the context, which is disposed at
            // the end.
            brush = new System.Drawing.SolidBrush(ctx.ToGdiColor(color));
            needdis = true;
        }
        // A diagonal double line is one 3-unit pen whose CompoundArray {0, 0.33, 0.67, 1} splits
        // it into two strands with a gap. Horizontal and vertical double lines are two 1-pixel
        // lines from pairs 0-1 and 4-5.
        if (border.Style == BorderLineStyle.Double)
        {
            double x1 = x[0];
            double x2 = x[1];
            double y1 = y[0];
            double y2 = y[1];
            double clipX1 = 0;
            double clipX2 = 0;
            double clipY1 = 0;
            double clipY2 = 0;
            if (clipOffsetX != null)
            {
                clipX1 = clipOffsetX[0];
                clipX2 = clipOffsetX[1];
            }
            if (clipOffsetY != null)
            {
                clipY1 = clipOffsetY[0];
                clipY2 = clipOffsetY[1];
            }
            if (isDiagonal)
            {
                System.Drawing.Pen pen = new System.Drawing.Pen(brush, 3);
                pen.Alignment = PenAlignment.Center;
                pen.CompoundArray = new float[] { 0, 0.33f, 0.67f, 1 };
                // The clip box spans the min and max of each offset pair, and a null array leaves
                // that axis at 0 to 0. For example, clipOffsetX {10, 4} gives minX 4 and maxX 10.
                float minX = (float)Math.Min(clipX1, clipX2);
                float minY = (float)Math.Min(clipY1, clipY2);
                float maxX = (float)Math.Max(clipX1, clipX2);
                float maxY = (float)Math.Max(clipY1, clipY2);
                ctx.ClipRegion(minX, minY, maxX, maxY);
                ctx.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
            }
            else
            {
                System.Drawing.Pen pen = new System.Drawing.Pen(brush, 1);
                ctx.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);

                System.Drawing.Pen pen1 = new System.Drawing.Pen(brush, 1);
                x1 = x[4];
                x2 = x[5];
                y1 = y[4];
                y2 = y[5];
                ctx.DrawLine(pen1, (float)x1, (float)y1, (float)x2, (float)y2);
            }
        }
        else if (border.Style == BorderLineStyle.SlantedDashDot)
        {
            // Slanted dash-dot draws two strokes. Pair 0-1 uses the FarDash pattern with
            // dashOffsets[0], and pair 2-3 uses MiddleDash with dashOffsets[1]. dashOffsets must
            // be non-null whenever a pattern exists.
            double x1 = x[0];
            double x2 = x[1];
            double y1 = y[0];
            double y2 = y[1];

            if (isDiagonal)
            {
                double clipX1 = 0;
                double clipX2 = 0;
                double clipY1 = 0;
                double clipY2 = 0;
                if (clipOffsetX != null)
                {
                    clipX1 = clipOffsetX[0];
                    clipX2 = clipOffsetX[1];
                }
                if (clipOffsetY != null)
                {
                    clipY1 = clipOffsetY[0];
                    clipY2 = clipOffsetY[1];
                }
                float minX = (float)Math.Min(clipX1, clipX2);
                float minY = (float)Math.Min(clipY1, clipY2);
                float maxX = (float)Math.Max(clipX1, clipX2);
                float maxY = (float)Math.Max(clipY1, clipY2);
                ctx.ClipRegion(minX, minY, maxX, maxY);
            }

            PointF leftPoint = new PointF((float)x1, (float)y1);
            PointF rightPoint = new PointF((float)x2, (float)y2);

            System.Drawing.Pen pen = new System.Drawing.Pen(brush, 1);
            pen.DashCap = DashCap.Flat;
            if (bld.FarDash != null)
            {
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = ToFloatArray(bld.FarDash);
                pen.DashOffset = (float)dashOffsets[0];
            }
            ctx.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);

            System.Drawing.Pen pen1 = new System.Drawing.Pen(brush, 1);
            x1 = x[2];
            x2 = x[3];
            y1 = y[2];
            y2 = y[3];
            leftPoint = new PointF((float)x1, (float)y1);
            rightPoint = new PointF((float)x2, (float)y2);

            pen1.DashCap = DashCap.Flat;
            if (bld.MiddleDash != null)
            {
                pen1.DashStyle = DashStyle.Custom;
                pen1.DashPattern = ToFloatArray(bld.MiddleDash);
                pen1.DashOffset = (float)dashOffsets[1];
            }

            ctx.DrawLine(pen1, (float)x1, (float)y1, (float)x2, (float)y2);
        }
        else
        {
            // Every other style is one line of DrawingThickness, dashed by MiddleDash starting at
            // dashOffsets[0] when a pattern exists.
            double x1 = x[0];
            double x2 = x[1];
            double y1 = y[0];
            double y2 = y[1];
            PointF leftPoint = new PointF((float)x1, (float)y1);
            PointF rightPoint = new PointF((float)x2, (float)y2);

            if (isDiagonal)
            {
                double clipX1 = 0;
                double clipX2 = 0;
                double clipY1 = 0;
                double clipY2 = 0;
                if (clipOffsetX != null)
                {
                    clipX1 = clipOffsetX[0];
                    clipX2 = clipOffsetX[1];
                }
                if (clipOffsetY != null)
                {
                    clipY1 = clipOffsetY[0];
                    clipY2 = clipOffsetY[1];
                }
                float minX = (float)Math.Min(clipX1, clipX2);
                float minY = (float)Math.Min(clipY1, clipY2);
                float maxX = (float)Math.Max(clipX1, clipX2);
                float maxY = (float)Math.Max(clipY1, clipY2);
                ctx.ClipRegion(minX, minY, maxX, maxY);
            }

            System.Drawing.Pen pen = new System.Drawing.Pen(brush, (float)bld.DrawingThickness);
            pen.DashCap = DashCap.Flat;
            if (bld.MiddleDash != null)
            {
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = ToFloatArray(bld.MiddleDash);
                pen.DashOffset = (float)dashOffsets[0];
            }
            ctx.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
        }
        // Only brushes created in this call are disposed. Shared and system brushes stay alive.
        if (needdis)
            brush.Dispose();
    }

    /// <summary>
    /// Pen.DashPattern needs floats, so each double is narrowed. A null pattern passes through as
    /// null.
    /// </summary>
    private float[] ToFloatArray(double[] b)
    {
        if (b == null)
        {
            return null;
        }
        float[] result = new float[b.Length];
        for (int i = 0; i < b.Length; i++)
        {
            result[i] = (float)b[i];
        }
        return result;
    }

    private static BorderPainter instance = new BorderPainter();

    /// <summary>
    /// This is the shared fallback for gridlines and is never disposed in this class.
    /// </summary>
    private static Brush gridLineBrush = Brushes.LightGray;

    /// <summary>
    /// These fixed greys are for header lines on screen and for header lines when printing. Both
    /// are shared across all instances.
    /// </summary>
    private static Brush headerLineBrush = new SolidBrush(System.Drawing.Color.FromArgb(255, 179, 179, 179));

    private static Brush printLineBrush = new SolidBrush(System.Drawing.Color.FromArgb(255, 153, 153, 153));

    /// <summary>
    /// This DPI is used for border layout when drawing to PDF, in place of device DPI.
    /// </summary>
    private static int pdfDpi = 1200;

    internal System.Drawing.Color DefaultBorderColor = System.Drawing.Color.FromArgb(255, 153, 153, 153);

    /// <summary>
    /// The cached horizontal gridline brush, filled by getGridlineBrush and cleared by
    /// ReleaseBrushes.
    /// </summary>
    private Brush horizontalGridBrush;

    /// <summary>
    /// The cached vertical gridline brush, filled by getGridlineBrush and cleared by
    /// ReleaseBrushes.
    /// </summary>
    private Brush verticalGridBrush;

    /// <summary>
    /// Top and left are absent because PaintBorders paints them separately, only when its flags ask
    /// for them.
    /// </summary>
    private BordersIndex[] edgeOrder = { BordersIndex.EdgeRight, BordersIndex.EdgeBottom, BordersIndex.DiagonalDown, BordersIndex.DiagonalUp };

    /// <summary>
    /// This virtual hook wraps ResolveBorderData. It nulls xData when the line style is None, so
    /// PaintBorder draws nothing for that edge. It returns the resolver's default-edge flag
    /// unchanged.
    /// </summary>
    protected virtual bool GetBorderData(SpreadCellPainter ctx, GrapeCity.Spreadsheet.Worksheet sheet, int row, int col, BorderLayoutEngine engine, GrapeCity.Drawing.Rect cellRect, GrapeCity.Drawing.Rect clipRect, int startRow, int startColumn, int endRow, int endColumn, BordersIndex index, int rangeStartRow, int rangeStartColumn, int rangeEndRow, int rangeEndColumn, float dpix, float dpiy, out BorderLine bl, out object extend, out double[] xData, out double[] yData, out double[] clipOffsetX, out double[] clipOffsetY, out double[] dashOffsets)
    {
        bool isEmpty = ResolveBorderData(ctx, sheet, row, col, engine, cellRect, clipRect, startRow, startColumn, endRow, endColumn, index, rangeStartRow, rangeStartColumn, rangeEndRow, rangeEndColumn, dpix, dpiy, out bl, out extend, out xData, out yData, out clipOffsetX, out clipOffsetY, out dashOffsets);
        if (bl.Style == BorderLineStyle.None)
            xData = null;

        return isEmpty;
    }

    /// <summary>
    /// The engine lays out every border of the cell on each call, and one edge is then picked by
    /// index. Each rectangle is built from X, Y, Right and Bottom, and the range bounds and DPI are
    /// passed through so layout matches the page or screen.
    /// </summary>
    internal bool ResolveBorderData(SpreadCellPainter ctx, GrapeCity.Spreadsheet.Worksheet sheet, int row, int col, BorderLayoutEngine engine, GrapeCity.Drawing.Rect cellRect, GrapeCity.Drawing.Rect clipRect, int startRow, int startColumn, int endRow, int endColumn, BordersIndex index, int rangeStartRow, int rangeStartColumn, int rangeEndRow, int rangeEndColumn, float dpix, float dpiy, out BorderLine bl, out object extend, out double[] xData, out double[] yData, out double[] clipOffsetX, out double[] clipOffsetY, out double[] dashOffsets)
    {
        CellBorderData borderData = null;
        bool bEmpty = false;
        CellBorderInfo cellBorder = engine.GetBorderLayout(
            new GrapeCity.Drawing.Rectangle(cellRect.X, cellRect.Y, cellRect.Right, cellRect.Bottom),
            new GrapeCity.Drawing.Rectangle(clipRect.X, clipRect.Y, clipRect.Right, clipRect.Bottom),
            sheet,
            startRow, startColumn, endRow, endColumn, row, col,
            ctx.RightToLeft, rangeStartRow, rangeStartColumn, rangeEndRow, rangeEndColumn, dpix, dpiy, ctx, ctx);
        switch (index)
        {
            case BordersIndex.EdgeTop:
                borderData = cellBorder.Top;
                break;
            case BordersIndex.EdgeLeft:
                borderData = cellBorder.Left;
                break;
            case BordersIndex.EdgeBottom:
                borderData = cellBorder.Bottom;
                break;
            case BordersIndex.EdgeRight:
                borderData = cellBorder.Right;
                break;
            case BordersIndex.DiagonalDown:
                borderData = cellBorder.DiagonalDown;
                break;
            // The default case covers DiagonalUp and any other index value.
            default:
                borderData = cellBorder.DiagonalUp;
                break;
        }

        // An empty edge sets every output to null, so nothing is drawn, and the method returns
        // false.
        if (borderData == CellBorderData.Empty)
        {
            bl = BorderLine.Empty;
            extend = null;
            xData = null;
            yData = null;
            clipOffsetX = null;
            clipOffsetY = null;
            dashOffsets = null;
        }
        else if (borderData == CellBorderData.Default)
        {
            switch (index)
            {
                case BordersIndex.EdgeTop:
                    xData = new double[] { cellRect.X - 1, cellRect.Right - 1 };
                    yData = new double[] { cellRect.Y - 0.5, cellRect.Y - 0.5 };
                    break;
                case BordersIndex.EdgeLeft:
                    xData = new double[] { (cellRect.X - 0.5), cellRect.X - 0.5 };
                    yData = new double[] { cellRect.Y, cellRect.Bottom - 1 };
                    break;
                case BordersIndex.EdgeBottom:
                    xData = new double[] { cellRect.X - 1, cellRect.Right - 1 };
                    yData = new double[] { cellRect.Bottom - 0.5, cellRect.Bottom - 0.5 };
                    break;
                // Right and both diagonals share this geometry, since only the four edges are
                // listed.
                default:
                    xData = new double[] { cellRect.Right - 0.5, cellRect.Right - 0.5 };
                    yData = new double[] { cellRect.Y, cellRect.Bottom - 1 };
                    break;
            }
            bl = BorderLine.NoLine;
            extend = null;
            clipOffsetX = null;
            clipOffsetY = null;
            dashOffsets = null;
            bEmpty = true;
        }
        else
        {
            // An explicit border copies the line, extension data, endpoints, clip offsets and dash
            // offsets that layout computed.
            bl = borderData.BorderLine;
            extend = borderData.Extend;
            xData = borderData.XData;
            yData = borderData.YData;
            clipOffsetX = borderData.ClipOffsetXData;
            clipOffsetY = borderData.ClipOffsetYData;
            dashOffsets = borderData.StrokeDashOffsets;
        }
        return bEmpty;
    }
}
