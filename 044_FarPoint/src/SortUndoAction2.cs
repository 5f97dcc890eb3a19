/// <summary>
/// Sorts either an explicit range or the whole sheet's rows, and undoes the sort. PerformUndoAction
/// works out the range to sort, then calls SaveUndoState. That call saves the sort conditions, the
/// indicator column, the activation flag and the auto row heights, plus a RangeActionsCommand over
/// the cells when the range is explicit. It then sorts and keeps the row mapping the sort returns.
/// Undo restores the saved conditions and either undoes the range command or re-sorts with the
/// saved mapping, then restores the indicator state and the heights. A range Row of -1 selects the
/// whole-sheet path everywhere.
/// </summary>
internal class SortUndoAction2 : FarPoint.Win.Spread.UndoRedo.UndoAction {
    private FarPoint.Win.Spread.SheetView sheet;
    /// <summary>
    /// Holds the sheet's activeSpreadViewIndex, which this class uses as the column whose sort
    /// indicator it saves and restores.
    /// </summary>
    private int savedSortColumn;
    private bool savedActivationPending;
    private FarPoint.Win.Spread.Model.SortIndicator savedSortIndicator;
    /// <summary>
    /// Sort conditions read from the AutoFilter sort before sorting; null when that sort was empty,
    /// and then Undo re-sorts with no sort infos.
    /// </summary>
    private object savedSortConditions;
    private GrapeCity.Spreadsheet.Sort sort;
    private FarPoint.Win.Spread.Model.CellRange range;
    /// <summary>
    /// Range actually sorted; PerformUndoAction fills it before calling SaveUndoState, which reads
    /// it.
    /// </summary>
    private FarPoint.Win.Spread.Model.CellRange sortedRange;
    /// <summary>
    /// Row order produced by the sort; Undo passes it back to the sort routines to return rows to
    /// their old order, and auto-fit uses it too.
    /// </summary>
    private int[] rowMapping;
    private int[] autoHeights;
    /// <summary>
    /// Cell snapshot of the sorted range, set only when range.Row is not -1; on that path Undo
    /// simply undoes it.
    /// </summary>
    private GrapeCity.Spreadsheet.Commands.Command rangeCommand;
    public SortUndoAction2(FarPoint.Win.Spread.SheetView sheet, FarPoint.Win.Spread.Model.CellRange range, GrapeCity.Spreadsheet.Sort sort) : this(sheet, range, sort, true) {
    }
    /// <summary>
    /// The enabled flag goes to the base; the public constructor always passes true.
    /// </summary>
    internal SortUndoAction2(FarPoint.Win.Spread.SheetView sheet, FarPoint.Win.Spread.Model.CellRange range, GrapeCity.Spreadsheet.Sort sort, bool enabled) : base(enabled) {
        this.sheet = sheet;
        this.sort = sort;
        this.range = range;
    }
    public override string ToString() {
        return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.SortFilter.Sort", (string)null);
    }
    /// <summary>
    /// Returns true when the action is disabled or the workbook has the legacy Protect flag.
    /// Otherwise it returns false when IsEditAllowed rejects the lock value passed. It also returns
    /// false when the protection mode differs from the value 2 and a range sort or explicit range
    /// covers locked cells.
    /// </summary>
    internal override bool ShouldSuspendView(FarPoint.Win.Spread.SpreadView view) {
        if (Enabled) {
            SpreadWorksheetAdapter worksheet = this.sheet.Worksheet;
            if ((worksheet.SpreadBook.EffectiveLegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Protect) == 0) {
                if (!FarPoint.Win.Spread.SpreadView.IsEditAllowed(worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)2048)) {
                    return false;
                }
                if (((GrapeCity.Spreadsheet.Worksheet)worksheet).ProtectionMode != (GrapeCity.Spreadsheet.ProtectionMode)2) {
                    if (this.sheet.AutoSortEnhancedMode == FarPoint.Win.Spread.SortingMode.RangeSorting || this.range.Row != -1) {
                        if (view.GetSheetView().IsCellRangeLocked(this.range.Row, this.range.Column, this.range.Row2, this.range.Column2)) {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Returns true only when there were sort conditions to save; PerformUndoAction ignores the
    /// result and sorts anyway.
    /// </summary>
    protected override bool SaveUndoState() {
        if (this.sheet != null) {
            if (this.range.Row != -1) {
                // Uses sortedRange rather than range, so the snapshot covers the AutoFilter sort
                // range that will be reordered.
                GrapeCity.Spreadsheet.Reference reference = new GrapeCity.Spreadsheet.Reference(this.sortedRange.Row, this.sortedRange.Column, this.sortedRange.Row2, this.sortedRange.Column2);
                GrapeCity.Spreadsheet.Reference[] references = new GrapeCity.Spreadsheet.Reference[]{reference};
                this.rangeCommand = new GrapeCity.Spreadsheet.Commands.RangeActionsCommand((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet, references, (GrapeCity.Spreadsheet.ManipulationOptions)2047);
                this.rangeCommand.SaveUndoState();
            }
            // Conditions are read before the new sort fields are copied in, so they describe the
            // state to return to.
            if (((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet).AutoFilter.Sort.Count != 0) {
                this.savedSortConditions = ((GrapeCity.Spreadsheet.Win.SortData.SpreadSort)(object)((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet).AutoFilter.Sort).GetSortConditions();
            } else {
                this.savedSortConditions = null;
            }
            this.savedSortColumn = this.sheet.activeSpreadViewIndex;
            this.savedActivationPending = this.sheet.isActivationPending;
            this.savedSortIndicator = this.sheet.GetColumnSortIndicator(this.savedSortColumn);
            FarPoint.Win.Spread.RalraNo owner = this.sheet.GetFirstOwner();
            // Heights are kept only when an owner exists and lacks the legacy AutoRowHeight flag.
            if (owner != null && (owner.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.AutoRowHeight) == 0) {
                this.autoHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet, this.sortedRange.Row, this.sortedRange.Row2, true);
            } else {
                this.autoHeights = null;
            }
            return this.savedSortConditions != null;
        }
        return false;
    }
    /// <summary>
    /// Follows the same three paths as PerformUndoAction: explicit range, whole-sheet range
    /// sorting, and row sorting with a mapping.
    /// </summary>
    public override bool Undo(object sender) {
        if (this.sheet != null) {
            // Repaints the indicator cells of the current sort before its conditions are replaced.
            InvalidateSortIndicators();
            GrapeCity.Spreadsheet.Win.SortData.SpreadSort spreadSort = (GrapeCity.Spreadsheet.Win.SortData.SpreadSort)(object)((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet).AutoFilter.Sort;
            // Restoring conditions first means the GetSortInfos calls below read the conditions
            // from before the sort.
            spreadSort.SetSortConditions(this.savedSortConditions);
            if (this.sheet.AutoSortEnhancedMode == FarPoint.Win.Spread.SortingMode.RangeSorting || this.range.Row != -1) {
                if (this.range.Row != -1) {
                    // The range command replays the full cell snapshot, so the mapping is not used
                    // on this path.
                    this.rangeCommand?.Undo(false);
                } else {
                    FarPoint.Win.Spread.SortInfo[] sortInfos = this.savedSortConditions == null ? null : SortExtensions.GetSortInfos(spreadSort);
                    this.sheet.SortCellRange(this.sortedRange.Row, this.sortedRange.Column, this.sortedRange.RowCount, this.sortedRange.ColumnCount, true, sortInfos, this.rowMapping, false, spreadSort, null);
                }
            } else {
                int[] newMapping = null;
                FarPoint.Win.Spread.SortInfo[] sortInfos = this.savedSortConditions == null ? null : SortExtensions.GetSortInfos(spreadSort);
                // Row sorting path: the saved mapping is passed in, and the new mapping it yields
                // is discarded.
                this.sheet.SortRowsWithMapping(this.sortedRange.Row, this.sortedRange.RowCount, sortInfos, true, true, this.rowMapping, out newMapping, this.sheet.AutoSortFrozenRows, this.sheet.AutoSortTrailingFrozenRows, false, spreadSort, null, true);
            }
            this.sheet.activeSpreadViewIndex = this.savedSortColumn;
            this.sheet.isActivationPending = this.savedActivationPending;
            // Puts the saved indicator back on the column that was active before the sort.
            this.sheet.SetColumnSortIndicator(this.savedSortColumn, this.savedSortIndicator);
            FarPoint.Win.Spread.SpreadWinUIManager uiManager = ((GrapeCity.Spreadsheet.WorkbookBase)this.sheet.GetFirstOwner().Workbook).WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
            if (uiManager != null) {
                uiManager.RaiseStateChanged(CreateStateEventArgs());
            }
            // With saved heights the owning views are refreshed as a whole; otherwise only the
            // indicator cells are repainted again.
            if (this.autoHeights != null) {
                GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet, this.autoHeights, this.sortedRange.Row);
                this.sheet.RefreshOwningViews();
            } else {
                InvalidateSortIndicators();
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Always flags a sort state change. When the active cell lies inside the range, it also merges
    /// full cell-state update args with ActiveCellChanged cleared.
    /// </summary>
    private GrapeCity.Spreadsheet.UI.StateEventArgs CreateStateEventArgs() {
        GrapeCity.Spreadsheet.UI.StateEventArgs args = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs(){Sort = true};
        if (this.range.Contains(this.sheet.ActiveRowIndex, this.sheet.ActiveColumnIndex)) {
            GrapeCity.Spreadsheet.UI.CellStateEventArgs cellArgs = new GrapeCity.Spreadsheet.UI.CellStateEventArgs();
            ((GrapeCity.Spreadsheet.UI.StateEventArgs)cellArgs).Combine(GrapeCity.Spreadsheet.UI.StateEventArgs.GetFullUpdateEventArgs((GrapeCity.Spreadsheet.UI.StateType)1));
            cellArgs.ActiveCellChanged = false;
            args = args.Combine(cellArgs);
        }
        return args;
    }
    /// <summary>
    /// Does nothing without an AutoFilter or sort fields. With a filter range, it repaints only
    /// that range's first row in every view; for rows 5 to 20 over columns 2 to 4, that is row 5
    /// across 3 columns. With no filter range it repaints the column header of each sort key.
    /// </summary>
    private void InvalidateSortIndicators() {
        GrapeCity.Spreadsheet.AutoFilter autoFilter = ((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet).AutoFilter;
        if (autoFilter != null) {
            GrapeCity.Spreadsheet.Sort currentSort = autoFilter.Sort;
            if (currentSort.Count != 0) {
                GrapeCity.Spreadsheet.Reference filterRange = autoFilter.Range;
                if (filterRange.Row != -1) {
                    foreach (FarPoint.Win.Spread.SpreadView view in this.sheet.SpreadViews) {
                        view.InvalidateCells(filterRange.Row, filterRange.Column, 1, filterRange.ColumnCount);
                    }
                } else {
                    foreach (FarPoint.Win.Spread.SpreadView view in this.sheet.SpreadViews) {
                        for (int index = 0, count = currentSort.Count; index < count; index++) {
                            int modelColumn = ((GrapeCity.Spreadsheet.ISortFields)currentSort)[index].Key.Column;
                            // Sort keys hold model columns, so they are mapped to view columns
                            // when the sheet has mapped columns.
                            int column = this.sheet.HasMappedColumn ? this.sheet.GetViewColumnFromModelColumn(modelColumn) : modelColumn;
                            view.InvalidateColumnHeaderCells(-1, column, -1, 1);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Order matters here: sortedRange is fixed before SaveUndoState reads it, and the old
    /// conditions are saved before the new fields are copied into the AutoFilter sort.
    /// </summary>
    public override bool PerformUndoAction(object sender) {
        if (this.sheet != null) {
            InvalidateSortIndicators();
            int startRow = this.range.Row;
            int rowCount = this.range.RowCount;
            // Row -1 means the whole sheet, from row 0 through RowCount-1; a 100-row sheet sorts
            // from startRow 0 with rowCount 100.
            if (startRow == -1) {
                startRow = 0;
                rowCount = this.sheet.RowCount;
            }
            GrapeCity.Spreadsheet.AutoFilter autoFilter = ((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet).AutoFilter;
            GrapeCity.Spreadsheet.Reference sortRange = autoFilter.Sort.Range;
            // An explicit range sorts the AutoFilter sort range as read here, not the passed range
            // itself.
            if (this.range.Row != -1) {
                this.sortedRange = new FarPoint.Win.Spread.Model.CellRange(sortRange);
            } else {
                this.sortedRange = new FarPoint.Win.Spread.Model.CellRange(startRow, this.range.Column, rowCount, this.range.ColumnCount);
            }
            SaveUndoState();
            bool success = false;
            FarPoint.Win.Spread.RalraNo owner = this.sheet.GetFirstOwner();
            bool autoRowHeight = owner != null && (owner.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.AutoRowHeight) == 0;
            if (this.sheet.AutoSortEnhancedMode == FarPoint.Win.Spread.SortingMode.RangeSorting || this.range.Row != -1) {
                if (this.range.Row != -1) {
                    // An empty sort clears the AutoFilter sort and resets the row order instead of
                    // sorting.
                    if (this.sort.Count != 0) {
                        SortExtensions.CopySortFields(autoFilter.Sort, this.sort, true);
                        // Apply returns the row mapping that Undo and auto-fit use later.
                        GrapeCity.Spreadsheet.ActionResult<int[]> result = autoFilter.Sort.Apply(true, this.sheet.AutoSortFrozenRows, null);
                        success = result.Success;
                        this.rowMapping = result.Value;
                    } else {
                        ((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet).AutoFilter.Sort.Clear();
                        this.sheet.ResetRowSortOrder(true);
                        success = true;
                    }
                } else {
                    FarPoint.Win.Spread.ComplexSortInfo[] sortInfos = SortExtensions.GetSortInfos(this.sort);
                    if (sortInfos != null && sortInfos.Length != 0) {
                        this.rowMapping = this.sheet.SortCellRange(startRow, this.range.Column, rowCount, this.range.ColumnCount, true, sortInfos, null, true, this.sort, autoFilter);
                        // A null mapping from SortCellRange counts as failure.
                        success = this.rowMapping != null;
                    } else {
                        ((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet).AutoFilter.Sort.Clear();
                        success = true;
                    }
                }
            } else {
                FarPoint.Win.Spread.ComplexSortInfo[] sortInfos = SortExtensions.GetSortInfos(this.sort);
                if (sortInfos != null && sortInfos.Length != 0) {
                    success = this.sheet.SortRowsWithMapping(startRow, rowCount, sortInfos, true, false, null, out this.rowMapping, this.sheet.AutoSortFrozenRows, this.sheet.AutoSortTrailingFrozenRows, true, this.sort, autoFilter, true);
                } else {
                    ((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet).AutoFilter.Sort.Clear();
                    this.sheet.ResetRowSortOrder(true);
                    success = true;
                }
            }
            // A failed sort is rolled back at once through Undo, using the state just saved.
            if (!success) {
                Undo(sender);
            } else if (autoRowHeight && this.sheet.AutoSortEnhancedMode != 0 && this.rowMapping != null) {
                this.sheet.Worksheet.AutoFitRows(0, this.sortedRange.Column, this.sortedRange.Column2, this.rowMapping);
            }
            // After any attempt, the indicator column is cleared and its indicator removed, then
            // the indicators for the current sort are repainted.
            this.sheet.activeSpreadViewIndex = -1;
            this.sheet.SetColumnSortIndicator(this.savedSortColumn, FarPoint.Win.Spread.Model.SortIndicator.None);
            InvalidateSortIndicators();
            bool isRange = this.range.Row != -1;
            // Column headers are invalidated only for whole-sheet sorts, using the coordinates of
            // the passed range.
            foreach (FarPoint.Win.Spread.SpreadView view in this.sheet.SpreadViews) {
                if (!isRange) {
                    view.InvalidateColumnHeaderCells(this.range.Row, this.range.Column, this.range.RowCount, this.range.ColumnCount);
                }
            }
            // A state change is raised here only on success; on failure, Undo has already raised
            // one.
            if (success) {
                FarPoint.Win.Spread.SpreadWinUIManager uiManager = ((GrapeCity.Spreadsheet.WorkbookBase)this.sheet.GetFirstOwner().Workbook).WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
                if (uiManager != null) {
                    uiManager.RaiseStateChanged(CreateStateEventArgs());
                }
            }
            return success;
        }
        return false;
    }
}
