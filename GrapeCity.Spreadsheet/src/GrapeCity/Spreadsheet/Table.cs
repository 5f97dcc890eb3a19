using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A table on a <see cref="Worksheet"/>.</summary>
    public partial class Table : ITable, GrapeCity.CalcEngine.IStructuredObject
    {
        private Worksheet sheet;
        private object dataSource;

        /// <summary>A table not yet on a sheet (a host's table kind, made by the factory).</summary>
        protected internal Table()
            : this(null, 0, 0, 0, 0, true, false)
        {
        }

        /// <summary>A table over (row1, column1)-(row2, column2), not yet on a sheet; <paramref name="hasTotal"/> makes its last row the totals row.</summary>
        protected internal Table(string name, int row1, int column1, int row2, int column2, bool hasHeader, bool hasTotal)
        {
            Name = name;
            Location = new Reference(row1, column1, row2, column2);
            showHeaders = hasHeader;
            ShowAutoFilter = hasHeader;
            showTotals = hasTotal;
            AutoGenerateColumns = true;
        }

        internal Table(Worksheet sheet, string name, Reference range, bool showHeaders)
            : this(name, range.Row, range.Column, range.Row2, range.Column2, showHeaders, false)
        {
            Attach(sheet);
        }

        /// <summary>
        /// Puts the table on its sheet: a header cell left empty gets "ColumnN", as a worksheet names new table columns,
        /// and a table with headers gets its filter.
        /// </summary>
        internal void Attach(Worksheet worksheet)
        {
            sheet = worksheet;
            SyncColumns();
            if (sheet == null || !ShowHeaders) return;
            var range = Location;
            for (int j = 0; j < range.ColumnCount; j++)
                if (sheet.GetValue(range.Row, range.Column + j) == null)
                    sheet.SetValue(range.Row, range.Column + j, columns[j].StoredName);
                else
                {
                    columns[j].StoredName = Convert.ToString(sheet.GetValue(range.Row, range.Column + j), CultureInfo.CurrentCulture);
                    columns[j].IsAutoNamed = false;
                }
            if (ShowAutoFilter && AutoFilter == null) AutoFilter = CreateAutoFilterInternal();
        }

        /// <summary>
        /// A new filter over the table's header and data rows, of the kind the set's factory makes for tables (the
        /// table keeps its own filter; undo actions keep the new one as a copy to put back).
        /// </summary>
        internal AutoFilter CreateAutoFilterInternal()
        {
            var factory = sheet?.WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance;
            return factory.GetAutoFilterInternal(this, new GrapeCity.CalcEngine.RangeReference(Location.Row, Location.Column, DataRow2, Location.Column2), null);
        }

        private bool showTotals;

        public string Name { get; set; }

        public Reference Location { get; internal set; }

        public IWorksheet Worksheet => sheet;

        public System.Collections.Generic.IList<Slicers.ISlicer> Slicers
        {
            get
            {
                var list = new System.Collections.Generic.List<Slicers.ISlicer>();
                var caches = (sheet?.Workbook as Workbook)?.SlicerCaches;
                for (int i = 0; caches != null && i < caches.Count; i++)
                    if (string.Equals(caches[i].SourceName, Name, StringComparison.OrdinalIgnoreCase)) list.AddRange(caches[i].Slicers);
                return list;
            }
        }

        public IRange Range => sheet.Range(Location.Row, Location.Column, Location.RowCount, Location.ColumnCount);

        public IRange DataRange
        {
            get
            {
                int first = DataRow;
                int rows = Math.Max(1, DataRow2 - first + 1);
                return sheet.Range(first, Location.Column, rows, Location.ColumnCount);
            }
        }

        private bool showHeaders;

        /// <summary>True when the table has a header row; setting it shows or hides the row (the table grows up or shrinks down by one row).</summary>
        public bool ShowHeaders
        {
            get => showHeaders;
            set { if (value != showHeaders) ToggleHeadersCore(); }
        }

        public bool ShowAutoFilter { get; set; }

        /// <summary>The table's auto filter (over its whole block), or null.</summary>
        public AutoFilter AutoFilter { get; internal set; }

        public bool AutoGenerateColumns { get; set; }

        public ITableStyle TableStyle { get; set; }

        public string[] ColumnNames => Enumerable.Range(0, Location.ColumnCount).Select(GetColumnName).ToArray();

        /// <summary>
        /// Binds the table to rows of data: the header takes the source's column names (when columns are generated)
        /// and the table grows or shrinks to the number of rows.
        /// </summary>
        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                if (value != null) Fill(value);
            }
        }

        private void Fill(object source)
        {
            if (source is DataSet ds && ds.Tables.Count > 0) source = ds.Tables[0];
            if (source is DataTable dt) source = dt.DefaultView;
            IList list = source as IList ?? (source as IListSource)?.GetList() ?? (source as IEnumerable)?.Cast<object>().ToList();
            if (list == null) return;
            PropertyDescriptorCollection props = list is ITypedList typed ? typed.GetItemProperties(null)
                : list.Count > 0 ? TypeDescriptor.GetProperties(list[0]) : new PropertyDescriptorCollection(null);
            int columns = AutoGenerateColumns ? Math.Max(1, props.Count) : Location.ColumnCount;
            int headerRows = ShowHeaders ? 1 : 0;
            // Old data rows are cleared before the new rows are written.
            for (int i = Location.Row + headerRows; i <= Location.Row2; i++)
                for (int j = Location.Column; j <= Location.Column2; j++)
                    sheet.SetValue(i, j, null);
            if (ShowHeaders && AutoGenerateColumns)
                for (int j = 0; j < columns && j < props.Count; j++)
                    sheet.SetValue(Location.Row, Location.Column + j, props[j].DisplayName);
            for (int i = 0; i < list.Count; i++)
                for (int j = 0; j < columns && j < props.Count; j++)
                {
                    object v = props[j].GetValue(list[i]);
                    sheet.SetValue(Location.Row + headerRows + i, Location.Column + j, v is DBNull ? null : v);
                }
            Location = new Reference(Location.Row, Location.Column, Location.Row + headerRows + Math.Max(list.Count, 1) - 1, Location.Column + columns - 1);
            SyncColumns();
        }

        /// <summary>Moves the table to a new block (same header row); new columns get default header names.</summary>
        public void Resize(Reference block)
        {
            Location = block;
            SyncColumns();
            if (ShowHeaders)
                for (int j = 0; j < block.ColumnCount; j++)
                    if (sheet.GetValue(block.Row, block.Column + j) == null)
                        sheet.SetValue(block.Row, block.Column + j, columns[j].StoredName);
            if (AutoFilter != null) AutoFilter.Range = block;
            sheet.Workbook?.Invalidate();
        }

        public void Delete() => sheet.Tables.Remove(this);

        public override string ToString() => Name;
    }
}
