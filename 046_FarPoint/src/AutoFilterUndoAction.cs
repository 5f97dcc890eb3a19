/// <summary>
/// Records one filter change (a sheet auto filter, a table filter, or a legacy row filter) so it
/// can be undone and redone. PerformUndoAction snapshots the current auto filter into
/// savedAutoFilter through SaveUndoState, then applies the change in ApplyFilter. Undo rebuilds the
/// auto filter over the saved range, copies the snapshot into it, and clears the snapshot, so each
/// redo must capture a new one. Which path runs depends on usesSheetFilter and whether row is -1;
/// every path that changes filtering raises a state-changed event with Filter set.
/// </summary>
internal class AutoFilterUndoAction : FarPoint.Win.Spread.UndoRedo.UndoAction {
    private int row;
    private int column;
    private FarPoint.Win.Spread.IFilterItem filterItem;
    private GrapeCity.Spreadsheet.Filter filter;
    private FarPoint.Win.Spread.SheetView sheet;
    /// <summary>
    /// True only for the constructor taking a Filter object; it selects the worksheet auto filter
    /// path in all three of SaveUndoState, Undo and ApplyFilter.
    /// </summary>
    private bool usesSheetFilter;
    /// <summary>
    /// Snapshot of the auto filter taken just before the change; Undo consumes it and sets it back
    /// to null.
    /// </summary>
    private GrapeCity.Spreadsheet.Win.AutoFilter.SpreadAutoFilterBase savedAutoFilter;
    /// <summary>
    /// Legacy form: item is applied per column through the table when row is a real index, or
    /// through the sheet's AddFilterItem when row is -1.
    /// </summary>
    public AutoFilterUndoAction(FarPoint.Win.Spread.SheetView sheetView, int rowIndex, int columnIndex, FarPoint.Win.Spread.IFilterItem item) : base(true) {
        this.sheet = sheetView;
        this.row = rowIndex;
        this.column = columnIndex;
        this.filterItem = item;
        this.usesSheetFilter = false;
    }
    /// <summary>
    /// Worksheet form: a null sheetFilter means the column's filter is cleared rather than
    /// replaced.
    /// </summary>
    public AutoFilterUndoAction(FarPoint.Win.Spread.SheetView sheetView, int rowIndex, int columnIndex, GrapeCity.Spreadsheet.Filter sheetFilter) : base(true) {
        this.sheet = sheetView;
        this.row = rowIndex;
        this.column = columnIndex;
        this.filter = sheetFilter;
        this.usesSheetFilter = true;
    }
    protected override bool SaveUndoState() {
        if (this.sheet != null) {
            GrapeCity.Spreadsheet.Win.AutoFilter.SpreadAutoFilterBase autoFilter;
            GrapeCity.Spreadsheet.Reference range;
            // A row of -1 marks a sheet-level filter, so it is snapshotted like the worksheet
            // filter even in the legacy form.
            if (this.usesSheetFilter || this.row == -1) {
                autoFilter = (GrapeCity.Spreadsheet.Win.AutoFilter.SpreadAutoFilterBase)(object)this.sheet.Worksheet.AutoFilter;
                range = autoFilter.Range;
                // The copy lives on a new worksheet created without a workbook and spans the same
                // rows and columns, so later edits to the live filter do not reach it.
                this.savedAutoFilter = (GrapeCity.Spreadsheet.Win.AutoFilter.SpreadAutoFilterBase)(object)WorksheetFactory.CreateWorksheet(null).CreateAutoFilter(range.Row, range.Column, range.Row2, range.Column2);
                autoFilter.CopyToInternal(this.savedAutoFilter);
                return true;
            }
            // Table case: the cell at (row, column) has to be inside a table; otherwise nothing is
            // saved and false is returned.
            FarPoint.Win.Spread.TableView table = this.sheet.GetTable(this.row, this.column);
            if (table != null) {
                GrapeCity.Spreadsheet.Win.AutoFilter.SpreadAutoFilterBase tableFilter = (GrapeCity.Spreadsheet.Win.AutoFilter.SpreadAutoFilterBase)(object)table.BoundTable.AutoFilter;
                this.savedAutoFilter = (GrapeCity.Spreadsheet.Win.AutoFilter.SpreadAutoFilterBase)(object)((GrapeCity.Spreadsheet.Win.SpreadTable)(object)table.BoundTable).CreateAutoFilterInternal();
                tableFilter.CopyToInternal(this.savedAutoFilter);
                return true;
            }
        }
        // Reached when there is no sheet or no table at the cell, which makes PerformUndoAction
        // skip applying the filter.
        return false;
    }
    public override bool Undo(object view) {
        if (this.sheet != null) {
            SpreadWorksheet2 worksheet = this.sheet.Worksheet;
            if (this.usesSheetFilter) {
                // With no snapshot, undo still reports success but leaves the current filter
                // alone.
                if (this.savedAutoFilter != null) {
                    worksheet.AutoFilter?.Delete();
                    RestoreSheetAutoFilter(worksheet);
                }
                return true;
            }
            // Legacy sheet path: the row filter is dropped before the saved auto filter is
            // rebuilt.
            if (this.row == -1) {
                this.sheet.RowFilter = null;
                RestoreSheetAutoFilter(worksheet);
                return true;
            }
            FarPoint.Win.Spread.TableView table = this.sheet.GetTable(this.row, this.column);
            if (table != null) {
                // The table's filter is deleted and then recreated over the saved range, so the
                // snapshot is copied into a fresh filter object.
                table.BoundTable.AutoFilter?.Delete();
                GrapeCity.Spreadsheet.Reference range = this.savedAutoFilter.Range;
                worksheet.Cells[range.Row, range.Column, range.Row2, range.Column2].AutoFilter(false, true);
                this.savedAutoFilter.CopyToInternal(table.BoundTable.AutoFilter);
                worksheet.Layout.MarkRowRangeDirty(range.Row, range.Row2);
                // Clearing the snapshot here means a second Undo needs a redo in between, which
                // captures state again.
                this.savedAutoFilter = null;
                worksheet.Layout.NotifyRowVisibilityChangedInternal(range.Row, range.Row2, true);
                // Invalidation runs from the range's first row to the end of the sheet, because
                // showing rows again can shift everything below.
                worksheet.InvalidateCells(range.Row, range.Column, int.MaxValue, range.Column2);
                FarPoint.Win.Spread.SpreadWinUIManager uiManager = (object)(this.sheet.GetFirstOwnerSpread().Workbook).WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
                if (uiManager != null) {
                    GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs args = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
                    args.Filter = true;
                    uiManager.RaiseStateChanged(args);
                }
                return true;
            }
        }
        return false;
    }
    private void RestoreSheetAutoFilter(SpreadWorksheet2 worksheet) {
        GrapeCity.Spreadsheet.Reference range = this.savedAutoFilter.Range;
        // The first argument is true only when the saved range starts at row -1.
        worksheet.Cells[range.Row, range.Column, range.Row2, range.Column2].AutoFilter(range.Row == -1, false);
        this.savedAutoFilter.CopyToInternal(this.sheet.Worksheet.AutoFilter);
        worksheet.Layout.MarkRowRangeDirty(range.Row, range.Row2);
        this.savedAutoFilter = null;
        worksheet.Layout.NotifyRowVisibilityChangedInternal(range.Row, range.Row2, true);
        worksheet.InvalidateCells(range.Row, range.Column, int.MaxValue, range.Column2);
        // Unlike the table path, this path also refreshes every view of the sheet before raising
        // the event.
        this.sheet.RefreshSpreadViews();
        FarPoint.Win.Spread.SpreadWinUIManager uiManager = (object)(this.sheet.GetFirstOwnerSpread().Workbook).WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
        if (uiManager != null) {
            GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs args = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
            args.Filter = true;
            uiManager.RaiseStateChanged(args);
        }
    }
    public override bool PerformUndoAction(object view) {
        // Short-circuit: if the snapshot cannot be taken, the filter is not applied and the action
        // reports failure.
        return SaveUndoState() && ApplyFilter();
    }
    public override string ToString() {
        return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.SortFilter.Filter", (string)null);
    }
    private bool ApplyFilter() {
        if (this.sheet != null) {
            if (this.usesSheetFilter) {
                AutoFilterAdapter autoFilter = (AutoFilterAdapter)(object)this.sheet.Worksheet.AutoFilter;
                // The filter's column index is relative to the auto filter range, e.g. column 5 in
                // a range starting at column 2 gives index 3.
                int index = this.column - autoFilter.Range.Column;
                // A null filter clears that column, but only when it has an active filter.
                if (this.filter == null) {
                    if (((GrapeCity.Spreadsheet.AutoFilter)autoFilter)[index].ActiveFilter != null) {
                        ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).Clear(index, true, true, false);
                    }
                } else {
                    ((GrapeCity.Spreadsheet.AutoFilter)autoFilter).AddFilter(index, this.filter, true, true, false, false);
                }
                GrapeCity.Spreadsheet.Reference range = autoFilter.Range;
                // Repaints the whole auto filter range, since the change can hide or show any of
                // its rows.
                this.sheet.InvalidateRange(range.Row, range.Column, range.RowCount, range.ColumnCount, 0, 0);
                FarPoint.Win.Spread.SpreadWinUIManager uiManager = (object)(this.sheet.GetFirstOwnerSpread().Workbook).WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
                if (uiManager != null) {
                    GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs args = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
                    args.Filter = true;
                    uiManager?.RaiseStateChanged(args);
                }
                return true;
            }
            // The table path returns true only when a table is found at the cell; a row of -1 goes
            // to the sheet-level legacy filter instead.
            if (this.row != -1) {
                FarPoint.Win.Spread.TableView table = this.sheet.GetTable(this.row, this.column);
                if (table != null) {
                    table.ApplyCustomFilter(this.column, this.filterItem);
                    FarPoint.Win.Spread.SpreadWinUIManager tableUiManager = (object)(this.sheet.GetFirstOwnerSpread().Workbook).WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
                    if (tableUiManager != null) {
                        GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs tableArgs = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
                        tableArgs.Filter = true;
                        tableUiManager.RaiseStateChanged(tableArgs);
                    }
                    return true;
                }
            } else {
                this.sheet.AddFilterItem(this.column, this.filterItem, false, -1, -1);
                FarPoint.Win.Spread.SpreadWinUIManager sheetUiManager = (object)(this.sheet.GetFirstOwnerSpread().Workbook).WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
                if (sheetUiManager != null) {
                    GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs sheetArgs = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
                    sheetArgs.Filter = true;
                    sheetUiManager?.RaiseStateChanged(sheetArgs);
                }
                return true;
            }
        }
        return false;
    }
}
