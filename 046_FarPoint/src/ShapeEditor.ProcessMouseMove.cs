/*
 * Handles a mouse move while shapes, a chart element, a connector end or a crop handle are being
 * dragged. It turns the pointer position into a pending move offset or resize ratio and redraws
 * the affected areas. Nothing happens until the pointer has travelled DefaultTolerance from
 * DragStartX/DragStartY; the first move past that point creates ActiveCommand, saves its undo
 * state and sets hasMoved, so later moves skip both steps. With resizeAnchor2 equal to None the
 * drag is a move that is clamped to the sheet or owning chart, and attached connectors are
 * rerouted; otherwise it is a resize whose offset is adjusted for rotation, size locks,
 * proportional corners and connector sites. Every path returns true.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

internal sealed partial class ShapeEditor
{
    /// <summary>
    /// Called on each pointer move of a drag; it reads and updates drag fields such as hasMoved,
    /// AnchorX/AnchorY, pendingSize, PendingOffset, ResizeRatio and ActiveCommand, so each call
    /// builds on the state left by the previous one.
    /// </summary>
    private bool ProcessMouseMove(
      FarPoint.Win.Spread.SpreadView view,
      int rowViewportIndex,
      int columnViewportIndex,
      Worksheet worksheet,
      MouseEventArgs e)
    {
      // A chart object dragged on a chart sheet is left alone: the call returns at once with no
      // cursor, command or redraw change.
      if (((ISheet) worksheet).Type == WorksheetType.ChartSheet && dragTarget is Shape chartSheetShape && chartSheetShape.Type == ShapeType.ChartObject)
        return true;
      bool displayFormulas = worksheet.View.DisplayFormulas;
      // scaleFactor starts as the view zoom; the move branch may replace it with the chart's own
      // height ratio.
      float scaleFactor = GetZoomScale(worksheet, view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true));
      int viewportLeft = GetViewportLeft(view, columnViewportIndex);
      int viewportTop = GetViewportTop(view, rowViewportIndex);
      int x = e.X;
      int y = e.Y;
      // localX/localY are relative to the viewport's top-left corner, while deltaX/deltaY are
      // measured from the drag start in control coordinates.
      int localX = x - viewportLeft;
      int localY = y - viewportTop;
      int deltaX = x - DragStartX;
      int deltaY = y - DragStartY;
      // In text-edit mode without FreeSize the drag is forced onto a square: the smaller axis
      // takes the larger magnitude with its own sign, e.g. deltaX 10 and deltaY -4 give deltaY -10
      // and y = DragStartY - 10. A zero delta has sign 0, so it stays 0.
      if (AllowsTextEdit && !SelectionRectangleAction.FreeSize)
      {
        int absDeltaX = Math.Abs(deltaX);
        int absDeltaY = Math.Abs(deltaY);
        if (absDeltaX > absDeltaY)
        {
          deltaY = Math.Sign(deltaY) * absDeltaX;
          y = deltaY + DragStartY;
        }
        else
        {
          deltaX = Math.Sign(deltaX) * absDeltaY;
          x = deltaX + DragStartX;
        }
      }
      // moved holds the value from before this call, so it is false on the first move past the
      // threshold; that pass creates the command and undo state, and hasMoved is set true at the
      // end.
      bool moved = hasMoved;
      bool rightToLeft = view.IsRightToLeftLayout();
      bool isChartSheet = ((ISheet) worksheet).Type == WorksheetType.ChartSheet;
      // Before the first real move, jitter below DefaultTolerance on both axes is ignored; once
      // hasMoved is set, every move is processed.
      if (moved || Math.Abs(deltaX) >= DefaultTolerance || Math.Abs(deltaY) >= DefaultTolerance)
      {
        view.HideToolTip(null, 0);
        WorksheetDrawing drawing = worksheet.Drawing;
        bool isCropping = drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop;
        bool allowsTextEdit = AllowsTextEdit;
        ResizeAnchor anchor = resizeAnchor2;
        // Text editing and cropping act on dragTarget alone; otherwise the shapes returned by
        // GetSelectedShapes take part.
        Shape[] shapes = allowsTextEdit | isCropping ? new Shape[1]
        {
          (Shape) dragTarget
        } : GetSelectedShapes(drawing.SelectedDrawingObjects, true);
        StartShapeEditing(drawing, shapes);
        // resizeAnchor2 None means the selection is being moved; any other anchor means a handle
        // is being dragged.
        if (anchor == ResizeAnchor.None)
        {
          // The move is clamped to the rectangle boundsX, boundsY, boundsWidth, boundsHeight,
          // which starts as the stored sheet extent and may be narrowed to a chart below.
          double boundsX = 0.0;
          double boundsY = 0.0;
          double boundsWidth = AnchorX;
          double boundsHeight = AnchorY;
          if (!moved)
          {
            // On the first move the sheet extent is measured: the viewport size on a chart sheet,
            // otherwise the distance from the sheet origin to the far corner of the last row and
            // column at the current zoom.
            int lastRow = worksheet.RowCount - 1;
            int lastColumn = worksheet.ColumnCount - 1;
            if (isChartSheet)
            {
              AnchorX = GetViewportWidth(view, columnViewportIndex);
              AnchorY = GetViewportHeight(view, rowViewportIndex);
            }
            else
            {
              AnchorPoint lastCell = new AnchorPoint(lastRow, (double) worksheet.LayoutManager.GetRowHeight(lastRow), lastColumn, (double) worksheet.LayoutManager.GetColumnWidth(lastColumn));
              ShapeResolver.GetAnchorDistance(drawing, in AnchorPoint.Origin, in lastCell, out AnchorX, out AnchorY, scaleFactor, false);
            }
            boundsWidth = AnchorX;
            boundsHeight = AnchorY;
            // Under formula display the stored width is doubled after the bounds for this call
            // have already been taken from it.
            if (displayFormulas)
              AnchorX *= 2.0;
            if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop)
            {
              Picture croppedPicture = (Picture) drawing.ShapeEditingData.Shape;
              // ProcessingState is 2 when the crop picture itself is dragged and 1 when another
              // crop part is; the resize branch reads 2 to choose which object to redraw.
              if (dragTarget == croppedPicture)
                drawing.ShapeEditingData.ProcessingState = 2;
              else
                drawing.ShapeEditingData.ProcessingState = 1;
              // The crop command receives the same CropStart/CropEnd pair twice; SaveUndoState
              // then records the state before anything changes.
              ActiveCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Crop(drawing.ShapeEditingData.TargetPicture, CropStart, CropEnd, CropStart, CropEnd, rightToLeft);
            }
            else
              ActiveCommand = new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand(shapes, 0.0, 0.0, false, false, 1.0);
            ActiveCommand.SaveUndoState();
          }
          bool hasTargetChart = false;
          Shape targetChart = null;
          // When the dragged shape sits in a chart, ResolveTargetShape returns that chart and the
          // move is confined to its rectangle, except for elements that hit-test as Ribbon.
          if (dragTarget is Shape movingShape)
          {
            targetChart = ResolveTargetShape(worksheet, movingShape);
            if (targetChart != null)
            {
              hasTargetChart = true;
              ChartHitTestResult hitTestResult = ChartHitTestResult.FromElement(movingShape);
              if (hitTestResult == null || hitTestResult.Type != ChartHitTestType.Ribbon)
              {
                Rectangle chartBounds = GetObjectRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), (GrapeCity.Drawing.IDrawingContext) null, targetChart, worksheet, displayFormulas, true, scaleFactor);
                // At a zoom other than 1 the scale is replaced by the ratio of the chart's scaled
                // to unscaled height, e.g. 300 over 200 gives 1.5, and the chart rectangle is
                // shrunk to whole pixels.
                if (scaleFactor != 1f)
                {
                  Rectangle unscaledBounds = GetObjectRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), (GrapeCity.Drawing.IDrawingContext) null, targetChart, worksheet, displayFormulas, true, 1.0);
                  scaleFactor = (float) (chartBounds.Height / unscaledBounds.Height);
                  ShrinkToWholePixels(ref chartBounds);
                }
                // On a worksheet the chart rectangle is cut to the sheet extent; on a chart sheet
                // the chart rectangle alone defines the bounds, from origin 0,0.
                if (!isChartSheet)
                {
                  chartBounds = Rectangle.Intersect(chartBounds, new Rectangle(boundsX, boundsY, boundsWidth, boundsHeight));
                  boundsX = chartBounds.X;
                  boundsY = chartBounds.Y;
                }
                else
                  boundsX = boundsY = 0.0;
                boundsWidth = chartBounds.Width;
                boundsHeight = chartBounds.Height;
              }
            }
          }
          // Outside the viewport's cells the drag shows the not-allowed cursor, ends any resize in
          // progress and returns before any offset is applied.
          bool inViewport = IsPointInCell(view, rowViewportIndex, columnViewportIndex, x, y);
          if (!inViewport)
          {
            spread.Cursor = CursorProvider.Instance.GetNotAllowedCursor(spread);
            if (resizeAnchor != ResizeAnchor.None)
            {
              resizeAnchor = ResizeAnchor.None;
              EndResize();
            }
            return true;
          }
          spread.Cursor = CursorProvider.Instance.GetMoveCursor(spread);
          float currentScale = GetZoomScale(worksheet, view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true));
          Rectangle objectBounds = GetShapeBounds(dragTarget, drawing, view, rowViewportIndex, columnViewportIndex, currentScale);
          // Subtracting the grab offset gives the object's new top-left corner, so the point that
          // was grabbed stays under the pointer.
          double newX = (double) localX - GrabOffsetX;
          double newY = (double) localY - GrabOffsetY;
          // CanMove pins locked axes to the current bounds: None pins both, Horizontal pins Y and
          // Vertical pins X, which makes that part of the offset zero.
          if (dragTarget is Shape constrainedShape)
          {
            switch (constrainedShape.CanMove)
            {
              case Moving.None:
                newX = objectBounds.X;
                newY = objectBounds.Y;
                break;
              case Moving.Horizontal:
                newY = objectBounds.Y;
                break;
              case Moving.Vertical:
                newX = objectBounds.X;
                break;
            }
          }
          // pendingSize is the offset from the current bounds; RefreshOverlay runs once with the
          // previous pendingSize and once with the new one. On a right-to-left worksheet the
          // horizontal offset is negated.
          if (newX - objectBounds.X != 0.0 || newY - objectBounds.Y != 0.0)
          {
            RefreshOverlay(view, worksheet, false, false);
            pendingSize = new Size(newX - objectBounds.X, newY - objectBounds.Y);
            if (view.IsRightToLeftLayout() && !isChartSheet)
              pendingSize.Width = -pendingSize.Width;
            RefreshOverlay(view, worksheet, false, false);
          }
          CurrentInteraction = ShapeInteraction.Moving;
          // The union of all dragged shapes, widened to whole pixels, is what gets clamped, so a
          // multi-shape move stops as soon as any one shape reaches an edge.
          Rectangle unionBounds = drawing.GetUnionRectangle(shapes, shapes.Length, displayFormulas, (double) currentScale, false);
          ExpandToWholePixels(ref unionBounds);
          // In right-to-left layout, when the first dragged shape has a parent, the union is
          // mirrored before clamping. Inside a chart the rightmost shape edge relative to the
          // chart is measured back from the chart's right side, e.g. chart X 100, width 400 and
          // rightmost edge 150 give X 350; otherwise the union's right edge is moved onto its
          // root's right edge.
          if (view.IsRightToLeftLayout() && shapes[0].Parent != null && !isChartSheet)
          {
            if (hasTargetChart)
            {
              Rectangle chartRectangle = GetObjectRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), (GrapeCity.Drawing.IDrawingContext) null, targetChart, worksheet, displayFormulas, true, scaleFactor);
              Rectangle shapeBounds = targetChart.CalculateRect((GrapeCity.Drawing.IDrawingContext) null, shapes[0], chartRectangle, (double) scaleFactor);
              shapeBounds.Offset(-chartRectangle.X, -chartRectangle.Y);
              double right = shapeBounds.Right;
              for (int index = 1; index < shapes.Length; ++index)
              {
                shapeBounds = targetChart.CalculateRect((GrapeCity.Drawing.IDrawingContext) null, shapes[index], chartRectangle, (double) scaleFactor);
                shapeBounds.Offset(-chartRectangle.X, -chartRectangle.Y);
                right = Math.Max(right, shapeBounds.Right);
              }
              unionBounds.X = chartRectangle.X + chartRectangle.Width - right;
            }
            else
            {
              Rectangle rootBounds = GetObjectRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), (GrapeCity.Drawing.IDrawingContext) null, shapes[0].Root, worksheet, displayFormulas, true, scaleFactor);
              unionBounds.X += rootBounds.Right - unionBounds.Right;
            }
          }
          // After the offset is applied, the union is pushed back inside the bounds: right and
          // bottom first, then left and top, so a union larger than the bounds ends up aligned to
          // the left/top edge.
          unionBounds.Offset(pendingSize.Width, pendingSize.Height);
          double originalX = unionBounds.X;
          double originalY = unionBounds.Y;
          if (unionBounds.Right > boundsX + boundsWidth)
            unionBounds.Offset(boundsX + boundsWidth - unionBounds.Right, 0.0);
          if (unionBounds.Bottom > boundsY + boundsHeight)
            unionBounds.Offset(0.0, boundsY + boundsHeight - unionBounds.Bottom);
          if (unionBounds.X < boundsX)
            unionBounds.Offset(boundsX - unionBounds.X, 0.0);
          if (unionBounds.Y < boundsY)
            unionBounds.Offset(0.0, boundsY - unionBounds.Y);
          // Any clamp shift is folded back into pendingSize, e.g. bounds width 500 and a union at
          // X 480 with width 40 shift by -20, so pendingSize.Width drops by 20.
          if (unionBounds.X != originalX)
            pendingSize.Width += unionBounds.X - originalX;
          if (unionBounds.Y != originalY)
            pendingSize.Height += unionBounds.Y - originalY;
          // Connectors attached to each dragged shape either join the selection or are rerouted to
          // follow the moving ends.
          for (int index1 = 0; index1 < shapes.Length; ++index1)
          {
            DrawingObject drawingObject = shapes[index1];
            if (drawingObject is Shape connectedShape)
            {
              IReadonlyArray<ConnectionShape> connectors = connectedShape.Connectors;
              for (int index2 = 0; index2 < connectors.Length; ++index2)
              {
                IShape connector = connectors[index2];
                Shape selectedTarget = drawing.FindTargetSelectedShape((Shape) connectors[index2]);
                IConnectorFormat connectorFormat = connector.ConnectorFormat;
                // A connector joined at both ends is selected when both end shapes and their
                // selected targets are selected but its own target is not, so it moves with them.
                if (connectorFormat.BeginConnected && connectorFormat.EndConnected)
                {
                  Shape beginShape = (Shape) connectorFormat.BeginConnectedShape;
                  Shape endShape = (Shape) connectorFormat.EndConnectedShape;
                  Shape beginTarget = drawing.FindTargetSelectedShape(beginShape);
                  Shape endTarget = drawing.FindTargetSelectedShape(endShape);
                  if (beginTarget.Selected && endTarget.Selected && beginShape.Selected && endShape.Selected && !selectedTarget.Selected)
                    drawing.SelectConnector((Shape) connectors[index2]);
                  // An unselected connector is rerouted: its old area is invalidated, the
                  // rectangles of the selected ends are shifted by the move offset (width doubled
                  // under formula display), AutoLayout recomputes the path, and the new area is
                  // invalidated.
                  if (!((Shape) connectors[index2]).Selected)
                  {
                    InvalidateShape(view, rowViewportIndex, columnViewportIndex, worksheet, connectors[index2], false, false);
                    double connectorScale = 1.0;
                    double widthFactor = displayFormulas ? 2.0 : 1.0;
                    Rectangle beginBounds = drawing.GetRectangle((GrapeCity.Drawing.IDrawingContext) null, (DrawingObject) beginShape, widthFactor, connectorScale, true);
                    Rectangle endBounds = drawing.GetRectangle((GrapeCity.Drawing.IDrawingContext) null, (DrawingObject) endShape, widthFactor, connectorScale, true);
                    Size moveOffset = MeasureMoveOffset(drawing, drawingObject, pendingSize, scaleFactor, false);
                    if (displayFormulas)
                      moveOffset.Width *= 2.0;
                    if (beginShape.Selected)
                      beginBounds.Offset(moveOffset.Width, moveOffset.Height);
                    if (endShape.Selected)
                      endBounds.Offset(moveOffset.Width, moveOffset.Height);
                    connectors[index2].AutoLayout(beginBounds, endBounds, true, !hasTargetChart, displayFormulas, true, (GrapeCity.Spreadsheet.IWorksheet) null);
                    InvalidateShape(view, rowViewportIndex, columnViewportIndex, worksheet, connectors[index2], false, false);
                  }
                }
                else if (!selectedTarget.Selected)
                  drawing.SelectConnector((Shape) connectors[index2]);
              }
            }
          }
          // While cropping, the crop preview is refreshed, passing whether Ctrl is held.
          if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop)
            ApplyResizePreview(System.Windows.Forms.Control.ModifierKeys.HasFlag(Keys.Control), scaleFactor);
        }
        else
        {
          // Resize branch. The cached painting layout is cleared on the drawing that owns
          // dragTarget when it differs from the worksheet's, otherwise on the worksheet's drawing.
          Shape resizedShape = dragTarget as Shape;
          if (drawing != dragTarget.WorksheetDrawing && dragTarget.WorksheetDrawing != null)
            dragTarget.WorksheetDrawing.ClearCachePaintingLayout(dragTarget, false, true, false);
          else
            drawing.ClearCachePaintingLayout(dragTarget, false, true, false);
          // The first move creates the command and saves undo state: a crop command while
          // cropping, else a resize command when the shape belongs to a drawing; otherwise no new
          // command is made.
          if (!moved)
          {
            if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop)
            {
              Picture croppedPicture = (Picture) drawing.ShapeEditingData.Shape;
              if (dragTarget == croppedPicture)
              {
                drawing.ShapeEditingData.ProcessingState = 2;
              }
              else
              {
                drawing.ShapeEditingData.ProcessingState = 1;
              }
              ActiveCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Crop(drawing.ShapeEditingData.TargetPicture, CropStart, CropEnd, CropStart, CropEnd, rightToLeft);
              ActiveCommand.SaveUndoState();
            }
            else if (resizedShape != null && resizedShape.WorksheetDrawing != null)
            {
              ActiveCommand = new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand(resizedShape, shapes, ResizeAnchor.None, 0.0, 0.0, false, false, false, 1.0);
              ActiveCommand.SaveUndoState();
            }
          }
          CurrentInteraction = ShapeInteraction.Resizing;
          // For a connector end, HitTestConnectionSite may adjust localX/localY, and the viewports
          // are invalidated with the PendingOffset left by the previous move.
          bool isConnector = resizedShape != null && resizedShape.Connector;
          if (isConnector)
            HitTestConnectionSite(view, rowViewportIndex, columnViewportIndex, worksheet, x, y, scaleFactor, ref localX, ref localY);
          if (isConnector)
            InvalidateAllViewports(dragTarget, view, worksheet, PendingOffset);
          // On later moves ResizeSelectedShapes runs with the previous ResizeRatio before it is
          // recomputed, and again with the new ratio near the end.
          if (moved)
            ResizeSelectedShapes(view, worksheet, ResizeRatio, true);
          Keys modifierKeys = System.Windows.Forms.Control.ModifierKeys;
          // Proportional sizing comes from Shift or, for a chart object, from the SpreadChart's
          // SizeProportional setting. resizedShape is dereferenced here, so this branch requires
          // dragTarget to be a Shape.
          bool keepProportion = modifierKeys.HasFlag(Keys.Shift);
          if (!keepProportion && resizedShape.Type == ShapeType.ChartObject)
          {
            FarPoint.Win.Spread.Chart.SpreadChart spreadChart = ((ChartObject) ((GraphicFrame) resizedShape).GraphicObject).AssociatedObject as FarPoint.Win.Spread.Chart.SpreadChart;
            if (spreadChart != null)
              keepProportion = spreadChart.SizeProportional;
          }
          double offsetX = 0.0;
          double offsetY = 0.0;
          // Off the cells (negative row or column) the offset is the raw pixel delta. Over a cell
          // it is the distance between the start and current cells plus the change in their
          // in-cell offsets, e.g. 64 between cells with offsets 5 then 12 gives 71; formula
          // display doubles the zoom passed to GetDistance and right-to-left worksheets negate X.
          AnchorPoint currentAnchor = view.GetChartAnchor(x, y, 1.0, 1.0, modifierKeys.HasFlag(Keys.Alt));
          if (currentAnchor.Row < 0 || currentAnchor.Column < 0)
          {
            offsetX = x - DragStartX;
            offsetY = y - DragStartY;
          }
          else
          {
            endAnchor = currentAnchor;
            AnchorPoint beginAnchor = startAnchor;
            beginAnchor.RowOffset = 0.0;
            beginAnchor.ColumnOffset = 0.0;
            currentAnchor.RowOffset = 0.0;
            currentAnchor.ColumnOffset = 0.0;
            double zoom = displayFormulas ? (double) scaleFactor * 2.0 : (double) scaleFactor;
            drawing.GetDistance(ref beginAnchor, ref currentAnchor, out offsetX, out offsetY, zoom, (double) scaleFactor);
            offsetX += endAnchor.ColumnOffset - startAnchor.ColumnOffset;
            offsetY += endAnchor.RowOffset - startAnchor.RowOffset;
            if (view.IsRightToLeftLayout() && !isChartSheet)
              offsetX = -offsetX;
          }
          Rectangle shapeBounds = GetObjectRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), (GrapeCity.Drawing.IDrawingContext) null, dragTarget, worksheet, displayFormulas, true, scaleFactor);
          // center is the middle of the shape's current rectangle; the connector code below turns
          // points around it.
          Point center = new Point(shapeBounds.X + shapeBounds.Width / 2.0, shapeBounds.Y + shapeBounds.Height / 2.0);
          PendingOffset = new Size(offsetX, offsetY);
          // For a shape that can rotate and has a rotation, or while cropping, the offset is
          // turned by the negative rotation so it is expressed along the shape's own axes.
          if (resizedShape != null && (resizedShape.CanRotate || drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop))
          {
            double rotation = resizedShape.Rotation;
            if (rotation != 0.0)
            {
              Point origin = default(Point);
              Point rotatedOffset = new Point(offsetX, offsetY);
              RotatePoint(-rotation, ref rotatedOffset, ref origin);
              PendingOffset.Width = rotatedOffset.X;
              PendingOffset.Height = rotatedOffset.Y;
            }
          }
          // An axis the shape cannot size on gets a zero offset.
          if (resizedShape != null && (resizedShape.CanSize & SizeAdjustmentDirection.Horizontal) == 0)
            PendingOffset.Width = 0.0;
          if (resizedShape != null && (resizedShape.CanSize & SizeAdjustmentDirection.Vertical) == 0)
            PendingOffset.Height = 0.0;
          // A zero width or height is treated as 1 so the ratio never divides by zero; e.g. an
          // offset of 50 on a width of 200 gives a ratio of 0.25.
          if (shapeBounds.Width == 0.0)
            shapeBounds.Width = 1.0;
          if (shapeBounds.Height == 0.0)
            shapeBounds.Height = 1.0;
          ResizeRatio = new Size(PendingOffset.Width / shapeBounds.Width, PendingOffset.Height / shapeBounds.Height);
          // Proportional resizing applies only to the four corner anchors: GetReSizeRatio adjusts
          // the ratio, and the offset is rebuilt from it.
          if (keepProportion && (resizeAnchor2 == ResizeAnchor.TopRight || resizeAnchor2 == ResizeAnchor.BottomRight || resizeAnchor2 == ResizeAnchor.TopLeft || resizeAnchor2 == ResizeAnchor.BottomLeft))
          {
            ResizeRatio = drawing.GetReSizeRatio(dragTarget, resizeAnchor2, ref ResizeRatio, true);
            PendingOffset.Width = ResizeRatio.Width * shapeBounds.Width;
            PendingOffset.Height = ResizeRatio.Height * shapeBounds.Height;
          }
          // parentChart is the chart holding the shape; in text-edit mode on a chart sheet it is
          // the sheet's first shape.
          Shape parentChart = resizedShape.FindChartShape(false);
          if (allowsTextEdit & isChartSheet)
            parentChart = drawing.GetShape(0);
          // Connector end drag: the dragged end is first disconnected, then either snapped to
          // ConnectionSite on ConnectionTarget or moved freely with the pointer.
          if (isConnector)
          {
            bool connected = false;
            ConnectionShape connectionShape = (ConnectionShape) resizedShape;
            if (connectorDirection == ConnectorDirection.Begin && connectionShape.IsBeginConnected())
              connectionShape.BeginDisconnect();
            else if (connectorDirection == ConnectorDirection.End && connectionShape.IsEndConnected())
              connectionShape.EndDisconnect();
            bool connectorOnChartSheet = ((ISheet) worksheet).Type == WorksheetType.ChartSheet;
            if (ConnectionSite >= 0 && ConnectionTarget != null)
            {
              // On a right-to-left worksheet the site location is read with the target flipped and
              // then flipped back, and the other end is a 1×1 rectangle at the stored point; after
              // AutoLayout the connector is flipped and any rotation is undone by rotating by 360
              // minus it.
              if (rightToLeft && !connectorOnChartSheet)
              {
                Rectangle beginBounds;
                Rectangle endBounds;
                Point beginPoint;
                Point endPoint;
                if (connectorDirection == ConnectorDirection.Begin)
                {
                  ((ConnectionShape) dragTarget).BeginConnect(ConnectionTarget, ConnectionSite, false, false);
                  beginBounds = GetObjectRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), (GrapeCity.Drawing.IDrawingContext) null, ConnectionTarget, worksheet, displayFormulas, true, 1.0);
                  drawing.FlipShape(ConnectionTarget, true);
                  beginPoint = ConnectionTarget.GetConnectionSiteLocation(ConnectionSite, beginBounds, true);
                  drawing.FlipShape(ConnectionTarget, true);
                  endPoint = EndPoint;
                  endBounds = new Rectangle(endPoint, new Size(1.0, 1.0));
                }
                else
                {
                  ((ConnectionShape) dragTarget).EndConnect(ConnectionTarget, ConnectionSite, false, false);
                  endBounds = GetObjectRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), (GrapeCity.Drawing.IDrawingContext) null, ConnectionTarget, worksheet, displayFormulas, true, 1.0);
                  beginPoint = StartPoint;
                  drawing.FlipShape(ConnectionTarget, true);
                  endPoint = ConnectionTarget.GetConnectionSiteLocation(ConnectionSite, endBounds, true);
                  drawing.FlipShape(ConnectionTarget, true);
                  beginBounds = new Rectangle(beginPoint, new Size(1.0, 1.0));
                }
                connectionShape.AutoLayout(beginBounds, endBounds, beginPoint, endPoint, true, false, displayFormulas, true, (GrapeCity.Spreadsheet.IWorksheet) worksheet);
                drawing.FlipShape((Shape) connectionShape, true);
                if (((Shape) connectionShape).Rotation != 0.0)
                  drawing.RotateShape((Shape) connectionShape, 360.0 - ((Shape) connectionShape).Rotation);
                connected = true;
              }
              else if (connectorDirection == ConnectorDirection.Begin)
              {
                ((ConnectionShape) dragTarget).BeginConnect(ConnectionTarget, ConnectionSite, true, false);
                connected = true;
              }
              else if (connectorDirection == ConnectorDirection.End)
              {
                ((ConnectionShape) dragTarget).EndConnect(ConnectionTarget, ConnectionSite, true, false);
                connected = true;
              }
            }
            // Free end: outside a chart the right-to-left negation is undone, and the offset is
            // converted to unscaled units, divided by the zoom on a worksheet or passed through
            // MeasureMoveOffset on a chart sheet.
            if (!connected)
            {
              if (view.IsRightToLeftLayout() && parentChart == null)
                offsetX = -offsetX;
              PendingOffset = !isChartSheet ? new Size(offsetX / scaleFactor, offsetY / scaleFactor) : MeasureMoveOffset(drawing, connectionShape, new Size(offsetX, offsetY), scaleFactor, false);
              Point start = StartPoint;
              // The start and the new end are turned into the connector's unrotated frame around
              // center so CanSize locks act along its own axes; the resulting delta is turned back
              // by initialRotation around 0,0.
              RotatePoint(-initialRotation, ref start, ref center);
              Point end = new Point(StartPoint.X + PendingOffset.Width, StartPoint.Y + PendingOffset.Height);
              RotatePoint(-initialRotation, ref end, ref center);
              if ((resizedShape.CanSize & SizeAdjustmentDirection.Horizontal) == 0)
                end.X = start.X;
              if ((resizedShape.CanSize & SizeAdjustmentDirection.Vertical) == 0)
                end.Y = start.Y;
              Point delta = new Point(end.X - start.X, end.Y - start.Y);
              Point deltaOrigin = default(Point);
              RotatePoint(initialRotation, ref delta, ref deltaOrigin);
              PendingOffset = new Size(delta.X, delta.Y);
              if (isChartSheet)
                shapeBounds = drawing.GetRectangle((GrapeCity.Drawing.IDrawingContext) null, (DrawingObject) connectionShape, 1.0, 1.0, true);
              else
                shapeBounds = GetObjectRectangle(view, view.GetViewportWidth(columnViewportIndex, true), view.GetViewportHeight(rowViewportIndex, true), (GrapeCity.Drawing.IDrawingContext) null, dragTarget, worksheet, displayFormulas, true, scaleFactor);
              // This is the same zero-size guard as above, applied before the ratio is recomputed
              // from the connector's rectangle.
              if (shapeBounds.Width == 0.0)
                shapeBounds.Width = 1.0;
              if (shapeBounds.Height == 0.0)
                shapeBounds.Height = 1.0;
              ResizeRatio = new Size(PendingOffset.Width / shapeBounds.Width, PendingOffset.Height / shapeBounds.Height);
              // end is turned back to screen orientation and given to the dragged end; in
              // right-to-left layout outside a chart the X values of the two ends are swapped
              // before AutoLayout.
              RotatePoint(initialRotation, ref end, ref center);
              Point beginLocation = connectorDirection == ConnectorDirection.Begin ? end : EndPoint;
              Point endLocation = connectorDirection == ConnectorDirection.End ? end : EndPoint;
              if (view.IsRightToLeftLayout() && parentChart == null)
              {
                double swapX = beginLocation.X;
                beginLocation.X = endLocation.X;
                endLocation.X = swapX;
              }
              connectionShape.AutoLayout(beginLocation, endLocation, false, displayFormulas, (GrapeCity.Spreadsheet.IWorksheet) worksheet);
            }
            InvalidateAllViewports(dragTarget, view, worksheet, PendingOffset);
          }
          // Only unrotated, non-connector shapes inside a chart are kept within it, and only
          // outside text editing; FitShapeInsideChart may change ResizeRatio through the ref.
          if (parentChart != null && !isConnector && !allowsTextEdit && resizedShape.Rotation % 360.0 == 0.0)
          {
            bool controlPressed = modifierKeys.HasFlag(Keys.Control);
            drawing.FitShapeInsideChart(parentChart, resizedShape, resizedShape, controlPressed, anchor, ref ResizeRatio);
          }
          // Connectors attached to the resized shapes are laid out again with the final ratio.
          if (shapes != null)
            AutoLayoutConnectors(view, rowViewportIndex, columnViewportIndex, worksheet, shapes, dragTarget, resizeAnchor2, ResizeRatio, PreserveAspect);
          if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop)
            ApplyResizePreview(modifierKeys.HasFlag(Keys.Control), scaleFactor);
          // On the first move while cropping, the source image is redrawn when the picture itself
          // was dragged (state 2); otherwise the crop shape is redrawn.
          if (moved)
            ResizeSelectedShapes(view, worksheet, ResizeRatio, true);
          else if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop)
          {
            bool adjustDone = drawing.ShapeEditingData.ProcessingState == 2;
            Shape source = adjustDone ? drawing.ShapeEditingData.SourceImage : drawing.ShapeEditingData.Shape;
            InvalidateObject(view, worksheet, source);
          }
        }
        // This runs for both branches, after the move or resize has been applied.
        UpdateResizeAnchor(view, rowViewportIndex, columnViewportIndex, e);
        // On the first move only, the cropped parts are invalidated, or else the selected target
        // shape and, when it is a child, its root.
        if (!moved)
        {
          if (isCropping)
          {
            InvalidateShape(view, rowViewportIndex, columnViewportIndex, worksheet, drawing.ShapeEditingData.SourceImage, false, true);
            InvalidateShape(view, rowViewportIndex, columnViewportIndex, worksheet, drawing.ShapeEditingData.Shape, false, true);
            InvalidateShape(view, rowViewportIndex, columnViewportIndex, worksheet, ((Shape) drawing.ShapeEditingData.TargetPicture).Root, false, true);
          }
          else if (shapes[0].Parent != null)
          {
            Shape targetShape = drawing.FindTargetSelectedShape(shapes[0]);
            InvalidateObject(view, worksheet, targetShape);
            if (targetShape.Root != targetShape)
              InvalidateShape(view, rowViewportIndex, columnViewportIndex, worksheet, targetShape.Root, false, false);
          }
        }
        // Later calls skip the tolerance check and the command setup.
        hasMoved = true;
      }
      return true;
    }
}
