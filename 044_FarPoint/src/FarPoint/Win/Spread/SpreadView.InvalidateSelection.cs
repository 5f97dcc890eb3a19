/*
 * Marks screen regions of the spreadsheet view for repaint after the selection, the active cell,
 * headers or scroll position change. Cell ranges are turned into pixel rectangles through the pane
 * caches (GetRowPane, GetColumnPane, GetCellCache, GetRowHeaderCellPane). Those rectangles go to
 * the hosting control's Invalidate or, in the row-header path, into PendingBodyRects while
 * collectDirtyRects is set. Most entry points return early while LayoutSuspended or
 * invalidationDeferred is set, or while a sheet change is pending in pendingSheet. A view with a
 * parentView forwards its rectangles upward, shifted into the parent's coordinates.
 * RefreshLayoutHierarchy runs a fixed refresh sequence and walks up through parents or down
 * through child views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Repaints a cell range and every piece of chrome tied to it: header and footer strips,
        /// filter bar, focus overlay, dropdown button and any active edit state. A row of -1 adds
        /// the column header, footer and filter bar; a column of -1 adds the row header; both
        /// together add the corners.
        /// </summary>
        internal void InvalidateCellRange(int row, int column, int rowCount, int columnCount)
        {
            var sheetView = GetSheetView();
            // The casts to object force a reference comparison. When no sheet is pending, this
            // also stops the method if GetSheetView returns null, because null equals null.
            if ((object)sheetView == (object)this.pendingSheet)
                return;
            if (row == -1 && column == -1)
            {
                InvalidateCorner();
                InvalidateFilterBarHeader();
                InvalidateFooterCorner();
            }
            if (row == -1)
            {
                InvalidateColumnFooterCells(row, column, rowCount, columnCount);
                InvalidateFilterBar(column, columnCount);
                InvalidateColumnHeaderCells(row, column, rowCount, columnCount);
            }
            if (column == -1)
            {
                InvalidateRowHeaderCells(row, column, rowCount, columnCount);
            }
            // With touch selection or painted selection borders the range is widened so the border
            // outside the cells is repainted too.
            if (IsTouchStatus || PaintSelectionBorder)
            {
                // The padding passed on is this value plus one: 17 pixels with optimized touch
                // selection, 2 otherwise.
                int selectionBorderExtendDistance = (UsesOptimizedTouchSelection() ? 16 : 1);

                CellRange modelCell = new CellRange(row, column, rowCount, columnCount);
                // The range is rebuilt as a new CellRange and handed to ResolvePreviewAwareRange.
                // The range that comes back is the one that gets repainted, not the range passed
                // in.
                CellRange cell = sheetView.ResolvePreviewAwareRange(new CellRange(modelCell.Row, modelCell.Column, modelCell.RowCount, modelCell.ColumnCount));
                this.InvalidateRangeWithPadding(cell.Row,
                 cell.Column,
                 cell.RowCount,
                 cell.ColumnCount,
                 true, true,
                 selectionBorderExtendDistance + 1,
                 selectionBorderExtendDistance + 1);
            }
            else
            {
                // Without border painting the range is repainted with no extra padding.
                this.InvalidateRangeWithFlags(row, column, rowCount, columnCount, true, true);
            }
            // The focus overlay and the dropdown button keep their own pixel rectangles. Non-empty
            // ones go straight to the control, so they skip the suspension checks and parent
            // forwarding in Invalidate(Rectangle).
            if (!this.focusOverlay.Bounds2.IsEmpty)
            {
                spreadControl.Invalidate(this.focusOverlay.Bounds2);
            }
            if (!this.DropDownButton.Bounds2.IsEmpty)
            {
                spreadControl.Invalidate(this.DropDownButton.Bounds2);
            }
            // An edit state that has fields has its bounds repainted before ClearActiveEditState
            // runs, while those bounds can still be read.
            if (ActiveEditStateValue != null && ActiveEditStateValue.HasFields)
            {
                this.Invalidate(ActiveEditStateValue.bounds);
                ClearActiveEditState();
            }
            // 重刷RowHeader中被影响到的ResizeZero区域
            this.InvalidateRowHeaderCells(row, -1, rowCount, -1);
            // With a row selector shown, rows containing the start row get their own repaint.
            if (sheetView.ShowRowSelector)
                InvalidateRowsContaining(row);
            // These three calls run on every call, with -1 for the row arguments, so the column
            // header, filter bar and footer of the columns always follow the body cells.
            this.InvalidateColumnHeaderCells(-1, column, -1, columnCount);
            this.InvalidateFilterBar(column, columnCount);
            this.InvalidateColumnFooterCells(-1, column, -1, columnCount);
        }
        /// <summary>
        /// Recomputes ActiveEditStateValue through FindButtonHit when asked to, then repaints its
        /// bounds. RefreshLayoutHierarchy calls this with refreshColumn false, so that call only
        /// repaints an edit state that already exists.
        /// </summary>
        internal void RefreshSelectionPreview(SheetView sheet, bool refreshColumn = false, bool refreshRow = false)
        {
            // Without pane blocks or column bands there is no layout to hit-test against. While a
            // sheet change is pending nothing is done.
            if (this.paneBlocks == null || this.columnBandsByPane == null || this.pendingSheet != null)
            {
                return;
            }
            // A new edit state is looked up only when none is held and CanPaintNote allows it for
            // this sheet.
            if (refreshColumn && this.ActiveEditStateValue == null && this.CanPaintNote(sheet))
            {
                int activeTopRow = this.GetActiveRowPane();
                int activeLeftColumn = this.GetActiveColumnPane();
                GridLayout viewportInfo = this.GetRowHeaderPane(true);
                AxisBandList columnHeader = this.GetColumnPane(activeLeftColumn, refreshRow);
                SegmentList rowHeader = this.GetRowPane(activeTopRow, refreshRow);
                // An empty column pane can occur at the pane index equal to the layout's RowCount
                // when trailing frozen columns are not stuck to the edge. In that case the
                // previous pane is tried instead.
                if (columnHeader == null || columnHeader.Count == 0)
                {
                    // The previous pane is adopted only if its last band lies inside the trailing
                    // frozen columns. With 20 columns and 2 frozen trailing ones, the last band
                    // index must be 18 or more for activeLeftColumn to step back by one.
                    if (activeLeftColumn == viewportInfo.RowCount && sheet.FrozenTrailingColumnCount > 0 && !sheet.StickFrozenColumnsToEdge())
                    {
                        columnHeader = this.GetColumnPane(activeLeftColumn - 1, refreshRow);
                        if (columnHeader != null 
                            && columnHeader.Count > 0 
                            && columnHeader[columnHeader.Count - 1].Index >= sheet.ColumnCount - sheet.FrozenTrailingColumnCount)
                        {
                            activeLeftColumn--;
                        }
                    }
                }
                // Same fallback for rows: an empty row pane at the layout's ColumnCount index
                // steps back one pane when the previous pane ends inside the trailing frozen rows.
                if (rowHeader == null || rowHeader.Count == 0)
                {
                    if (activeTopRow == viewportInfo.ColumnCount && sheet.FrozenTrailingRowCount > 0 && !sheet.StickFrozenRowsToEdge())
                    {
                        rowHeader = this.GetRowPane(activeTopRow - 1, refreshRow);
                        if (rowHeader != null && rowHeader.Count > 0 && rowHeader[rowHeader.Count - 1].Index >= sheet.RowCount - sheet.FrozenTrailingRowCount)
                        {
                            activeTopRow--;
                        }
                    }
                }
                // The hit test gets the possibly adjusted pane indexes, their band lists, that
                // pane's cell cache and the sheet zoom. Its result replaces the stored edit state,
                // which may be null.
                this.ActiveEditStateValue = this.FindButtonHit(sheet, activeTopRow, activeLeftColumn, rowHeader, columnHeader, this.GetCellCache(activeTopRow, activeLeftColumn, refreshRow), sheet.ZoomFactor);
            }
            // This runs whether or not a new state was computed above, so an existing edit state
            // is always repainted.
            if (ActiveEditStateValue != null && ActiveEditStateValue.HasFields)
            {
                this.Invalidate(ActiveEditStateValue.bounds);
            }
        }
        /// <summary>
        /// Each rectangle used as a key in cachedTextRects is repainted through
        /// Invalidate(Rectangle), so suspension and parent forwarding apply to each one.
        /// </summary>
        internal void InvalidateCachedRects()
        {
            foreach (System.Drawing.Rectangle noteRect in cachedTextRects.Keys)
            {
                this.Invalidate(noteRect);
            }
        }

        /// <summary>
        /// Invalidates the entire surface of the SpreadView and causes it to be redrawn.
        /// </summary>
        public void Invalidate()
        {
            // A whole-view repaint is skipped while layout is suspended, while repainting is
            // deferred, or while a sheet change is pending.
            if (LayoutSuspended || invalidationDeferred || pendingSheet != null)
            {
                return;
            }
            // The whole client area is repainted only on a visible control. Unlike
            // Invalidate(Rectangle), this overload doesn't forward to a parent view.
            if (spreadControl != null && spreadControl.Visible)
            {
                spreadControl.Invalidate(clientBounds);
            }
        }
        /// <summary>
        /// Copies the four fields of a Rect into a System.Drawing.Rectangle and repaints it through
        /// Invalidate(Rectangle).
        /// </summary>
        internal void InvalidateGrapeRect(GrapeCity.Drawing.Rect rect)
        {
            Invalidate(new Rectangle(rect.X, rect.Y, rect.Width, rect.Height));
        }
        /// <summary>
        /// Each coordinate is cast to int before the repaint. If the coordinates carry fractions,
        /// the C# cast drops them toward zero, so 10.7 becomes 10.
        /// </summary>
        internal void InvalidateDrawingRectangle(GrapeCity.Drawing.Rectangle rect)
        {
            Invalidate(new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height));
        }
        /// <summary>
        /// Repaints the dropdown button only when its bounds intersect noteRect, for example when a
        /// note rectangle overlapping the button changes.
        /// </summary>
        internal void InvalidateOverlayIntersection(GrapeCity.Drawing.Rectangle noteRect)
        {
            if (DropDownButton != null)
            {
                if (!DropDownButton.Bounds2.IsEmpty && pendingSheet == null)
                {
                    Rectangle localRect = this.DropDownButton.Bounds2;
                    // The comparison rectangle is built from the button's Left, Top, Right and
                    // Bottom values in that order. The repaint itself uses the button's own
                    // Bounds2.
                    GrapeCity.Drawing.Rectangle realNoteRect = new GrapeCity.Drawing.Rectangle(localRect.Left, localRect.Top, localRect.Right, localRect.Bottom);
                    if (noteRect.IntersectsWith(realNoteRect))
                        spreadControl.Invalidate(localRect);
                }
            }
        }
        /// <summary>
        /// Invalidates the specified region of the SpreadView.
        /// </summary>
        /// <param name="r">A <see cref="T:System.Drawing.Rectangle"/> representing the region of the SpreadView to invalidate.</param>
        public void Invalidate(Rectangle r)
        {
            // Same gate as the parameterless overload. Nothing is repainted or forwarded while
            // layout is suspended, repainting is deferred or a sheet is pending.
            if (LayoutSuspended || invalidationDeferred || pendingSheet != null) 
                return;

            if (parentView != null)
            {
                // A child view's rectangle is in its own client coordinates. It is shifted by this
                // view's client origin before it goes to the parent, so a view at (100, 40) turns
                // r at (20, 10) into (120, 50).
                r.Offset(clientBounds.Left, clientBounds.Top);
                parentView.Invalidate(r);
                return;
            }

            // A top-level view repaints on its own control, and only while that control is
            // visible.
            if (spreadControl != null && spreadControl.Visible)
            {
                spreadControl.Invalidate(r);
            }
        }
        /// <summary>
        /// Repaints the area around the active cell. It finds the largest span holding the cached
        /// active cell across all panes, then widens the region over hidden or zero-size rows and
        /// columns on each side, so borders drawn across those gaps are refreshed too.
        /// </summary>
        internal void UpdateActiveSelection(bool ignoreLayoutSuspended = false)
        {
            if (LayoutSuspended || invalidationDeferred || pendingSheet != null)
            {
                return;
            }
            var sheetView = GetSheetView();
            // pendingSheet is already null here, so this reference test ends the method when
            // GetSheetView returns null.
            if ((object)sheetView == (object)pendingSheet)
                return;
            int rowCount = sheetView.RowCount;
            int columnCount = sheetView.ColumnCount;
            // Row and column visibility must be available, because the loops below ask the axis
            // models for size and visibility.
            if (!sheetView.IsRowVisibleAvailable || !sheetView.IsColumnVisibleAvailable)
            {
                return;
            }
            if (this.childRowBands == null)
            {
                return;
            }
            // Without both axis models only the single cached active cell is repainted, in the
            // else branch at the end.
            if ((this.rowAxisModel != null) && (this.columnAxisModel != null))
            {
                // initialize loop numbers.
                int rowNum = 1;
                // rowNum and colNum count back from the anchor to the nearest visible row or
                // column. trowNum and tcellNum count forward past the span and any hidden ones
                // after it.
                int colNum = 1;
                int trowNum = 1;
                int tcellNum = 1;
                // hold findAcitveCell's result
                ArrayList cachedCells = new ArrayList();
                // The first pane index runs from -1 to the layout's ColumnCount minus one, the
                // second from -1 to its RowCount minus one. So the header panes (-1) are searched
                // along with the scrollable ones.
                GridLayout pi = this.GetRowHeaderPane(true);
                for (int vpri = -1; vpri < pi.ColumnCount; vpri++)
                {
                    for (int vpci = -1; vpci < pi.RowCount; vpci++)
                    {
                        SpanList2 paneCell = null;
                        // Any exception while reading a pane's cell cache ends the method at once,
                        // with nothing repainted.
                        try
                        {
                            paneCell = this.GetCellCache(vpri, vpci, false);
                            if (paneCell != null)
                            {
                                // Only the first span found at the cached active row and column in
                                // each pane is kept as a candidate.
                                CellSpan viewCell = paneCell.FindFirstSpan(this.cachedActiveRow, this.cachedActiveColumn);
                                if (viewCell != null)
                                {
                                    cachedCells.Add(viewCell);
                                }
                            }
                        }
                        catch
                        {
                            return;
                        }
                    }
                }
                // The active cell info.
                CellSpan activeCell = new CellSpan(-1, -1, 1, 1, 0, 0, 0, 0);
                // find the biggest cell from Four panes
                for (int idx = 0; idx < cachedCells.Count; idx++)
                {
                    // The placeholder start is a 1x1 span at (-1, -1). Only a candidate wider or
                    // taller than the one held so far replaces it.
                    CellSpan theCell = (CellSpan)cachedCells[idx];
                    // A candidate wins if either dimension is larger, so order matters. After a
                    // 1-row, 3-column span, a later 2-row, 1-column span still replaces it because
                    // its RowSpan of 2 beats 1.
                    if (theCell.ColumnSpan > activeCell.ColumnSpan || theCell.RowSpan > activeCell.RowSpan)
                    {
                        activeCell = theCell;
                    }
                }
                // These fall back to the cached active cell and are replaced only when a real span
                // was found.
                int expectedActiveRow = this.cachedActiveRow;
                int expectedActiveColumn = this.cachedActiveColumn;

                if (activeCell != null)
                {
                    //rowspan or colspan
                    trowNum += activeCell.RowSpan - 1;
                    tcellNum += activeCell.ColumnSpan - 1;
                    // The placeholder keeps -1 viewport indexes, so when no span was found the
                    // anchor stays at the cached active cell.
                    if (activeCell.ViewportRowIndex != -1 && activeCell.ViewportColumnIndex != -1)
                    {
                        expectedActiveRow = activeCell.ViewportRowIndex;
                        expectedActiveColumn = activeCell.ViewportColumnIndex;
                    }
                }
                // Steps back over hidden or zero-size rows. With anchor row 5, rows 4 and 3 hidden
                // and row 2 visible, rowNum ends at 3. The bound stops it once every row above has
                // been checked.
                while (rowNum <= expectedActiveRow && (this.rowAxisModel.GetSize(expectedActiveRow - rowNum) == 0 || this.rowAxisModel.GetVisible(expectedActiveRow - rowNum) == false))
                {
                    rowNum++;
                }
                // In select mode the column searches are skipped, because that branch repaints
                // with -1 columns instead.
                if (!IsSelectModeActive())
                {
                    while (colNum <= expectedActiveColumn && (this.columnAxisModel.GetSize(expectedActiveColumn - colNum) == 0 || this.columnAxisModel.GetVisible(expectedActiveColumn - colNum) == false))
                    {
                        colNum++;
                    }
                    while (tcellNum <= (columnCount - expectedActiveColumn) && (this.columnAxisModel.GetSize(expectedActiveColumn + tcellNum) == 0 || this.columnAxisModel.GetVisible(expectedActiveColumn + tcellNum) == false))
                    {
                        tcellNum++;
                    }
                }
                // The forward search starts past the span. For a 3-row span anchored at row 5,
                // trowNum starts at 3, so row 8 is tested first, and it grows while rows stay
                // hidden.
                while (trowNum <= (rowCount - expectedActiveRow) && (this.rowAxisModel.GetSize(expectedActiveRow + trowNum) == 0 || this.rowAxisModel.GetVisible(expectedActiveRow + trowNum) == false))
                {
                    trowNum++;
                }

                if (!IsSelectModeActive())
                {
                    // Normal case: the region starts rowNum rows and colNum columns before the
                    // anchor. With anchor row 5, rowNum 3 and trowNum 1, rows 2 through 6 are
                    // repainted.
                    if (expectedActiveColumn >= colNum && expectedActiveRow >= rowNum)
                    {
                        int rtRow = Math.Max(0, expectedActiveRow - rowNum);
                        int rtCol = Math.Max(0, expectedActiveColumn - colNum);
                        InvalidateCellRegions(rtRow,
                            rtCol,
                            1 + rowNum + trowNum,
                            1 + colNum + tcellNum, true, new System.Drawing.Size(3, 3));
                    }
                    else if (expectedActiveColumn < colNum)
                    {
                        // This branch runs when every column left of the anchor is hidden, so
                        // colNum overshot the anchor. The region then starts at column 0 and uses
                        // a narrower 3x2 padding size.
                        int rtRow = Math.Max(0, expectedActiveRow - rowNum);
                        InvalidateCellRegions(rtRow,
                            0,
                            1 + rowNum + trowNum,
                            1 + colNum + tcellNum, true, new System.Drawing.Size(3, 2));
                    }
                    else
                    {
                        // This branch runs when every row above the anchor is hidden. The region
                        // starts at row 0 with a 2x3 padding size.
                        int rtCol = Math.Max(0, expectedActiveColumn - colNum);
                        InvalidateCellRegions(0,
                            rtCol,
                            1 + rowNum + trowNum,
                            1 + colNum + tcellNum, true, new System.Drawing.Size(2, 3));
                    }
                }
                else
                {
                    // In select mode only the row extent is computed; both column arguments are
                    // -1.
                    int rtRow = Math.Max(0, expectedActiveRow - rowNum);

                    InvalidateCellRegions(rtRow,
                        -1,
                        1 + rowNum + trowNum,
                        -1, true, new System.Drawing.Size(3, 3));
                }
                // Dynamic-array results tied to the active cell are refreshed only when both model
                // indexes map to real cells and the data model doesn't implement IGroupSupport.
                int modelActiveRowIndex = sheetView.GetModelRowFromViewRow(cachedActiveRow), modelActiveColIndex = sheetView.GetModelColumnFromViewColumn(cachedActiveColumn);
                if (!(sheetView.DataModel is IGroupSupport) && modelActiveRowIndex >= 0 && modelActiveColIndex >= 0)
                {
                    InvalidateDynamicArray(sheetView.Worksheet, modelActiveRowIndex, modelActiveColIndex);
                }
            }
            else
            {
                // Without axis models only the cached active cell itself is repainted, with no
                // widening.
                InvalidateRange(this.cachedActiveRow,
                    this.cachedActiveColumn,
                    1, 1, true);
            }
            // Selection borders are recomputed on the active workbook during a touch drag that
            // shows the gripper, or whenever borders are painted and extended selection isn't
            // locked.
            if ((IsTouchStatus && spreadControl.isMouseCaptured && touchSelectionGripperShouldBePainted) || (PaintSelectionBorder && !isExtendedSelectionLocked))
            {
                GetActiveWorkbook().UpdateSelectionBorders();
            }
            // The flag only decides whether child views are refreshed the same way. The suspension
            // check at the top still applies to this view and to each child.
            if (ignoreLayoutSuspended)
            {
                foreach (SpreadView childWorkbook in GetChildWorkbooks())
                {
                    childWorkbook.UpdateActiveSelection(true);
                }
            }
        }
        /// <summary>
        /// Refreshes headers, footers, selection, active cells, corner, focus indicator and edit
        /// state. With recursive set, it first decides which views in the parent chain take part.
        /// </summary>
        internal void RefreshLayoutHierarchy(bool suspended, bool recursive)
        {
            if (recursive)
            {
                var workbook = this;
                // A suspended recursive call climbs to the root and runs one non-recursive
                // suspended pass there. That pass then walks down every child, because each child
                // also receives suspended true.
                if (suspended)
                {
                    while (workbook.Parent != null)
                    {
                        workbook = workbook.Parent;
                    }
                    workbook.RefreshLayoutHierarchy(true, false);
                    return;

                }
                else
                {
                    // A non-suspended recursive call refreshes this view and then each ancestor up
                    // to the root. Children are not visited, since suspended is false.
                    do
                    {
                        workbook.RefreshLayoutHierarchy(false, false);
                        workbook = workbook.Parent;
                    } while (workbook != null);

                    return;
                }
            }
            // The order matters: the active selection is updated first, so the header, selection
            // and active-cell repaints after it see the current state.
            UpdateActiveSelection(false);
            InvalidateColumnHeaderCells(-1, -1, -1, -1);
            InvalidateColumnFooterCells(-1, -1, -1, -1);
            InvalidateRowHeaderCells(-1, -1, -1, -1);
            InvalidateSelectionBounds();
            InvalidateActiveCells();
            InvalidateCorner();
            // Only suspended passes recurse into child views. Each child gets (true, false), so it
            // visits its own children in turn.
            if (suspended)
            {
                foreach (SpreadView childWorkbook in GetChildWorkbooks())
                {
                    childWorkbook.RefreshLayoutHierarchy(true, false);
                }
            }
            // The focus indicator and edit-state repaint come last, after the header and cell
            // areas are already marked dirty.
            RefreshFocusIndicator();
            RefreshSelectionPreview(GetSheetView(), false, false);
        }

        /// <summary>
        /// Repaints the bounding area of all selections, or of the active cell when nothing is
        /// selected, with one pixel of padding on each side.
        /// </summary>
        internal void InvalidateSelectionBounds()
        {
            if (LayoutSuspended || invalidationDeferred || RootContainer == null)
                return;

            var sheetView = GetSheetView();
            if (sheetView == null || spreadControl == null || !spreadControl.Visible)
                return;

            // With no selections the active cell alone is repainted.
            if (sheetView.SelectionCount <= 0)
            {
                this.InvalidateRangeWithPadding(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1, true, false, 1, 1);
                return;
            }

            // A non-zero SelectionCount is taken to mean GetSelections returns at least one range,
            // because ranges[0] is read without a length check.
            CellRange[] ranges = sheetView.GetSelections();

            int size = ranges.Length;
            CellRange range = ranges[0];
            // Each further selection is folded into range with UnionWith, so one padded repaint
            // covers them all instead of one per selection.
            for (int i = 1; i < size; i++)
            {
                range.UnionWith(ranges[i]);
            }

            this.InvalidateRangeWithPadding(range.Row, range.Column, range.RowCount, range.ColumnCount, true, false, 1, 1);
        }

        /// <summary>
        /// Repaints a row pane after its top row moves from startTopRow to endTopRow. It covers
        /// row-header strips at the viewport edges and at the start and end rows, plus every span
        /// that reaches across those rows from above, so partly visible merged cells are redrawn
        /// whole.
        /// </summary>
        private void InvalidateRowSpans(int viewportIndex, int startTopRow, int endTopRow, int delta)
        {
            if (LayoutSuspended || invalidationDeferred)
                return;

            var sheetView = GetSheetView();
            if (sheetView == null || spreadControl == null || !spreadControl.Visible || this.GetRowPane(viewportIndex, true).Count == 0)
                return;

            // The bottom row is the Index of the pane's last segment. The guard above ensures the
            // pane has at least one segment.
            int viewportTopRow = this.GetViewportTopRow(viewportIndex), viewportBottomRow = this.GetRowPane(viewportIndex, true)[this.GetRowPane(viewportIndex, true).Count - 1].Index;
            // Each flag is true when its row lies inside [viewportTopRow, viewportBottomRow].
            bool isTopRowInBounds = (startTopRow >= viewportTopRow) && !(startTopRow > viewportBottomRow), isBottomRowInBounds = (endTopRow <= viewportBottomRow) && !(endTopRow < viewportTopRow);
            int topOffset = this.GetViewportTopOffset(viewportIndex);

            // These calls pass -2 as the column pane and -1 columns with a row count of 1. The top
            // row's strip is added only when the pane's top offset is non-zero.
            if (topOffset != 0)
                this.InvalidateRangeInternal(viewportIndex, -2, viewportTopRow, -1, 1, -1, true, false, 0, 0);
            this.InvalidateRangeInternal(viewportIndex, -2, viewportBottomRow, -1, 1, -1, true, false, 0, 0);

            // The strip at startTopRow is repainted only when delta is non-zero and that row is in
            // view.
            if (delta != 0 & isTopRowInBounds)
                this.InvalidateRangeInternal(viewportIndex, -2, startTopRow, -1, 1, -1, true, false, 0, 0);
            if (isBottomRowInBounds)
                this.InvalidateRangeInternal(viewportIndex, -2, endTopRow, -1, 1, -1, true, false, 0, 0);

            SpreadViewportInfo viewport = this.GetActiveViewportInfo();
            // Column panes run from -1 up to ColumnPaneCount inclusive. Panes without a cell cache
            // are skipped.
            for (int paneIndex = -1; paneIndex <= viewport.ColumnPaneCount; paneIndex++)
            {
                int viewportLeftColumn = this.GetViewportLeftColumn(paneIndex), viewportRightColumn = this.GetViewportRightColumn(paneIndex);

                SpanList2 childCell = this.GetCellCache(viewportIndex, paneIndex, true);
                if (childCell != null)
                {
                    for (int column = viewportLeftColumn; column <= viewportRightColumn; column++)
                    {
                        CellSpan viewCell = this.GetCellStart(viewportIndex, paneIndex, viewportTopRow, column);

                        // With no top offset, a span covering the top row that starts at or above
                        // it is repainted whole.
                        if (topOffset == 0 && viewCell != null && viewCell.ViewportRowIndex <= viewportTopRow)
                            this.InvalidateRangeInternal(viewportIndex, paneIndex, viewCell.ViewportRowIndex, viewCell.ViewportColumnIndex, viewCell.RowSpan, viewCell.ColumnSpan, true, false, 0, 0);

                        if (isTopRowInBounds)
                        {
                            // Every span found at startTopRow in this column that starts above it
                            // is repainted. The NoSpan sentinel and null entries are skipped.
                            List<CellSpan> spanCells = childCell.FindAllSpans(startTopRow, column);
                            if (spanCells != null)
                            {
                                foreach (CellSpan item in spanCells)
                                {
                                    viewCell = item;
                                    if (viewCell != null && (object)viewCell != (object)SpanList2.NoSpan && viewCell.ViewportRowIndex < startTopRow)
                                        this.InvalidateRangeInternal(viewportIndex, paneIndex, viewCell.ViewportRowIndex, viewCell.ViewportColumnIndex, viewCell.RowSpan, viewCell.ColumnSpan, true, false, 0, 0);
                                }
                            }
                        }

                        // Spans that cross the bottom viewport row from above are repainted so
                        // their cut-off part redraws.
                        viewCell = this.GetCellStart(viewportIndex, paneIndex, viewportBottomRow, column);
                        if (viewCell != null && viewCell.ViewportRowIndex < viewportBottomRow)
                            this.InvalidateRangeInternal(viewportIndex, paneIndex, viewCell.ViewportRowIndex, viewCell.ViewportColumnIndex, viewCell.RowSpan, viewCell.ColumnSpan, true, false, 0, 0);

                        // The same test at endTopRow, only when that row is in view.
                        if (isBottomRowInBounds)
                        {
                            viewCell = this.GetCellStart(viewportIndex, paneIndex, endTopRow, column);
                            if (viewCell != null && viewCell.ViewportRowIndex < endTopRow)
                                this.InvalidateRangeInternal(viewportIndex, paneIndex, viewCell.ViewportRowIndex, viewCell.ViewportColumnIndex, viewCell.RowSpan, viewCell.ColumnSpan, true, false, 0, 0);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Column counterpart of InvalidateRowSpans. Header strips at the left and right viewport
        /// columns and at the start and end columns are repainted, plus spans crossing those
        /// columns in every row pane.
        /// </summary>
        private void InvalidateColumnSpans(int viewportIndex, int startLeftColumn, int endLeftColumn, int delta)
        {
            if (LayoutSuspended || invalidationDeferred)
                return;

            var sheetView = GetSheetView();
            if (sheetView == null || spreadControl == null || !spreadControl.Visible || this.GetColumnPane(viewportIndex, true).Count == 0)
                return;

            // The right column is the Index of the last band in the column pane, which the guard
            // above ensures isn't empty.
            int viewportLeftColumn = this.GetViewportLeftColumn(viewportIndex), viewportRightColumn = this.GetColumnPane(viewportIndex, true)[this.GetColumnPane(viewportIndex, true).Count - 1].Index;
            bool isTopColumnInBounds = (startLeftColumn >= viewportLeftColumn) && !(startLeftColumn > viewportRightColumn), isBottomColumnInBounds = (endLeftColumn <= viewportRightColumn) && !(endLeftColumn < viewportLeftColumn);
            SpreadViewportInfo viewport = this.GetActiveViewportInfo();
            int leftOffset = this.GetViewportLeftOffset(viewportIndex);

            if (leftOffset != 0)
                this.InvalidateRangeInternal(-2, viewportIndex, -1, viewportLeftColumn, -1, 1, true, false, 0, 0);
            this.InvalidateRangeInternal(-2, viewportIndex, -1, viewportRightColumn, -1, 1, true, false, 0, 0);

            // The strip at startLeftColumn is repainted only for a non-zero delta. The span search
            // at that column further down runs only when delta is zero.
            if (isTopColumnInBounds && delta != 0)
                this.InvalidateRangeInternal(-2, viewportIndex, -1, startLeftColumn, -1, 1, true, false, 0, 0);
            if (isBottomColumnInBounds)
                this.InvalidateRangeInternal(-2, viewportIndex, -1, endLeftColumn, -1, 1, true, false, 0, 0);

            // Row panes run from -1 up to RowPaneCount inclusive. Panes whose cell cache is
            // missing or empty are skipped.
            for (int rowViewportIndex = -1; rowViewportIndex <= viewport.RowPaneCount; rowViewportIndex++)
            {
                int viewportTopRow = this.GetViewportTopRow(rowViewportIndex), viewportBottomRow = this.GetViewportBottomRow(rowViewportIndex);

                SpanList2 childCell = this.GetCellCache(rowViewportIndex, viewportIndex, true);
                if (childCell != null && childCell.Count > 0)
                {
                    for (int row = viewportTopRow; row <= viewportBottomRow; row++)
                    {
                        CellSpan viewCell = this.GetCellStart(rowViewportIndex, viewportIndex, row, viewportLeftColumn);

                        if (leftOffset == 0 && viewCell != null && viewCell.ViewportColumnIndex <= viewportLeftColumn)
                            this.InvalidateRangeInternal(rowViewportIndex, viewportIndex, viewCell.ViewportRowIndex, viewCell.ViewportColumnIndex, viewCell.RowSpan, viewCell.ColumnSpan, true, false, 0, 0);

                        // With a zero delta, spans found at startLeftColumn that begin to its left
                        // are repainted whole.
                        if (isTopColumnInBounds && delta == 0)
                        {
                            List<CellSpan> spanCells = childCell.FindAllSpans(row, startLeftColumn);
                            if (spanCells != null)
                            {
                                foreach (CellSpan item in spanCells)
                                {
                                    if (item != null && item.ViewportColumnIndex < startLeftColumn)
                                        this.InvalidateRangeInternal(rowViewportIndex, viewportIndex, item.ViewportRowIndex, item.ViewportColumnIndex, item.RowSpan, item.ColumnSpan, true, false, 0, 0);
                                }
                            }
                        }

                        if (isBottomColumnInBounds)
                        {
                            viewCell = this.GetCellStart(rowViewportIndex, viewportIndex, row, endLeftColumn);
                            if (viewCell != null && viewCell.ViewportColumnIndex < endLeftColumn)
                                this.InvalidateRangeInternal(rowViewportIndex, viewportIndex, viewCell.ViewportRowIndex, viewCell.ViewportColumnIndex, viewCell.RowSpan, viewCell.ColumnSpan, true, false, 0, 0);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Repaints the union of the given or current selections and then the grip range. Negative
        /// rows or columns in either range pull in the matching header, footer, filter bar and
        /// corner repaints.
        /// </summary>
        internal void InvalidateSelectionModel(ISheetSelectionModel selectionModel = null)
        {
            if (LayoutSuspended || invalidationDeferred)
                return;
            var sheetView = GetSheetView();
            // Nothing is repainted when the sheet view reports HasDefaultStyle.
            if (sheetView == null || spreadControl == null || !spreadControl.Visible || sheetView.HasDefaultStyle)
                return;
            bool isModelless;
            // Without an explicit model the sheet's own selection model is used and isModelless is
            // false. With one, isModelless follows IsModelessFormShowing and is passed to
            // GetGripRange.
            if (selectionModel == null)
            {
                selectionModel = sheetView.Models.SelectionModel;
                isModelless = false;
            }
            else
            {
                isModelless = IsModelessFormShowing;
            }
            int count = selectionModel.Count;
            // clean oldselections
            if (count > 0)
            {
                // The fold starts from Clone2 of the first range, and UnionWith then grows that
                // result with each further range.
                CellRange range = selectionModel[0].Clone2();
                for (int i = 1; i < count; i++)
                {
                    range.UnionWith(selectionModel[i]);
                }
                // A negative row and column means the union reaches the corner, so the corner and
                // the filter-bar header are repainted.
                if (range.Row < 0 && range.Column < 0)
                {
                    InvalidateCorner();
                    InvalidateFilterBarHeader();
                }
                if (range.Row < 0)
                {
                    InvalidateColumnFooterCells(range.Row, range.Column, range.RowCount, range.ColumnCount);
                    InvalidateColumnHeaderCells(range.Row, range.Column, range.RowCount, range.ColumnCount);
                    InvalidateFilterBar(range.Column, range.ColumnCount);
                }
                if (range.Column < 0)
                    InvalidateRowHeaderCells(range.Row, range.Column, range.RowCount, range.ColumnCount);
                // The selection union gets one pixel of padding. The grip range below gets two.
                this.InvalidateRangeWithPadding(range.Row, range.Column, range.RowCount, range.ColumnCount, true, false, 1, 1);
            }
            // When GetGripRange returns null, only the selection union is repainted.
            CellRange range1 = this.GetGripRange(isModelless);
            if (range1 == null)
                return;
            if (range1.Row < 0 && range1.Column < 0)
            {
                InvalidateCorner();
                InvalidateFilterBarHeader();
            }
            if (range1.Row < 0)
            {
                InvalidateColumnFooterCells(range1.Row, range1.Column, range1.RowCount, range1.ColumnCount);
                InvalidateColumnHeaderCells(range1.Row, range1.Column, range1.RowCount, range1.ColumnCount);
                InvalidateFilterBar(range1.Column, range1.ColumnCount);
            }
            if (range1.Column < 0)
                InvalidateRowHeaderCells(range1.Row, range1.Column, range1.RowCount, range1.ColumnCount);
            this.InvalidateRangeWithPadding(range1.Row, range1.Column, range1.RowCount, range1.ColumnCount, true, false, 2, 2);
        }
        /// <summary>
        /// Repaints the top-left corner from the row-header pane layout. The rectangle uses OriginX
        /// and RowCountPerPage as its position and adds 2 pixels to each of the last two values.
        /// </summary>
        protected void InvalidateCorner()
        {
            if (LayoutSuspended || invalidationDeferred || this.RootContainer == null)
                return;
            if (spreadControl != null && spreadControl.Visible)
            {
                GridLayout viewport = this.GetRowHeaderPane(true);
                // Only a visible control is repainted.
                spreadControl.Invalidate(new Rectangle(viewport.OriginX, viewport.RowCountPerPage, viewport.RowsScrolled + 2, viewport.ColumnsScrolled + 2));
            }
        }
        /// <summary>
        /// Repaints the footer corner from the same layout, with ScrollRowOrigin, ScrollX, ScrollY
        /// and ScrollViewportY passed straight in as the rectangle.
        /// </summary>
        protected void InvalidateFooterCorner()
        {
            if (LayoutSuspended || invalidationDeferred || this.RootContainer == null)
                return;
            if (spreadControl != null)
            {
                GridLayout viewport = this.GetRowHeaderPane(true);
                spreadControl.Invalidate(new Rectangle(viewport.ScrollRowOrigin, viewport.ScrollX, viewport.ScrollY, viewport.ScrollViewportY));
            }
        }
        /// <summary>
        /// Repaints row-header cells for a row and column range. Runs of consecutive segments in
        /// each row pane become one rectangle, widened for resize zones. Merged header spans that
        /// touch the range get their own rectangles.
        /// </summary>
        protected internal void InvalidateRowHeaderCells(int row, int column, int rowCount, int columnCount)
        {
            if (LayoutSuspended || invalidationDeferred || this.pendingSheet != null)
                return;

            var sheetView = GetSheetView();
            if (sheetView == null || spreadControl == null || sheetView.IsUpdateSuspended)
                return;

            if (this.paneBlocks == null || this.columnSegmentList == null)
            {
                return;
            }

            GridLayout viewport = this.GetRowHeaderPane(true);

            // A row of -1 means every row. Otherwise rowCount is clipped to the sheet's row count;
            // the start row is not checked.
            if (row == -1)
            {
                row = 0;
                rowCount = sheetView.RowCount;
            }
            else
            {
                rowCount = Math.Min(rowCount, sheetView.RowCount);
            }
            // A column of -1 means every row-header column.
            if (column == -1)
            {
                column = 0;
                columnCount = sheetView.RowHeaderColumnCount;
            }
            AxisBandList columns = this.GetColumnPanes();
            int rzDistanceX = 0, rzDistanceY = 0;

            // With enhanced border collapse the rectangle is widened by half the size of the edge
            // rows and columns. Edge rows 20 and 30 pixels high give max(10, 15) = 15 pixels
            // vertically.
            if (rowCount > 0 && columnCount > 0 && spreadControl.UsesEnhancedBorderCollapse())
            {
                // The nearest visible rows at or before the range end and at or after its start
                // supply the heights.
                rzDistanceY = sheetView.GetRowHeight(FindVisibleRowBackward(row + rowCount - 1, false)) / 2;
                int secondRzDistanceY = sheetView.GetRowHeight(FindVisibleRowForward(row, false)) / 2;
                rzDistanceY = Math.Max(rzDistanceY, secondRzDistanceY);//判断两个rz冲突区域谁最大
                AxisBand columnNode = columns.FindNextVisible(column);
                if (columnNode != null)
                {
                    rzDistanceX = columnNode.Size / 2;
                }
                columnNode = columns.FindPreviousVisible(column + columnCount - 1);
                if (columnNode != null)
                {
                    rzDistanceX = Math.Max(rzDistanceX, columnNode.Size / 2);
                }//判断两个rz冲突区域谁最大
            }

            bool rzFlag = false;

            // Row panes run from -1 to the layout's ColumnCount inclusive. Each pane is scanned
            // once for runs of segments inside [row, row + rowCount).
            for (int j = -1; j < viewport.ColumnCount + 1; j++)
            {
                SegmentList cells = this.GetRowPane(j, true);
                SpanList2 ptree = this.GetRowHeaderCellPane(j);
                for (int k = 0; k < cells.Count; k++)
                {
                    SheetSegment firstRowCell = cells[k];
                    // k moves forward inside the run loop below, so after one run the outer loop
                    // carries on past it.
                    if ((row <= firstRowCell.Index) && (firstRowCell.Index < (row + rowCount)))
                    {
                        SheetSegment lastRowCell = firstRowCell;
                        for (; k + 1 < cells.Count; k++)
                        {
                            SheetSegment nextRowCell = cells[k + 1];
                            // Past the end of the range, a segment still joins the run only under
                            // the Enhanced resize-zero indicator and only when its size is zero.
                            // That way hidden rows right after the range, where the resize-zero
                            // marker sits, are covered.
                            if (row > nextRowCell.Index || (nextRowCell.Index >= (row + rowCount) && (this.ResizeZeroIndicator
                                !=
                                ResizeZeroIndicator.
                                Enhanced || nextRowCell.Size != 0)))
                            {
                                break;
                            }
                            lastRowCell = nextRowCell;
                        }
                        // Column bands are grouped into runs the same way, but without the
                        // zero-size extension.
                        for (int l = 0; l < columns.Count; l++)
                        {
                            AxisBand firstColCell = columns[l];
                            if ((column <= firstColCell.Index) &&
                                (firstColCell.Index < (column + columnCount)))
                            {
                                AxisBand cell = firstColCell;
                                for (; l + 1 < columns.Count; l++)
                                {
                                    AxisBand lastColCell = columns[l + 1];
                                    if (column > lastColCell.Index ||
                                        (lastColCell.Index >= (column + columnCount)))
                                    {
                                        break;
                                    }
                                    cell = lastColCell;
                                }
                                int inflateX = 0;

                                // Left to right, the rectangle runs from the first band's Start to
                                // the end of the last band. The right-to-left branch below starts
                                // at the last band's Start instead.
                                if (IsLeftToRight())
                                {
                                    Rectangle r = new Rectangle(firstColCell.Start,
                                                    firstRowCell.Origin,
                                                    ((cell.Start + cell.Size) - firstColCell.Start),
                                                    ((lastRowCell.Origin + lastRowCell.Size) - firstRowCell.Origin));

                                    // Inflate grows every side, so a 100x20 rectangle with a
                                    // vertical distance of 15 moves up 15 and becomes 50 high.
                                    r.Inflate(rzDistanceX, rzDistanceY);
                                    int offsetY = 0;
                                    int extraHeight = 0;
                                    // The resize-zone adjustment may move the top edge up, add
                                    // height and widen horizontally. It also sets rzFlag, which
                                    // decides the span follow-up below.
                                    AdjustRowResizeZoneCore(firstRowCell, lastRowCell, ref offsetY, ref extraHeight, sheetView, ref rzFlag, ref inflateX);
                                    r.Height += extraHeight;
                                    r.Y -= offsetY;
                                    r.Inflate(inflateX, 0);
                                    // While dirty rectangles are being collected they go into
                                    // PendingBodyRects instead of straight to the control.
                                    if (collectDirtyRects)
                                    {
                                        AddDirtyRect(ref PendingBodyRects, r);
                                    }
                                    else
                                    {
                                        spreadControl.Invalidate(r);
                                    }
                                    // When no resize zone was flagged, ComputeRowSpanOffset gives
                                    // the distance to a resize target row inside a header span.
                                    // The segment that many positions after the run's end gets its
                                    // own rectangle, if it exists.
                                    if (!rzFlag)
                                    {
                                        int offset = 0;
                                        // k now points at lastRowCell. A last row of 7 and a
                                        // target row of 9 give an offset of 2, so cells[k + 2] is
                                        // used.
                                        ComputeRowSpanOffset(sheetView, lastRowCell.Index, -1, ref offset);
                                        if (offset != 0 && k + offset >= 0 && k + offset < cells.Count)
                                        {
                                            SheetSegment newLastRowCell = cells[k + offset];
                                            offsetY = 0;
                                            extraHeight = 0;
                                            r = new Rectangle(firstColCell.Start,
                                               newLastRowCell.Origin,
                                               ((cell.Start + cell.Size) - firstColCell.Start),
                                               newLastRowCell.Size);
                                            AdjustRowResizeZone(newLastRowCell, ref offsetY, ref extraHeight, sheetView, ref rzFlag, ref inflateX);
                                            r.Height += extraHeight;
                                            r.Y -= offsetY;
                                            r.Inflate(inflateX, 0);
                                            if (collectDirtyRects)
                                            {
                                                AddDirtyRect(ref PendingBodyRects, r);
                                            }
                                            else
                                            {
                                                spreadControl.Invalidate(r);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Right-to-left mirror: the later band lies to the left, so X
                                    // starts at its Start and the width runs to the end of the
                                    // first band. The steps after it match the left-to-right
                                    // branch.
                                    Rectangle r = new Rectangle(cell.Start,
                                                        firstRowCell.Origin,
                                                        ((firstColCell.Start + firstColCell.Size) - cell.Start),
                                                        ((lastRowCell.Origin + lastRowCell.Size) - firstRowCell.Origin));

                                    r.Inflate(rzDistanceX, rzDistanceY);
                                    int offsetY = 0;
                                    int extraHeight = 0;
                                    AdjustRowResizeZoneCore(firstRowCell, lastRowCell, ref offsetY, ref extraHeight, sheetView, ref rzFlag, ref inflateX);
                                    r.Height += extraHeight;
                                    r.Y -= offsetY;
                                    r.Inflate(inflateX, 0);
                                    if (collectDirtyRects)
                                    {
                                        AddDirtyRect(ref PendingBodyRects, r);
                                    }
                                    else
                                    {
                                        spreadControl.Invalidate(r);
                                    }
                                    if (!rzFlag)
                                    {
                                        int offset = 0;
                                        ComputeRowSpanOffset(sheetView, lastRowCell.Index, -1, ref offset);
                                        if (offset != 0 && k + offset >= 0 && k + offset < cells.Count)
                                        {
                                            SheetSegment newLastRowCell = cells[k + offset];
                                            offsetY = 0;
                                            extraHeight = 0;
                                            r = new Rectangle(cell.Start,
                                               newLastRowCell.Origin,
                                               ((firstColCell.Start + firstColCell.Size) - cell.Start),
                                               newLastRowCell.Size);
                                            AdjustRowResizeZone(newLastRowCell, ref offsetY, ref extraHeight, sheetView, ref rzFlag, ref inflateX);
                                            r.Height += extraHeight;
                                            r.Y -= offsetY;
                                            r.Inflate(inflateX, 0);
                                            if (collectDirtyRects)
                                            {
                                                AddDirtyRect(ref PendingBodyRects, r);
                                            }
                                            else
                                            {
                                                spreadControl.Invalidate(r);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Header spans are repainted when they start inside the row range or contain the
                // start row, and their first column lies inside the column range.
                for (int m = 0; m < ptree.Count; m++)
                {
                    CellSpan span = ptree[m];
                    if (((row <= span.ViewportRowIndex) && (span.ViewportRowIndex < (row + rowCount))) || ((span.ViewportRowIndex <= row) && (row < (span.ViewportRowIndex + span.RowSpan))))
                    {
                        if ((column <= span.ViewportColumnIndex) && (span.ViewportColumnIndex < (column + columnCount)))
                        {
                            // The span's bounds are clamped into a Rectangle before the repaint or
                            // collection.
                            Rectangle rectangle3 = RectangleClamp.CreateClampedRectangle(span.Left, span.Top, span.Width, span.Height);
                            if (collectDirtyRects)
                            {
                                AddDirtyRect(ref PendingBodyRects, rectangle3);
                            }
                            else
                            {
                                spreadControl.Invalidate(rectangle3);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Repaints the header of the row or column currently targeted for resize. A row target is
        /// checked first and ends the method when one exists.
        /// </summary>
        internal void InvalidateHoveredHeader()
        {
            if (LayoutSuspended || invalidationDeferred || this.RootContainer == null)
                return;
            var sheetView = GetSheetView();
            // This only happens while the sheet view reports IsCalculationSuspended.
            if (sheetView != null && sheetView.IsCalculationSuspended)
            {
                int column = GetResizeTargetIndex(true, sheetView);
                if (column >= 0)
                {
                    this.InvalidateRowHeaderCells(column, -1, 1, -1);
                    return;
                }
                // A column target repaints both its header and its footer cells.
                column = GetResizeTargetIndex(false, sheetView);
                if (column >= 0)
                {
                    this.InvalidateColumnHeaderCells(-1, column, -1, 1);
                    this.InvalidateColumnFooterCells(-1, column, -1, 1);
                }
            }
        }

        /// <summary>
        /// Sets offset to the distance from column to the resize target column, if a column-header
        /// span at column contains that target. Otherwise offset keeps the value the caller passed
        /// in.
        /// </summary>
        private void ComputeColumnSpanOffset(SheetView sheetView, int column, int row, ref int offset)
        {
            CellRange columnHeaderRange = null;
            List<CellRange> spanRanges = new List<CellRange>();
            // The span lookup runs only for columns below ColumnCount, negative ones included.
            if ((column < 0 || column < sheetView.ColumnCount))
            {
                // A negative row collects the spans at this column from every column-header row,
                // reusing row as the loop counter. A row inside the header collects just that
                // row's span.
                if (row < 0)
                {
                    row = 0;
                    for (; row < sheetView.ColumnHeaderRowCount; row++)
                    {
                        columnHeaderRange = sheetView.GetColumnHeaderSpanCell(row, column);

                        if (columnHeaderRange != null)
                        {
                            spanRanges.Add(columnHeaderRange);
                        }
                    }
                }
                else if (row < sheetView.ColumnHeaderRowCount)
                {
                    columnHeaderRange = sheetView.GetColumnHeaderSpanCell(row, column);
                    if (columnHeaderRange != null)
                    {
                        spanRanges.Add(columnHeaderRange);
                    }
                }
            }
            int targetColumn = GetResizeTargetIndex(false, sheetView);
            // A target column of 0 or less gives no offset. The first span that contains the
            // target decides the result.
            if (spanRanges.Count > 0 && targetColumn > 0)
            {
                foreach (CellRange range in spanRanges)
                {
                    if (range.IntersectColumn(targetColumn))
                    {
                        // Column 3 inside a span that contains target column 5 gives an offset of
                        // 2.
                        offset = targetColumn - column;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Row counterpart: sets offset to the distance from row to the resize target row when a
        /// row-header span at row contains that target, and leaves it unchanged otherwise. Called
        /// with column -1, every row-header column is searched.
        /// </summary>
        private void ComputeRowSpanOffset(SheetView sheetView, int row, int column, ref int offset)
        {
            CellRange rowHeaderRange = null;
            List<CellRange> spanRanges = new List<CellRange>();
            if ((row < 0 || row < sheetView.RowCount))
            {
                if (column < 0)
                {
                    column = 0;
                    for (; column < sheetView.RowHeaderColumnCount; column++)
                    {
                        rowHeaderRange = sheetView.GetRowHeaderSpanCell(row, column);

                        if (rowHeaderRange != null)
                        {
                            spanRanges.Add(rowHeaderRange);
                        }
                    }
                }
                else if (column < sheetView.RowHeaderColumnCount)
                {
                    rowHeaderRange = sheetView.GetRowHeaderSpanCell(row, column);
                    if (rowHeaderRange != null)
                    {
                        spanRanges.Add(rowHeaderRange);
                    }
                }
            }
            // As with columns, a target of 0 or less gives no offset, and the first matching span
            // wins.
            int targetRow = GetResizeTargetIndex(true, sheetView);
            if (spanRanges.Count > 0 && targetRow > 0)
            {
                foreach (CellRange range in spanRanges)
                {
                    if (range.IntersectRow(targetRow))
                    {
                        // Row 7 in a span that contains target row 9 gives an offset of 2.
                        offset = targetRow - row;
                        return;
                    }
                }
            }
        }
    }
}
