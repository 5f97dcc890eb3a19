namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// The converter of the CellType properties (cells, rows, columns, styles, titles) in the
    /// property grid of the designer: the cell type shows as the name of its type, with its
    /// settings expandable under it.
    /// </summary>
    internal class DesignTimeCellTypeConverter : CellTypeConverter
    {
    }
}
