using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>CellRenderOptions values as the callers name them.</summary>
    [Flags]
    public enum CellRenderOptions
    {
        None = 0,
        CalculatedStyle = 1,
        Default = 2,
        DoNotUse = 4,
    }
}
