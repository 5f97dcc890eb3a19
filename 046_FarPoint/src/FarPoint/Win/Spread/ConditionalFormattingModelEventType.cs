/*
 * Kinds of change a conditional formatting model reports, from single items to row, column and
 * bulk operations.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    public enum ConditionalFormattingModelEventType
    {
        ItemAdded,
        ItemRemoved,
        ItemChanged,
        ColumnsAdded,
        ColumnsRemoved,
        RowsAdded,
        RowsRemoved,
        Cleared,
        Swaped,
        Moved,
        Copied,
        EffectChanged
    }
}
