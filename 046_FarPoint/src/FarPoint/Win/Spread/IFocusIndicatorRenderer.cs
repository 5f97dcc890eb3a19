using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Paints the frame around the active cell.
    /// </summary>
    public interface IFocusIndicatorRenderer
    {
        /// <summary>
        /// Paints the frame; the flags tell which of its sides to draw.
        /// </summary>
        void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom);
    }
}
