using System.Collections;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>Represents the selection model for a sheet.</summary>
	public interface ISheetSelectionModel
    {
        /// <summary>
        /// Gets the selection at the given position. Valid positions run from 0 to Count - 1.
        /// </summary>
        CellRange this[int index] { get; }

        ///<summary>Gets the number of selections.</summary>
        int Count { get; }

        ///<summary>Gets the current row of the anchor for the selection.</summary>
        int AnchorRow { get; }
        ///<summary>Gets the current column of the anchor for the selection.</summary>
        int AnchorColumn { get; }

        ///<summary>Gets the current row of the lead for the selection.</summary>
        int LeadRow { get; }
        ///<summary>Gets the current column of the lead for the selection.</summary>
        int LeadColumn { get; }

        ///<summary>
        /// Specifies a value that indicates what kind of selection is allowed:
        /// single,range, and stacking.
        ///</summary>
        SelectionPolicy SelectionPolicy { get; set; }
        ///<summary>
        /// Specifies the current unit of selection:
        /// <see cref="T:FarPoint.Win.Spread.Model.SelectionUnit.Cell"/>, 
        /// <see cref="T:FarPoint.Win.Spread.Model.SelectionUnit.Row"/>,and
        /// <see cref="T:FarPoint.Win.Spread.Model.SelectionUnit.Column"/>.
        ///</summary>
        SelectionUnit SelectionUnit { get; set; }

        ///<summary>Sets the anchor for the selection.</summary>
        void SetAnchor(int row, int column);

        ///<summary>Completely empties the selections.</summary>
        void ClearSelection();
        ///<summary>Adds another cell range selection.</summary>
        void AddSelection(int row, int column, int rowCount, int columnCount);
        ///<summary>Removes a range from the current selections.</summary>
        void RemoveSelection(int row, int column, int rowCount, int columnCount);
        ///<summary>Clears the old selections and sets a new selected range.</summary>
        void SetSelection(int row, int column, int rowCount, int columnCount);
        ///<summary>Extends a selected area from the lead row and column.</summary>
        void ExtendSelection(int row, int column);

        ///<summary>Checks whether the specified cell is selected.</summary>
        bool IsSelected(int row, int column);
        ///<summary>Checks whether any of the cells in the specified row is selected.</summary>
        bool IsAnyCellInRowSelected(int row);
        ///<summary>Checks whether any of the cells in the specified column is selected.</summary>
        bool IsAnyCellInColumnSelected(int column);

        ///<summary>Checks whether the specified model is empty.</summary>
        bool IsEmpty();

        ///<summary>
        /// Occurs when the selections in the model are modified in any way.
        ///</summary>
        event SheetSelectionModelEventHandler Changed;

        ///<summary>Gets the enumerator of the selections.</summary>
        IEnumerator GetEnumerator();
    }
}
