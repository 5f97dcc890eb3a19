namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Returns the next visible index
    /// </summary>
    public interface IOptimizedSheetAxisModelSupport3 : IOptimizedSheetAxisModelSupport2
    {
        /// <summary>
        /// Gets next visible row index.
        /// </summary>
        int NextRowVisible(int index);
    }
}
