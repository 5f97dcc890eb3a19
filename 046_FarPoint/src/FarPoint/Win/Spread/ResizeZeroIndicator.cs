namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies the type of visual cues given when resizing is enabled and a row split,
    /// column split, or left column is set to zero.
    /// </summary>
    public enum ResizeZeroIndicator
    {
        /// <summary>
        /// The default indicator cue.  A double line is shown for a zeroed row split 
        /// and a dashed line shown for a zeroed column.
        /// </summary>
        Default,
        /// <summary>
        /// A colored indicator cue for row and column splits and blank cell rendering when the left column is zeroed.
        /// </summary>
        Enhanced,
    }
}
