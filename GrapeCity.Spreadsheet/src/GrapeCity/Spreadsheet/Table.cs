using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A table on a <see cref="Worksheet"/>.</summary>
    public sealed class Table : ITable
    {
        private readonly Worksheet sheet;
        private object dataSource;

        internal Table(Worksheet sheet, string name, Reference range, bool showHeaders)
        {
            this.sheet = sheet;
            Name = name;
            Location = range;
            ShowHeaders = showHeaders;
            ShowAutoFilter = showHeaders;
            AutoGenerateColumns = true;
            if (showHeaders)
            {
                // A header cell left empty gets "ColumnN", as a worksheet names new table columns.
                for (int j = 0; j < range.ColumnCount; j++)
                    if (sheet.GetValue(range.Row, range.Column + j) == null)
                        sheet.SetValue(range.Row, range.Column + j, "Column" + (j + 1).ToString(CultureInfo.InvariantCulture));
            }
        }

        public string Name { get; set; }

        public Reference Location { get; internal set; }

        public IWorksheet Worksheet => sheet;

        public IRange Range => sheet.Range(Location.Row, Location.Column, Location.RowCount, Location.ColumnCount);

        public IRange DataRange
        {
            get
            {
                int first = Location.Row + (ShowHeaders ? 1 : 0);
                int rows = Math.Max(1, Location.Row2 - first + 1);
                return sheet.Range(first, Location.Column, rows, Location.ColumnCount);
            }
        }

        public bool ShowHeaders { get; }

        public bool ShowAutoFilter { get; set; }

        /// <summary>The table's auto filter (over its whole block), or null.</summary>
        public AutoFilter AutoFilter { get; internal set; }

        public bool AutoGenerateColumns { get; set; }

        public ITableStyle TableStyle { get; set; }

        public string[] ColumnNames =>
            Enumerable.Range(0, Location.ColumnCount)
                      .Select(j => ShowHeaders ? Convert.ToString(sheet.GetValue(Location.Row, Location.Column + j), CultureInfo.CurrentCulture) : "Column" + (j + 1))
                      .ToArray();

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
        }

        /// <summary>Moves the table to a new block (same header row); new columns get default header names.</summary>
        public void Resize(Reference block)
        {
            Location = block;
            if (ShowHeaders)
                for (int j = 0; j < block.ColumnCount; j++)
                    if (sheet.GetValue(block.Row, block.Column + j) == null)
                        sheet.SetValue(block.Row, block.Column + j, "Column" + (j + 1).ToString(CultureInfo.InvariantCulture));
            if (AutoFilter != null) AutoFilter.Range = block;
            sheet.Workbook?.Invalidate();
        }

        public void Delete() => sheet.Tables.Remove(this);

        public override string ToString() => Name;
    }
}
