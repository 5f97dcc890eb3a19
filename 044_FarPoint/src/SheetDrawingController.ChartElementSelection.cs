/*
 * Finishes mouse gestures on worksheet drawing objects and manages their selection. It picks the
 * chart element to select from a hit shape, and clears drawing selection while ending text, crop
 * or formula editing. HandleDrawingMouseMove reads the tracking state left by earlier mouse
 * handling: editMode, editingObject, _hasMoved, clickPending, resizeAnchor and the pending node
 * fields. It turns a finished rotation, adjust-handle drag, free-form node edit, resize, crop or
 * move into a command, resets that state, and runs the command through the view's undo manager.
 * With no gesture to finish, it hit-tests the release point, updates selection for Ctrl/Shift
 * clicks, forwards the event to the target's interaction, and may begin text editing.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Commands;
using RalraNo = FarPoint.Win.Spread.RalraNo;
using SpreadView = FarPoint.Win.Spread.SpreadView;
using ChartObject = GrapeCity.Spreadsheet.Charts.ChartObject;
using ChartHitTestResult = GrapeCity.Spreadsheet.Charts.ChartHitTestResult;
using ChartHitTestType = GrapeCity.Spreadsheet.Charts.ChartHitTestType;
using FreeFormBuilder = GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder;
using FreeFormNode = GrapeCity.Spreadsheet.API.Drawing.FreeFormNode;
using StateType = GrapeCity.Spreadsheet.UI.StateType;
using Size = GrapeCity.Drawing.Size;
using Rectangle = GrapeCity.Drawing.Rectangle;

#region SheetDrawingController
internal sealed partial class SheetDrawingController
{
  /// <summary>
  /// Maps the shape hit inside a chart to a hit result and selects it. Series and data labels get a
  /// newly built result unless the current selection already has the same type, chart and series.
  /// Legends compare only the type. Series lines always get a new result. In the remaining cases
  /// the raw result from FromElement is selected as is.
  /// </summary>
  private void SelectChartElement(ChartObject chart, Shape shape)
  {
    ChartHitTestResult test = ChartHitTestResult.FromElement(shape);
    if (test != null)
    {
      ChartHitTestResult current = ChartHitTestResult.FromElement(chart);
      switch (test.Type)
      {
        case ChartHitTestType.Series:
          {
            // Example: series A of this chart is selected and series A is clicked again, so all
            // four conditions are false and the raw hit is kept. Clicking series B fails the
            // Equals check, so a series-level result is built instead.
            bool createNew = current == null || current.Type != ChartHitTestType.Series || test.Chart != current.Chart || !test.Series.Equals(current.Series);
            if (createNew) test = test.CreateSeriesHitTest();
            chart.Select(test, true);
            return;
          }
        case ChartHitTestType.DataLabel:
          {
            bool createNew = current == null || current.Type != ChartHitTestType.DataLabel || test.Chart != current.Chart || !test.Series.Equals(current.Series);
            if (createNew) test = test.CreateDataLabelHitTest();
            chart.Select(test, true);
            return;
          }
        case ChartHitTestType.SeriesLines:
          {
            // There is no comparison with the current selection, so a new result is built on every
            // click.
            test = test.CreateSeriesLinesHitTest();
            chart.Select(test, true);
            return;
          }
        case ChartHitTestType.Legend:
          {
            // Only the type is compared, so the raw hit is kept whenever any legend is already
            // selected, even on another chart.
            bool createNew = current == null || current.Type != ChartHitTestType.Legend;
            if (createNew) test = test.CreateLegendHitTest();
            chart.Select(test, true);
            return;
          }
        default:
          chart.Select(test, true);
          return;

      }
    }
    // Reached only when FromElement gave null, because every switch branch returns.
    chart.Select((ChartHitTestResult)null, true);
  }


  // Drawing

  internal void ProcessDrawingSelection(SpreadView view, Worksheet sheet)
  {
    // Does nothing unless a drawing object is selected. Otherwise it ends formula editing, stops
    // any text or crop edit, and clears whatever drawing selection still remains.
    WorksheetDrawing drawing = sheet.Drawing;
    bool hasSelection = drawing.ContainsSelectedDrawingObjects;
    if (hasSelection)
    {
      if (IsFormulaEditing) { EndFormulaEdit(view, true); }
      ShapeEditingData editing = drawing.ShapeEditingData;
      if (editing != null)
      {
        switch (editing.EditingType)
        {
          case ShapeEditingData.ShapeEditingType.ChangingText:
            // Invalidated before StopEditingShape runs, while editing.Shape still refers to the
            // shape being edited.
            InvalidateObject(view, sheet, editing.Shape);
            drawing.StopEditingShape();
            break;
          case ShapeEditingData.ShapeEditingType.Cropping:
            StopCropping(false);
            // StopCropping can change the selection, so the flag is re-read and an already-empty
            // selection is not cleared again.
            hasSelection = drawing.ContainsSelectedDrawingObjects;
            break;
        }
      }
      else
      {
        if (IsFormulaEditing) { EndFormulaEdit(view, true); hasSelection = drawing.ContainsSelectedDrawingObjects; }
      }

      if (CanStartChartEdit) ClearEditingShape();
      // Uses the refreshed flag, so a crop or formula edit that already removed the selection
      // skips ClearDrawingSelection.
      if (hasSelection) ClearDrawingSelection(view.Owner, drawing);
    }
  }

  /// <summary>
  /// Deselects with a null shape. The m_nr call with the default StateType runs only when m_nt
  /// returns true on the passed spread.
  /// </summary>
  internal void ClearDrawingSelection(RalraNo spread, WorksheetDrawing drawing)
  {
    drawing.Deselect((Shape)null, false, true, true);
    if (spread.m_nt())
    {
      spread.m_nr(default(StateType));
    }
  }

  internal RichTextBox EditorBox
  {
    get
    {
      return textEditor;
    }
  }

  /// <summary>
  /// Returns the object itself if it is a Shape, otherwise the nearest Shape among its parents.
  /// Returns null for null input or when no ancestor is a Shape. Used below to find the shape whose
  /// text a click starts editing.
  /// </summary>
  private Shape FindShapeAncestor(DrawingObject drawingObject)
  {
    if (drawingObject != null)
    {
      Shape shape = drawingObject as Shape;
      if (shape != null)
      {
        return shape;
      }
      for (DrawingObject parent = drawingObject.Parent; parent != null; parent = parent.Parent)
      {
        Shape parentShape = parent as Shape;
        if (parentShape != null)
        {
          return parentShape;
        }
      }
    }
    return null;
  }

  /// <summary>
  /// Completes the gesture recorded in editMode and the drag fields, returning true when the
  /// drawing layer consumed the event. It returns false at once while pinned regions exist, the
  /// view is in a working state, a modeless form shows, another sheet view is editing, the context
  /// menu is visible, or editMode is Reserved9.
  /// </summary>
  public bool HandleDrawingMouseMove(SpreadView view, int rowViewport, int columnViewport, SpreadWorksheetAdapter sheet, MouseEventArgs e)
  {
    if (!view.HasNoPinnedRegions() || view.IsWorkingState(false) || view.IsModelessFormShowing ||
      (view.EditingSheetView != null && view.EditingSheetView != view.GetSheetView()) ||
      (contextMenu != null && contextMenu.Visible) ||
      editMode == TrackingMode.Reserved9)
    {
      return false;
    }
    RalraNo spread = spreadControl;
    // The copy and right-button flags are captured before being reset. Later branches, the
    // move/copy menu and the node menu, depend on their values from the drag that just ended.
    bool wasCopyOnDrag = copyOnDrag;
    bool wasRightButtonDrag = _rightButtonDrag;
    // Outside Reserved7, a release without the right button clears copyOnDrag, and a release with
    // it clears _rightButtonDrag.
    if (editMode != TrackingMode.Reserved7)
    {
      if ((e.Button & MouseButtons.Right) == 0)
      {
        copyOnDrag = false;
      }
      else
      {
        _rightButtonDrag = false;
      }
    }
    // When hit-testing is not possible, stale references are cleared before any tracking state is
    // used.
    if (!CanHitTest) { ClearStaleReferences(view, sheet); }
    if (pendingResizeAnchor != ResizeAnchor.None)
    {
      pendingResizeAnchor = ResizeAnchor.None;
      EndEditing();
    }
    // Reserved7 is handed entirely to HandleMouseUp, after the deferred resize-anchor cleanup
    // above.
    if (editMode == TrackingMode.Reserved7)
    {
      return HandleMouseUp(view, rowViewport, columnViewport, sheet, e);
    }

    Worksheet worksheet = sheet;
    WorksheetDrawing drawing = worksheet.Drawing;
    DrawingObject editingTarget = editingObject2;
    Shape editingShape = editingObject as Shape;
    int columnLeft = GetColumnLeft(view, columnViewport);
    int rowTop = GetRowTop(view, rowViewport);
    // Converts the event position to coordinates relative to the viewport's first visible column
    // and row. Example: e.X = 250 with columnLeft = 50 gives x = 200. In a right-to-left view 600
    // wide, x becomes 400, measured from the right edge.
    double x = e.X - columnLeft;
    double y = e.Y - rowTop;

    if (view.IsRightToLeft())
    {
      int visibleWidth = GetVisibleColumnWidth(view, columnViewport);
      x = visibleWidth - x;
    }

    // scale is used for free-form builders and shape bounds, and 1/scale is the floor for
    // zero-size rectangles.
    float scale = GetDisplayWidth(sheet, view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true));

    // The tracking-mode switch runs only when editingObject2 is null. When it is set, the release
    // goes to that object's interaction further down.
    if (editingTarget == null)
    {
      Keys modifiers = System.Windows.Forms.Control.ModifierKeys;

      if ((modifiers & (Keys.Shift | Keys.Control)) != 0)
      {
        // With Shift or Ctrl held, an adjust, connector, rotate or Mode1 gesture that never moved
        // while isCropping is set is cancelled. The shape is deselected and every tracking field
        // is reset without creating a command.
        if (editMode == TrackingMode.Mode2 || isConnectorDragging || editMode == TrackingMode.Mode3 || editMode == TrackingMode.Mode1)
        {
          if (!_hasMoved && isCropping)
          {
            if (editingShape != null) drawing.Deselect(editingShape, false, true, true);
            resizeAnchor = ResizeAnchor.None;
            editMode = TrackingMode.Mode0;
            editingObject = null;
            spread.Capture = false;
            _hasMoved = false;
            isCropping = false;
            adjustHandle = null;
            isConnectorDragging = false;
            clickPending = false;
            return true;
          }
        }
      }

      switch (editMode)
      {
        case TrackingMode.Mode3:
          {
            // A right-button release with no movement shows the context menu. Otherwise the
            // rotation is rolled back by delta on each rotatable shape that is not a connector
            // attached at either end, and the command carries delta to the undo manager. Example:
            // initialRotation 30 and current rotation 75 give delta 45.
            if (!_hasMoved && editingShape != null && (e.Button & MouseButtons.Right) != 0)
            {
              ShowShapeContextMenu(editingShape, e);
            }
            else
            {
              Shape[] shapes = GetSelectedShapes(drawing.SelectedDrawingObjects, true);

              Command command = null;

              if (shapes != null)
              {
                int count = shapes.Length;

                Shape shape = (Shape)editingObject;
                double delta = shape.Rotation - initialRotation;
                if (delta != 0)
                {
                  for (int i = 0; i < count; i++)
                  {
                    ConnectionShape connector = shapes[i] as ConnectionShape;
                    if (connector == null || !connector.IsBeginConnected() && !connector.IsEndConnected())
                    {
                      shape = shapes[i];
                      if (shape.CanRotate)
                      {
                        shape.SetRotation(shape.Rotation - delta, true, worksheet.View.DisplayFormulas, view.IsRightToLeft(), false);
                      }
                    }
                  }
                  command = new ShapeActionsCommand(shapes, delta, view.IsRightToLeft());
                }
                PaintShapesInViewports(view, sheet, true, true);
              }
              // Tracking state is cleared before the command runs. A zero delta creates no
              // command, so nothing reaches the undo stack.
              editMode = TrackingMode.Mode0;
              editingObject = null;
              spread.Capture = false;
              _hasMoved = false;
              clickPending = false;
              if (command != null)
              {
                view.UndoManager.Execute(command);
              }
            }
            drawing.StopMouseAction();
          }
          return true;
        case TrackingMode.Mode2:
          if (!_hasMoved && (e.Button & MouseButtons.Right) != 0)
          {
            ShowShapeContextMenu(editingShape, e);
          }
          else
          {
            // The final handle values are read, then the handle is reset to the values saved at
            // drag start. The command then applies the final values, so the change goes through
            // undo.
            double firstValue;
            double secondValue;
            adjustHandle.GetValues(out firstValue, out secondValue);
            adjustHandle.SetFirstValue(adjustFirstValue);
            adjustHandle.SetSecondValue(adjustSecondValue);
            view.UndoManager.Execute(new ShapeActionsCommand((Shape)editingObject, adjustIndex, firstValue, secondValue));
            spread.Capture = false;
            editMode = TrackingMode.Mode0;
            adjustHandle = null;
            _hasMoved = false;
            editingObject = null;
            _dragStartY = e.Y;
            _dragStartX = e.X;
            clickPending = false;
            if (pendingResizeAnchor != ResizeAnchor.None)
            {
              pendingResizeAnchor = ResizeAnchor.None;
              EndEditing();
            }
          }
          drawing.StopMouseAction();
          return true;
        case TrackingMode.Reserved6:
          {
            // Free-form node edit release. When the pointer moved, a builder made from the current
            // geometry is stored in ShapeEditingData. A command then either inserts a node
            // (AddNode) or moves the pending node by shapeSize, with Alt/Ctrl/Shift folded into
            // the edit types.
            Shape shape = drawing.ShapeEditingData.Shape;
            bool displayFormulas = worksheet.View.DisplayFormulas;
            Command command = null;
            if (_hasMoved)
            {
              FreeFormBuilder builder = CreateFreeFormBuilder(drawing.Worksheet, shape, view, rowViewport, columnViewport, scale);
              // In right-to-left views the edit is applied to this clone only to compute
              // startingSize. In left-to-right views startingSize stays default.
              FreeFormBuilder mirrorBuilder = builder.Clone();

              drawing.ShapeEditingData.Builder = builder;
              InvalidateObject(view, sheet, shape);

              // PendingColumn >= 0 selects an existing node by (PendingRow, PendingColumn).
              // Otherwise PendingFreeFormNode must have a value, because Nullable.Value throws
              // when it has none.
              FreeFormNode node = PendingColumn >= 0 ? builder.GetNode(PendingRow, PendingColumn) : PendingFreeFormNode.Value;
              Size startingSize = default(Size);
              if ((adjustEditingType & AdjustEditingShapeTypes.AddNode) != 0)
              {
                // The new node is the pending node shifted by shapeSize, placed between the nodes
                // at PendingRowEnd and PendingColumnEnd of path PendingRow. Example: a node at
                // (10, 20) with shapeSize 5 by -3 gives (15, 17).
                double nodeX = node.Location.X + shapeSize.Width;
                double nodeY = node.Location.Y + shapeSize.Height;
                FreeFormNode next = builder.GetNode(PendingRow, PendingRowEnd);
                FreeFormNode previous = builder.GetNode(PendingRow, PendingColumnEnd);
                FreeFormNode newNode = builder.CreateAddingNode(nodeX, nodeY, next, previous, true);
                if (view.IsRightToLeft())
                {
                  mirrorBuilder.AddNode(ref shape, newNode, next, previous, false, false);
                  startingSize = CalculateFreeFormSize(shape, drawing, mirrorBuilder, displayFormulas);
                }
                command = new ShapeActionsCommand(shape, newNode, PendingRow, PendingRowEnd, PendingColumnEnd, startingSize);
              }
              else
              {
                AdjustEditingShapeTypes types = adjustEditingType;
                // Keyboard modifier flags are never added to Bezier edits.
                if (types != AdjustEditingShapeTypes.Bezier)
                {
                  if ((modifiers & Keys.Alt) != 0)
                  {
                    types |= AdjustEditingShapeTypes.Alt;
                  }
                  if ((modifiers & Keys.Control) != 0)
                  {
                    types |= AdjustEditingShapeTypes.Control;
                  }
                  if ((modifiers & Keys.Shift) != 0)
                  {
                    types |= AdjustEditingShapeTypes.Shift;
                  }
                }
                int pathIndex, nodeIndex;
                builder.GetIndexes(node, out pathIndex, out nodeIndex);

                if (view.IsRightToLeft())
                {
                  mirrorBuilder.AdjustNode(ref shape, pathIndex, nodeIndex, shapeSize, types, false, false);
                  startingSize = CalculateFreeFormSize(shape, drawing, mirrorBuilder, displayFormulas);
                }

                command = new ShapeActionsCommand(shape, pathIndex, nodeIndex, shapeSize, startingSize, types, 1d);
              }
              _hasMoved = false;
            }

            InvalidateObject(view, sheet, drawing.ShapeEditingData.Shape);
            // The node menu appears only on a right-button release that was not a right-button
            // drag and has a pending node. The builder is rebuilt here because the one above
            // exists only when the pointer moved.
            if (!wasRightButtonDrag)
            {
              if (PendingFreeFormNode.HasValue || PendingColumn >= 0)
              {
                if ((e.Button & MouseButtons.Right) != 0)
                {
                  FreeFormBuilder freeFormBuilder = CreateFreeFormBuilder(drawing.Worksheet, shape, view, rowViewport, columnViewport, scale);
                  bool isAddingNode = PendingFreeFormNode.HasValue && (adjustEditingType & AdjustEditingShapeTypes.AddNode) != 0;
                  FreeFormNode menuNode = PendingColumn >= 0 ? freeFormBuilder.GetNode(PendingRow, PendingColumn) : PendingFreeFormNode.Value;
                  ShowShapeNodeMenu(sheet, shape, view, rowViewport, columnViewport, scale, menuNode, PendingRow, PendingRowEnd, PendingColumnEnd, e, isAddingNode);
                }
              }
            }
            // -1 marks each pending index as unset, which the PendingColumn >= 0 checks rely on.
            editMode = TrackingMode.Mode0;
            PendingRow = -1;
            PendingColumn = -1;
            PendingFreeFormNode = null;
            PendingRowEnd = -1;
            PendingColumnEnd = -1;
            shapeSize = default(Size);
            editingObject = null;
            if (command != null)
            {
              view.UndoManager.Execute(command);
            }
          }
          return true;
        case TrackingMode.Reserved8:

          // A right-button release is consumed. Other buttons fall through to the hit test below.
          if ((e.Button & MouseButtons.Right) != 0)
          {
            return true;
          }

          break;
      }
    }

    double offsetX, offsetY;
    view.GetViewportOffsets(rowViewport, columnViewport, out offsetX, out offsetY);
    // Adding the viewport offsets to the viewport-relative x and y gives the position handed to
    // interactions in args.
    MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks, (int)(x + offsetX), (int)(y + offsetY), e.Delta);
    HitTestInfo hitTest;
    if (resizeAnchor != ResizeAnchor.None)
    {
      // While a resize is tracked, a fixed result on activeDrawingObject replaces the sheet hit
      // test, so the release stays with the resized object.
      hitTest = new HitTestInfo(4, activeDrawingObject);
    }
    else
    {
      hitTest = HitTestWorksheet(view, rowViewport, columnViewport, sheet, e.X, e.Y);
    }

    if (editingTarget != null)
    {
      IFlagHolder textData = editingTarget.Data as IFlagHolder;

      // The target's interaction gets the release only when its data flag is set. Bounds are
      // mirrored for right-to-left and shifted by the viewport offsets. Either way hover ends and
      // the event is consumed.
      if (textData != null && textData.Flag)
      {
        ShapeInteraction interaction = GetControlKind(editingTarget);
        Rectangle bounds = GetShapeBounds(editingTarget, drawing, view, rowViewport, columnViewport, scale);
        if (view.IsRightToLeft())
        {
          bounds.X = GetVisibleColumnWidth(view, columnViewport) - bounds.Right;
        }
        bounds.X += offsetX;
        bounds.Y += offsetY;
        HitTestInfo targetHitTest = new HitTestInfo(hitTest.HitTest, editingTarget, hitTest.Value, default(FreeFormNode?));
        interaction.ann(view, editingTarget, bounds, ref targetHitTest, args);
        editMode = TrackingMode.Mode0;
      }
      EndHover();
      clickPending = false;
      return true;
    }

    editingTarget = hitTest.Target;

    // Requires a pending click and either an unprotected sheet, no hit target, or a target whose
    // text is not locked.
    bool canEditText = clickPending && (worksheet.ProtectionMode == ProtectionMode.Unprotected || editingTarget == null || !editingTarget.LockedText);
    // With no tracked shape and canEditText set, a click on nothing or on locked text is consumed
    // here. A click on unlocked text skips the selection logic and goes straight to the text-edit
    // section.
    if (editingShape == null & canEditText)
    {
      if (editingTarget == null || editingTarget.LockedText || !clickPending)
      {
        clickPending = false;
        return true;
      }
    }
    else
    {
      // A hit on a non-shape child is raised to its nearest Shape ancestor, and is left unchanged
      // if none exists.
      if (editingTarget != null && !(editingTarget is Shape))
      {
        DrawingObject parent = editingTarget.Parent;
        while (parent != null && !(parent is Shape))
        {
          parent = parent.Parent;
        }
        if (parent != null) editingTarget = parent;
      }
      if (e.Button == MouseButtons.Right)
      {
        // An unmoved right-click targets the hit shape only if its root is selected, otherwise the
        // tracked editingShape. The menu needs m_rw to accept the root and the press not to be a
        // right-button drag. The loop climbs to the first selected ancestor.
        if (editMode == TrackingMode.Mode0 || !_hasMoved)
        {
          Shape target = editingTarget as Shape;
          if (target == null)
          {
            target = editingShape;
          }
          else if (!target.Root.Selected)
          {
            target = null;
          }
          if (target != null)
          {
            Shape root = target.Root;
            if (!wasRightButtonDrag && sheet.ActiveView.m_rw(root) && root.Selected)
            {
              while (!target.Selected)
              {
                target = drawing.GetParentShape(target);
              }
              if (ShowShapeContextMenu(target, e))
              {
                return true;
              }
            }
          }
        }
      }

      // Mode5 and Mode1 releases also reach the text-edit section, even without a pending click.
      canEditText |= editMode == TrackingMode.Mode5 || editMode == TrackingMode.Mode1;

      if (editingTarget != null)
      {
        bool selectionChanged = false;
        // isLayoutPending is saved and forced on during selection changes. The finally restores
        // it, and refreshes the formula box only when the selection changed and the view is not in
        // edit mode.
        bool wasLayoutPending = spreadControl.isLayoutPending;

        try
        {
          // Click selection runs only for a press that did not move while isCropping is set.
          if (!_hasMoved && isCropping)
          {
            spreadControl.isLayoutPending = true;
            PaintShapesInViewports(view, sheet, true, false);
            Shape clicked = editingTarget as Shape;
            if (clicked != null)
            {
              Shape targetShape = drawing.FindTargetSelectedShape(clicked);
              Keys keys = System.Windows.Forms.Control.ModifierKeys;
              // Ctrl or Shift toggles selection. When a child inside a selected group is clicked,
              // the group is deselected if other groups are selected; otherwise the child toggles.
              // An unselected group is selected. A plain click selects an unselected shape that
              // has no assigned action.
              if ((keys & Keys.Control) != 0 || (keys & Keys.Shift) != 0)
              {
                if (editingTarget != targetShape)
                {
                  if (targetShape.Selected)
                  {
                    Shape chartShape = targetShape.FindChartShape(false);
                    DrawingObject[] selected = drawing.SelectedDrawingObjects;
                    // For a non-legacy chart, the selection checked is the chart's selected
                    // children, not the worksheet selection.
                    if (chartShape != null && !targetShape.IsLegacy)
                    {
                      selected = ((ICompositeShape)chartShape).GetSelectedChilds();
                    }
                    bool otherSelected = false;
                    // Example: two selected objects resolving to targetShape and another shape set
                    // otherSelected, so only targetShape is deselected.
                    if (selected.Length > 1)
                    {
                      for (int i = 0; i < selected.Length; i++)
                      {
                        Shape other = drawing.FindTargetSelectedShape((Shape)selected[i]);
                        if (other != targetShape)
                        {
                          otherSelected = true;
                          break;
                        }
                      }
                    }
                    if (otherSelected)
                    {
                      drawing.Deselect(targetShape, false, true, true);
                      selectionChanged = true;
                    }
                    else
                    {
                      if (clicked.Selected)
                      {
                        drawing.Deselect(clicked, false, true, true);
                      }
                      else
                      {
                        drawing.Select(clicked, false, true, false, true, true);
                      }
                      selectionChanged = true;
                    }
                  }
                  else
                  {
                    drawing.Select(targetShape, false, true, false, true, true);
                    selectionChanged = true;
                  }
                }
                else
                {
                  if (clicked.Selected)
                  {
                    drawing.Deselect(clicked, false, true, true);
                    // Deselecting the last object calls m_nz. If exactly one image stays selected,
                    // GetSpreadChartForWorksheet is called for the clicked shape's worksheet.
                    if (!drawing.ContainsSelectedDrawingObjects)
                    {
                      spread.m_nz();
                    }
                    else if (drawing.SelectedDrawingObjectCount == 1 && drawing.SelectedDrawingObjects[0].Type == ShapeType.Image)
                    {
                      view.GetSpreadChartForWorksheet(clicked.Root.WorksheetDrawing.Worksheet);
                    }
                  }
                  else
                  {
                    drawing.Select(clicked, false, true, false, true, true);
                  }
                  selectionChanged = true;
                }
              }
              else if (!clicked.Selected && !clicked.IsAssignedAction())
              {
                drawing.Select(clicked, true, true, false, true, true);
                selectionChanged = true;
              }
            }
            resizeAnchor = ResizeAnchor.None;
            adjustHandle = null;
            editingObject = null;
          }
          // Cleared on every release that reaches here, before the target's interaction gets the
          // event with offset bounds.
          isCropping = false;
          Rectangle bounds = GetShapeBounds(editingTarget, drawing, view, rowViewport, columnViewport, scale);
          bounds.X += offsetX;
          bounds.Y += offsetY;
          ShapeInteraction interaction = GetControlKind(editingTarget);
          if (interaction != null)
          {
            if (interaction.gpx)
            {
              FarPoint.Win.Spread.Chart.ChartShape.m_at(sheet.ActiveView.DrawingContainer, view, rowViewport, columnViewport);
            }
            // When the interaction handles the event and text editing is not possible, the release
            // ends here. The finally block still restores isLayoutPending.
            if (interaction.ann(view, editingTarget, bounds, ref hitTest, args) && !canEditText)
            {
              clickPending = false;
              editMode = TrackingMode.Mode0;
              return true;
            }
          }
        }
        finally
        {
          spreadControl.isLayoutPending = wasLayoutPending;
          if (selectionChanged && !view.EditMode)
          {
            view.RefreshFormulaTextBox(false);
          }
        }
      }
    }

    if (canEditText)
    {
      // An unmoved release resets tracking. For a pending click, it begins text editing on the
      // nearest shape that supports text.
      if (!_hasMoved)
      {
        editMode = TrackingMode.Mode0;
        editingObject = null;
        resizeAnchor = ResizeAnchor.None;
        adjustHandle = null;
        spread.Capture = false;
        UpdateResizeCursor(ResizeAnchor.None, true);
        if (clickPending)
        {
          clickPending = false;
          // && binds tighter than ||, so the locked-text check applies only when nothing is
          // selected.
          if (drawing.SelectedDrawingObjectCount == 1 || drawing.SelectedDrawingObjectCount == 0 && !editingTarget.LockedText)
          {
            Shape textShape = FindShapeAncestor(editingTarget);
            if (textShape != null && textShape.IsSupportedText())
            {
              BeginTextEdit(view, rowViewport, columnViewport, sheet, textShape, '\0');
            }
          }
        }
        drawing.StopMouseAction();
        return true;
      }
      // A moved release either finishes a resize (resizeAnchor set) or commits a move or copy of
      // editingObject. anchor keeps resizeAnchor's value for the commands built below.
      bool wasPending = spreadControl.isLayoutPending;
      ResizeAnchor anchor = resizeAnchor;
      try
      {
        spreadControl.isLayoutPending = true;
        if (resizeAnchor != ResizeAnchor.None)
        {
          // Runs before ResizeSelectedShapes and the final command, so the commit starts from the
          // state UndoPendingCommand restores.
          UndoPendingCommand();
          spread.Capture = false;
          spread.Cursor = null;
          ResizeSelectedShapes(view, sheet, baseSize, true);
          Shape[] shapes = GetSelectedShapes(drawing.SelectedDrawingObjects, true);
          IShape resized = editingObject as IShape;
          if (resized != null && resized.Connector)
          {
            // For connectors, originalSize is clamped so that beginPoint plus size never goes
            // negative. Example: beginPoint.X = 30 with width -50 becomes width -30, ending at 0.
            if (beginPoint.X + originalSize.Width < 0)
            {
              originalSize.Width = -beginPoint.X;
            }
            if (beginPoint.Y + originalSize.Height < 0)
            {
              originalSize.Height = -beginPoint.Y;
            }
            beginConnectShape = null;
            connectorTargetAlt = null;
            if (chartTarget != null)
            {
              InvalidateObject(view, sheet, chartTarget);
            }
          }

          Keys keys = System.Windows.Forms.Control.ModifierKeys;

          if ((keys & Keys.Shift) != 0)
          {
            if (resizeAnchor == ResizeAnchor.Left || resizeAnchor == ResizeAnchor.Top || resizeAnchor == ResizeAnchor.Right || resizeAnchor == ResizeAnchor.Bottom)
            {
              // With Shift held on an edge anchor, baseSize is replaced by the result of
              // GetReSizeRatio.
              baseSize = drawing.GetReSizeRatio(editingObject, resizeAnchor, ref baseSize, true);
            }
          }
          Rectangle rectangle = GetDrawingRectangle(view, view.GetViewportWidth(columnViewport, true), view.GetViewportHeight(rowViewport, true), null, editingObject, sheet, worksheet.View.DisplayFormulas, true, 1d);

          // A zero width or height is replaced by 1/scale, so multiplying by baseSize cannot
          // collapse the size to 0. Example: scale 2 gives 0.5.
          double width = rectangle.Width == 0 ? 1f / scale : rectangle.Width;
          double height = rectangle.Height == 0 ? 1f / scale : rectangle.Height;
          if (!(editingObject is ConnectionShape))
          {
            originalSize.Width = baseSize.Width * width;
            originalSize.Height = baseSize.Height * height;
          }
          Command command = null;
          bool cropping = false;
          Picture picture = null;
          bool mirror = view.IsRightToLeft() && !(((ISheet)worksheet).Type == WorksheetType.Chart);

          // When the only selected shape is the tracked editingShape, it gets a connector-attach,
          // crop or single-shape resize command. Otherwise the outcome is a crop, a finished
          // rectangle selection when CanHitTest, or a resize of all selected shapes.
          if (shapes != null && shapes.Length == 1 && shapes[0] == editingShape)
          {
            ConnectionShape connector = editingObject as ConnectionShape;
            if (connector != null && chartTargetIndex >= 0)
            {
              command = new ShapeActionsCommand(connector, chartTarget, chartTargetIndex, connectorDirection);
            }
            else if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Cropping)
            {
              cropping = true;
              picture = drawing.ShapeEditingData.TargetPicture;
              command = CreateCropCommand(drawing, mirror, anchor, keys, view, rowViewport, columnViewport);
            }
            else
            {
              command = new ShapeActionsCommand((Shape)editingObject, (Shape[])null, anchor, originalSize.Width, originalSize.Height, ctrlActive, true, mirror, 1d);
            }
          }
          else if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Cropping)
          {
            cropping = true;
            picture = drawing.ShapeEditingData.TargetPicture;
            command = CreateCropCommand(drawing, mirror, anchor, keys, view, rowViewport, columnViewport);
          }
          else if (CanHitTest)
          {
            FinishRectangleSelection(false);
          }
          else
          {
            double resizeWidth = originalSize.Width;
            command = new ShapeActionsCommand((Shape)editingObject, shapes, anchor, resizeWidth, originalSize.Height, ctrlActive, true, mirror, 1d);
          }

          // Tracking state is cleared before Execute. StartCropping runs after the crop command
          // has been applied.
          chartTargetIndex = -1;
          chartTarget = null;
          baseSize = Size.Empty;
          resizeAnchor = ResizeAnchor.None;
          PaintShapesInViewports(view, sheet, true, true);

          if (editingObject != null && editingObject != editingObject.Root)
          {
            PaintObjectInCells(view, rowViewport, columnViewport, sheet, editingObject.Root, false, false);
          }

          editMode = TrackingMode.Mode0;
          _hasMoved = false;
          editingObject = null;
          isConnectorDragging = false;
          isMoving = false;
          ctrlActive = false;

          if (command != null)
          {
            view.UndoManager.Execute(command);
          }
          if (cropping)
          {
            StartCropping(picture, mirror);
          }
        }
        else if (editingObject != null && _hasMoved)
        {
          // A drag that began as a copy drag shows the move/copy menu instead of committing. The
          // finally block still runs, but StopMouseAction is skipped on that path.
          if (wasCopyOnDrag)
          {
            ShowMoveCopyMenu(e);
            return true;
          }
          // The current Ctrl state is passed when committing the moved objects.
          CommitDuplicateOperation(view, rowViewport, columnViewport, sheet, (System.Windows.Forms.Control.ModifierKeys & Keys.Control) != 0);
        }
        drawing.StopMouseAction();
      }
      finally
      {
        spreadControl.isLayoutPending = wasPending;
        if (!view.EditMode)
        {
          view.RefreshFormulaTextBox(false);
        }
      }

      return true;
    }
    // No branch consumed the release, so false is returned.
    return false;
  }
}
#endregion
