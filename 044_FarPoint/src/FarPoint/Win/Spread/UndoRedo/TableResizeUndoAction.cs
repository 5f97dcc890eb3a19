/*
 * Records and replays a table resize so the sheet can return to its earlier shape, with the resize
 * itself done by TableView.ResizeInternal. PerformUndoAction first calls SaveUndoState to capture
 * the table's old size and first column. It then saves the column formulas and styles, the filter
 * and sort state, the dependent formulas, and cell snapshots of the strips that will be lost or
 * overwritten; only then does it resize. Undo reads those same fields back. When the owner's
 * LegacyBehaviors lacks the Style flag, a TableActionsCommand (or one cell backup of the whole
 * affected area) stands in for the per-strip snapshots. Undo clears the sort info, row filter and
 * dependency snapshot in its finally block, so each undo needs a fresh save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Localization;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Commands;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// The action used to resize Table.
    /// </summary>
    public class TableResizeUndoAction : UndoAction
    {
        // Fields
        private ComplexSortInfo[] _sortInfo;
        /// <summary>
        /// Holds a separate copy of the table's row filter made by BackupRowFilter. It is set only
        /// when columns or rows shrink or the first column moves, and Undo puts it back and then
        /// sets it to null.
        /// </summary>
        private HideRowFilter _rowFilter; // Filter

        /// <summary>
        /// Maps names to snapshots of formulas that depend on the table. It is taken only when no
        /// TableActionsCommand exists, and Undo reapplies it and then sets it to null.
        /// </summary>
        private Dictionary<string, FormulaSnapshot> _dependencies = null;
        /// <summary>
        /// Snapshot of the whole affected block, used only when the Style flag is clear and there
        /// is no command; _backupRange gives where it is pasted back.
        /// </summary>
        private CellInfoRange _backupInfo;
        /// <summary>
        /// Cells of the column strip between the old and new first column, captured only when the
        /// Style flag is set.
        /// </summary>
        private CellInfoRange _leftInfo;
        /// <summary>
        /// Cells of the column strip between the old and new last column, captured only when the
        /// Style flag is set.
        /// </summary>
        private CellInfoRange _rightInfo;
        /// <summary>
        /// Cells of the rows added or removed, including the total row when it is visible.
        /// </summary>
        private CellInfoRange _rowsInfo;
        private RalraNo _spread;
        private SheetView _sheetView;
        private string _tableName;
        private int _newRowCount;
        private int _newColumnCount;
        /// <summary>
        /// Filled by SaveUndoState from DataRange.RowCount before the resize, so Undo can resize
        /// back to it.
        /// </summary>
        private int _oldRowCount;
        private int _oldColumnCount;
        /// <summary>
        /// Taken from DataRange.Column; Undo also uses it as the base for the column offsets in
        /// RestoreColumnStates.
        /// </summary>
        private int _oldFirstColumn; // Table start column index
        /// <summary>
        /// Holds -1 when the caller keeps the start column; the code then reads _oldFirstColumn in
        /// its place.
        /// </summary>
        private int _newFirstColumn;
        private CellRange _leftRange;
        private CellRange _rightRange;
        private CellRange _rowsRange;
        private CellRange _backupRange;
        /// <summary>
        /// Sheet area to repaint after a redo; PerformUndoAction sets it back to null once it has
        /// been invalidated.
        /// </summary>
        private CellRange _dependentRange;
        /// <summary>
        /// Auto row heights recorded before the resize, for the rows that are being added or
        /// dropped, which Undo writes back starting at the matching row.
        /// </summary>
        private int[] _autoHeights;
        private MemoryStream _backupStream;
        private MemoryStream _leftStream;
        private MemoryStream _rightStream;
        private MemoryStream _rowsStream;
        /// <summary>
        /// Table metadata that travels with _backupInfo; Undo adds it to the paste data object
        /// under the type's full name.
        /// </summary>
        private TableViewClipboardInfo _clipboardInfo;

        /// <summary>
        /// Takes a copy of the filter by serializing it to memory and reading it back, so later
        /// changes to the live filter do not reach the saved one. A null filter leaves any earlier
        /// _rowFilter in place.
        /// </summary>
        private void BackupRowFilter(HideRowFilter a)
        {
            if (a != null)
            {
                MemoryStream memoryStream = new MemoryStream();
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(memoryStream, a);
                // The stream must be rewound to position 0, or Deserialize would start reading at
                // the end of the written data.
                memoryStream.Seek(0L, SeekOrigin.Begin);
                _rowFilter = (HideRowFilter)binaryFormatter.Deserialize(memoryStream);
            }
        }

        /// <summary>
        /// Set only when the owner's LegacyBehaviors lacks the Style flag; when it is non-null it
        /// makes its own undo record, and most of the manual capture is skipped.
        /// </summary>
        private TableActionsCommand _command = null;

        /// <summary>
        /// Keys are column offsets from the table's first column; each value is a
        /// ColumnFormulaState.
        /// </summary>
        private Hashtable _columnFormulas = new Hashtable(); // TableColumn Data and total formula for entire table
        /// <summary>
        /// Each value is either a style name string or a StyleInfo; offsets with neither have no
        /// entry.
        /// </summary>
        private Hashtable _headerStyles = new Hashtable(); // Header row style per column
        private Hashtable _dataStyles = new Hashtable(); // Data row style per column
        private Hashtable _totalStyles = new Hashtable(); // Total row style per column

	    /// <summary>
	    /// Keyed by table name, with the value returned by CaptureColumnNames, so Undo can look it
	    /// up by the current table's name.
	    /// </summary>
	    private Dictionary<string, object> _columnNames;

        /// <summary>
        /// Initializes a new instance of TableResizeUndoAction
        /// </summary>
        /// <param name="ralraNo"></param>
        /// <param name="sheetView"></param>
        /// <param name="tableView"></param>
        /// <param name="newRowCount"></param>
        /// <param name="newColumnCount"></param>
        /// <param name="newFirstColumnIndex">if -1 the table start column will remain the same.</param>
        public TableResizeUndoAction(RalraNo ralraNo,SheetView sheetView,TableView tableView,int newRowCount,int newColumnCount, int newFirstColumnIndex = -1) : base(true)
        {
            // Only the table name is kept, not the TableView, so each save and undo looks the
            // table up again through GetTable.
            this._spread = ralraNo;
            this._sheetView = sheetView;
            if (tableView != null)
            {
                this._tableName = tableView.Name;
            }
            this._newRowCount = newRowCount;
            this._newColumnCount = newColumnCount;
            // The field keeps -1 as passed, while the local parameter is replaced below with the
            // real start column for the command.
            _newFirstColumn = newFirstColumnIndex;
            Enabled = true;
            // The command path is chosen only when the owner spread exists and its LegacyBehaviors
            // lacks the Style flag. Example: a table starting at column 3 with newColumnCount 4
            // and newFirstColumnIndex -1 gives a command spanning columns 3 to 6 and newRowCount
            // rows.
            if (ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                GrapeCity.Spreadsheet.Table table = tableView.BoundTable;
                if (newFirstColumnIndex == -1)
                    newFirstColumnIndex = table.Range.Column; // current table start column index, in that case the start column will remain the same.
                _command = new TableActionsCommand(table, newFirstColumnIndex, newFirstColumnIndex + newColumnCount -  1, newRowCount);
            }
        }

        /// <summary>
        /// Get the string representing an action.
        /// </summary>
        public override string ToString()
        {
            // Without a command, the localized "table resize" text is used; with one, the command
            // supplies its own description.
            if (_command == null)
                return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.Resize", null);
            return _command.ToString();
        }

        /// <summary>
        /// Save that will be changed undo information.
        /// </summary>
        /// <returns>If save is successful, returns true; </returns>
        protected override bool SaveUndoState()
        {
            // Returns false when there is no sheet, no table name, or no table of that name on the
            // sheet; nothing is captured in those cases.
            if (this._sheetView != null && !string.IsNullOrEmpty(this._tableName))
            {
                TableView tableView;
                if ((tableView = this._sheetView.GetTable(this._tableName)) != null)
                {
                    // Stores whether the command exists, so later steps can skip the dependency
                    // and backup capture that the command's own undo state covers.
                    bool command = _command != null;
                    if (_command != null)
                        ((Command)_command).SaveUndoState();
                    // These tables are cleared on each save so that a second save (a redo after an
                    // undo) does not try to Add keys that already exist, which Hashtable.Add would
                    // reject.
                    this._columnFormulas.Clear();
                    this._headerStyles.Clear();
                    this._dataStyles.Clear();
                    this._totalStyles.Clear();
                    CellRange dataRange = tableView.DataRange;
                    // The old shape is read from DataRange before anything changes; Undo resizes
                    // back to these values.
                    this._oldColumnCount = dataRange.ColumnCount;
                    this._oldRowCount = dataRange.RowCount;
                    this._oldFirstColumn = dataRange.Column;
                    int tableStartColumnIndex = _newFirstColumn == -1 ? _oldFirstColumn : _newFirstColumn;
                    // Despite its name, this is the new last column of the table. Example: start 2
                    // with new count 4 gives 5.
                    int cellColumnStart = tableStartColumnIndex + this._newColumnCount - 1;
                    int sheetViewRowIndex = tableView.FirstRowIndex;
                    int sheetViewColumnIndex = tableView.FirstColumnIndex;
                    int tableLastColumnIndex = tableView.LastColumnIndex;
                    ColumnClipInfoRange clipInfoColumns = null;
                    RowClipInfoRange clipInfoRows = null;
                    // Clears captures from an earlier save so that Undo only pastes strips that
                    // match the current resize.
                    _leftInfo = null;
                    _leftRange = null;
                    _rightInfo = null;
                    _rightRange = null;
                    _rowsInfo = null;
                    _rowsRange = null;
                    _leftStream = null;
                    _rightStream = null;
                    _rowsStream = null;
                    _autoHeights = null;
                    // The filter is copied only when something can be dropped or moved: fewer
                    // columns, fewer rows, or a new start column.
                    if (this._newColumnCount < this._oldColumnCount || this._newRowCount < this._oldRowCount || tableStartColumnIndex != _oldFirstColumn)
                    {
                        BackupRowFilter(tableView.TableRowFilterInternal);
                    }

                    // Column metadata matters only when columns leave the table; with a count of 0
                    // nothing is saved.
                    if (this._newColumnCount < this._oldColumnCount || tableStartColumnIndex != _oldFirstColumn)
                    {
                        if (this._newColumnCount > 0)
                        {
                            this._sortInfo = tableView.TableSortInfo;
                            _columnNames = new Dictionary<string, object>();
                            _columnNames.Add(tableView.Name, tableView.CaptureColumnNames());
                            // Columns to the left of the new start drop out. Example: a table at 2
                            // moving to 4 saves offsets 0 and 1.
                            if (sheetViewColumnIndex < tableStartColumnIndex)
                            {
                                SaveColumnStates(tableView, 0, tableStartColumnIndex - sheetViewColumnIndex);
                            }
                            // Columns past the new last column drop out. The offset is
                            // cellColumnStart - sheetViewColumnIndex + 1, with a count of
                            // tableLastColumnIndex - cellColumnStart.
                            if (tableLastColumnIndex > cellColumnStart)
                            {
                                // Example: columns 2 to 7 shrinking to 4 columns gives a new last
                                // column of 5, so offsets 4 and 5 (columns 6 and 7) are saved.
                                SaveColumnStates(tableView, cellColumnStart - sheetViewColumnIndex + 1, tableLastColumnIndex - cellColumnStart);
                            }
                        }
                    }
                    HashSet<Point> set = new HashSet<Point>();
                    HashSet<string> set2 = new HashSet<string>();
                    HashSet<string> set3 = new HashSet<string>();
                    Dictionary<string, HashSet<Point>> dictionary = new Dictionary<string, HashSet<Point>>();
                    // Every sheet gets an empty point set up front, because
                    // GetDependentCellsAndDefinedNames fills the dictionary per sheet name.
                    foreach (SheetView sv in _spread.Sheets)
                    {
                        dictionary.Add(sv.SheetName, new HashSet<Point>());
                    }
                    if (!command)
                    {
                        // Collects the cells and defined names whose formulas refer to the table,
                        // then snapshots their formulas so Undo can write them back with
                        // FormulaSnapshot.ApplyToSpread.
                        this._sheetView.Worksheet.GetDependentCellsAndDefinedNames(tableView.BoundTable, ref dictionary, ref set2, ref set3);
                        this._dependencies = FormulaSnapshot.CreateFromCells(this._spread, dictionary, set2, set3);
                        this._dependentRange = ToCellRange(set);
                    }
                    RalraNo ralraNo = this._sheetView.GetFirstOwnerSpread();
                    // Cell snapshots are taken only when the new size has at least one row and one
                    // column.
                    if (this._newColumnCount > 0 && this._newRowCount > 0)
                    {
                        bool specialTableResizeMethod = ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                        if (specialTableResizeMethod)
                        {
                            if (!command)
                            {
                                // The backup block covers the union of the old and new extents.
                                // Example: rows from the first row, max(10 old, 12 new) = 12; old
                                // columns 2..7 and new 4..9 give start 2 and count 9-2+1 = 8.
                                // FindBackupRange takes all four values by ref, so the final range
                                // is whatever it leaves.
                                int backupRow = sheetViewRowIndex;
                                int rowCount0 = Math.Max(this._oldRowCount, this._newRowCount);
                                int columnIndex = Math.Min(sheetViewColumnIndex, tableStartColumnIndex);
                                int columnCount0 = System.Math.Max(tableLastColumnIndex, cellColumnStart) - columnIndex + 1;
                                ((Worksheet)this._sheetView.Worksheet).FindBackupRange(ref backupRow, ref columnIndex, ref rowCount0, ref columnCount0, false, false, false);
                                this._backupRange = new CellRange(backupRow, columnIndex, rowCount0, columnCount0);
                                // _clipboardInfo is passed by ref and filled here, and Undo pastes
                                // it back along with _backupInfo.
                                this._backupInfo = CellInfoRange.FromCellRange(this._sheetView, this._backupRange, ref clipInfoRows, ref clipInfoColumns, ref _clipboardInfo);
                            }
                        }
                        else
                            if (this._newColumnCount != this._oldColumnCount || tableStartColumnIndex != _oldFirstColumn)
                            {
                                // The strips are captured only if the new width still fits within
                                // the sheet's column count.
                                if ((this._newColumnCount + sheetViewColumnIndex) <= this._sheetView.ColumnCount)
                                {
                                    int leftCount = 0;
                                    int rightCount = 0;
                                    int leftColumn = 0;
                                    int rightColumn = 0;
                                    // Only rows that exist both before and after the resize are
                                    // captured in the column strips; the rows range covers the
                                    // rest.
                                    int rowCount1 = Math.Min(this._oldRowCount, this._newRowCount);
                                    // The left strip spans from the smaller to the larger of the
                                    // old and new first column. Example: old 2, new 4 gives column
                                    // 2 with count 2.
                                    if (tableStartColumnIndex != sheetViewColumnIndex)
                                    {
                                        leftColumn = Math.Min(tableStartColumnIndex, sheetViewColumnIndex);
                                        leftCount = Math.Abs(sheetViewColumnIndex - tableStartColumnIndex);
                                    }
                                    // The right strip spans just past the smaller of the old and
                                    // new last column. Example: old last 7, new last 9 gives
                                    // column 8 with count 2.
                                    if (cellColumnStart != tableLastColumnIndex)
                                    {
                                        rightColumn = Math.Min(cellColumnStart, tableLastColumnIndex) + 1;
                                        rightCount = Math.Abs(tableLastColumnIndex - cellColumnStart);
                                    }
                                    if (leftCount > 0)
                                    {
                                        this._leftRange = new CellRange(sheetViewRowIndex, leftColumn, rowCount1, leftCount);
                                        this._leftInfo = CellInfoRange.FromCellRange(this._sheetView, this._leftRange, ref clipInfoRows, ref clipInfoColumns);
                                    }
                                    if (rightCount > 0)
                                    {
                                        this._rightRange = new CellRange(sheetViewRowIndex, rightColumn, rowCount1, rightCount);
                                        this._rightInfo = CellInfoRange.FromCellRange(this._sheetView, this._rightRange, ref clipInfoRows, ref clipInfoColumns);
                                    }
                                }
                            }
                        // The rows strip is captured only when the row count changes and the new
                        // height still fits within the sheet's row count.
                        if (this._newRowCount != this._oldRowCount && (this._newRowCount + sheetViewRowIndex) <= this._sheetView.RowCount)
                        {
                            int firstColumn = Math.Min(sheetViewColumnIndex, tableStartColumnIndex);
                            // Starts at the last row shared by both sizes and covers the row
                            // difference. When the total row is visible, the strip moves up one
                            // row and gets one extra row to include it. Example: first row 5, old
                            // 10, new 7, total visible gives start 5+7-1 = 11 and count 3+1 = 4.
                            // Columns span the union of the old and new extents.
                            this._rowsRange = new CellRange(sheetViewRowIndex + System.Math.Min(this._oldRowCount, this._newRowCount) - (tableView.TotalRowVisible == true ? 1 : 0), firstColumn, System.Math.Abs(this._newRowCount - this._oldRowCount) + (tableView.TotalRowVisible == true ? 1 : 0), System.Math.Max(cellColumnStart, tableLastColumnIndex) - firstColumn + 1);
                            // On the Style-flag-clear path, the rows are already covered by the
                            // command or the backup block, so only the range is kept here, for the
                            // auto-height restore.
                            if (!specialTableResizeMethod)
                            {
                                this._rowsInfo = CellInfoRange.FromCellRange(this._sheetView, this._rowsRange, ref clipInfoRows, ref clipInfoColumns);
                            }
                            // Auto heights are recorded only when the AutoRowHeight legacy flag is
                            // clear; otherwise Undo has no heights to restore.
                            if (ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                            {
                                if (this._newRowCount > this._oldRowCount)
                                {
                                    // Collect the heights of auto rowheight for new table rows
                                    _autoHeights = ((Worksheet)this._sheetView.Worksheet).GetAutoHeights(Math.Min(this._rowsRange.Row, dataRange.Row2), this._rowsRange.Row2, true);
                                }
                                else
                                {
                                    // Collect the heights of deleted table rows
                                    _autoHeights = ((Worksheet)this._sheetView.Worksheet).GetAutoHeights(dataRange.Row + this._newRowCount - 1, dataRange.Row2, true);
                                }
                            }
                            else
                            {
                                _autoHeights = null;
                            }
                        }
                    }
                    // True means the table was found, even if the size did not change and nothing
                    // else was captured.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For each offset in [start, start+count) it records the column's data formula, total
        /// formula and total label, plus each row style. A named style is kept as its name string;
        /// if there is no name, the StyleInfo is kept instead.
        /// </summary>
        private void SaveColumnStates(TableView tableView, int start, int count)
        {
            int num = start;
            int end = num + count;
            while (num < end)
            {
                TableColumn tableColumn = tableView.TableColumns[num].DataColumn;
                string totalFormula = tableColumn.TotalFormula;
                string dataFormula = tableColumn.DataFormula;
                string totalLabel = tableColumn.TotalLabel;
                // Hashtable.Add throws on a key that already exists, so the offset ranges passed
                // by SaveUndoState must not overlap within one save.
                this._columnFormulas.Add(num, new TableResizeUndoAction.ColumnFormulaState(totalFormula, totalLabel,dataFormula));
                string name = tableView.GetHeaderRowStyleName(num);
                StyleInfo styleInfo = null;
                if (name != null)
                {
                    this._headerStyles.Add(num, name);
                }
                else if ((object)(styleInfo = tableView.GetHeaderRowStyleInfo(num)) != null)
                {
                    this._headerStyles.Add(num, styleInfo);
                }
                name = tableView.GetDataRowStyleName(num);
                if (name != null)
                {
                    this._dataStyles.Add(num, name);
                }
                else if ((object)(styleInfo = tableView.GetDataRowStyleInfo(num)) != null)
                {
                    this._dataStyles.Add(num, styleInfo);
                }
                name = tableView.GetTotalRowStyleName(num);
                if (name != null)
                {
                    this._totalStyles.Add(num, name);
                }
                else if ((object)(styleInfo = tableView.GetTotalRowStyleInfo(num)) != null)
                {
                    this._totalStyles.Add(num, styleInfo);
                }
                num++;
            }
        }

        /// <summary>
        /// Combines cell points into one range, where X is a row and Y is a column. Y of -1 adds a
        /// whole row, X of -1 adds a whole column, and any other point adds a single cell. Returns
        /// null for a null or empty set.
        /// </summary>
        private CellRange ToCellRange(HashSet<Point> points)
        {
            if (points != null && points.Count != 0)
            {
                CellRange cellRange = new CellRange();
                foreach (Point current in points)
                {
                    if (current.Y == -1)
                    {
                        cellRange.Union(new CellRange(current.X, -1, 1, -1));
                    }
                    else
                    {
                        if (current.X == -1)
                        {
                            cellRange.Union(new CellRange(-1, current.Y, -1, -1));
                        }
                        else
                        {
                            cellRange.Union(new CellRange(current.X, current.Y, 1, 1));
                        }
                    }
                }
                return cellRange;
            }
            return null;
        }

        /// <summary>
        /// Execute undo as UndoAction.UndoAction.
        /// </summary>
        /// <param name="sender">The SpreadView object being operated on.</param>
        /// <returns>If undo is successful, returns true; </returns>
        public override bool Undo(object sender)
        {
            // Undo returns false when the sender is not a SpreadView, when the sheet or name is
            // missing, or when the table no longer exists.
            SpreadView SV;
            var currentTable = null as TableView;
            int newFirstColumn;
            if ((SV = sender as SpreadView) != null)
            {
                if (!((this._sheetView == null) || string.IsNullOrEmpty(this._tableName)))
                {
                    // The start column used during the resize, needed to compute which column
                    // offsets to restore.
                    newFirstColumn = this._newFirstColumn == -1 ? _oldFirstColumn : this._newFirstColumn;
                    if ((currentTable = this._sheetView.GetTable(this._tableName)) != null)
                    {
                        try
                        {
                            RalraNo ralraNo = this._sheetView.GetFirstOwnerSpread();
                            bool specialTableResizeMethod = ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                            // The active cell and selections are read before any paste or resize
                            // and reapplied at the end, because those steps can move them.
                            int activeRowIndex = this._sheetView.ActiveRowIndex;
                            int activeColumnIndex = this._sheetView.ActiveColumnIndex;
                            CellRange[] selections = this._sheetView.GetSelections();
                            if (specialTableResizeMethod)
                            {
                                // With a command, its own undo restores everything. Otherwise the
                                // single backup block is pasted back over _backupRange with the
                                // table metadata attached.
                                if (_command != null)
                                    _command.Undo(true);
                                else if (_backupInfo != null)
                                {
                                    IDataObject dataObject = new DataObject();
                                    // The Undo behavior flag is added only for the duration of
                                    // this paste; afterwards the behavior is masked again.
                                    _backupInfo.ClipboardBehavior = _backupInfo.ClipboardBehavior | ClipboardBehavior.Undo;
                                    dataObject.SetData(_backupInfo);
                                    if (_clipboardInfo != null)
                                        dataObject.SetData(typeof(TableViewClipboardInfo).FullName, _clipboardInfo);	
                                    bool flag;
                                    this._sheetView.PasteClipboardData(ClipboardPasteOptions.All, dataObject, this._backupRange, this._backupRange.Row, this._backupRange.Column, true, null, this._backupStream, out flag, false, false, (GrapeCity.Spreadsheet.ManipulationOptions)48);
                                    _backupInfo.ClipboardBehavior = _backupInfo.ClipboardBehavior & (ClipboardBehavior)(0x7FFFFFFF);
                                }
                            }
                            else
                            {
                                // Restore table total
                                currentTable.ResizeInternal(_oldRowCount, _oldColumnCount, false, _oldFirstColumn, null);
                                // The current drop-down setting is saved because it must be
                                // briefly forced on for the old filter to be reinstalled.
                                bool filtering = currentTable.BoundTable.ShowAutoFilterDropDown;
                                if (_rowFilter != null)
                                {
									// The live filter is removed first, then the saved copy is
									// installed and applied, and then the drop-down flag goes back
									// to its previous value.
									currentTable.TableRowFilterInternal.DeleteAutoFilter();
									currentTable.BoundTable.ShowAutoFilterDropDown = true;
									currentTable.TableRowFilterInternal = this._rowFilter;
									currentTable.EnsureRowFilter(true);
									currentTable.BoundTable.ShowAutoFilterDropDown = filtering;
                                    SpreadWorksheet2 cc = currentTable.Owner.Worksheet;
									// flush out
									if (((Worksheet)cc).AutoFilter != null)
                                    {
										// The worksheet's AutoFilter state is refreshed so it
										// reflects the filter just installed.
										cc.UpdateAutoFilterState(((Worksheet)cc).AutoFilter);
                                    }
                                }

                                // Restore table column
                                if (_newColumnCount < _oldColumnCount || newFirstColumn != _oldFirstColumn)
                                {
									currentTable.TableSortInfo = this._sortInfo;
									object undoInfo;
									if (_columnNames != null && _columnNames.TryGetValue(currentTable.Name, out undoInfo))
									{
										currentTable.RestoreColumnNames(undoInfo);
									}

									// The offsets are computed the same way as in SaveUndoState,
									// using the old first column as the base, so the keys match
									// the saved entries.
									int sheetViewColumnIndex = _oldFirstColumn;
									int cellColumnStart = _oldFirstColumn + _oldColumnCount - 1;
									int tableColumnIndex = newFirstColumn + _newColumnCount - 1;
									if (sheetViewColumnIndex < newFirstColumn)
									{
										// Restores the columns that were left of the new start.
										// Example: old 2, new 4 gives offsets 0 and 1.
										RestoreColumnStates(currentTable, 0, newFirstColumn - sheetViewColumnIndex);
									}
									if (cellColumnStart > tableColumnIndex)
									{
										// Restores the columns past the new last column. Example:
										// old 2..7 and new last 5 gives offsets 4 and 5.
										RestoreColumnStates(currentTable, tableColumnIndex - sheetViewColumnIndex + 1, cellColumnStart - tableColumnIndex);
									}
								}

								if (_newColumnCount != _oldColumnCount || newFirstColumn != _oldFirstColumn)
								{
									// The right strip is pasted before the left strip; each goes
									// back to the exact range it was taken from.
									if (_rightRange != null && _rightInfo != null)
									{
										IDataObject dataObject = new DataObject();
										_rightInfo.ClipboardBehavior = _rightInfo.ClipboardBehavior | ClipboardBehavior.Undo;
										dataObject.SetData(_rightInfo);
										bool flag;
										this._sheetView.PasteClipboardData(ClipboardPasteOptions.All, dataObject, this._rightRange, this._rightRange.Row, this._rightRange.Column, true, null, this._rightStream, out flag, false, false, (GrapeCity.Spreadsheet.ManipulationOptions)48);
										_rightInfo.ClipboardBehavior = _rightInfo.ClipboardBehavior & (ClipboardBehavior)(0x7FFFFFFF);
									}
									if (_leftRange != null && _leftInfo != null)
									{
										IDataObject dataObject = new DataObject();
										_leftInfo.ClipboardBehavior = _leftInfo.ClipboardBehavior | ClipboardBehavior.Undo;
										dataObject.SetData(_leftInfo);
										bool flag;
										this._sheetView.PasteClipboardData(ClipboardPasteOptions.All, dataObject, this._leftRange, this._leftRange.Row, this._leftRange.Column, true, null, this._leftStream, out flag, false, false, (GrapeCity.Spreadsheet.ManipulationOptions)48);
										_leftInfo.ClipboardBehavior = _leftInfo.ClipboardBehavior & (ClipboardBehavior)(0x7FFFFFFF);
									}
								}

								// Restore data
								if (_newRowCount != _oldRowCount && _rowsRange != null && _rowsInfo != null)
								{
									IDataObject dataObject = new DataObject();
									_rowsInfo.ClipboardBehavior = _rowsInfo.ClipboardBehavior | ClipboardBehavior.Undo;
									dataObject.SetData(_rowsInfo);
									bool flag;
									this._sheetView.PasteClipboardData(ClipboardPasteOptions.All, dataObject, this._rowsRange, this._rowsRange.Row, this._rowsRange.Column, true, null, this._rowsStream, out flag, false, false, (GrapeCity.Spreadsheet.ManipulationOptions)0);
									_rowsInfo.ClipboardBehavior = _rowsInfo.ClipboardBehavior & (ClipboardBehavior)(0x7FFFFFFF);
								}
                            }

                            // Update Dependant
                            if (!specialTableResizeMethod || _command == null)
                                FormulaSnapshot.ApplyToSpread(this._spread, this._dependencies, null);

                            // A changed event is raised only when a filter was restored, since row
                            // visibility may have changed.
                            if (_rowFilter != null)
                                _sheetView.RaiseChanged();
                            
                            _sheetView.ClearSelection();

                            if (selections != null)
                            {
                                foreach (FarPoint.Win.Spread.Model.CellRange range in selections)
                                {
                                    _sheetView.AddSelection(range.Row,range.Column,range.RowCount,range.ColumnCount);
                                }
                            }
                            _sheetView.SetActiveCell(activeRowIndex, activeColumnIndex, false);
                            // Heights are reapplied from the same start row used when they were
                            // collected, then the views are refreshed to show them.
                            if (_autoHeights != null && (SV.Owner.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                            {
                                CellRange dataRange = currentTable.DataRange;
                                if (this._oldRowCount > this._newRowCount)
                                {
                                    ((Worksheet)_sheetView.Worksheet).SetAutoHeights(_autoHeights, dataRange.Row + this._newRowCount - 1);
                                }
                                else
                                {
                                    ((Worksheet)_sheetView.Worksheet).SetAutoHeights(_autoHeights, Math.Min(_rowsRange.Row, dataRange.Row2));
                                }
                                _sheetView.RefreshSpreadViews();
                            }
                            // ralraNo is dereferenced without a null check here.
                            ralraNo.RefreshAllStates();

                            return true;
                        }
                        catch (Exception ex)
                        {
                            // Failures are reported at the table's first data cell and return
                            // false; the finally block still clears the single-use state.
                            SV.Owner.RaiseErrorWithDefaults(SV, false, default(EditError), currentTable.DataRange.Row, currentTable.DataRange.Column, "table resizing failed", ex, false);
                            return false;
                        }
                        finally
                        {
                            // These are cleared after every attempt, so a second Undo without a
                            // new SaveUndoState will not reapply the filter, the sort or the
                            // dependent formulas.
                            _sortInfo = null;
                            _rowFilter = default(HideRowFilter);
                            _dependencies = null;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Goes over offsets [start, start+count) and restores whatever SaveUndoState stored for
        /// each one; offsets with no entry are left alone.
        /// </summary>
        private void RestoreColumnStates(TableView tableView, int start, int count)
        {
            int num = start;
            int end = num + count;
            while (num < end)
            {
                if (this._columnFormulas.ContainsKey(num))
                {
                    TableResizeUndoAction.ColumnFormulaState state = (TableResizeUndoAction.ColumnFormulaState)this._columnFormulas[num];
                    TableColumn result = tableView.TableColumns[num].DataColumn;
                    // An empty saved data formula is never written back, so the current formula
                    // stays.
                    if (!string.IsNullOrEmpty(state.DataFormula))
                    {
                        tableView.TableColumns[num].DataFormula = state.DataFormula;
                    }
                    // The total label and formula are refilled only while the total row is hidden,
                    // and only where the current value is empty.
                    if (!tableView.TotalRowVisible)
                    {
                        if (string.IsNullOrEmpty(result.TotalLabel))
                        {
                            result.TotalLabel = state.TotalLabel;
                        }
                        if (string.IsNullOrEmpty(result.TotalFormula))
                        {
                            result.TotalFormula = state.TotalFormula;
                        }
                    }
                }
                if (this._headerStyles.ContainsKey(num))
                {
                    object obj = this._headerStyles[num];
                    // A string entry means a named style and sets the name; anything else was
                    // stored as a StyleInfo and is applied directly.
                    if (typeof(string) == obj.GetType())
                    {
                        tableView.SetHeaderRowStyleName(num, (string)obj);
                    }
                    else
                    {
                        tableView.SetHeaderRowStyle(num, (StyleInfo)obj, null);
                    }
                }
                if (this._dataStyles.ContainsKey(num))
                {
                    object obj = this._dataStyles[num];
                    if (typeof(string) == obj.GetType())
                    {
                        tableView.SetDataRowStyleName(num, (string)obj);
                    }
                    else
                    {
                        tableView.SetDataRowStyle(num, (StyleInfo)obj, null);
                    }
                }
                if (this._totalStyles.ContainsKey(num))
                {
                    object obj = this._totalStyles[num];
                    if (typeof(string) == obj.GetType())
                    {
                        tableView.SetTotalRowStyleName(num, (string)obj);
                    }
                    else
                    {
                        tableView.SetTotalRowStyle(num, (StyleInfo)obj, null);
                    }
                }
                num++;
            }
        }

        /// <summary>
        /// Executes singular undo as UndoAction.UndoAction
        /// </summary>
        /// <returns>Returns whether the action has been performed.</returns>
        public override bool PerformUndoAction(object sender)
        {
            SpreadView SV;
            var currentTable = default(TableView);
            
            // SaveUndoState runs first, so every do or redo captures fresh undo data from the
            // current table before the resize.
            if ((SV = sender as SpreadView) != null && SaveUndoState())
            {
                if (!(this._sheetView == null || string.IsNullOrEmpty(this._tableName)))
                {
                    if ((currentTable = this._sheetView.GetTable(this._tableName)) != null)
                    {
                        // DataRange is read before the resize so the auto-fit below can use the
                        // old extents.
                        CellRange dataRange = currentTable.DataRange;
                        // The command is passed in so the resize can be recorded through it when
                        // it exists; _newFirstColumn may still be -1 here.
                        currentTable.ResizeInternal(this._newRowCount, this._newColumnCount, true, this._newFirstColumn, _command);
                        RalraNo ralraNo = SV.Owner;
                        ralraNo.RefreshVolatileCells();
                        if ((ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                        {
                            // Recalc the rowheight for the remain virutal area.
                            if (dataRange.RowCount > this._newRowCount)
                            {
                                this._sheetView.Worksheet.AutoFitRow(dataRange.Row + this._newRowCount - 1, dataRange.Column, dataRange.Row2, dataRange.Column2, false, true);
                            }
                            else
                            {
                                this._sheetView.Worksheet.AutoFitRow(dataRange.Row2, dataRange.Column, dataRange.Row + this._newRowCount - 1, dataRange.Column2, false, true);
                            }
                        }
                        if (_dependentRange!=null)
                        {
                            // Repaints the dependent cells once, then clears the range so a later
                            // redo does not repaint it again.
                            this._sheetView.InvalidateRange(this._dependentRange.Row, this._dependentRange.Column, this._dependentRange.RowCount, this._dependentRange.ColumnCount, 0, 0);
                            this._dependentRange = null;
                        }

                        SV.UpdateFormulaTextBox(true);
                        ralraNo.RefreshAllStates();
                        return true;
                    }
                }
            }
            return false;
        }

        internal bool IsEnabledForView(SpreadView view)
        {
            return false;
        }

        /// <summary>
        /// Immutable holder for a column's formulas and total label at save time. The constructor
        /// takes them in the order total formula, total label, data formula.
        /// </summary>
        private class ColumnFormulaState
        {
            private string _totalFormula;
            private string _totalLabel;
            private string _dataFormula;

            public string TotalFormula
            {
                get
                {
                    return this._totalFormula;
                }
            }

            public string TotalLabel
            {
                get
                {
                    return this._totalLabel;
                }
            }

            public string DataFormula
            {
                get
                {
                    return this._dataFormula;
                }
            }
            public ColumnFormulaState(string totalFormula, string totalLabel, string dataFormula)
            {
                this._dataFormula = dataFormula;
                this._totalLabel = totalLabel;
                this._totalFormula = totalFormula;
            }
        }
    }
}
