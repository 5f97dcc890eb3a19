using System;
using FarPoint.Win.DPISupporting;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using Rectangle = GrapeCity.Drawing.Rectangle;

/// <summary>
/// The painters and hit testers the shape editor draws and finds handles with: the frame of a
/// selected shape (<see cref="FramePainter"/>: resize, rotation, move and adjust handles), the crop
/// brackets of a picture (<see cref="CropPainter"/>), the handles of a cell note, and the nodes and
/// segments of a free-form shape whose points are edited (<see cref="FreeFormEditor"/>); with the
/// measures of page sheets (the paper fitted into a pane) and the distance between two anchors.
/// The shape editor keeps one (ShapeEditor.History).
/// </summary>
/// <remarks>
/// Still to come here (see gaps.md, notes from D-25): the painting of the objects of one pane with
/// the move, resize and rotate previews (PaintShapes), and their printing (RenderOneDrawingObject,
/// CalculatePrintExtent); 044 ShapePrinter holds an older form of them.
/// </remarks>
internal sealed partial class ShapeResolver
{
    /// <summary>The margin kept around the paper of a page sheet (at 96 DPI).</summary>
    internal static readonly System.Windows.Forms.Padding ContentPadding = new System.Windows.Forms.Padding(25, 25, 50, 50);

    private readonly ShapeFramePainter framePainter = new ShapeFramePainter();
    private readonly SelectionFramePainter cropPainter = new SelectionFramePainter();
    private readonly ResizeHandlePainter notePainter = new ResizeHandlePainter();
    private readonly FreeFormEditorRenderer freeFormEditor = new FreeFormEditorRenderer();

    /// <summary>Gets the painter of the frame of selected shapes, groups, connectors and charts.</summary>
    internal ShapeFramePainter FramePainter
    {
        get { return this.framePainter; }
    }

    /// <summary>Gets the painter of the crop brackets of a picture being cropped.</summary>
    internal SelectionFramePainter CropPainter
    {
        get { return this.cropPainter; }
    }

    /// <summary>Gets the painter and hit tester of the nodes and segments of a free-form shape whose points are edited.</summary>
    internal FreeFormEditorRenderer FreeFormEditor
    {
        get { return this.freeFormEditor; }
    }

    /// <summary>Gets the painter of the selection frame of <paramref name="drawingObject"/>: the note handles for a cell note, the shape frame otherwise.</summary>
    internal HandlePainterBase GetPainter(DrawingObject drawingObject)
    {
        if (drawingObject is CellNote)
            return this.notePainter;
        return this.framePainter;
    }

    /// <summary>
    /// The distance (in pixels at <paramref name="scale"/>) from <paramref name="start"/> to
    /// <paramref name="end"/>: whole rows and columns measured by the drawing, the offsets inside
    /// the two cells added. With <paramref name="doubleWidthForFormulas"/>, columns count twice as
    /// wide while the sheet displays formulas, as the sheet then draws them.
    /// </summary>
    internal static void GetAnchorDistance(WorksheetDrawing drawing, in AnchorPoint start, in AnchorPoint end, out double distanceX, out double distanceY, double scale, bool doubleWidthForFormulas = true)
    {
        Worksheet worksheet = drawing.Worksheet;
        AnchorPoint from = start;
        AnchorPoint to = end;
        from.ColumnOffset = 0.0;
        to.ColumnOffset = 0.0;
        from.RowOffset = 0.0;
        to.RowOffset = 0.0;
        double columnScale = doubleWidthForFormulas && worksheet.View.DisplayFormulas ? scale * 2.0 : scale;
        double width;
        double height;
        drawing.GetDistance(ref from, ref to, out width, out height, columnScale, scale);
        distanceX = width + (end.ColumnOffset - start.ColumnOffset) * columnScale;
        distanceY = height + (end.RowOffset - start.RowOffset) * scale;
    }

    /// <summary>
    /// The zoom at which the paper of a page sheet fits a pane of <paramref name="pageWidth"/> by
    /// <paramref name="pageHeight"/> pixels, keeping its proportions.
    /// </summary>
    internal static double PaperZoomFactor(Worksheet worksheet, int pageWidth, int pageHeight)
    {
        float scale = DPIUtils.ScaleFactor;
        double width;
        double height;
        GetPaperSize(worksheet, scale, out width, out height);
        if (width <= 0.0 || height <= 0.0)
            return 1.0;
        double fitWidth;
        double fitHeight;
        FitSize(width, height, pageWidth, pageHeight, out fitWidth, out fitHeight);
        return fitWidth / width;
    }

    /// <summary>
    /// The rectangle of the paper of a page sheet in a pane of <paramref name="pageWidth"/> by
    /// <paramref name="pageHeight"/> pixels: fitted into the pane when the sheet zooms to fit, at
    /// the sheet's scale otherwise; centred, and at least <see cref="ContentPadding"/> from the
    /// top left corner.
    /// </summary>
    internal static Rectangle PaperAnchorPoint(Worksheet worksheet, int pageWidth, int pageHeight)
    {
        double width;
        double height;
        if (worksheet.View.ZoomToFit)
        {
            GetPaperSize(worksheet, 1f, out width, out height);
            FitSize(width, height, pageWidth, pageHeight, out width, out height);
        }
        else
        {
            FarPoint.Win.Spread.SheetView sheetView = ((SpreadWorksheet2)worksheet).SheetView;
            GetPaperSize(worksheet, sheetView != null ? sheetView.ScaleDimensionX : 1f, out width, out height);
        }
        float scale = DPIUtils.ScaleFactor;
        int paddingX = Math.Max((int)(ContentPadding.Left * scale), (int)((pageWidth - width) / 2.0));
        int paddingY = Math.Max((int)(ContentPadding.Top * scale), (int)((pageHeight - height) / 2.0));
        // Left, top, right, bottom.
        return new Rectangle(paddingX, paddingY, paddingX + (int)width, paddingY + (int)height);
    }

    /// <summary>The size of the paper of a page sheet (its first drawing object) at <paramref name="scale"/>.</summary>
    private static void GetPaperSize(Worksheet worksheet, float scale, out double width, out double height)
    {
        WorksheetDrawing drawing = worksheet.Drawing;
        width = 0.0;
        height = 0.0;
        if (((IShapes)drawing).Count == 0)
            return;
        DrawingObject paper = drawing[0];
        Rectangle bounds = drawing.GetRectangleFromAnchorPoints(null, paper, false, true, scale);
        width = bounds.Width;
        height = bounds.Height;
    }

    /// <summary>The largest size with the proportions of <paramref name="width"/> by <paramref name="height"/> that fits the page, in whole pixels on the side that does not fill it.</summary>
    private static void FitSize(double width, double height, int pageWidth, int pageHeight, out double fitWidth, out double fitHeight)
    {
        double ratio = width / height;
        if (pageWidth / ratio <= pageHeight)
        {
            fitWidth = pageWidth;
            fitHeight = (int)(pageWidth / ratio);
        }
        else
        {
            fitHeight = pageHeight;
            fitWidth = (int)(pageHeight * ratio);
        }
    }
}
