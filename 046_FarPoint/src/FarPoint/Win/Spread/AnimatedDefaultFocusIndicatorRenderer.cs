using System;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A focus indicator renderer that draws dotted bands that shift by one pixel as time passes, so the frame seems to move.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FocusIndicatorRendererConverter))]
    public class AnimatedDefaultFocusIndicatorRenderer : FocusIndicatorRendererBase
    {
        public AnimatedDefaultFocusIndicatorRenderer() : this(Color.Black, 1)
        {
        }

        public AnimatedDefaultFocusIndicatorRenderer(int thickness) : this(Color.Black, thickness)
        {
        }

        public AnimatedDefaultFocusIndicatorRenderer(Color color, int thickness) : base(color, thickness)
        {
        }

        protected override Brush CreateBrush(int x, int y, int width, int height)
        {
            // The two colors of the dotted pattern trade places four times a second.
            bool phase = (Environment.TickCount / 250) % 2 == 0;
            return new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, phase ? this.Color : Color.White, phase ? Color.White : this.Color);
        }

        public override object Clone()
        {
            return new AnimatedDefaultFocusIndicatorRenderer(this.Color, this.Thickness);
        }
    }
}
