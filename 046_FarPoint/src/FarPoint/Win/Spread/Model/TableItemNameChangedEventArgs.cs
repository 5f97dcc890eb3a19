using System;

namespace FarPoint.Win.Spread.Model 
{
    /// <summary>
    /// Returns the table and the table item where the name is changed.
    /// </summary>
    public class TableItemNameChangedEventArgs : EventArgs
    {
        ITableRange _table;
        string _name;
        string _oldName;

        /// <summary>
        /// Returns the table where the name is changed.
        /// </summary>
        public ITableRange Table { get { return this._table; } }

        /// <summary>
        /// Returns the new name of that table item which name is changed. 
        /// </summary>
        public string Name { get { return this._name; } }

        /// <summary>
        /// Returns the old name that of that table item which name is changed. 
        /// </summary>
        public string OldName { get { return this._oldName; } }

        /// <summary>
        /// Initializes an instance of TableItemNameChangedEventArgs.
        /// </summary>
        public TableItemNameChangedEventArgs(ITableRange table, string oldName ,string name)
        {
            // The constructor takes the old name before the new one, in the reverse order of the
            // property declarations.
            this._table = table;
            this._name = name;
            this._oldName = oldName;
        }
    }
}
