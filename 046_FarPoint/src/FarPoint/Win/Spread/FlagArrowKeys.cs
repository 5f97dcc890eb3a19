using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Arrow keys that move the active cell out of an editor.
    /// </summary>
    [Flags]
    public enum FlagArrowKeys
    {
        None = 0,
        Left = 1,
        Right = 2,
        Up = 4,
        Down = 8,
        All = Left | Right | Up | Down
    }
}
