using System;


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides data for the row note events: CommittingRowNote, ShowRowNote and HidingRowNote.
    /// </summary>
    public class NoteEventArgs : EventArgs
    {
        /// <summary>
        /// The style info is held as given, not copied, so changes through either reference are
        /// shared.
        /// </summary>
        private DrawingSpace.StickyNoteStyleInfo _noteInfo;

        /// <summary>
        /// Creates a new instance of the NoteEventAgrs class.
        /// </summary>
        /// <param name="noteInfo">The note style information.</param>
        public NoteEventArgs(DrawingSpace.StickyNoteStyleInfo noteInfo)
        {
            // Any value, including null, is accepted unchecked.
            this._noteInfo = noteInfo;
        }

        /// <summary>
        /// Gets or sets the row note information.
        /// </summary>
        public DrawingSpace.StickyNoteStyleInfo NoteStyleInfo
        {
            get
            {
                return this._noteInfo;
            }

            set
            {
                // A handler may replace the note information before the event's caller reads it
                // back.
                this._noteInfo = value;
            }
        }
    }
}
