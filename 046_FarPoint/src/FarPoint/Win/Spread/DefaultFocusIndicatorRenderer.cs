/*
 * Draws a focus indicator in the hatch pattern of the brush CreateBrush returns, using a pattern
 * colour and band thickness that default to black and 1.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A focus indicator renderer that draws dotted bands of black and white pixels, like a system focus rectangle.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FocusIndicatorRendererConverter))]
    public class DefaultFocusIndicatorRenderer : FocusIndicatorRendererBase
    {
        public DefaultFocusIndicatorRenderer() : this(Color.Black, 1)
        {
        }

        public DefaultFocusIndicatorRenderer(int thickness) : this(Color.Black, thickness)
        {
        }

        /// <summary>
        /// Both shorter constructors chain here, so a renderer made without a colour gets
        /// Color.Black.
        /// </summary>
        public DefaultFocusIndicatorRenderer(Color color, int thickness) : base(color, thickness)
        {
        }

        protected override Brush CreateBrush(int x, int y, int width, int height)
        {
            // Percent50 alternates pattern-colour and white pixels like a checkerboard, so the
            // bands look dotted; the position and size arguments go unused.
            return new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, this.Color, Color.White);
        }

        public override object Clone()
        {
            // The copy is built from colour and thickness, the two values the constructors accept.
            return new DefaultFocusIndicatorRenderer(this.Color, this.Thickness);
        }
    }
}
