namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Marks a cell type or formatter whose cells are saved as they are: the export does not
    /// customize their value or number format.
    /// </summary>
    public interface IPreventExportCustomizable
    {
    }
}
