using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The tables of a grid worksheet (made by the grid's factory): the worksheet's tables with the
    /// renaming of table columns whose header cells were written over by a paste.
    /// </summary>
    public class SpreadTables : Tables
    {
        public SpreadTables(Worksheet worksheet)
            : base(worksheet)
        {
        }

        /// <summary>
        /// Names again the columns of the tables whose header row lies in the block (row..row2,
        /// column..column2): each column takes its header cell's text, an empty header the generated
        /// "ColumnN" name, and a name met before in the same table a number after it, so the names
        /// of a table stay unique.
        /// </summary>
        internal void RegenerateColumnNamesForTablesInRange(Worksheet worksheet, int row, int column, int row2, int column2)
        {
            foreach (Table table in Query(row, column, row2, column2, false))
            {
                Reference location = table.Location;
                if (!table.ShowHeaders || location.Row < row || location.Row > row2)
                    continue;
                var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < location.ColumnCount; i++)
                {
                    object value = worksheet.GetValue(location.Row, location.Column + i);
                    string text = value == null ? null : Convert.ToString(value, CultureInfo.CurrentCulture);
                    string name = string.IsNullOrEmpty(text) ? "Column" + (i + 1).ToString(CultureInfo.InvariantCulture) : text;
                    string unique = name;
                    for (int n = 2; !used.Add(unique); n++)
                        unique = name + n.ToString(CultureInfo.InvariantCulture);
                    if (!string.Equals(unique, text, StringComparison.Ordinal))
                        table.SetColumnName(i, unique);
                }
            }
        }
    }
}
