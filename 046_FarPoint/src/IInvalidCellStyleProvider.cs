using System;
using FarPoint.Win.Spread;

/// <summary>
/// A validate action that gives the style of a cell whose value is invalid.
/// </summary>
internal interface IInvalidCellStyleProvider
{
    AppearanceStyleInfo InvalidCellStyle { get; }
}
