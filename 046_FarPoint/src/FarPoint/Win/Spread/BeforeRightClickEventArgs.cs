using System.Windows.Forms;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides data for the BeforeRightClick event.
    /// </summary>
    public sealed class BeforeRightClickEventArgs : MouseEventArgs
    {
        private ContextMenuType _contextMenuType;
        private ContextMenuStrip _contextMenuStrip;
        private bool _cancel;

        /// <summary>
        /// The mouse data is copied from the original event, so a handler sees the click's button,
        /// position and wheel delta.
        /// </summary>
        internal BeforeRightClickEventArgs(MouseEventArgs mouseEventArgs, ContextMenuStrip contextMenuStrip, ContextMenuType contextMenuType)
            : base(mouseEventArgs.Button, mouseEventArgs.Clicks, mouseEventArgs.X, mouseEventArgs.Y, mouseEventArgs.Delta)
        {
            // A handler may replace the strip or the menu type before the menu is shown.
            this.ContextMenuStrip = contextMenuStrip;
            this.ContextMenuType = contextMenuType;
        }

        /// <summary>
        /// Gets or sets the context menu type.
        /// </summary>
        public ContextMenuType ContextMenuType
        {
            get { return _contextMenuType; }
            set { _contextMenuType = value; }
        }

        /// <summary>
        /// Gets or sets the ContextMenuStrip attribute value by ContextMenuType.
        /// </summary>
        public ContextMenuStrip ContextMenuStrip
        {
            get { return _contextMenuStrip; }
            set { _contextMenuStrip = value; }
        }

        /// <summary>
        /// Gets or sets a value indication whether the control's contextMenuStrip will be canceled.
        /// </summary>
        public bool Cancel
        {
            // Starts false, so the menu shows unless a handler sets this to true.
            get { return this._cancel; }
            set { _cancel = value; }
        }
    }
}
