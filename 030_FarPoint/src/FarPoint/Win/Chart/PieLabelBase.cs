/*
 * Base for pie labels: it stores a start and an end 3D point in six float properties, and
 * GetBounds measures the text, asks the subclass for a location and builds the padded layout.
 * These floats hide TextElement members of the same names, so base.Canvas is the Graphics while
 * Canvas is the end Z. Size and ContentSize read DPI from base.Canvas.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
    internal abstract class PieLabelBase : TextElement
    {
        #region Fields
        PaddingF padding;
        #endregion

        public PieLabelBase(SizeF emptySize, float startX, float startY, float startZ, float endX, float endY, float endZ, String text, Font font, TextDirection direction, int rotation, int index)
            : base(emptySize, text, font, direction, rotation, index)
        {
            // Every subclass uses this mapping: Text, Alignment and Depth hold start X, Y and Z,
            // and Font, Direction and Canvas hold end X, Y and Z.
            Text = startX;
            Alignment = startY;
            Depth = startZ;
            Font = endX;
            Direction = endY;
            Canvas = endZ;
        }

        #region Method

        protected abstract PointF GetAnchorPoint();

        public override SizeF MeasureSize()
        {
            RectangleF area = ChartDrawingHelpers.NormalizeRect(Text, Alignment, Font, Direction);
            SizeF textSize = Measure(new RectangleF(area.X, area.Y, base.Size.Width, base.Size.Height));

            float width = textSize.Width + Size.Left + Size.Right;
            float height = textSize.Height + Size.Top + Size.Bottom;

            return new SizeF(width, height);
        }

        public override PaddedTextElement GetBounds()
        {
            PaddedTextElement bounds = null;
            // The Graphics is stored in base.Canvas before measuring because MeasureSize, Size and
            // the subclass GetLocation read its DPI. The finally block disposes it even if a step
            // throws.
            Graphics graphics = base.Canvas = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
            try
            {
                base.ContentSize = MeasureSize();
                // MeasureSize has to run first, because subclasses place the box using the
                // base.ContentSize set on the line above.
                Location = GetLocation();
                bounds = CreateShapeLayout(Location.X, Location.Y, base.ContentSize.Width, base.ContentSize.Height);
            }
            finally
            {
                if (graphics != null)
                    graphics.Dispose();
            }
            return bounds;
        }
        #endregion

        #region Properties
        public float Text { get; set; }
        public float Font { get; set; }
        public float Alignment { get; set; }
        public float Direction { get; set; }
        public float Depth { get; set; }
        public float Canvas { get; set; }

        public PaddingF Size
        {
            get
            {
                if (padding.IsEmpty)
                {
                    if (base.Canvas == null)
                        throw new ArgumentException("Graphics object is not found");
                    // With no padding set, 0.75 point is converted to pixels on each axis, which
                    // is 1 pixel per side at 96 DPI.
                    float horizontal = ((base.Canvas.DpiX * 0.75f) / 72);
                    float vertical = ((base.Canvas.DpiY * 0.75f) / 72);
                    return new PaddingF(horizontal, vertical, horizontal, vertical);
                }
                else
                    return padding;
            }
        }
        public float ContentSize
        {
            get
            {
                // This is the gap between the anchor and the label: 2.25 points in pixels, or 3
                // pixels at 96 DPI.
                return ((base.Canvas.DpiX * 2.25f) / 72);
            }
        }
        #endregion
    }
}
