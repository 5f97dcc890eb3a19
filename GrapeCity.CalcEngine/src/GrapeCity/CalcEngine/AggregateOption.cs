using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>AggregateOption values as the callers name them.</summary>
    [Flags]
    public enum AggregateOption
    {
        SkipErrors = 1,
        SkipHiddenCells = 2,
    }
}
