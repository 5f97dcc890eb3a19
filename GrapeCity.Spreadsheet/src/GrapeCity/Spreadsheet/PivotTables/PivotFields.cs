/*
 * Wraps a list of pivot fields for callers, who can read it by position, look a field up by name
 * ignoring case, or enumerate it in list order. The given list is stored, not copied.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>A list of pivot fields, found by name without case.</summary>
    public sealed class PivotFields : IPivotFields
    {
        private readonly List<PivotField> items;

        internal PivotFields(List<PivotField> items) { this.items = items; }

        public int Count => items.Count;

        public IPivotField this[int index] => items[index];

        /// <summary>
        /// Display names win: a source name is tried only when no field's Name matches, and with no
        /// match at all the result is null.
        /// </summary>
        public IPivotField this[string name] =>
            items.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
            ?? items.Find(f => string.Equals(f.SourceName, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<IPivotField> GetEnumerator()
        {
            foreach (var f in items) yield return f;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
