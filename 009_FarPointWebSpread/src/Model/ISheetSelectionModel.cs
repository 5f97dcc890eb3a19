/*
 * Sheet selection held as an indexed list of CellRange entries, with anchor and lead cells, under
 * a Single, Range or MultiRange policy. Ranges are added, removed or set by corner and counts, and
 * queries test a cell, a row, a column or emptiness.
 */
using System.Collections;

namespace FarPoint.Web.Spread.Model
{
    public interface ISheetSelectionModel
    {
        CellRange this[int index] { get; }
        int Count { get; }

        int AnchorRow { get; }
        int AnchorColumn { get; }
        int LeadRow { get; }
        int LeadColumn { get; }

        SelectionPolicy SelectionPolicy { get; set; }

        void SetAnchor(int row, int column);
        void ClearSelection();
        void AddSelection(int row, int column, int rowCount, int columnCount);
        void RemoveSelection(int row, int column, int rowCount, int columnCount);
        void SetSelection(int row, int column, int rowCount, int columnCount);

    	bool IsSelected(int row, int column);
        bool IsAnyCellInRowSelected(int row);
    	bool IsAnyCellInColumnSelected(int column);
        bool IsEmpty();

        IEnumerator GetEnumerator();
    }
}
