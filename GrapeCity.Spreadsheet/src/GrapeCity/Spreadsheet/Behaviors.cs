using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Optional behaviours of the workbooks of a set.</summary>
    [Flags]
    public enum Behaviors
    {
        None = 0,
        /// <summary>Setting a value in a cell with a formula keeps the formula (the value shows until the next calculation).</summary>
        KeepFormulaOnSetValue = 1,
        /// <summary>Filtering also hides rows of the frozen area.</summary>
        FrozenRowsFiltered = 2,
        /// <summary>Sorting a column also moves the rows of the frozen area.</summary>
        SortColumnIncludeFrozenArea = 4,
        /// <summary>A range found around a cell (for a filter or sort) reaches past blank rows.</summary>
        IncludeBlankRowInRange = 8,
    }
}
