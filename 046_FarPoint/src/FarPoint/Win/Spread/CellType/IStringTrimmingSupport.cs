namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type that tells how its text is trimmed when it does not fit the cell.
    /// </summary>
    public interface IStringTrimmingSupport
    {
        System.Drawing.StringTrimming StringTrim { get; }
    }
}
