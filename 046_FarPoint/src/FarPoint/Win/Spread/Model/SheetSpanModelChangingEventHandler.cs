using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handles the events of changing the sheet span model.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">A SheetSpanModelChangingEventArgs that contains the event data.</param>
    [Serializable]
    public delegate void SheetSpanModelChangingEventHandler(object sender, SheetSpanModelChangingEventArgs e);

    /// <summary>
    /// Represents the enumerated list of code that defines the span model changing event types.
    /// </summary>
    public enum SheetSpanModelChangingEventType
    {
        /// <summary>
        /// A span is being added.
        /// </summary>
        SpanAdding,
        /// <summary>
        /// A span is being removed.
        /// </summary>
        SpanRemoving,
        /// <summary>
        /// A span is being updated.
        /// </summary>
        SpanUpdating,
        /// <summary>
        /// The model is being updated.
        /// </summary>
        ModelUpdating
        
    }
}
