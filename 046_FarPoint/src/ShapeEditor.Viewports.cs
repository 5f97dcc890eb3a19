using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Drawing;

/// <summary>
/// Where the panes of a view lie in the spread control, as the shape editor measures shapes
/// against them (mirrored for right-to-left layout), and the repaint of one object over a pane.
/// </summary>
internal sealed partial class ShapeEditor
{
    /// <summary>Gets the left edge of the pane column in the control (from the right edge for right-to-left layout).</summary>
    internal int GetViewportLeft(SpreadView sender, int viewportColumn)
    {
        return this.GetViewportLeft(sender, 0, viewportColumn);
    }

    /// <summary>Gets the top edge of the pane row in the control.</summary>
    internal int GetViewportTop(SpreadView sender, int viewportRow)
    {
        return sender.GetViewportY(viewportRow);
    }

    /// <summary>Gets the right edge of the pane column in the control (mirrored for right-to-left layout).</summary>
    internal int GetViewportRight(SpreadView sender, int viewportColumn)
    {
        return this.GetViewportLeft(sender, viewportColumn) + sender.GetViewportWidth(viewportColumn, true);
    }

    /// <summary>Gets the width of the pane column, gray area included.</summary>
    internal int GetViewportWidth(SpreadView sender, int viewportColumn)
    {
        return sender.GetViewportWidth(viewportColumn, true);
    }

    /// <summary>Gets the height of the pane row, gray area included.</summary>
    internal int GetViewportHeight(SpreadView sender, int viewportRow)
    {
        return sender.GetViewportHeight(viewportRow, true);
    }

    /// <summary>Repaints an object over the given pane (every pane that shows it).</summary>
    internal void InvalidateShape(SpreadView view, int viewportRow, int viewportColumn, GrapeCity.Spreadsheet.Worksheet worksheet, DrawingObject drawingObject, bool includeHandles, bool includeConnectors)
    {
        if (view == null || worksheet == null || drawingObject == null)
        {
            return;
        }
        this.InvalidateObject(view, worksheet, drawingObject);
    }

    /// <summary>Repaints an object in every pane of the view.</summary>
    internal void InvalidateShape(SpreadView view, GrapeCity.Spreadsheet.Worksheet worksheet, DrawingObject drawingObject)
    {
        if (view != null && worksheet != null && drawingObject != null)
        {
            this.InvalidateObject(view, worksheet, drawingObject);
        }
    }
}
