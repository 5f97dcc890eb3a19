/*
 * Makes resized copies of a font that keep its family, style, unit and GDI settings, and gives
 * null for a null font.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Gc = GrapeCity.Spreadsheet;
using GcWin = GrapeCity.Spreadsheet.Win;

/// <summary>
/// Creates scaled copies of fonts.
/// </summary>
internal class FontScaler
{
    public static Font Scale(Font font, float factor)
    {
        return ScaleWithOffset(font, factor, 0f);
    }

    public static Font ScaleWithOffset(Font font, float factor, float pointAdjustment)
    {
        if (font == null)
        {
            return null;
        }
        // The size is multiplied first and then shifted: 10 pt × 1.5 + 1 = 16 pt. Anything below
        // 0.001 is raised to 0.001 so the Font constructor always receives a positive size.
        float num = font.Size * factor;
        num += pointAdjustment;
        return WithSize(font, Math.Max(num, 0.001f));
    }

    public static Font WithSize(Font font, float size)
    {
        return new Font(font.FontFamily, size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
    }
}
