using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// The worksheet behind a sheet view: the state the grid's models keep on it (row and column
/// formulas, cell-change and clipboard flags, the last refusal), values and formulas as the grid
/// sets them, names, hyperlinks, protection, row heights, and the backups taken around an export.
/// </summary>
internal sealed partial class SpreadWorksheet2
{
    /// <summary>The data binding of the sheet (the grid's factory makes a DataBindingManager for its sheets).</summary>
    internal new DataBindingManager DataManager => base.DataManager as DataBindingManager;

    private readonly HashSet<long> visitedHyperlinks = new HashSet<long>();
    private readonly Dictionary<long, Tuple<string, IFormatProvider>> parseFormats = new Dictionary<long, Tuple<string, IFormatProvider>>();
    private int updateLayoutCount;
    private int operationCount;
    private WorksheetLocks protectedLocks;
    private bool protectionDisabled;

    #region state the grid models keep on the sheet

    /// <summary>True while a change of the data model should raise the cell change events.</summary>
    internal bool actionShouldFireCellChange;

    /// <summary>True while the range groups of the sheet are being updated.</summary>
    internal bool StillUpdating { get; set; }

    /// <summary>True while a clipboard operation runs on the sheet.</summary>
    internal bool performingClipboardOperation;

    /// <summary>True while the defined names are not to be touched (loading).</summary>
    internal bool ignoreCustomNames;

    /// <summary>True when the grid lines of the sheet were read from an imported file.</summary>
    internal bool _isImportGridLine;

    /// <summary>True when the data model of the sheet is bound to a data source.</summary>
    internal bool IsUsingDataSource { get; set; }

    /// <summary>The message of the last operation the sheet refused (null when none).</summary>
    internal string exceptionString;

    /// <summary>The exception kind of the last operation the sheet refused (null when none).</summary>
    internal Type exceptionType;

    /// <summary>The formulas set on whole rows and whole columns by the data model.</summary>
    internal SparseArray<RowColumnFormulaWrapGCExpression> rowFormulas;

    internal SparseArray<RowColumnFormulaWrapGCExpression> columnFormulas;

    /// <summary>The cell formulas the data model keeps while loading.</summary>
    internal object CellFormulas { get; set; }

    /// <summary>The grid object this sheet stands for when it is not a sheet view's (a column footer's aggregation sheet).</summary>
    internal object Holder { get; set; }

    /// <summary>The bound data source of the data model (null when the sheet is not bound).</summary>
    internal object DataHost => DataManager?.DataSource;

    /// <summary>The calculation the sheet shares with the other sheets of its workbook set.</summary>
    internal CalculationEngine CalcService => WorkbookSet?.CalculationEngine;

    /// <summary>The evaluation context of the sheet's formulas (at its first cell).</summary>
    internal IEvaluationContext EvaluationContext => new SheetEvaluationContext(this, 0, 0);

    /// <summary>The data validations of the sheet as the grid keeps them.</summary>
    internal DataValidationManager DataValidationsInternal => DataValidations as DataValidationManager;

    /// <summary>The number of the sheet in its workbook (-1 when in none).</summary>
    internal int WorksheetIndex => Index;

    /// <summary>The number of alternating row styles the sheet's style model has.</summary>
    internal int AlternatingRowCount => StyleModel == null ? 0 : StyleModel.AltRowCount;

    /// <summary>The print settings of the sheet view showing the sheet.</summary>
    internal PrintInfo PrintInfo => SheetView?.PrintInfo;

    /// <summary>Sets the size of the sheet.</summary>
    internal void SetSize(int rowCount, int columnCount)
    {
        RowCount = rowCount;
        ColumnCount = columnCount;
    }

    /// <summary>Sets the kind of the sheet (worksheet, chart sheet...).</summary>
    internal void SetType(WorksheetType type)
    {
        Type = type;
    }

    /// <summary>Marks the sheet as taken out of its view (a sheet being copied away from its workbook).</summary>
    internal void SetDetached(bool detached)
    {
        if (detached)
            SheetView = null;
    }

    /// <summary>True when the reference lies inside the sheet.</summary>
    internal bool IsValid(Reference reference)
    {
        return reference.Row >= -1 && reference.Column >= -1 && reference.Row2 < RowCount && reference.Column2 < ColumnCount;
    }

    /// <summary>A sheet name like <paramref name="name"/> that no other sheet of the workbook has.</summary>
    internal string GetUniqueSheetName(string name)
    {
        if (Workbook == null || Workbook.FindSheet(name) == null || Workbook.FindSheet(name) == this)
            return name;
        for (int n = 2; ; n++)
        {
            string candidate = name + " (" + n + ")";
            if (Workbook.FindSheet(candidate) == null)
                return candidate;
        }
    }

    #endregion

    #region values and formulas

    /// <summary>
    /// True when a value typed or set from the grid may go into the cell: not into a part of an
    /// array formula, and not over a formula unless <paramref name="ignoreCellFormula"/>.
    /// </summary>
    internal bool ShouldAssignCellValue(int row, int column, object value, bool ignoreCellFormula)
    {
        bool isArray;
        Expression expression = GetExpression2(row, column, out isArray);
        if (isArray)
            return false;
        return expression == null || ignoreCellFormula;
    }

    /// <summary>True when the value may go into the cell (a formula there is replaced by it).</summary>
    internal bool ShouldAssignCellValue(int row, int column, ref object value)
    {
        return ShouldAssignCellValue(row, column, value, true);
    }

    /// <summary>Tells the UI that the block's data changed.</summary>
    internal void NotifyDataChanged(int row, int column, int row2, int column2, bool notify)
    {
        if (notify)
            WorkbookSet?.UIManager?.NotifyDataChanged(this, row, column, row2, column2, GrapeCity.Spreadsheet.UI.ActionCategory.Value);
    }

    /// <summary>Repaints the block (a row2 of int.MaxValue goes to the last row).</summary>
    internal void InvalidateCells(int row, int column, int row2, int column2)
    {
        WorkbookSet?.UIManager?.NotifyInvalidate(this, row, column, Math.Min(row2, RowCount - 1), Math.Min(column2, ColumnCount - 1), GrapeCity.Spreadsheet.UI.ActionCategory.Value);
    }

    /// <summary>Clears values (and formulas when <paramref name="clearFormulas"/>) of a block (-1 for whole rows, columns or the sheet).</summary>
    internal void ClearData(int row, int column, int rowCount, int columnCount, bool clearFormulas, bool notify)
    {
        if (row < 0) { row = 0; rowCount = RowCount; }
        if (column < 0) { column = 0; columnCount = ColumnCount; }
        var options = ManipulationOptions.Values | (clearFormulas ? ManipulationOptions.Formulas | ManipulationOptions.ArrayMember : ManipulationOptions.None);
        base.Clear(row, column, rowCount, columnCount, options);
        NotifyDataChanged(row, column, row + rowCount - 1, column + columnCount - 1, notify);
    }

    /// <summary>The value of a cell as it was entered, without the values an array formula spills into it.</summary>
    public override object GetUnspilledValue(int row, int column)
    {
        return IsSpilledCell(row, column) ? null : GetValue(row, column);
    }

    /// <summary>The value of a cell that is not bound to the data source.</summary>
    internal object GetUnboundValue(int row, int column)
    {
        return GetValue(row, column);
    }

    /// <summary>The values of a block (row by row).</summary>
    internal object GetRichValue(int row, int column, int row2, int column2)
    {
        var values = new object[row2 - row + 1, column2 - column + 1];
        for (int r = row; r <= row2; r++)
            for (int c = column; c <= column2; c++)
                values[r - row, c - column] = GetValue(r, c);
        return values;
    }

    /// <summary>The date of a number in the workbook's date system (1900 or 1904).</summary>
    internal DateTime ConvertNumberToDateTime(object value)
    {
        if (value is DateTime)
            return (DateTime)value;
        double number = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
        if (Workbook != null && Workbook.Date1904)
            number += 1462;
        return DateTime.FromOADate(number);
    }

    /// <summary>Puts an array formula over a block.</summary>
    internal void SetArrayExpression(int row, int column, int row2, int column2, Expression expression)
    {
        string text = UnParseFormula(expression, row, column, false);
        SetFormulaArray(row, column, row2, column2, "=" + text, true);
    }

    /// <summary>Gives the cells of a row from <paramref name="fromColumn"/> to <paramref name="toColumn"/> the row formula (null clears them).</summary>
    internal void ApplyRowFormula(int row, int fromColumn, int toColumn, RowColumnFormulaWrapGCExpression formula, bool loading)
    {
        for (int c = fromColumn; c <= toColumn && c < ColumnCount; c++)
            SetExpression(row, c, formula?.WrapGCExpression);
        if (!loading)
            NotifyDataChanged(row, fromColumn, row, toColumn, true);
    }

    /// <summary>Gives the cells of a column from <paramref name="fromRow"/> to <paramref name="toRow"/> the column formula (null clears them).</summary>
    internal void ApplyColumnFormula(int fromRow, int toRow, int column, RowColumnFormulaWrapGCExpression formula, bool loading, bool appendDataChange)
    {
        for (int r = fromRow; r <= toRow && r < RowCount; r++)
            SetExpression(r, column, formula?.WrapGCExpression);
        if (!loading || appendDataChange)
            NotifyDataChanged(fromRow, column, toRow, column, true);
    }

    /// <summary>Tells the listeners that formulas were copied over a block (-1 for whole rows or columns).</summary>
    internal void FireFormulasCopied(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
    {
        int row = toRow < 0 ? 0 : toRow, column = toColumn < 0 ? 0 : toColumn;
        int row2 = rowCount < 0 ? RowCount - 1 : row + rowCount - 1, column2 = columnCount < 0 ? ColumnCount - 1 : column + columnCount - 1;
        NotifyDataChanged(row, column, row2, column2, true);
    }

    /// <summary>The defined name's formula text at a cell (empty when there is no such name).</summary>
    internal string GetCustomName(string name, int baseRow, int baseColumn)
    {
        DefinedName definedName = Names.Find(name) ?? Workbook?.Names.Find(name);
        return definedName == null ? null : definedName.GetRefersTo(baseRow, baseColumn);
    }

    /// <summary>The formula of the defined name of the sheet (or of the workbook when <paramref name="scope"/> is null).</summary>
    internal Expression GetCustomName(string name, Worksheet scope)
    {
        DefinedName definedName = scope != null ? scope.Names.Find(name) : Workbook?.Names.Find(name);
        return definedName?.Expression;
    }

    /// <summary>Makes the names a formula pasted from another sheet refers to, when this workbook lacks them.</summary>
    internal void CreateCustomNameWhenClipBoardPaste(Expression expression, Worksheet source)
    {
        if (expression == null || source == null || Workbook == null)
            return;
        expression.Rewrite(r => r);
        foreach (DefinedName name in NamesUsed(expression, source))
            if (Workbook.Names.Find(name.Name) == null)
                Workbook.Names.Add(name.Name, name.RefersTo);
    }

    /// <summary>Makes the names the formula of the source cell (row, column) refers to, when this workbook lacks them.</summary>
    internal void CreateCustomNameWhenClipBoardPaste(int row, int column, Worksheet source)
    {
        if (source != null)
            CreateCustomNameWhenClipBoardPaste(source.GetExpression(row, column), source);
    }

    private static IEnumerable<DefinedName> NamesUsed(Expression expression, Worksheet source)
    {
        var found = new List<DefinedName>();
        Collect(expression, source, found);
        return found;
    }

    private static void Collect(Expression expression, Worksheet source, List<DefinedName> found)
    {
        var name = expression as NameExpression;
        if (name != null)
        {
            DefinedName definedName = source.Names.Find(name.Name) ?? source.Workbook?.Names.Find(name.Name);
            if (definedName != null && !found.Contains(definedName))
                found.Add(definedName);
            return;
        }
        var function = expression as FunctionExpression;
        if (function != null)
            foreach (Expression argument in function.Arguments)
                Collect(argument, source, found);
        var op = expression as OperatorExpression;
        if (op != null)
        {
            Collect(op.Left, source, found);
            if (op.Right != null)
                Collect(op.Right, source, found);
        }
        var parentheses = expression as ParenthesesExpression;
        if (parentheses != null)
            Collect(parentheses.Inner, source, found);
        var call = expression as CallExpression;
        if (call != null)
        {
            Collect(call.Callee, source, found);
            foreach (Expression argument in call.Arguments)
                Collect(argument, source, found);
        }
    }

    /// <summary>The cells whose formulas refer to the cell (row, column), as (column, row) points.</summary>
    internal List<Point> GetDependentPoints(int row, int column)
    {
        var points = new List<Point>();
        var cells = new WorksheetDataEnumerator(this, IncludeContents.Formula);
        while (cells.MoveNext())
            if (RefersTo(cells.CurrentExpression, cells.RowIndex, cells.ColumnIndex, row, column))
                points.Add(new Point(cells.ColumnIndex, cells.RowIndex));
        return points;
    }

    /// <summary>The cells the formula of the cell (row, column) refers to, as (column, row) points.</summary>
    internal List<Point> GetPrecedentPoints(int row, int column)
    {
        var points = new List<Point>();
        Expression expression = GetExpression(row, column);
        if (expression == null)
            return points;
        expression.Rewrite(r =>
        {
            if (r.SheetName == null || string.Equals(r.SheetName, Name, StringComparison.OrdinalIgnoreCase))
            {
                RangeReference a = r.Reference.GetAbsoluteReference(row, column);
                for (int rr = Math.Max(0, a.Row); rr <= Math.Min(a.Row2, RowCount - 1); rr++)
                    for (int cc = Math.Max(0, a.Column); cc <= Math.Min(a.Column2, ColumnCount - 1); cc++)
                        points.Add(new Point(cc, rr));
            }
            return r;
        });
        return points;
    }

    private bool RefersTo(Expression expression, int formulaRow, int formulaColumn, int row, int column)
    {
        bool refers = false;
        if (expression == null)
            return false;
        expression.Rewrite(r =>
        {
            if (r.SheetName == null || string.Equals(r.SheetName, Name, StringComparison.OrdinalIgnoreCase))
            {
                RangeReference a = r.Reference.GetAbsoluteReference(formulaRow, formulaColumn);
                if (row >= a.Row && row <= a.Row2 && column >= a.Column && column <= a.Column2)
                    refers = true;
            }
            return r;
        });
        return refers;
    }

    #endregion

    #region hyperlinks

    private static long CellKey(int row, int column) => ((long)row << 32) | (uint)column;

    /// <summary>Marks the hyperlink of a cell as followed (it is then drawn in the followed color).</summary>
    internal void VisitHyperlink(int row, int column)
    {
        if (GetHyperlink(row, column) != null)
        {
            visitedHyperlinks.Add(CellKey(row, column));
            InvalidateCells(row, column, row, column);
        }
    }

    /// <summary>True when the hyperlink of the cell was followed.</summary>
    internal bool IsHyperlinkVisited(int row, int column) => visitedHyperlinks.Contains(CellKey(row, column));

    #endregion

    #region tables

    internal bool ContainsTables() => Tables.Count > 0;

    /// <summary>The tables of the names given (the workbook's tables of those names), for adjusting pasted formulas.</summary>
    internal List<Table> BuildAdjustTables(IEnumerable<string> tableNames)
    {
        var tables = new List<Table>();
        if (tableNames != null && Workbook != null)
            foreach (string name in tableNames)
            {
                Table table = Workbook.GetTable(name);
                if (table != null)
                    tables.Add(table);
            }
        return tables;
    }

    /// <summary>
    /// Reads a formula pasted at (row, column) against the tables it names; false when it cannot be
    /// read here.
    /// </summary>
    internal bool AdjustFormulaWhenClipboardPaste(string formula, int row, int column, Table[] tables, bool r1c1, out Expression expression)
    {
        expression = ParseFormula(formula, row, column, !r1c1, false);
        return expression != null;
    }

    /// <summary>Forgets the array constants of the sheet's formulas kept apart from them (none are kept here: each formula holds its own).</summary>
    internal void ClearArrayConstantList()
    {
    }

    /// <summary>Drops the stand-in tables <see cref="BuildAdjustTables"/> made (it makes none here).</summary>
    internal void RemoveIllusionTable()
    {
    }

    /// <summary>Gives the tables of this sheet names no table of <paramref name="activeSheet"/>'s workbook has.</summary>
    internal void ClipboardPaste_RenameTables(Worksheet activeSheet)
    {
        Workbook book = activeSheet == null ? Workbook : activeSheet.Workbook;
        if (book == null)
            return;
        for (int i = 0; i < Tables.Count; i++)
        {
            Table table = Tables[i];
            Table other = book.GetTable(table.Name);
            if (other == null || other == table)
                continue;
            int n = 1;
            while (book.GetTable(table.Name + "_" + n) != null)
                n++;
            table.Name = table.Name + "_" + n;
        }
    }

    #endregion

    #region protection

    /// <summary>Protects the sheet with the locks read from a file (the password as its hash bytes).</summary>
    internal void ImportProtection(WorksheetLocks locks, byte[] password)
    {
        Protect(locks, password == null ? null : Convert.ToBase64String(password));
    }

    /// <summary>The protection locks of the sheet, one flag each, in the order the host's sheet protection callbacks (IProtectionSupport) give them after the sheet flag.</summary>
    internal void GetValueInternal(out bool objects, out bool scenarios, out bool formatCells, out bool formatColumns, out bool formatRows, out bool insertColumns, out bool insertRows, out bool insertHyperlinks, out bool deleteColumns, out bool deleteRows, out bool selectLockedCells, out bool sort, out bool autoFilter, out bool pivotTables, out bool selectUnlockedCells)
    {
        WorksheetLocks locks = Locks;
        objects = (locks & WorksheetLocks.Objects) != 0;
        scenarios = (locks & WorksheetLocks.Scenarios) != 0;
        formatCells = (locks & WorksheetLocks.FormatCells) != 0;
        formatColumns = (locks & WorksheetLocks.FormatColumns) != 0;
        formatRows = (locks & WorksheetLocks.FormatRows) != 0;
        insertColumns = (locks & WorksheetLocks.InsertColumns) != 0;
        insertRows = (locks & WorksheetLocks.InsertRows) != 0;
        insertHyperlinks = (locks & WorksheetLocks.InsertHyperlinks) != 0;
        deleteColumns = (locks & WorksheetLocks.DeleteColumns) != 0;
        deleteRows = (locks & WorksheetLocks.DeleteRows) != 0;
        selectLockedCells = (locks & WorksheetLocks.SelectLockedCells) != 0;
        sort = (locks & WorksheetLocks.Sort) != 0;
        autoFilter = (locks & WorksheetLocks.AutoFilter) != 0;
        pivotTables = (locks & WorksheetLocks.PivotTables) != 0;
        selectUnlockedCells = (locks & WorksheetLocks.SelectUnlockedCells) != 0;
    }

    /// <summary>True when the block (row to row2, column to column2) has a locked cell.</summary>
    internal bool HasAnyCellInRangeLocked(int row, int column, int row2, int column2)
    {
        return ContainsLockedCell(row, column, row2 - row + 1, column2 - column + 1);
    }

    /// <summary>Lifts the protection of the sheet for a grid operation; <see cref="RestoreProtect"/> puts it back.</summary>
    internal void DisableProtect()
    {
        if (!IsProtected || protectionDisabled)
            return;
        protectedLocks = Locks;
        protectionDisabled = true;
        Unprotect(null);
    }

    internal void RestoreProtect()
    {
        if (!protectionDisabled)
            return;
        protectionDisabled = false;
        Protect(protectedLocks, null);
    }

    #endregion

    #region clipboard, undo and layout batches

    internal void BeginClipboardOperation() => performingClipboardOperation = true;

    internal void EndClipboardOperation() => performingClipboardOperation = false;

    /// <summary>Starts a batch of changes that undo takes back as one.</summary>
    internal void BeginUndoOperation() => operationCount++;

    internal void EndOperation()
    {
        if (operationCount > 0)
            operationCount--;
    }

    /// <summary>Holds back the layout updates of the sheet (nested); <see cref="EndUpdateLayout"/> lets them go.</summary>
    internal void BeginUpdateLayout() => updateLayoutCount++;

    internal void EndUpdateLayout()
    {
        if (updateLayoutCount > 0 && --updateLayoutCount == 0)
            RefreshLayout();
    }

    /// <summary>Lays the sheet out again (its sizes and hidden rows changed).</summary>
    internal void RefreshLayout()
    {
        WorkbookSet?.UIManager?.NotifyInvalidate(Workbook, GrapeCity.Spreadsheet.UI.ActionCategory.Layout);
    }

    /// <summary>True when rows (or columns) can be moved from <paramref name="from"/> to <paramref name="to"/>: no array formula or merged block is cut.</summary>
    internal bool CanMoveRowsOrColumns(int from, int to, int count, bool rows)
    {
        int first = Math.Min(from, to), last = Math.Max(from, to) + count - 1;
        return rows
            ? !ContainMultiCellsArrayFormula(first, 0, last - first + 1, ColumnCount)
            : !ContainMultiCellsArrayFormula(0, first, RowCount, last - first + 1);
    }

    #endregion

    #region row heights

    /// <summary>Gives rows the heights their sort moved them with: row <paramref name="firstRow"/> + i takes the height row <paramref name="firstRow"/> + order[i] had.</summary>
    internal void ApplySortedRowHeights(int firstRow, int column, int column2, int[] order)
    {
        if (order == null)
            return;
        var layout = LayoutManager;
        var heights = new int[order.Length];
        var auto = new bool[order.Length];
        for (int i = 0; i < order.Length; i++)
        {
            heights[i] = layout.GetRowSize(firstRow + order[i]);
            auto[i] = layout.IsAutoRowHeight(firstRow + order[i]);
        }
        for (int i = 0; i < order.Length; i++)
        {
            if (auto[i])
                layout.SetAutoRowHeight(firstRow + i, heights[i]);
            else
                layout.SetRowHeight(firstRow + i, heights[i]);
        }
    }

    /// <summary>Gives the rows of the target block the automatic heights the source rows have.</summary>
    internal void CopyAutoRowHeights(CellRange source, CellRange target, bool move)
    {
        int[] heights = GetAutoHeights(source.Row, source.Row + source.RowCount - 1, true);
        SetAutoHeights(heights, target.Row);
    }

    /// <summary>Makes rows fit their contents (-1 for all rows) starting at <paramref name="height"/>.</summary>
    internal void SetAutoRowHeight(int row, int height)
    {
        var layout = LayoutManager;
        if (row < 0)
        {
            layout.DefaultRowHeight = height;
            return;
        }
        layout.SetAutoRowHeight(row, height);
    }

    /// <summary>Widens a size by the grid line drawn beside it.</summary>
    internal void AdjustSizeWithGridLineAndBorder(ref int size)
    {
        if (View.DisplayGridlines)
            size += 1;
    }

    /// <summary>The height of a row of the Normal style's font.</summary>
    internal int GetPreferredNormalFontHeight(bool includeMargins)
    {
        GrapeCity.Spreadsheet.Font font = Workbook != null ? Workbook.Styles.NormalStyle.Font : GrapeCity.Spreadsheet.Font.Empty;
        double points = font.Size > 0 ? font.Size : 11;
        int pixels = (int)Math.Ceiling(points * 96 / 72 * 1.25);
        return includeMargins ? pixels + 4 : pixels;
    }

    /// <summary>Paper size in pixels at <paramref name="dpi"/> of a paper kind (letter when unknown).</summary>
    internal GrapeCity.Drawing.Size GetPaperSize(GrapeCity.Spreadsheet.Printing.PaperSize paperSize, int dpi)
    {
        double width = 8.5, height = 11;
        switch ((int)paperSize)
        {
            case 5: width = 8.5; height = 14; break;
            case 8: width = 11.69; height = 16.54; break;
            case 9: width = 8.27; height = 11.69; break;
            case 11: width = 5.83; height = 8.27; break;
            case 13: width = 7.17; height = 10.12; break;
        }
        return new GrapeCity.Drawing.Size((int)Math.Round(width * dpi), (int)Math.Round(height * dpi));
    }

    #endregion

    #region parse formats

    /// <summary>The format string and provider values typed into a cell are read with.</summary>
    internal void GetParseFormat(int row, int column, out string formatString, out IFormatProvider provider)
    {
        Tuple<string, IFormatProvider> entry;
        if (parseFormats.TryGetValue(CellKey(row, column), out entry))
        {
            formatString = entry.Item1;
            provider = entry.Item2;
            return;
        }
        formatString = null;
        provider = null;
    }

    internal void SetParseFormat(int row, int column, string formatString, IFormatProvider provider)
    {
        if (formatString == null && provider == null)
            parseFormats.Remove(CellKey(row, column));
        else
            parseFormats[CellKey(row, column)] = Tuple.Create(formatString, provider);
    }

    #endregion

    #region data

    /// <summary>True when the sheet shows the rows of a data source it is bound to.</summary>
    internal bool IsBindingData()
    {
        DataBindingManager manager = DataManager as DataBindingManager;
        return manager != null && manager.DataSourceInternal != null;
    }

    /// <summary>Puts a value read from a file into a cell, as read: no events and no change of the cell's format.</summary>
    internal void ImportValue(int row, int column, object value)
    {
        SetValue(row, column, value, false, false);
    }

    #endregion

    #region shapes and filters

    /// <summary>Removes the shapes that lie wholly in a block of cells (cell notes stay).</summary>
    internal ActionResult<object> ClearShapes(int row, int column, int rowCount, int columnCount)
    {
        int row2 = row + rowCount - 1, column2 = column + columnCount - 1;
        foreach (GrapeCity.Spreadsheet.Drawing.Shape shape in Drawing.QueryObjects(row, column, row2, column2, true, false))
        {
            if (shape.StartAnchorPoint.Row >= row && shape.StartAnchorPoint.Column >= column
                && shape.EndAnchorPoint.Row <= row2 && shape.EndAnchorPoint.Column <= column2)
                Drawing.Remove(shape);
        }
        return ActionResult<object>.Succeeded(null);
    }

    /// <summary>Filters the rows again with the filter's settings (after the filter or its table changed).</summary>
    internal void UpdateAutoFilterState(AutoFilter filter)
    {
        if (filter != null)
            filter.ApplyFilter();
    }

    #endregion

    #region used area

    /// <summary>The block from the first cell to the last row and column holding a value or formula; Reference.Empty when none does.</summary>
    internal Reference GetNonEmptyArea()
    {
        IRange used = UsedRange;
        int row2 = used.Row + used.RowCount - 1, column2 = used.Column + used.ColumnCount - 1;
        if (row2 == 0 && column2 == 0 && GetValue(0, 0) == null && GetFormula(0, 0) == null)
            return Reference.Empty;
        return new Reference(0, 0, row2, column2);
    }

    #endregion
}
