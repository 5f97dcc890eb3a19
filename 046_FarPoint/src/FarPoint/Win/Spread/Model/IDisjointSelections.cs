namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Supplies individual components with the disjoint selections from SheetView.
    /// </summary>
    public interface IDisjointSelections
    {
        /// <summary>
        /// Gets all of disjoint selections from SheetView, where the count of rows and columns are rowCount and columnCount. 
        /// </summary>
        /// <param name="rowCount">The rows to get.</param>
        /// <param name="columnCount">The columns to get.</param>
        /// <returns>Returns the disjoint selections.</returns>
        CellRange[] GetSelections(int rowCount, int columnCount);
    }
}
