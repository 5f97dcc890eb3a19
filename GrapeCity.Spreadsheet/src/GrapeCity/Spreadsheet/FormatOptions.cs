using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>FormatOptions values as the callers name them.</summary>
    [Flags]
    public enum FormatOptions
    {
        None = 0,
        Date1904 = 1,
        Default = 2,
        DoNotFormatNull = 4,
        ExcelCompatible = 8,
        IgnoreFill = 16,
        UnquotePrefix = 32,
        UseCalcEngine = 64,
        UseSystemDateTimeFormat = 128,
    }
}
