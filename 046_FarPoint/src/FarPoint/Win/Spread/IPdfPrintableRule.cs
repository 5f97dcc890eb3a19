using System;
using System.Drawing;
using FarPoint.PDF;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A pre-paint rule that can paint itself into a PDF page.
    /// </summary>
    internal interface IPdfPrintableRule
    {
        /// <summary>
        /// Gets whether the rule can be painted into a PDF page.
        /// </summary>
        bool CanPrint { get; }

        PrePaintTextResult PaintCell(PdfGraphics g, RectangleF rect, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor);
    }
}
