using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The table styles of a workbook; the built-in pivot styles are always there.</summary>
    public sealed class TableStyles : ITableStyles
    {
        private readonly List<ITableStyle> items = new List<ITableStyle>();

        public TableStyles()
        {
            foreach (BuiltInPivotStyles s in Enum.GetValues(typeof(BuiltInPivotStyles)))
                items.Add(new TableStyle(s.ToString(), true, false));
        }

        public int Count => items.Count;

        public ITableStyle this[string name] => items.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        public ITableStyle this[BuiltInPivotStyles style] => this[style.ToString()];

        public ITableStyle Add(string name)
        {
            if (this[name] != null) throw new ArgumentException("A table style named '" + name + "' already exists.", nameof(name));
            var s = new TableStyle(name, true, true);
            items.Add(s);
            return s;
        }

        public IEnumerator<ITableStyle> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
