using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The weight and slant of a font.</summary>
    [Flags]
    public enum FontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
    }
}
