/*
 * Draws the non-cell layers of one printed sheet (drawing objects, shapes and comments, hosted
 * controls and notes) onto a GDI+ Graphics, and also onto a PDF graphics target when one is given.
 * Column and row segment lists are built once, cached on the painting context, and then used to
 * find pixel positions and frozen start indices. Each layer walks a 2x2 grid of panes, with index
 * -1 and 0 on each axis, whose bounds come from clipRectangles. For every pane it sets a cell
 * range on the layer's container, clips and translates the graphics, prints, and then puts the
 * graphics state and the container's range back. When the first column or row segment starts at a
 * frozen index from the layout cache, the drawing, control and note layers each get an extra print
 * pass over that frozen range.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// Prints the drawing, shape, control and note layers for the sheet. clipRectangles is
        /// indexed [row + 1, col + 1], so pane index -1 maps to slot 0 and pane 0 maps to slot 1.
        /// pdfGraphics may be null; in that case every Print call goes to the GDI+ Graphics
        /// instead.
        /// </summary>
        private void PrintSheetContents(CellPaintingContext graphicsFactory, SheetView sheet, FarPoint.PDF.PdfGraphics pdfGraphics, System.Drawing.Rectangle[,] clipRectangles)
        {
            Graphics g = graphicsFactory.Graphics;
            // When the context has no buffer graphics, the main Graphics is used for measuring.
            // gMetadata is used only to build the column segments.
            Graphics gMetadata = graphicsFactory.BufferGraphics ?? g;

            int i;
            int j;

            // Both start at 0, and each layer block below runs only when both are 0. Each block
            // resets them to 0 when it finishes, so the blocks after it still run.
            int col = 0;
            int row = 0;

            // When the caller passes no pane rectangles, they are built from the sheet's header
            // regions.
            if (clipRectangles == null)
            {
                clipRectangles = BuildHeaderRegions(sheet);
            }

            // The segment lists are stored on the painting context (columnCache and rowCache) and
            // are also kept here. Column segments give Index, Start and Size, and row segments
            // give Index, Origin and Size. These are used to test the frozen start, to size the
            // frozen strips, and to trim the PDF clip.
            AxisBandList cplist = graphicsFactory.columnCache = BuildColumnPrintSegments(graphicsFactory, gMetadata, sheet, col);
            SegmentList rplist = graphicsFactory.rowCache = BuildRowPrintSegments(graphicsFactory, sheet, row);

            // Passed unchanged to every Print call in all layers.
            float scaleRatio = sheet.PrintInfo.p_i;

            // Per-index arrays read at PrintInfo.at: the first gives the printable width and the
            // second the printable height. Both narrow the clip and printArea for the main panes.
            var mergedColumnHeaders = spreadControl.GetPageMeasures(sheet, true, false);
            var mergedRowHeaders = spreadControl.GetPageMeasures(sheet, false, false);

            // Position of the sheet in its collection, used to index every LayoutCache array
            // below.
            int sheetIndex = sheet.RalraNo.Sheets.IndexOf(sheet);
            if (sheet.PrintInfo.PrintShapes && col == 0 && row == 0)
            {
                var drawing = sheet.DrawingContainer;
                if (drawing != null && drawing.Count > 0)
                {
                    // The container's pane indexes and size are changed for each pass. The finally
                    // block restores them, so the container is left as it was even if printing
                    // throws.
                    int savedColumnPane = drawing.ColumnPane;
                    int savedRowPane = drawing.RowPane;

                    Size savedDrawingSize = drawing.Size;

                    try
                    {
                        // Four passes: col and row each take -1 and then 0. The -1 pane always
                        // starts at column or row 0, and the 0 pane takes its range from
                        // PrintInfo._dc.
                        col = -1;
                        for (; col < 1; col++)
                        {
                            drawing.ColumnPane = col;
                            row = -1;
                            for (; row < 1; row++)
                            {
                                drawing.RowPane = row;
                                Rectangle rc = clipRectangles[row + 1, col + 1];
                                i = rc.X;
                                j = rc.Y;
                                var subWidth = rc.Width;
                                var subHeight = rc.Height;

                                // The last column and row viewports are one pixel smaller.
                                if (col == this.GetColumnViewportCount() - 1)
                                {
                                    // Example: with one column viewport, pane col 0 matches count
                                    // - 1, so a rectangle 200 wide is drawn 199 wide.
                                    subWidth -= 1;
                                }
                                if (row == this.GetRowViewportCount() - 1)
                                {
                                    subHeight -= 1;
                                }

                                Rectangle renderRectangle = new Rectangle(i, j, subWidth, subHeight);

                                // Both graphics states are saved before any clip is set. They are
                                // restored before the early continue below and at the end of the
                                // pass.
                                var savedGraphics = g.Save();
                                object savedPdfGraphics = pdfGraphics == null ? null : pdfGraphics.Save();
                                // An empty pane skips all clipping and drawing for this pass.
                                if (renderRectangle.Width > 0 && renderRectangle.Height > 0)
                                {
                                    RectangleF clipRectangle = new RectangleF(renderRectangle.X, renderRectangle.Y, renderRectangle.Width, renderRectangle.Height);
                                    // Main panes clip to the truncated merged width and height at
                                    // index at; leading panes keep the full rectangle. Example: a
                                    // 500-wide pane with a merged width of 320.7 clips to 320.
                                    if (col == 0)
                                    {
                                        clipRectangle.Width = (float)(int)mergedColumnHeaders[sheet.PrintInfo.at];
                                    }
                                    if (row == 0)
                                    {
                                        clipRectangle.Height = (float)(int)mergedRowHeaders[sheet.PrintInfo.at];
                                    }
                                    // When m_j reports the column footer for this print, the
                                    // footer height bo.Height is taken off the clip.
                                    if (sheet.PrintInfo.m_j(sheet.ColumnFooterVisible))
                                    {
                                        clipRectangle.Height -= sheet.PrintInfo.bo.Height;
                                    }

                                    // In right-to-left layout the narrowed clip keeps the right
                                    // edge of the rectangle. Example: Right 600 with clip width
                                    // 320 gives X 280.
                                    if (IsRightToLeft())
                                    {
                                        clipRectangle.X = renderRectangle.Right - clipRectangle.Width;
                                    }

                                    // The PDF clip is set only when pdfGraphics exists, since
                                    // savedPdfGraphics is null otherwise.
                                    g.SetClip(clipRectangle);
                                    if (savedPdfGraphics != null)
                                    {
                                        pdfGraphics.SetClip(clipRectangle);
                                    }

                                    // These are the cell range of this pane, as first column,
                                    // first row, last column and last row. For a leading pane,
                                    // lastCol is min(_o[sheetIndex], ColumnCount) - 1. Example: _o
                                    // = 3 and ColumnCount = 10 give lastCol 2. A main pane reads
                                    // p_b, p_a, p_d and p_c from _dc[at].
                                    int drawColumn = col == -1 ? 0 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_b;
                                    int drawRow = row == -1 ? 0 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_a;
                                    int lastCol = col == -1 ? Math.Min(spreadControl.LayoutCache._o[sheetIndex], sheet.ColumnCount) - 1 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_d;
                                    int lastRow = row == -1 ? Math.Min(spreadControl.LayoutCache._n[sheetIndex], sheet.RowCount) - 1 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_c;

                                    // Frozen and split indices are copied into locals because the
                                    // checks below adjust them for this pass only; -1 marks an
                                    // index as absent.
                                    int columnFreezeIndex = spreadControl.LayoutCache._k[sheetIndex];
                                    int columnFreezeEndIndex = spreadControl.LayoutCache._m[sheetIndex];
                                    int columnSplitIndex = spreadControl.LayoutCache._j[sheetIndex];
                                    int columnSplitEndIndex = spreadControl.LayoutCache._l[sheetIndex];
                                    int rowFreezeEndIndex = spreadControl.LayoutCache._n[sheetIndex];
                                    int rowSplitEndIndex = spreadControl.LayoutCache._o[sheetIndex];

                                    // If _n is positive, columnFreezeEndIndex is raised to at
                                    // least _n when the split end reaches _n; otherwise both are
                                    // cleared to -1. Example: _n = 3, _l = 5, _m = 2 gives 3. With
                                    // _l = 2, both become -1.
                                    if (rowFreezeEndIndex > 0)
                                    {
                                        if (columnSplitEndIndex >= rowFreezeEndIndex)
                                        {
                                            columnFreezeEndIndex = Math.Max(rowFreezeEndIndex, columnFreezeEndIndex);
                                        }
                                        else
                                        {
                                            columnFreezeEndIndex = columnSplitEndIndex = -1;
                                        }
                                    }

                                    // This is the same adjustment, using _o against
                                    // columnSplitIndex and columnFreezeIndex. Example: _o = 4, _j
                                    // = 6, _k = 1 gives columnFreezeIndex 4. With _j = 3, both
                                    // become -1.
                                    if (rowSplitEndIndex > 0)
                                    {
                                        if (columnSplitIndex >= rowSplitEndIndex)
                                        {
                                            columnFreezeIndex = Math.Max(rowSplitEndIndex, columnFreezeIndex);
                                        }
                                        else
                                        {
                                            columnFreezeIndex = columnSplitIndex = -1;
                                        }
                                    }

                                    // At index 0 of a CellRange print, a start past a frozen index
                                    // is pulled back to that index. Example: drawColumn 8 with
                                    // columnFreezeIndex 2 becomes 2.
                                    if (sheet.PrintInfo.at == 0 && sheet.PrintInfo.PrintType == PrintType.CellRange)
                                    {
                                        if (columnFreezeIndex != -1 && drawColumn > columnFreezeIndex)
                                        {
                                            drawColumn = columnFreezeIndex;
                                        }
                                        if (columnFreezeEndIndex != -1 && drawRow > columnFreezeEndIndex)
                                        {
                                            drawRow = columnFreezeEndIndex;
                                        }
                                    }

                                    // Regions are created only when frozen strips are collected,
                                    // and they are disposed at the end of the pass.
                                    Region clipRegion = null;
                                    Region cplistClipRegion = null;
                                    Region rplistClipRegion = null;

                                    // printArea takes its position from GetFooterRectangle(...,
                                    // true) and its size from the merged arrays. In right-to-left
                                    // layout its right edge is aligned with the right edge of ae.
                                    // Example: X 50, ae.Width 600 and width 320 give X 330.
                                    RectangleF printArea = spreadControl.GetFooterRectangle(sheet, sheet.PrintInfo.at, true);
                                    printArea.Width = mergedColumnHeaders[sheet.PrintInfo.at];
                                    printArea.Height = mergedRowHeaders[sheet.PrintInfo.at];
                                    if (this.IsRightToLeft())
                                    {
                                        printArea.X = printArea.X + sheet.PrintInfo.ae.Width - printArea.Width;
                                    }
                                    
                                    // A main pane with a zero printable width or height has
                                    // nothing to draw, so it restores both states and moves to the
                                    // next pass. Leading panes never take this exit.
                                    if ((col >= 0 && printArea.Width == 0) || (row >= 0 && printArea.Height == 0))
                                    {
                                        g.Restore(savedGraphics);
                                        if (savedPdfGraphics != null)
                                        {
                                            pdfGraphics.Restore(savedPdfGraphics);
                                        }
                                        continue;
                                    }

                                    // The footer height is removed when the column footer is
                                    // visible. A border takes one pixel off each dimension.
                                    if (sheet.ColumnFooter.Visible)
                                    {
                                        printArea.Height -= sheet.PrintInfo.bo.Height;
                                    }
                                    if (sheet.PrintInfo.ShowBorder)
                                    {
                                        printArea.Width -= 1;
                                        printArea.Height -= 1;
                                    }

                                    // These hold the pixel start of the first column segment and
                                    // the origin of the first row segment, or 0 for an empty list.
                                    // In right-to-left layout they are shifted back by the pane
                                    // size. spanWidth and spanHeight run from those starts to the
                                    // pane's far edge. Example: rc.X 0, Width 400 and Start 40
                                    // give spanWidth 360.
                                    var actualTopFrozenLineWidth = (cplist.Count == 0 ? 0 : cplist[0].Start);
                                    var actualLeftFrozenLineHeight = (rplist.Count == 0 ? 0 : rplist[0].Origin);
                                    if (IsRightToLeft())
                                    {
                                        actualTopFrozenLineWidth -= rc.Width;
                                        actualLeftFrozenLineHeight -= rc.Height;
                                    }
                                    var spanWidth = (rc.X + rc.Width - actualTopFrozenLineWidth);
                                    var spanHeight = (rc.Y + rc.Height - actualLeftFrozenLineHeight);

                                    SizeF translate = new SizeF(0, 0);
                                    // The frozen pass runs only when the first column segment sits
                                    // at columnFreezeIndex or the first row segment sits at
                                    // columnFreezeEndIndex.
                                    if ((columnFreezeIndex != -1 && cplist.Count > 0 && cplist[0].Index == columnFreezeIndex) ||
                                        (columnFreezeEndIndex != -1 && rplist.Count > 0 && rplist[0].Index == columnFreezeEndIndex))
                                    {
                                        if (rc.Width > 0 && rc.Height > 0)
                                        {
                                            int firstCol = columnFreezeIndex;
                                            int endCol = columnSplitIndex == -1 ? lastCol : columnSplitIndex;
                                            int firstRow = columnFreezeEndIndex;
                                            int endRow = columnSplitEndIndex == -1 ? lastRow : columnSplitEndIndex;
                                            // If the start is at or before the frozen index, or
                                            // there is no freeze, the range is
                                            // drawColumn..lastCol. Otherwise it is the frozen
                                            // index up to the split index, or lastCol when there
                                            // is no split. Example: freeze 2, split 4, drawColumn
                                            // 7 gives columns 2..4; drawColumn 1 gives 1..lastCol.
                                            if (drawColumn <= firstCol || columnFreezeIndex == -1)
                                            {
                                                firstCol = drawColumn;
                                                endCol = lastCol;
                                            }
                                            else
                                            {
                                                firstCol = columnFreezeIndex;
                                                endCol = columnSplitIndex == -1 ? lastCol : columnSplitIndex;
                                            }

                                            if (drawRow <= firstRow || columnFreezeEndIndex == -1)
                                            {
                                                firstRow = drawRow;
                                                endRow = lastRow;
                                            }
                                            else
                                            {
                                                firstRow = columnFreezeEndIndex;
                                                endRow = columnSplitEndIndex == -1 ? lastRow : columnSplitEndIndex;
                                            }

                                            // m_cp receives the frozen range before the frozen
                                            // print. A second m_cp call before the main print sets
                                            // the main range.
                                            drawing.m_cp(g, firstCol, firstRow, endCol, endRow);
                                            // A nested save lets the frozen clip and translation
                                            // be dropped before the main pass, while the outer
                                            // saved state stays intact.
                                            var c1Saved = g.Save();
                                            object c2Saved = pdfGraphics == null ? null : pdfGraphics.Save();

                                            clipRegion = null;
                                            // At index at above 0, when drawColumn lies past the
                                            // frozen column, each frozen column's vertical strip
                                            // is added to clipRegion and its width to
                                            // translate.Width. The loop stops at the first column
                                            // missing from cplist. Example: frozen widths 60 and
                                            // 40 give translate.Width 100.
                                            if (columnFreezeIndex != -1 && sheet.PrintInfo.at > 0)
                                            {
                                                firstCol = columnFreezeIndex;
                                                endCol = columnSplitIndex == -1 ? lastCol : columnSplitIndex;
                                                if (drawColumn > firstCol)
                                                {
                                                    for (int c = firstCol; c <= endCol; c++)
                                                    {
                                                        AxisBand cp = cplist.FindByIndex(c);
                                                        if (cp == null)
                                                        {
                                                            break;
                                                        }
                                                        if (clipRegion == null)
                                                        {
                                                            clipRegion = new Region(Rectangle.Empty);
                                                        }
                                                        clipRegion.Union(new Rectangle(cp.Start, actualLeftFrozenLineHeight, cp.Size, spanHeight));
                                                        translate.Width += cp.Size;
                                                    }
                                                }
                                            }

                                            // The same is done for frozen rows, building
                                            // horizontal strips and adding to translate.Height. If
                                            // column strips already exist, the two regions are
                                            // intersected, so the clip becomes their crossing.
                                            if (columnFreezeEndIndex != -1 && sheet.PrintInfo.at > 0)
                                            {
                                                firstRow = columnFreezeEndIndex;
                                                endRow = columnSplitEndIndex == -1 ? lastRow : columnSplitEndIndex;
                                                if (drawRow > firstRow)
                                                {
                                                    Region clipRegion1 = null;
                                                    for (int r = firstRow; r <= endRow; r++)
                                                    {
                                                        SheetSegment rp = rplist.FindSegment(r);
                                                        if (rp == null)
                                                        {
                                                            break;
                                                        }
                                                        if (clipRegion1 == null)
                                                        {
                                                            clipRegion1 = new Region(Rectangle.Empty);
                                                        }
                                                        clipRegion1.Union(new Rectangle(actualTopFrozenLineWidth, rp.Origin, spanWidth, rp.Size));
                                                        translate.Height += rp.Size;
                                                    }

                                                    if (clipRegion1 != null)
                                                    {
                                                        if (clipRegion == null)
                                                        {
                                                            clipRegion = clipRegion1;
                                                        }
                                                        else
                                                        {
                                                            clipRegion.Intersect(clipRegion1);
                                                            // The row region's area now lives in clipRegion, so
                                                            // the temporary region is released here. When it
                                                            // became clipRegion itself, it is kept for later
                                                            // disposal.
                                                            clipRegion1.Dispose();
                                                        }
                                                        clipRegion1 = null;
                                                    }
                                                }
                                            }

                                            // The GDI+ clip narrows to the strips and then to
                                            // printArea, and drawing is moved to the pane's
                                            // origin.
                                            if (clipRegion != null)
                                            {
                                                g.SetClip(clipRegion, CombineMode.Intersect);
                                            }

                                            g.SetClip(printArea, CombineMode.Intersect);

                                            g.TranslateTransform(i, j);

                                            // Two clones of the strip region are made, and both
                                            // are disposed at the end of the pass. The PDF clip is
                                            // then reduced to a bounding rectangle, measured
                                            // through g and intersected with printArea.
                                            if (pdfGraphics != null)
                                            {
                                                cplistClipRegion = clipRegion == null ? null : clipRegion.Clone();
                                                rplistClipRegion = clipRegion == null ? null : clipRegion.Clone();
                                                if (cplistClipRegion != null)
                                                {
                                                    pdfGraphics.SetClip(cplistClipRegion, CombineMode.Intersect);
                                                }
                                                RectangleF bounds = pdfGraphics.Clip.GetBounds(g);
                                                bounds.Intersect(printArea);
                                                pdfGraphics.SetClip(bounds);
                                            }
                                            // The frozen range prints to the PDF target when there
                                            // is one, otherwise to g.
                                            if (pdfGraphics != null)
                                            {
                                                drawing.Print(pdfGraphics, renderRectangle, scaleRatio);
                                            }
                                            else
                                            {
                                                drawing.Print(g, renderRectangle, scaleRatio);
                                            }


                                            // Dropping the frozen pass's clip and translation here
                                            // keeps clipRegion itself, which the exclusion below
                                            // still needs.
                                            g.Restore(c1Saved);
                                            if (c2Saved != null)
                                            {
                                                pdfGraphics.Restore(c2Saved);
                                            }
                                        }
                                    }

                                    // The frozen strips are removed from the pass's clip so the
                                    // main print leaves them as drawn.
                                    if (clipRegion != null)
                                    {
                                        g.ExcludeClip(clipRegion);
                                    }

                                    // The footer area runs from bo, offset by bg and bh, down to
                                    // printArea's bottom, and is excluded from the clip.
                                    if (sheet.PrintInfo.m_j(sheet.ColumnFooterVisible))
                                    {
                                        RectangleF footerRectangle = sheet.PrintInfo.bo;
                                        footerRectangle.Offset(sheet.PrintInfo.bg, sheet.PrintInfo.bh);
                                        footerRectangle.Height = printArea.Bottom - footerRectangle.Y;
                                        g.ExcludeClip(Rectangle.Round(footerRectangle));
                                    }

                                    // The main print starts at the pane origin. Any frozen-pass
                                    // translation was dropped by the restore above.
                                    g.TranslateTransform(i, j);
                                    // When frozen strips were clipped on the PDF target, its clip
                                    // bounds are trimmed to start at drawRow's origin and
                                    // drawColumn's start, then limited to printArea. Example:
                                    // bounds.Y 10, Height 300 and Origin 50 give Y 50 and Height
                                    // 260.
                                    if (cplistClipRegion != null)
                                    {
                                        var region = pdfGraphics.Clip;
                                        var bounds = region.GetBounds(g);
                                        var rp = rplist.FindSegment(drawRow);
                                        if (rp != null && rp.Origin > bounds.Y)
                                        {
                                            bounds.Height -= rp.Origin - bounds.Y;
                                            bounds.Y = rp.Origin;
                                        }

                                        var cp = cplist.FindByIndex(drawColumn);
                                        if (cp != null && cp.Start > bounds.X)
                                        {
                                            bounds.Width -= cp.Start - bounds.X;
                                            bounds.X = cp.Start;
                                        }
                                        bounds.Intersect(printArea);

                                        pdfGraphics.ResetClip();
                                        pdfGraphics.SetClip(bounds);
                                    }
                                    else if (pdfGraphics != null && col >= 0 && row >= 0)
                                    {
                                        if (IsRightToLeft())
                                        {
                                            printArea.X = renderRectangle.Right - printArea.Width;
                                        }

                                        pdfGraphics.SetClip(printArea);
                                    }

                                    // After index 0, a start inside the split range (above
                                    // columnFreezeIndex and up to columnSplitIndex) jumps past it.
                                    // Example: freeze 2, split 4, drawColumn 3 starts at 5;
                                    // drawColumn 0 or 6 stays.
                                    if (sheet.PrintInfo.at > 0)
                                    {
                                        drawing.m_cp(g, (drawColumn == 0 || drawColumn > columnSplitIndex || drawColumn <= columnFreezeIndex ? drawColumn : columnSplitIndex + 1), (drawRow == 0 || drawRow > columnSplitEndIndex || drawRow <= columnFreezeEndIndex ? drawRow : columnSplitEndIndex + 1), lastCol, lastRow);
                                    }
                                    else
                                    {
                                        drawing.m_cp(g, drawColumn, drawRow, lastCol, lastRow);
                                    }

                                    // The pane indexes and the GetFooterRectangle(..., false) size
                                    // are set before the main print. The finally block puts back
                                    // the saved values.
                                    drawing.ColumnPane = col;
                                    drawing.RowPane = row;
                                    drawing.Size = Size.Round(spreadControl.GetFooterRectangle(sheet, sheet.PrintInfo.at, false).Size);

                                    // The main print is shifted by the total size of the frozen
                                    // strips collected above, with X negated in right-to-left
                                    // layout. The matching opposite shift after Print returns the
                                    // origin. Without strips, translate stays zero.
                                    if (IsRightToLeft())
                                    {
                                        g.TranslateTransform(-translate.Width, translate.Height);
                                        if (pdfGraphics != null)
                                        {
                                            pdfGraphics.TranslateTransform(-translate.Width, translate.Height);
                                        }
                                    }
                                    else
                                    {
                                        g.TranslateTransform(translate.Width, translate.Height);
                                        if (pdfGraphics != null)
                                        {
                                            pdfGraphics.TranslateTransform(translate.Width, translate.Height);
                                        }
                                    }
                                    // Only a non-empty render rectangle is printed, with the same
                                    // PDF-or-GDI+ choice as the frozen pass.
                                    if (renderRectangle.Width > 0 && renderRectangle.Height > 0)
                                    {
                                        if (pdfGraphics != null)
                                        {
                                            drawing.Print(pdfGraphics, renderRectangle, scaleRatio);
                                        }
                                        else
                                        {
                                            drawing.Print(g, renderRectangle, scaleRatio);
                                        }
                                    }

                                    if (IsRightToLeft())
                                    {
                                        g.TranslateTransform(translate.Width, -translate.Height);
                                        if (pdfGraphics != null)
                                        {
                                            pdfGraphics.TranslateTransform(translate.Width, -translate.Height);
                                        }
                                    }
                                    else
                                    {
                                        g.TranslateTransform(-translate.Width, -translate.Height);
                                        if (pdfGraphics != null)
                                        {
                                            pdfGraphics.TranslateTransform(-translate.Width, -translate.Height);
                                        }
                                    }

                                    // Both states saved at the start of the pass are restored, and
                                    // the pass's regions are released. rplistClipRegion is always
                                    // created together with cplistClipRegion, so both are disposed
                                    // together.
                                    g.Restore(savedGraphics);
                                    if (savedPdfGraphics != null)
                                    {
                                        pdfGraphics.Restore(savedPdfGraphics);
                                    }
                                    if (clipRegion != null)
                                    {
                                        clipRegion.Dispose();
                                        clipRegion = null;
                                    }
                                    if (cplistClipRegion != null)
                                    {
                                        cplistClipRegion.Dispose();
                                        cplistClipRegion = null;

                                        rplistClipRegion.Dispose();
                                        rplistClipRegion = null;
                                    }
                                }
                            }
                        }
                        // The loops leave col and row at 1. Resetting them lets the later layer
                        // checks, which require 0, pass.
                        col = 0;
                        row = 0;
                    }
                    finally
                    {
                        // The saved pane indexes and size are restored, m_cj is called, and
                        // needsRefresh is cleared. This runs whether or not printing threw.
                        drawing.ColumnPane = savedColumnPane;
                        drawing.RowPane = savedRowPane;
                        drawing.Size = savedDrawingSize;
                        drawing.m_cj();
                        drawing.needsRefresh = false;
                    }
                }

                // The shape renderer runs when the worksheet has drawings or comment storage. It
                // gets both segment lists and the pane rectangles.
                if (((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.Count > 0 || ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).IsCommentStorageAvailable())
                {
                    spreadControl._shapeRenderer.m_es(graphicsFactory, pdfGraphics, this, rplist, cplist, sheet, clipRectangles);
                }

                // Each control pane is clipped to its rectangle and translated to its origin. The
                // ranges use the same formulas as the drawing layer, but without the freeze
                // adjustments.
                var controlContainer = sheet.ControlContainer;
                if (controlContainer != null && controlContainer.Count > 0)
                {
                    col = -1;
                    for (; col < 1; col++)
                    {
                        row = -1;
                        for (; row < 1; row++)
                        {
                            Rectangle rc = clipRectangles[row + 1, col + 1];
                            i = rc.X;
                            j = rc.Y;
                            var savedGraphics = g.Save();
                            g.SetClip(rc);
                            g.TranslateTransform(i, j);
                            int drawColumn = col == -1 ? 0 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_b;
                            int drawRow = row == -1 ? 0 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_a;
                            int lastCol = col == -1 ? Math.Min(spreadControl.LayoutCache._o[sheetIndex], sheet.ColumnCount) - 1 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_d;
                            int lastRow = row == -1 ? Math.Min(spreadControl.LayoutCache._n[sheetIndex], sheet.RowCount) - 1 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_c;
                            int columnFreezeIndex = spreadControl.LayoutCache._k[sheetIndex];
                            int columnFreezeEndIndex = spreadControl.LayoutCache._m[sheetIndex];
                            int columnSplitIndex = spreadControl.LayoutCache._j[sheetIndex];
                            int columnSplitEndIndex = spreadControl.LayoutCache._l[sheetIndex];
                            // In the frozen pass, the viewport runs from the frozen index to the
                            // split index, with each absent (-1) bound falling back to the pane's
                            // own bound. The pass has its own save and restore.
                            if ((columnFreezeIndex != -1 && cplist.Count > 0 && cplist[0].Index == columnFreezeIndex) ||
                                (columnFreezeEndIndex != -1 && rplist.Count > 0 && rplist[0].Index == columnFreezeEndIndex))
                            {
                                controlContainer.SetViewport(
                                    (columnFreezeIndex == -1 ? drawColumn : columnFreezeIndex),
                                    (columnFreezeEndIndex == -1 ? drawRow : columnFreezeEndIndex),
                                    (columnSplitIndex == -1 ? lastCol : columnSplitIndex),
                                    (columnSplitEndIndex == -1 ? lastRow : columnSplitEndIndex));
                                if (rc.Width > 0 && rc.Height > 0)
                                {
                                    var subSaved = g.Save();
                                    if (pdfGraphics != null)
                                    {
                                        controlContainer.Print(pdfGraphics, rc, scaleRatio);
                                    }
                                    else
                                    {
                                        controlContainer.Print(g, rc, scaleRatio);
                                    }
                                    g.Restore(subSaved);
                                }
                            }
                            // The current viewport is captured as LeftColumn, TopRow, RightColumn
                            // and BottomRow. SetViewportForPrint then sets the pane range, and
                            // after printing the captured bounds go back in that order.
                            int finalRow = controlContainer.BottomRow;
                            int finalCol = controlContainer.TopRow;
                            int newRow = controlContainer.LeftColumn;
                            int newCol = controlContainer.RightColumn;
                            controlContainer.SetViewportForPrint(g, drawColumn, drawRow, lastCol, lastRow);
                            if (rc.Width > 0 && rc.Height > 0)
                            {
                                if (pdfGraphics != null)
                                {
                                    controlContainer.Print(pdfGraphics, rc, scaleRatio);
                                }
                                else
                                {
                                    controlContainer.Print(g, rc, scaleRatio);
                                }
                            }
                            controlContainer.SetViewport(newRow, finalCol, newCol, finalRow);
                            g.Restore(savedGraphics);
                        }
                    }
                    col = 0;
                    row = 0;
                }
            }

            // Notes print only when PrintNotes is AsDisplayed.
            if (sheet.PrintInfo.PrintNotes == PrintNotes.AsDisplayed && col == 0 && row == 0)
            {
                SpreadNotesContainer notesContainer = sheet.NotesContainer;
                if (notesContainer != null)
                {
                    col = -1;
                    for (; col < 1; col++)
                    {
                        row = -1;
                        for (; row < 1; row++)
                        {
                            // In right-to-left layout the offset bg is subtracted from X;
                            // otherwise it is added. Leading panes use ak and am, and main panes
                            // use ae.X and ae.Width, converted with ToPixels.
                            if (!this.IsLeftToRight())
                            {
                                i = col == -1 ? ToPixels(sheet.PrintInfo.ak - sheet.PrintInfo.bg) : ToPixels(sheet.PrintInfo.ae.X - sheet.PrintInfo.bg);
                            }
                            else
                            {
                                i = col == -1 ? ToPixels(sheet.PrintInfo.ak + sheet.PrintInfo.bg) : ToPixels(sheet.PrintInfo.ae.X + sheet.PrintInfo.bg);
                            }
                            int width = col == -1 ? sheet.PrintInfo.am : ToPixels(sheet.PrintInfo.ae.Width);
                            int height;
                            // Y and height come from one of four sources. During PDF export they
                            // come from al or ae with bh. On a different first page at index 0,
                            // they come from _cf or _bf with _dx. With odd/even headers at an odd
                            // index, they come from _cg or _bg with _dy. Otherwise they use the
                            // same values as PDF export. Leading panes always take an as their
                            // height.
                            bool hasPageHeader = spreadControl.IsPdfExport;
                            var cbjSheet = sheet.Worksheet;
                            if (hasPageHeader)
                            {
                                j = row == -1 ? ToPixels(sheet.PrintInfo.al + sheet.PrintInfo.bh) : ToPixels(sheet.PrintInfo.ae.Y + sheet.PrintInfo.bh);
                                height = row == -1 ? sheet.PrintInfo.an : ToPixels(sheet.PrintInfo.ae.Height);
                            }
                            else if (cbjSheet.PageSetup.DifferentFirstPageHeaderFooter && (sheet.PrintInfo.at == 0))
                            {
                                j = row == -1 ? ToPixels(sheet.PrintInfo._cf + sheet.PrintInfo._dx) : ToPixels(sheet.PrintInfo._bf.Y + sheet.PrintInfo._dx);
                                height = row == -1 ? sheet.PrintInfo.an : ToPixels(sheet.PrintInfo._bf.Height);
                            }
                            else if ((cbjSheet.PageSetup.OddAndEvenPagesHeaderFooter) && (sheet.PrintInfo.at % 2 == 1))
                            {
                                j = row == -1 ? ToPixels(sheet.PrintInfo._cg + sheet.PrintInfo._dy) : ToPixels(sheet.PrintInfo._bg.Y + sheet.PrintInfo._dy);
                                height = row == -1 ? sheet.PrintInfo.an : ToPixels(sheet.PrintInfo._bg.Height);
                            }
                            else
                            {
                                j = row == -1 ? ToPixels(sheet.PrintInfo.al + sheet.PrintInfo.bh) : ToPixels(sheet.PrintInfo.ae.Y + sheet.PrintInfo.bh);
                                height = row == -1 ? sheet.PrintInfo.an : ToPixels(sheet.PrintInfo.ae.Height);
                            }
                            Rectangle renderRectangle = new Rectangle(i, j, width, height);
                            // The container's range is saved and restored after both prints, so
                            // the notes display keeps its range.
                            int saveLeftC = notesContainer.LeftColumn;
                            int saveTopC = notesContainer.TopRow;
                            int saveRightC = notesContainer.RightColumn;
                            int saveBottomC = notesContainer.BottomRow;

                            var savedGraphics = g.Save();
                            g.SetClip(renderRectangle);
                            g.TranslateTransform(i, j);

                            int columnFreezeIndex = spreadControl.LayoutCache._k[sheetIndex];
                            int columnFreezeEndIndex = spreadControl.LayoutCache._m[sheetIndex];
                            int columnSplitIndex = spreadControl.LayoutCache._j[sheetIndex];
                            int columnSplitEndIndex = spreadControl.LayoutCache._l[sheetIndex];

                            // The pane range is set first. In the frozen pass each bound is
                            // overridden only when its freeze index matches the first segment and
                            // the replacing index is not -1. Example: with columnSplitIndex -1,
                            // RightColumn stays at the pane's last column.
                            notesContainer.LeftColumn = (col == -1 ? 0 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_b);
                            notesContainer.TopRow = (row == -1 ? 0 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_a);
                            notesContainer.RightColumn = (col == -1 ? Math.Min(spreadControl.LayoutCache._o[sheetIndex], sheet.ColumnCount) - 1 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_d);
                            notesContainer.BottomRow = (row == -1 ? Math.Min(spreadControl.LayoutCache._n[sheetIndex], sheet.RowCount) - 1 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_c);

                            if ((columnFreezeIndex != -1 && cplist.Count > 0 && cplist[0].Index == columnFreezeIndex) ||
                                (columnFreezeEndIndex != -1 && rplist.Count > 0 && rplist[0].Index == columnFreezeEndIndex))
                            {
                                notesContainer.LeftColumn = (columnFreezeIndex == -1 || cplist.Count == 0 || cplist[0].Index != columnFreezeIndex ? notesContainer.LeftColumn : columnFreezeIndex);
                                notesContainer.TopRow = (columnFreezeEndIndex == -1 || rplist.Count == 0 || rplist[0].Index != columnFreezeEndIndex ? notesContainer.TopRow : columnFreezeEndIndex);
                                notesContainer.RightColumn = (columnSplitIndex == -1 || cplist.Count == 0 || cplist[0].Index != columnFreezeIndex ? notesContainer.RightColumn : columnSplitIndex);
                                notesContainer.BottomRow = (columnSplitEndIndex == -1 || rplist.Count == 0 || rplist[0].Index != columnFreezeEndIndex ? notesContainer.BottomRow : columnSplitEndIndex);

                                if (pdfGraphics != null)
                                {
                                    notesContainer.Print(pdfGraphics, renderRectangle, scaleRatio);
                                }
                                else
                                {
                                    notesContainer.Print(g, renderRectangle, scaleRatio);
                                }
                            }

                            // The range is reset because the frozen pass may have changed it, and
                            // then every pane prints its full range.
                            notesContainer.LeftColumn = (col == -1 ? 0 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_b);
                            notesContainer.TopRow = (row == -1 ? 0 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_a);
                            notesContainer.RightColumn = (col == -1 ? Math.Min(spreadControl.LayoutCache._o[sheetIndex], sheet.ColumnCount) - 1 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_d);
                            notesContainer.BottomRow = (row == -1 ? Math.Min(spreadControl.LayoutCache._n[sheetIndex], sheet.RowCount) - 1 : sheet.PrintInfo._dc[sheet.PrintInfo.at].p_c);

                            if (pdfGraphics != null)
                            {
                                notesContainer.Print(pdfGraphics, renderRectangle, scaleRatio);
                            }
                            else
                            {
                                notesContainer.Print(g, renderRectangle, scaleRatio);
                            }
                            
                            notesContainer.LeftColumn = saveLeftC;
                            notesContainer.RightColumn = saveRightC;
                            notesContainer.TopRow = saveTopC;
                            notesContainer.BottomRow = saveBottomC;

                            g.Restore(savedGraphics);
                        }
                    }
                    // Both are reset to 0 after the loops, as in the other layers.
                    row = 0;
                    col = 0;
                }
            }
        }
    }
}
