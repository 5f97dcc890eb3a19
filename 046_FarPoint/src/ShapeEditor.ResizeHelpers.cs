/*
 * Starts an adjust-handle drag on a shape and repaints a drawing object's screen area.
 * TryBeginResize turns the pointer movement into offsets relative to the shape's bounds and
 * hit-tests the frame's adjust handles. On a hit, it stores the handle and its index, switches the
 * cursor and clears any active drawing object. InvalidateShapeBounds computes the zoomed bounds,
 * can widen them with the bounds of the shape's connectors, repaints the free-form area while
 * points are being edited, and then invalidates the combined rectangle.
 */
using System;
using System.Runtime.InteropServices;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using Font = GrapeCity.Spreadsheet.Font;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;

internal sealed partial class ShapeEditor
{
private bool TryBeginResize(Shape shape, Rectangle bounds, ref PointerState pointer, ref ResizeContext context)
{
    int handleIndex = -1;
    // The offset is the pointer movement minus the bounds' top-left. For example, StartX 100,
    // CurrentX 40 and Left 20 give deltaX 60 and offsetX 40.
    double deltaX = pointer.StartX - pointer.CurrentX;
    double deltaY = pointer.StartY - pointer.CurrentY;
    double offsetX = deltaX - bounds.Left;
    double offsetY = deltaY - bounds.Top;

    // The offsets are already relative to the shape, so the bounds are moved to the origin and
    // keep their size before they are passed by reference to the hit test.
    bounds.Location = new Point();

    adjustHandle = context.Resolver.FramePainter.HitTestAdjustHandle(shape, ref bounds, (int)offsetX, (int)offsetY, ref handleIndex, pointer.Zoom, pointer.View.OwnerScaleDimension);

    // On a miss, the method returns false and changes no editor state besides adjustHandle.
    if ((object)adjustHandle != null)
    {
        activeHandleIndex = handleIndex;
        spread.Cursor = CursorProvider.Instance.GetAdjustHandleCursor(spread);
        resizeAnchor2 = default(ResizeAnchor);

        if ((object)ActiveDrawingObject != null)
            ClearActiveObject(pointer.View, pointer.Sheet, pointer.Row, pointer.Column);

        return true;
    }
    return false;
}
private void InvalidateShapeBounds(int x, int y, ref BoundsContext context)
{
    float zoom = GetZoomScale(context.Sheet, context.View, context.View.GetViewportWidth(context.Row, true), context.View.GetViewportHeight(context.Column, true));
    bool rightToLeft = context.View.IsRightToLeftLayout();
    Rectangle area = GetShapeBounds(context.View, x, y, context.Target, zoom, rightToLeft);

    // Connectors are unioned into the area only when the target is a Shape.
    if (context.IncludeConnectors)
    {
        Shape shape = context.Target as Shape;
        if (shape != null)
        {
            IReadonlyArray<ConnectionShape> connectors = shape.Connectors;
            for (int count = connectors.Length, index = 0; index != count; index++)
                area.Union(GetShapeBounds(context.View, x, y, connectors[index], zoom, rightToLeft));
        }
    }

    if (CurrentInteraction == ShapeInteraction.EditingPoints)
    {
        FreeFormBuilder builder = CreateFreeFormBuilder(context.Sheet, (Shape)context.Target, context.View, x, y, zoom);
        // A non-negative column index picks the node from the builder by row and column. Otherwise
        // the selected node is used.
        FreeFormNode node = NodeColumnIndex >= 0 ? builder.GetNode(NodeRowIndex, NodeColumnIndex) : SelectedNode.Value;
        InvalidateFreeFormArea(context.View, x, y, context.Sheet, context.Target, node);
    }

    // Invalidation runs after all unions, so one repaint covers the shape and every connector
    // added.
    spread.InvalidateRectangle(area, false);
}

private enum CloseState : byte
{
    Idle, Active, Locked
}

private static class LayoutCallbacks
{
    public static Func<Font, Workbook, float, IDisposable, int, IDisposable> Callback;
}

[StructLayout(LayoutKind.Auto)]
private struct PointerState
{
    public int StartX;
    public int CurrentX;
    public int StartY;
    public int CurrentY;
    public ShapeEditor Owner;
    public float Zoom;
    public SpreadView View;
    public Worksheet Sheet;
    public int Row;
    public int Column;
}

[StructLayout(LayoutKind.Auto)]
private struct ResizeContext
{
    public ShapeResolver Resolver;
}

[StructLayout(LayoutKind.Auto)]
private struct BoundsContext
{
    public ShapeEditor Owner;
    public Worksheet Sheet;
    public SpreadView View;
    public int Row;
    public int Column;
    public DrawingObject Target;
    public bool IncludeConnectors;
}
}
