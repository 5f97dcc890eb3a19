/*
 * Draws the grid lines, cell borders and gray area used when a sheet is printed or previewed, and
 * computes the band positions and merged-span rectangles those drawing routines consume. On the
 * PDF path, grid segments are collected in a GridLinePainter, clipped against each merged span's
 * rectangle, and drawn in one final pass. On the preview path, each cell's edges are filled as
 * thin rectangles whose colors depend on the line type. The band builders stack header and footer
 * rows or row-header columns from a starting coordinate scaled by PrintingZoomFactor. The span
 * builders walk from the first band in view to each span's origin to find where its rectangle
 * starts, then sum the sizes it covers.
 */
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the view controller of the spreadsheet that simulates an Excel spreadsheet, <see cref="FarPoint.Win.Spread.SheetView"/> object. It contains the settings of the view interface of the sheet. Use this class when you want to display a view of the sheet.
    /// </summary>
    public partial class SpreadView : global::IPageLayoutMetrics, System.Runtime.Serialization.ISerializable, System.IDisposable
    {
        #region pdf
        /// <summary>
        /// Prints the grid lines for the sheet view.
        /// </summary>
        /// <param name="pdfGraphics">Specifies the graphics context of the pdf.</param>
        /// <param name="sheetView">Specifies the current sheet view in paint.</param>
        /// <param name="vertGridLine">Specifies the vertical linetype.</param>
        /// <param name="horizGridLine">Specifies the horizontal linetype.</param>
        /// <param name="columnInfos"> Specifies the current view column information collection.</param>
        /// <param name="rowInfos">Specifies the current view row informatioin collection.</param>
        /// <param name="mergeGroups">Represents the merge groups for vewiport cells.</param>
        /// <param name="paintRect">Specifies the rectangle to paint.</param>
        /// <param name="isVpRtoLDirection">true if the view port is Right to Left.</param>
        private void PaintPrintGridLines(FarPoint.PDF.PdfGraphics pdfGraphics, SheetView sheetView, GridLine vertGridLine, GridLine horizGridLine, global::RowSegmentList columnInfos, global::ColumnSegmentList rowInfos, global::CellLayout mergeGroups, System.Drawing.RectangleF paintRect, bool isVpRtoLDirection)
        {
            // A grid line whose Type is zero adds no segments for that direction; if both types
            // are zero, the painter is drawn with no segments at all.
            bool showVert = (vertGridLine.Type != 0);
            bool showHoriz = (horizGridLine.Type != 0);

            // The painter collects segments through the Add calls below, clips them against
            // merged-cell rectangles, and renders everything in the single DrawGridLines call at
            // the end, so every Add and ClipSegments call must come before that draw.
            GridLinePainter zoomHatch = new GridLinePainter();

            bool _IsBorderPrinted = !sheetView.PrintInfo.ShowColor;
            if (zoomHatch == null)
            {
                return;
            }

            // If any layout collection is missing, only the outline of paintRect is registered:
            // top and bottom edges under the vertical line setting, the two side edges under the
            // horizontal one. It is then drawn and the method returns.
            if (columnInfos == null || rowInfos == null || mergeGroups == null)
            {
                // As computed, tr is the top-right corner, bl holds the bottom-right corner and br
                // the bottom-left corner, so (br, bl) is the bottom edge and (tl, br) the left
                // edge.
                System.Drawing.PointF tl = new System.Drawing.PointF(paintRect.X, paintRect.Y);
                System.Drawing.PointF tr = new System.Drawing.PointF(paintRect.X + paintRect.Width, paintRect.Y);
                System.Drawing.PointF bl = new System.Drawing.PointF(paintRect.X + paintRect.Width, paintRect.Y + paintRect.Height);
                System.Drawing.PointF br = new System.Drawing.PointF(paintRect.X, paintRect.Y + paintRect.Height);

                // Segments driven by vertGridLine run horizontally at a fixed y, in the same way
                // as the band loop below.
                if (showVert)
                {
                    zoomHatch.AddMainSegment(tl, tr, paintRect.Width, paintRect.Height);
                    zoomHatch.AddBottomSegment(br, bl, paintRect.Width, paintRect.Height);
                }
                if (showHoriz)
                {
                    // In right-to-left mode the roles of the two side edges swap: the physical
                    // left edge is registered as a right segment and the physical right edge as a
                    // left segment.
                    if (isVpRtoLDirection)
                    {
                        zoomHatch.AddRightSegment(tl, br, paintRect.Width, paintRect.Height);
                        zoomHatch.AddLeftSegment(tr, bl, paintRect.Width, paintRect.Height);
                    }
                    else
                    {
                        zoomHatch.AddLeftSegment(tl, br, paintRect.Width, paintRect.Height);
                        zoomHatch.AddRightSegment(tr, bl, paintRect.Width, paintRect.Height);
                    }
                }

                zoomHatch.DrawGridLines(pdfGraphics, vertGridLine, horizGridLine, System.Drawing.Color.Empty);
                return;
            }

            #region v lines

            // Each band in columnInfos that overlaps the paint area contributes a full-width
            // segment at its Start and another at Start plus Count, so Start and Count act here as
            // a y position and a height.
            if (showVert)
            {
                // With ShowBorder off, the first overlapping band also registers its top edge as a
                // bottom segment; the flag is then cleared, so only that one band gets the extra
                // segment.
                bool _IsCalledFirstTime = !sheetView.PrintInfo.ShowBorder;
                for (int rowIndex = 0; rowIndex < columnInfos.Count; rowIndex++)
                {
                    global::BandRange colInfo = columnInfos[rowIndex];
                    // The overlap test takes an integer Rectangle, so paintRect is truncated field
                    // by field; for example X 10.7 and Width 99.6 become 10 and 99.
                    if (colInfo.OverlapsCoreBands(Rectangle.Truncate(paintRect)))
                    {
                        if (_IsCalledFirstTime == true)
                        {
                            System.Drawing.PointF startPoint = new System.Drawing.PointF(paintRect.X, colInfo.Start);
                            System.Drawing.PointF endPoint = new System.Drawing.PointF(paintRect.X + paintRect.Width, colInfo.Start);
                            zoomHatch.AddBottomSegment(startPoint, endPoint, paintRect.Width, colInfo.Count);
                            _IsCalledFirstTime = false;
                        }
                        System.Drawing.PointF start = new System.Drawing.PointF(paintRect.X, colInfo.Start);
                        System.Drawing.PointF end = new System.Drawing.PointF(paintRect.X + paintRect.Width, colInfo.Start);
                        zoomHatch.AddMainSegment(start, end, paintRect.Width, colInfo.Count);

                        // The closing edge sits at Start plus Count; a band starting at 200 with
                        // Count 18 closes at y 218, which is also where the next band's opening
                        // segment lies when the bands are contiguous.
                        start = new System.Drawing.PointF(paintRect.X, colInfo.Start + colInfo.Count);
                        end = new System.Drawing.PointF(paintRect.X + paintRect.Width, colInfo.Start + colInfo.Count);
                        zoomHatch.AddBottomSegment(start, end, paintRect.Width, colInfo.Count);
                    }
                }
            }
            #endregion

            #region h lines

            // Each column segment that intersects the paint area contributes full-height vertical
            // segments at its Start and at Start plus Width, with Width passed as the segment
            // extent.
            if (showHoriz)
            {
                bool _IsCalledFirstTime = !sheetView.PrintInfo.ShowBorder;
                for (int rowIndex = 0; rowIndex < rowInfos.Count; rowIndex++)
                {
                    global::ColumnSegment rowInfo = rowInfos[rowIndex];
                    if (rowInfo.Intersects(Rectangle.Truncate(paintRect)))
                    {
                        // Inside this branch the direction flag is true, so the leading edge moves
                        // right by horizGridLine's right inset; with Start 100 and an inset of 1,
                        // the segment sits at x 101. The extra first-column segment is not added
                        // in right-to-left mode.
                        if (isVpRtoLDirection)
                        {
                            int gridLineSize = isVpRtoLDirection ? horizGridLine.GetRightInset() : horizGridLine.GetLeftInset();
                            System.Drawing.PointF start = new System.Drawing.PointF(rowInfo.Start + gridLineSize, paintRect.Y);
                            System.Drawing.PointF end = new System.Drawing.PointF(rowInfo.Start + gridLineSize, paintRect.Y + paintRect.Height);
                            zoomHatch.AddRightSegment(start, end, rowInfo.Width, paintRect.Height);

                            // The trailing edge in right-to-left mode is placed at Start plus
                            // Width without an inset shift and registered as a left segment.
                            start = new System.Drawing.PointF(rowInfo.Start + rowInfo.Width, paintRect.Y);
                            end = new System.Drawing.PointF(rowInfo.Start + rowInfo.Width, paintRect.Y + paintRect.Height);
                            zoomHatch.AddLeftSegment(start, end, rowInfo.Width, paintRect.Height);
                        }
                        else
                        {
                            // Left-to-right with ShowBorder off: the first intersecting column
                            // also registers its left edge as a right segment, after which the
                            // flag is cleared.
                            if (_IsCalledFirstTime == true)
                            {
                                System.Drawing.PointF startPoint = new System.Drawing.PointF(rowInfo.Start, paintRect.Y);
                                System.Drawing.PointF endPoint = new System.Drawing.PointF(rowInfo.Start, paintRect.Y + paintRect.Height);
                                zoomHatch.AddRightSegment(startPoint, endPoint, rowInfo.Width, paintRect.Height);
                                _IsCalledFirstTime = false;
                            }
                            System.Drawing.PointF start = new System.Drawing.PointF(rowInfo.Start, paintRect.Y);
                            System.Drawing.PointF end = new System.Drawing.PointF(rowInfo.Start, paintRect.Y + paintRect.Height);
                            zoomHatch.AddLeftSegment(start, end, rowInfo.Width, paintRect.Height);

                            start = new System.Drawing.PointF(rowInfo.Start + rowInfo.Width, paintRect.Y);
                            end = new System.Drawing.PointF(rowInfo.Start + rowInfo.Width, paintRect.Y + paintRect.Height);
                            zoomHatch.AddRightSegment(start, end, rowInfo.Width, paintRect.Height);
                        }
                    }
                }
            }
            #endregion
            // Every merge group is turned into a rectangle and handed to ClipSegments, so the
            // collected segments are clipped against merged areas before the final draw.
            if (showVert || showHoriz)
            {
                for (int rowIndex = 0; rowIndex < mergeGroups.Count; rowIndex++)
                {
                    global::CellSpanInfo mergeGroup = mergeGroups[rowIndex];
                    int mergeHeight = 0;
                    int mergeWidth = 0;

                    // The origin is clamped to the first band on each axis, so a merge starting
                    // before the visible area begins at its edge. Both lists must be non-empty
                    // whenever merge groups exist, since element zero is read.
                    var left = Math.Max(mergeGroup.ViewColumn, rowInfos[0].Start);
                    var top = Math.Max(mergeGroup.ViewRow, columnInfos[0].Start);

                    // The merge width sums the Width of rowInfos segments indexed from the group's
                    // Row over RowCount entries, skipping indices for which GetSegment returns
                    // null. For example widths 40, missing and 60 give 100.
                    for (int colIndex = mergeGroup.Row; colIndex < mergeGroup.Row + mergeGroup.RowCount; colIndex++)
                    {
                        global::ColumnSegment colInfo = rowInfos.GetSegment(colIndex);
                        if (colInfo != null)
                        {
                            mergeWidth += colInfo.Width;
                        }
                    }
                    // The merge height likewise sums the Count of columnInfos bands indexed from
                    // the group's Column over ColumnCount entries, skipping missing bands.
                    for (int rowIndex2 = mergeGroup.Column; rowIndex2 < mergeGroup.Column + mergeGroup.ColumnCount; rowIndex2++)
                    {
                        global::BandRange rowInfo = columnInfos.GetSegment(rowIndex2);
                        if (rowInfo != null)
                        {
                            mergeHeight += rowInfo.Count;
                        }
                    }
                    // In right-to-left mode the clip rectangle is shifted right by the same right
                    // inset used to offset the leading vertical segments above, so both line up.
                    if (isVpRtoLDirection)
                    {
                        zoomHatch.ClipSegments(new System.Drawing.RectangleF(left + horizGridLine.GetRightInset(), top, mergeWidth, mergeHeight));
                    }
                    else
                    {
                        zoomHatch.ClipSegments(new System.Drawing.RectangleF(left, top, mergeWidth, mergeHeight));
                    }
                }
            }
            // Draws every collected segment once, after clipping, with Color.Empty as the color
            // argument.
            zoomHatch.DrawGridLines(pdfGraphics, vertGridLine, horizGridLine, System.Drawing.Color.Empty);
        }
        #endregion pdf

        /// <summary>
        /// Prints the grid lines for the preview pages.
        /// </summary>
        private void PaintGridLines(System.Drawing.Graphics graphics, int x, int y, int columnWidth, int rowHeight, GridLine vertGridLine, GridLine horizGridLine, System.Drawing.Color printGridColor, bool grayscale)
        {
            // Preview pages always use left-to-right placement here; the direction flag passed on
            // is false.
            DrawGridLines(graphics, x, y, columnWidth, rowHeight, vertGridLine, horizGridLine, printGridColor, false, grayscale);
        }
        /// <summary>
        /// Prints the grid lines for the preview pages.
        /// </summary>
        private void DrawGridLines(System.Drawing.Graphics graphics, int x, int y, int columnWidth, int rowHeight, GridLine vertGridLine, GridLine horizGridLine, System.Drawing.Color printGridColor, bool isVpRtoLDirection, bool grayscale)
        {
            // A cell with zero or negative width or height draws nothing and creates no brush.
            if (columnWidth <= 0 || rowHeight <= 0)
            {
                return;
            }
            // vlineSize is the leading-edge strip width (left inset in left-to-right, right inset
            // in right-to-left) and hlineSize the trailing-edge width, both from horizGridLine;
            // vlineHeight and hlineWidth are the top and bottom strip heights from vertGridLine.
            int vlineSize = isVpRtoLDirection ? horizGridLine.GetRightInset() : horizGridLine.GetLeftInset();
            int hlineSize = isVpRtoLDirection ? horizGridLine.GetLeftInset() : horizGridLine.GetRightInset();
            int vlineHeight = vertGridLine.GetTopInset();
            int hlineWidth = vertGridLine.GetBottomInset();
            // The fallback color is converted to grayscale once here; explicit line colors are
            // converted one by one where their brushes are created.
            printGridColor = grayscale ? ElementWindowless.ToGrayscale(printGridColor) : printGridColor;
            // The shared fallback brush is created lazily on first need, reused by every strip
            // that has no explicit color, and disposed once at the end. Brushes made for explicit
            // colors are disposed right after their fill, recognized by b differing from brush.
            System.Drawing.Brush brush = null;

            #region v-lines
            // Leading-edge strip at x: Flat uses Color, Lowered uses ShadowColor, Raised uses
            // HighlightColor, each falling back to printGridColor when empty. The width is clamped
            // to the cell, so an inset of 5 in a 3-wide cell fills 3.
            if (horizGridLine.Type == GridLineType.Flat)
            {
                int rowWidth = Math.Min(columnWidth, vlineSize);
                if (rowWidth > 0)
                {
                    System.Drawing.Brush b;
                    if (horizGridLine.Color.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new System.Drawing.SolidBrush(printGridColor);
                        }

                        b = brush;
                    }
                    else
                    {
                        b = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(horizGridLine.Color) : horizGridLine.Color);
                    }
                    graphics.FillRectangle(b, new System.Drawing.Rectangle(x, y, rowWidth, rowHeight));
                    if (b != brush)
                    {
                        b.Dispose();
                    }
                }
            }
            else if (horizGridLine.Type == GridLineType.Lowered)
            {
                int rowWidth = Math.Min(columnWidth, vlineSize);
                if (rowWidth > 0)
                {
                    System.Drawing.Brush b;
                    if (horizGridLine.ShadowColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new System.Drawing.SolidBrush(printGridColor);
                        }
                        b = brush;
                    }
                    else
                    {
                        b = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(horizGridLine.ShadowColor) : horizGridLine.ShadowColor);
                    }
                    graphics.FillRectangle(b, new System.Drawing.Rectangle(x, y, rowWidth, rowHeight));
                    if (b != brush)
                    {
                        b.Dispose();
                    }
                }
            }
            else if (horizGridLine.Type == GridLineType.Raised)
            {
                int rowWidth = Math.Min(columnWidth, vlineSize);
                if (rowWidth > 0)
                {
                    System.Drawing.Brush b;
                    if (horizGridLine.HighlightColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new System.Drawing.SolidBrush(printGridColor);
                        }
                        b = brush;
                    }
                    else
                    {
                        b = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(horizGridLine.HighlightColor) : horizGridLine.HighlightColor);
                    }
                    graphics.FillRectangle(b, RectangleClamp.CreateClampedRectangle(x, y, rowWidth, rowHeight));
                    if (b != brush)
                    {
                        b.Dispose();
                    }
                }
            }
            #endregion

            #region  v ticks
            // Top strip: only Lowered (ShadowColor) and Raised (HighlightColor) draw here, so a
            // Flat vertGridLine produces no top strip and appears only at the cell's bottom. The
            // height is clamped to rowHeight.
            if (vertGridLine.Type == GridLineType.Lowered)
            {
                int tickWidth = Math.Min(rowHeight, vlineHeight);
                if (tickWidth > 0)
                {
                    System.Drawing.Brush b;
                    if (vertGridLine.ShadowColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new System.Drawing.SolidBrush(printGridColor);
                        }
                        b = brush;
                    }
                    else
                    {
                        b = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(vertGridLine.ShadowColor) : vertGridLine.ShadowColor);
                    }
                    graphics.FillRectangle(b, RectangleClamp.CreateClampedRectangle(x, y, columnWidth, tickWidth));
                    if (b != brush)
                    {
                        b.Dispose();
                    }
                }
            }
            else if (vertGridLine.Type == GridLineType.Raised)
            {
                int tickWidth = Math.Min(rowHeight, vlineHeight);
                if (tickWidth > 0)
                {
                    System.Drawing.Brush b;
                    if (vertGridLine.HighlightColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new System.Drawing.SolidBrush(printGridColor);
                        }
                        b = brush;
                    }
                    else
                    {
                        b = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(vertGridLine.HighlightColor) : vertGridLine.HighlightColor);
                    }
                    graphics.FillRectangle(b, RectangleClamp.CreateClampedRectangle(x, y, columnWidth, tickWidth));
                    if (b != brush)
                    {
                        b.Dispose();
                    }
                }
            }
            #endregion

            #region v-lines isVpRtoLDirection
            // Trailing-edge strip placed flush with the right side at x plus columnWidth minus its
            // width; with x 10, columnWidth 50 and hlineSize 1 it fills x 59. Lowered and Raised
            // use the opposite colors from the leading edge.
            if (horizGridLine.Type == GridLineType.Flat)
            {
                int rowWidth = Math.Min(columnWidth, hlineSize);
                if (rowWidth > 0)
                {
                    System.Drawing.Brush b;
                    if (horizGridLine.Color.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new System.Drawing.SolidBrush(printGridColor);
                        }
                        b = brush;
                    }
                    else
                    {
                        b = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(horizGridLine.Color) : horizGridLine.Color);
                    }
                    graphics.FillRectangle(b, RectangleClamp.CreateClampedRectangle(x + columnWidth - rowWidth, y, rowWidth, rowHeight));
                    if (b != brush)
                    {
                        b.Dispose();
                    }
                }
            }
            else if (horizGridLine.Type == GridLineType.Lowered)
            {
                // The Lowered trailing strip takes HighlightColor, whereas the Lowered leading
                // strip took ShadowColor.
                int rowWidth = Math.Min(columnWidth, hlineSize);
                if (rowWidth > 0)
                {
                    System.Drawing.Brush b;
                    if (horizGridLine.HighlightColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new System.Drawing.SolidBrush(printGridColor);
                        }
                        b = brush;
                    }
                    else
                    {
                        b = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(horizGridLine.HighlightColor) : horizGridLine.HighlightColor);
                    }
                    graphics.FillRectangle(b, new System.Drawing.Rectangle(x + columnWidth - rowWidth, y, rowWidth, rowHeight));
                    if (b != brush)
                    {
                        b.Dispose();
                    }
                }
            }
            else if (horizGridLine.Type == GridLineType.Raised)
            {
                // The Raised trailing strip takes ShadowColor, the reverse of the Raised leading
                // strip.
                int rowWidth = Math.Min(columnWidth, hlineSize);
                if (rowWidth > 0)
                {
                    System.Drawing.Brush b;
                    if (horizGridLine.ShadowColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new System.Drawing.SolidBrush(printGridColor);
                        }
                        b = brush;
                    }
                    else
                    {
                        b = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(horizGridLine.ShadowColor) : horizGridLine.ShadowColor);
                    }
                    graphics.FillRectangle(b, RectangleClamp.CreateClampedRectangle(x + columnWidth - rowWidth, y, rowWidth, rowHeight));
                    if (b != brush)
                    {
                        b.Dispose();
                    }
                }
            }
            #endregion

            #region   h-lines
            // Bottom strip placed at y plus rowHeight minus its height; Flat uses Color, while
            // Lowered and Raised take HighlightColor and ShadowColor, the reverse of the top
            // strip.
            if (vertGridLine.Type == GridLineType.Flat)
            {
                int tickWidth = Math.Min(rowHeight, hlineWidth);
                if (tickWidth > 0)
                {
                    System.Drawing.Brush b;
                    if (vertGridLine.Color.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new System.Drawing.SolidBrush(printGridColor);
                        }
                        b = brush;
                    }
                    else
                    {
                        b = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(vertGridLine.Color) : vertGridLine.Color);
                    }
                    graphics.FillRectangle(b, RectangleClamp.CreateClampedRectangle(x, y + rowHeight - tickWidth, columnWidth, tickWidth));
                    if (b != brush)
                    {
                        b.Dispose();
                    }
                }
            }
            else if (vertGridLine.Type == GridLineType.Lowered)
            {
                // For a Lowered line the bottom strip uses HighlightColor, whereas its top strip
                // used ShadowColor.
                int tickWidth = Math.Min(rowHeight, hlineWidth);
                if (tickWidth > 0)
                {
                    System.Drawing.Brush b;
                    if (vertGridLine.HighlightColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new System.Drawing.SolidBrush(printGridColor);
                        }
                        b = brush;
                    }
                    else
                    {
                        b = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(vertGridLine.HighlightColor) : vertGridLine.HighlightColor);
                    }
                    graphics.FillRectangle(b, RectangleClamp.CreateClampedRectangle(x, y + rowHeight - tickWidth, columnWidth, tickWidth));
                    if (b != brush)
                    {
                        b.Dispose();
                    }
                }
            }
            else if (vertGridLine.Type == GridLineType.Raised)
            {
                int tickWidth = Math.Min(rowHeight, hlineWidth);
                if (tickWidth > 0)
                {
                    System.Drawing.Brush b;
                    if (vertGridLine.ShadowColor.IsEmpty)
                    {
                        if (brush == null)
                        {
                            brush = new System.Drawing.SolidBrush(printGridColor);
                        }
                        b = brush;
                    }
                    else
                    {
                        b = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(vertGridLine.ShadowColor) : vertGridLine.ShadowColor);
                    }
                    graphics.FillRectangle(b, RectangleClamp.CreateClampedRectangle(x, y + rowHeight - tickWidth, columnWidth, tickWidth));
                    if (b != brush)
                    {
                        b.Dispose();
                    }
                }
            }
            #endregion
            // The shared fallback brush exists only if some strip lacked an explicit color.
            if (brush != null)
            {
                brush.Dispose();
            }
        }

        /// <summary>
        /// Gets the left Inset of the border
        /// </summary>
        private int GetBorderLeftInset(IBorder border, bool isVpRtoLDirection)
        {
            // A null border contributes no inset. Left and right are swapped for right-to-left
            // only when the border implements IBorder2; a border with insets left 2 and right 5
            // yields 5 in that case and 2 otherwise.
            if (border != null)
            {
                if (isVpRtoLDirection && border is IBorder2)
                {
                    return border.Inset.Right;
                }
                return border.Inset.Left;
            }
            return 0;
        }

        /// <summary>
        /// Gets the right inset of the border.
        /// </summary>
        private int GetBorderRightInset(IBorder border, bool isVpRtoLDirection)
        {
            // Mirror of the left-inset rule: right-to-left IBorder2 borders report their left
            // inset, and every other border reports its right inset.
            if (border != null)
            {
                if (isVpRtoLDirection && border is IBorder2)
                {
                    return border.Inset.Left;
                }
                return border.Inset.Right;
            }
            return 0;
        }

        /// <summary>
        /// Gets the Top Inset of the border
        /// </summary>
        private int GetBorderTopInset(IBorder border)
        {
            // Top and bottom insets do not depend on direction; a null border gives 0.
            if (border != null)
            {
                return border.Inset.Top;
            }
            return 0;
        }

        /// <summary>
        /// Gets the bottom inset of the border
        /// </summary>
        private int GetBorderBottomInset(IBorder border)
        {
            // Null borders give 0, so callers can add the result to coordinates without a null
            // check.
            if (border != null)
            {
                return border.Inset.Bottom;
            }
            return 0;
        }

        /// <summary>
        /// Chooses the most specific painting call a border supports and wraps it in grayscale
        /// handling when requested.
        /// </summary>
        private void PaintBorder(System.Drawing.Graphics g, int left, int top, int right, int bottom, IBorder border, bool isVpRtoLDirection, bool grayscale, bool lineBase)
        {
            // A null border paints nothing.
            if (border != null)
            {
                bool oldValue = false;
                // In grayscale mode GetBorderGrayscale is called with true before painting, and
                // its returned value is passed back to it afterward, so the call order around the
                // paint must be kept.
                if (grayscale)
                {
                    oldValue = GetBorderGrayscale(border, grayscale);
                }

                // The exact-type test matches LineBorder itself but not subclasses, which fall
                // through to the interface branches. Only when lineBase is set is the float Print
                // overload used.
                if (lineBase && border.GetType().Equals(typeof(LineBorder)))
                {
                    LineBorder bdr = border as LineBorder;
                    bdr.Print(g, (float)left, (float)top, (float)right, (float)bottom, isVpRtoLDirection);
                }
                else if (border is IBorder2)
                {
                    ((IBorder2)border).Paint(g, left, top, right, bottom, isVpRtoLDirection);
                }
                else
                {
                    // Borders that implement neither branch's type are painted without any
                    // direction information.
                    border.Paint(g, left, top, right, bottom);
                }
                if (grayscale)
                {
                    GetBorderGrayscale(border, oldValue);
                }
            }
        }

        /// <summary>
        /// PDF counterpart of PaintBorder. The border must be non-null, and any border other than
        /// an exact LineBorder must implement IBorder3, or the cast throws InvalidCastException.
        /// The PDF graphics object is cast to IBorderGraphics for both calls.
        /// </summary>
        private void PrintBorder(FarPoint.PDF.PdfGraphics g, int left, int top, int right, int bottom, IBorder border, bool isVpRtoLDirection)
        {
            if (border.GetType().Equals(typeof(LineBorder)))
            {
                LineBorder bdr = border as LineBorder;
                bdr.Print((IBorderGraphics)g, left, top, right, bottom, isVpRtoLDirection);
            }
            else
            {
                ((IBorder3)border).Paint((IBorderGraphics)g, left, top, right, bottom, isVpRtoLDirection);
            }
        }

        /// <summary>
        /// Fills the area outside the sheet cells and records it in VisibleRegion.
        /// </summary>
        private void PaintGrayArea(System.Drawing.Graphics graphics, int x, int y, int width, int height)
        {
            // Zero or negative sizes do nothing, including raising no event.
            if (width > 0 && height > 0)
            {
                // The rectangle is unioned into VisibleRegion whenever any of its four corner
                // points, including those at x plus width and y plus height, is not already
                // visible.
                if (!VisibleRegion.IsVisible(new System.Drawing.Point(x, y))
                    || !VisibleRegion.IsVisible(new System.Drawing.Point(x + width, y + height))
                    || !VisibleRegion.IsVisible(new System.Drawing.Point(x + width, y))
                    || !VisibleRegion.IsVisible(new System.Drawing.Point(x, y + height)))
                {
                    VisibleRegion.Union(new System.Drawing.Rectangle(x, y, width, height));
                }

                // The renderer is used only when header painting is enabled, a renderer exists,
                // and the gray-area color equals SystemColors.Control; any other color is painted
                // as a solid fill.
                if (headerPaintingDisabled == false && InterfaceRenderer != null && GetSheetView().GrayAreaBackColor == System.Drawing.SystemColors.Control)
                {
                    InterfaceRenderer.PaintGrayArea(graphics, x, y, width, height);
                }
                else
                {
                    Brush background;

                    // While header painting is disabled, the area is filled with translucent
                    // yellow at alpha 60 instead of GrayAreaBackColor.
                    if (headerPaintingDisabled == true)
                    {
                        background = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(60, System.Drawing.Color.Yellow));
                    }
                    else
                    {
                        background = new System.Drawing.SolidBrush(GetSheetView().GrayAreaBackColor);
                    }
                    graphics.FillRectangle(background, x, y, width, height);
                    background.Dispose();
                }
                // The gray-area event is raised only when header painting is enabled, after the
                // fill is done.
                if (headerPaintingDisabled == false)
                {
                    spreadControl.RaisePaintGrayArea(this, graphics, new System.Drawing.Rectangle(x, y, width, height));
                }
            }
        }
        #region calculate data

        /// <summary>
        /// Builds column-footer row bands stacked downward from the top of the footer print bounds
        /// for the current page.
        /// </summary>
        private global::RowSegmentList GetFooterRowBands(SheetView sheetView)
        {
            global::RowSegmentList columnInfos = new global::RowSegmentList();
            int rowInfoIndex;
            int count = sheetView.ColumnFooterRowCount;
            int startPos, rowHeight;
            float printingZoomFactor = sheetView.PrintInfo.PrintingZoomFactor;
            bool validHeader = this.spreadControl.IsExcelLayout;
            Worksheet worksheet = sheetView.Worksheet;
            System.Drawing.RectangleF printArea = spreadControl.GetColumnFooterPrintBounds(sheetView, sheetView.PrintInfo.currentPageIndex, true);

            float maxY = printArea.Y;
            float printY = printArea.Bottom;

            // Rows are added until all footer rows are placed or a band would start at or below
            // the bottom bound; the last band may extend past it. With Y 100, bottom 130 and rows
            // of 20, bands start at 100 and 120, and the third start of 140 stops the loop.
            for (rowInfoIndex = 0, startPos = (int)maxY;
                rowInfoIndex < count && startPos < printY;
                rowInfoIndex++)
            {
                // An unset height takes the skin default; the result is scaled by the printing
                // zoom and rounded, so 20 at zoom 1.25 gives 25.
                rowHeight = RoundToInt(sheetView.GetColumnFooterRowHeightOrDefault(rowInfoIndex, this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * printingZoomFactor);
                columnInfos.Add(new global::BandRange(rowInfoIndex, startPos, rowHeight));
                startPos += rowHeight;
            }

            return columnInfos;
        }

        /// <summary>
        /// Builds column-header row bands the same way, taking the print area from GetFooterBounds
        /// for the current page.
        /// </summary>
        private global::RowSegmentList GetHeaderRowBands(SheetView sheetView)
        {
            global::RowSegmentList columnInfos = new global::RowSegmentList();
            int rowInfoIndex;
            int count = sheetView.ColumnHeaderRowCount;
            int startPos, rowHeight;
            bool validHeader = this.spreadControl.IsExcelLayout;
            Worksheet worksheet = sheetView.Worksheet;
            System.Drawing.RectangleF printArea = spreadControl.GetFooterBounds(sheetView, sheetView.PrintInfo.currentPageIndex, true);

            float maxY = printArea.Y;
            float printY = printArea.Bottom;
            float printingZoomFactor = sheetView.PrintInfo.PrintingZoomFactor;

            for (rowInfoIndex = 0, startPos = (int)maxY;
                    rowInfoIndex < count && startPos < printY;
                    rowInfoIndex++)
            {
                // Each header row's height is the stored height or the skin default, times the
                // zoom, rounded, and the next band starts right after it.
                rowHeight = RoundToInt(sheetView.GetColumnHeaderRowHeightOrDefault(rowInfoIndex, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * printingZoomFactor);
                columnInfos.Add(new global::BandRange(rowInfoIndex, startPos, rowHeight));
                startPos += rowHeight;
            }

            return columnInfos;
        }

        /// <summary>
        /// Builds row-header column segments from the print span bounds, offset by HeaderOffset and
        /// placed according to layout direction.
        /// </summary>
        private global::ColumnSegmentList GetRowHeaderColumnBands(SheetView sheetView)
        {
            global::ColumnSegmentList ret = new global::ColumnSegmentList();

            int colInfoIndex;
            int count = sheetView.RowHeaderColumnCount;
            int startPos, colWidth;
            float printingZoomFactor = sheetView.PrintInfo.PrintingZoomFactor;
            // In right-to-left layout columns are laid out leftward from SpanBounds.X plus Width
            // minus HeaderOffset, each segment starting at its right edge minus its width. With X
            // 0, Width 500, offset 10 and widths of 40, the first spans 450 to 490 and the next
            // starts at 410.
            if (!IsLeftToRight())
            {
                for (colInfoIndex = 0, startPos = (int)sheetView.PrintInfo.SpanBounds.X + (int)sheetView.PrintInfo.SpanBounds.Width - (int)sheetView.PrintInfo.HeaderOffset;
                    colInfoIndex < count && startPos > sheetView.PrintInfo.SpanBounds.X - (int)sheetView.PrintInfo.HeaderOffset;
                    colInfoIndex++)
                {
                    colWidth = RoundToInt(sheetView.GetRowHeaderColumnWidthOrDefault(colInfoIndex, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * printingZoomFactor);
                    ret.Add(new global::ColumnSegment(colInfoIndex, startPos - colWidth, colWidth));
                    startPos -= colWidth;
                }
            }
            else
            {
                // In left-to-right layout columns are laid out rightward from SpanBounds.X plus
                // HeaderOffset until the start passes the span's right edge plus HeaderOffset.
                for (colInfoIndex = 0, startPos = (int)sheetView.PrintInfo.SpanBounds.X + (int)sheetView.PrintInfo.HeaderOffset;
                    colInfoIndex < count && startPos < sheetView.PrintInfo.SpanBounds.X + sheetView.PrintInfo.SpanBounds.Width + (int)sheetView.PrintInfo.HeaderOffset;
                    colInfoIndex++)
                {
                    colWidth = RoundToInt(sheetView.GetRowHeaderColumnWidthOrDefault(colInfoIndex, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * printingZoomFactor);
                    ret.Add(new global::ColumnSegment(colInfoIndex, startPos, colWidth));
                    startPos += colWidth;
                }
            }
            return ret;
        }

        /// <summary>
        /// Computes pixel rectangles for row-header spans inside the given bands; the layout stays
        /// empty if any row view index is set, either list is empty, or the span model is empty.
        /// </summary>
        private global::CellLayout GetRowHeaderSpans(System.Drawing.Graphics graphics, SheetView sheetView, global::RowSegmentList columnInfos, global::ColumnSegmentList rowInfos, int viewIndex)
        {
            bool hasIndexViews = sheetView.Models.IsAnyRowViewIndexSet();

            ISheetSpanModel spans = sheetView.RowHeaderSpanModel;

            global::CellLayout merges = new global::CellLayout();

            float printingZoomFactor = sheetView.PrintInfo.PrintingZoomFactor;

            bool showFormulas = ((Worksheet)sheetView.Worksheet).View.DisplayFormulas;
            // The width scale stays 1 for row-header columns; the column-footer span builder
            // doubles widths when formulas are shown.
            int columnsWidthScale = 1;
            if (!hasIndexViews && columnInfos.Count > 0 && rowInfos.Count > 0 && !spans.IsEmpty())
            {
                var _graphics = graphics;

                // For PDF output, measurements come from the shared measuring graphics instead of
                // the target graphics.
                if (sheetView.PrintInfo.PrintToPdf)
                    _graphics = global::GraphicsRenderer.MeasureGraphics;

                // The window is taken from the first and last bands' Origin and Index values and
                // passed with inclusive counts; from 3 to 7 gives a count of 5.
                int columnFrom = columnInfos[0].Origin;
                int rowFrom = rowInfos[0].Index;
                int columnTo = columnInfos[columnInfos.Count - 1].Origin;
                int rowTo = rowInfos[rowInfos.Count - 1].Index;
                var enumerator = spans.GetEnumerator(columnFrom, rowFrom, columnTo - columnFrom + 1, rowTo - rowFrom + 1);

                while (enumerator.MoveNext())
                {
                    CellRange span = (CellRange)enumerator.Current;
                    if (span.Intersects(columnFrom, rowFrom, columnTo - columnFrom + 1, rowTo - rowFrom + 1))
                    {
                        // The rectangle starts at the first band's position and is moved by
                        // summing the sizes of the indices between the window start and the span's
                        // origin.
                        int startX = rowInfos[0].Start;
                        int startY = columnInfos[0].Start;
                        int width = 0;
                        int height = 0;

                        // In right-to-left layout the offset runs in the opposite direction:
                        // earlier columns push the start right and later ones pull it left.
                        if (!IsLeftToRight())
                        {
                            for (int i = span.Column + 1; i <= rowFrom; i++)
                            {
                                startX += RoundToInt(sheetView.GetRowHeaderColumnWidthOrDefault(i, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * printingZoomFactor * columnsWidthScale);
                            }
                            for (int i = rowFrom + 1; i <= span.Column; i++)
                            {
                                startX -= RoundToInt(sheetView.GetRowHeaderColumnWidthOrDefault(i, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * printingZoomFactor * columnsWidthScale);
                            }
                        }
                        else
                        {
                            // In left-to-right layout a span starting before rowFrom moves left by
                            // the widths it precedes, and one starting after moves right. With
                            // rowFrom 0, span column 2 and widths 30 and 40 at zoom 1, startX
                            // grows by 70.
                            for (int i = span.Column; i < rowFrom; i++)
                            {
                                startX -= RoundToInt(sheetView.GetRowHeaderColumnWidthOrDefault(i, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * printingZoomFactor * columnsWidthScale);
                            }
                            for (int i = rowFrom; i < span.Column; i++)
                            {
                                startX += RoundToInt(sheetView.GetRowHeaderColumnWidthOrDefault(i, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * printingZoomFactor * columnsWidthScale);
                            }
                        }
                        // Hidden rows add nothing. With BestFitRows the offset uses the preferred
                        // print height plus the measured preview-row height, otherwise
                        // GetRowHeightWithPreview, each scaled by the zoom.
                        for (int i = span.Row; i < columnFrom; i++)
                        {
                            startY -= sheetView.GetRowVisible(i) ? RoundToInt(sheetView.PrintInfo.BestFitRows ? (sheetView.GetPreferredPrintRowHeight(_graphics, i) * printingZoomFactor) + (sheetView.MeasurePreviewRowHeight(_graphics, i) * printingZoomFactor) : (sheetView.GetRowHeightWithPreview(i) * printingZoomFactor)) : 0;
                        }
                        for (int i = columnFrom; i < span.Row; i++)
                        {
                            startY += sheetView.GetRowVisible(i) ? RoundToInt(sheetView.PrintInfo.BestFitRows ? (sheetView.GetPreferredPrintRowHeight(_graphics, i) * printingZoomFactor) + (sheetView.MeasurePreviewRowHeight(_graphics, i) * printingZoomFactor) : (sheetView.GetRowHeightWithPreview(i) * printingZoomFactor)) : 0;
                        }
                        // The width sums the span's columns, capped at the row header's column
                        // count. In right-to-left layout the start moves left by each column after
                        // the first, so it ends at the span's left edge.
                        for (int i = span.Column; i < span.Column + span.ColumnCount && i < sheetView.RowHeader.ColumnCount; i++)
                        {
                            int currentWidth = RoundToInt(sheetView.GetRowHeaderColumnWidthOrDefault(i, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * printingZoomFactor * columnsWidthScale);
                            if (!IsLeftToRight() && i != span.Column)
                            {
                                startX -= currentWidth;
                            }
                            width += currentWidth;
                        }

                        int rounCount = 0;
                        bool patternToMerge = true;

                        // When the preview row is shown, only the span's first row contributes
                        // height, and spans narrower than two columns are not added at all.
                        if (sheetView.PreviewRowInfo.Visible)
                        {
                            rounCount = 1;
                            if (span.ColumnCount < 2)
                                patternToMerge = false;
                        }
                        else
                        {
                            rounCount = span.RowCount;
                        }
                        // The height uses GetRowHeight without preview and Convert.ToInt32, which
                        // rounds halves to even, so 22.5 becomes 22; it is capped at the sheet's
                        // row count.
                        for (int i = span.Row; i < span.Row + rounCount && i < sheetView.RowCount; i++)
                        {
                            height += sheetView.GetRowVisible(i) ? System.Convert.ToInt32(sheetView.PrintInfo.BestFitRows ? sheetView.GetPreferredPrintRowHeight(_graphics, i) * printingZoomFactor : sheetView.GetRowHeight(i) * printingZoomFactor) : 0;
                        }
                        if (patternToMerge)
                            merges.Add(new global::CellSpanInfo(span.Row, span.Column, rounCount, span.ColumnCount, startX, startY, width, height));
                    }
                }
            }

            return merges;
        }
        /// <summary>
        /// Computes pixel rectangles for column-footer spans; the layout stays empty if any column
        /// view index is set, either list is empty, or the span model is empty.
        /// </summary>
        private global::CellLayout GetColumnFooterSpans(System.Drawing.Graphics graphics, SheetView sheetView, int page, global::RowSegmentList columnInfos, global::ColumnSegmentList rowInfos)
        {
            bool hasIndexViews = sheetView.Models.IsAnyColumnViewIndexSet();
            ISheetSpanModel spans = sheetView.ColumnFooterSpanModel;

            global::CellLayout merges = new global::CellLayout();

            if (!hasIndexViews && columnInfos.Count > 0 && rowInfos.Count > 0 && !spans.IsEmpty())
            {
                var _graphics = graphics;

                if (sheetView.PrintInfo.PrintToPdf)
                    _graphics = global::GraphicsRenderer.MeasureGraphics;

                int columnFrom = columnInfos[0].Origin;
                int rowFrom = rowInfos[0].Index;
                int columnTo = columnInfos[columnInfos.Count - 1].Origin;
                int rowTo = rowInfos[rowInfos.Count - 1].Index;
                // The sheet's position in its collection selects this sheet's column break in the
                // page state.
                int sheetIndex = sheetView.RalraNo.Sheets.IndexOf(sheetView);
                var enumerator = spans.GetEnumerator(columnFrom, rowFrom, columnTo - columnFrom + 1, rowTo - rowFrom + 1);
                while (enumerator.MoveNext())
                {
                    CellRange span = (CellRange)enumerator.Current;
                    if (span.Intersects(columnFrom, rowFrom, columnTo - columnFrom + 1, rowTo - rowFrom + 1))
                    {
                        float printingZoomFactor = sheetView.PrintInfo.PrintingZoomFactor;
                        bool showFormulas = ((Worksheet)sheetView.Worksheet).View.DisplayFormulas;
                        // With DisplayFormulas on, non-best-fit column widths are doubled before
                        // zoom; a 64-wide column at zoom 1 becomes 128. Best-fit widths are not
                        // doubled.
                        int columnsWidthScale = showFormulas ? 2 : 1;
                        // Here startX comes from the footer row bands and startY from the column
                        // segments; column offsets accumulate in startY and row offsets in startX.
                        int startX = columnInfos[0].Start;
                        int startY = rowInfos[0].Start;
                        int width = 0;
                        int height = 0;
                        if (!IsLeftToRight())
                        {
                            for (int i = span.Column + 1; i <= rowFrom; i++)
                            {
                                if (sheetView.GetColumnVisible(i))
                                {
                                    startY += RoundToInt(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? sheetView.GetPreferredPrintColumnWidth(_graphics, i) : (sheetView.GetColumnWidth(i) * columnsWidthScale)) * printingZoomFactor);
                                }
                            }
                            for (int i = rowFrom; i < span.Column; i++)
                            {
                                if (sheetView.GetColumnVisible(i + 1))
                                {
                                    // In right-to-left layout, an intermediate column counts
                                    // toward the offset only if it is at or after the current
                                    // page's start column, at or before this sheet's column break,
                                    // or page is -1; it is read at index plus one.
                                    if (i + 1 >= sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartColumn ||
                                       i + 1 <= this.spreadControl.PageState.ColumnBreaks[sheetIndex] ||
                                       page == -1)
                                    {
                                        startY -= RoundToInt(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? sheetView.GetPreferredPrintColumnWidth(_graphics, i + 1) : (sheetView.GetColumnWidth(i + 1) * columnsWidthScale)) * printingZoomFactor);
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int i = span.Column; i < rowFrom; i++)
                            {
                                if (sheetView.GetColumnVisible(i))
                                {
                                    startY -= RoundToInt(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? sheetView.GetPreferredPrintColumnWidth(_graphics, i) : (sheetView.GetColumnWidth(i) * columnsWidthScale)) * printingZoomFactor);
                                }
                            }
                            // Same page rule in left-to-right layout, tested at the column's own
                            // index and applied only to visible columns.
                            for (int i = rowFrom; i < span.Column; i++)
                            {
                                if (sheetView.GetColumnVisible(i))
                                {
                                    if (i >= sheetView.PrintInfo.printSession[sheetView.PrintInfo.currentPageIndex].StartColumn ||
                                       i <= this.spreadControl.PageState.ColumnBreaks[sheetIndex] ||
                                       page == -1)
                                    {
                                        startY += RoundToInt(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? sheetView.GetPreferredPrintColumnWidth(_graphics, i) : (sheetView.GetColumnWidth(i) * columnsWidthScale)) * printingZoomFactor);
                                    }
                                }
                            }
                        }
                        // Footer rows hidden in the footer row axis model are skipped when moving
                        // startX to the span's first row.
                        for (int i = span.Row; i < columnFrom; i++)
                        {
                            if (sheetView.ColumnFooterRowAxisModel.GetVisible(i))
                            {
                                startX -= RoundToInt(sheetView.GetColumnFooterRowHeightOrDefault(i, this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * printingZoomFactor);
                            }
                        }
                        for (int i = columnFrom; i < span.Row; i++)
                        {
                            if (sheetView.ColumnFooterRowAxisModel.GetVisible(i))
                            {
                                startX += RoundToInt(sheetView.GetColumnFooterRowHeightOrDefault(i, this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * printingZoomFactor);
                            }
                        }
                        // Width sums only visible columns inside the span, capped at the sheet's
                        // column count; in right-to-left layout startY moves left by every column
                        // after the first.
                        for (int i = span.Column; i < span.Column + span.ColumnCount && i < sheetView.ColumnCount; i++)
                        {
                            if (sheetView.GetColumnVisible(i))
                            {
                                int currentWidth = RoundToInt(((sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols) ? sheetView.GetPreferredPrintColumnWidth(_graphics, i) : (sheetView.GetColumnWidth(i) * columnsWidthScale)) * printingZoomFactor);
                                if (!IsLeftToRight() && i != span.Column)
                                {
                                    startY -= currentWidth;
                                }
                                width += currentWidth;
                            }
                        }
                        // Height sums visible footer rows in the span, capped at the footer's row
                        // count and scaled by the zoom.
                        for (int i = span.Row; i < span.Row + span.RowCount && i < sheetView.ColumnFooter.RowCount; i++)
                        {
                            if (sheetView.ColumnFooterRowAxisModel.GetVisible(i))
                            {
                                height += RoundToInt(sheetView.GetColumnFooterRowHeightOrDefault(i, this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * printingZoomFactor);
                            }
                        }
                        // The constructor receives startY before startX, so the column-based
                        // offset fills the x slot and the row-based offset the y slot.
                        merges.Add(new global::CellSpanInfo(span.Row, span.Column, span.RowCount, span.ColumnCount, startY, startX, width, height));
                        merges.Add(new global::CellSpanInfo(span.Row, span.Column, span.RowCount, span.ColumnCount, startY, startX, width, height));
                    }
                }
            }
            // Empty when the preconditions at the top were not met or no span intersects the
            // window.
            return merges;
        }
        #endregion
    }
}
