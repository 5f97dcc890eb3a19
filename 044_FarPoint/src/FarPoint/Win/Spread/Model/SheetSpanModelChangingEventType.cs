namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Specifies the event type of the SheetSpanModelChangingEventArgs object.
    /// </summary>
    public enum SheetSpanModelChangingEventType
    {
        ///<summary>
        /// Represents the SpanAdding event type.
        ///</summary>
        SpanAdding,
        ///<summary>
        /// Represents the SpanRemoving event type.
        ///</summary>
        SpanRemoving,
        ///<summary>
        /// Represents the SpanUpdating event type.
        ///</summary>
        SpanUpdating,
        ///<summary>
        /// Represents the ModelUpdating event type.
        ///</summary>
        ModelUpdating,
    }
}
