using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A renderer that also takes the extra settings of the cell being painted (location, row, column).
    /// </summary>
    public interface IEnhancedRenderer
    {
        void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings);
        Size GetPreferredSize(Graphics g, Size proposedSize, Appearance appearance, object value, float zoomFactor, ExtraRendererSettings settings);
    }
}
