namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Specifies the event type of the MapperUpdatingEvent object.
    /// </summary>
    public enum MapperUpdatingEventType
    {
        ///<summary>
        /// Occurs when the type of the target cells is changed.
        ///</summary>
        TargetCellsUpdated,

        ///<summary>
        /// Occurs when rows are added at the target span.
        ///</summary>
        TargetRowsAdded,

        ///<summary>
        /// Occurs when rows are removed at the target span.
        ///</summary>
        TargetRowsRemoved,

        ///<summary>
        /// Occurs when columns are inserted at the target span.
        ///</summary>
        TargetColumnsAdded,

        ///<summary>
        /// Occurs when columns are removed at the target span.
        ///</summary>
        TargetColumnsRemoved,

        ///<summary>
        /// Occurs when the target of the mapper is updated.
        ///</summary>
        TargetUpdated,
    }
}
