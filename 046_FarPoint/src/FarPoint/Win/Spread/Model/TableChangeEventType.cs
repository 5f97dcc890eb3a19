namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the enumerated list of code that defines the change event types including changes to table style and table range. 
    /// </summary>
    public enum TableChangeEventType
    {
        /// <summary>
        /// Changes the visibility of a header row.
        /// </summary>
        ShowHideHeader, 
        /// <summary>
        /// Changes the visibility of a total row.
        /// </summary>
        ShowHideTotal,
        /// <summary>
        /// Adds columns to the table range.
        /// </summary>
        AddColumn, 
        /// <summary>
        /// Deletes columns from the table range. 
        /// </summary>
        RemoveColumn, 
        /// <summary>
        /// Adds rows to the table range.
        /// </summary>
        AddRow,
        /// <summary>
        /// Removes rows from the table range.
        /// </summary>
        RemoveRow,
        /// <summary>
        /// Moves the table range.
        /// </summary>
        Move,
        /// <summary>
        /// Moves columns in the table range.
        /// </summary>
        MoveColumn,
        /// <summary>
        /// Moves rows in the table range. 
        /// </summary>
        MoveRow
    }
}
