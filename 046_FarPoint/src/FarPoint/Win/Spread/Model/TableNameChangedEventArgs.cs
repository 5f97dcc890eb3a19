using System;

namespace FarPoint.Win.Spread.Model 
{
     /// <summary>
    /// Returns the table name of the table which name is changed.
    /// </summary>
    public class TableNameChangedEventArgs : EventArgs
    {
        string _oldName;

        /// <summary>
        /// Returns the table name of the table which name is changed.
        /// </summary>
        public string OldName
        {
            get
            {
                return this._oldName;
            }
        }

        /// <summary>
        /// Initializes an instance of TableNameChangedEventArgs
        /// </summary>
        public TableNameChangedEventArgs(string oldName)
            : base()
        {
            // Keeps only the previous name; the current name comes from the table itself.
            this._oldName = oldName;
        } 
    }
}
