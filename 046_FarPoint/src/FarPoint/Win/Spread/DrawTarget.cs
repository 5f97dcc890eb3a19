using System;
using System.Drawing;
using FarPoint.PDF;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Where a data bar is drawn: a screen (GDI) graphics or a PDF page. The default value draws
    /// nowhere (it is used to measure only).
    /// </summary>
    internal struct DrawTarget
    {
        private readonly Graphics graphics;
        private readonly PdfGraphics pdfGraphics;

        public DrawTarget(Graphics graphics)
        {
            this.graphics = graphics;
            this.pdfGraphics = null;
        }

        public DrawTarget(PdfGraphics pdfGraphics)
        {
            this.graphics = null;
            this.pdfGraphics = pdfGraphics;
        }

        /// <summary>
        /// Gets whether the target is a screen graphics (or none).
        /// </summary>
        public bool IsGdi
        {
            get { return pdfGraphics == null; }
        }

        public void FillRect(Brush brush, Rectangle rect)
        {
            if (graphics != null)
                graphics.FillRectangle(brush, rect);
            else if (pdfGraphics != null)
                pdfGraphics.FillRectangle(brush, rect);
        }

        public void DrawRect(Pen pen, Rectangle rect)
        {
            if (graphics != null)
                graphics.DrawRectangle(pen, rect);
            else if (pdfGraphics != null)
                pdfGraphics.DrawRectangle(pen, rect);
        }

        public void DrawLine(Pen pen, int x1, int y1, int x2, int y2)
        {
            if (graphics != null)
                graphics.DrawLine(pen, x1, y1, x2, y2);
            else if (pdfGraphics != null)
                pdfGraphics.DrawLine(pen, x1, y1, x2, y2);
        }
    }
}
