namespace FarPoint.Win
{
    /// <summary>
    /// Describe touch feature.
    /// </summary>
    public interface ITouchStatusProvider
    {
        /// <summary>
        /// Gets flag indicated is touch status.
        /// </summary>
        bool IsTouchStatus { get; }
    }
}
