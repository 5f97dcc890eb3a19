using System;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>What an action changed, for the UI to update (several may be combined).</summary>
    [Flags]
    public enum ActionCategory
    {
        None = 0,
        ActiveCell = 1,
        Cell = 2,
        Comment = 4,
        Dimension = 8,
        Drawing = 16,
        Formula = 32,
        FormulaBar = 64,
        Header = 128,
        Layout = 256,
        ModelReset = 512,
        ObjectBounds = 1024,
        PrintMarginsChanged = 2048,
        Redraw = 4096,
        ResetCellSpans = 8192,
        Rows = 16384,
        Sparkline = 32768,
        Style = 65536,
        TabStrip = 131072,
        Table = 262144,
        Value = 524288,
        View = 1048576,
        Viewport = 2097152,
        Visibility = 4194304,
        WindowSize = 8388608,
        /// <summary>The action changed charts.</summary>
        ModifyCharts = 16777216,
    }
}
