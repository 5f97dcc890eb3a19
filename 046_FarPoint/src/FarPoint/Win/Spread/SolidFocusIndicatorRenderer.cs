/*
 * Supplies a focus indicator renderer that paints with one solid brush; color and thickness live
 * in the base class, and all three constructors pass them down.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A focus indicator renderer that draws solid bands of its color.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FocusIndicatorRendererConverter))]
    public class SolidFocusIndicatorRenderer : FocusIndicatorRendererBase
    {
        /// <summary>
        /// The defaults are black and thickness 1; both shorter constructors chain to the
        /// color-and-thickness one.
        /// </summary>
        public SolidFocusIndicatorRenderer() : this(Color.Black, 1)
        {
        }

        public SolidFocusIndicatorRenderer(int thickness) : this(Color.Black, thickness)
        {
        }

        public SolidFocusIndicatorRenderer(Color color, int thickness) : base(color, thickness)
        {
        }

        /// <summary>
        /// Position and size are unused: every call returns a new SolidBrush in the current color.
        /// </summary>
        protected override Brush CreateBrush(int x, int y, int width, int height)
        {
            return new SolidBrush(this.Color);
        }

        public override object Clone()
        {
            return new SolidFocusIndicatorRenderer(this.Color, this.Thickness);
        }
    }
}
