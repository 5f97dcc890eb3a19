using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A focus indicator renderer that also paints the touch grippers of the selection.
    /// </summary>
    public interface IFocusIndicatorRenderer2 : IFocusIndicatorRenderer
    {
        void PaintTouchGripper(Graphics g, Rectangle rect, int thickness, Color backColor, Color foreColor);
    }
}
