/*
 * Bit flags with IncludeAll as zero; Off | ExcludeSpans equals 9.
 */
using System;

namespace FarPoint.Win.Spread
{
    [Flags]
    public enum PreferredSizeRowOptions
    {
        IncludeAll = 0,
        Off = 1,
        ExcludeHeaders = 4,
        ExcludeSpans = 8,
    }
}
