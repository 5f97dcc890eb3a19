namespace FarPoint.Win.Spread.Model
{
    ///<summary>
    /// Specifies the event type of the SheetSpanModelEventArgs object.
    ///</summary>
	public enum SheetSpanModelEventType
    {
        /// <summary>
        /// Represents a SpanAdded event type.
        /// </summary>
        SpanAdded,

        /// <summary>
        /// Represents a SpanRemoved event type.
        /// </summary>
        SpanRemoved,

        /// <summary>
        /// Represents a SpanUpdated event type.
        /// </summary>
        SpanUpdated,

        /// <summary>
        /// Represents a ModelUpdated event type.
        /// </summary>
        ModelUpdated,
    }
}
