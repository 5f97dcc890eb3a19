using System;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>Which cell contents a data scan counts: plain values, formulas, or the values formulas computed.</summary>
    [Flags]
    public enum IncludeContents
    {
        None = 0,
        Value = 1,
        Formula = 2,
        AllCellContents = Value | Formula,
        CalculatedValues = 4,
        AllValues = Value | CalculatedValues,
    }
}
