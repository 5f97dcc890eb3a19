using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides data for the CommittingStickyNote, ShowingStickyNote and HidingStickyNote events.
    /// </summary>
    public class StickyNoteEventArgs : EventArgs
    {
        /// <summary>
        /// The style info is held as given, not copied, so changes through either reference are
        /// shared.
        /// </summary>
        private DrawingSpace.StickyNoteStyleInfo _stickyNoteInfo;

        /// <summary>
        /// Creates a new instance of the StickyNoteEventAgrs class.
        /// </summary>
        /// <param name="stickyNoteInfo">The sticky note style information.</param>
        public StickyNoteEventArgs(DrawingSpace.StickyNoteStyleInfo stickyNoteInfo)
        {
            // Any value, including null, is accepted unchecked.
            this._stickyNoteInfo = stickyNoteInfo;
        }

        /// <summary>
        /// Gets or sets the sticky note information.
        /// </summary>
        public DrawingSpace.StickyNoteStyleInfo StickyNoteStyleInfo
        {
            get
            {
                return this._stickyNoteInfo;
            }

            set
            {
                // A handler may replace the sticky note information before the event's caller
                // reads it back.
                this._stickyNoteInfo = value;
            }
        }
    }
}
