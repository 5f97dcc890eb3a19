/*
 * Draws the floating layers of one printed sheet page over its cells: shapes, the annotation
 * handler's pass, embedded child controls, and notes printed as displayed. Each layer walks a
 * two-by-two grid of panes. Column pane index and row pane num4 each take the values -1 and 0, and
 * each pane reads its entry of rects and gets its own clip, translation and cell range. That range
 * comes from the current page's print session or from this sheet's PageState arrays. When a pane's
 * first laid-out column or row matches a split in PageState, that band is printed first in its own
 * clipped pass, and the main shape pass is shifted by the band's size. Each pane saves the GDI+
 * state first and restores it at the end, and the shapes pass does the same for the PDF state, so
 * a pane's clip and translation are gone before the next pane.
 */
using FarPoint.PDF;
using FarPoint.Win.Spread.DrawingSpace;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Prints the overlay objects for paintView's page at PrintInfo.currentPageIndex onto
        /// paintArgs.Graphics. When pdfgfx is not null, each container prints to the PDF surface
        /// instead, while GDI+ still carries the clip and transform bookkeeping. rects holds one
        /// rectangle per pane, indexed [row pane + 1, column pane + 1]. When rects is null it is
        /// built from paintView.
        /// </summary>
        private void PrintSheetPage(SpreadCellPainter paintArgs, SheetView paintView, PdfGraphics pdfgfx, System.Drawing.Rectangle[,] rects)
        {
            System.Drawing.Rectangle rectangle;
            Graphics graphics = paintArgs.Graphics;
            // Falls back to the primary surface when no secondary one is set; it is only used to
            // measure the column print layout.
            Graphics graphics2 = paintArgs.SecondaryGraphics ?? graphics;
            int x;
            int y;
            // index is the column pane and num4 the row pane. Both start at zero, which lets the
            // shapes block run. Each pass that loops them over -1 and 0 sets them back to zero, so
            // the notes check further down still passes.
            int index = 0;
            int num4 = 0;
            if (rects == null)
            {
                // Fallback pane rectangles built from paintView, for callers that pass none.
                rects = this.GetPromotionalPrintRectangle(paintView);
            }
            // The layouts are stored on paintArgs and also kept as vzs and wns. The split tests,
            // the band regions, the PDF clip trim and the annotation pass below all read them.
            // They are built while index and num4 are still zero.
            ColumnSegmentList vzs = paintArgs.ColumnLayout = this.GetColumnPrintLayout(paintArgs, graphics2, paintView, index);
            RowSegmentList wns = paintArgs.RowLayout = this.GetRowPrintLayout(paintArgs, paintView, num4);
            // Zoom handed to every container's Print call below.
            float printingZoomFactor = paintView.PrintInfo.PrintingZoomFactor;
            // widthList and heightList are read at currentPageIndex to size the body of the 0
            // panes, so they must hold an entry for the current page.
            List<float> widthList = this.spreadControl.GetPageEnds(paintView, true, false);
            List<float> heightList = this.spreadControl.GetPageEnds(paintView, false, false);
            // Position of this sheet in paintView.RalraNo.Sheets; it picks this sheet's entry in
            // every PageState array read below.
            int sheetIndex = paintView.RalraNo.Sheets.IndexOf(paintView);
            // The shapes, annotation and control passes all depend on PrintShapes. index and num4
            // are both zero here, as set above.
            if (paintView.PrintInfo.PrintShapes && index == 0 && num4 == 0)
            {
                SpreadShapesContainer drawingContainer = paintView.DrawingContainer;
                // A missing or empty shape container skips only the shape loop; the annotation and
                // control passes below still run.
                if ((drawingContainer != null) && (drawingContainer.Count > 0))
                {
                    // The container's pane selection and size change for each pane below, so they
                    // are saved here and put back in the finally block, even if printing throws.
                    int columnPane = drawingContainer.ColumnPane;
                    int rowPane = drawingContainer.RowPane;
                    Size size = drawingContainer.Size;
                    try
                    {
                        index = -1;
                        // Walks column panes -1 and 0. The inner loop walks row panes -1 and 0, so
                        // four panes are visited, with rects read at [num4 + 1, index + 1].
                        while (index < 1)
                        {
                            drawingContainer.ColumnPane = index;
                            num4 = -1;
                            while (num4 < 1)
                            {
                                drawingContainer.RowPane = num4;
                                rectangle = rects[num4 + 1, index + 1];
                                x = rectangle.X;
                                y = rectangle.Y;
                                int width = rectangle.Width;
                                int height = rectangle.Height;
                                // The last pane in each direction loses one pixel of width or
                                // height. With one column viewport, for example,
                                // GetColumnViewportCount() - 1 is 0, so only the index 0 pane is
                                // narrowed.
                                if (index == (this.GetColumnViewportCount() - 1))
                                {
                                    width--;
                                }
                                if (num4 == (this.GetRowViewportCount() - 1))
                                {
                                    height--;
                                }
                                // Trimmed pane rectangle; its size decides whether anything is
                                // drawn, and it is the rectangle handed to Print.
                                System.Drawing.Rectangle rectangle2 = new System.Drawing.Rectangle(x, y, width, height);
                                // Both the GDI+ and PDF states are saved before the pane clip is
                                // set, and both are restored further down. The PDF state is also
                                // compared against null, to decide whether the PDF clip is set too.
                                System.Drawing.Drawing2D.GraphicsState gstate = graphics.Save();
                                object state = (pdfgfx == null) ? null : ((IBorderGraphics)pdfgfx).Save();
                                // A pane with no area draws nothing, though its states are still
                                // saved and restored.
                                if ((rectangle2.Width > 0) && (rectangle2.Height > 0))
                                {
                                    RectangleF clipBound = new RectangleF((float)rectangle2.X, (float)rectangle2.Y, (float)rectangle2.Width, (float)rectangle2.Height);
                                    // For the 0 panes the clip width and height come from the page
                                    // ends instead of the pane rectangle, truncated to whole
                                    // units: a page end of 512.7 gives 512.
                                    if (index == 0)
                                    {
                                        clipBound.Width = (float)((int)widthList[paintView.PrintInfo.currentPageIndex]);
                                    }
                                    if (num4 == 0)
                                    {
                                        clipBound.Height = (float)((int)heightList[paintView.PrintInfo.currentPageIndex]);
                                    }
                                    // With a visible column footer the clip loses one column
                                    // header height at the bottom.
                                    if (paintView.PrintInfo.GetColumnFooterVisible(paintView.ColumnFooterVisible))
                                    {
                                        clipBound.Height -= paintView.PrintInfo.ColumnHeaderBounds.Height;
                                    }
                                    // Right to left, the clip keeps its width but is aligned to
                                    // the pane's right edge: pane X 100, pane width 400 and clip
                                    // width 300 give clip X 200.
                                    if (this.IsRightToLeftLayout())
                                    {
                                        clipBound.X = rectangle2.Right - clipBound.Width;
                                    }
                                    graphics.SetClip(clipBound);
                                    // A non-null saved PDF state means pdfgfx exists, so the same
                                    // clip goes to the PDF surface.
                                    if (state != null)
                                    {
                                        pdfgfx.SetClip(clipBound);
                                    }
                                    // Cell range for this pane. Pane -1 covers indexes 0 through
                                    // Math.Min(PageState entry, count) - 1. Pane 0 covers the
                                    // current page's printSession range. The start values go into
                                    // maxRows and maxColumns, and the end values into index4 and
                                    // index5.
                                    int maxRows = (index == -1) ? 0 : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].StartColumn;
                                    int maxColumns = (num4 == -1) ? 0 : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].StartRow;
                                    int index4 = (index == -1)
                                                   ? (Math.Min(this.spreadControl.PageState.RowHeights[sheetIndex], paintView.ColumnCount) - 1)
                                                   : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].EndColumn;
                                    int index5 = (num4 == -1)
                                                   ? (Math.Min(this.spreadControl.PageState.ColumnWidths[sheetIndex], paintView.RowCount) - 1)
                                                   : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].EndRow;
                                    // Split bounds for this sheet from PageState. -1 marks a
                                    // direction with no split, and every test below compares
                                    // against it.
                                    int rowSplit = this.spreadControl.PageState.RowBreaks[sheetIndex];
                                    int columnSplit = this.spreadControl.PageState.RowStarts[sheetIndex];
                                    int rowSplitBottom = this.spreadControl.PageState.ColumnBreaks[sheetIndex];
                                    int columnSplitRignt = this.spreadControl.PageState.ColumnStarts[sheetIndex];
                                    int frozenRowCount = this.spreadControl.PageState.ColumnWidths[sheetIndex];
                                    int frozenColumnCount = this.spreadControl.PageState.RowHeights[sheetIndex];

                                    // When frozenRowCount is positive, the split start is raised
                                    // to at least that count, unless the split end lies before it,
                                    // in which case the split is dropped. For example,
                                    // frozenRowCount 3, columnSplit 1 and columnSplitRignt 5 give
                                    // columnSplit 3, while columnSplitRignt 2 sets both to -1.
                                    if (frozenRowCount > 0)
                                    {
                                        if (columnSplitRignt >= frozenRowCount)
                                        {
                                            columnSplit = Math.Max(frozenRowCount, columnSplit);
                                        }
                                        else
                                        {
                                            columnSplit = columnSplitRignt = -1;
                                        }
                                    }
                                    // Same rule against frozenColumnCount, applied to rowSplit and
                                    // rowSplitBottom.
                                    if (frozenColumnCount > 0)
                                    {
                                        if (rowSplitBottom >= frozenColumnCount)
                                        {
                                            rowSplit = Math.Max(frozenColumnCount, rowSplit);
                                        }
                                        else
                                        {
                                            rowSplit = rowSplitBottom = -1;
                                        }
                                    }
                                    // On the first page of a cell range print, a start past the
                                    // split is pulled back to the split start, so the pane's range
                                    // begins at the split. For example, maxRows 10 and rowSplit 4
                                    // give maxRows 4.
                                    if ((paintView.PrintInfo.currentPageIndex == 0) && (paintView.PrintInfo.PrintType == PrintType.CellRange))
                                    {
                                        if ((rowSplit != -1) && (maxRows > rowSplit))
                                        {
                                            maxRows = rowSplit;
                                        }
                                        if ((columnSplit != -1) && (maxColumns > columnSplit))
                                        {
                                            maxColumns = columnSplit;
                                        }
                                    }
                                    // region collects the split band area for GDI+, and clipRegion
                                    // and state1 are copies made for the PDF path. All three are
                                    // disposed at the end of the pane.
                                    Region region = null;
                                    Region clipRegion = null;
                                    Region state1 = null;
                                    // Body bounds of the current page, with width and height
                                    // replaced by the page ends so the rectangle ends where the
                                    // page's cells end.
                                    RectangleF printableRect = this.spreadControl.GetBodyBounds(paintView, paintView.PrintInfo.currentPageIndex, true);
                                    printableRect.Width = widthList[paintView.PrintInfo.currentPageIndex];
                                    printableRect.Height = heightList[paintView.PrintInfo.currentPageIndex];
                                    // Right to left, the body rectangle moves so its right edge
                                    // meets the right edge of PrintableBounds: X 50, bounds width
                                    // 600 and body width 400 give X 250.
                                    if (this.IsRightToLeftLayout())
                                    {
                                        printableRect.X = (printableRect.X + paintView.PrintInfo.PrintableBounds.Width) - printableRect.Width;
                                    }
                                    // A 0 pane whose page extent is zero in its direction is
                                    // skipped; the -1 panes are not tested on that extent.
                                    if (((index < 0) || (printableRect.Width != 0f)) && ((num4 < 0) || (printableRect.Height != 0f)))
                                    {
                                        // A visible column footer takes one column header height
                                        // off the bottom of the body rectangle.
                                        if (paintView.ColumnFooter.Visible)
                                        {
                                            printableRect.Height -= paintView.PrintInfo.ColumnHeaderBounds.Height;
                                        }
                                        // With ShowBorder on, the body rectangle shrinks by one
                                        // unit in width and height.
                                        if (paintView.PrintInfo.ShowBorder)
                                        {
                                            printableRect.Width--;
                                            printableRect.Height--;
                                        }
                                        // Origin of the laid-out cells is the start of the first
                                        // column and row segment, or 0 when a layout is empty.
                                        // pageRight and pageBottom measure the pane's far edges
                                        // from that origin and give the extent of each band strip
                                        // below.
                                        int pageClipX = (vzs.Count == 0) ? 0 : vzs[0].Start;
                                        int pageClipY = (wns.Count == 0) ? 0 : wns[0].Start;
                                        // Right to left, the origin moves back by the pane's width
                                        // and height.
                                        if (this.IsRightToLeftLayout())
                                        {
                                            pageClipX -= rectangle2.Width;
                                            pageClipY -= rectangle2.Height;
                                        }
                                        int pageRight = rectangle2.X + rectangle2.Width - pageClipX;
                                        int pageBottom = rectangle2.Y + rectangle2.Height - pageClipY;
                                        // size3 sums the widths and heights of the split bands
                                        // found on this pane; the main shape pass is shifted by
                                        // it.
                                        Size size3 = new Size(0, 0);
                                        // Split pass: taken when the first column segment's Index
                                        // equals rowSplit, or when the first row segment's Origin
                                        // equals columnSplit. An empty layout never matches.
                                        if ((((rowSplit != -1) && (vzs.Count > 0)) && (vzs[0].Index == rowSplit)) || (((columnSplit != -1) && (wns.Count > 0)) && (wns[0].Origin == columnSplit)))
                                        {
                                            if ((rectangle2.Width > 0) && (rectangle2.Height > 0))
                                            {
                                                // Viewport range for the split pass. In each
                                                // direction, a pane start at or before the split
                                                // start, or no split at all, keeps the pane's own
                                                // start and end. Otherwise the range is the split,
                                                // ending at the pane end when the split end is -1.
                                                // For example, maxRows 7, rowSplit 2, rowSplitBottom
                                                // -1 and index4 20 give 2 through 20.
                                                int rowSplitTop = rowSplit;
                                                int rowSplitBottom2 = (rowSplitBottom == -1) ? index4 : rowSplitBottom;
                                                int columnSplitLeft = columnSplit;
                                                int columnSplitRight = (columnSplitRignt == -1) ? index5 : columnSplitRignt;
                                                if ((maxRows <= rowSplitTop) || (rowSplit == -1))
                                                {
                                                    rowSplitTop = maxRows;
                                                    rowSplitBottom2 = index4;
                                                }
                                                else
                                                {
                                                    rowSplitTop = rowSplit;
                                                    rowSplitBottom2 = (rowSplitBottom == -1) ? index4 : rowSplitBottom;
                                                }
                                                if ((maxColumns <= columnSplitLeft) || (columnSplit == -1))
                                                {
                                                    columnSplitLeft = maxColumns;
                                                    columnSplitRight = index5;
                                                }
                                                else
                                                {
                                                    columnSplitLeft = columnSplit;
                                                    columnSplitRight = (columnSplitRignt == -1) ? index5 : columnSplitRignt;
                                                }
                                                drawingContainer.SetPrintViewport(graphics, rowSplitTop, columnSplitLeft, rowSplitBottom2, columnSplitRight);
                                                // state3 and state4 mark the point to return to once
                                                // the band is printed: the pane clip set above,
                                                // without the band clip and translation applied
                                                // next.
                                                GraphicsState state3 = graphics.Save();
                                                object state4 = (pdfgfx == null) ? null : ((IBorderGraphics)pdfgfx).Save();
                                                // From the second page on, when the pane starts past
                                                // the split, each column segment from the split
                                                // start to its end adds a full-height strip to
                                                // region and its width to size3. The walk stops at
                                                // the first index with no segment. For example,
                                                // split columns 2 and 3 with widths 60 and 80 give
                                                // size3.Width 140.
                                                if ((rowSplit != -1) && (paintView.PrintInfo.currentPageIndex > 0))
                                                {
                                                    rowSplitTop = rowSplit;
                                                    rowSplitBottom2 = (rowSplitBottom == -1) ? index4 : rowSplitBottom;
                                                    if (maxRows > rowSplitTop)
                                                    {
                                                        for (int n = rowSplitTop; n <= rowSplitBottom2; n++)
                                                        {
                                                            ColumnSegment vy2 = vzs.GetSegment(n);
                                                            if (vy2 == null)
                                                            {
                                                                break;
                                                            }
                                                            if (region == null)
                                                            {
                                                                region = new Region(System.Drawing.Rectangle.Empty);
                                                            }
                                                            region.Union(new System.Drawing.Rectangle(vy2.Start, pageClipY, vy2.Width, pageBottom));
                                                            size3.Width += vy2.Width;
                                                        }
                                                    }
                                                }
                                                // The row split is handled the same way, with
                                                // full-width strips and heights added to
                                                // size3.Height.
                                                if ((columnSplit != -1) && (paintView.PrintInfo.currentPageIndex > 0))
                                                {
                                                    columnSplitLeft = columnSplit;
                                                    columnSplitRight = (columnSplitRignt == -1) ? index5 : columnSplitRignt;
                                                    if (maxColumns > columnSplitLeft)
                                                    {
                                                        Region item = null;
                                                        for (int num11 = columnSplitLeft; num11 <= columnSplitRight; num11++)
                                                        {
                                                            BandRange wm2 = wns.GetSegment(num11);
                                                            if (wm2 == null)
                                                            {
                                                                break;
                                                            }
                                                            if (item == null)
                                                            {
                                                                item = new Region(System.Drawing.Rectangle.Empty);
                                                            }
                                                            item.Union(new System.Drawing.Rectangle(pageClipX, wm2.Start, pageRight, wm2.Count));
                                                            size3.Height += wm2.Count;
                                                        }
                                                        // When both directions produce a region, the two are
                                                        // intersected, leaving only the corner where the
                                                        // bands cross; otherwise the one that exists is
                                                        // used.
                                                        if (item != null)
                                                        {
                                                            if (region == null)
                                                            {
                                                                region = item;
                                                            }
                                                            else
                                                            {
                                                                region.Intersect(item);
                                                                item.Dispose();
                                                            }
                                                            item = null;
                                                        }
                                                    }
                                                }
                                                // The GDI+ clip becomes the pane clip cut down to
                                                // the band region, when there is one, and to the
                                                // body rectangle. The origin then moves to the pane
                                                // corner.
                                                if (region != null)
                                                {
                                                    graphics.SetClip(region, CombineMode.Intersect);
                                                }
                                                graphics.SetClip(printableRect, CombineMode.Intersect);
                                                graphics.TranslateTransform((float)x, (float)y);
                                                // For PDF, a copy of region is intersected into the
                                                // PDF clip. The clip's bounds, measured through
                                                // graphics, are then cut to the body rectangle and
                                                // set as a plain rectangle clip.
                                                if (pdfgfx != null)
                                                {
                                                    clipRegion = (region == null) ? null : region.Clone();
                                                    state1 = (region == null) ? null : region.Clone();
                                                    if (clipRegion != null)
                                                    {
                                                        pdfgfx.SetClip(clipRegion, CombineMode.Intersect);
                                                    }
                                                    RectangleF bounds = pdfgfx.Clip.GetBounds(graphics);
                                                    bounds.Intersect(printableRect);
                                                    pdfgfx.SetClip(bounds);
                                                }
                                                // Shapes go to one surface only: the PDF one when it
                                                // exists, otherwise GDI+.
                                                if (pdfgfx != null)
                                                {
                                                    drawingContainer.Print(pdfgfx, rectangle2, printingZoomFactor);
                                                }
                                                else
                                                {
                                                    drawingContainer.Print(graphics, rectangle2, printingZoomFactor);
                                                }
                                                // Restoring state3 and state4 removes the band clip
                                                // and translation and leaves the pane clip that was
                                                // set before the split pass.
                                                graphics.Restore(state3);
                                                if (state4 != null)
                                                {
                                                    ((IBorderGraphics)pdfgfx).Restore(state4);
                                                }
                                            }
                                        }
                                        // The band area is cut out of the pane clip, so the main
                                        // pass below cannot draw into it.
                                        if (region != null)
                                        {
                                            graphics.ExcludeClip(region);
                                        }
                                        // With a column footer shown, the area from the offset
                                        // column header bounds down to the body bottom is also cut
                                        // out of the GDI+ clip. For example, header Y 20 with
                                        // FooterOffset 5 starts at 25, and a body bottom of 700
                                        // gives height 675.
                                        if (paintView.PrintInfo.GetColumnFooterVisible(paintView.ColumnFooterVisible))
                                        {
                                            RectangleF a = paintView.PrintInfo.ColumnHeaderBounds;
                                            a.Offset((float)paintView.PrintInfo.HeaderOffset, (float)paintView.PrintInfo.FooterOffset);
                                            a.Height = printableRect.Bottom - a.Y;
                                            graphics.ExcludeClip(System.Drawing.Rectangle.Round(a));
                                        }
                                        // Origin moves to the pane corner for the main pass; the
                                        // split pass's own translation was undone with state3.
                                        graphics.TranslateTransform((float)x, (float)y);
                                        // When a PDF band clip was used, the PDF clip bounds are
                                        // trimmed so they start no earlier than the row segment at
                                        // maxColumns and the column segment at maxRows, then cut
                                        // to the body rectangle. For example, bounds Y 10 and a
                                        // segment start of 40 give Y 40, with the height reduced
                                        // by 30.
                                        if (clipRegion != null)
                                        {
                                            Region clip = pdfgfx.Clip;
                                            RectangleF rect = clip.GetBounds(graphics);
                                            BandRange wm3 = wns.GetSegment(maxColumns);
                                            if ((wm3 != null) && (wm3.Start > rect.Y))
                                            {
                                                rect.Height -= wm3.Start - rect.Y;
                                                rect.Y = wm3.Start;
                                            }
                                            ColumnSegment vy3 = vzs.GetSegment(maxRows);
                                            if ((vy3 != null) && (vy3.Start > rect.X))
                                            {
                                                rect.Width -= vy3.Start - rect.X;
                                                rect.X = vy3.Start;
                                            }
                                            rect.Intersect(printableRect);
                                            pdfgfx.ResetClip();
                                            pdfgfx.SetClip(rect);
                                        }
                                        else if ((pdfgfx != null) && ((index >= 0) && (num4 >= 0)))
                                        {
                                            // Otherwise, for the 0 pane in both directions with a
                                            // PDF surface, the PDF clip is the body rectangle,
                                            // right-aligned to the pane in right to left layout.
                                            if (this.IsRightToLeftLayout())
                                            {
                                                printableRect.X = rectangle2.Right - printableRect.Width;
                                            }
                                            pdfgfx.SetClip(printableRect);
                                        }
                                        // From the second page on, a start that lies inside the
                                        // split band, after rowSplit and up to rowSplitBottom,
                                        // jumps to the first index after the band, so the main
                                        // pass begins past it. For example, rowSplit 2,
                                        // rowSplitBottom 4 and maxRows 3 give 5, while maxRows 0,
                                        // 2 or 6 stay as they are. Columns follow the same rule
                                        // with columnSplit and columnSplitRignt.
                                        if (paintView.PrintInfo.currentPageIndex > 0)
                                        {
                                            drawingContainer.SetPrintViewport(graphics, ((maxRows == 0) || (maxRows > rowSplitBottom)) || (maxRows <= rowSplit) ? maxRows : (rowSplitBottom + 1), ((maxColumns == 0) || (maxColumns > columnSplitRignt)) || (maxColumns <= columnSplit) ? maxColumns : (columnSplitRignt + 1), index4, index5);
                                        }
                                        else
                                        {
                                            drawingContainer.SetPrintViewport(graphics, maxRows, maxColumns, index4, index5);
                                        }
                                        // The container gets this pane and the current page's body
                                        // size, measured by GetBodyBounds with its last argument
                                        // false.
                                        drawingContainer.ColumnPane = index;
                                        drawingContainer.RowPane = num4;
                                        System.Drawing.Size size4 = System.Drawing.Size.Round(this.spreadControl.GetBodyBounds(paintView, paintView.PrintInfo.currentPageIndex, false).Size);
                                        drawingContainer.Size = size4;
                                        // The main pass is shifted by the band size on both
                                        // surfaces: right by size3.Width, or left in right to left
                                        // layout, and down by size3.Height. The opposite shift
                                        // after printing puts the transforms back.
                                        if (this.IsRightToLeftLayout())
                                        {
                                            graphics.TranslateTransform((float)(-size3.Width), (float)size3.Height);
                                            if (pdfgfx != null)
                                                pdfgfx.TranslateTransform((float)(-size3.Width), (float)size3.Height);
                                        }
                                        else
                                        {
                                            graphics.TranslateTransform((float)size3.Width, (float)size3.Height);
                                            if (pdfgfx != null)
                                            {
                                                pdfgfx.TranslateTransform((float)size3.Width, (float)size3.Height);
                                            }
                                        }
                                        // As in the split pass, shapes print to PDF when it exists
                                        // and otherwise to GDI+.
                                        if ((rectangle2.Width > 0) && (rectangle2.Height > 0))
                                        {
                                            if (pdfgfx != null)
                                            {
                                                drawingContainer.Print(pdfgfx, rectangle2, printingZoomFactor);
                                            }
                                            else
                                            {
                                                drawingContainer.Print(graphics, rectangle2, printingZoomFactor);
                                            }
                                        }
                                        if (this.IsRightToLeftLayout())
                                        {
                                            graphics.TranslateTransform((float)size3.Width, (float)(-size3.Height));
                                            if (pdfgfx != null)
                                                pdfgfx.TranslateTransform((float)size3.Width, (float)(-size3.Height));
                                        }
                                        else
                                        {
                                            graphics.TranslateTransform((float)(-size3.Width), (float)(-size3.Height));
                                            if (pdfgfx != null)
                                                pdfgfx.TranslateTransform((float)(-size3.Width), (float)(-size3.Height));
                                        }
                                        // region is disposed here, after its last use by
                                        // ExcludeClip. clipRegion and state1 are made together, so
                                        // one null test covers both.
                                        if (region != null)
                                        {
                                            region.Dispose();
                                            region = null;
                                        }
                                        if (clipRegion != null)
                                        {
                                            clipRegion.Dispose();
                                            clipRegion = null;
                                            state1.Dispose();
                                            state1 = null;
                                        }
                                    }
                                    // Restoring the pane state also undoes the clip and
                                    // translation applied to graphics and to the PDF.
                                    graphics.Restore(gstate);
                                    if (state != null)
                                    {
                                        ((IBorderGraphics)pdfgfx).Restore(state);
                                    }
                                }
                                // Next row pane; after -1 and 0 the inner loop ends.
                                num4++;
                            }
                            index++;
                        }
                        // Counters back to zero, which the notes check further down requires.
                        index = 0;
                        num4 = 0;
                    }
                    finally
                    {
                        // Runs even if printing throws: the container's pane, size and pane state
                        // are put back and HasChanges cleared, so the per-pane settings made above
                        // do not stay on it.
                        drawingContainer.ColumnPane = columnPane;
                        drawingContainer.RowPane = rowPane;
                        drawingContainer.Size = size;
                        drawingContainer.LoadPaneState();
                        drawingContainer.HasChanges = false;
                    }
                }
                // Annotations are handed over when the worksheet's drawing has shapes or comment
                // storage is available, along with the same layouts and pane rectangles.
                if ((((GrapeCity.Spreadsheet.Drawing.IShapes)paintView.Worksheet.Drawing).Count > 0) || paintView.Worksheet.IsCommentStorageAvailable())
                {
                    this.spreadControl.AnnotationHandler.PrintSheetPages(paintArgs, pdfgfx, this, wns, vzs, paintView, rects);
                }

                // Embedded controls get the same four-pane walk. Only the GDI+ state is saved, and
                // the pane clip is the rect as given, without the one-pixel trim or the page-end
                // sizing of the shapes pass.
                SpreadChildControlContainer controlContainer = paintView.ControlContainer;
                if (controlContainer != null && controlContainer.Count > 0)
                {
                    index = -1;
                    while (index < 1)
                    {
                        num4 = -1;
                        while (num4 < 1)
                        {
                            // Untrimmed pane rectangle, used both as clip and as the print area.
                            System.Drawing.Rectangle clipRect = rects[num4 + 1, index + 1];
                            x = clipRect.X;
                            y = clipRect.Y;
                            GraphicsState state2 = graphics.Save();
                            graphics.SetClip(clipRect);
                            graphics.TranslateTransform((float)x, (float)y);
                            // Pane cell range as in the shapes pass; here the frozen counts do not
                            // adjust the split values.
                            int maxRows = (index == -1) ? 0 : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].StartColumn;
                            int maxColumns = (num4 == -1) ? 0 : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].StartRow;
                            int index4 = (index == -1)
                                           ? (Math.Min(this.spreadControl.PageState.RowHeights[sheetIndex], paintView.ColumnCount) - 1)
                                           : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].EndColumn;
                            int index5 = (num4 == -1)
                                           ? (Math.Min(this.spreadControl.PageState.ColumnWidths[sheetIndex], paintView.RowCount) - 1)
                                           : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].EndRow;
                            int rowSplit = this.spreadControl.PageState.RowBreaks[sheetIndex];
                            int columnSplit = this.spreadControl.PageState.RowStarts[sheetIndex];
                            int rowSplitBottom = this.spreadControl.PageState.ColumnBreaks[sheetIndex];
                            int columnSplitRight = this.spreadControl.PageState.ColumnStarts[sheetIndex];
                            // Embedded controls follow the same pane walk. As in the shapes pass,
                            // an empty vzs or wns layout never matches a split.
                            if (((rowSplit != -1) && (vzs.Count > 0) && (vzs[0].Index == rowSplit)) || ((columnSplit != -1) && (wns.Count > 0) && (wns[0].Origin == columnSplit)))
                            {
                                // Split pass for controls: the viewport uses the split values
                                // where they are set and the pane range where they are -1, and
                                // controls print inside the pane rectangle.
                                controlContainer.SetViewport((rowSplit == -1) ? maxRows : rowSplit, (columnSplit == -1) ? maxColumns : columnSplit, (rowSplitBottom == -1) ? index4 : rowSplitBottom, (columnSplitRight == -1) ? index5 : columnSplitRight);
                                if ((clipRect.Width > 0) && (clipRect.Height > 0))
                                {
                                    GraphicsState state3 = graphics.Save();
                                    if (pdfgfx != null)
                                    {
                                        controlContainer.Print(pdfgfx, clipRect, printingZoomFactor);
                                    }
                                    else
                                    {
                                        controlContainer.Print(graphics, clipRect, printingZoomFactor);
                                    }
                                    graphics.Restore(state3);
                                }
                            }
                            // The container's current viewport is saved before SetPrintViewport
                            // changes it, and handed back to SetViewport after the main print.
                            int num6 = controlContainer.BottomRow;
                            int num8 = controlContainer.TopRow;
                            int num7 = controlContainer.LeftColumn;
                            int num9 = controlContainer.RightColumn;
                            // Main pass with the pane's own range.
                            controlContainer.SetPrintViewport(graphics, maxRows, maxColumns, index4, index5);
                            if ((clipRect.Width > 0) && (clipRect.Height > 0))
                            {
                                if (pdfgfx != null)
                                {
                                    controlContainer.Print(pdfgfx, clipRect, printingZoomFactor);
                                }
                                else
                                {
                                    controlContainer.Print(graphics, clipRect, printingZoomFactor);
                                }
                            }
                            // Arguments go back in the order left column, top row, right column,
                            // bottom row.
                            controlContainer.SetViewport(num7, num8, num9, num6);
                            graphics.Restore(state2);
                            num4++;
                        }
                        index++;
                    }
                    // Counters back to zero so the notes check below can pass.
                    index = 0;
                    num4 = 0;
                }
            }
            // Notes as displayed print only while both counters are zero, as the passes above
            // leave them. Unlike shapes, the notes container is only checked for null, not for
            // being empty.
            if (paintView.PrintInfo.PrintNotes == PrintNotes.AsDisplayed && index == 0 && num4 == 0)
            {
                SpreadNotesContainer notesContainer = paintView.NotesContainer;
                if (notesContainer != null)
                {
                    index = -1;
                    while (index < 1)
                    {
                        num4 = -1;
                        while (num4 < 1)
                        {
                            // Pane X: pane -1 starts at RowsOnPage and pane 0 at
                            // PrintableBounds.X. HeaderOffset is subtracted when the layout is not
                            // left to right and added when it is.
                            if (!this.IsLeftToRight())
                            {
                                x = (index == -1) ? RoundToInt(paintView.PrintInfo.RowsOnPage - paintView.PrintInfo.HeaderOffset) : RoundToInt(paintView.PrintInfo.PrintableBounds.X - paintView.PrintInfo.HeaderOffset);
                            }
                            else
                            {
                                x = (index == -1) ? RoundToInt(paintView.PrintInfo.RowsOnPage + paintView.PrintInfo.HeaderOffset) : RoundToInt(paintView.PrintInfo.PrintableBounds.X + paintView.PrintInfo.HeaderOffset);
                            }
                            // Pane -1 is CurrentRow wide; pane 0 takes the printable width.
                            int width = (index == -1) ? paintView.PrintInfo.CurrentRow : RoundToInt(paintView.PrintInfo.PrintableBounds.Width);
                            int height;
                            // Y and height depend on the layout. Excel layout, a different
                            // first-page header on page index 0, and odd and even headers on odd
                            // page indexes each read their own bounds and offset. Any other case
                            // uses the same values as Excel layout, and pane -1 is CurrentColumn
                            // high in every case.
                            if (this.spreadControl.IsExcelLayout)
                            {
                                y = (num4 == -1) ? RoundToInt(paintView.PrintInfo.ColumnsOnPage + paintView.PrintInfo.FooterOffset) : RoundToInt(paintView.PrintInfo.PrintableBounds.Y + paintView.PrintInfo.FooterOffset);
                                height = (num4 == -1) ? paintView.PrintInfo.CurrentColumn : RoundToInt(paintView.PrintInfo.PrintableBounds.Height);
                            }
                            else if (paintView.Worksheet.PageSetup.DifferentFirstPageHeaderFooter && paintView.PrintInfo.currentPageIndex == 0)
                            {
                                // First page: the pane starts from PageBodyBounds, offset by
                                // ContentWidth.
                                y = (num4 == -1) ? RoundToInt(paintView.PrintInfo.TotalColumns + paintView.PrintInfo.ContentWidth) : RoundToInt(paintView.PrintInfo.PageBodyBounds.Y + paintView.PrintInfo.ContentWidth);
                                height = (num4 == -1) ? paintView.PrintInfo.CurrentColumn : RoundToInt(paintView.PrintInfo.PageBodyBounds.Height);
                            }
                            else if (paintView.Worksheet.PageSetup.OddAndEvenPagesHeaderFooter && paintView.PrintInfo.currentPageIndex % 2 == 1)
                            {
                                // Odd page index, that is the second, fourth printed page and so
                                // on: PageMarginBounds offset by ContentHeight.
                                y = (num4 == -1) ? RoundToInt(paintView.PrintInfo.TotalRows + paintView.PrintInfo.ContentHeight) : RoundToInt(paintView.PrintInfo.PageMarginBounds.Y + paintView.PrintInfo.ContentHeight);
                                height = (num4 == -1) ? paintView.PrintInfo.CurrentColumn : RoundToInt(paintView.PrintInfo.PageMarginBounds.Height);
                            }
                            else
                            {
                                y = (num4 == -1) ? RoundToInt(paintView.PrintInfo.ColumnsOnPage + paintView.PrintInfo.FooterOffset) : RoundToInt(paintView.PrintInfo.PrintableBounds.Y + paintView.PrintInfo.FooterOffset);
                                height = (num4 == -1) ? paintView.PrintInfo.CurrentColumn : RoundToInt(paintView.PrintInfo.PrintableBounds.Height);
                            }

                            // The container's range is saved here and put back after printing, so
                            // the notes viewport is left as it was found.
                            System.Drawing.Rectangle rectangle3 = new System.Drawing.Rectangle(x, y, width, height);
                            int leftColumn = notesContainer.LeftColumn;
                            int topRow = notesContainer.TopRow;
                            int rightColumn = notesContainer.RightColumn;
                            int bottomRow = notesContainer.BottomRow;
                            // Each pane is clipped to its rectangle with the origin at its corner;
                            // restoring state2 at the end undoes both.
                            GraphicsState state2 = graphics.Save();
                            graphics.SetClip(rectangle3);
                            graphics.TranslateTransform((float)x, (float)y);
                            int rowSplit = this.spreadControl.PageState.RowBreaks[sheetIndex];
                            int columnSplit = this.spreadControl.PageState.RowStarts[sheetIndex];
                            int rowSplitBottom = this.spreadControl.PageState.ColumnBreaks[sheetIndex];
                            int num23 = this.spreadControl.PageState.ColumnStarts[sheetIndex];
                            // The pane's range is set first, as in the shapes pass; the split test
                            // below may override parts of it.
                            notesContainer.LeftColumn = (index == -1) ? 0 : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].StartColumn;
                            notesContainer.TopRow = (num4 == -1) ? 0 : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].StartRow;
                            notesContainer.RightColumn = (index == -1) ? (Math.Min(this.spreadControl.PageState.RowHeights[sheetIndex], paintView.ColumnCount) - 1) : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].EndColumn;
                            notesContainer.BottomRow = (num4 == -1) ? (Math.Min(this.spreadControl.PageState.ColumnWidths[sheetIndex], paintView.RowCount) - 1) : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].EndRow;
                            // Split pass for notes: each bound comes from the split only in the
                            // direction that matched, so a column split alone leaves the row
                            // bounds at the pane range. Each end uses its split end unless that is
                            // -1.
                            if (((rowSplit != -1) && (vzs.Count > 0) && (vzs[0].Index == rowSplit)) || ((columnSplit != -1) && (wns.Count > 0) && (wns[0].Origin == columnSplit)))
                            {
                                notesContainer.LeftColumn = ((rowSplit != -1) && (vzs.Count > 0) && (vzs[0].Index == rowSplit)) ? rowSplit : notesContainer.LeftColumn;
                                notesContainer.TopRow = ((columnSplit != -1) && (wns.Count > 0) && (wns[0].Origin == columnSplit)) ? columnSplit : notesContainer.TopRow;
                                notesContainer.RightColumn = ((rowSplitBottom != -1) && (vzs.Count > 0) && (vzs[0].Index == rowSplit)) ? rowSplitBottom : notesContainer.RightColumn;
                                notesContainer.BottomRow = ((num23 != -1) && (wns.Count > 0) && (wns[0].Origin == columnSplit)) ? num23 : notesContainer.BottomRow;
                                if (pdfgfx != null)
                                {
                                    notesContainer.Print(pdfgfx, rectangle3, printingZoomFactor);
                                }
                                else
                                {
                                    notesContainer.Print(graphics, rectangle3, printingZoomFactor);
                                }
                            }
                            // The pane range is set again, undoing any split override, and the
                            // notes print a second time with it.
                            notesContainer.LeftColumn = (index == -1) ? 0 : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].StartColumn;
                            notesContainer.TopRow = (num4 == -1) ? 0 : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].StartRow;
                            notesContainer.RightColumn = (index == -1) ? (Math.Min(this.spreadControl.PageState.RowHeights[sheetIndex], paintView.ColumnCount) - 1) : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].EndColumn;
                            notesContainer.BottomRow = (num4 == -1) ? (Math.Min(this.spreadControl.PageState.ColumnWidths[sheetIndex], paintView.RowCount) - 1) : paintView.PrintInfo.printSession[paintView.PrintInfo.currentPageIndex].EndRow;
                            if (pdfgfx != null)
                            {
                                notesContainer.Print(pdfgfx, rectangle3, printingZoomFactor);
                            }
                            else
                            {
                                notesContainer.Print(graphics, rectangle3, printingZoomFactor);
                            }
                            // Original range back on the container before the next pane.
                            notesContainer.LeftColumn = leftColumn;
                            notesContainer.RightColumn = rightColumn;
                            notesContainer.TopRow = topRow;
                            notesContainer.BottomRow = bottomRow;
                            graphics.Restore(state2);
                            num4++;
                        }
                        index++;
                    }
                    // Counters back to zero, as after the other passes.
                    num4 = 0;
                    index = 0;
                }
            }
        }
    }
}
