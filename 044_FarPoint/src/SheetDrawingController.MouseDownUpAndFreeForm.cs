/*
 * Handles mouse input for drawing on a sheet: mouse-down starts or extends a freeform annotation
 * path or samples a picture color, mouse-up settles the pending node of the path, and mouse-move
 * turns a drag into a new size for the shape being edited. The handlers share freeFormBuilder,
 * _editingShape, _lastNodeIndex, _pendingNodeCount and _freeFormPoints. BeginFreeForm seeds these
 * on the first click, HandleMouseUp updates them per segment, and CommitEdit turns the path into a
 * shape and runs an add-shape command through the undo manager. Hit testing walks the selected
 * objects and the selected children of composites, and GetControlKind maps a hit object to its
 * interaction handler. SetResizeAnchor drives a 150 ms timer that ClearResizeTimer stops.
 */
using System;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;

internal sealed partial class SheetDrawingController
{
    /// <summary>
    /// Typed constants built from raw enum values; the handlers below use them only in comparisons,
    /// as node arguments, or as a flag mask.
    /// </summary>
    private const WorksheetType ChartSheetType = (WorksheetType)4;
    private const SegmentType FreeformSegmentType = (SegmentType)1;
    private const EditingType CurveEditingType = (EditingType)1;
    private const ShapeEditingData.ShapeEditingType PictureCropEditingType = (ShapeEditingData.ShapeEditingType)1;
    private const ShapeType ChartShapeType = (ShapeType)3;
    private const ShapeActionsCommand.Actions HitTestShapeActions = (ShapeActionsCommand.Actions)52;
    /// <summary>
    /// Tested as a bit flag against adjustEditingType, together with the Alt key, to decide whether
    /// a resize snaps to cell edges.
    /// </summary>
    private const AdjustEditingShapeTypes SnapToCellAdjustType = (AdjustEditingShapeTypes)1024;

    /// <summary>
    /// Converts the click to a sheet offset first, because every branch depends on whether that
    /// offset is NaN. A NaN x means the click is off the drawable area: it cancels color picking or
    /// commits the open path. Always returns true, so the caller treats the event as consumed.
    /// </summary>
    private bool HandleMouseDown(FarPoint.Win.Spread.SpreadView view, int rowViewport, int columnViewport, Worksheet sheet, System.Windows.Forms.MouseEventArgs e)
    {
        FarPoint.Win.Spread.RalraNo spread = spreadControl;
        double x, y;
        ConvertToSheetOffset(view, rowViewport, columnViewport, sheet, e.X, e.Y, true, out x, out y);
        // Color-picker mode never touches the freeform state and returns before mouse capture is
        // taken.
        if (annotationMode == FarPoint.Win.Spread.AnnotationMode.ColorPicker)
        {
            if (double.IsNaN(x))
            {
                FinishEditing(false);
            }
            else
            {
                PickColorAt(view, rowViewport, columnViewport, sheet, e.X, e.Y);
            }
            return true;
        }
        // With no builder yet, a valid point starts a new path. A NaN point starts nothing, but
        // capture and _hasMoved are still set at the end.
        if (freeFormBuilder == null)
        {
            if (!double.IsNaN(x))
            {
                _rightButtonDrag = true;
                WorksheetDrawing drawing = sheet.Drawing;
                Shape chartContainer = drawing.GetChartContainer();
                bool inChart = chartContainer != null;
                // On the sheet type compared here, the point is made relative to the drawing
                // rectangle of shape 0, so the path is built in that shape's local space. For
                // example, an offset of (300, 200) with bounds at (50, 40) starts the path at
                // (250, 160).
                if (((ISheet)sheet).Type == ChartSheetType)
                {
                    float scale = GetDisplayWidth(sheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
                    bool displayFormulas = sheet.View.DisplayFormulas;
                    Rectangle bounds = GetDrawingRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, sheet.Drawing.GetShape(0), sheet, displayFormulas, true, scale);
                    x -= bounds.X;
                    y -= bounds.Y;
                    _isChartObject = true;
                }
                else if (chartContainer != null)
                {
                    // On an ordinary sheet with a chart container, the click counts as a chart
                    // click only when it falls inside the bounds of the first selected object. The
                    // test uses viewport-relative pixels, and x and y themselves are not shifted.
                    float scale = GetDisplayWidth(sheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
                    if (GetShapeBounds(drawing.SelectedDrawingObjects[0], drawing, view, rowViewport, columnViewport, scale).Contains((double)(e.X - GetColumnLeft(view, columnViewport)), (double)(e.Y - GetRowTop(view, rowViewport))))
                    {
                        _isChartObject = true;
                    }
                }
                // BeginFreeForm also resets _freeFormPoints and _pendingNodeCount, which
                // HandleMouseUp reads on release.
                freeFormBuilder = BeginFreeForm(sheet, x, y);
                // Existing selections are cleared only when no chart container is present, so
                // drawing inside a chart keeps the chart selected.
                if (!inChart && drawing.ContainsSelectedDrawingObjects)
                {
                    drawing.Deselect((Shape)null, false, true, true);
                }
                if (ActiveSheet)
                {
                    spread.Cursor = SpreadResources.CursorFactory.m_o(spread);
                }
                else
                {
                    spread.Cursor = SpreadResources.CursorFactory.m_f(spread);
                }
                // Index 0 marks the first node as the start of the current segment.
                // HandleMouseUp's small-move check and CommitEdit's trimming both measure from
                // here.
                _lastNodeIndex = 0;
            }
        }
        else
        {
            // With a path already open, a click off the drawable area commits it and releases
            // capture. It returns early so that capture is not taken again below.
            if (double.IsNaN(x))
            {
                CommitAnnotation(true);
                spread.Capture = false;
                view._abk = true;
                return true;
            }
            // A double-click commits the path as it stands, without adding the node a single click
            // would add.
            if (e.Clicks > 1)
            {
                CommitAnnotation(false);
                return true;
            }
            int nodeCount;
            // Takes the node count of the last path only. Storing count minus one makes the newest
            // node the start of the segment this click begins.
            freeFormBuilder.GetNodes(freeFormBuilder.PathCount - 1, out nodeCount, true);
            _lastNodeIndex = nodeCount - 1;
        }
        // Capturing the mouse keeps move and up events arriving at the control while the pointer
        // leaves its bounds.
        spread.Capture = true;
        _hasMoved = true;
        return true;
    }

    /// <summary>
    /// Samples the pixel under the point in a picture and, when that pixel is not fully
    /// transparent, applies its color to the drawing objects being processed as one picture
    /// color-change command. Whatever is hit, the edit state is reset and a mouse move is resent
    /// afterwards.
    /// </summary>
    private void PickColorAt(FarPoint.Win.Spread.SpreadView view, int rowViewport, int columnViewport, Worksheet sheet, int x, int y)
    {
        HitTestInfo hitInfo = HitTestWorksheet(view, rowViewport, columnViewport, sheet, x, y);
        DrawingObject target = hitInfo.Target;
        if (target is Picture)
        {
            PictureVisual visual = target.VisualElement as PictureVisual;
            if (visual != null && visual.image != null)
            {
                double sheetX, sheetY;
                ConvertToSheetOffset(view, rowViewport, columnViewport, sheet, x, y, true, out sheetX, out sheetY);
                int width = view.GetViewportWidth(columnViewport, true);
                int height = view.GetViewportHeight(rowViewport, true);
                float scale = GetDisplayWidth(sheet, view, width, height);
                bool displayFormulas = sheet.View.DisplayFormulas;
                // The drawing rectangle is refined into the display rectangle, so the pixel offset
                // is measured against the picture as it is shown.
                Rectangle bounds = GetDrawingRectangle(view, width, height, null, target, sheet, displayFormulas, true, scale);
                bounds = sheet.Drawing.GetDisplayRectangle(target, bounds, false, false);
                // Offset of the click inside the displayed picture, in display units, before it is
                // scaled to bitmap pixels.
                double pixelX = sheetX - bounds.Left;
                double pixelY = sheetY - bounds.Top;
                // A fresh copy of the picture supplies the bitmap that is read, and it is disposed
                // right after the single pixel read.
                PictureVisual copy = ((Shape)target).CopyPicture(default(CopyPictureFormat), (WorksheetDrawing)null, true) as PictureVisual;
                System.Drawing.Bitmap bitmap = copy.image as System.Drawing.Bitmap;
                if (bitmap != null)
                {
                    // Scales the display offset into bitmap pixels by the size ratio. With a
                    // 400-pixel bitmap shown 200 wide, an offset of 50 reads pixel 100.
                    pixelX *= bitmap.Width / bounds.Width;
                    pixelY *= bitmap.Height / bounds.Height;
                    System.Drawing.Color color = bitmap.GetPixel((int)pixelX, (int)pixelY);
                    bitmap.Dispose();
                    // Fully transparent pixels are ignored, so clicking a clear area of a picture
                    // changes nothing.
                    if (color.A != 0)
                    {
                        Shape[] shapes = sheet.Drawing.GetProcessingDrawingObjects();
                        if (shapes != null && shapes.Length != 0)
                        {
                            // The color is built from the pixel's R, G and B components and the
                            // constant 255.
                            GrapeCity.Core.SchemeColor schemeColor = GrapeCity.Core.SchemeColor.CreateArgbColor(Convert.ToInt32(color.R), Convert.ToInt32(color.G), Convert.ToInt32(color.B), 255);
                            PictureCommand command = PictureCommand.ColorChange(schemeColor, shapes);
                            view.m_azp(command);
                        }
                    }
                }
            }
        }
        ResetEditState(view, sheet);
        view.ResendMouseMove();
    }

    /// <summary>
    /// Creates the builder and seeds the first segment at the click point. The node kind depends on
    /// annotationMode.
    /// </summary>
    private GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder BeginFreeForm(Worksheet sheet, double x, double y)
    {
        GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder builder = (GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder)sheet.Drawing.BuildFreeform(true, false, true);
        if (annotationMode == FarPoint.Win.Spread.AnnotationMode.Freeform)
        {
            // Freeform and Curve modes add two nodes at the same point, so the path already has
            // both a start node and a last node after the first click.
            builder.AddNodes(FreeformSegmentType, default(EditingType), x, y, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.AddNodes(FreeformSegmentType, default(EditingType), x, y, double.NaN, double.NaN, double.NaN, double.NaN);
        }
        else if (annotationMode == FarPoint.Win.Spread.AnnotationMode.Curve)
        {
            builder.AddNodes(default(SegmentType), CurveEditingType, x, y, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.AddNodes(default(SegmentType), CurveEditingType, x, y, double.NaN, double.NaN, double.NaN, double.NaN);
        }
        else
        {
            // Every other mode adds a single node whose three coordinate pairs all equal the click
            // point.
            builder.AddNodes(default(SegmentType), default(EditingType), x, y, x, y, x, y);
        }
        // Only the first slot of the two-point buffer is filled here. _pendingNodeCount = 1 tells
        // HandleMouseUp that one trailing node must be settled on release.
        _freeFormPoints = new Point[2];
        _freeFormPoints[0] = new Point(x, y);
        _pendingNodeCount = 1;
        return builder;
    }

    /// <summary>
    /// On release, Scribble mode commits immediately. Other modes settle the pending node, then
    /// either close the path or open the next segment at the last point. Always returns true.
    /// </summary>
    private bool HandleMouseUp(FarPoint.Win.Spread.SpreadView view, int rowViewport, int columnViewport, Worksheet sheet, System.Windows.Forms.MouseEventArgs e)
    {
        if (_editingShape != null)
        {
            GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder builder = freeFormBuilder;
            if (builder != null)
            {
                if (annotationMode == FarPoint.Win.Spread.AnnotationMode.Scribble)
                {
                    CommitAnnotation(false);
                }
                else
                {
                    int pathIndex = builder.PathCount - 1;
                    GrapeCity.Spreadsheet.API.Drawing.FreeFormNode[] nodes;
                    int nodeCount;
                    // The returned array is kept and indexed after the removals below. nodeCount
                    // is reduced first, so nodes[nodeCount - 1] is the last node that was kept.
                    nodes = builder.GetNodes(pathIndex, out nodeCount, true);
                    if (_pendingNodeCount > 0)
                    {
                        // nodeCount now indexes the pending node. If that node is closed, one node
                        // before it is removed; otherwise removal starts at the pending node with
                        // a count of -1.
                        nodeCount--;
                        if (nodes[nodeCount].IsClosedNode)
                        {
                            builder.RemoveLastNodesFrom(nodeCount - 1, 1);
                        }
                        else
                        {
                            builder.RemoveLastNodesFrom(nodeCount, -1);
                        }
                        _pendingNodeCount = 0;
                    }
                    // A closed last node ends the path, but only once it has more than three
                    // nodes.
                    if (nodeCount > 3 && nodes[nodeCount - 1].IsClosedNode)
                    {
                        CommitAnnotation(false);
                    }
                    else
                    {
                        Point last = nodes[nodeCount - 1].Location;
                        // When the current segment holds just two nodes and the release lies
                        // within 3 units of its start on both axes, the release is treated as a
                        // click. It returns without adding a node. For example, a start of (100,
                        // 100) and a release at (102, 101) is ignored.
                        if (nodeCount - _lastNodeIndex == 2)
                        {
                            Point previous = nodes[_lastNodeIndex].Location;
                            if (Math.Abs(last.X - previous.X) < 3d && Math.Abs(last.Y - previous.Y) < 3d)
                            {
                                return true;
                            }
                        }
                        // Freeform and Curve modes append a node at the release point to start the
                        // next segment. Other modes append nothing.
                        if (annotationMode == FarPoint.Win.Spread.AnnotationMode.Freeform)
                        {
                            builder.AddNodes(FreeformSegmentType, default(EditingType), last.X, last.Y, double.NaN, double.NaN, double.NaN, double.NaN);
                        }
                        else if (annotationMode == FarPoint.Win.Spread.AnnotationMode.Curve)
                        {
                            builder.AddNodes(default(SegmentType), CurveEditingType, last.X, last.Y, double.NaN, double.NaN, double.NaN, double.NaN);
                        }
                        // The appended node becomes the new segment start, and the point buffer is
                        // dropped for the next segment.
                        _lastNodeIndex = nodeCount;
                        _pendingNodeCount = 0;
                        _freeFormPoints = null;
                    }
                }
            }
            else
            {
                // With no builder, the in-progress shape is deleted from the drawing and all edit
                // state is reset.
                if (_editingShape != null)
                {
                    ((IShapeBase)_editingShape).Delete();
                    _editingShape = null;
                }
                ResetEditState(view, sheet);
            }
        }
        else if (annotationMode == FarPoint.Win.Spread.AnnotationMode.Scribble)
        {
            CommitAnnotation(false);
        }
        return true;
    }

    /// <summary>
    /// Finalizes the in-progress shape. With convertFreeForm set, the builder's path is first
    /// converted into _editingShape. If conversion is not possible, FinishEditing(true) is called
    /// and no command is created.
    /// </summary>
    private void CommitEdit(FarPoint.Win.Spread.SpreadView view, Worksheet sheet, bool convertFreeForm = false)
    {
        ShapeActionsCommand command;
        if (convertFreeForm)
        {
            bool converted = false;
            if (ActiveSheet && freeFormBuilder != null)
            {
                int pathIndex = freeFormBuilder.PathCount - 1;
                if (pathIndex >= 0)
                {
                    int nodeCount;
                    freeFormBuilder.GetNodes(pathIndex, out nodeCount, true);
                    // Conversion needs either more than one path, or more than two nodes with a
                    // segment already started after the first node.
                    if (pathIndex > 0 || nodeCount > 2 && _lastNodeIndex > 0)
                    {
                        InvalidateObject(view, sheet, _editingShape);
                        // Drops the nodes after the last segment start, which is the unfinished
                        // segment begun by the latest click.
                        freeFormBuilder.RemoveLastNodesFrom(_lastNodeIndex, -1);
                        bool rightToLeft = view.IsRightToLeft();
                        // In right-to-left views the shape is flipped before conversion and
                        // flipped back afterwards, so conversion runs on left-to-right geometry.
                        if (rightToLeft)
                        {
                            sheet.Drawing.FlipShape(_editingShape, true);
                        }
                        _editingShape = freeFormBuilder.ConvertToShape(_editingShape, sheet.View.DisplayFormulas, true, true);
                        if (rightToLeft && _editingShape != null)
                        {
                            sheet.Drawing.FlipShape(_editingShape, true);
                        }
                        converted = true;
                    }
                }
            }
            if (!converted)
            {
                FinishEditing(true);
                return;
            }
        }
        if (_editingShape == null)
        {
            command = null;
        }
        else
        {
            ((IShapeBase)_editingShape).Delete();
            if (_isChartObject)
            {
                Shape container = sheet.Drawing.GetChartContainer();
                ChartObject chart = (ChartObject)((GraphicFrame)container).GraphicObject;
                // In a right-to-left view on an ordinary sheet, the shape is mirrored inside the
                // chart container. With a container from 100 to 500 and a shape ending at 450, the
                // new X is 100 + (500 - 450) = 150.
                if (view.IsRightToLeft() && ((ISheet)sheet).Type != ChartSheetType)
                {
                    bool displayFormulas = sheet.View.DisplayFormulas;
                    Rectangle containerBounds = sheet.Drawing.GetRectangleFromAnchorPoints((IDrawingContext)null, (DrawingObject)container.Root, displayFormulas, true, 1d);
                    Rectangle shapeBounds = sheet.Drawing.GetRectangleFromAnchorPoints((IDrawingContext)null, (DrawingObject)_editingShape, displayFormulas, true, 1d);
                    shapeBounds.X = containerBounds.X + (containerBounds.Right - shapeBounds.Right);
                    sheet.Drawing.UpdateDrawingObjectAnchorPoints(_editingShape, ref shapeBounds);
                }
                command = ShapeActionsCommand.AddShape((IChartObject)chart, (IShape)_editingShape);
            }
            else
            {
                command = ShapeActionsCommand.AddShape((IWorksheet)sheet, (IShape)_editingShape);
            }
            _editingShape = null;
        }
        // State is reset, and _editingShape cleared, before the command is executed.
        ResetEditState(view, sheet);
        if (command != null)
        {
            view.UndoManager.Execute(command);
        }
    }

    /// <summary>
    /// Turns the current pointer position into a signed width and height for the shape being
    /// edited, stored in shapeSize. The result is expressed in the shape's own axes, with rotation
    /// and flips taken out. Always returns true.
    /// </summary>
    private bool HandleMouseMove2(FarPoint.Win.Spread.SpreadView view, int rowViewport, int columnViewport, Worksheet sheet, System.Windows.Forms.MouseEventArgs e)
    {
        int x = e.X;
        int y = e.Y;
        int row = rowViewport;
        int column = columnViewport;
        WorksheetDrawing drawing = sheet.Drawing;
        Shape shape = drawing.ShapeEditingData.Shape;
        Shape chartShape = shape.FindChartShape(false);
        double width, height;
        AnchorPoint anchor;
        double rotation;
        // For shapes inside a chart, the pointer is clamped to the chart's on-screen rectangle.
        // With bounds from 40 to 240, x = 260 becomes 240.
        if (chartShape != null)
        {
            Rectangle bounds = GetDrawingRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, chartShape, sheet, sheet.View.DisplayFormulas, true, GetDisplayWidth(sheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true)));
            if (view.IsRightToLeft() && ((ISheet)sheet).Type != ChartSheetType)
            {
                // In right-to-left views on ordinary sheets, the chart rectangle is mirrored
                // against the visible column width before it is clamped.
                bounds.X = GetVisibleColumnWidth(view, columnViewport) - bounds.Right;
            }
            double left = GetColumnLeft(view, columnViewport);
            double top = GetRowTop(view, rowViewport);
            RoundRectangleInward(ref bounds);
            double offsetX, offsetY;
            view.GetViewportOffsets(rowViewport, columnViewport, out offsetX, out offsetY);
            // Moves the chart rectangle from sheet space into viewport pixels, so it can be
            // compared with e.X and e.Y.
            bounds.Offset(left - offsetX, top - offsetY);
            if (x < bounds.X)
            {
                x = (int)bounds.X;
            }
            else if (x > bounds.Right)
            {
                x = (int)bounds.Right;
            }
            if (y < bounds.Y)
            {
                y = (int)bounds.Y;
            }
            else if (y > bounds.Bottom)
            {
                y = (int)bounds.Bottom;
            }
            if (((ISheet)sheet).Type == ChartSheetType)
            {
                // On the sheet type compared here, the anchor is built directly from pixel offsets
                // in row 0 and column 0 rather than from cells.
                anchor = new AnchorPoint(0, y + offsetY, 0, x + offsetX);
            }
            else
            {
                anchor = view.GetAnchorPoint(x, y, 1d, 1d, false);
            }
        }
        else
        {
            // Outside charts, the column, row and coordinates are adjusted to the viewport before
            // the anchor is looked up.
            view.AdjustRangeBounds(ref column, ref x, ref row, ref y);
            anchor = view.GetAnchorPoint(x, y, 1d, 1d, false);
        }
        rotation = shape.Rotation;
        // A negative row or column means no usable anchor. In that case, the pixel-delta branch
        // below is used instead.
        if (anchor.Row >= 0 && anchor.Column >= 0)
        {
            System.Windows.Forms.Keys modifiers = System.Windows.Forms.Control.ModifierKeys;
            AnchorPoint start;
            double scale;
            bool displayFormulas;
            double columnScale;
            // Alt plus the snap flag moves the offset to the nearer cell edge. With a 64-wide
            // column, an offset of 20 snaps to 0 and 40 snaps to 64.
            if ((modifiers & System.Windows.Forms.Keys.Alt) != 0 && (adjustEditingType & SnapToCellAdjustType) != 0)
            {
                AxisBand columnBand = view.GetColumnSegmentByViewport(column, x);
                SheetSegment rowSegment = view.GetRowSegmentByViewport(row, y);
                if (columnBand != null && rowSegment != null)
                {
                    double columnWidth = columnBand.Size;
                    double rowHeight = rowSegment.Size;
                    anchor.ColumnOffset = anchor.ColumnOffset < columnWidth / 2d ? 0d : columnWidth;
                    anchor.RowOffset = anchor.RowOffset < rowHeight / 2d ? 0d : rowHeight;
                }
            }
            // endAnchor keeps the snapped anchor with its offsets. The copies used for the
            // distance have their offsets zeroed, so GetDistance measures cell origin to cell
            // origin.
            endAnchor = anchor;
            start = _startAnchor;
            start.RowOffset = 0d;
            start.ColumnOffset = 0d;
            anchor.RowOffset = 0d;
            anchor.ColumnOffset = 0d;
            scale = GetDisplayWidth(sheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
            displayFormulas = sheet.View.DisplayFormulas;
            // Column distances are doubled when formulas are displayed.
            columnScale = displayFormulas ? 2d * scale : scale;
            drawing.GetDistance(ref start, ref anchor, out width, out height, columnScale, scale);
            // The offsets removed above are added back as an end-minus-start difference.
            width += endAnchor.ColumnOffset - _startAnchor.ColumnOffset;
            height += endAnchor.RowOffset - _startAnchor.RowOffset;
            if (view.IsRightToLeft() && ((ISheet)sheet).Type != ChartSheetType)
            {
                width = -width;
            }
            if (rotation != 0d)
            {
                Point delta = new Point(width, height);
                Point origin;
                origin = default(Point);
                // Rotating the delta by the negative rotation about the origin turns it into the
                // shape's unrotated axes.
                RotatePointInPlace(-rotation, ref delta, ref origin);
                width = delta.X;
                height = delta.Y;
            }
        }
        else
        {
            // Without an anchor, the delta is the raw pixel distance from the drag start. With
            // rotation, both points are unrotated about the shape's center first.
            Rectangle shapeBounds = drawing.GetRectangle((IDrawingContext)null, (DrawingObject)shape, false);
            Point center = new Point(shapeBounds.X + shapeBounds.Width / 2d, shapeBounds.Y + shapeBounds.Height / 2d);
            Point dragStart = new Point(_dragStartX, _dragStartY);
            Point current = new Point(x, y);
            if (rotation != 0d)
            {
                RotatePointInPlace(-rotation, ref dragStart, ref center);
                RotatePointInPlace(-rotation, ref current, ref center);
            }
            width = current.X - dragStart.X;
            height = current.Y - dragStart.Y;
        }
        // A flipped shape grows in the opposite direction, so the matching axis is negated.
        if (shape.HorizontalFlip)
        {
            width = -width;
        }
        if (shape.VerticalFlip)
        {
            height = -height;
        }
        // Nothing changes until the drag reaches 3 units on either axis. After that, _hasMoved
        // makes every later move update.
        if (_hasMoved || Math.Abs(width) >= 3d || Math.Abs(height) >= 3d)
        {
            // Invalidating before and after the size change repaints both the old and the new
            // extent.
            InvalidateObject(view, sheet, shape);
            shapeSize = new Size(width, height);
            _hasMoved = true;
            InvalidateObject(view, sheet, shape);
            if ((e.Button & System.Windows.Forms.MouseButtons.Right) != 0)
            {
                _rightButtonDrag = true;
            }
            UpdateResizeAnchor(view, rowViewport, columnViewport, e);
        }
        return true;
    }

    /// <summary>
    /// Maps a point in a shape's local box to its unflipped, unrotated position. A flip mirrors the
    /// point across the box, so width 100 turns X = 30 into 70. When exactly one axis is flipped,
    /// the rotation's sign is reversed. The point is then rotated by the negative rotation about
    /// the box center.
    /// </summary>
    private void ApplyFlipAndRotation(ref Point point, Shape shape, Rectangle bounds)
    {
        Point center = new Point(bounds.Width / 2d, bounds.Height / 2d);
        bool horizontalFlip = shape.HorizontalFlip;
        bool verticalFlip = shape.VerticalFlip;
        if (horizontalFlip)
        {
            point.X = bounds.Width - point.X;
        }
        if (verticalFlip)
        {
            point.Y = bounds.Height - point.Y;
        }
        double rotation = shape.Rotation;
        if (verticalFlip ^ horizontalFlip)
        {
            rotation = -rotation;
        }
        if (rotation != 0d)
        {
            RotatePointInPlace(-rotation, ref point, ref center);
        }
    }

    private void BeginDrag(FarPoint.Win.Spread.SpreadView view, WorksheetDrawing drawing, int rowViewport, int columnViewport, DrawingObject target, int x, int y)
    {
        IWorksheet worksheet = drawing.Worksheet;
        Shape chartSheetShape;
        // On the sheet type compared here, pressing on the chart shape itself starts no drag.
        if (((ISheet)worksheet).Type == ChartSheetType)
        {
            chartSheetShape = target as Shape;
            if (chartSheetShape != null && chartSheetShape.Type == ChartShapeType)
            {
                return;
            }
        }
        // Picture cropping changes which object is dragged and which extra bounds are recorded.
        bool cropping = drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == PictureCropEditingType;
        int offsetX = x - GetColumnLeft(view, columnViewport);
        int offsetY = y - GetRowTop(view, rowViewport);
        float scale = GetDisplayWidth((Worksheet)worksheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
        Rectangle bounds = GetShapeBounds(target, drawing, view, rowViewport, columnViewport, scale);
        Shape shape = target as Shape;
        // A selected shape is dragged only if it can move. Otherwise the editing object is
        // cleared, the mode goes back to Mode0, and the method returns.
        if (shape != null && shape.Selected)
        {
            if (shape.CanMove != 0)
            {
                editingObject = target;
            }
            else
            {
                editingObject = null;
                editMode = TrackingMode.Mode0;
                return;
            }
        }
        else if (!cropping)
        {
            // For an unselected nested object, the drag goes to its selected ancestor if one is
            // found, else to its root. An unselected top-level object cancels the drag.
            if (!ReferenceEquals(target.Root, target))
            {
                bool foundSelected = false;
                if (target is Shape)
                {
                    Shape selectedShape = drawing.FindTargetSelectedShape((Shape)target);
                    if (selectedShape.Selected)
                    {
                        bounds = GetShapeBounds(selectedShape, drawing, view, rowViewport, columnViewport, scale);
                        editingObject = selectedShape;
                        foundSelected = true;
                    }
                }
                if (!foundSelected)
                {
                    bounds = GetShapeBounds(target.Root, drawing, view, rowViewport, columnViewport, scale);
                    editingObject = target.Root;
                }
            }
            else
            {
                editingObject = null;
                editMode = TrackingMode.Mode0;
                return;
            }
        }
        else if (ReferenceEquals(target, drawing.ShapeEditingData.Shape))
        {
            editingObject = target;
        }
        _dragStartX = x;
        _dragStartY = y;
        editMode = TrackingMode.Mode5;
        spreadControl.Cursor = SpreadResources.CursorFactory.m_q(spreadControl);
        // The grab offset is where the pointer sits inside the dragged bounds. A pointer at 120
        // with bounds at 100 gives 20.
        _grabOffsetX = offsetX - bounds.X;
        _grabOffsetY = offsetY - bounds.Y;
        _hasMoved = false;
        // Outside cropping, shape editing stops. When cropping, the shape's rectangle and its
        // source image rectangle are recorded instead.
        if (!cropping)
        {
            drawing.StopEditingShape();
            return;
        }
        _editingBounds = drawing.GetRectangle((IDrawingContext)null, (DrawingObject)drawing.ShapeEditingData.Shape, 1d, 1d, true);
        _pictureSourceBounds = drawing.GetPictureSourceImageRectangle((Picture)drawing.ShapeEditingData.Shape);
    }

    /// <summary>
    /// Returns the first selected object, or a selected child inside it, that the viewport-relative
    /// point hits. Objects are tried in selection order. It returns null when nothing is selected
    /// or CanProcessShape rejects the selection. exact picks which of two renderer tests is used.
    /// </summary>
    private DrawingObject FindObjectAt(Worksheet sheet, FarPoint.Win.Spread.SpreadView view, int rowViewport, int columnViewport, int x, int y, bool exact = false)
    {
        WorksheetDrawing drawing = sheet.Drawing;
        DrawingObject[] selected;
        DrawingObject[] selectedObjects = drawing.SelectedDrawingObjects;
        selected = selectedObjects;
        x -= GetColumnLeft(view, columnViewport);
        y -= GetRowTop(view, rowViewport);
        if (selected != null)
        {
            if (!drawing.CanProcessShape(selected, true, HitTestShapeActions))
            {
                return null;
            }
            float ownerScale = view.OwnerScaleDimension;
            float scale = GetDisplayWidth(sheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
            for (int i = 0; i < selected.Length; i++)
            {
                DrawingObject candidate = selected[i];
                Rectangle bounds = GetShapeBounds(candidate, drawing, view, rowViewport, columnViewport, scale);
                DrawingObject hit = HitTestObject(candidate, bounds, x, y, exact, ownerScale, scale);
                if (hit != null)
                {
                    return hit;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Tests the object itself before its children, then recurses depth-first into the selected
    /// children of a composite. Each child rectangle comes from CalculateRect within the parent's
    /// bounds, and the first hit found is returned.
    /// </summary>
    private DrawingObject HitTestObject(DrawingObject target, Rectangle bounds, int x, int y, bool exact, float ownerScale, float scale)
    {
        ShapePrinter printer = _hitTester;
        if (exact && printer.DefaultRenderer.m_u(target, bounds, x, y, ownerScale) || !exact && printer.DefaultRenderer.m_s(target, bounds, x, y, ownerScale))
        {
            return target;
        }
        ICompositeShape composite = target as ICompositeShape;
        if (composite != null)
        {
            for (int count = composite.Count, i = 0; i < count; i++)
            {
                Shape child = composite[i] as Shape;
                if (child.Selected)
                {
                    DrawingObject hit = HitTestObject(child, composite.CalculateRect((IDrawingContext)null, (DrawingObject)child, bounds, scale), x, y, exact, ownerScale, scale);
                    if (hit != null)
                    {
                        return hit;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Unwraps nested control shapes down to the inner control, checking for a slicer at each
    /// level. The type checks run in order, so each specific form control is matched before the
    /// general Control case, followed by charts. Anything else gets the default interaction.
    /// </summary>
    private ShapeInteraction GetControlKind(DrawingObject target)
    {
        while (true)
        {
            if (target is GrapeCity.Spreadsheet.Slicers.Slicer)
            {
                return SlicerHitHandler.Instance;
            }
            GrapeCity.Spreadsheet.FormControls.ControlShape controlShape = target as GrapeCity.Spreadsheet.FormControls.ControlShape;
            if (controlShape == null)
            {
                break;
            }
            target = controlShape.Control;
        }
        if (target is GrapeCity.Spreadsheet.FormControls.ScrollBar)
        {
            return HitMode.aey;
        }
        if (target is GrapeCity.Spreadsheet.FormControls.DropDown)
        {
            return DropDownInteraction.Instance;
        }
        if (target is GrapeCity.Spreadsheet.FormControls.Spinner)
        {
            return _xp._a;
        }
        if (target is GrapeCity.Spreadsheet.FormControls.CheckBox)
        {
            return _xg._a;
        }
        if (target is GrapeCity.Spreadsheet.FormControls.ListBox)
        {
            return ListBoxMouseHandler.Instance;
        }
        if (target is GrapeCity.Spreadsheet.FormControls.OptionButton)
        {
            return OptionButtonInteraction.Instance;
        }
        if (target is GrapeCity.Spreadsheet.FormControls.Control)
        {
            return _controlKindCache;
        }
        if (target is IChartObject)
        {
            return ChartHitHandler.Instance;
        }
        return ShapeInteraction._b;
    }

    /// <summary>
    /// Stops any resize timer, then follows activeDrawingObject toward a chart. A ChartObject whose
    /// associated object is a SpreadChart has its tooltip hidden. Any other object is resolved to
    /// its chart frame on the active sheet, and the loop continues with the frame's graphic object.
    /// The walk stops when there is no sheet, no frame, or no SpreadChart.
    /// </summary>
    internal void ActivateChart()
    {
        ClearResizeTimer();
        DrawingObject target = activeDrawingObject;
        if (target != null)
        {
            while (true)
            {
                FarPoint.Win.Spread.Chart.SpreadChart spreadChart;
                Worksheet sheet;
                ChartObject chart = target as ChartObject;
                if (chart != null)
                {
                    spreadChart = chart.AssociatedObject as FarPoint.Win.Spread.Chart.SpreadChart;
                    if (spreadChart == null)
                    {
                        break;
                    }
                    spreadChart.HideTooltip();
                    return;
                }
                sheet = spreadControl.ActiveSheet?.Worksheet;
                if (sheet == null)
                {
                    break;
                }
                GraphicFrame frame = (GraphicFrame)ResolveChartShape(sheet, target);
                if (frame == null)
                {
                    break;
                }
                target = frame.GraphicObject;
            }
        }
    }

    private void ClearResizeTimer()
    {
        // Editing is ended only in Mode5 or Mode1, and only while a resize timer exists.
        if (editMode == TrackingMode.Mode5 || editMode == TrackingMode.Mode1)
        {
            if (_resizeTimer != null)
            {
                EndEditing();
            }
        }
    }

    /// <summary>
    /// The first anchor, arriving while none is pending, creates and starts a 150 ms timer that
    /// calls OnAutoScrollTick. Later calls only replace the pending anchor, which the running timer
    /// then uses.
    /// </summary>
    internal void SetResizeAnchor(ResizeAnchor anchor)
    {
        if (pendingResizeAnchor == default(ResizeAnchor))
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 150 };
            timer.Tick += new EventHandler(OnAutoScrollTick);
            _resizeTimer = timer;
            pendingResizeAnchor = anchor;
            timer.Start();
            return;
        }
        pendingResizeAnchor = anchor;
    }
}
