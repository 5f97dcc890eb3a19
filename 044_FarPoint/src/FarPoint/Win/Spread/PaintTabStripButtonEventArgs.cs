namespace FarPoint.Win.Spread
{
    using System;
    using System.Drawing;

    /// <summary>
    /// This is the event data for the <see cref="SpreadView.PaintTabStripButton"/> event.
    /// </summary>
    public class PaintTabStripButtonEventArgs : EventArgs
    {
        private SpreadView _view;
        private Graphics _g;
        private Rectangle _buttonRectangle;
        private TabStripButton _tabButton;
        /// <summary>
        /// Pressed starts with the state supplied by the caller. A handler can change it to draw
        /// the button in the other state.
        /// </summary>
        private bool _pressed;
        /// <summary>
        /// Cancel starts false. When it is left false the button is drawn normally.
        /// </summary>
        private bool _cancel;


        /// <summary>
        /// Creates a new instance of the PaintTabStripButtonEventArgs class.
        /// </summary>
        /// <param name="view">The SpreadView object on which to draw.</param>
        /// <param name="g">The Graphics object which provides methods for drawing.</param>
        /// <param name="buttonRectangle">A Rectangle.</param>
        /// <param name="tabButton">The TabStripButton object.</param>
        /// <param name="pressed">Whether the button is pressed.</param>
        public PaintTabStripButtonEventArgs(SpreadView view, System.Drawing.Graphics g, Rectangle buttonRectangle, TabStripButton tabButton, bool pressed)
        {
            this._view = view;
            this._g = g;
            this._buttonRectangle = buttonRectangle;
            this._tabButton = tabButton;
            this._pressed = pressed;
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
        /// Gets the Rectangle which contains the dimensions of the tab strip button.
        /// </summary>
        /// <value>A Rectangle.</value>
        public System.Drawing.Rectangle ButtonRectangle
        {
            get
            {
                return this._buttonRectangle;
            }
        }

        /// <summary>
        /// Gets the TabStripButton object.
        /// </summary>
        /// <value>A TabStripButton object.</value>
        public TabStripButton TabButton
        {
            get
            {
                return this._tabButton;
            }
        }

        /// <summary>
        /// Gets or sets whether the button is pressed.
        /// </summary>
        /// <value>A Boolean.</value>
        public bool Pressed
        {
            get
            {
                return this._pressed;
            }
            set
            {
                this._pressed = value;
            }
        }

        /// <summary>
        /// Set to true to manually draws the button.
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
