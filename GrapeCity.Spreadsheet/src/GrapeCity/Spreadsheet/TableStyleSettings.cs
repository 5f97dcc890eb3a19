using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Which optional parts of its style a table shows: row stripes, column stripes, first and last column.</summary>
    [Flags]
    public enum TableStyleSettings
    {
        None = 0,
        IsRowEnabled = 1,
        IsColumnEnabled = 2,
        IsFirstColumnFormatted = 4,
        IsLastColumnFormatted = 8,
    }
}
