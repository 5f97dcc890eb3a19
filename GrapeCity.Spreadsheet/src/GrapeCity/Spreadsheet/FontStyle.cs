using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The weight, slant and strike-through of a font.</summary>
    [Flags]
    public enum FontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Strikethrough = 4,
    }
}
