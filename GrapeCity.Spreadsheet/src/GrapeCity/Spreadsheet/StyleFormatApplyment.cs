using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Which groups of a style a cell format applies (as a named style's "include" boxes).</summary>
    [Flags]
    public enum StyleFormatApplyment
    {
        None = 0,
        Number = 1,
        Font = 2,
        Alignment = 4,
        Border = 8,
        Fill = 16,
        Protection = 32,
    }
}
