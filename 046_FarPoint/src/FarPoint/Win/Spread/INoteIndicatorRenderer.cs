using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Paints the mark of a cell that has a note.
    /// </summary>
    public interface INoteIndicatorRenderer
    {
        void Paint(Graphics g, int x, int y, int width, int height);
    }
}
