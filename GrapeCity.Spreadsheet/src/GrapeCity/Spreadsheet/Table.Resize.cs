using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A table given other bounds on its sheet.</summary>
    public partial class Table
    {
        /// <summary>
        /// Puts the table over sheet columns <paramref name="firstColumn"/>..<paramref name="lastColumn"/> with <paramref name="rowCount"/>
        /// data rows (-1 keeps the count), its top row staying; the cells stay where they are. Columns still covered keep their
        /// settings, new ones take their header cell's text (or get a "ColumnN" name written there); the totals row moves to the new
        /// bottom. Formulas naming the table follow it by its name, so <paramref name="adjustFormulas"/> asks for nothing more here.
        /// </summary>
        public ActionResult<Table> Resize(int firstColumn, int lastColumn, int rowCount, bool adjustFormulas)
        {
            if (sheet == null) return Fail("The table is not on a sheet.");
            if (firstColumn < 0 || lastColumn < firstColumn || lastColumn >= sheet.ColumnCount)
                return Fail("The columns are outside the sheet.", typeof(ArgumentOutOfRangeException));
            int dataRows = rowCount < 0 ? DataRow2 - DataRow + 1 : rowCount;
            if (dataRows < 1) return Fail("A table keeps at least one data row.");
            int row2 = Location.Row + (ShowHeaders ? 1 : 0) + dataRows + (showTotals ? 1 : 0) - 1;
            if (row2 >= sheet.RowCount) return Fail("The rows would run past the end of the sheet.", typeof(ArgumentOutOfRangeException));
            var range = new Reference(Location.Row, firstColumn, row2, lastColumn);
            for (int i = 0; i < sheet.Tables.Count; i++)
                if (sheet.Tables[i] != this && sheet.Tables[i].Location.Intersects(range))
                    return Fail("A table cannot overlap another table.");

            SyncColumns();
            var old = Location;
            if (showTotals) sheet.Clear(old.Row2, old.Column, 1, old.ColumnCount, ManipulationOptions.Data);
            var kept = new List<TableColumn>();
            var added = new List<int>();
            for (int c = firstColumn; c <= lastColumn; c++)
            {
                if (c >= old.Column && c <= old.Column2) { kept.Add(columns[c - old.Column]); continue; }
                var column = NewColumn();
                columns.Add(column);
                kept.Add(column);
                added.Add(c);
            }
            columns.Clear();
            columns.AddRange(kept);
            Location = range;
            if (ShowHeaders)
                foreach (int c in added)
                {
                    var header = sheet.GetValue(range.Row, c);
                    var column = columns[c - firstColumn];
                    if (header == null || Convert.ToString(header, System.Globalization.CultureInfo.CurrentCulture).Length == 0)
                        sheet.SetValue(range.Row, c, column.StoredName);
                    else
                        column.StoredName = Convert.ToString(header, System.Globalization.CultureInfo.CurrentCulture);
                }
            if (showTotals) WriteTotalsRow();
            if (AutoFilter != null) AutoFilter.Range = new Reference(Location.Row, Location.Column, DataRow2, Location.Column2);
            Invalidate();
            return ActionResult<Table>.Succeeded(this);
        }
    }
}
