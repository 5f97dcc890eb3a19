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
                items.Add(new TableStyle(s.ToString(), true, false) { IsBuiltIn = true, Owner = this });
            // The built-in table styles, by Excel's names.
            AddBuiltIn("TableStyleLight", 21);
            AddBuiltIn("TableStyleMedium", 28);
            AddBuiltIn("TableStyleDark", 11);
        }

        private void AddBuiltIn(string prefix, int count)
        {
            for (int i = 1; i <= count; i++)
                items.Add(new TableStyle(prefix + i.ToString(System.Globalization.CultureInfo.InvariantCulture), false, true) { IsBuiltIn = true, Owner = this });
        }

        /// <summary>Adds a style made elsewhere (a duplicate); its name must be new.</summary>
        internal void Add(TableStyle style)
        {
            if (this[style.Name] != null) throw new ArgumentException("A table style named '" + style.Name + "' already exists.", nameof(style));
            style.Owner = this;
            items.Add(style);
        }

        internal void Remove(TableStyle style)
        {
            if (items.Remove(style)) style.Owner = null;
        }

        /// <summary>The name of the style new tables take, or null for the built-in one.</summary>
        public string DefaultTableStyle { get; set; }

        /// <summary>The name of the style new pivot tables take, or null for the built-in one.</summary>
        public string DefaultPivotStyle { get; set; }

        public int Count => items.Count;

        public ITableStyle this[string name] => items.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        public ITableStyle this[BuiltInPivotStyles style] => this[style.ToString()];

        public ITableStyle Add(string name)
        {
            if (this[name] != null) throw new ArgumentException("A table style named '" + name + "' already exists.", nameof(name));
            var s = new TableStyle(name, true, true) { Owner = this };
            items.Add(s);
            return s;
        }

        public IEnumerator<ITableStyle> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
