namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type that can show its value without editing it (static).
    /// </summary>
    public interface IStaticSupport
    {
        bool Static { get; set; }
    }
}
