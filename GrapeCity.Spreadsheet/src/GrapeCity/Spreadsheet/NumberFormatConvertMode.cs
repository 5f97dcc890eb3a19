using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>How typed text is read as a value of a number format.</summary>
    [Flags]
    public enum NumberFormatConvertMode
    {
        None = 0,
        AllowNumber = 1,
        AllowDateTime = 2,
        AllowBoolean = 4,
        AllowError = 8,
        All = AllowNumber | AllowDateTime | AllowBoolean | AllowError,
    }
}
