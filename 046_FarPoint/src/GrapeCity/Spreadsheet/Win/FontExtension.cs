using System;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The font creator the grid hands to <see cref="GrapeCity.Spreadsheet.Font.ToGdiFont"/>: it turns a
    /// model font (already resolved against the theme and the default font) into a GDI+ font at a zoom.
    /// </summary>
    internal static class FontExtension
    {
        /// <summary>
        /// A GDI+ font for <paramref name="font"/> at <paramref name="zoom"/>. When
        /// <paramref name="previous"/> is a GDI+ font with the same face, size and style it is returned
        /// as it is, so a caller that keeps its last font does not create a new one on every paint.
        /// GDI+ fonts carry no rotation; rotated text is turned by the graphics that draws it, so
        /// <paramref name="rotation"/> does not change the font.
        /// </summary>
        internal static IDisposable FontCreator(Font font, Workbook workbook, float zoom, IDisposable previous, int rotation)
        {
            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            if (font.Bold)
                style |= System.Drawing.FontStyle.Bold;
            if (font.Italic)
                style |= System.Drawing.FontStyle.Italic;
            if (font.Strikethrough)
                style |= System.Drawing.FontStyle.Strikeout;
            if (font.Underline != UnderlineStyle.None)
                style |= System.Drawing.FontStyle.Underline;
            // A zero or negative zoom would make GDI+ throw; such a request is drawn at 100%.
            float size = (float)font.Size * (zoom > 0f ? zoom : 1f);
            if (size <= 0f)
                size = 11f;
            string name = string.IsNullOrEmpty(font.Name) ? System.Drawing.SystemFonts.DefaultFont.Name : font.Name;
            if (previous is System.Drawing.Font last && last.Size == size && last.Style == style
                && string.Equals(last.OriginalFontName ?? last.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                return last;
            }
            return new System.Drawing.Font(name, size, style, System.Drawing.GraphicsUnit.Point);
        }
    }
}
