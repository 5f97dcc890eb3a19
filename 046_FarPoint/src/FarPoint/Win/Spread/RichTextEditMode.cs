namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies whether the rich text format is enabled or not.
    /// </summary>
    public enum RichTextEditMode
    {
        /// <summary>
        /// The rich text format is not enabled.
        /// </summary>
        Legacy,
        /// <summary>
        /// The rich text format is enabled.
        /// </summary>
        On,
        /// <summary>
        /// The rich text format is not specified.
        /// </summary>
        Unspecified
    }
}
