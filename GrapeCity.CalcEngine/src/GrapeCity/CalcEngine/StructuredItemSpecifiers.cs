using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>StructuredItemSpecifiers values as the callers name them.</summary>
    [Flags]
    public enum StructuredItemSpecifiers
    {
        None = 0,
        All = -1,
        Data = 2,
        Headers = 4,
        ThisRow = 8,
        Totals = 16,
    }
}
