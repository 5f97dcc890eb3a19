namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Define the methods that are used to handle selections with Merged cells.
    /// </summary>
    public interface IQuerySelection
    {
        /// <summary>
        /// Gets the extended selection based on the specified location.
        /// This method considers the MergeSpan's.
        /// </summary>
        /// <param name="row">Specifies the index of the row.</param>
        /// <param name="column">Specifies the index of the column.</param>
        /// <returns>New CellRange that is extended from the row and column.</returns>
        CellRange GetExtendedSelection(int row, int column);
    }
}
