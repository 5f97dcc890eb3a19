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
    }
}
