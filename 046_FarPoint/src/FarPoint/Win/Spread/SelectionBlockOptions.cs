/*
 * Bit flags; Rows | Columns equals 6, and None is zero.
 */
using System;

namespace FarPoint.Win.Spread
{
    [Flags()]
    public enum SelectionBlockOptions
    {
        None = 0,
        Cells = 1,
        Rows = 2,
        Columns = 4,
        Sheet = 8
    }
}
