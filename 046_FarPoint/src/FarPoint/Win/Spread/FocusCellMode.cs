using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Which strips through the active cell the control highlights as focus: none, the active row,
    /// the active column, or both.
    /// </summary>
    [Flags]
    public enum FocusCellMode
    {
        None = 0,
        Row = 1,
        Column = 2
    }
}
