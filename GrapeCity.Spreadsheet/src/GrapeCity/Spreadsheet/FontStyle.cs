using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>FontStyle values as the callers name them.</summary>
    [Flags]
    public enum FontStyle
    {
        None = 0,
        Bold = 1,
        BoldItalic = 2,
        BoldItalicStrikethrough = 4,
        BoldStrikethrough = 8,
        Italic = 16,
        ItalicStrikethrough = 32,
        Regular = 64,
        Strikeout = 128,
        Strikethrough = 256,
        Underline = 512,
    }
}
