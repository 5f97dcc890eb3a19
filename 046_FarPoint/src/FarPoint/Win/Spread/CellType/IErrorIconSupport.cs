using System.Drawing;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A renderer that tells where the error icon of a cell goes.
    /// </summary>
    public interface IErrorIconSupport
    {
        Rectangle GetErrorIconBound(Graphics g, Appearance appearance, Rectangle r, float zoomFactor);
    }
}
