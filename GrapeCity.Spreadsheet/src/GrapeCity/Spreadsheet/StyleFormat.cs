using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The formatting of a cell: number format, font, fill colour, alignment, borders and protection.
    /// </summary>
    [Serializable]
    public sealed class StyleFormat
    {
        private Dictionary<BordersIndex, Border> borders;

        public StyleFormat()
        {
            NumberFormat = new NumberFormat(string.Empty);
            Font = new Font();
            Locked = true;
            VerticalAlignment = VerticalAlignment.Bottom;
        }

        public NumberFormat NumberFormat { get; set; }

        public Font Font { get; set; }

        /// <summary>The background colour; empty for none.</summary>
        public Color FillColor { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public bool WrapText { get; set; }

        public int IndentLevel { get; set; }

        /// <summary>Locked cells cannot be edited while their sheet is protected.</summary>
        public bool Locked { get; set; }

        /// <summary>Hidden formulas are not shown while their sheet is protected.</summary>
        public bool FormulaHidden { get; set; }

        /// <summary>The border of one edge (made empty on first use).</summary>
        public Border this[BordersIndex index]
        {
            get
            {
                if (borders == null) borders = new Dictionary<BordersIndex, Border>();
                if (!borders.TryGetValue(index, out var b)) borders[index] = b = new Border();
                return b;
            }
        }

        public bool HasBorder(BordersIndex index) => borders != null && borders.TryGetValue(index, out var b) && b.LineStyle != BorderLineStyle.None;

        /// <summary>The formatter of this style's number format, for the workbook's culture (or <paramref name="culture"/>).</summary>
        public IFormatter GetFormatter(IWorkbook workbook, CultureInfo culture)
        {
            return NumberFormat.GetFormatter(culture ?? workbook?.WorkbookSet?.Culture ?? CultureInfo.CurrentCulture);
        }

        public StyleFormat Clone()
        {
            var s = (StyleFormat)MemberwiseClone();
            s.NumberFormat = NumberFormat.Clone();
            s.Font = Font.Clone();
            if (borders != null)
            {
                s.borders = new Dictionary<BordersIndex, Border>();
                foreach (var kv in borders) s.borders[kv.Key] = kv.Value.Clone();
            }
            return s;
        }
    }
}
