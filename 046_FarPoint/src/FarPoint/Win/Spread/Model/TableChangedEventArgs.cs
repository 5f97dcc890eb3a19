using System;

namespace FarPoint.Win.Spread.Model 
{
    /// <summary>
    /// Indicates whether a table is added, removed or reloaded.
    /// </summary>
    public class TableChangedEventArgs : EventArgs
    {
        TableChangeType _changeType;
        ITableRange _table;


        /// <summary>
        /// Returns the table.
        /// </summary>
        public ITableRange Table { get { return this._table; } }

        /// <summary>
        /// Returns the table change type that indicates the table is added, removed or reloaded.
        /// </summary>
        public TableChangeType Type { get { return this._changeType; } }

        /// <summary>
        /// Initializes an instance of TableChangedEventArgs.
        /// </summary>
        public TableChangedEventArgs(ITableRange table, TableChangeType type)
        {
            // Both values are stored as given; a null table is not rejected.
            this._table = table;
            this._changeType = type;
        }
    }
}
