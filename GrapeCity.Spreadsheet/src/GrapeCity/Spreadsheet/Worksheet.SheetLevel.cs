using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The sheet-level parts of a worksheet: its place in the workbook, view, layout, protection, drawing, comments and the block operations.</summary>
    public partial class Worksheet : ISheet, ISpreadsheet
    {
        private Worksheet columnHeader, rowHeader, columnFooter;
        private AutoFilter autoFilter;
        private DataValidations dataValidations;
        private WorksheetDrawing drawing;
        private SparklineStorage sparklines;
        private DataManager dataManager;
        private PageSetup pageSetup;
        private CellMatrix<CommentBase> comments;
        private SheetVisibility visible;
        private string protectionPassword;

        public WorksheetView View { get; }

        IWorksheetView ISheet.View => View;

        public LayoutManager LayoutManager { get; }

        public WorksheetOptions Options { get; } = new WorksheetOptions();

        public WorksheetType Type { get; set; } = WorksheetType.Worksheet;

        /// <summary>Which area of its owner a header or footer sheet is; none for a sheet of the workbook.</summary>
        public WorksheetSubType SubType { get; private set; }

        /// <summary>The sheet a header or footer sheet belongs to, or null.</summary>
        public Worksheet Owner { get; private set; }

        public Behaviors Behaviors { get; set; }

        public Color TabColor { get; set; }

        public int Index => Workbook?.Worksheets.IndexOf(this) ?? -1;

        public SheetVisibility Visible
        {
            get => visible;
            set
            {
                if (visible == value) return;
                WorkbookSet?.UIManager?.NotifyBeforeVisibleSheet(this, value);
                visible = value;
                if (value != SheetVisibility.Visible && Workbook?.ActiveSheet == this)
                    foreach (Worksheet s in Workbook.Worksheets)
                        if (s != this && s.Visible == SheetVisibility.Visible) { Workbook.ActiveSheet = s; break; }
            }
        }

        public PageSetup PageSetup => pageSetup ?? (pageSetup = new PageSetup());

        IPageSetup ISheet.PageSetup => PageSetup;

        IWorkbook ISheet.Workbook => Workbook;

        public DataManager DataManager => dataManager ?? (dataManager = (WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance).GetDataManager(this));

        public WorksheetDrawing Drawing => drawing ?? (drawing = (WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance).CreateWorksheetDrawing(this));

        public IList<Charts.IChartObject> ChartObjects
        {
            get
            {
                var list = new List<Charts.IChartObject>();
                if (drawing != null)
                    for (int i = 0; i < drawing.Count; i++)
                        if ((drawing[i] as GraphicFrame)?.GraphicObject is Charts.ChartObject chart) list.Add(chart);
                return list;
            }
        }

        public bool IsDrawingObjectAvailable() => drawing != null && drawing.Count > 0;

        public IShapes Shapes => Drawing;

        public SparklineStorage Sparklines => sparklines ?? (sparklines = new SparklineStorage(this));

        public bool IsSparklineAvailable() => sparklines != null && sparklines.SparklineGroupCount > 0;

        public DataValidations DataValidations => dataValidations ?? (dataValidations = (WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance).GetDataValidations(this));

        #region header and footer areas

        public Worksheet ColumnHeader => columnHeader ?? (columnHeader = NewArea(WorksheetSubType.ColumnHeader, 1, ColumnCount));

        public Worksheet RowHeader => rowHeader ?? (rowHeader = NewArea(WorksheetSubType.RowHeader, RowCount, 1));

        public Worksheet ColumnFooter => columnFooter ?? (columnFooter = NewArea(WorksheetSubType.ColumnFooter, 1, ColumnCount));

        private Worksheet NewArea(WorksheetSubType type, int rows, int columns)
        {
            var area = (WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance).NewSubWorksheet(this, type);
            area.SubType = type;
            area.Owner = this;
            area.RowCount = rows;
            area.ColumnCount = columns;
            if (type == WorksheetSubType.ColumnFooter) area.Visible = SheetVisibility.Hidden;
            return area;
        }

        IColumnHeader IWorksheet.ColumnHeader => new HeaderArea(this, ColumnHeader, true);

        IRowHeader IWorksheet.RowHeader => new HeaderArea(this, RowHeader, false);

        IColumnFooter IWorksheet.ColumnFooter => new HeaderArea(this, ColumnFooter, true);

        #endregion

        #region activation and selection

        public void Activate()
        {
            if (Workbook != null) Workbook.ActiveSheet = this;
        }

        public void Select(bool replace)
        {
            if (replace && Workbook != null)
                foreach (var s in Workbook.Worksheets)
                    if (s is Worksheet w && w != this) w.View.TabSelected = false;
            View.TabSelected = true;
        }

        /// <summary>The active cell of the view.</summary>
        public IRange ActiveCell => new WorksheetRange(this, View.ActiveRow, View.ActiveColumn, 1, 1);

        /// <summary>The selected blocks of the view.</summary>
        public IRange Selection => Range(Enumerable.Range(0, View.SelectionCount).Select(View.GetSelection).ToArray());

        public void FireSelectionChange() => WorkbookSet?.NotifyState(new WorksheetStateEventArgs { Selection = true });

        /// <summary>Called when a cell is double-clicked; true when the sheet handled it (the cell is then not edited).</summary>
        public virtual bool OnBeforeDoubleClick(int row, int column) => false;

        /// <summary>
        /// Called on a forecast sheet just written (<see cref="Commands.CreateForecastSheetCommand"/>): a host with charts
        /// draws the table's <paramref name="range"/> (headers on top, the timeline on the left) as a line or column chart.
        /// </summary>
        protected internal virtual void OnCreateForecastWorksheet(bool lineChart, Reference range, string labels)
        {
        }

        /// <summary>The block of non-empty cells around (row, column), as Ctrl+A selects it; the whole sheet when <paramref name="wholeWhenEmpty"/> and the cell stands alone.</summary>
        public Reference SelectNeighborNonEmptyCells(int row, int column, bool wholeWhenEmpty)
        {
            var r = new Reference(row, column);
            bool grown = true;
            while (grown)
            {
                grown = false;
                int r1 = Math.Max(0, r.Row - 1), c1 = Math.Max(0, r.Column - 1), r2 = Math.Min(RowCount - 1, r.Row2 + 1), c2 = Math.Min(ColumnCount - 1, r.Column2 + 1);
                for (int i = r1; i <= r2 && !grown; i++)
                    for (int j = c1; j <= c2 && !grown; j++)
                        if (!r.Contains(i, j) && !IsEmpty(i, j))
                        {
                            r = new Reference(Math.Min(r.Row, i), Math.Min(r.Column, j), Math.Max(r.Row2, i), Math.Max(r.Column2, j));
                            grown = true;
                        }
            }
            if (r.IsSingleCell && IsEmpty(row, column) && wholeWhenEmpty) return new Reference(0, 0, RowCount - 1, ColumnCount - 1);
            return r;
        }

        #endregion

        #region rows, columns and ranges

        public IRange Range(Reference reference) => new WorksheetRange(this, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);

        public IRange Range(RangeReference reference)
        {
            int r1 = reference.Row < 0 ? 0 : reference.Row, c1 = reference.Column < 0 ? 0 : reference.Column;
            int r2 = reference.Row < 0 ? RowCount - 1 : reference.Row2, c2 = reference.Column < 0 ? ColumnCount - 1 : reference.Column2;
            return new WorksheetRange(this, r1, c1, r2 - r1 + 1, c2 - c1 + 1);
        }

        /// <summary>Several blocks as one range (its areas); the first block when there is one.</summary>
        public IRange Range(Reference[] references)
        {
            if (references == null || references.Length == 0) return ActiveCell;
            var first = (WorksheetRange)Range(references[0]);
            if (references.Length == 1) return first;
            return new WorksheetRange(this, references);
        }

        /// <summary>Entire rows, by index or from/to.</summary>
        public RowsAccessor Rows => new RowsAccessor(this, true);

        public RowsAccessor Columns => new RowsAccessor(this, false);

        /// <summary>Rows or columns of a sheet as ranges.</summary>
        public sealed class RowsAccessor
        {
            private readonly Worksheet sheet;
            private readonly bool rows;

            internal RowsAccessor(Worksheet sheet, bool rows)
            {
                this.sheet = sheet;
                this.rows = rows;
            }

            public IRange this[int index] => this[index, index];

            public IRange this[int first, int last] => rows
                ? new WorksheetRange(sheet, first, 0, last - first + 1, sheet.ColumnCount)
                : new WorksheetRange(sheet, 0, first, sheet.RowCount, last - first + 1);

            /// <summary>Fits every row (or column) of the sheet to its contents (see <see cref="IRange.AutoFit"/>).</summary>
            public void AutoFit(bool columns, bool fitRows) => new WorksheetRange(sheet, 0, 0, sheet.RowCount, sheet.ColumnCount).AutoFit(columns, fitRows);
        }

        /// <summary>Clips a block to the sheet (a whole row or column given as -1 becomes all of it).</summary>
        public override void RefineAccessibleRangeReference(ref Reference reference)
        {
            int r1 = Math.Max(0, reference.Row), c1 = Math.Max(0, reference.Column);
            int r2 = reference.Row2 < 0 ? RowCount - 1 : Math.Min(RowCount - 1, reference.Row2);
            int c2 = reference.Column2 < 0 ? ColumnCount - 1 : Math.Min(ColumnCount - 1, reference.Column2);
            reference = new Reference(r1, c1, r2, c2);
        }

        /// <summary>The blocks clipped to the sheet, empty ones dropped.</summary>
        public Reference[] GetAppliedRange(Reference[] ranges)
        {
            var list = new List<Reference>();
            foreach (var r in ranges ?? new Reference[0])
            {
                var x = r;
                RefineAccessibleRangeReference(ref x);
                list.Add(x);
            }
            return list.ToArray();
        }

        public void InsertRows(int row, int count, bool shift) => InsertRows(row, count);

        public void RemoveRows(int row, int count, bool shift)
        {
            if (shift) DeleteRows(row, count);
            else Clear(row, 0, count, ColumnCount, ManipulationOptions.All);
        }

        public void RemoveColumns(int column, int count, bool shift)
        {
            if (shift) DeleteColumns(column, count);
            else Clear(0, column, RowCount, count, ManipulationOptions.All);
        }

        #endregion

        #region emptiness and navigation

        public bool IsEmpty(int row, int column) => Find(row, column) == null || (Find(row, column).Value == null && Find(row, column).Formula == null);

        /// <summary>True when no cell of the block holds a value or formula.</summary>
        public bool IsEmpty(int row, int column, int rowCount, int columnCount)
        {
            foreach (var kv in cells)
            {
                if (kv.Value.Value == null && kv.Value.Formula == null) continue;
                int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                if (r >= row && r < row + rowCount && c >= column && c < column + columnCount) return false;
            }
            return true;
        }

        public bool IsDataEmpty() => cells.Values.All(c => c.Value == null && c.Formula == null);

        /// <summary>True when the sheet holds nothing: no data (and, when <paramref name="includeStyles"/>, no styles).</summary>
        public bool IsStorageEmpty(bool includeStyles) => IsDataEmpty() && (!includeStyles || (cells.Values.All(c => !c.HasStyle) && rowStyles.Count == 0 && columnStyles.Count == 0));

        public bool HasCellGotData(int row, int column, bool includeFormulas = true)
        {
            var c = Find(row, column);
            return c != null && (c.Value != null || (includeFormulas && c.Formula != null));
        }

        /// <summary>True when the cell holds what <paramref name="contents"/> names (plain values, formulas, computed values).</summary>
        public bool HasCellGotData(int row, int column, Win.IncludeContents contents)
        {
            var c = Find(row, column);
            if (c == null) return false;
            if ((contents & Win.IncludeContents.Formula) != 0 && c.Formula != null) return true;
            if ((contents & Win.IncludeContents.Value) != 0 && c.Formula == null && c.Value != null) return true;
            return (contents & Win.IncludeContents.CalculatedValues) != 0 && c.Formula != null && c.Value != null;
        }

        private IEnumerable<(int r, int c, CellData d)> DataCells() =>
            cells.Where(kv => kv.Value.Value != null || kv.Value.Formula != null).Select(kv => ((int)(kv.Key >> 20), (int)(kv.Key & 0xFFFFF), kv.Value));

        private IEnumerable<(int r, int c, CellData d)> StyleCells() =>
            cells.Where(kv => kv.Value.HasStyle).Select(kv => ((int)(kv.Key >> 20), (int)(kv.Key & 0xFFFFF), kv.Value));

        public bool HasAnyCellInRowGotData(int row, bool includeFormulas) => DataCells().Any(x => x.r == row && (includeFormulas || x.d.Value != null));

        public bool HasAnyCellInColumnGotData(int column, bool includeFormulas) => DataCells().Any(x => x.c == column && (includeFormulas || x.d.Value != null));

        public bool HasAnyCellInRowGotStyle(int row) => StyleCells().Any(x => x.r == row) || rowStyles.ContainsKey(row);

        public bool HasAnyCellInColumnGotStyle(int column) => StyleCells().Any(x => x.c == column) || columnStyles.ContainsKey(column);

        public bool HasRowGotStyle(int row) => rowStyles.ContainsKey(row);

        public bool HasColumnGotStyle(int column) => columnStyles.ContainsKey(column);

        public bool IsRowUsed(bool includeStyles, int row) => HasAnyCellInRowGotData(row, true) || (includeStyles && HasAnyCellInRowGotStyle(row));

        public int FirstNonEmptyDataRow() => DataCells().Select(x => x.r).DefaultIfEmpty(-1).Min();

        public int FirstNonEmptyDataColumn() => DataCells().Select(x => x.c).DefaultIfEmpty(-1).Min();

        public int LastNonEmptyDataRow() => DataCells().Select(x => x.r).DefaultIfEmpty(-1).Max();

        public int LastNonEmptyDataColumn() => DataCells().Select(x => x.c).DefaultIfEmpty(-1).Max();

        public int FirstNonEmptyStyleRow() => StyleCells().Select(x => x.r).Concat(rowStyles.Keys).DefaultIfEmpty(-1).Min();

        public int LastNonEmptyStyleRow() => StyleCells().Select(x => x.r).Concat(rowStyles.Keys).DefaultIfEmpty(-1).Max();

        /// <summary>The first column holding a style of its own; <paramref name="wholeColumn"/> tells whether it is a column style.</summary>
        public int FirstNonEmptyStyleColumn(out bool wholeColumn)
        {
            int c = StyleCells().Select(x => x.c).DefaultIfEmpty(int.MaxValue).Min();
            int w = columnStyles.Keys.DefaultIfEmpty(int.MaxValue).Min();
            wholeColumn = w <= c && w != int.MaxValue;
            int m = Math.Min(c, w);
            return m == int.MaxValue ? -1 : m;
        }

        public int LastNonEmptyStyleColumn(out bool wholeColumn)
        {
            int c = StyleCells().Select(x => x.c).DefaultIfEmpty(-1).Max();
            int w = columnStyles.Keys.DefaultIfEmpty(-1).Max();
            wholeColumn = w >= c && w >= 0;
            return Math.Max(c, w);
        }

        public int NextNonEmptyDataRow(int row) => NextNonEmptyDataRow(row, true);

        /// <summary>The first row after <paramref name="row"/> holding data, or -1.</summary>
        public int NextNonEmptyDataRow(int row, bool includeFormulas) => DataCells().Where(x => x.r > row && (includeFormulas || x.d.Value != null)).Select(x => x.r).DefaultIfEmpty(-1).Min();

        public int NextNonEmptyDataColumn(int column) => DataCells().Where(x => x.c > column).Select(x => x.c).DefaultIfEmpty(-1).Min();

        public int NextNonEmptyDataColumnInRow(int row, int column) => NextNonEmptyDataColumnInRow(row, column, true);

        /// <summary>The first column after <paramref name="column"/> in <paramref name="row"/> holding data, or -1.</summary>
        public int NextNonEmptyDataColumnInRow(int row, int column, bool includeFormulas) => DataCells().Where(x => x.r == row && x.c > column && (includeFormulas || x.d.Value != null)).Select(x => x.c).DefaultIfEmpty(-1).Min();

        /// <summary>The first row after <paramref name="row"/> in <paramref name="column"/> holding data, or -1.</summary>
        public int NextNonEmptyRowInColumn(int column, int row, bool includeFormulas) => DataCells().Where(x => x.c == column && x.r > row && (includeFormulas || x.d.Value != null)).Select(x => x.r).DefaultIfEmpty(-1).Min();

        /// <summary>The last row before <paramref name="row"/> in <paramref name="column"/> holding data, or -1.</summary>
        public int PreviousNonEmptyRowInColumn(int column, int row, bool includeFormulas) => DataCells().Where(x => x.c == column && x.r < row && (includeFormulas || x.d.Value != null)).Select(x => x.r).DefaultIfEmpty(-1).Max();

        /// <summary>
        /// The last column before <paramref name="column"/> in <paramref name="row"/> holding data (formulas too with
        /// <paramref name="includeFormulas"/>, styles too with <paramref name="includeStyles"/>), or -1.
        /// </summary>
        public int PreviousNonEmptyColumnInRow(int row, int column, bool includeStyles, bool includeHidden, bool includeFormulas)
        {
            int data = DataCells().Where(x => x.r == row && x.c < column && (includeFormulas || x.d.Value != null)
                && (includeHidden || LayoutManager.IsColumnVisible(x.c))).Select(x => x.c).DefaultIfEmpty(-1).Max();
            if (!includeStyles) return data;
            int style = StyleCells().Where(x => x.r == row && x.c < column && (includeHidden || LayoutManager.IsColumnVisible(x.c))).Select(x => x.c).DefaultIfEmpty(-1).Max();
            return Math.Max(data, style);
        }

        /// <summary>
        /// Widens a block (-1 row or column: whole columns or rows, kept) to the whole merged blocks and array formulas it
        /// crosses, so that a backup of it holds everything a change of it can touch.
        /// </summary>
        public void FindBackupRange(ref int row, ref int column, ref int rowCount, ref int columnCount, bool ignoreMerges, bool ignoreArrays, bool ignoreTables)
        {
            if (row < 0 || column < 0) return;
            int row2 = row + rowCount - 1, column2 = column + columnCount - 1;
            bool grown = true;
            while (grown)
            {
                grown = false;
                var blocks = new List<Reference>();
                if (!ignoreMerges) blocks.AddRange(LayoutManager.MergedCells.Find(row, column, row2, column2));
                if (!ignoreArrays)
                    foreach (var kv in CellsIn(row, column, row2 - row + 1, column2 - column + 1))
                        if (kv.Value.InArray) blocks.Add(kv.Value.Array);
                if (!ignoreTables)
                    foreach (var t in Tables)
                    {
                        var r = ((Table)t).Range;
                        if (r.Row <= row2 && r.Row2 >= row && r.Column <= column2 && r.Column2 >= column) blocks.Add(new Reference(r.Row, r.Column, r.Row2, r.Column2));
                    }
                foreach (var b in blocks)
                {
                    if (b.Row < row) { row = b.Row; grown = true; }
                    if (b.Column < column) { column = b.Column; grown = true; }
                    if (b.Row2 > row2) { row2 = b.Row2; grown = true; }
                    if (b.Column2 > column2) { column2 = b.Column2; grown = true; }
                }
            }
            rowCount = row2 - row + 1;
            columnCount = column2 - column + 1;
        }

        public int Get3DReferenceIndex() => Index;

        /// <summary>True when the sheet's rows come from a bound data source.</summary>
        public bool IsBindingData() => DataManager?.IsBound ?? false;

        public int NextNonEmptyRowInCellStyles(int row) => StyleCells().Where(x => x.r > row).Select(x => x.r).DefaultIfEmpty(-1).Min();

        public int NextNonEmptyColumnInRowInCellStyles(int row, int column) => StyleCells().Where(x => x.r == row && x.c > column).Select(x => x.c).DefaultIfEmpty(-1).Min();

        public int NextNonEmptyInColumnStyles(int column) => columnStyles.Keys.Where(c => c > column).DefaultIfEmpty(-1).Min();

        public List<Tuple<int, int>> GetRowStyleIntervals() => Intervals(rowStyles.Keys);

        public List<Tuple<int, int>> GetColumnStyleIntervals() => Intervals(columnStyles.Keys);

        private static List<Tuple<int, int>> Intervals(IEnumerable<int> keys)
        {
            var list = new List<Tuple<int, int>>();
            int start = -1, last = -2;
            foreach (int k in keys.OrderBy(k => k))
            {
                if (k == last + 1) { last = k; continue; }
                if (start >= 0) list.Add(Tuple.Create(start, last));
                start = last = k;
            }
            if (start >= 0) list.Add(Tuple.Create(start, last));
            return list;
        }

        /// <summary>True when the first row of the block looks like headers (text over values that are not all text).</summary>
        public bool HasHeaders(int row, int column, int row2, int column2)
        {
            if (row2 <= row) return false;
            bool anyText = false, belowNotText = false;
            for (int c = column; c <= column2; c++)
            {
                var top = GetValue(row, c);
                if (top == null) return false;
                if (top is string) anyText = true;
                var below = GetValue(row + 1, c);
                if (below != null && !(below is string)) belowNotText = true;
            }
            return anyText && belowNotText;
        }

        #endregion

        #region block operations

        /// <summary>Clears a block: values, formulas, styles, comments and the other parts <paramref name="options"/> names.</summary>
        public void Clear(int row, int column, int rowCount, int columnCount, ManipulationOptions options)
        {
            bool values = ManipulationParts.Values(options), formulas = ManipulationParts.Formulas(options);
            bool data = values || formulas;
            bool styles = ManipulationParts.Styles(options);
            if (data)
                foreach (var kv in cells.ToList())
                {
                    int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                    if (r < row || r >= row + rowCount || c < column || c >= column + columnCount) continue;
                    bool isFormula = kv.Value.Formula != null || kv.Value.InArray;
                    if (isFormula ? !formulas : !values) continue;
                    kv.Value.Value = null;
                    kv.Value.Formula = null;
                    kv.Value.Array = default(Reference);
                    kv.Value.InArray = false;
                    Trim(r, c, kv.Value);
                }
            if (styles) ClearStyle(row, column, rowCount, columnCount);
            if (ManipulationParts.Comments(options))
                foreach (var cm in comments?.Items().ToList() ?? new List<KeyValuePair<Reference, CommentBase>>())
                    if (cm.Key.Row >= row && cm.Key.Row < row + rowCount && cm.Key.Column >= column && cm.Key.Column < column + columnCount)
                        comments[cm.Key.Row, cm.Key.Column] = null;
            ClearParts(new Reference(row, column, row + rowCount - 1, column + columnCount - 1), options);
            Changed();
            WorkbookSet?.UIManager?.NotifyDataChanged(this, row, column, row + rowCount - 1, column + columnCount - 1, ActionCategory.Value);
        }

        public void Clear(int row, int column, int rowCount, int columnCount) => Clear(row, column, rowCount, columnCount, ManipulationOptions.All);

        /// <summary>
        /// Copies a block (values, formulas moved relatively, styles, and the other parts <paramref name="options"/> names) to
        /// another place, of this sheet or of <paramref name="target"/>. A row of -1 copies whole columns, a column of -1 whole
        /// rows; with the styles, their layout (sizes, hidden, outline levels) and their own styles go along.
        /// </summary>
        public ActionResult<object> Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options, Worksheet target = null)
        {
            target = target ?? this;
            bool columns = fromRow < 0, rows = fromColumn < 0;
            WholeAxes(target, ref fromRow, ref toRow, ref rowCount, ref fromColumn, ref toColumn, ref columnCount);
            if (toRow < 0 || toColumn < 0 || toRow + rowCount > target.RowCount || toColumn + columnCount > target.ColumnCount)
                return ActionResult<object>.Failed(null, ActionCategory.Value, new Reference(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1), "The copy would run past the end of the sheet.", typeof(ArgumentOutOfRangeException));
            bool values = ManipulationParts.Values(options) || ManipulationParts.Formulas(options);
            bool styles = ManipulationParts.Styles(options);
            // Only stored cells are visited (a block may be the whole sheet): the source cells are taken first, the
            // target block is emptied of what is copied, then the source cells are written at their new places.
            var block = new List<(int r, int c, object value, Expression formula, StyleFormat style, bool hasStyle)>();
            foreach (var kv in CellsIn(fromRow, fromColumn, rowCount, columnCount))
            {
                var d = kv.Value;
                block.Add((kv.Key.r - fromRow, kv.Key.c - fromColumn, d.Value, d.Formula, d.Style, d.HasStyle));
            }
            foreach (var kv in target.CellsIn(toRow, toColumn, rowCount, columnCount))
            {
                var cell = kv.Value;
                if (values) { cell.Value = null; cell.Formula = null; cell.ComputedVersion = -1; }
                if (styles) { cell.Style = StyleFormat.Empty; cell.HasStyle = false; }
                target.Trim(kv.Key.r, kv.Key.c, cell);
            }
            foreach (var x in block)
            {
                int tr = toRow + x.r, tc = toColumn + x.c;
                if (values)
                {
                    if (x.formula != null)
                    {
                        // Relative references are offsets from the formula's cell, so the same expression moves with the copy.
                        target.SetExpression(tr, tc, x.formula);
                    }
                    else if (x.value != null) target.SetValue(tr, tc, x.value);
                }
                if (styles && x.hasStyle)
                {
                    var cell = target.Get(tr, tc);
                    cell.Style = x.style;
                    cell.HasStyle = true;
                }
            }
            CopyParts(new Reference(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1), target, toRow, toColumn, options);
            if ((rows || columns) && styles)
            {
                int from = rows ? fromRow : fromColumn;
                MoveAxes(rows, from, rows ? toRow : toColumn, rows ? rowCount : columnCount, target, AxisStyles(rows, from, rows ? rowCount : columnCount), true);
            }
            target.Changed();
            WorkbookSet?.UIManager?.NotifyDataChanged(target, toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1, ActionCategory.Value);
            return ActionResult<object>.Succeeded(null);
        }

        public ActionResult<object> Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options)
            => Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, options, null);

        /// <summary>
        /// Moves a block: copies it, then clears the cells of the source the target doesn't cover. A row of -1 moves whole
        /// columns, a column of -1 whole rows, their layout and (with the styles) their styles going along.
        /// </summary>
        public ActionResult<object> Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options, Worksheet target = null)
        {
            target = target ?? this;
            bool columns = fromRow < 0, rows = fromColumn < 0;
            WholeAxes(target, ref fromRow, ref toRow, ref rowCount, ref fromColumn, ref toColumn, ref columnCount);
            int from = rows ? fromRow : fromColumn, count = rows ? rowCount : columnCount;
            var axisStyles = (rows || columns) && ManipulationParts.Styles(options) ? AxisStyles(rows, from, count) : null;
            // The block is kept at its own place, so a sparkline's data outside it stays on the sheet on the way.
            var saved = new Worksheet(Workbook, "~move") { RowCount = RowCount, ColumnCount = ColumnCount };
            Copy(fromRow, fromColumn, fromRow, fromColumn, rowCount, columnCount, options, saved);
            Clear(fromRow, fromColumn, rowCount, columnCount, options);
            var result = saved.Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, options, target);
            if (result.Success && (rows || columns)) MoveAxes(rows, from, rows ? toRow : toColumn, count, target, axisStyles, false);
            return result;
        }

        /// <summary>Swaps two blocks of the same size.</summary>
        public ActionResult<object> Swap(int row, int column, int row2, int column2, int rowCount, int columnCount, ManipulationOptions options)
        {
            var saved = new Worksheet(Workbook, "~swap") { RowCount = rowCount, ColumnCount = columnCount };
            Copy(row, column, 0, 0, rowCount, columnCount, options, saved);
            Copy(row2, column2, row, column, rowCount, columnCount, options);
            return saved.Copy(0, 0, row2, column2, rowCount, columnCount, options, this);
        }

        /// <summary>
        /// True when filling (from, to) must stop: it would break a merged block, an array formula or a table's edge;
        /// <paramref name="exceptionType"/> and <paramref name="message"/> then tell why.
        /// </summary>
        public bool ShouldStopFillRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options, out Type exceptionType, out string message)
        {
            exceptionType = null;
            message = null;
            var target = new Reference(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1);
            foreach (var m in LayoutManager.MergedCells.Find(target.Row, target.Column, target.Row2, target.Column2))
                if (!(target.Contains(m.Row, m.Column) && target.Contains(m.Row2, m.Column2)))
                {
                    exceptionType = typeof(InvalidOperationException);
                    message = Localization.Localizer.Exceptions.GetLocalizedText("Worksheet.MergedCellPartly");
                    return true;
                }
            foreach (var kv in cells)
            {
                var a = kv.Value.Array;
                if (!kv.Value.InArray || !a.Intersects(target)) continue;
                if (!(target.Contains(a.Row, a.Column) && target.Contains(a.Row2, a.Column2)))
                {
                    exceptionType = typeof(InvalidOperationException);
                    message = Localization.Localizer.Exceptions.GetLocalizedText("Worksheet.ArrayFormulaPartly");
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region sheet operations

        /// <summary>Deletes the sheet from its workbook (the last visible sheet can't go).</summary>
        public void Delete() => Delete(true);

        public void Delete(bool notify)
        {
            if (Workbook == null || Workbook.Worksheets.Count <= 1) return;
            bool wasActive = Workbook.ActiveSheet == this;
            int index = Index;
            Workbook.Worksheets.Remove(this);
            if (wasActive) Workbook.ActiveSheetIndex = Math.Min(index, Workbook.Worksheets.Count - 1);
            if (notify) WorkbookSet?.UIManager?.NotifyInvalidate(Workbook, ActionCategory.TabStrip);
        }

        /// <summary>Moves the sheet to <paramref name="index"/> in the tab order.</summary>
        public void Move(int index) => Move(index, true);

        public void Move(int index, bool notify)
        {
            Workbook.Worksheets.Move(this, index);
            if (notify) WorkbookSet?.UIManager?.NotifyInvalidate(Workbook, ActionCategory.TabStrip);
        }

        /// <summary>Puts a copy of this sheet before the sheet at <paramref name="index"/>.</summary>
        public void Copy(int index) => Copy(index, Workbook, new[] { this }, true);

        /// <summary>Copies sheets into <paramref name="workbook"/> before the sheet at <paramref name="index"/>.</summary>
        public static void Copy(int index, Workbook workbook, Worksheet[] sheets, bool activate)
        {
            Worksheet last = null;
            foreach (var s in sheets)
            {
                string name = s.DuplicateName(workbook);
                var copy = workbook.Worksheets.Insert(index++, name);
                copy.RowCount = s.RowCount;
                copy.ColumnCount = s.ColumnCount;
                s.Copy(0, 0, 0, 0, s.RowCount, s.ColumnCount, ManipulationOptions.All, copy);
                foreach (var kv in s.rowStyles) copy.rowStyles[kv.Key] = kv.Value;
                foreach (var kv in s.columnStyles) copy.columnStyles[kv.Key] = kv.Value;
                copy.TabColor = s.TabColor;
                workbook.OnWorksheetCopied(s, workbook.Worksheets.IndexOf(copy));
                last = copy;
            }
            if (activate && last != null) workbook.ActiveSheet = last;
        }

        /// <summary>A name for a copy of this sheet that is new in its workbook ("Sheet1 (2)").</summary>
        public string DuplicateName() => DuplicateName(Workbook);

        private string DuplicateName(Workbook workbook)
        {
            string baseName = Name;
            int p = baseName.LastIndexOf(" (", StringComparison.Ordinal);
            if (p > 0 && baseName.EndsWith(")", StringComparison.Ordinal)) baseName = baseName.Substring(0, p);
            for (int n = 2; ; n++)
            {
                string candidate = baseName + " (" + n.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
                if (workbook.FindSheet(candidate) == null) return candidate;
            }
        }

        #endregion

        #region protection

        public WorksheetLocks Locks { get; private set; }

        public ProtectionMode ProtectionMode { get; private set; }

        public bool IsProtected => ProtectionMode != ProtectionMode.None;

        /// <summary>Protects the sheet: locked cells can't change, nor can what <paramref name="locks"/> names.</summary>
        public void Protect(WorksheetLocks locks, string password)
        {
            Locks = locks;
            protectionPassword = password;
            ProtectionMode = ProtectionMode.Sheet;
            WorkbookSet?.NotifyState(CellStateEventArgs.FullUpdateEventArgs);
        }

        /// <summary>True when <paramref name="password"/> would remove the protection.</summary>
        public bool CanUnprotect(string password) => string.IsNullOrEmpty(protectionPassword) || protectionPassword == password;

        /// <summary>Removes the protection when the password matches; true when unprotected.</summary>
        public bool Unprotect(string password)
        {
            if (!string.IsNullOrEmpty(protectionPassword) && protectionPassword != password) return false;
            ProtectionMode = ProtectionMode.None;
            Locks = WorksheetLocks.None;
            protectionPassword = null;
            WorkbookSet?.NotifyState(CellStateEventArgs.FullUpdateEventArgs);
            return true;
        }

        /// <summary>True when a cell of the block is locked.</summary>
        public bool ContainsLockedCell(int row, int column, int rowCount, int columnCount)
        {
            if (Workbook.Styles.NormalStyle.Protection.Locked && rowStyles.Count == 0 && columnStyles.Count == 0)
            {
                // Cells without a style of their own take Normal's lock: the block is locked unless every cell unlocked itself.
                if ((long)rowCount * columnCount > cells.Count) return true;
            }
            int rows = Math.Min(rowCount, 10000), cols = Math.Min(columnCount, 10000);
            for (int r = row; r < row + rows; r++)
                for (int c = column; c < column + cols; c++)
                    if (GetStyleFormat(r, c, true).Protection.Locked) return true;
            return false;
        }

        /// <summary>True when any cell of the sheet is locked.</summary>
        public bool ContainsLockedCell() => ContainsLockedCell(0, 0, RowCount, ColumnCount);

        #endregion

        #region comments

        /// <summary>The notes and threaded comments by cell.</summary>
        public CellMatrix<CommentBase> GetCommentStorage() => comments ?? (comments = new CellMatrix<CommentBase>());

        public bool IsCommentStorageAvailable() => comments != null && !comments.IsEmpty();

        /// <summary>Puts a note on a cell (replacing its comment).</summary>
        public Comment AddComment(int row, int column, string text)
        {
            var c = new Comment(this, row, column, new RichText(text)) { Author = WorkbookSet?.UserName };
            GetCommentStorage()[row, column] = c;
            WorkbookSet?.NotifyState(new CellStateEventArgs { Comment = true });
            return c;
        }

        public ThreadedComment AddThreadedComment(int row, int column, string text, string author)
        {
            var c = new ThreadedComment(this, row, column, text, new Person(author ?? WorkbookSet?.UserName));
            GetCommentStorage()[row, column] = c;
            WorkbookSet?.NotifyState(new CellStateEventArgs { Comment = true });
            return c;
        }

        public CommentBase GetComment(int row, int column) => comments?[row, column];

        internal void RemoveComment(CommentBase comment)
        {
            if (comments != null && comments[comment.Row, comment.Column] == comment)
            {
                comments[comment.Row, comment.Column] = null;
                WorkbookSet?.NotifyState(new CellStateEventArgs { Comment = true });
            }
        }

        public IComments Comments => new CommentList(this);

        private sealed class CommentList : IComments
        {
            private readonly List<IComment> items;

            internal CommentList(Worksheet sheet)
            {
                items = sheet.comments?.Items().Select(kv => kv.Value).OfType<IComment>().ToList() ?? new List<IComment>();
            }

            public int Count => items.Count;

            public IComment this[int index] => items[index];
        }

        #endregion

        #region filters

        public AutoFilter AutoFilter => autoFilter;

        /// <summary>Puts an auto filter on the block (its first row the headers).</summary>
        public AutoFilter CreateAutoFilter(int row, int column, int row2, int column2)
        {
            autoFilter = (WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance).GetAutoFilterInternal(this, new RangeReference(row, column, row2, column2), null);
            AutoFilterMode = true;
            return autoFilter;
        }

        internal void RemoveAutoFilter()
        {
            autoFilter = null;
            AutoFilterMode = false;
        }

        /// <summary>Filters the rows of the block again by the auto filter's criteria.</summary>
        public void UpdateFilter(int row, int column, int row2, int column2) => autoFilter?.ApplyFilter();

        #endregion

        #region ISheet, ISpreadsheet

        string ISheet.Name { get => Name; set => Name = value; }

        int ISpreadsheet.RowCount => RowCount;

        int ISpreadsheet.ColumnCount => ColumnCount;


        #endregion

        public IPivotTables PivotTables => new PivotTableList(this);

        /// <summary>True when page breaks show as dashed lines.</summary>
        public bool DisplayPageBreaks { get; set; }

        public int[] GetPinnedRows() => LayoutManager.GetPinnedRows();

        public int[] GetPinnedColumns() => LayoutManager.GetPinnedColumns();

        IWorksheetView IWorksheet.View => View;

        public void Paste(IRange source, bool valuesOnly)
        {
            if (!(source?.Worksheet is Worksheet from)) return;
            from.Copy(source.Row, source.Column, View.ActiveRow, View.ActiveColumn, source.RowCount, source.ColumnCount,
                valuesOnly ? ManipulationOptions.Values : ManipulationOptions.All, this);
        }

        private sealed class PivotTableList : IPivotTables
        {
            private readonly List<IPivotTable> items;

            internal PivotTableList(Worksheet sheet)
            {
                items = new List<IPivotTable>();
                foreach (PivotCache c in sheet.Workbook.PivotCaches.Items)
                    foreach (var p in c.PivotTables)
                        if (p.Worksheet == sheet) items.Add(p);
            }

            public int Count => items.Count;

            public IPivotTable this[int index] => items[index];
        }
    }
}
