/*
 * Bit flags where IncludeAll is zero, so ExcludeHeaders | ExcludeSpans gives 20.
 */
using System;

namespace FarPoint.Win.Spread
{
    [Flags]
    public enum PreferredSizeColumnOptions
    {
        IncludeAll = 0,
        Off = 1,
        ExcludeHeaders = 4,
        ExcludeFooters = 8,
        ExcludeSpans = 16,
        ExcludeWordWrap = 32,
        IncludeHidden = 64,
    }
}
