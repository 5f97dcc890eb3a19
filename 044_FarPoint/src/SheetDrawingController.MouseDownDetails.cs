/*
 * Decides whether a mouse press on a worksheet or chart sheet starts a drawing-object interaction,
 * and returns true when it consumes the press. Checks run in a fixed order, and the first one that
 * matches returns. The order is: refuse presses while the view is busy, close any open text or
 * formula edit, try freeform node editing, then an adjustment handle, then rectangle creation or
 * resizing, then the two FindObjectAt hits (rotation and drag), and finally a worksheet hit test
 * that selects shapes or chart elements and begins a drag. Each branch leaves its results in
 * controller fields such as editMode, editingObject, _dragStartX/_dragStartY, _startAnchor and
 * isCropping, and may also set mouse capture and the cursor.
 */
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using RectangleF = GrapeCity.Drawing.Rectangle;
using Point = GrapeCity.Drawing.Point;
using Size = GrapeCity.Drawing.Size;

internal sealed partial class SheetDrawingController
{
    /// <summary>
    /// A true result means the drawing code handled the press; false means nothing here claimed it.
    /// Row and column choose the pane for the viewport size and offset queries. e.X and e.Y are
    /// control coordinates.
    /// </summary>
    public bool HandleMouseDown2(FarPoint.Win.Spread.SpreadView owner, int row, int column, Worksheet ws, MouseEventArgs e)
    {
        // Any of these busy states makes the method return false before it touches any controller
        // field.
        if (!owner.HasNoPinnedRegions() ||
            owner.IsWorkingState(false) ||
            owner.IsModelessFormShowing ||
            (owner.EditingSheetView != null && owner.EditingSheetView != owner.GetSheetView()))
        {
            return false;
        }

        // In edit mode, a press on a worksheet other than the one being edited is left to the
        // caller.
        if (owner.EditMode && owner.EditingSheetView != null && owner.EditingSheetView.Worksheet != ws)
        {
            return false;
        }

        // The viewport size and zoom are computed once here. They are reused by the freeform hit
        // tests, the drawing rectangles and the chart-sheet coordinate math below.
        int viewportWidth = owner.GetViewportWidth(column, true);
        int viewportHeight = owner.GetViewportHeight(row, true);
        float realZoomFactor = GetDisplayWidth(ws, owner, viewportWidth, viewportHeight);
        bool displayFormulas = ws.View.DisplayFormulas;

        // Every press that reaches this point resets _pendingAction to None2, so a pending action
        // affects only one press. While one is pending, any press other than a pure right-button
        // press is swallowed by returning true.
        AdjustState button = _pendingAction;
        _pendingAction = AdjustState.None2;
        if (button != AdjustState.None2 && e.Button != MouseButtons.Right)
        {
            return true;
        }

        // When an edit is open, the worksheet hit test runs before the edit is ended, because its
        // Target decides whether a formula edit may end here.
        bool isEditing = IsDirty || IsFormulaEditing;
        HitTestInfo hitTestInfo;
        if (isEditing)
        {
            hitTestInfo = HitTestWorksheet(owner, row, column, ws, e.X, e.Y);
            if (IsDirty)
            {
                EndTextEdit(owner, false);
            }
            else if (!owner.FormulaTextBox.IsActive || hitTestInfo.Target != null && (owner.EditingSheetView == null || owner.EditingSheetView.Worksheet == ws))
            {
                // The formula edit ends when the formula box is not active, or when the press hit
                // a drawing target while no other sheet holds the edit.
                EndFormulaEdit(owner, false);
            }
            else
            {
                // With the formula box active, a press on another sheet or on empty space returns
                // false and leaves the formula edit open. Only a press on a drawing object ends
                // it.
                if (owner.EditingSheetView != null && owner.EditingSheetView.Worksheet != ws || FindObjectAt(ws, owner, row, column, e.X, e.Y, false) == null)
                {
                    return false;
                }
                EndFormulaEdit(owner, false);
            }
        }
        else
        {
            // With no edit open, the hit test is deferred. The default value leaves Target null
            // until the fallback near the end fills it in.
            hitTestInfo = default;
        }

        // In child-query mode every press is swallowed, except in Reserved7, which is passed on to
        // HandleMouseDown further down.
        if (CanQueryChildren && this.editMode != TrackingMode.Reserved7)
        {
            return true;
        }

        ClearStaleReferences(owner, ws);
        WorksheetDrawing wsDrawing = ws.Drawing;

        // The anchor row and column record the pane this press landed in.
        this.AnchorRow = row;
        this.AnchorColumn = column;
        ShapeEditingData shapeEditingData = wsDrawing.ShapeEditingData;
        // isEditingPicture marks picture crop editing. Several later branches then accept only the
        // edited picture or its source image, and cancel cropping for anything else.
        bool isEditingPicture = shapeEditingData != null && shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Picture;
        // When CanHitTest is set, a press off the current selection finishes the rectangle
        // selection and is consumed. A press on it clears InsideContainer so the container checks
        // below can set it again.
        bool flag2 = CanHitTest && IsPointOnSelection(owner, row, column, e.X, e.Y);
        if (flag2)
        {
            rectangleSelectAction.InsideContainer = false;
        }
        if (!flag2)
        {
            if (CanHitTest)
            {
                FinishRectangleSelection(true);
                return true;
            }
            // Resetting chartTargetIndex to -1 keeps a stale connection site from reaching
            // BeginConnect, which requires an index of zero or more.
            chartTargetIndex = -1;
        }
        if (editMode == TrackingMode.Reserved7)
        {
            return HandleMouseDown(owner, row, column, ws, e);
        }
        // Once set, copyOnDrag stays set across presses that include the right button, and a press
        // without the right button clears it. It is only turned on in Mode0, outside picture
        // editing, for a right press while the left button is not held.
        if (copyOnDrag)
        {
            if ((e.Button & MouseButtons.Right) == MouseButtons.None)
            {
                copyOnDrag = false;
            }
        }
        else
        {
            copyOnDrag = editMode == TrackingMode.Mode0 && !isEditingPicture && ((e.Button & MouseButtons.Right) != MouseButtons.None) && (Control.MouseButtons & MouseButtons.Left) == MouseButtons.None;
        }
        // The modifiers are read once. flag3 (Shift or Ctrl) later sets isCropping in several
        // branches.
        Keys modifierKeys = Control.ModifierKeys;
        bool flag3 = (modifierKeys & (Keys.Shift | Keys.Control)) != Keys.None;
        // The press is made relative to the pane's top-left cell. For example, e.X=350 with a
        // column left of 50 gives mouseX=300. In right-to-left layout with an 800-pixel viewport
        // it is mirrored to 500. Chart sheets are never mirrored.
        int left = GetColumnLeft(owner, column);
        int top = GetRowTop(owner, row);
        double mouseX = e.X - left;
        double mouseY = e.Y - top;
        bool isChartSheet = ((ISheet)ws).Type == WorksheetType.Chart;
        if (owner.IsRightToLeft() && !isChartSheet)
        {
            mouseX = viewportWidth - mouseX;
        }
        // editingShape stays null unless nodes are being edited. The FindObjectAt branches ignore
        // a hit on this shape, so the node-edited shape is not picked up again as a rotate or drag
        // target.
        Shape editingShape = null;

        if (shapeEditingData != null && shapeEditingData.IsEditingShapeNodes)
        {
            editingShape = wsDrawing.ShapeEditingData.Shape;
            // Node editing inside a chart first hides that chart's tooltip. The cast chain expects
            // the chart shape to be a GraphicFrame that holds a ChartObject, and the
            // null-conditional call skips the tooltip when AssociatedObject is null.
            Shape parentShape = editingShape.FindChartShape(false);

            if (parentShape != null)
            {
                ((SpreadChart)((ChartObject)((GraphicFrame)parentShape).GraphicObject).AssociatedObject)?.HideTooltip();
            }

            // For connectors, editingShape is read again from ShapeEditingData after each undoable
            // node command, so the code that follows works on the shape the editing data now
            // holds.
            bool isConnectionShape = editingShape is ConnectionShape;
            if (editingShape.Visible)
            {
                // The builder is built at the current zoom. It resolves nodes by path and node
                // index, finds neighbour nodes, and is cloned to simulate right-to-left changes.
                FreeFormBuilder freeFormBuilder = CreateFreeFormBuilder(wsDrawing.Worksheet, editingShape, owner, row, column, realZoomFactor);
                FreeFormNode? nullable;
                Point? nodeHit, segmentHit;
                int pathIndex;
                // A non-null result is the node under the pointer. nodeHit and segmentHit tell
                // whether a node itself or a segment was hit. When both are null, the hit is
                // treated as a move point.
                nullable = HitTestFreeFormNode(owner, wsDrawing, row, column, editingShape, displayFormulas, realZoomFactor, mouseX, mouseY, out nodeHit, out segmentHit, out pathIndex);
                if (nullable.HasValue)
                {
                    // The old node selection is repainted before it can change, so its highlight
                    // does not linger.
                    if (wsDrawing.ShapeEditingData.SelectedNodeIndex >= 0)
                    {
                        InvalidateFreeFormObject(owner, row, column, ws, editingShape, null);
                    }
                    bool removed = false;
                    int num = wsDrawing.ShapeEditingData.SelectedNodeIndex, num2 = wsDrawing.ShapeEditingData.SelectedPathIndex;
                    // Ctrl on a move point (neither a node nor a segment) tries to remove that
                    // point, and only does so when UIHelper reports it as removable.
                    if ((modifierKeys & Keys.Control) != 0)
                    {
                        if (!nodeHit.HasValue && !segmentHit.HasValue)
                        {
                            spreadControl.Cursor = SpreadResources.CursorFactory.GetRemovePointCursor(this.spreadControl);
                            InvalidateObject(owner, ws, editingShape);
                            removed = UIHelper.IsShapePointsRemovable(editingShape, nullable.Value);

                            if (removed)
                            {
                                // num and num2 hold the previously selected node and path. That
                                // node is repainted before the removal changes the shape.
                                if (num >= 0)
                                {
                                    FreeFormNode node3 = freeFormBuilder.GetNode(num2, num);

                                    InvalidateFreeFormObject(owner, row, column, ws, editingShape, node3);
                                }
                                FreeFormNode node4 = nullable.Value;

                                // referenceSize stays empty except in right-to-left layout. There,
                                // the removal is first run on a cloned builder so the command
                                // receives the resulting freeform size.
                                Size referenceSize = new Size();
                                freeFormBuilder.GetIndexes(node4, out var num3, out var num4);
                                if (owner.IsRightToLeft())
                                {
                                    FreeFormBuilder freeFormBuilder2 = freeFormBuilder.Clone();
                                    freeFormBuilder2.RemoveNode(ref editingShape, num3, num4, false, false);
                                    referenceSize = CalculateFreeFormSize(editingShape, wsDrawing, freeFormBuilder2, displayFormulas);
                                }
                                ShapeActionsCommand command = new ShapeActionsCommand(editingShape, num3, num4, referenceSize);
                                // The removal goes through the undo manager so it can be undone as
                                // a single step.
                                owner.UndoManager.Execute(command);

                                if (isConnectionShape)
                                {
                                    editingShape = wsDrawing.ShapeEditingData.Shape;
                                }
                            }
                        }
                    }
                    // Without a removal, the press starts a node move. Reserved6 tracking is set,
                    // and PendingRow and PendingColumn hold the hit node's path and node indexes.
                    if (!removed)
                    {
                        spreadControl.Cursor = SpreadResources.CursorFactory.GetMovePointCursor(this.spreadControl);
                        this.editMode = TrackingMode.Reserved6;
                        freeFormBuilder.GetIndexes(nullable.Value, out var num3, out var num4);
                        this.PendingRow = num3;
                        this.PendingColumn = num4;
                        // If a different node was selected before, it is repainted to drop its
                        // highlight.
                        if (num3 != wsDrawing.ShapeEditingData.SelectedPathIndex || num4 != wsDrawing.ShapeEditingData.SelectedNodeIndex)
                        {
                            if (wsDrawing.ShapeEditingData.SelectedNodeIndex >= 0)
                            {
                                FreeFormNode node = freeFormBuilder.GetNode(wsDrawing.ShapeEditingData.SelectedPathIndex, wsDrawing.ShapeEditingData.SelectedNodeIndex);
                                InvalidateFreeFormObject(owner, row, column, ws, editingShape, node);
                            }
                        }
                        // The selection moves to the hit node only when its path index is zero or
                        // more.
                        if (num3 >= 0)
                        {
                            wsDrawing.ShapeEditingData.SelectedPathIndex = num3;
                            wsDrawing.ShapeEditingData.SelectedNodeIndex = num4;
                        }
                        // The indexes of the neighbour nodes go into PendingRowEnd (previous) and
                        // PendingColumnEnd (next), or -1 when there is no neighbour. The
                        // neighbour's path index, num5, is thrown away.
                        FreeFormNode? previousNode = freeFormBuilder.GetNeighborNode(nullable.Value, true);

                        FreeFormNode? nextNode = freeFormBuilder.GetNeighborNode(nullable.Value, false);

                        if (previousNode.HasValue)
                        {
                            freeFormBuilder.GetIndexes(previousNode.Value, out var num5, out PendingRowEnd);
                        }
                        else
                        {
                            PendingRowEnd = -1;
                        }
                        if (nextNode.HasValue)
                        {
                            freeFormBuilder.GetIndexes(nextNode.Value, out var num5, out PendingColumnEnd);
                        }
                        else
                        {
                            PendingColumnEnd = -1;
                        }
                        if (nodeHit.HasValue)
                        {
                            adjustEditingType = AdjustEditingShapeTypes.Node;
                        }
                        else if (segmentHit.HasValue)
                        {
                            adjustEditingType = AdjustEditingShapeTypes.Line;
                        }
                        else
                        {
                            adjustEditingType = AdjustEditingShapeTypes.MovePoint;
                        }
                        // Only one modifier flag is added, with priority Shift, then Ctrl, then
                        // Alt, and only for node or segment hits. For example, Shift+Ctrl on a
                        // node gives Node|Nudge, while a move point gets no modifier flag.
                        if (adjustEditingType != AdjustEditingShapeTypes.MovePoint)
                        {
                            if ((modifierKeys & Keys.Shift) != 0)
                            {
                                adjustEditingType |= AdjustEditingShapeTypes.Nudge;
                            }
                            else if ((modifierKeys & Keys.Control) != 0)
                            {
                                adjustEditingType |= AdjustEditingShapeTypes.Fine;
                            }
                            else if ((modifierKeys & Keys.Alt) != 0)
                            {
                                adjustEditingType |= AdjustEditingShapeTypes.Free;
                            }
                        }

                        editingObject = editingShape;
                    }
                    else
                    {
                        // After a removal, tracking returns to Mode0 and the node selection goes
                        // back to -1/-1. This leaves no pending state pointing at the removed
                        // node.
                        this.editMode = TrackingMode.Mode0;
                        this.PendingRow = -1;
                        this.PendingColumn = -1;
                        this.PendingColumnEnd = -1;
                        this.PendingColumnEnd = -1;
                        PendingFreeFormNode = null;
                        shapeSize = Size.Empty;
                        editingObject = null;
                        wsDrawing.ShapeEditingData.SelectedPathIndex = -1;
                        wsDrawing.ShapeEditingData.SelectedNodeIndex = -1;
                    }
                    // The shape is repainted on the workbook's active sheet, and the drag start is
                    // recorded in control coordinates.
                    InvalidateObject(owner, ((Workbook)spreadControl.Workbook).ActiveSheet, editingShape);
                    _dragStartX = e.X;
                    _dragStartY = e.Y;
                    // AdjustRangeBounds receives copies of column and row, so the parameters keep
                    // their original pane indexes.
                    int num6 = column, num7 = row;
                    owner.AdjustRangeBounds(ref num6, ref _dragStartX, ref num7, ref _dragStartY);
                    // On a chart sheet, the start anchor uses row and column 0 with pixel offsets
                    // that include the header sizes. On a worksheet, it is resolved to a cell
                    // anchor at zoom 1.
                    if (((ISheet)ws).Type == WorksheetType.Chart)
                    {
                        owner.GetViewportOffsets(row, column, out var allRowsHeaderWidth, out var allColHeaderHeight);
                        _startAnchor = new AnchorPoint(0, _dragStartY + allColHeaderHeight, 0, _dragStartX + allRowsHeaderWidth);
                    }
                    else
                    {
                        _startAnchor = owner.GetAnchorPoint(_dragStartX, _dragStartY, 1, 1, false);
                    }
                    return true;
                }

                // A press that hits no node clears any node selection before testing for a point
                // insertion.
                if (wsDrawing.ShapeEditingData.SelectedNodeIndex >= 0)
                {
                    InvalidateFreeFormObject(owner, row, column, ws, editingShape, null);
                    wsDrawing.ShapeEditingData.SelectedPathIndex = -1;
                    wsDrawing.ShapeEditingData.SelectedNodeIndex = -1;
                }

                Point? addingPoint;
                // HitTestFreeFormPoint looks for an insertion spot on the segment between nodes
                // num9 and num10 of path num8.
                addingPoint = HitTestFreeFormPoint(owner, wsDrawing, row, column, editingShape, displayFormulas, realZoomFactor, mouseX, mouseY, out var num8, out var num9, out var num10);
                if (addingPoint.HasValue)
                {
                    // With Ctrl the point is inserted at once through an undoable command. Without
                    // Ctrl the new node stays pending and is tracked as CreatingNode.
                    bool flag8 = (modifierKeys & Keys.Control) != 0;
                    FreeFormNode freeFormNode = freeFormBuilder.GetNode(num8, num9);
                    FreeFormNode freeFormNode2 = freeFormBuilder.GetNode(num8, num10);
                    FreeFormNode node = freeFormBuilder.CreateAddingNode(addingPoint.Value.X, addingPoint.Value.Y, freeFormNode, freeFormNode2, !flag8);
                    spreadControl.Cursor = SpreadResources.CursorFactory.GetMovePointCursor(this.spreadControl);
                    // PendingColumn is -1 because the new node has no index yet. The segment's end
                    // nodes are kept in PendingRowEnd and PendingColumnEnd.
                    PendingRow = num8;
                    PendingColumn = -1;
                    PendingRowEnd = num9;
                    PendingColumnEnd = num10;

                    if (flag8)
                    {
                        _rightButtonDrag = true;
                        ShapeActionsCommand command;
                        Size referenceSize2;
                        referenceSize2 = new Size();

                        // As with removal, right-to-left layout simulates the insertion on a
                        // cloned builder to get the reference size passed to the command.
                        if (owner.IsRightToLeft())
                        {
                            FreeFormBuilder freeFormBuilder4 = freeFormBuilder.Clone();
                            freeFormBuilder4.AddNode(ref editingShape, node, freeFormNode, freeFormNode2, false, false);
                            referenceSize2 = CalculateFreeFormSize(editingShape, wsDrawing, freeFormBuilder4, displayFormulas);
                        }
                        command = new ShapeActionsCommand(editingShape, node, num8, num9, num10, referenceSize2);
                        owner.UndoManager.Execute(command);

                        if (isConnectionShape)
                        {
                            editingShape = wsDrawing.ShapeEditingData.Shape;
                        }
                    }
                    else
                    {
                        // The pending node is tracked in Reserved6 like a node move, with the same
                        // drag-start and anchor setup as above.
                        PendingFreeFormNode = node;
                        editMode = TrackingMode.Reserved6;
                        adjustEditingType = AdjustEditingShapeTypes.CreatingNode;
                        editingObject = editingShape;
                        _dragStartX = e.X;
                        _dragStartY = e.Y;
                        int num14 = column;
                        int num15 = row;
                        owner.AdjustRangeBounds(ref num14, ref _dragStartX, ref num15, ref _dragStartY);
                        _startAnchor = owner.GetAnchorPoint(_dragStartX, _dragStartY, 1, 1, false);
                    }
                    // Both insertion paths repaint the shape and consume the press.
                    InvalidateObject(owner, ((Workbook)spreadControl.Workbook).ActiveSheet, editingShape);
                    return true;
                }
            }
        }

        // When an adjustment handle is present, the press starts a Mode2 handle drag. The mouse is
        // captured, and the handle's location, its zoomed offset ranges and its two current values
        // are stored as the starting baseline.
        if (adjustHandle != null)
        {
            spreadControl.Capture = true;
            editMode = TrackingMode.Mode2;
            _dragStartX = e.X;
            _dragStartY = e.Y;
            editingObject = adjustHandle.Shape;
            handleStartX = adjustHandle.Location.X;
            handleStartY = adjustHandle.Location.Y;
            adjustHandle.GetFirstRange(out var offsetterXWithZoom, out var offsetterYWithZoom);
            adjustHandle.GetSecondRange(out var offsetterX2WithZoom, out var offsetterY2WithZoom);
            dragStartPoint = adjustHandle.GetLocation(offsetterXWithZoom, offsetterX2WithZoom);
            dragCurrentPoint = adjustHandle.GetLocation(offsetterYWithZoom, offsetterY2WithZoom);
            adjustHandle.GetValues(out adjustFirstValue, out adjustSecondValue);
            // Shift or Ctrl during a handle press sets isCropping.
            if (flag3) isCropping = true;
            return true;
        }
        // This branch covers creating a shape (CanHitTest with the left or right button) and
        // resizing an existing one (a resize anchor is active and something is selected).
        if (CanHitTest && (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right) || this.resizeAnchor != ResizeAnchor.None && wsDrawing.SelectedDrawingObjectCount != 0)
        {
            // On a chart sheet the first shape is taken as the chart. Its paint rectangle includes
            // the header offsets, so they are added to e.X and e.Y. A press outside it ends the
            // rectangle selection and returns false.
            if (isChartSheet)
            {
                if (CanHitTest)
                {
                    GraphicFrame chart = (GraphicFrame)((IShapes)wsDrawing)[0];
                    double allRowsHeaderWidth, allColHeaderHeight;
                    RectangleF paintRect = wsDrawing.GetPaintRect(chart, out _);
                    owner.GetViewportOffsets(row, column, out allRowsHeaderWidth, out allColHeaderHeight);
                    if (!paintRect.Contains(e.X + allRowsHeaderWidth, e.Y + allColHeaderHeight))
                    {
                        FinishRectangleSelection(true);
                        return false;
                    }
                }
            }
            // During picture cropping, acting on any other object stops cropping, deselects
            // everything and returns false.
            if (isEditingPicture && activeDrawingObject != shapeEditingData.Shape && activeDrawingObject != shapeEditingData.SourceImage)
            {
                StopCropping(false);
                wsDrawing.Deselect(null, false, true, true);
                return false;
            }

            // A right-button press during picture editing is swallowed without starting a resize.
            if ((e.Button & MouseButtons.Right) != MouseButtons.None && isEditingPicture)
            {
                return true;
            }

            // Resize tracking (Mode1) starts here: the mouse is captured, a cross cursor is shown
            // and originalSize is cleared.
            owner.GetViewportOffsets(row, column, out var f7, out var f8);
            spreadControl.Capture = true;
            spreadControl.Cursor = Cursors.Cross;
            editMode = TrackingMode.Mode1;
            _hasMoved = false;
            _dragStartX = e.X;
            _dragStartY = e.Y;
            originalSize = Size.Empty;
            // Alt asks GetAnchorPoint for fine adjustment. The zoom passed with anchors is doubled
            // when formulas are displayed, for example 1.25 becomes 2.5.
            bool fineAdjust = (modifierKeys & Keys.Alt) == Keys.Alt;
            float num16 = realZoomFactor;
            float zoomFactor = displayFormulas ? (2 * num16) : num16;
            if (CanHitTest)
            {
                Shape shape6;
                // A new shape is grown from its BottomRight handle, so it starts at the press
                // point and follows the drag.
                editingObject = shape6 = rectangleSelectAction.NewShape;
                resizeAnchor = ResizeAnchor.BottomRight;
                rectangleSelectAction.IsActive = true;
                _hasMoved = true;
                Shape parentContainer = wsDrawing.GetChartContainer();
                // On a chart sheet, the start rectangle is moved into the chart container's
                // drawing rectangle and divided by the zoom. For example, mouseX=300, header 40
                // and container X=140 give 200, which becomes 100 at zoom 2.
                if (((ISheet)ws).Type == WorksheetType.Chart)
                {
                    RectangleF rectangleF = GetDrawingRectangle(owner, viewportWidth, viewportHeight, null, parentContainer, ws, false, true, realZoomFactor);
                    RectangleF value = new RectangleF(mouseX, mouseY, mouseX, mouseY);
                    value.Offset(f7 - rectangleF.X, f8 - rectangleF.Y);
                    value.Scale(1 / realZoomFactor, 1 / realZoomFactor);
                    wsDrawing.UpdateDrawingObjectAnchorPoints(shape6, ref value);
                    rectangleSelectAction.InsideContainer = parentContainer != null;
                }
                else
                {
                    // Placement decides which anchors follow cells. MoveAndSize puts both anchors
                    // at the press point. Move anchors only the start and sets the end to Origin.
                    // Any other placement sets both to Origin.
                    switch (shape6.Placement)
                    {
                        case GrapeCity.Spreadsheet.Drawing.Placement.MoveAndSize:
                            shape6.StartAnchorPoint = shape6.EndAnchorPoint = owner.GetAnchorPoint(e.X, e.Y, zoomFactor, num16, fineAdjust);
                            break;
                        case GrapeCity.Spreadsheet.Drawing.Placement.Move:
                            shape6.StartAnchorPoint = owner.GetAnchorPoint(e.X, e.Y, zoomFactor, num16, fineAdjust);
                            shape6.EndAnchorPoint = AnchorPoint.Origin;
                            break;
                        default:
                            shape6.StartAnchorPoint = shape6.EndAnchorPoint = AnchorPoint.Origin;
                            break;
                    }
                    // The container test uses pane-relative coordinates, the same space that
                    // GetShapeBounds returns.
                    if (parentContainer != null)
                    {
                        RectangleF position = GetShapeBounds(parentContainer, wsDrawing, owner, row, column, realZoomFactor);
                        if (position.Contains((double)(e.X - left), (double)(e.Y - top)))
                        {
                            rectangleSelectAction.InsideContainer = true;
                        }
                    }
                }
                // A new connector starts attached to the chart target and site recorded earlier.
                // Both are then cleared so they are used only once.
                if (shape6.Connector && chartTargetIndex >= 0 && chartTarget != null)
                {
                    ((ConnectionShape)shape6).BeginConnect(chartTarget, chartTargetIndex, false);
                    chartTarget = null;
                    chartTargetIndex = -1;
                }
            }
            else
            {
                editingObject = activeDrawingObject;
            }
            // The selection rectangle uses the real zoom, but connector endpoints are taken from a
            // rectangle at zoom 1. On a chart sheet, that rectangle comes from the drawing itself.
            RectangleF selectedRect = GetDrawingRectangle(owner, viewportWidth, viewportHeight, null, editingObject, ws, displayFormulas, true, realZoomFactor);
            if (editingObject is ConnectionShape connector)
            {
                RectangleF rect = GetDrawingRectangle(owner, viewportWidth, viewportHeight, null, editingObject, ws, displayFormulas, true, 1.0);

                if (((ISheet)ws).Type == WorksheetType.Chart)
                {
                    rect = wsDrawing.GetRectangle(null, connector, 1, 1, true);
                }

                initialRotation = connector.Rotation;
                // A TopLeft anchor drags the connector's begin point, and any other anchor drags
                // its end point. After the swap below, this.beginPoint is always the moving end
                // and this.endPoint the fixed one, and the matching connection target and site are
                // remembered.
                connectorDirection = resizeAnchor == ResizeAnchor.TopLeft ? ConnectorDirection.Begin : ConnectorDirection.End;
                wsDrawing.GetConnectionLocation(connector, rect, out var beginPoint, out var endPoint);
                if (connectorDirection == ConnectorDirection.Begin)
                {
                    this.endPoint = endPoint;
                    this.beginPoint = beginPoint;
                    beginConnectShape = connector.BeginConnectedShape;
                    _lastNodeIndex = connector.BeginConnectionSite;
                }
                else
                {
                    this.endPoint = beginPoint;
                    this.beginPoint = endPoint;
                    connectorTargetAlt = connector.EndConnectedShape;
                    endConnectSite = connector.EndConnectionSite;
                }
                // In right-to-left layout the X coordinates of the two endpoints are swapped,
                // except for connectors inside a chart.
                if (owner.IsRightToLeft() && connector.FindChartShape(false) == null)
                {
                    double num17 = this.endPoint.X;
                    this.endPoint.X = this.beginPoint.X;
                    this.beginPoint.X = num17;
                }
            }
            else if (editingObject is CellNote cellNote)
            {
                // A cell note being resized is selected and stored in _editingShape.
                wsDrawing.Select(cellNote, true, true, false, true, true);
                _editingShape = cellNote;
            }
            if (flag3)
            {
                isCropping = true;
                if (!ctrlActive)
                {
                    ctrlActive = true;
                }
            }
            // When a composite shape has a selected child, the viewports are repainted, the
            // children are deselected and isCropping is cleared.
            if (editingObject is ICompositeShape compositeShape3 && compositeShape3.ContainsSelectedChild())
            {
                PaintShapesInViewports(owner, ws, true, false);
                wsDrawing.DeSelectChildren(editingObject, true, true);
                isCropping = false;
            }
            // _startAnchor is taken at zoom 1. lastPoint is the handle point of the resize anchor.
            // For a rotated shape, it is turned around the rectangle's centre, for example
            // (100,50) for a rectangle at (0,0) sized 200 by 100.
            _startAnchor = owner.GetAnchorPoint(e.X, e.Y, 1, 1, fineAdjust);
            lastPoint = GetHandlePoint(selectedRect, resizeAnchor);
            if (editingObject is GrapeCity.Spreadsheet.Drawing.IShape shape && editingObject.ShowRotation)
            {
                Point point = new Point(selectedRect.X + selectedRect.Width / 2, selectedRect.Y + selectedRect.Height / 2);
                RotatePointInPlace(((IShapeBase)shape).Rotation, ref lastPoint, ref point);
            }
            // Resizing stops node editing. During picture editing, the picture's bounds and its
            // source image bounds are saved at zoom 1 as the crop baseline.
            if (shapeEditingData != null)
            {
                switch (shapeEditingData.EditingType)
                {
                    case ShapeEditingData.ShapeEditingType.Node:
                        wsDrawing.StopEditingShape();
                        break;
                    case ShapeEditingData.ShapeEditingType.Picture:
                        _editingBounds = wsDrawing.GetRectangle(null, wsDrawing.ShapeEditingData.Shape, 1, 1, true);
                        _pictureSourceBounds = wsDrawing.GetPictureSourceImageRectangle((Picture)wsDrawing.ShapeEditingData.Shape);
                        break;
                }
            }

            return true;
        }
        {
            DrawingObject shape;
            // A hit from FindObjectAt with false, other than the node-edited shape, starts Mode3
            // rotation tracking with a rotate cursor.
            shape = FindObjectAt(ws, owner, row, column, e.X, e.Y, false);
            if (shape != null && shape != editingShape)
            {
                // Any such hit during picture editing cancels cropping instead and returns false.
                if (isEditingPicture)
                {
                    StopCropping(false);
                    wsDrawing.Deselect(null, false, true, true);
                    return false;
                }
                editingObject = shape;
                if (flag3)
                {
                    isCropping = true;
                }
                if (editingObject is ICompositeShape compositeShape2 && compositeShape2.ContainsSelectedChild())
                {
                    PaintShapesInViewports(owner, ws, true, false);
                    wsDrawing.DeSelectChildren(editingObject, true, true);
                    isCropping = false;
                }
                spreadControl.Capture = true;
                spreadControl.Cursor = SpreadResources.CursorFactory.GetRotateCursor(this.spreadControl);
                _dragStartX = e.X;
                _dragStartY = e.Y;
                editMode = TrackingMode.Mode3;
                AnchorScale = 0;
                // initialRotation is the baseline for the rotation. The cast expects the hit
                // object to be an IShape.
                initialRotation = ((IShapeBase)(GrapeCity.Spreadsheet.Drawing.IShape)(this.editingObject)).Rotation;
                if (wsDrawing.ShapeEditingData != null && wsDrawing.ShapeEditingData.IsEditingShapeNodes)
                {
                    wsDrawing.StopEditingShape();
                }
                return true;
            }
        }
        {
            DrawingObject shape;
            // A hit from FindObjectAt with true starts a drag through BeginDrag and sets
            // isConnectorDragging.
            shape = FindObjectAt(ws, owner, row, column, e.X, e.Y, true);
            if (shape != null && shape != editingShape)
            {
                // Only the edited picture or its source image keeps cropping alive. Any other hit
                // cancels it and returns false.
                if (isEditingPicture && shape != shapeEditingData.Shape && shape != shapeEditingData.SourceImage)
                {
                    StopCropping(false);
                    wsDrawing.Deselect(null, false, true, true);
                    return false;
                }
                if ((e.Button & MouseButtons.Right) != MouseButtons.None && isEditingPicture)
                {
                    return true;
                }
                editingObject = shape;
                if (flag3)
                {
                    isCropping = true;
                }
                if (editingObject is ICompositeShape compositeShape3 && compositeShape3.ContainsSelectedChild())
                {
                    PaintShapesInViewports(owner, ws, true, false);
                    wsDrawing.DeSelectChildren(editingObject, true, true);
                    isCropping = false;
                }
                spreadControl.Capture = true;
                BeginDrag(owner, wsDrawing, row, column, editingObject, e.X, e.Y);
                isConnectorDragging = true;
                if (wsDrawing.ShapeEditingData != null && wsDrawing.ShapeEditingData.IsEditingShapeNodes)
                {
                    wsDrawing.StopEditingShape();
                }
                return true;
            }
        }
        // No handle or direct hit matched, so isCropping is cleared before the worksheet hit test.
        isCropping = false;
        if (!isEditing)
        {
            // The deferred hit test runs only when the press maps to a real cell, meaning both the
            // anchor row and column are zero or more.
            AnchorPoint anchor = owner.GetAnchorPoint(e.X, e.Y, 1, 1, false);
            if (anchor.Row >= 0 && anchor.Column >= 0)
            {
                hitTestInfo = HitTestWorksheet(owner, row, column, ws, e.X, e.Y);
            }
        }
        if (wsDrawing.ShapeEditingData != null && wsDrawing.ShapeEditingData.IsEditingShapeNodes)
        {
            wsDrawing.StopEditingShape();
        }

        DrawingObject target = hitTestInfo.Target;
        // During picture editing only the picture or its source image may be targeted. Otherwise
        // any target is accepted.
        bool canMutilSelect = wsDrawing.ShapeEditingData == null || wsDrawing.ShapeEditingData.EditingType != ShapeEditingData.ShapeEditingType.Picture ||
            target == wsDrawing.ShapeEditingData.Shape || target == wsDrawing.ShapeEditingData.SourceImage;
        if (target != null && canMutilSelect)
        {
            // shape14 is the target's shape ancestor. Its selection state before the press is kept
            // so the finally block can tell whether this press selected it.
            Shape shape14 = FindShapeAncestor(target);
            // isLayoutPending is forced on while selection changes and is restored in finally,
            // even if the code returns early.
            bool flag12 = spreadControl.isLayoutPending;
            bool TipBeforeChange = shape14.Selected;
            try
            {
                spreadControl.isLayoutPending = true;
                // The target's interaction gets the press first and may require the charts in the
                // drawing container to be deactivated.
                ShapeInteraction shapeInteraction = GetControlKind(target);
                if (shapeInteraction.RequiresChartDeactivation)
                {
                    FarPoint.Win.Spread.Chart.ChartShape.DeactivateCharts(((SpreadWorksheetAdapter)ws).ActiveView.DrawingContainer, owner, row, column);
                }
                owner.GetViewportOffsets(row, column, out double allRowsHeaderWidth, out double allColHeaderHeight);
                float zoomFactor = GetDisplayWidth(ws, owner, owner.GetViewportWidth(column, true), owner.GetViewportHeight(row, true));
                // The press and the shape bounds are both moved into the same header-inclusive
                // space. For example, e.X=350, left=50 and header width 40 give X=340.
                MouseEventArgs oldMouse = new MouseEventArgs(e.Button, e.Clicks, (int)(e.X - left + allRowsHeaderWidth), (int)(e.Y - top + allColHeaderHeight), e.Delta);
                RectangleF position = GetShapeBounds(target, wsDrawing, owner, row, column, zoomFactor);
                position.X += allRowsHeaderWidth;
                position.Y += allColHeaderHeight;
                
                bool flag16 = shape14.Selected;
                RalraNo owner2 = owner.Owner;
                CellPaintingContext args = new CellPaintingContext(null, null, owner.GetSheetView(), owner2.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
                args.ZoomFactorIncludeDpi = zoomFactor;
                // If the interaction consumes the press, a shape that became selected clears
                // isCropping. Reserved9 mode, or a locked target on a protected sheet, stops
                // there. An enabled target starts hover tracking in Mode4.
                if (shapeInteraction != null && shapeInteraction.HandleMouseDown(owner, args, target, position, ref hitTestInfo, oldMouse))
                {
                    if (!flag16 && shape14.Selected)
                    {
                        isCropping = false;
                    }
                    if (editMode == TrackingMode.Reserved9 || !SpreadView.IsEditAllowed(ws, WorksheetLocks.Objects) && target.Locked && (shape14 == null || shape14.LockedText))
                    {
                        return true;
                    }
                    if (target.Enabled)
                    {
                        BeginHover(target);
                        editMode = TrackingMode.Mode4;
                        if (wsDrawing.ContainsSelectedDrawingObjects)
                        {
                            spreadControl.ActiveWindowlessObject = null;
                        }
                    }
                    return true;
                }

                // A locked target on a protected sheet is consumed without a selection change when
                // its shape is missing or its text is locked too.
                if (!SpreadView.IsEditAllowed(ws, WorksheetLocks.Objects) && target.Locked)
                {
                    if (shape14 == null || shape14.LockedText)
                    {
                        return true;
                    }
                }
                if (shape14 != null)
                {
                    // With one composite shape selected, its children are deselected when its
                    // first child belongs to a different chart than the clicked shape.
                    GrapeCity.Spreadsheet.Drawing.Shape[] selectedShapes = wsDrawing.SelectedDrawingObjects;
                    DrawingObject[] drawingObjects = selectedShapes;
                    if (drawingObjects != null && drawingObjects.Length == 1)
                    {
                        if (drawingObjects[0] is ICompositeShape drawing)
                        {
                            var drawingObjector = WorksheetDrawing.GetChildrenShapes(drawing, true);
                            if (drawingObjector != null && drawingObjector.Length != 0)
                            {
                                var shape = drawingObjector[0].FindChartShape(false);
                                var shape142 = shape14.FindChartShape(false);
                                if (shape != shape142 && shape != null)
                                {
                                    wsDrawing.DeSelectChildren(shape, true, true);
                                }
                            }
                        }

                    }
                    if (!isEditingPicture)
                    {
                        // shape143 is the shape that selection actually applies to for the clicked
                        // shape.
                        Shape shape143 = wsDrawing.FindTargetSelectedShape(shape14);

                        // A plain click on an already selected cell note selects it again and
                        // records it as the shape being edited.
                        if (shape14.Selected && (modifierKeys & (Keys.Control | Keys.Alt)) == Keys.None)
                        {
                            if (shape14 is CellNote note)
                            {
                                ws.Drawing.Select(shape14, true, true, false, true, true);
                                _editingShape = shape14;
                            }
                        }

                        // A plain left click on an unselected shape that has an action selects it
                        // first. A null result ends the press. If the target shape is still
                        // unselected, shape14 is cleared so no drag begins.
                        if (!shape14.Selected && shape14.IsAssignedAction() && (modifierKeys & (Keys.Control | Keys.Alt)) == Keys.None && (e.Button & MouseButtons.Left) != MouseButtons.None)
                        {
                            shape14 = wsDrawing.Select(shape14, true, true, true, true, true);
                            if (shape14 == null)
                            {
                                return true;
                            }
                            if (!shape143.Selected)
                            {
                                shape14 = null;
                            }
                        }
                        if (shape14 != null)
                        {
                            // This case is a click on a different shape while exactly one object
                            // is selected. isCropping is set when the clicked shape is unselected
                            // and the target is a group with no selected child whose type is not
                            // MyoPicture. In that case the selection is left unchanged.
                            if (shape14 != shape143 && shape143.Selected && drawingObjects != null && drawingObjects.Length == 1)
                            {
                                isCropping = !shape14.Selected && shape143 is GroupShape returnedShape && !returnedShape.ContainsSelectedChild() && shape14.Type != ShapeType.MyoPicture;
                                if (!isCropping)
                                {
                                    PaintShapesInViewports(owner, ws, true, false);
                                    // Shift or Ctrl on a selected shape sets isCropping. On an
                                    // unselected shape it adds the shape to the selection, or
                                    // replaces the selection when either side cannot be
                                    // multi-selected.
                                    if (flag3)
                                    {
                                        if (shape14.Selected)
                                        {
                                            isCropping = true;
                                        }
                                        else
                                        {
                                            bool flag17 = !shape14.CanMultipleSelect || drawingObjects != null && drawingObjects.Length == 1 && !((Shape)drawingObjects[0]).CanMultipleSelect;
                                            shape14 = wsDrawing.Select(shape14, flag17, true, false, true, true);
                                        }
                                    }
                                    else if (!shape14.Selected)
                                    {
                                        // A plain click replaces the selection. The third Select
                                        // argument is true only for a left press without Alt.
                                        shape14 = wsDrawing.Select(shape14, true, true, (modifierKeys & Keys.Alt) == 0 && (e.Button & MouseButtons.Left) != MouseButtons.None, true, true);
                                    }
                                }
                            }
                            else
                            {
                                owner.HideTooltipForMouse(null, 0);
                                PaintShapesInViewports(owner, ws, true, false);
                                // Shift or Ctrl on an unselected target extends the selection. The
                                // selection is exclusive when multi-select is impossible or when
                                // the legacy flag differs from the current selection. A target
                                // under a different root selects that root. Inside the active
                                // chart container the element is selected. Inside another
                                // non-legacy chart, the chart's selection is toggled.
                                if ((modifierKeys & Keys.Control) != 0 || (modifierKeys & Keys.Shift) != 0)
                                {
                                    if (shape143.Selected)
                                    {
                                        isCropping = true;
                                    }
                                    else
                                    {
                                        bool flag19 = !shape143.CanMultipleSelect || drawingObjects != null && drawingObjects.Length == 1 && !((Shape)drawingObjects[0]).CanMultipleSelect;
                                        if (drawingObjects != null && drawingObjects.Length != 0 && drawingObjects[0].IsLegacy != shape143.IsLegacy)
                                        {
                                            flag19 = true;
                                        }
                                        if (drawingObjects != null && drawingObjects.Length != 0 && shape143.Root != drawingObjects[0].Root)
                                        {
                                            shape14 = wsDrawing.Select(shape143.Root, flag19, true, false, true, true);
                                        }
                                        else
                                        {
                                            var shape142 = shape143.FindChartShape(false);
                                            var chartContainer = wsDrawing.GetChartContainer();
                                            if (chartContainer == shape142)
                                            {
                                                shape14 = wsDrawing.Select(shape143, flag19, true, false, true, true);
                                            }
                                            else if (shape142 != null && !shape143.IsLegacy)
                                            {
                                                if (shape142.Selected)
                                                {
                                                    wsDrawing.Deselect(shape142, false, false, true);
                                                }
                                                else
                                                {
                                                    shape14 = wsDrawing.Select(shape142, flag19, true, false, true, true);
                                                }
                                            }
                                            else
                                            {
                                                shape14 = wsDrawing.Select(shape143, flag19, true, false, true, true);
                                            }
                                        }
                                    }
                                }
                                else 
                                {
                                    // A plain press on an unselected target that may be edited
                                    // goes through its chart when it has one. Otherwise the target
                                    // is simply selected.
                                    if (!shape143.Selected && (SpreadView.IsEditAllowed(ws, WorksheetLocks.Objects) || !shape143.Locked))
                                    {
                                        var shape142 = shape14.FindChartShape(true);
                                        if (shape142 != null)
                                        {
                                            var chart = (ChartObject)((GraphicFrame)shape142).GraphicObject;
                                            //拦截右键点击行为，当触发事件并将e.Cancel置为True时将会取消选中图表对象
                                            bool canceled = false;
                                            // Only right presses raise OnBeforeRightClick. A
                                            // cancelled event leaves the selection unchanged.
                                            if (e.Button == MouseButtons.Right)
                                            {
                                                var cancelEvent = new CancelEventArgs();
                                                chart.OnBeforeRightClick(this, cancelEvent);
                                                canceled = cancelEvent.Cancel;
                                            }

                                            if (!canceled)
                                            {
                                                // The chart is selected first. Then either the hit
                                                // element is selected or, when no element was hit,
                                                // the target shape is.
                                                if (!shape142.Selected)
                                                {
                                                    wsDrawing.Select(shape142, true, shape143 == shape142, false, true, true);
                                                }

                                                ChartHitTestResult hitTestResult = ChartHitTestResult.FromElement(shape14);
                                                if (hitTestResult == null && shape143 != shape142)
                                                {
                                                    shape14 = wsDrawing.Select(shape143, true, true, false, true, true);
                                                }
                                                else if (hitTestResult != null)
                                                {
                                                    this.SelectChartElement(chart, shape14);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            shape14 = wsDrawing.Select(shape143, true, true, false, true, true);
                                        }
                                    }
                                    else
                                    {
                                        // An already selected or locked target inside a chart goes
                                        // straight to element selection after the same right-click
                                        // check.
                                        var shape142 = shape14.FindChartShape(true);
                                        if (shape142 != null)
                                        {
                                            var chart = (ChartObject)((GraphicFrame)shape142).GraphicObject;
                                            //拦截右键点击行为，当触发事件并将e.Cancel置为True时将会取消选中图表对象
                                            bool canceled = false;
                                            if (e.Button == MouseButtons.Right)
                                            {
                                                CancelEventArgs cancelEvent = new CancelEventArgs();
                                                chart.OnBeforeRightClick(this, cancelEvent);
                                                canceled = cancelEvent.Cancel;
                                            }

                                            if (!canceled)
                                            {
                                                if (!shape142.Selected)
                                                {
                                                    wsDrawing.Select(shape142, true, false, false, true, true);
                                                }

                                                this.SelectChartElement(chart, shape14);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (shape14 != null)
                    {
                        // HitTest values 1 and 8 lead to a drag. A double click sets clickPending
                        // when the sheet allows object edits or the text is not locked.
                        if (hitTestInfo.HitTest == 1 || hitTestInfo.HitTest == 8)
                        {
                            if ((e.Button & MouseButtons.Right) != MouseButtons.None && isEditingPicture)
                            {
                                return true;
                            }
                            if (!clickPending)
                            {
                                if (SpreadView.IsEditAllowed(ws, WorksheetLocks.Objects) || !shape14.LockedText)
                                {
                                    if (e.Clicks == 2)
                                    {
                                        clickPending = true;
                                    }
                                }
                            }
                            // Locked shapes on protected sheets are selected but not dragged.
                            if (!SpreadView.IsEditAllowed(ws, WorksheetLocks.Objects) && shape14.Locked)
                            {
                                return true;
                            }

                            // If the clicked shape ended up unselected, the drag moves the first
                            // selected shape instead.
                            if (!shape14.Selected)
                            {
                                var selectedShapes2 = GetSelectedShapes(wsDrawing.SelectedDrawingObjects, true);

                                if (selectedShapes2 != null && selectedShapes2.Length != 0)
                                {
                                    shape14 = selectedShapes2[0];
                                }
                            }

                            BeginDrag(owner, wsDrawing, row, column, shape14, e.X, e.Y);

                            if (editingObject is ICompositeShape cs && cs.ContainsSelectedChild())
                            {
                                PaintShapesInViewports(owner, ws, true, false);
                                wsDrawing.DeSelectChildren(editingObject, true, true);
                                isCropping = false;
                            }
                        }
                    }
                }
                // Whenever drawing objects are selected, the active windowless object is cleared.
                if (wsDrawing.ContainsSelectedDrawingObjects)
                {
                    spreadControl.ActiveWindowlessObject = null;
                }
            }
            finally
            {
                // The finally block restores the layout flag and refreshes the formula box outside
                // edit mode. When this press turned a picture into the only selected object, it
                // also calls GetSpreadChartForWorksheet.
                spreadControl.isLayoutPending = flag12;
                if (!owner.EditMode)
                {
                    owner.RefreshFormulaTextBox(false);
                }
                if (shape14 != null && TipBeforeChange != shape14.Selected && shape14.Selected && shape14.Type == ShapeType.Picture && wsDrawing.SelectedDrawingObjectCount == 1)
                {
                    owner.GetSpreadChartForWorksheet(shape14.WorksheetDrawing.Worksheet);
                }
            }

            // Any press that found a target returns true, even when the selection did not change.
            return true;
        }
        // With no target, a hoveringType of 0 runs ProcessDrawingSelection, and false is returned
        // so the caller handles the press as an ordinary cell press.
        if (owner.hoveringType == 0)
        {
            ProcessDrawingSelection(owner, ws);
        }
        return false;
    }
}
