/*
 * Supplies one read-only AppearanceStyleInfo through InvalidCellStyle.
 */
using FarPoint.Win.Spread;

internal interface IInvalidStyleSource
{
    AppearanceStyleInfo InvalidCellStyle { get; }
}
