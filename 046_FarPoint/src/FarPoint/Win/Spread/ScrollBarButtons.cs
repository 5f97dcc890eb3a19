/*
 * Serializable bit flags; Thumb | LineUpDown gives 3, and None is zero.
 */
using System;

namespace FarPoint.Win.Spread
{

    [Flags, Serializable]
    public enum ScrollBarButtons
    {
        None = 0,
        Thumb = 1,
        LineUpDown = 2,
        PageUpDown = 4,
        HomeEnd = 8,
    }
}
