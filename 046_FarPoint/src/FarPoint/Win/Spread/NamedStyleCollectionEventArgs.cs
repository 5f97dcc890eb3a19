using System;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides data for the NamedStyleCollection.Changed event.
    /// </summary>
    public class NamedStyleCollectionEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the kind of change plus the style before and after it; for ItemAdded the old style
        /// is null, and for ItemRemoved the new style is null.
        /// </summary>
        NamedStyleCollectionEventType _type;
        NamedStyle _oldStyle;
        NamedStyle _newStyle;

        /// <summary>
        /// Creates a new instance of the NamedStyleCollectionEventArgs class.
        /// </summary>
        /// <param name="type">The type of NamedStyleCollectionEventType event.</param>
        /// <param name="oldstyle">Old NamedStyle</param>
        /// <param name="newstyle">New NamedStyle</param>
        public NamedStyleCollectionEventArgs(NamedStyleCollectionEventType type, NamedStyle oldstyle, NamedStyle newstyle)
        {
            // The values are stored as given and never changed afterwards, so a handler sees the
            // same styles the collection passed when it raised the event.
            _type=type;
            _oldStyle=oldstyle;
            _newStyle=newstyle;
        }
        /// <summary>
        /// Gets the type of NamedStyleCollectionEventType event.
        /// </summary>
        public NamedStyleCollectionEventType Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Gets the old NamedStyle.
        /// </summary>
        public NamedStyle OldStyle
        {
            get
            {
                return _oldStyle;
            }
        }

        /// <summary>
        /// Gets the new NamedStyle.
        /// </summary>
        public NamedStyle NewStyle
        {
            get
            {
                return _newStyle;
            }
        }

    }//end of class NamedStyleCollectionEventArgs
}
