using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// One of the level boxes at the head of a range group bar (1 for the outermost level, one more
    /// for the details) painted by the view when no interface renderer paints it: a square frame
    /// with the level number.
    /// </summary>
    internal sealed class RangeGroupLevelBox
    {
        internal RangeGroupLevelBox(int x, int y, int level, RangeGroupButtonStyle style)
        {
            X = x;
            Y = y;
            Level = level;
            Style = style;
        }

        internal int X;
        internal int Y;

        /// <summary>The side of the square, in pixels.</summary>
        internal int Size;

        internal int Level;
        internal RangeGroupButtonStyle Style;

        /// <summary>Fills the square and draws its frame; the System style draws the frame bold.</summary>
        internal void PaintFrame(Graphics g, Pen pen, Brush brush)
        {
            if (Size <= 0)
                return;
            g.FillRectangle(brush, X, Y, Size, Size);
            g.DrawRectangle(pen, X, Y, Size, Size);
            if (Style == RangeGroupButtonStyle.System)
                g.DrawRectangle(pen, X + 1, Y + 1, Size - 2, Size - 2);
        }

        /// <summary>Draws the level number centred in the square.</summary>
        internal void PaintLevelText(Graphics g, Brush brush, Font font)
        {
            if (Size <= 0)
                return;
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                g.DrawString(Level.ToString(System.Globalization.CultureInfo.InvariantCulture), font, brush, new RectangleF(X, Y, Size + 1, Size + 1), format);
            }
        }
    }
}
