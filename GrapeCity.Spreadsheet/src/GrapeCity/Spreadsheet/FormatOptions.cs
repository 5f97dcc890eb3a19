using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Options of formatting a value.</summary>
    [Flags]
    public enum FormatOptions
    {
        None = 0,
        AllowOverflow = 1,
        AllowRepeat = 2,
        Date1904 = 4,
        DoNotFormatNull = 8,
        ExcelCompatible = 16,
        IgnoreFill = 32,
        UnquotePrefix = 64,
    }
}
