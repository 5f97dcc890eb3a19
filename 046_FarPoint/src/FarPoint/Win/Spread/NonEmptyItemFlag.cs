/*
 * Bit flags that combine with OR: Data | Style equals 3.
 */
using System;

namespace FarPoint.Win.Spread
{
    [Flags]
    public enum NonEmptyItemFlag
    {
        Data = 1,
        Style = 2
    }
}
