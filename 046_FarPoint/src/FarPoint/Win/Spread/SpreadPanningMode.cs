namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specified different StylusTouch panning modes.
    /// </summary>
    public enum SpreadPanningMode
    {
        /// <summary>
        /// No panning
        /// </summary>
        None = 0,
        /// <summary>
        /// Horizontal panning only
        /// </summary>
        HorizontalOnly = 1,
        /// <summary>
        /// Vertical panning only
        /// </summary>
        VerticalOnly = 2,
        /// <summary>
        /// Horizontal or Vertical panning only
        /// </summary>
        HorizontalOrVertical = 3,
        /// <summary>
        /// Horizontal and Vertical panning
        /// </summary>
        Both = 4,
    }
}
