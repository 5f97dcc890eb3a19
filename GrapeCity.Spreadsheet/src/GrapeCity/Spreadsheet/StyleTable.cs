using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The named styles of a workbook; Normal is the style of every cell that has none of its own.</summary>
    public sealed class StyleTable : IStyles
    {
        private readonly Dictionary<string, StyleFormat> named = new Dictionary<string, StyleFormat>(StringComparer.OrdinalIgnoreCase);

        public StyleTable()
        {
            named["Normal"] = new StyleFormat();
            named["Comma"] = new StyleFormat { NumberFormat = new NumberFormat("#,##0.00") };
            named["Currency"] = new StyleFormat { NumberFormat = new NumberFormat("\"$\"#,##0.00") };
            named["Percent"] = new StyleFormat { NumberFormat = new NumberFormat("0%") };
            named["Hyperlink"] = new StyleFormat { Font = new Font { Underline = UnderlineStyle.Single, Color = Color.FromArgb(unchecked((int)0xFF0563C1)) } };
        }

        public StyleFormat NormalStyle => named["Normal"];

        public StyleFormat this[BuiltInStyle style] => named[style.ToString()];

        public StyleFormat this[string name] => named.TryGetValue(name, out var s) ? s : null;

        /// <summary>Adds a named style (a copy of Normal) or gives the existing one.</summary>
        public StyleFormat Add(string name)
        {
            if (!named.TryGetValue(name, out var s))
                named[name] = s = NormalStyle.Clone();
            return s;
        }

        public IEnumerable<string> StyleNames => named.Keys;
    }
}
