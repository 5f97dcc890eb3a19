namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides selection operations that report whether the selection changed.
    /// </summary>
    public interface INotifySelectionChanged
    {
        /// <summary>
        /// Sets the selected range.
        /// </summary>
        bool SetSelection(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Clears the selection.
        /// </summary>
        bool ClearSelection();

        /// <summary>
        /// Adds a range to the selection.
        /// </summary>
        bool AddSelection(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Extends the selection to the specified cell.
        /// </summary>
        bool ExtendSelection(int extendRow, int extendColumn);

        /// <summary>
        /// Removes a range from the selection.
        /// </summary>
        bool RemoveSelection(int row, int column, int rowCount, int columnCount);
    }

    /// <summary>
    /// Provides the extended selection of a cell.
    /// </summary>
    public interface IQuerySelection
    {
        /// <summary>
        /// Gets the extended selection of the specified cell.
        /// </summary>
        CellRange GetExtendedSelection(int row, int column);
    }
}
