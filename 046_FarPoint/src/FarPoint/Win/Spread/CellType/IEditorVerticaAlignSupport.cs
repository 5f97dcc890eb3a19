namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// An editor that can follow the vertical alignment of the cell.
    /// </summary>
    public interface IEditorVerticaAlignSupport
    {
        bool AllowEditorVerticalAlign { get; set; }
    }
}
