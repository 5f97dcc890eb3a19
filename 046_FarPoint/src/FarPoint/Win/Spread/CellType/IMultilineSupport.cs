namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type whose editor can take several lines.
    /// </summary>
    public interface IMultilineSupport
    {
        bool Multiline { get; set; }
    }
}
