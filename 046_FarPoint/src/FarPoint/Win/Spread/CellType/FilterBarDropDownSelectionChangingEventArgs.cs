/*
 * Event data for a filter-bar drop-down selection change that is about to happen. It carries the
 * column index and an object describing the changes, both replaceable by a handler, plus a Handled
 * flag that starts false.
 */
using System;

namespace FarPoint.Win.Spread.CellType
{
    public class FilterBarDropDownSelectionChangingEventArgs : EventArgs
    {
        // Fields
        private object changesObject;
        private bool handled;
        private int columnIndex;

        // Methods
        public FilterBarDropDownSelectionChangingEventArgs(int columnIndex, object changesObject)
        {
            this.columnIndex = columnIndex;
            this.changesObject = changesObject;
        }

        // Properties
        public object ChangesObject
        {
            get
            {
                return changesObject;
            }
            set
            {
                changesObject = value;
            }
        }
        /// <summary>
        /// Stored only: nothing in this class reads Handled, so it keeps whatever a handler last
        /// set.
        /// </summary>
        public bool Handled
        {
            get
            {
                return handled;
            }
            set
            {
                handled = value;
            }
        }
        public int ColumnIndex
        {
            get
            {
                return columnIndex;
            }
            set
            {
                columnIndex = value;
            }
        }
    }

}
