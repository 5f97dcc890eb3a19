namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the enumerated list of the table item change event types.
    /// </summary>
    public enum TableItemChangeEventType
    {
        /// <summary>
        /// Change the header visibility.
        /// </summary>
        ShowHideHeader, 
        /// <summary>
        /// Change the total visiblity.
        /// </summary>
        ShowHideTotal,
        /// <summary>
        /// Add a column.
        /// </summary>
        AddColumn, 
        /// <summary>
        /// Remove a column. 
        /// </summary>
        RemoveColumn, 
        /// <summary>
        /// Add a row.
        /// </summary>
        AddRow,
        /// <summary>
        /// Remove a row.
        /// </summary>
        RemoveRow,
        /// <summary>
        /// Move the table's position.
        /// </summary>
        Move,
        /// <summary>
        /// Add a item in the column collection.
        /// </summary>
        AddItem,
        /// <summary>
        /// Remove a item from the column collection.
        /// </summary>
        RemoveItem,
        /// <summary>
        /// Move column.
        /// </summary>
        MoveColumn,
        /// <summary>
        /// Move row.
        /// </summary>
        MoveRow
    }
}
