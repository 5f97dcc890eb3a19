/*
 * Turns mouse-drag steps on a spreadsheet view into shape edits: it snaps a connector end onto a
 * connection site under the pointer, picks a pane edge as a resize anchor, moves a shape's
 * adjustment handle, rotates the selected shapes, and extends a free-form path as the mouse moves.
 * The drag methods compare the pointer with DragStartX/DragStartY and share fields such as
 * dragTarget, hasMoved, CurrentInteraction, ActiveRow and ActiveColumn. Handle and rotation drags
 * call StartShapeEditing before changing any shape, and it opens an editing action only if
 * drawing.ShapeEditingData is not already set. hasMoved marks the first accepted movement: before
 * it, small moves are ignored, and after it every move is applied. Free-form drawing carries its
 * progress between calls in freeFormBuilder, freeFormPoints, freeFormIndex and selectedShape.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using ShapeEditingType = GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType;

internal sealed partial class ShapeEditor
{
    // Methods
    private void HitTestConnectionSite(SpreadView view, int rowViewport, int columnViewport, Worksheet sheet, int pointX, int pointY, float zoom, ref int siteX, ref int siteY)
    {
        // The hit test uses pointX/pointY, while siteX/siteY are the position to snap. On success
        // they are moved onto the site, and ConnectionTarget and ConnectionSite hold the shape and
        // site index for the caller.
        HitTestInfo hitTestInfo = HitTestAt(view, rowViewport, columnViewport, sheet, pointX, pointY);
        Shape shape = FindParentShape(hitTestInfo.Target);
        // Empty space and connectors never offer sites, and a selected shape offers none unless
        // AllowsTextEdit is set. Any earlier target is repainted and the pair is reset, with -1
        // meaning no site.
        if (shape == null || shape is ConnectionShape || shape.Selected && !AllowsTextEdit)
        {
            if (ConnectionTarget != null)
            {
                InvalidateShape(view, rowViewport, columnViewport, sheet, ConnectionTarget.Root, false, false);
                ConnectionTarget = null;
                ConnectionSite = -1;
            }
            return;
        }
        DrawingObject drawingObject = shape;
        // Legacy drawing objects are rejected the same way.
        if (drawingObject.IsLegacy)
        {
            if (ConnectionTarget != null)
            {
                InvalidateShape(view, rowViewport, columnViewport, sheet, ConnectionTarget.Root, false, false);
                ConnectionTarget = null;
                ConnectionSite = -1;
            }
            return;
        }
        // A connector may only join shapes that FindChartShape places in the same chart as the
        // drag target, or shapes that are both outside charts.
        Shape chartContainer = sheet.Drawing.GetChartContainer();
        Shape targetChart = ((dragTarget != null) ? dragTarget.FindChartShape(false) : null);
        // In text-edit mode the sheet's chart container becomes the target chart in three cases:
        // when shapes are being added to the chart, when nothing is dragged and the hit shape is
        // the container or inside it, or when the sheet is a chart sheet.
        if (AllowsTextEdit && chartContainer != null && (SelectionRectangleAction.addToChart || (dragTarget == null && (chartContainer == shape || chartContainer == shape.FindChartShape(false))) || ((ISheet)sheet).Type == WorksheetType.ChartSheet))
        {
            targetChart = chartContainer;
        }
        Shape shapeChart = drawingObject.FindChartShape(false);
        // A mismatch in chart membership rejects the shape, and so does a picture on a chart sheet
        // in text-edit mode.
        if (targetChart != shapeChart || (AllowsTextEdit && ((ISheet)sheet).Type == WorksheetType.ChartSheet && shape.Type == ShapeType.Picture))
        {
            if (ConnectionTarget != null)
            {
                InvalidateShape(view, rowViewport, columnViewport, sheet, ConnectionTarget.Root, false, false);
                ConnectionTarget = null;
                ConnectionSite = -1;
            }
            return;
        }
        // The bounds are taken at the current zoom, so the site locations below are in the same
        // view coordinates as siteX/siteY.
        GrapeCity.Drawing.Rectangle shapeRect = GetShapeBounds(shape, sheet.Drawing, view, rowViewport, columnViewport, zoom);
        // When the target changes, both the old and the new target roots are repainted so the
        // change shows on screen. Repeated calls over the same shape skip this repaint.
        if (shape != ConnectionTarget)
        {
            if (ConnectionTarget != null)
            {
                InvalidateShape(view, rowViewport, columnViewport, sheet, ConnectionTarget.Root, false, false);
            }
            ConnectionTarget = shape;
            InvalidateShape(view, rowViewport, columnViewport, sheet, ConnectionTarget.Root, false, false);
        }
        // The site is reset on every call, so a stale index does not survive once the pointer
        // leaves all sites of the same shape.
        ConnectionSite = -1;
        IShapeConnectionSites connectionSites = shape;
        // The scan runs from the last site down and stops at the first match, so where sites
        // overlap the higher index wins. The test is a strict 5-unit box: for a site at (100, 50),
        // siteX 97 and siteY 53 snap to (100, 50), but siteX 105 does not.
        for (int index = connectionSites.Count - 1; index >= 0; index--)
        {
            GrapeCity.Drawing.Point connectionSiteLocation = shape.GetConnectionSiteLocation(index, shapeRect, true);
            double locationX = connectionSiteLocation.X;
            double locationY = connectionSiteLocation.Y;
            if (siteX > locationX - 5.0 && siteX < locationX + 5.0 && siteY > locationY - 5.0 && siteY < locationY + 5.0)
            {
                siteX = (int)locationX;
                siteY = (int)locationY;
                ConnectionSite = index;
                break;
            }
        }
    }

    /// <summary>
    /// In text-edit mode only a single selected picture can be the target, and any other selection
    /// gives null. Outside that mode the result is whatever FindChartShape(false) reports for the
    /// object.
    /// </summary>
    private Shape ResolveTargetShape(Worksheet sheet, DrawingObject drawingObject)
    {
        if (AllowsTextEdit)
        {
            if (sheet.Drawing.SelectedDrawingObjectCount == 1 && sheet.Drawing.SelectedDrawingObjects[0].Type == ShapeType.Picture)
            {
                return sheet.Drawing.SelectedDrawingObjects[0];
            }
            return null;
        }
        return drawingObject.FindChartShape(false);
    }

    /// <summary>
    /// A hit counts only inside the pane, within 10 pixels of one of its edges. For a pane with
    /// left 0 and width 200, x values 0 to 9 hit the left edge and 190 to 199 hit the right edge.
    /// In right-to-left layout the two horizontal anchors are swapped.
    /// </summary>
    private void UpdateResizeAnchor(SpreadView view, int rowViewport, int columnViewport, MouseEventArgs e)
    {
        int left = GetViewportLeft(view, columnViewport);
        int top = GetViewportTop(view, rowViewport);
        GrapeCity.Spreadsheet.Drawing.ResizeAnchor anchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None;
        int right = left + GetViewportWidth(view, columnViewport);
        int bottom = top + GetViewportHeight(view, rowViewport);
        int mouseX = e.X;
        int mouseY = e.Y;
        // An axis whose viewport index is negative or beyond the pane count is not tested.
        if (columnViewport >= 0 && columnViewport < view.GetColumnViewportCount())
        {
            if (mouseX >= left && mouseX < left + 10)
            {
                anchor = (view.IsRightToLeftLayout() ? GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right : GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left);
            }
            else if (mouseX >= right - 10 && mouseX < right)
            {
                anchor = (view.IsRightToLeftLayout() ? GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left : GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right);
            }
        }
        // Top and bottom are tested only when no side edge was hit, so a corner resolves to left
        // or right.
        if (anchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None && rowViewport >= 0 && rowViewport < view.GetRowViewportCount())
        {
            if (mouseY >= top && mouseY < top + 10)
            {
                anchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top;
            }
            else if (mouseY >= bottom - 10 && mouseY < bottom)
            {
                anchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom;
            }
        }
        // The active pane is stored along with the anchor so later resize steps act on the pane
        // that was hit. If nothing is hit, an existing anchor is cleared through EndResize.
        if (anchor != GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None)
        {
            ActiveRow = rowViewport;
            ActiveColumn = columnViewport;
            SetResizeAnchor(anchor);
        }
        else if (resizeAnchor != GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None)
        {
            EndResize();
        }
    }

    /// <summary>
    /// At first the deltas are raw pixels from the drag start.
    /// </summary>
    private bool MoveAdjustHandle(SpreadView view, int rowViewport, int columnViewport, Worksheet sheet, MouseEventArgs e)
    {
        bool displayFormulas = sheet.View.DisplayFormulas;
        int x = e.X;
        int y = e.Y;
        double deltaX = x - DragStartX;
        double deltaY = y - DragStartY;
        // The zoom scale is used to turn screen distances back into unzoomed shape units.
        float zoom = GetZoomScale(sheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
        WorksheetDrawing drawing = sheet.Drawing;
        // The editing action opens only on the first call of a drag, because StartShapeEditing
        // returns early once ShapeEditingData exists.
        StartShapeEditing(drawing, new Shape[1] { adjustHandle.Shape });
        // Both the start point and the current point are rotated about the shape's centre by the
        // negative of its rotation. The delta is then measured along the shape's own axes and
        // divided by zoom. At zoom 2, a 10-pixel move along the shape's x axis gives deltaX 5.
        if (adjustHandle.Shape is IShapeBase shapeBase)
        {
            GrapeCity.Drawing.Rectangle shapeBounds = GetObjectRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, adjustHandle.Shape, sheet, displayFormulas, true, zoom);
            GrapeCity.Drawing.Point center = new GrapeCity.Drawing.Point(shapeBounds.X + shapeBounds.Width / 2.0, shapeBounds.Y + shapeBounds.Height / 2.0);
            GrapeCity.Drawing.Point start = new GrapeCity.Drawing.Point(DragStartX, DragStartY);
            RotatePoint(0.0 - shapeBase.Rotation, ref start, ref center);
            GrapeCity.Drawing.Point current = new GrapeCity.Drawing.Point(x, y);
            RotatePoint(0.0 - shapeBase.Rotation, ref current, ref center);
            deltaX = (current.X - start.X) / zoom;
            deltaY = (current.Y - start.Y) / zoom;
        }
        // Nothing happens until the first move reaches 3 units on either axis. After that hasMoved
        // is set, and every later move is applied, however small.
        if (hasMoved || System.Math.Abs(deltaX) >= 3.0 || System.Math.Abs(deltaY) >= 3.0)
        {
            // dragDistance and originalHandleY hold the handle's starting position. On a flipped
            // axis the delta is subtracted, so the handle still follows the pointer on screen.
            double handleX = dragDistance + deltaX;
            double handleY = originalHandleY + deltaY;
            if (adjustHandle.Shape is IShapeBase flippedShape)
            {
                if (flippedShape.HorizontalFlip)
                {
                    handleX = dragDistance - deltaX;
                }
                if (flippedShape.VerticalFlip)
                {
                    handleY = originalHandleY - deltaY;
                }
            }
            spread.Cursor = CursorProvider.Instance.GetAdjustHandleCursor(spread);
            Shape targetShape = drawing.FindTargetSelectedShape(adjustHandle.Shape);
            // Only the first accepted move repaints the selected target and the shape's root.
            // Later moves repaint just the handle's shape and the target.
            if (!hasMoved)
            {
                if (targetShape != adjustHandle.Shape)
                {
                    InvalidateShape(view, sheet, targetShape);
                }
                if (targetShape != adjustHandle.Shape.Root)
                {
                    InvalidateShape(view, sheet, adjustHandle.Shape.Root);
                }
            }
            InvalidateShape(view, sheet, adjustHandle.Shape);
            adjustHandle.GetFirstRange(out double firstMin, out double firstMax);
            adjustHandle.GetSecondRange(out double secondMin, out double secondMax);
            // A vertex handle maps its position linearly from the rounded dragStartPoint to
            // dragCurrentPoint onto each value range, then clamps the result. For example, startX
            // 10, endX 110, range 0 to 100000 and handleX 60 give 50 × 100000 / 100 = 50000. A
            // zero-length span gives the range minimum instead of dividing by zero.
            if (adjustHandle.Type == ShapeAdjustHandleType.Vertex)
            {
                double startX = System.Math.Round(dragStartPoint.X, MidpointRounding.AwayFromZero);
                double startY = System.Math.Round(dragStartPoint.Y, MidpointRounding.AwayFromZero);
                double endX = System.Math.Round(dragCurrentPoint.X, MidpointRounding.AwayFromZero);
                double endY = System.Math.Round(dragCurrentPoint.Y, MidpointRounding.AwayFromZero);
                double firstValue = ((endX - startX == 0.0) ? 0.0 : ((handleX - startX) * (firstMax - firstMin) / (endX - startX)));
                double secondValue = ((endY - startY == 0.0) ? 0.0 : ((handleY - startY) * (secondMax - secondMin) / (endY - startY)));
                firstValue += firstMin;
                secondValue += secondMin;
                if (firstValue < firstMin)
                {
                    firstValue = firstMin;
                }
                else if (firstValue > firstMax)
                {
                    firstValue = firstMax;
                }
                adjustHandle.SetFirstValue(firstValue);
                if (secondValue < secondMin)
                {
                    secondValue = secondMin;
                }
                else if (secondValue > secondMax)
                {
                    secondValue = secondMax;
                }
                adjustHandle.SetSecondValue(secondValue);
            }
            else
            {
                // Any other handle type is polar: the first value is a radius and the second is an
                // angle in degrees. The names map the ranges that way round.
                double angleMin = secondMin;
                double angleMax = secondMax;
                double radiusMin = firstMin;
                double radiusMax = firstMax;
                // These bounds are shifted by the viewport offsets and halved, then scaled by
                // 1/zoom. That makes (halfWidth, halfHeight) the shape's centre in the same
                // unzoomed local units as the handle points.
                GrapeCity.Drawing.Rectangle bounds = GetObjectRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, adjustHandle.Shape, sheet, displayFormulas, true, zoom);
                view.GetViewportVirtualOffsets(rowViewport, columnViewport, out double offsetX, out double offsetY);
                bounds.Offset(0.0 - offsetX, 0.0 - offsetY);
                double halfWidth = bounds.Width / 2.0;
                halfWidth *= 1f / zoom;
                double halfHeight = bounds.Height / 2.0;
                halfHeight *= 1f / zoom;
                GrapeCity.Drawing.Point startPoint = dragStartPoint;
                GrapeCity.Drawing.Point endPoint = dragCurrentPoint;
                double handleLength = System.Math.Sqrt(System.Math.Pow(endPoint.X - startPoint.X, 2.0) + System.Math.Pow(endPoint.Y - startPoint.Y, 2.0));
                double startDistance = System.Math.Sqrt(System.Math.Pow(startPoint.X - halfWidth, 2.0) + System.Math.Pow(startPoint.Y - halfHeight, 2.0));
                double endDistance = System.Math.Sqrt(System.Math.Pow(endPoint.X - halfWidth, 2.0) + System.Math.Pow(endPoint.Y - halfHeight, 2.0));
                double handleDistance = System.Math.Sqrt(System.Math.Pow(handleX - halfWidth, 2.0) + System.Math.Pow(handleY - halfHeight, 2.0));
                // The radius is the change in the handle's distance from the centre, as a fraction
                // of the handle track's length, scaled to the range width. When the track runs
                // toward the centre, the sign flips, so moving toward the track's end still raises
                // the value.
                double radius = (handleDistance - startDistance) / handleLength * (radiusMax - radiusMin);
                if (startDistance > endDistance)
                {
                    radius = (startDistance - handleDistance) / handleLength * (radiusMax - radiusMin);
                }
                if (radius < radiusMin)
                {
                    radius = radiusMin;
                }
                if (radius > radiusMax)
                {
                    radius = radiusMax;
                }
                adjustHandle.SetFirstValue(radius);
                double currentOffsetX = handleX - halfWidth;
                double currentOffsetY = handleY - halfHeight;
                double originalOffsetX = dragDistance - halfWidth;
                double originalOffsetY = originalHandleY - halfHeight;
                // The angle is the turn from the handle's original offset to its current offset,
                // added to adjustSecondValue. The factor converts the Atan2 difference from
                // radians to degrees. Atan2 receives x before y, so angles are measured from the y
                // axis.
                double angle = (System.Math.Atan2(originalOffsetX, originalOffsetY) - System.Math.Atan2(currentOffsetX, currentOffsetY)) * 57.295779513082323 + adjustSecondValue;
                // The turn is wrapped into 0 to 360 before clamping. A result of -20 becomes 340,
                // and 370 becomes 10.
                if (angle < 0.0)
                {
                    angle += 360.0;
                }
                if (angle > 0.0)
                {
                    angle %= 360.0;
                }
                if (angle < angleMin)
                {
                    angle = angleMin;
                }
                if (angle > angleMax)
                {
                    angle = angleMax;
                }
                adjustHandle.SetSecondValue(angle);
            }
            // The pane-edge check runs on every accepted move, so a handle dragged to an edge also
            // sets the resize anchor.
            UpdateResizeAnchor(view, rowViewport, columnViewport, e);
            InvalidateShape(view, sheet, targetShape);
            hasMoved = true;
            return true;
        }
        // False means the move stayed under the threshold: no value, cursor or repaint changed.
        return false;
    }

    private bool RotateSelectedShapes(SpreadView view, int rowViewport, int columnViewport, Worksheet sheet, MouseEventArgs e)
    {
        // With no drag target there is nothing to measure the rotation centre from, so the move is
        // reported as not handled.
        if (dragTarget == null)
        {
            return false;
        }
        WorksheetDrawing drawing = sheet.Drawing;
        SheetView sheetView = view.GetSheetView();
        SpreadViewportInfo viewportInfo = view.GetViewportInfo(sheetView);
        // A pane index past the current pane count falls back to the active pane stored when the
        // drag began.
        if (columnViewport >= viewportInfo.ColumnPaneCount)
        {
            columnViewport = ActiveColumn;
        }
        if (rowViewport >= viewportInfo.RowPaneCount)
        {
            rowViewport = ActiveRow;
        }
        GrapeCity.Drawing.Rectangle rectangle = GetShapeBounds(dragTarget, drawing, view, rowViewport, columnViewport, GetZoomScale(sheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true)));
        double centerX = rectangle.X + rectangle.Width / 2.0;
        double centerY = rectangle.Y + rectangle.Height / 2.0;
        int left = GetViewportLeft(view, columnViewport);
        int top = GetViewportTop(view, rowViewport);
        // Both the pointer and the drag start are made relative to the viewport origin, then to
        // the target's centre. The rotation is the angle between those two vectors.
        double currentX = e.X - left - centerX;
        double currentY = e.Y - top - centerY;
        double startX = DragStartX - left - centerX;
        double startY = DragStartY - top - centerY;
        // In screen coordinates, a start at (10, 0) and a current point at (0, 10) give 90 − 0 =
        // 90 degrees.
        RotationAngle = (System.Math.Atan2(currentY, currentX) - System.Math.Atan2(startY, startX)) * 57.295779513082323;
        RotationAngle = GrapeCity.Drawing.GeometryHelper.ToPositiveDegree(RotationAngle);
        // While nothing has moved yet and the normalized angle is at most 1 degree, the drag is
        // swallowed without rotating anything.
        if (!(System.Math.Abs(RotationAngle) > 1.0) && !hasMoved)
        {
            RotationAngle = 0.0;
            return true;
        }
        Shape[] shapes = GetSelectedShapes(sheet.Drawing.SelectedDrawingObjects, true);
        foreach (Shape shape in shapes)
        {
            InvalidateShape(view, sheet, shape);
        }
        // The first accepted move also repaints each shape's selected target when it differs from
        // the shape itself.
        if (!hasMoved)
        {
            foreach (Shape shape in shapes)
            {
                Shape targetShape = drawing.FindTargetSelectedShape(shape);
                if (targetShape != shape)
                {
                    InvalidateShape(view, sheet, targetShape);
                }
            }
            hasMoved = true;
        }
        StartShapeEditing(drawing, shapes);
        // RotationAngle plus initialRotation is the rotation the drag target should now have.
        // Subtracting its current rotation leaves only the increment for this step, and every
        // shape turns by that increment, so their relative angles are kept. For example, initial
        // 30, drag 20 and current 40 give a delta of 10.
        double rotationDelta = RotationAngle + initialRotation - ((IShape)dragTarget).Rotation;
        Keys modifierKeys = Control.ModifierKeys;
        // Holding Shift snaps each shape's result toward zero to a multiple of 15: 52 becomes 45
        // and -20 becomes -15.
        bool snapToStep = (modifierKeys & Keys.Shift) != 0;
        for (int j = 0; j < shapes.Length; j++)
        {
            // Shapes that hide rotation are skipped, except a connector that is attached at
            // neither end.
            if (!((DrawingObject)shapes[j]).ShowRotation)
            {
                if (!(shapes[j] is ConnectionShape connectionShape) || connectionShape.IsBeginConnected() || connectionShape.IsEndConnected())
                {
                    continue;
                }
            }
            Shape rotatedShape = shapes[j];
            double rotation = rotatedShape.Rotation + rotationDelta;
            if (snapToStep)
            {
                rotation = (int)(rotation / 15.0) * 15;
            }
            rotatedShape.SetRotation(rotation, true, sheet.View.DisplayFormulas, view.IsRightToLeftLayout(), false);
        }
        for (int l = 0; l < shapes.Length; l++)
        {
            InvalidateShape(view, sheet, shapes[l]);
        }
        // After a rotation step the interaction switches to Moving, and RotationAngle is cleared
        // because the turn now lives in the shapes' own rotations.
        CurrentInteraction = ShapeInteraction.Moving;
        RotationAngle = 0.0;
        return true;
    }

    private void StartShapeEditing(WorksheetDrawing drawing, Shape[] shapes)
    {
        // Only one action opens per drag, so the shapes passed on later calls are ignored.
        // Interactions not listed in the switch start no action.
        if (drawing.ShapeEditingData != null)
        {
            return;
        }
        switch (CurrentInteraction)
        {
            case ShapeInteraction.Adjusting:
                // Adjusting with PreserveAspect, or while dragging a connector, starts the action
                // with no shape list.
                if (PreserveAspect || dragTarget is ConnectionShape)
                {
                    drawing.StartAction(null, ShapeEditingType.Adjust);
                }
                else
                {
                    drawing.StartAction(shapes, ShapeEditingType.Adjust);
                }
                break;
            case ShapeInteraction.Rotating:
                drawing.StartAction(shapes, ShapeEditingType.Rotate);
                break;
            case ShapeInteraction.Moving:
                drawing.StartAction(shapes, ShapeEditingType.Move);
                break;
            case ShapeInteraction.Dragging:
                {
                    // Dragging in full-edit mode, or with Ctrl held, also passes no shape list.
                    if (isFullEdit || (Control.ModifierKeys & Keys.Control) != 0)
                    {
                        drawing.StartAction(null, ShapeEditingType.Drag);
                        break;
                    }
                    // Otherwise the list grows to include connectors that must move with the
                    // dragged shapes. Because count grows inside the loop, appended connectors are
                    // scanned for their own connectors as well.
                    Shape[] editedShapes = shapes;
                    int count = editedShapes.Length;
                    for (int i = 0; i < count; i++)
                    {
                        Shape shape = editedShapes[i];
                        IReadonlyArray<ConnectionShape> connectors = shape.Connectors;
                        int connectorCount = connectors.Length;
                        if (connectorCount <= 0)
                        {
                            continue;
                        }
                        int connectorIndex = 0;
                        while (connectorIndex != connectorCount)
                        {
                            IShape connector = connectors[connectorIndex];
                            IConnectorFormat connectorFormat = connector.ConnectorFormat;
                            Shape connectorTarget = drawing.FindTargetSelectedShape((Shape)connectors[connectorIndex]);
                            // A connector attached at both ends is added only when both end shapes
                            // and their targets are selected and the connector's own target is
                            // not. For example, dragging selected A and B adds an unselected
                            // connector between them. A connector attached at one end or none is
                            // added whenever its target is not selected.
                            if (connectorFormat.BeginConnected && connectorFormat.EndConnected)
                            {
                                Shape beginShape = (Shape)connectorFormat.BeginConnectedShape;
                                Shape endShape = (Shape)connectorFormat.EndConnectedShape;
                                Shape beginTarget = drawing.FindTargetSelectedShape(beginShape);
                                Shape endTarget = drawing.FindTargetSelectedShape(endShape);
                                if (beginTarget.Selected && endTarget.Selected && beginShape.Selected && endShape.Selected && !connectorTarget.Selected)
                                {
                                    System.Array.Resize(ref editedShapes, count + 1);
                                    editedShapes[count++] = (Shape)connector;
                                }
                            }
                            else if (!connectorTarget.Selected)
                            {
                                System.Array.Resize(ref editedShapes, count + 1);
                                editedShapes[count++] = (Shape)connector;
                            }
                            connectorIndex++;
                        }
                    }
                    drawing.StartAction(editedShapes, ShapeEditingType.Drag);
                    break;
                }
        }
    }

    /// <summary>
    /// Makes x and y relative to the free-form shape being drawn by subtracting its rectangle's
    /// origin, and returns that rectangle.
    /// </summary>
    private GrapeCity.Drawing.Rectangle GetFreeFormBounds(SpreadView view, Worksheet sheet, ref double x, ref double y)
    {
        GrapeCity.Drawing.Rectangle result;
        Shape freeFormShape = selectedShape;
        if (freeFormShape != null)
        {
            float zoom = GetZoomScale(sheet, view, view.GetViewportWidth(ActiveColumn, true), view.GetViewportHeight(ActiveRow, true));
            bool displayFormulas = sheet.View.DisplayFormulas;
            result = GetObjectRectangle(view, view.GetViewportWidth(ActiveColumn, true), view.GetViewportHeight(ActiveRow, true), null, freeFormShape, sheet, displayFormulas, true, zoom);
            x -= result.X;
            y -= result.Y;
        }
        else
        {
            // With no shape yet on a chart sheet, x and y are made relative to the sheet's first
            // shape, but the result is still Empty. On other sheets the coordinates stay
            // unchanged.
            if (((ISheet)sheet).Type == WorksheetType.ChartSheet)
            {
                float chartZoom = GetZoomScale(sheet, view, view.GetViewportWidth(ActiveColumn, true), view.GetViewportHeight(ActiveRow, true));
                bool chartDisplayFormulas = sheet.View.DisplayFormulas;
                GrapeCity.Drawing.Rectangle rectangle = GetObjectRectangle(view, view.GetViewportWidth(ActiveColumn, true), view.GetViewportHeight(ActiveRow, true), null, sheet.Drawing.GetShape(0), sheet, chartDisplayFormulas, true, chartZoom);
                x -= rectangle.X;
                y -= rectangle.Y;
            }
            result = GrapeCity.Drawing.Rectangle.Empty;
        }
        return result;
    }

    private bool UpdateFreeFormDrawing(SpreadView view, int rowViewport, int columnViewport, Worksheet sheet, MouseEventArgs e)
    {
        RalraNo owner = spread;
        // During simulated mouse input only the cursor is updated. No path is touched.
        if (view.IsMouseSimulating)
        {
            if (CanEditShape)
            {
                if (selectedShape != null)
                {
                    owner.Cursor = CursorProvider.Instance.GetMoveCursor(owner);
                }
            }
            else
            {
                owner.Cursor = CursorProvider.Instance.GetNotAllowedCursor(owner);
            }
        }
        else
        {
            FreeFormBuilder builder = freeFormBuilder;
            // starting tells ConvertToSheetOffset that no builder exists yet. A NaN coordinate
            // means the pointer did not map onto the sheet.
            bool starting = builder == null;
            ConvertToSheetOffset(view, ActiveRow, ActiveColumn, sheet, e.X, e.Y, starting, out double pointX, out double pointY);
            // Before drawing starts, the only effect is the edit cursor over a cell.
            if (builder == null)
            {
                if (double.IsNaN(pointX))
                {
                    return true;
                }
                AnchorPoint anchorPoint = view.GetChartAnchor(e.X, e.Y, 1.0, 1.0, false);
                if (anchorPoint.Row >= 0 && anchorPoint.Column >= 0)
                {
                    owner.Cursor = GetEditCursor();
                }
            }
            else if (!double.IsNaN(pointX) && !double.IsNaN(pointY))
            {
                float zoom = GetZoomScale(sheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));
                bool displayFormulas = sheet.View.DisplayFormulas;
                Shape shape = selectedShape;
                if (shape != null)
                {
                    owner.Cursor = (CanEditShape ? CursorProvider.Instance.GetMoveCursor(owner) : CursorProvider.Instance.GetNotAllowedCursor(owner));
                    InvalidateShape(view, sheet, shape);
                }
                // From here on, pointX and pointY are relative to the current shape's origin, and
                // bounds keeps that origin for rebuilding.
                GrapeCity.Drawing.Rectangle bounds = GetFreeFormBounds(view, sheet, ref pointX, ref pointY);
                // The last node of the last path is the one being drawn, and location is its
                // current position.
                int pathIndex = builder.PathCount - 1;
                FreeFormNode[] nodes = builder.GetNodes(pathIndex, out int nodeCount, true);
                int lastIndex = nodeCount - 1;
                GrapeCity.Drawing.Point location = nodes[lastIndex].Location;
                GrapeCity.Drawing.Rectangle geometryBounds = GrapeCity.Drawing.Rectangle.Empty;
                // Scribble mode, or any held button outside Curve mode, samples the pointer into
                // new segments. A point equal to the last one recorded is skipped.
                if (annotationMode == AnnotationMode.Scribble || (e.Button != MouseButtons.None && annotationMode != AnnotationMode.Curve))
                {
                    GrapeCity.Drawing.Point[] points = freeFormPoints;
                    int index = freeFormIndex;
                    if (index == 0)
                    {
                        if (pointX == location.X && pointY == location.Y)
                        {
                            return true;
                        }
                    }
                    else if (pointX == points[index - 1].X && pointY == points[index - 1].Y)
                    {
                        return true;
                    }
                    double nodeX = pointX;
                    double nodeY = pointY;
                    // Once the path has more than 3 nodes, a point within 3 units of the first
                    // node snaps onto it and closes the loop.
                    if (nodeCount > 3)
                    {
                        GrapeCity.Drawing.Point firstLocation = nodes[0].Location;
                        if (System.Math.Abs(pointX - firstLocation.X) < 3.0 && System.Math.Abs(pointY - firstLocation.Y) < 3.0)
                        {
                            nodeX = firstLocation.X;
                            nodeY = firstLocation.Y;
                        }
                    }
                    // Sampling runs in a three-step cycle. Step 0 appends a node from the last
                    // location. Step 1 replaces it using the first sample as both control points.
                    // Step 2 uses both samples as controls and resets the cycle. So every three
                    // pointer moves finish one segment.
                    switch (index)
                    {
                        case 0:
                            if (points == null)
                            {
                                freeFormPoints = points = new GrapeCity.Drawing.Point[2];
                            }
                            points[0] = new GrapeCity.Drawing.Point(pointX, pointY);
                            freeFormIndex = 1;
                            // A closed path is reopened before a node is appended, so drawing
                            // continues instead of starting a sealed shape.
                            if (nodes[nodeCount - 1].IsClosedNode)
                            {
                                builder.OpenPath();
                            }
                            builder.AddNodes(SegmentType.Line, EditingType.Auto, location.X, location.Y, location.X, location.Y, nodeX, nodeY);
                            break;
                        case 1:
                            points[1] = new GrapeCity.Drawing.Point(pointX, pointY);
                            freeFormIndex = 2;
                            builder.ReplaceLastNode(SegmentType.Line, EditingType.Auto, points[0].X, points[0].Y, points[0].X, points[0].Y, nodeX, nodeY);
                            break;
                        case 2:
                            builder.ReplaceLastNode(SegmentType.Line, EditingType.Auto, points[0].X, points[0].Y, points[1].X, points[1].Y, nodeX, nodeY);
                            freeFormIndex = 0;
                            break;
                    }
                }
                else
                {
                    // Otherwise the last node follows the pointer, and the sampling cycle
                    // restarts.
                    freeFormIndex = 0;
                    // In Freeform mode, holding Shift locks the new point to the nearest 45-degree
                    // direction from the previous node. Exact multiples of 45 are left as they
                    // are.
                    if ((Control.ModifierKeys & Keys.Shift) != 0 && annotationMode == AnnotationMode.Freeform)
                    {
                        GrapeCity.Drawing.Point previousLocation = nodes[nodeCount - 2].Location;
                        if (pointX != previousLocation.X && pointY != previousLocation.Y)
                        {
                            double angle = GrapeCity.Drawing.GeometryHelper.CalculateAngle(previousLocation, new GrapeCity.Drawing.Point(pointX, pointY));
                            if (angle != 0.0 && angle != 45.0 && angle != 90.0 && angle != 135.0 && angle != 180.0 && angle != 225.0 && angle != 270.0 && angle != 315.0)
                            {
                                if (angle > 337.5 || angle < 22.5)
                                {
                                    pointY = previousLocation.Y;
                                }
                                else
                                {
                                    // Diagonal bands move both axes by the smaller offset. From a
                                    // previous node at (0, 0), a pointer at (10, 6) in the 22.5 to
                                    // 67.5 band becomes (6, 6).
                                    double distance;
                                    if (angle < 67.5)
                                    {
                                        distance = System.Math.Min(pointY - previousLocation.Y, pointX - previousLocation.X);
                                        pointY = previousLocation.Y + distance;
                                        pointX = previousLocation.X + distance;
                                    }
                                    else if (angle < 112.5)
                                    {
                                        pointX = previousLocation.X;
                                    }
                                    else if (angle < 157.5)
                                    {
                                        distance = System.Math.Min(pointY - previousLocation.Y, previousLocation.X - pointX);
                                        pointY = previousLocation.Y + distance;
                                        pointX = previousLocation.X - distance;
                                    }
                                    else if (angle < 202.5)
                                    {
                                        pointY = previousLocation.Y;
                                    }
                                    else if (angle < 247.5)
                                    {
                                        distance = System.Math.Min(previousLocation.Y - pointY, previousLocation.X - pointX);
                                        pointY = previousLocation.Y - distance;
                                        pointX = previousLocation.X - distance;
                                    }
                                    else if (angle < 292.5)
                                    {
                                        pointX = previousLocation.X;
                                    }
                                    else
                                    {
                                        distance = System.Math.Min(previousLocation.Y - pointY, pointX - previousLocation.X);
                                        pointY = previousLocation.Y - distance;
                                        pointX = previousLocation.X + distance;
                                    }
                                }
                            }
                        }
                    }
                    // If the node would not move, nothing is rebuilt.
                    if (pointX == location.X && pointY == location.Y)
                    {
                        return true;
                    }
                    bool closedOnStart = false;
                    // After more than 3 nodes, ending within 3 units of the first node closes the
                    // path on it. Freeform mode uses curve segments with zero controls. Other
                    // modes use corner lines with NaN controls.
                    if (nodeCount > 3)
                    {
                        GrapeCity.Drawing.Point firstLocation = nodes[0].Location;
                        if (System.Math.Abs(pointX - firstLocation.X) < 3.0 && System.Math.Abs(pointY - firstLocation.Y) < 3.0)
                        {
                            if (annotationMode == AnnotationMode.Freeform)
                            {
                                builder.ReplaceLastNode(SegmentType.Curve, EditingType.Auto, firstLocation.X, firstLocation.Y, 0.0, 0.0, 0.0, 0.0);
                            }
                            else
                            {
                                builder.ReplaceLastNode(SegmentType.Line, EditingType.Corner, firstLocation.X, firstLocation.Y, double.NaN, double.NaN, double.NaN, double.NaN);
                            }
                            closedOnStart = true;
                        }
                    }
                    if (!closedOnStart)
                    {
                        if (annotationMode == AnnotationMode.Freeform)
                        {
                            builder.ReplaceLastNode(SegmentType.Curve, EditingType.Auto, pointX, pointY, 0.0, 0.0, 0.0, 0.0);
                        }
                        else
                        {
                            builder.ReplaceLastNode(SegmentType.Line, EditingType.Corner, pointX, pointY, double.NaN, double.NaN, double.NaN, double.NaN);
                        }
                        // In Curve mode the previous node is smoothed. A control point is computed
                        // from its neighbours, and its Control1 is shifted by the difference. The
                        // geometry bounds are then moved into sheet coordinates using the
                        // builder's shape bounds.
                        if (annotationMode == AnnotationMode.Curve && nodeCount >= 3)
                        {
                            WorksheetDrawing drawing = sheet.Drawing;
                            GrapeCity.Drawing.Rectangle shapeBounds = builder.ShapeBounds;
                            FreeFormNode node = builder.GetNode(pathIndex, lastIndex - 1);
                            GrapeCity.Drawing.Point? point = ((lastIndex - 2 < 0) ? null : new GrapeCity.Drawing.Point?(builder.GetNode(pathIndex, lastIndex - 2).Location));
                            GrapeCity.Drawing.Point?[] controlPoints = FreeFormBuilder.FindSmoothCurveControlPoint(point, node.Location, builder.GetNode(pathIndex, lastIndex).Location);
                            double width = controlPoints[0].Value.X - node.Control1.Value.X;
                            double height = controlPoints[0].Value.Y - node.Control1.Value.Y;
                            builder.AdjustNode(ref shape, pathIndex, lastIndex - 1, new GrapeCity.Drawing.Size(width, height), AdjustEditingShapeTypes.Control1, false, false);
                            geometryBounds = drawing.GetGeometryBounds(builder);
                            geometryBounds.Offset(shapeBounds.X, shapeBounds.Y);
                        }
                    }
                }
                // In right-to-left layout on a non-chart sheet, the shape is flipped before
                // conversion and flipped back after, so the builder works in unflipped
                // coordinates.
                bool rightToLeft = view.IsRightToLeftLayout();
                bool isChartSheet = ((ISheet)sheet).Type == WorksheetType.ChartSheet;
                if (rightToLeft && shape != null && shape.HorizontalFlip && !isChartSheet)
                {
                    sheet.Drawing.FlipShape(shape, true);
                }
                // ConvertToShape updates the shape, or creates one when shape is null. The result
                // is repainted.
                shape = builder.ConvertToShape(shape, displayFormulas, true, true);
                if (shape != null)
                {
                    InvalidateShape(view, sheet, shape);
                }
                if (rightToLeft && shape != null && !isChartSheet)
                {
                    sheet.Drawing.FlipShape(shape, true);
                }
                // A null result means the path cannot form a shape. Any existing shape is deleted,
                // and a new builder starts at the first node, moved back into sheet coordinates by
                // adding the bounds origin.
                if (shape == null)
                {
                    if (selectedShape != null)
                    {
                        GrapeCity.Drawing.Point startLocation = nodes[0].Location;
                        ((IShapeBase)selectedShape).Delete();
                        selectedShape = null;
                        freeFormBuilder = CreateFreeFormBuilder(sheet, startLocation.X + bounds.X, startLocation.Y + bounds.Y);
                    }
                }
                else
                {
                    if (geometryBounds.IsEmpty)
                    {
                        geometryBounds = GetObjectRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, shape, sheet, displayFormulas, true, zoom);
                    }
                    // If the shape's origin moved, for example because the path grew to the left
                    // or upward, the builder is rebuilt from the shape. That keeps later node
                    // coordinates relative to the new origin.
                    if (geometryBounds.Left != bounds.Left || geometryBounds.Top != bounds.Top)
                    {
                        freeFormBuilder = FreeFormBuilder.FromShape(shape, geometryBounds, false, true);
                    }
                    selectedShape = shape;
                }
            }
        }
        // The method returns true on every path, so a mouse move in free-form mode always counts
        // as handled.
        return true;
    }
}
