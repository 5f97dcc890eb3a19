using System;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A focus indicator renderer that draws dashed bands of its color that move as time passes (a marquee).
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FocusIndicatorRendererConverter))]
    public class MarqueeFocusIndicatorRenderer : FocusIndicatorRendererBase
    {
        public MarqueeFocusIndicatorRenderer() : this(Color.Black, 1)
        {
        }

        public MarqueeFocusIndicatorRenderer(int thickness) : this(Color.Black, thickness)
        {
        }

        public MarqueeFocusIndicatorRenderer(Color color, int thickness) : base(color, thickness)
        {
        }

        protected override Brush CreateBrush(int x, int y, int width, int height)
        {
            bool phase = (Environment.TickCount / 250) % 2 == 0;
            return new System.Drawing.Drawing2D.HatchBrush(phase ? System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal : System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal, this.Color, Color.Transparent);
        }

        public override object Clone()
        {
            return new MarqueeFocusIndicatorRenderer(this.Color, this.Thickness);
        }
    }
}
