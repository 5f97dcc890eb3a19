using System;

namespace FarPoint.Web.Spread.Design4.Editor
{
    /// <summary>
    /// Event argument for client-originated setborder events.
    /// </summary>
    internal class ClientSetBorderEventArgs : EventArgs
    {
        /// <summary>
        /// The side of the border, such as top, or bottom-right.
        /// </summary>
        private readonly string _side;
        /// <summary>
        /// The requested style of the border (none, hidden, etc).
        /// </summary>
        private readonly string _style;
        /// <summary>
        /// Initializes a new instance of the ClientSetBorderEventArgs class.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="style">The style.</param>
        public ClientSetBorderEventArgs(string side, string style)
        {
            // Both values are stored as given, with no parsing or null check; handlers must accept
            // any string the page sends, including null.
            _side = side;
            _style = style;
        }
        /// <summary>
        /// Gets the passed-in side.
        /// </summary>
        public string Side
        {
            get
            {
                return _side;
            }
        }
        /// <summary>
        /// Gets the passed-in style.
        /// </summary>
        public string Style
        {
            get
            {
                return _style;
            }
        }
    }
    /// <summary>
    /// Event argument for client-originated style change events.
    /// </summary>
    internal class ClientBorderStyleChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The raw style string from the editor page, kept unchanged and unvalidated.
        /// </summary>
        private readonly string _style;
        /// <summary>
        /// Initializes a new instance of the ClientBorderStyleChangedEventArgs class.
        /// </summary>
        /// <param name="style">The style.</param>
        public ClientBorderStyleChangedEventArgs(string style)
        {
            // Stored as given; null or unknown style names reach the handler unchanged.
            _style = style;
        }
        /// <summary>
        /// Gets the passed-in border style.
        /// </summary>
        public string Style
        {
            get
            {
                return _style;
            }
        }
    }
}
