/*
 * Keeps SpreadView's cached state, panes, bindings and painting in step with property-change
 * notifications from SheetView objects. One handler dispatches on PropertyName. When the sender is
 * the sheet GetSheetView returns, it gets the full treatment: pane correction, sheet
 * re-attachment, active-cell repainting and binding-position sync. Any other sender sheet only has
 * its stored viewport info and the active sheet choice adjusted. Many cases run DetachSheetView
 * and then AttachSheetView before a layout reset or repaint. cachedActiveRow and
 * cachedActiveColumn keep the previous active cell until the ActiveCell case has finished
 * repainting it.
 */
using System;
using System.Windows.Forms; 
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Data.Common;
using FarPoint.Win.Spread.Model;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;
using Microsoft.Win32;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a view that includes a spread sheet view and related data.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Handles a change notification from a SheetView. The sender is cast to SheetView without
        /// a check, so it must be one. An early return leaves all cached pane and active-cell state
        /// as it was, so the next notification still sees the old values.
        /// </summary>
        internal void OnSheetViewPropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
        {
            // Nothing is done while the owning control has touch focus. With no owning control,
            // only ParentRowRemoved gets through; its case below uses parentView rather than
            // spreadControl.
            if ((spreadControl != null && spreadControl.hasTouchFocus) || (spreadControl == null && !e.PropertyName.Equals("ParentRowRemoved")))
            {
                return;
            }
            SheetView view = (SheetView)sender;
            // When the sender's HasDefaultStyle is true, only ZoomFactor, Visible and SheetName go
            // on, and every other name returns here. The same flag later skips the top-row and
            // left-column clamping.
            bool headerSheet = view.HasDefaultStyle;
            if (headerSheet && e.PropertyName != "ZoomFactor" && e.PropertyName != "Visible" && e.PropertyName != "SheetName")
            {
                return;
            }

            // SheetNameChanged is raised for every sender sheet, before the split on whether the
            // sender is the displayed sheet.
            if (e.PropertyName == "SheetName")
            {
                spreadControl.RaiseSheetNameChanged(view);
            }
            SheetView sheet = GetSheetView();
            // The four saved values hold, in order, the active row pane, the active column pane,
            // the row pane count and the column pane count, read before any case changes them.
            // Panes are numbered -1 for leading frozen cells, 0 to count-1 for scrolling panes,
            // and count for trailing frozen cells. A pane count therefore also serves as the index
            // of the trailing pane.
            int oldLocalRowPane = GetActiveRowPane();
            int oldLocalRowPaneRelative = GetActiveColumnPane();
            int oldLocalColumnPane = GetRowPaneCount();
            int oldLocalColumnPaneRelative = GetColumnPaneCount();
            // The first branch handles a notification from the sheet this view displays. The else
            // branch handles one from any other sheet in the view.
            if (sender == sheet)
            {
                // An empty or null name is treated as a general change and handled together with
                // Visible. Null is caught here, so the Equals calls further down this branch never
                // run on a null name.
                if (e.PropertyName == string.Empty || e.PropertyName == null ||
                    e.PropertyName == "Visible")
                {
                    // For Visible, the refresh is skipped while AreHiddenSheetsShown is true.
                    // Empty and null names always refresh.
                    if (e.PropertyName != "Visible" || !AreHiddenSheetsShown)
                    {
                        ValidateViewport(sheet);

                        SpreadViewportInfo info = GetActiveViewportInfo();
                        // The frozen counts and active cell are copied into fields here. The pane
                        // rules below read these copies, and the ActiveCell case later treats this
                        // cell as the previous one.
                        this.frozenRowCount = sheet.FrozenRowCount;
                        this.frozenColumnCount = sheet.FrozenColumnCount;
                        this.frozenTrailingRowCount = sheet.FrozenTrailingRowCount;
                        this.frozenTrailingColumnCount = sheet.FrozenTrailingColumnCount;
                        this.cachedActiveRow = sheet.ActiveRowIndex;
                        this.cachedActiveColumn = sheet.ActiveColumnIndex;
                        // Each scrolling row pane's top row is raised to at least FrozenRowCount,
                        // so a pane never starts inside the frozen rows. For example,
                        // FrozenRowCount 3 and TopRow[0] of 1 give TopRow[0] of 3. The virtual Y
                        // and X offsets are recomputed after each pass.
                        if (!headerSheet)
                        {
                            for (int p = 0; p < info.RowPaneCount; p++)
                            {
                                info.TopRow[p] = System.Math.Max(frozenRowCount, info.TopRow[p]);
                            }
                            info.UpdatedViewportVirtualY(sheet);

                            for (int p = 0; p < info.ColumnPaneCount; p++)
                            {
                                info.LeftColumn[p] = System.Math.Max(frozenColumnCount, info.LeftColumn[p]);
                            }
                            info.UpdatedViewportVirtualX(sheet);
                        }

                        // Moves the active row pane to where the active row now lies. Take 100
                        // rows, 2 leading and 3 trailing frozen rows, and one row pane. Row 1 in
                        // pane 0 goes to pane -1. Row 98 (98 >= 100-3) goes to pane 1, the
                        // trailing pane. Row 50 in pane -1 goes to pane 0, and row 50 in pane 1
                        // also goes to pane 0. The column pane passed is the one saved on entry.
                        if (this.cachedActiveRow >= 0 && this.cachedActiveRow < frozenRowCount && oldLocalRowPane != -1)
                        {
                            SetActivePane(-1, oldLocalRowPaneRelative, true);
                        }
                        else if (sheet.RowCount - frozenTrailingRowCount <= this.cachedActiveRow && oldLocalRowPane != oldLocalColumnPane)
                        {
                            SetActivePane(oldLocalColumnPane, oldLocalRowPaneRelative, true);
                        }
                        else if (frozenRowCount <= this.cachedActiveRow && oldLocalRowPane == -1)
                        {
                            SetActivePane(0, oldLocalRowPaneRelative, true);
                        }
                        else if (this.cachedActiveRow >= 0 && this.cachedActiveRow < sheet.RowCount - this.frozenTrailingRowCount && oldLocalRowPane == oldLocalColumnPane)
                        {
                            SetActivePane(oldLocalColumnPane - 1, oldLocalRowPaneRelative, true);
                        }

                        // Same pane rule for the active column. -1 is the leading frozen columns,
                        // ColumnPaneCount is the trailing frozen columns, and scrolling columns
                        // are 0..count-1. The row pane passed in is the one left by the row
                        // fix-up above.
                        if (this.cachedActiveColumn >= 0 && this.cachedActiveColumn < frozenColumnCount && oldLocalRowPaneRelative != -1)
                        {
                            SetActivePane(GetActiveRowPane(), -1, true);
                        }
                        else if (sheet.ColumnCount - this.frozenTrailingColumnCount <= this.cachedActiveColumn && oldLocalRowPaneRelative != oldLocalColumnPaneRelative)
                        {
                            // Example: 20 columns, 1 leading and 2 trailing frozen columns, one
                            // column pane. Active column 18 satisfies 20-2 <= 18, so from pane 0
                            // it moves to pane 1, the trailing pane.
                            SetActivePane(GetActiveRowPane(), oldLocalColumnPaneRelative, true);
                        }
                        else if (frozenColumnCount <= this.cachedActiveColumn && oldLocalRowPaneRelative == -1)
                        {
                            SetActivePane(GetActiveRowPane(), 0, true);
                        }
                        else if (this.cachedActiveColumn >= 0 && this.cachedActiveColumn < sheet.ColumnCount - this.frozenTrailingColumnCount && oldLocalRowPaneRelative == oldLocalColumnPaneRelative)
                        {
                            SetActivePane(GetActiveRowPane(), oldLocalColumnPaneRelative - 1, true);
                        }

                        // Taken before the sheet is detached and reattached, so the comparison
                        // uses cachedSheetView as it stood on entry. When true, the sheet tabs are
                        // refreshed after the layouts are reset.
                        bool forceLayoutSheetsRefresh = e.PropertyName == "Visible" && sheet != cachedSheetView;

                        DetachSheetView();
                        // For Visible, the active sheet becomes the first sheet in sheetViews
                        // order that IsSheetVisible accepts, or -1 when none does. With A hidden
                        // and B and C visible, the index becomes 1. The choice is made between
                        // DetachSheetView and AttachSheetView, so the reattach runs with the new
                        // activeSheet.
                        if (e.PropertyName == "Visible")
                        {
                            bool changed = false;
                            foreach (SheetView s in this.sheetViews)
                            {
                                if (IsSheetVisible(s))
                                {
                                    this.activeSheet = sheetViews.IndexOf(s);
                                    changed = true;
                                    break;
                                }
                            }
                            if (!changed)
                            {
                                this.activeSheet = -1;
                            }
                        }
                        AttachSheetView();
                        // ResetLayout runs on this view and then on each ancestor reached through
                        // parentView.
                        for (SpreadView v = this; v != null; v = v.parentView)
                        {
                            v.ResetLayout();
                        }

                        if (forceLayoutSheetsRefresh)
                        {
                            Owner.RefreshSheetTabs(true);
                        }

                        // The formula box is refreshed for the active cell, with the view row and
                        // column converted to model indexes first.
                        if (formulaTextBox != null)
                        {
                            RefreshFormulaForCell(sheet.GetModelRowFromViewRow(sheet.ActiveRowIndex), sheet.GetModelColumnFromViewColumn(sheet.ActiveColumnIndex));
                        }
                        // SetAutoImeMode is followed by ApplyImeMode here and in every other case
                        // of this handler that updates IME state.
                        SetAutoImeMode();
                        ApplyImeMode();
                    }
                }
                else if (e.PropertyName == "SheetName")
                {
                    // Only the left tab and, when present, the formula box text are refreshed.
                    // SheetNameChanged was already raised above.
                    NotifyLeftTabChanged();
                    if (formulaTextBox != null)
                    {
                        RefreshFormulaTextBox(true);
                    }
                }
                else if (e.PropertyName == "RowHeaderDataModel")
                {
                    // Each model-replacement case from here on pairs DetachSheetView with
                    // AttachSheetView, then does its own follow-up. Data and axis models get
                    // ResetLayout, and style models get Invalidate. Each span model gets its own
                    // offset, layout or cache clear.
                    DetachSheetView();
                    AttachSheetView();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("RowHeaderStyleModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    Invalidate();
                }
                else if (e.PropertyName == "RowHeaderColumnAxisModel")
                {
                    DetachSheetView();
                    AttachSheetView();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("RowHeaderSpanModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    ClearHorizontalOffsets();
                }
                else if (e.PropertyName.Equals("SheetCornerSpanModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    InvalidateLayout();
                }
                else if (e.PropertyName == "SheetCornerDataModel")
                {
                    DetachSheetView();
                    AttachSheetView();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("SheetCornerStyleModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    Invalidate();
                }
                else if (e.PropertyName == "ColumnHeaderDataModel")
                {
                    DetachSheetView();
                    AttachSheetView();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("ColumnHeaderStyleModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    Invalidate();
                }
                else if (e.PropertyName.Equals("FilterBarStyleContainer"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    Invalidate();
                }
                else if (e.PropertyName == "ColumnHeaderRowAxisModel")
                {
                    DetachSheetView();
                    AttachSheetView();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("ColumnHeaderSpanModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    ClearVerticalOffsets();
                }
                else if (e.PropertyName == "ColumnFooterDataModel")
                {
                    DetachSheetView();
                    AttachSheetView();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("ColumnFooterStyleModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    Invalidate();
                }
                else if (e.PropertyName == "ColumnFooterRowAxisModel")
                {
                    DetachSheetView();
                    AttachSheetView();
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("ColumnFooterSpanModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    ClearPaneCache();
                }
                else if (e.PropertyName.Equals("DataModel"))
                {
                    // A new data model also resets both sets of scroll bars. Every child workbook
                    // returned by GetChildWorkbooks is then removed through RemoveChildWorkbook.
                    DetachSheetView();
                    AttachSheetView();

                    ResetLayout();
                    ResetHorizontalScrollBars();
                    ResetVerticalScrollBars();

                    ArrayList workbooks = GetChildWorkbooks();
                    foreach (SpreadView w in workbooks)
                    {
                        RemoveChildWorkbook(w);
                    }
                }
                else if (e.PropertyName.Equals("DataSource"))
                {
                    // A DataSource change only clears SplitBoxLocation and SkinRenderer. Unlike
                    // DataModel, it does no detach, attach or layout reset here.
                    this.SplitBoxLocation = Point.Empty;
                    this.SkinRenderer = null;
                }
                else if (e.PropertyName.Equals("StyleModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    Invalidate();
                    SetAutoImeMode();
                    ApplyImeMode();
                }
                else if (e.PropertyName.Equals("ConditionalFormatting"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    Invalidate();
                }
                else if (e.PropertyName.Equals("RowAxisModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    InvalidateRows();
                }
                else if (e.PropertyName.Equals("ColumnAxisModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    InvalidateColumns();
                }
                else if (e.PropertyName.Equals("SelectionModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    Invalidate();
                }
                else if (e.PropertyName.Equals("SpanModel"))
                {
                    DetachSheetView();
                    AttachSheetView();
                    ResetSpanCache();
                }

                else if (e.PropertyName.Equals("AllowTableCorner"))
                {
                    this.InvalidateCorner();
                }

                else if (e.PropertyName.Equals("VisualStyles"))
                {
                    // The sheet's VisualStyles value is copied to each vertical and horizontal
                    // scroll bar. Null arrays and null entries are skipped.
                    if (this.VerticalScrollBars != null)
                    {
                        for (int i = 0; i < this.VerticalScrollBars.Length; i++)
                        {
                            if (this.VerticalScrollBars[i] != null)
                            {
                                this.VerticalScrollBars[i].VisualStyles = sheet.VisualStyles;
                            }
                        }
                    }
                    if (this.horizontalScrollBars != null)
                    {
                        for (int i = 0; i < this.horizontalScrollBars.Length; i++)
                        {
                            if (this.horizontalScrollBars[i] != null)
                            {
                                this.horizontalScrollBars[i].VisualStyles = sheet.VisualStyles;
                            }
                        }
                    }
                }
                else if (e.PropertyName.Equals("DataAllowAddNew"))
                {
                    ClearHorizontalOffsets();
                }

                else if (e.PropertyName.Equals("ActiveCell"))
                {
                    // When the sheet has no columns, the row comes from the activeRow field rather
                    // than ActiveRowIndex. Likewise, the column comes from activeColumn when there
                    // are no rows.
                    int row = (sheet.ColumnCount == 0) ? sheet.activeRow : sheet.ActiveRowIndex;
                    int column = (sheet.RowCount == 0) ? sheet.activeColumn : sheet.ActiveColumnIndex;

                    // Returns without touching the cached active cell when an index is past the
                    // last row or column; -1 passes this check. With RowCount 10, a row of 10
                    // returns here.
                    if (row >= sheet.RowCount || column >= sheet.ColumnCount)
                    {
                        return;
                    }

                    RefreshCameraShapes(sheet);
                    RefreshSelectionPreview(sheet, false, false);
                    // cachedActiveRow and cachedActiveColumn still hold the previous active cell.
                    // The work up to their assignment below runs only when the cell moved, and it
                    // uses them to repaint the old position.
                    if (this.cachedActiveRow != row || this.cachedActiveColumn != column)
                    {
                        // An open editor is stopped before any repainting. With a formula box, the
                        // ranges it shows are cleared and refreshed.
                        if (this.activeEditor != null)
                        {
                            this.StopCellEditing();
                        }

                        if (formulaTextBox != null)
                        {
                            ClearAndRefreshRanges();
                        }

                        // Each ButtonDrawModes flag set in ButtonDrawMode2 repaints the old and
                        // new cell, row or column where those buttons are drawn. The row and
                        // column forms pass -1 for the index and count of the other axis.
                        if ((ButtonDrawMode2 & ButtonDrawModes.CurrentCell) != 0)
                        {
                            if (this.cachedActiveRow != row || this.cachedActiveColumn != column)
                            {
                                InvalidateRange(this.cachedActiveRow, this.cachedActiveColumn, 1, 1, true);
                                InvalidateRange(row, column, 1, 1, true);
                            }
                        }
                        if ((ButtonDrawMode2 & ButtonDrawModes.CurrentRow) != 0)
                        {
                            if (this.cachedActiveRow != row)
                            {
                                InvalidateRange(this.cachedActiveRow, -1, 1, -1, true);
                                InvalidateRange(row, -1, 1, -1, true);
                            }
                        }
                        if ((ButtonDrawMode2 & ButtonDrawModes.CurrentColumn) != 0)
                        {
                            if (this.cachedActiveColumn != column)
                            {
                                InvalidateRange(-1, this.cachedActiveColumn, -1, 1, true);
                                InvalidateRange(-1, column, -1, 1, true);
                            }
                        }
                        // In RowMode, when the row changed, the old and new rows and their row
                        // header cells are repainted. The old row gets extra padding.
                        if ((OperationMode == FarPoint.Win.Spread.OperationMode.RowMode)
                            && this.cachedActiveRow != row)
                        {
                            this.InvalidateRowHeaderCells(this.cachedActiveRow, -1, 1, -1);
                            // The padding is 17 when IsTouchStatus or PaintSelectionBorder holds
                            // and UsesOptimizedTouchSelection is true, 3 when either holds without
                            // it, and 0 otherwise.
                            int selBorderThickness = IsTouchStatus || PaintSelectionBorder
                                ? (this.UsesOptimizedTouchSelection() ? 17 : 3)
                                : 0;
                            this.InvalidateRangeWithPadding(this.cachedActiveRow, -1, 1, -1, true, false, selBorderThickness, selBorderThickness);
                            this.InvalidateRowHeaderCells(row, -1, 1, -1);
                            InvalidateRange(row, -1, 1, -1, true);
                        }
                        // The row header cells of the old and new rows are repainted in every
                        // operation mode.
                        UpdateActiveSelection(false);
                        InvalidateRowHeaderCells(cachedActiveRow, -1, 1, -1);
                        InvalidateRowHeaderCells(row, -1, 1, -1);

                        // Column header repainting depends on table membership. When the old and
                        // new cells lie in different TableView objects, a table with visible
                        // header cells is repainted over its whole DataRange column span. For that
                        // call isRedrawing is forced false and then restored. A cell outside such
                        // a table repaints just its own column header. Within one table, only the
                        // two column headers are repainted.
                        TableView oldTable = sheet.GetTable(cachedActiveRow, cachedActiveColumn);
                        TableView newTable = sheet.GetTable(row, column);
                        if (oldTable != newTable)
                        {
                            bool oldSheetForceInvalidFlag = sheet.isRedrawing;
                            bool oldTableHasHeaderCells = IsTableHeaderVisible(sheet, oldTable);
                            bool newTableHasHeaderCells = IsTableHeaderVisible(sheet, newTable);
                            if (oldTableHasHeaderCells || newTableHasHeaderCells)
                            {
                                this.buttonsByCell.Clear(); //cell formatting cache may have changed
                            }
                            if (oldTableHasHeaderCells)
                            {
                                // Force invalidation for header cells region.
                                sheet.isRedrawing = false;
                                InvalidateColumnHeaderCells(-1, oldTable.DataRange.Column,
                                    -1, oldTable.DataRange.ColumnCount);
                                sheet.isRedrawing = oldSheetForceInvalidFlag;
                            }
                            else
                            {
                                InvalidateColumnHeaderCells(-1, this.cachedActiveColumn, -1, 1);
                            }
                            if (newTableHasHeaderCells)
                            {
                                // Force invalidation for header cells region.
                                sheet.isRedrawing = false;
                                InvalidateColumnHeaderCells(-1, newTable.DataRange.Column,
                                    -1, newTable.DataRange.ColumnCount);
                                sheet.isRedrawing = oldSheetForceInvalidFlag;
                            }
                            else
                            {
                                InvalidateColumnHeaderCells(-1, column, -1, 1);
                            }
                        }
                        else
                        {
                            InvalidateColumnHeaderCells(-1, this.cachedActiveColumn, -1, 1);
                            InvalidateColumnHeaderCells(-1, column, -1, 1);
                        }
                        // Footer cells of the old and new columns are repainted in every case of
                        // this block.
                        InvalidateColumnFooterCells(-1, this.cachedActiveColumn, -1, 1);
                        InvalidateColumnFooterCells(-1, column, -1, 1);

                        // Autocomplete items are rebuilt only when the formula box has
                        // AutoComplete on, the new cell is a real cell, and the control lacks
                        // touch focus. Otherwise AutoCompleteItems is set to null.
                        if (formulaTextBox != null && formulaTextBox.AutoComplete && row != -1 && column != -1 && !spreadControl.hasTouchFocus)
                        {
                            InvalidateAutoComplete(row, column);
                        }
                        else
                        {
                            AutoCompleteItems = null;
                        }

                        // The binding position is synced only when the row changed. A view with no
                        // Parent pushes the new row to the binding manager. A view with a Parent
                        // calls RefreshActiveRowData instead.
                        if (this.cachedActiveRow != row)
                        {
                            if (Parent == null)
                            {
                                // The push needs a binding manager, bindingUpdating being false,
                                // and a data model that implements IDataSourceSupport.
                                if (this.bindingManager != null && !this.bindingUpdating)
                                {
                                    if (sheet.DataModel is IDataSourceSupport)
                                    {
                                        IDataSourceSupport support = (IDataSourceSupport)sheet.DataModel;
                                        // The view row is converted to a model row and then to a
                                        // data row. For a row that IUnboundRowSupport reports as
                                        // unbound, the data row is replaced by the current
                                        // Position, so the binding position stays where it is.
                                        int dataRow = support.GetDataRowFromModelRow(sheet.GetModelRowFromViewRow(row));
                                        if ((support != null) && (support is IUnboundRowSupport)
                                            && !((IUnboundRowSupport)support).IsRowBound((int)sheet.GetModelRowFromViewRow(row)))
                                        {
                                            dataRow = bindingManager.Position; //use the same row, keep the data position
                                        }

                                        // Position is set only for a data row from 0 to Count-1.
                                        // Any other value pushes nothing.
                                        if (dataRow >= 0 && dataRow < bindingManager.Count)
                                        {
                                            try
                                            {
                                                // suppressBindingEvents keeps the position change
                                                // from echoing back into the view. When the setter
                                                // throws, the catch runs and the flag is cleared after it.
                                                suppressBindingEvents = true;
                                                if (bindingManager.Position != dataRow)
                                                {
                                                    bindingManager.Position = dataRow;
                                                }
                                                suppressBindingEvents = false;
                                            }
                                            catch (Exception ex)
                                            {
                                                // Validation-type failures, such as a bad argument,
                                                // index or constraint, or a disallowed null, are
                                                // reported as edit errors on the old cell, and the
                                                // position set is tried once more. A failure of
                                                // that retry is ignored, as the error is reported next.
                                                if ((ex is System.ArgumentException)
                                                    || (ex is System.IndexOutOfRangeException)
                                                    || (ex is ArgumentOutOfRangeException)
                                                    || (ex is ConstraintException)
                                                    || (ex is InvalidConstraintException)
                                                    || (ex is NoNullAllowedException))
                                                {
                                                    try
                                                    {
                                                        bindingManager.Position = dataRow;
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }

                                                    // When RaiseEditErrorWithException returns false, a
                                                    // plain InvalidCellData edit error is raised for the
                                                    // previous cell instead.
                                                    if (!this.spreadControl.RaiseEditErrorWithException(this, true, EditError.None, this.cachedActiveRow, this.cachedActiveColumn, ex.Message, ex, false))
                                                    {
                                                        this.spreadControl.RaiseEditError(this, EditError.InvalidCellData, this.cachedActiveRow, this.cachedActiveColumn);
                                                    }
                                                }
                                                else
                                                {
                                                    // Any other exception type repaints the old row and
                                                    // is reported for the whole row. If
                                                    // RaiseEditErrorWithException returns false, it is
                                                    // rethrown wrapped in a new Exception. Either way,
                                                    // the return skips the rest of the active-cell work,
                                                    // so the cached active cell is not updated.
                                                    InvalidateCells(this.cachedActiveRow, -1, 1, -1);
                                                    if (!this.spreadControl.RaiseEditErrorWithException(this, false, EditError.None, this.cachedActiveRow, -1, ex.Message, ex, false))
                                                    {
                                                        throw new Exception(SpreadResources.Strings.GetString("RalraNo.ErrorSettingPositionInBindingManager"), ex);
                                                    }
                                                    return;
                                                }
                                                // After a validation-type failure, the old row is
                                                // repainted and processing goes on to update the
                                                // cached active cell.
                                                InvalidateCells(this.cachedActiveRow, -1, 1, -1);
                                            }
                                            finally
                                            {
                                                suppressBindingEvents = false;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                RefreshActiveRowData(sheet);
                            }
                        }

                        // ProcessSparklineClick is called with false, first for the previous cell
                        // and then for the new one.
                        ProcessSparklineClick(cachedActiveRow, cachedActiveColumn, false);
                        ProcessSparklineClick(row, column, false);
                        // Dynamic arrays are repainted at the old and then the new model cell. The
                        // call is skipped for a data model implementing IGroupSupport, and for
                        // negative model indexes such as those of a -1 active row.
                        int modelRow = (int)sheet.GetModelRowFromViewRow(this.cachedActiveRow);
                        int modelColumn = (int)sheet.GetModelColumnFromViewColumn(this.cachedActiveColumn);
                        if (!(sheet.DataModel is IGroupSupport) && modelRow >= 0 && modelColumn >= 0)
                        {
                            InvalidateDynamicArray(sheet.Worksheet, modelRow, modelColumn);
                        }
                        modelRow = (int)sheet.GetModelRowFromViewRow(row);
                        modelColumn = (int)sheet.GetModelColumnFromViewColumn(column);
                        if (!(sheet.DataModel is IGroupSupport) && modelRow >= 0 && modelColumn >= 0)
                        {
                            InvalidateDynamicArray(sheet.Worksheet, modelRow, modelColumn);
                        }
                        bool oldCellChange = this.cachedActiveRow != row || this.cachedActiveColumn != column;
                        if (oldCellChange)
                        {
                            ClearActiveEditState();
                            RefreshScrollPanels();
                        }
                        // The cached active cell is overwritten only here, after every call above
                        // that needed the old position. Moving these lines up would make those
                        // calls repaint the new cell twice and the old cell never.
                        this.cachedActiveRow = row;
                        this.cachedActiveColumn = column;
                        // cachedRanges is cleared and GetSpanRanges called between two
                        // InvalidateCachedRangeCells calls. The invalidation therefore runs once
                        // before the ranges are rebuilt and once after.
                        InvalidateCachedRangeCells();
                        this.cachedRanges = null;
                        GetSpanRanges();
                        InvalidateCachedRangeCells();
                        UpdateActiveSelection(false);
                        // The row and column scroll positions are updated with the pane values
                        // saved on entry. The row call is passed FrozenTrailingRowCount and the
                        // column call FrozenTrailingColumnCount.
                        UpdateRowScrollPosition(sheet, oldLocalRowPane, oldLocalRowPaneRelative, oldLocalColumnPane, sheet.FrozenRowCount, sheet.FrozenTrailingRowCount, row);
                        UpdateColumnScrollPosition(sheet, oldLocalRowPane, oldLocalRowPaneRelative, oldLocalColumnPaneRelative, sheet.FrozenColumnCount, sheet.FrozenTrailingColumnCount, column);

                        // RefreshFormulaTextBox runs whether or not a formula box exists. Only the
                        // read-only update below needs one.
                        RefreshFormulaTextBox(false);
                        if (formulaTextBox != null)
                        {
                            // While the sheet is editable or EditingSheetViewIndex is set, a
                            // protected sheet makes the box read-only exactly when the new active
                            // cell exists and its style is locked. An unprotected sheet leaves
                            // ReadOnly unchanged here.
                            if (sheet.EffectiveOperationMode != OperationMode.ReadOnly || this.EditingSheetViewIndex != -1)
                            {
                                if (sheet.Protect)
                                {
                                    Cell cell = sheet.ActiveCell;
                                    formulaTextBox.ReadOnly = (cell != null && sheet.GetCellStyleFormat(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false).Protection.Locked);
                                }
                            }
                        }

                        // A non-empty Bounds2 of the drop-down button is repainted before the
                        // button info is replaced with a fresh one, so the area it covered is
                        // drawn again.
                        if (!this.DropDownButton.Bounds2.IsEmpty)
                        {
                            this.Invalidate(this.DropDownButton.Bounds2);
                        }
                        this.DropDownButton = new DropDownButtonInfo();
                        // The selection preview is refreshed a second time, now with true as its
                        // first flag, after the cached cell has been updated.
                        RefreshSelectionPreview(sheet, true, false);

                        RefreshFocusIndicator();
                    }
                    // IME mode is reapplied even when the active cell did not move, unless the
                    // control has touch focus or IsInitialized2 is true.
                    if (!spreadControl.hasTouchFocus && !spreadControl.IsInitialized2)
                    {
                        SetAutoImeMode();
                        ApplyImeMode();
                    }

                }
                else if (e.PropertyName.Equals("FrozenRowCount") ||
                    e.PropertyName.Equals("FrozenTrailingRowCount"))
                {
                    // A change in leading or trailing frozen rows updates the row viewports.
                    // Column viewports are updated too, but only when frozen columns exist. Layout
                    // is reset after either kind of update.
                    UpdateRowViewports(sheet);
                    if (sheet.FrozenColumnCount > 0)
                    {
                        UpdateColumnViewports(sheet);
                    }
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("FrozenColumnCount") ||
                    e.PropertyName.Equals("FrozenTrailingColumnCount"))
                {
                    // Mirror of the row case: the column viewports are always updated, and the row
                    // viewports only when FrozenRowCount is above 0.
                    UpdateColumnViewports(sheet);
                    if (sheet.FrozenRowCount > 0)
                    {
                        UpdateRowViewports(sheet);
                    }
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("FrozenTrailingStickToEdge"))
                {
                    ResetLayout();
                }
                else if (e.PropertyName.Equals("RowHeaderAutoText"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("StartingRowNumber"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("RowHeaderAutoTextIndex"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnHeaderAutoText"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("DataAutoHeadings"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("StartingColumnNumber"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnHeaderAutoTextIndex"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("Protect"))
                {
                    // With a formula box, while the sheet is editable or EditingSheetViewIndex is
                    // set, protection makes the box read-only for a locked active cell, and
                    // unprotecting clears ReadOnly. The view is repainted either way.
                    if (formulaTextBox != null)
                    {
                        if (sheet.EffectiveOperationMode != OperationMode.ReadOnly || this.EditingSheetViewIndex != -1)
                        {
                            if (sheet.Protect)
                            {
                                Cell newActiveCell = sheet.ActiveCell;
                                formulaTextBox.ReadOnly = (newActiveCell != null && sheet.GetCellStyleFormat(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false).Protection.Locked);
                            }
                            else
                            {
                                formulaTextBox.ReadOnly = false;
                            }
                        }
                    }
                    Invalidate();
                }
                else if (e.PropertyName.Equals("EnableDiagonalLine"))
                {
                    // The span cache is reset before the repaint.
                    ResetSpanCache();
                    Invalidate();
                }
                else if (e.PropertyName.Equals("GrayAreaBackColor"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("LockBackColor"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("LockForeColor"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("SelectionBackColor"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("SelectionForeColor"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("SelectionStyle"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("NamedStyles"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ZoomFactor"))
                {
                    // Scroll offsets are scaled by the sheet's ScaleDimensionX. Both layout
                    // engines are dropped, and the pane is disposed and cleared. Cell and
                    // filter-bar editing stop before the layout is reset and the view repainted.
                    ScaleScrollOffsets(sheet.ScaleDimensionX);
                    contentHorizonLayoutEngine = null;
                    contentVerticalLayoutEngine = null;
                    if (pane != null)
                    {
                        pane.Dispose();
                    }
                    pane = null;
                    StopCellEditing();
                    StopFilterBarEditing();
                    ResetLayout();
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ExpandState") ||
                    e.PropertyName.Equals("ChildVisible"))
                {
                    // Expand-state and child-visibility changes work on the root workbook from
                    // GetRootWorkbook: it stops editing and resets its layout, not this view.
                    SpreadView root = GetRootWorkbook();
                    root.StopCellEditing();
                    root.StopFilterBarEditing();
                    root.ResetLayout();
                }
                else if (e.PropertyName.Equals("OperationMode"))
                {
                    // The formula box is read-only exactly when the sheet's effective mode is
                    // ReadOnly and EditingSheetViewIndex is -1. Otherwise it is editable. The view
                    // is repainted in both cases.
                    if (sheet.EffectiveOperationMode == OperationMode.ReadOnly && this.EditingSheetViewIndex == -1)
                    {
                        if (formulaTextBox != null)
                        {
                            formulaTextBox.ReadOnly = true;
                        }
                    }
                    else
                    {
                        if (formulaTextBox != null)
                        {
                            formulaTextBox.ReadOnly = false;
                        }
                    }
                    Invalidate();
                }
                else if (e.PropertyName.Equals("CornerHorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("CornerVerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnFooterSheetCornerHorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnFooterSheetCornerVerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("RowHeaderHorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("RowHeaderVerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnHeaderHorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnHeaderVerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("FilterBarVerticalGridLine") ||
                         e.PropertyName.Equals("FilterBarHorizontalGridLine"))
                {
                    // Filter-bar grid lines repaint only the filter bar. Header grid lines and
                    // FilterBarHeaderStyle repaint only the filter-bar header.
                    InvalidateFilterBar();
                }
                else if (e.PropertyName.Equals("FilterBarHeaderHorizontalGridLine") ||
                         e.PropertyName.Equals("FilterBarHeaderVerticalGridLine") ||
                         e.PropertyName.Equals("FilterBarHeaderStyle"))
                {
                    InvalidateFilterBarHeader();
                }
                else if (e.PropertyName.Equals("AutoFilterMode"))
                {
                    // Reset dialog cache.
                    this.ColumnFilterStates.Clear();
                    ColumnSortStates.Clear();
                    if (this.FilterBarEditMode)
                    {
                        this.StopFilterBarEditing();
                    }

                    // The row header pane's ExtraHeight shows whether room is currently laid out
                    // above the rows. Layouts are reset only when that disagrees with the new
                    // mode. For example, ExtraHeight 0 with the mode now FilterBar resets, while
                    // ExtraHeight 0 with any other mode does not.
                    GridLayout oldChange = GetRowHeaderPane(true);
                    int count = oldChange.ExtraHeight;
                    if ((count > 0 && sheet.AutoFilterMode != AutoFilterMode.FilterBar) ||
                        (count <= 0 && sheet.AutoFilterMode == AutoFilterMode.FilterBar))
                    {
                        // This view's layout is reset only when RootContainer is set. The root
                        // workbook's layout is reset in both cases, followed by
                        // RefreshDrawingContainer.
                        if (RootContainer != null)
                        {
                            ResetLayout();
                        }

                        SpreadView root = GetRootWorkbook();
                        root.ResetLayout();

                        RefreshDrawingContainer();
                    }
                }
                else if (e.PropertyName.Equals("ColumnFooterHorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("ColumnFooterVerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("HorizontalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("VerticalGridLine"))
                {
                    Invalidate();
                }
                else if (e.PropertyName.Equals("SheetCornerStyle"))
                {
                    InvalidateCorner();
                }
                else if (e.PropertyName.Equals("ColumnFooterSheetCornerStyle"))
                {
                    InvalidateFooterCorner();
                }
                else if (e.PropertyName.Equals("ColumnHeaderVisible") ||
                         e.PropertyName.Equals("RowHeaderVisible") ||
                         e.PropertyName.Equals("ColumnFooterVisible"))
                {
                    // Showing or hiding a header or footer resets this view's layout and the root
                    // workbook's, then refreshes the drawing container.
                    ResetLayout();

                    SpreadView root = GetRootWorkbook();
                    root.ResetLayout();

                    RefreshDrawingContainer();
                }
                else if (e.PropertyName.Equals("ParentRowRemoved"))
                {
                    // The view removes itself from its parent's child workbooks. A view without a
                    // parent does nothing.
                    if (parentView != null)
                    {
                        parentView.RemoveChildWorkbook(this);
                    }
                }
                else if (e.PropertyName.Equals("AutoSortEnhancedContextMenu"))
                {
                    // Only the column filter and sort state caches are cleared; no repaint is
                    // requested.
                    this.ColumnFilterStates.Clear();
                    this.ColumnSortStates.Clear();
                }
                else if (e.PropertyName.Equals("rowIndexes") ||
                    e.PropertyName.Equals("columnIndexes"))
                {
                    // A change to the row or column index order detaches the scroll bars, resets
                    // layout and reapplies IME mode.
                    DetachScrollBars();
                    ResetLayout();
                    SetAutoImeMode();
                    ApplyImeMode();

                    // A column reorder also clears the per-column caches: filter and sort states,
                    // buttons by cell, table ranges and drag-fill state. It replaces the focus
                    // overlay and drop-down button with fresh infos and clears the active edit
                    // state.
                    if (e.PropertyName.Equals("columnIndexes"))
                    {
                        this.ColumnFilterStates.Clear();
                        this.ColumnSortStates.Clear();
                        this.buttonsByCell.Clear();
                        this.focusOverlay = new DropDownButtonInfo();
                        this.tableRangeCache.Clear();
                        this.DropDownButton = new DropDownButtonInfo();
                        this.dragFillStateByKey.Clear();
                        ClearActiveEditState();
                    }
                    // After a row reorder with a binding manager and a data-source model, Position
                    // is moved to the active row's data row, and the handler returns. A data row
                    // of -1 leaves Position alone.
                    if (this.bindingManager != null && e.PropertyName.Equals("rowIndexes"))
                    {
                        if (sheet.DataModel is IDataSourceSupport)
                        {
                            int activeRow = sheet.ActiveRowIndex;
                            int modelRow = (int)sheet.GetModelRowFromViewRow(activeRow);
                            int dataRow = ((IDataSourceSupport)sheet.DataModel).GetDataRowFromModelRow(modelRow);
                            if (dataRow != -1)
                            {
                                suppressBindingEvents = true;
                                this.bindingManager.Position = dataRow;
                                suppressBindingEvents = false;
                                return;
                            }
                        }
                    }
                }
                else if (e.PropertyName.Equals("OpenExcel"))
                {
                    // Only a sender found in spreadControl.Sheets counts. Setting
                    // EnableCrossSheetReference to false and back to true makes its setter run for
                    // both values while leaving it enabled.
                    foreach (SheetView view1 in spreadControl.Sheets)
                    {
                        if (view1 == sender)
                        {
                            if (spreadControl.EnableCrossSheetReference)
                            {
                                spreadControl.EnableCrossSheetReference = false;
                                spreadControl.EnableCrossSheetReference = true;
                            }
                            return;
                        }
                    }
                }
                else if (!HandleTitleProperty(e.PropertyName))
                {
                    if (e.PropertyName.Equals("DisplayZero"))
                    {
                        Invalidate();
                    }
                    else if (e.PropertyName.StartsWith("GroupBarInfo"))
                    {
                        ResetLayout();
                        RefreshDrawingContainer();
                    }
                    else if (e.PropertyName.Equals("GroupAppearance"))
                    {
                        Invalidate();
                    }
                    else if (e.PropertyName.Equals("GroupBarBackColor"))
                    {
                        Invalidate();
                    }
                    else if (e.PropertyName.StartsWith("PreviewRowInfo"))
                    {
                        // Preview-row changes act on the root workbook: it stops editing and
                        // resets its layout.
                        SpreadView root = GetRootWorkbook();
                        root.StopCellEditing();
                        root.StopFilterBarEditing();
                        root.ResetLayout();
                    }
                    else if (e.PropertyName.Equals("ShowRowSelector"))
                    {
                        Invalidate();
                    }
                    else if (sheet.ShowRowSelector &&
                        e.PropertyName.Equals("RowHeaderSelectorIndex"))
                    {
                        Invalidate();
                    }
                    else if (e.PropertyName.Equals("ShowEditingRowSelector"))
                    {
                        Invalidate();
                    }
                    else if (e.PropertyName.Equals("NullBackColor"))
                    {
                        Invalidate();
                    }
                    else if (e.PropertyName.Equals("NullForeColor"))
                    {
                        Invalidate();
                    }
                    else if (e.PropertyName.Equals("NullFont"))
                    {
                        Invalidate();
                    }
                    else if (e.PropertyName.Equals("SelectionFont"))
                    {
                        Invalidate();
                    }
                    else if (e.PropertyName.Equals("LockFont"))
                    {
                        Invalidate();
                    }
                    else if (e.PropertyName.Equals("BackgroundImage") ||
                        e.PropertyName.Equals("BackgroundImageLayout"))
                    {
                        Invalidate();
                    }
                    else if (e.PropertyName.Equals("RangeGroupModel"))
                    {
                        ResetLayout();
                    }
                }
            }
            else
            {
                // A sheet other than the displayed one is updated through its own stored viewport
                // info. SetActivePane is not used on it.
                sheet = (SheetView)sender;
                if (e.PropertyName == string.Empty || e.PropertyName == null ||
                    e.PropertyName == "Visible")
                {
                    // The same clamping as the displayed-sheet case raises each top row and left
                    // column to at least the leading frozen count.
                    ValidateViewport(sheet);

                    SpreadViewportInfo info = GetViewportInfo(sheet);
                    int frozenRowCount = sheet.FrozenRowCount;
                    int frozenColumnCount = sheet.FrozenColumnCount;
                    // GetPinnedAxisIndexes lists the pinned row or column indexes. A pinned active
                    // index is treated as lying in the leading frozen pane wherever it is.
                    int[] frozenRows = sheet.GetPinnedAxisIndexes(true);
                    int[] frozenColumns = sheet.GetPinnedAxisIndexes(false);
                    int frozenTrailingRowCount = sheet.FrozenTrailingRowCount;
                    int frozenTrailingColumnCount = sheet.FrozenTrailingColumnCount;

                    // view edge cases
                    int row = sheet.ActiveRowIndex;
                    int column = sheet.ActiveColumnIndex;
                    for (int p = 0; p < info.RowPaneCount; p++)
                    {
                        info.TopRow[p] = System.Math.Max(frozenRowCount, info.TopRow[p]);
                    }
                    info.UpdatedViewportVirtualY(sheet);
                    for (int p = 0; p < info.ColumnPaneCount; p++)
                    {
                        info.LeftColumn[p] = System.Math.Max(frozenColumnCount, info.LeftColumn[p]);
                    }
                    info.UpdatedViewportVirtualX(sheet);
                    // The pane rules match the displayed-sheet case, but they write ActiveRowPane
                    // and ActiveColumnPane straight into the stored info. Example: 100 rows, none
                    // trailing, FrozenRowCount 2 and active row 40 in pane 0. With row 40 pinned,
                    // the pane becomes -1; without pins it stays 0.
                    bool isRowFrozen = IsIndexPinned(row, frozenRows);
                    if ((row < frozenRowCount || isRowFrozen) && info.ActiveRowPane != -1)
                    {
                        info.ActiveRowPane = -1;
                    }
                    else if (sheet.RowCount - frozenTrailingRowCount <= row &&
                            info.ActiveRowPane != info.RowPaneCount && !isRowFrozen)
                    {
                        info.ActiveRowPane = info.RowPaneCount;
                    }
                    else if (frozenRowCount <= row && info.ActiveRowPane == -1 && !isRowFrozen)
                    {
                        info.ActiveRowPane = 0;
                    }
                    else if (row < sheet.RowCount - frozenTrailingRowCount && info.ActiveRowPane == info.RowPaneCount && !isRowFrozen)
                    {
                        info.ActiveRowPane = info.RowPaneCount - 1;
                    }
                    bool isColumnFrozen = IsIndexPinned(column, frozenColumns);
                    if ((column < frozenColumnCount || isColumnFrozen) && info.ActiveColumnPane != -1)
                    {
                        info.ActiveColumnPane = -1;
                    }
                    else if (sheet.ColumnCount - frozenTrailingColumnCount <= column &&
                            info.ActiveColumnPane != info.ColumnPaneCount && !isColumnFrozen)
                    {
                        info.ActiveColumnPane = info.ColumnPaneCount;
                    }
                    else if (frozenColumnCount <= column && info.ActiveColumnPane == -1 && !isColumnFrozen)
                    {
                        info.ActiveColumnPane = 0;
                    }
                    else if (column < sheet.ColumnCount - frozenTrailingColumnCount && info.ActiveColumnPane == info.ColumnPaneCount && !isColumnFrozen)
                    {
                        info.ActiveColumnPane = info.ColumnPaneCount - 1;
                    }

                    // change active sheet?
                    if (!IsSheetVisible(sheet))
                    {
                        bool val = sheet == cachedSheetView;
                        DetachSheetView();
                        bool changed = false;
                        if (val)
                        {
                            // If the hidden sheet was cached but another index is active, the
                            // current active sheet is kept. If it was the active one, the first
                            // visible sheet in order is chosen. If none is visible, activeSheet
                            // becomes -1.
                            if (this.activeSheet != sheetViews.IndexOf(sheet))
                            {
                                changed = true;
                            }
                            else
                            {
                                foreach (SheetView s in this.sheetViews)
                                {
                                    if (IsSheetVisible(s))
                                    {
                                        this.activeSheet = sheetViews.IndexOf(s);
                                        changed = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A sheet that was not cached as shown leaves the active sheet
                            // unchanged.
                            changed = true;
                        }

                        if (!changed)
                        {
                            this.activeSheet = -1;
                        }
                        AttachSheetView();
                        // Layout is reset on this view and then on each ancestor through
                        // parentView. The sheet tabs are refreshed only when the hidden sheet was
                        // the cached one.
                        ResetLayout();
                        SpreadView v2;
                        for (v2 = parentView; v2 != null; v2 = v2.parentView)
                        {
                            v2.ResetLayout();
                        }
                        if (val)
                        {
                            Owner.RefreshSheetTabs(true);
                        }
                        if (formulaTextBox != null)
                        {
                            // The displayed sheet is read again because the active sheet may have
                            // changed. A null result skips the formula refresh.
                            sheet = GetSheetView();
                            if (sheet != null)
                            {
                                RefreshFormulaForCell(sheet.GetModelRowFromViewRow(sheet.ActiveRowIndex), sheet.GetModelColumnFromViewColumn(sheet.ActiveColumnIndex));
                            }
                        }
                    }
                    else
                    {
                        // A visible sheet becomes active only when no sheet is active yet. It is
                        // set through ActiveSheetIndex before the view is attached, laid out and
                        // its tabs refreshed.
                        if (activeSheet == -1)
                        {
                            this.ActiveSheetIndex = sheetViews.IndexOf(sheet);
                            AttachSheetView();
                            ResetLayout();
                            SpreadView v2;
                            for (v2 = parentView; v2 != null; v2 = v2.parentView)
                            {
                                v2.ResetLayout();
                            }
                            Owner.RefreshSheetTabs(true);
                        }
                    }
                    // Every empty, null or Visible notification from another sheet ends by
                    // refreshing the left tab and resetting both sets of scroll bars.
                    NotifyLeftTabChanged();
                    ResetVerticalScrollBars();
                    ResetHorizontalScrollBars();
                }
                else if (e.PropertyName == "SheetName")
                {
                    NotifyLeftTabChanged();
                }
                else if (e.PropertyName.Equals("FrozenRowCount"))
                {
                    // validate viewTopRow
                    SpreadViewportInfo info = GetViewportInfo(sheet);
                    int frozenRowCount = sheet.FrozenRowCount;
                    int row = sheet.ActiveRowIndex;
                    int[] frozenRows = sheet.GetPinnedAxisIndexes(true);
                    bool isRowFrozen = IsIndexPinned(row, frozenRows);
                    for (int p = 0; p < info.RowPaneCount; p++)
                    {
                        info.TopRow[p] = System.Math.Max(frozenRowCount, info.TopRow[p]);
                    }
                    info.UpdatedViewportVirtualY(sheet);

                    if (row < frozenRowCount || isRowFrozen)
                    {
                        if (info.ActiveRowPane != -1)
                        {
                            info.ActiveRowPane = -1;
                        }
                        return;
                    }

                    if (frozenRowCount <= row && info.ActiveRowPane == -1 && !isRowFrozen)
                    {
                        info.ActiveRowPane = 0;
                        return;
                    }
                }
                else if (e.PropertyName.Equals("FrozenColumnCount"))
                {
                    // validate viewLeftCol
                    SpreadViewportInfo info = GetViewportInfo(sheet);
                    int frozenColumnCount = sheet.FrozenColumnCount;
                    int column = sheet.ActiveColumnIndex;
                    int[] frozenColumns = sheet.GetPinnedAxisIndexes(false);
                    for (int p = 0; p < info.ColumnPaneCount; p++)
                    {
                        info.LeftColumn[p] = System.Math.Max(frozenColumnCount, info.LeftColumn[p]);
                    }
                    info.UpdatedViewportVirtualX(sheet);
                    bool isColumnFrozen = IsIndexPinned(column, frozenColumns);
                    if (column < frozenColumnCount || isColumnFrozen)
                    {
                        if (info.ActiveColumnPane != -1)
                        {
                            info.ActiveColumnPane = -1;
                        }
                        return;
                    }

                    if (frozenColumnCount <= column && info.ActiveColumnPane == -1 && !isColumnFrozen)
                    {
                        info.ActiveColumnPane = 0;
                    }
                }
            }
        }
    }
}
