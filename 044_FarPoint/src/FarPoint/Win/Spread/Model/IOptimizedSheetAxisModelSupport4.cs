namespace FarPoint.Win.Spread.Model
{
    ///<summary>
    /// Gets the next non-empty index.
    ///</summary>
    public interface IOptimizedSheetAxisModelSupport4 : IOptimizedSheetAxisModelSupport3
    {
        ///<summary>
        /// Gets the next non-empty index.
        ///</summary>
        int NextNonEmptyIndex(int index);
    }
}
