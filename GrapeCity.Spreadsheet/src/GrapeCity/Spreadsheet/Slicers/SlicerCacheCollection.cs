/*
 * Wraps a list of slicer caches passed in, read-only; it keeps the list itself, so later changes
 * to that list show through.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Slicers
{
    /// <summary>The slicer caches of a workbook as <see cref="ISlicerCaches"/>.</summary>
    internal sealed class SlicerCacheCollection : ISlicerCaches
    {
        private readonly List<SlicerCache> items;

        internal SlicerCacheCollection(List<SlicerCache> items) { this.items = items; }

        public int Count => items.Count;

        public SlicerCache this[int index] => items[index];

        /// <summary>
        /// Matches names ignoring case and returns the first match, or null when none matches.
        /// </summary>
        public SlicerCache this[string name] => items.Find(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
    }
}
