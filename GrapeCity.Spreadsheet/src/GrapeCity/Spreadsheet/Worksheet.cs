using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A worksheet: cells holding values, formulas and styles. A formula's value is computed when read and kept
    /// until anything in the workbook changes.
    /// </summary>
    public partial class Worksheet : WorksheetBase, IWorksheet, IReferenceSource, IPivotDataSource, IStructuredReferenceSource
    {
        private readonly Dictionary<long, CellData> cells = new Dictionary<long, CellData>();
        private string name;

        public Worksheet(Workbook workbook, string name)
            : base(name)
        {
            Workbook = workbook;
            this.name = name;
            Names = new Names(workbook, this);
            var factory = workbook?.WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance;
            Tables = factory.GetTables(this);
            View = new WorksheetView(this);
            LayoutManager = factory.CreateLayoutManager(this);
            Behaviors = workbook?.WorkbookSet?.DefaultBehaviors ?? Behaviors.None;
        }

        /// <summary>A header or footer area of <paramref name="owner"/> (a sheet not in the workbook's sheets).</summary>
        protected Worksheet(Worksheet owner, WorksheetSubType type)
            : this(owner.Workbook, owner.Name + "#" + type)
        {
            SubType = type;
            Owner = owner;
        }

        public Workbook Workbook { get; }

        private WorksheetStyles styles;

        /// <summary>The styles the sheet keeps for itself (alternating row styles).</summary>
        public WorksheetStyles Styles => styles ?? (styles = new WorksheetStyles(this));

        IWorksheetStyles IWorksheet.Styles => Styles;

        public WorkbookSet WorkbookSet => Workbook?.WorkbookSet;

        public override string Name
        {
            get => name;
            set
            {
                if (string.IsNullOrEmpty(value)) throw new ArgumentNullException(nameof(value));
                var other = Workbook?.FindSheet(value);
                if (other != null && other != this) throw new ArgumentException("A sheet named '" + value + "' already exists.", nameof(value));
                name = value;
                Workbook?.Invalidate();
            }
        }

        public Names Names { get; }

        public Tables Tables { get; }

        private FormatConditions formatConditions;

        /// <summary>The conditional formats of this sheet.</summary>
        public FormatConditions FormatConditions => formatConditions ?? (formatConditions = (WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance).GetFormatConditions(this));

        public bool AutoFilterMode { get; set; }

        private static long Key(int row, int column) => ((long)row << 20) | (uint)column;

        /// <summary>The stored cells of a block (a copy of the list, so the cells may change while it is read).</summary>
        internal List<KeyValuePair<(int r, int c), CellData>> CellsIn(int row, int column, int rowCount, int columnCount)
        {
            var list = new List<KeyValuePair<(int r, int c), CellData>>();
            if (rowCount <= 0 || columnCount <= 0) return list;
            if ((long)rowCount * columnCount < cells.Count)
            {
                for (int r = row; r < row + rowCount; r++)
                    for (int c = column; c < column + columnCount; c++)
                        if (cells.TryGetValue(Key(r, c), out var d)) list.Add(new KeyValuePair<(int r, int c), CellData>((r, c), d));
                return list;
            }
            foreach (var kv in cells)
            {
                int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                if (r >= row && r < row + rowCount && c >= column && c < column + columnCount)
                    list.Add(new KeyValuePair<(int r, int c), CellData>((r, c), kv.Value));
            }
            list.Sort((a, b) => a.Key.r != b.Key.r ? a.Key.r.CompareTo(b.Key.r) : a.Key.c.CompareTo(b.Key.c));
            return list;
        }

        private CellData Find(int row, int column)
        {
            cells.TryGetValue(Key(row, column), out var c);
            return c;
        }

        private CellData Get(int row, int column)
        {
            CheckCell(row, column);
            long k = Key(row, column);
            if (!cells.TryGetValue(k, out var c))
                cells[k] = c = new CellData();
            return c;
        }

        private void CheckCell(int row, int column)
        {
            if (row < 0 || row >= RowCount) throw new ArgumentOutOfRangeException(nameof(row));
            if (column < 0 || column >= ColumnCount) throw new ArgumentOutOfRangeException(nameof(column));
        }

        private void Changed() => Workbook?.Invalidate();

        #region values and formulas

        /// <summary>The value of a cell: the value set, or the computed result of its formula; null when empty.</summary>
        public override object GetValue(int row, int column)
        {
            var c = Find(row, column);
            if (c == null) return null;
            if (c.InArray) return ArrayElement(c, row, column);
            if (c.Formula == null) return c.Value;
            return Compute(c, row, column, false);
        }

        /// <summary>Sets a value (clearing the cell's formula unless the set keeps formulas); object[,] fills a block from this cell.</summary>
        public void SetValue(int row, int column, object value)
        {
            if (value is object[,] block)
            {
                for (int i = 0; i < block.GetLength(0); i++)
                    for (int j = 0; j < block.GetLength(1); j++)
                        SetCellValue(row + i, column + j, block[i, j]);
            }
            else
                SetCellValue(row, column, value);
            Changed();
        }

        private void SetCellValue(int row, int column, object value)
        {
            if (value == null)
            {
                var existing = Find(row, column);
                if (existing == null) return;
                existing.Value = null;
                existing.Formula = null;
                Trim(row, column, existing);
                return;
            }
            var c = Get(row, column);
            c.Value = value;
            bool keep = WorkbookSet != null && (WorkbookSet.DefaultBehaviors & Behaviors.KeepFormulaOnSetValue) != 0;
            if (!keep) c.Formula = null;
            else if (c.Formula != null) { c.Computed = CellValue.Normalize(value); c.ComputedVersion = Workbook.Version + 1; }
        }

        private void Trim(int row, int column, CellData c)
        {
            if (c.IsEmpty) cells.Remove(Key(row, column));
        }

        /// <summary>The formula of a cell as "=..." in the workbook's reference style, or null when it has none.</summary>
        public string GetFormula(int row, int column)
        {
            var c = Find(row, column);
            if (c?.Formula == null) return null;
            return "=" + Workbook.FormulaEngine.Unparse(c.Formula, this, row, column);
        }

        /// <summary>Sets a formula (with or without '='); null or empty clears it. Throws FormatException for bad syntax.</summary>
        public void SetFormula(int row, int column, string formula)
        {
            if (string.IsNullOrEmpty(formula))
            {
                var existing = Find(row, column);
                if (existing != null) { existing.Formula = null; Trim(row, column, existing); }
                Changed();
                return;
            }
            var expr = Workbook.FormulaEngine.Parse(formula, this, row, column);
            SetExpression(row, column, expr);
        }

        public override Expression GetExpression(int row, int column) => Find(row, column)?.Formula;

        public override object GetUnspilledValue(int row, int column) => IsSpilledCell(row, column) ? null : GetValue(row, column);

        public void SetExpression(int row, int column, Expression expression)
        {
            var c = Get(row, column);
            c.Formula = expression;
            c.Value = null;
            c.ComputedVersion = -1;
            if (expression == null) Trim(row, column, c);
            Changed();
        }

        public bool HasFormula(int row, int column) => Find(row, column)?.Formula != null;

        private object Compute(CellData c, int row, int column, bool asArray)
        {
            int version = Workbook.Version;
            if (c.ComputedVersion >= version) return asArray || !(c.Computed is object[,] a0) ? c.Computed : a0[0, 0];
            if (c.Evaluating)
                return c.ComputedVersion >= 0 ? c.Computed : 0.0; // a circular reference reads the last value (0 at first)
            c.Evaluating = true;
            try
            {
                c.Computed = Workbook.FormulaEngine.Evaluate(c.Formula, this, row, column, false, c.InArray);
                c.ComputedVersion = version;
            }
            finally
            {
                c.Evaluating = false;
            }
            return asArray || !(c.Computed is object[,] a) ? c.Computed : (a.Length > 0 ? a[0, 0] : null);
        }

        /// <summary>Computes every formula of this sheet now.</summary>
        public void Calculate() => Workbook.Calculate();

        internal void CalculateAll()
        {
            foreach (var kv in cells.ToList())
                if (kv.Value.Formula != null)
                    Compute(kv.Value, (int)(kv.Key >> 20), (int)(kv.Key & 0xFFFFF), kv.Value.InArray);
        }

        #endregion

        #region styles

        private readonly Dictionary<int, StyleFormat> rowStyles = new Dictionary<int, StyleFormat>();
        private readonly Dictionary<int, StyleFormat> columnStyles = new Dictionary<int, StyleFormat>();

        /// <summary>
        /// The style of a cell: its own only, or (<paramref name="composite"/>) combined with its row, its column, the
        /// layers the host put under the cells, and the Normal style.
        /// </summary>
        public StyleFormat GetStyleFormat(int row, int column, bool composite)
        {
            var c = Find(row, column);
            var f = c != null && c.HasStyle ? c.Style : StyleFormat.Empty;
            if (!composite) return f;
            if (rowStyles.TryGetValue(row, out var rs)) f.Merge(rs, false);
            if (columnStyles.TryGetValue(column, out var cs)) f.Merge(cs, false);
            styles?.ComposeRow(row, ref f);
            styles?.ComposeColumn(column, ref f);
            Workbook.Styles.ComposeLayers(this, row, column, ref f);
            f.Merge(Workbook.Styles.NormalStyle, false);
            return f;
        }

        /// <summary>The style a row has as a whole, or empty.</summary>
        public StyleFormat GetRowStyleFormat(int row) => rowStyles.TryGetValue(row, out var f) ? f : StyleFormat.Empty;

        /// <summary>The style a column has as a whole, or empty.</summary>
        public StyleFormat GetColumnStyleFormat(int column) => columnStyles.TryGetValue(column, out var f) ? f : StyleFormat.Empty;

        /// <summary>Gives the cells of a block <paramref name="format"/> as their own style (whole rows or columns keep it as row or column style).</summary>
        public void SetStyleFormat(int row, int column, int rowCount, int columnCount, StyleFormat format)
        {
            ModifyStyle(row, column, rowCount, columnCount, (ref StyleFormat f) => f = format);
        }

        /// <summary>Changes the own style of every cell of a block; whole rows and columns change their row or column style.</summary>
        internal void ModifyStyle(int row, int column, int rowCount, int columnCount, StyleModifier modifier)
        {
            if (rowCount <= 0 || columnCount <= 0) return;
            bool wholeRows = column == 0 && columnCount >= ColumnCount;
            bool wholeColumns = row == 0 && rowCount >= RowCount;
            if (wholeRows || wholeColumns)
            {
                if (wholeRows && !wholeColumns)
                    for (int r = row; r < row + rowCount; r++) rowStyles[r] = Apply(GetRowStyleFormat(r), modifier);
                else if (wholeColumns && !wholeRows)
                    for (int c = column; c < column + columnCount; c++) columnStyles[c] = Apply(GetColumnStyleFormat(c), modifier);
                else
                {
                    Workbook.Styles.SetNamed("Normal", Apply(Workbook.Styles.NormalStyle, modifier));
                    foreach (var k in new List<int>(rowStyles.Keys)) rowStyles[k] = Apply(rowStyles[k], modifier);
                    foreach (var k in new List<int>(columnStyles.Keys)) columnStyles[k] = Apply(columnStyles[k], modifier);
                }
                // Cells that have a style of their own inside the block change too.
                foreach (var kv in cells.ToList())
                {
                    int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                    if (r >= row && r < row + rowCount && c >= column && c < column + columnCount && kv.Value.HasStyle)
                        kv.Value.Style = Apply(kv.Value.Style, modifier);
                }
                Changed();
                return;
            }
            for (int r = row; r < row + rowCount; r++)
                for (int c = column; c < column + columnCount; c++)
                {
                    var cell = Get(r, c);
                    var f = cell.HasStyle ? cell.Style : StyleFormat.Empty;
                    if (!cell.HasStyle)
                    {
                        // A new own style starts from the row or column style, so it keeps what they gave the cell.
                        if (rowStyles.TryGetValue(r, out var rs)) f.Merge(rs, false);
                        if (columnStyles.TryGetValue(c, out var cs)) f.Merge(cs, false);
                    }
                    modifier(ref f);
                    cell.Style = f;
                    cell.HasStyle = !f.IsEmpty();
                    Trim(r, c, cell);
                }
            Changed();
        }

        private static StyleFormat Apply(StyleFormat f, StyleModifier modifier)
        {
            modifier(ref f);
            return f;
        }

        /// <summary>Removes the own styles of a block.</summary>
        internal void ClearStyle(int row, int column, int rowCount, int columnCount)
        {
            foreach (var kv in cells.ToList())
            {
                int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                if (r >= row && r < row + rowCount && c >= column && c < column + columnCount && kv.Value.HasStyle)
                {
                    kv.Value.HasStyle = false;
                    kv.Value.Style = StyleFormat.Empty;
                    Trim(r, c, kv.Value);
                }
            }
            if (column == 0 && columnCount >= ColumnCount)
                for (int r = row; r < row + rowCount; r++) rowStyles.Remove(r);
            if (row == 0 && rowCount >= RowCount)
                for (int c = column; c < column + columnCount; c++) columnStyles.Remove(c);
            Changed();
        }

        /// <summary>The style that applies to a cell: its styles combined down to Normal.</summary>
        public StyleFormat GetEffectiveStyle(int row, int column) => GetStyleFormat(row, column, true);

        /// <summary>The number format that applies to a cell.</summary>
        public NumberFormat GetNumberFormat(int row, int column) => GetStyleFormat(row, column, true).NumberFormat;

        /// <summary>The number format that applies to a cell, with whether its style marks text typed with a leading apostrophe.</summary>
        public NumberFormat GetNumberFormat(int row, int column, out bool quotePrefix)
        {
            var style = GetStyleFormat(row, column, true);
            quotePrefix = style.QuotePrefix;
            return style.NumberFormat;
        }

        /// <summary>A cell's value as shown: formatted by its number format.</summary>
        public string GetText(int row, int column)
        {
            var style = GetEffectiveStyle(row, column);
            return style.GetFormatter(Workbook, WorkbookSet?.Culture).Format(GetValue(row, column), Workbook.FormatOptions).Text;
        }

        #endregion

        #region rows and columns

        /// <summary>The last row and column holding a value or formula (-1 when none).</summary>
        public void GetUsedBounds(out int lastRow, out int lastColumn)
        {
            lastRow = lastColumn = -1;
            foreach (var kv in cells)
            {
                if (kv.Value.Value == null && kv.Value.Formula == null) continue;
                int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                if (r > lastRow) lastRow = r;
                if (c > lastColumn) lastColumn = c;
            }
        }

        public void InsertRows(int row, int count) => Shift(true, row, count, false);

        public void DeleteRows(int row, int count) => Shift(true, row, count, true);

        public void InsertColumns(int column, int count) => Shift(false, column, count, false);

        public void DeleteColumns(int column, int count) => Shift(false, column, count, true);

        /// <summary>
        /// Inserts or deletes whole rows or columns: the cells move with everything on them (formulas and names that name them
        /// follow), and so do the tables, the layout (sizes, hidden rows and columns, page breaks, merged blocks), the row and
        /// column styles and the shapes.
        /// </summary>
        private void Shift(bool rows, int index, int count, bool delete)
        {
            if (count <= 0) return;
            // References are rewritten first, while the formulas still sit at their old cells.
            Workbook.AdjustReferences(this, rows, index, count, delete);
            var shapes = drawing?.GetRectangles();
            var move = new CellMove(this, rows, index, count, delete);
            MoveCells(move);
            Tables.Shift(move);
            LayoutManager.Shift(rows, index, delete ? -count : count);
            LayoutManager.ShiftKeys(rows ? rowStyles : columnStyles, index, delete ? -count : count);
            drawing?.Move(move, shapes);
            Changed();
        }

        /// <summary>Rewrites this sheet's formulas after rows or columns of <paramref name="target"/> moved.</summary>
        internal void AdjustFormulas(Worksheet target, bool rows, int index, int count, bool delete, int bandStart = -1, int bandEnd = -1)
        {
            foreach (var kv in cells)
            {
                if (kv.Value.Formula == null) continue;
                int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                int newR = r, newC = c;
                int b = rows ? c : r;
                if (this == target && (bandStart < 0 || (b >= bandStart && b <= bandEnd)))
                {
                    int p = rows ? r : c;
                    if (delete) { if (p >= index + count) p -= count; }
                    else if (p >= index) p += count;
                    if (rows) newR = p; else newC = p;
                }
                kv.Value.Formula = ReferenceAdjuster.Adjust(kv.Value.Formula, this, target, r, c, newR, newC, rows, index, count, delete, bandStart, bandEnd);
            }
            sparklines?.AdjustData(target, rows, index, count, delete, bandStart, bandEnd);
            AdjustRuleFormulas(target, rows, index, count, delete, bandStart, bandEnd);
            if (bandStart < 0) AdjustExpressionViews(target, rows, index, count, delete);
        }

        #endregion

        #region IReferenceSource

        object IReferenceSource.GetCellValue(int row, int column)
        {
            var v = GetValue(row, column);
            return v;
        }

        IReferenceSource IReferenceSource.FindSource(string sheetName) => Workbook?.FindSheet(sheetName);

        IReferenceSource[] IReferenceSource.FindSources(string firstSheetName, string lastSheetName)
        {
            int first = Workbook?.FindSheet(firstSheetName)?.Index ?? -1, last = Workbook?.FindSheet(lastSheetName)?.Index ?? -1;
            if (first < 0 || last < 0) return null;
            return Enumerable.Range(Math.Min(first, last), Math.Abs(last - first) + 1).Select(i => (IReferenceSource)Workbook.Worksheets[i]).ToArray();
        }

        Expression IReferenceSource.FindName(string name, out IReferenceSource nameSource)
        {
            var n = Names.Find(name) ?? Workbook?.Names.Find(name);
            nameSource = n?.Worksheet ?? (IReferenceSource)this;
            return n?.Expression;
        }

        object IPivotDataSource.GetPivotData(int row, int column, string dataField, string[] fields, object[] items)
            => Range(row, column, 1, 1).PivotTable is PivotTables.PivotTable table ? table.GetData(dataField, fields, items) : CalcError.Reference;

        IStructuredObject IStructuredReferenceSource.FindTable(string name, int row, int column) => name == null ? Tables.Find(row, column) : Workbook?.GetTable(name);

        #endregion

        #region IWorksheet

        IWorkbook IWorksheet.Workbook => Workbook;

        public IRange Cells => new WorksheetRange(this, 0, 0, RowCount, ColumnCount);

        public IRange UsedRange
        {
            get
            {
                int lastRow = -1, lastCol = -1;
                foreach (var kv in cells)
                {
                    int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                    if (r > lastRow) lastRow = r;
                    if (c > lastCol) lastCol = c;
                }
                return new WorksheetRange(this, 0, 0, Math.Max(1, lastRow + 1), Math.Max(1, lastCol + 1));
            }
        }

        ITables IWorksheet.Tables => Tables;

        INames IWorksheet.Names => Names;

        public IRange Range(string address) => Cells[address];

        public IRange Range(int row, int column, int rowCount, int columnCount) => new WorksheetRange(this, row, column, rowCount, columnCount);

        #endregion

        public override string ToString() => Name;
    }
}
