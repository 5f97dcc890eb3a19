/*
 * Places a label past the end Y of its points, horizontally centered on their mid X. The side is
 * chosen by whether Y grows from start to end.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
    internal class PieLabelVertical : PieLabelBase
    {
        #region Constructor 
        public PieLabelVertical(SizeF emptySize, float startX, float startY, float startZ, float endX, float endY, float endZ, String text, Font font, TextDirection direction, int rotation, int index)
            : base(emptySize, startX, startY, startZ, endX, endY, endZ, text, font, direction, rotation, index)
        {
        }
        #endregion

        protected override PointF GetAnchorPoint()
        {
            return ChartRenderer2.ProjectToScreen((Text + Font) / 2, Direction, (Depth + Canvas) / 2);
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
            // When start Y is not greater than end Y, the box's top sits one gap beyond the
            // anchor. Otherwise its bottom edge sits one gap before it. In both cases x centers
            // the box.
            if (this.Alignment <= this.Direction)
            {
                x = anchor.X - ((TextElement)this).ContentSize.Width / 2;
                y = anchor.Y + ContentSize;
            }
            else
            {
                x = anchor.X - ((TextElement)this).ContentSize.Width / 2;
                y = anchor.Y - ContentSize - ((TextElement)this).ContentSize.Height;
            }
            return new PointF(x, y);
        }
    }
}
