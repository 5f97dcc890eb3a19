/*
 * Wraps a list of pivot items for callers, who can read it by position, enumerate it in order, or
 * look an item up by name ignoring case.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>A list of pivot items, found by name without case.</summary>
    public sealed class PivotItems : IPivotItems, IEnumerable<IPivotItem>
    {
        private readonly List<PivotItem> items;

        internal PivotItems(List<PivotItem> items) { this.items = items; }

        public int Count => items.Count;

        public IPivotItem this[int index] => items[index];

        /// <summary>
        /// This gives the first match or null, and it matches on Name, so an item whose value is
        /// null is found as "(blank)".
        /// </summary>
        public IPivotItem this[string name] => items.Find(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<IPivotItem> GetEnumerator()
        {
            foreach (var i in items) yield return i;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
