namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Counts visible items along an axis without walking every index. The caller passes the total
    /// item count as the upper bound.
    /// </summary>
    public interface IOptimizedSheetAxisModelSupport
    {
        /// <summary>
        ///  Returns the number of visible rows
        /// </summary>
        int GetVisibleCount(int totalCount);

    }
}
