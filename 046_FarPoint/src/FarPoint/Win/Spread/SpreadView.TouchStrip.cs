/*
 * Decides when the touch strip (a small popup menu for touch input) may open, and shows it. It
 * also handles mouse-down in the column-header area, applies filter and sort choices from an
 * auto-filter menu, keeps the formula bar and the in-cell editor in step, and repaints the cells
 * under formula references. The touch-strip flow runs in order: TryOpenTouchStrip or
 * UpdateTouchStripFiring sets ShouldFireTouchStripOpening, then RaiseTouchStripOpening lets the
 * owner cancel or show the strip. The shared spreadControl.touchStripPending flag is set each time
 * a strip is shown or cancelled, and is consumed by the next preparation. formulaEditorDisabled
 * stops the two editors from echoing changes back to each other.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using GrapeCity.Spreadsheet;
    using FarPoint.Win;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.UndoRedo;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.CalcEngine;

    public partial class SpreadView
    {
        /// <summary>
        /// Returns false unless touch input is active and the given row (isRow true) or column
        /// (isRow false) passes the edge-selection test. Otherwise it returns PrepareTouchStrip's
        /// result, and only records an open state when the opening event should also fire.
        /// </summary>
        private bool TryOpenTouchStrip(int rowIndex, int columnIndex, int viewportIndex, bool isRow, bool isDragging)
        {
            if (IsTouchStatus)
            {
                if (IsEdgeSelectedTouch(isRow ? rowIndex : columnIndex, isRow))
                {
                    // PrepareTouchStrip may switch ShouldFireTouchStripOpening off, which clears
                    // touchStripOpenState, so the state is built only after this call.
                    bool prepared = PrepareTouchStrip(true);
                    if (prepared && ShouldFireTouchStripOpening)
                    {
                        // The values are stored exactly as assigned: the row index goes into
                        // ColumnIndex, the column index into Depth, and the viewport index into
                        // RowIndex. Code that reads touchStripOpenState must use this same
                        // mapping.
                        touchStripOpenState = new TouchStripOpenState();
                        touchStripOpenState.ColumnIndex = rowIndex;
                        touchStripOpenState.Depth = columnIndex;
                        touchStripOpenState.IsSelecting = isRow;
                        touchStripOpenState.IsDragging = isDragging;
                        touchStripOpenState.RowIndex = viewportIndex;
                    }
                    else
                    {
                        // Cleared explicitly because the property setter only clears the state
                        // when the flag changes, and the flag may already have been false.
                        touchStripOpenState = null;
                    }
                    return prepared;
                }
            }
            return false;
        }
        /// <summary>
        /// Maps an area to one of the control's strip instances. Any area with no case of its own,
        /// such as Note or ChildControl, falls back to the cell strip.
        /// </summary>
        private SpreadTouchStrip GetTouchStripForArea(TouchStripShowingArea area)
        {
            switch (area)
            {
                case TouchStripShowingArea.Cell:
                    {
                        return CellTouchStrip;
                    }
                case TouchStripShowingArea.Row:
                    {
                        return RowTouchStrip;
                    }
                case TouchStripShowingArea.Column:
                    {
                        return ColumnTouchStrip;
                    }
                case TouchStripShowingArea.Shape:
                    {
                        return ShapeTouchStrip;
                    }
                case TouchStripShowingArea.Chart:
                    {
                        return ChartTouchStrip;
                    }
                default:
                    {
                        return CellTouchStrip;
                    }
            }
        }
        /// <summary>
        /// A -1 row with a real column, for example (-1, 4), is a whole column, so it picks the
        /// Column strip. A real row with a -1 column is a whole row. Every other combination,
        /// including all -1, uses the Cell strip.
        /// </summary>
        private TouchStripShowingArea GetShowingAreaForRange(CellRange range)
        {
            if (range.Row == -1 && range.Column != -1)
            {
                return TouchStripShowingArea.Column;
            }
            else if (range.Row != -1 && range.Column == -1)
            {
                return TouchStripShowingArea.Row;
            }
            return TouchStripShowingArea.Cell;
        }
        /// <summary>
        /// Prepares without forcing, so whether the opening event fires depends on the pending flag
        /// left by the last show or cancel.
        /// </summary>
        private bool PrepareTouchStrip(bool keepSelection)
        {
            return UpdateTouchStripFiring(keepSelection, false);
        }
        /// <summary>
        /// Sets ShouldFireTouchStripOpening and returns whether the touch strip may proceed. With a
        /// pending strip and a whole-sheet selection, it drops the pending flag, stops firing and
        /// returns keepSelection. In every other case it returns true, and firing happens only when
        /// nothing was pending or forceFire is set.
        /// </summary>
        private bool UpdateTouchStripFiring(bool keepSelection, bool forceFire)
        {
            if (spreadControl.touchStripPending && IsSelectionCoveringAll())
            {
                spreadControl.touchStripPending = false;
                ShouldFireTouchStripOpening = false;
                if (!keepSelection)
                {
                    return false;
                }
                return true;
            }
            // ConsumeSuppressedTouchStrip clears a pending flag and reports false for it. So a tap
            // made while a strip was pending turns firing off once, and the next tap fires again.
            // forceFire overrides this, as for right-clicks in touch mode.
            if (!ConsumeSuppressedTouchStrip() && !forceFire)
            {
                ShouldFireTouchStripOpening = false;
            }
            else
            {
                ShouldFireTouchStripOpening = true;
            }
            return true;
        }
        /// <summary>
        /// Scans every range of the active sheet's selection model and reports whether any one
        /// contains the range whose four values are all -1. An empty selection returns false.
        /// </summary>
        private bool IsSelectionCoveringAll()
        {
            ISheetSelectionModel selectionModel = ((ISheetSelectionModel)(GetSheetView().SelectionModel));
            CellRange wholeSheet = new CellRange(-1, -1, -1, -1);
            foreach (CellRange range in selectionModel)
            {
                if (range.Contains(wholeSheet))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns false and resets the flag when a strip is pending. Returns true when nothing is
        /// pending, so the caller can fire the opening event.
        /// </summary>
        internal bool ConsumeSuppressedTouchStrip()
        {
            if (spreadControl.touchStripPending)
            {
                spreadControl.touchStripPending = false;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Backing value for whether the next touch-strip opening event should be raised. Turning
        /// it off also discards any recorded open state.
        /// </summary>
        private bool ShouldFireTouchStripOpening
        {
            get
            {
                return shouldFireOpening;
            }
            set
            {
                if (shouldFireOpening != value)
                {
                    shouldFireOpening = value;
                    if (!shouldFireOpening)
                    {
                        touchStripOpenState = null;
                    }
                }
            }
        }
        /// <summary>
        /// Raises the owner's opening event and returns true when the caller should keep the
        /// current selection. When the event is cancelled, a strip is not shown here, but the
        /// pending flag is still set if a strip exists. When it is not cancelled, Note and
        /// ChildControl areas return true without showing anything here. A strip is shown only when
        /// AutoClipboard is on and the sheet is in Normal operation mode.
        /// </summary>
        internal bool RaiseTouchStripOpening(Point location, TouchStripShowingArea area)
        {
            TouchStripOpeningEventArgs args = new TouchStripOpeningEventArgs(location.X, location.Y, area);
            Owner.RaiseTouchStripOpening(args);
            if (args.Cancel)
            {
                if (spreadControl.touchStrip != null)
                {
                    spreadControl.touchStripPending = true;
                }
                if (args.KeepSelection)
                {
                    return true;
                }
            }
            else
            {
                // These two areas are checked before the clipboard and mode tests, so they return
                // true even when AutoClipboard is off.
                if (args.Area == TouchStripShowingArea.Note || args.Area == TouchStripShowingArea.ChildControl)
                {
                    return true;
                }
                if (!spreadControl.AutoClipboard)
                {
                    return false;
                }
                SheetView sheet = GetSheetView();
                if (sheet != null && sheet.OperationModeInternal != OperationMode.Normal)
                {
                    return false;
                }
                // The handler may have changed args.Area, so the strip is chosen from the args and
                // not from the area passed in.
                SpreadTouchStrip strip = GetTouchStripForArea(args.Area);
                ShowTouchStripAt(location, strip);
                if (args.KeepSelection)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Places the strip 20 px toward the leading side and (height + 35) px above the touch
        /// point. For example, a touch at (100, 200) with a 40 px strip gives (80, 125), or (120,
        /// 125) in right-to-left layout. If that would start above the top of the screen holding
        /// the touch point, the strip moves to 35 px below the point, so the Y value becomes 235.
        /// </summary>
        private void ShowTouchStripAt(Point location, SpreadTouchStrip strip)
        {
            int offsetX = -20;
            int offsetY = -strip.Height - 35;
            if (spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                offsetX = 20;
            }
            Point showPoint = new Point(location.X + offsetX, location.Y + offsetY);
            strip.RightToLeft = spreadControl.RightToLeft;
            Point screenPoint = spreadControl.PointToScreen(showPoint);

            // Only the first screen whose bounds contain the touch point is checked. If no screen
            // contains it, the strip keeps its position above the point.
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains(spreadControl.PointToScreen(location)))
                {
                    if (screenPoint.Y >= screen.Bounds.Top)
                    {
                        break;
                    }
                    showPoint = new Point(showPoint.X, location.Y + 35);
                    break;
                }
            }
            strip.Show(spreadControl, showPoint);
            // Marks a strip as pending, so the next UpdateTouchStripFiring call sees it and
            // suppresses firing once.
            if (spreadControl.touchStrip != null)
            {
                spreadControl.touchStripPending = true;
            }
        }
        /// <summary>
        /// Unsubscribes itself so each menu reports its close only once. It repaints the cached
        /// area unless the menu closed because the user clicked inside that area, in which case
        /// cachedBounds is kept. The editor overlay is refreshed in every case.
        /// </summary>
        private void OnTouchStripDropDownClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            ContextMenuStrip menu = sender as ContextMenuStrip;
            if (menu != null)
            {
                menu.Closed -= new ToolStripDropDownClosedEventHandler(OnTouchStripDropDownClosed);
            }
            // The || chain stops at the first true test, so a null control or empty bounds never
            // reaches PointToClient. Those cases always fall through to the repaint and reset.
            if (e.CloseReason != ToolStripDropDownCloseReason.AppClicked || spreadControl == null ||
                cachedBounds == Rectangle.Empty || cachedBounds.Contains(spreadControl.PointToClient(Cursor.Position)) == false)
            {
                Invalidate(cachedBounds);
                cachedBounds = Rectangle.Empty;
            }

            UpdateEditorOverlay(GetSheetView(), true, false);
        }
        /// <summary>
        /// Unsubscribes first so a menu reports its change only once, then applies the chosen sort
        /// or filter. A null EventArgs applies nothing. The branches are tried in order: a table
        /// view or an undoable sheet filter, then an enhanced-mode sort, then a plain sheet
        /// auto-filter. Every path that applies a change ends by repainting all views of the sheet.
        /// </summary>
        private void OnAutoFilterMenuFilterChanged(object sender, EventArgs e)
        {
            AutoFilterMenu menu = sender as AutoFilterMenu;
            menu.FilterChanged -= new AutoFilterMenu.FilterChangedHandler(OnAutoFilterMenuFilterChanged);
            if (e != null)
            {
                SheetView sheet = GetSheetView();
                if (sheet == null || spreadControl == null)
                {
                    return;
                }

                GrapeCity.Spreadsheet.AutoFilter autoFilter = null;
                // autoFilter is assigned only when the earlier conditions hold, because && stops
                // at the first false test. hasSheetFilter therefore requires undo to be allowed,
                // no table view, no sort, and an auto-filter whose range row is not -1.
                bool hasSheetFilter = AllowUndoInternal && menu.tableView == null && !menu.isSorting &&
                    (autoFilter = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).AutoFilter) != null && autoFilter.Range.Row != -1;
                if (menu.tableView != null || hasSheetFilter)
                {
                    // hasSheetFilter is false whenever isSorting is true, so this sort path is
                    // only reached with a table view.
                    if (menu.isSorting)
                    {
                        if (AllowUndoInternal)
                        {
                            UndoManager.PerformUndoAction(new SortUndoAction(sheet, menu.tableView, menu.AutoSizeItems as GrapeCity.Spreadsheet.Sort));
                        }
                        else
                        {
                            menu.tableView.ApplySort(menu.AutoSizeItems as GrapeCity.Spreadsheet.Sort, null, true);
                        }
                    }
                    else if (AllowUndoInternal)
                    {
                        AutoFilterUndoAction filterAction;
                        if (hasSheetFilter)
                        {
                            // A sheet filter takes the menu's filter object directly. A table view
                            // filter below is first converted with
                            // FilterHelpers.ToSpreadFilterItem.
                            filterAction = new AutoFilterUndoAction(sheet, autoFilter.Range.Row, menu.ItemHeightScale, menu.AutoSizeItems as GrapeCity.Spreadsheet.Filter);
                        }
                        else
                        {
                            filterAction = new AutoFilterUndoAction(sheet, menu.tableView.DataRange.Row, menu.ItemHeightScale, FilterHelpers.ToSpreadFilterItem(sheet.Worksheet, menu.AutoSizeItems as GrapeCity.Spreadsheet.Filter));
                        }
                        UndoManager.PerformUndoAction(filterAction);
                    }
                    else
                    {
                        // Reached only with a table view, because hasSheetFilter needs undo to be
                        // allowed. Without undo, the filter is applied to the table directly.
                        menu.tableView.ApplyCustomFilter(menu.ItemHeightScale, FilterHelpers.ToSpreadFilterItem(sheet.Worksheet, menu.AutoSizeItems as GrapeCity.Spreadsheet.Filter));
                    }
                }
                else if (menu.enhancedMenuMode && menu.isSorting)
                {
                    // Uses the range stored on the menu, or asks the menu to compute one. If
                    // neither gives a range, nothing is sorted.
                    CellRange sortRange = menu.sortRange;
                    if (sortRange == (CellRange)null)
                    {
                        sortRange = menu.GetSortRange();
                    }
                    if (sortRange != (CellRange)null)
                    {
                        SortUndoAction2 sortAction = new SortUndoAction2(sheet, sortRange, menu.AutoSizeItems as GrapeCity.Spreadsheet.Sort, true);

                        if (AllowUndoInternal)
                        {
                            UndoManager.PerformUndoAction(sortAction);
                        }
                        else
                        {
                            // Without undo, the action runs directly by calling its own
                            // PerformUndoAction with no manager.
                            sortAction.PerformUndoAction(null);
                        }
                    }
                }
                else
                {
                    AutoFilterAdapter filterAdapter = (AutoFilterAdapter)(((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).AutoFilter);
                    if (filterAdapter != null && filterAdapter.Range.Row != -1)
                    {
                        // ItemHeightScale is used here as an absolute column. Subtracting the
                        // filter range's first column gives the column offset within the filter,
                        // so 5 - 2 gives 3.
                        int filterColumn = menu.ItemHeightScale - filterAdapter.Range.Column;
                        GrapeCity.Spreadsheet.Filter filter = menu.AutoSizeItems as GrapeCity.Spreadsheet.Filter;
                        // A missing filter means the user cleared the column's filter, and
                        // clearing is done only when a filter is active on it.
                        if (filter == null)
                        {
                            GrapeCity.Spreadsheet.AutoFilterColumn autoFilterColumn = filterAdapter[filterColumn];
                            if (autoFilterColumn.ActiveFilter != null)
                            {
                                filterAdapter.Clear(filterColumn, true, true, false);
                            }
                        }
                        else
                        {
                            // Points the filter item at this sheet before it is added, so the item
                            // refers to the correct sheet.
                            if (filter is IFilterItemProvider)
                                ((IFilterItemProvider)filter).FilterItem.SheetView = sheet;
                            filterAdapter.AddFilter(filterColumn, filter, true, true, false, false);
                        }

                        // Tells the workbook's UI manager, when it is a SpreadWinUIManager, that
                        // the filter state changed. This happens after both clearing and adding.
                        SpreadWinUIManager uiManager = ((GrapeCity.Spreadsheet.WorkbookBase)sheet.GetFirstOwnerSpread().Workbook).WorkbookSet.UIManager as SpreadWinUIManager;
                        if (uiManager != null)
                        {
                            GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs stateArgs = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
                            stateArgs.Filter = true;
                            uiManager.RaiseStateChanged(stateArgs);
                        }
                    }
                    else
                    {
                        // With no active sheet auto-filter, the filter is applied through an
                        // action with row -1. It goes through the undo manager when allowed, or
                        // runs directly otherwise.
                        AutoFilterUndoAction filterAction = new AutoFilterUndoAction(sheet, -1, menu.ItemHeightScale, FilterHelpers.ToSpreadFilterItem(sheet.Worksheet, menu.AutoSizeItems as GrapeCity.Spreadsheet.Filter));
                        if (AllowUndoInternal)
                        {
                            UndoManager.PerformUndoAction(filterAction);
                        }
                        else
                        {
                            filterAction.PerformAction(null);
                        }
                    }
                }

                sheet.UpdateSpreadViews();
            }
        }
        /// <summary>
        /// A null array is ignored. Each reference is repainted through RefreshRange.
        /// </summary>
        internal void RefreshRanges(FormulaReference[] references)
        {
            if (references == null)
            {
                return;
            }

            foreach (FormulaReference reference in references)
            {
                RefreshRange(reference);
            }
        }
        /// <summary>
        /// Expands one formula reference into cell ranges for the owner, then repaints each one
        /// with conversion to view coordinates. Null references and null range arrays are skipped.
        /// </summary>
        private void RefreshRange(FormulaReference reference)
        {
            if (reference != null)
            {
                CellRange[] ranges = reference.ToCellRanges(Owner);
                if (ranges != null)
                {
                    foreach (CellRange range in ranges)
                    {
                        InvalidateRangeCore(range.ToRangeReference(), true);
                    }
                }
            }
        }
        /// <summary>
        /// Handles a mouse press in the column-header area of one column viewport. It first
        /// hit-tests for a column resize edge in this pane, then for the left pane's edge, then for
        /// a row-header divider, and finally for a header cell, and acts on the first match. For a
        /// header cell it raises click events and then moves the active cell, selects columns, arms
        /// column dragging, or starts formula reference picking.
        /// </summary>
        private void HandleMouseDownInSheet(int columnViewportIndex, MouseEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null || spreadControl == null)
            {
                return;
            }
            if (e.Button == MouseButtons.Right)
            {
                // A right-click ends any shape editing before the hit tests run.
                CancelShapeEditing();
            }

            BandRange rowBand = FindRowResizePane(e.Y);
            ColumnSegment columnSegment = FindColumnPaneSegment(columnViewportIndex, e.X);
            CellSpanInfo spanInfo = GetColumnSpanRange(columnViewportIndex, e.X, e.Y);
            ColumnSegment resizeSegment = HitTestColumnResizeInPane(columnViewportIndex, e.X, IsTouchStatus);
            // The left pane's (index -1) resize edges are tested only when pressing in the first
            // column viewport.
            ColumnSegment leftResizeSegment = columnViewportIndex == 0 ? HitTestColumnResizeInPane(-1, e.X, IsTouchStatus) : null;

            // UpdateColumnHitRange may rewrite the segment, span and both resize hits by ref, so
            // later checks use the adjusted values.
            UpdateColumnHitRange(IsTouchStatus, resizeSegment != null ? resizeSegment : leftResizeSegment, sheet, columnViewportIndex, rowBand, ref columnSegment, ref spanInfo, ref resizeSegment, ref leftResizeSegment,
                false);

            // The row-header divider can only be hit from viewport -1 or 0. Resizing it starts
            // with the special viewport value -2 below.
            ColumnSegment rowDivision = columnViewportIndex == -1 || columnViewportIndex == 0 ? FindColumnResizeHandle(e.X) : null;

            bool handled = false;
            bool leaveCellRaised = false;
            bool formulaSelecting = false;
            if (EditModePermanentInternal && !spreadControl.ContainsFocus)
            {
                spreadControl.Focus();
            }
            InvalidateHoveredHeader();

            // For a single left click on a resize edge outside a span, the span at the edge gives
            // the row used when opening the touch strip.
            CellSpanInfo resizeSpan = spanInfo;
            if (resizeSpan == null && e.Button == MouseButtons.Left &&
                e.Clicks == 1 && rowBand != null)
            {
                if (resizeSegment != null)
                {
                    resizeSpan = GetColumnSpanSegment(columnViewportIndex, rowBand.Origin, resizeSegment.Index);
                }
                else if (leftResizeSegment != null)
                {
                    if (sheet.GetColumnSizeable(leftResizeSegment.Index))
                    {
                        resizeSpan = GetColumnSpanSegment(-1, rowBand.Origin, leftResizeSegment.Index);
                    }
                }
            }

            if (resizeSegment != null)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (e.Clicks == 1)
                    {
                        StartColumnResizing(columnViewportIndex, resizeSegment.Index, e.X);
                        // Resizing starts before the touch-strip check, and the press is fully
                        // handled here. If there is no row band, -1 is passed as the row.
                        TryOpenTouchStrip(rowBand != null ? rowBand.Origin : -1, resizeSpan != null ? resizeSpan.Row : resizeSegment.Index, columnViewportIndex, false, true);
                        return;
                    }
                    else if (e.Clicks == 2)
                    {
                        // A double-click on a resize edge auto-fits the column to the left of that
                        // edge.
                        ApplyColumnAutoFit(resizeSegment.Index);

                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    if (spreadControl != null)
                    {
                        if (IsTouchStatus && !spreadControl.GetRootWorkbook().EditModePermanentInternal)
                        {
                            // In touch mode a right-click on an edge does not open a context menu.
                            // It forces the strip's opening event to fire and stops here.
                            UpdateTouchStripFiring(true, true);
                            return;
                        }
                    }
                }

            }
            else if (leftResizeSegment != null && sheet.GetColumnSizeable(leftResizeSegment.Index))
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (e.Clicks == 1)
                    {
                        StartColumnResizing(-1, leftResizeSegment.Index, e.X);
                        TryOpenTouchStrip(rowBand != null ? rowBand.Origin : -1, resizeSpan != null ? resizeSpan.Row : leftResizeSegment.Index, -1, false, true);
                        return;
                    }
                    else if (e.Clicks == 2)
                    {
                        ApplyColumnAutoFit(leftResizeSegment.Index);
                    }
                }

                else if (e.Button == MouseButtons.Right)
                {
                    if (spreadControl != null)
                    {
                        if (IsTouchStatus && !(spreadControl.GetRootWorkbook().EditModePermanentInternal))
                        {
                            UpdateTouchStripFiring(true, true);
                            return;
                        }
                    }
                }
            }
            else if (rowDivision != null)
            {
                if (e.Button == MouseButtons.Left && e.Clicks == 1)
                {
                    StartColumnResizing(-2, rowDivision.Index, e.X);
                    return;
                }
            }

            else if (rowBand != null && columnSegment != null)
            {
                // A spanned header cell is addressed by the span's Level and Depth. Otherwise the
                // hit row band and column segment are used.
                int row;
                int column;
                if (spanInfo != null)
                {
                    row = spanInfo.Level;
                    column = spanInfo.Depth;
                }
                else
                {
                    row = rowBand.Origin;
                    column = columnSegment.Index;
                }

                // If the hit falls inside a footer span that starts on another row, the span's
                // top-left cell is used instead.
                CellRange footerSpan = sheet.ColumnFooterSpanModel.Find(row, column);
                if (footerSpan != (FarPoint.Win.Spread.Model.CellRange)null && footerSpan.Row != row)
                {
                    row = footerSpan.Row;
                    column = footerSpan.Column;
                }

                if (e.Clicks > 1)
                {
                    handled = spreadControl.RaiseCellDoubleClick(this, row, column, e.X, e.Y,
                        e.Button, false, false, true, rowBand.Origin, columnSegment.Index);
                }
                else if (e.Clicks == 1)
                {
                    handled = spreadControl.RaiseCellClick(this, row, column, e.X, e.Y,
                        e.Button, false, false, true, rowBand.Origin, columnSegment.Index);
                }
                // A click handler that marks the event handled stops all further processing. So
                // does a control that was released during the event.
                if (handled || spreadControl == null)
                {
                    return;
                }

                if (e.Button == MouseButtons.Left)
                {
                    // Cell editing is not stopped while the caret is in a formula reference,
                    // because the click is then picking a reference. A failed stop cancels the
                    // press.
                    if ((formulaEditor == null || formulaEditor.IsCaretInFormulaReference == false) && !StopCellEditing())
                    {
                        return;
                    }
                    if (!StopFilterBarEditing())
                    {
                        return;
                    }
                    int activeRow = FindVisibleRow(0, false);
                    // The touch strip is tried only on a single click with no permanent edit mode,
                    // no modeless form, and no formula reference picking. The short-circuit order
                    // makes sure TryOpenTouchStrip runs only when all of these hold.
                    bool touchStripOpened = (e.Clicks == 1 && EditModePermanentInternal == false &&
                        IsModelessFormShowing == false &&
                        (formulaEditor == null || formulaEditor.IsCaretInFormulaReference == false) &&
                        TryOpenTouchStrip(rowBand.Origin, columnSegment.Index, columnViewportIndex, false, true));
                    if (touchStripOpened == false)
                    {
                        CellRange paintedRange = GetPaintedColumnRange(sheet, row, column, true, columnSegment.Index);

                        column = paintedRange.Column;
                        if (sheet.RowCount > 0)
                        {
                            if (sheet.ActiveColumnIndex != column ||
                               sheet.ActiveRowIndex != activeRow)
                            {
                                if (formulaEditor == null || formulaEditor.IsCaretInFormulaReference == false)
                                {
                                    // LeaveCell is raised only for a plain single click (no Shift)
                                    // when whole-column selection blocks are allowed, in Normal or
                                    // ReadOnly mode. The handler can change activeRow and column
                                    // by ref, or cancel the press.
                                    if (IsModelessFormShowing == false && e.Clicks == 1 &&
                                        EditModePermanentInternal == false && Control.ModifierKeys != Keys.Shift &&
                                        (this.SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) ==
                                        SelectionBlockOptions.Columns)
                                    {
                                        if (this.OperationMode == OperationMode.Normal ||
                                            this.OperationMode == OperationMode.ReadOnly)
                                        {
                                            leaveCellRaised = true;
                                            handled = spreadControl.RaiseLeaveCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex, ref activeRow, ref column);
                                            if (handled)
                                                return;

                                        }
                                    }

                                }
                            }
                        }
                    }

                    SetActiveViewportInternal(0, columnViewportIndex, true);

                    if (e.Clicks == 1)
                    {
                        if (AllowColumnMoveInternal && sheet.OperationModeInternal != OperationMode.ReadOnly)
                        {
                            if (IsModelessFormShowing == false)
                            {
                                if (columnSpanSelectionEnabled)
                                {
                                    // With column span selection on, a column is armed for
                                    // dragging only in permanent edit mode or when it is already
                                    // selected.
                                    if (EditModePermanentInternal || sheet.SelectionModel.IsSelected(-1, column))
                                    {
                                        clickedViewColumn = column;
                                    }
                                }
                                else
                                {
                                    clickedViewColumn = column;
                                }
                                columnGroupAnchor = columnViewportIndex;
                                anchorX = e.X;
                                anchorY = e.Y;
                                // Stores the press point and its offset from the column's left
                                // edge, which a later drag uses to move the column.
                                dragOffsetX = e.X - columnSegment.Start;

                                if (!EditModePermanentInternal && !touchStripOpened)
                                {
                                    UpdateColumnSelection(columnViewportIndex, activeRow, column, row, true, columnSegment.Index);
                                }
                            }
                            else
                            {
                                Form modelessForm = FindModelessForm(null);
                                if (modelessForm != null)
                                {
                                    modelessForm.Activate();
                                }
                            }
                        }
                        else
                        {
                            if (!EditModePermanentInternal)
                            {
                                if (formulaEditor != null && formulaEditor.IsCaretInFormulaReference)
                                {
                                    // In row-unit formula picking with a modeless form open, a
                                    // header press is ignored.
                                    if (AllowInputingFormulas && IsModelessFormShowing &&
                                        formulaEditor.SelectionUnit2 == FarPoint.Win.Spread.Model.SelectionUnit.Row)
                                    {
                                        return;
                                    }
                                    formulaSelecting = true;

                                    StartFormulaMouseSelection(-1, columnViewportIndex, -1, column, IsTouchStatus ? columnSegment : null, null, IsTouchStatus ? spanInfo : null);
                                }
                                else if (touchStripOpened == false)
                                {
                                    UpdateColumnSelection(columnViewportIndex, activeRow, column, row, true, columnSegment.Index);
                                }
                            }
                        }

                        if (formulaSelecting == false)
                        {
                            // The anchor is not changed while formula picking, so the formula's
                            // reference selection is kept.
                            SetSelectionAnchor(sheet, columnSegment.Index, rowBand.Origin, false, false);
                        }

                        // EnterCell is raised only after a LeaveCell, and only when the target row
                        // and column are inside the sheet. It reports the sheet's active cell as
                        // it is after the selection changes.
                        if (leaveCellRaised && (0 <= activeRow && activeRow < sheet.RowCount && 0 <= column && column < sheet.ColumnCount))
                            spreadControl.RaiseEnterCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);

                    }
                }
                else if (e.Button == MouseButtons.Right && IsTouchStatus && !spreadControl.GetRootWorkbook().EditModePermanentInternal)
                {
                    UpdateTouchStripFiring(true, true);
                }
            }

        }

        /// <summary>
        /// Runs the cell's validation against the formula text box input and stores the outcome in
        /// validationCompleted and validationContext. It only acts when the first condition for the
        /// edit cell comes from a built-in data validation and no cell is being picked. Any
        /// exception is swallowed and leaves both fields as they were.
        /// </summary>
        internal void ValidateFormulaInput(FormulaTextBox textBox)
        {
            SheetView sheet = GetSheetView();
            if (sheet != null)
            {
                if (sheet.ValidationsInternal != null && textBox.isPickingCell == false)
                {
                    GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>.Condition[] conditions = ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>)sheet.ValidationsInternal).DumpConditions(editRow, editColumn, editRow, editColumn);
                    bool isBuiltIn = (conditions.Length > 0 && conditions[0].Container is GrapeCity.Spreadsheet.BuiltInDataValidation);
                    if (isBuiltIn)
                    {
                        try
                        {
                            int modelRow = sheet.GetModelRowFromViewRow(editRow);
                            int modelColumn = sheet.GetModelColumnFromViewColumn(editColumn);
                            // The old value comes from the view cell. The new value comes from the
                            // active editor when user formulas are not allowed, and otherwise from
                            // converting the text box text.
                            validationCompleted = sheet.ValidationsInternal.ValidateCell(modelRow, modelColumn, true,
                                ValidateReasons.CellValidating,
                                sheet.GetValue(editRow, editColumn), (AllowUserFormulasInternal == false)
                                ? GetEditorCellValue(activeEditor, editorControl, editRow, editColumn) : ConvertEditValue(textBox.Text), out validationContext,
                                GrapeCity.Spreadsheet.Win.DataValidationEnum.SpreadNative);

                        }
                        catch
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates the formula text box on leave and, when validation failed, shows the pending
        /// notifications below the edit cell. It then acts on the answer: Retry or No keeps focus,
        /// Yes commits, and Cancel reverts and restarts or cancels editing. Both validation fields
        /// are reset at the end on every path, so each pass starts fresh.
        /// </summary>
        internal void OnFormulaTextBoxValidating(object sender, CancelEventArgs e)
        {
            SheetView sheet = GetSheetView();
            if (sheet != null)
            {
                FormulaTextBox textBox = (FormulaTextBox)sender;
                if (e.Cancel == false)
                {
                    if (sheet.ValidationsInternal != null && sheet.ValidationsInternal.Count > 0 && textBox.isPickingCell == false)
                    {
                        // When a commit key was pressed, validation is not run again here, and the
                        // fields left by the earlier run are used.
                        if (!textBox.isCommitKeyPressed)
                        {
                            ValidateFormulaInput(textBox);
                        }

                        if (validationCompleted == false && validationContext != null)
                        {
                            Rectangle cellRect = GetCellRectangle(GetActiveRowViewportIndex(),
                                GetActiveColumnViewportIndex(), editRow, editColumn);
                            int cellWidth = cellRect.Width;
                            if (validationContext.pendingActions != null && validationContext.pendingActions.Count > 0)
                            {
                                ErrorStyledValidateAction errorAction;
                                DialogResult result;
                                // The popup is anchored at the cell's bottom-centre. For example,
                                // a cell spanning x 100 to 180 gives x = 180 - 80 / 2 = 140.
                                sheet.ValidationsInternal.ShowNotificationsCore(validationContext.pendingActions, Owner, new Point(cellRect.Right - cellWidth / 2, cellRect.Bottom), out errorAction, out result);
                                if (FormulaTextBox != null && errorAction != null)
                                {
                                    GrapeCity.Spreadsheet.DataValidationErrorStyle style = errorAction.errorStyle;
                                    bool isStop = style == GrapeCity.Spreadsheet.DataValidationErrorStyle.Stop;
                                    bool isPrompt = style == GrapeCity.Spreadsheet.DataValidationErrorStyle.Warning ||
                                        style == GrapeCity.Spreadsheet.DataValidationErrorStyle.Information;
                                    if (isStop && result == DialogResult.Retry)
                                    {
                                        validationContext.focusRetained = true;
                                        FormulaTextBox.Focus();
                                    }
                                    else if (isPrompt && result == DialogResult.Yes)
                                    {
                                        textBox.CommitEdit();
                                    }
                                    else if (isPrompt && result == DialogResult.No)
                                    {
                                        validationContext.focusRetained = true;
                                        textBox.Focus();
                                    }
                                    else if ((isStop || isPrompt) && result == DialogResult.Cancel)
                                    {
                                        validationContext.focusRetained = false;
                                        // Cancel discards the typed text and then begins editing
                                        // the same model cell again through IEditorHost, or
                                        // cancels the active editor if there is no host.
                                        textBox.SendEscape();
                                        IEditorHost editorHost = editorControl as IEditorHost;
                                        if (editorHost != null)
                                        {
                                            editorHost.BeginEdit(sheet.Worksheet, EditingRowModelIndex, EditingColumnModelIndex);
                                        }
                                        else if (activeEditor != null)
                                        {
                                            activeEditor.CancelEditing();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reset on every path, including an early cancel or a missing sheet, so later passes
            // do not see a stale result.
            validationCompleted = true;
            validationContext = null;
        }

        /// <summary>
        /// Keeps the formula bar and the cell being edited in step after a text change, then moves
        /// the highlight of formula references. With no cell editor, focused formula-bar input may
        /// start shape formula editing or cell editing, and held text is written into the active
        /// cell. With a cell editor, the formula bar's text is copied into it, or it is copied the
        /// other way when the bar is a different editor.
        /// </summary>
        internal void SyncFormulaText(object sender, EventArgs e)
        {
            SheetView sheet = GetSheetView();
            // Nothing is synced in read-only mode while no sheet is being edited, or when the
            // sheet has a custom row order.
            if ((OperationMode == OperationMode.ReadOnly && EditingSheetViewIndex == -1) ||
                (sheet != null && sheet.hasCustomRowOrder == true))
            {
                return;
            }

            if (IsFormulaAttached)
            {
                if (editorControl == null)
                {
                    if (IsFormulaHolding == false)
                    {
                        if (formulaEditor.Focused)
                        {
                            bool shapeEngineAvailable = spreadControl.Features.EnhancedShapeEngine && sheet != null && ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.IsAvailable();

                            if (shapeEngineAvailable && ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects)
                            {
                                GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing;

                                // Formula editing of a shape starts only when exactly one drawing
                                // object is selected and that shape supports formulas.
                                if (drawing.SelectedDrawingObjectCount == 1)
                                {
                                    GrapeCity.Spreadsheet.Drawing.Shape shape = ShapeEditor.GetSelectedShapes(drawing.SelectedDrawingObjects,
                                        false)[0];
                                    if (shape.IsSupportedFormula())
                                    {
                                        spreadControl.AnnotationHandler.BeginFormulaEdit(spreadControl.ActiveView, sheet.Worksheet, shape, formulaEditor.Text);
                                    }
                                }
                            }
                            else if (IsRowMode() && spreadControl.AnnotationHandler.IsFormulaEditing == false)
                            {
                                // Typing in the formula bar in row mode opens the active cell for
                                // editing, then returns focus to the formula bar so typing
                                // continues there.
                                BeginCellEdit(null, CanEditFormulaAtActiveCell(), true);

                                formulaEditor.FocusEditor();
                            }

                        }
                    }

                    if (IsFormulaHolding && spreadControl.AnnotationHandler.IsFormulaEditing == false)
                    {
                        int activeColumn = sheet.ActiveColumnIndex;
                        int activeRow = sheet.ActiveRowIndex;
                        if (activeRow >= 0 && activeColumn >= 0)
                        {
                            string text = formulaEditor.Text;
                            // Clears the cell's formula before setting its text, so the held text
                            // goes into the active cell as its new content.
                            sheet.SetFormula(activeRow, activeColumn, string.Empty);
                            sheet.SetText(activeRow, activeColumn, text);

                        }
                    }
                }
                else
                {
                    IFormulaEditor2 attachedEditor = FormulaEditor;

                    if (formulaEditor == attachedEditor)
                    {
                        if ((activeEditor is IFormulaEditingSupport) || ((activeEditor is IFormulaEditingSupport2) && (activeEditor as IFormulaEditingSupport2).CanSupportFormulaEditing))
                        {
                            if (formulaEditor.ContainsFocus)
                            {
                                // Set while copying so that ForwardMessageToEditor ignores the
                                // messages this update produces, and the editors do not echo each
                                // other.
                                formulaEditorDisabled = true;

                                bool textMatches = false;
                                string indentedText = null;

                                if (formulaEditor.AutoIndent)
                                {
                                    indentedText = formulaEditor.NormalizeNewlines(formulaEditor.Text);
                                    // Both texts are compared in normalized and in raw-newline
                                    // forms, so a difference in line endings alone does not count
                                    // as a change.
                                    textMatches = (string.Equals(indentedText, editorControl.Text));
                                }

                                if (textMatches == false)
                                {
                                    if ((editorControl.Text != null) && editorControl.Text.Replace("\r\n", "\n").Replace("\r", "\n") == formulaEditor.Text)
                                    {
                                        textMatches = true;
                                    }
                                }

                                if (textMatches == false)
                                {
                                    IFormulaEditor2 editorAsFormulaEditor = editorControl as IFormulaEditor2;
                                    // Text is copied only when the editor is not an
                                    // IFormulaEditor2 or reports CanUndo, and it is then marked as
                                    // modified.
                                    if (editorAsFormulaEditor == null || editorAsFormulaEditor.CanUndo)
                                    {
                                        if (formulaEditor.AutoIndent)
                                        {
                                            editorControl.Text = indentedText;
                                        }
                                        else
                                        {
                                            // Bare newlines become the platform newline, so "a\nb"
                                            // becomes "a\r\nb" on Windows.
                                            editorControl.Text = formulaEditor.Text.Replace("\n", Environment.NewLine);
                                        }
                                        EditorState.SetEditorModified(editorControl, true);
                                    }


                                }
                                formulaEditorDisabled = false;
                            }
                        }
                        else
                        {
                            IEditorModifiedStatusSupport2 modifiedSupport = editorControl as IEditorModifiedStatusSupport2;
                            if ((modifiedSupport != null))
                            {
                                formulaEditorDisabled = true;
                                if (editorControl.Text == null || editorControl.Text != formulaEditor.Text)
                                {
                                    // A CellEditorTextBox does not get its text set here, though
                                    // it is still marked as modified. For other editors, text they
                                    // reject is replaced with an empty string.
                                    if (!(editorControl is CellEditorTextBox))
                                    {
                                        try
                                        {
                                            editorControl.Text = formulaEditor.Text;
                                        }
                                        catch
                                        {
                                            editorControl.Text = string.Empty;
                                        }
                                    }

                                    EditorState.SetEditorModified(editorControl, true);

                                }
                                formulaEditorDisabled = false;

                            }
                        }

                    }
                    else
                    {
                        // When the formula bar is not the attached formula editor, the text flows
                        // the other way, from the attached editor into the bar.
                        formulaEditor.Text = attachedEditor.Text;
                    }
                }

            }

            if (editorControl != null || spreadControl.AnnotationHandler.IsFormulaEditing)
            {
                // The old highlights are repainted first, then replaced with the editor's current
                // selection and repainted again, so stale reference borders are erased and the new
                // ones drawn.
                RefreshRanges(PendingFormulaRanges);
                PendingFormulaRanges = FormulaEditor.SelectedRanges;
                RefreshRanges(PendingFormulaRanges);
            }
        }

        /// <summary>
        /// Converts a start and length into the start and end the editor expects. For example,
        /// start 3 and length 4 become 3 to 7. Editors that are not rich text are ignored.
        /// </summary>
        internal void ApplyRichTextFont(GrapeCity.Spreadsheet.Font font, int start, int length)
        {
            IRichTextEditor richTextEditor = editorControl as IRichTextEditor;
            if (richTextEditor != null)
            {
                richTextEditor.ApplyFont(font, start, start + length);
            }
        }

        /// <summary>
        /// Mirrors a window message between the formula bar and an in-cell CellEditorTextBox that
        /// is not disposed. It goes to the cell editor when the formula bar has focus, and
        /// otherwise to the formula bar. The caret selection is copied to the target first unless
        /// the source is in IME composition. The flag set during the forward stops re-entry.
        /// </summary>
        internal void ForwardMessageToEditor(Message message, bool force = false)
        {
            if (formulaEditorDisabled)
            {
                return;
            }

            if (formulaEditor != null)
            {
                CellEditorTextBox cellEditor = editorControl as CellEditorTextBox;
                if (cellEditor != null && cellEditor.IsDisposed == false)
                {
                    bool formulaFocused = formulaEditor.Focused;
                    formulaEditorDisabled = true;
                    Message forwarded;
                    if (formulaFocused)
                    {
                        if (formulaEditor.isComposing == false)
                        {
                            if (cellEditor.SelectionStart != formulaEditor.SelectionStart ||
                                cellEditor.SelectionLength != formulaEditor.SelectionLength)
                            {
                                cellEditor.SelectionStart = formulaEditor.SelectionStart;
                                cellEditor.SelectionLength = formulaEditor.SelectionLength;
                            }
                        }

                        forwarded = Message.Create(cellEditor.Handle, message.Msg, message.WParam, message.LParam);
                        cellEditor.ProcessMessageDirect(ref forwarded);

                    }
                    else if (formulaEditor != null)
                    {

                        if (cellEditor.isComposing == false)
                        {
                            if (cellEditor.SelectionStart != formulaEditor.SelectionStart ||
                                cellEditor.SelectionLength != formulaEditor.SelectionLength)
                            {
                                formulaEditor.SelectionStart = cellEditor.SelectionStart;
                                formulaEditor.SelectionLength = cellEditor.SelectionLength;
                            }
                        }
                        forwarded = Message.Create(formulaEditor.Handle, message.Msg, message.WParam, message.LParam);
                        formulaEditor.ProcessMessageDirect(ref forwarded);

                    }
                    formulaEditorDisabled = false;
                }

            }
        }

        /// <summary>
        /// Null or empty lists are ignored. Each reference is repainted with conversion to view
        /// coordinates.
        /// </summary>
        internal void InvalidateRanges(List<RangeReference> references)
        {
            if (references != null && references.Count > 0)
            {
                foreach (RangeReference reference in references)
                {
                    InvalidateRangeCore(reference, true);
                }
            }
        }

        internal void InvalidateRange(RangeReference reference)
        {
            InvalidateRangeCore(reference, true);
        }

        /// <summary>
        /// Repaints a range in every row and column viewport, from -1 through the layout counts
        /// inclusive, so header panes are covered too. Nothing happens while layout is suspended or
        /// the view is disposing. When toViewRange is true the range is first mapped to view
        /// coordinates, and a null result repaints nothing.
        /// </summary>
        internal void InvalidateRangeCore(RangeReference reference, bool toViewRange)
        {
            if (LayoutSuspended || isDisposing)
            {
                return;
            }

            GridLayout2 layout = GetViewportLayout(true);
            if (layout != null)
            {
                CellRange range = new CellRange(reference);
                if (toViewRange)
                {
                    range = FormulaReference.ToViewRange(Owner, range);
                }
                if (range != (FarPoint.Win.Spread.Model.CellRange)null)
                {
                    for (int rowViewport = -1; rowViewport <= layout.RowCount; rowViewport++)
                    {
                        for (int columnViewport = -1; columnViewport <= layout.ColumnCount; columnViewport++)
                        {
                            int row = range.Row;
                            int column = range.Column;
                            int rowCount = range.RowCount;
                            int columnCount = range.ColumnCount;
                            // A whole-column range (row -1) is limited to each viewport's visible
                            // rows, for example top 10 and bottom 29 give 20 rows. A whole-row
                            // range gets the visible columns instead. When both are -1, only the
                            // row is replaced.
                            if (row == -1 || column == -1)
                            {
                                if (row == -1)
                                {
                                    row = GetViewportTopRow(rowViewport);
                                    rowCount = this.GetViewportBottomRow(rowViewport) - row + 1;
                                }
                                else if (column == -1)
                                {
                                    column = GetViewportLeftColumn(columnViewport);
                                    columnCount = GetViewportRightColumn(columnViewport) - column + 1;
                                }
                            }

                            HighlightFocusIndicatorRenderer renderer = spreadControl.ActiveSkin.FormulaRangeRenderer ?? defaultRangeBorderStyle;
                            int handleSize = renderer.HandleSize;
                            // The border handle size is scaled by the owner's scale factor and
                            // truncated, so 6 at 1.5 gives 9. It is passed as the last two
                            // arguments so the repaint covers the handles drawn around the range.
                            int scaledHandleSize = (int)(handleSize * OwnerScaleDimension);
                            InvalidateCellRange(row, column, rowCount, columnCount, true, false, scaledHandleSize, scaledHandleSize);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repaints the current formula reference ranges without changing them.
        /// </summary>
        internal void RefreshPendingRanges()
        {
            RefreshRanges(PendingFormulaRanges);
        }
        /// <summary>
        /// Clears the stored ranges before repainting the old ones, so their highlights are not
        /// drawn again.
        /// </summary>
        internal void ClearPendingRanges()
        {
            FormulaReference[] pending = PendingFormulaRanges;
            PendingFormulaRanges = null;
            RefreshRanges(pending);
        }
    }

}
