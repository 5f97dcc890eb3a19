namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies a value indicating whether the underline line style is set for a cell range.
    /// </summary>
    public enum UnderlineFontStyle
    {
        /// <summary>
        /// The cell range has no associated underline line style.
        /// </summary>
        NotSet,
        /// <summary>
        /// The cell range has a underline line style applied to it.
        /// </summary>
        Underline,
        /// <summary>
        /// The cell range has no underline line style.
        /// </summary>
        None
    }
}
