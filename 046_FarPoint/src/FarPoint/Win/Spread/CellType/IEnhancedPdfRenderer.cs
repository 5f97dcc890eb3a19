using System.Drawing;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A PDF renderer that also takes the extra settings of the cell being painted.
    /// </summary>
    public interface IEnhancedPdfRenderer
    {
        void PaintCell(FarPoint.PDF.PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings);
    }
}
