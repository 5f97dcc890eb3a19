/*
 * Keeps the sheet-tab strip's LeftTab on visible sheets and keeps the active tab in view. It also
 * runs two 100 ms WinForms timers. The paint timer repaints the selection, active-cell and
 * formula-reference areas and steps an animated focus indicator. The scroll timer auto-scrolls row
 * and column viewports while the pointer is outside them during a drag, selection or resize, then
 * resumes that operation at the pointer. Mouse-down handlers start row or column resizing, raise
 * click events and select the whole sheet, using anchor and active-index fields that
 * ResetSelectionState clears. Calls to StartPaintTimer and StopPaintTimer must be paired because
 * they share a depth counter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// Scans forward from the sheet just right of LeftTab and returns the first visible sheet's
        /// index. If none is found it returns sheetViews.Count, so callers must range-check the
        /// result. Example: LeftTab 2, sheet 3 hidden, sheet 4 visible gives 4.
        /// </summary>
        private int FindNextVisibleTab()
        {
            int rangeStart = LeftTab + 1;
            for (; rangeStart < sheetViews.Count; rangeStart++)
            {
                if (IsSheetVisible(sheetViews[rangeStart]))
                {
                    break;
                }
            }
            return rangeStart;
        }

        /// <summary>
        /// Moves LeftTab only when a visible sheet exists to its right; otherwise LeftTab is left
        /// as it was.
        /// </summary>
        private void MoveLeftTabToNextVisible()
        {
            int i = FindNextVisibleTab();
            if (i < sheetViews.Count)
            {
                LeftTab = i;
            }
        }

        /// <summary>
        /// ScrollTabLeft runs first so that ActivateSheet reads the LeftTab value produced by that
        /// scroll.
        /// </summary>
        private void RefreshLeftTabPosition()
        {
            ScrollTabLeft();
            ActivateSheet(LeftTab);
        }

        /// <summary>
        /// Moves LeftTab so the active sheet's tab falls inside the strip. If the active sheet is
        /// left of LeftTab, LeftTab snaps to it. If it lies ItemBoundsCount or more indices to the
        /// right, the loop walks back from the active sheet counting only visible sheets until the
        /// strip's slot count is reached, and LeftTab goes just past that point. Example: 3 slots,
        /// LeftTab 0, active 5, all visible, no hidden-sheet buttons: the count reaches 3 at i = 3,
        /// so LeftTab becomes 4.
        /// </summary>
        internal void EnsureActiveSheetVisible()
        {
            TabStripLayout tabStrip = GetColumnHeaderPane();
            // Counts how many hidden-sheet navigation buttons the strip shows, 0 to 2. Each one
            // shifts the computed LeftTab one further right.
            int num = ((tabStrip.FindButton(TabStripButton.PrevHiddenSheet) != null) ? 1 : 0) + ((tabStrip.FindButton(TabStripButton.NextHiddenSheet) != null) ? 1 : 0);
            if (LeftTab > ActiveSheetIndex)
            {
                LeftTab = ActiveSheetIndex;
                return;
            }
            // This test uses the raw index distance, which includes hidden sheets. The loop below
            // counts only visible ones, so if it never reaches the slot count, LeftTab is not
            // changed.
            if (ActiveSheetIndex - LeftTab >= tabStrip.ItemBoundsCount)
            {
                int num2 = 0;
                for (int i = ActiveSheetIndex; i >= LeftTab; i--)
                {
                    if (IsSheetVisible(sheetViews[i]))
                    {
                        num2++;
                    }
                    if (num2 == tabStrip.ItemBoundsCount)
                    {
                        // Example: i = 3 with one hidden-sheet button gives LeftTab 3 + 1 + 1 = 5.
                        LeftTab = i + 1 + num;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Advances LeftTab first, so ComputeTabScrollTarget reads the strip after the move. It
        /// then activates the chosen sheet and scrolls the tabs to the new active sheet.
        /// </summary>
        private void ScrollToNextTab()
        {
            MoveLeftTabToNextVisible();
            ActivateSheet(ComputeTabScrollTarget());
            ScrollSheetTabsTo(ActiveSheetIndex);
        }

        /// <summary>
        /// Picks the sheet shown in the strip's last slot, or the second-to-last slot while
        /// IsScrolling is set. Example: 4 slots and not scrolling reads slot 3. With too few slots
        /// the index is negative, and the result falls back to the sheet after the active one, or 0
        /// when the active sheet is already last.
        /// </summary>
        private int ComputeTabScrollTarget()
        {
            int result = 0;
            TabStripLayout tabStrip = GetColumnHeaderPane();
            int num = (IsScrolling ? (tabStrip.ItemBoundsCount - 2) : (tabStrip.ItemBoundsCount - 1));
            if (num >= 0)
            {
                result = tabStrip.GetItemBounds(num).SheetIndex;
            }
            else if (ActiveSheetIndex < sheetViews.Count - 1)
            {
                result = ActiveSheetIndex + 1;
            }
            return result;
        }

        /// <summary>
        /// Sets LeftTab to the first visible sheet, and only when that differs from the current
        /// value. With no visible sheet, or an empty sheet list, LeftTab is left untouched.
        /// </summary>
        private void MoveLeftTabToFirstVisible()
        {
            int num = 0;
            for (; num < sheetViews.Count; num++)
            {
                if (IsSheetVisible(sheetViews[num]))
                {
                    break;
                }
            }
            if (num < sheetViews.Count && num != LeftTab)
            {
                LeftTab = num;
            }
        }

        /// <summary>
        /// setLeftTab true assigns LeftTab to the last visible sheet directly. False instead
        /// scrolls the strip to that sheet through ScrollSheetTabsTo. Nothing happens when no sheet
        /// is visible (-1) or when it already is LeftTab.
        /// </summary>
        private void SelectLastVisibleTab(bool setLeftTab = true)
        {
            int num = FindLastVisibleTab();
            if (num >= 0 && num != LeftTab)
            {
                if (setLeftTab)
                {
                    LeftTab = num;
                    return;
                }
                ScrollSheetTabsTo(num);
            }
        }

        /// <summary>
        /// Walks back from the last sheet. It returns -1 when the list is empty or every sheet is
        /// hidden.
        /// </summary>
        private int FindLastVisibleTab()
        {
            int num = sheetViews.Count - 1;
            for (; num >= 0; num--)
            {
                if (IsSheetVisible(sheetViews[num]))
                {
                    break;
                }
            }
            return num;
        }

        /// <summary>
        /// paintTimerDepth is incremented on every call, including when a timer already exists or
        /// drag-fill keeps one from being created. Only the first call with no timer and no active
        /// drag-fill starts one.
        /// </summary>
        protected void StartPaintTimer()
        {
            paintTimerDepth++;
            if (paintTimer == null && !IsDragFillActive)
            {
                paintTimer = new Timer();
                paintTimer.Interval = 100;
                paintTimer.Tick += OnPaintTimerTick;
                paintTimer.Start();
            }
        }

        /// <summary>
        /// Decrements the depth only while a timer exists, and tears the timer down once the depth
        /// reaches zero or below. Example: two starts then one stop leaves depth 1 and the timer
        /// running. Resetting _tipCounter restarts the animated focus position from 0 next time.
        /// </summary>
        protected void StopPaintTimer()
        {
            if (paintTimer != null)
            {
                paintTimerDepth--;
                if (paintTimerDepth > 0)
                {
                    return;
                }
                paintTimer.Stop();
                // The Tick handler is detached before the reference is dropped, so the stopped
                // timer no longer calls back into this view.
                paintTimer.Tick -= OnPaintTimerTick;
                paintTimer = null;
                _tipCounter = 0;
            }
        }

        /// <summary>
        /// Each tick repaints selection areas only when no drag-fill, resize, clipboard work, cell
        /// edit, drag or filter is in progress and the control is alive. isPainting blocks a nested
        /// tick while Update is painting synchronously.
        /// </summary>
        private void OnPaintTimerTick(object sender, EventArgs e)
        {
            if (spreadControl == null)
            {
                return;
            }
            if (!IsDragFillActive && !isResizing && !isClipboardBusy && !isEditingCell && !isDragging && !isFiltering && !spreadControl.IsDisposed && !isPainting)
            {
                isPainting = true;
                // _tipCounter counts the ticks that repainted. InvalidateSelectionRegions passes
                // it to an animated focus renderer as its position.
                _tipCounter++;
                InvalidateSelectionRegions();
                // Control.Update paints the just-invalidated area at once, rather than waiting for
                // the message queue.
                spreadControl.Update();
                isPainting = false;
            }
        }

        /// <summary>
        /// Gathers the screen areas of the fill grip, the active cell, the selected ranges and any
        /// formula references for every pane pair into one rectangle, then invalidates it once.
        /// Both pane indexes run from -1 through a count inclusive, so the panes at -1 and at the
        /// count are visited along with the ordinary ones. Pane pairs with no visible rows or
        /// columns are skipped.
        /// </summary>
        internal void InvalidateSelectionRegions()
        {
            try
            {
                BoundsHolder dirtyBounds = default(BoundsHolder);
                GridLayout layout = GetRowHeaderPane(true);
                SheetView sheetView = GetSheetView();
                // The union starts empty. UnionDirtyRect grows it, clipped through the current
                // pane indexes and paneRange passed by ref.
                dirtyBounds.Bounds3 = Rectangle.Empty;
                IFormulaEditor2 editor;
                int frozenRowCount = sheetView.FrozenRowCount;
                int frozenColumnCount = sheetView.FrozenColumnCount;
                PositionHolder rowPane = default(PositionHolder);
                // The outer index runs from -1 through layout.ColumnCount and is passed to
                // GetRowPane. The inner index runs from -1 through layout.RowCount and is passed
                // to GetColumnPane.
                for (rowPane.Position = -1; rowPane.Position <= layout.ColumnCount; rowPane.Position++)
                {
                    OffsetMetrics columnPane = default(OffsetMetrics);
                    RangeHolder paneRange = default(RangeHolder);
                    for (columnPane.Size = -1; columnPane.Size <= layout.RowCount; columnPane.Size++)
                    {
                        SegmentList rowSegments = GetRowPane(rowPane.Position, true);
                        AxisBandList columnBands = GetColumnPane(columnPane.Size, true);
                        if (rowSegments == null || rowSegments.Count == 0 || columnBands == null || columnBands.Count == 0)
                        {
                            continue;
                        }
                        // First and last row and column indexes currently laid out in this pane
                        // pair, which together form the pane's visible cell range.
                        int num = ((columnBands != null && columnBands.Count > 0) ? columnBands[0].Index : 0);
                        int num2 = ((columnBands != null && columnBands.Count > 0) ? columnBands[columnBands.Count - 1].Index : 0);
                        int num3 = ((rowSegments != null && rowSegments.Count > 0) ? rowSegments[0].Index : 0);
                        int num4 = ((rowSegments != null && rowSegments.Count > 0) ? rowSegments[rowSegments.Count - 1].Index : 0);
                        // In column pane 0 the range starts one visible column before the first
                        // one shown. Example: first shown column 5 becomes 4, or an earlier column
                        // if 4 is hidden.
                        if (columnPane.Size == 0 && num > 0)
                        {
                            num = FindVisibleColumnBackward(--num, false, false);
                        }
                        if (rowPane.Position == 0 && num3 > 0)
                        {
                            num3 = FindVisibleRowBackward(--num3, false);
                        }
                        // In the -1 row pane with frozen rows, the range is stretched down to the
                        // next visible row, unless it already ends on the sheet's last row. The -1
                        // column pane below gets the same treatment with frozen columns.
                        if (rowPane.Position == -1 && frozenRowCount > 0 && num4 < sheetView.RowCount - 1)
                        {
                            num4 = FindVisibleRowForward(++num4, false);
                        }
                        if (columnPane.Size == -1 && frozenColumnCount > 0 && num2 < sheetView.ColumnCount - 1)
                        {
                            num2 = GetVisibleColumnIndex(++num2, false, false);
                        }
                        // CellRange takes row, column, row count, column count. Example: rows
                        // 3..10 and columns 2..6 give (3, 2, 8, 5).
                        paneRange.Range = new CellRange(num3, num, num4 - num3 + 1, num2 - num + 1);
                        UnionDirtyRect(GetGripRange(false), false, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                        // The active cell is marked as a 1x1 range. If it overlaps a merged cell,
                        // the whole merged area is used so all of it is repainted.
                        CellRange range = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
                        GrapeCity.Spreadsheet.Reference merged = ((GrapeCity.Spreadsheet.LayoutManager)sheetView.Worksheet.Layout).FindOverlapMergedCell(range.Row, range.Column, range.Row2, range.Column2);
                        if (!merged.IsEmpty())
                        {
                            range = new CellRange(merged);
                        }
                        UnionDirtyRect(range, false, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                        // When SelectedRanges exists, each range is added and the formula-editor
                        // and default-selection paths are not used.
                        if (sheetView.SelectedRanges != null)
                        {
                            for (int j = 0; j < sheetView.SelectedRanges.Length; j++)
                            {
                                range = sheetView.SelectedRanges[j];
                                UnionDirtyRect(range, true, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                            }
                        }
                        else
                        {
                            // Without a modeless form showing, nothing more is collected for this
                            // pane pair.
                            if (!IsModelessFormShowing)
                            {
                                continue;
                            }
                            editor = ActiveCellEditor;
                            // A formula reference on this sheet contributes its ranges only when
                            // editor.RemoveReference returns true for it. The editor's
                            // ActiveReference is then added unless it is empty.
                            if (editor != null && editor.References != null && editor.References.Length != 0)
                            {
                                FormulaReference[] references = editor.References;
                                for (int m = 0; m < references.Length; m++)
                                {
                                    FormulaReference reference = references[m];
                                    if (reference.IsOnSheet(sheetView) && editor.RemoveReference(reference))
                                    {
                                        CellRange[] array = reference.GetRanges(Owner);
                                        if (array != null && array.Length != 0)
                                        {
                                            CellRange[] array2 = array;
                                            foreach (CellRange cellRange in array2)
                                            {
                                                UnionDirtyRect(cellRange, true, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                                            }
                                        }
                                    }
                                }
                                range = new CellRange(editor.ActiveReference);
                                if (!range.IsEmpty())
                                {
                                    UnionDirtyRect(range, true, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                                }
                            }
                            else
                            {
                                // With no formula references, the default selection model's ranges
                                // are used; a null or empty model adds nothing.
                                if (defaultSelectionModel == null || defaultSelectionModel.Count == 0)
                                {
                                    continue;
                                }
                                foreach (CellRange item in defaultSelectionModel)
                                {
                                    UnionDirtyRect(item, true, ref dirtyBounds, ref rowPane, ref columnPane, ref paneRange);
                                }
                            }
                        }
                    }
                }
                // An animated focus renderer receives the tick count as its position, so it
                // advances once per repainting tick.
                if (FocusRenderer is IAnimatedFocusIndicatorRenderer)
                {
                    ((IAnimatedFocusIndicatorRenderer)FocusRenderer).Position = _tipCounter;
                }
                // Invalidate is called only when at least one area was collected.
                if (!dirtyBounds.Bounds3.IsEmpty)
                {
                    Owner.Invalidate(dirtyBounds.Bounds3);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Only creates a timer when none exists. The four resize-redirect flags are cleared so a
        /// new session picks panes from the active operation alone.
        /// </summary>
        protected void StartScrollTimer()
        {
            if (scrollTimer == null)
            {
                allowFrozenRowResize = false;
                allowFrozenColumnResize = false;
                allowTrailingRowResize = false;
                allowTrailingColumnResize = false;
                scrollTimer = new Timer();
                scrollTimer.Interval = 100;
                scrollTimer.Tick += OnScrollTimerTick;
                scrollTimer.Start();
            }
        }

        /// <summary>
        /// Also clears the redirect flags, so a later session does not inherit a forced pane. Does
        /// nothing when no timer is running.
        /// </summary>
        protected internal void StopScrollTimer()
        {
            if (scrollTimer != null)
            {
                scrollTimer.Stop();
                scrollTimer.Tick -= OnScrollTimerTick;
                scrollTimer = null;
                allowFrozenRowResize = false;
                allowFrozenColumnResize = false;
                allowTrailingRowResize = false;
                allowTrailingColumnResize = false;
            }
        }

        /// <summary>
        /// Each tick reads the pointer in client coordinates. Rows are scrolled first, then
        /// columns, for whichever drag, selection or resize operation is active, and the step
        /// doubles with distance beyond the viewport. That operation is then continued at the
        /// pointer so it follows the new view. A SheetAutoScrolling handler returning true stops
        /// the timer.
        /// </summary>
        private void OnScrollTimerTick(object sender, EventArgs e)
        {
            // While a chart has focus the tick does nothing, but the timer keeps running.
            if (spreadControl != null && spreadControl.ActiveWindowlessObject != null && IsChartFocused(spreadControl.ActiveWindowlessObject))
            {
                return;
            }
            // num and num2 keep the row and column panes chosen below, defaulting to -1. They are
            // passed to HandleMouseMove on the pointer-busy path.
            int num = -1;
            int num2 = -1;
            try
            {
                SheetView sheetView = GetSheetView();
                if (sheetView == null || spreadControl == null || spreadControl.Disposing)
                {
                    return;
                }
                Point point = spreadControl.PointToClient(Control.MousePosition);
                int num3;
                // Scroll bar thickness sets how many pixels of overshoot one doubling of the
                // scroll step takes.
                int d5 = GetHorizontalScrollBarHeight();
                int d6 = GetVerticalScrollBarWidth();
                if (isRowSelecting2 || IsLayoutSuspended || isDragDropping || IsDragFilling || isTableResizing || IsDragFilling2 || isDragging2 || isFormulaActive || hasActiveRangeSelection || IsCornerDragging || IsCellDragging || IsPointerBusy)
                {
                    // Chooses the row viewport. A set allowFrozenRowResize forces pane 0 and
                    // allowTrailingRowResize forces the last viewport. Otherwise the pane stored
                    // by the first active operation in this order is used, and -1 if none.
                    int num4 = (allowFrozenRowResize ? 0 : (allowTrailingRowResize ? (GetRowViewportCount() - 1) : (isRowSelecting2 ? selectingRowPane : (IsLayoutSuspended ? cellSelectingRowPane : (isDragDropping ? dragDroppingRowPane : (IsDragFilling ? DragAnchorRow : (IsDragFilling2 ? pressedRegion : ((isDragging2 || isFormulaActive || hasActiveRangeSelection || IsCornerDragging || IsCellDragging) ? ActiveRowPane : ((IsPointerBusy) ? GetActiveViewportInfo().ActiveRowPane : ((isTableResizing) ? TableResizeStartRow : (-1)))))))))));
                    num = num4;
                    int viewportY = GetViewportY(num4);
                    int viewportHeight = GetViewportHeight(num4, true);
                    // When the pointer is below the -1 pane, the flag is set so later ticks use
                    // pane 0. When it is above the pane numbered GetRowViewportCount(), later
                    // ticks use the last viewport instead.
                    if (num4 == -1 && viewportY + viewportHeight <= point.Y)
                    {
                        allowFrozenRowResize = true;
                    }
                    else if (num4 == GetRowViewportCount() && point.Y < viewportY)
                    {
                        allowTrailingRowResize = true;
                    }
                    // The scroll step is skipped while isRowSelecting or isCellSelecting is set,
                    // though the pane choice and flags above are still updated.
                    if (!isRowSelecting && !isCellSelecting)
                    {
                        int viewportTopRow = GetViewportTopRow(num4);
                        if (point.Y < viewportY)
                        {
                            // Step = 2 to the power of overshoot/bar height, capped at 256.
                            // Example: bar height 17 and pointer 40 px above gives 40/17 = 2, so 4
                            // rows.
                            num3 = 1 << Math.Min(8, (viewportY - point.Y) / d5);
                            int num5 = FindVisibleRowBackward(Math.Max(viewportTopRow - num3, 0), false);
                            // Listeners receive the old and new top rows, with -1 and -2 in the
                            // column slots. Returning true cancels this scroll and stops the
                            // timer.
                            if (spreadControl.RaiseSheetAutoScrolling(viewportTopRow, -1, num5, -1, num4, -2))
                            {
                                StopScrollTimer();
                                return;
                            }
                            SetViewportTopRow(num4, Math.Max(0, num5), false);
                        }
                        else if (viewportY + viewportHeight <= point.Y)
                        {
                            num3 = 1 << Math.Min(8, (point.Y - (viewportY + viewportHeight)) / d5);
                            // The new top row is clamped to the last row before the search for the
                            // next visible row, and clamped again when applied.
                            int num6 = FindVisibleRowForward(Math.Min(viewportTopRow + num3, sheetView.RowCount - 1), false);
                            if (spreadControl.RaiseSheetAutoScrolling(viewportTopRow, -1, num6, -1, num4, -2))
                            {
                                StopScrollTimer();
                                return;
                            }
                            SetViewportTopRow(num4, Math.Min(num6, sheetView.RowCount - 1), false);
                        }
                    }
                }
                // The column side uses IsNoteVisible where the row side uses IsDragFilling2, and
                // its pane list comes from different fields.
                if (isColumnSelecting || IsLayoutSuspended || isDragDropping || IsDragFilling || isTableResizing || IsNoteVisible || isDragging2 || isFormulaActive || hasActiveRangeSelection || IsCornerDragging || IsCellDragging || IsPointerBusy)
                {
                    int num7 = (allowFrozenColumnResize ? 0 : (allowTrailingColumnResize ? (GetColumnViewportCount() - 1) : (isColumnSelecting ? selectingColumnPane : (IsLayoutSuspended ? cellSelectingColumnPane : (isDragDropping ? cachedRowOffset : (IsDragFilling ? DragAnchorColumn : (IsNoteVisible ? MouseDownViewport : ((isDragging2 || isFormulaActive || hasActiveRangeSelection || IsCornerDragging || IsCellDragging) ? formulaPressColumnPane : ((IsPointerBusy) ? GetActiveViewportInfo().ActiveColumnPane : ((isTableResizing) ? TableResizeStartColumn : (-1)))))))))));
                    num2 = num7;
                    int viewportX = GetViewportX(num7);
                    int viewportWidth = GetViewportWidth(num7, true);
                    // In right-to-left layout the screen sides swap. The pointer past the -1
                    // pane's left edge sets allowFrozenColumnResize, and past the trailing pane's
                    // right edge sets allowTrailingColumnResize.
                    bool flag = IsRightToLeft();
                    if ((num7 == -1) && (flag ? (point.X < viewportX) : (viewportX + viewportWidth <= point.X)))
                    {
                        allowFrozenColumnResize = true;
                    }
                    if (num7 == GetColumnViewportCount() && (flag ? (viewportX + viewportWidth <= point.X) : (point.X < viewportX)))
                    {
                        allowTrailingColumnResize = true;
                    }
                    if (!columnScrollLocked && !isCellSelecting)
                    {
                        int viewportLeftColumn = GetViewportLeftColumn(num7);
                        if (point.X < viewportX)
                        {
                            num3 = 1 << Math.Min(8, (viewportX - point.X) / d6);
                            // Both candidates are computed and the layout direction picks one.
                            // Example: left column 10 and step 4: left-to-right searches back from
                            // 6, right-to-left searches forward from 14 clamped to the last
                            // column.
                            int v8 = Math.Max(0, GetViewportLeftColumn(num7) - num3);
                            int num8 = Math.Min(GetViewportLeftColumn(num7) + num3, sheetView.ColumnCount - 1);
                            int num9 = (flag ? Math.Min(GetVisibleColumnIndex(num8, false, false), sheetView.ColumnCount - 1) : Math.Max(0, FindVisibleColumnBackward(v8, false, false)));
                            // As on the row side, a true return from listeners stops the timer.
                            // Here -1 and -2 fill the row slots.
                            if (spreadControl.RaiseSheetAutoScrolling(-1, viewportLeftColumn, -1, num9, -2, num7))
                            {
                                StopScrollTimer();
                                return;
                            }
                            SetViewportLeftColumn(num7, num9, false);
                        }
                        else if (viewportX + viewportWidth <= point.X)
                        {
                            // Past the right edge, left-to-right moves the left column forward by
                            // the step and right-to-left moves it back.
                            num3 = 1 << Math.Min(8, (point.X - (viewportX + viewportWidth)) / d6);
                            int v9 = Math.Max(0, GetViewportLeftColumn(num7) - num3);
                            int num10 = Math.Min(GetViewportLeftColumn(num7) + num3, sheetView.ColumnCount - 1);
                            int num11 = (flag ? Math.Max(0, FindVisibleColumnBackward(v9, false, false)) : Math.Min(GetVisibleColumnIndex(num10, false, false), sheetView.ColumnCount - 1));
                            if (spreadControl.RaiseSheetAutoScrolling(-1, viewportLeftColumn, -1, num11, -2, num7))
                            {
                                StopScrollTimer();
                                return;
                            }
                            SetViewportLeftColumn(num7, num11, false);
                        }
                    }
                }
                // After scrolling, only the first active operation in this else-if chain is
                // continued at the pointer. This order differs from the pane-selection order
                // above.
                if (isDragging2)
                {
                    ContinueFormulaCellRangeResizing(point.X, point.Y);
                }
                else if (isFormulaActive)
                {
                    ContinueFormulaCellRangeMoving(point.X, point.Y);
                }
                else if (hasActiveRangeSelection)
                {
                    BeginPointerSelection(point.X, point.Y);
                }
                else if (IsCornerDragging)
                {
                    ResizeIndicator(point.X, point.Y);
                }
                else if (IsCellDragging)
                {
                    MoveIndicator(point.X, point.Y);
                }
                else if (isRowSelecting2)
                {
                    UpdateSelectionForScroll(point.X, point.Y);
                }
                else if (isColumnSelecting)
                {
                    ContinueColumnSelecting(point.X, point.Y);
                }
                else if (IsLayoutSuspended)
                {
                    ContinueCellSelecting(point.X, point.Y);
                }
                else if (isDragDropping)
                {
                    ContinueDragDropping(point.X, point.Y);
                }
                else if (IsDragFilling)
                {
                    ContinueDragFilling(point.X, point.Y);
                }
                else if (isTableResizing)
                {
                    ContinueTableResizing(point.X, point.Y);
                }
                else if (IsPointerBusy)
                {
                    // The note-visibility flag is saved and restored around HandleMouseMove, so
                    // that call cannot leave it changed.
                    bool cq = spreadControl.isNoteVisible;
                    int rowOrFillHandle = GetRowViewportIndexAt(point.Y);
                    int columnOrFillHandle = GetColumnViewportIndexAt(point.X);
                    // A synthetic move event carries the live button state, zero clicks and no
                    // wheel delta, together with the panes chosen above.
                    HandleMouseMove(num, num2, new MouseEventArgs(Control.MouseButtons, 0, point.X, point.Y, 0));
                    spreadControl.isNoteVisible = cq;
                }
                else if (isButtonActive)
                {
                    // While a tab-strip button is held, each tick repeats that button's action.
                    OnTabButtonRepeat();
                }
            }
            catch (ObjectDisposedException)
            {
                StopScrollTimer();
            }
        }

        /// <summary>
        /// Hit-test tolerances for resize handles are the skin's resize sizes.
        /// </summary>
        private int HitTestWidth => RESIZE_WIDTH;

        private int HitTestHeight => RESIZE_HEIGHT;

        /// <summary>
        /// Without a control this falls back to 3 pixels; otherwise it is the active skin's value.
        /// </summary>
        private int RESIZE_HEIGHT
        {
            get
            {
                if (spreadControl == null)
                {
                    return 3;
                }
                return spreadControl.ActiveSkin.ResizeHitHeight;
            }
        }

        private int RESIZE_WIDTH
        {
            get
            {
                if (spreadControl == null)
                {
                    return 3;
                }
                return spreadControl.ActiveSkin.ResizeHitWidth;
            }
        }

        /// <summary>
        /// Backed by ParentView. On a change, drag-fill origins are cleared and the outgoing view's
        /// drag state is reset before the assignment, because the getter returns the old view only
        /// until then. The fill range is then committed and the IME mode recomputed and applied.
        /// </summary>
        internal SpreadView activeSpreadView
        {
            get
            {
                return this.ParentView;
            }
            set
            {
                if (this.ParentView != value)
                {
                    if (this.spreadControl != null)
                    {
                        this.spreadControl.ClearDragFillOrigins();
                    }
                    if (this.activeSpreadView != null)
                    {
                        this.activeSpreadView.ResetDragState();
                    }
                    this.ParentView = value;
                    if (this.spreadControl != null)
                    {
                        this.spreadControl.CommitDragFillRange();
                    }
                    this.SetAutoImeMode();
                    this.ApplyImeMode();
                }
            }
        }

        /// <summary>
        /// Bails out with no sheet or control, or when HasDefaultStyle is set. Otherwise it ends
        /// shape editing and clears selection state, keeping the anchor unless
        /// EffectiveAllowEditOverflow is set. It then tries, in order: a zero-height first row
        /// resize, a row or column resize handle, and finally click events plus whole-sheet
        /// selection.
        /// </summary>
        private void HandleLeftMouseDown(MouseEventArgs a)
        {
            bool flag = false;
            SheetView sheetView = GetSheetView();
            if (sheetView == null || spreadControl == null || sheetView.HasDefaultStyle)
            {
                return;
            }
            EndShapeEditing();
            ResetSelectionState(!EffectiveAllowEditOverflow);
            // Row resizing is allowed by the legacy Protect behavior, designer mode or FormatRows,
            // and column resizing likewise with FormatColumns. Selection needs the Protect
            // behavior, or both the unlocked-cell and locked-cell selection locks allowed.
            bool flag2 = (sheetView.Worksheet.Settings.Behaviors & LegacyBehaviors.Protect) != 0;
            bool flag3 = flag2 || spreadControl.HasDesignerBehavior || IsEditAllowed(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatRows);
            bool flag4 = flag2 || spreadControl.HasDesignerBehavior || IsEditAllowed(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns);
            bool flag5 = flag2 || IsEditAllowed(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectUnlockedCells) && IsEditAllowed(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectLockedCells);
            if (Parent != null && a.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Finds the first visible row that has height or can be resized. If it has height
                // the loop stops. If it is zero-height but sizeable, a resize handle under the
                // pointer in pane 0 starts a row resize. The loop examines at most one such row.
                for (int i = 0; i < sheetView.RowCount; i++)
                {
                    if (!sheetView.GetRowVisible(i) || (sheetView.GetRowHeight(i) == 0f && !sheetView.GetRowSizeable(i)))
                    {
                        continue;
                    }
                    if (sheetView.GetRowHeight(i) != 0f)
                    {
                        break;
                    }
                    SheetSegment segment = FindRowResizeAt(0, a.Y);
                    if ((segment != null) && flag3)
                    {
                        StartRowResizing(0, segment.Index, a.Y);
                        return;
                    }
                    break;
                }
            }
            // Row handles take precedence over column handles. On a handle, a button other than
            // left returns without acting, and the -2 pane argument is passed to the resize start.
            SheetSegment rowHandle = FindRowResizeHandle(a.Y);
            AxisBand columnHandle = FindColumnResizeHandle(a.X);
            if ((rowHandle != null) && flag3)
            {
                if (a.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
                StartRowResizing(-2, rowHandle.Index, a.Y);
            }
            else if ((columnHandle != null) && flag4)
            {
                if (a.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
                StartColumnResizing(-2, columnHandle.Index, a.X);
            }
            else if (flag5)
            {
                bool flag6 = false;
                // With AllowTableCorner, the event carries the row and column whose segment end
                // lies under the pointer, or -1 for each that has none. Otherwise it carries 0, 0.
                // A Clicks value of 0 raises neither event.
                if (sheetView.AllowTableCorner)
                {
                    SheetSegment rowSegment = GetRowSegmentEnd(a.Y);
                    AxisBand columnBand = GetColumnSegmentEnd(a.X);
                    int num = ((rowSegment != null) ? rowSegment.Index : (-1));
                    int num2 = ((columnBand != null) ? columnBand.Index : (-1));
                    if (a.Clicks > 1)
                    {
                        flag6 = spreadControl.RaiseCellDoubleClick(this, num, num2, a.X, a.Y, a.Button, true, true, false, num, num2);
                    }
                    else if (a.Clicks == 1)
                    {
                        flag6 = spreadControl.RaiseCellClick(this, num, num2, a.X, a.Y, a.Button, true, true, false, num, num2);
                    }
                }
                else if (a.Clicks > 1)
                {
                    flag6 = spreadControl.RaiseCellDoubleClick(this, 0, 0, a.X, a.Y, a.Button, true, true, false, 0, 0);
                }
                else if (a.Clicks == 1)
                {
                    flag6 = spreadControl.RaiseCellClick(this, 0, 0, a.X, a.Y, a.Button, true, true, false, 0, 0);
                }
                // A true return from the click handlers means they handled the click, and nothing
                // further happens. Non-left buttons also stop here.
                if (flag6 || a.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
                // With EffectiveAllowEditOverflow set, a click only gives the control focus and
                // never changes the selection.
                if (EffectiveAllowEditOverflow)
                {
                    if (!spreadControl.ContainsFocus)
                    {
                        spreadControl.Focus();
                    }
                    return;
                }
                // An active cell edit and then a filter-bar edit must both end successfully; if
                // either refuses, the click is abandoned.
                if (!StopCellEditing())
                {
                    return;
                }
                if (!StopFilterBarEditing())
                {
                    return;
                }
                int num3 = FindVisibleRowForward(0, false);
                int num4 = GetVisibleColumnIndex(0, false, false);
                // LeaveCell is raised only when all these conditions hold: the sheet is non-empty,
                // the active cell is not already the first visible cell, no modeless form shows,
                // the modifier is not exactly Shift, sheet selection is permitted, the mode is
                // Normal or ReadOnly, and visibility data is available. Handlers may cancel it or
                // redirect the target cell through num5 and num6.
                if (sheetView.RowCount > 0 && sheetView.ColumnCount > 0 && (sheetView.ActiveColumnIndex != num4 || sheetView.ActiveRowIndex != num3) && !IsModelessFormShowing && Control.ModifierKeys != System.Windows.Forms.Keys.Shift && (SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Sheet) == FarPoint.Win.Spread.SelectionBlockOptions.Sheet && (OperationMode == FarPoint.Win.Spread.OperationMode.Normal || OperationMode == FarPoint.Win.Spread.OperationMode.ReadOnly) && sheetView.IsColumnVisibleAvailable && sheetView.IsRowVisibleAvailable)
                {
                    int num5 = num3;
                    int num6 = num4;
                    flag = true;
                    flag6 = spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref num5, ref num6);
                    if (flag6)
                    {
                        return;
                    }
                    // If the handler redirected the target, cell selection starts at the
                    // redirected cell. EnterCell is raised at once and the whole-sheet selection
                    // is skipped.
                    if (num6 != num4 || num5 != num3)
                    {
                        StartCellSelecting(GetActiveRowPane(), GetActiveColumnPane(), num5, num6);
                        spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                        return;
                    }
                }
                SetActivePane(0, 0, true);
                IFormulaEditor2 editor = this.ActiveCellEditor;
                // With an editor whose caret is at the end, a pointer selection of the whole sheet
                // (-1, -1) starts. It is skipped only when a drawing layer exists, a modeless form
                // shows and the editor's selection unit is row or column.
                if (editor != null && editor.IsCaretAtEnd)
                {
                    if (!HasDrawingLayer || !IsModelessFormShowing || (editor.SelectionUnit != SelectionUnit.Row && editor.SelectionUnit != SelectionUnit.Column))
                    {
                        StartPointerSelection(0, 0, -1, -1);
                    }
                }
                else
                {
                    var operationMode = OperationMode;
                    // Only Normal and ReadOnly modes with sheet selection permitted change the
                    // selection here. Other modes leave both the selection and the active cell as
                    // they were.
                    if ((operationMode == FarPoint.Win.Spread.OperationMode.Normal || operationMode == FarPoint.Win.Spread.OperationMode.ReadOnly) && (SelectionBlockFlags & FarPoint.Win.Spread.SelectionBlockOptions.Sheet) == FarPoint.Win.Spread.SelectionBlockOptions.Sheet)
                    {
                        System.Windows.Forms.Keys modifierKeys = Control.ModifierKeys;
                        // Ctrl adds a whole-sheet range to the current selection, and no modifier
                        // replaces the selection with it. Any other modifier combination changes
                        // nothing. The selection model is touched only when no modeless form
                        // shows, or when the data model is INameSupport and parentView is null.
                        if (modifierKeys == System.Windows.Forms.Keys.Control)
                        {
                            if (!IsModelessFormShowing || (sheetView.DataModel is INameSupport && parentView == null))
                            {
                                bool flag8 = true;
                                // A model implementing INotifySelectionChanged reports whether the
                                // selection actually changed. Any other model is treated as
                                // changed, so SelectionChanged always fires with the last range.
                                if (sheetView.SelectionModel is INotifySelectionChanged)
                                {
                                    flag8 = ((INotifySelectionChanged)sheetView.SelectionModel).AddSelection(-1, -1, -1, -1);
                                }
                                else
                                {
                                    sheetView.SelectionModel.AddSelection(-1, -1, -1, -1);
                                }
                                if (flag8)
                                {
                                    Owner.RaiseSelectionChanged(this, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                                }
                            }
                            // The active cell moves to the first visible cell even when the
                            // selection model was left alone.
                            sheetView.SetActiveCell(num3, num4, false);
                        }
                        else if (modifierKeys == System.Windows.Forms.Keys.None)
                        {
                            if (!IsModelessFormShowing || (sheetView.DataModel is INameSupport && parentView == null))
                            {
                                bool flag7 = true;
                                if (sheetView.SelectionModel is INotifySelectionChanged)
                                {
                                    flag7 = ((INotifySelectionChanged)sheetView.SelectionModel).SetSelection(-1, -1, -1, -1);
                                }
                                else
                                {
                                    sheetView.SelectionModel.SetSelection(-1, -1, -1, -1);
                                }
                                if (flag7)
                                {
                                    Owner.RaiseSelectionChanged(this, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                                }
                            }
                            sheetView.SetActiveCell(num3, num4, false);
                        }
                    }
                }
                // EnterCell pairs with the earlier LeaveCell, and is raised only when that event
                // fired without a redirect.
                if (flag)
                {
                    spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                }
            }
            if (EffectiveAllowEditOverflow && !spreadControl.ContainsFocus)
            {
                spreadControl.Focus();
            }
        }

        /// <summary>
        /// Follows the same steps as the left-button handler, with four differences. FormatColumns
        /// alone gates both row and column resizing. Row handles come from FindRowResizeHandleAt
        /// with pane -3. The click events get different flag arguments, and the selection is never
        /// changed. Shape editing ends only for the right button.
        /// </summary>
        private void HandleRightMouseDown(MouseEventArgs a)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null || spreadControl == null)
            {
                return;
            }
            if (a.Button == System.Windows.Forms.MouseButtons.Right)
            {
                EndShapeEditing();
            }
            bool flag = (sheetView.Worksheet.Settings.Behaviors & LegacyBehaviors.Protect) != 0;
            bool flag2 = flag || spreadControl.HasDesignerBehavior || IsEditAllowed(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns);
            ResetSelectionState(!EffectiveAllowEditOverflow);
            if (Parent != null && a.Button == System.Windows.Forms.MouseButtons.Left)
            {
                for (int i = 0; i < sheetView.RowCount; i++)
                {
                    if (!sheetView.GetRowVisible(i) || (sheetView.GetRowHeight(i) == 0f && !sheetView.GetRowSizeable(i)))
                    {
                        continue;
                    }
                    if (sheetView.GetRowHeight(i) != 0f)
                    {
                        break;
                    }
                    SheetSegment segment = FindRowResizeAt(0, a.Y);
                    if ((segment != null) && flag2)
                    {
                        StartRowResizing(0, segment.Index, a.Y);
                        return;
                    }
                    break;
                }
            }
            SheetSegment rowHandle = FindRowResizeHandleAt(a.Y);
            AxisBand columnHandle = FindColumnResizeHandle(a.X);
            if ((rowHandle != null) && flag2)
            {
                if (a.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
                StartRowResizing(-3, rowHandle.Index, a.Y);
            }
            else if ((columnHandle != null) && flag2)
            {
                if (a.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
                StartColumnResizing(-2, columnHandle.Index, a.X);
            }
            else
            {
                bool flag3 = false;
                // Click results are used only to decide whether to return before the focus step;
                // the resize paths reach that step too.
                if (a.Clicks > 1)
                {
                    flag3 = spreadControl.RaiseCellDoubleClick(this, 0, 0, a.X, a.Y, a.Button, false, true, true, 0, 0);
                }
                else if (a.Clicks == 1)
                {
                    flag3 = spreadControl.RaiseCellClick(this, 0, 0, a.X, a.Y, a.Button, false, true, true, 0, 0);
                }
                if (flag3 || a.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
            }
            if (EffectiveAllowEditOverflow && !spreadControl.ContainsFocus)
            {
                spreadControl.Focus();
            }
        }

        /// <summary>
        /// Clears every selection field, including the anchor.
        /// </summary>
        private void ResetDragState()
        {
            ResetSelectionState(false);
        }

        /// <summary>
        /// Always resets the active row and column indexes to -1 and the two cached offsets to -2.
        /// Only when preserveAnchor is false does it also clear the anchor row and column, clear
        /// cachedSpanRow and set cachedSpanValid.
        /// </summary>
        internal void ResetSelectionState(bool preserveAnchor)
        {
            InvalidateHoveredHeader();
            this.activeRowIndex = -1;
            this.activeColumnIndex = -1;
            this.cachedColumnOffset = -2;
            this.cachedSpanStart = -2;
            if (!preserveAnchor)
            {
                this.anchorRow = -1;
                this.cachedSpanValid = true;
                this.anchorColumn = -1;
                this.cachedSpanRow = -1;
            }
        }

        /// <summary>
        /// A non-negative row clears the column-side anchor and active state first. The active row
        /// then follows the last selection when that selection spans whole rows (Column -1). A
        /// whole-sheet range gives -1, and a row inside the range gives its last row. Example: rows
        /// 4..7 and row 5 give 7. anchorRow is then set from the column argument.
        /// </summary>
        private void SetSelectionAnchor(SheetView sheet, int row, int column)
        {
            InvalidateHoveredHeader();
            if (row > -1)
            {
                this.cachedSpanValid = true;
                this.anchorColumn = -1;
                this.cachedSpanRow = -1;
                this.activeColumnIndex = -1;
                this.cachedColumnOffset = -2;
            }
            this.activeRowIndex = row;
            if (sheet != null && sheet.SelectionModel.Count > 0)
            {
                CellRange cellRange = sheet.SelectionModel[sheet.SelectionModel.Count - 1];
                if (cellRange != (CellRange)null && cellRange.Column == -1)
                {
                    if (cellRange.Row == -1)
                    {
                        this.activeRowIndex = -1;
                    }
                    else if (this.activeRowIndex >= cellRange.Row && this.activeRowIndex <= cellRange.Row + cellRange.RowCount - 1)
                    {
                        this.activeRowIndex = cellRange.Row + cellRange.RowCount - 1;
                    }
                }
            }
            this.anchorRow = column;
        }

        /// <summary>
        /// Reports whether the point given by the first two arguments (used as x and y) lies inside
        /// a row header's expand/collapse image. That needs child relations, an expandable row, and
        /// both HasNoSpans checks passing. When the header renderer is not a ColumnHeaderRenderer,
        /// the result stays at that precondition value without any hit test.
        /// </summary>
        private bool IsRowHeaderExpandHit(int rowViewport, int columnViewport, CellSpan columnHeaderRenderingDescriptor, SheetSegment rowHeaderRenderingDescriptor, AxisBand columnHeaderCellRenderingDescriptor, GridLine gridLine_0, GridLine gridLine_1)
        {
            SheetView sheetView = GetSheetView();
            int viewRow = rowHeaderRenderingDescriptor.Index;
            int headerColumn = columnHeaderCellRenderingDescriptor.Index;
            bool flag = sheetView.ChildRelationCount > 0 && sheetView.GetRowExpandable(viewRow) && HasNoSpans(sheetView.SpanModel, 0, 0, sheetView.RowCount, sheetView.ColumnCount, false) && HasNoSpans(sheetView.RowHeaderSpanModel, 0, 0, sheetView.RowCount, sheetView.RowHeaderColumnCount, false);
            if (flag)
            {
                int modelRowFromViewRow = sheetView.GetModelRowFromViewRow(viewRow);
                StyleInfo styleInfo = new StyleInfo();
                // The style is composed for the model row and header column, with the
                // alternating-row slot given by view row modulo AltRowCount. A missing renderer
                // falls back to the skin's row header renderer.
                sheetView.RowHeaderStyleModel.GetCompositeInfo(modelRowFromViewRow, headerColumn, viewRow % sheetView.RowHeaderStyleModel.AltRowCount, styleInfo);
                if (styleInfo.Renderer == null)
                {
                    styleInfo.Renderer = Owner.ActiveSkin.RowHeaderRenderer;
                }
                if (styleInfo.Renderer != null && styleInfo.Renderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)
                {
                    int x;
                    int y;
                    int width;
                    int height;
                    // A cell span's bounds are used when one is passed; otherwise the row segment
                    // and column band give them.
                    if (columnHeaderRenderingDescriptor != null)
                    {
                        x = columnHeaderRenderingDescriptor.X;
                        y = columnHeaderRenderingDescriptor.Y;
                        width = columnHeaderRenderingDescriptor.Width;
                        height = columnHeaderRenderingDescriptor.Height;
                    }
                    else
                    {
                        x = columnHeaderCellRenderingDescriptor.Start;
                        y = rowHeaderRenderingDescriptor.Origin;
                        width = columnHeaderCellRenderingDescriptor.Size;
                        height = rowHeaderRenderingDescriptor.Size;
                    }
                    // An AutoTextIndex of -1 or one past the header columns falls back to the last
                    // row-header data column. Only that column shows automatic row text when its
                    // stored value is null.
                    int num = sheetView.RowHeader.AutoTextIndex;
                    if (num == -1 || num >= sheetView.RowHeaderColumnCount)
                    {
                        num = sheetView.RowHeaderDataModel.ColumnCount - 1;
                    }
                    object text = sheetView.RowHeaderDataModel.GetValue(modelRowFromViewRow, headerColumn);
                    if (text == null && headerColumn == num)
                    {
                        text = sheetView.GetRowAutoText(viewRow);
                    }
                    IBorder border = styleInfo.Border;
                    int num2 = GetBorderInsetLeft(border, IsRightToLeft());
                    int num3 = GetBorderInsetRight(border, IsRightToLeft());
                    int num4 = GetBorderInsetTop(border);
                    int num5 = GetBorderInsetBottom(border);
                    Rectangle rc = GetCellBounds(sheetView, border, gridLine_0, gridLine_1, x, y, width, height);
                    int x2 = rc.X;
                    int y2 = rc.Y;
                    int width2 = rc.Width;
                    int height2 = rc.Height;
                    string text2 = "";
                    if (text != null)
                    {
                        text2 = text.ToString();
                    }
                    // A screen Graphics (window handle 0) is used only for measuring and is
                    // disposed at the end.
                    Graphics graphics = Graphics.FromHwnd((System.IntPtr)0);
                    FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer = (FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)styleInfo.Renderer;
                    Font font = styleInfo.Font ?? spreadControl.Font;
                    // At a zoom other than 1 the font is scaled for measuring. Only that scaled
                    // copy is disposed afterwards, leaving the style's or control's font alone.
                    if ((double)spreadControl.ZoomFactor != 1.0)
                    {
                        font = FontScaler.Scale(font, spreadControl.ZoomFactor);
                    }
                    // Image 2 is requested for a collapsed row and image 0 for an expanded one.
                    // The image is disposed after the hit test.
                    Image image = GetImage((!sheetView.IsRowExpanded(viewRow)) ? 2 : 0);
                    ButtonTextAlign buttonTextAlign = columnHeaderRenderer.TextAlign;
                    // In right-to-left layout, text-left/picture-right and text-right/picture-left
                    // swap, so the image box is measured on the mirrored side.
                    if (IsRightToLeft() && buttonTextAlign == ButtonTextAlign.TextLeftPictureRight)
                    {
                        buttonTextAlign = ButtonTextAlign.TextRightPictureLeft;
                    }
                    else if (IsRightToLeft() && buttonTextAlign == ButtonTextAlign.TextRightPictureLeft)
                    {
                        buttonTextAlign = ButtonTextAlign.TextLeftPictureRight;
                    }
                    Rectangle imageBox = columnHeaderRenderer.GetImageBox(graphics, new Rectangle(x2, y2, width2, height2), font, ToHorizontalAlignment(styleInfo.HorizontalAlignment), ToVerticalAlignment(styleInfo.VerticalAlignment), text2, buttonTextAlign, image, styleInfo.TextIndent);
                    if ((double)spreadControl.ZoomFactor != 1.0)
                    {
                        font.Dispose();
                    }
                    flag = imageBox.Contains(rowViewport, columnViewport);
                    if (image != null)
                    {
                        image.Dispose();
                    }
                    graphics.Dispose();
                }
            }
            return flag;
        }

        /// <summary>
        /// Returns false unless IsColumnDataRestricted or RuntimeAllowFlag is set. Row and column
        /// counts come from the data model, or its non-empty counts when it implements
        /// INonEmptyCells. The result is true when a set flag's count is below its limit: rows
        /// against rowHeaderAutoTextWidth, columns against columnHeaderAutoTextHeight. Example:
        /// RuntimeAllowFlag set, 10 non-empty rows and a limit of 20 give true.
        /// </summary>
        private bool HasOverflowCells(SheetView sheetView, int rowHeaderAutoTextWidth, int columnHeaderAutoTextHeight)
        {
            if (sheetView.IsColumnDataRestricted || sheetView.RuntimeAllowFlag)
            {
                int num = sheetView.DataModel.ColumnCount;
                int num2 = sheetView.DataModel.RowCount;
                if (sheetView.DataModel is INonEmptyCells)
                {
                    num = ((INonEmptyCells)sheetView.DataModel).NonEmptyColumnCount;
                    num2 = ((INonEmptyCells)sheetView.DataModel).NonEmptyRowCount;
                }
                if (sheetView.RuntimeAllowFlag && sheetView.IsColumnDataRestricted && num2 < rowHeaderAutoTextWidth && num < columnHeaderAutoTextHeight)
                {
                    return true;
                }
                if (sheetView.RuntimeAllowFlag && num2 < rowHeaderAutoTextWidth)
                {
                    return true;
                }
                if (sheetView.IsColumnDataRestricted && num < columnHeaderAutoTextHeight)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True unless Shift alone is held. With Shift, true only in SingleSelect, RowMode,
        /// MultiSelect or ExtendedSelect, so Shift in Normal or ReadOnly mode gives false.
        /// </summary>
        private bool IsMultiSelectAllowed()
        {
            return Control.ModifierKeys != System.Windows.Forms.Keys.Shift || OperationMode == FarPoint.Win.Spread.OperationMode.SingleSelect || OperationMode == FarPoint.Win.Spread.OperationMode.RowMode || OperationMode == FarPoint.Win.Spread.OperationMode.MultiSelect || OperationMode == FarPoint.Win.Spread.OperationMode.ExtendedSelect;
        }
    }
}
