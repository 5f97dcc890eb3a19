using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A direction to move the active cell or a selection in (several may be combined).</summary>
    [Flags]
    public enum Direction
    {
        None = 0,
        Backward = 1,
        Down = 2,
        Forward = 4,
        Left = 8,
        NextSheet = 16,
        PreviousSheet = 32,
        Right = 64,
        Up = 128,
        Default = Down,
    }
}
