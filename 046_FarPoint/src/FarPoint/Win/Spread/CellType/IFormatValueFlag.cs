namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Marks a cell type that formats the value itself rather than leaving it to the sheet.
    /// </summary>
    public interface IFormatValueFlag
    {
    }
}
