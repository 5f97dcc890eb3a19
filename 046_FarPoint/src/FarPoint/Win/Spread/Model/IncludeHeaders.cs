namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents whether to include the custom column or row headers when exporting to or saving in other formats.
    /// </summary>
    public enum IncludeHeaders
    {
        /// <summary>
        /// No column or row headers are included
        /// </summary>
        None,

        /// <summary>
        /// Only the custom column headers are included.
        /// </summary>
        ColumnHeadersCustomOnly,
        
        /// <summary>
        /// Only the custom row headers are included.
        /// </summary>
        RowHeadersCustomOnly,

        /// <summary>
        /// Both the custom column and row headers are included.
        /// </summary>
        BothCustomOnly
    }
}
