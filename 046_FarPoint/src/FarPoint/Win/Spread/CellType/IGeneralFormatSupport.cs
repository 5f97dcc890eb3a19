namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Marks a cell type that formats values with the general number format.
    /// </summary>
    public interface IGeneralFormatSupport
    {
    }
}
