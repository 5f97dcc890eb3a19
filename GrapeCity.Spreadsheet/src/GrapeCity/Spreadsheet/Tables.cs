using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The tables of a <see cref="Worksheet"/>.</summary>
    public class Tables : ITables
    {
        private readonly List<Table> items = new List<Table>();
        private readonly Worksheet sheet;

        public Tables(Worksheet sheet) { this.sheet = sheet; }

        public Table FindByName(string name) => this[name];

        /// <summary>The table holding the cell (row, column), or null.</summary>
        public Table Find(int row, int column) => items.Find(t => t.Location.Contains(row, column));

        public Table Get(int row, int column) => Find(row, column);

        /// <summary>The tables meeting the block (only those inside it when <paramref name="isContained"/>).</summary>
        public Table[] Query(Reference range, bool isContained)
        {
            return items.FindAll(t =>
            {
                var r = t.Location;
                return isContained ? range.Contains(r.Row, r.Column) && range.Contains(r.Row2, r.Column2) : range.Intersects(r);
            }).ToArray();
        }

        public Table[] Query(int row, int column, int row2, int column2, bool isContained) => Query(new Reference(row, column, row2, column2), isContained);

        public int Count => items.Count;

        public Table this[int index] => items[index];

        public Table this[string name] => items.Find(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));

        public Table Add(int row, int column, int rowCount, int columnCount) => Add(row, column, rowCount, columnCount, true);

        /// <summary>Adds a table; tables may not overlap.</summary>
        public Table Add(int row, int column, int rowCount, int columnCount, bool hasHeaders)
        {
            if (rowCount < 1 || columnCount < 1) throw new ArgumentOutOfRangeException(nameof(rowCount));
            var range = new Reference(row, column, row + rowCount - 1, column + columnCount - 1);
            foreach (var t in items)
                if (t.Location.Intersects(range))
                    throw new InvalidOperationException("A table cannot overlap another table.");
            int n = 1;
            while (FindInWorkbook("Table" + n.ToString(CultureInfo.InvariantCulture))) n++;
            string name = "Table" + n.ToString(CultureInfo.InvariantCulture);
            var factory = sheet.WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance;
            var table = factory.GetTable(name, range.Row, range.Column, range.Row2, range.Column2, hasHeaders, false)
                        ?? new Table(name, range.Row, range.Column, range.Row2, range.Column2, hasHeaders, false);
            table.Attach(sheet);
            items.Add(table);
            return table;
        }

        /// <summary>
        /// Adds a table named <paramref name="name"/> (null: the next free "TableN") in <paramref name="style"/> (null: the workbook's
        /// default table style, when it has one); an overlap or a bad block is given back as a failure, not thrown.
        /// </summary>
        public ActionResult<Table> Add(int row, int column, int rowCount, int columnCount, bool hasHeaders, string name, ITableStyle style)
        {
            Table table;
            try
            {
                table = Add(row, column, rowCount, columnCount, hasHeaders);
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is ArgumentOutOfRangeException)
            {
                return ActionResult<Table>.Failed(null, UI.ActionCategory.Layout, new Reference(row, column, row + rowCount - 1, column + columnCount - 1), ex.Message, ex.GetType());
            }
            if (!string.IsNullOrEmpty(name)) table.Name = name;
            var styles = sheet.Workbook.TableStyles;
            table.TableStyle = style ?? (string.IsNullOrEmpty(styles.DefaultTableStyle) ? table.TableStyle : styles[styles.DefaultTableStyle] ?? table.TableStyle);
            return ActionResult<Table>.Succeeded(table);
        }

        private bool FindInWorkbook(string name)
        {
            foreach (Worksheet s in sheet.Workbook.Worksheets)
                if (s.Tables[name] != null) return true;
            return false;
        }

        internal void Remove(Table table) => items.Remove(table);

        /// <summary>Puts a removed table back (undo).</summary>
        internal void Restore(Table table)
        {
            if (!items.Contains(table)) items.Add(table);
        }

        /// <summary>
        /// Moves the tables after rows (columns) were inserted or deleted; when cells moved within a band of columns (rows),
        /// only the tables across the band.
        /// </summary>
        internal void Shift(CellMove move)
        {
            bool rows = move.Rows;
            foreach (var t in items.ToArray())
            {
                var l = t.Location;
                if (!move.Whole && ((rows ? l.Column2 : l.Row2) < move.BandStart || (rows ? l.Column : l.Row) > move.BandEnd)) continue;
                int a = rows ? l.Row : l.Column, b = rows ? l.Row2 : l.Column2;
                if (!move.MapSpan(ref a, ref b)) { items.Remove(t); continue; }
                t.Location = rows ? new Reference(a, l.Column, b, l.Column2) : new Reference(l.Row, a, l.Row2, b);
            }
        }

        ITable ITables.this[int index] => this[index];

        ITable ITables.this[string name] => this[name];

        ITable ITables.Add(int row, int column, int rowCount, int columnCount) => Add(row, column, rowCount, columnCount);

        public IEnumerator<ITable> GetEnumerator()
        {
            foreach (var t in items) yield return t;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
