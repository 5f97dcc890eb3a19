/*
 * Handles whole-row selection driven from the row header and the drag-resizing of columns.
 * HandleCellSelectionClick starts a row selection: it records the start and last-active cell,
 * then, by OperationMode and modifier keys, sets, adds, removes or extends whole-row ranges
 * (column -1). It works on either the sheet's selection model or the view's own model when a
 * modeless form is showing. UpdateSelectionForScroll moves the selection's end to a newly located
 * row, and CommitSelectionChange reconciles the active cell and flushes the result.
 * StartColumnResizing creates the gripper that ContinueColumnResizing moves and
 * CancelColumnResizing hides; these share dragTarget, dragColumnIndex, horizontalGripper and
 * isClipboardBusy, so the start call must come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Selects whole rows for a header click at row and column; oldRow and oldColumn only feed
        /// GetRowSpanRange. The selection model, the active cell (or anchorRow2 and anchorColumn2)
        /// and the fields later read by UpdateSelectionForScroll and CommitSelectionChange are
        /// updated in place.
        /// </summary>
        private void HandleCellSelectionClick(int workArea, int row, int column, int oldRow, int oldColumn)
        {
            // -1 keeps CommitSelectionChange on its TryMoveAnchorToSelection path, unless
            // UpdateSelectionForScroll later stores a count here.
            this.selectionStartIndex = -1;
            // -2 marks the last active position as unrecorded. CommitSelectionChange skips its
            // active-cell check while either value is -2, so any early return below leaves that
            // check off.
            this.lastActiveColumn2 = -2;
            this.lastActiveRow = -2;
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return;
            }            
            // The permission check covers the clicked row from the clicked column to the last
            // column; a refusal returns before any selection state changes.
            if (!this.IsCellSelectionAllowed(sheetView, row, column, row, sheetView.ColumnCount - 1))
                return;
            this.EndShapeEditing();
            // While a modeless form is showing, a click is handled only on a view with no
            // parentView whose data model implements INameSupport.
            if (this.IsModelessFormShowing)
            {
                if (this.parentView != null || !(sheetView.DataModel is FarPoint.Win.Spread.Model.INameSupport))
                    return;
            }
            // Each branch below assigns or ORs into selectionChanged, and CommitSelectionChange
            // does nothing further when it stays false.
            this.selectionChanged = false;
            int actRow;
            int actCol1;
            // The anchor kept by the view stands in for the sheet's active cell while a modeless
            // form shows. startRow and startColumn keep this starting cell for
            // CommitSelectionChange, and actCol1 picks the footer column repainted at the end.
            if (this.IsModelessFormShowing)
            {
                actRow = this.startRow = this.anchorRow2;
                actCol1 = this.startColumn = this.anchorColumn2;
            }
            else
            {
                actRow = this.startRow = sheetView.ActiveRowIndex;
                actCol1 = this.startColumn = sheetView.ActiveColumnIndex;
            }
            // These all start at the clicked row; the span policies below may move endRow and
            // extendRow to the bottom of a spanned block.
            int endRow = row;
            int extendRow = row;
            int newRow = row;
            // The flag is true only while the owning control holds mouse capture, and it is stored
            // in isRowSelecting2 by every branch that selects.
            bool isFocused = this.Owner != null && this.Owner.Capture;
            Model.ISheetSelectionModel sheetSelectionModel = this.IsModelessFormShowing ? this.SelectionModel : sheetView.SelectionModel;
            System.Windows.Forms.Keys modifierKeys = Control.ModifierKeys;
            Model.CellRange cellRange = null;
            // The model is invalidated with its current ranges, before any branch changes them.
            this.InvalidateSelectionModel(sheetSelectionModel);
            switch (this.OperationMode)
            {
                case OperationMode.Normal:
                case OperationMode.ReadOnly:
                    // Without Rows in SelectionBlockFlags, the click changes no selection, but the
                    // pane and repaint steps after the switch still run.
                    if ((this.SelectionBlockFlags & SelectionBlockOptions.Rows) != SelectionBlockOptions.Rows)
                        break;
                    this.isRowSelecting2 = isFocused;
                    this.selectingRowPane = workArea;
                    // Modifier keys are compared for equality, so Shift+Control matches neither
                    // the Shift nor the Control branch and falls through to SelectRowFromHeader.
                    // Every click except a pure Shift click moves the active cell to the clicked
                    // cell first.
                    if (modifierKeys != System.Windows.Forms.Keys.Shift)
                    {
                        if (this.IsModelessFormShowing)
                        {
                            this.anchorRow2 = row;
                            this.anchorColumn2 = column;
                        }
                        else
                            sheetView.SetActiveCell(row, column, false);
                    }
                    if (modifierKeys == System.Windows.Forms.Keys.Shift)
                    {
                        if (sheetSelectionModel is Model.INotifySelectionChanged)
                        {
                            // num6 is the row count of the range set from the anchor, and index is
                            // the top row used as a temporary anchor when the anchor sits inside a
                            // span.
                            int num6 = 1;
                            int index = row;
                            extendRow = row;
                            endRow = row;
                            GridLayout rowFrozenMemberData1 = this.GetRowHeaderPane(true);
                            // With pinned rows or columns, the old ranges are cleared and the
                            // anchor is reset to the active row, so the new range starts from the
                            // active cell.
                            bool flag3 = this.IsPinnedRowAvailable() || this.IsPinnedColumnAvailable();
                            if (flag3)
                            {
                                sheetSelectionModel.ClearSelection();
                                sheetSelectionModel.SetAnchor(sheetView.ActiveRowIndex, column);
                            }
                            List<FarPoint.Win.Spread.Model.CellRange> list = null;
                            bool flag4 = false;
                            int num7 = -1;
                            if (this.PaintSelectionBorder)
                            {
                                // Span handling for a Shift click. Example for Contained: click
                                // row 5 inside a 3-row span gives endRow 7. An anchor at 6 lies
                                // strictly inside, so flag4 is true, extendRow becomes 7 and num6
                                // becomes 3.
                                switch (this.cellSpanPolicy)
                                {
                                    case CellSpanSelectionPolicy.Contained:
                                        Model.CellRange cellRange1 = this.GetRowSpanRange(sheetView, row, oldRow, oldColumn);
                                        if (cellRange1 != null)
                                        {
                                            endRow = row + cellRange1.RowCount - 1;
                                            flag4 = sheetSelectionModel.AnchorRow > row && sheetSelectionModel.AnchorRow < endRow;
                                            if (sheetSelectionModel.AnchorRow < endRow)
                                                extendRow = endRow;
                                            num6 = cellRange1.RowCount;
                                            break;
                                        }
                                        break;
                                    // Intersected works like Contained, but index moves to the
                                    // span's top row, so both the containment test and the
                                    // temporary anchor use the span start.
                                    case CellSpanSelectionPolicy.Intersected:
                                        Model.CellRange cellRange2 = this.GetRowSpanRange(sheetView, row, oldRow, oldColumn);
                                        index = cellRange2.Row;
                                        endRow = index + cellRange2.RowCount - 1;
                                        flag4 = sheetSelectionModel.AnchorRow > index && sheetSelectionModel.AnchorRow < endRow;
                                        if (sheetSelectionModel.AnchorRow < endRow)
                                            extendRow = endRow;
                                        num6 = cellRange2.RowCount;
                                        break;
                                    // IgnoreSpan sizes the range from the anchor. Example: endRow
                                    // 4 and anchor 9 give flag4 true, extendRow 9 and num6 = |4 -
                                    // 9| + 1 = 6.
                                    case CellSpanSelectionPolicy.IgnoreSpan:
                                        Model.CellRange cellRange3 = this.GetRowSpanRange(sheetView, row, oldRow, oldColumn);
                                        index = cellRange3.Row;
                                        endRow = index + cellRange3.RowCount - 1;
                                        flag4 = sheetSelectionModel.AnchorRow > endRow;
                                        if (sheetSelectionModel.AnchorRow > endRow)
                                            extendRow = sheetSelectionModel.AnchorRow;
                                        num6 = Math.Abs(endRow - sheetSelectionModel.AnchorRow) + 1;
                                        break;
                                }
                                // When flag4 is set, the anchor is moved to the span top only for
                                // the set and extend calls; num7 keeps the original anchor so that
                                // it can be restored afterwards.
                                if (flag4)
                                {
                                    num7 = sheetSelectionModel.AnchorRow;
                                    sheetSelectionModel.SetAnchor(index, column);
                                }
                            }
                            // TryExpandSelection is used only with pinned rows or columns and no
                            // modeless form. If it fails, or those conditions do not hold, the
                            // plain set-then-extend path runs instead.
                            if (!flag3 || this.IsModelessFormShowing || !this.TryExpandSelection(sheetView, sheetSelectionModel.AnchorRow, -1, extendRow, -1, out list, rowFrozenMemberData1.columnOrder, rowFrozenMemberData1.rowOrder))
                            {
                                // Column -1 with column count -1 selects whole rows. The two
                                // results are ORed so that a change from either call is reported.
                                this.selectionChanged = ((Model.INotifySelectionChanged)sheetSelectionModel).SetSelection(sheetSelectionModel.AnchorRow, -1, num6, -1);
                                this.selectionChanged = ((Model.INotifySelectionChanged)sheetSelectionModel).ExtendSelection(extendRow, 0) | this.selectionChanged;
                                if (flag4)
                                    sheetSelectionModel.SetAnchor(num7, column);
                            }
                            else
                            {
                                // The expanded ranges replace the last range in the model, and the
                                // change is recorded unconditionally.
                                Model.CellRange previousRange = (Model.CellRange)null;
                                if (sheetSelectionModel.Count > 0)
                                    previousRange = sheetSelectionModel[sheetSelectionModel.Count - 1];
                                this.ReplaceActiveSelection(this, sheetView, previousRange, sheetSelectionModel, list);
                                this.selectionChanged = true;
                            }
                            break;
                        }
                        // A model without change notification gets a plain set from the anchor and
                        // an extend to the clicked row, and the change is assumed.
                        sheetSelectionModel.SetSelection(sheetSelectionModel.AnchorRow, -1, 1, -1);
                        sheetSelectionModel.ExtendSelection(row, 0);
                        this.selectionChanged = true;
                        break;
                    }
                    else if (modifierKeys == System.Windows.Forms.Keys.Control || this.IsTouchStatus && this.CanAddTouchSelectionRange())
                    {
                        // isModifyingSelection stays true only around the add and is cleared on
                        // every path, including when m_ib returns true and the add is skipped.
                        this.isModifyingSelection = true;
                        // When m_ib returns true, nothing is added.
                        if (!this.Owner.m_ib(this, new Model.CellRange(row, -1, 1, -1), row, -1))
                        {
                            if (sheetSelectionModel is Model.INotifySelectionChanged)
                            {
                                int row1_1 = row;
                                int rowCount = 1;
                                // Contained only widens the count to the span height, while
                                // Intersected also moves the start to the span's top row.
                                if (this.PaintSelectionBorder)
                                {
                                    switch (this.cellSpanPolicy)
                                    {
                                        case CellSpanSelectionPolicy.Contained:
                                            Model.CellRange cellRange4 = this.GetRowSpanRange(sheetView, row, oldRow, oldColumn);
                                            if (cellRange4 != null)
                                            {
                                                rowCount = cellRange4.RowCount;
                                                break;
                                            }
                                            break;
                                        case CellSpanSelectionPolicy.Intersected:
                                            Model.CellRange cellRange5 = this.GetRowSpanRange(sheetView, row, oldRow, oldColumn);
                                            if (cellRange5 != null)
                                            {
                                                row1_1 = cellRange5.Row;
                                                rowCount = cellRange5.RowCount;
                                                break;
                                            }
                                            break;
                                    }
                                }
                                GrapeCity.Spreadsheet.Reference exterior;
                                // A merged cell that starts at column 0 of the clicked row and
                                // reaches the last column widens the range to cover it. Example:
                                // rows 5 to 5 and a merge over rows 3 to 6 give row1_1 = 3, num5 =
                                // max(5, 6) = 6 and rowCount 4.
                                if ((((GrapeCity.Spreadsheet.LayoutManager)sheetView.Worksheet.p_i).FindMergedCell(row, 0, out exterior)) && (exterior.Column2 ==  sheetView.ColumnCount - 1))
                                {
                                    row1_1 = Math.Min(row1_1, exterior.Row);
                                    int num5 = Math.Max(row1_1 + rowCount - 1, exterior.Row2);
                                    rowCount = num5 - row1_1 + 1;
                                }
                                bool addedCore = false;
                                // In Normal mode with cell blocks allowed, selection unit 0 and
                                // MultiRange policy, a default model over data without
                                // IGroupSupport gets AddSelectionCore; every other case uses
                                // AddSelection through the notification interface.
                                if (this.OperationMode == OperationMode.Normal && (this.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells && (sheetView.EffectiveSelectionUnit == 0 && sheetView.EffectiveSelectionPolicy == Model.SelectionPolicy.MultiRange))
                                {
                                    if (sheetSelectionModel is Model.DefaultSheetSelectionModel defaultSheetSelectionModel && sheetView.Models.Data is not Model.IGroupSupport)
                                    {
                                        this.selectionChanged = defaultSheetSelectionModel.AddSelectionCore(row1_1, -1, rowCount, -1, false);
                                        addedCore = true;
                                    }
                                }
                                if (!addedCore)
                                    this.selectionChanged = ((Model.INotifySelectionChanged)sheetSelectionModel).AddSelection(row1_1, -1, rowCount, -1);
                            }
                            else
                                sheetSelectionModel.AddSelection(row, -1, 1, -1);
                        }
                        this.isModifyingSelection = false;
                        break;
                    }
                    // A click with neither an exact Shift nor an exact Control (and no touch add)
                    // is handed to SelectRowFromHeader, together with ColumnSplitIndex.
                    this.SelectRowFromHeader(sheetView, oldRow, this.ColumnSplitIndex, row, oldColumn);
                    break;

                case OperationMode.RowMode:
                    // An unselected row that m_ib rejects returns at once. That skips the pane and
                    // repaint steps and leaves the last active row at -2.
                    if (!sheetSelectionModel.IsSelected(row, -1) && this.Owner.m_ib(this, new Model.CellRange(row, -1, 1, -1), row, -1))
                        return;
                    this.isRowSelecting2 = isFocused;
                    this.selectingRowPane = workArea;
                    if (this.IsModelessFormShowing)
                    {
                        this.anchorRow2 = row;
                        this.anchorColumn2 = column;
                    }
                    else
                        sheetView.SetActiveCell(row, column, false);
                    // The anchor follows the clicked cell, and the selection becomes only that
                    // whole row.
                    sheetSelectionModel.SetAnchor(row, column);
                    if (sheetSelectionModel is Model.INotifySelectionChanged)
                        this.selectionChanged = ((Model.INotifySelectionChanged)sheetSelectionModel).SetSelection(row, -1, 1, -1) | this.selectionChanged;
                    else
                    {
                        sheetSelectionModel.SetSelection(row, -1, 1, -1);
                        this.selectionChanged = true;
                    }
                    break;
                case OperationMode.SingleSelect:
                    if (!sheetSelectionModel.IsSelected(row, -1) && this.Owner.m_ib(this, new Model.CellRange(row, -1, 1, -1), row, -1))
                        return;
                    this.isRowSelecting2 = isFocused;
                    this.selectingRowPane = workArea;
                    // This mode moves the sheet's active cell directly, whether or not a modeless
                    // form is showing, and replaces the selection with the clicked row.
                    sheetView.SetActiveCell(row, column, false);
                    if (sheetSelectionModel is Model.INotifySelectionChanged)
                        this.selectionChanged = ((Model.INotifySelectionChanged)sheetSelectionModel).SetSelection(row, -1, 1, -1);
                    else
                    {
                        sheetSelectionModel.SetSelection(row, -1, 1, -1);
                        this.selectionChanged = true;
                    }
                    break;
                // MultiSelect toggles rows. A selected row is removed and an unselected row is
                // added, each only if m_ib returns false.
                case OperationMode.MultiSelect:
                    this.isRowSelecting2 = isFocused;
                    this.selectingRowPane = workArea;
                    if (this.IsModelessFormShowing)
                    {
                        this.anchorRow2 = row;
                        this.anchorColumn2 = column;
                    }
                    else
                        sheetView.SetActiveCell(row, column, false);
                    if (sheetSelectionModel.IsSelected(row, -1))
                    {
                        if (!this.Owner.m_ib(this, new Model.CellRange(row, -1, 1, -1), row, -1))
                        {
                            bool flag1 = false;
                            // flag1 is true when the only range is exactly this single whole row.
                            // In that case all selections are cleared instead of removing one row
                            // from the range.
                            if (sheetSelectionModel.Count == 1)
                            {
                                Model.CellRange cellRange4 = sheetSelectionModel[0];
                                if (cellRange4.Row == row)
                                {
                                    if (cellRange4.RowCount == 1)
                                    {
                                        if (cellRange4.Column == -1)
                                            flag1 = true;
                                    }
                                }
                            }
                            if (flag1)
                            {
                                if (this.IsModelessFormShowing)
                                    sheetSelectionModel.ClearSelection();
                                else
                                    ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.ClearSelections(true);
                                this.selectionChanged = true;
                            }
                            else
                                this.selectionChanged = ((Model.INotifySelectionChanged)sheetSelectionModel).RemoveSelection(row, -1, 1, -1);
                            // After a removal the anchor moves to column 0 of the clicked row.
                            sheetSelectionModel.SetAnchor(row, 0);
                            break;
                        }
                        break;
                    }
                    if (this.Owner.m_ib(this, new Model.CellRange(row, -1, 1, -1), row, -1))
                        break;
                    if (sheetSelectionModel is Model.INotifySelectionChanged)
                        this.selectionChanged = ((Model.INotifySelectionChanged)sheetSelectionModel).AddSelection(row, -1, 1, -1);
                    else
                    {
                        sheetSelectionModel.AddSelection(row, -1, 1, -1);
                        this.selectionChanged = true;
                    }
                    break;
                case OperationMode.ExtendedSelect:
                    this.isRowSelecting2 = isFocused;
                    this.selectingRowPane = workArea;
                    endRow = row;
                    extendRow = row;
                    // The active cell moves here only when the span policy compares equal to 0.
                    // Under other policies the Shift and Control branches move it to the span's
                    // top row instead.
                    if (this.CellSpanSelectionPolicy == 0)
                    {
                        if (this.IsModelessFormShowing)
                        {
                            this.anchorRow2 = row;
                            this.anchorColumn2 = column;
                        }
                        else
                            sheetView.SetActiveCell(row, column, false);
                    }
                    // Shift is tested bitwise here, so Shift+Control counts as Shift, unlike the
                    // equality test in Normal mode.
                    if ((modifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift)
                    {
                        cellRange = new Model.CellRange(row, -1, 1, -1);
                        if (this.CellSpanSelectionPolicy != 0)
                        {
                            cellRange = this.GetRowSpanRange(sheetView, row, oldRow, oldColumn);
                            if (this.IsModelessFormShowing)
                            {
                                this.anchorRow2 = cellRange.Row;
                                this.anchorColumn2 = column;
                            }
                            else
                                sheetView.SetActiveCell(cellRange.Row, column, false);
                            // extendRow is the span's bottom row. endRow uses that bottom only
                            // when the click is at or below the anchor. Example: span 8 to 10 with
                            // anchor 2 gives endRow 10; the same span with anchor 12 and click 9
                            // gives endRow 9.
                            extendRow = cellRange.Row + cellRange.RowCount - 1;
                            endRow = row >= sheetSelectionModel.AnchorRow ? extendRow : row;
                        }
                        // Extending with column -1 keeps whole rows. The anchor set earlier by the
                        // click stays in place.
                        if (sheetSelectionModel is Model.INotifySelectionChanged)
                            this.selectionChanged = ((Model.INotifySelectionChanged)sheetSelectionModel).ExtendSelection(endRow, -1);
                        else
                        {
                            sheetSelectionModel.ExtendSelection(endRow, -1);
                            this.selectionChanged = true;
                        }
                        break;
                    }
                    else if ((modifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
                    {
                        // Control toggles either a single whole row or, under a span policy, the
                        // whole spanned block; newRow is the top of that block.
                        cellRange = new Model.CellRange(row, -1, 1, -1);
                        newRow = row;
                        if (this.CellSpanSelectionPolicy != 0)
                        {
                            cellRange = this.GetRowSpanRange(sheetView, row, oldRow, oldColumn);
                            newRow = cellRange.Row;
                            if (this.IsModelessFormShowing)
                            {
                                this.anchorRow2 = cellRange.Row;
                                this.anchorColumn2 = column;
                            }
                            else
                                sheetView.SetActiveCell(cellRange.Row, column, false);
                        }
                        if (!this.Owner.m_ib(this, cellRange, row, -1))
                        {
                            // The toggle is decided by whether the clicked row is selected. The
                            // anchor is moved to column 0 of the block top before the block is
                            // removed.
                            if (sheetSelectionModel.IsSelected(row, -1))
                            {
                                sheetSelectionModel.SetAnchor(newRow, 0);
                                if (sheetSelectionModel is Model.INotifySelectionChanged)
                                    this.selectionChanged = ((Model.INotifySelectionChanged)sheetSelectionModel).RemoveSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                                else
                                {
                                    sheetSelectionModel.RemoveSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                                    this.selectionChanged = true;
                                }
                                break;
                            }
                            if (sheetSelectionModel is Model.INotifySelectionChanged)
                                this.selectionChanged = ((Model.INotifySelectionChanged)sheetSelectionModel).AddSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                            else
                            {
                                sheetSelectionModel.AddSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                                this.selectionChanged = true;
                            }
                            break;
                        }
                        break;
                    }
                    this.SelectRowFromHeader(sheetView, oldRow, this.ColumnSplitIndex, row, oldColumn);
                    break;
            }
            // The position is recorded after the switch, so CommitSelectionChange can detect a
            // later move of the active cell.
            if (this.IsModelessFormShowing)
            {
                this.lastActiveColumn2 = this.anchorColumn2;
                this.lastActiveRow = this.anchorRow2;
            }
            else
            {
                this.lastActiveColumn2 = sheetView.ActiveColumnIndex;
                this.lastActiveRow = sheetView.ActiveRowIndex;
            }
            // The pane is activated, and the row and column headers are repainted in full. The
            // footer is repainted only for the column that was active before the click.
            this.SetActivePane(workArea, this.GetActiveColumnPaneForSheet(sheetView), true);
            this.InvalidateRowHeaderCells(-1, -1, -1, -1);
            this.InvalidateColumnHeaderCells(-1, -1, -1, -1);
            this.InvalidateColumnFooterCells(-1, actCol1, -1, 1);
        }

        /// <summary>
        /// Moves the end of a row selection to the row segment found at row within
        /// selectingRowPane, the pane stored by the click. The new end row, num1, is computed,
        /// checked with IsCellSelectionAllowed and m_ib, and then applied according to
        /// OperationMode.
        /// </summary>
        private void UpdateSelectionForScroll(int workArea, int row)
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return;
            }            
            // The last argument is true only on touch input with the default ResizeZeroIndicator.
            SheetSegment segment = FindRowSegmentInternal(selectingRowPane, row, true, IsTouchStatus && this.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Default);
            CellSpan span = GetRowHeaderCellEnd(selectingRowPane, workArea, row);
            if (segment != null)
            {
                int num1;
                GridLayout rowFrozenMemberData1 = GetRowHeaderPane(true);
                bool flag2 = IsPinnedRowAvailable();
                bool flag3 = false;
                // The located segment's index becomes activeRowIndex even if the method returns
                // early below.
                activeRowIndex = segment.Index;
                AxisBand band = GetColumnSegmentEnd(workArea);
                // A column segment at the end of workArea sets the anchor row and turns on flag3.
                // Under touch input, flag3 is what allows span adjustment.
                if (band != null)
                {
                    anchorRow = band.Index;
                    flag3 = true;
                }

                // The end row comes from the cell span's p_c unless the span is missing or the
                // policy is IgnoreSpan. Otherwise, a position above the segment origin on a row
                // that is not pinned is clamped to the smaller of the segment index and the
                // viewport's top row.
                if (span != null && CellSpanSelectionPolicy != FarPoint.Win.Spread.CellSpanSelectionPolicy.IgnoreSpan)
                    num1 = span.p_c;
                else
                {
                    if (row < (segment.Origin) && (!flag2 || !this.IsIndexPinned(segment.Index, rowFrozenMemberData1.columnOrder)))
                        num1 = Math.Min(segment.Index, GetViewportTopRow(selectingRowPane));
                    else
                        num1 = segment.Index;
                }

                // Repeated calls for the same end row do nothing. lastSelectedRow is updated
                // before validation, so a rejected row is not retried either.
                if (lastSelectedRow == num1)
                    return;
                
                lastSelectedRow = num1;
                Model.CellRange previousRange = (Model.CellRange)null;
                Model.ISheetSelectionModel selectionModel = !this.IsModelessFormShowing ? sheetView.SelectionModel : this.SelectionModel;
                // Stale ranges are removed before previousRange is captured, so the comparisons
                // below use the cleaned list.
                RemoveStaleSelections(sheetView, selectionModel);
                if (selectionModel.Count > 0)
                    previousRange = selectionModel[selectionModel.Count - 1];
                List<Model.CellRange> selections = (List<Model.CellRange>)null;
                Model.CellRange currentRange = (Model.CellRange)null;
                switch (OperationMode)
                {
                    case FarPoint.Win.Spread.OperationMode.Normal:
                    case FarPoint.Win.Spread.OperationMode.ReadOnly:
                        // Normal and ReadOnly only preview a range here, through IQuerySelection;
                        // the model changes in the second switch. With a non-default span policy,
                        // the span range may move num1 to its selection end row.
                        if (selectionModel is Model.IQuerySelection)
                        {
                            if (!this.IsTouchStatus || flag3)
                            {
                                if (this.PaintSelectionBorder && this.CellSpanSelectionPolicy != FarPoint.Win.Spread.CellSpanSelectionPolicy.Default)
                                {
                                    currentRange = this.GetRowSpanRange(sheetView, num1, this.anchorRow, segment.Index);
                                    num1 = this.GetSelectionEndRow(currentRange, sheetView);
                                }
                            }
                            // With pinned rows, TryExpandSelection fills selections and leaves
                            // currentRange as computed above. Otherwise, GetExtendedSelection
                            // previews the range from the anchor to num1.
                            if (this.IsModelessFormShowing || !flag2 || !this.TryExpandSelection(sheetView, sheetView.ActiveRowIndex, -1, num1, -1, out selections, rowFrozenMemberData1.columnOrder, rowFrozenMemberData1.rowOrder))
                                currentRange = ((Model.IQuerySelection)selectionModel).GetExtendedSelection(num1, 0);
                            if (currentRange != (Model.CellRange)null)
                            {
                                // A merged cell overlapping the preview replaces it, and num1
                                // moves to the merged cell's bottom row.
                                GrapeCity.Spreadsheet.Reference cell = ((GrapeCity.Spreadsheet.LayoutManager)sheetView.Worksheet.p_i).FindOverlapMergedCell(currentRange.Row, currentRange.Column, currentRange.Row2, currentRange.Column2);
                                if (!cell.IsEmpty())
                                {
                                    currentRange = new Model.CellRange(cell);
                                    num1 = currentRange.Row2;
                                    break;
                                }
                                break;
                            }
                            break;
                        }
                        break;
                    case FarPoint.Win.Spread.OperationMode.RowMode:
                        // The row-based modes preview only the single whole row at num1.
                        currentRange = new Model.CellRange(num1, -1, 1, -1);
                        break;
                    case FarPoint.Win.Spread.OperationMode.SingleSelect:
                        currentRange = new Model.CellRange(num1, -1, 1, -1);
                        break;
                    case FarPoint.Win.Spread.OperationMode.MultiSelect:
                        currentRange = new Model.CellRange(num1, -1, 1, -1);
                        break;
                    case FarPoint.Win.Spread.OperationMode.ExtendedSelect:
                        if (selectionModel is Model.IQuerySelection)
                        {
                            if (!this.IsTouchStatus || flag3)
                            {
                                if (this.PaintSelectionBorder && this.CellSpanSelectionPolicy != FarPoint.Win.Spread.CellSpanSelectionPolicy.Default)
                                {
                                    currentRange = this.GetRowSpanRange(sheetView, num1, this.anchorRow, segment.Index);
                                    num1 = this.GetSelectionEndRow(currentRange, sheetView);
                                }
                            }
                            // ExtendedSelect previews with column -1, where Normal mode uses 0.
                            currentRange = ((Model.IQuerySelection)selectionModel).GetExtendedSelection(num1, -1);
                            break;
                        }
                        break;
                }
                int col = this.IsModelessFormShowing ? anchorColumn2 : sheetView.ActiveColumnIndex;
                // Each expanded range must pass both checks. Any failure returns before the model
                // changes.
                if (selections != null)
                {
                    foreach (Model.CellRange cellRange in selections)
                    {
                        if (!IsCellSelectionAllowed(sheetView, cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2))
                            return;
                        if (Owner.m_ib(this, cellRange, num1, col))
                            return;
                    }
                }
                else if (currentRange != (Model.CellRange)null && !currentRange.Equals((object)previousRange))
                {
                    if (!IsCellSelectionAllowed(sheetView, currentRange.Row, currentRange.Column, currentRange.Row2, currentRange.Column2))
                        return;
                    if (Owner.m_ib(this, currentRange, num1, col))
                        return;

                }

                switch (OperationMode)
                {
                    case FarPoint.Win.Spread.OperationMode.Normal:
                    case FarPoint.Win.Spread.OperationMode.ReadOnly:
                        // Rows in the band from ColumnSplitIndex up to but not including
                        // ColumnSplitIndex + FocusedRowIndex are skipped. Example: split 10 and
                        // FocusedRowIndex 3 skip rows 10 to 12; a split index of -1 skips none.
                        if (this.ColumnSplitIndex == -1 || num1 < this.ColumnSplitIndex || num1 >= this.ColumnSplitIndex + this.FocusedRowIndex)
                        {
                            if (selections != null)
                            {
                                // The count before replacement is stored so that
                                // CommitSelectionChange knows to remove overlapped selections.
                                this.selectionStartIndex = selectionModel.Count;
                                currentRange = this.ReplaceActiveSelection(this, sheetView, previousRange, selectionModel, selections);
                                this.selectionChanged = true;
                            }
                            else if (currentRange == (Model.CellRange)null || this.cellSpanPolicy == FarPoint.Win.Spread.CellSpanSelectionPolicy.Default || this.cellSpanPolicy != FarPoint.Win.Spread.CellSpanSelectionPolicy.Default && currentRange != (Model.CellRange)null && !previousRange.Equals((object)currentRange))
                            {
                                if (selectionModel is Model.INotifySelectionChanged)
                                    this.selectionChanged = ((Model.INotifySelectionChanged)selectionModel).ExtendSelection(num1, 0) || this.selectionChanged;
                                else
                                    selectionModel.ExtendSelection(num1, 0);
                            }
                        }
                        break;
                    // RowMode moves the active cell and the anchor to the end row and keeps
                    // exactly that one row selected.
                    case FarPoint.Win.Spread.OperationMode.RowMode:
                        if (this.IsModelessFormShowing)
                        {
                            this.anchorColumn2 = col;
                            this.anchorRow2 = num1;
                        }
                        else
                            sheetView.SetActiveCell(num1, col, false);
                        selectionModel.SetAnchor(num1, col);
                        if (selectionModel is Model.INotifySelectionChanged)
                        {
                            this.selectionChanged = ((Model.INotifySelectionChanged)selectionModel).SetSelection(num1, -1, 1, -1) || this.selectionChanged;
                            break;
                        }
                        selectionModel.SetSelection(num1, -1, 1, -1);
                        this.selectionChanged = true;
                        break;
                    case FarPoint.Win.Spread.OperationMode.SingleSelect:
                        if (this.IsModelessFormShowing)
                        {
                            this.anchorColumn2 = col;
                            this.anchorRow2 = num1;
                        }
                        else
                            sheetView.SetActiveCell(num1, col, false);
                        if (selectionModel is Model.INotifySelectionChanged)
                        {
                            this.selectionChanged = ((Model.INotifySelectionChanged)selectionModel).SetSelection(num1, -1, 1, -1) || this.selectionChanged;
                            break;
                        }
                        selectionModel.SetSelection(num1, -1, 1, -1);
                        break;
                    // MultiSelect only moves the active cell and the anchor; dragging adds no
                    // rows.
                    case FarPoint.Win.Spread.OperationMode.MultiSelect:
                        if (this.IsModelessFormShowing)
                        {
                            this.anchorRow2 = num1;
                            this.anchorColumn2 = col;
                        }
                        else
                            sheetView.SetActiveCell(num1, col, false);
                        selectionModel.SetAnchor(num1, col);
                        break;
                    case FarPoint.Win.Spread.OperationMode.ExtendedSelect:
                        if (this.IsModelessFormShowing)
                        {
                            this.anchorRow2 = num1;
                            this.anchorColumn2 = col;
                        }
                        else
                            sheetView.SetActiveCell(num1, col, false);
                        if (this.ColumnSplitIndex == -1 || num1 < this.ColumnSplitIndex || num1 >= this.ColumnSplitIndex + this.FocusedRowIndex)
                        {
                            if (selectionModel is Model.INotifySelectionChanged)
                            {
                                this.selectionChanged = ((Model.INotifySelectionChanged)selectionModel).ExtendSelection(num1, -1) || this.selectionChanged;
                                break;
                            }
                            selectionModel.ExtendSelection(num1, -1);
                            break;
                        }
                        break;
                }
                // When the last range is whole rows, activeRowIndex moves to its bottom row.
                // Example: Row 4 with RowCount 3 gives 6.
                if (selectionModel.Count > 0)
                    previousRange = selectionModel[selectionModel.Count - 1];
                if (previousRange != (Model.CellRange)null && previousRange.Column == -1)
                    this.activeRowIndex = previousRange.Row + previousRange.RowCount - 1;
            }
        }

        /// <summary>
        /// Finishes a row-selection gesture. It reconciles the active cell with the position
        /// recorded by the click, then, only if selectionChanged is set, tidies MultiRange
        /// selections and reports the final range through Owner.m_ia.
        /// </summary>
        private void CommitSelectionChange()
        {
            // The selecting flag is cleared first, so it is reset even when there is no sheet.
            this.isRowSelecting2 = false;
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            if (!this.IsModelessFormShowing)
            {
                bool flag = true;
                int row = sheetView.ActiveRowIndex;
                int col = sheetView.ActiveColumnIndex;
                // This runs only when the click recorded a position (not -2) and the active cell
                // has moved since then. m_jj receives that position and the current cell by
                // reference, and a true result reverts row and col to the recorded position.
                if (this.lastActiveRow != -2 && this.lastActiveColumn2 != -2 && (this.lastActiveRow != sheetView.ActiveRowIndex || this.lastActiveColumn2 != sheetView.ActiveColumnIndex))
                {
                    switch (this.OperationMode)
                    {
                        case FarPoint.Win.Spread.OperationMode.RowMode:
                            flag = spreadControl.m_jj(this, this.lastActiveRow, this.lastActiveColumn2, ref row, ref col);
                            if (flag)
                            {
                                row = this.lastActiveRow;
                                col = this.lastActiveColumn2;
                            }
                            if (sheetView.ActiveRowIndex != row || sheetView.ActiveColumnIndex != col)
                            {
                                // RowMode re-anchors and re-selects the whole row at the settled
                                // cell, SingleSelect re-selects without the anchor, and
                                // MultiSelect only moves the active cell.
                                sheetView.SetActiveCell(row, col, false);
                                sheetView.SelectionModel.SetAnchor(row, col);
                                sheetView.SelectionModel.SetSelection(row, -1, 1, -1);
                                break;
                            }
                            break;
                        case FarPoint.Win.Spread.OperationMode.SingleSelect:
                            flag = spreadControl.m_jj(this, this.lastActiveRow, this.lastActiveColumn2, ref row, ref col);
                            if (flag)
                            {
                                row = this.lastActiveRow;
                                col = this.lastActiveColumn2;
                            }
                            if (sheetView.ActiveRowIndex != row || sheetView.ActiveColumnIndex != col)
                            {
                                sheetView.SetActiveCell(row, col, false);
                                sheetView.SelectionModel.SetSelection(row, -1, 1, -1);
                                break;
                            }
                            break;
                        case FarPoint.Win.Spread.OperationMode.MultiSelect:
                            flag = spreadControl.m_jj(this, this.lastActiveRow, this.lastActiveColumn2, ref row, ref col);
                            if (flag)
                            {
                                row = this.lastActiveRow;
                                col = this.lastActiveColumn2;
                            }
                            if (sheetView.ActiveRowIndex != row || sheetView.ActiveColumnIndex != col)
                            {
                                sheetView.SetActiveCell(row, col, false);
                                break;
                            }
                            break;
                    }
                }
                // flag stays true unless m_jj returned false; in that case m_jk is told the
                // current active cell.
                if (!flag)
                    spreadControl.m_jk(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
            }
            if (!this.selectionChanged)
                return;
            Model.ISheetSelectionModel sheetSelectionModel = !this.IsModelessFormShowing ? sheetView.SelectionModel : this.SelectionModel;
            if (sheetSelectionModel != null)
            {
                // These are the same MultiRange conditions as in the click handler. If
                // UpdateSelectionForScroll stored a positive start count, overlapped ranges are
                // removed; otherwise the anchor is moved using the start cell saved by the click.
                if (this.OperationMode == OperationMode.Normal && (this.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells &&
                    (sheetView.EffectiveSelectionUnit == 0 && sheetView.EffectiveSelectionPolicy == Model.SelectionPolicy.MultiRange))
                {
                    if (sheetView.SelectionModel is Model.DefaultSheetSelectionModel)
                    {
                        if (sheetView.Models.Data  is not Model.IGroupSupport)
                        {
                            if (!this.IsModelessFormShowing)
                            {
                                if (selectionStartIndex > 0)
                                {
                                    RemoveOverlappedSelections(sheetView);
                                }
                                else
                                {
                                    TryMoveAnchorToSelection(sheetView, startRow, startColumn);
                                }
                                // The active cell is cached only for the sheet's model, not for
                                // the modeless one.
                                cachedActiveColumn = sheetView.ActiveColumnIndex;
                                cachedActiveRow = sheetView.ActiveRowIndex;
                            }
                            SetActivePane(selectingRowPane, 0, false);
                        }
                    }
                }
                Model.CellRange cellRange;
                // When FlushPendingSelections returns false, the last range is reported, or a 1x1
                // range at the active cell or anchor if the model is empty. Its row header is then
                // repainted.
                if (!this.FlushPendingSelections(sheetSelectionModel, true, false))
                {
                    cellRange = sheetSelectionModel.Count != 0 
                        ? sheetSelectionModel[sheetSelectionModel.Count - 1] 
                        : new Model.CellRange(IsModelessFormShowing ? anchorRow2 : sheetView.ActiveRowIndex, IsModelessFormShowing ? anchorColumn2 : sheetView.ActiveColumnIndex, 1, 1);
                    this.Owner.m_ia(this, cellRange);
                    this.InvalidateRowHeaderCells(cellRange.Row, -1, 1, -1);
                }
            }
        }

        /// <summary>
        /// Signals the start of a resize operation of a column.
        /// </summary>
        protected void StartColumnResizing(int columnPane, int column, int mousePosX)
        {
            GridLayout rowFrozenMemberData1 = this.GetRowHeaderPane(true);
            // A pane of -2 uses the column segment start, and any other pane locates the column
            // within that pane; panes -2 and -1 both map to frame index 0. Inside a real pane a
            // missing band is replaced with one built from the mouse position; for -2 a missing
            // band starts nothing.
            AxisBand band = columnPane == -2 ? this.GetColumnSegmentStart(column) : this.GetColumnSegmentInPane(columnPane, column);
            int paneIndex = columnPane == -2 || columnPane == -1 ? 0 : columnPane;
            if (columnPane != -2 && band == null)
                band = new AxisBand(column, mousePosX,0);
            
            if (band != null)
            {
                // Cell and filter-bar editing must stop first. If either refuses, the method
                // returns before any drag state is set.
                SyncLinkedViews(this);
                if (EditMode && !StopCellEditing())
                    return;
                if (FilterBarEditMode && !StopFilterBarEditing())
                    return;
                // Only one edit state of the formula editor is ended, checked in this order: dirty
                // text, formula editing, then chart shape editing.
                if (spreadControl != null && spreadControl._br != null)
                {
                    var formula = spreadControl._br; 

                    if (formula.IsDirty)
                    {
                        formula.EndTextEdit(spreadControl.p_d, false);
                    }
                    else if (formula.IsFormulaEditing)
                    {
                        formula.EndFormulaEdit(this, false);
                    }
                    else if (formula.CanStartChartEdit)
                    {
                        formula.ClearEditingShape();
                    }
                }
                // isClipboardBusy stays true until CancelColumnResizing clears it.
                isClipboardBusy = true;
                if (ActiveEditStateValue != null && ActiveEditStateValue.HasFields)
                    Invalidate(ActiveEditStateValue.bounds);
                // ContinueColumnResizing reads these fields. dragTarget == -2 is passed on to
                // m_hp.
                dragTarget = columnPane;
                dragColumnIndex = column;
                // Left to right, the one-pixel frame starts at the band's right edge (Start + Size
                // - 1) with its lower limit just left of the band. Right to left mirrors this,
                // starting just left of the band with its limit at the band's right edge.
                if (IsLeftToRight())
                    horizontalGripper = new ResizeFrame(spreadControl, band.Start + band.Size - 1, rowFrozenMemberData1.RowCountPerPage, 1, Math.Min(rowFrozenMemberData1.FrozenColumns + rowFrozenMemberData1.ViewportColumns, rowFrozenMemberData1.FrameX) - rowFrozenMemberData1.RowCountPerPage, band.Start - 1, rowFrozenMemberData1.RowCountPerPage, rowFrozenMemberData1.GetRowStart(paneIndex) + rowFrozenMemberData1.GetRowSize(paneIndex) - 1, rowFrozenMemberData1.RowCountPerPage, mousePosX);
                else
                    horizontalGripper = new ResizeFrame(spreadControl, band.Start - 1, rowFrozenMemberData1.RowCountPerPage, 1, Math.Min(rowFrozenMemberData1.FrozenColumns + rowFrozenMemberData1.ViewportColumns, rowFrozenMemberData1.FrameX) - rowFrozenMemberData1.RowCountPerPage, rowFrozenMemberData1.GetRowStart(paneIndex), rowFrozenMemberData1.RowCountPerPage, band.Start + band.Size - 1, rowFrozenMemberData1.RowCountPerPage, mousePosX);
                horizontalGripper.Show();
            }
        }

        /// <summary>
        /// Updates the rubber band while the user drags the mouse so that it follows the cursor.
        /// </summary>
        /// <param name="x"></param>
        protected void ContinueColumnResizing(int x)
        {
            // The OS major version is read once per call. Header, footer and filter-bar repaints
            // happen only when it is 6 or higher.
            int intval = Environment.OSVersion.Version.Major;

            IsColumnHeaderActive = true;
            IsColumnFooterActive = true;
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return;
            }            
            ArrayList widthChangeExtentsList = new ArrayList();
            // When the dragged column lies in a selection, each whole-column range (Row -1) is
            // added to the extents list. Column -1 means every column, so the span becomes 0 to
            // ColumnCount - 1. Example: Column 2 with ColumnCount 3 gives 2 to 4. The list grows
            // across the loop, so each m_hp call sees all ranges so far.
            if (sheetView.IsSelected(-1, dragColumnIndex))
            {
                foreach (Model.CellRange cellRange in sheetView.GetSelections())
                {
                    if (cellRange.Row == -1)
                    {
                        int num7 = cellRange.Column == -1 ? 0 : cellRange.Column;
                        int num8 = cellRange.Column == -1 ? sheetView.ColumnCount : cellRange.ColumnCount;
                        widthChangeExtentsList.Add(new ColumnWidthChangeExtents(num7, num7 + num8 - 1));
                        // The width is the gripper's distance from its limit, divided by
                        // ScaleDimensionX and rounded up. Example: Left 180, MinLeft 99 and scale
                        // 1 give 81, measured left to right; right to left uses MaxLeft - Left.
                        int newWidth = (int)Math.Ceiling((double)((this.IsLeftToRight() ? this.horizontalGripper.Left - this.horizontalGripper.MinLeft : this.horizontalGripper.MaxLeft - this.horizontalGripper.Left) / ScaleDimensionX));
                        // Nothing happens when x equals the gripper's ExtraValue.
                        if (this.horizontalGripper.ExtraValue != x)
                        {
                            // A true result from m_hp cancels the whole resize. Otherwise, the old
                            // gripper area is repainted, the gripper moves to x, and its new
                            // rectangle and any drawing objects under it are invalidated.
                            if (!spreadControl.m_hp(this, widthChangeExtentsList, newWidth, dragTarget == -2))
                            {
                                if (this.horizontalGripper != null)
                                {
                                    InvalidateHorizontalGripper();
                                    this.horizontalGripper.SetLeft(x);
                                    Rectangle rectangle = new Rectangle(this.horizontalGripper.Left, this.horizontalGripper.Top, this.horizontalGripper.Width, this.horizontalGripper.Height);
                                    spreadControl.Invalidate(rectangle);
                                    InvalidateDrawingObjects(sheetView, rectangle);
                                    if(intval >= 6)
                                    {
                                        this.InvalidateColumnFooterCells(-1, num7, -1, num8);
                                        this.InvalidateColumnHeaderCells(-1, num7, -1, num8);
                                        this.InvalidateFilterBar(num7, num8);
                                    }
                                }
                            }
                            else
                            {
                                CancelColumnResizing();
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                // An unselected column resizes alone. Repaints cover it and the next column (count
                // 2).
                widthChangeExtentsList.Add(new ColumnWidthChangeExtents(dragColumnIndex, dragColumnIndex));
                int newWidth = (int)Math.Ceiling((double)((this.IsLeftToRight() ? this.horizontalGripper.Left - this.horizontalGripper.MinLeft : this.horizontalGripper.MaxLeft - this.horizontalGripper.Left) / ScaleDimensionX));
                if (this.horizontalGripper.ExtraValue != x)
                {
                    if (!spreadControl.m_hp(this, widthChangeExtentsList, newWidth, dragTarget == -2))
                    {
                        if (this.horizontalGripper != null)
                        {
                            InvalidateHorizontalGripper();
                            this.horizontalGripper.SetLeft(x);
                            Rectangle rectangle = new Rectangle(this.horizontalGripper.Left, this.horizontalGripper.Top, this.horizontalGripper.Width, this.horizontalGripper.Height);
                            spreadControl.Invalidate(rectangle);
                            InvalidateDrawingObjects(sheetView, rectangle);
                            if (intval >= 6)
                            {
                                this.InvalidateColumnFooterCells(-1, dragColumnIndex, -1, 2);
                                this.InvalidateColumnHeaderCells(-1, dragColumnIndex, -1, 2);
                                this.InvalidateFilterBar(dragColumnIndex, 2);
                            }
                        }
                    }
                    else
                    {
                        CancelColumnResizing();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Signals the end of a resize operation of a column.
        /// </summary>
        protected void CancelColumnResizing()
        {
            // Ends a resize by hiding and dropping the gripper and clearing isClipboardBusy.
            // Without a sheet it returns first, so both stay as they were.
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return;
            }            
            if (this.horizontalGripper != null)
                this.horizontalGripper.Hide();
            this.horizontalGripper = null;
            this.isClipboardBusy = false;
            // When edit overflow is in effect, cell editing restarts, passing the result of
            // IsFormulaEditing3.
            if (this.EffectiveAllowEditOverflow)
                this.StartCellEditing(null, this.IsFormulaEditing3());
        }
    }
}
