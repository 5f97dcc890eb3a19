namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Specifies the event type of the TableChangedEventArgs object.
    /// </summary>
    public enum TableChangeEventType
    {
        /// <summary>
        /// Shows or hides the header area of the table.
        /// </summary>
        ShowHideHeader,

        /// <summary>
        /// Shows or hides the total-rows area of the table.
        /// </summary>
        ShowHideTotal,

        /// <summary>
        /// Inserts columns in the table.
        /// </summary>
        AddColumn,

        /// <summary>
        /// Removes columns from the table.
        /// </summary>
        RemoveColumn,

        /// <summary>
        /// Inserts rows in the table.
        /// </summary>
        AddRow,

        /// <summary>
        /// Removes rows from the table.
        /// </summary>
        RemoveRow,

        /// <summary>
        /// Moves the table to another cell range.
        /// </summary>
        Move,

        /// <summary>
        /// Occurs when columns are inserted in all the tables belonging to the worksheet at the same time.
        /// </summary>
        MoveColumn,
        /// <summary>
        /// Occurs when rows are inserted in all the tables belonging to the worksheet at the time.
        /// </summary>
        MoveRow,
    }
}
