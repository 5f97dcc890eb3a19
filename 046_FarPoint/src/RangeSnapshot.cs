/*
 * Captures the contents of a rectangular view range before an edit and writes them back on undo.
 * The constructor visits each cell once. It records dynamic-array formulas once per array, keyed
 * by their top-left address, and stores plain formulas as text. For a grouped model it stores the
 * value with its target-model position and row-index copies; for other cells it stores the value
 * by view position. It also saves the column names of tables touching the range. Restore clears
 * array formulas over the range, reapplies arrays and data tables, then per-cell formulas and
 * values, activates the sheet on each view, and restores table column names last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;

internal class RangeSnapshot
{
    /// <summary>
    /// The GroupDataModel's group cache, taken at the first grouped cell with a non-negative index
    /// and assigned back to the model before each grouped value is restored.
    /// </summary>
    private Hashtable cachedGroups;

    /// <summary>
    /// Target-model row per cell, or -1 when none was recorded; RangeEditUndoAction also reads it
    /// to address the target model.
    /// </summary>
    internal int[][] modelRows;

    internal int[][] modelColumns;
    /// <summary>
    /// Copies of the sheet's RowIndexes, held only for cells in a column the group sorts on;
    /// Restore copies them back after writing the value.
    /// </summary>
    private SparseArray2[][] rowIndexBackups;

    private SparseArray2[][] rowViewIndexBackups;

    /// <summary>
    /// Holds formula text for formula cells, null for dynamic-array and spilled cells, and
    /// otherwise the view or target-model value.
    /// </summary>
    protected object[][] values;

    /// <summary>
    /// True for plain formula cells and dynamic-array cells. Restore only calls SetFormula when
    /// text is present, so dynamic-array cells are handled solely through arrayFormulas.
    /// </summary>
    protected bool[][] hasFormula;

    /// <summary>
    /// Column names per table name, captured once per table found in the range.
    /// </summary>
    private Dictionary<string, object> tableStates;

    /// <summary>
    /// Keyed by the top-left address of each dynamic array, so an array covering several snapshot
    /// cells is stored once.
    /// </summary>
    internal Dictionary<string, string> arrayFormulas;

    private int startRow;
    private int startColumn;
    private int endRow;
    private int endColumn;

    /// <summary>
    /// If the bounds check fails, all arrays stay null. Restore then skips the per-cell loop but
    /// still clears array formulas over the stored range.
    /// </summary>
    internal RangeSnapshot(SheetView sheetView, int row, int column, int endRow, int endColumn)
    {
        this.startRow = row;
        this.endRow = endRow;
        this.startColumn = column;
        this.endColumn = endColumn;
        if (0 <= row && endRow < sheetView.RowCount && 0 <= column
                && endColumn <= sheetView.ColumnCount && row <= endRow
                && column <= endColumn)
        {
            // Decides whether spilled cells are recorded as null rather than read through
            // GetValue.
            var isDynamic = (sheetView.Worksheet.WorkbookImpl.WorkbookSet.CalculationEngine.CalcFeatures & CalcFeatures.IncludeDynamicArrayFeatures) != 0;
            var worksheet = sheetView.Worksheet;
            this.values = new object[endRow - row + 1][];
            this.hasFormula = new bool[endRow - row + 1][];
            this.modelRows = new int[endRow - row + 1][];
            this.modelColumns = new int[endRow - row + 1][];
            this.rowIndexBackups = new SparseArray2[endRow - row + 1][];
            this.rowViewIndexBackups = new SparseArray2[endRow - row + 1][];
            bool hasTable = sheetView.TableViewManager.Count > 0;
            for (int r = row; r <= endRow; r++)
            {
                // Each row of the jagged arrays spans endColumn - column + 1 entries; a range of
                // columns 3..5 gives rows of length 3.
                this.values[r - row] = new object[endColumn - column + 1];
                this.hasFormula[r - row] = new bool[endColumn - column + 1];
                this.rowIndexBackups[r - row] = new SparseArray2[endColumn - column + 1];
                this.rowViewIndexBackups[r - row] = new SparseArray2[endColumn - column + 1];
                this.modelRows[r - row] = new int[endColumn - column + 1];
                this.modelColumns[r - row] = new int[endColumn - column + 1];
                for (int c = column; c <= endColumn; c++)
                {
                    // Positions start at -1 and are only filled in for grouped data models.
                    this.modelRows[r - row][c - column] = -1;
                    this.modelColumns[r - row][c - column] = -1;
                    // A table is captured only on the first cell found in it, so a table spanning
                    // many cells is saved once.
                    if (hasTable)
                    {
                        var table = sheetView.TableViewManager.GetTableAt(r, c) as TableView;
                        if (table != null)
                        {
                            if (tableStates == null)
                                tableStates = new Dictionary<string, object>();
                            if (!tableStates.ContainsKey(table.Name))
                                tableStates.Add(table.Name, table.CaptureColumnNames());
                        }
                    }
                    int modelRow = sheetView.GetModelRowFromViewRow(r);
                    int modelColumn = sheetView.GetModelColumnFromViewColumn(c);
                    bool isDynamicFormulaCell;

                    // Formulas and spills are read by model position, while value lookups below use
                    // view position.
                    var formula = sheetView.Worksheet.GetFormula(modelRow, modelColumn, out isDynamicFormulaCell, true);
                    if (isDynamicFormulaCell)
                    {
                        //store formula for entire spill range only at top-left cell
                        if (arrayFormulas == null)
                            arrayFormulas = new Dictionary<string, string>();
                        RangeReference tlCell;
                        // Returns the whole array's formula and its top-left reference. Later
                        // cells of the same array produce the same address key and add nothing.
                        var formulaEx = sheetView.GetFormulaArray(r, c, out tlCell);
                        var tlCellAddr = new CellRange(tlCell).ToString();
                        if (!arrayFormulas.ContainsKey(tlCellAddr))
                            arrayFormulas.Add(tlCellAddr, formulaEx);
                        this.hasFormula[r - row][c - column] = true;
                    }
                    else if (formula != null && formula.Length > 0)
                    {
                        // Stored as text and flagged, so Restore reapplies it with SetFormula.
                        this.values[r - row][c - column] = formula;
                        this.hasFormula[r - row][c - column] = true;
                    }
                    else if (sheetView.DataModel is IGroupSupport)
                    {
                        GroupDataModel group = (GroupDataModel)sheetView.DataModel;
                        // The model row is translated through the group's index; a negative result
                        // leaves the value unread and no row-index copies are taken.
                        modelRow = group.GetIndex(modelRow);

                        if (this.modelRows[r - row][c - column] == -1 && this.modelColumns[r - row][c - column] == -1)
                        {
                            this.modelRows[r - row][c - column] = modelRow;
                            this.modelColumns[r - row][c - column] = modelColumn;
                        }

                        if (modelRow > -1)
                        {
                            this.values[r - row][c - column] = group.TargetModel.GetValue(
                                    this.modelRows[r - row][c - column], this.modelColumns[r - row][c - column]);
                            CellRange cellRange = new CellRange(this.modelRows[r - row][c - column], this.modelColumns[r - row][c - column], 1, 1);
                            // Row index copies are taken only when the cell's column is one of the
                            // group's sort columns, and the loop stops at the first match.
                            for (int j = 0; j < group.SortInfo.Length; j++)
                            {
                                SortInfo sortInfo = group.SortInfo[j];
                                if (cellRange.IntersectColumn(sortInfo.Index))
                                {
                                    this.rowIndexBackups[r - row][c - column] = new SparseArray2(sheetView.RowIndexes.Length);
                                    this.rowViewIndexBackups[r - row][c - column] = new SparseArray2(sheetView.RowViewIndexes.Length);
                                    SparseArray2.Copy(sheetView.RowIndexes, this.rowIndexBackups[r - row][c - column], sheetView.RowIndexes.Length, false);
                                    SparseArray2.Copy(sheetView.RowViewIndexes, this.rowViewIndexBackups[r - row][c - column], sheetView.RowViewIndexes.Length, false);
                                    break;
                                }
                            }

                            if (this.cachedGroups == null)
                            {
                                this.cachedGroups = group.CacheGroups;
                            }
                        }
                    }
                    else if (isDynamic && worksheet.IsSpilledCell(modelRow, modelColumn))
                    {
                        // With dynamic arrays enabled, a spilled cell is recorded as null rather
                        // than as its spilled result.
                        this.values[r - row][c - column] = null;
                    }
                    else
                    {
                        // Ordinary values are read by view position, matching the positions
                        // Restore writes to.
                        this.values[r - row][c - column] = sheetView.GetValue(r, c);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when any array formula was reapplied or any cell write went through. Parse and
    /// data errors are raised as events per cell rather than thrown, so one bad cell does not stop
    /// the rest.
    /// </summary>
    internal bool Restore(SheetView sheetView)
    {
        bool ret = false;
        // Array formulas over the whole snapshot range are set with null text before any content
        // is written back.
        sheetView.SetArrayFormulaCore(this.startRow, this.startColumn, this.endRow, this.endColumn, null, true);
        var undoRange = new CellRange(this.startRow, this.startColumn, this.endRow - this.startRow + 1, this.endColumn - this.startColumn + 1);

        if (this.arrayFormulas != null)
        {
            // The first character of the formula culture's list separator splits the arguments of
            // a TABLE formula.
            var argSeparator = sheetView.Worksheet.WorkbookImpl.FormulaEngine.Culture.TextInfo.ListSeparator[0];

            foreach (var item in this.arrayFormulas)
            {
                var range = CellRange.FromString(item.Key);
                range = range.IntersectWith(range);
                if (range == null)
                    continue;

                var formula = item.Value;
                // A data-table formula is rebuilt through DataTable. The text between the
                // 6-character "TABLE(" prefix and the final character is split into two arguments;
                // TABLE(B1,C1) with ',' yields B1 and C1.
                if (formula.StartsWith("TABLE(", StringComparison.OrdinalIgnoreCase))
                {
                    formula = formula.Substring(6, formula.Length - 7);
                    var args = formula.Split(argSeparator);
                    var rangeRef = new RangeReference(range.Row - 1, range.Column - 1, range.Row2, range.Column2);
                   sheetView.Worksheet.Range(rangeRef).DataTable(args[0], args[1]);
                }
                else
                {
                    // Other array formulas are set from the stored top-left to Row + RowCount - 1
                    // and Column + ColumnCount - 1.
                    sheetView.SetArrayFormulaCore(range.Row, range.Column, range.RowCount + range.Row - 1, range.Column + range.ColumnCount - 1, item.Value, true);
                }

                //redraw range
                foreach (SpreadView view in sheetView.SpreadViews)
                {
                    for (var i = range.Row; i < range.Row + range.RowCount; i++)
                    {
                        for (var j = range.Column; j < range.Column + range.ColumnCount; j++)
                        {
                            view.Owner.RaiseUserFormulaEntered(view, i, j);
                        }
                    }
                }
            }
            ret = true;
        }

        // The loop indices are offsets into the snapshot arrays, and adding the start gives the
        // sheet position. The values null check ends the loop at once for a snapshot that failed
        // its bounds check.
        for (int row = 0; this.values != null && row < this.endRow - this.startRow + 1; row++)
        {
            for (int column = 0; column < this.endColumn - this.startColumn + 1; column++)
            {
                var modelRow = row + this.startRow;
                var modelColumn = column + this.startColumn;
                if (this.hasFormula[row][column])
                {
                    // Empty text is skipped, which covers dynamic-array cells whose values entry
                    // stays null.
                    string str = (this.values[row][column] != null) ? this.values[row][column].ToString() : null;
                    if (!string.IsNullOrEmpty(str))
                    {
                        try
                        {
                            sheetView.SetFormula(modelRow, modelColumn, str);
                            ret = true;
                            if (sheetView.SpreadViews.Count > 0)
                                foreach (SpreadView spreadView in sheetView.SpreadViews)
                                {
                                    spreadView.Owner.RaiseUserFormulaEntered(spreadView, modelRow, modelColumn);
                                }
                        }
                        catch (FarPoint.Win.Spread.Model.ParseException ex)
                        {
                            // A ParseException goes to each view's error-with-defaults event,
                            // falling back to RaiseEditError when that returns false; restoring
                            // continues with the next cell.
                            if (sheetView.SpreadViews.Count > 0)
                                foreach (SpreadView spreadView in sheetView.SpreadViews)
                                    if (!spreadView.Owner.RaiseErrorWithDefaults(spreadView, true, EditError.InvalidCellFormula, modelRow, modelColumn, SpreadResources.ResourceStrings2.GetString("EditError.InvalidFormula"), ex, false))
                                        spreadView.Owner.RaiseEditError(spreadView, EditError.InvalidCellFormula, modelRow, modelColumn);
                        }
                    }
                }
                else
                {
                    try
                    {
                        var data_model = sheetView.DataModel as IGroupSupport;
                        if (data_model != null)
                        {
                            ISheetDataModel target_model = data_model.TargetModel;
                            // Cells without a recorded target position are left untouched, yet
                            // still set ret to true below.
                            if (this.modelRows[row][column] > -1)
                            {
                                if (sheetView.DataModel is GroupDataModel)
                                {
                                    (sheetView.DataModel as GroupDataModel).CacheGroups = this.cachedGroups;
                                }

                                target_model.SetValue(this.modelRows[row][column], this.modelColumns[row][column], this.values[row][column]);

                                var groupSupport = (IGroupSupport)sheetView.DataModel;
                                CellRange cellRange = new CellRange(this.modelRows[row][column], this.modelColumns[row][column], 1, 1);
                                for (int j = 0; j < groupSupport.SortInfo.Length; j++)
                                {
                                    SortInfo sortInfo = groupSupport.SortInfo[j];
                                    if (cellRange.IntersectColumn(sortInfo.Index))
                                    {
                                        // Row order is restored only when both copies exist and
                                        // their lengths still match the sheet's current arrays;
                                        // otherwise the loop ends without touching row order.
                                        if ((this.rowIndexBackups[row][column] == null || this.rowViewIndexBackups[row][column] == null)
                                            || (this.rowIndexBackups[row][column].Length != sheetView.RowIndexes.Length || this.rowViewIndexBackups[row][column].Length != sheetView.RowViewIndexes.Length))
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            sheetView.RowIndexes.Clear();
                                            SparseArray2.Copy(this.rowIndexBackups[row][column], sheetView.RowIndexes, this.rowIndexBackups[row][column].Length, false);
                                            sheetView.RowViewIndexes.Clear();
                                            SparseArray2.Copy(this.rowViewIndexBackups[row][column], sheetView.RowViewIndexes, this.rowViewIndexBackups[row][column].Length, false);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without grouping, the value is written at the sheet position,
                            // including null for spilled and dynamic-array cells.
                            sheetView.SetValue(modelRow, modelColumn, this.values[row][column]);
                        }
                        ret = true;
                    }
                    catch (Exception ex)
                    {
                        if (sheetView.SpreadViews.Count > 0)
                            foreach (SpreadView spreadView in sheetView.SpreadViews)
                                if (!spreadView.Owner.RaiseErrorWithDefaults(spreadView, true, EditError.InvalidCellData, modelRow, modelColumn, SpreadResources.ResourceStrings2.GetString("EditError.InvalidCellData"), ex, false))
                                    spreadView.Owner.RaiseEditError(spreadView, EditError.InvalidCellData, modelRow, modelColumn);
                    }
                }
            }
        }
        // Uses the same activation as after an edit: each view switches to this sheet and, for a
        // sheet with a parent, becomes the active workbook.
        if (ret && sheetView.SpreadViews.Count > 0)
        {
            foreach (SpreadView spreadView in sheetView.SpreadViews)
            {
                var index = spreadView.ActiveSheetIndex;
                var sheetIndex = spreadView.Sheets.IndexOf(sheetView);
                if (sheetIndex != index)
                    spreadView.ActiveSheetIndex = sheetIndex;
                if (sheetView.Parent != null)
                {
                    SpreadView rootSpreadView = spreadView.GetRootWorkbook();
                    SpreadView activeSpreadView = rootSpreadView.GetActiveWorkbook();

                    if (activeSpreadView != spreadView)
                    {
                        SheetView sv = activeSpreadView.GetSheetView();
                        rootSpreadView.SetActiveWorkbook(spreadView);
                        activeSpreadView.GetSheetView().SelectionModel.ClearSelection();

                    }
                }
            }
        }

        // Table column names are put back after all values. The captured states are discarded
        // afterwards, so a later Restore on the same snapshot leaves them alone.
        if (tableStates != null)
        {
            foreach (var item in tableStates)
            {
                var table = sheetView.GetTable(item.Key);
                if (table != null)
                    table.RestoreColumnNames(item.Value);
            }
            tableStates.Clear();
            tableStates = null;
        }

        return ret;
    }
}
