using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Selection operations that report through their return value whether the call succeeded,
    /// unlike the void methods of ISheetSelectionModel. Ranges are given as a starting row and
    /// column plus row and column counts; for example, 2, 3, 4, 1 covers rows 2 to 5 in column 3.
    /// ExtendSelection takes a single cell and grows the current selection toward it rather than
    /// adding a new range. Callers should check the result before assuming the selection changed.
    /// </summary>
    public interface INotifySelectionChanged
    {
        /// <summary>
        /// Specifies another cell range to select.
        /// </summary>
        /// <param name="row">Specifies the index of the first row to select.</param>
        /// <param name="column">Specifies the index of the first column to select.</param>
        /// <param name="rowCount">Specifies the number of rows to select.</param>
        /// <param name="columnCount">Specifies the number of columns to select.</param>
        bool SetSelection(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Clears all selections.
        /// </summary>
        bool ClearSelection();

        /// <summary>
        /// Adds another cell range selection.
        /// </summary>
        /// <param name="row">Specifies the index of the first row to add to the selection.</param>
        /// <param name="column">Specifies the index of the first column to add to the selection.</param>
        /// <param name="rowCount">Specifies the number of rows to add to the selection.</param>
        /// <param name="columnCount">Specifies the number of columns to add to the selection.</param>
        bool AddSelection(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Extends the selection using the specified location.
        /// </summary>
        /// <param name="extendRow">Specifies the index of the row to extend the selection from.</param>
        /// <param name="extendColumn">Specifies the index of the column to extend the selection from.</param>
        bool ExtendSelection(int extendRow, int extendColumn);

        /// <summary>
        /// Remove the specified range from selections.
        /// </summary>
        /// <param name="row">Index of the row to remove.</param>
        /// <param name="column">Index of the column to remove.</param>
        /// <param name="rowCount">Number of the row to remove.</param>
        /// <param name="columnCount">Number of the column to remove.</param>
        /// <returns>Indicats whether the method succeeds.</returns>
        bool RemoveSelection(int row, int column, int rowCount, int columnCount);
    }
}
