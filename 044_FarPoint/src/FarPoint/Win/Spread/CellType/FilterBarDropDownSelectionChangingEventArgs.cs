/*
 * Event data for a filter-bar drop-down selection change; it carries the column index, an
 * arbitrary changes object and a Handled flag, and every value can be replaced through its public
 * setters.
 */
namespace FarPoint.Win.Spread.CellType
{
    using System;

    public class FilterBarDropDownSelectionChangingEventArgs : EventArgs
    {
        private object _changesObject;
        private bool _handled;
        private int _columnIndex;

        public FilterBarDropDownSelectionChangingEventArgs(int columnIndex, object changesObject)
        {
            _columnIndex = columnIndex;
            _changesObject = changesObject;
        }
        public object ChangesObject { get => _changesObject; set => _changesObject = value; }
        public bool Handled { get => _handled; set => _handled = value; }
        public int ColumnIndex { get => _columnIndex; set => _columnIndex = value; }
    }
}
