/*
 * Converts a named table on a sheet into a plain cell range and can undo that conversion.
 * PerformUndoAction first calls SaveUndoState. In flatten-style mode the whole job goes to a
 * TableActionsCommand. Otherwise it captures the table's data range as clipboard-style cell info,
 * collects what depends on the table, and saves the auto row heights before converting. Undo
 * pastes that snapshot back over the same range, restores the dependencies and heights, and then
 * clears the snapshot fields.
 */
namespace FarPoint.Win.Spread.UndoRedo {
    public class ConvertTableToRangeUndoAction : UndoAction {
        /// <summary>
        /// Control whose workbook mode, sheet list and owner are used to capture and restore
        /// dependencies; set once by the constructor.
        /// </summary>
        private RalraNo spread;
        private SheetView sheet;
        private string tableName;
        /// <summary>
        /// Data range of the table when the state was saved; Undo pastes back to exactly this
        /// range, and a null value there means the snapshot path was never taken.
        /// </summary>
        private FarPoint.Win.Spread.Model.CellRange dataRange;
        private CellInfoRange cellInfo;
        private TableViewClipboardInfo tableClipboardInfo;
        /// <summary>
        /// Dependencies on the table gathered from every sheet of the control before conversion;
        /// Undo hands them to RestoreDependencies.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, global::DependencyNameHelper> dependentNames;
        /// <summary>
        /// Saved heights of the data rows; null when there is no owner or the owner keeps the
        /// legacy AutoRowHeight flag, and then Undo skips restoring heights.
        /// </summary>
        private int[] autoHeights;
        /// <summary>
        /// Set only in flatten-style mode; when non-null, ToString, Undo, PerformUndoAction and
        /// IsRevertible all work through it instead of the snapshot fields.
        /// </summary>
        private GrapeCity.Spreadsheet.Commands.TableActionsCommand command;
        /// <summary>
        /// Only stores its arguments; nothing is captured until SaveUndoState runs from
        /// PerformUndoAction.
        /// </summary>
        public ConvertTableToRangeUndoAction(RalraNo ralraNo, SheetView sheetView, string tableName) : base(true) {
            this.spread = ralraNo;
            this.sheet = sheetView;
            this.tableName = tableName;
        }
        /// <summary>
        /// Falls back to the localized convert-to-range caption whenever no command exists, which
        /// includes before the action has been performed.
        /// </summary>
        public override string ToString() {
            if (this.command == null) {
                return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.ConvertToRange", (string)null);
            }
            return this.command.ToString();
        }
        /// <summary>
        /// Returns false when the sheet or name is missing or no table has that name, and
        /// PerformUndoAction then converts nothing.
        /// </summary>
        protected override bool SaveUndoState() {
            FarPoint.Win.Spread.Model.ITableRange tableRange = null;
            if (this.sheet != null && !string.IsNullOrEmpty(this.tableName)) {
                tableRange = this.sheet.FindTable(this.tableName);
                if (tableRange != null) {
                    TableView table = tableRange as TableView;
                    // In flatten-style mode the command takes its own undo snapshot, so none of
                    // the clipboard, dependency or height state below is captured.
                    if (this.spread.Workbook.IsFlattenStyleMode()) {
                        this.command = new GrapeCity.Spreadsheet.Commands.TableActionsCommand(table.BoundTable);
                        this.command.SaveUndoState();
                        return true;
                    }
                    this.dataRange = tableRange.DataRange;
                    RowClipInfoRange rowInfo = null;
                    ColumnClipInfoRange columnInfo = null;
                    // Captures cell contents in clipboard form; the row and column infos stay
                    // local and are dropped, while the table clipboard info is kept for Undo's
                    // paste.
                    this.cellInfo = CellInfoRange.FromCellRange(this.sheet, this.dataRange, ref rowInfo, ref columnInfo, ref this.tableClipboardInfo);
                    System.Collections.Generic.HashSet<string> definedNames = new System.Collections.Generic.HashSet<string>();
                    System.Collections.Generic.HashSet<string> tableNames = new System.Collections.Generic.HashSet<string>();
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<System.Drawing.Point>> dependentCells = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<System.Drawing.Point>>();
                    // Each sheet gets an empty point set first, so the dependency scan can add
                    // dependent cells under any sheet name.
                    foreach (SheetView sheetView in this.spread.Sheets) {
                        dependentCells.Add(sheetView.SheetName, new System.Collections.Generic.HashSet<System.Drawing.Point>());
                    }
                    // Fills the cell sets, defined names and table names that refer to the bound
                    // table; CollectDependencies then turns them into the stored map.
                    this.sheet.Worksheet.GetDependentCellsAndDefinedNames(table.BoundTable, ref dependentCells, ref definedNames, ref tableNames);
                    this.dependentNames = global::DependencyNameHelper.CollectDependencies(this.spread, dependentCells, definedNames, tableNames);
                    RalraNo owner = this.sheet.GetFirstOwner();
                    // Heights are saved under the same owner condition that makes
                    // PerformUndoAction auto-fit the rows after conversion.
                    if (owner != null && (owner.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0) {
                        this.autoHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet, this.dataRange.Row, this.dataRange.Row2, true);
                    } else {
                        this.autoHeights = null;
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Uses one of two paths: it undoes the command when one was recorded, and otherwise pastes
        /// the saved snapshot over the original data range.
        /// </summary>
        public override bool Undo(object sender) {
            if (this.sheet != null && !string.IsNullOrEmpty(this.tableName)) {
                if (this.command != null) {
                    bool success = this.command.Undo(true).Success;
                    global::DependencyNameHelper.RestoreDependencies(this.spread, this.dependentNames, null);
                    return success;
                }
                if (this.dataRange != null) {
                    System.Windows.Forms.DataObject data = new System.Windows.Forms.DataObject();
                    if (this.cellInfo != null) {
                        // The cell info is tagged with the Undo clipboard behaviour before it goes
                        // into the data object handed to PasteClipboardData.
                        this.cellInfo.ClipboardBehavior |= ClipboardBehavior.Undo;
                        data.SetData(this.cellInfo);
                    }
                    // The scan stops at the first restored table with an applied row filter, and
                    // the result decides whether the sheet raises an extra change after pasting.
                    bool hasFilter = false;
                    if (this.tableClipboardInfo != null) {
                        data.SetData(typeof(TableViewClipboardInfo).FullName, this.tableClipboardInfo);
                        if (this.tableClipboardInfo.tables != null) {
                            foreach (TableView tableView in this.tableClipboardInfo.tables) {
                                if (tableView.TableRowFilterInternal != null && tableView.TableRowFilterInternal.IsAnyFilterApplied()) {
                                    hasFilter = true;
                                    break;
                                }
                            }
                        }
                    }
                    // The previous serialization-pending flag is kept so the finally block can
                    // restore it even if the paste throws.
                    bool serializationPending = this.sheet.IsSerializationPending;
                    try {
                        this.sheet.IsSerializationPending = true;
                        this.sheet.PasteClipboardData(ClipboardPasteOptions.All, data, this.dataRange, true);
                        // An extra change is raised only when a restored table was filtered and
                        // the sheet's filter is a DefaultRowFilter.
                        if (hasFilter && this.sheet.RowFilter is DefaultRowFilter) {
                            this.sheet.RaiseChanged(true);
                        }
                        global::DependencyNameHelper.RestoreDependencies(this.spread, this.dependentNames, null);
                        if (this.autoHeights != null) {
                            GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights((GrapeCity.Spreadsheet.Worksheet)this.sheet.Worksheet, this.autoHeights, this.dataRange.Row);
                            this.sheet.RefreshOwningViews();
                        }
                    } finally {
                        // The snapshot is released after one replay, whether or not the paste and
                        // restores completed.
                        this.cellInfo = null;
                        this.tableClipboardInfo = null;
                        this.dependentNames = null;
                        this.sheet.IsSerializationPending = serializationPending;
                    }
                    // Tables on the owning control are refreshed after the serialization flag is
                    // back to its earlier value.
                    this.sheet.GetFirstOwner().RefreshTables();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// State is captured again on every perform, so a redo snapshots the table as it is at that
        /// moment; without a table nothing happens and false is returned.
        /// </summary>
        public override bool PerformUndoAction(object sender) {
            if (SaveUndoState()) {
                if (this.command != null) {
                    return this.command.Execute((GrapeCity.Spreadsheet.Workbook)null).Success;
                }
                this.sheet.ConvertTableToRange(this.tableName);
                RalraNo owner = this.sheet.GetFirstOwner();
                if (owner != null && (owner.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0) {
                    // Auto-fits the former table area under the same owner condition that made
                    // SaveUndoState keep the old heights.
                    this.sheet.Worksheet.AutoFitRow(this.dataRange.Row, this.dataRange.Column, this.dataRange.Row2, this.dataRange.Column2, false, true);
                }
                owner?.RefreshTables();
                return true;
            }
            return false;
        }
        /// <summary>
        /// With a command, the action is revertible when its UndoSupport is nonzero; otherwise only
        /// while the named table's bound table is not binding.
        /// </summary>
        internal override bool IsRevertible {
            get {
                if (this.command != null) {
                    return this.command.UndoSupport != 0;
                }
                return !this.sheet.GetTable(this.tableName).BoundTable.IsBinding();
            }
        }
    }
}
