using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>CalcFeatures values as the callers name them.</summary>
    [Flags]
    public enum CalcFeatures
    {
        None = 0,
        DynamicArray = 1,
        IncludeDynamicArrayFeatures = 2,
        Metadata = 4,
        /// <summary>Cells show the marker and menu of a formula issue (an error or an inconsistent formula) to resolve.</summary>
        IssueResolver = 8,
    }
}
