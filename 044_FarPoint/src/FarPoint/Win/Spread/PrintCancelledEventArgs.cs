namespace FarPoint.Win.Spread
{
    using System;

    /// <summary>
    /// Represents the event data for the PrintCancelled event. 
    /// </summary>
    public class PrintCancelledEventArgs : EventArgs
    {
        /// <summary>
        /// The only data is the view. The event itself is the signal that printing was cancelled.
        /// </summary>
        SpreadView _view;

        /// <summary>
        /// Creates a new instance of the PrintCancelledEventArgs class.
        /// </summary>
        /// <param name="view">The view in which the printing occurs.</param>
        public PrintCancelledEventArgs(SpreadView view)
        {
            this._view = view;
        }
    }
}
