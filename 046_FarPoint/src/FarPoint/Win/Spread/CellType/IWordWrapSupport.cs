namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type whose text wraps within the cell.
    /// </summary>
    public interface IWordWrapSupport
    {
        bool WordWrap { get; set; }
    }
}
