/*
 * Handles mouse input for a worksheet drawing editor: picking a colour from a picture, building
 * freeform, curve and scribble shapes node by node, sizing or dragging shapes, hit-testing
 * selection handles, and mapping drawing objects to their interaction handlers. A press in
 * HandleMouseDown creates a FreeFormBuilder through CreateFreeFormBuilder, and later presses mark
 * where the next segment begins. HandleMouseUp then either drops the provisional node and adds a
 * new trailing one or commits the edit. CommitShape turns the builder into a shape and adds it
 * through the undo manager, either to the worksheet or to a chart. The handlers share mutable
 * state: freeFormBuilder, freeFormPoints, freeFormIndex, beginSiteIndex, selectedShape,
 * suppressClick, hasMoved, isDirty, the start and end anchors and pendingSize, so the order of
 * down, move and up calls matters.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Slicers;
using Point = GrapeCity.Drawing.Point;

internal sealed partial class ShapeEditor
{
    // Methods
    private bool HandleMouseDown(SpreadView view, int rowViewport, int columnViewport, GrapeCity.Spreadsheet.Worksheet worksheet, MouseEventArgs e)
    {
        RalraNo spread = this.spread;
        double docX = 0, docY = 0;
        // docX comes back NaN when the press point has no sheet offset; the colour-picker branch
        // and the branch for an existing builder both end the current edit on NaN.
        this.ConvertToSheetOffset(view, rowViewport, columnViewport, worksheet, e.X, e.Y, true, out docX, out docY);
        // In colour-picker mode every press is consumed here and returns true, so no freeform
        // state is touched.
        if (this.annotationMode == AnnotationMode.ColorPicker)
        {
            if (double.IsNaN(docX))
            {
                this.FinishShapeEdit(false);
            }
            else
            {
                this.ApplyColorPick(view, rowViewport, columnViewport, worksheet, e.X, e.Y);
            }
            return true;
        }
        // No builder means this is the first press of a new shape; otherwise the press extends the
        // shape being built.
        if (this.freeFormBuilder == null)
        {
            if (!double.IsNaN(docX))
            {
                this.isDirty = true;
                WorksheetDrawing worksheetDrawing = worksheet.Drawing;
                Shape chartContainer = worksheetDrawing.GetChartContainer();
                // Whether a chart container existed before building starts; it is checked below to
                // keep the current selection when drawing into a chart.
                bool flag = chartContainer != null;
                // On a chart sheet the press point is shifted by the rectangle of the sheet's
                // first shape, so nodes are stored relative to that shape. suppressClick routes
                // the finished shape into the chart in CommitShape.
                if (worksheet.Type == WorksheetType.ChartSheet)
                {
                    float ownerScaleDimension = this.GetZoomScale(worksheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));

                    bool displayFormulas = worksheet.View.DisplayFormulas;
                    Rectangle shapeRectangle = this.GetObjectRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, worksheet.Drawing.GetShape(0), worksheet, displayFormulas, true, ownerScaleDimension);
                    docX -= shapeRectangle.X;
                    docY -= shapeRectangle.Y;
                    this.suppressClick = true;
                }
                else if (chartContainer != null)
                {
                    float viewportWidth = GetZoomScale(worksheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
                    // On an embedded chart, drawing goes into the chart only when the press falls
                    // inside the first selected object's bounds, tested in viewport-relative
                    // pixels.
                    if (this.GetShapeBounds(worksheetDrawing.SelectedDrawingObjects[0], worksheetDrawing, view, rowViewport, columnViewport, viewportWidth).Contains((double)(e.X - this.GetViewportLeft(view, columnViewport)), (double)(e.Y - this.GetViewportTop(view, rowViewport))))
                    {
                        this.suppressClick = true;
                    }
                }
                this.freeFormBuilder = this.CreateFreeFormBuilder(worksheet, docX, docY);
                // Outside a chart, any existing selection is cleared so the new shape is drawn
                // alone.
                if (!flag && worksheetDrawing.ContainsSelectedDrawingObjects)
                {
                    worksheetDrawing.Deselect((Shape)null, false, true, true);
                }
                if (this.CanEditShape)
                {
                    spread.Cursor = CursorProvider.Instance.GetPenCursor(spread);
                }
                else
                {
                    spread.Cursor = CursorProvider.Instance.GetCrossCursor(spread);
                }
                // A new shape's first segment starts at node 0.
                this.beginSiteIndex = 0;
            }
        }
        else
        {
            if (double.IsNaN(docX))
            {
                // A press with no sheet offset while building ends the edit with CommitEdit(true).
                this.CommitEdit(true);
                spread.Capture = false;
                view.isMouseHandled = true;
                return true;
            }
            // A double click finishes the shape with CommitEdit(false) instead of adding a
            // segment.
            if (e.Clicks > 1)
            {
                this.CommitEdit(false);
                return true;
            }
            int count;
            // The next segment starts at the last node of the last path. For example, a path with
            // 5 nodes gives beginSiteIndex 4.
            this.freeFormBuilder.GetNodes(this.freeFormBuilder.PathCount - 1, out count, true);
            this.beginSiteIndex = count - 1;
        }
        // The mouse is captured so later moves and the release reach this editor. hasMoved is set
        // so the first move redraws without waiting for the 3-unit threshold in HandleMouseMove.
        spread.Capture = true;
        this.hasMoved = true;
        return true;
    }

    private void ApplyColorPick(SpreadView view, int rowViewport, int columnViewport, GrapeCity.Spreadsheet.Worksheet worksheet, int x, int y)
    {
        // Only a Picture whose visual has a loaded image is sampled. All other hits skip straight
        // to the reset at the end.
        GrapeCity.Spreadsheet.Drawing.HitTestInfo info = this.HitTestAt(view, rowViewport, columnViewport, worksheet, x, y);
        DrawingObject target = info.Target;
        if (target is Picture)
        {
            PictureVisual visualElement = target.VisualElement as PictureVisual;
            PictureVisual visual = visualElement;
            if ((visualElement != null) && (visual.image != null))
            {
                double docX;
                double docY;
                this.ConvertToSheetOffset(view, rowViewport, columnViewport, worksheet, x, y, true, out docX, out docY);
                int viewportWidth = view.GetViewportWidth(columnViewport, true);
                int viewportHeight = view.GetViewportHeight(rowViewport, true);
                float ownerScaleDimension = this.GetZoomScale(worksheet, view, viewportWidth, viewportHeight);

                bool displayFormulas = worksheet.View.DisplayFormulas;
                // The picture's on-screen rectangle is built in the same document units as docX
                // and docY. It is then adjusted to its display rectangle so the click offset below
                // is measured inside the visible picture.
                Rectangle rectangle = this.GetObjectRectangle(view, viewportWidth, viewportHeight, null, target, worksheet, displayFormulas, true, ownerScaleDimension);
                rectangle = worksheet.Drawing.GetDisplayRectangle(target, rectangle, false, false);
                double left = docX - rectangle.Left;
                double top = docY - rectangle.Top;
                // The picture is copied as a bitmap so a pixel can be read at its native
                // resolution.
                PictureVisual pictureData = (target as Shape).CopyPicture(CopyPictureFormat.Bitmap, null, true) as PictureVisual;
                System.Drawing.Bitmap img = pictureData.image as System.Drawing.Bitmap;
                if (img != null)
                {
                    // The offset is scaled from display units to bitmap pixels. For example, a
                    // picture shown 200 units wide from a 400-pixel bitmap maps a click 50 units
                    // in to pixel 100.
                    left *= img.Width / rectangle.Width;
                    top *= img.Height / rectangle.Height;
                    // Math.Min keeps the index at or below the last pixel when the click lands on
                    // the far edge.
                    System.Drawing.Color pixel = img.GetPixel(Math.Min((int)left, img.Width - 1), Math.Min((int)top, img.Height - 1));
                    img.Dispose();
                    // Fully transparent pixels change nothing. Otherwise the colour is applied as
                    // fully opaque (alpha 0xff) to the drawing objects being processed, not to the
                    // sampled picture.
                    if (pixel.A != 0)
                    {
                        Shape[] processingDrawingObjects = worksheet.Drawing.GetProcessingDrawingObjects();
                        if ((processingDrawingObjects != null) && (processingDrawingObjects.Length > 0))
                        {
                            SchemeColor color = SchemeColor.CreateArgbColor(Convert.ToInt32(pixel.R), Convert.ToInt32(pixel.G), Convert.ToInt32(pixel.B), 0xff);
                            PictureCommand command = PictureCommand.ColorChange(color, processingDrawingObjects);
                            view.ExecuteCommand(command);
                        }
                    }
                }
            }
        }
        // The method reaches this reset whether or not a colour was applied.
        this.ResetEditState(view, worksheet);
        view.ReplayMouseMove();
    }

    private FreeFormBuilder CreateFreeFormBuilder(GrapeCity.Spreadsheet.Worksheet worksheet, double doc_x, double doc_y)
    {
        // Each mode seeds the path at the press point with a different node kind.
        FreeFormBuilder builder = (FreeFormBuilder)worksheet.Drawing.BuildFreeform(true, false, true);
        if (this.annotationMode == AnnotationMode.Freeform)
        {
            // Freeform and Curve modes add two identical nodes: the path start and a provisional
            // end. HandleMouseUp removes the provisional end while freeFormIndex is above zero.
            builder.AddNodes(SegmentType.Line, EditingType.Corner, doc_x, doc_y, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.AddNodes(SegmentType.Line, EditingType.Corner, doc_x, doc_y, double.NaN, double.NaN, double.NaN, double.NaN);
        }
        else if (this.annotationMode == AnnotationMode.Curve)
        {
            builder.AddNodes(SegmentType.Curve, EditingType.Smooth, doc_x, doc_y, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.AddNodes(SegmentType.Curve, EditingType.Smooth, doc_x, doc_y, double.NaN, double.NaN, double.NaN, double.NaN);
        }
        else
        {
            // Any other mode, such as Scribble, starts with a single corner curve node whose
            // control points all sit at the press point.
            builder.AddNodes(SegmentType.Curve, EditingType.Corner, doc_x, doc_y, doc_x, doc_y, doc_x, doc_y);
        }
        // freeFormPoints keeps the press point in slot 0. freeFormIndex 1 records that a
        // provisional node is still present.
        this.freeFormPoints = new Point[2];
        this.freeFormPoints[0] = new Point(doc_x, doc_y);
        this.freeFormIndex = 1;
        return builder;
    }

    private bool HandleMouseUp(SpreadView view, int rowViewport, int columnViewport, GrapeCity.Spreadsheet.Worksheet worksheet, MouseEventArgs e)
    {
        // Without a selected shape, only Scribble mode does anything on release: it commits the
        // stroke.
        if (this.selectedShape != null)
        {
            FreeFormBuilder builder = this.freeFormBuilder;
            if (builder != null)
            {
                if (this.annotationMode == AnnotationMode.Scribble)
                {
                    // A scribble is finished by a single drag, so the release commits it.
                    this.CommitEdit(false);
                }
                else
                {
                    int index = builder.PathCount - 1;
                    FreeFormNode[] nodeArray;
                    int count;
                    nodeArray = builder.GetNodes(index, out count, true);
                    // A provisional node is still present. count is reduced to index the last
                    // node. The removal starts one node earlier when that node closes the path.
                    if (this.freeFormIndex > 0)
                    {
                        count--;
                        if (nodeArray[count].IsClosedNode)
                        {
                            builder.RemoveLastNodesFrom(count - 1, 1);
                        }
                        else
                        {
                            builder.RemoveLastNodesFrom(count, -1);
                        }
                        this.freeFormIndex = 0;
                    }
                    // nodeArray is the array read before removal, so this tests the node just
                    // before the new last one. For example, with count 5 it checks nodeArray[4]
                    // for a closed node and commits.
                    if ((count > 3) && nodeArray[count - 1].IsClosedNode)
                    {
                        this.CommitEdit(false);
                    }
                    else
                    {
                        // The location of the last node that was kept becomes the start of the
                        // next provisional segment.
                        Point point = nodeArray[count - 1].Location;
                        // If the segment begun at the last press has only two nodes whose ends are
                        // less than 3 units apart on both axes, the release counts as a click. It
                        // returns without adding a node or changing state.
                        if ((count - this.beginSiteIndex) == 2)
                        {
                            Point location = nodeArray[this.beginSiteIndex].Location;
                            if ((Math.Abs((double)(point.X - location.X)) < 3.0) && (Math.Abs((double)(point.Y - location.Y)) < 3.0))
                            {
                                return true;
                            }
                        }
                        // Only Freeform and Curve modes add a new trailing node at the last point.
                        // Other modes add nothing here.
                        if (this.annotationMode == AnnotationMode.Freeform)
                        {
                            builder.AddNodes(SegmentType.Line, EditingType.Corner, point.X, point.Y, double.NaN, double.NaN, double.NaN, double.NaN);
                        }
                        else if (this.annotationMode == AnnotationMode.Curve)
                        {
                            builder.AddNodes(SegmentType.Curve, EditingType.Smooth, point.X, point.Y, double.NaN, double.NaN, double.NaN, double.NaN);
                        }
                        // The next segment begins at the current node count, and the provisional
                        // markers are cleared.
                        this.beginSiteIndex = count;
                        this.freeFormIndex = 0;
                        this.freeFormPoints = null;
                    }
                }
            }
            else
            {
                if (this.selectedShape != null)
                {
                    // A shape left over with no builder is deleted before the editor state is
                    // reset.
                    this.selectedShape.Delete();
                    this.selectedShape = null;
                }
                this.ResetEditState(view, worksheet);
            }
        }
        else if (this.annotationMode == AnnotationMode.Scribble)
        {
            this.CommitEdit(false);
        }
        return true;
    }

    private void CommitShape(SpreadView spreadView, GrapeCity.Spreadsheet.Worksheet worksheet, bool flag = false)
    {
        ShapeActionsCommand command;
        // With flag set, the builder is turned into a shape only when it holds more than one path,
        // or its last path has more than 2 nodes and a segment start above 0. For example, one
        // path of 4 nodes with beginSiteIndex 3 converts. One path of 2 nodes does not: it calls
        // FinishShapeEdit(true) and adds nothing.
        if (flag)
        {
            bool converted = false;
            if (this.CanEditShape && this.freeFormBuilder != null)
            {
                int index = this.freeFormBuilder.PathCount - 1;
                if (index >= 0)
                {
                    int count;
                    this.freeFormBuilder.GetNodes(index, out count, true);
                    if (this.freeFormBuilder.PathCount > 1 || (count > 2 && this.beginSiteIndex > 0))
                    {
                        // The old shape's area is invalidated before it is replaced, so its
                        // outline is redrawn away.
                        this.InvalidateShape(spreadView, worksheet, this.selectedShape);
                        // Nodes from beginSiteIndex on belong to the unfinished segment started by
                        // the last press and are trimmed before conversion.
                        this.freeFormBuilder.RemoveLastNodesFrom(this.beginSiteIndex, -1);
                        // In right-to-left layout the old shape is flipped horizontally before
                        // ConvertToShape, and the resulting shape is flipped again after it.
                        bool rightToLeft = spreadView.IsRightToLeftLayout();
                        if (rightToLeft)
                        {
                            worksheet.Drawing.FlipShape(this.selectedShape, true);
                        }
                        this.selectedShape = this.freeFormBuilder.ConvertToShape(this.selectedShape, worksheet.View.DisplayFormulas, true, true);
                        if (rightToLeft && this.selectedShape is not null)
                            worksheet.Drawing.FlipShape(this.selectedShape, true);
                        converted = true;
                    }
                }
            }
            if (!converted)
            {
                this.FinishShapeEdit(true);
                return;
            }
        }

        if (this.selectedShape == null)
        {
            command = null;
        }
        else
        {
            // The shape is removed from the drawing here. It is then passed to an AddShape command
            // executed through the undo manager, so adding it becomes one undoable step.
            this.selectedShape.Delete();
            if (this.suppressClick)
            {
                // This path casts the chart container to GraphicFrame and its graphic object to
                // ChartObject, so a chart container holding a chart must be present whenever
                // suppressClick is set.
                Shape chartContainer = worksheet.Drawing.GetChartContainer();
                ChartObject graphicObject = (ChartObject)((GraphicFrame)chartContainer).GraphicObject;

                if (spreadView.IsRightToLeftLayout() && worksheet.Type != WorksheetType.ChartSheet)
                {
                    bool displayFormulas = worksheet.View.DisplayFormulas;
                    Rectangle rectangleFromAnchorPoints = worksheet.Drawing.GetRectangleFromAnchorPoints(null, chartContainer.Root, displayFormulas, true, 1.0);
                    Rectangle rect = worksheet.Drawing.GetRectangleFromAnchorPoints(null, this.selectedShape, displayFormulas, true, 1.0);
                    // The shape is mirrored inside the chart container. For example, a container
                    // with X 100 and Right 500 and a shape with Right 450 gives new X 100 + (500 -
                    // 450) = 150.
                    rect.X = rectangleFromAnchorPoints.X + (rectangleFromAnchorPoints.Right - rect.Right);
                    worksheet.Drawing.UpdateDrawingObjectAnchorPoints(this.selectedShape, ref rect);
                }
                command = ShapeActionsCommand.AddShape(graphicObject, this.selectedShape);
            }
            else
            {
                command = ShapeActionsCommand.AddShape(worksheet, this.selectedShape);
            }
            this.selectedShape = null;
        }
        // Editor state is reset before the command runs, so the command adds the shape to a
        // drawing with no editing state left.
        this.ResetEditState(spreadView, worksheet);
        if (command is not null)
        {
            spreadView.UndoManager.Execute(command);
        }
    }

    private bool HandleMouseMove(SpreadView view, int rowViewport, int columnViewport, GrapeCity.Spreadsheet.Worksheet worksheet, MouseEventArgs e)
    {
        int x = e.X;
        int y = e.Y;
        int rowViewportIndex = rowViewport;
        int columnViewportIndex = columnViewport;
        WorksheetDrawing drawing = worksheet.Drawing;
        // FindChartShape gives the chart shape that holds the edited shape, if there is one. The
        // pointer is then limited to that chart's area.
        GrapeCity.Spreadsheet.Drawing.Shape shape = drawing.ShapeEditingData.Shape;
        GrapeCity.Spreadsheet.Drawing.Shape shape2 = ((DrawingObject)shape).FindChartShape(false);
        double offsetX;
        double offsetY;
        AnchorPoint anchor;
        if (shape2 != null)
        {
            // The chart rectangle is mirrored for right-to-left layout, shrunk to whole pixels and
            // shifted by the viewport origin minus its virtual scroll offsets, so it is in the
            // same pixel space as e.X and e.Y.
            Rectangle boundaryRect = this.GetObjectRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, shape2, worksheet, worksheet.View.DisplayFormulas, true, this.GetZoomScale(worksheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true)));
            if (view.IsRightToLeftLayout() && (worksheet.Type != WorksheetType.ChartSheet))
            {
                boundaryRect.X = this.GetViewportRight(view, columnViewport) - boundaryRect.Right;
            }
            double viewportLeft = this.GetViewportLeft(view, columnViewport);
            double viewportTop = this.GetViewportTop(view, rowViewport);
            this.ShrinkToWholePixels(ref boundaryRect);
            double offsetLeft;
            double offsetTop;
            view.GetViewportVirtualOffsets(rowViewport, columnViewport, out offsetLeft, out offsetTop);
            boundaryRect.Offset(viewportLeft - offsetLeft, viewportTop - offsetTop);
            // The pointer is clamped into the chart rectangle. For example, with X 10 and Right
            // 210, an x of 250 becomes 210.
            if (x < boundaryRect.X)
            {
                x = (int)boundaryRect.X;
            }
            else if (x > boundaryRect.Right)
            {
                x = (int)boundaryRect.Right;
            }
            if (y < boundaryRect.Y)
            {
                y = (int)boundaryRect.Y;
            }
            else if (y > boundaryRect.Bottom)
            {
                y = (int)boundaryRect.Bottom;
            }
            if (worksheet.Type == WorksheetType.ChartSheet)
            {
                // On a chart sheet the anchor is built directly as row 0, column 0, with the
                // clamped pixels plus scroll offsets as its offsets.
                anchor = new AnchorPoint(0, y + offsetTop, 0, x + offsetLeft);
            }
            else
            {
                anchor = view.GetChartAnchor(x, y, 1.0, 1.0, false);
            }
        }
        else
        {
            view.NormalizeRangeBounds(ref columnViewportIndex, ref x, ref rowViewportIndex, ref y);
            anchor = view.GetChartAnchor(x, y, 1.0, 1.0, false);
        }
        double rotation = shape.Rotation;
        // A valid cell anchor measures the size through anchors. Otherwise the size falls back to
        // a raw pixel difference from DragStartX and DragStartY.
        if ((anchor.Row >= 0) && (anchor.Column >= 0))
        {
            Keys modifierKeys = System.Windows.Forms.Control.ModifierKeys;
            // With Alt held and allowed by AdjustModifiers, the in-cell offsets snap to 0 or to
            // the full size. For example, with a column width of 64, an offset of 40 becomes 64
            // and an offset of 20 becomes 0.
            if (((modifierKeys & Keys.Alt) != Keys.None) && ((this.AdjustModifiers & AdjustEditingShapeTypes.Alt) != AdjustEditingShapeTypes.None))
            {
                ColumnSegment columnSegment = view.FindColumnPaneSegment(columnViewportIndex, x);
                BandRange rowRange = view.FindRowPaneSegment(rowViewportIndex, y);
                if ((columnSegment != null) && (rowRange != null))
                {
                    double columnSize = columnSegment.Width;
                    double rowSize = rowRange.Count;
                    anchor.ColumnOffset = (anchor.ColumnOffset < (columnSize / 2.0)) ? 0.0 : columnSize;
                    anchor.RowOffset = (anchor.RowOffset < (rowSize / 2.0)) ? 0.0 : rowSize;
                }
            }
            // endAnchor keeps the snapped offsets. Copies with zeroed offsets are passed to
            // GetDistance so it measures whole cells, and the in-cell offsets are added back as
            // end minus start. For example, 128 across cells plus offsets 30 and 10 gives 148.
            this.endAnchor = anchor;
            AnchorPoint point = this.startAnchor;
            point.RowOffset = 0.0;
            point.ColumnOffset = 0.0;
            anchor.RowOffset = 0.0;
            anchor.ColumnOffset = 0.0;

            float ownerScaleDimension = this.GetZoomScale(worksheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
            bool displayFormulas = worksheet.View.DisplayFormulas;
            // The horizontal scale passed to GetDistance is doubled when formulas are displayed.
            float viewportWidth = displayFormulas ? 2f * ownerScaleDimension : ownerScaleDimension;
            drawing.GetDistance(ref point, ref anchor, out offsetX, out offsetY, viewportWidth, ownerScaleDimension);
            offsetX += this.endAnchor.ColumnOffset - this.startAnchor.ColumnOffset;
            offsetY += this.endAnchor.RowOffset - this.startAnchor.RowOffset;
            if (view.IsRightToLeftLayout() && (worksheet.Type != WorksheetType.ChartSheet))
            {
                offsetX = -offsetX;
            }

            // The size is rotated by minus the shape's rotation around the origin, so it is
            // measured along the shape's own unrotated axes.
            if (rotation != 0.0)
            {
                GrapeCity.Drawing.Point p2 = new GrapeCity.Drawing.Point(offsetX, offsetY);
                GrapeCity.Drawing.Point rc = default(GrapeCity.Drawing.Point);
                this.RotatePoint(-rotation, ref p2, ref rc);
                offsetX = p2.X;
                offsetY = p2.Y;
            }
        }
        else
        {
            Rectangle rectangle3 = drawing.GetRectangle(null, shape, false);
            // In the fallback, the drag start and current points are rotated about the shape's
            // centre so their difference lines up with the shape's axes.
            Point point2 = new Point(rectangle3.X + (rectangle3.Width / 2.0), rectangle3.Y + (rectangle3.Height / 2.0));
            Point p = new Point((double)this.DragStartX, (double)this.DragStartY);
            Point point4 = new Point((double)x, (double)y);
            if (rotation != 0.0)
            {
                this.RotatePoint(-rotation, ref p, ref point2);
                this.RotatePoint(-rotation, ref point4, ref point2);
            }
            offsetX = point4.X - p.X;
            offsetY = point4.Y - p.Y;
        }
        // A flipped shape grows the other way, so each flipped axis has its offset negated.
        if (shape.HorizontalFlip)
        {
            offsetX = -offsetX;
        }
        if (shape.VerticalFlip)
        {
            offsetY = -offsetY;
        }
        // A drag must first exceed 3 units on an axis. Once hasMoved is set, every move updates
        // the size. The shape is invalidated before and after pendingSize changes so both the old
        // and new outlines are repainted.
        if (this.hasMoved || ((Math.Abs(offsetX) >= 3.0) || (Math.Abs(offsetY) >= 3.0)))
        {
            this.InvalidateShape(view, worksheet, shape);
            this.pendingSize = new GrapeCity.Drawing.Size(offsetX, offsetY);
            this.hasMoved = true;
            this.InvalidateShape(view, worksheet, shape);
            if ((e.Button & MouseButtons.Right) != MouseButtons.None)
            {
                this.isDirty = true;
            }
            this.UpdateResizeAnchor(view, rowViewport, columnViewport, e);
        }
        return true;
    }

    private void UnflipPoint(ref Point point, Shape shape, Rectangle bounds)
    {
        // The point is in the shape's local box, from 0 to its width and height, so flips mirror
        // it within that box. For example, with width 100, an X of 30 becomes 70.
        Point origin = new Point(bounds.Width / 2.0, bounds.Height / 2.0);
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
        // When exactly one axis is flipped, the rotation runs the other way, so its sign is
        // reversed before the point is rotated back about the box centre.
        if (verticalFlip ^ horizontalFlip)
        {
            rotation = -rotation;
        }
        if (rotation != 0.0)
        {
            this.RotatePoint(-rotation, ref point, ref origin);
        }
    }

    private void BeginShapeDrag(SpreadView view, WorksheetDrawing drawing, int rowViewport, int columnViewport, GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject, int mouseX, int mouseY)
    {
        GrapeCity.Spreadsheet.IWorksheet worksheet = drawing.Worksheet;
        // The active-series shape on a chart sheet is never dragged.
        if (worksheet.Type == WorksheetType.ChartSheet)
        {
            GrapeCity.Spreadsheet.Drawing.Shape item = drawingObject as GrapeCity.Spreadsheet.Drawing.Shape;
            if ((item != null) && (item.Type == ShapeType.ChartActiveSeries))
            {
                return;
            }
        }
        // flag is true when the current shape edit is a resize. In that case the drag keeps
        // editing and records crop rectangles instead of stopping the edit.
        bool flag = drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Resize;
        int x = mouseX - this.GetViewportLeft(view, columnViewport);
        int y = mouseY - this.GetViewportTop(view, rowViewport);
        float ownerScaleDimension = this.GetZoomScale((GrapeCity.Spreadsheet.Worksheet)worksheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
        Rectangle rectangle = this.GetShapeBounds(drawingObject, drawing, view, rowViewport, columnViewport, ownerScaleDimension);
        GrapeCity.Spreadsheet.Drawing.Shape shape2 = drawingObject as GrapeCity.Spreadsheet.Drawing.Shape;
        // A selected shape is dragged only if it can move. Otherwise the interaction is cancelled.
        if ((shape2 != null) && shape2.Selected)
        {
            if (shape2.CanMove != GrapeCity.Spreadsheet.Drawing.Moving.None)
            {
                this.dragTarget = drawingObject;
            }
            else
            {
                this.dragTarget = null;
                this.CurrentInteraction = ShapeInteraction.None;
                return;
            }
        }
        else if (!flag)
        {
            // An unselected child drags its selected ancestor when FindTargetSelectedShape returns
            // a selected one, and its root otherwise. An unselected top-level object starts no
            // drag.
            if (drawingObject.Root != drawingObject)
            {
                bool targetFound = false;
                if (drawingObject is GrapeCity.Spreadsheet.Drawing.Shape)
                {
                    GrapeCity.Spreadsheet.Drawing.Shape item2 = drawing.FindTargetSelectedShape((GrapeCity.Spreadsheet.Drawing.Shape)drawingObject);
                    if (item2.Selected)
                    {
                        rectangle = this.GetShapeBounds(item2, drawing, view, rowViewport, columnViewport, ownerScaleDimension);
                        this.dragTarget = item2;
                        targetFound = true;
                    }
                }
                if (!targetFound)
                {
                    rectangle = this.GetShapeBounds(drawingObject.Root, drawing, view, rowViewport, columnViewport, ownerScaleDimension);
                    this.dragTarget = drawingObject.Root;
                }
            }
            else
            {
                this.dragTarget = null;
                this.CurrentInteraction = ShapeInteraction.None;
                return;
            }
        }
        else if (drawingObject == drawing.ShapeEditingData.Shape)
        {
            this.dragTarget = drawingObject;
        }
        this.DragStartX = mouseX;
        this.DragStartY = mouseY;
        this.CurrentInteraction = ShapeInteraction.Moving;
        this.spread.Cursor = CursorProvider.Instance.GetMoveCursor(this.spread);
        // The grab offset is the pointer's distance from the bounds' origin. For example, x 120
        // with rectangle X 100 gives 20, which keeps the shape from jumping to the pointer.
        this.GrabOffsetX = x - rectangle.X;
        this.GrabOffsetY = y - rectangle.Y;
        this.hasMoved = false;
        if (!flag)
        {
            drawing.StopEditingShape();
        }
        else
        {
            // The resize path casts the edited shape to Picture, so it expects a picture to be
            // under edit.
            this.CropStart = drawing.GetRectangle(null, drawing.ShapeEditingData.Shape, 1.0, 1.0, true);
            this.CropEnd = drawing.GetPictureSourceImageRectangle((Picture)drawing.ShapeEditingData.Shape);
        }
    }

    /// <summary>
    /// The selected object (or selected child) whose rotation handle lies under the point, or with
    /// <paramref name="moveHandle"/> whose move handle (below a small shape) does; null when none
    /// does or a selected object can be neither moved, sized nor rotated.
    /// </summary>
    private GrapeCity.Spreadsheet.Drawing.DrawingObject HitTestDrawingObject(GrapeCity.Spreadsheet.Worksheet worksheet, SpreadView view, int rowViewport, int columnViewport, int x, int y, bool moveHandle = false)
    {
        WorksheetDrawing drawing = worksheet.Drawing;
        DrawingObject[] selectedDrawingObjects = drawing.SelectedDrawingObjects;
        DrawingObject[] objArray = selectedDrawingObjects;
        // Coordinates are made viewport-relative to match the bounds from GetShapeBounds.
        x -= this.GetViewportLeft(view, columnViewport);
        y -= this.GetViewportTop(view, rowViewport);
        if (objArray != null)
        {
            // If the selection as a whole cannot be moved, resized and rotated, no handle is
            // reported for any of its objects.
            if (!drawing.CanProcessShape(objArray, true, ShapeActionsCommand.Actions.Move | ShapeActionsCommand.Actions.Resize | ShapeActionsCommand.Actions.Rotate))
            {
                return null;
            }
            float ownerScaleDimension = view.OwnerScaleDimension;
            float viewportWidth = this.GetZoomScale(worksheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
            // Objects are tested in selection order, and the first hit wins.
            for (int i = 0; i < objArray.Length; i++)
            {
                DrawingObject target = objArray[i];
                Rectangle boundaryRect = this.GetShapeBounds(target, drawing, view, rowViewport, columnViewport, viewportWidth);
                DrawingObject obj3 = this.HitTestNested(target, boundaryRect, x, y, moveHandle, ownerScaleDimension, viewportWidth);
                if (obj3 != null)
                {
                    return obj3;
                }
            }
        }
        return null;
    }

    private DrawingObject HitTestNested(DrawingObject drawingObject, Rectangle bounds, int x, int y, bool moveHandle, float ownerScale, float zoom)
    {
        ShapeResolver resolver = this.anchorManager;
        // The object's own handle is tested before its children. moveHandle chooses between the
        // move-handle test and the rotation-handle test.
        if ((moveHandle && resolver.FramePainter.IsNearMoveHandle(drawingObject, bounds, x, y, ownerScale)) || (!moveHandle && resolver.FramePainter.HitTestRotationHandle(drawingObject, bounds, x, y, ownerScale)))
        {
            return drawingObject;
        }
        ICompositeShape shape = drawingObject as ICompositeShape;
        if (shape != null)
        {
            int count = shape.Count;
            for (int i = 0; i < count; i++)
            {
                GrapeCity.Spreadsheet.Drawing.Shape shape2 = shape[i] as GrapeCity.Spreadsheet.Drawing.Shape;
                if (shape2.Selected)
                {
                    // Only selected children are searched, each inside a rectangle that
                    // CalculateRect derives from the parent bounds and zoom. The search goes
                    // depth-first and returns the first hit.
                    DrawingObject obj3 = this.HitTestNested(shape2, shape.CalculateRect(null, shape2, bounds, (double)zoom), x, y, moveHandle, ownerScale, zoom);
                    if (obj3 != null)
                    {
                        return obj3;
                    }
                }
            }
        }
        return null;
    }

    private ViewInteractionBase ResolveTargetKind(DrawingObject drawingObject)
    {
        while (true)
        {
            // A ControlShape is unwrapped to its Control and checked again. Specific control types
            // are tested before the general Control case, so their dedicated handlers take
            // precedence.
            if (drawingObject is Slicer)
            {
                return SlicerTarget.Instance;
            }
            GrapeCity.Spreadsheet.FormControls.ControlShape shape = drawingObject as GrapeCity.Spreadsheet.FormControls.ControlShape;
            if (shape != null)
            {
                drawingObject = shape.Control;
                continue;
            }
            if (drawingObject is GrapeCity.Spreadsheet.FormControls.ScrollBar)
            {
                return DefaultTarget.Instance;
            }
            if (drawingObject is GrapeCity.Spreadsheet.FormControls.DropDown)
            {
                return DropDownInteraction.Instance;
            }
            if (drawingObject is GrapeCity.Spreadsheet.FormControls.Spinner)
            {
                return SpinnerTarget.Instance;
            }
            if (drawingObject is GrapeCity.Spreadsheet.FormControls.CheckBox)
            {
                return CheckBoxInteraction.Instance;
            }
            if (drawingObject is GrapeCity.Spreadsheet.FormControls.ListBox)
            {
                return ListBoxMouseHandler.Instance;
            }
            if (drawingObject is GrapeCity.Spreadsheet.FormControls.OptionButton)
            {
                return OptionButtonInteraction.Instance;
            }
            if (drawingObject is GrapeCity.Spreadsheet.FormControls.Control)
            {
                return controlCache;
            }
            // Frames holding a chart get the chart handler. Anything unmatched gets the default
            // interaction.
            if ((drawingObject as GraphicFrame)?.GraphicObject is GrapeCity.Spreadsheet.Charts.IChartObject)
            {
                return ChartTarget.Instance;
            }
            return ViewInteractionBase.Default;
        }
    }

    internal void ActivateChartObject()
    {
        // Any move or resize in progress with a running auto-scroll timer is ended before the
        // chart is activated.
        this.StopResizeTimerIfActive();
        DrawingObject graphicObject = this.ActiveDrawingObject;
        if (graphicObject != null)
        {
            // The loop walks outward from the active object through ResolveTargetShape until a
            // frame holding a SpreadChart is found. It then asks that chart to hide its tooltip.
            // The loop stops when there is no sheet, no further frame, or the chart has no
            // SpreadChart.
            while (true)
            {
                ChartObject chartObject = graphicObject is GraphicFrame graphicFrame ? graphicFrame.GraphicObject as ChartObject : null;
                if (chartObject != null)
                {
                    FarPoint.Win.Spread.Chart.SpreadChart associatedObject = chartObject.AssociatedObject as FarPoint.Win.Spread.Chart.SpreadChart;
                    if (associatedObject == null)
                    {
                        break;
                    }
                    associatedObject.ScheduleTooltipHide();
                    return;
                }
                GrapeCity.Spreadsheet.Worksheet worksheet = this.spread.ActiveSheet?.Worksheet;
                if (worksheet == null)
                {
                    break;
                }
                GraphicFrame frame = (GraphicFrame)this.ResolveTargetShape(worksheet, graphicObject);
                // The frame holds the chart; a frame that is the object itself holds none.
                if (frame == null || frame == graphicObject)
                {
                    break;
                }
                graphicObject = frame;
            }
        }
    }

    private void StopResizeTimerIfActive()
    {
        // EndResize runs only during moving or resizing, and only while the auto-scroll timer
        // exists.
        if ((this.CurrentInteraction == ShapeInteraction.Moving) || (this.CurrentInteraction == ShapeInteraction.Resizing))
        {
            if (this.autoScrollTimer != null)
            {
                this.EndResize();
            }
        }
    }

    internal void SetResizeAnchor(ResizeAnchor anchor)
    {
        // The first anchor starts a 150 ms timer that drives OnAutoScrollTick. Later calls only
        // replace the anchor, so no second timer is created while an anchor is set.
        if (this.resizeAnchor == ResizeAnchor.None)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer
            {
                Interval = 150
            };
            timer.Tick += new EventHandler(this.OnAutoScrollTick);
            this.autoScrollTimer = timer;
            this.resizeAnchor = anchor;
            timer.Start();
        }
        else
        {
            this.resizeAnchor = anchor;
        }
    }
}
