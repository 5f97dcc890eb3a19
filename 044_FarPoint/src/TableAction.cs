/*
 * Undo actions for two table operations on a sheet view: creating a table and sorting one.
 * TableCreateUndoAction has two modes set by its constructor. In create mode it snapshots one row
 * of cells at the selection or active cell into a CellInfoRange. In range mode, built by
 * CreateForRange, it records a given range and snapshots the row just below it. Its
 * PerformUndoAction saves that state, adds the table, applies the style, auto-fits rows and
 * selects the table; Undo removes the table, pastes the snapshot back and restores selection and
 * saved row heights. SortUndoAction looks its table up by name each time, saves either cell
 * attributes or the current sort, applies the new sort and keeps the resulting row order for Undo.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread.Model;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.SortData;
using GrapeCity.Spreadsheet.Win.Locker;

internal class TableCreateUndoAction : UndoAction
{
    private SheetView _sheetView;

    /// <summary>
    /// Table added by PerformUndoAction and removed by name in Undo; when it is null both return
    /// false.
    /// </summary>
    private TableView _tableView;
    /// <summary>
    /// Set only in range mode by PerformUndoAction; tells Undo to move the saved block back up one
    /// row after clearing.
    /// </summary>
    private bool _rowInserted;
    /// <summary>
    /// One-row area whose cells are snapshotted and later pasted back in Undo.
    /// </summary>
    private CellRange _newTableRange;

    /// <summary>
    /// Copies of _m_range made in range mode, with -1 rows or columns widened to the whole sheet;
    /// Undo uses them for the row move.
    /// </summary>
    private int _m_rangeRow = 0;
    private int _m_rangeCol = 0;
    private int _m_rangeRowCount = 0;
    private int _m_rangeColumnCount = 0;

    /// <summary>
    /// True while _m_ciRange holds a snapshot; Undo resets it so the next save captures again.
    /// </summary>
    protected bool clipboardSaved;
    /// <summary>
    /// Cell snapshot pasted back by Undo; null when nothing was captured.
    /// </summary>
    private CellInfoRange _m_ciRange = null;
    /// <summary>
    /// In create mode, the selection or active cell found at the first save; in range mode, the
    /// range given to CreateForRange. Undo reselects it and saved heights start at its first row.
    /// </summary>
    private CellRange _m_range = null;
    /// <summary>
    /// True in range mode when the row below the range is inside the sheet and not empty; no cells
    /// are saved then, and heights are kept down to the last sheet row.
    /// </summary>
    private bool _EntireRowsInserted = false;
    /// <summary>
    /// Auto row heights saved only when the AutoRowHeight legacy flag is clear; null means Undo
    /// leaves heights alone.
    /// </summary>
    private int[] _m_arrHeights;
    private string _m_tableStyle;
    /// <summary>
    /// True for the two-argument constructor and CreateNamed; the range constructor sets it false.
    /// </summary>
    private bool _create = true;

    public TableCreateUndoAction(SheetView sheetView, TableView tableView) : base()
    {
        _sheetView = sheetView;
        _tableView = tableView;
    }
    public override string ToString()
    {
        return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.Create", null);
    }

    public static TableCreateUndoAction CreateNamed(SheetView sheetView, TableView tableView, string tableStyle)
    {
        return new TableCreateUndoAction(sheetView, tableView) { _m_tableStyle = tableStyle };
    }

    public static TableCreateUndoAction CreateForRange(SheetView sheetView, TableView tableView, CellRange newTableRange, string tableStyle)
    {
        return new TableCreateUndoAction(sheetView, tableView, newTableRange) { _m_tableStyle = tableStyle };
    }

    public TableCreateUndoAction(SheetView sheetView, TableView tableView, CellRange newTableRange) : this(sheetView, tableView)
    {
        _create = false;
        _m_range = newTableRange;
    }

    /// <summary>
    /// clipboardSaved makes the snapshot one-shot until the next undo, so a repeated save does not
    /// capture cells that already hold table content.
    /// </summary>
    protected override bool SaveUndoState()
    {
        if (this.clipboardSaved)
            return true;

        if (_sheetView != null)
        {
            _EntireRowsInserted = false;

            RalraNo spread = null;
            // The owner comes from the first SpreadView, so the sheet view must have at least one.
            spread = ((SpreadView)_sheetView.SpreadViews[0]).Owner;

            if (this._create)
            {
                if (this._sheetView != null)
                {
                    IDataObject iDataObject = Clipboard.GetDataObject();

                    // Capture happens only when the owner exists and has no active windowless
                    // object; otherwise _m_ciRange stays null and create mode returns false.
                    if (spread != null)
                    {
                        // Cache this._m_ciRange if it does not exist.
                        if (null == spread.ActiveWindowlessObject)
                        {
                            if (this._m_ciRange == null)
                            {
                                if (this._m_range == null)
                                {
                                    // Selection 0, or else a one-cell range at the active cell,
                                    // becomes _m_range, and only its first row is kept: a 4-by-6
                                    // selection at row 3, column 2 gives a 1-by-6 area at row 3. A
                                    // -1 row or column becomes 0, and a -1 column or column count
                                    // widens to all columns.
                                    this._m_range = this._sheetView.GetSelection(0);
                                    if (this._m_range == null)
                                    {
                                        this._m_range = new CellRange(this._sheetView.ActiveRowIndex, this._sheetView.ActiveColumnIndex, 1, 1);
                                    }
                                    this._newTableRange = this._m_range;
                                    this._newTableRange = new CellRange(this._newTableRange.Row == -1 ? 0 : this._newTableRange.Row,
                                        this._newTableRange.Column == -1 ? 0 : this._newTableRange.Column,
                                        1,
                                        this._newTableRange.Column == -1 || this._newTableRange.ColumnCount == -1 ? this._sheetView.ColumnCount : this._newTableRange.ColumnCount);
                                }
                                RowClipInfoRange rows = null;
                                ColumnClipInfoRange columns = null;
                                // A row-8, 5-row area on a 10-row sheet is cut to min(5, 10 - 8) =
                                // 2 rows.
                                if (this._newTableRange.Row + this._newTableRange.RowCount > _sheetView.RowCount
                                    || this._newTableRange.Column + this._newTableRange.ColumnCount > _sheetView.ColumnCount)
                                {
                                    //Make sure that we do not extend past the last row or column
                                    this._newTableRange = new CellRange(this._newTableRange.Row,
                                                this._newTableRange.Column,
                                                Math.Min(this._newTableRange.RowCount, _sheetView.RowCount - this._newTableRange.Row),
                                                Math.Min(this._newTableRange.ColumnCount, _sheetView.ColumnCount - this._newTableRange.Column));
                                }
                                if (this._newTableRange.IsValidRange(_sheetView, false))
                                {
                                    this._m_ciRange = CellInfoRange.FromCellRange(this._sheetView, this._newTableRange, ref rows, ref columns);

                                    // Heights are read over _m_range's rows, not over the one-row
                                    // snapshot area.
                                    if ((spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                                    {
                                        _m_arrHeights = _sheetView.Worksheet.GetAutoHeights(_m_range.Row, _m_range.Row2, true);
                                    }
                                    else
                                    {
                                        _m_arrHeights = null;
                                    }
                                }
                                if (this._m_ciRange != null)
                                {
                                    // Clear out any sparkline information stored in the CellInfoRange dynamic cells.
                                    for (int nRowIndex = 0; nRowIndex < this._newTableRange.RowCount; nRowIndex++)
                                    {
                                        for (int nColIndex = 0; nColIndex < this._newTableRange.ColumnCount; nColIndex++)
                                        {
                                            CellInfo cellInfo = this._m_ciRange[nRowIndex, nColIndex];
                                            if (cellInfo != null && cellInfo.SparklineInfo != null)
                                            {
                                                cellInfo.SparklineInfo.CopyMode = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // A failed capture returns false and leaves clipboardSaved false, so the next call
                // tries again.
                this.clipboardSaved = (this._m_ciRange != null);
                return this.clipboardSaved;
            }
            else
            {
                // In range mode the snapshot area is the row directly below the range: rows 4 to 6
                // in columns 2 to 6 give a one-row area at row 7, columns 2 to 6.
                this._m_rangeRow = _m_range.Row;
                this._m_rangeCol = _m_range.Column;
                this._m_rangeColumnCount = _m_range.ColumnCount;
                this._m_rangeRowCount = _m_range.RowCount;

                // this means the entire columns
                if (_m_range.Row == -1 || _m_range.RowCount == -1)
                {
                    this._m_rangeRow = 0;
                    this._m_rangeRowCount = _sheetView.RowCount;
                }
                // this means the entire rows
                if (_m_range.Column == -1 || _m_range.ColumnCount == -1)
                {
                    this._m_rangeCol = 0;
                    this._m_rangeColumnCount = _sheetView.ColumnCount;
                }
                this._newTableRange = new CellRange(this._m_rangeRow + this._m_rangeRowCount, this._m_rangeCol, 1, this._m_rangeColumnCount);


                // The flag is true when the row below still lies inside the sheet. With whole
                // columns the row below starts at RowCount, so this test fails and only the
                // normalized range is kept.
                bool bOffTheEndOfSheet = _newTableRange.Row + _newTableRange.RowCount < _sheetView.RowCount;
                if (bOffTheEndOfSheet)
                {
                    // If the row below is not empty across the range's columns,
                    // _EntireRowsInserted is set and no cells are captured; only an empty row is
                    // snapshotted.
                    _EntireRowsInserted = !((ViewBoundTables)this._sheetView.Worksheet.Tables).IsEmptyRow(_newTableRange.Row, _newTableRange.Column, _newTableRange.Column + _newTableRange.ColumnCount - 1);
                    if (!_EntireRowsInserted)
                    {
                        RowClipInfoRange rows = null;
                        ColumnClipInfoRange columns = null;
                        if (this._newTableRange.Row + this._newTableRange.RowCount > _sheetView.RowCount
                            || this._newTableRange.Column + this._newTableRange.ColumnCount > _sheetView.ColumnCount)
                        {
                            //Make sure that we do not extend past the last row or column
                            this._newTableRange = new CellRange(this._newTableRange.Row,
                                        this._newTableRange.Column,
                                        Math.Min(this._newTableRange.RowCount, _sheetView.RowCount - this._newTableRange.Row),
                                        Math.Min(this._newTableRange.ColumnCount, _sheetView.ColumnCount - this._newTableRange.Column));
                        }
                        if (this._newTableRange.IsValidRange(_sheetView, false))
                        {
                            this._m_ciRange = CellInfoRange.FromCellRange(this._sheetView, this._newTableRange, ref rows, ref columns);
                            if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                            {
                                _m_arrHeights = _sheetView.Worksheet.GetAutoHeights(_m_range.Row, _m_range.Row2, true);
                            }
                            else
                            {
                                _m_arrHeights = null;
                            }
                        }
                    }
                    else
                    {
                        if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                        {
                            // Heights then run from _m_range's first row through the sheet's last
                            // row.
                            _m_arrHeights = _sheetView.Worksheet.GetAutoHeights(_m_range.Row, _sheetView.RowCount - 1, true);
                        }
                        else
                        {
                            _m_arrHeights = null;
                        }
                    }
                }
            }
        }
        else
            return false;
        // Range mode returns true even when no cells were captured.
        return true;
    }

    public override bool Undo(object sender)
    {
        if (this._tableView != null)
        {
            // The table is removed by name before any cells are cleared or pasted.
            this._sheetView.RemoveTable(this._tableView.Name, false);
            if (!_create)
            {
                // Range mode clears _m_range's first row across its columns. If PerformUndoAction
                // ran, the normalized block is then moved from one row down back up by one row.
                this._sheetView.ClearRange(_m_range.Row, _m_range.Column, 1, _m_range.ColumnCount, false);
                if (_rowInserted)
                    this._sheetView.MoveRange(this._m_rangeRow + 1, this._m_rangeCol, this._m_rangeRow, this._m_rangeCol, this._m_rangeRowCount, this._m_rangeColumnCount, false);
                if (_newTableRange != null)
                {
                    DataObject ido = new DataObject();
                    if (this._m_ciRange != null)
                    {
                        this._m_ciRange.ClipboardBehavior |= ClipboardBehavior.Undo;

                        ido.SetData(this._m_ciRange);
                        // IsSerializationPending is set only for the paste. The finally block
                        // restores it and the active cell even if the paste throws, and drops the
                        // snapshot and clipboardSaved so each snapshot is used once.
                        bool spreadShiftClickProcessedOld = this._sheetView.IsSerializationPending;
                        int activeRowIndex = this._sheetView.ActiveRowIndex;
                        int activeColumnIndex = this._sheetView.ActiveColumnIndex;
                        try
                        {
                            this._sheetView.IsSerializationPending = true;
                            this._sheetView.PasteClipboardData(ClipboardPasteOptions.All, ido, this._newTableRange, true);
                        }
                        finally
                        {
                            // Restore the active cell
                            this._sheetView.SetActiveCell(activeRowIndex, activeColumnIndex);

                            this._m_ciRange = null;
                            this.clipboardSaved = false;
                            this._sheetView.IsSerializationPending = spreadShiftClickProcessedOld;
                        }
                    }
                }
            }
            else if (_create)
            {
                // Create mode pastes the snapshot the same way but does not restore the active
                // cell afterwards.
                if (_newTableRange != null && _sheetView != null)
                {
                    DataObject ido = new DataObject();
                    if (this._m_ciRange != null)
                    {
                        this._m_ciRange.ClipboardBehavior |= ClipboardBehavior.Undo;

                        ido.SetData(this._m_ciRange);
                        bool spreadShiftClickProcessedOld = this._sheetView.IsSerializationPending;
                        try
                        {
                            this._sheetView.IsSerializationPending = true;
                            this._sheetView.PasteClipboardData(ClipboardPasteOptions.All, ido, this._newTableRange, true);
                        }
                        finally
                        {
                            this._m_ciRange = null;
                            this.clipboardSaved = false;
                            this._sheetView.IsSerializationPending = spreadShiftClickProcessedOld;
                        }
                    }
                }

            }
            // Restore the selection to the old range.
            if (this._m_range != null)
            {
                this._sheetView.ClearSelection();
                this._sheetView.SelectionModel.AddSelection(this._m_range.Row, this._m_range.Column, this._m_range.RowCount, this._m_range.ColumnCount);
            }

            // Math.Max maps a -1 start row from a whole-column range to row 0.
            if (_m_arrHeights != null)
            {
                // Heights are written back starting at the range's first row.
                this._sheetView.Worksheet.SetAutoHeights(_m_arrHeights, Math.Max(_m_range.Row, 0));
                _sheetView.RefreshOwningViews();
            }
            this._sheetView.GetFirstOwner().m_nz();
            return true;
        }
        return false;
    }

    public override bool PerformUndoAction(object sender)
    {
        // The save result is ignored, so the table is added even when no cells were captured.
        SaveUndoState();

        if (this._sheetView != null && this._tableView != null)
        {
            if (!_create)
            {
                // Range mode always flags a row insertion, which Undo uses to shift cells back up.
                _rowInserted = true;
            }
            if (_EntireRowsInserted)
            {
                // With a non-empty row below, the auto-fit end row becomes RowCount - 1, the last
                // sheet row.
                this._m_rangeRowCount = this._sheetView.RowCount;
            }
            this._sheetView.Worksheet.SpreadBook.RestoreIsCopiedTable(false);

            bool b;
            // The third AddTableInternal argument is true in create mode, and in range mode when
            // the table's data range differs from _m_range; it is false only in range mode with an
            // equal range.
            if (!this._create && !this._tableView.DataRange.Equals(_m_range))
            {
                b = this._sheetView.AddTableInternal(this._tableView, true, true);
            }
            else
            {
                b = this._sheetView.AddTableInternal(this._tableView, true, this._create);
            }

            if (this._m_tableStyle != null && b)
                this._tableView.StyleName = this._m_tableStyle;

            if (b)
            {
                CellRange tableRegion = this._tableView.DataRange;
                RalraNo spread = this._sheetView.GetFirstOwner();
                RalraNo spreadCheck = spread;
                if (spread != null && (spreadCheck.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                {
                    // Auto-fit runs only when the AutoRowHeight legacy flag is clear.
                    this._sheetView.Worksheet.AutoFitRow(tableRegion.Row, tableRegion.Column, _rowInserted && _EntireRowsInserted ? _m_rangeRowCount - 1 : tableRegion.Row2, tableRegion.Column2, false, false);
                }

                // The modeless-form flag is cleared while the active cell and selection move, then
                // set back to true.
                bool modal = spreadCheck != null && spreadCheck.ActiveView.IsModelessFormShowing;
                if (modal)
                {
                    spreadCheck.ActiveView.IsModelessFormShowing = false;
                }

                this._sheetView.SetActiveCell(tableRegion.Row, tableRegion.Column, true);
                SpreadView view = sender as SpreadView;
                // The active cell always moves to the table's top-left cell; the selection covers
                // the table only when the sender is not a SpreadView or its SelectionBlockFlags
                // include Cells.
                if ((view == null) ||
                    ((view.SelectionBlockFlags & SelectionBlockOptions.Cells)
                    == SelectionBlockOptions.Cells))
                {
                    this._sheetView.Models.Selection.SetSelection(tableRegion.Row, tableRegion.Column, tableRegion.RowCount, tableRegion.ColumnCount);
                    this._sheetView.Models.Selection.SetAnchor(tableRegion.Row, tableRegion.Column);
                }

                if (modal)
                {
                    spreadCheck.ActiveView.IsModelessFormShowing = modal;
                }

                spreadCheck.m_nz();
            }
            return b;
        }
        return false;

    }
}

internal class SortUndoAction : UndoAction
{
    SheetView _sheetView;
    string _tableName;
    /// <summary>
    /// Copy of the table's sort, made only when the Style legacy flag is set; _newSort is the sort
    /// that PerformUndoAction applies.
    /// </summary>
    GrapeCity.Spreadsheet.Sort _undoSort = null;
    GrapeCity.Spreadsheet.Sort _newSort = null;
    /// <summary>
    /// Saved cell attributes of the data range; when present, Undo uses them instead of _undoSort.
    /// </summary>
    private Command _defaultAttributesCommand;
    /// <summary>
    /// Row order returned by the forward ApplySort and passed back to ApplySort in Undo.
    /// </summary>
    private int[] _sortedIndexesFull;
    int[] _arrHeights;

    public SortUndoAction(SheetView sheetView, TableView tableView, GrapeCity.Spreadsheet.Sort _sort) : base(true)
    {
        _sheetView = sheetView;
        // Only the name is kept; SaveUndoState, Undo and PerformUndoAction look the table up again
        // and return false when it is not found.
        if (tableView != null)
            _tableName = tableView.Name;
        _newSort = _sort;
    }

    public override string ToString()
    {
        return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.SortFilter.Sort", null);
    }

    protected override bool SaveUndoState()
    {
        TableView tableView = null;
        if ((_sheetView != null) && (!String.IsNullOrEmpty(_tableName)))
        {
            if (null != (tableView = _sheetView.GetTable(this._tableName)))
            {
                RalraNo spread = _sheetView.GetFirstOwner();
                // Heights cover the table's data range from its first to its last row.
                if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                {
                    CellRange range = tableView.DataRange;
                    _arrHeights = _sheetView.Worksheet.GetAutoHeights(range.Row, range.Row2, true);
                }
                else
                    _arrHeights = null;

                // Each save makes one of two undo records. When the Style flag is clear, it is a
                // RangeActionsCommand over the data range. Otherwise it is a copy of the table's
                // sort, and the save reports false when that copy has no conditions.
                if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                {
                    Reference[] refs = new Reference[]
                        {
                            new Reference(tableView.DataRange.Row, tableView.DataRange.Column, tableView.DataRange.Row2, tableView.DataRange.Column2)
                        };

                    _defaultAttributesCommand = new RangeActionsCommand(_sheetView.Worksheet, refs, ManipulationOptions.Default);
                    _defaultAttributesCommand.SaveUndoState();
                    return true;
                }
                else
                {
                    _undoSort = ((GrapeCity.Spreadsheet.Win.Factory)_sheetView.Worksheet.BookSet.Factory).GetSort(tableView.BoundTable);
                    ((SpreadSort) tableView.BoundTable.Sort).CopyInternal(_undoSort);

                    return _undoSort.Count != 0;
                }
            }
        }
        return false;
    }


    public override bool Undo(object a)
    {
        TableView tableView = null;
        if ((_sheetView != null) && (!String.IsNullOrEmpty(_tableName)))
        {
            if (null != (tableView = _sheetView.GetTable(this._tableName)))
            {
                // The command path is taken whenever the command was created.
                if (null != _defaultAttributesCommand)
                {
                    _defaultAttributesCommand.Undo(false);
                }
                else
                {
                    tableView.ApplySort(_undoSort, _sortedIndexesFull, false);
                }

                if (this._arrHeights != null)
                {
                    // Heights go back starting at the data range's first row, where they were
                    // read.
                    this._sheetView.Worksheet.SetAutoHeights(_arrHeights, tableView.DataRange.Row);
                    this._sheetView.RefreshOwningViews();
                }

                SpreadWinUIManager uiManager = _sheetView.GetFirstOwner().Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
                if (null != uiManager)
                {
                    WorksheetStateEventArgs state = new WorksheetStateEventArgs();
                    state.Sort = true;
                    uiManager.RaiseStateChanged(state);
                }
                return true;
            }
        }
        return false;
    }

    public override bool PerformUndoAction(object sender)
    {
        this.SaveUndoState();
        TableView tableView = null;
        if ((_sheetView != null) && (!String.IsNullOrEmpty(_tableName)))
        {
            if (null != (tableView = _sheetView.GetTable(this._tableName)))
            {
                bool b = true;

                RalraNo spread = _sheetView.GetFirstOwner();
                bool fNoAutoRowHeight = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0;

                int[] _sortedIndexesForSheet = null;

                GrapeCity.Spreadsheet.Table table = tableView.BoundTable;
                GrapeCity.Spreadsheet.Sort newSort = table.Sort;
                // The table's own sort range is reset to its data rows without header and totals:
                // a table on rows 10 to 20 with both shown sorts rows 11 to 19.
                newSort.Range = new Reference(table.Range.Row + (table.ShowHeaders ? 1 : 0), table.Range.Column, table.Range.Row2 - (table.ShowTotals ? 1 : 0), table.Range.Column2);

                Reference sortRange = newSort.Range;

                int[] sortedIndexes = null;
                if (fNoAutoRowHeight)
                {
                    // The sheet-row order is taken from the table's current sort before the new
                    // sort is applied, and it drives the row auto-fit afterwards.
                    sortedIndexes = (newSort as SpreadSort).GetSortedIndexes(ref sortRange, true, out _sortedIndexesForSheet);
                }

                // The full index array returned here is what Undo passes back to ApplySort.
                _sortedIndexesFull = tableView.ApplySort(_newSort, null, true);

                if (fNoAutoRowHeight && sortedIndexes != null)
                {
                    CellRange range = tableView.DataRange;

                    // Auto-fit starts below the header row when the header is visible.
                    int firstRow = tableView.HeaderRowVisible ? range.Row + 1: range.Row;
                    _sheetView.Worksheet.AutoFitRows(firstRow, range.Column, range.Column2, _sortedIndexesForSheet);
                }

                SpreadWinUIManager uiManager = _sheetView.GetFirstOwner().Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
                if (null != uiManager)
                {
                    WorksheetStateEventArgs state = new WorksheetStateEventArgs();
                    state.Sort = true;
                    uiManager.RaiseStateChanged(state);
                }
                return b;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns true without checks when the Protect flag is set in p_f. Otherwise it returns false
    /// when sort edits are not allowed on the sheet, or when protection is not Full and a cell in
    /// the table's sort range (data rows without header and totals) is locked.
    /// </summary>
    internal override bool ShouldSuspendView(SpreadView _m_spreadsheet)
    {
        SpreadWorksheetAdapter sheet = this._sheetView.Worksheet;
        if ((sheet.SpreadBook.p_f & LegacyBehaviors.Protect) == 0)
        {
            if (!SpreadView.IsEditAllowed(sheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort))
                return false;
            if (sheet.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Full)
            {
                TableView tableView = this._sheetView.GetTable(_tableName);
                GrapeCity.Spreadsheet.Table table = tableView.BoundTable;
                GrapeCity.Spreadsheet.Sort newSort = table.Sort;
                Reference sortRange = new Reference(table.Range.Row + (table.ShowHeaders ? 1 : 0), table.Range.Column, table.Range.Row2 - (table.ShowTotals ? 1 : 0), table.Range.Column2);
                if (_m_spreadsheet.GetSheetView().IsCellRangeLocked(sortRange.Row, sortRange.Column, sortRange.Row2, sortRange.Column2))
                    return false;
            }
        }
        return true;
    }
}
