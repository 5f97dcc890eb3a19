namespace FarPoint.Win
{
    /// <summary>
    /// Implements a touch gesture support interface for windowless object.
    /// </summary>
    public interface IWindowlessChildSupport
    {
        /// <summary>
        /// Gets or sets whether mouse processing is skipped during a touch manipulation.
        /// </summary>
        bool SkipMouseProcessing { set; }
        /// <summary>
        /// Window less active object
        /// </summary>
        ElementWindowless ActiveWindowlessObject { get; set; }
    }
}
