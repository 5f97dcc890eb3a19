using System;
namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The directions in which a drawing object can be resized.</summary>
    [Flags]
    public enum SizeAdjustmentDirection
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
    }
}
