using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handles the events of the sheet span model.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">A SheetSpanModelEventArgs that contains the event data.</param>
    [Serializable]
    public delegate void SheetSpanModelEventHandler(object sender, SheetSpanModelEventArgs e);

    /// <summary>
    /// Represents the enumerated list of code that defines the span model event types.
    /// </summary>
    public enum SheetSpanModelEventType
    {
        /// <summary>
        /// Span is added.
        /// </summary>
        SpanAdded,
        /// <summary>
        /// Span is removed.
        /// </summary>
        SpanRemoved,
        /// <summary>
        /// Span is updated.
        /// </summary>
        SpanUpdated,
        /// <summary>
        /// Model is updated.
        /// </summary>
        ModelUpdated,
        
    }
}
