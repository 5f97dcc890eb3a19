/*
 * Snapshots a table or cell block into field names and records for pivot tables. Refresh reads the
 * header row into FieldNames and every later row with a non-empty cell into Records. It then
 * refreshes each pivot table made from this cache, so those tables recompute from the new
 * snapshot. The constructor refreshes at once, so the records are filled before any table is
 * created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// The records a pivot table summarises, read from a table or a block of cells whose first row names the fields.
    /// </summary>
    public sealed class PivotCache : IPivotCache
    {
        private readonly ITable table;
        private readonly IRange range;
        private readonly List<PivotTable> pivotTables = new List<PivotTable>();

        internal PivotCache(ITable table, IRange range)
        {
            this.table = table;
            this.range = range;
            Refresh();
        }

        internal IList<PivotTable> PivotTables => pivotTables;

        public bool RefreshOnFileOpen { get; set; }

        /// <summary>
        /// A table takes precedence over the range, and its Range is read on every call.
        /// </summary>
        public IRange SourceRange => table != null ? table.Range : range;

        internal string[] FieldNames { get; private set; }

        internal List<object[]> Records { get; } = new List<object[]>();

        public void Refresh()
        {
            var src = SourceRange;
            var sheet = src.Worksheet;
            FieldNames = new string[src.ColumnCount];
            for (int j = 0; j < src.ColumnCount; j++)
            {
                object h = sheet.GetValue(src.Row, src.Column + j);
                // Blank headers get positional names, so an empty third header becomes "Column3";
                // other headers are formatted in the current culture.
                FieldNames[j] = h == null ? "Column" + (j + 1).ToString(CultureInfo.InvariantCulture) : Convert.ToString(h, CultureInfo.CurrentCulture);
            }
            Records.Clear();
            // Starting at 1 skips the header row, so a one-row source gives no records.
            for (int i = 1; i < src.RowCount; i++)
            {
                var rec = new object[src.ColumnCount];
                bool any = false;
                for (int j = 0; j < src.ColumnCount; j++)
                {
                    rec[j] = sheet.GetValue(src.Row + i, src.Column + j);
                    any |= rec[j] != null;
                }
                // Fully blank rows are dropped, so record indexes need not match sheet rows.
                if (any) Records.Add(rec);
            }
            foreach (var p in pivotTables)
                p.Refresh();
        }

        public IPivotTable CreatePivotTable(IRange destination) => CreatePivotTable(destination, null);

        public IPivotTable CreatePivotTable(IRange destination, string name)
        {
            if (destination == null) throw new ArgumentNullException(nameof(destination));
            // A default name counts the tables made so far, so with two tables already made the
            // next is "PivotTable3".
            var p = new PivotTable(this, (Worksheet)destination.Worksheet, destination.Row, destination.Column,
                                   name ?? "PivotTable" + (pivotTables.Count + 1).ToString(CultureInfo.InvariantCulture));
            // Registered so that every later cache Refresh also refreshes this table.
            pivotTables.Add(p);
            p.Refresh();
            return p;
        }
    }
}
