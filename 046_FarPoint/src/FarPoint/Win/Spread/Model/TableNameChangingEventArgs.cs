using System;

namespace FarPoint.Win.Spread.Model 
{
     /// <summary>
    /// Returns the new name to be assigned to a table.
    /// </summary>
    public class TableNameChangingEventArgs : EventArgs
    {
        string _newName;

        /// <summary>
        /// Returns the new name to be assigned to a table.
        /// </summary>
        public string NewName
        {
            get
            {
                return this._newName;
            }
        }

        /// <summary>
        /// Initializes an instance of TableNameChanginEventArgs.
        /// </summary>
        public TableNameChangingEventArgs(string newName)
            : base()
        {
            // The proposed name is stored as given and not validated here.
            this._newName = newName;
        }
    }
}
