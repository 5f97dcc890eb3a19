namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type whose editor can be read-only.
    /// </summary>
    public interface IReadOnlySupport
    {
        bool ReadOnly { get; set; }
    }
}
