using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Event data carrying a color value.
    /// </summary>
    public class ColorEventArgs : EventArgs
    {
        /// <summary>
        /// The field is public, so callers can bypass the Color property; both read and write the
        /// same storage.
        /// </summary>
        public Color _color = Color.Transparent;


        #region CLR


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="color">The color value.</param>
        public ColorEventArgs(Color color)
        {
            // Goes through the property setter, which currently only stores the value.
            Color = color;
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }
        #endregion
    }
}
