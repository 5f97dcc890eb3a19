/*
 * Two pie label placements. PieLabelCenter centers its box on the projected midpoint of its start
 * and end points. PieLabelAngled anchors on a point at an angle and radius from a center and lets
 * that angle choose which box edges meet the anchor.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
    internal class PieLabelCenter : PieLabelBase
    {
        #region Constructor 
        public PieLabelCenter(SizeF emptySize, float startX, float startY, float startZ, float endX, float endY, float endZ, String text, Font font, TextDirection direction, int rotation, int index)
            : base(emptySize, startX, startY, startZ, endX, endY, endZ, text, font, direction, rotation, index)
        {
        }
        #endregion

        protected override PointF GetAnchorPoint()
        {
            // Each axis is averaged, so the anchor is the middle of the start-to-end segment
            // before projection.
            return ChartRenderer2.ProjectToScreen((Text + Font) / 2, (Alignment + Direction) / 2, (Depth + Canvas) / 2);
        }

        public override SizeF MeasureSize()
        {
            return base.MeasureSize();
        }

        public override PointF GetLocation()
        {
            PointF anchor = this.GetAnchorPoint();
            // Subtracting half the measured width and height puts the anchor at the box's center.
            float x = anchor.X - ((TextElement)this).ContentSize.Width / 2;
            float y = anchor.Y - ((TextElement)this).ContentSize.Height / 2;
            return new PointF(x, y);
        }
    }

    internal class PieLabelAngled : PieLabelBase
    {
        #region Properties
        /// <summary>
        /// These hide the base properties: here Text is the angle in degrees and Font is the
        /// radius. base.Text and Alignment still hold the center X and Y.
        /// </summary>
        public float Text { get; set; }
        public float Font { get; set; }
        #endregion

        #region Constructor 
        public PieLabelAngled(SizeF emptySize, float centerX, float centerY, float frontZ, float backZ, float angle, float radius, String text, Font font, TextDirection direction, int rotation, int index)
            : base(emptySize, centerX, centerY, frontZ, backZ, 0f, backZ, text, font, direction, rotation, index)
        {
            // The base call took centerX, centerY and frontZ as the start point, and backZ as end
            // X and end Z with end Y 0. Depth and Canvas therefore average to the middle depth.
            Font = radius;
            Text = angle;
        }
        #endregion

        protected override PointF GetAnchorPoint()
        {
            return ChartRenderer2.ProjectToScreen(base.Text + Font * (float)Math.Cos(Text * Math.PI / 180), Alignment + Font * (float)Math.Sin(Text * Math.PI / 180), (Depth + Canvas) / 2);
        }

        public override SizeF MeasureSize()
        {
            RectangleF area = new RectangleF(base.Text, Alignment, ((TextElement)this).Size.Width, ((TextElement)this).Size.Height);
            SizeF textSize = Measure(area);

            float width = textSize.Width + Size.Left + Size.Right;
            float height = textSize.Height + Size.Top + Size.Bottom;
            return new SizeF(width, height);
        }

        public override PointF GetLocation()
        {
            PointF anchor = this.GetAnchorPoint();
            // This follows the same rule as CreateLabelBounds. At 90 degrees cos is 0, so x =
            // anchor.X - width / 2, and sin is 1, so y = anchor.Y - height.
            float x = anchor.X - ((TextElement)this).ContentSize.Width * (1 + (float)Math.Cos(Text * Math.PI / 180)) / 2;
            float y = anchor.Y - ((TextElement)this).ContentSize.Height * (1 + (float)Math.Sin(Text * Math.PI / 180)) / 2;
            return new PointF(x, y);
        }
    }
}
