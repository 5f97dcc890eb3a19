using System.Collections.Generic;
using System.Collections;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents a conceptual model for selection ranges.
    /// </summary>
    public interface ISheetSelectionModel
    {
        /// <summary>
        /// Gets the cell range that is part of the selection by the index.
        /// </summary>
        /// <value>The index of the cell range.</value>
        /// <returns>The cell range that is part of the selection. </returns>
        CellRange this[int index] { get; }

        /// <summary>
        /// Gets the count of the selection cell ranges.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the row index of the cell that is used as the selection anchor.
        /// </summary>
        int AnchorRow { get; }

        /// <summary>
        /// Gets the column index of the cell that is used as the selection anchor.
        /// </summary>
        int AnchorColumn { get; }

        /// <summary>
        /// Gets the row index of the cell that is used as the selection lead.
        /// </summary>
        int LeadRow { get; }

        /// <summary>
        /// Gets the column index of the cell that is used as the selection lead.
        /// </summary>
        int LeadColumn { get; }

        /// <summary>
        /// Gets or sets the model's selection type. 
        /// </summary>
        SelectionPolicy SelectionPolicy { get; set; }

        /// <summary>
        /// Gets or sets the selection's unit action. 
        /// </summary>
        SelectionUnit SelectionUnit { get; set; }

        /// <summary>
        /// Sets the selection's anchor.
        /// </summary>
        /// <param name="row">The row index of the anchor of cell range.</param>
        /// <param name="column">The column index of the anchor of cell range.</param>
        void SetAnchor(int row, int column);

        /// <summary>
        /// Clears selection information.
        /// </summary>
        void ClearSelection();

        /// <summary>
        /// Adds cells to the specified selection area.
        /// </summary>
        /// <param name="row">The row index of the added range.</param>
        /// <param name="column">The column of the added range.</param>
        /// <param name="rowCount">The row count of the added range.</param>
        /// <param name="columnCount">The column count of the added range.</param>
        void AddSelection(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Removes cells from the specified selection area.
        /// </summary>
        /// <param name="row">The row index of the removed range.</param>
        /// <param name="column">The column of the removed range.</param>
        /// <param name="rowCount">The row count of the removed range.</param>
        /// <param name="columnCount">The column count of the removed range.</param>
        void RemoveSelection(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Sets the selected range.
        /// </summary>
        /// <param name="row">The row index of the range.</param>
        /// <param name="column">The column index of the range.</param>
        /// <param name="rowCount">The row count of the range.</param>
        /// <param name="columnCount">The column count of the range.</param>
        void SetSelection(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Extends the current selection to the current row and column.
        /// </summary>
        /// <param name="row">The row index to extend.</param>
        /// <param name="column">The column index to extend.</param>
        void ExtendSelection(int row, int column);

        /// <summary>
        /// Determines Whether the specified cell is selected or not.
        /// </summary>
        /// <param name="row">The row index of the cell.</param>
        /// <param name="column">The column index of the cell.</param>
        /// <returns>true if the specified cell is selected, false if the specified cell is not selected.</returns>
        bool IsSelected(int row, int column);

        /// <summary>
        /// Determines Whether any of the current's rows cells are selected or not.
        /// </summary>
        /// <param name="row">The row index of cell.</param>
        /// <returns>true if any of the specified row's cells is selected, false if any of the specified row's cells is not selected.</returns>
        bool IsAnyCellInRowSelected(int row);

        /// <summary>
        /// Determines Whether any of the current's columns cells are selected or not.
        /// </summary>
        /// <param name="column">The column index of cell.</param>
        /// <returns>true if any of the specified column's cells is selected, false if any of the specified column's cells is not selected.</returns>
        bool IsAnyCellInColumnSelected(int column);

        /// <summary>
        /// Determines Whether the model is empty or not. Empty means the model has not any row or column information, not only cell information.
        /// </summary>
        /// <returns>true if the model is empty, false if the model is not empty.</returns>
        /// <remarks>
        /// The default implementation returns the result of the XxxSelectionModel.Count propery comparison to zero.
        /// </remarks>
        bool IsEmpty();

        /// <summary>
        /// Occurs when a change makes in an model of ISheetSelectionModel.
        /// </summary>
        event SheetSelectionModelEventHandler Changed;

        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        /// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
        IEnumerator GetEnumerator();
    }
}
