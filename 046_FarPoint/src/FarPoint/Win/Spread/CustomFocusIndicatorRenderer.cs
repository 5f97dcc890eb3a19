using System;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A focus indicator renderer that fills its bands with a tiled bitmap (dotted black bands
    /// when it has none).
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FocusIndicatorRendererConverter))]
    public class CustomFocusIndicatorRenderer : FocusIndicatorRendererBase
    {
        private Bitmap bitmap;

        public CustomFocusIndicatorRenderer() : this(null, 1)
        {
        }

        public CustomFocusIndicatorRenderer(int thickness) : this(null, thickness)
        {
        }

        public CustomFocusIndicatorRenderer(Bitmap bitmap, int thickness) : base(Color.Black, thickness)
        {
            this.bitmap = bitmap;
        }

        /// <summary>Gets or sets the bitmap the bands are filled with.</summary>
        public Bitmap Bitmap
        {
            get { return this.bitmap; }
            set { this.bitmap = value; }
        }

        protected override Brush CreateBrush(int x, int y, int width, int height)
        {
            if (this.bitmap == null)
            {
                return new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, this.Color, Color.White);
            }
            TextureBrush brush = new TextureBrush(this.bitmap);
            brush.TranslateTransform(x, y);
            return brush;
        }

        public override object Clone()
        {
            return new CustomFocusIndicatorRenderer(this.bitmap, this.Thickness);
        }
    }
}
