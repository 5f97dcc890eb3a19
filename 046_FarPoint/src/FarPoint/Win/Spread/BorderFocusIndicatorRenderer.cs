using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The focus indicator of the default skin (<see cref="DefaultSpreadSkin"/>): the Office 2016
    /// frame around the active cell, two pixels of dark green standing over the grid lines, with the
    /// square fill handle at its bottom right corner.
    /// </summary>
    /// <remarks>
    /// The frame is drawn one pixel outside the cell on each side it is shown on (over the grid line
    /// that bounds the cell) and one pixel inside it, so that it covers the grid lines the way the
    /// Office frame does. The handle is drawn only when both the right and the bottom side are
    /// shown; a white line separates it from the frame.
    /// </remarks>
    [Serializable]
    internal sealed class BorderFocusIndicatorRenderer : FocusIndicatorRendererBase
    {
        /// <summary>The colour of the frame of Office 2016.</summary>
        internal static readonly Color DefaultColor = Color.FromArgb(33, 115, 70);

        /// <summary>The side of the fill handle at 96 DPI.</summary>
        private const int HandleSize = 6;

        /// <summary>Initializes a new instance with the green frame two pixels thick.</summary>
        public BorderFocusIndicatorRenderer()
            : base(DefaultColor, 2)
        {
        }

        protected override Brush CreateBrush(int x, int y, int width, int height)
        {
            return new SolidBrush(Color);
        }

        /// <summary>
        /// Paints the frame over the bounds of the cell, one pixel outside and the rest inside, and the
        /// fill handle at the bottom right corner.
        /// </summary>
        public override void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            if (g == null || width <= 0 || height <= 0 || Color.IsEmpty)
                return;
            int outX = left ? x - 1 : x;
            int outY = top ? y - 1 : y;
            int outWidth = width + (left ? 1 : 0) + (right ? 1 : 0);
            int outHeight = height + (top ? 1 : 0) + (bottom ? 1 : 0);
            base.Paint(g, outX, outY, outWidth, outHeight, left, top, right, bottom);
            if (!right || !bottom)
                return;
            int size = Math.Max(HandleSize, (int)Math.Round(HandleSize * g.DpiX / 96f));
            int hx = outX + outWidth - size / 2 - 1;
            int hy = outY + outHeight - size / 2 - 1;
            using (SolidBrush white = new SolidBrush(System.Drawing.Color.White))
                g.FillRectangle(white, hx - 1, hy - 1, size + 2, size + 2);
            using (SolidBrush brush = new SolidBrush(Color))
                g.FillRectangle(brush, hx, hy, size, size);
        }

        public override object Clone()
        {
            BorderFocusIndicatorRenderer copy = new BorderFocusIndicatorRenderer();
            copy.Color = Color;
            copy.Thickness = Thickness;
            return copy;
        }
    }
}
