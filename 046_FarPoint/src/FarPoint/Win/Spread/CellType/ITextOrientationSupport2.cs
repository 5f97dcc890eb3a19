using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A renderer that paints rotated text in parts, so that the sheet can paint text that runs over
    /// the neighbouring cells after their backgrounds: the background within a path, the conditional
    /// format decorations (data bars, icons), then the text.
    /// </summary>
    public interface ITextOrientationSupport2
    {
        /// <summary>Paints the background of the cell within <paramref name="path"/>.</summary>
        void PaintBackground(Graphics g, GraphicsPath path, Appearance appearance, object value, bool selected, bool locked, float zoomFactor);

        /// <summary>
        /// Paints (or, when <paramref name="isDraw"/> is false, only measures) the decorations of the
        /// conditional formats of the cell; <paramref name="clipRect"/> becomes the room left for the
        /// text. Returns whether a decoration was found.
        /// </summary>
        bool PaintEnhancedConditionalFormat(Graphics g, Rectangle r, Appearance appearance, object value, bool selected, bool locked, float zoomFactor, ExtraRendererSettings extra, ref RectangleF clipRect, bool isDraw);

        /// <summary>
        /// Paints the text of the cell (or, with <paramref name="calcOnly"/>, only lays it out within
        /// <paramref name="measureOnlyWidth"/> pixels).
        /// </summary>
        void PaintText(Graphics g, Rectangle r, Appearance appearance, object value, bool selected, bool locked, float zoomFactor, ExtraRendererSettings extra, bool calcOnly, int measureOnlyWidth);
    }
}
