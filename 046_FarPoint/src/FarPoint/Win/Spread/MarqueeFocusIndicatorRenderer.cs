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
    public class MarqueeFocusIndicatorRenderer : FocusIndicatorRendererBase, IAnimatedFocusIndicatorRenderer, IDisposable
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

        // The dashes of a marquee drawn with pens (the copy marquee of the view): on/off lengths
        // in line widths, and the transform it was made with (kept for clones).
        private readonly float[] dashPattern;
        private readonly System.Drawing.Drawing2D.Matrix transform;
        private Pen dashPen;
        private Pen erasePen;

        /// <summary>The frame of the animation the view's timer hands over; the dashes move with it.</summary>
        internal int step;

        internal MarqueeFocusIndicatorRenderer(Color color, int thickness, float[] dashPattern, System.Drawing.Drawing2D.Matrix transform) : base(color, thickness)
        {
            this.dashPattern = dashPattern;
            this.transform = transform;
        }

        /// <summary>The current frame of the marquee (set by the view before each repaint).</summary>
        public int Position
        {
            get { return this.step; }
            set { this.step = value; }
        }

        /// <summary>The offset of the dash pattern for the current frame.</summary>
        internal virtual float ComputeDashPhase()
        {
            float length = 0f;
            if (this.dashPattern != null)
            {
                foreach (float part in this.dashPattern)
                    length += part;
            }
            return length == 0f ? 0f : this.step % length;
        }

        /// <summary>The dashed pen of the marquee, in its color and thickness.</summary>
        internal Pen p1
        {
            get
            {
                if (this.dashPen == null || this.dashPen.Color != this.Color || this.dashPen.Width != this.Thickness)
                {
                    if (this.dashPen != null)
                        this.dashPen.Dispose();
                    this.dashPen = new Pen(this.Color, this.Thickness);
                    if (this.dashPattern != null && this.dashPattern.Length > 0)
                        this.dashPen.DashPattern = this.dashPattern;
                }
                return this.dashPen;
            }
        }

        /// <summary>The pen that clears the previous frame's dashes before they are drawn again.</summary>
        internal Pen clearPen
        {
            get
            {
                if (this.erasePen == null || this.erasePen.Width != this.Thickness)
                {
                    if (this.erasePen != null)
                        this.erasePen.Dispose();
                    this.erasePen = new Pen(Color.White, this.Thickness);
                }
                return this.erasePen;
            }
        }

        /// <summary>Releases the pens of the marquee.</summary>
        public void Dispose()
        {
            if (this.dashPen != null)
            {
                this.dashPen.Dispose();
                this.dashPen = null;
            }
            if (this.erasePen != null)
            {
                this.erasePen.Dispose();
                this.erasePen = null;
            }
        }

        protected override Brush CreateBrush(int x, int y, int width, int height)
        {
            bool phase = (Environment.TickCount / 250) % 2 == 0;
            return new System.Drawing.Drawing2D.HatchBrush(phase ? System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal : System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal, this.Color, Color.Transparent);
        }

        public override object Clone()
        {
            if (this.dashPattern != null)
                return new MarqueeFocusIndicatorRenderer(this.Color, this.Thickness, (float[])this.dashPattern.Clone(), this.transform == null ? null : this.transform.Clone());
            return new MarqueeFocusIndicatorRenderer(this.Color, this.Thickness);
        }
    }
}
