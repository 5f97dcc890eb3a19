/*
 * Records a filter change on a sheet view and reverses it. The change targets either the worksheet
 * auto filter or the auto filter of the table found at a row and column. The constructor picks the
 * mode: one takes a filter item for a column, the other takes a Filter, where null means clear.
 * PerformUndoAction first copies the current auto filter into _undoAutoFilter through
 * SaveUndoState, and only then applies the change. Undo deletes the live filter, recreates it over
 * the saved range, copies the snapshot into it, redraws the affected rows and raises a filter
 * state-changed event; the snapshot is set to null as it is used.
 */
using System;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet.UI;

internal class FilterUndoAction : UndoAction
{
    /// <summary>
    /// Row of the filter; -1 selects the worksheet auto filter, and any other value is used with
    /// _column to look up a table through GetTable.
    /// </summary>
    int _autoFilterRow;
    int _column;
    /// <summary>
    /// Filter item that PerformAction passes to the table or to the sheet view when not in
    /// new-filter mode; Undo never reads it.
    /// </summary>
    FarPoint.Win.Spread.IFilterItem _oldFilterItem;
    SheetView _sheetView;
    GrapeCity.Spreadsheet.Filter _newFilter;
    /// <summary>
    /// True only for the Filter constructor; in that mode every method works on the worksheet auto
    /// filter and _autoFilterRow is not consulted.
    /// </summary>
    bool _newFilterMode = false;

    /// <summary>
    /// Snapshot taken by SaveUndoState; Undo consumes it and sets it back to null.
    /// </summary>
    SpreadAutoFilterBase _undoAutoFilter;

    public FilterUndoAction(SheetView sheetView, int sheetAutoFilterRow, int column, FarPoint.Win.Spread.IFilterItem currentFilteItem)
        : base(true)
    {
        _sheetView = sheetView;
        _autoFilterRow = sheetAutoFilterRow;
        _column = column;
        _oldFilterItem = currentFilteItem;
        _newFilterMode = false;
    }

    public FilterUndoAction(SheetView sheetView, int sheetAutoFilterRow, int column, GrapeCity.Spreadsheet.Filter newFilter)
        : base(true)
    {
        _sheetView = sheetView;
        _autoFilterRow = sheetAutoFilterRow;
        _column = column;
        _newFilter = newFilter;
        _newFilterMode = true;
    }

    protected override bool SaveUndoState()
    {
        if (_sheetView != null)
        {
            SpreadAutoFilterBase sheetAutoFilter;
            Reference range;
            // New-filter mode and row -1 both snapshot the worksheet filter into a new auto filter
            // created over the live filter's range, so CopyToInternal has a target of the same
            // shape.
            if (_newFilterMode || _autoFilterRow == -1)
            {
                sheetAutoFilter = (SpreadAutoFilterBase)_sheetView.Worksheet.AutoFilter;
                range = sheetAutoFilter.Range;
                _undoAutoFilter = (SpreadAutoFilterBase)WorksheetFactory.CreateWorksheet(null).CreateAutoFilter(range.Row, range.Column, range.Row2, range.Column2);
                sheetAutoFilter.CopyToInternal(_undoAutoFilter);
                return true;
            }
            // When no table is found at (row, column), false is returned, and PerformUndoAction
            // then applies nothing.
            TableView tableView = _sheetView.GetTable(_autoFilterRow, _column);
            if (tableView != null)
            {
                SpreadAutoFilterBase tableAutoFilter = (SpreadAutoFilterBase)tableView.BoundTable.AutoFilter;
                range = tableAutoFilter.Range;
                _undoAutoFilter = (SpreadAutoFilterBase)((GrapeCity.Spreadsheet.Win.SpreadTable)tableView.BoundTable).CreateAutoFilterInternal();
                tableAutoFilter.CopyToInternal(_undoAutoFilter);
                return true;
            }
        }
        return false;
    }

    public override bool Undo(object sender)
    {
        if (_sheetView != null)
        {
            SpreadWorksheetAdapter sheet = _sheetView.Worksheet;

            // In new-filter mode the live filter is deleted and rebuilt only when a snapshot
            // exists; true is returned either way.
            if (_newFilterMode)
            {
                if (null != _undoAutoFilter)
                {
                    sheet.AutoFilter?.Delete();
                    RestoreAutoFilter(sheet);
                }

                return true;
            }

            // For the worksheet filter in item mode, RowFilter is cleared before the filter is
            // rebuilt from the snapshot.
            if (_autoFilterRow == -1)
            {
                _sheetView.RowFilter = null;
                RestoreAutoFilter(sheet);
                return true;
            }
            TableView table = _sheetView.GetTable(_autoFilterRow, _column);
            if (table != null)
            {
                // The table filter is rebuilt in the same order RestoreAutoFilter uses for the
                // sheet: delete, recreate over the saved range with AutoFilter(false, true), then
                // copy the snapshot into the table's new filter.
                table.BoundTable.AutoFilter?.Delete();

                Reference range = _undoAutoFilter.Range;
                sheet.Cells[range.Row, range.Column, range.Row2, range.Column2].AutoFilter(false, true);
                _undoAutoFilter.CopyToInternal(table.BoundTable.AutoFilter);

                // Rows are marked dirty before the visibility notice, and the redraw runs from the
                // range's first row down to int.MaxValue, so rows below the filter range are
                // repainted as well.
                sheet.SpreadLayout.MarkRowRangeDirty(range.Row, range.Row2);
                _undoAutoFilter = null;
                sheet.SpreadLayout.NotifyRowVisibilityChangedInternal(range.Row, range.Row2, true);
                sheet.InvalidateDrawing(range.Row, range.Column, int.MaxValue, range.Column2);

                SpreadWinUIManager uiManager = _sheetView.GetFirstOwner().Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
                if (null != uiManager)
                {
                    WorksheetStateEventArgs state = new WorksheetStateEventArgs();
                    state.Filter = true;
                    uiManager.RaiseStateChanged(state);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Requires a non-null _undoAutoFilter; the first AutoFilter argument is true only when the
    /// saved range starts at row -1. Unlike the table path, this one also refreshes the owning
    /// views.
    /// </summary>
    private void RestoreAutoFilter(SpreadWorksheetAdapter sheet)
    {
        Reference range = _undoAutoFilter.Range;
        sheet.Cells[range.Row, range.Column, range.Row2, range.Column2].AutoFilter(range.Row == -1, false);
        _undoAutoFilter.CopyToInternal(_sheetView.Worksheet.AutoFilter);

        sheet.SpreadLayout.MarkRowRangeDirty(range.Row, range.Row2);
        _undoAutoFilter = null;
        sheet.SpreadLayout.NotifyRowVisibilityChangedInternal(range.Row, range.Row2, true);
        sheet.InvalidateDrawing(range.Row, range.Column, int.MaxValue, range.Column2);

        _sheetView.RefreshOwningViews();

        SpreadWinUIManager uiManager = _sheetView.GetFirstOwner().Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
        if (null != uiManager)
        {
            WorksheetStateEventArgs state = new WorksheetStateEventArgs();
            state.Filter = true;
            uiManager.RaiseStateChanged(state);
        }
    }

    public override bool PerformUndoAction(object sender)
    {
        // The && applies the change only after a snapshot was saved; a false SaveUndoState returns
        // false without touching any filter.
        return this.SaveUndoState() && PerformAction();
    }

    public override string ToString()
    {
        return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.SortFilter.Filter", null);
    }

    private bool PerformAction()
    {
        if (this._sheetView != null)
        {
            if (_newFilterMode)
            {
                RangeAutoFilter sheetAutoFilter = (RangeAutoFilter)this._sheetView.Worksheet.AutoFilter;
                // Filter columns count from the filter range's first column: _column 5 with a
                // range starting at column 2 gives index 3.
                int columnIndex = _column - sheetAutoFilter.Range.Column;
                // A null new filter means clear; Clear runs only when that column has an active
                // filter, otherwise only the redraw happens.
                if (null == _newFilter) // clear
                {
                    if (null != sheetAutoFilter[columnIndex].ActiveFilter)
                        sheetAutoFilter.Clear(columnIndex, true, true, false);
                }
                else // add new filter
                {
                    sheetAutoFilter.AddFilter(columnIndex, _newFilter, true, true, false, false);
                }
                Reference range = sheetAutoFilter.Range;
                this._sheetView.InvalidateViewRegion(range.Row, range.Column, range.RowCount, range.ColumnCount, 0, 0);

                SpreadWinUIManager uiManager = _sheetView.GetFirstOwner().Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
                if (null != uiManager)
                {
                    WorksheetStateEventArgs state = new WorksheetStateEventArgs();
                    state.Filter = true;
                    uiManager?.RaiseStateChanged(state);
                }
                return true;
            }
            else if (this._autoFilterRow != -1)
            {
                TableView tableView = this._sheetView.GetTable(this._autoFilterRow, this._column);
                if (tableView != null)
                {
                    tableView.ApplyCustomFilter(this._column, _oldFilterItem);
                    SpreadWinUIManager uiManager = _sheetView.GetFirstOwner().Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
                    if (null != uiManager)
                    {
                        WorksheetStateEventArgs state = new WorksheetStateEventArgs();
                        state.Filter = true;
                        uiManager.RaiseStateChanged(state);
                    }
                    return true;
                }
            }
            else
            {
                // In item mode on the worksheet filter, the item is applied through the sheet
                // view's AddFilterItem.
                RangeAutoFilter sheetAutoFilter = (RangeAutoFilter)this._sheetView.Worksheet.AutoFilter;
                this._sheetView.AddFilterItem(this._column, _oldFilterItem, false, -1, -1);

                SpreadWinUIManager uiManager = _sheetView.GetFirstOwner().Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
                if (null != uiManager)
                {
                    WorksheetStateEventArgs state = new WorksheetStateEventArgs();
                    state.Filter = true;
                    uiManager?.RaiseStateChanged(state);
                }
                return true;
            }
        }
        return false;
    }
}
