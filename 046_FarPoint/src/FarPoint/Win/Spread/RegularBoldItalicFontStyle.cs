namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies a value indicating whether a cell range is styled with a normal, bold, or italic formatted font.
    /// </summary>
    public enum RegularBoldItalicFontStyle
    {
        /// <summary>
        /// The cell range does not have an associated FontStyle value.
        /// </summary>
        NotSet,
        /// <summary>
        /// The cell range is in a regular font.
        /// </summary>
        Regular,
        /// <summary>
        /// The cell range is in a bold font.
        /// </summary>
        Bold,
        /// <summary>
        /// The cell range is in an italic font.
        /// </summary>
        Italic,
        /// <summary>
        /// The cell range is in a bold, italicized font.
        /// </summary>
        BoldItalic
    }
}
