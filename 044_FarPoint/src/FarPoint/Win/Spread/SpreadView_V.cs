/*
 * Drives mouse and touch cell selection for a spreadsheet view in three calls: StartCellSelecting
 * or SelectBlock funnels into ApplySelection on press, ContinueCellSelecting extends the selection
 * as the pointer moves, and StopCellSelecting finishes it on release. Behaviour branches on
 * OperationMode, on the Shift and Control keys, and on whether pinned rows or columns force a
 * selection to be split into several ranges. The calls share state in fields: the panes recorded
 * at press, the direction lock, the last cell visited, the cached active cell, and
 * selectionStartIndex, which marks where ranges added by a split drag begin. When
 * IsModelessFormShowing is true, the view's own SelectionModel and anchorRow2/anchorColumn2 stand
 * in for the sheet's selection model and active cell. On release, change events are raised,
 * overlapping ranges are cleaned up, and the result is copied to other selected sheets.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread{
    public partial class SpreadView : global::IFormulaContext, ISerializable, IDisposable
    {
        /// <summary>
        /// Gets whether the specified cell range can be selected on the sheet.
        /// </summary>
        /// <param name="sheet">The sheet view.</param>
        /// <param name="r">The first row of the cell range.</param>
        /// <param name="c">The first column of the cell range.</param>
        /// <param name="r2">The last row of the cell range.</param>
        /// <param name="c2">The last column of the cell range.</param>
        /// <returns>True if the range can be selected, false if not.</returns>
        internal bool IsCellSelectionAllowed(SheetView sheet, int r, int c, int r2, int c2)
        {
            // Chart worksheets never allow cell selection, whatever their protection state.
            if (sheet.Worksheet.Type == WorksheetType.Chart)
            {
                return false;
            }
            // Lock checks apply only while the LegacyBehaviors.Protect bit is clear in the
            // worksheet's flag field; with the bit set, any range on a non-chart sheet passes.
            if ((sheet.Worksheet.p_f.p_f & LegacyBehaviors.Protect) == 0)
            {
                // If even unlocked cells may not be selected, every range is refused without
                // inspecting its cells.
                if (!IsEditAllowed(sheet.Worksheet, WorksheetLocks.SelectUnlockedCells))
                {
                    return false;
                }
                // When only locked-cell selection is blocked, the range fails if it holds at least
                // one locked cell; e.g. rows 2-4 and columns 1-3 with a single locked cell at
                // (3,2) is refused.
                if (!IsEditAllowed(sheet.Worksheet, WorksheetLocks.SelectLockedCells))
                {
                    if (sheet.IsAnyCellLocked(r, c, r2, c2))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This member starts the coordinates of the cell selections.
        /// </summary>
        /// <param name="rowPane"> Pane index for rows in the spreadsheet.</param>
        /// <param name="columnPane"> Pane index for columns in the spreadsheet.</param>
        /// <param name="row">The start of the cell range for the selection border.</param>
        /// <param name="column">The start of cell range for the selectoin border.</param>
        protected void StartCellSelecting(int rowPane, int columnPane, int row, int column)
        {
            // A press starts as a 1x1 block at the clicked cell with no direction lock, so
            // ContinueCellSelecting may later grow it in both axes.
            ApplySelection(rowPane, columnPane, row, column, 1, 1, null);
        }

        /// <summary>
        /// Selects a block whose counts may be non-positive. When cell blocks are enabled in Normal
        /// or ReadOnly mode and at least one count is positive, a direction is derived as
        /// columnCount &gt; 0: rowCount 0 with columnCount 3 gives true, rowCount 2 with
        /// columnCount 0 gives false, and 2 with 3 gives true.
        /// </summary>
        void SelectBlock(int rowPane, int columnPane, int row, int column, int rowCount, int columnCount)
        {
            bool? direction = null;
            if (OperationMode == OperationMode.Normal || OperationMode == OperationMode.ReadOnly)
            {
                if ((SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells && (rowCount > 0 || columnCount > 0))
                {
                    direction = columnCount > 0;
                }
            }
            // Normalizing happens after the direction is derived, so (-1,-1) yields no direction
            // and a 1x1 block; zero counts pass through unchanged.
            if (rowCount < 0)
            {
                rowCount = 1;
            }
            if (columnCount < 0)
            {
                columnCount = 1;
            }
            ApplySelection(rowPane, columnPane, row, column, rowCount, columnCount, direction);
        }

        /// <summary>
        /// Applies a press-style selection at (row, column) spanning rowCount by columnCount and
        /// records the state that ContinueCellSelecting and StopCellSelecting read later; direction
        /// is kept as the drag lock only in one case further down.
        /// </summary>
        void ApplySelection(int rowPane, int columnPane, int row, int column, int rowCount, int columnCount, bool? direction)
        {
            var sheet = GetSheetView();
            // The permission check covers the whole block: row 3 with rowCount 2 tests rows 3 to
            // 4. Worksheets of any non-default type are rejected before any state changes.
            if (sheet == null || sheet.Worksheet.Type != WorksheetType.Default || !IsCellSelectionAllowed(sheet, row, column, row + rowCount - 1, column + columnCount - 1))
            {
                return;
            }
            EndShapeEditing();
            // -2 marks the cached active cell as unknown; StopCellSelecting skips the leave and
            // enter cell events while either value is -2, and real values are stored at the end of
            // this method.
            lastActiveColumn2 = -2;
            lastActiveRow = -2;
            // Repaints requested from here on are batched and released by FlushPendingRepaint near
            // the end of this method.
            MarkPendingRepaint();
            if (IsModelessFormShowing)
            {
                // While IsModelessFormShowing is true, selection proceeds only for a view without
                // a parentView whose data model implements INameSupport.
                if (parentView != null || !(sheet.DataModel is INameSupport))
                {
                    return;
                }
            }
            // The position active before this press is kept twice: previousRow and previousColumn
            // to invalidate its headers and footers at the end, and startRow and startColumn for
            // StopCellSelecting, which passes them to TryMoveAnchorToSelection.
            int previousRow, previousColumn;
            if (IsModelessFormShowing)
            {
                previousRow = startRow = anchorRow2;
                previousColumn = startColumn = anchorColumn2;
            }
            else
            {
                previousRow = startRow = sheet.ActiveRowIndex;
                previousColumn = startColumn = sheet.ActiveColumnIndex;
            }
            // A pending edit state survives only a press on its own starting cell and only when it
            // has fields.
            if (ActiveEditStateValue != null && (row != startRow || column != startColumn || !ActiveEditStateValue.HasFields))
            {
                ClearActiveEditState();
            }
            if (IsTouchStatus || PaintSelectionBorder)
            {
                GetActiveWorkbook().UpdateSelectionBorders();
                InvalidateHoveredHeader();
            }
            // Whether the owner holds mouse capture decides, in each branch that records panes,
            // whether it enters or leaves ViewMode.Mode3.
            bool isCaptured = Owner != null && Owner.Capture;
            ISheetSelectionModel selectionModel = IsModelessFormShowing ? SelectionModel : sheet.SelectionModel;
            // Normal and ReadOnly mode compare modifiers exactly, so Shift+Control matches neither
            // the Shift nor the Control branch and acts as a plain press; ExtendedSelect tests
            // them as bit flags instead.
            Keys modifiers = System.Windows.Forms.Control.ModifierKeys;
            // The drag lock is cleared on every press and set again only in Normal or ReadOnly
            // mode with cell blocks, suspended layout and a cell selection unit.
            selectionDirection = null;
            if (IsModelessFormShowing)
            {
                InvalidateSelectionModel(selectionModel);
            }
            switch (OperationMode)
            {
                case OperationMode.Normal:
                case OperationMode.ReadOnly:
                    if ((SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                    {
                        if (isCaptured)
                        {
                            Owner.EnterViewMode(global::ViewMode.Mode3);
                        }
                        else
                        {
                            Owner.ExitViewMode(global::ViewMode.Mode3);
                        }
                        // ContinueCellSelecting maps pointer coordinates in these panes until
                        // StopCellSelecting resets them to 0.
                        cellSelectingColumnPane = columnPane;
                        cellSelectingRowPane = rowPane;
                        if (IsLayoutSuspended && sheet.EffectiveSelectionUnit == SelectionUnit.Cell)
                        {
                            selectionDirection = direction;
                        }
                        // A plain press discards existing ranges, but not while a formula text box
                        // exists, and not in touch mode when another touch range may be added.
                        if (modifiers != Keys.Shift && formulaTextBox == null && modifiers != Keys.Control)
                        {
                            if (!IsTouchStatus || !CanAddTouchSelectionRange())
                            {
                                selectionModel.ClearSelection();
                            }
                        }
                        bool touchAdd = IsTouchStatus && CanAddTouchSelectionRange();
                        if (modifiers == Keys.Shift)
                        {
                            // Pinned rows or columns break the visual order, so a Shift extension
                            // restarts from the active cell and TryExpandSelection may return
                            // several ranges following the layout's row and column orders;
                            // ReplaceActiveSelection swaps them in for the newest range.
                            global::GridLayout layout = GetRowHeaderPane(true);
                            bool hasPinned = IsPinnedRowAvailable() || IsPinnedColumnAvailable();
                            if (hasPinned)
                            {
                                selectionModel.ClearSelection();
                                selectionModel.SetAnchor(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                            }
                            List<CellRange> expandedRanges;
                            if (hasPinned && !IsModelessFormShowing && TryExpandSelection(sheet, sheet.ActiveRowIndex, sheet.ActiveColumnIndex, row, column, out expandedRanges, layout.columnOrder, layout.rowOrder))
                            {
                                CellRange lastRange = null;
                                if (selectionModel.Count > 0)
                                {
                                    lastRange = selectionModel[selectionModel.Count - 1];
                                }
                                ReplaceActiveSelection(this, sheet, lastRange, selectionModel, expandedRanges);
                            }
                            else
                            {
                                bool canExtend = true;
                                // A model that can preview its extended range has the preview
                                // checked against the lock rules first; a null preview or a
                                // refused range leaves the selection unchanged. Models without
                                // IQuerySelection extend unchecked.
                                IQuerySelection querySelection = selectionModel as IQuerySelection;
                                if (querySelection != null)
                                {
                                    CellRange extended = querySelection.GetExtendedSelection(row, column);
                                    if (extended == null || !IsCellSelectionAllowed(sheet, extended.Row, extended.Column, extended.Row2, extended.Column2))
                                    {
                                        canExtend = false;
                                    }
                                }
                                if (canExtend)
                                {
                                    selectionModel.ExtendSelection(row, column);
                                }
                            }
                        }
                        else if (modifiers == Keys.Control || touchAdd)
                        {
                            // isModifyingSelection is raised only around the event and the add,
                            // and reset whatever the event returns.
                            isModifyingSelection = true;
                            // A true result from RaiseSelectionChanging cancels the change here
                            // and in every later call.
                            if (!Owner.RaiseSelectionChanging(this, new CellRange(row, column, rowCount, columnCount), row, column))
                            {
                                // The added block snaps to a merged cell it overlaps; e.g. a click
                                // at (5,2) over a merge covering rows 4-6 and columns 1-2 adds
                                // rows 4-6, columns 1-2.
                                Reference mergedCell = ((GrapeCity.Spreadsheet.LayoutManager)sheet.Worksheet.p_i).FindOverlapMergedCell(row, column, row + rowCount - 1, column + columnCount - 1);
                                if (!mergedCell.IsEmpty())
                                {
                                    row = mergedCell.Row;
                                    column = mergedCell.Column;
                                    rowCount = mergedCell.RowCount;
                                    columnCount = mergedCell.ColumnCount;
                                }
                                selectionModel.AddSelection(row, column, rowCount, columnCount);
                            }
                            isModifyingSelection = false;
                        }
                        else
                        {
                            // Both branches pass the block through a sheet resolver before setting
                            // it and anchor at the resolved top-left; touch uses
                            // ResolvePreviewAwareRange, mouse uses ResolvePreviewRange.
                            if (IsTouchStatus && (OperationMode == OperationMode.Normal || OperationMode == OperationMode.ReadOnly))
                            {
                                CellRange touchRange = new CellRange(row, column, rowCount, columnCount);
                                touchRange = sheet.ResolvePreviewAwareRange(touchRange);
                                selectionModel.SetSelection(touchRange.Row, touchRange.Column, touchRange.RowCount, touchRange.ColumnCount);
                                selectionModel.SetAnchor(touchRange.Row, touchRange.Column);
                            }
                            else
                            {
                                CellRange range = sheet.ResolvePreviewRange(new CellRange(row, column, rowCount, columnCount));
                                selectionModel.SetSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
                                selectionModel.SetAnchor(range.Row, range.Column);
                            }
                        }
                        // A Shift press keeps the active cell in place as the fixed end of the
                        // extension. With a formula text box, the active cell moves only when no
                        // formula is active and no drag is in progress.
                        if (modifiers != Keys.Shift)
                        {
                            if (IsModelessFormShowing)
                            {
                                anchorRow2 = row;
                                anchorColumn2 = column;
                            }
                            else if (formulaTextBox != null)
                            {
                                if (!isFormulaActive && !isDragging2)
                                {
                                    sheet.SetActiveCell(row, column, false);
                                }
                            }
                            else
                            {
                                sheet.SetActiveCell(row, column, false);
                            }
                        }
                    }
                    else
                    {
                        // Without cell-block selection a press only moves the active cell and
                        // anchor, leaving no range selected.
                        selectionModel.ClearSelection();
                        if (IsModelessFormShowing)
                        {
                            anchorRow2 = row;
                            anchorColumn2 = column;
                        }
                        else
                        {
                            sheet.SetActiveCell(row, column, false);
                        }
                        selectionModel.SetAnchor(row, column);
                    }
                    break;
                case OperationMode.RowMode:
                    // Column -1 marks a whole-row range. The changing event is raised only when
                    // the row is not yet selected, so pressing a selected row proceeds without it;
                    // a true result aborts before any state changes.
                    if (!selectionModel.IsSelected(row, -1) && Owner.RaiseSelectionChanging(this, new CellRange(row, -1, rowCount, -1), row, -1))
                    {
                        return;
                    }
                    if (isCaptured)
                    {
                        Owner.EnterViewMode(global::ViewMode.Mode3);
                    }
                    else
                    {
                        Owner.ExitViewMode(global::ViewMode.Mode3);
                    }
                    cellSelectingColumnPane = columnPane;
                    cellSelectingRowPane = rowPane;
                    // RowMode replaces the selection with the row block and anchors at the pressed
                    // cell.
                    selectionModel.SetSelection(row, -1, rowCount, -1);
                    selectionModel.SetAnchor(row, column);
                    if (IsModelessFormShowing)
                    {
                        anchorRow2 = row;
                        anchorColumn2 = column;
                    }
                    else
                    {
                        sheet.SetActiveCell(row, column, false);
                    }
                    break;
                case OperationMode.SingleSelect:
                    if (!selectionModel.IsSelected(row, -1) && Owner.RaiseSelectionChanging(this, new CellRange(row, -1, rowCount, -1), row, -1))
                    {
                        return;
                    }
                    if (isCaptured)
                    {
                        Owner.EnterViewMode(global::ViewMode.Mode3);
                    }
                    else
                    {
                        Owner.ExitViewMode(global::ViewMode.Mode3);
                    }
                    cellSelectingColumnPane = columnPane;
                    cellSelectingRowPane = rowPane;
                    // SingleSelect replaces the selection the same way but leaves the anchor
                    // untouched.
                    selectionModel.SetSelection(row, -1, rowCount, -1);
                    if (IsModelessFormShowing)
                    {
                        anchorRow2 = row;
                        anchorColumn2 = column;
                    }
                    else
                    {
                        sheet.SetActiveCell(row, column, false);
                    }
                    break;
                case OperationMode.MultiSelect:
                    if (isCaptured)
                    {
                        Owner.EnterViewMode(global::ViewMode.Mode3);
                    }
                    else
                    {
                        Owner.ExitViewMode(global::ViewMode.Mode3);
                    }
                    cellSelectingColumnPane = columnPane;
                    cellSelectingRowPane = rowPane;
                    // MultiSelect toggles rows: a selected row is removed and an unselected one
                    // added, each only if the event is not cancelled. The active cell moves to the
                    // pressed cell even when the event cancels.
                    if (selectionModel.IsSelected(row, -1))
                    {
                        if (!Owner.RaiseSelectionChanging(this, new CellRange(row, -1, rowCount, -1), row, -1))
                        {
                            bool clearAll = false;
                            // When the pressed rows are exactly the only range, the whole
                            // selection is cleared instead; e.g. a sole range with Row 4, RowCount
                            // 1 and Column -1, pressed at row 4 with rowCount 1, clears
                            // everything.
                            if (selectionModel.Count == 1)
                            {
                                CellRange onlyRange = selectionModel[0];
                                if (onlyRange.Row == row && onlyRange.RowCount == rowCount && onlyRange.Column == -1)
                                {
                                    clearAll = true;
                                }
                            }
                            if (clearAll)
                            {
                                if (IsModelessFormShowing)
                                {
                                    defaultSelectionModel.ClearSelection();
                                }
                                else
                                {
                                    sheet.Worksheet.View.ClearSelections(true);
                                }
                            }
                            else
                            {
                                selectionModel.RemoveSelection(row, -1, rowCount, -1);
                            }
                            selectionModel.SetAnchor(row, column);
                        }
                    }
                    else if (!Owner.RaiseSelectionChanging(this, new CellRange(row, -1, rowCount, -1), row, -1))
                    {
                        selectionModel.AddSelection(row, -1, rowCount, -1);
                    }
                    if (IsModelessFormShowing)
                    {
                        anchorRow2 = row;
                        anchorColumn2 = column;
                    }
                    else
                    {
                        sheet.SetActiveCell(row, column, false);
                    }
                    break;
                case OperationMode.ExtendedSelect:
                    if (isCaptured)
                    {
                        Owner.EnterViewMode(global::ViewMode.Mode3);
                    }
                    else
                    {
                        Owner.ExitViewMode(global::ViewMode.Mode3);
                    }
                    cellSelectingColumnPane = columnPane;
                    cellSelectingRowPane = rowPane;
                    // ExtendedSelect tests modifiers as flags: any press holding Shift extends by
                    // whole rows, otherwise Control toggles the row as MultiSelect does, and a
                    // plain press replaces the selection.
                    if ((modifiers & Keys.Shift) == Keys.Shift)
                    {
                        selectionModel.ExtendSelection(row, -1);
                    }
                    else if ((modifiers & Keys.Control) == Keys.Control)
                    {
                        isModifyingSelection = true;
                        if (!Owner.RaiseSelectionChanging(this, new CellRange(row, -1, rowCount, -1), row, -1))
                        {
                            if (selectionModel.IsSelected(row, -1))
                            {
                                bool clearAll = false;
                                if (selectionModel.Count == 1)
                                {
                                    CellRange onlyRange = selectionModel[0];
                                    if (onlyRange.Row == row && onlyRange.RowCount == rowCount && onlyRange.Column == -1)
                                    {
                                        clearAll = true;
                                    }
                                }
                                if (clearAll)
                                {
                                    if (IsModelessFormShowing)
                                    {
                                        defaultSelectionModel.ClearSelection();
                                    }
                                    else
                                    {
                                        sheet.Worksheet.View.ClearSelections(true);
                                    }
                                }
                                else
                                {
                                    selectionModel.RemoveSelection(row, -1, rowCount, -1);
                                }
                                selectionModel.SetAnchor(row, column);
                            }
                            else
                            {
                                selectionModel.AddSelection(row, -1, rowCount, -1);
                            }
                        }
                        isModifyingSelection = false;
                    }
                    else
                    {
                        selectionModel.SetSelection(row, -1, rowCount, -1);
                        selectionModel.SetAnchor(row, column);
                    }
                    if (IsModelessFormShowing)
                    {
                        anchorRow2 = row;
                        anchorColumn2 = column;
                    }
                    else
                    {
                        sheet.SetActiveCell(row, column, false);
                    }
                    break;
            }
            // The active position reached by this press is cached; StopCellSelecting compares it
            // with the active cell at release to decide whether to raise leave and enter cell
            // events.
            lastActiveColumn2 = IsModelessFormShowing ? anchorColumn2 : sheet.ActiveColumnIndex;
            lastActiveRow = IsModelessFormShowing ? anchorColumn2 : sheet.ActiveRowIndex;
            SetActivePane(rowPane, columnPane, true);
            // Headers and footers of the previously active row and column are invalidated so they
            // are redrawn.
            InvalidateRowHeaderCells(previousRow, -1, 1, -1);
            InvalidateColumnHeaderCells(-1, previousColumn, -1, 1);
            InvalidateColumnFooterCells(-1, previousColumn, -1, 1);
            // This closes the repaint batch opened by MarkPendingRepaint.
            FlushPendingRepaint(true);
            RefreshFocusIndicator();
            // -1 clears the last visited cell so the first ContinueCellSelecting call is never
            // dropped as a repeat.
            lastSelectedRow = -1;
            lastSelectedColumn = -1;
        }

        /// <summary>
        /// This member continues the cell selection to the cell at the specified location.
        /// </summary>
        /// <param name="x">The x-coordinate of the location.</param>
        /// <param name="y">The y-coordinate of the location.</param>
        protected void ContinueCellSelecting(int x, int y)
        {
            var sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            // The pointer is mapped in the panes recorded at press, not in the pane under the
            // pointer, so a drag that crosses into another pane keeps addressing the starting one.
            // Nothing happens when either lookup returns null.
            var rowSegment = FindRowSegment(cellSelectingRowPane, y, true);
            var columnBand = FindColumnSegment(cellSelectingColumnPane, x, true);
            var cellEnd = GetCellEnd(cellSelectingRowPane, cellSelectingColumnPane, x, y);
            global::GridLayout layout = GetRowHeaderPane(true);
            bool hasPinnedRow = IsPinnedRowAvailable();
            bool hasPinnedColumn = IsPinnedColumnAvailable();
            bool hasPinned = (hasPinnedRow || hasPinnedColumn);
            if (rowSegment != null && columnBand != null)
            {
                CellRange lastRange = null;
                ISheetSelectionModel selectionModel = IsModelessFormShowing ? SelectionModel : sheet.SelectionModel;
                if (selectionModel.Count > 0)
                {
                    lastRange = selectionModel[selectionModel.Count - 1];
                }
                // With the lock set by SelectBlock, false pins the row to the last row of the
                // newest range and true pins the column to its last column; e.g. a newest range
                // with Row 4 and RowCount 3 fixes the row at 6 wherever the pointer is vertically.
                // Without any range the pointer's indices are used.
                int row = selectionDirection == false && lastRange != null ? (lastRange.Row + lastRange.RowCount - 1) : rowSegment.Index;
                int column = selectionDirection == true && lastRange != null ? (lastRange.Column + lastRange.ColumnCount - 1) : columnBand.Index;
                if (IsTouchStatus || spreadControl.PaintSelectionBorder)
                {
                    if (OperationMode == OperationMode.Normal || OperationMode == OperationMode.ReadOnly)
                    {
                        // In touch mode or when selection borders are painted, Normal and ReadOnly
                        // drags clamp the target through ClampExtendedSelection.
                        ClampExtendedSelection(ref row, ref column, true);
                    }
                }
                // When the pointer lies before the start of the found band or segment and
                // GetCellEnd found no cell end, the target goes no further than the first visible
                // column or row of the selecting pane; e.g. column 8 with viewport left column 5
                // becomes 5. Pinned indices are exempt.
                if (selectionDirection == null)
                {
                    if (cellEnd == null && x < columnBand.Start)
                    {
                        if (!hasPinnedColumn || !IsIndexPinned(column, layout.rowOrder))
                        {
                            column = Math.Min(column, GetViewportLeftColumn(selectingColumnPane));
                        }
                    }
                    if (cellEnd == null && y < rowSegment.Origin)
                    {
                        if (!hasPinnedRow || !IsIndexPinned(row, layout.columnOrder))
                        {
                            row = Math.Min(row, GetViewportTopRow(this.selectingRowPane));
                        }
                    }
                }
                // Repeated moves over the same cell return early, so model updates and events
                // happen once per cell entered.
                if (lastSelectedColumn == column)
                {
                    if (lastSelectedRow == row)
                    {
                        return;
                    }
                }
                lastSelectedRow = row;
                lastSelectedColumn = column;
                // Ranges left from the previous step of a split drag are pruned before the new
                // target is computed.
                RemoveStaleSelections(sheet, selectionModel);
                // targetRow and targetColumn keep the pointer cell for the events, while row and
                // column may be rewritten for spans below.
                int targetRow = row;
                int targetColumn = column;
                List<CellRange> expandedRanges = null;
                CellRange newRange = null;
                bool coveredBySpan = false;
                // If the target cell lies in a span that already contains an existing range,
                // Normal and ReadOnly drags change nothing. In a touch drag without view index
                // remapping the loop does not break, so the result reflects only the last range,
                // and with the preview row visible that range must also share the span's top row.
                CellRange spanRange = sheet.SpanModel.Find(row, column);
                if (spanRange != null)
                {
                    for (int count = selectionModel.Count, i = 0; i < count; i++)
                    {
                        CellRange existing = selectionModel[i];
                        if (IsTouchStatus && isDragging3)
                        {
                            if (!sheet.Models.IsAnyColumnViewIndexSet() && !sheet.Models.IsAnyRowViewIndexSet())
                            {
                                if (sheet.PreviewRowInfo.Visible)
                                    coveredBySpan = ((spanRange.Row == existing.Row) && spanRange.Contains(existing));
                                else
                                    coveredBySpan = (spanRange.Contains(existing));
                            }
                        }
                        else if (spanRange.Contains(existing))
                        {
                            coveredBySpan = true;
                            break;
                        }
                    }
                }
                switch (OperationMode)
                {
                    case OperationMode.Normal:
                    case OperationMode.ReadOnly:
                        if (!coveredBySpan)
                        {
                            IQuerySelection querySelection = selectionModel as IQuerySelection;
                            if (querySelection != null)
                            {
                                // With pinned rows or columns the split expansion is tried first,
                                // from the active cell to the raw pointer indices rather than the
                                // locked or clamped ones; when it fails, or the view is modeless
                                // or unpinned, the model's single extended range is used.
                                if (IsModelessFormShowing || !hasPinned || !TryExpandSelection(sheet, sheet.ActiveRowIndex, sheet.ActiveColumnIndex, rowSegment.Index, columnBand.Index, out expandedRanges, layout.columnOrder, layout.rowOrder))
                                {
                                    newRange = querySelection.GetExtendedSelection(row, column);
                                }
                            }
                        }
                        break;
                    case OperationMode.RowMode:
                        // Row-oriented modes always target exactly one whole row during a drag.
                        newRange = new CellRange(row, -1, 1, -1);
                        break;
                    case OperationMode.SingleSelect:
                        newRange = new CellRange(row, -1, 1, -1);
                        break;
                    case OperationMode.MultiSelect:
                        newRange = new CellRange(row, -1, 1, -1);
                        break;
                    case OperationMode.ExtendedSelect:
                        if (selectionModel is IQuerySelection)
                        {
                            // ExtendedSelect previews a whole-row extension; newRange stays null
                            // if the model cannot preview.
                            newRange = ((IQuerySelection)selectionModel).GetExtendedSelection(row, -1);
                        }
                        break;
                }
                // In touch mode with a cell-shifting model and no view index remapping, a preview
                // lying fully inside a span collapses to the span's top-left cell, the model's
                // cell is shifted there, and the event target follows.
                if (IsTouchStatus && selectionModel is global::ICellShifter && !sheet.Models.IsAnyColumnViewIndexSet() && !sheet.Models.IsAnyRowViewIndexSet())
                    if (newRange != null && newRange.Row != -1 && newRange.Column != -1)
                    {
                        CellRange spanCell = sheet.SpanModel.Find(newRange.Row, newRange.Column);
                        if (spanCell != null && spanCell.Contains(newRange))
                        {
                            targetRow = row = spanCell.Row;
                            targetColumn = column = spanCell.Column;
                            newRange = new CellRange(row, column, 1, 1);
                            ((global::ICellShifter)selectionModel).ShiftCell(row, column);
                        }
                    }
                if (newRange != null)
                {
                    // A preview that the lock rules refuse ends the move with no changes and no
                    // events.
                    if (!IsCellSelectionAllowed(sheet, newRange.Row, newRange.Column, newRange.Row2, newRange.Column2))
                    {
                        return;
                    }
                }
                // Each split range raises its own changing event, and one cancel aborts the whole
                // move. A single range raises the event only when it differs from the newest
                // existing range, so a move that leaves the extent unchanged raises none.
                if (expandedRanges != null)
                {
                    foreach (CellRange range in expandedRanges)
                    {
                        if (Owner.RaiseSelectionChanging(this, range, targetRow, targetColumn))
                        {
                            return;
                        }
                    }
                }
                else if (newRange != null && !newRange.Equals(lastRange))
                {
                    if (Owner.RaiseSelectionChanging(this, newRange, targetRow, targetColumn))
                    {
                        return;
                    }
                }
                switch (OperationMode)
                {
                    case OperationMode.Normal:
                    case OperationMode.ReadOnly:
                        if (!coveredBySpan)
                        {
                            if (expandedRanges != null)
                            {
                                // For a split drag the visited cell is stored as raw pointer
                                // indices, and selectionStartIndex records the range count before
                                // replacement; RemoveStaleSelections, FlushPendingSelections and
                                // RemoveOverlappedSelections all start one index below it.
                                lastSelectedRow = rowSegment.Index;
                                lastSelectedColumn = columnBand.Index;
                                selectionStartIndex = selectionModel.Count;
                                newRange = ReplaceActiveSelection(this, sheet, lastRange, selectionModel, expandedRanges);
                            }
                            else
                            {
                                // A plain extension sets selectionStartIndex to -1, so nothing is
                                // later pruned or flushed as a split drag.
                                selectionModel.ExtendSelection(row, column);
                                selectionStartIndex = -1;
                            }
                        }
                        break;
                    case OperationMode.RowMode:
                        selectionModel.SetAnchor(targetRow, targetColumn);
                        selectionModel.SetSelection(targetRow, -1, 1, -1);
                        if (IsModelessFormShowing)
                        {
                            anchorRow2 = targetRow;
                            anchorColumn2 = targetColumn;
                        }
                        else
                        {
                            sheet.SetActiveCell(targetRow, targetColumn, false);
                        }
                        // Row modes report column 0 to RaiseAfterSelectionChanging.
                        targetColumn = 0;
                        break;
                    case OperationMode.SingleSelect:
                        // SingleSelect moves the single row but keeps the active column, so
                        // dragging changes only the row.
                        selectionModel.SetSelection(row, -1, 1, -1);
                        if (IsModelessFormShowing)
                        {
                            anchorRow2 = row;
                            anchorColumn2 = sheet.ActiveColumnIndex;
                        }
                        else
                        {
                            sheet.SetActiveCell(row, sheet.ActiveColumnIndex, false);
                        }
                        targetColumn = 0;
                        break;
                    case OperationMode.MultiSelect:
                        // MultiSelect changes no ranges while dragging; only the active cell and
                        // anchor follow the pointer's row.
                        if (IsModelessFormShowing)
                        {
                            anchorRow2 = row;
                            anchorColumn2 = sheet.ActiveColumnIndex;
                        }
                        else
                        {
                            sheet.SetActiveCell(row, sheet.ActiveColumnIndex, false);
                        }
                        selectionModel.SetAnchor(row, sheet.ActiveColumnIndex);
                        targetColumn = 0;
                        break;
                    case OperationMode.ExtendedSelect:
                        if (IsModelessFormShowing)
                        {
                            anchorRow2 = row;
                            anchorColumn2 = sheet.ActiveColumnIndex;
                        }
                        else
                        {
                            sheet.SetActiveCell(row, sheet.ActiveColumnIndex, false);
                        }
                        // ExtendedSelect extends the row selection to the pointer's row after
                        // moving the active cell there.
                        selectionModel.ExtendSelection(row, -1);
                        targetColumn = 0;
                        break;
                }
                // newRange may be null here, for instance when a span blocked the change in Normal
                // mode.
                spreadControl.RaiseAfterSelectionChanging(this, newRange, targetRow, targetColumn);
            }
        }

        /// <summary>
        /// Prunes ranges from the previous step of a split drag, only while selectionStartIndex is
        /// not -1. It walks from the last range down to max(selectionStartIndex - 1, 0), removing
        /// each range that does not contain the active cell; e.g. selectionStartIndex 3 with 6
        /// ranges visits indices 5 to 2. Walking backwards keeps RemoveAt from shifting indices
        /// still to be visited, and the anchor is then reset to the active cell.
        /// </summary>
        void RemoveStaleSelections(SheetView sheet, ISheetSelectionModel selectionModel)
        {
            if (selectionStartIndex != -1)
            {
                int count = selectionModel.Count;
                int first = System.Math.Max(selectionStartIndex - 1, 0);
                int activeRow = sheet.ActiveRowIndex;
                int activeColumn = sheet.ActiveColumnIndex;
                for (int i = count - 1; i >= first; i--)
                {
                    CellRange range = selectionModel[i];
                    if (range != null && !range.Contains(activeRow, activeColumn))
                    {
                        // Removal goes through the worksheet view by index, and the freed area is
                        // invalidated for repaint.
                        sheet.Worksheet.View.RemoveAt(i);
                        InvalidateCellRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
                    }
                }
                selectionModel.SetAnchor(activeRow, activeColumn);
            }
        }

        /// <summary>
        /// This member is stoped the coordinates of the cell selections.(when mouse released)
        /// </summary>
        protected void StopCellSelecting()
        {
            // Drag flags are cleared and ViewMode.Mode3 is left before any early return, so a
            // release always leaves that mode.
            Owner.ExitViewMode(global::ViewMode.Mode3);
            isRowSelecting = columnScrollLocked = isCellSelecting = false;
            SheetView sheet = GetSheetView();
            // Nothing further happens when there is no sheet or when HasDefaultStyle is true.
            if (sheet == null || sheet.HasDefaultStyle)
            {
                return;
            }
            CellRange lastRange;
            DefaultSheetSelectionModel defaultModel;
            ISheetSelectionModel selectionModel;
            if (!IsModelessFormShowing)
            {
                bool cancel = true;
                int newRow = sheet.ActiveRowIndex;
                int newColumn = sheet.ActiveColumnIndex;
                // Leave and enter cell events are raised only when the press cached a real
                // position (not -2) and the active cell has moved since then.
                if (lastActiveRow != -2 && lastActiveColumn2 != -2)
                {
                    if (lastActiveRow != sheet.ActiveRowIndex || lastActiveColumn2 != sheet.ActiveColumnIndex)
                    {
                        switch (OperationMode)
                        {
                            case OperationMode.RowMode:
                                // RaiseLeaveCell may redirect the move through newRow and
                                // newColumn; a true result cancels it and restores the position
                                // cached at press. RowMode then reselects the whole row at the
                                // final position and anchors there.
                                cancel = spreadControl.RaiseLeaveCell(this, lastActiveRow, lastActiveColumn2, ref newRow, ref newColumn);
                                if (cancel)
                                {
                                    newRow = lastActiveRow;
                                    newColumn = lastActiveColumn2;
                                }
                                if (sheet.ActiveRowIndex != newRow || sheet.ActiveColumnIndex != newColumn)
                                {
                                    sheet.SelectionModel.SetAnchor(newRow, newColumn);
                                    sheet.SelectionModel.SetSelection(newRow, -1, 1, -1);
                                    sheet.SetActiveCell(newRow, newColumn, false);
                                }
                                break;
                            case OperationMode.SingleSelect:
                                // SingleSelect reselects the row without moving the anchor.
                                cancel = spreadControl.RaiseLeaveCell(this, lastActiveRow, lastActiveColumn2, ref newRow, ref newColumn);
                                if (cancel)
                                {
                                    newRow = lastActiveRow;
                                    newColumn = lastActiveColumn2;
                                }
                                if (sheet.ActiveRowIndex != newRow || sheet.ActiveColumnIndex != newColumn)
                                {
                                    sheet.SelectionModel.SetSelection(newRow, -1, 1, -1);
                                    sheet.SetActiveCell(newRow, newColumn, false);
                                }
                                break;
                            case OperationMode.MultiSelect:
                            case OperationMode.ExtendedSelect:
                                // Multi and extended modes keep their ranges and only correct the
                                // active cell.
                                cancel = spreadControl.RaiseLeaveCell(this, lastActiveRow, lastActiveColumn2, ref newRow, ref newColumn);
                                if (cancel)
                                {
                                    newRow = lastActiveRow;
                                    newColumn = lastActiveColumn2;
                                }
                                if (sheet.ActiveRowIndex != newRow || sheet.ActiveColumnIndex != newColumn)
                                {
                                    sheet.SetActiveCell(newRow, newColumn, false);
                                }
                                break;
                            case OperationMode.Normal:
                            case OperationMode.ReadOnly:
                                cancel = spreadControl.RaiseLeaveCell(this, lastActiveRow, lastActiveColumn2, ref newRow, ref newColumn);
                                if (cancel)
                                {
                                    newRow = lastActiveRow;
                                    newColumn = lastActiveColumn2;
                                }
                                if (sheet.ActiveRowIndex != newRow || sheet.ActiveColumnIndex != newColumn)
                                {
                                    sheet.SetActiveCell(newRow, newColumn, false);
                                }
                                break;
                        }
                        // EnterCell reports the cell finally active, which may be one chosen by
                        // the leave handler.
                        if (!cancel)
                        {
                            spreadControl.RaiseEnterCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                        }
                    }
                }
            }
            // The drag lock lasts only for one gesture.
            selectionDirection = null;
            // Range cleanup runs only in Normal mode with cell blocks, a cell selection unit and a
            // multi-range policy, on a DefaultSheetSelectionModel whose data model does not
            // implement IGroupSupport.
            if (OperationMode == OperationMode.Normal && (SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells && sheet.EffectiveSelectionUnit == SelectionUnit.Cell && sheet.EffectiveSelectionPolicy == SelectionPolicy.MultiRange)
            {
                defaultModel = sheet.SelectionModel as DefaultSheetSelectionModel;
                if (defaultModel != null && !(sheet.Models.Data is IGroupSupport))
                {
                    if (!IsModelessFormShowing)
                    {
                        // After a split drag, newer ranges overlapping older ones are deselected;
                        // otherwise TryMoveAnchorToSelection handles a newest range whose anchor
                        // lies inside an earlier one.
                        if (selectionStartIndex > 0)
                        {
                            RemoveOverlappedSelections(sheet);
                        }
                        else
                        {
                            TryMoveAnchorToSelection(sheet, startRow, startColumn);
                        }
                        cachedActiveColumn = sheet.ActiveColumnIndex;
                        cachedActiveRow = sheet.ActiveRowIndex;
                    }
                    // SetActivePane reads the recorded panes, so it must run before they are reset
                    // to 0 below.
                    SetActivePane(cellSelectingRowPane, cellSelectingColumnPane, false);
                }
            }
            cellSelectingColumnPane = 0;
            cellSelectingRowPane = 0;
            selectionModel = IsModelessFormShowing ? SelectionModel : sheet.SelectionModel;
            // After a split drag each range from selectionStartIndex - 1 on raises
            // SelectionChanged; otherwise one event reports the newest range, or a 1x1 range at
            // the active cell when nothing is selected.
            if (!FlushPendingSelections(selectionModel, false, false))
            {
                if (selectionModel.Count == 0)
                {
                    lastRange = new CellRange(IsModelessFormShowing ? anchorRow2 : sheet.ActiveRowIndex, IsModelessFormShowing ? anchorColumn2 : sheet.ActiveColumnIndex, 1, 1);
                }
                else
                {
                    lastRange = selectionModel[selectionModel.Count - 1];
                }
                Owner.RaiseSelectionChanged(this, lastRange);
            }
            if (!IsModelessFormShowing)
            {
                // Only the sheet's own selection, not the modeless one, is mirrored to other
                // selected sheets.
                CopySelectionToSelectedSheets();
            }
        }

        /// <summary>
        /// Raises SelectionChanged for every range added by a split drag, from
        /// max(selectionStartIndex - 1, 0) to the end, then resets selectionStartIndex to -1 and
        /// returns true; with no split drag pending it raises nothing and returns false. Row header
        /// invalidation takes precedence when both flags are set, and StopCellSelecting passes
        /// neither.
        /// </summary>
        bool FlushPendingSelections(ISheetSelectionModel selectionModel, bool invalidateRowHeaders, bool invalidateColumnHeaders)
        {
            if (selectionStartIndex != -1)
            {
                for (int count = selectionModel.Count, i = System.Math.Max(selectionStartIndex - 1, 0); i < count; i++)
                {
                    CellRange range = selectionModel[i];
                    Owner.RaiseSelectionChanged(this, range);
                    if (invalidateRowHeaders)
                    {
                        InvalidateRowHeaderCells(range.Row, -1, 1, -1);
                    }
                    else if (invalidateColumnHeaders)
                    {
                        InvalidateColumnHeaderCells(-1, range.Column, -1, 1);
                    }
                }
                selectionStartIndex = -1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors the active sheet's selection onto each other sheet whose tab is selected. It
        /// runs only when the active sheet's IsCalculationSuspended is true, and a target is
        /// updated only when its own IsCalculationSuspended is true as well. Each target is cleared
        /// first; the copy path depends on whether each side is exactly a
        /// DefaultSheetSelectionModel.
        /// </summary>
        void CopySelectionToSelectedSheets()
        {
            var activeSheet = GetSheetView();
            if (!activeSheet.IsCalculationSuspended)
            {
                return;
            }
            ISheetSelectionModel activeModel = activeSheet.SelectionModel;
            foreach (SheetView sheetView in Sheets)
            {
                if (sheetView != activeSheet && sheetView.Worksheet.View.TabSelected)
                {
                    if (sheetView.IsCalculationSuspended)
                    {
                        ISheetSelectionModel model = sheetView.SelectionModel;
                        model.ClearSelection();
                        if (IsDefaultSelectionModel(model))
                        {
                            var view = sheetView.Worksheet.View;
                            if (IsDefaultSelectionModel(activeModel))
                            {
                                // Between two default models the worksheet views copy the
                                // selection directly.
                                activeSheet.Worksheet.View.CopySelectionTo(view);
                            }
                            else
                            {
                                CellRange range;
                                for (int i = 0; i < activeModel.Count; i++)
                                {
                                    range = activeModel[i];
                                    // A custom active model is read range by range and added to
                                    // the default target's view.
                                    view.AddSelection(range.Row, range.Column, range.RowCount, range.ColumnCount, false, false);
                                }
                            }
                        }
                        else
                        {
                            CellRange range;
                            for (int i = 0; i < activeModel.Count; i++)
                            {
                                range = activeModel[i];
                                model.AddSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
                            }
                            // Only in this branch is the anchor copied explicitly.
                            model.SetAnchor(activeModel.AnchorRow, activeModel.AnchorColumn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares exact runtime types, so a subclass of DefaultSheetSelectionModel yields false
        /// and takes the generic copy paths.
        /// </summary>
        internal bool IsDefaultSelectionModel(ISheetSelectionModel model)
        {
            return model.GetType() == typeof(DefaultSheetSelectionModel);
        }

        /// <summary>
        /// When the anchor of the newest range lies inside an earlier range, moves the active cell
        /// to that anchor, substituting 0 for a -1 row or column, and deselects the newest range,
        /// returning DeselectRange's result. Returns false when there are fewer than two ranges or
        /// no earlier range qualifies. The model is cast directly, so the sheet must use a
        /// DefaultSheetSelectionModel.
        /// </summary>
        bool TryMoveAnchorToSelection(SheetView sheet, int row, int column)
        {
            DefaultSheetSelectionModel model = (DefaultSheetSelectionModel)sheet.SelectionModel;
            int count = model.Count;
            if (count > 1)
            {
                int anchorRow = model.AnchorRow;
                int anchorColumn = model.AnchorColumn;
                CellRange lastRange = model[count - 1];
                // A newest range with Row -1 spans whole columns, so the anchor row is treated as
                // -1 to match; the same holds for columns.
                if (lastRange.Row == -1)
                {
                    anchorRow = -1;
                }
                if (lastRange.Column == -1)
                {
                    anchorColumn = -1;
                }
                for (int i = 0; i < count - 1; i++)
                {
                    // Earlier ranges are cloned before normalizing so the model is left untouched;
                    // one covering all rows takes whole-column form. E.g. on a 100-row sheet, rows
                    // 0-99 at column 2 becomes Row -1, Column 2, which then contains an anchor
                    // with row -1 in column 2.
                    CellRange range = model[i].Clone2();
                    if (range.RowCount == sheet.RowCount)
                    {
                        range.Row = -1;
                        range.RowCount = -1;
                    }
                    if (range.ColumnCount == sheet.ColumnCount)
                    {
                        range.Column = -1;
                        range.ColumnCount = -1;
                    }
                    if (range.Contains(anchorRow, anchorColumn))
                    {
                        // The match is rejected only when the anchor has row -1 but a concrete
                        // column while the earlier range has concrete rows and columns.
                        if (anchorRow != -1 || range.Row == -1 || anchorColumn == -1 || range.Column == -1)
                        {
                            sheet.SetActiveCell(anchorRow == -1 ? 0 : anchorRow, anchorColumn == -1 ? 0 : anchorColumn, false);
                            return model.DeselectRange(lastRange.Row, lastRange.Column, lastRange.RowCount, lastRange.ColumnCount);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// After a split drag, checks whether the top-left of any range from selectionStartIndex -
        /// 1 on lies inside an earlier range, and if so deselects all of those newer ranges. E.g.
        /// selectionStartIndex 3 with 5 ranges collects indices 2 to 4 and tests them against
        /// indices 0 and 1. The model is cast directly, and StopCellSelecting calls this only when
        /// selectionStartIndex is above 0.
        /// </summary>
        void RemoveOverlappedSelections(SheetView sheet)
        {
            DefaultSheetSelectionModel model = (DefaultSheetSelectionModel)sheet.SelectionModel;
            int count = model.Count;
            if (count > 1)
            {
                bool overlaps = false;
                List<CellRange> newRanges = new List<CellRange>();
                for (int i = selectionStartIndex - 1; i < count; i++)
                {
                    CellRange range = model[i];
                    newRanges.Add(range);
                    // Once one overlap is found the inner test is skipped, but the loop keeps
                    // collecting every newer range so all of them are deselected.
                    if (!overlaps)
                    {
                        for (int j = 0; j < selectionStartIndex - 1; j++)
                        {
                            int rangeRow = range.Row;
                            int rangeColumn = range.Column;
                            CellRange earlier = model[j];
                            if (earlier.Contains(range.Row, range.Column))
                            {
                                // Same rule as the anchor test in TryMoveAnchorToSelection: a
                                // top-left with row -1 and a concrete column does not count
                                // against an earlier range with concrete rows and columns.
                                if (rangeRow != -1 || earlier.Row == -1 || rangeColumn == -1 || earlier.Column == -1)
                                {
                                    overlaps = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (overlaps)
                {
                    // Deselecting only after the scan keeps the model from changing while it is
                    // being indexed.
                    foreach (CellRange range in newRanges)
                    {
                        model.DeselectRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
                    }
                }
            }
        }
    }
}
