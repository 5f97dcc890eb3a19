/*
 * Part of the worksheet data model. It answers cell-content queries and retargets table references
 * in pasted formulas. It keeps per-cell notes, tags and error texts, plus the row and column
 * formula arrays, in step when rows or columns are cleared, inserted, removed or swapped. It also
 * writes custom functions, named expressions, data-source settings and calculation options either
 * to XML or into a SerializationInfo. Most members forward to the underlying _worksheet, workbook
 * or functionResolver. ProcessSwap expects the valuesdest and valuessrc fields to be filled before
 * it is called, and it clears them when it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread.Model;

internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport,
    IDataSourceSupport1, ICellValueQuery,
    ITableModelSupport, ISuspendFormulaParsing,
    IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5,
    IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent,
    IObjectExpressionSupport, IOptimizedEnumerationSupport7, IDeserializationCallback, ISerializationHost, IExtendedModelSupport, IModelChangeNotifier
{
    #region Public methods
    bool ICellValueQuery.HasAnyCellInRowGotDirectFormula(int rowIndex)
    {
        // Passing true makes the worksheet check the row for direct formulas, not just any stored
        // data.
        return _worksheet.HasAnyCellInRowGotData(rowIndex, true);
    }

    bool ICellValueQuery.HasColumnGotColumnFormula(int columnIndex)
    {
        // Indexes the sparse column-formula array, so the result is true only when a whole-column
        // formula is stored at this index.
        return null != columnFormulas[columnIndex];
    }

    bool ICellValueQuery.HasRowGotRowFormula(int rowIndex)
    {
        // Indexes the sparse row-formula array, so the result is true only when a whole-row
        // formula is stored at this index.
        return null != rowFormulas[rowIndex];
    }

    int ICellValueQuery.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
    {
        // currentListIndex is passed by ref so the caller's position in the sorted listIndex moves
        // forward across repeated calls. ValueOnly makes formula-only cells count as empty.
        return _worksheet.NextNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex,
            ref currentListIndex, IncludeContents.ValueOnly);
    }

    int ICellValueQuery.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
    {
        // Same forward walk as the value variant, but FormulaOnly makes cells holding only a value
        // count as empty.
        return _worksheet.NextNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex,
            ref currentListIndex, IncludeContents.FormulaOnly);
    }

    int ICellValueQuery.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
    {
        // Backward counterpart of the forward walk. The shared ref index lets a caller step back
        // through listIndex one non-empty value at a time.
        return _worksheet.PreviousNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex,
            ref currentListIndex, IncludeContents.ValueOnly);
    }

    int ICellValueQuery.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
    {
        // Backward walk that counts only cells holding a formula.
        return _worksheet.PreviousNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex,
            ref currentListIndex, IncludeContents.FormulaOnly);
    }

    /// <summary>
    /// Sets the expression.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <param name="expr">The expr.</param>
    /// <param name="notify">if set to <c>true</c> [notify].</param>
    internal void SetExpression(int row, int column, GrapeCity.CalcEngine.Expression expr, bool notify = false)
    {
        // If row is >= 0 and column >= 0, we have a single cell
        if (row >= 0 && column >= 0)
        {
            // The single-cell case sets a one-cell range (row, column, row, column). Afterwards
            // the cell's entry in cellFormulas, if that array exists, is reset to null. If both
            // row and column are -1, or either is below -1, no branch runs and only the volatile
            // recalculation below can happen.
            _worksheet.SetExpression(row, column, row, column, expr, false, notify);
            if (cellFormulas != null)
            {
                cellFormulas[row, column] = null;
            }
        }
        // if row is >= 0 and the column is -1, we have a RowColumnExpression, so set a RowColumnFormulaWrapGCExpression
        else if (row >= 0 && column == -1)
            SetRowExpression(expr, row, true, null, null);
        // else if column is >= 0 and the row is -1, we have a ColumnRowExpression, set a RowColumnFormulaWrapGCExpression
        else if (row == -1 && column >= 0)
            SetColumnExpression(expr, column, true, null, null);

        // Recalculation of all volatile Cells
        if (!this.loadingFormula)
            calculationEngine.TriggerVolatileCells();
    }

    /// <summary>
    /// Maps each added table's key to the name of its TableView, asks the worksheet to build
    /// temporary adjust tables from that map, and re-parses the formula against them at the paste
    /// position. It returns true only if the adjustment succeeds. Any exception during the
    /// adjustment is swallowed and gives false with expr left null.
    /// </summary>
    private bool RetargeTableReference(string formula, System.Collections.Generic.Dictionary<string, ITableRange> addTables, Dictionary<string, ITableRange> removeTables,
        int row, int column, ReferenceStyle referenceStyle, out GrapeCity.CalcEngine.Expression expr)
    {
        bool ar1c1 = (referenceStyle == ReferenceStyle.R1C1);
        expr = null;
        System.Collections.Generic.Dictionary<string, string> modifiedTables = new System.Collections.Generic.Dictionary<string, string>();
        if (addTables != null)
        {
            foreach (var kvp in addTables)
            {
                // The cast to TableView sits outside the try block, so an added table of another
                // type throws to the caller.
                var newTable = (TableView)kvp.Value;
                modifiedTables.Add(kvp.Key, newTable.Name);
            }
        }
        
        bool breturn = false;
        try
        {
            // The temporary tables built here exist only for this one adjustment.
            var illusionTables = _worksheet.BuildAdjustTables(modifiedTables);
            
            // Negative row or column values, such as -1 for a whole row or column, are clamped to
            // 0 so the formula is adjusted relative to cell (0,0).
            breturn = _worksheet.AdjustFormulaWhenClipboardPaste(formula, ((0 <= row) ? row : 0), ((0 <= column) ? column : 0), illusionTables.ToArray(), ar1c1, out expr);
        }
        catch
        {
        }
        finally
        {
            // Runs in finally so the temporary tables are removed even when building or adjusting
            // throws.
            _worksheet.RemoveIllusionTable();
        }
        return breturn;
    }

    /// <summary>
    /// Retargets table references for a pasted formula and returns the new text in the requested
    /// reference style. If no expression was produced, the input formula is returned unchanged.
    /// </summary>
    string ITableModelSupport.AdjustFormulaOnClipboardPaste(string formula, Dictionary<string, ITableRange> addTables, Dictionary<string, ITableRange> removeTables, int row, int column, ReferenceStyle referenceStyle)
    {
        bool ar1c1 = (referenceStyle == ReferenceStyle.R1C1);
        GrapeCity.CalcEngine.Expression expr;
        RetargeTableReference(formula, addTables, removeTables, row, column, referenceStyle, out expr);
        if (expr != null)
        {
            // Unparses at the same clamped position used for parsing. For example, row -1 and
            // column 4 become (0,4), so relative references come out as they went in.
            return _worksheet.UnParseFormula(expr, (0 <= row) ? row : 0, ((0 <= column) ? column : 0), ar1c1, false);
        }
        return formula;
    }

    bool ITableModelSupport.VerifyTableCellRangeAndRowOrColumnFormula(int headerRowIndex, int totalRowIndex, int firstColumn, int lastColumn)
    {
        return true;
    }

    /// <summary>
    /// Exposes the table range manager held in _tableCollection. The setter assigns only when the
    /// value actually differs.
    /// </summary>
    ITableRangeManager ITableModelSupport.TableRangeManager
    {
        get
        {
            return this._tableCollection;
        }
        set
        {
            if (value != this._tableCollection)
            {
                this._tableCollection = value;
            }
        }
    }

    /// <summary>
    /// Looks up a table by name in the workbook and returns its view. A null or empty name, or a
    /// name with no match, gives null.
    /// </summary>
    ITableRange ITableModelSupport.GetTable(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        Table table = workbook.FindTable(name);
        return (table == null) ? null : (table as ViewBoundTable).View;
    }

    Hashtable ITableModelSupport.GetAllTableData()
    {
        return GetAllTableData();
    }

    /// <summary>
    /// The key comparer ignores case and uses current-culture rules. Because Hashtable.Add throws
    /// on an existing key, two tables whose names differ only in case make this method throw
    /// ArgumentException.
    /// </summary>
    private Hashtable GetAllTableData()
    {
        Hashtable result = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
        var tables = workbook.GetAllTables();
        if (tables != null)
        {
            foreach (var t in tables)
            {
                ViewBoundTable stable = t as ViewBoundTable;
                result.Add(stable.View.Name, stable.View);
            }
        }
        return result;
    }

    void ISupportFindFormulaDependent.GetDependents(
        Dictionary<string, FormulaDependentInfos> infoDict,
        int row, int column, int rowCount, int columnCount,
        bool getCells, bool getRows, bool getColumns, bool getObjects)
    {
    }

    void ISupportFindFormulaDependent.GetDependents(
        Dictionary<string, FormulaDependentInfos> tableInfoDict,
        string tableName, int tableColumnStartIndex, int tableColumnEndIndex,
        bool getCells, bool getRows, bool getColumns, bool getObjects)
    {
    }

    /// <summary>
    /// WorksheetModel ClearRows like ClearRows, ClearColumns.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <param name="rowCount">The row count.</param>
    /// <param name="columnCount">The column count.</param>
    /// <param name="options">The options.</param>
    internal void ProcessClear(int row, int column, int rowCount, int columnCount, ManipulationOptions options)
    {
        // A row or column of -1 means the whole extent. The bRow and bColumn flags record that
        // case. Otherwise the count is clamped to the sheet size: with 12 rows, row 5 and rowCount
        // 10 becomes rowCount 7.
        int cou1 = this.RowCount;
        int cou2 = this.ColumnCount;
        bool bColumn = false;
        bool bRow = false;

        if (row == -1)
        {
            row = 0;
            rowCount = cou1;
            bRow = true;
        }
        else if (row + rowCount > cou1)
            rowCount = cou1 - row;

        if (column == -1)
        {
            column = 0;
            columnCount = cou2;
            bColumn = true;
        }
        else if (column + columnCount > cou2)
            columnCount = cou2 - column;

        // Whole-column and whole-row formulas are cleared only when formula adjustment is
        // requested. Column formulas are cleared when row was -1, meaning every row of those
        // columns is cleared. Row formulas and row error texts are cleared when column was -1.
        if ((options & ManipulationOptions.FormulasAdjustAtOldLocation) == ManipulationOptions.FormulasAdjustAtOldLocation)
        {
            if (bRow)
            {
                if ((columnCount > 0) && (columnFormulas.DataLength > 0))
                    columnFormulas.Clear(column, columnCount);
            }
            if (bColumn)
            {
                if (rowCount > 0)
                {
                    if (rowFormulas.DataLength > 0)
                        rowFormulas.Clear(row, rowCount);
                    this.rowErrorTexts.ResetRange(row, rowCount);
                }
            }
        }

        // After clearing, the remaining row and column formulas are applied again over the cleared
        // block, using inclusive end indexes. For example, row 2 with rowCount 3 covers rows 2 to
        // 4.
        if ((options & ManipulationOptions.FormulasAdjustAtOldLocation) == ManipulationOptions.FormulasAdjustAtOldLocation)
        {
            if ((rowFormulas.DataLength > 0))
            {
                this.ApplyRowFormula(row, row + rowCount - 1, column, column + columnCount - 1, true);
            }
            if ((columnFormulas.DataLength > 0))
            {
                this.ApplyColumnFormula(row, row + rowCount - 1, column, column + columnCount - 1, true, false);
            }
        }

        // Notes, tags and cell error texts are cleared only when the styles, data and note delete
        // flags are all set, and only for a non-empty block.
        if ((rowCount > 0) && (columnCount > 0) && ((options & (ManipulationOptions.StylesDeleteAtOldLocation | ManipulationOptions.DataDeleteAtOldLocation | ManipulationOptions.NoteDeleteAtOldLocation))
            == (ManipulationOptions.StylesDeleteAtOldLocation | ManipulationOptions.DataDeleteAtOldLocation | ManipulationOptions.NoteDeleteAtOldLocation)))
        {
            this.cellNotes.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
            this.cellTags.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
            this.cellErrorTexts.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
        }
    }

    internal void ProcessInsertColumns(int column, int count)
    {
        // The per-cell side stores are shifted first, then columnCount is increased.
        this.cellNotes.InsertColumns(column, count);
        this.cellErrorTexts.InsertColumns(column, count);
        this.cellTags.InsertColumns(column, count);
        this.columnCount += count;

        // columnFormulas is resized to the worksheet's column count before row formulas are
        // applied. The new columns then lie inside the formula array's length.
        if (this.columnFormulas.Length != _worksheet.ColumnCount)
            this.columnFormulas.Length = _worksheet.ColumnCount;
        // Spreads every existing row formula into the newly inserted columns across all rows.
        this.ApplyRowFormula(0, this.RowCount - 1, column, column + count - 1, true);
    }

    internal void ProcessInsertRows(int row, int count)
    {
        // Row error texts are shifted along with the per-cell stores so row-level data stays
        // aligned with the cells.
        this.rowErrorTexts.InsertRange(row, count);
        this.cellErrorTexts.InsertRows(row, count);
        this.cellNotes.InsertRows(row, count);
        this.cellTags.InsertRows(row, count);
        this.rowCount += count;

        // rowFormulas is resized to the worksheet's row count before column formulas are applied
        // to the new rows.
        if (this.rowFormulas.Length != _worksheet.RowCount)
            this.rowFormulas.Length = _worksheet.RowCount;
        // Spreads every existing column formula into the inserted rows across all columns.
        this.ApplyColumnFormula(row, row + count - 1, 0, this.ColumnCount - 1, true, true);
    }

    internal void ProcessRemoveColumns(int column, int count)
    {
        // Without a worksheet nothing is shifted, and columnCount is left unchanged.
        if (_worksheet == null)
            return;
        this.cellNotes.RemoveColumns(column, count);
        this.cellErrorTexts.RemoveColumns(column, count);
        // cellTags is accessed null-conditionally here, so a missing tag store is skipped.
        this.cellTags?.RemoveColumns(column, count);
        this.columnCount -= count;
    }

    internal void ProcessRemoveRows(int row, int count)
    {
        // Without a worksheet nothing is shifted, and rowCount is left unchanged.
        if (_worksheet == null)
            return;
        this.rowErrorTexts.RemoveRange(row, count);
        this.cellErrorTexts.RemoveRows(row, count);
        this.cellNotes.RemoveRows(row, count);
        this.cellTags?.RemoveRows(row, count);
        this.rowCount -= count;
    }

    /// <summary>
    /// Swaps two equal-sized blocks of cells. A -1 row or column expands the block to the whole
    /// sheet in that dimension. Cached cell values are written first, then whole-row or
    /// whole-column formulas are swapped or turned into values, and finally notes, tags and error
    /// texts are swapped.
    /// </summary>
    internal void ProcessSwap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options)
    {
        bool rowSwapped = false;
        bool columnSwapped = false;
        // fromRow -1 means entire columns are swapped. Rows are reset to 0 and rowCount covers
        // every row.
        if (fromRow == -1)
        {
            columnSwapped = true;
            fromRow = 0;
            toRow = 0;
            rowCount = this.RowCount;
        }
        if (fromColumn == -1)
        {
            // fromColumn -1 means entire rows are swapped, so the row-level error texts move with
            // them before the column span is widened to the whole sheet.
            SparseArray2.SwapRanges(rowErrorTexts, fromRow, rowErrorTexts, toRow, rowCount);
            rowSwapped = true;

            fromColumn = 0;
            toColumn = 0;
            columnCount = this.ColumnCount;
        }

        if ((valuesdest != null) && (valuesdest.Length > 0) && (valuesdest != null) && (valuesdest.Length > 0))
        {
            // The value arrays are indexed relative to the block origin. An entry from valuesdest
            // goes to the "to" block and an entry from valuessrc goes to the "from" block. A null
            // entry leaves that target cell untouched.
            for (int i = fromRow; i < fromRow + rowCount; i++)
            {
                for (int j = fromColumn; j < fromColumn + columnCount; j++)
                {
                    object v2 = valuesdest[i - fromRow, j - fromColumn];
                    if (v2 != null)
                        this.SetValue(toRow + i - fromRow, toColumn + j - fromColumn, v2);
                    object v = valuessrc[i - fromRow, j - fromColumn];
                    if (v != null)
                        this.SetValue(i, j, v);
                }
            }
        }

        if ((options & ManipulationOptions.FormulasAdjustAtOldLocation) == ManipulationOptions.FormulasAdjustAtOldLocation)
        {
            List<int> modifiedCellFormulaColumns = new List<int>();
            List<int> modifiedCellFormulaColumnsFrom = new List<int>();

            List<int> modifiedCellFormulaRows = new List<int>();
            List<int> modifiedCellFormulaRowsFrom = new List<int>();

            // When whole columns move, column formulas are swapped as a block. Otherwise the
            // columns that hold a column formula are collected in both blocks. Each scan starts
            // one before the block and stops when NextNonEmptyIndex goes past the block end or
            // returns a negative index. For fromColumn 3 and columnCount 2, the scan starts at 2
            // and keeps hits in 3 to 4.
            if (!rowSwapped && (columnFormulas.DataLength > 0))
            {
                if (columnSwapped)
                    GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression>.Swap(columnFormulas, fromColumn, columnFormulas, toColumn, columnCount);
                else
                {
                    for (int column = fromColumn - 1; (column = columnFormulas.NextNonEmptyIndex(column)) <= fromColumn + columnCount - 1 && column > -1;)
                        modifiedCellFormulaColumnsFrom.Add(column);
                    for (int column = toColumn - 1; ((column = columnFormulas.NextNonEmptyIndex(column)) <= toColumn + columnCount - 1 && column > -1);)
                        modifiedCellFormulaColumns.Add(column);
                }
            }
            // Row formulas are treated the same way. They are swapped as a block when whole rows
            // move; otherwise the rows holding a row formula are collected inside each block.
            if (!columnSwapped && (rowFormulas.DataLength > 0))
            {
                if (rowSwapped && !columnSwapped)
                    GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression>.Swap(rowFormulas, fromRow, rowFormulas, toRow, rowCount);
                else if (!columnSwapped)
                {
                    for (int row = fromRow - 1; (row = rowFormulas.NextNonEmptyIndex(row)) <= fromRow + rowCount - 1 && row > -1;)
                        modifiedCellFormulaRowsFrom.Add(row);
                    for (int row = toRow - 1; (row = rowFormulas.NextNonEmptyIndex(row)) <= toRow + rowCount - 1 && row > -1; )
                        modifiedCellFormulaRows.Add(row);
                }
            }

            // A formula column found in the "to" block maps to the same offset in the "from"
            // block. With toColumn 10, a hit at 11 and fromColumn 3, column 4 is converted to
            // values over the "from" rows.
            if (modifiedCellFormulaColumns.Count > 0)
            {
                foreach (var i in modifiedCellFormulaColumns)
                    this.ColumnFormulaToValue(fromRow, fromRow + rowCount - 1, fromColumn + i - toColumn);
            }
            // A formula column found in the "from" block maps to the same offset in the "to"
            // block, and that column is converted to values over the "to" rows.
            if (modifiedCellFormulaColumnsFrom.Count > 0)
            {
                foreach (var i in modifiedCellFormulaColumnsFrom)
                    this.ColumnFormulaToValue(toRow, toRow + rowCount - 1, toColumn + i - fromColumn);
            }
            // A formula row found in the "to" block maps to the same offset in the "from" block,
            // and that row is converted to values over the "from" columns.
            if (modifiedCellFormulaRows.Count > 0)
            {
                foreach (var i in modifiedCellFormulaRows)
                    this.RowFormulaToValue(fromColumn, fromColumn + columnCount - 1, fromRow + i - toRow);
            }
            // A formula row found in the "from" block maps to the same offset in the "to" block,
            // and that row is converted to values over the "to" columns.
            if (modifiedCellFormulaRowsFrom.Count > 0)
            {
                foreach (var i in modifiedCellFormulaRowsFrom)
                    this.RowFormulaToValue(toColumn, toColumn + columnCount - 1, toRow + i - fromRow);
            }
        }
        
        // Notes, tags and cell error texts are swapped only when the styles, data and note adjust
        // flags are all set.
        if ((options & (ManipulationOptions.StylesAdjustAtOldLocation | ManipulationOptions.DataAdjustAtOldLocation | ManipulationOptions.NoteAdjustAtOldLocation))
            == (ManipulationOptions.StylesAdjustAtOldLocation | ManipulationOptions.DataAdjustAtOldLocation | ManipulationOptions.NoteAdjustAtOldLocation))
        {
            cellNotes.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            cellTags.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            cellErrorTexts.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
        }
        // Both value caches are released so a later swap cannot write stale values.
        valuesdest = null;
        valuessrc = null;
    }

    #endregion Public methods

    #region Serialize & Deserialize Methods

    /// <summary>
    /// IDeserializationCallback
    /// </summary>
    /// <param name="sender">object</param>
    public void OnDeserialization(object sender)
    {
    }

    /// <summary>
    /// Returns the resolver that holds the sheet's registered functions, custom ones included.
    /// </summary>
    FunctionResolver ISerializationHost.GetFunctionResolver()
    {
        return functionResolver;
    }

    void ISerializationHost.SerializeCustomFunctions(XmlTextWriter w)
    {
        // Only functions wrapped in CalcFunctionAdapter whose FunctionInfo the Serializer accepts
        // are written. The CustomFunctions wrapper element is opened at the first such function
        // and closed only if it was opened, so no empty element is written.
        if (functionResolver.Count > 0)
        {
            bool hasFunction = false;
            System.Collections.Generic.IEnumerator<GrapeCity.CalcEngine.Function> ienum = functionResolver.GetFunctionEnumerator();

            while (ienum.MoveNext())
            {
                if (ienum.Current is CalcFunctionAdapter){
                    FarPoint.CalcEngine.FunctionInfo function = ((CalcFunctionAdapter)(ienum.Current)).FunctionInfo;

                    if (Serializer.CanSerializeObject(function))
                    {
                        if (!hasFunction)
                        {
                            w.WriteStartElement("CustomFunctions");
                            hasFunction = true;
                        }

                        Serializer.SerializeObject(function, "CustomFunction", w);
                    }
                }
            }
            if (hasFunction)
            {
                w.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Collects every name into one list. Its formula, comment and scope are kept in dictionaries
    /// keyed by the list index, so all four stay matched per name. Nothing is collected while the
    /// worksheet needs a refresh.
    /// </summary>
    void ISerializationHost.SerializeCustomNames(XmlTextWriter w)
    {
        List<string> custmNamesList = new List<string>();
        Dictionary<int, string> formulasDict = new Dictionary<int, string>();
        Dictionary<int, string> commentsDict = new Dictionary<int, string>();
        Dictionary<int, string> scopesDict = new Dictionary<int, string>();
        if (!_worksheet.NeedsRefresh)
        {
            IName[] modName;
            modName = this.GetCustomNames(_worksheet);
            foreach (IName modCustomName in modName)
            {
                custmNamesList.Add(modCustomName.Name);
                int index = custmNamesList.Count - 1;
                formulasDict[index] = modCustomName.RefersToR1C1;
                commentsDict[index] = modCustomName.Comment;
                // Names on this sheet are written with scope WS_NAME, and workbook-level names
                // with an empty scope. Names from other sheets keep that sheet's name as their
                // scope.
                if (modCustomName.Worksheet == _worksheet)
                    scopesDict[index] = WS_NAME;
                else
                    scopesDict[index] = (modCustomName.Worksheet == null) ? String.Empty : modCustomName.Worksheet.Name;
            }

            if ((modelNameKeys != null) && (modelNameKeys.Length != 0))
            {
                for (int j = 0; j < modelNameKeys.Length; j++)
                {
                    // For model names, a stored expression takes precedence over a stored value. A
                    // key with neither is skipped, so it gets no index.
                    if ((modelExpressionValues != null) && (modelExpressionValues.Length > j) && (modelExpressionValues[j] != null))
                    {
                        custmNamesList.Add(modelNameKeys[j]);

                        int index = custmNamesList.Count - 1;

                        formulasDict[index] = modelExpressionValues[j];
                        scopesDict[index] = WS_NAME;
                        commentsDict[index] = modelNameComments[j];
                    }
                    else if ((modelNameValues != null) && (modelNameValues.Length > j) && (modelNameValues[j] != null))
                    {
                        custmNamesList.Add(modelNameKeys[j]);

                        int index = custmNamesList.Count - 1;

                        formulasDict[index] = (string)modelNameValues[j];
                        scopesDict[index] = WS_NAME;

                        commentsDict[index] = modelNameComments[j];
                    }
                }
            }

            if ((customNameKeys != null) && (customNameKeys.Length != 0))
            {
                for (int j = 0; j < customNameKeys.Length; j++)
                {
                    // For custom names, the alias text takes precedence over the stored value, and
                    // the scope is always empty (workbook level).
                    if ((aliasNames != null) && (aliasNames.Length > j) && (aliasNames[j] != null))
                    {
                        custmNamesList.Add(customNameKeys[j]);
                        int index = custmNamesList.Count - 1;

                        scopesDict[index] = String.Empty;
                        formulasDict[index] = aliasNames[j];

                        commentsDict[index] = customNameComments[j];
                    }
                    else if ((this.customNameValues != null) && (this.customNameValues.Length > j) && (this.customNameValues[j] != null))
                    {
                        custmNamesList.Add(customNameKeys[j]);
                        int index = custmNamesList.Count - 1;

                        formulasDict[index] = (string)this.customNameValues[j];
                        scopesDict[index] = String.Empty;
                        commentsDict[index] = customNameComments[j];
                    }
                }
            }


        }
        // The list is copied to an array, and entries with an empty name or empty formula text are
        // skipped. The NamedExpressions wrapper is opened at the first written entry and closed
        // only if it was opened.
        if (custmNamesList.Count > 0)
        {
            bool bstart = false;
            string[] keyArray = new string[custmNamesList.Count];
            for (int i = 0, cou = custmNamesList.Count; i < cou; i++)
            {
                keyArray[i] = custmNamesList[i];
            }

            for (int i = 0; i < keyArray.Length; i++)
            {
                string value = formulasDict[i];

                if ((keyArray[i] != null) && (keyArray[i].Length > 0))
                {
                    String str = value;
                    if ((str != null) && (str.Length > 0))
                    {
                        if (!bstart)
                        {
                            w.WriteStartElement("NamedExpressions");
                            bstart = true;
                        }

                        w.WriteStartElement("NamedExpression");
                        Serializer.SerializeString(keyArray[i], "Name", w);
                        Serializer.SerializeString(str, "Value", w);
                        Serializer.SerializeString(commentsDict[i], "comments", w);

                        Serializer.SerializeString(scopesDict[i], "Scope", w);
                        w.WriteEndElement();
                    }
                }
            }
            if (bstart)
            {
                w.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Writes data-binding settings as XML elements. Numbers go through InvariantCulture, so the
    /// text does not depend on the current locale. The data manager is cast with as and used
    /// without a null check, so the worksheet's DataManager is expected to be a CustomDataManager.
    /// </summary>
    void ISerializationHost.SerializeDataSource(XmlTextWriter w, bool saveDataSource)
    {
        CustomDataManager man = _worksheet.DataManager as CustomDataManager;
        w.WriteElementString("AutoGenerateColumns", man.AutoGenerateColumns.ToString(CultureInfo.InvariantCulture));

        // The data source object itself is written only when the caller asks for it and one is
        // set. DataMember is written whenever it is non-empty.
        if (saveDataSource)
        {
            if (DataSource != null)
                Serializer.SerializeObject(DataSource, "DataSource", w);
        }

        if (DataMember != null && DataMember.Length > 0)
        {
            Serializer.SerializeString(DataMember, "DataMember", w);
        }

        // Parent relation details are written together, and only when relation serialization is
        // enabled, a child model exists, the parent row index is not negative and the relation
        // name is not empty.
        if (this.needSerializeRelations && man.ChildModel != null && ParentRowIndex >= 0 && ParentRelationName != string.Empty)
        {
            Serializer.SerializeObject(man.ChildModel, "ParentModel", w);
            w.WriteElementString("ParentRowIndex", ParentRowIndex.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ParentRelationName", ParentRelationName);
        }

        w.WriteElementString("UnBoundNewRowIndex", man.UnBoundNewRowIndex.ToString(CultureInfo.InvariantCulture));

        // Row indexes are written as an ArrayList, and only when there is at least one.
        List<int> rowIndexes = man.getRowIndexs();
        if (rowIndexes.Count > 0)
        {
            System.Collections.ArrayList rowIndexesList = new System.Collections.ArrayList(rowIndexes);
            Serializer.SerializeObject(rowIndexesList, "RowIndexes", w);
        }
    }

    CustomDataManager ISerializationHost.GetSpreadWinDataManager()
    {
        return (CustomDataManager)_worksheet.DataManager;
    }


    void ISerializationHost.SerializeCommonInfo(XmlTextWriter w, ReferenceStyle refStyle)
    {
        w.WriteElementString("AutoCalculation", AutoCalculation.ToString(CultureInfo.InvariantCulture));

        // The item type is stored as "assembly full name:type full name".
        if (ItemType != null)
            w.WriteElementString("ItemType", ItemType.Assembly.FullName + ":" + ItemType.FullName);

        Serializer.SerializeEnum(refStyle, "ReferenceStyle", w);
        w.WriteElementString("Iteration", Iteration.ToString(CultureInfo.InvariantCulture));
        w.WriteElementString("MaximumIterations", MaximumIterations.ToString(CultureInfo.InvariantCulture));
        w.WriteElementString("MaximumChange", MaximumChange.ToString(CultureInfo.InvariantCulture));
    }

    void IExtendedModelSupport.SetFormula(int row, int column, int row2, int column2, string value)
    {
        // Forwards to the full SetFormula overload with the fixed flag values true, false and
        // true.
        this.SetFormula(row, column, row2, column2, value, true, false, true);
    }

    /// <summary>
    /// Fills an array sized to all functions, but only CalcFunctionAdapter entries are stored,
    /// packed from index 0. Any remaining slots stay null. If no adapter was found, null is stored.
    /// The "customFunctions" key is always added.
    /// </summary>
    void ISerializationHost.SerializeCustomFunctions(SerializationInfo info, StreamingContext context)
    {
        object[] cfs = null;
        if (functionResolver.Count > 0)
        {
            int count = 0;
            cfs = new object[functionResolver.Count];
            System.Collections.Generic.IEnumerator<GrapeCity.CalcEngine.Function> ienum = functionResolver.GetFunctionEnumerator();

            while (ienum.MoveNext())
            {
                if (ienum.Current is CalcFunctionAdapter)
                {
                    cfs[count] = ((CalcFunctionAdapter)(ienum.Current)).FunctionInfo;
                    count++;
                }
            }

            if (count == 0)
                cfs = null;
        }
        info.AddValue("customFunctions", cfs);
    }

    /// <summary>
    /// Gets the workbook's worksheet-scope names and this sheet's cell-scope names, then joins them
    /// with the workbook names first. If the workbook has none, the sheet's array is returned as it
    /// is, which may itself be empty or null.
    /// </summary>
    private IName[] GetCustomNames(Worksheet worksheet)
    {
        IName[] customNamesFromBook = _worksheet.SpreadBook.Names.GetNames(
            FilterOptions.Global | FilterOptions.Local,
            FilterScopes.WorksheetScope, true);

        IName[] customNamesFromSheet = _worksheet.Names.GetNames(
            FilterOptions.Global | FilterOptions.Local,
            FilterScopes.CellScope, true);

        IName[] modCustomNames;
        if (customNamesFromBook == null || customNamesFromBook.Length == 0)
        {
            customNamesFromBook = customNamesFromSheet;
        }
        else if (!(customNamesFromSheet == null || customNamesFromSheet.Length == 0))
        {
            int length1 = customNamesFromBook.Length;
            int length2 = length1 + customNamesFromSheet.Length;
            // Grows the workbook array in place and copies the sheet names after it. For example,
            // 3 workbook names and 2 sheet names give 5 entries, with the sheet names at 3 and 4.
            Array.Resize(ref customNamesFromBook, length2);
            customNamesFromSheet.CopyTo(customNamesFromBook, length1);
        }
        modCustomNames = customNamesFromBook;
        return modCustomNames;
    }

    /// <summary>
    /// Builds parallel lists of name, formula, comment and scope, then copies them into arrays for
    /// the SerializationInfo. Every key is added even when there are no names, in which case the
    /// stored value is null. The model* keys are always stored as null.
    /// </summary>
    void ISerializationHost.SerializeCustomNames(SerializationInfo info, StreamingContext context)
    {
        List<string> customNameList = new List<string>();
        List<string> refersR1C1List = new List<string>();
        List<string> commentList = new List<string>();
        List<string> scopeList = new List<string>();

        if (!_worksheet.NeedsRefresh)
        {
            IName[] modName = this.GetCustomNames(_worksheet);

            int sourceLength = modName.Length;
            for (int j = 0; j < sourceLength; j++)
            {
                IName name = modName[j];
                // Only store names which are not in the workbook
                if (name.Worksheet == null || name.Worksheet == _worksheet)
                {
                    customNameList.Add(name.Name);
                    // A null worksheet means a workbook-level name, stored with an empty scope.
                    // This sheet's own names get WS_NAME.
                    scopeList.Add(name.Worksheet == null ? string.Empty : WS_NAME);
                    commentList.Add(name.Comment);
                    refersR1C1List.Add(name.RefersToR1C1);
                }
            }

            if ((modelNameKeys != null) && (modelNameKeys.Length != 0))
            {
                for (int j = 0; j < modelNameKeys.Length; j++)
                {
                    // A model name with neither an expression nor a value is skipped, so every
                    // list gets one entry per stored name and the indexes stay matched.
                    object refersR1C1;
                    if ((modelExpressionValues != null) && (modelExpressionValues.Length > j) && (modelExpressionValues[j] != null))
                        refersR1C1 = modelExpressionValues[j];
                    else if ((modelNameValues != null) && (modelNameValues.Length > j) && (modelNameValues[j] != null))
                        refersR1C1 = modelNameValues[j];
                    else
                        continue;
                    // Model names are stored with an empty comment and scope WS_NAME.
                    customNameList.Add(modelNameKeys[j]);
                    commentList.Add(string.Empty);
                    scopeList.Add(WS_NAME);

                    refersR1C1List.Add((string)refersR1C1);
                }
            }

            if ((customNameKeys != null) && (customNameKeys.Length != 0))
            {
                for (int j = 0; j < customNameKeys.Length; j++)
                {
                    object refersR1C1;
                    if ((aliasNames != null) && (aliasNames.Length > j) && (aliasNames[j] != null))
                        refersR1C1 = aliasNames[j];
                    else if ((this.customNameValues != null) && (this.customNameValues.Length > j) && (this.customNameValues[j] != null))
                        refersR1C1 = this.customNameValues[j];
                    else
                        continue;
                    customNameList.Add(customNameKeys[j]);
                    commentList.Add(customNameComments[j]);

                    // The scope comes from scopeNames at the same index when that array is
                    // non-empty; otherwise it is empty (workbook level).
                    if (scopeNames != null && scopeNames.Length != 0)
                        scopeList.Add(scopeNames[j]);
                    else
                        scopeList.Add(string.Empty);

                    refersR1C1List.Add((string)refersR1C1);
                }
            }
        }

        string[] customName = null;
        object[] refersToR1C1 = null;
        string[] comments = null;
        string[] scopes = null;
        string[] customNameModel = null;
        object[] refersToModelR1C1 = null;
        string[] commentsModel = null;

        if (customNameList.Count > 0)
        {
            customName = new string[customNameList.Count];
            // Created as a string array although the variable is typed object[], so every element
            // is a string from refersR1C1List.
            refersToR1C1 = new string[customNameList.Count];
            comments = new string[customNameList.Count];
            scopes = new string[customNameList.Count];
            for (int i = 0, count = customNameList.Count; i < count; i++)
            {
                customName[i] = customNameList[i];
                refersToR1C1[i] = refersR1C1List[i];
                comments[i] = commentList[i];
                scopes[i] = scopeList[i];
            }
        }
        info.AddValue("names", customName);
        info.AddValue("values", refersToR1C1);
        info.AddValue("comments", comments);
        info.AddValue("Scope", scopes);
        info.AddValue("modelNames", customNameModel);
        info.AddValue("modelValues", refersToModelR1C1);
        info.AddValue("modelComments", commentsModel);
    }

    void ISerializationHost.SerializeDataSource(SerializationInfo info, StreamingContext context)
    {
        CustomDataManager man = _worksheet.DataManager as CustomDataManager;

        // Column bindings are taken from the data source first. An empty result is stored as null
        // further down.
        SparseArray2 bindings = GetColumnInfosFromDataSource();
        info.AddValue("autoGenerateColumns", man.AutoGenerateColumns);
        info.AddValue("parentRowIndex", man.ParentRowIndex);
        info.AddValue("parentRelationName", man.ParentRelationName);
        info.AddValue("parentModel", man.ChildModel);
        info.AddValue("UnBoundNewRowIndex", man.UnBoundNewRowIndex);

        // The dataSource and dataMember fields are loaded from the internal properties only for
        // this call, and both are set back to null before the method returns.
        dataSource = DataSourceIntenral;
        dataMember = DataMemberIntenal;
        if (null != dataSource
            && (dataSource.GetType().IsSerializable || dataSource is DataTable))
        {
            if (dataSource is IComponent)
            {
                ISite site = ((IComponent)dataSource).Site;
                // A DataTable that belongs to a DataSet is serialized through its DataSet. The
                // table name becomes the data member and the DataSet's site decides design mode.
                if (dataSource is DataTable && ((DataTable)dataSource).DataSet != null)
                {
                    site = ((DataTable)dataSource).DataSet.Site;
                    dataMember = ((DataTable)dataSource).TableName;
                    dataSource = ((DataTable)dataSource).DataSet;
                }

                // Add fake dataset for serialization of the detail
                if (dataSource is DataTable && ((DataTable)dataSource).DataSet == null)
                {
                    // A standalone DataTable is placed in a new DataSet, because the standard
                    // DataSet class lets a table belong to only one set. The table itself is still
                    // what gets stored.
                    DataSet set = new DataSet();
                    set.Tables.Add((DataTable)dataSource);
                }

                // At design time, meaning a site exists and is in design mode, the component data
                // source is stored as null. Otherwise its RemotingFormat is switched to Binary
                // before it is stored.
                if ((site == null) || !site.DesignMode)
                {
                    // Binary serialization needed if data source is serialized.
                    if (dataSource is DataSet)
                        ((DataSet)dataSource).RemotingFormat = SerializationFormat.Binary;
                    else if (dataSource is DataTable)
                        ((DataTable)dataSource).RemotingFormat = SerializationFormat.Binary;

                    info.AddValue("dataSource", dataSource);
                }
                else
                    info.AddValue("dataSource", null);
            }
            else
            {
                // Serializable data sources that are not components are stored as they are, with
                // no site or format handling.
                info.AddValue("dataSource", dataSource);
            }
            dataSource = null;
        }
        else
        {
            info.AddValue("dataSource", null);
        }
        info.AddValue("dataMember", dataMember);

        dataMember = null;
        info.AddValue("itemType", man.ItemTypeInternal);
        info.AddValue("columnBindings", (bindings == null || bindings.IsEmpty) ? null : bindings);

        List<int> rowIndexes = man.getRowIndexs();
        System.Collections.ArrayList rowIndexesList = new System.Collections.ArrayList(rowIndexes);
        info.AddValue("rowIndexes", rowIndexesList);
    }

    void ISerializationHost.SerializeCommonInfo(SerializationInfo info, StreamingContext context, ReferenceStyle refStyle)
    {
        // The flag is stored and then cleared, so only the first serialization of this model
        // carries true.
        info.AddValue("ignoreCreateWorksheet", ignoreCreateWorksheetWhenSerialize);
        ignoreCreateWorksheetWhenSerialize = false; // Always reset this value. Only the first reference will be serialized.
        info.AddValue("Name", Name);
        info.AddValue("autoCalculation", AutoCalculation);

        info.AddValue("iteration", Iteration);
        info.AddValue("referenceStyle", refStyle);
        info.AddValue("maximumIterations", MaximumIterations);
        info.AddValue("maximumChange", MaximumChange);
        // The union of changed cell ranges is stored along with the calculation settings.
        info.AddValue("unionedChangeCellRange", unionedChangeCellRange);
    }

    #endregion Serialize & Deserialize Methods
}
