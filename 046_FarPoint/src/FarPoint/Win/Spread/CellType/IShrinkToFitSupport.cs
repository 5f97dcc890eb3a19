namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type whose text can be made smaller to fit the width of the cell.
    /// </summary>
    public interface IShrinkToFitSupport
    {
        bool ShrinkToFit { get; set; }
    }
}
