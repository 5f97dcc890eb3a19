using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Draws the frame around the cells a dynamic-array formula spills into: a solid line, or a
    /// dashed one when the spill is blocked (the formula shows a #SPILL! error).
    /// </summary>
    [Serializable]
    public class DynamicArrayCellRenderer : ISelectionRenderer
    {
        private readonly bool isError;
        private readonly Color color = Color.FromArgb(68, 114, 196);

        /// <summary>
        /// Initializes a new instance; isError chooses the dashed frame of a blocked spill.
        /// </summary>
        public DynamicArrayCellRenderer(bool isError)
        {
            this.isError = isError;
        }

        /// <summary>
        /// Draws the frame just inside the range.
        /// </summary>
        public void PaintSelection(Graphics g, int x, int y, int width, int height)
        {
            if (width <= 1 || height <= 1)
                return;
            using (Pen pen = new Pen(color, 1f))
            {
                if (isError)
                    pen.DashStyle = DashStyle.Dash;
                g.DrawRectangle(pen, x, y, width - 1, height - 1);
            }
        }
    }
}
