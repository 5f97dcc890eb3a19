namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Optimized version of some APIs.
    /// </summary>
    public interface IOptimizedSheetAxisModelSupport2 : IOptimizedSheetAxisModelSupport 
    {
        /// <summary>
        /// Should be called after the model is changed.
        /// </summary>
        void SetDirty();
    }
}
