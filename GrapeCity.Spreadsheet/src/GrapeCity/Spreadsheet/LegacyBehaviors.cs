using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Behaviours of the earlier grid a control keeps (each bit turns one on).</summary>
    [Flags]
    public enum LegacyBehaviors
    {
        None = 0,
        Style = 1,
        CalculationEngine = 2,
        Protect = 4,
        PropertyDefaults = 8,
        AutoRowHeight = 16,
        KeepFormulaOnSetValue = 32,
        PreferTextOnExport = 64,
        SelectBlockOptimization = 128,
        All = Style | CalculationEngine | Protect | PropertyDefaults | AutoRowHeight | KeepFormulaOnSetValue | PreferTextOnExport | SelectBlockOptimization,
    }
}
