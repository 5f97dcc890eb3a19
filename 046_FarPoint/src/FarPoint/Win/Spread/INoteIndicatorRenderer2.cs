using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Paints the mark of a cell that has a note, in the color the cell asks for.
    /// </summary>
    public interface INoteIndicatorRenderer2 : INoteIndicatorRenderer
    {
        void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor);
    }
}
