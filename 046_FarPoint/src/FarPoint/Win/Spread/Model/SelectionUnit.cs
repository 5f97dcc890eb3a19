namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// The unit of selection for the selection policy.
    /// </summary>
    public enum SelectionUnit
    {
        /// <summary>
        /// Represents a cell.
        /// </summary>
        Cell,
        /// <summary>
        /// Represents a row.
        /// </summary>
        Row,
        /// <summary>
        /// Represents a column.
        /// </summary>
        Column,
    }
}
