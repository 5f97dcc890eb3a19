namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Optimized for version some APIs.
    /// </summary>
    public interface IOptimizedEnumerationSupport3 : IOptimizedEnumerationSupport2
    {
        /// <summary>
        /// Specifies a value that indicates whether the calculation is ignored.
        /// </summary>
        bool IgnoreFormula { get;set;}
    }
}
