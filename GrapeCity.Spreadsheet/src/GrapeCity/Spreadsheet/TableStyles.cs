/*
 * Builds and holds a workbook's table and pivot styles, looked up by name without regard to case.
 * The constructor fills the list once: a pivot style for each BuiltInPivotStyles value, then 21
 * light, 28 medium and 11 dark table styles, each formatted by FormatBuiltIn. Styles added later,
 * by name or as a duplicate, go to the end. No two styles may share a name, and both adding paths
 * throw if they would. A style's Owner points back to this list so it can remove or duplicate
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The table styles of a workbook; the built-in pivot styles are always there.</summary>
    public sealed class TableStyles : ITableStyles
    {
        private readonly List<ITableStyle> items = new List<ITableStyle>();

        public TableStyles()
        {
            // Each pivot style is named by its enum value's text, which is how the
            // BuiltInPivotStyles indexer finds it again.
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
            {
                // Names come out as prefix plus number, e.g. "TableStyleMedium9", using invariant
                // digits.
                var style = new TableStyle(prefix + i.ToString(System.Globalization.CultureInfo.InvariantCulture), false, true) { IsBuiltIn = true, Owner = this };
                FormatBuiltIn(style, prefix, i);
                items.Add(style);
            }
        }

        /// <summary>
        /// Gives a built-in table style its formats, in theme colours as Excel's styles of that name: each group of seven
        /// takes the dark text colour, then the six accents (the last dark styles pair two colours). Light styles frame or
        /// line the data and stripe it in a pale tint, medium ones fill the header in the colour, dark ones fill the table.
        /// </summary>
        private static void FormatBuiltIn(TableStyle style, string prefix, int index)
        {
            // Styles come in groups of seven: indexes 1..7 are group 0, 8..14 group 1, 15..21
            // group 2 and 22..28 group 3.
            int group = (index - 1) / 7;
            // Dark 8..11 use two colours each instead of one group-of-seven colour.
            bool pair = prefix == "TableStyleDark" && index > 7;
            // For a non-pair style, the first of each seven takes Text1 and the rest take Accent1
            // plus an offset, e.g. index 10 gives (10-1)%7 = 2, so Accent1 + 1. For a pair, index
            // 8 takes Text1 and index 10 gives Accent1 + 2.
            var c = pair ? (index == 8 ? ThemeColors.Text1 : ThemeColors.Accent1 + 2 * (index - 9)) : (index - 1) % 7 == 0 ? ThemeColors.Text1 : ThemeColors.Accent1 + (index - 1) % 7 - 1;
            // The pair's second colour is the next one after c, e.g. Accent1 + 3 for index 10;
            // index 8 uses Text1 for both.
            var second = pair ? (index == 8 ? ThemeColors.Text1 : c + 1) : c;
            Color Tint(ThemeColors color, double tint) => Color.FromThemeColor(color, tint);
            BorderLine Line(Color color, BorderLineStyle line = BorderLineStyle.Thin) => new BorderLine(line, color);
            var white = Tint(ThemeColors.Background1, 0);
            // A double top line in the main colour is the default totals border; the dark branch
            // replaces it.
            var total = new Border { Top = Line(Tint(c, 0), BorderLineStyle.Double) };
            void Set(TableStyleElementType type, Color fill, Color font, bool bold, Border border)
            {
                var f = style[type].Formatting;
                // An empty fill leaves the element's fill unset, but font and border are always
                // written.
                if (!fill.IsEmpty()) f.Fill = new Fill(fill);
                var text = font.IsEmpty() ? Font.Empty : new Font(font);
                if (bold) text.Bold = true;
                f.Font = text;
                f.Border = border;
            }
            if (prefix == "TableStyleLight")
            {
                // Group 1 light styles have no stripe fill; their stripes are marked with lines
                // instead.
                var stripe = group == 1 ? Color.Empty : Tint(c, 0.8);
                // Group 2 draws a full grid, group 1 only the outer frame, group 0 just top and
                // bottom lines.
                var frame = group == 2 ? new Border { Left = Line(Tint(c, 0)), Right = Line(Tint(c, 0)), Top = Line(Tint(c, 0)), Bottom = Line(Tint(c, 0)), Horizontal = Line(Tint(c, 0)), Vertical = Line(Tint(c, 0)) }
                    : group == 1 ? new Border { Left = Line(Tint(c, 0)), Right = Line(Tint(c, 0)), Top = Line(Tint(c, 0)), Bottom = Line(Tint(c, 0)) }
                    : new Border { Top = Line(Tint(c, 0)), Bottom = Line(Tint(c, 0)) };
                // Only group 0 styles with an accent colour tint the table's text, darkened by
                // 25%.
                Set(TableStyleElementType.WholeTable, Color.Empty, group == 0 && c != ThemeColors.Text1 ? Tint(c, -0.25) : Color.Empty, false, frame);
                Set(TableStyleElementType.HeaderRow, group == 1 ? Tint(c, 0) : Color.Empty, group == 1 ? white : Color.Empty, true, new Border { Bottom = Line(Tint(c, 0)) });
                Set(TableStyleElementType.FirstRowStripe, stripe, Color.Empty, false, group == 1 ? new Border { Top = Line(Tint(c, 0)), Bottom = Line(Tint(c, 0)) } : Border.Empty);
                Set(TableStyleElementType.FirstColumnStripe, stripe, Color.Empty, false, group == 1 ? new Border { Left = Line(Tint(c, 0)), Right = Line(Tint(c, 0)) } : Border.Empty);
                Set(TableStyleElementType.FirstColumn, Color.Empty, Color.Empty, true, Border.Empty);
                Set(TableStyleElementType.LastColumn, Color.Empty, Color.Empty, true, Border.Empty);
            }
            else if (prefix == "TableStyleMedium")
            {
                // Groups 1 and 3 fill the whole table in a pale tint, so their stripes use a
                // stronger tint (0.6) to stand out.
                bool filled = group == 1 || group == 3;
                // Group 1 separates cells with white lines; the others use a 40% tint of the
                // colour.
                var inner = group == 1 ? Line(white) : Line(Tint(c, 0.4));
                Set(TableStyleElementType.WholeTable, filled ? Tint(c, 0.8) : Color.Empty, Color.Empty, false,
                    new Border { Left = inner, Right = inner, Top = inner, Bottom = inner, Horizontal = inner, Vertical = group == 1 ? inner : BorderLine.Empty });
                // Group 3 leaves the header unfilled; group 2 draws the line under the header in
                // Text1 instead of the style colour.
                Set(TableStyleElementType.HeaderRow, group == 3 ? Color.Empty : Tint(c, 0), group == 3 ? Color.Empty : white, true, new Border { Bottom = Line(group == 2 ? Tint(ThemeColors.Text1, 0) : Tint(c, 0)) });
                Set(TableStyleElementType.FirstRowStripe, Tint(c, filled ? 0.6 : 0.8), Color.Empty, false, Border.Empty);
                Set(TableStyleElementType.FirstColumnStripe, Tint(c, filled ? 0.6 : 0.8), Color.Empty, false, Border.Empty);
                Set(TableStyleElementType.FirstColumn, group == 1 || group == 2 ? Tint(c, 0) : Color.Empty, group == 1 || group == 2 ? white : Color.Empty, true, Border.Empty);
                Set(TableStyleElementType.LastColumn, group == 1 || group == 2 ? Tint(c, 0) : Color.Empty, group == 1 || group == 2 ? white : Color.Empty, true, Border.Empty);
            }
            else
            {
                // Unpaired dark styles fill the table in the colour with white text, lightening
                // Text1 and darkening accents; paired ones use a pale tint and leave the text
                // colour unset.
                Set(TableStyleElementType.WholeTable, pair ? Tint(c, 0.8) : Tint(c, c == ThemeColors.Text1 ? 0.25 : -0.25), pair ? Color.Empty : white, false, Border.Empty);
                Set(TableStyleElementType.HeaderRow, Tint(ThemeColors.Text1, 0), white, true, new Border { Bottom = Line(white, BorderLineStyle.Medium) });
                Set(TableStyleElementType.FirstRowStripe, pair ? Tint(c, 0.6) : Tint(c, c == ThemeColors.Text1 ? 0.15 : -0.5), Color.Empty, false, Border.Empty);
                Set(TableStyleElementType.FirstColumnStripe, pair ? Tint(c, 0.6) : Tint(c, c == ThemeColors.Text1 ? 0.15 : -0.5), Color.Empty, false, Border.Empty);
                Set(TableStyleElementType.FirstColumn, pair ? Tint(second, 0) : Tint(c, -0.5), white, true, Border.Empty);
                Set(TableStyleElementType.LastColumn, pair ? Tint(second, 0) : Tint(c, -0.5), white, true, Border.Empty);
                // On dark tables the double line over the totals row is white unless the style is
                // a pair.
                total = new Border { Top = Line(pair ? Tint(ThemeColors.Text1, 0) : white, BorderLineStyle.Double) };
            }
            Set(TableStyleElementType.TotalRow, Color.Empty, Color.Empty, true, total);
        }

        /// <summary>Adds a style made elsewhere (a duplicate); its name must be new.</summary>
        internal void Add(TableStyle style)
        {
            // The name check is case-insensitive, so "tablestyle1" clashes with "TableStyle1".
            if (this[style.Name] != null) throw new ArgumentException("A table style named '" + style.Name + "' already exists.", nameof(style));
            style.Owner = this;
            items.Add(style);
        }

        internal void Remove(TableStyle style)
        {
            // Owner is cleared only when the style was in this list.
            if (items.Remove(style)) style.Owner = null;
        }

        /// <summary>The name of the style new tables take, or null for the built-in one.</summary>
        public string DefaultTableStyle { get; set; }

        /// <summary>The name of the style new pivot tables take, or null for the built-in one.</summary>
        public string DefaultPivotStyle { get; set; }

        /// <summary>
        /// Counts pivot and table styles together, built-in ones included.
        /// </summary>
        public int Count => items.Count;

        /// <summary>
        /// Returns the first style whose name matches ignoring case, or null when none does.
        /// </summary>
        public ITableStyle this[string name] => items.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        public ITableStyle this[BuiltInPivotStyles style] => this[style.ToString()];

        public ITableStyle Add(string name)
        {
            if (this[name] != null) throw new ArgumentException("A table style named '" + name + "' already exists.", nameof(name));
            // A style made here is marked as both a pivot and a table style and is not built-in,
            // so it can be deleted.
            var s = new TableStyle(name, true, true) { Owner = this };
            items.Add(s);
            return s;
        }

        public IEnumerator<ITableStyle> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
