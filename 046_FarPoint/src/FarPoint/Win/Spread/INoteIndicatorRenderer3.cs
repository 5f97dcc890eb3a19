using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Paints the mark of a cell that has a note in the corner the cell asks for, mirrored for
    /// right-to-left layout.
    /// </summary>
    public interface INoteIndicatorRenderer3 : INoteIndicatorRenderer2
    {
        void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor, NoteIndicatorPosition indicatorPosition, bool rightToLeft);
    }
}
