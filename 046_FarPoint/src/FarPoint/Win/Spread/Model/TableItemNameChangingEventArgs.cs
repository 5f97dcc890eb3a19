namespace FarPoint.Win.Spread.Model 
{
    /// <summary>
    /// Returns the table and new name of the table item where the name is to be changed.
    /// </summary>
    public class TableItemNameChangingEventArgs
    {
        /// <summary>
        /// Unlike the other table event data classes this type does not derive from EventArgs.
        /// </summary>
        ITableRange _table;
        string _newName;

        /// <summary>
        /// Returns the table where the name is to be changed.
        /// </summary>
        public ITableRange Table { get { return this._table; } }

        /// <summary>
        /// Returns the new name of the table item where the name is to be changed.
        /// </summary>
        public string NewName { get { return this._newName; } }

        /// <summary>
        /// Initializes an instance of TableItemNameChangingEventArgs.
        /// </summary>
        public TableItemNameChangingEventArgs(ITableRange table, string newName)
        {
            // Table and new name are stored without null checks.
            this._table = table;
            this._newName = newName;
        }
    }
}
