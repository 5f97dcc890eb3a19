using System;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win;
using Rectangle = GrapeCity.Drawing.Rectangle;

/// <summary>
/// The painting of the drawing objects of one pane of a view and of one print region: each
/// visible object met by the area is laid out from its anchors at the zoom and painted through
/// DrawingObject.Paint. 044 ShapePrinter holds the older, longer form.
/// </summary>
internal sealed partial class ShapeResolver
{
    /// <summary>
    /// Paints the objects shown by the pane of <paramref name="state"/> (bounds kept in Width,
    /// OffsetY, Height and Layer, see ShapeEditor.CreateShapeInfo), clipped to its ClipRectangle.
    /// </summary>
    internal void PaintShapes(SpreadCellPainter painter, ref ShapeEditState state)
    {
        Worksheet worksheet = state.Sheet;
        if (painter == null || worksheet == null || state.Height <= 0 || state.Layer <= 0)
        {
            return;
        }
        WorksheetDrawing drawing = worksheet.Drawing;
        double scale = state.ScaleX > 0 ? state.ScaleX : 1.0;
        double originX, originY;
        GetAnchorDistance(drawing, new AnchorPoint(0, 0.0, 0, 0.0), state.StartAnchor, out originX, out originY, scale);
        DrawingObject[] objects = drawing.QueryPaintObjects(originX / scale, originY / scale, (originX + state.Height) / scale, (originY + state.Layer) / scale, false, QueryShapeType.All);
        if (objects == null || objects.Length == 0)
        {
            return;
        }
        System.Drawing.Graphics graphics = painter.Graphics;
        System.Drawing.Drawing2D.GraphicsState saved = graphics.Save();
        System.Drawing.Rectangle pane = new System.Drawing.Rectangle(state.Width, state.OffsetY, state.Height, state.Layer);
        if (!state.ClipRectangle.IsEmpty)
        {
            pane.Intersect(state.ClipRectangle);
        }
        graphics.SetClip(pane, System.Drawing.Drawing2D.CombineMode.Intersect);
        using (GraphicsDrawingContext context = new GraphicsDrawingContext(painter.WindowGraphics, worksheet.Workbook, scale, true))
        {
            bool displayFormulas = worksheet.View.DisplayFormulas;
            for (int i = 0; i < objects.Length; i++)
            {
                DrawingObject drawingObject = objects[i];
                // A dragged child of a group is drawn by the preview of the drag, not in place.
                if (state.IsHiddenShape && drawingObject == state.DrawingObject)
                {
                    continue;
                }
                Rectangle rect = drawing.GetRectangleFromAnchorPoints(null, drawingObject, displayFormulas, true, scale);
                double x = state.Width + rect.X - originX;
                if (state.IsFreeForm)
                {
                    // Right-to-left: mirrored inside the pane, the width kept.
                    x = state.Width + state.Height - (rect.X - originX) - rect.Width;
                }
                double y = state.OffsetY + rect.Y - originY;
                Rectangle bounds = new Rectangle(x, y, x + rect.Width, y + rect.Height);
                if (drawingObject is Shape shape)
                {
                    drawing.RefinePaintingRectangle(shape, ref bounds);
                }
                drawingObject.Paint(worksheet.Workbook, context, bounds);
            }
        }
        graphics.Restore(saved);
    }

    /// <summary>
    /// Prints the objects of one print region on the window graphics: the region's pixel bounds
    /// are StartRow, StartColumn, EndRow, EndColumn (x, y, width, height, see
    /// ShapeEditor.CreatePrintContext), its cells StartAnchor to EndAnchor, its zoom Scale.
    /// </summary>
    internal void RenderOneDrawingObject(SpreadWindowGraphics graphics, ref ShapeLayoutInfo info, bool showColor)
    {
        System.Drawing.Graphics g = graphics == null ? null : graphics.DeviceContext as System.Drawing.Graphics;
        if (g == null)
        {
            return;
        }
        using (GraphicsDrawingContext context = new GraphicsDrawingContext(graphics, info.Worksheet == null ? null : info.Worksheet.Workbook, info.Scale, false))
        {
            context.IsPrinting = true;
            context.ShowColor = showColor;
            context.renderState = info.Transform;
            context.layoutState = info;
            this.RenderRegion(g, context, ref info, 0, 0);
        }
    }

    /// <summary>
    /// Prints the objects of one print region on a PDF page: they are painted into a bitmap of the
    /// region, which is then placed at the region's bounds.
    /// </summary>
    internal void RenderOneDrawingObject(FarPoint.PDF.PdfGraphics pdfGraphics, ref ShapeLayoutInfo info, bool showColor)
    {
        if (pdfGraphics == null || info.EndRow <= 0 || info.EndColumn <= 0)
        {
            return;
        }
        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(info.EndRow, info.EndColumn))
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
            {
                SpreadWindowGraphics windowGraphics = new SpreadWindowGraphics(g, 0);
                using (GraphicsDrawingContext context = new GraphicsDrawingContext(windowGraphics, info.Worksheet == null ? null : info.Worksheet.Workbook, info.Scale, false))
                {
                    context.IsPrinting = true;
                    context.ShowColor = showColor;
                    context.renderState = info.Transform;
                    context.layoutState = info;
                    this.RenderRegion(g, context, ref info, -info.StartRow, -info.StartColumn);
                }
            }
            pdfGraphics.DrawImage(bitmap, new System.Drawing.Rectangle(info.StartRow, info.StartColumn, info.EndRow, info.EndColumn));
        }
    }

    /// <summary>
    /// Paints the printed objects of the region that meet its cells, each at its print rectangle
    /// (print sizes of rows and columns) moved by (<paramref name="dx"/>, <paramref name="dy"/>).
    /// </summary>
    private void RenderRegion(System.Drawing.Graphics g, GraphicsDrawingContext context, ref ShapeLayoutInfo info, int dx, int dy)
    {
        SpreadWorksheet2 worksheet = info.Worksheet;
        if (worksheet == null || worksheet.SheetView == null)
        {
            return;
        }
        SheetView sheetView = worksheet.SheetView;
        WorksheetDrawing drawing = worksheet.Drawing;
        double scale = info.Scale > 0 ? info.Scale : 1.0;
        System.Drawing.Graphics measure = GraphicsRenderer.MeasureGraphics;
        Rectangle region = GetRectangleFromAnchors(measure, sheetView, info.StartAnchor, info.EndAnchor, scale);
        Rectangle sheetArea = drawing.GetRectangle(info.StartAnchor, info.EndAnchor);
        DrawingObject[] objects = drawing.QueryPaintObjects(sheetArea.X, sheetArea.Y, sheetArea.Right, sheetArea.Bottom, false, QueryShapeType.All);
        if (objects == null || objects.Length == 0)
        {
            return;
        }
        System.Drawing.Drawing2D.GraphicsState saved = g.Save();
        g.SetClip(new System.Drawing.Rectangle(info.StartRow + dx, info.StartColumn + dy, info.EndRow, info.EndColumn), System.Drawing.Drawing2D.CombineMode.Intersect);
        bool rightToLeft = sheetView.RalraNo != null && sheetView.RalraNo.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
        for (int i = 0; i < objects.Length; i++)
        {
            DrawingObject drawingObject = objects[i];
            if (!drawingObject.PrintObject)
            {
                continue;
            }
            Rectangle rect = GetRectangleFromAnchors(measure, sheetView, drawingObject.StartAnchorPoint, drawingObject.EndAnchorPoint, scale);
            double x = info.StartRow + dx + rect.X - region.X;
            if (rightToLeft)
            {
                x = info.StartRow + dx + info.EndRow - (rect.X - region.X) - rect.Width;
            }
            double y = info.StartColumn + dy + rect.Y - region.Y;
            drawingObject.Paint(worksheet.Workbook, context, new Rectangle(x, y, x + rect.Width, y + rect.Height));
        }
        g.Restore(saved);
    }
}
