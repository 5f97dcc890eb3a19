using System.Drawing;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Paints the contents of a cell.
    /// </summary>
    public interface IRenderer
    {
        /// <summary>
        /// Paints a cell value into the rectangle.
        /// </summary>
        void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor);
        /// <summary>
        /// Gets the size the value needs, given the proposed size.
        /// </summary>
        Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor);
        /// <summary>
        /// Gets whether the contents may overflow into neighbouring cells.
        /// </summary>
        bool CanOverflow();
        /// <summary>
        /// Gets whether the contents of neighbouring cells may overflow into this cell.
        /// </summary>
        bool CanBeOverflown();
    }
}
