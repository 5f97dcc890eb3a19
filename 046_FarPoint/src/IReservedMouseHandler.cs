/// <summary>
/// A reserved mouse part of a cell type (see FarPoint.Win.Spread.CellType.IReservedMouseSupport)
/// that decides whether a press on it also selects in the sheet: the view selects only while
/// IsMouseReserved is true.
/// </summary>
internal interface IReservedMouseHandler
{
    bool IsMouseReserved { get; }
}
