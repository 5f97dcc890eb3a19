using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Slicers;

/// <summary>
/// Where parts of the objects over the cells of a spread control lie in a pane: the buttons of a
/// slicer header (for the tool tip shown under a hovered button).
/// </summary>
internal static class RalraNoTreeHelper
{
    /// <summary>The side of a header button at zoom 1, in pixels.</summary>
    private const int IconSize = 16;

    /// <summary>The gap between the header buttons and from the slicer's right edge at zoom 1, in pixels.</summary>
    private const int IconMargin = 4;

    /// <summary>
    /// The rectangle, in the coordinates of the pane (<paramref name="row"/>, <paramref name="column"/>)
    /// of the active view, of a header button of <paramref name="slicer"/>: the clear-filter button
    /// at the right of the header, the multi-select toggle left of it (mirrored for right-to-left).
    /// Empty when the slicer is on no frame or shows no header.
    /// </summary>
    internal static System.Drawing.Rectangle GetSlicerIconRectangle(RalraNo spread, int row, int column, Slicer slicer, BuiltInIcons icon)
    {
        GraphicFrame frame = slicer == null ? null : slicer.Parent;
        if (frame == null || !slicer.DisplayHeader || spread == null)
        {
            return System.Drawing.Rectangle.Empty;
        }
        SpreadView view = spread.ActiveView;
        Worksheet worksheet = view.GetSheetView().Worksheet;
        ShapeEditor editor = spread.AnnotationHandler;
        float zoom = editor.GetZoomScale(worksheet, view, view.GetViewportWidth(column, true), view.GetViewportHeight(row, true));
        bool rightToLeft = view.IsRightToLeftLayout();
        GrapeCity.Drawing.Rectangle bounds = editor.GetShapeBounds(view, row, column, frame, zoom, rightToLeft);
        int size = (int)(IconSize * zoom);
        int margin = (int)(IconMargin * zoom);
        // Counted from the right edge: the clear-filter button first, the multi-select toggle next.
        int slot = icon == BuiltInIcons.ClearFilterButton ? 1 : 2;
        int x = (int)bounds.Right - slot * (size + margin);
        if (rightToLeft)
        {
            x = (int)bounds.Left + (slot - 1) * (size + margin) + margin;
        }
        return new System.Drawing.Rectangle(x, (int)bounds.Top + margin, size, size);
    }
}
