using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The column and row parts of a table: its columns (names, calculated formulas, totals), its totals and header
    /// rows, the parts of its style it shows, its formats, and inserting, removing and moving its rows and columns.
    /// </summary>
    public partial class Table
    {
        private readonly List<TableColumn> columns = new List<TableColumn>();
        private int nextColumnId = 1;
        private Sort sort;
        private DifferentialFormat headerRowFormatting, dataRowFormatting, totalsRowFormatting, borderFormatting, headerRowBorderFormatting, totalsRowBorderFormatting;

        #region columns

        /// <summary>The index-th column of the table (0 for the first).</summary>
        public TableColumn this[int index]
        {
            get
            {
                SyncColumns();
                return columns[index];
            }
        }

        /// <summary>The columns of the table, first to last.</summary>
        public IList<TableColumn> TableColumns
        {
            get
            {
                SyncColumns();
                return columns.AsReadOnly();
            }
        }

        internal int IndexOfColumn(TableColumn column) => columns.IndexOf(column);

        /// <summary>Keeps one column object per column of <see cref="Location"/> (new ones named "ColumnN", new in the table).</summary>
        internal void SyncColumns()
        {
            int count = Math.Max(0, Location.ColumnCount);
            while (columns.Count > count) columns.RemoveAt(columns.Count - 1);
            while (columns.Count < count) columns.Add(NewColumn());
        }

        private TableColumn NewColumn()
        {
            int n = columns.Count + 1;
            string name;
            do name = "Column" + (n++).ToString(CultureInfo.InvariantCulture);
            while (columns.Exists(c => string.Equals(c.StoredName, name, StringComparison.OrdinalIgnoreCase)));
            return new TableColumn(this, nextColumnId++, name, true);
        }

        internal string GetColumnName(int index)
        {
            SyncColumns();
            if (ShowHeaders && sheet != null)
            {
                var v = sheet.GetValue(Location.Row, Location.Column + index);
                if (v != null) return Convert.ToString(v, CultureInfo.CurrentCulture);
            }
            return columns[index].StoredName;
        }

        /// <summary>
        /// A structured reference to the table as text ("Table1[@[A]:[B]]", "Table1[[#Headers],[A]]"): the parts <paramref name="specifiers"/> names,
        /// columns <paramref name="firstColumn"/>..<paramref name="lastColumn"/> (-1: all); the sheet and cell it is written in do not change it.
        /// </summary>
        public string CreateFormula(Worksheet worksheet, int row, int column, GrapeCity.CalcEngine.StructuredItemSpecifiers specifiers, int firstColumn, int lastColumn, bool useThisRow)
        {
            var parts = useThisRow || (specifiers & GrapeCity.CalcEngine.StructuredItemSpecifiers.ThisRow) != 0 && specifiers != GrapeCity.CalcEngine.StructuredItemSpecifiers.All
                ? GrapeCity.CalcEngine.StructuredItemSpecifiers.ThisRow : specifiers;
            string first = firstColumn >= 0 ? GetColumnName(firstColumn) : null;
            string last = firstColumn >= 0 && lastColumn > firstColumn ? GetColumnName(lastColumn) : null;
            return new GrapeCity.CalcEngine.StructuredReferenceExpression(Name, parts, first, last).ToString();
        }

        /// <summary>The index of the column of that name (case ignored), or -1.</summary>
        public int GetColumnIndex(string columnName) => Array.FindIndex(ColumnNames, n => string.Equals(n, columnName, StringComparison.OrdinalIgnoreCase));

        /// <summary>The lasting number of the column of that name, as text; null when there is none.</summary>
        public string GetColumnId(string columnName)
        {
            int index = GetColumnIndex(columnName);
            return index < 0 ? null : GetTableColumnId(index).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The cells a structured reference to the table names (see <see cref="GrapeCity.CalcEngine.IStructuredObject"/>), on its sheet.</summary>
        bool GrapeCity.CalcEngine.IStructuredObject.TryGetRange(GrapeCity.CalcEngine.StructuredItemSpecifiers specifiers, int firstColumn, int lastColumn, int row, out GrapeCity.CalcEngine.RangeReference range)
        {
            range = default(GrapeCity.CalcEngine.RangeReference);
            int c1 = firstColumn < 0 ? Location.Column : Location.Column + firstColumn, c2 = lastColumn < 0 ? Location.Column2 : Location.Column + lastColumn;
            int r1, r2;
            if (specifiers == GrapeCity.CalcEngine.StructuredItemSpecifiers.All) { r1 = Location.Row; r2 = Location.Row2; }
            else if ((specifiers & GrapeCity.CalcEngine.StructuredItemSpecifiers.ThisRow) != 0)
            {
                if (row < DataRow || row > DataRow2) return false;
                r1 = r2 = row;
            }
            else
            {
                bool headers = ShowHeaders && (specifiers & GrapeCity.CalcEngine.StructuredItemSpecifiers.Headers) != 0;
                bool totals = showTotals && (specifiers & GrapeCity.CalcEngine.StructuredItemSpecifiers.Totals) != 0;
                bool data = specifiers == GrapeCity.CalcEngine.StructuredItemSpecifiers.None || (specifiers & GrapeCity.CalcEngine.StructuredItemSpecifiers.Data) != 0;
                if (!headers && !data && !totals) return false;
                r1 = headers ? Location.Row : data ? DataRow : Location.Row2;
                r2 = totals ? Location.Row2 : data ? DataRow2 : Location.Row;
            }
            range = new GrapeCity.CalcEngine.RangeReference(r1, c1, r2, c2).WithSource(sheet);
            return sheet != null;
        }

        /// <summary>Renames a column (its header cell too while headers show).</summary>
        public void SetColumnName(int index, string name)
        {
            SyncColumns();
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("A table column needs a name.", nameof(name));
            columns[index].StoredName = name;
            columns[index].IsAutoNamed = false;
            if (ShowHeaders && sheet != null) sheet.SetValue(Location.Row, Location.Column + index, name);
            Invalidate();
        }

        /// <summary>True while the column keeps the "ColumnN" name it was given.</summary>
        public bool IsAutoGeneratedColumnName(int index)
        {
            SyncColumns();
            return columns[index].IsAutoNamed && string.Equals(GetColumnName(index), columns[index].StoredName, StringComparison.Ordinal);
        }

        /// <summary>The lasting number of the index-th column.</summary>
        public int GetTableColumnId(int index)
        {
            SyncColumns();
            return columns[index].Id;
        }

        public string GetColumnFormula(int index)
        {
            SyncColumns();
            return columns[index].Formula;
        }

        /// <summary>
        /// Makes the index-th column a calculated column: <paramref name="formula"/>, written for its first data row, is
        /// put in every data cell (relative references following each row). Null or empty stops the column being
        /// calculated (the cells keep what they hold). Cells holding their own values are overwritten only when
        /// <paramref name="overwriteValues"/>. False when the formula does not parse.
        /// </summary>
        public bool SetColumnFormula(int index, string formula, bool overwriteValues, bool notify)
        {
            SyncColumns();
            var column = columns[index];
            if (string.IsNullOrEmpty(formula))
            {
                column.Formula = null;
                return true;
            }
            if (sheet == null)
            {
                column.Formula = formula;
                return true;
            }
            int c = Location.Column + index;
            if (!sheet.Workbook.FormulaEngine.TryParse(formula, sheet, DataRow, c, out var expression)) return false;
            column.Formula = formula;
            for (int r = DataRow; r <= DataRow2; r++)
                if (overwriteValues || sheet.GetValue(r, c) == null || sheet.HasFormula(r, c))
                    sheet.SetExpression(r, c, expression);
            if (notify) sheet.WorkbookSet?.UIManager?.NotifyDataChanged(sheet, DataRow, c, DataRow2, c, ActionCategory.Formula);
            return true;
        }

        #endregion

        #region rows of the table

        /// <summary>The sheet row of the first data row.</summary>
        public int DataRow => Location.Row + (ShowHeaders ? 1 : 0);

        /// <summary>The sheet row of the last data row (the row above the totals row).</summary>
        public int DataRow2 => Math.Max(DataRow, Location.Row2 - (showTotals ? 1 : 0));

        /// <summary>The data rows of the table.</summary>
        public Reference DataBodyRange => new Reference(DataRow, Location.Column, DataRow2, Location.Column2);

        /// <summary>The sheet row of the header row, or -1 without headers.</summary>
        public int HeaderRowIndex => ShowHeaders ? Location.Row : -1;

        /// <summary>The sheet row of the totals row, or -1 without totals.</summary>
        public int TotalsRowIndex => showTotals ? Location.Row2 : -1;

        /// <summary>
        /// Whether the table has a totals row below its data: turning it on adds a row (a "Total" label in the first
        /// column and, in the last column, the sum of its numbers or the count of its values); turning it off takes
        /// the row away and empties its cells.
        /// </summary>
        public bool ShowTotals
        {
            get => showTotals;
            set
            {
                if (value == showTotals) return;
                if (sheet == null) { showTotals = value; return; }
                SyncColumns();
                if (value)
                {
                    int row = Location.Row2 + 1;
                    if (row >= sheet.RowCount) throw new InvalidOperationException("The totals row would run past the end of the sheet.");
                    Location = new Reference(Location.Row, Location.Column, row, Location.Column2);
                    showTotals = true;
                    bool anyTotal = false;
                    foreach (var c in columns) if (c.TotalsRowFunction != TotalsCalculation.Automatic || c.TotalsRowLabel != null || c.TotalsRowFormula != null) anyTotal = true;
                    if (!anyTotal)
                    {
                        columns[0].TotalsRowLabel = "Total";
                        columns[0].TotalsRowFunction = TotalsCalculation.None;
                        if (columns.Count > 1)
                            columns[columns.Count - 1].TotalsRowFunction = ColumnHasNumbers(columns.Count - 1) ? TotalsCalculation.Sum : TotalsCalculation.Count;
                    }
                    WriteTotalsRow();
                }
                else
                {
                    sheet.Clear(Location.Row2, Location.Column, 1, Location.ColumnCount, ManipulationOptions.Data);
                    Location = new Reference(Location.Row, Location.Column, Location.Row2 - 1, Location.Column2);
                    showTotals = false;
                }
                if (AutoFilter != null) AutoFilter.Range = ShowHeaders ? new Reference(Location.Row, Location.Column, DataRow2, Location.Column2) : DataBodyRange;
                Invalidate();
            }
        }

        /// <summary>Adds or takes away the totals row; a failure (no room below the table) is given back, not thrown.</summary>
        public ActionResult<Table> ToggleTotals() => Toggle(() => ShowTotals = !ShowTotals);

        /// <summary>Shows or hides the header row (as <see cref="ToggleHeadersCore"/>); a failure is given back, not thrown.</summary>
        public ActionResult<Table> ToggleHeaders() => Toggle(ToggleHeadersCore);

        private ActionResult<Table> Toggle(Action change)
        {
            try
            {
                change();
                return ActionResult<Table>.Succeeded(this);
            }
            catch (InvalidOperationException ex)
            {
                return Fail(ex.Message);
            }
        }

        /// <summary>
        /// Shows or hides the header row: hiding empties it (the filter goes) and the table starts one row lower; showing
        /// moves the table's cells (and those below, in its columns) one row down for the headers and gives it its filter.
        /// </summary>
        private void ToggleHeadersCore()
        {
            SyncColumns();
            if (ShowHeaders)
            {
                for (int j = 0; j < columns.Count; j++) columns[j].StoredName = GetColumnName(j);
                AutoFilter?.Delete();
                sheet?.Clear(Location.Row, Location.Column, 1, Location.ColumnCount, ManipulationOptions.Data);
                showHeaders = false;
                ShowAutoFilter = false;
                if (Location.Row < Location.Row2) Location = new Reference(Location.Row + 1, Location.Column, Location.Row2, Location.Column2);
            }
            else
            {
                // The shift takes the table down with its cells; it then spans the new header row too.
                var l = Location;
                if (sheet != null) InsertHeaderRow(sheet, l.Row, l.Column, l.Column2);
                Location = new Reference(l.Row, l.Column, l.Row2 + 1, l.Column2);
                showHeaders = ShowAutoFilter = true;
                if (sheet != null)
                {
                    for (int j = 0; j < columns.Count; j++) sheet.SetValue(Location.Row, Location.Column + j, columns[j].StoredName);
                    AutoFilter = AutoFilter ?? CreateAutoFilterInternal();
                }
            }
            Invalidate();
        }

        /// <summary>
        /// Makes room for a header row at <paramref name="row"/>: the cells of columns <paramref name="column"/>..<paramref name="column2"/>
        /// from that row down move one row down (none may fall off the sheet).
        /// </summary>
        internal static void InsertHeaderRow(Worksheet sheet, int row, int column, int column2)
        {
            sheet.GetUsedBounds(out int lastRow, out _);
            if (Math.Max(lastRow, row) + 1 >= sheet.RowCount) throw new InvalidOperationException("There is no room below the data to move it down for the table's headers.");
            sheet.ShiftCells(new Reference(row, column, row, column2), true, false);
        }

        private bool ColumnHasNumbers(int index)
        {
            for (int r = DataRow; r <= DataRow2; r++)
                if (CalcEngine.CellValue.Normalize(sheet.GetValue(r, Location.Column + index)) is double) return true;
            return false;
        }

        /// <summary>What the index-th totals cell computes; Automatic when nothing was set.</summary>
        public TotalsCalculation GetTotalsRowFunction(int index)
        {
            SyncColumns();
            return columns[index].TotalsRowFunction;
        }

        public string GetTotalsRowFormula(int index)
        {
            SyncColumns();
            return columns[index].TotalsRowFormula;
        }

        /// <summary>Gives the index-th totals cell a formula of its own (null or empty: nothing). False when it does not parse.</summary>
        public bool SetTotalsRowFormula(int index, string formula)
        {
            SyncColumns();
            var column = columns[index];
            if (!string.IsNullOrEmpty(formula) && sheet != null && !sheet.Workbook.FormulaEngine.TryParse(formula, sheet, Math.Max(0, Location.Row2), Location.Column + index, out _))
                return false;
            column.TotalsRowFormula = string.IsNullOrEmpty(formula) ? null : formula;
            column.TotalsRowLabel = null;
            column.TotalsRowFunction = column.TotalsRowFormula == null ? TotalsCalculation.Automatic : TotalsCalculation.None;
            WriteTotalsCell(index);
            return true;
        }

        /// <summary>Makes the index-th totals cell compute <paramref name="calculation"/> over the column's data (SUBTOTAL, so hidden rows are left out).</summary>
        public bool SetTotalsRowFormula(int index, TotalsCalculation calculation)
        {
            SyncColumns();
            var column = columns[index];
            column.TotalsRowFunction = calculation;
            column.TotalsRowLabel = null;
            column.TotalsRowFormula = null;
            WriteTotalsCell(index);
            return true;
        }

        /// <summary>Puts a text in the index-th totals cell (null or empty: nothing).</summary>
        public void SetTotalsRowLabel(int index, string label)
        {
            SyncColumns();
            var column = columns[index];
            column.TotalsRowLabel = string.IsNullOrEmpty(label) ? null : label;
            column.TotalsRowFormula = null;
            column.TotalsRowFunction = column.TotalsRowLabel == null ? TotalsCalculation.Automatic : TotalsCalculation.None;
            WriteTotalsCell(index);
        }

        /// <summary>The SUBTOTAL function number of a totals calculation (the 100s leave hidden rows out), or 0.</summary>
        internal static int SubtotalNumber(TotalsCalculation calculation)
        {
            switch (calculation)
            {
                case TotalsCalculation.Average: return 101;
                case TotalsCalculation.CountNums: return 102;
                case TotalsCalculation.Count: return 103;
                case TotalsCalculation.Maximum: return 104;
                case TotalsCalculation.Minimum: return 105;
                case TotalsCalculation.StandardDeviation: return 107;
                case TotalsCalculation.Sum: return 109;
                case TotalsCalculation.Variance: return 110;
                default: return 0;
            }
        }

        private void WriteTotalsRow()
        {
            for (int j = 0; j < columns.Count; j++) WriteTotalsCell(j);
        }

        private void WriteTotalsCell(int index)
        {
            if (!showTotals || sheet == null) return;
            var column = columns[index];
            int row = Location.Row2, c = Location.Column + index;
            int number = SubtotalNumber(column.TotalsRowFunction);
            if (number != 0)
            {
                string range = CellName(DataRow, c) + ":" + CellName(DataRow2, c);
                sheet.SetFormula(row, c, "=SUBTOTAL(" + number.ToString(CultureInfo.InvariantCulture) + "," + range + ")");
            }
            else if (column.TotalsRowFormula != null) sheet.SetFormula(row, c, column.TotalsRowFormula);
            else sheet.SetValue(row, c, column.TotalsRowLabel);
        }

        private static string CellName(int row, int column)
        {
            string letters = string.Empty;
            for (int n = column + 1; n > 0; n = (n - 1) / 26) letters = (char)('A' + (n - 1) % 26) + letters;
            return letters + (row + 1).ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        #region style

        /// <summary>Which optional parts of the table style show (row and column stripes, first and last column).</summary>
        public TableStyleSettings TableStyleSetting { get; set; } = TableStyleSettings.IsRowEnabled;

        public bool ShowTableStyleRowStripes
        {
            get => (TableStyleSetting & TableStyleSettings.IsRowEnabled) != 0;
            set => TableStyleSetting = value ? TableStyleSetting | TableStyleSettings.IsRowEnabled : TableStyleSetting & ~TableStyleSettings.IsRowEnabled;
        }

        public bool ShowTableStyleColumnStripes
        {
            get => (TableStyleSetting & TableStyleSettings.IsColumnEnabled) != 0;
            set => TableStyleSetting = value ? TableStyleSetting | TableStyleSettings.IsColumnEnabled : TableStyleSetting & ~TableStyleSettings.IsColumnEnabled;
        }

        public bool ShowTableStyleFirstColumn
        {
            get => (TableStyleSetting & TableStyleSettings.IsFirstColumnFormatted) != 0;
            set => TableStyleSetting = value ? TableStyleSetting | TableStyleSettings.IsFirstColumnFormatted : TableStyleSetting & ~TableStyleSettings.IsFirstColumnFormatted;
        }

        public bool ShowTableStyleLastColumn
        {
            get => (TableStyleSetting & TableStyleSettings.IsLastColumnFormatted) != 0;
            set => TableStyleSetting = value ? TableStyleSetting | TableStyleSettings.IsLastColumnFormatted : TableStyleSetting & ~TableStyleSettings.IsLastColumnFormatted;
        }

        /// <summary>Gives the table the workbook's table style of that name (null or empty: none).</summary>
        public void ApplyTableStyle(string name)
        {
            ApplyTableStyle(string.IsNullOrEmpty(name) ? null : sheet?.Workbook?.TableStyles[name]);
        }

        public void ApplyTableStyle(ITableStyle style)
        {
            TableStyle = style;
            Invalidate();
        }

        public DifferentialFormat HeaderRowFormatting => headerRowFormatting ?? (headerRowFormatting = new DifferentialFormat());

        public DifferentialFormat DataRowFormatting => dataRowFormatting ?? (dataRowFormatting = new DifferentialFormat());

        public DifferentialFormat TotalsRowFormatting => totalsRowFormatting ?? (totalsRowFormatting = new DifferentialFormat());

        /// <summary>The border around the whole table.</summary>
        public DifferentialFormat BorderFormatting => borderFormatting ?? (borderFormatting = new DifferentialFormat());

        public DifferentialFormat HeaderRowBorderFormatting => headerRowBorderFormatting ?? (headerRowBorderFormatting = new DifferentialFormat());

        public DifferentialFormat TotalsRowBorderFormatting => totalsRowBorderFormatting ?? (totalsRowBorderFormatting = new DifferentialFormat());

        public void SetHeaderRowStyle(int index, string styleName) { SyncColumns(); columns[index].HeaderRowStyle = styleName; Invalidate(); }

        public void SetDataRowStyle(int index, string styleName) { SyncColumns(); columns[index].DataRowStyle = styleName; Invalidate(); }

        public void SetTotalsRowStyle(int index, string styleName) { SyncColumns(); columns[index].TotalsRowStyle = styleName; Invalidate(); }

        #endregion

        #region other state

        /// <summary>Whether the header cells show filter buttons.</summary>
        public bool ShowAutoFilterDropDown { get; set; } = true;

        /// <summary>Whether rows may be added to a bound table by typing below it.</summary>
        public bool DataAllowAddNew { get; set; } = true;

        /// <summary>True when the active cell of the sheet is in the table.</summary>
        public bool Active => sheet != null && Location.Contains(sheet.View.ActiveRow, sheet.View.ActiveColumn);

        /// <summary>The table as its interface.</summary>
        public ITable Value => this;

        /// <summary>True when the table is filled from a data source.</summary>
        public bool IsBinding() => dataSource != null;

        public Worksheet GetWorksheet() => sheet;

        /// <summary>The sort of the table's data rows (its range follows the table).</summary>
        public Sort Sort
        {
            get
            {
                if (sort == null) sort = new Sort(sheet, this);
                sort.Range = DataBodyRange;
                return sort;
            }
        }

        private void Invalidate() => sheet?.Workbook?.Invalidate();

        /// <summary>The table's own settings and columns, to put back with <see cref="RestoreState"/>.</summary>
        internal object SaveState() => new object[]
        {
            Location, ShowHeaders, showTotals, TableStyleSetting, TableStyle, ShowAutoFilter, ShowAutoFilterDropDown, Name, new List<TableColumn>(columns),
        };

        internal void RestoreState(object saved)
        {
            if (!(saved is object[] s)) return;
            Location = (Reference)s[0];
            showHeaders = (bool)s[1];
            showTotals = (bool)s[2];
            TableStyleSetting = (TableStyleSettings)s[3];
            TableStyle = (ITableStyle)s[4];
            ShowAutoFilter = (bool)s[5];
            ShowAutoFilterDropDown = (bool)s[6];
            Name = (string)s[7];
            columns.Clear();
            columns.AddRange((List<TableColumn>)s[8]);
            if (sheet != null && ShowHeaders && ShowAutoFilter) AutoFilter = AutoFilter ?? CreateAutoFilterInternal();
            if (AutoFilter != null) AutoFilter.Range = new Reference(Location.Row, Location.Column, DataRow2, Location.Column2);
            Invalidate();
        }

        #endregion

        #region inserting, removing and moving rows and columns

        private ActionResult<Table> Fail(string details, Type exception = null)
            => ActionResult<Table>.Failed(this, ActionCategory.Layout, Location, details, exception ?? typeof(InvalidOperationException));

        /// <summary>
        /// Inserts <paramref name="count"/> data rows before data row <paramref name="row"/> (0 = the first data row;
        /// the data row count appends): the cells of the table's columns below move down.
        /// </summary>
        public ActionResult<Table> InsertRows(int row, int count)
        {
            if (sheet == null) return Fail("The table is not on a sheet.");
            int dataRows = DataRow2 - DataRow + 1;
            if (row < 0 || row > dataRows || count <= 0) return Fail("The row is outside the table.", typeof(ArgumentOutOfRangeException));
            sheet.GetUsedBounds(out int lastRow, out _);
            int from = DataRow + row;
            int bottom = Math.Max(lastRow, Location.Row2);
            if (bottom + count >= sheet.RowCount) return Fail("The rows would run past the end of the sheet.", typeof(ArgumentOutOfRangeException));
            if (bottom >= from)
                sheet.Move(from, Location.Column, from + count, Location.Column, bottom - from + 1, Location.ColumnCount, ManipulationOptions.All);
            Location = new Reference(Location.Row, Location.Column, Location.Row2 + count, Location.Column2);
            RefillCalculatedColumns(from, from + count - 1);
            if (showTotals) WriteTotalsRow();
            Invalidate();
            return ActionResult<Table>.Succeeded(this);
        }

        /// <summary>Removes <paramref name="count"/> data rows from data row <paramref name="row"/>: the cells of the table's columns below move up.</summary>
        public ActionResult<Table> RemoveRows(int row, int count)
        {
            if (sheet == null) return Fail("The table is not on a sheet.");
            int dataRows = DataRow2 - DataRow + 1;
            if (row < 0 || count <= 0 || row + count > dataRows) return Fail("The rows are outside the table.", typeof(ArgumentOutOfRangeException));
            if (count == dataRows) return Fail("A table keeps at least one data row.");
            sheet.GetUsedBounds(out int lastRow, out _);
            int from = DataRow + row;
            int bottom = Math.Max(lastRow, Location.Row2);
            sheet.Clear(from, Location.Column, count, Location.ColumnCount, ManipulationOptions.All);
            if (bottom >= from + count)
                sheet.Move(from + count, Location.Column, from, Location.Column, bottom - from - count + 1, Location.ColumnCount, ManipulationOptions.All);
            Location = new Reference(Location.Row, Location.Column, Location.Row2 - count, Location.Column2);
            if (showTotals) WriteTotalsRow();
            Invalidate();
            return ActionResult<Table>.Succeeded(this);
        }

        /// <summary>
        /// Inserts <paramref name="count"/> columns before table column <paramref name="column"/> (the column count
        /// appends): the cells of the table's rows to the right move right; the new columns get new "ColumnN" names.
        /// </summary>
        public ActionResult<Table> InsertColumns(int column, int count)
        {
            if (sheet == null) return Fail("The table is not on a sheet.");
            SyncColumns();
            if (column < 0 || column > columns.Count || count <= 0) return Fail("The column is outside the table.", typeof(ArgumentOutOfRangeException));
            sheet.GetUsedBounds(out _, out int lastColumn);
            int from = Location.Column + column;
            int right = Math.Max(lastColumn, Location.Column2);
            if (right + count >= sheet.ColumnCount) return Fail("The columns would run past the end of the sheet.", typeof(ArgumentOutOfRangeException));
            if (right >= from)
                sheet.Move(Location.Row, from, Location.Row, from + count, Location.RowCount, right - from + 1, ManipulationOptions.All);
            for (int i = 0; i < count; i++) columns.Insert(column + i, NewColumn());
            Location = new Reference(Location.Row, Location.Column, Location.Row2, Location.Column2 + count);
            if (ShowHeaders)
                for (int i = 0; i < count; i++) sheet.SetValue(Location.Row, from + i, columns[column + i].StoredName);
            if (AutoFilter != null) AutoFilter.Range = new Reference(Location.Row, Location.Column, DataRow2, Location.Column2);
            Invalidate();
            return ActionResult<Table>.Succeeded(this);
        }

        /// <summary>Removes <paramref name="count"/> columns from table column <paramref name="column"/>: the cells of the table's rows to the right move left.</summary>
        public ActionResult<Table> RemoveColumns(int column, int count)
        {
            if (sheet == null) return Fail("The table is not on a sheet.");
            SyncColumns();
            if (column < 0 || count <= 0 || column + count > columns.Count) return Fail("The columns are outside the table.", typeof(ArgumentOutOfRangeException));
            if (count == columns.Count) return Fail("A table keeps at least one column.");
            sheet.GetUsedBounds(out _, out int lastColumn);
            int from = Location.Column + column;
            int right = Math.Max(lastColumn, Location.Column2);
            sheet.Clear(Location.Row, from, Location.RowCount, count, ManipulationOptions.All);
            if (right >= from + count)
                sheet.Move(Location.Row, from + count, Location.Row, from, Location.RowCount, right - from - count + 1, ManipulationOptions.All);
            columns.RemoveRange(column, count);
            Location = new Reference(Location.Row, Location.Column, Location.Row2, Location.Column2 - count);
            if (AutoFilter != null) AutoFilter.Range = new Reference(Location.Row, Location.Column, DataRow2, Location.Column2);
            Invalidate();
            return ActionResult<Table>.Succeeded(this);
        }

        /// <summary>
        /// Moves <paramref name="count"/> data rows from data row <paramref name="from"/> to just after data row
        /// <paramref name="to"/> (-1: before the first), the other rows closing up.
        /// </summary>
        public ActionResult<Table> MoveRows(int from, int to, int count)
        {
            if (sheet == null) return Fail("The table is not on a sheet.");
            int dataRows = DataRow2 - DataRow + 1;
            if (from < 0 || count <= 0 || from + count > dataRows || to < -1 || to >= dataRows) return Fail("The rows are outside the table.", typeof(ArgumentOutOfRangeException));
            var order = Reorder(dataRows, from, to, count);
            if (order == null) return ActionResult<Table>.Succeeded(this);
            Rearrange(true, DataRow, order);
            Invalidate();
            return ActionResult<Table>.Succeeded(this);
        }

        /// <summary>Moves <paramref name="count"/> columns from table column <paramref name="from"/> to just after column <paramref name="to"/> (-1: first).</summary>
        public ActionResult<Table> MoveColumns(int from, int to, int count)
        {
            if (sheet == null) return Fail("The table is not on a sheet.");
            SyncColumns();
            if (from < 0 || count <= 0 || from + count > columns.Count || to < -1 || to >= columns.Count) return Fail("The columns are outside the table.", typeof(ArgumentOutOfRangeException));
            var order = Reorder(columns.Count, from, to, count);
            if (order == null) return ActionResult<Table>.Succeeded(this);
            Rearrange(false, Location.Column, order);
            var old = new List<TableColumn>(columns);
            for (int i = 0; i < order.Length; i++) columns[i] = old[order[i]];
            Invalidate();
            return ActionResult<Table>.Succeeded(this);
        }

        /// <summary>The new order (old index at each new place) of moving a block after item <paramref name="to"/>, or null when nothing moves.</summary>
        private static int[] Reorder(int length, int from, int to, int count)
        {
            if (to >= from - 1 && to < from + count) return null;
            var rest = new List<int>();
            for (int i = 0; i < length; i++) if (i < from || i >= from + count) rest.Add(i);
            int at = to < 0 ? 0 : rest.IndexOf(to) + 1;
            var block = new List<int>();
            for (int i = from; i < from + count; i++) block.Add(i);
            rest.InsertRange(at, block);
            return rest.ToArray();
        }

        /// <summary>Rewrites the table's rows (or columns) starting at <paramref name="first"/> in the order given.</summary>
        private void Rearrange(bool rows, int first, int[] order)
        {
            var saved = new Worksheet(sheet.Workbook, "~table") { RowCount = sheet.RowCount, ColumnCount = sheet.ColumnCount };
            int span = rows ? Location.ColumnCount : Location.RowCount;
            if (rows)
            {
                sheet.Copy(first, Location.Column, 0, 0, order.Length, span, ManipulationParts.Reordered, saved);
                for (int i = 0; i < order.Length; i++)
                    if (order[i] != i) saved.Copy(order[i], 0, first + i, Location.Column, 1, span, ManipulationParts.Reordered, sheet);
            }
            else
            {
                sheet.Copy(Location.Row, first, 0, 0, span, order.Length, ManipulationParts.Reordered, saved);
                for (int i = 0; i < order.Length; i++)
                    if (order[i] != i) saved.Copy(0, order[i], Location.Row, first + i, span, 1, ManipulationParts.Reordered, sheet);
            }
        }

        private void RefillCalculatedColumns(int row, int row2)
        {
            for (int j = 0; j < columns.Count; j++)
            {
                var formula = columns[j].Formula;
                if (formula == null) continue;
                int c = Location.Column + j;
                if (sheet.Workbook.FormulaEngine.TryParse(formula, sheet, DataRow, c, out var expression))
                    for (int r = row; r <= row2; r++) sheet.SetExpression(r, c, expression);
            }
        }

        #endregion
    }
}
