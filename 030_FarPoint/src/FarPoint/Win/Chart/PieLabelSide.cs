/*
 * Places a label beside the end X of its points: on the right when X grows from start to end, on
 * the left otherwise, and vertically centered.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
    internal class PieLabelSide : PieLabelBase
    {
        #region Constructor 
        public PieLabelSide(SizeF emptySize, float startX, float startY, float startZ, float endX, float endY, float endZ, String text, Font font, TextDirection direction, int rotation, int index)
            : base(emptySize, startX, startY, startZ, endX, endY, endZ, text, font, direction, rotation, index)
        {
        }
        #endregion

        protected override PointF GetAnchorPoint()
        {
            return ChartRenderer2.ProjectToScreen(base.Font, (Alignment + Direction) / 2, (Depth + Canvas) / 2);
        }

        public override SizeF MeasureSize()
        {
            return base.MeasureSize();
        }

        public override PointF GetLocation()
        {
            PointF anchor = this.GetAnchorPoint();
            float x = 0;
            float y = 0;
            // Equal start and end X count as rightward. Otherwise the gap and the full measured
            // width are subtracted, so the box's right edge stops one gap before the anchor.
            if (this.Text <= this.Font)
            {
                x = anchor.X + base.ContentSize;
                y = anchor.Y - ((TextElement)this).ContentSize.Height / 2;
            }
            else
            {
                x = anchor.X - base.ContentSize - ((TextElement)this).ContentSize.Width;
                y = anchor.Y - ((TextElement)this).ContentSize.Height / 2;
            }
            return new PointF(x, y);
        }
    }
}
