using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The expand/collapse button of a range group (outline) painted by the view in its group bar
    /// when no interface renderer paints it: a square frame with a minus sign, a plus sign while
    /// the group is collapsed.
    /// </summary>
    internal sealed class RangeGroupButton
    {
        internal RangeGroupButton(int x, int y, GroupState state, RangeGroupButtonStyle style)
        {
            X = x;
            Y = y;
            State = state;
            Style = style;
        }

        internal int X;
        internal int Y;

        /// <summary>The side of the square, in pixels.</summary>
        internal int Size;

        /// <summary>The width of the frame's border, in pixels (at least 1).</summary>
        internal int ButtonSize;

        internal GroupState State;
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

        /// <summary>Draws the minus sign, with the vertical bar of a plus while collapsed, inside the frame.</summary>
        internal void PaintSign(Graphics g, Pen pen)
        {
            // The sign keeps two pixels clear of the frame's inner edge.
            int inset = System.Math.Max(1, ButtonSize) + 2;
            int length = Size - 2 * inset;
            if (length <= 0)
                return;
            int middle = Size / 2;
            g.DrawLine(pen, X + inset, Y + middle, X + inset + length, Y + middle);
            if (State == GroupState.Collapsed)
                g.DrawLine(pen, X + middle, Y + inset, X + middle, Y + inset + length);
        }
    }
}
