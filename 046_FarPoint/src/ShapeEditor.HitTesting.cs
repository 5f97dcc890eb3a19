/*
 * Finds which drawing object lies under a mouse point in a spreadsheet viewport, and builds the
 * per-viewport layout state the shape editor uses while it edits shapes. HitTestAt is the entry
 * point: it converts the point to a sheet offset, then tests the one chart shape on a chart sheet;
 * on other sheets it tests selected-shape borders first and then the shapes under the point.
 * Border tests go through HitTestRotatedShape and GetShapeBounds, and body tests go through
 * HitTestShape. The edge and size helpers feed GetShapeInfoAt and GetShapeAnchors, which pack
 * viewport geometry and the editor's drag fields into ShapeEditState through CreateShapeInfo. A
 * shared timer repeats a stored callback between StartDeferredAction and StopDeferredAction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;
using GrapeCity.Native;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;
using PointF = System.Drawing.PointF;
using AnchorPoint = GrapeCity.Spreadsheet.Drawing.AnchorPoint;
using Action = System.Action;

internal sealed partial class ShapeEditor
{
    #region Auto Scrolling Methods

    /// <summary>
    /// Returns the first non-transparent hit in priority order: crop handles, then selection
    /// borders, then shape bodies from the last queried object back to the first. Returns
    /// HitTestInfo.Transparent when nothing is hit. x and y are viewport pixels; the sheet offset
    /// is computed once and reused by every branch.
    /// </summary>
    public HitTestInfo HitTestAt(SpreadView sender, int viewportRow, int viewportColumn, Worksheet sheet, int x, int y)
    {
        double originalWorksheetX, originalWorksheetY;
        // The unclamped offsets are kept for the chart-local and per-shape coordinates below. Only
        // the query point is clamped.
        ConvertToSheetOffset(sender, viewportRow, viewportColumn, sheet, x, y, true, out originalWorksheetX, out originalWorksheetY);
        // Negative offsets are clamped to zero so that the containment test and QueryPaintObjects
        // never receive a point left of or above the sheet origin.
        var hitX = Math.Max(originalWorksheetX, 0);
        var hitY = Math.Max(originalWorksheetY, 0);
        var drawing = sheet.Drawing;
        var shapeEditingData = drawing.ShapeEditingData;
        // A chart sheet holds a single chart, so Shapes[0] is treated as the whole hit target, and
        // the chart rectangle is computed with the viewport's zoom scale.
        if (sheet.Type == WorksheetType.ChartSheet)
        {
            var shape = sheet.Shapes[0] as Shape;
            var viewportWidth = sender.GetViewportWidth(viewportColumn, true);
            var viewportHeight = sender.GetViewportHeight(viewportRow, true);
            var scale = (float)GetZoomScale(sheet, sender, viewportWidth, viewportHeight);
            var chartRect = GetObjectRectangle(sender, sender.GetViewportWidth(viewportColumn, true),
                sender.GetViewportHeight(viewportRow, true), null, shape, sheet, sheet.View.DisplayFormulas, true, scale);
            if (chartRect.Contains(hitX, hitY))
            {
                // These are chart-local coordinates. For example, a sheet point of (130, 80) in a
                // chart at (100, 50) gives (30, 30).
                var chartX = originalWorksheetX - chartRect.Left;
                var chartY = originalWorksheetY - chartRect.Top;
                // While a picture is being cropped, the crop frame's border and then the source
                // image take priority over the chart itself.
                if (shapeEditingData != null && shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop)
                {
                    double editX, editY;
                    sender.GetViewportVirtualOffsets(viewportRow, viewportColumn, out editX, out editY);
                    // Border tests work in viewport coordinates with the virtual scroll offsets
                    // removed, unlike the chart-local coordinates used for the source image.
                    var sourceResult = HitTestRotatedShape(shapeEditingData.TargetPicture, drawing, sender, viewportRow, viewportColumn, x - editX, y - editY);
                    if (sourceResult.HitTest != (int)HitTestNative.Transparent)
                    {
                        return sourceResult;
                    }
                    sourceResult = HitTestShape(sheet, shapeEditingData.SourceImage, sender, viewportRow, viewportColumn, chartX, chartY);
                    if (sourceResult.HitTest != (int)HitTestNative.Transparent)
                    {
                        return sourceResult;
                    }
                }
                // Selection borders of selected shapes are tested here only when the first
                // selected object is legacy and rotation is not allowed.
                if (drawing.ContainsSelectedDrawingObjects && !AllowsRotate && drawing.SelectedDrawingObjects[0].IsLegacy)
                {
                    double viewportOffsetX, viewportOffsetY;
                    sender.GetViewportVirtualOffsets(viewportRow, viewportColumn, out viewportOffsetX, out viewportOffsetY);
                    var selectedShapes = drawing.SelectedDrawingObjects;
                    // The selection array is walked from last to first, and the first border hit
                    // wins.
                    for (var i = selectedShapes.Length - 1; i >= 0; i--)
                    {
                        var selectedShape = selectedShapes[i] as Shape;
                        if (selectedShape is not { Selected: true })
                        {
                            continue;
                        }

                        var result = HitTestRotatedShape(selectedShape, drawing, sender, viewportRow, viewportColumn, x - viewportOffsetX, y - viewportOffsetY);
                        if (result.HitTest != (int)HitTestNative.Transparent)
                        {
                            return result;
                        }
                    }
                }

                // The chart rectangle is moved to the origin because shape.HitTest receives
                // chart-local coordinates.
                chartRect.Location = default(Point);
                // A measuring graphics context is built for hit testing. It is marked
                // non-cacheable and disposed right after the test.
                var dc = WindowsGraphics.GetMeasuringGraphics(sheet.Workbook);
                var pdi = new GraphicsDrawingContext(dc, sheet.Workbook, 0, true) { Cacheable = false };
                drawing.RefinePaintingRectangle(shape, ref chartRect);
                var info = shape.HitTest(pdi, chartX, chartY, chartRect, scale);
                pdi.Dispose();
                // A hit on the shape being cropped is redirected to the source image as a
                // ControlBorder hit.
                if (info.HitTest != (int)HitTestNative.Transparent && shapeEditingData != null &&
                    shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop && info.Target == shapeEditingData.Shape)
                {
                    return new HitTestInfo((int)HitTestNative.ControlBorder, shapeEditingData.SourceImage);
                }

                return info;
            }

            return HitTestInfo.Transparent;
        }

        //  edit shape first
        if (drawing.ContainsSelectedDrawingObjects)
        {
            // Same crop priority as on a chart sheet, but without subtracting virtual offsets, and
            // with sheet coordinates for the source image.
            if (shapeEditingData != null && shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop)
            {
                var sourceResult = HitTestRotatedShape(shapeEditingData.TargetPicture, drawing, sender, viewportRow, viewportColumn, x, y);
                if (sourceResult.HitTest != (int)HitTestNative.Transparent)
                {
                    return sourceResult;
                }
                sourceResult = HitTestShape(sheet, shapeEditingData.SourceImage, sender, viewportRow, viewportColumn, originalWorksheetX, originalWorksheetY);
                if (sourceResult.HitTest != (int)HitTestNative.Transparent)
                {
                    return sourceResult;
                }
            }
            var selectedShapes = drawing.SelectedDrawingObjects;
            // Border hits on selected shapes are tested only when rotation is not allowed;
            // otherwise only the body tests below apply.
            if (!AllowsRotate)
            {
                for (var i = selectedShapes.Length - 1; i >= 0; i--)
                {
                    var selectedShape = selectedShapes[i] as Shape;
                    if (selectedShape is not { Selected: true })
                    {
                        continue;
                    }

                    var result = HitTestRotatedShape(selectedShape, drawing, sender, viewportRow, viewportColumn, x, y);
                    if (result.HitTest != (int)HitTestNative.Transparent)
                    {
                        return result;
                    }
                }
            }
        }

        // The query is a zero-size rectangle at the clamped point, restricted to
        // QueryShapeType.Control. A null result falls through to Transparent.
        var shapes = drawing.QueryPaintObjects(hitX, hitY, hitX, hitY, true, QueryShapeType.Control);
        if (shapes != null)
        {
            // The results are walked from last to first, so later entries win over earlier ones at
            // the same point.
            for (var i = shapes.Length - 1; i >= 0; i--)
            {
                var drawingObject = shapes[i];
                var shape = drawingObject as Shape;
                // During a resize whose drag target is a connector, a non-composite object is
                // skipped if it is the connector itself, a selected shape while text editing is
                // off, or a legacy object. The dragged connector therefore never blocks hits on
                // the shapes it may attach to.
                if (CurrentInteraction == ShapeInteraction.Resizing && dragTarget is ConnectionShape &&
                    !(!ReferenceEquals(drawingObject, dragTarget) && (shape is not { Selected: true } || AllowsTextEdit) && !drawingObject.IsLegacy) &&
                    drawingObject is not ICompositeShape)
                {
                    continue;//  ignore the connector being resized
                }

                var cellNote = shape as CellNote;
                // Hover-only notes that are not permanently shown are skipped, so they never
                // capture the pointer.
                if (cellNote != null && cellNote.IsHovering && !cellNote.PermanentVisible)
                {
                    continue;   // cell note
                }

                var hitResult = HitTestShape(sheet, drawingObject, sender, viewportRow, viewportColumn, originalWorksheetX, originalWorksheetY);
                if (hitResult.HitTest != (int)HitTestNative.Transparent)
                {
                    // For the cropped shape, a hit on its border comes first. Any other hit inside
                    // it is reported as a ControlBorder hit on the source image.
                    if (shapeEditingData != null && shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop && hitResult.Target == shapeEditingData.Shape)
                    {
                        var boundResult = HitTestRotatedShape(shapeEditingData.Shape, drawing, sender, viewportRow, viewportColumn, x, y);
                        if (boundResult.HitTest != (int)HitTestNative.Transparent)
                        {
                            return boundResult;
                        }
                        return new HitTestInfo((int)HitTestNative.ControlBorder, shapeEditingData.SourceImage);
                    }
                    return hitResult;
                }
            }
        }

        return HitTestInfo.Transparent;
    }

    /// <summary>
    /// Hit-tests one object's body. hitX and hitY are sheet offsets and are turned into coordinates
    /// local to the object's rectangle. When DisplayFormulas is on, the horizontal scale passed to
    /// GetRectangle is doubled.
    /// </summary>
    private HitTestInfo HitTestShape(Worksheet sheet, DrawingObject shape, SpreadView sender, int viewportRow, int viewportColumn, double hitX, double hitY)
    {
        var scale = (float)GetZoomScale(sheet, sender, sender.GetViewportWidth(viewportColumn, true), sender.GetViewportHeight(viewportRow, true));
        var displayFormula = sheet.View.DisplayFormulas;
        var rect = shape.WorksheetDrawing.GetRectangle(null, shape, displayFormula ? 2 * scale : scale, scale, true);
        var x = hitX - rect.Left;
        var y = hitY - rect.Top;
        // In a right-to-left layout the local x is mirrored against the bounds width. For example,
        // x = 10 in a 100-wide shape becomes 90.
        if (sender.IsRightToLeftLayout())
        {
            // Flip Logic
            x = GetShapeBounds(shape, shape.WorksheetDrawing, sender, viewportRow, viewportColumn, scale).Width - x;
        }
        // The rectangle is moved to the origin to match the local coordinates computed above.
        rect.Location = default(Point);
        var dc = WindowsGraphics.GetMeasuringGraphics(sheet.Workbook);
        var pdi = new GraphicsDrawingContext(dc, sheet.Workbook, 0, true) { Cacheable = false };
        HitTestInfo hitTestInfo;
        // Shape instances get their painting rectangle refined first, so the test matches what is
        // painted; other drawing objects use the raw rectangle.
        if (shape is Shape shape1)
        {
            sheet.Drawing.RefinePaintingRectangle(shape1, ref rect);
            hitTestInfo = shape1.HitTest(pdi, x, y, rect, scale);
        }
        else
        {
            hitTestInfo = shape.HitTest(pdi, x, y, rect, scale);
        }
        pdi.Dispose();
        return hitTestInfo;
    }

    /// <summary>
    /// Tests only the outline of a shape's selection frame, never its interior, and returns a
    /// ControlBorder hit or Transparent. Connectors return Transparent at once. hitX and hitY are
    /// viewport coordinates.
    /// </summary>
    private HitTestInfo HitTestRotatedShape(Shape shape, WorksheetDrawing drawing, SpreadView sender, int viewportRow, int viewportColumn, double hitX, double hitY)
    {
        var result = HitTestInfo.Transparent;
        if (shape.Connector)
        {
            return result;
        }
        // GetShapeInfoAt stores the viewport's left edge in Width and its top edge in OffsetY (see
        // CreateShapeInfo). Subtracting them puts the point in the same space as GetShapeBounds.
        var offset = GetShapeInfoAt(sender, viewportRow, viewportColumn, sender.GetSheetView(), false, false);
        var x = hitX - offset.Width;
        var y = hitY - offset.OffsetY;

        // A composite shape's selected children are tested first, each with the original hitX and
        // hitY. Each recursive call subtracts the viewport edges itself, so they must not be
        // removed here.
        if (shape is ICompositeShape compositeShape && compositeShape.ContainsSelectedChild())
        {
            var childShapes = compositeShape.GetSelectedChilds();
            for (var i = 0; i < childShapes.Length; i++)
            {
                result = HitTestRotatedShape(childShapes[i], drawing, sender, viewportRow, viewportColumn, hitX, hitY);
                if (result.HitTest != (int)HitTestNative.Transparent)
                {
                    return result;
                }
            }
        }

        var isGroup = shape is GroupShape;
        var scale = (float)GetZoomScale(drawing.Worksheet, sender, sender.GetViewportWidth(viewportColumn, true), sender.GetViewportHeight(viewportRow, true));
        var rect = GetShapeBounds(shape, drawing, sender, viewportRow, viewportColumn, scale);
        if (isGroup)
        {
            // Group frames are enlarged by 8 on each side, so their border lies outside the
            // children's frames.
            rect.Inflate(8, 8);
        }
        var center = new PointF((float)(rect.X + rect.Width / 2), (float)(rect.Y + rect.Height / 2));
        var p1 = new PointF((float)rect.Left, (float)rect.Top);
        var p2 = new PointF((float)rect.Right, (float)rect.Top);
        var p3 = new PointF((float)rect.Left, (float)rect.Bottom);
        var p4 = new PointF((float)rect.Right, (float)rect.Bottom);
        // Rotation is in degrees. For example, 90 becomes π/2.
        var radian = shape.Rotation * Math.PI / 180;
        if (radian != 0)
        {
            //Flip for rotation
            if (shape.HorizontalFlip ^ shape.VerticalFlip)
            {
                radian += Math.PI;
            }
            // All four corners turn about the rectangle's centre. For example, with 90° on rect
            // (0,0,100,50) the centre is (50,25), and p1 (0,0) moves to (75,-25).
            p1 = RotatePointF(center, p1, radian);
            p2 = RotatePointF(center, p2, radian);
            p3 = RotatePointF(center, p3, radian);
            p4 = RotatePointF(center, p4, radian);
        }
        var gp = new GraphicsPath();
        // The corners are joined in the order p1, p2, p4, p3 and back to p1. This draws the
        // perimeter without crossing the diagonal.
        gp.AddLines([p1, p2, p4, p3, p1]);
        // The 8-unit pen counts a point within about 4 units of either side of the outline as a
        // hit. For example, on an unrotated frame (0,0,100,50), (102,25) hits but (50,25) does
        // not.
        var pen = new System.Drawing.Pen(System.Drawing.Color.Empty, 8f);
        if (gp.IsOutlineVisible((float)x, (float)y, pen))
        {
            result = new HitTestInfo((int)HitTestNative.ControlBorder, shape);
        }
        gp.Dispose();
        pen.Dispose();

        return result;
    }

    /// <summary>
    /// Returns the object's on-screen frame relative to the viewport. The sheet-level rectangle
    /// from GetObjectRectangle is shifted by the viewport's virtual offsets.
    /// </summary>
    internal Rectangle GetShapeBounds(DrawingObject shape, WorksheetDrawing drawing, SpreadView sender, int viewportRow, int viewportColumn, float scale)
    {
        ShapeEditState sheetState = GetShapeInfoAt(sender, viewportRow, viewportColumn, sender.GetSheetView());
        sender.GetViewportVirtualOffsets(viewportRow, viewportColumn, out var x, out var y);
        Rectangle rect;
        var sheet = drawing.Worksheet;
        var displayFormula = sheet.View.DisplayFormulas;
        // IsFreeForm holds the right-to-left flag (set in CreateShapeInfo). Chart sheets never
        // take the mirrored path.
        if (sheetState.IsFreeForm && (sheet.Type != WorksheetType.ChartSheet))
        {
            #region [-----Flip Case-----]

            // The mirrored left is the visible width minus the rectangle's right edge, plus the
            // horizontal offset. For example, width 500, Right 120 and x 0 give X = 380.
            double scrollOffset = GetVisibleWidth(sender, viewportColumn);
            // For a child shape, the root's rectangle is mirrored as a whole, and the root places
            // the child inside it. This keeps the child's position relative to the group
            // consistent.
            if (shape.Parent != null)
            {
                var rc = GetObjectRectangle(sender, sender.GetViewportWidth(viewportColumn, true), sender.GetViewportHeight(viewportRow, true), null, shape.Root, sheet, displayFormula, true, scale);
                rc.Y -= y;
                rc.X = scrollOffset - rc.Right + x;
                rect = shape.Root.CalculateRect(null, shape, rc, 1);
            }
            else
            {
                rect = GetObjectRectangle(sender, sender.GetViewportWidth(viewportColumn, true), sender.GetViewportHeight(viewportRow, true), null, shape, sheet, displayFormula, true, scale);
                rect.Y -= y;
                rect.X = scrollOffset - rect.Right + x;
            }

            #endregion
        }
        else
        {
            rect = GetObjectRectangle(sender, sender.GetViewportWidth(viewportColumn, true), sender.GetViewportHeight(viewportRow, true), null, shape, sheet, displayFormula, true, scale);
            rect.Offset(-x, -y);
        }
        return rect;
    }

    /// <summary>
    /// Rotates point about center in place, with the angle in degrees. With y growing downward, a
    /// positive angle turns the point clockwise on screen. An angle of zero leaves the point
    /// untouched.
    /// </summary>
    private void RotatePoint(double angle, ref Point point, ref Point center)
    {
        if (angle == 0)
        {
            return;
        }
        var radian = angle * (Math.PI / 180);
        var sin = Math.Sin(radian);
        var cos = Math.Cos(radian);
        var dx = point.X - center.X;
        var dy = point.Y - center.Y;
        var rotatedX = cos * dx - sin * dy + center.X;
        var rotatedY = sin * dx + cos * dy + center.Y;
        point.X = rotatedX;
        point.Y = rotatedY;
    }

    /// <summary>
    /// Same rotation as RotatePoint, but the angle is already in radians, and a new point is
    /// returned in single precision.
    /// </summary>
    private PointF RotatePointF(PointF center, PointF point, double radian)
    {
        var dx = point.X - center.X;
        var dy = point.Y - center.Y;
        var sin = (float)Math.Sin(radian);
        var cos = (float)Math.Cos(radian);
        return new PointF(cos * dx - sin * dy + center.X, sin * dx + cos * dy + center.Y);
    }

    /// <summary>
    /// True only when the layout maps (x, y) to this viewport row and column, and the point is not
    /// past the visible right or bottom edge.
    /// </summary>
    private bool IsPointInCell(SpreadView sender, int viewportRow, int viewportColumn, int x, int y)
    {
        var layout = sender.GetViewportLayout(true);
        if (viewportRow != layout.FindRowOfCell(x, y) || viewportColumn != layout.FindColumnOfCell(x, y))
        {
            return false;
        }
        var left = GetLeftEdge(sender, viewportColumn);
        var top = GetTopEdge(sender, viewportRow);
        var width = GetVisibleWidth(sender, viewportColumn);
        var height = GetVisibleHeight(sender, viewportRow);
        return x <= width + left && y <= height + top;
    }

    /// <summary>
    /// Returns the x pixel where the visible part of a viewport column begins. A negative left
    /// offset shifts this start inward; in right-to-left layouts it is added instead of subtracted.
    /// </summary>
    internal int GetLeftEdge(SpreadView sender, int viewportColumn)
    {
        var rightToLeft = sender.IsRightToLeftLayout();
        var layout = sender.GetViewportLayout(true);
        var left = layout.GetColumnStart(viewportColumn);
        var offset = sender.GetViewportLeftOffset(viewportColumn);
        if (rightToLeft)
        {
            // In right-to-left layouts a negative offset is added to the start.
            if (offset < 0)
            {
                left += offset;
            }
            if (viewportColumn == -1)
            {
                left += layout.IsSelectionActive;
            }
            else if (viewportColumn < layout.ColumnCount)
            {
                // The start is raised to at least the last pane segment's Start, so it never falls
                // before that segment.
                var pane = sender.GetColumnPane(viewportColumn, true);
                if (pane.Count > 0)
                {
                    var segment = pane.GetLast();
                    left = Math.Max(left, segment.Start);
                }
            }
        }
        else
        {
            // In left-to-right layouts a negative offset is scrolled off, so the start moves right
            // by its size. For example, start 40 and offset -15 give 55.
            if (offset < 0)
            {
                left -= offset;
            }
            if (viewportColumn == layout.ColumnCount)
            {
                left += layout.FocusColumn;
            }
        }
        return left;
    }

    /// <summary>
    /// Returns the y pixel where the visible part of a viewport row begins. A negative top offset
    /// moves it down by the offset's size.
    /// </summary>
    internal int GetTopEdge(SpreadView sender, int viewportRow)
    {
        var layout = sender.GetViewportLayout(true);
        var top = layout.GetRowStart(viewportRow);
        var offset = sender.GetViewportTopOffset(viewportRow);
        if (offset < 0)
        {
            top -= offset;
        }
        if (viewportRow == layout.RowCount)
        {
            top += layout.FocusRow;
        }
        return top;
    }

    /// <summary>
    /// Width of the visible part of a viewport column. A negative left offset shrinks it: for
    /// example, width 500 and offset -20 give 480. The last column also loses layout.FocusColumn.
    /// </summary>
    internal int GetVisibleWidth(SpreadView sender, int viewportColumn)
    {
        var width = sender.GetViewportWidth(viewportColumn, false);
        var offset = sender.GetViewportLeftOffset(viewportColumn);
        if (offset < 0)
        {
            width += offset;
        }
        var layout = sender.GetViewportLayout(true);
        if (viewportColumn == -1)
        {
            width -= layout.IsSelectionActive;
        }
        else if (viewportColumn == layout.ColumnCount)
        {
            width -= layout.FocusColumn;
        }
        return width;
    }

    /// <summary>
    /// Height of the visible part of a viewport row. The row indexed -1 loses layout.ActiveRow, the
    /// last row loses layout.FocusRow, and a negative top offset shrinks it further.
    /// </summary>
    internal int GetVisibleHeight(SpreadView sender, int viewportRow)
    {
        var height = sender.GetViewportHeight(viewportRow, false);
        var layout = sender.GetViewportLayout(true);
        if (viewportRow == -1)
        {
            height -= layout.ActiveRow;
        }
        else if (viewportRow == layout.RowCount)
        {
            height -= layout.FocusRow;
        }
        var offset = sender.GetViewportTopOffset(viewportRow);
        if (offset < 0)
        {
            height += offset;
        }
        return height;
    }

    /// <summary>
    /// The viewport's left position. In right-to-left layouts it is the gap between the client
    /// area's right edge and the viewport rectangle's right edge; otherwise it is the viewport's X.
    /// </summary>
    internal int GetViewportLeft(SpreadView sender, int viewportRow, int viewportColumn)
    {
        var clientRect = spread.ClientRectangle;
        var viewportX = sender.GetViewportX(viewportColumn);
        if (sender.IsRightToLeftLayout())
        {
            var viewportRect = sender.GetViewportRectangle(viewportRow, viewportColumn, true);
            return clientRect.Right - viewportRect.Right;
        }
        return viewportX;
    }

    /// <summary>
    /// Splits a viewport into ShapeEditState cells, one for each pair of a contiguous row range and
    /// a contiguous column range. Shapes can then be anchored across pinned or frozen areas.
    /// Returns null when the enhanced shape engine is off, and otherwise a single whole-viewport
    /// state when no split applies.
    /// </summary>
    internal ShapeEditState[] GetShapeAnchors(SpreadView sender, int viewportRow, int viewportColumn, SheetView sheetView)
    {
        var states = new List<ShapeEditState>();
        if (!sender.Owner.Features.EnhancedShapeEngine)
        {
            return null;
        }

        var layout = sender.GetViewportLayout(true);
        var left = GetLeftEdge(sender, viewportColumn);
        var top = GetTopEdge(sender, viewportRow);
        var width = GetVisibleWidth(sender, viewportColumn);
        var height = GetVisibleHeight(sender, viewportRow);
        var startAnchor = CreateAnchorPoint(sender, viewportRow, viewportColumn);
        var worksheet = sheetView.Worksheet;
        var scale = (float)GetZoomScale(worksheet, sender, width, height);
        // rowBreaks is read from layout.ColumnBands and columnBreaks from layout.RowBands. Below,
        // they are compared with row and column indexes respectively.
        var rowBreaks = layout.ColumnBands;
        var columnBreaks = layout.RowBands;
        var usedHeight = 0;
        var usedWidth = 0;
        var hasPinnedRows = sender.IsPinnedRowAvailable();
        var hasPinnedColumns = sender.IsPinnedColumnAvailable();
        var frozenRows = sheetView.FrozenRowCount;
        var frozenColumns = sheetView.FrozenColumnCount;

        // Splitting happens only for a non-empty viewport with pinned rows or columns. If no range
        // of either kind is produced, the single-state result at the end is used.
        if (width > 0 && height > 0 && (hasPinnedRows || hasPinnedColumns))
        {
            // Each entry holds the first model index, the screen start and the screen size.
            var rowRanges = new List<Tuple<int, int, int>>();
            var columnRanges = new List<Tuple<int, int, int>>();
            var rowPane = sender.GetRowPane(viewportRow, true);
            var columnPane = sender.GetColumnPane(viewportColumn, true);
            var firstScrollRow = -1;
            var firstScrollColumn = -1;
            var index = 0;

            if (hasPinnedRows)
            {
                // For the row viewport indexed -1, entries before the first one at or past the
                // frozen count are merged into one leading range. The rest are grouped into runs
                // of consecutive row indexes.
                if (viewportRow == -1)
                {
                    for (var i = 0; i < rowPane.Count; i++)
                    {
                        if (rowPane[i].Origin >= frozenRows)
                        {
                            firstScrollRow = i;
                            break;
                        }
                    }
                    if (firstScrollRow != -1)
                    {
                        if (firstScrollRow > 0)
                        {
                            var first = rowPane[0];
                            // The frozen range runs from the first entry's start to the end of the
                            // last frozen entry, and is inserted ahead of the scrolling ranges.
                            rowRanges.Insert(0, Tuple.Create(first.Origin, first.Start, rowPane[firstScrollRow - 1].StartPlusCount - first.Start));
                        }
                        var size = 0;
                        var start = 0;
                        var startRow = -1;
                        var lastRow = -1;
                        for (var i = firstScrollRow; i < rowPane.Count; i++)
                        {
                            var range = rowPane[i];
                            if (startRow == -1)
                            {
                                startRow = range.Origin;
                                start = range.Start;
                                lastRow = startRow;
                                size = range.Count;
                            }
                            else
                            {
                                var row = range.Origin;
                                // A gap in row indexes closes the current run. For example,
                                // origins 5, 6, 7, 10 and 11, each 20 tall starting at 0, give
                                // (5,0,60) and (10,60,40).
                                if (lastRow != row - 1)
                                {
                                    rowRanges.Add(Tuple.Create(startRow, start, size));
                                    size = range.Count;
                                    start = range.Start;
                                    startRow = range.Origin;
                                }
                                else
                                {
                                    size += range.Count;
                                }
                                lastRow = row;
                            }
                        }
                        if (size != 0)
                        {
                            rowRanges.Add(Tuple.Create(startRow, start, size));
                        }
                    }
                    // Setting index to the pane count skips the trailing-range step below, because
                    // every entry has already been placed.
                    index = rowPane.Count;
                }
                else
                {
                    // In other row viewports only breaks strictly inside the pane's first and last
                    // row, and on visible rows, split the pane. Each split sums entry sizes up to
                    // the break and moves index to the first entry past it.
                    var firstRow = rowPane[0].Origin;
                    var lastPaneRow = rowPane[rowPane.Count - 1].Origin;
                    foreach (var breakRow in rowBreaks)
                    {
                        if (breakRow < firstRow)
                        {
                            continue;
                        }
                        if (breakRow > lastPaneRow)
                        {
                            break;
                        }
                        if (breakRow > firstRow && breakRow < lastPaneRow && sheetView.GetRowVisible(breakRow))
                        {
                            var range = rowPane[index];
                            var rangeRow = range.Origin;
                            var rangeStart = range.Start;
                            var rangeSize = range.Count;
                            for (var j = index + 1; j < rowPane.Count; j++)
                            {
                                range = rowPane[j];
                                if (range.Origin > breakRow)
                                {
                                    index = j;
                                    firstRow = range.Origin;
                                    break;
                                }
                                rangeSize += range.Count;
                            }
                            usedHeight += rangeSize;
                            rowRanges.Add(Tuple.Create(rangeRow, rangeStart, rangeSize));
                        }
                    }
                }
            }
            // The remaining entries form one last range, whose size is whatever height the earlier
            // ranges left. Without pinned rows this is the whole viewport height from the first
            // entry.
            if (index < rowPane.Count)
            {
                var range = rowPane[index];
                rowRanges.Add(Tuple.Create(range.Origin, range.Start, height - usedHeight));
            }

            index = 0;
            var rightToLeft = sender.IsRightToLeftLayout();
            if (hasPinnedColumns)
            {
                if (viewportColumn == -1)
                {
                    for (var i = 0; i < columnPane.Count; i++)
                    {
                        if (columnPane[i].Index >= frozenColumns)
                        {
                            firstScrollColumn = i;
                            break;
                        }
                    }
                    // Columns follow the same grouping as rows. In right-to-left layouts the
                    // frozen block starts at the end of the first scrolling segment and reaches
                    // back to the left edge.
                    if (firstScrollColumn != -1)
                    {
                        var start = 0;
                        if (firstScrollColumn > 0)
                        {
                            var segment = columnPane[0];
                            int frozenSize;
                            if (rightToLeft)
                            {
                                segment = columnPane[firstScrollColumn];
                                start = columnPane[firstScrollColumn].End;
                                frozenSize = columnPane[firstScrollColumn].End - left;
                            }
                            else
                            {
                                start = segment.Start;
                                frozenSize = columnPane[firstScrollColumn - 1].End - segment.Start;
                            }
                            columnRanges.Insert(0, Tuple.Create(segment.Index, start, frozenSize));
                        }
                        var size = 0;
                        var startColumn = -1;
                        var lastColumn = -1;
                        for (var i = firstScrollColumn; i < columnPane.Count; i++)
                        {
                            var segment = columnPane[i];
                            if (startColumn == -1)
                            {
                                startColumn = segment.Index;
                                start = segment.Start;
                                lastColumn = startColumn;
                                size = segment.Width;
                            }
                            else
                            {
                                var column = segment.Index;
                                if (lastColumn != column - 1)
                                {
                                    columnRanges.Add(Tuple.Create(startColumn, start, size));
                                    size = segment.Width;
                                    start = segment.Start;
                                    startColumn = segment.Index;
                                }
                                else
                                {
                                    size += segment.Width;
                                }
                                lastColumn = column;
                            }
                        }
                        if (size != 0)
                        {
                            columnRanges.Add(Tuple.Create(startColumn, start, size));
                        }
                    }
                    index = columnPane.Count;
                }
                else
                {
                    var firstColumn = columnPane[0].Index;
                    var lastPaneColumn = columnPane[columnPane.Count - 1].Index;
                    foreach (var breakColumn in columnBreaks)
                    {
                        if (breakColumn < firstColumn)
                        {
                            continue;
                        }
                        if (breakColumn > lastPaneColumn)
                        {
                            break;
                        }
                        // Same break walk as for rows. In right-to-left layouts the range start
                        // becomes the larger of the stopping segment's end and the left edge.
                        if (breakColumn > firstColumn && breakColumn < lastPaneColumn && sheetView.GetColumnVisible(breakColumn))
                        {
                            var segment = columnPane[index];
                            var segmentColumn = segment.Index;
                            var segmentStart = segment.Start;
                            var segmentSize = segment.Width;
                            for (var j = index + 1; j < columnPane.Count; j++)
                            {
                                segment = columnPane[j];
                                if (segment.Index > breakColumn)
                                {
                                    index = j;
                                    firstColumn = segment.Index;
                                    break;
                                }
                                segmentSize += segment.Width;
                            }
                            usedWidth += segmentSize;
                            if (rightToLeft)
                            {
                                segmentStart = Math.Max(segment.End, left);
                            }
                            columnRanges.Add(Tuple.Create(segmentColumn, segmentStart, segmentSize));
                        }
                    }
                }
                if (index < columnPane.Count)
                {
                    var segment = columnPane[index];
                    // The trailing column range starts at the left edge in right-to-left layouts,
                    // and at the segment start otherwise. Its width is what earlier ranges left.
                    var segmentStart = rightToLeft ? left : segment.Start;
                    columnRanges.Add(Tuple.Create(segment.Index, segmentStart, width - usedWidth));
                }
            }
            else
            {
                // Without pinned columns the full visible width is one range.
                columnRanges.Add(Tuple.Create(columnPane[0].Index, left, width));
            }

            if (rowRanges.Count > 0 && columnRanges.Count > 0)
            {
                // Every row range is paired with every column range. For example, 2 row ranges and
                // 3 column ranges give 6 states. Each state's start anchor is the range's first
                // row and column with the viewport's start offsets, and its end anchor is
                // AnchorPoint.Origin.
                foreach (var rowRange in rowRanges)
                {
                    foreach (var columnRange in columnRanges)
                    {
                        var anchor = new AnchorPoint(rowRange.Item1, startAnchor.RowOffset, columnRange.Item1, startAnchor.ColumnOffset);
                        var bounds = new System.Drawing.Rectangle(columnRange.Item2, rowRange.Item2, columnRange.Item3, rowRange.Item3);
                        states.Add(CreateShapeInfo(sender, sheetView, bounds, anchor, AnchorPoint.Origin, scale, viewportRow, viewportColumn));
                    }
                }
                return states.ToArray();
            }
        }

        // The end anchor is the viewport's bottom row and right column with float.MaxValue
        // offsets, so the region runs to the viewport's far edge.
        var endAnchor = new AnchorPoint(sender.GetViewportBottomRow(viewportRow), float.MaxValue, sender.GetViewportRightColumn(viewportColumn), float.MaxValue);
        var state = CreateShapeInfo(sender, sheetView, new System.Drawing.Rectangle(left, top, width, height), startAnchor, endAnchor, scale, viewportRow, viewportColumn);
        return new[] { state };
    }

    /// <summary>
    /// Builds the whole-viewport edit state from the visible edges and sizes, the viewport's start
    /// and end anchors, and its zoom scale. Returns default when the enhanced shape engine is off.
    /// </summary>
    internal ShapeEditState GetShapeInfoAt(SpreadView sender, int viewportRow, int viewportColumn, SheetView sheetView, bool dragging = false, bool anchor = false)
    {
        if (!sender.Owner.Features.EnhancedShapeEngine)
        {
            return default;
        }
        var rowOffset = GetTopEdge(sender, viewportRow);
        var columnOffset = GetLeftEdge(sender, viewportColumn);
        var width = GetVisibleWidth(sender, viewportColumn);
        var height = GetVisibleHeight(sender, viewportRow);
        var anncPoint = CreateAnchorPoint(sender, viewportRow, viewportColumn);
        var endAnchor = new AnchorPoint(sender.GetViewportBottomRow(viewportRow), float.MaxValue, sender.GetViewportRightColumn(viewportColumn), float.MaxValue);
        var sheet = sheetView.Worksheet;
        var scale = (float)GetZoomScale(sheet, sender, width, height);
        return CreateShapeInfo(sender, sheetView, new System.Drawing.Rectangle(columnOffset, rowOffset, width, height), anncPoint, endAnchor, scale, viewportRow, viewportColumn);
    }

    /// <summary>
    /// Copies the editor's current interaction fields into a new ShapeEditState for one viewport
    /// region. The region's bounds go into Width (x), OffsetY (y), Height (width) and Layer
    /// (height), and callers read them back under those names.
    /// </summary>
    internal ShapeEditState CreateShapeInfo(SpreadView sender, SheetView sheetView, System.Drawing.Rectangle bounds, AnchorPoint startAnchor, AnchorPoint endAnchor, float scale, int viewportRow, int viewportColumn)
    {
        var sheet = sheetView.Worksheet;
        var returnv = new ShapeEditState
        {
            Viewport = sender,
            Sheet = sheetView.Worksheet,
            IsSelected = sender.HasSheetView(),
            Extent = PendingOffset,
            MinSize = ResizeRatio,
            OffsetX = GetViewportLeft(sender, viewportRow, viewportColumn),
            Width = bounds.X,
            OffsetY = bounds.Y,
            Height = bounds.Width,
            Layer = bounds.Height,
            StartAnchor = startAnchor,
            EndAnchor = endAnchor,
            ResizeAnchor = hasMoved && CurrentInteraction == ShapeInteraction.Resizing ? resizeAnchor2 : ResizeAnchor.None,
            Drawing = ConnectionTarget,
            ScaleX = scale,
            ScaleY = sender.OwnerScaleDimension,
            IsLocked = hasPendingDrag || isFullEdit,
            IsGrouped = PreserveAspect,
            Bounds = pendingSize,
            Angle = RotationAngle,
            Geometry = CurrentInteraction,
            ConnectorDirection = connectorDirection,
            StartPoint = this.StartPoint,
            EndPoint = this.EndPoint,
            DrawingObject = dragTarget,
            IsConnected = dragTarget is ConnectionShape,
            ClipRectangle = System.Drawing.Rectangle.Empty,
            IsFreeForm = sender.IsRightToLeftLayout(),
            Right = freeFormPrevIndex,
            Bottom = bendIndex,
            AdjustMode = AdjustModifiers,
            Left = NodeRowIndex,
            Top = NodeColumnIndex
        };
        if (SelectedNode.HasValue)
        {
            returnv.FreeFormNode = SelectedNode.Value;
        }

        // On a zoom-to-fit chart sheet, a moved drag shown in a viewport other than the active one
        // has its pending Bounds and Extent rescaled by this scale over the active scale. For
        // example, scale 1.5 over 1.0 turns width 40 into 60.
        if (CurrentInteraction != ShapeInteraction.None && hasMoved && sheet.Type == WorksheetType.ChartSheet && sheet.View.ZoomToFit)
        {
            if (ActiveRow != viewportRow || ActiveColumn != viewportColumn)
            {
                var activeScale = (float)GetZoomScale(sheet, sender, GetVisibleWidth(sender, ActiveColumn), GetVisibleHeight(sender, ActiveRow));
                returnv.Bounds.Width = returnv.Bounds.Width * scale / activeScale;
                returnv.Bounds.Height = returnv.Bounds.Height * scale / activeScale;
                returnv.Extent.Width = returnv.Extent.Width * scale / activeScale;
                returnv.Extent.Height = returnv.Extent.Height * scale / activeScale;
            }
        }

        // Until the pointer has actually moved, drag-type interactions are reported as None with
        // no object, so nothing is drawn for a plain click.
        if (!hasMoved)
        {
            var interaction = CurrentInteraction;
            if (interaction == ShapeInteraction.Resizing || interaction == ShapeInteraction.Moving || interaction == ShapeInteraction.Rotating ||
                interaction == ShapeInteraction.Adjusting || interaction == ShapeInteraction.Connecting)
            {
                returnv.Geometry = ShapeInteraction.None;
                returnv.DrawingObject = null;
            }
        }

        if (dragTarget is IShape shape)
        {
            returnv.Radius = shape.Rotation;
        }

        var shapeEditingData = sheet.Drawing.ShapeEditingData;
        // A dragged child of a group is flagged as hidden, except during crop editing.
        if (dragTarget != null && dragTarget != dragTarget.Root)
        {
            if (shapeEditingData == null || shapeEditingData.EditingType != ShapeEditingData.ShapeEditingType.Crop)
            {
                returnv.IsHiddenShape = true;
            }
        }

        return returnv;
    }

    #endregion

    #region Autoscroll Timer

    /// <summary>
    /// Only one deferred action runs at a time: a running one is stopped first, which also removes
    /// its Tick handler, so OnTick is never subscribed twice. The callback then fires on every tick
    /// until StopDeferredAction is called.
    /// </summary>
    internal void StartDeferredAction(Action<object, Action> callback, object thisObj = null, Action extraAction = null)
    {
        if (SharedTimer.Enabled)
        {
            StopDeferredAction();
        }
        invokeHandler = callback;
        SharedTimer.Tick += OnTick;
        pendingState = thisObj;
        cancelCallback = extraAction;
        SharedTimer.Start();
    }

    /// <summary>
    /// Stops the timer, detaches OnTick and clears the callback, state and extra action. After
    /// this, a late tick cannot invoke stale handlers.
    /// </summary>
    internal void StopDeferredAction()
    {
        SharedTimer.Stop();
        SharedTimer.Tick -= OnTick;
        pendingState = null;
        cancelCallback = null;
        invokeHandler = null;
    }
    #endregion

    #region ---Timer---
    /// <summary>
    /// Passes the stored state and the extra action to the callback on each tick. Does nothing once
    /// the callback has been cleared.
    /// </summary>
    private void OnTick(object sender, EventArgs e)
    {
        if (invokeHandler != null)
        {
            invokeHandler(pendingState, cancelCallback);
        }

    }
    #endregion

    #region ---Render---
    /// <summary>
    /// Records the object as hoverObject, and switches on its data's toggle setting when the data
    /// has one.
    /// </summary>
    internal void BeginEditing(DrawingObject ctrl)
    {
        hoverObject = ctrl;
        if (ctrl.Data is IToggleSetting setting)
        {
            setting.IsEnabled = true;
        }
    }

    /// <summary>
    /// Switches the toggle setting off again for the recorded object, and always clears
    /// hoverObject, even when the data has no setting.
    /// </summary>
    internal void EndEditing()
    {
        if (hoverObject != null && (hoverObject.Data is IToggleSetting setting))
        {
            setting.IsEnabled = false;
        }
        hoverObject = null;
    }
    #endregion
}
