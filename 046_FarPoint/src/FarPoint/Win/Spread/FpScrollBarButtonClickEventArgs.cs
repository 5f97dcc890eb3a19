using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides data for the ButtonClick event of a scroll bar: the part that was pressed. A handler
    /// that sets <see cref="Handled"/> takes the click, and the scroll bar then does not scroll.
    /// </summary>
    public class FpScrollBarButtonClickEventArgs : EventArgs
    {
        private readonly FpScrollBarButton button;

        /// <summary>
        /// Initializes a new instance for the pressed part.
        /// </summary>
        public FpScrollBarButtonClickEventArgs(FpScrollBarButton button)
        {
            this.button = button;
        }

        /// <summary>
        /// Gets the part of the scroll bar that was pressed.
        /// </summary>
        public FpScrollBarButton Button
        {
            get { return button; }
        }

        /// <summary>
        /// Gets or sets whether a handler took the click, so the default scrolling is skipped.
        /// </summary>
        public bool Handled { get; set; }
    }
}
