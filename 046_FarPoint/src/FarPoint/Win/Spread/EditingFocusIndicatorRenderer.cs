using System;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A focus indicator renderer for a cell in edit mode: it paints a border around the cell (a
    /// dotted black frame when it has none).
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FocusIndicatorRendererConverter))]
    public class EditingFocusIndicatorRenderer : FocusIndicatorRendererBase
    {
        private IBorder border;

        public EditingFocusIndicatorRenderer() : this(null)
        {
        }

        public EditingFocusIndicatorRenderer(IBorder border) : base(Color.Black, 1)
        {
            this.border = border;
        }

        /// <summary>Gets or sets the border painted around the cell.</summary>
        public IBorder Border
        {
            get { return this.border; }
            set { this.border = value; }
        }

        public override void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            if (this.border != null && g != null)
            {
                this.border.Paint(g, x, y, width, height);
                return;
            }
            base.Paint(g, x, y, width, height, left, top, right, bottom);
        }

        protected override Brush CreateBrush(int x, int y, int width, int height)
        {
            return new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, this.Color, Color.White);
        }

        public override object Clone()
        {
            return new EditingFocusIndicatorRenderer(this.border);
        }
    }
}
