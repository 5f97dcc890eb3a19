using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>FilterOptions values as the callers name them.</summary>
    [Flags]
    public enum FilterOptions
    {
        Default = 0,
        ContainsCell = 1,
        DefinedNameOnly = 2,
        RefersTo = 4,
        Workbook = 8,
    }
}
