namespace FarPoint.Win.Spread
{
    using System;
    using System.Drawing;

    /// <summary>
    /// This is the event data for the <see cref="SpreadView.PaintGrayArea"/> event.
    /// </summary>
    public class PaintGrayAreaEventArgs : EventArgs
    {
        private SpreadView _view;
        /// <summary>
        /// The Graphics belongs to the code that raises the event. Handlers draw on it for the
        /// duration of the event only.
        /// </summary>
        private Graphics _g;
        private Rectangle _drawRectangle;

        /// <summary>
        /// Creates a new instance of the PaintGrayAreaEventArgs class.
        /// </summary>
        /// <param name="view">The SpreadView object on which to draw.</param>
        /// <param name="g">A Graphics object which provides methods for drawing.</param>
        /// <param name="drawRectangle">A Rectangle for the area that you can customize.</param>
        public PaintGrayAreaEventArgs(SpreadView view, System.Drawing.Graphics g, Rectangle drawRectangle)
        {
            this._view = view;
            this._g = g;
            // The rectangle is a value copy, so changing a Rectangle after construction does not
            // move the area reported to handlers.
            this._drawRectangle = drawRectangle;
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
        public System.Drawing.Rectangle DrawRectangle
        {
            get
            {
                return this._drawRectangle;
            }
        }
    }
}
