namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Part of the sheet in which a renderer paints a cell.
    /// </summary>
    public enum PaintingLocation
    {
        Viewport = 0,
        ColumnHeader = 1,
        RowHeader = 2,
        Corner = 3,
        ColumnFooter = 4,
        FooterCorner = 5
    }
}
