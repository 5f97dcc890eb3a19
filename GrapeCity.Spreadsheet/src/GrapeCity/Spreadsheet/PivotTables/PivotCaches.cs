using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The pivot caches of a <see cref="Workbook"/>.</summary>
    public sealed class PivotCaches : IPivotCaches
    {
        private readonly List<PivotCache> items = new List<PivotCache>();
        private readonly Workbook workbook;

        internal PivotCaches(Workbook workbook) { this.workbook = workbook; }

        internal System.Collections.Generic.IEnumerable<PivotCache> Items => items;

        public int Count => items.Count;

        public IPivotCache this[int index] => items[index];

        public IPivotCache Create(ITable table)
        {
            var cache = new PivotCache(table, null);
            items.Add(cache);
            return cache;
        }

        public IPivotCache Create(IRange range)
        {
            var cache = new PivotCache(null, range);
            items.Add(cache);
            return cache;
        }
    }
}
