namespace FarPoint.Win.Spread
{
    /// <summary>
    /// State changed support
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IStateChangedSupport
    {
        /// <summary>
        /// Gets the value whether data has been changed or not.
        /// </summary>
        bool DataChanged { get; }

    }
}
