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

        /// <summary>The host paints the colour a format section names ([Red]...), given in the result.</summary>
        CalculatedColor = 128,

        /// <summary>Dates and times without a format of their own follow the system's date and time patterns.</summary>
        UseSystemDateTimeFormat = 256,

        /// <summary>Values are turned into text as the formula engine does (the editor's text of a value).</summary>
        UseCalcEngine = 512,
    }
}
