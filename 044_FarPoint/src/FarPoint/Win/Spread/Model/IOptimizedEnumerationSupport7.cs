namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Holds a model-wide default for which contents are ignored when deciding whether a cell is
    /// empty. The enumeration overloads that take an ExcludeContents argument receive it per call
    /// instead.
    /// </summary>
    public interface IOptimizedEnumerationSupport7
    {
        /// <summary>
        /// Specifies what is excluded when detecting whether cells are empty.
        /// </summary>
        ExcludeContents ExcludeContents { get; set; }
    }
}
