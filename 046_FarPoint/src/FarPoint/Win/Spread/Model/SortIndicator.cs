namespace FarPoint.Win.Spread.Model
{
	/// <summary>
    /// Specifies the sort indicator for the sheet.
    /// </summary>
    public enum SortIndicator { 
    	/// <summary>
        /// Specifies that no sorting takes place. This is the default value.
        /// </summary>
		None, 
		/// <summary>
        /// Specifies that sorting takes place in an ascending order.
        /// </summary>
		Ascending, 
		/// <summary>
        /// Specifies that sorting takes place in a descending order.
        /// </summary>
		Descending }
}
