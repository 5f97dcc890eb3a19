namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type: one object that formats, paints and edits the cells it is set on.
    /// </summary>
    public interface ICellType : IEditor, IRenderer, IFormatter
    {
    }
}
