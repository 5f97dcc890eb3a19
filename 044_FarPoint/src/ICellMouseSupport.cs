/*
 * Extends IReservedMouseSupport with one read-only flag, SupportsMouseSelection.
 */
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;

internal interface ICellMouseSupport : IReservedMouseSupport
{
    bool SupportsMouseSelection { get; }
}
