/*
 * Cloneable filter item with a read-only Label and a settable ObjectValue.
 */
using FarPoint.Win.Spread;
using System;

internal interface IListFilterItem : IFilterItem, ICloneable
{
    string Label { get; }

    object ObjectValue { get; set; }

    bool IsObjectValueEditable { get; }
}
