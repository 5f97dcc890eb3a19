/*
 * Works out which screen regions of the spread view must be repainted when cells, headers,
 * selections, the active cell or pane scroll positions change, and sends those regions to the
 * hosting control. Most entry points return early while layout is suspended or the view is
 * disposing, and several also return when lastSheetView is non-null. They then turn sheet
 * coordinates (row, column and counts, where -1 stands for a whole header or all rows or columns)
 * into pixel rectangles, using pane segment lists and span caches. Every Invalidate(Rectangle)
 * request goes to parentView2, shifted by this view's clip origin, when a parent exists; otherwise
 * it goes to the visible control. RefreshLayout and RefreshSelection combine the header, corner,
 * selection and active-cell invalidators, and the row-header path can queue rectangles in
 * deferredFooterRectangles while deferInvalidate is set.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;

    public partial class SpreadView
    {
        /// <summary>
        /// Repaints a cell range along with the headers, footers, filter bar and overlays it
        /// touches. A row of -1 means the range covers whole columns, so column footers, the filter
        /// bar and column headers are repainted for those columns. A column of -1 means whole rows,
        /// so row headers are repainted. When both are -1, the header corner, filter bar header and
        /// footer corner are repainted as well. After the cells are done, the row headers, column
        /// headers, filter bar and footers for the same span are repainted again in every case, so
        /// header highlighting follows the range even when neither index is -1.
        /// </summary>
        internal void InvalidateRangeWithHeaders(int row, int column, int rowCount, int columnCount)
        {
            SheetView activeSheetView = GetSheetView();
            // Returns when the current sheet is the same object as lastSheetView. When
            // lastSheetView is null, this also stops the method if there is no sheet, so the later
            // uses of activeSheetView never run on null.
            if (activeSheetView == lastSheetView)
            {
                return;
            }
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

            // In touch mode, or when a selection border is painted, the range is first widened to
            // whole merged spans and then repainted with extra padding. The padding is 17 when
            // touch selection is allowed and 2 otherwise, so anything drawn just outside the cells
            // is covered.
            if (IsTouchStatus || PaintSelectionBorder)
            {
                int touchSelectionPadding = IsTouchSelectionAllowed() ? 16 : 1;
                CellRange invalidateRange = new CellRange(row, column, rowCount, columnCount);
                // GetSpanAwareRange expands the range so that a merged cell lying only partly
                // inside it is repainted in full.
                CellRange realSelectionOnView = activeSheetView.GetSpanAwareRange(
                        new CellRange(invalidateRange.Row, invalidateRange.Column, invalidateRange.RowCount, invalidateRange.ColumnCount)
                        );

                InvalidateCellRange(realSelectionOnView.Row, realSelectionOnView.Column, realSelectionOnView.RowCount, realSelectionOnView.ColumnCount, true, true, touchSelectionPadding + 1, touchSelectionPadding + 1);

            }
            else
            {
                // Without touch mode or a selection border, the exact range is repainted with the
                // default padding.
                InvalidateCellRange(row, column, rowCount, columnCount, true, true);
            }

            // The active and hover button rectangles go straight to spreadControl. This skips
            // Invalidate(Rectangle), along with its parent offset and its suspension checks.
            if (!this.ActiveButton.Area2.IsEmpty)
            {
                this.spreadControl.Invalidate(this.ActiveButton.Area2);
            }

            if (!this.HoverButton.Area2.IsEmpty)
            {
                this.spreadControl.Invalidate(this.HoverButton.Area2);
            }

            // If a drop-down overlay with fields is open, its area is repainted and cell editing
            // ends. Invalidating a range therefore also closes any in-place edit.
            if (this.ActiveEditorOverlay != null && this.ActiveEditorOverlay.HasFields)
            {
                Invalidate(this.ActiveEditorOverlay.Bounds2);
                EndCellEdit();
            }

            // Passing column -1 makes InvalidateRowHeaderCells cover every row-header column for
            // these rows.
            InvalidateRowHeaderCells(row, -1, rowCount, -1);
            // When a row selector is shown, InvalidateSpannedRowHeaders is also called for the
            // starting row.
            if (activeSheetView.ShowRowSelector)
            {
                InvalidateSpannedRowHeaders(row);
            }

            // Passing row -1 targets the column header rows for these columns. The filter bar and
            // footers for the same columns follow.
            InvalidateColumnHeaderCells(-1, column, -1, columnCount);
            InvalidateFilterBar(column, columnCount);
            InvalidateColumnFooterCells(-1, column, -1, columnCount);            
        }

        /// <summary>
        /// Builds the drop-down button overlay for the active cell when asked to and none exists
        /// yet, then repaints the overlay's bounds. Nothing happens before rowBandLists and
        /// bandRanges exist, or while lastSheetView is set. The active pane index can equal the
        /// scrollable pane count, which happens when trailing frozen rows or columns sit in a pane
        /// of their own and that pane's list is empty. In that case the previous pane is fetched,
        /// and the index steps back to it if that pane already holds the trailing frozen indexes.
        /// </summary>
        internal void UpdateEditorOverlay(SheetView sheetView, bool isActive = false, bool refreshRowAndColumnHeaders = false)
        {
            if (rowBandLists == null || bandRanges == null || (lastSheetView != null))
            {
                return;
            }

            // A new overlay is built only when isActive is true and none exists. An existing
            // overlay is not rebuilt, only repainted further down.
            if (isActive && (this.ActiveEditorOverlay == null) && IsDropDownAvailable(sheetView))
            {
                int rowViewportTop = GetActiveRowPaneIndex();
                int columnViewportLeft = GetActiveColumnPaneIndex();
                GridLayout2 scrollableViewportCount = GetViewportLayout(true);
                ColumnSegmentList columns = GetColumnPane(columnViewportLeft, refreshRowAndColumnHeaders);
                RowSegmentList rows = GetRowPane(rowViewportTop, refreshRowAndColumnHeaders);
                // Example: with 2 scrollable column panes, an active index of 2, ColumnCount 20
                // and 3 trailing frozen columns, pane 1 is fetched. If its last segment's Index is
                // at least 17, columnViewportLeft becomes 1.
                if (((columns == null) || (columns.Count == 0)))
                {
                    if (((columnViewportLeft == scrollableViewportCount.ColumnCount)
                                && (sheetView.FrozenTrailingColumnCount > 0)
                                && !sheetView.IsTrailingColumnStickToEdge()))
                    {
                        columns = GetColumnPane((columnViewportLeft - 1), refreshRowAndColumnHeaders);
                        if (((columns != null) && (columns.Count > 0)
                                    && (columns[(columns.Count - 1)].Index
                                    >= (sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount))))
                        {
                            columnViewportLeft--;
                        }
                    }
                }
                // Rows use the same fallback, comparing the last row segment's Origin against
                // RowCount minus FrozenTrailingRowCount.
                if (((rows == null) || (rows.Count == 0)))
                {
                    if (((rowViewportTop == scrollableViewportCount.RowCount)
                                && (sheetView.FrozenTrailingRowCount > 0)
                                && !sheetView.IsTrailingRowStickToEdge()))
                    {
                        rows = GetRowPane((rowViewportTop - 1), refreshRowAndColumnHeaders);
                        if (((rows != null) && (rows.Count > 0)
                                    && (rows[(rows.Count - 1)].Origin
                                    >= (sheetView.RowCount - sheetView.FrozenTrailingRowCount))))
                        {
                            rowViewportTop--;
                        }
                    }
                }
                // The overlay is positioned from the resolved pane indexes, their segment lists,
                // the span cache of that pane pair and the sheet's zoom factor.
                this.ActiveEditorOverlay = GetDropDownButtonInfo(sheetView, rowViewportTop, columnViewportLeft, rows, columns, GetSpanCache(rowViewportTop, columnViewportLeft, refreshRowAndColumnHeaders), sheetView.ZoomFactor);
            }

            // Repainting runs whether the overlay was just created or already existed, as long as
            // it has fields.
            if (this.ActiveEditorOverlay != null && this.ActiveEditorOverlay.HasFields)
            {
                Invalidate(this.ActiveEditorOverlay.Bounds2);
            }
        }

        /// <summary>
        /// Repaints each rectangle stored as a key in cachedRegions through Invalidate(Rectangle),
        /// so the same suspension rules and parent-offset rules apply to each one.
        /// </summary>
        internal void InvalidateCachedRectangles()
        {
            foreach (Rectangle region in cachedRegions.Keys)
            {
                Invalidate(region);
            }
        }

        /// <summary>
        /// Repaints this view's whole clipBounds area on the control. Unlike Invalidate(Rectangle),
        /// it returns when HasSheetView() reports true instead of checking lastSheetView, and it
        /// never forwards to a parent view.
        /// </summary>
        public void Invalidate()
        {
            if (LayoutSuspended || isDisposing || HasSheetView())
                return;

            if ((this.spreadControl != null) && this.spreadControl.Visible)
            {
                this.spreadControl.Invalidate(clipBounds);
            }
        }

        /// <summary>
        /// Copies the Rect's fields into a System.Drawing.Rectangle and sends it through
        /// Invalidate(Rectangle).
        /// </summary>
        internal void InvalidateRect(GrapeCity.Drawing.Rect r)
        {
            Invalidate(new Rectangle(r.X, r.Y, r.Width, r.Height));
        }

        /// <summary>
        /// The int casts drop any fractional part, so for example X 10.7 and Width 5.9 become 10
        /// and 5.
        /// </summary>
        internal void InvalidateRectangle(GrapeCity.Drawing.Rectangle rectangle)
        {
            Invalidate(new Rectangle((int)rectangle.X, (int)rectangle.Y, (int)rectangle.Width, (int)rectangle.Height));
        }

        /// <summary>
        /// Repaints the hover button only when its area overlaps the given selection border
        /// rectangle and no lastSheetView is set. The repaint goes straight to the control.
        /// </summary>
        internal void InvalidateSelectionBorder(GrapeCity.Drawing.Rectangle rectangle)
        {
            if (this.HoverButton != null)
            {
                if (!this.HoverButton.Area2.IsEmpty && lastSheetView == null)
                {
                    Rectangle bounds = this.HoverButton.Area2;
                    GrapeCity.Drawing.Rectangle hoverBounds = new GrapeCity.Drawing.Rectangle(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
                    if (rectangle.IntersectsWith(hoverBounds))
                    {
                        this.spreadControl.Invalidate(bounds);
                    }
                }
            }
        }

        /// <summary>
        /// This is the single routing point for rectangle repaints. In a nested view, the rectangle
        /// is shifted by minus this view's clip origin and handed to parentView2, which applies its
        /// own checks and may shift it again. For example, a rectangle at (120, 40) with clipBounds
        /// starting at (100, 30) reaches the parent as (20, 10). Without a parent, the rectangle
        /// goes to the control only while the control is visible.
        /// </summary>
        public void Invalidate(Rectangle r)
        {
            if (LayoutSuspended || isDisposing || lastSheetView != null)
            {
                return;
            }
            if (parentView2 != null)
            {
                r.Offset(-clipBounds.Left, -clipBounds.Top);
                parentView2.Invalidate(r);
            }
            else if ((this.spreadControl != null) && this.spreadControl.Visible)
            {
                this.spreadControl.Invalidate(r);
            }
        }

        /// <summary>
        /// Repaints the grid lines around the active cell, including any merged span that contains
        /// it. The area grows past hidden or zero-size neighbours, so that the next visible row or
        /// column on each side is included. Afterwards the method may repaint dynamic array
        /// results, may ask the active workbook to repaint its selection, and recurses into child
        /// workbooks when refreshChildren is true.
        /// </summary>
        internal void RefreshSelection(bool refreshChildren = false)
        {
            if (LayoutSuspended || isDisposing || lastSheetView != null)
            {
                return;
            }

            SheetView sheetView = GetSheetView();
            // The check above already guarantees lastSheetView is null, so this returns only when
            // there is no current sheet.
            if (sheetView == lastSheetView) return;

            // These hold the sheet's row and column counts, not indexes. They bound the downward
            // and rightward searches for the next visible row or column.
            int activeRowIndex = sheetView.RowCount;
            int activeColumnIndex = sheetView.ColumnCount;
            if ((!sheetView.IsRowVisibleAvailable) || (!sheetView.IsColumnVisibleAvailable))
            {
                return;
            }

            // Without bands there is no layout that maps cells to pixels.
            if (bands == null)
            {
                return;
            }

            // With both axis models present, the neighbourhood of the active cell is worked out.
            // Otherwise only the cached active cell itself is repainted, in the else branch.
            if ((this.rowAxisModel != null) && (this.columnAxisModel != null))
            {
                // Each increase starts at 1, so at least one neighbouring index on every side
                // falls into the repaint.
                int topIncrease = 1;
                int bottomIncrease = 1;
                int leftIncrease = 1;
                int rightIncrease = 1;
                ArrayList selectionCollect = new ArrayList();
                GridLayout2 count = GetViewportLayout(true);
                // Panes are scanned from index -1 up to one less than the scrollable pane count.
                // The span entry of the cached active cell is collected from every pane whose span
                // cache exists.
                for (int i = -1; i < count.RowCount; i++)
                {
                    for (int j = -1; j < count.ColumnCount; j++)
                    {
                        // Any exception while reading a span cache ends the whole refresh with
                        // nothing invalidated.
                        try
                        {
                            CellLayout viewportCells = GetSpanCache(i, j, false);
                            if (viewportCells != null)
                            {
                                CellSpanInfo cell2 = viewportCells.GetSpan(cachedActiveRow, cachedActiveColumn);
                                if (cell2 != null)
                                {
                                    selectionCollect.Add(cell2);
                                }
                            }
                        }
                        catch
                        {
                            return;
                        }
                    }
                }
                // Starts from a 1x1 placeholder at (-1, -1). A collected span replaces the current
                // choice when it has more rows or more columns, so a merged active cell enlarges
                // the area.
                CellSpanInfo cell = new CellSpanInfo(-1, -1, 1, 1, 0, 0, 0, 0);
                for (int i = 0; i < selectionCollect.Count; i++)
                {
                    CellSpanInfo spanInfo = (CellSpanInfo)selectionCollect[i];
                    if ((spanInfo.RowCount > cell.RowCount) || (spanInfo.ColumnCount > cell.ColumnCount))
                    {
                        cell = (CellSpanInfo)selectionCollect[i];
                    }
                }
                int activeCellLeftRow = cachedActiveRow;
                int activeCellStartColumn = cachedActiveColumn;
                if (cell != null)
                {
                    rightIncrease += cell.RowCount - 1;
                    bottomIncrease += cell.ColumnCount - 1;
                    // The placeholder's -1 coordinates are never adopted. A real span moves the
                    // anchor to the span's origin, with the span's Column field used as the row
                    // and its Row field as the column, matching how spans are passed elsewhere in
                    // this file.
                    if ((cell.Column != -1) && (cell.Row != -1))
                    {
                        activeCellLeftRow = cell.Column;
                        activeCellStartColumn = cell.Row;
                    }
                }
                // Steps upward past rows that have zero size or are hidden, stopping at row 0.
                // Example: active row 10 with rows 9 and 8 hidden gives topIncrease 3, so row 7 is
                // included.
                while ((topIncrease <= activeCellLeftRow) && ((rowAxisModel.GetSize((activeCellLeftRow - topIncrease)) == 0) || !rowAxisModel.GetVisible(activeCellLeftRow - topIncrease)))
                {
                    topIncrease++;
                }
                // In selection mode whole rows are repainted, since the column is passed as -1
                // below, so horizontal neighbours are not searched.
                if (!IsSelectionModeActive())
                {
                    while ((leftIncrease <= activeCellStartColumn) && ((columnAxisModel.GetSize((activeCellStartColumn - leftIncrease)) == 0) || !columnAxisModel.GetVisible(activeCellStartColumn - leftIncrease)))
                    {
                        leftIncrease++;
                    }
                    // Steps rightward past hidden or zero-width columns, bounded by the sheet's
                    // ColumnCount.
                    while (rightIncrease <= (activeColumnIndex - activeCellStartColumn) && ((columnAxisModel.GetSize((activeCellStartColumn + rightIncrease)) == 0) || !columnAxisModel.GetVisible(activeCellStartColumn + rightIncrease)))
                    {
                        rightIncrease++;
                    }
                }
                // Steps downward past hidden or zero-height rows in the same way, bounded by
                // RowCount.
                while ((bottomIncrease <= (activeRowIndex - activeCellLeftRow)) && ((rowAxisModel.GetSize((activeCellLeftRow + bottomIncrease)) == 0) || !rowAxisModel.GetVisible(activeCellLeftRow + bottomIncrease)))
                {
                    bottomIncrease++;
                }

                int startRow, startCol, rowCnt, colCnt;
                // The three branches differ in where the area starts. Normally it starts at the
                // top-left neighbour. If there are fewer columns to the left than leftIncrease, it
                // starts at column 0 and the Size argument becomes (3, 2). In the remaining case
                // it starts at row 0 with Size (2, 3).
                if (!IsSelectionModeActive())
                {
                    if (activeCellStartColumn >= leftIncrease && activeCellLeftRow >= topIncrease)
                    {
                        // Example: anchor row 5, column 4, with every increase equal to 1, starts
                        // at (4, 3) and covers 3 rows and 3 columns, which is rows 4 to 6 and
                        // columns 3 to 5.
                        startRow = Math.Max(0, activeCellLeftRow - topIncrease);
                        startCol = Math.Max(0, activeCellStartColumn - leftIncrease);
                        rowCnt = 1 + topIncrease + bottomIncrease;
                        colCnt = 1 + leftIncrease + rightIncrease;
                        InvalidateGridLines(startRow, startCol, rowCnt, colCnt, true, new Size(3, 3));
                    }
                    else if (activeCellStartColumn < leftIncrease)
                    {
                        startRow = Math.Max(0, activeCellLeftRow - topIncrease);
                        rowCnt = 1 + topIncrease + bottomIncrease;
                        colCnt = 1 + leftIncrease + rightIncrease;
                        InvalidateGridLines(startRow, 0, rowCnt, colCnt, true, new Size(3, 2));
                    }
                    else
                    {
                        startCol = Math.Max(0, activeCellStartColumn - leftIncrease);
                        rowCnt = 1 + topIncrease + bottomIncrease;
                        colCnt = 1 + leftIncrease + rightIncrease;
                        InvalidateGridLines(0, startCol, rowCnt, colCnt, true, new Size(2, 3));
                    }
                }
                else
                {
                    // Selection mode passes -1 for the column and the column count, so grid lines
                    // across full rows are repainted.
                    startRow = Math.Max(0, activeCellLeftRow - topIncrease);
                    rowCnt = 1 + topIncrease + bottomIncrease;
                    InvalidateGridLines(startRow, -1, rowCnt, -1, true, new Size(3, 3));
                }

                // The view indexes of the active cell are mapped to model indexes. Dynamic array
                // ranges are repainted only when the data model lacks IGroupSupport and both model
                // indexes are valid.
                int activeModelRow = sheetView.GetModelRowFromViewRow(cachedActiveRow);
                int activeModelColumn = sheetView.GetModelColumnFromViewColumn(cachedActiveColumn);
                IGroupSupport dataModel = sheetView.DataModel as IGroupSupport;
                if ((dataModel == null) && (activeModelRow >= 0) && (activeModelColumn >= 0))
                {
                    InvalidateDynamicArrayRange(sheetView.Worksheet, activeModelRow, activeModelColumn);
                }
            }
            else
            {
                InvalidateCellRange(cachedActiveRow, cachedActiveColumn, 1, 1, true);
            }
            // The workbook-level selection repaint runs in two cases. The first is touch mode
            // while the control's secondary edit flag is set and the selection gripper should be
            // painted. The second is when a selection border is painted and no mouse-down is being
            // handled.
            if ((IsTouchStatus && this.spreadControl.editFlagSecondary && touchSelectionGripperShouldBePainted)
                || (PaintSelectionBorder && !isMouseDownHandled))
            {
                GetActiveWorkbook().RefreshSelectionPaint();
            }

            // Children are refreshed with refreshChildren set to true, so the whole subtree below
            // this view is covered.
            if (refreshChildren)
            {
                foreach (SpreadView view in GetChildWorkbooks())
                {
                    view.RefreshSelection(true);
                }
            }
        }

        /// <summary>
        /// With propagate set, this method only picks which views to refresh. If includeChildren is
        /// true, it climbs to the root view and refreshes that view and all of its descendants. If
        /// not, it refreshes this view and then each ancestor, without children. With propagate
        /// cleared, it does the actual repaint of this view.
        /// </summary>
        internal void RefreshLayout(bool includeChildren, bool propagate)
        {
            if (propagate)
            {
                SpreadView parentView = this;

                if (includeChildren)
                {
                    while (parentView.Parent != null)
                    {
                        parentView = parentView.Parent;
                    }

                    // The root call passes propagate false, so the recursion only moves downward
                    // and cannot climb again.
                    parentView.RefreshLayout(true, false);

                }
                else
                {
                    // The do-while loop refreshes this view at least once, then each ancestor up
                    // to the root.
                    do
                    {
                        parentView.RefreshLayout(false, false);
                        parentView = parentView.Parent;
                    } while (parentView != null);
                }                
            }
            else
            {
                // The selection neighbourhood is repainted first. The -1 arguments below mean
                // every row and column of each header and footer.
                RefreshSelection(false);

                InvalidateColumnHeaderCells(-1, -1, -1, -1);
                InvalidateColumnFooterCells(-1, -1, -1, -1);
                InvalidateRowHeaderCells(-1, -1, -1, -1);

                InvalidateSelectionBounds();
                InvalidateActiveCellArea();
                InvalidateCorner();

                if (includeChildren)
                {
                    // Each child repaints itself and its own children, because includeChildren is
                    // passed down as true.
                    foreach (SpreadView view in GetChildWorkbooks())
                    {
                        view.RefreshLayout(true, false);
                    }
                }

                RefreshSheetLayout();
                // Passing isActive false repaints an existing overlay without building a new one.
                UpdateEditorOverlay(GetSheetView(), false, false);
            }
        }

        /// <summary>
        /// Repaints one rectangle that bounds all selections, with padding 1. If nothing is
        /// selected, only the active cell is repainted.
        /// </summary>
        internal void InvalidateSelectionBounds()
        {
            if (LayoutSuspended || isDisposing || viewportLayout == null)
            {
                return;
            }

            SheetView sheetView = GetSheetView();
            if ((sheetView == null) || (this.spreadControl == null) || !this.spreadControl.Visible)
            {
                return;
            }

            if (sheetView.SelectionCount <= 0)
            {
                InvalidateCellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1, true, false, 1, 1);
                return;
            }

            CellRange[] selections = sheetView.GetSelections();
            int selectionCount = selections.Length;
            // Union is applied to cr in place for each further range, and cr then bounds the
            // single repaint. Cells lying between separate selections are therefore repainted too.
            CellRange cr = selections[0];
            for (int index = 1; index < selectionCount; index++)
            {
                cr.Union(selections[index]);
            }
            InvalidateCellRange(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount, true, false, 1, 1);
        }

        /// <summary>
        /// Repaints what changes when a row pane scrolls or the active row moves from oldRow to
        /// newRow. The pane's top row is repainted when partly scrolled, and its bottom row always.
        /// oldRow is repainted when offset is non-zero and newRow when it is visible, each across
        /// the full width using column pane -2 and column -1. Then, in every column pane, merged
        /// spans that start above the top, old, bottom or new row and reach into it are repainted
        /// whole, because their painted area extends past that single row.
        /// </summary>
        private void InvalidateRowRange(int rowPane, int oldRow, int newRow, int offset)
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }

            SheetView sheetView = GetSheetView();
            if ((sheetView == null) || (this.spreadControl == null) || !this.spreadControl.Visible || GetRowPane(rowPane, true).Count == 0)
            {
                return;
            }

            int topRow = GetViewportTopRow(rowPane);
            // The last row segment's Origin is taken as the bottom row, and both visibility flags
            // test the inclusive range from topRow to bottomRow. Example: with pane rows 10 to 25,
            // oldRow 9 and newRow 25 give oldRowVisible false and newRowVisible true.
            int bottomRow = GetRowPane(rowPane, true)[GetRowPane(rowPane, true).Count - 1].Origin;
            bool oldRowVisible = oldRow >= topRow && !(oldRow > bottomRow);
            bool newRowVisible = newRow <= bottomRow && !(newRow < topRow);
            int topOffset = GetViewportTopOffset(rowPane);
            // A non-zero top offset repaints the whole top row here. When the offset is zero,
            // spans reaching the top row are repainted in the loop below instead.
            if (topOffset != 0)
            {
                InvalidateCellRangeInPane(rowPane, -2, topRow, -1, 1, -1, true, false, 0, 0);
            }
            InvalidateCellRangeInPane(rowPane, -2, bottomRow, -1, 1, -1, true, false, 0, 0);
            if (offset != 0 && oldRowVisible)
            {
                InvalidateCellRangeInPane(rowPane, -2, oldRow, -1, 1, -1, true, false, 0, 0);
            }
            if (newRowVisible)
            {
                InvalidateCellRangeInPane(rowPane, -2, newRow, -1, 1, -1, true, false, 0, 0);
            }

            SpreadViewportInfo viewportInfo = GetCurrentViewportInfo();
            // Column panes run from -1 through ColumnPaneCount inclusive, and a pane with no span
            // cache is skipped.
            for (int columnPane = -1; columnPane <= viewportInfo.ColumnPaneCount; columnPane++)
            {
                int leftColumn = GetViewportLeftColumn(columnPane);
                int rightColumn = GetViewportRightColumn(columnPane);
                CellLayout spanCache = GetSpanCache(rowPane, columnPane, true);
                if (spanCache != null)
                {
                    for (int column = leftColumn; column <= rightColumn; column++)
                    {
                        CellSpanInfo span = GetSpanSegment(rowPane, columnPane, topRow, column);
                        // In these span checks span.Column is compared with row indexes and passed
                        // as the row, while span.Row is passed as the column.
                        if (topOffset == 0 && span != null && span.Column <= topRow)
                        {
                            InvalidateCellRangeInPane(rowPane, columnPane, span.Column, span.Row, span.ColumnCount, span.RowCount, true, false, 0, 0);
                        }
                        if (oldRowVisible)
                        {
                            List<CellSpanInfo> spans = spanCache.GetSpans(oldRow, column);
                            if (spans != null)
                            {
                                foreach (CellSpanInfo item in spans)
                                {
                                    span = item;
                                    // The shared CellLayout.EmptySpan marker is skipped by
                                    // reference. Only spans starting before oldRow, meaning they
                                    // reach into it from above, are repainted.
                                    if (span != null && !ReferenceEquals(span, CellLayout.EmptySpan) && span.Column < oldRow)
                                    {
                                        InvalidateCellRangeInPane(rowPane, columnPane, span.Column, span.Row, span.ColumnCount, span.RowCount, true, false, 0, 0);
                                    }
                                }
                            }
                        }
                        span = GetSpanSegment(rowPane, columnPane, bottomRow, column);
                        if (span != null && span.Column < bottomRow)
                        {
                            InvalidateCellRangeInPane(rowPane, columnPane, span.Column, span.Row, span.ColumnCount, span.RowCount, true, false, 0, 0);
                        }
                        if (newRowVisible)
                        {
                            span = GetSpanSegment(rowPane, columnPane, newRow, column);
                            if (span != null && span.Column < newRow)
                            {
                                InvalidateCellRangeInPane(rowPane, columnPane, span.Column, span.Row, span.ColumnCount, span.RowCount, true, false, 0, 0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the column-axis counterpart of InvalidateRowRange. It repaints the pane's left
        /// column when the left offset is non-zero, the rightmost column (the last segment's Index)
        /// always, oldColumn when offset is non-zero and newColumn when visible, each over the full
        /// height. It then repaints spans that reach from the left into the left, old or new column
        /// in every row pane.
        /// </summary>
        private void InvalidateColumnRange(int columnPane, int oldColumn, int newColumn, int offset)
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }

            SheetView sheetView = GetSheetView();
            if ((sheetView == null) || (this.spreadControl == null) || !this.spreadControl.Visible || GetColumnPane(columnPane, true).Count == 0)
            {
                return;
            }

            int leftColumn = GetViewportLeftColumn(columnPane);
            int rightColumn = GetColumnPane(columnPane, true)[GetColumnPane(columnPane, true).Count - 1].Index;
            // Example: with pane columns 4 to 12, oldColumn 12 counts as visible and newColumn 13
            // does not.
            bool oldColumnVisible = oldColumn >= leftColumn && !(oldColumn > rightColumn);
            bool newColumnVisible = newColumn <= rightColumn && !(newColumn < leftColumn);
            SpreadViewportInfo viewportInfo = GetCurrentViewportInfo();
            int leftOffset = GetViewportLeftOffset(columnPane);
            if (leftOffset != 0)
            {
                InvalidateCellRangeInPane(-2, columnPane, -1, leftColumn, -1, 1, true, false, 0, 0);
            }
            InvalidateCellRangeInPane(-2, columnPane, -1, rightColumn, -1, 1, true, false, 0, 0);
            if (oldColumnVisible && offset != 0)
            {
                InvalidateCellRangeInPane(-2, columnPane, -1, oldColumn, -1, 1, true, false, 0, 0);
            }
            if (newColumnVisible)
            {
                InvalidateCellRangeInPane(-2, columnPane, -1, newColumn, -1, 1, true, false, 0, 0);
            }

            for (int rowPane = -1; rowPane <= viewportInfo.RowPaneCount; rowPane++)
            {
                int topRow = GetViewportTopRow(rowPane);
                int bottomRow = GetViewportBottomRow(rowPane);
                CellLayout spanCache = GetSpanCache(rowPane, columnPane, true);
                // The span pass skips row panes whose cache is missing or empty, and checks each
                // row from the pane's top row to its bottom row.
                if (spanCache != null && spanCache.Count > 0)
                {
                    for (int row = topRow; row <= bottomRow; row++)
                    {
                        CellSpanInfo span = GetSpanSegment(rowPane, columnPane, row, leftColumn);
                        // Here span.Row is compared against column indexes, the reverse of the row
                        // method's use of span.Column.
                        if (leftOffset == 0 && span != null && span.Row <= leftColumn)
                        {
                            InvalidateCellRangeInPane(rowPane, columnPane, span.Column, span.Row, span.ColumnCount, span.RowCount, true, false, 0, 0);
                        }
                        if (oldColumnVisible && offset == 0)
                        {
                            List<CellSpanInfo> spans = spanCache.GetSpans(row, oldColumn);
                            if (spans != null)
                            {
                                foreach (CellSpanInfo item in spans)
                                {
                                    if (item != null && item.Row < oldColumn)
                                    {
                                        InvalidateCellRangeInPane(rowPane, columnPane, item.Column, item.Row, item.ColumnCount, item.RowCount, true, false, 0, 0);
                                    }
                                }
                            }
                        }
                        if (newColumnVisible)
                        {
                            span = GetSpanSegment(rowPane, columnPane, row, newColumn);
                            if (span != null && span.Row < newColumn)
                            {
                                InvalidateCellRangeInPane(rowPane, columnPane, span.Column, span.Row, span.ColumnCount, span.RowCount, true, false, 0, 0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repaints the union of all selected ranges with padding 1. Wherever the union has a
        /// negative row or column, the matching headers, footers, filter bar or corner are
        /// repainted as well. The same is then done for the focus range with padding 2. A selection
        /// model passed in by the caller makes the IsModelessFormShowing value reach
        /// GetFocusCellRange; without one, the sheet's own selection model is used and false is
        /// passed.
        /// </summary>
        internal void InvalidateSelections(ISheetSelectionModel selectionModel = null)
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }

            SheetView sheetView = GetSheetView();
            // Chart sheets are skipped.
            if ((sheetView == null) || (this.spreadControl == null) || !this.spreadControl.Visible || sheetView.IsChartsheet)
            {
                return;
            }

            bool modelessFormShowing;

            if (selectionModel == null)
            {
                selectionModel = sheetView.Models.Selection;
                modelessFormShowing = false;
            }
            else
            {
                modelessFormShowing = IsModelessFormShowing;
            }

            int selectionCount = selectionModel.Count;

            if (selectionCount > 0)
            {
                // The first range is cloned, so the in-place unions below work on a copy rather
                // than on the model's stored range.
                CellRange cr = selectionModel[0].Clone2();

                for (int index = 1; index < selectionCount; index++)
                {
                    cr.Union(selectionModel[index]);
                }

                // A negative row means whole columns and a negative column means whole rows. When
                // both are negative, the corner and the filter bar header are repainted too.
                if ((cr.Row < 0) && (cr.Column < 0))
                {
                    InvalidateCorner();
                    InvalidateFilterBarHeader();
                }
                if (cr.Row < 0)
                {
                    InvalidateColumnFooterCells(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
                    InvalidateColumnHeaderCells(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
                    InvalidateFilterBar(cr.Column, cr.ColumnCount);
                }
                if (cr.Column < 0)
                {
                    InvalidateRowHeaderCells(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
                }
                InvalidateCellRange(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount, true, false, 1, 1);
            }
            CellRange cellRange = GetFocusCellRange(modelessFormShowing);
            // Without a focus range, only the selection union is repainted.
            if (cellRange == null) return;

            if ((cellRange.Row < 0) && (cellRange.Column < 0))
            {
                InvalidateCorner();
                InvalidateFilterBarHeader();
            }
            if (cellRange.Row < 0)
            {
                InvalidateColumnFooterCells(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                InvalidateColumnHeaderCells(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                InvalidateFilterBar(cellRange.Column, cellRange.ColumnCount);
            }
            if (cellRange.Column < 0)
            {
                InvalidateRowHeaderCells(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
            }

            // The focus range is repainted with padding 2, one more than the selection union uses.
            InvalidateCellRange(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, true, false, 2, 2);
        }

        /// <summary>
        /// Repaints the rectangle at the layout's left and top edges, sized to the content width
        /// and height plus 2. Example: edges (0, 0) with content 40x20 invalidate (0, 0, 42, 22).
        /// </summary>
        protected void InvalidateCorner()
        {
            if (LayoutSuspended || isDisposing || viewportLayout == null)
            {
                return;
            }
            if ((this.spreadControl != null) && this.spreadControl.Visible)
            {
                GridLayout2 viewportCount = GetViewportLayout(true);
                this.spreadControl.Invalidate(new Rectangle(viewportCount.LeftEdge, viewportCount.TopEdge, viewportCount.ContentWidth + 2, viewportCount.ContentHeight + 2));
            }
        }
        /// <summary>
        /// Builds the rectangle from the layout's scroll position and scroll size fields instead of
        /// its edges. Unlike InvalidateCorner, it does not check whether the control is visible.
        /// </summary>
        protected void InvalidateFooterCorner()
        {
            if (LayoutSuspended || isDisposing || viewportLayout == null)
            {
                return;
            }
            if (this.spreadControl != null)
            {
                GridLayout2 viewportCount = GetViewportLayout(true);
                this.spreadControl.Invalidate(new Rectangle(viewportCount.ScrollX, viewportCount.ScrollY, viewportCount.ScrollWidth, viewportCount.ScrollHeight));
            }
        }

        /// <summary>
        /// Maps a block of row-header cells to pixels and repaints it in every row pane. A row of
        /// -1 selects all sheet rows, and a column of -1 selects all RowHeaderColumnCount header
        /// columns. Each run of consecutive row segments and header column segments inside the
        /// block becomes one rectangle, widened for enhanced borders and resize bounds. That
        /// rectangle is queued in deferredFooterRectangles when deferInvalidate is set, or sent to
        /// the control otherwise. Merged header cells from each pane's row span cache that overlap
        /// the block are repainted too.
        /// </summary>
        protected internal void InvalidateRowHeaderCells(int row, int column, int rowCount, int columnCount)
        {
            if (LayoutSuspended || isDisposing || lastSheetView != null)
                return;

            SheetView sheetView = GetSheetView();
            // When the sheet's sameRowSpan flag is set, row-header repaints are skipped entirely.
            if ((sheetView is null) || (this.spreadControl is null) || sheetView.sameRowSpan)
                return;

            if (rowBandLists is null || columnBands is null)
                return;

            GridLayout2 viewportCount = GetViewportLayout(true);
            if (row == -1)
            {
                row = 0;
                rowCount = sheetView.RowCount;
            }
            else
            {
                // Only rowCount is clamped to RowCount. A non-negative column keeps the caller's
                // columnCount as given.
                rowCount = Math.Min(rowCount, sheetView.RowCount);
            }
            if (column == -1)
            {
                column = 0;
                columnCount = sheetView.RowHeaderColumnCount;
            }

            ColumnSegmentList zInfo = GetColumnPanes();
            int extLeft = 0;
            int extTop = 0;

            // With enhanced borders the rectangle grows by half the larger of the first and last
            // visible row heights, and by half the larger width of the first and last header
            // columns. Example: end rows 20 and 30 high with header columns 40 and 60 wide give
            // extTop 15 and extLeft 30.
            if ((rowCount > 0) && (columnCount > 0))
            {
                if (this.spreadControl.UsesEnhancedBorders())
                {
                    extTop = sheetView.GetRowHeight(FindPreviousVisibleRow((row + rowCount) - 1, false)) / 2;
                    int rowHeight = sheetView.GetRowHeight(FindVisibleRow(row, false)) / 2;
                    extTop = Math.Max(extTop, rowHeight);
                    ColumnSegment item = zInfo.FindFrom(column);
                    if (item != null)
                    {
                        extLeft = item.Width / 2;
                    }
                    item = zInfo.FindTo((column + columnCount) - 1);
                    if (item != null)
                    {
                        extLeft = Math.Max(extLeft, item.Width / 2);
                    }
                }
            }
            bool frozenColumnHeader = false;
            // Row panes run from -1 through RowCount of the layout, inclusive.
            for (int i = -1; i < viewportCount.RowCount + 1; i++)
            {
                RowSegmentList verticalZInfo = GetRowPane(i, true);
                CellLayout viewportCells = GetRowSpanCache(i);
                for (int bandIndex = 0; bandIndex < verticalZInfo.Count; bandIndex++)
                {
                    BandRange rowzInfo = verticalZInfo[bandIndex];
                    // A segment inside the row range starts a run, and the loop below extends the
                    // run over the following segments, advancing bandIndex so they are not visited
                    // again. With ResizeZeroIndicator.Enhanced, zero-height segments just past the
                    // range still join the run.
                    if ((row <= rowzInfo.Origin) && (rowzInfo.Origin < (row + rowCount)))
                    {
                        BandRange endVerticalZInfo = rowzInfo;
                        while ((bandIndex + 1) < verticalZInfo.Count)
                        {
                            BandRange tempRowzinfo = verticalZInfo[bandIndex + 1];
                            if ((row > tempRowzinfo.Origin) || ((tempRowzinfo.Origin >= (row + rowCount)) && (this.ResizeZeroIndicator != FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced || tempRowzinfo.Count != 0)))
                            {
                                break;
                            }
                            endVerticalZInfo = tempRowzinfo;
                            bandIndex++;
                        }

                        // Header columns are grouped the same way, into runs of consecutive
                        // segments whose Index lies within column to column plus columnCount minus
                        // 1.
                        for (int p = 0; p < zInfo.Count; p++)
                        {
                            ColumnSegment tempzInfo = zInfo[p];
                            if ((column <= tempzInfo.Index) && (tempzInfo.Index < (column + columnCount)))
                            {
                                ColumnSegment endzInfo = tempzInfo;
                                while ((p + 1) < zInfo.Count)
                                {
                                    ColumnSegment nextColumn = zInfo[p + 1];
                                    if ((column <= nextColumn.Index) && (nextColumn.Index < (column + columnCount)))
                                    {
                                        endzInfo = nextColumn;
                                        p++;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                int inflateWidth = 0;
                                // The left-to-right branch takes the run's first segment as the
                                // left edge. The right-to-left branch treats the run's last
                                // segment as the left edge.
                                if (IsLeftToRight())
                                {
                                    Rectangle r = new Rectangle(tempzInfo.Start, rowzInfo.Start, (endzInfo.Start + endzInfo.Width) - tempzInfo.Start, (endVerticalZInfo.Start + endVerticalZInfo.Count) - rowzInfo.Start);
                                    r.Inflate(extLeft, extTop);
                                    int extendTop = 0;
                                    int extendHeight = 0;
                                    // GetRowResizeBoundsCore returns how far to extend the
                                    // rectangle upward and downward and how much to widen it, and
                                    // it may set frozenColumnHeader, which controls the span pass
                                    // below.
                                    GetRowResizeBoundsCore(rowzInfo, endVerticalZInfo, ref extendTop, ref extendHeight, sheetView, ref frozenColumnHeader, ref inflateWidth);
                                    r.Height += extendHeight;
                                    r.Y -= extendTop;
                                    r.Inflate(inflateWidth, 0);
                                    // While deferInvalidate is set, the rectangle is added to
                                    // deferredFooterRectangles instead of being invalidated now.
                                    if (deferInvalidate)
                                    {
                                        AddInvalidRect(ref deferredFooterRectangles, r);
                                    }
                                    else
                                    {
                                        this.spreadControl.Invalidate(r);
                                    }
                                    if (!frozenColumnHeader)
                                    {
                                        int spanOffset = 0;
                                        // If a row-header span covers the row resize target,
                                        // spanOffset is the distance from the run's last row to
                                        // that target, and the band at that distance is repainted
                                        // as well. The bounds check keeps bandIndex plus
                                        // spanOffset inside the pane's segment list.
                                        GetRowHeaderSpanOffset(sheetView, endVerticalZInfo.Origin, -1, ref spanOffset);
                                        if ((spanOffset != 0) && ((bandIndex + spanOffset) >= 0) && ((bandIndex + spanOffset) < verticalZInfo.Count))
                                        {
                                            BandRange spanRow = verticalZInfo[bandIndex + spanOffset];
                                            extendTop = 0;
                                            extendHeight = 0;
                                            r = new Rectangle(tempzInfo.Start, spanRow.Start, (endzInfo.Start + endzInfo.Width) - tempzInfo.Start, spanRow.Count);
                                            GetRowResizeBounds(spanRow, ref extendTop, ref extendHeight, sheetView, ref frozenColumnHeader, ref inflateWidth);
                                            r.Height += extendHeight;
                                            r.Y -= extendTop;
                                            r.Inflate(inflateWidth, 0);
                                            if (deferInvalidate)
                                            {
                                                AddInvalidRect(ref deferredFooterRectangles, r);
                                            }
                                            else
                                            {
                                                this.spreadControl.Invalidate(r);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    Rectangle r = new Rectangle(endzInfo.Start, rowzInfo.Start, (tempzInfo.Start + tempzInfo.Width) - endzInfo.Start, (endVerticalZInfo.Start + endVerticalZInfo.Count) - rowzInfo.Start);
                                    r.Inflate(extLeft, extTop);
                                    int extendTop = 0;
                                    int extendHeight = 0;
                                    GetRowResizeBoundsCore(rowzInfo, endVerticalZInfo, ref extendTop, ref extendHeight, sheetView, ref frozenColumnHeader, ref inflateWidth);
                                    r.Height += extendHeight;
                                    r.Y -= extendTop;
                                    r.Inflate(inflateWidth, 0);
                                    if (deferInvalidate)
                                    {
                                        AddInvalidRect(ref deferredFooterRectangles, r);
                                    }
                                    else
                                    {
                                        this.spreadControl.Invalidate(r);
                                    }
                                    if (!frozenColumnHeader)
                                    {
                                        int spanOffset = 0;
                                        GetRowHeaderSpanOffset(sheetView, endVerticalZInfo.Origin, -1, ref spanOffset);
                                        if ((spanOffset != 0) && ((bandIndex + spanOffset) >= 0) && ((bandIndex + spanOffset) < verticalZInfo.Count))
                                        {
                                            BandRange spanRow = verticalZInfo[bandIndex + spanOffset];
                                            extendTop = 0;
                                            extendHeight = 0;
                                            r = new Rectangle(tempzInfo.Start, spanRow.Start, (endzInfo.Start + endzInfo.Width) - tempzInfo.Start, spanRow.Count);
                                            GetRowResizeBounds(spanRow, ref extendTop, ref extendHeight, sheetView, ref frozenColumnHeader, ref inflateWidth);
                                            r.Height += extendHeight;
                                            r.Y -= extendTop;
                                            r.Inflate(inflateWidth, 0);
                                            if (deferInvalidate)
                                            {
                                                AddInvalidRect(ref deferredFooterRectangles, r);
                                            }
                                            else
                                            {
                                                this.spreadControl.Invalidate(r);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // A merged header cell is repainted when its row side (Column) starts inside the
                // row range or contains the first row, and its column side (Row) lies within the
                // header column range. Its view coordinates are turned into a clamped Rectangle by
                // RectangleClamp.
                for (int j = 0; j < viewportCells.Count; j++)
                {
                    CellSpanInfo cell = viewportCells[j];
                    if (((row <= cell.Column) && (cell.Column < (row + rowCount))) || ((cell.Column <= row) && (row < (cell.Column + cell.ColumnCount))))
                    {
                        if ((column <= cell.Row) && (cell.Row < (column + columnCount)))
                        {
                            Rectangle bounds = RectangleClamp.CreateClampedRectangle(cell.ViewColumn, cell.ViewRow, cell.ViewColumnCount, cell.ViewRowCount);
                            if (deferInvalidate)
                            {
                                AddInvalidRect(ref deferredFooterRectangles, bounds);
                            }
                            else
                            {
                                this.spreadControl.Invalidate(bounds);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repaints the header cell at the current resize target, and only for worksheets. If a row
        /// target exists (index 0 or more), its row header is repainted. Otherwise, if there is a
        /// column target, its column header and column footer are repainted.
        /// </summary>
        internal void InvalidateHoveredHeader()
        {
            if (LayoutSuspended || isDisposing || viewportLayout == null)
                return;

            SheetView activeSheetView = GetSheetView();
            if ((activeSheetView != null) && activeSheetView.IsWorksheet)
            {
                int frozenSplitIndex = GetResizeTargetIndex(true, activeSheetView);
                if (frozenSplitIndex >= 0)
                {
                    InvalidateRowHeaderCells(frozenSplitIndex, -1, 1, -1);
                }
                else
                {
                    frozenSplitIndex = GetResizeTargetIndex(false, activeSheetView);
                    if (frozenSplitIndex >= 0)
                    {
                        InvalidateColumnHeaderCells(-1, frozenSplitIndex, -1, 1);
                        InvalidateColumnFooterCells(-1, frozenSplitIndex, -1, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Sets frozenColumnOffset to the distance from index to the column resize target when a
        /// column-header span at index also covers that target; otherwise the value is left
        /// unchanged. A negative rowHeaderColumnIndex checks every column header row, while a valid
        /// one checks just that row. A target of 0 or less is ignored. Example: index 3, target 5
        /// and a span over columns 2 to 6 give an offset of 2.
        /// </summary>
        private void GetColumnHeaderSpanOffset(SheetView sheetView, int index, int rowHeaderColumnIndex, ref int frozenColumnOffset)
        {
            CellRange spanCell = null;
            List<CellRange> spanCells = new List<CellRange>();
            if ((index < 0) || (index < sheetView.ColumnCount))
            {
                if (rowHeaderColumnIndex < 0)
                {
                    rowHeaderColumnIndex = 0;
                    while (rowHeaderColumnIndex < sheetView.ColumnHeaderRowCount)
                    {
                        spanCell = sheetView.GetColumnHeaderSpanCell(rowHeaderColumnIndex, index);
                        if (spanCell != null)
                        {
                            spanCells.Add(spanCell);
                        }
                        rowHeaderColumnIndex++;
                    }
                }
                else if (rowHeaderColumnIndex < sheetView.ColumnHeaderRowCount)
                {
                    spanCell = sheetView.GetColumnHeaderSpanCell(rowHeaderColumnIndex, index);
                    if (spanCell != null)
                    {
                        spanCells.Add(spanCell);
                    }
                }
            }
            int frozenColumnIndex = GetResizeTargetIndex(false, sheetView);
            if (spanCells.Count > 0 && frozenColumnIndex > 0)
            {
                foreach (CellRange item in spanCells)
                {
                    if (item.IntersectColumn(frozenColumnIndex))
                    {
                        frozenColumnOffset = frozenColumnIndex - index;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// This is the row counterpart of GetColumnHeaderSpanOffset. It scans row-header spans at
        /// row index, across every row-header column when rowHeaderColumnIndex is negative, and
        /// sets frozenRowOffset to the target minus index when one of them covers the row resize
        /// target. InvalidateRowHeaderCells uses this offset to pick an extra band to repaint.
        /// Example: index 8 and target 6 give an offset of -2.
        /// </summary>
        private void GetRowHeaderSpanOffset(SheetView sheetView, int index, int rowHeaderColumnIndex, ref int frozenRowOffset)
        {
            CellRange spanCell = null;
            List<CellRange> spanCells = new List<CellRange>();
            if ((index < 0) || (index < sheetView.RowCount))
            {
                if (rowHeaderColumnIndex < 0)
                {
                    rowHeaderColumnIndex = 0;
                    while (rowHeaderColumnIndex < sheetView.RowHeaderColumnCount)
                    {
                        spanCell = sheetView.GetRowHeaderSpanCell(index, rowHeaderColumnIndex);
                        if (spanCell != null)
                        {
                            spanCells.Add(spanCell);
                        }
                        rowHeaderColumnIndex++;
                    }
                }
                else if (rowHeaderColumnIndex < sheetView.RowHeaderColumnCount)
                {
                    spanCell = sheetView.GetRowHeaderSpanCell(index, rowHeaderColumnIndex);
                    if (spanCell != null)
                    {
                        spanCells.Add(spanCell);
                    }
                }
            }
            // A row resize target of 0 or less leaves frozenRowOffset as the caller set it.
            int frozenRowIndex = GetResizeTargetIndex(true, sheetView);
            if (spanCells.Count > 0 && frozenRowIndex > 0)
            {
                foreach (CellRange item in spanCells)
                {
                    if (item.IntersectRow(frozenRowIndex))
                    {
                        frozenRowOffset = frozenRowIndex - index;
                        return;
                    }
                }
            }
        }
    }
}
