using System;
using System.Collections;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// The base of the selection models of a sheet: the selection contract as abstract members and
    /// the Changed event, which derived models raise through FireChanged or OnChanged when their
    /// selections change.
    /// </summary>
    [Serializable]
    public abstract class BaseSheetSelectionModel : ISheetSelectionModel
    {
        [NonSerialized]
        private SheetSelectionModelEventHandler changedHandlers;

        protected BaseSheetSelectionModel()
        {
        }

        public abstract CellRange this[int index] { get; }

        public abstract int Count { get; }

        public abstract int AnchorRow { get; }

        public abstract int AnchorColumn { get; }

        public abstract int LeadRow { get; }

        public abstract int LeadColumn { get; }

        public abstract SelectionPolicy SelectionPolicy { get; set; }

        public abstract SelectionUnit SelectionUnit { get; set; }

        public abstract void SetAnchor(int row, int column);

        public abstract void ClearSelection();

        public abstract void AddSelection(int row, int column, int rowCount, int columnCount);

        public abstract void RemoveSelection(int row, int column, int rowCount, int columnCount);

        public abstract void SetSelection(int row, int column, int rowCount, int columnCount);

        public abstract void ExtendSelection(int row, int column);

        public abstract bool IsSelected(int row, int column);

        public abstract bool IsAnyCellInRowSelected(int row);

        public abstract bool IsAnyCellInColumnSelected(int column);

        public abstract bool IsEmpty();

        public abstract IEnumerator GetEnumerator();

        /// <summary>
        /// Occurs when the selections change.
        /// </summary>
        public event SheetSelectionModelEventHandler Changed
        {
            add { changedHandlers += value; }
            remove { changedHandlers -= value; }
        }

        /// <summary>
        /// Raises the Changed event.
        /// </summary>
        protected virtual void OnChanged(SheetSelectionModelEventArgs e)
        {
            SheetSelectionModelEventHandler handlers = changedHandlers;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }

        /// <summary>
        /// Raises the Changed event for the cells from (row, column) over rowCount rows and
        /// columnCount columns (-1 for a whole axis).
        /// </summary>
        protected void FireChanged(int row, int column, int rowCount, int columnCount)
        {
            if (changedHandlers != null)
            {
                OnChanged(new SheetSelectionModelEventArgs(row, column, rowCount, columnCount));
            }
        }
    }
}
