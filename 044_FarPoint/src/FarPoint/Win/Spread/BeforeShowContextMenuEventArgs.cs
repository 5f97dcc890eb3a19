using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the event data for the BeforeShowContextMenu event.
    /// </summary>
    public class BeforeShowContextMenuEventArgs : EventArgs
    {
        ContextMenuStrip _contextMenu;
        object _associatedObject;

        /// <summary>
        /// Internal, so only the control raises this event. The menu and the associated object are
        /// supplied by that caller.
        /// </summary>
        internal BeforeShowContextMenuEventArgs(ContextMenuStrip menu, object associatedObject)
        {
            this._contextMenu = menu;
            this._associatedObject = associatedObject;
        }

        /// <summary>
        /// Gets or sets the ContextMenuStrip object used in the show context menu event.
        /// </summary>
        /// <value>The ContextMenuStrip object used in the show context menu event.</value>
        public ContextMenuStrip ContextMenu
        {
            get
            {
                return this._contextMenu;
            }
            // Handlers may replace the menu before it is shown, and the replacement is what the
            // caller reads back.
            set
            {
                this._contextMenu = value;
            }
        }

        /// <summary>
        /// Gets the object the context menu is associated with.
        /// </summary>
        /// <value>The object the context menu is associated with.</value>
        public object AssociatedObject
        {
            get
            {
                return this._associatedObject;
            }
        }
    }
}
