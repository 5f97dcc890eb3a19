using System.Drawing;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A header renderer that paints the grid line of its cells itself.
    /// </summary>
    public interface IRenderCellGridLine
    {
        void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance);
    }
}
