using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The label, date and value filters a pivot field keeps (at most one label or date filter and one value filter).</summary>
    public sealed class PivotFilters : IPivotFilters
    {
        private readonly List<PivotFilter> items;

        internal PivotFilters(List<PivotFilter> items) { this.items = items; }

        public int Count => items.Count;

        public IPivotFilter this[int index] => items[index];
    }
}
