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

            /// <summary>
            /// A colour back as <typeparamref name="T"/>: as text "#RRGGBB" ("#AARRGGBB" when not opaque; theme colours resolved
            /// through the workbook's theme, empty text for an empty colour), or the colour itself when <typeparamref name="T"/> is a colour.
            /// </summary>
            public static T ConvertBack<T>(Color color, IWorkbook workbook)
            {
                if (typeof(T) == typeof(Color)) return (T)(object)color;
                string text = string.Empty;
                if (!color.IsEmpty())
                {
                    int argb = new ColorManager().ToArgbColor(workbook, color).ToArgb();
                    uint value = unchecked((uint)argb);
                    text = (value >> 24) == 0xFF
                        ? "#" + (value & 0xFFFFFF).ToString("X6", CultureInfo.InvariantCulture)
                        : "#" + value.ToString("X8", CultureInfo.InvariantCulture);
                }
                return (T)System.Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
        }
    }
}
