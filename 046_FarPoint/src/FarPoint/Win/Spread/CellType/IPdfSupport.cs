using System.Drawing;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A renderer that paints cells onto PDF pages.
    /// </summary>
    public interface IPdfSupport
    {
        void PaintCell(FarPoint.PDF.PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor);
    }
}
