namespace FarPoint.Win.Touch
{
    using System.ComponentModel;
    
    /// <summary>
    /// Specifies all the possible states of the holding gesture.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public enum HoldingState
    {
        /// <summary>
        /// Holding gesture Started.
        /// </summary>
        Started,
        /// <summary>
        /// Holding gesture Completed.
        /// </summary>
        Completed,
        /// <summary>
        /// Holding gesture canceled.
        /// </summary>
        Canceled
    }
}
