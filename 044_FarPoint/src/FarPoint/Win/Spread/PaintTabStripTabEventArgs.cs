namespace FarPoint.Win.Spread
{
    using System;
    using System.Drawing.Drawing2D;
    using System.Drawing;

    /// <summary>
    /// This is the event data for the <see cref="SpreadView.PaintTabStripTab"/> event.
    /// </summary>
    public class PaintTabStripTabEventArgs : EventArgs
    {
        private SpreadView _view;
        private Graphics _g;
        /// <summary>
        /// The path describes the tab outline. Handlers can fill or clip to the real tab shape
        /// instead of the bounding TabRectangle.
        /// </summary>
        private GraphicsPath _tabPath;
        private int _tabIndex;
        private Rectangle _tabRectangle;
        /// <summary>
        /// Starts false, so the tab is drawn normally unless a handler sets Cancel.
        /// </summary>
        private bool _cancel;

        /// <summary>
        /// Creates a new instance of the PaintTabStripTabEventArgs class.
        /// </summary>
        /// <param name="view">The SpreadView object on which to draw.</param>
        /// <param name="g">The Graphics object which provides methods for drawing.</param>
        /// <param name="tabIndex">The index of the tab.</param>
        /// <param name="tabRectangle">The rectangle for the tab.</param>
        /// <param name="tabPath">The path for the tab.</param>
        public PaintTabStripTabEventArgs(SpreadView view, System.Drawing.Graphics g, int tabIndex, Rectangle tabRectangle, System.Drawing.Drawing2D.GraphicsPath tabPath)
        {
            this._view = view;
            this._g = g;
            // tabIndex identifies which tab this event is for. The event is raised once per tab.
            this._tabIndex = tabIndex;
            this._tabRectangle = tabRectangle;
            this._tabPath = tabPath;
        }

        /// <summary>
        /// Gets the Graphics object.
        /// </summary>
        /// <value>A Graphics object.</value>
        public System.Drawing.Graphics Graphics
        {
            get
            {
                return _g;
            }
        }

        /// <summary>
        /// Gets the Rectangle which contains the dimensions of the tab.
        /// </summary>
        /// <value>A Rectangle which contains the dimensions of the tab.</value>
        public System.Drawing.Rectangle TabRectangle
        {
            get
            {
                return this._tabRectangle;
            }
        }

        /// <summary>
        /// Gets the index of the tab.
        /// </summary>
        /// <value>The index of the tab.</value>
        public int TabIndex
        {
            get
            {
                return this._tabIndex;
            }
        }

        /// <summary>
        /// Gets the GraphicsPath for the tab.
        /// </summary>
        /// <value>A GraphicsPath.</value>
        public GraphicsPath TabPath
        {
            get
            {
                return this._tabPath;
            }
        }

        /// <summary>
        /// Set to true to manually draw the specified tab.
        /// </summary>
        /// <value>A Boolean.</value>
        public bool Cancel
        {
            get
            {
                return this._cancel;
            }
            set
            {
                this._cancel = value;
            }
        }
    }
}
