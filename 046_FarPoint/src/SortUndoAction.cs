/// <summary>
/// Records a sort applied to a named table so it can be undone and redone. The table is looked up
/// by name on every call. PerformUndoAction first saves state: either a style snapshot command over
/// the data range, or a copy of the table's current sort, plus auto row heights. It then sorts with
/// newSort and keeps the resulting indexes. Undo either undoes the snapshot command or re-sorts
/// with the saved sort and those indexes, then writes back the saved heights. IsApplicableInView
/// blocks the action on protected sheets whose sort lock or data cells forbid it.
/// </summary>
internal class SortUndoAction : FarPoint.Win.Spread.UndoRedo.UndoAction {
    private FarPoint.Win.Spread.SheetView sheet;
    /// <summary>
    /// Stays null when no TableView is given, and every method then returns false.
    /// </summary>
    private string tableName;
    private GrapeCity.Spreadsheet.Sort savedSort;
    private GrapeCity.Spreadsheet.Sort newSort;
    private GrapeCity.Spreadsheet.Commands.Command styleCommand;
    /// <summary>
    /// Index order returned by the forward sort, passed back to ApplySort when undoing without a
    /// style snapshot.
    /// </summary>
    private int[] sortedIndexes;
    private int[] savedRowHeights;
    public SortUndoAction(FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.TableView tableView, GrapeCity.Spreadsheet.Sort sort) : base(true) {
        this.sheet = sheetView;
        if (tableView != null) {
            this.tableName = tableView.Name;
        }
        this.newSort = sort;
    }
    public override string ToString() {
        return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.SortFilter.Sort", (string)null);
    }
    protected override bool SaveUndoState() {
        FarPoint.Win.Spread.TableView table = null;
        if (this.sheet != null && !string.IsNullOrEmpty(this.tableName)) {
            if ((table = this.sheet.GetTable(this.tableName)) != null) {
                FarPoint.Win.Spread.RalraNo spread = this.sheet.GetFirstOwnerSpread();
                // Auto heights are captured only when the AutoRowHeight legacy flag is off; a null
                // value tells Undo to skip restoring heights.
                if (spread != null && (spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.AutoRowHeight) == 0) {
                    FarPoint.Win.Spread.Model.CellRange dataRange = table.DataRange;
                    this.savedRowHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights(this.sheet.Worksheet, dataRange.Row, dataRange.Row2, true);
                } else {
                    this.savedRowHeights = null;
                }
                // With the Style legacy flag off, the whole data range is snapshotted by a command
                // and savedSort is never filled, so Undo goes through styleCommand.
                if (spread != null && (spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0) {
                    GrapeCity.Spreadsheet.Reference[] references = new GrapeCity.Spreadsheet.Reference[]{new GrapeCity.Spreadsheet.Reference(table.DataRange.Row, table.DataRange.Column, table.DataRange.Row2, table.DataRange.Column2)};
                    styleCommand = new GrapeCity.Spreadsheet.Commands.RangeActionsCommand(this.sheet.Worksheet, references, (GrapeCity.Spreadsheet.ManipulationOptions)2047);
                    styleCommand.SaveUndoState();
                    return true;
                }
                // Otherwise the table's current sort conditions and range are copied into a new
                // Sort from the workbook factory.
                this.savedSort = ((GrapeCity.Spreadsheet.Win.Factory)(object)this.sheet.Worksheet.Workbook.Factory).GetSort((GrapeCity.Spreadsheet.ISortOwner)table.BoundTable);
                this.savedSort.Range = table.BoundTable.Sort.Range;
                SortApplier.CopySort(this.savedSort, table.BoundTable.Sort, true);
                // An empty saved sort counts as nothing to save.
                return this.savedSort.Count != 0;
            }
        }
        return false;
    }
    public override bool Undo(object view) {
        FarPoint.Win.Spread.TableView table = null;
        if (this.sheet != null && !string.IsNullOrEmpty(this.tableName)) {
            if ((table = this.sheet.GetTable(this.tableName)) != null) {
                // Exactly one of the two restore paths runs, matching the branch that
                // SaveUndoState took.
                if (styleCommand != null) {
                    styleCommand.Undo(false);
                } else {
                    table.ApplySort(this.savedSort, this.sortedIndexes, false);
                }
                if (this.savedRowHeights != null) {
                    GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights(this.sheet.Worksheet, this.savedRowHeights, table.DataRange.Row);
                    this.sheet.RefreshSpreadViews();
                }
                FarPoint.Win.Spread.SpreadWinUIManager uiManager = (object)(this.sheet.GetFirstOwnerSpread().Workbook).WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
                if (uiManager != null) {
                    GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs args = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
                    args.Sort = true;
                    uiManager.RaiseStateChanged(args);
                }
                return true;
            }
        }
        return false;
    }
    public override bool PerformUndoAction(object view) {
        // The result is ignored: the sort is applied even when no previous state was captured.
        SaveUndoState();
        if (this.sheet != null && !string.IsNullOrEmpty(this.tableName)) {
            FarPoint.Win.Spread.TableView table;
            if ((table = this.sheet.GetTable(this.tableName)) != null) {
                bool result = true;
                FarPoint.Win.Spread.RalraNo spread = this.sheet.GetFirstOwnerSpread();
                bool autoHeight = spread != null && (spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.AutoRowHeight) == 0;
                int[] newOrder = null;
                GrapeCity.Spreadsheet.Table innerTable = table.BoundTable;
                GrapeCity.Spreadsheet.Sort sort = innerTable.Sort;
                // The sort range excludes the header and totals rows, e.g. a table on rows 4–20
                // showing both sorts rows 5–19.
                sort.Range = new GrapeCity.Spreadsheet.Reference(innerTable.Range.Row + (innerTable.ShowHeaders != false ? 1 : 0), innerTable.Range.Column, innerTable.Range.Row2 - (innerTable.ShowTotals != false ? 1 : 0), innerTable.Range.Column2);
                GrapeCity.Spreadsheet.Reference sortRange = sort.Range;
                int[] indexes = null;
                if (autoHeight) {
                    // The new row order is computed before the sort so that row heights can follow
                    // the rows they belong to.
                    indexes = sort.GetSortedIndexes(ref sortRange, true, out newOrder);
                }
                // Indexes are kept so Undo can reverse this exact reordering.
                this.sortedIndexes = table.ApplySort(this.newSort, null, true);
                FarPoint.Win.Spread.SpreadWinUIManager uiManager;
                if (autoHeight && indexes != null) {
                    FarPoint.Win.Spread.Model.CellRange dataRange = table.DataRange;
                    // Heights are applied from the first row below the header when the header row
                    // is visible.
                    int firstRow = table.HeaderRowVisible ? dataRange.Row + 1 : dataRange.Row;
                    this.sheet.Worksheet.ApplySortedRowHeights(firstRow, dataRange.Column, dataRange.Column2, newOrder);
                }
                uiManager = (object)(this.sheet.GetFirstOwnerSpread().Workbook).WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
                if (uiManager != null) {
                    GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs args = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
                    args.Sort = true;
                    uiManager.RaiseStateChanged(args);
                }
                return result;
            }
        }
        return false;
    }
    internal override bool IsApplicableInView(FarPoint.Win.Spread.SpreadView view) {
        SpreadWorksheet2 worksheet = this.sheet.Worksheet;
        // When the Protect legacy flag is set, the action is always allowed.
        if ((worksheet.WorkbookImpl.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Protect) == 0) {
            if (!FarPoint.Win.Spread.SpreadView.IsSheetUnlockedFor(worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)2048)) {
                return false;
            }
            // Except in one protection mode, the data body (same range as the sort) must have no
            // locked cells.
            if (worksheet.ProtectionMode != (GrapeCity.Spreadsheet.ProtectionMode)2) {
                FarPoint.Win.Spread.TableView table = this.sheet.GetTable(this.tableName);
                GrapeCity.Spreadsheet.Table innerTable = table.BoundTable;
                GrapeCity.Spreadsheet.Reference range = new GrapeCity.Spreadsheet.Reference(innerTable.Range.Row + (innerTable.ShowHeaders != false ? 1 : 0), innerTable.Range.Column, innerTable.Range.Row2 - (innerTable.ShowTotals != false ? 1 : 0), innerTable.Range.Column2);
                if (view.GetSheetView().IsBoundsLocked(range.Row, range.Column, range.Row2, range.Column2)) {
                    return false;
                }
            }
        }
        return true;
    }
}
