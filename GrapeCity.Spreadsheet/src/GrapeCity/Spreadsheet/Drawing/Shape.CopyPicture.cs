using System;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A shape painted into a picture of its own size (copied as a picture).</summary>
    public partial class Shape
    {
        /// <summary>
        /// The shape painted into a new picture of <paramref name="format"/> made by the host's factory, as large as
        /// the shape; colours resolved by <paramref name="workbook"/> (null: the shape's workbook); with
        /// <paramref name="makeTransparent"/> the background stays transparent. Null when the host paints no pictures.
        /// </summary>
        public IDrawingVisual CopyPicture(CopyPictureFormat format, IWorkbook workbook, bool makeTransparent)
        {
            Worksheet worksheet = WorksheetDrawing?.Worksheet;
            Workbook book = (workbook as Workbook) ?? worksheet?.Workbook;
            SpreadsheetFactoryBridge factory = book?.Factory ?? DefaultSpreadsheetFactory.Instance;
            Rectangle bounds = Bounds;
            int width = Math.Max(1, (int)Math.Ceiling(bounds.Width));
            int height = Math.Max(1, (int)Math.Ceiling(bounds.Height));
            IDrawingVisual visual = factory.CreateDrawingVisual(width, height, format, false, this, makeTransparent);
            if (visual == null) return null;
            IDrawingContext context = visual.RenderOpen(book, 1.0);
            if (context != null)
            {
                Paint(book, context, new Rectangle(0, 0, width, height));
                (context as IDisposable)?.Dispose();
            }
            return visual;
        }
    }
}
