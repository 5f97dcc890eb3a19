namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies options for the Search method.
    /// </summary>
    public enum SearchFoundFlags
    {
        /// <summary>
        /// Bit values; Error (0) means nothing was found.
        /// </summary>
        Error = 0,
        CellText = 1,
        CellNote = 2,
        CellTag = 4
    }
}
