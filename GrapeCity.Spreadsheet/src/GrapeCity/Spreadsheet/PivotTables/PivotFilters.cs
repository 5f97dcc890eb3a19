using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The label and value filters of a pivot field (the model filters by hidden items only, so none).</summary>
    public sealed class PivotFilters : IPivotFilters
    {
        private readonly List<IPivotFilter> items = new List<IPivotFilter>();

        public int Count => items.Count;

        public IPivotFilter this[int index] => items[index];
    }
}
