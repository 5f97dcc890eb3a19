namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// A style model that shows the rows a style row filter picks out in the filter's styles.
    /// </summary>
    internal interface IFilteredRowSupport
    {
        /// <summary>
        /// Gives the row the style of the filter; false when the row is out of range.
        /// </summary>
        bool SetFilteredRowFormat(int row, StyleInfo style);

        /// <summary>
        /// Takes the filter styles off every row.
        /// </summary>
        void ClearFilterRowFormats();
    }
}
