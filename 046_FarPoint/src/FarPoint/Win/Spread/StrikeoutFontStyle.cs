namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies a value indicating whether the strikeout line style is set for a cell range.
    /// </summary>
    public enum StrikeoutFontStyle
    {
        /// <summary>
        /// The cell range has no associated strikeout line style.
        /// </summary>
        NotSet,
        /// <summary>
        /// The cell range has a strikeout line style applied to it.
        /// </summary>
        Strikeout,
        /// <summary>
        /// The cell range has no strikeout line style.
        /// </summary>
        None
    }
}
