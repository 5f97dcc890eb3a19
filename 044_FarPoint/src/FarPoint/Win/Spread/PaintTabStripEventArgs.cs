namespace FarPoint.Win.Spread
{
    using System;
    using System.Drawing;

    /// <summary>
    /// This is the event data for the <see cref="SpreadView.PaintTabStrip"/> event.
    /// </summary>
    public class PaintTabStripEventArgs : EventArgs
    {
        private SpreadView _view;
        /// <summary>
        /// Handlers draw the tab strip background through this Graphics, which belongs to the
        /// caller.
        /// </summary>
        private Graphics _g;
        private Rectangle _tabStripRectangle;

        /// <summary>
        /// Creates a new instance of the PaintTabStripEventArgs class.
        /// </summary>
        /// <param name="view">The SpreadView object on which to draw.</param>
        /// <param name="g">The Graphics object which provides methods for drawing.</param>
        /// <param name="tabStripRectangle">The Rectangle for the area that you can customize.</param>
        public PaintTabStripEventArgs(SpreadView view, System.Drawing.Graphics g, Rectangle tabStripRectangle)
        {
            this._view = view;
            this._g = g;
            // The rectangle is copied by value, so TabStripRectangle is fixed for the life of this
            // object.
            this._tabStripRectangle = tabStripRectangle;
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
        /// Gets the Rectangle which contains the dimensions of the area that you can customize when this event occurs.
        /// </summary>
        /// <value>A Rectangle.</value>
        public System.Drawing.Rectangle TabStripRectangle
        {
            get
            {
                return this._tabStripRectangle;
            }
        }
    }
}
