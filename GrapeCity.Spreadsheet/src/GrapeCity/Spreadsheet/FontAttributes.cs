using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The parts of a <see cref="Font"/> that are set (the others come from the style below).</summary>
    [Flags]
    public enum FontAttributes
    {
        None = 0,
        Name = 1,
        Size = 2,
        Bold = 4,
        Italic = 8,
        Underline = 16,
        Strikethrough = 32,
        Color = 64,
        VerticalAlign = 128,
        Family = 256,
        ThemeFont = 512,
        Style = Bold | Italic,
        All = 1023,
    }
}
