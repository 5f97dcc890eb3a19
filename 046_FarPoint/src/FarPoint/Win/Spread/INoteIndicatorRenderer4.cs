using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Paints the mark of a cell that has a note, scaled for the output device.
    /// </summary>
    public interface INoteIndicatorRenderer4 : INoteIndicatorRenderer3
    {
        void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor, NoteIndicatorPosition indicatorPosition, bool rightToLeft, float scaleFactor);
    }
}
