/*
 * Holds the built-in colour data of a workbook and the arithmetic for theme tints. Indexed maps a
 * palette index to ARGB, falling back to the system window colours outside the 64-entry table.
 * ApplyTint converts a colour to hue, saturation and lightness, changes only the lightness, and
 * converts back through Hue and ToByte, keeping the alpha byte.
 */
using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The default indexed palette and theme of a workbook, and the tint rule of theme colours.</summary>
    internal static class ColorPalette
    {
        /// <summary>
        /// Sixty-four entries, so Indexed serves indexes 0 to 63 from here.
        /// </summary>
        private static readonly uint[] indexed =
        {
            0xFF000000, 0xFFFFFFFF, 0xFFFF0000, 0xFF00FF00, 0xFF0000FF, 0xFFFFFF00, 0xFFFF00FF, 0xFF00FFFF,
            0xFF000000, 0xFFFFFFFF, 0xFFFF0000, 0xFF00FF00, 0xFF0000FF, 0xFFFFFF00, 0xFFFF00FF, 0xFF00FFFF,
            0xFF800000, 0xFF008000, 0xFF000080, 0xFF808000, 0xFF800080, 0xFF008080, 0xFFC0C0C0, 0xFF808080,
            0xFF9999FF, 0xFF993366, 0xFFFFFFCC, 0xFFCCFFFF, 0xFF660066, 0xFFFF8080, 0xFF0066CC, 0xFFCCCCFF,
            0xFF000080, 0xFFFF00FF, 0xFFFFFF00, 0xFF00FFFF, 0xFF800080, 0xFF800000, 0xFF008080, 0xFF0000FF,
            0xFF00CCFF, 0xFFCCFFFF, 0xFFCCFFCC, 0xFFFFFF99, 0xFF99CCFF, 0xFFFF99CC, 0xFFCC99FF, 0xFFFFCC99,
            0xFF3366FF, 0xFF33CCCC, 0xFF99CC00, 0xFFFFCC00, 0xFFFF9900, 0xFFFF6600, 0xFF666699, 0xFF969696,
            0xFF003366, 0xFF339966, 0xFF003300, 0xFF333300, 0xFF993300, 0xFF993366, 0xFF333399, 0xFF333333,
        };

        /// <summary>Background 1, Text 1, Background 2, Text 2, Accent 1..6, hyperlink, followed hyperlink.</summary>
        internal static readonly int[] DefaultTheme = unchecked(new[]
        {
            (int)0xFFFFFFFF, (int)0xFF000000, (int)0xFFE7E6E6, (int)0xFF44546A, (int)0xFF4472C4, (int)0xFFED7D31,
            (int)0xFFA5A5A5, (int)0xFFFFC000, (int)0xFF5B9BD5, (int)0xFF70AD47, (int)0xFF0563C1, (int)0xFF954F72,
        });

        /// <summary>The colour of a palette index; 64 is the window text, 65 the window background.</summary>
        internal static uint Indexed(int index)
        {
            if (index >= 0 && index < indexed.Length) return indexed[index];
            // The system colours are read at each call, so 64 and 65 follow the current desktop
            // settings.
            if (index == 65) return unchecked((uint)System.Drawing.SystemColors.Window.ToArgb());
            // Index 64, any negative index and any index above 65 all land here.
            return unchecked((uint)System.Drawing.SystemColors.WindowText.ToArgb());
        }

        /// <summary>Darkens (tint &lt; 0) or lightens (tint &gt; 0) a colour in its luminance.</summary>
        internal static uint ApplyTint(uint argb, double tint)
        {
            if (tint == 0) return argb;
            // Channels are scaled to the range 0 to 1; alpha is left out until the end.
            double r = ((argb >> 16) & 0xFF) / 255.0, g = ((argb >> 8) & 0xFF) / 255.0, b = (argb & 0xFF) / 255.0;
            double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
            double l = (max + min) / 2, h = 0, s = 0;
            // A grey (equal channels) keeps hue and saturation 0, so tinting it gives another
            // grey.
            if (max != min)
            {
                double d = max - min;
                s = l > 0.5 ? d / (2 - max - min) : d / (max + min);
                // Adding 6 keeps the hue non-negative when red is largest and green is below blue.
                if (max == r) h = (g - b) / d + (g < b ? 6 : 0);
                else if (max == g) h = (b - r) / d + 2;
                else h = (r - g) / d + 4;
                h /= 6;
            }
            // A negative tint scales lightness toward 0, and a positive one moves it toward 1:
            // lightness 0.5 with tint 0.4 gives 0.5*0.6+0.4 = 0.7, and with tint -0.25 gives
            // 0.375.
            l = tint < 0 ? l * (1 + tint) : l * (1 - tint) + tint;
            double q = l < 0.5 ? l * (1 + s) : l + s - l * s, p = 2 * l - q;
            // Worked through for pure red with tint 0.5: l becomes 0.75, q = 1, p = 0.5, giving R
            // 255, G 128, B 128.
            byte R = ToByte(Hue(p, q, h + 1.0 / 3)), G = ToByte(Hue(p, q, h)), B = ToByte(Hue(p, q, h - 1.0 / 3));
            return (argb & 0xFF000000) | ((uint)R << 16) | ((uint)G << 8) | B;
        }

        /// <summary>
        /// Turns one hue offset back into a channel value, after wrapping the offset into 0 to 1.
        /// </summary>
        private static double Hue(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1.0 / 6) return p + (q - p) * 6 * t;
            if (t < 0.5) return q;
            if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
            return p;
        }

        /// <summary>
        /// Clamps to 0..255 after rounding, so small float overshoots cannot wrap around.
        /// </summary>
        private static byte ToByte(double v) => (byte)Math.Max(0, Math.Min(255, Math.Round(v * 255)));
    }
}
