/*
 * Handles mouse moves while drawing objects are dragged on a worksheet, and undoes the command
 * such a drag has started. Moves smaller than 3 pixels are ignored until `_hasMoved` is set. After
 * that, a Center resize anchor moves the selection and any other anchor resizes the edited object,
 * including connector endpoints and crop previews. The first processed move builds a
 * `ShapeActionsCommand` in `pendingCommand` and saves its undo state; `UndoPendingCommand` reverts
 * that command and clears it. On later moves the previous preview is drawn again before the new
 * offset or ratio is applied. `MoveSelectedShapes` and `ResizeSelectedShapes` are called with the
 * old `shapeSize` or `baseSize`, then with the new value.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Size = GrapeCity.Drawing.Size;
using SpreadView = FarPoint.Win.Spread.SpreadView;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

internal sealed partial class SheetDrawingController
{
    /// <summary>
    /// Reverts the command saved by the first processed move of a drag, if one exists, and then
    /// forgets it. A second call, or a call before any drag has started, does nothing.
    /// </summary>
    private void UndoPendingCommand()
    {
        if (this.pendingCommand != null)
        {
            this.pendingCommand.Undo(false);
            WorksheetDrawing drawing = ((Worksheet)this.pendingCommand.Worksheet).Drawing;
            // If a crop is still active after the undo, `editingObject` is pointed at the shape
            // that the crop editing data now holds. Later moves then act on that shape and not on
            // a reference the undo may have replaced.
            if ((this.editingObject != null) && (drawing.ShapeEditingData != null) && (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop))
            {
                this.editingObject = drawing.ShapeEditingData.Shape;
            }
            // Clearing the field lets the first move of the next drag build and save a new
            // command.
            this.pendingCommand = null;
        }
    }

    /// <summary>
    /// Snaps the left and top edges up and the right and bottom edges down to whole numbers, so the
    /// result stays inside the original area. Example: X 2.3 becomes 3 and Right 10.7 becomes 10.
    /// It is used on a zoomed chart's bounds before they become the move limit.
    /// </summary>
    private void RoundRectangleInward(ref Rectangle rectangle)
    {
        double left = Math.Ceiling(rectangle.X);
        double right = Math.Floor(rectangle.Right);
        double top = Math.Ceiling(rectangle.Y);
        double bottom = Math.Floor(rectangle.Bottom);
        rectangle = new Rectangle(left, top, right, bottom);
    }

    /// <summary>
    /// Snaps the left and top edges down and the right and bottom edges up to whole numbers, so
    /// every partly covered unit is included. Example: X 2.3 becomes 2 and Right 10.2 becomes 11.
    /// It is applied to the union of the moved shapes before that union is clamped to the limits.
    /// </summary>
    private void RoundRectangleOutward(ref Rectangle rectangle)
    {
        double left = Math.Floor(rectangle.X);
        double right = Math.Ceiling(rectangle.Right);
        double top = Math.Floor(rectangle.Y);
        double bottom = Math.Ceiling(rectangle.Bottom);
        rectangle = new Rectangle(left, top, right, bottom);
    }

    /// <summary>
    /// Processes one mouse move of a drag on a viewport, either moving the selection or resizing or
    /// reconnecting the edited object. It previews the change and updates the anchors and repaint
    /// state. Every path returns true.
    /// </summary>
    private bool HandleMouseMove(SpreadView view, int rowViewportIndex, int columnViewportIndex, Worksheet worksheet, MouseEventArgs e)
    {
        // On a chart sheet, a drag on the chart shape itself is swallowed here without moving
        // anything.
        if (worksheet.Type == WorksheetType.Chart)
        {
            Shape hoveredShape = this.editingObject as Shape;
            if ((hoveredShape != null) && (hoveredShape.Type == ShapeType.Chart))
            {
                return true;
            }
        }
        // When formulas are displayed, widths are doubled further down (the anchor extent,
        // connector rectangles and the distance scale).
        bool displayFormulas = worksheet.View.DisplayFormulas;
        // `zoom` is the display factor for this viewport. It can be replaced further down by the
        // ratio between a chart's zoomed and unzoomed heights.
        float zoom = GetDisplayWidth(worksheet, view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true));
        int viewportLeft = GetColumnLeft(view, columnViewportIndex);
        int viewportTop = GetRowTop(view, rowViewportIndex);
        int mouseX = e.X;
        int mouseY = e.Y;
        // `localX` and `localY` are relative to the viewport's top-left corner. They are taken
        // from the raw pointer, before the square constraint below changes `mouseX` or `mouseY`.
        int localX = mouseX - viewportLeft;
        int localY = mouseY - viewportTop;
        int deltaX = mouseX - this._dragStartX;
        int deltaY = mouseY - this._dragStartY;
        // When hit-testing is active and free sizing is off, the drag is forced to a square. The
        // larger absolute delta is copied to the other axis, keeping that axis's sign. Example: a
        // delta of (10, −4) becomes (10, −10), and `mouseY` becomes start − 10. Because
        // `Math.Sign(0)` is 0, a delta of (10, 0) becomes (10, 0).
        if (this.CanHitTest && !this.rectangleSelectAction.FreeSize)
        {
            int absX = Math.Abs(deltaX);
            int absY = Math.Abs(deltaY);
            if (absX > absY)
            {
                deltaY = Math.Sign(deltaY) * absX;
                mouseY = deltaY + this._dragStartY;
            }
            else
            {
                deltaX = Math.Sign(deltaX) * absY;
                mouseX = deltaX + this._dragStartX;
            }
        }
        bool hasMoved = this._hasMoved;
        bool rightToLeft = view.IsRightToLeft();
        bool isChartSheet = (worksheet.Type == WorksheetType.Chart);
        // Until a move has been processed, deltas under 3 pixels on both axes are ignored, so a
        // plain click does not start a drag. Example: (2, 2) returns at once. Once `_hasMoved` is
        // set, every later move is handled.
        if (hasMoved || (Math.Abs(deltaX) >= 3) || (Math.Abs(deltaY) >= 3))
        {
            view.HideTooltipForMouse(null, 0);
            WorksheetDrawing drawing = worksheet.Drawing;
            // The crop state is read once here. `isCropping` is used at the end to choose which
            // pieces to repaint on the first move.
            bool isCropping = (drawing.ShapeEditingData != null) && (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop);
            bool canHitTest = this.CanHitTest;
            ResizeAnchor anchor = this.resizeAnchor;
            // During hit-testing or cropping, only the edited object is worked on. Otherwise the
            // worksheet's selected drawing objects are used.
            Shape[] shapes = (canHitTest || isCropping) ? new Shape[] { (Shape)this.editingObject } : GetSelectedShapes(drawing.SelectedDrawingObjects, true);
            BeginEditAction(drawing, shapes);
            // The Center anchor means the whole selection is moved. Every other anchor takes the
            // resize branch below.
            if (anchor == ResizeAnchor.Center)
            {
                // The move limit starts at origin (0, 0) with the extent stored by an earlier
                // move. On the first move that extent is computed below.
                double minX = 0.0;
                double minY = 0.0;
                double maxWidth = this.anchorX;
                double maxHeight = this.anchorY;
                // This runs only on the first processed move. It measures the sheet extent and
                // creates the command whose undo state is saved.
                if (!hasMoved)
                {
                    int lastRow = worksheet.RowCount - 1;
                    int lastColumn = worksheet.ColumnCount - 1;
                    // On a chart sheet the extent is simply the visible size of the viewport.
                    if (isChartSheet)
                    {
                        this.anchorX = GetVisibleColumnWidth(view, columnViewportIndex);
                        this.anchorY = GetVisibleRowHeight(view, rowViewportIndex);
                    }
                    else
                    {
                        // On a normal sheet the extent is the distance from the sheet origin to
                        // the far edge of the last cell, at the current zoom. The last row and
                        // column get their full height and width as offsets, so the last cell is
                        // covered completely.
                        AnchorPoint lastCell = new AnchorPoint(lastRow, (double)worksheet.LayoutManager.GetRowHeight(lastRow), lastColumn, (double)worksheet.LayoutManager.GetColumnWidth(lastColumn));
                        ShapePrinter.ComputeAnchorDistance(drawing, ref AnchorPoint.Origin, ref lastCell, out this.anchorX, out this.anchorY, zoom, false);
                    }
                    // The limits for this move take the extent before it is doubled. Only the
                    // stored `anchorX` is doubled for displayed formulas, and later moves read it
                    // back as `maxWidth`.
                    maxWidth = this.anchorX;
                    maxHeight = this.anchorY;
                    if (displayFormulas)
                    {
                        this.anchorX *= 2.0;
                    }
                    // `ProcessingState` is 2 when the dragged object is the crop shape itself and
                    // 1 otherwise. The crop command is created with identical before and after
                    // bounds, so it records the starting state.
                    if ((drawing.ShapeEditingData != null) && (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop))
                    {
                        Picture croppedPicture = (Picture)drawing.ShapeEditingData.Shape;
                        if (this.editingObject == croppedPicture)
                        {
                            drawing.ShapeEditingData.ProcessingState = 2;
                        }
                        else
                        {
                            drawing.ShapeEditingData.ProcessingState = 1;
                        }
                        this.pendingCommand = ShapeActionsCommand.Crop(drawing.ShapeEditingData.TargetPicture, this._editingBounds, this._pictureSourceBounds, this._editingBounds, this._pictureSourceBounds, rightToLeft);
                    }
                    else
                    {
                        // A plain move command with zero offsets and a scale of 1.0, used when no
                        // crop is active.
                        this.pendingCommand = new ShapeActionsCommand(shapes, 0.0, 0.0, false, false, 1.0);
                    }
                    // The state is saved before anything is changed, so `UndoPendingCommand` can
                    // restore the pre-drag layout.
                    this.pendingCommand.SaveUndoState();
                }
                bool insideChart = false;
                Shape chartShape = null;
                // If the edited shape belongs to a chart, the move is limited to the chart's area
                // instead of the sheet. The exception is a hit on a data series, which keeps the
                // sheet limits.
                Shape shape = this.editingObject as Shape;
                if (shape != null)
                {
                    chartShape = ResolveChartShape(worksheet, shape);
                    if (chartShape != null)
                    {
                        insideChart = true;
                        GrapeCity.Spreadsheet.Charts.ChartHitTestResult hitResult = GrapeCity.Spreadsheet.Charts.ChartHitTestResult.FromElement(shape);
                        if ((hitResult == null) || (hitResult.Type != GrapeCity.Spreadsheet.Charts.ChartHitTestType.Series))
                        {
                            // `chartBounds` is measured at the current zoom. When the zoom is not
                            // 1, the effective zoom becomes the ratio of the zoomed height to the
                            // unzoomed height. Example: 300 / 200 gives 1.5. The bounds are then
                            // rounded inward.
                            Rectangle chartBounds = GetDrawingRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), null, chartShape, worksheet, displayFormulas, true, zoom);
                            if (zoom != 1f)
                            {
                                Rectangle unscaledBounds = GetDrawingRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), null, chartShape, worksheet, displayFormulas, true, 1.0);
                                zoom = (float)(chartBounds.Height / unscaledBounds.Height);
                                RoundRectangleInward(ref chartBounds);
                            }
                            // On a normal sheet the chart bounds are cut to the sheet extent, and
                            // their top-left corner becomes the minimum. On a chart sheet the
                            // minimum stays at (0, 0).
                            if (!isChartSheet)
                            {
                                chartBounds = Rectangle.Intersect(chartBounds, new Rectangle(minX, minY, maxWidth, maxHeight));
                                minX = chartBounds.X;
                                minY = chartBounds.Y;
                            }
                            else
                            {
                                minX = minY = 0.0;
                            }
                            maxWidth = chartBounds.Width;
                            maxHeight = chartBounds.Height;
                        }
                    }
                }
                // If the pointer is over a cell that is not visible, only the cursor changes and
                // nothing moves. `EndEditing` is called only when switching the pending anchor
                // back to Center, so repeated moves outside do not call it again.
                bool visible = IsCellVisible(view, rowViewportIndex, columnViewportIndex, mouseX, mouseY);
                if (!visible)
                {
                    this.spreadControl.Cursor = SpreadResources.CursorFactory.m_w(this.spreadControl);
                    if (this.pendingResizeAnchor != ResizeAnchor.Center)
                    {
                        this.pendingResizeAnchor = ResizeAnchor.Center;
                        EndEditing();
                    }
                    return true;
                }
                this.spreadControl.Cursor = SpreadResources.CursorFactory.m_q(this.spreadControl);
                float currentZoom = GetDisplayWidth(worksheet, view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true));
                Rectangle bounds = GetShapeBounds(this.editingObject, drawing, view, rowViewportIndex, columnViewportIndex, currentZoom);
                // Subtracting the grab offset keeps the point where the object was grabbed under
                // the pointer.
                double newX = localX - this._grabOffsetX;
                double newY = localY - this._grabOffsetY;
                Shape movingShape = this.editingObject as Shape;
                if (movingShape != null)
                {
                    // The shape's `CanMove` setting pins an axis to its current position. Example:
                    // with Horizontal, `newY` stays at `bounds.Y`, so only X follows the pointer.
                    switch (movingShape.CanMove)
                    {
                        case Moving.None:
                            newX = bounds.X;
                            newY = bounds.Y;
                            break;

                        case Moving.Horizontal:
                            newY = bounds.Y;
                            break;

                        case Moving.Vertical:
                            newX = bounds.X;
                            break;
                    }
                }
                // The preview is redrawn only when the position actually changes. The first call
                // uses the previous `shapeSize` and the second uses the new one.
                if ((newX - bounds.X != 0.0) || (newY - bounds.Y != 0.0))
                {
                    MoveSelectedShapes(view, worksheet, false, false);
                    this.shapeSize = new Size(newX - bounds.X, newY - bounds.Y);
                    // In right-to-left views on normal sheets, the horizontal offset is negated.
                    if (view.IsRightToLeft() && !isChartSheet)
                    {
                        this.shapeSize.Width = -this.shapeSize.Width;
                    }
                    MoveSelectedShapes(view, worksheet, false, false);
                }
                this.editMode = TrackingMode.Mode5;
                // The union of all moved shapes is taken at the current zoom and rounded outward.
                // This union is what gets clamped to the limits.
                bounds = drawing.GetUnionRectangle(shapes, shapes.Length, displayFormulas, (double)currentZoom, false);
                RoundRectangleOutward(ref bounds);
                // In right-to-left views, child shapes have their X mirrored. Inside a chart it is
                // measured from the chart's right side using the right-most child edge. Example: a
                // chart at X 100 with width 400 and a right edge of 150 gives X 350. Otherwise the
                // union is aligned to its root's right edge.
                if (view.IsRightToLeft() && (shapes[0].Parent != null) && !isChartSheet)
                {
                    double rightEdge = bounds.Right;
                    if (chartShape != null)
                    {
                        Rectangle chartRect = GetDrawingRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), null, chartShape, worksheet, displayFormulas, true, zoom);
                        Rectangle itemRect = chartShape.CalculateRect(null, shapes[0], chartRect, (double)zoom);
                        itemRect.Offset(-chartRect.X, -chartRect.Y);
                        rightEdge = itemRect.Right;
                        for (int index = 1; index < shapes.Length; index++)
                        {
                            itemRect = chartShape.CalculateRect(null, shapes[index], chartRect, (double)zoom);
                            itemRect.Offset(-chartRect.X, -chartRect.Y);
                            rightEdge = Math.Max(rightEdge, itemRect.Right);
                        }
                        bounds.X = chartRect.X + chartRect.Width - rightEdge;
                    }
                    else
                    {
                        Rectangle rootRect = GetDrawingRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), null, shapes[0].Root, worksheet, displayFormulas, true, zoom);
                        bounds.X += rootRect.Right - bounds.Right;
                    }
                }
                // The pending offset is applied to the union to get the proposed position, and the
                // unclamped corner is remembered.
                bounds.Offset(this.shapeSize.Width, this.shapeSize.Height);
                double unclampedX = bounds.X;
                double unclampedY = bounds.Y;
                // The right and bottom edges are clamped first and the left and top edges last.
                // When the union is larger than the limit, the left or top edge wins. Example:
                // limit 0 to 100 and a union from −10 to 140 ends at 0 to 150.
                if (bounds.Right > (minX + maxWidth))
                {
                    bounds.Offset((minX + maxWidth) - bounds.Right, 0.0);
                }
                if (bounds.Bottom > (minY + maxHeight))
                {
                    bounds.Offset(0.0, (minY + maxHeight) - bounds.Bottom);
                }
                if (bounds.X < minX)
                {
                    bounds.Offset(minX - bounds.X, 0.0);
                }
                if (bounds.Y < minY)
                {
                    bounds.Offset(0.0, minY - bounds.Y);
                }
                // Any correction from the clamping is added back into `shapeSize`, so the applied
                // offset matches the clamped position. Example: an unclamped X of 90 clamped to 50
                // adds −40 to the width.
                if (bounds.X != unclampedX)
                {
                    this.shapeSize.Width += bounds.X - unclampedX;
                }
                if (bounds.Y != unclampedY)
                {
                    this.shapeSize.Height += bounds.Y - unclampedY;
                }
                // Connectors attached to each moved shape are updated here. They are either
                // selected so they move along, or re-routed between their end shapes.
                for (int index = 0; index < shapes.Length; index++)
                {
                    DrawingObject item = shapes[index];
                    Shape itemShape = item as Shape;
                    if (itemShape != null)
                    {
                        IReadonlyArray<ConnectionShape> connectors = itemShape.Connectors;
                        for (int count = connectors.Length, connectorIndex = 0; connectorIndex != count; connectorIndex++)
                        {
                            IShape connectorShape = connectors[connectorIndex];
                            Shape targetConnector = drawing.FindTargetSelectedShape((Shape)connectors[connectorIndex]);
                            IConnectorFormat format = connectorShape.ConnectorFormat;
                            // A connector whose two end shapes are both selected, together with
                            // the targets found for them, is selected too, so it moves with them
                            // instead of being re-routed.
                            if (format.BeginConnected && format.EndConnected)
                            {
                                Shape beginShape = (Shape)format.BeginConnectedShape;
                                Shape endShape = (Shape)format.EndConnectedShape;
                                Shape beginTarget = drawing.FindTargetSelectedShape(beginShape);
                                Shape endTarget = drawing.FindTargetSelectedShape(endShape);
                                if (beginTarget.Selected && endTarget.Selected && beginShape.Selected && endShape.Selected && !targetConnector.Selected)
                                {
                                    drawing.SelectConnector((Shape)connectors[connectorIndex]);
                                }
                                // An unselected connector is painted before and after the new
                                // layout, so the cells under both its old and new route are
                                // redrawn.
                                if (!((Shape)connectors[connectorIndex]).Selected)
                                {
                                    PaintObjectInCells(view, rowViewportIndex, columnViewportIndex, worksheet, connectors[connectorIndex], false, false);
                                    // The end rectangles are measured at zoom 1, with widths
                                    // doubled when formulas are displayed. The screen offset is
                                    // converted to cell units and doubled the same way, and only
                                    // the end that is selected is shifted by it.
                                    double zoomFactor = 1.0;
                                    double widthFactor = displayFormulas ? 2.0 : 1.0;
                                    Rectangle beginRect = drawing.GetRectangle(null, beginShape, widthFactor, zoomFactor, true);
                                    Rectangle endRect = drawing.GetRectangle(null, endShape, widthFactor, zoomFactor, true);
                                    Size offset = ConvertToCellSize(drawing, item, this.shapeSize, zoom, false);
                                    if (displayFormulas)
                                    {
                                        offset.Width *= 2.0;
                                    }
                                    if (beginShape.Selected)
                                    {
                                        beginRect.Offset(offset.Width, offset.Height);
                                    }
                                    if (endShape.Selected)
                                    {
                                        endRect.Offset(offset.Width, offset.Height);
                                    }
                                    connectors[connectorIndex].AutoLayout(beginRect, endRect, true, !insideChart, displayFormulas, true, null);
                                    PaintObjectInCells(view, rowViewportIndex, columnViewportIndex, worksheet, connectors[connectorIndex], false, false);
                                }
                            }
                            else if (!targetConnector.Selected)
                            {
                                drawing.SelectConnector((Shape)connectors[connectorIndex]);
                            }
                        }
                    }
                }
                // During a crop, the preview is refreshed with the current state of the Ctrl key.
                if ((drawing.ShapeEditingData != null) && (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop))
                {
                    ApplyResizePreview((Control.ModifierKeys & Keys.Control) != Keys.None, zoom);
                }
            }
            else
            {
                // This is the resize branch. The cached painting layout is cleared on the drawing
                // that owns the edited object, which may differ from this worksheet's drawing.
                Shape shape = this.editingObject as Shape;
                if ((drawing != this.editingObject.WorksheetDrawing) && (this.editingObject.WorksheetDrawing != null))
                {
                    this.editingObject.WorksheetDrawing.ClearCachePaintingLayout(this.editingObject, false, true, false);
                }
                else
                {
                    drawing.ClearCachePaintingLayout(this.editingObject, false, true, false);
                }
                // On the first move a crop command or a resize command is created and its state
                // saved. If the shape is null or has no drawing, no command is created here.
                if (!hasMoved)
                {
                    if ((drawing.ShapeEditingData != null) && (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop))
                    {
                        Picture croppedPicture = (Picture)drawing.ShapeEditingData.Shape;
                        if (this.editingObject == croppedPicture)
                        {
                            drawing.ShapeEditingData.ProcessingState = 2;
                        }
                        else
                        {
                            drawing.ShapeEditingData.ProcessingState = 1;
                        }
                        this.pendingCommand = ShapeActionsCommand.Crop(drawing.ShapeEditingData.TargetPicture, this._editingBounds, this._pictureSourceBounds, this._editingBounds, this._pictureSourceBounds, rightToLeft);
                        this.pendingCommand.SaveUndoState();
                    }
                    else if ((shape != null) && (shape.WorksheetDrawing != null))
                    {
                        this.pendingCommand = new ShapeActionsCommand(shape, shapes, ResizeAnchor.Center, 0.0, 0.0, false, false, false, 1.0);
                        this.pendingCommand.SaveUndoState();
                    }
                }
                this.editMode = TrackingMode.Mode1;
                // For connectors, `UpdateConnectionHover` may change `localX` and `localY`. The
                // cells covered by the previous `originalSize` are then invalidated.
                bool isConnector = (shape != null) && shape.Connector;
                if (isConnector)
                {
                    UpdateConnectionHover(view, rowViewportIndex, columnViewportIndex, worksheet, mouseX, mouseY, zoom, ref localX, ref localY);
                }
                if (isConnector)
                {
                    InvalidateAllCells(this.editingObject, view, worksheet, this.originalSize);
                }
                // The previous resize preview is drawn again using the old `baseSize`, before a
                // new one is computed.
                if (hasMoved)
                {
                    ResizeSelectedShapes(view, worksheet, this.baseSize, true);
                }
                Keys modifierKeys = Control.ModifierKeys;
                // Shift keeps the proportions. Without Shift, a chart shape takes that choice from
                // its `SpreadChart.SizeProportional`, if the chart has one.
                bool keepProportion = (modifierKeys & Keys.Shift) != Keys.None;
                if (!keepProportion && (shape.Type == ShapeType.Chart))
                {
                    GrapeCity.Spreadsheet.Charts.ChartObject chart = (GrapeCity.Spreadsheet.Charts.ChartObject)((GraphicFrame)shape).GraphicObject;
                    FarPoint.Win.Spread.Chart.SpreadChart spreadChart = chart.AssociatedObject as FarPoint.Win.Spread.Chart.SpreadChart;
                    if (spreadChart != null)
                    {
                        keepProportion = spreadChart.SizeProportional;
                    }
                }
                double offsetX = 0.0;
                double offsetY = 0.0;
                // Outside the cell grid, the offset is the raw pixel delta from the drag start.
                // Inside the grid, it is the cell distance between the start anchor and the
                // current anchor, with in-cell offsets zeroed, plus the difference in those
                // offsets. Example: a cell distance of 64 with column offsets 5 and 12 gives 71.
                AnchorPoint currentAnchor = view.GetAnchorPoint(mouseX, mouseY, 1.0, 1.0, (modifierKeys & Keys.Alt) == Keys.Alt);
                if ((currentAnchor.Row < 0) || (currentAnchor.Column < 0))
                {
                    offsetX = mouseX - this._dragStartX;
                    offsetY = mouseY - this._dragStartY;
                }
                else
                {
                    this.endAnchor = currentAnchor;
                    AnchorPoint startAnchor = this._startAnchor;
                    startAnchor.RowOffset = 0.0;
                    startAnchor.ColumnOffset = 0.0;
                    currentAnchor.RowOffset = 0.0;
                    currentAnchor.ColumnOffset = 0.0;
                    double scale = displayFormulas ? (zoom * 2f) : zoom;
                    drawing.GetDistance(ref startAnchor, ref currentAnchor, out offsetX, out offsetY, scale, (double)zoom);
                    offsetX += this.endAnchor.ColumnOffset - this._startAnchor.ColumnOffset;
                    offsetY += this.endAnchor.RowOffset - this._startAnchor.RowOffset;
                    if (view.IsRightToLeft() && !isChartSheet)
                    {
                        offsetX = -offsetX;
                    }
                }
                // `center` is the middle of the edited object. The connector endpoint math below
                // rotates points around it.
                Rectangle bounds = GetDrawingRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), null, this.editingObject, worksheet, displayFormulas, true, zoom);
                Point center = new Point(bounds.X + (bounds.Width / 2.0), bounds.Y + (bounds.Height / 2.0));
                this.originalSize = new Size(offsetX, offsetY);
                if (shape != null)
                {
                    // For a rotated shape, the offset is turned by the negative rotation into the
                    // shape's own frame, so the resize follows the shape's axes.
                    if (shape.CanRotate || ((drawing.ShapeEditingData != null) && (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop)))
                    {
                        double rotation = shape.Rotation;
                        if (rotation != 0.0)
                        {
                            Point origin = default(Point);
                            Point rotatedOffset = new Point(offsetX, offsetY);
                            RotatePointInPlace(-rotation, ref rotatedOffset, ref origin);
                            this.originalSize.Width = rotatedOffset.X;
                            this.originalSize.Height = rotatedOffset.Y;
                        }
                    }
                }
                // Bit 2 of `CanSize` governs width and bit 1 governs height. When a bit is clear,
                // that axis gets no change.
                if ((shape != null) && (((int)shape.CanSize & 2) == 0))
                {
                    this.originalSize.Width = 0.0;
                }
                if ((shape != null) && (((int)shape.CanSize & 1) == 0))
                {
                    this.originalSize.Height = 0.0;
                }
                // A zero size is replaced by 1 so the ratio below cannot divide by zero.
                // `baseSize` is change divided by size. Example: 20 on a width of 80 gives 0.25.
                if (bounds.Width == 0.0)
                {
                    bounds.Width = 1.0;
                }
                if (bounds.Height == 0.0)
                {
                    bounds.Height = 1.0;
                }
                this.baseSize = new Size(this.originalSize.Width / bounds.Width, this.originalSize.Height / bounds.Height);
                // Proportional resizing is adjusted here only for edge anchors. `originalSize` is
                // rebuilt from the adjusted ratio. Corner anchors keep the ratios computed above.
                if (keepProportion)
                {
                    if ((this.resizeAnchor == ResizeAnchor.TopCenter) || (this.resizeAnchor == ResizeAnchor.LeftCenter) || (this.resizeAnchor == ResizeAnchor.RightCenter) || (this.resizeAnchor == ResizeAnchor.BottomCenter))
                    {
                        this.baseSize = drawing.GetReSizeRatio(this.editingObject, this.resizeAnchor, ref this.baseSize, true);
                        this.originalSize.Width = this.baseSize.Width * bounds.Width;
                        this.originalSize.Height = this.baseSize.Height * bounds.Height;
                    }
                }
                // `chartShape` is the chart that contains the shape. On a chart sheet with
                // hit-testing, the drawing's first shape is used instead.
                Shape chartShape = ((DrawingObject)shape).FindChartShape(false);
                if (canHitTest && isChartSheet)
                {
                    chartShape = drawing.GetShape(0);
                }
                // When a connector endpoint is dragged, that end is disconnected if it was
                // connected. It is reconnected if a connection site is under the pointer
                // (`chartTargetIndex` ≥ 0 with a target set).
                if (isConnector)
                {
                    bool connected = false;
                    ConnectionShape connector = (ConnectionShape)shape;
                    if ((this.connectorDirection == ConnectorDirection.Begin) && connector.IsBeginConnected())
                    {
                        connector.BeginDisconnect();
                    }
                    else if ((this.connectorDirection == ConnectorDirection.End) && connector.IsEndConnected())
                    {
                        connector.EndDisconnect();
                    }
                    if ((this.chartTargetIndex >= 0) && (this.chartTarget != null))
                    {
                        // In right-to-left normal sheets, the site location is read with the
                        // target flipped. The second `FlipShape` call restores it. The free end is
                        // a 1×1 rectangle at the stored point. After the layout, the connector is
                        // flipped, and its rotation is changed if it is not zero.
                        if (rightToLeft && !isChartSheet)
                        {
                            Rectangle beginRect;
                            Rectangle endRect;
                            Point beginLocation;
                            Point endLocation;
                            if (this.connectorDirection == ConnectorDirection.Begin)
                            {
                                connector.BeginConnect(this.chartTarget, this.chartTargetIndex, false, false);
                                beginRect = GetDrawingRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), null, this.chartTarget, worksheet, displayFormulas, true, 1.0);
                                drawing.FlipShape(this.chartTarget, true);
                                beginLocation = this.chartTarget.GetConnectionSiteLocation(this.chartTargetIndex, beginRect, true);
                                drawing.FlipShape(this.chartTarget, true);
                                endLocation = this.endPoint;
                                endRect = new Rectangle(endLocation, new Size(1.0, 1.0));
                            }
                            else
                            {
                                connector.EndConnect(this.chartTarget, this.chartTargetIndex, false, false);
                                endRect = GetDrawingRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), null, this.chartTarget, worksheet, displayFormulas, true, 1.0);
                                beginLocation = this.beginPoint;
                                drawing.FlipShape(this.chartTarget, true);
                                endLocation = this.chartTarget.GetConnectionSiteLocation(this.chartTargetIndex, endRect, true);
                                drawing.FlipShape(this.chartTarget, true);
                                beginRect = new Rectangle(beginLocation, new Size(1.0, 1.0));
                            }
                            connector.AutoLayout(beginRect, endRect, beginLocation, endLocation, true, false, displayFormulas, true, worksheet);
                            drawing.FlipShape(connector, true);
                            if (connector.Rotation != 0.0)
                            {
                                drawing.RotateShape(connector, 360.0 - connector.Rotation);
                            }
                            connected = true;
                        }
                        else if (this.connectorDirection == ConnectorDirection.Begin)
                        {
                            connector.BeginConnect(this.chartTarget, this.chartTargetIndex, true, false);
                            connected = true;
                        }
                        else if (this.connectorDirection == ConnectorDirection.End)
                        {
                            connector.EndConnect(this.chartTarget, this.chartTargetIndex, true, false);
                            connected = true;
                        }
                    }
                    // Without a connection, the endpoint follows the pointer. The offset is
                    // converted to shape units, both points are rotated into the unrotated frame
                    // around `center`, and the `CanSize` locks are applied. The delta is then
                    // rotated back and stored as the new `originalSize`.
                    if (!connected)
                    {
                        if (view.IsRightToLeft() && (chartShape == null))
                        {
                            offsetX = -offsetX;
                        }
                        if (isChartSheet)
                        {
                            this.originalSize = ConvertToCellSize(drawing, connector, new Size(offsetX, offsetY), zoom, false);
                        }
                        else
                        {
                            // On normal sheets, dividing by the zoom gives unzoomed units.
                            // Example: 30 pixels at 1.5 gives 20.
                            this.originalSize = new Size(offsetX / zoom, offsetY / zoom);
                        }
                        Point startPoint = this.beginPoint;
                        RotatePointInPlace(-this.initialRotation, ref startPoint, ref center);
                        Point movedPoint = new Point(this.beginPoint.X + this.originalSize.Width, this.beginPoint.Y + this.originalSize.Height);
                        RotatePointInPlace(-this.initialRotation, ref movedPoint, ref center);
                        if (((int)shape.CanSize & 2) == 0)
                        {
                            movedPoint.X = startPoint.X;
                        }
                        if (((int)shape.CanSize & 1) == 0)
                        {
                            movedPoint.Y = startPoint.Y;
                        }
                        Point delta = new Point(movedPoint.X - startPoint.X, movedPoint.Y - startPoint.Y);
                        Point origin = default(Point);
                        RotatePointInPlace(this.initialRotation, ref delta, ref origin);
                        this.originalSize = new Size(delta.X, delta.Y);
                        if (isChartSheet)
                        {
                            bounds = drawing.GetRectangle(null, connector, 1.0, 1.0, true);
                        }
                        else
                        {
                            bounds = GetDrawingRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), null, this.editingObject, worksheet, displayFormulas, true, zoom);
                        }
                        if (bounds.Width == 0.0)
                        {
                            bounds.Width = 1.0;
                        }
                        if (bounds.Height == 0.0)
                        {
                            bounds.Height = 1.0;
                        }
                        this.baseSize = new Size(this.originalSize.Width / bounds.Width, this.originalSize.Height / bounds.Height);
                        RotatePointInPlace(this.initialRotation, ref movedPoint, ref center);
                        Point newBegin = (this.connectorDirection == ConnectorDirection.Begin) ? movedPoint : this.endPoint;
                        Point newEnd = (this.connectorDirection == ConnectorDirection.End) ? movedPoint : this.endPoint;
                        // Right-to-left views outside a chart swap the X values of the two
                        // endpoints before the layout.
                        if (view.IsRightToLeft() && (chartShape == null))
                        {
                            double x = newBegin.X;
                            newBegin.X = newEnd.X;
                            newEnd.X = x;
                        }
                        connector.AutoLayout(newBegin, newEnd, false, displayFormulas, worksheet);
                    }
                    // The cells covered by the new `originalSize` are invalidated.
                    InvalidateAllCells(this.editingObject, view, worksheet, this.originalSize);
                }
                // An unrotated shape inside a chart (rotation a multiple of 360) is kept inside
                // it. `FitShapeInsideChart` may rewrite `baseSize` through its ref parameter, and
                // the Ctrl key is passed to it.
                if ((chartShape != null) && !isConnector && !canHitTest && (shape.Rotation % 360.0 == 0.0))
                {
                    bool ctrlKeyDown = (modifierKeys & Keys.Control) != Keys.None;
                    drawing.FitShapeInsideChart(chartShape, shape, shape, ctrlKeyDown, anchor, ref this.baseSize);
                }
                if (shapes != null)
                {
                    // Connectors of the resized shapes are re-laid out with the final ratio, after
                    // any fitting.
                    UpdateConnectorLayout(view, rowViewportIndex, columnViewportIndex, worksheet, shapes, this.editingObject, this.resizeAnchor, this.baseSize, this.ctrlActive);
                }
                if ((drawing.ShapeEditingData != null) && (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop))
                {
                    ApplyResizePreview((modifierKeys & Keys.Control) != Keys.None, zoom);
                }
                // The new preview is drawn. On the first crop move, the source image is
                // invalidated when `ProcessingState` is 2, and the crop shape otherwise.
                if (hasMoved)
                {
                    ResizeSelectedShapes(view, worksheet, this.baseSize, true);
                }
                else if ((drawing.ShapeEditingData != null) && (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop))
                {
                    bool displayComplete = drawing.ShapeEditingData.ProcessingState == 2;
                    Shape invalidShape = displayComplete ? drawing.ShapeEditingData.SourceImage : drawing.ShapeEditingData.Shape;
                    InvalidateObject(view, worksheet, invalidShape);
                }
            }
            // The resize anchor is updated on every processed move.
            UpdateResizeAnchor(view, rowViewportIndex, columnViewportIndex, e);
            // On the first move, the crop pieces, or a grouped shape and its root, are repainted.
            if (!hasMoved)
            {
                if (isCropping)
                {
                    PaintObjectInCells(view, rowViewportIndex, columnViewportIndex, worksheet, drawing.ShapeEditingData.SourceImage, false, true);
                    PaintObjectInCells(view, rowViewportIndex, columnViewportIndex, worksheet, drawing.ShapeEditingData.Shape, false, true);
                    PaintObjectInCells(view, rowViewportIndex, columnViewportIndex, worksheet, drawing.ShapeEditingData.TargetPicture.Root, false, true);
                }
                else if (shapes[0].Parent != null)
                {
                    Shape targetShape = drawing.FindTargetSelectedShape(shapes[0]);
                    InvalidateObject(view, worksheet, targetShape);
                    if (targetShape.Root != targetShape)
                    {
                        PaintObjectInCells(view, rowViewportIndex, columnViewportIndex, worksheet, targetShape.Root, false, false);
                    }
                }
            }
            // Setting this makes later moves skip both the 3-pixel threshold and the first-move
            // setup, and takes the erase-then-redraw paths.
            this._hasMoved = true;
        }
        return true;
    }
}
