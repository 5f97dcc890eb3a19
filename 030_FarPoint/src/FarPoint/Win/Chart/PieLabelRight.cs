/*
 * Places a label just past the larger X of its start and end points, vertically centered on their
 * mid Y and at mid depth.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
    internal class PieLabelRight : PieLabelBase
    {
        #region Constructor 
        public PieLabelRight(SizeF emptySize, float startX, float startY, float startZ, float endX, float endY, float endZ, String text, Font font, TextDirection direction, int rotation, int index)
            : base(emptySize, startX, startY, startZ, endX, endY, endZ, text, font, direction, rotation, index)
        {
        }
        #endregion

        public override SizeF MeasureSize()
        {
            return base.MeasureSize();
        }

        public override PointF GetLocation()
        {
            PointF anchor = this.GetAnchorPoint();
            float x = 0;
            float y = 0;
            // this.ContentSize is the DPI-based gap, not the measured size. The box's left edge
            // therefore sits that gap right of the anchor, 3 pixels at 96 DPI.
            x = anchor.X + this.ContentSize;
            y = anchor.Y - ((TextElement)this).ContentSize.Height / 2;
            return new PointF(x, y);
        }

        protected override PointF GetAnchorPoint()
        {
            return ChartRenderer2.ProjectToScreen(Math.Max(Text, Font), (Alignment + Direction) / 2, (Depth + Canvas) / 2);
        }
    }
}
