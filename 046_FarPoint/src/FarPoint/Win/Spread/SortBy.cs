namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies how the cells will be sorted.
    /// </summary>
    public enum SortBy
    {
        /// <summary>
        /// Sort rows by the cell values.
        /// </summary>
        Values,
        /// <summary>
        /// Sort rows by the cell color.
        /// </summary>
        CellColor,
        /// <summary>
        /// Sort rows by the text color.
        /// </summary>
        FontColor,
        /// <summary>
        /// Sort rows by the cell icon.
        /// </summary>
        CellIcon
    }
}
