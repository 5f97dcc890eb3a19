/*
 * Paints the column-header highlight for the current selections and the touch resize grippers,
 * which are a horizontal image for column edges and a vertical image for row edges, and
 * invalidates the gripper areas. PaintTouchGrippers is the entry point for the grippers. Each
 * Paint*Gripper method clips to a pane rectangle. While a drag or resize is in progress, it draws
 * one image at the tracked position; otherwise it walks every pane through Paint*ResizeGrippers,
 * which pick a band and a segment for Draw*Gripper. The Invalidate methods reuse the
 * Get*GripperLocation helpers, so the repainted rectangle matches where painting puts the image.
 * Every gripper bitmap is fetched at the control's current DPI and disposed right after use.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Fills a strip over the columns covered by each selection, using the layout manager's
        /// Background phase. The strip is placed at the last segment returned by
        /// GetRowSegments(true) and clipped to the column-header area of the given pane.
        /// </summary>
        private void PaintColumnSelectionHeaders(CellPaintingContext g, int rowHeaderWidth)
        {
            SheetView activeSheetView = GetSheetView();
            bool spreadFocus = IsFillHandleVisible();
            // && binds tighter than ||, so the editing test is one term: it exits only when some
            // sheet is being edited and that sheet is not the active one. The protection term
            // applies only when the legacy Protect flag is clear and selecting unlocked cells is
            // not allowed.
            if (activeSheetView == null || !spreadControl.PaintSelectionHeader || spreadControl.PrivateWinLayoutManager == null || activeSheetView.EffectiveOperationMode == OperationMode.ReadOnly || !spreadFocus || EditingSheetViewIndex != -1 && EditingSheetViewIndex != ActiveSheetIndex || ((activeSheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) == 0 && !IsEditAllowed(activeSheetView.Worksheet, WorksheetLocks.SelectUnlockedCells)))
            {
                return;
            }
            Graphics graphics = g.Graphics;
            SegmentList rowList = GetRowSegments(true);
            AxisBandList columnList = GetColumnPane(rowHeaderWidth, true);
            int count = rowList.Count;
            int count2 = columnList.Count;
            if (count > 0 && count2 > 0){
                // Graphics.Clip hands back a copy, so the original clip is restored after the loop
                // and this copy is then disposed.
                Region clip = graphics.Clip;
                Rectangle rect = new Rectangle(GetColumnViewportX(rowHeaderWidth), GetColumnHeaderBottom(), GetColumnViewportWidth(rowHeaderWidth), GetColumnHeaderHeight());
                graphics.IntersectClip(rect);
                ICellPainter printInfo = spreadControl.PrivateWinLayoutManager;
                SheetSegment lastvisibleRow = rowList[count - 1];
                CellRange[] selections = activeSheetView.GetSelections();
                var selections_length = selections.Length;
                // With no selection, the active cell is treated as a 1x1 selection, so its column
                // still gets highlighted.
                if (selections_length == 0)
                {
                    selections = new CellRange[]
                    {
                        new CellRange(activeSheetView.ActiveRowIndex, activeSheetView.ActiveColumnIndex, 1, 1)
                    };
                }
                // This flag becomes true only when there are no frozen rows, the viewport starts
                // at row 0, and the first row-pane segment really is row 0. Without it,
                // whole-column selections (Row == -1) are skipped further down.
                bool replaceRowHasZeroHigh = false;
                if (activeSheetView.FrozenRowCount == 0)
                {
                    int viewportTopRow = GetViewportTopRow(0);
                    if (viewportTopRow == 0)
                    {
                        SegmentList viewportRows = GetRowPane(0, true);
                        if (viewportRows.Count > 0)
                        {
                            SheetSegment viewportTopRowData = viewportRows[0];
                            if (viewportTopRowData.Index == viewportTopRow)
                            {
                                replaceRowHasZeroHigh = true;
                            }
                        }
                    }
                }
                var mergeManager = activeSheetView.Worksheet.LayoutManager;
                for (int i = 0; i < selections.Length; i++)
                {
                    AxisBand firstViewportColumn = columnList[0];
                    AxisBand lastViewportColumn = columnList[count2 - 1];
                    CellRange cellRange = selections[i];
                    // A selection that overlaps a merged cell is replaced by the range of that
                    // merged cell before its columns are measured.
                    Reference mergeCell = mergeManager.FindOverlapMergedCell(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2);
                    if (!mergeCell.IsEmpty())
                    {
                        cellRange = new CellRange(mergeCell);
                    }
                    int startColumn = cellRange.Column;
                    int endColumn = cellRange.Column2;
                    // Column == -1 marks whole rows, so every column is covered. For example,
                    // ColumnCount 10 gives columns 0 to 9.
                    if (startColumn == -1)
                    {
                        startColumn = 0;
                        endColumn = activeSheetView.ColumnCount - 1;
                    }
                    // Both ends are moved inward onto visible columns. If start ends up past end,
                    // the selection has no visible column and is skipped.
                    startColumn = GetVisibleColumnIndex(startColumn, false, false);
                    endColumn = FindVisibleColumnBackward(endColumn, false, false);
                    if (startColumn <= endColumn)
                    {
                        if (cellRange.Row == -1 && !replaceRowHasZeroHigh)
                        {
                            continue;
                        }
                        // This is an overlap test against the viewport. With viewport columns 5 to
                        // 12, a selection of 3 to 7 passes, while 13 to 15 does not.
                        if (startColumn <= lastViewportColumn.Index && endColumn >= firstViewportColumn.Index && startColumn <= endColumn)
                        {
                            // A whole-row selection keeps the full viewport span, so neither end
                            // is narrowed to a specific band.
                            bool all = cellRange.Column == -1;
                            int startPosition;
                            int width;
                            int firstBandIndex = 0;
                            int lastBandIndex = count2 - 1;
                            // In right-to-left layout the last viewport band is the leftmost, so
                            // the strip starts at its Start and runs to the right edge of the
                            // first band.
                            if (g.RightToLeft)
                            {
                                int lastIndex = lastViewportColumn.Index;
                                startPosition = lastViewportColumn.Start;
                                if (!all && endColumn < lastIndex)
                                {
                                    // The right-to-left start moves to the last visible band at or
                                    // before endColumn. If no such band lies inside the selection,
                                    // nothing is painted for it.
                                    lastViewportColumn = columnList.FindPreviousVisibleIndexed(endColumn, out lastBandIndex);
                                    if (lastViewportColumn == null || lastViewportColumn.Index < startColumn)
                                    {
                                        continue;
                                    }
                                    startPosition = lastViewportColumn.Start;
                                }
                                int firstIndex = firstViewportColumn.Index;
                                width = firstViewportColumn.Start + firstViewportColumn.Size - startPosition;
                                if (!all && firstIndex < startColumn)
                                {
                                    // Narrows the right-hand edge to the first visible band at or
                                    // after startColumn, then recomputes the width from the
                                    // already chosen start.
                                    firstViewportColumn = columnList.FindNextVisibleIndexed(startColumn, out firstBandIndex);
                                    if (firstViewportColumn == null || firstViewportColumn.Index > endColumn)
                                    {
                                        continue;
                                    }
                                    width = firstViewportColumn.Start + firstViewportColumn.Size - startPosition;
                                }
                            }
                            else
                            {
                                int firstIndex = firstViewportColumn.Index;
                                // Left-to-right example: the first band found for the selection
                                // has Start 200, and the last has Start 300 and Size 50. That
                                // gives startPosition 200 and width 350 - 200 = 150.
                                startPosition = firstViewportColumn.Start;
                                if (!all && firstIndex < startColumn)
                                {
                                    firstViewportColumn = columnList.FindNextVisibleIndexed(startColumn, out firstBandIndex);
                                    if (firstViewportColumn == null || firstViewportColumn.Index > endColumn)
                                    {
                                        continue;
                                    }
                                    startPosition = firstViewportColumn.Start;
                                }
                                int lastIndex = lastViewportColumn.Index;
                                width = lastViewportColumn.Start + lastViewportColumn.Size - startPosition;
                                if (!all && endColumn < lastIndex)
                                {
                                    lastViewportColumn = columnList.FindPreviousVisibleIndexed(endColumn, out lastBandIndex);
                                    if (lastViewportColumn == null || lastViewportColumn.Index < startColumn)
                                    {
                                        continue;
                                    }
                                    width = lastViewportColumn.Start + lastViewportColumn.Size - startPosition;
                                }
                            }
                            // In Enhanced mode, when a zero-size band sits next to the first or
                            // last painted band, the strip is pulled in by HitTestWidth on that
                            // side. In right-to-left layout the first band is on the right, so
                            // only the width shrinks; the last band is on the left, so the start
                            // also moves right.
                            if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
                            {
                                if (firstViewportColumn.Size > 0 && firstBandIndex > 0 && columnList[firstBandIndex - 1].Size == 0)
                                {
                                    if (g.RightToLeft)
                                    {
                                        width -= HitTestWidth;
                                    }
                                    else
                                    {
                                        startPosition += HitTestWidth;
                                        width -= HitTestWidth;
                                    }
                                }
                                if (lastViewportColumn.Size > 0 && lastBandIndex < count2 - 1 && columnList[lastBandIndex + 1].Size == 0)
                                {
                                    if (g.RightToLeft)
                                    {
                                        width -= HitTestWidth;
                                        startPosition += HitTestWidth;
                                    }
                                    else
                                    {
                                        width -= HitTestWidth;
                                    }
                                }
                            }
                            // The horizontal extent comes from the columns, and the vertical
                            // extent from the last row segment.
                            var rect2 = new Rectangle(startPosition, lastvisibleRow.Origin, width, lastvisibleRow.Size);
                            printInfo.PaintPhase(g, rect2, PaintPhase.Background);
                        }
                    }
                }
                // Restores the clip saved before the loop, so later painting is not limited to the
                // header strip.
                graphics.SetClip(clip, CombineMode.Replace);
                clip.Dispose();
            }
        }

        /// <summary>
        /// Invalidates the area where the horizontal gripper would be drawn, but only when a
        /// gripper exists and touch mode is active. It passes cachedSpanValid as the header/footer
        /// choice, just as PaintHorizontalGripper does. The bitmap is loaded only to size the
        /// rectangle, which is made one pixel wider than the image to match the +1 offset in the
        /// location math.
        /// </summary>
        private void InvalidateHorizontalGripper()
        {
            if (horizontalGripper != null && IsTouchStatus)
            {
                SheetView activeSheetView = GetSheetView();
                if (activeSheetView == null)
                {
                    return;
                }
                int x;
                int y;
                Image resizeGripperHor = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperHor.png", spreadControl.CurrentDpi);
                GetHorizontalGripperLocation(activeSheetView, out x, out y, cachedSpanValid, resizeGripperHor);
                int width = resizeGripperHor.Width + 1;
                int height = resizeGripperHor.Height;
                resizeGripperHor.Dispose();
                resizeGripperHor = null;
                spreadControl.Invalidate(new Rectangle(x, y, width, height));
            }
        }

        /// <summary>
        /// Invalidates the area of the vertical gripper when a ResizeTracker exists and touch mode
        /// is active. Location and size come from the same helper and bitmap that painting uses,
        /// with one extra pixel of height for the +1 vertical offset.
        /// </summary>
        private void InvalidateVerticalGripper()
        {
            if (ResizeTracker != null && IsTouchStatus)
            {
                SheetView activeSheetView = GetSheetView();
                if (activeSheetView == null)
                {
                    return;
                }
                int x;
                int y;
                Image resizeGripperVer = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperVer.png", spreadControl.CurrentDpi);
                GetVerticalGripperLocation(activeSheetView, out x, out y, resizeGripperVer);
                int width = resizeGripperVer.Width;
                int height = resizeGripperVer.Height + 1;
                resizeGripperVer.Dispose();
                resizeGripperVer = null;
                spreadControl.Invalidate(new Rectangle(x, y, width, height));
            }
        }

        /// <summary>
        /// Works out where the horizontal gripper image goes. x centres the image on
        /// horizontalGripper.Left and shifts it one pixel right: Left 100 with a 20-pixel image
        /// gives 91. In the column-header case, the image bottom aligns to the bottom of
        /// anchorColumn's segment, or of the last header row. In the other case, the image top
        /// aligns to cachedSpanRow's segment, or to footer row 0 when the footer is visible. With
        /// no segment, it falls back to the gripper's top or bottom edge.
        /// </summary>
        private void GetHorizontalGripperLocation(SheetView activeSheetView, out int x, out int y, bool isColumnHeader, Image image)
        {
            SheetSegment segment = null;
            if (isColumnHeader)
            {
                if (anchorColumn > -1)
                {
                    segment = GetRowSegmentStart(anchorColumn);
                }
                else if (activeSheetView.EffectiveColumnHeaderVisible && activeSheetView.ColumnHeader.RowCount > 0)
                {
                    segment = GetRowSegmentStart(activeSheetView.ColumnHeader.RowCount - 1);
                }
            }
            else if (cachedSpanRow > -1)
            {
                segment = GetRowHeaderSegmentStart(cachedSpanRow);
            }
            else if (activeSheetView.ColumnFooterVisible && activeSheetView.ColumnFooter.RowCount > 0)
            {
                segment = GetRowHeaderSegmentStart(0);
            }
            x = horizontalGripper.Left - image.Width / 2 + 1;
            if (segment == null)
            {
                y = isColumnHeader ? horizontalGripper.Top : horizontalGripper.Top + horizontalGripper.Height - image.Height;
                return;
            }
            y = isColumnHeader ? segment.Origin + segment.Size - image.Height : segment.Origin;
        }

        /// <summary>
        /// Works out where the vertical gripper image goes. y centres the image on
        /// ResizeTracker.Top plus one: Top 200 with a 16-pixel image gives 193. With a band for
        /// anchorRow, or for the last row-header column, the image sits at the band's Start in
        /// right-to-left layout and is right-aligned to the band's end otherwise. Without a band,
        /// it uses the tracker's right edge in right-to-left layout and its left edge otherwise.
        /// </summary>
        private void GetVerticalGripperLocation(SheetView activeSheetView, out int x, out int y, Image image)
        {
            AxisBand band = null;
            if (anchorRow > -1)
            {
                band = GetColumnSegmentStart(anchorRow);
            }
            else if (activeSheetView.EffectiveRowHeaderVisible && activeSheetView.RowHeader.ColumnCount > 0)
            {
                band = GetColumnSegmentStart(activeSheetView.RowHeader.ColumnCount - 1);
            }
            y = ResizeTracker.Top - image.Height / 2 + 1;
            if (band == null)
            {
                x = (IsRightToLeft() ? ResizeTracker.Left + ResizeTracker.Width : ResizeTracker.Left);
                return;
            }
            x = (IsRightToLeft() ? band.Start : band.Start + band.Size - image.Width);
        }

        /// <summary>
        /// Touch grippers are painted only while IsTouchStatus is set. Horizontal grippers are
        /// drawn first, then vertical ones, on the same Graphics.
        /// </summary>
        internal void PaintTouchGrippers(Graphics graphics)
        {
            if (IsTouchStatus)
            {
                PaintHorizontalGripper(graphics);
                PaintVerticalGripper(graphics);
            }
        }

        /// <summary>
        /// Clips to a rectangle built from the row-header pane layout, then draws column-edge
        /// grippers. When isClipboardBusy is set and dragTarget &gt; -2, it draws a single gripper
        /// at the tracked location, and only once the gripper has Moved. Otherwise it asks every
        /// pane to paint its own gripper.
        /// </summary>
        private void PaintHorizontalGripper(Graphics graphics)
        {
            SheetView activeSheetView = GetSheetView();
            if (activeSheetView == null)
            {
                return;
            }
            GridLayout rectangleProperty = GetRowHeaderPane(true);
            bool spanValid = cachedSpanValid;
            int x = 0;
            int width = 0;
            // cachedSpanValid switches the vertical band between two sets of layout values. The
            // same y and height are handed to each pane's clip in PaintColumnResizeGrippers.
            int height = spanValid ? rectangleProperty.ColumnsScrolled : rectangleProperty.ScrollViewportY;
            int y = spanValid ? rectangleProperty.RowCountPerPage : rectangleProperty.ScrollX;
            // In right-to-left layout the clip spans from TrailingHeight to OriginX. Otherwise it
            // starts after OriginX plus RowsScrolled.
            if (IsRightToLeft())
            {
                x = rectangleProperty.TrailingHeight;
                width = rectangleProperty.OriginX - x;
            }
            else
            {
                x = rectangleProperty.OriginX + rectangleProperty.RowsScrolled;
                width = rectangleProperty.TrailingHeight + rectangleProperty.RowAreaY - x;
            }
            Rectangle clipRect = new Rectangle(x, y, width, height);
            // Save/Restore brackets the clip change so the caller's clip and transform come back
            // unchanged.
            GraphicsState state = graphics.Save();
            graphics.IntersectClip(clipRect);
            if (isClipboardBusy && dragTarget > -2)
            {
                if (horizontalGripper != null && IsTouchStatus && horizontalGripper.Moved)
                {
                    Image resizeGripperHor = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperHor.png", spreadControl.CurrentDpi);
                    GetHorizontalGripperLocation(activeSheetView, out x, out y, spanValid, resizeGripperHor);
                    graphics.DrawImage(resizeGripperHor, new Point(x, y));
                    resizeGripperHor.Dispose();
                    resizeGripperHor = null;
                }
            }
            else
            {
                // Index -1 is included, and for that pane PaintColumnResizeGrippers adds no extra
                // clip. The loop runs to RowCount inclusive.
                for (int i = -1; i <= rectangleProperty.RowCount; i++)
                {
                    PaintColumnResizeGrippers(activeSheetView, graphics, i, spanValid, y, height);
                }
            }
            graphics.Restore(state);
        }

        /// <summary>
        /// Clips to a region taken from the root workbook's row-header pane, then draws row-edge
        /// grippers. During a resize (isResizing with ResizeTargetType &gt; -2), it draws one image
        /// at the tracker once it has Moved. Otherwise it walks this view's panes.
        /// </summary>
        private void PaintVerticalGripper(Graphics graphics)
        {
            SheetView activeSheetView = GetSheetView();
            if (activeSheetView == null)
            {
                return;
            }
            GridLayout rectangleProperty = GetRootWorkbook().GetRowHeaderPane(true);
            // The clip starts below the header rows plus ExtraHeight and ends at ColumnAreaX +
            // ColumnAreaWidth.
            int y = rectangleProperty.RowCountPerPage + rectangleProperty.ColumnsScrolled + rectangleProperty.ExtraHeight;
            int height = rectangleProperty.ColumnAreaX + rectangleProperty.ColumnAreaWidth - y;
            int x = rectangleProperty.FrozenRows;
            int width = rectangleProperty.ViewportRows;
            Rectangle clipRect = new Rectangle(x, y, width, height);
            GraphicsState state = graphics.Save();
            graphics.IntersectClip(clipRect);
            if (isResizing && ResizeTargetType > -2)
            {
                if (ResizeTracker != null && IsTouchStatus && ResizeTracker.Moved)
                {
                    Image resizeGripperVer = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperVer.png", spreadControl.CurrentDpi);
                    GetVerticalGripperLocation(activeSheetView, out x, out y, resizeGripperVer);
                    graphics.DrawImage(resizeGripperVer, new Point(x, y));
                    resizeGripperVer.Dispose();
                    resizeGripperVer = null;
                }
            }
            else
            {
                // Whether this view is the root is passed down; only then does each pane get its
                // own clip in PaintRowResizeGrippers.
                bool isRoot = this == GetRootWorkbook();
                // The loop bound comes from this view's own pane layout, not the root's layout
                // used for the clip above.
                rectangleProperty = GetRowHeaderPane(true);
                for (int i = -1; i <= rectangleProperty.ColumnCount; i++)
                {
                    PaintRowResizeGrippers(activeSheetView, graphics, i, x, width, isRoot);
                }
            }
            graphics.Restore(state);
        }

        /// <summary>
        /// Paints at most one column-edge gripper for one pane. It scans the segments with nonzero
        /// size to find the first and last positions. It records the first column band whose Index
        /// equals the touch resize index; no band is chosen if every segment has zero size. The
        /// segment is anchorColumn or cachedSpanRow clamped to the last position: anchorColumn 7
        /// with lastRow 4 uses 4. When that value is negative, it falls back to the last segment
        /// for the header case and the first segment for the other case.
        /// </summary>
        private void PaintColumnResizeGrippers(SheetView activeSheetView, Graphics g, int viewportRowsIndex, bool isHoritontal, int y, int resizingGripperHeight)
        {
            // isHoritontal chooses between row segments and column segments as the list that
            // supplies the vertical placement.
            SegmentList viewportRows = isHoritontal ? GetRowSegments(true) : GetColumnSegments(true);
            AxisBandList viewportColumns = GetColumnPane(viewportRowsIndex, true);
            if (viewportRows != null && viewportColumns != null)
            {
                int count = viewportRows.Count;
                int count2 = viewportColumns.Count;
                if (count > 0 && count2 > 0)
                {
                    GraphicsState graphicsState = null;
                    // Only real panes (index > -1) narrow the clip to their own viewport width;
                    // pane -1 draws under the caller's clip alone.
                    if (viewportRowsIndex > -1)
                    {
                        graphicsState = g.Save();
                        Rectangle clipRect = new Rectangle(GetColumnViewportX(viewportRowsIndex), y, GetColumnViewportWidth(viewportRowsIndex), resizingGripperHeight);
                        g.IntersectClip(clipRect);
                    }
                    int lastRow = -1;
                    // -1 or any index with no matching band leaves gripperColumn at -1, and
                    // DrawHorizontalGripper then draws nothing.
                    int lastRenderBottomIndex = GetTouchResizeIndex(activeSheetView, viewportRowsIndex, false);
                    int gripperColumn = -1;
                    int startRow = -1;
                    for (int i = 0; i < count; i++)
                    {
                        SheetSegment row = viewportRows[i];
                        if (row.Size != 0)
                        {
                            lastRow = i;
                            if (startRow == -1)
                            {
                                startRow = i;
                            }
                            for (int j = 0; j < count2; j++)
                            {
                                AxisBand column = viewportColumns[j];
                                if (gripperColumn == -1 && column.Index == lastRenderBottomIndex)
                                {
                                    gripperColumn = j;
                                }
                            }
                        }
                    }
                    // For the header case the image is aligned to the segment's bottom; for the
                    // other case it is aligned to its top.
                    if (isHoritontal)
                    {
                        DrawHorizontalGripper(g, viewportRowsIndex, gripperColumn, (anchorColumn < 0) ? lastRow : ((anchorColumn > lastRow) ? lastRow : anchorColumn), viewportColumns, viewportRows, IsRightToLeft(), true);
                    }
                    else
                    {
                        DrawHorizontalGripper(g, viewportRowsIndex, gripperColumn, (cachedSpanRow < 0) ? startRow : ((cachedSpanRow > lastRow) ? lastRow : cachedSpanRow), viewportColumns, viewportRows, IsRightToLeft(), false);
                    }
                    if (viewportRowsIndex > -1)
                    {
                        g.Restore(graphicsState);
                    }
                }
            }
        }

        /// <summary>
        /// Paints at most one row-edge gripper for one pane. It picks the last segment position
        /// whose Index equals the touch resize row. The column is anchorRow clamped to the highest
        /// band position with nonzero size, or that position when anchorRow is negative. Nothing is
        /// drawn unless both lists are non-empty and IsRowVisibleAvailable holds.
        /// </summary>
        private void PaintRowResizeGrippers(SheetView activeSheetView, Graphics g, int viewportColumnsIndex, int x, int resizingGripperWidth, bool isFloatingWorkbook)
        {
            SegmentList viewportRows = GetRowPane(viewportColumnsIndex, true);
            AxisBandList viewportColumns = GetColumnPanes();
            if (viewportRows != null && viewportColumns != null && viewportRows.Count > 0 && viewportColumns.Count > 0 && activeSheetView.IsRowVisibleAvailable)
            {
                GraphicsState graphicsState = null;
                // Per-pane clipping happens only for the root view and only for real panes.
                if (isFloatingWorkbook && viewportColumnsIndex > -1)
                {
                    graphicsState = g.Save();
                    Rectangle clipRect = new Rectangle(x, GetRowViewportTop(viewportColumnsIndex), resizingGripperWidth, GetColumnViewportLeft(viewportColumnsIndex));
                    g.IntersectClip(clipRect);
                }
                int lastColumn = -1;
                int resizeRow = GetTouchResizeIndex(activeSheetView, viewportColumnsIndex, true);
                int topRow = -1;
                // topRow is overwritten on each match, so the last matching position wins; with no
                // match it stays -1 and nothing is drawn.
                for (int i = 0; i < viewportRows.Count; i++)
                {
                    SheetSegment row = viewportRows[i];
                    if (row.Index == resizeRow)
                    {
                        topRow = i;
                    }
                    // lastColumn depends only on the column list, so it ends as the highest
                    // position with nonzero size whatever the row loop finds.
                    for (int j = 0; j < viewportColumns.Count; j++)
                    {
                        AxisBand column = viewportColumns[j];
                        if (column.Size != 0 && j > lastColumn)
                        {
                            lastColumn = j;
                        }
                    }
                }
                DrawVerticalGripper(g, viewportColumnsIndex, topRow, (anchorRow < 0) ? lastColumn : ((anchorRow > lastColumn) ? lastColumn : anchorRow), viewportColumns, viewportRows, IsRightToLeft());
                if (isFloatingWorkbook && viewportColumnsIndex > -1)
                {
                    g.Restore(graphicsState);
                }
            }
        }

        /// <summary>
        /// Grippers are hidden while a modeless form is showing or classic style is forced.
        /// Otherwise they show only when no windowless object is active and either the selection
        /// block is retained or the owner has focus.
        /// </summary>
        private bool CanShowResizeGrippers()
        {
            if (IsModelessFormShowing || forceClassicStyle)
            {
                return false;
            }
            return Owner.ActiveWindowlessObject == null && (RetainSelectionBlock || Owner.ContainsFocus);
        }

        /// <summary>
        /// Draws the vertical gripper image centred on the bottom edge of the chosen row and
        /// aligned to the trailing side of the chosen column. It is suppressed during row
        /// selection, unless MultiSelect allows it. It is also suppressed in ExtendedSelect while
        /// layout is suspended.
        /// </summary>
        private void DrawVerticalGripper(Graphics g, int viewportIndex, int rowIndex, int columnIndex, AxisBandList viewportColumns, SegmentList viewportRows, bool isRightToLeft)
        {
            bool flag = !isRowSelecting2 || ((OperationMode == OperationMode.MultiSelect) && (hasMultiSelectAnchor || !isExtendedSelectionLocked));
            flag = flag && (OperationMode != OperationMode.ExtendedSelect || !IsLayoutSuspended);
            if (CanShowResizeGrippers() && flag && touchResizeGripperShouldBePainted && columnIndex > -1 && rowIndex > -1)
            {
                AxisBand column = viewportColumns[columnIndex];
                SheetSegment row = viewportRows[rowIndex];
                // A zero-height row gets a gripper only in Enhanced mode.
                if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced || row.Size > 0)
                {
                    int bottom = row.Origin + row.Size;
                    Image resizeGripperVer = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperVer.png", spreadControl.CurrentDpi);
                    // Example: a row with Origin 40 and Size 20 and a 16-pixel-high image gives y
                    // = 60 - 8 = 52. x is the column Start in right-to-left layout, or the column
                    // end minus the image width otherwise.
                    g.DrawImage(resizeGripperVer, new Point(isRightToLeft ? column.Start : (column.Start + column.Size - resizeGripperVer.Width), bottom - resizeGripperVer.Height / 2));
                    resizeGripperVer.Dispose();
                    resizeGripperVer = null;
                }
            }
        }

        /// <summary>
        /// Draws the horizontal gripper image centred on the trailing edge of the chosen column, at
        /// the bottom or top of the chosen segment depending on alignBottom. Nothing is drawn
        /// during column selection, when either index is -1, or for a zero-width column unless
        /// Enhanced mode is on.
        /// </summary>
        private void DrawHorizontalGripper(Graphics g, int viewportIndex, int columnIndex, int rowIndex, AxisBandList cols, SegmentList rows, bool isRightToLeft, bool alignBottom)
        {
            if (CanShowResizeGrippers() && !isColumnSelecting && touchResizeGripperShouldBePainted && columnIndex > -1 && rowIndex > -1)
            {
                AxisBand column = cols[columnIndex];
                SheetSegment row = rows[rowIndex];
                if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced || column.Size > 0)
                {
                    // The trailing edge is the column Start in right-to-left layout and Start +
                    // Size otherwise. A column at 100 with Size 50 and a 20-pixel image puts the
                    // image at x = 140.
                    int x = (isRightToLeft ? column.Start : (column.Start + column.Size));
                    Image resizeGripperHor = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperHor.png", spreadControl.CurrentDpi);
                    g.DrawImage(resizeGripperHor, new Point(x - resizeGripperHor.Width / 2, alignBottom ? (row.Origin + row.Size - resizeGripperHor.Height) : row.Origin));
                    resizeGripperHor.Dispose();
                    resizeGripperHor = null;
                }
            }
        }
    }
}
