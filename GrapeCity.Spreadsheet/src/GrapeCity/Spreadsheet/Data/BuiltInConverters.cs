using System;
using System.Globalization;

namespace GrapeCity.Spreadsheet.Data
{
    /// <summary>Converters of text typed by the user into model values.</summary>
    public static class BuiltInConverters
    {
        /// <summary>Colours from text: "#RRGGBB", "RRGGBB", "#AARRGGBB", or a colour name ("Red").</summary>
        public static class ColorConverter
        {
            /// <summary>The colour a text names, or <see cref="Color.Empty"/> when it names none.</summary>
            public static Color Convert(string text, IWorkbook workbook)
            {
                if (string.IsNullOrWhiteSpace(text)) return Color.Empty;
                string s = text.Trim();
                if (s.StartsWith("#", StringComparison.Ordinal)) s = s.Substring(1);
                if ((s.Length == 6 || s.Length == 8) && uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint argb))
                    return Color.FromArgb(unchecked((int)(s.Length == 6 ? 0xFF000000 | argb : argb)));
                var named = System.Drawing.Color.FromName(text.Trim());
                return named.IsKnownColor ? Color.FromArgb(named.ToArgb()) : Color.Empty;
            }
        }
    }
}
