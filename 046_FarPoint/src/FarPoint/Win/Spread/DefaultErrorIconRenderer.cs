using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The view's default error icon: a red disc with a white exclamation mark, drawn to fill the
    /// given rectangle (12 by 11 pixels at zoom 1).
    /// </summary>
    public class DefaultErrorIconRenderer : IErrorIconRenderer
    {
        private Brush discBrush = new SolidBrush(Color.FromArgb(0xE0, 0x20, 0x20));

        public void Paint(Graphics g, Rectangle rect)
        {
            if (g == null || rect.Width <= 0 || rect.Height <= 0 || this.discBrush == null)
                return;
            int size = System.Math.Min(rect.Width, rect.Height);
            Rectangle disc = new Rectangle(rect.X + (rect.Width - size) / 2, rect.Y + (rect.Height - size) / 2, size, size);
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillEllipse(this.discBrush, disc);
            g.SmoothingMode = mode;
            // The mark: a bar over the upper two thirds and a dot below it, one sixth of the disc wide.
            int stroke = System.Math.Max(1, size / 6);
            int x = disc.X + (disc.Width - stroke) / 2;
            int top = disc.Y + size / 5;
            int barHeight = size / 2 - size / 10;
            g.FillRectangle(Brushes.White, x, top, stroke, barHeight);
            g.FillRectangle(Brushes.White, x, disc.Bottom - size / 5 - stroke, stroke, stroke);
        }

        public void Dispose()
        {
            if (this.discBrush != null)
            {
                this.discBrush.Dispose();
                this.discBrush = null;
            }
        }
    }
}
