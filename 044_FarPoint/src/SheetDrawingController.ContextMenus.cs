/*
 * Context menus and commit steps for drawing objects on a worksheet: a crop/resize command for
 * pictures, the move-or-copy menu shown after a drag, and the context menus for a shape, a shape
 * node and a chart. CreateCropCommand and CommitDuplicateOperation move edit rectangles in and out
 * of an unflipped, unrotated space around each picture's center. They then build a
 * ShapeActionsCommand, which CommitDuplicateOperation runs through the view's undo manager. The
 * menus are built lazily and cached in fields, and handlers raised by the control may cancel or
 * replace them. Shared tracking fields such as editMode, editingObject and _hasMoved are reset
 * once an edit ends.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Controls;
using GcSpread = GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;

internal sealed partial class SheetDrawingController
{
  /// <summary>
  /// Builds the command for a crop-handle drag, returning new edit bounds (rect1) and picture
  /// source bounds (rect2) next to the saved _editingBounds and _pictureSourceBounds. In
  /// CropPreview state the source image rectangle is resized; otherwise the visible bounds are
  /// resized and the source rectangle is moved along with them.
  /// </summary>
  private GrapeCity.Spreadsheet.Commands.ShapeActionsCommand CreateCropCommand(
    GrapeCity.Spreadsheet.Drawing.WorksheetDrawing worksheetDrawing,
    bool isCrop,
    GrapeCity.Spreadsheet.Drawing.ResizeAnchor anchor,
    Keys modifierKeys,
    SpreadView sv,
    int rowViewportIndex,
    int columnViewportIndex)
  {
    Picture shape1 = (Picture) worksheetDrawing.ShapeEditingData.Shape;
    GrapeCity.Drawing.Rectangle rect1 = this._editingBounds;
    GrapeCity.Drawing.Rectangle rect2 = this._pictureSourceBounds;
    // Undoes the shape's flips so that the resize math below works on unflipped rectangles. The
    // rectangles are reflected again at the end with the target picture's flips.
    this.ReflectRectangleAroundCenter(shape1.HorizontalFlip, shape1.VerticalFlip, ref rect1, ref rect2, false);
    GrapeCity.Drawing.Size size = this.baseSize;
    // num1 is 1 in CropPreview and 0 otherwise, and it picks the object the resize ratio is taken
    // from. The aspect-ratio lock is honoured only in preview, where that object is the source
    // image.
    int num1 = worksheetDrawing.ShapeEditingData.ProcessingState == GrapeCity.Spreadsheet.Drawing.ProcessingState.CropPreview ? 1 : 0;
    GrapeCity.Spreadsheet.Drawing.DrawingObject dataSourceDrawingObject = num1 != 0 ? worksheetDrawing.ShapeEditingData.SourceImage : (GrapeCity.Spreadsheet.Drawing.DrawingObject) shape1;
    bool lockAspectRatio = num1 != 0 && ((GrapeCity.Spreadsheet.Drawing.Shape) dataSourceDrawingObject).LockAspectRatio;
    GrapeCity.Drawing.Size reSizeRatio = worksheetDrawing.GetReSizeRatio(dataSourceDrawingObject, this.resizeAnchor, ref size, lockAspectRatio);
    if (num1 != 0)
    {
      double rotation = shape1.Rotation;
      if (rotation != 0.0)
      {
        // The resize is done in screen orientation: rect2 is turned by the shape's rotation around
        // rect1's center, resized, then turned back by the same angle. The degrees become radians
        // through the factor π/180.
        GrapeCity.Drawing.Point center = new GrapeCity.Drawing.Point(rect1.X + rect1.Width / 2.0, rect1.Y + rect1.Height / 2.0);
        rect2 = GrapeCity.Drawing.GeometryHelper.Rotate(center, rect2, rotation * Math.PI / 180.0);
      }
      // A Control key in the modifiers is passed as a flag to the resize.
      rect2 = worksheetDrawing.GetPreviewResizeRectangle(dataSourceDrawingObject, dataSourceDrawingObject, rect2, anchor, reSizeRatio, (modifierKeys & Keys.Control) != Keys.None, true);
      if (rotation != 0.0)
      {
        GrapeCity.Drawing.Point center = new GrapeCity.Drawing.Point(rect1.X + rect1.Width / 2.0, rect1.Y + rect1.Height / 2.0);
        rect2 = GrapeCity.Drawing.GeometryHelper.Rotate(center, rect2, -rotation * Math.PI / 180.0);
      }
    }
    else
    {
      rect1 = worksheetDrawing.GetPreviewResizeRectangle(dataSourceDrawingObject, dataSourceDrawingObject, rect1, anchor, reSizeRatio, (modifierKeys & Keys.Control) != Keys.None, true);
      double rotation = shape1.Rotation;
      if (rotation != 0.0)
      {
        // The bounds' center may have moved during the resize, so the source rectangle is rotated
        // forward around the old center and back around the new one. This keeps it fixed relative
        // to the rotated picture.
        GrapeCity.Drawing.Point center1 = new GrapeCity.Drawing.Point(this._editingBounds.X + this._editingBounds.Width / 2.0, this._editingBounds.Y + this._editingBounds.Height / 2.0);
        GrapeCity.Drawing.Point center2 = new GrapeCity.Drawing.Point(rect1.X + rect1.Width / 2.0, rect1.Y + rect1.Height / 2.0);
        rect2 = GrapeCity.Drawing.GeometryHelper.Rotate(center1, rect2, rotation * Math.PI / 180.0);
        rect2 = GrapeCity.Drawing.GeometryHelper.Rotate(center2, rect2, -rotation * Math.PI / 180.0);
      }
      // For a crop of a top-level picture, both rectangles are shifted by the negated sum of the
      // left and right edge changes. Example: old bounds 10..110 and new bounds 0..110 give x =
      // -(0 + -10) = 10, so rect1 becomes 10..120.
      if (isCrop && ((GrapeCity.Spreadsheet.Drawing.DrawingObject) shape1).Parent == null)
      {
        double x = -(rect1.Right - this._editingBounds.Right + rect1.Left - this._editingBounds.Left);
        rect1.Offset(x, 0.0);
        rect2.Offset(x, 0.0);
      }
    }
    Picture targetPicture = (Picture) worksheetDrawing.ShapeEditingData.TargetPicture;
    this.ReflectRectangleAroundCenter(targetPicture.HorizontalFlip, targetPicture.VerticalFlip, ref rect1, ref rect2, false);
    GrapeCity.Drawing.Rectangle rect = rect1;
    // A grouped, rotated target is clamped to the layout in its on-screen orientation. Rotation/45
    // gives an octant number, and octants 1–2 and 5–6 (45°–135°, 225°–315°) count as
    // near-vertical. In those cases the rectangle is turned a quarter turn around the
    // group-selected shape's center, clamped, then turned back. Example: 90° gives 2 and is
    // rotated; 30° gives 0.67 and is not.
    if (((GrapeCity.Spreadsheet.Drawing.DrawingObject) targetPicture).Parent != null && targetPicture.Rotation != 0.0)
    {
      GcSpread.Shape targetSelectedShape = worksheetDrawing.FindTargetSelectedShape((GcSpread.Shape) targetPicture);
      GrapeCity.Drawing.Rectangle clipBoundsMin = worksheetDrawing.GetRectangle((GrapeCity.Drawing.IDrawingContext) null, (GcSpread.DrawingObject) targetSelectedShape, 1.0, 1.0, true);
      GrapeCity.Drawing.Point center3 = new GrapeCity.Drawing.Point(clipBoundsMin.X + clipBoundsMin.Width / 2.0, clipBoundsMin.Y + clipBoundsMin.Height / 2.0);
      double num2 = GrapeCity.Drawing.GeometryHelper.ToPositiveDegree(targetPicture.Rotation) / 45.0;
      if (1.0 <= num2 && num2 < 3.0 || 5.0 <= num2 && num2 < 7.0)
        rect = GrapeCity.Drawing.GeometryHelper.Rotate(center3, rect, Math.PI / 2.0);
      worksheetDrawing.PullRectangleInsideLayout(ref rect);
      if (1.0 <= num2 && num2 < 3.0 || 5.0 <= num2 && num2 < 7.0)
        rect = GrapeCity.Drawing.GeometryHelper.Rotate(center3, rect, -1.5707963267948966);
    }
    else
      worksheetDrawing.PullRectangleInsideLayout(ref rect);
    // Whatever shift the layout clamp applied to rect1 is also applied to rect2, so that the
    // picture source stays aligned with its frame.
    double x1 = rect.X - rect1.X;
    double y = rect.Y - rect1.Y;
    rect1 = rect;
    rect2.Offset(x1, y);
    return GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Crop(targetPicture, this._editingBounds, this._pictureSourceBounds, rect1, rect2, isCrop);
  }

  /// <summary>
  /// Returns a horizontal offset in unscaled units for a free-form shape. It is built from the
  /// free-form geometry bounds and a clip rectangle, and its height is always 0. A chart shape
  /// returns Size.Empty.
  /// </summary>
  private GrapeCity.Drawing.Size CalculateFreeFormSize(
    GcSpread.Shape shape,
    GcSpread.WorksheetDrawing worksheetDrawing,
    GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder ffBuilder,
    bool isToggleCrop)
  {
    // The result is divided by this factor at the end, to remove the active view's horizontal
    // scale.
    double scaleDimensionX = this.spreadControl.ActiveView.ScaleDimensionX;
    if (shape.FindChartShape(false) != null)
      return GrapeCity.Drawing.Size.Empty;
    GrapeCity.Drawing.Rectangle clipBoundsMin;
    GrapeCity.Drawing.Rectangle rect1;
    // For a grouped shape the clip is the group root's anchor rectangle moved to the origin. The
    // geometry bounds are placed at the shape's own position inside the root and then unioned with
    // every sibling's rectangle. The result spans the whole group.
    if (shape.Parent != null)
    {
      GcSpread.GroupShape root = (GcSpread.GroupShape) shape.Root;
      clipBoundsMin = worksheetDrawing.GetRectangleFromAnchorPoints((GrapeCity.Drawing.IDrawingContext) null, (GcSpread.DrawingObject) root, isToggleCrop, true, 1.0);
      clipBoundsMin.Location = new GrapeCity.Drawing.Point();
      GcSpread.Shape[] childrenShapes = GcSpread.WorksheetDrawing.GetChildrenShapes((GcSpread.ICompositeShape) root, false);
      GrapeCity.Drawing.Rectangle rectangle = root.CalculateRect((GrapeCity.Drawing.IDrawingContext) null, (GcSpread.DrawingObject) shape, clipBoundsMin, 1.0);
      rect1 = worksheetDrawing.GetGeometryBounds(ffBuilder);
      if (shape.HorizontalFlip)
      {
        // A horizontally flipped child has its geometry bounds mirrored within its own width
        // before they are placed.
        double num1 = -(rect1.Right - rectangle.Width + rect1.Left);
        rect1.X += num1;
      }
      rect1.Offset(rectangle.X, rectangle.Y);
      for (int index = 0; index < childrenShapes.Length; ++index)
      {
        if (childrenShapes[index] != shape)
          rect1.Union(root.CalculateRect((GrapeCity.Drawing.IDrawingContext) null, (GcSpread.DrawingObject) childrenShapes[index], clipBoundsMin, 1.0));
      }
    }
    else
    {
      clipBoundsMin = worksheetDrawing.GetRectangleFromAnchorPoints((GrapeCity.Drawing.IDrawingContext) null, (GcSpread.DrawingObject) shape, isToggleCrop, true, scaleDimensionX);
      rect1 = worksheetDrawing.GetGeometryBounds(ffBuilder);
    }
    double height = 0.0;
    // Negated sum of the bounds' right and left edges less the clip width. Example: clip width 100
    // and bounds 10..80 give -(80 - 100 + 10) = 10. A toggle crop halves this to 5, and a flipped
    // top-level shape inverts its sign.
    double num = -(rect1.Right - clipBoundsMin.Width + rect1.Left);
    if (isToggleCrop)
      num /= 2.0;
    if (shape.HorizontalFlip && shape.Parent == null)
      num = -num;
    return new GrapeCity.Drawing.Size(num / scaleDimensionX, height / scaleDimensionX);
  }

  /// <summary>
  /// Ends a drag by building a move (isDuplicate false) or duplicate (true) command for the
  /// selected shapes, or a crop command while a toggle-crop is active. It then clears the tracking
  /// state and executes the command through the undo manager. The pending command is undone and the
  /// shapes are moved back first, so the command applies the full offset from the original
  /// positions.
  /// </summary>
  private void CommitDuplicateOperation(
    SpreadView sv,
    int rowViewportIndex,
    int columnViewportIndex,
    GrapeCity.Spreadsheet.Worksheet activeWorksheet,
    bool isDuplicate)
  {
    this.UndoPendingCommand();
    this.MoveSelectedShapes(sv, activeWorksheet, false, true);
    GcSpread.WorksheetDrawing drawing = activeWorksheet.Drawing;
    drawing.DeselectConnector();
    GcSpread.Shape[] selectedShapes = this.GetSelectedShapes(drawing.SelectedDrawingObjects, true);
    Command command = (Command) null;
    bool flag1 = false;
    GrapeCity.Spreadsheet.Drawing.IPicture picture = (GrapeCity.Spreadsheet.Drawing.IPicture) null;
    // flag2 marks a Glyph worksheet. flag3 is right-to-left layout on any other sheet type, and it
    // mirrors horizontal offsets below.
    bool flag2 = activeWorksheet.Type == WorksheetType.Glyph;
    bool flag3 = sv.IsRightToLeft() && !flag2;
    GcSpread.Shape shape1 = (GcSpread.Shape) null;
    // A duplicate whose first selected shape cannot be duplicated builds no command. The state
    // reset below still runs.
    if (!isDuplicate || selectedShapes[0].CanDuplicate())
    {
      double ri = this.GetDisplayWidth(activeWorksheet, sv, sv.GetViewportWidth(columnViewportIndex, true), sv.GetViewportHeight(rowViewportIndex, true));
      GrapeCity.Drawing.Size size = this.shapeSize;
      if (this.isMoving)
        this.isMoving = false;
      bool flag4 = drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.ToggleCrop;
      // A child shape dragged in right-to-left layout has its width offset negated. Both operands
      // of & are evaluated here.
      if (this.editingObject.Root != this.editingObject & flag3)
        size.Width = -size.Width;
      if (flag4)
      {
        Picture shape2 = (Picture) drawing.ShapeEditingData.Shape;
        GrapeCity.Drawing.Rectangle rect1 = this._editingBounds;
        GrapeCity.Drawing.Rectangle rect2 = this._pictureSourceBounds;
        this.ReflectRectangleAroundCenter(shape2.HorizontalFlip, shape2.VerticalFlip, ref rect1, ref rect2, flag3);
        double rotation = shape2.Rotation;
        size = this.ConvertToCellSize(drawing, (GcSpread.Shape) shape2, this.shapeSize, ri);
        double width = size.Width;
        double height = size.Height;
        // When a crop is finalized by deletion, rect1's corner is rotated around the original
        // center, moved by the cell offset, and rotated back around the center shifted by that
        // offset. rect2 follows: in right-to-left layout it is moved by twice the width; otherwise
        // its corner is re-rotated the same way.
        if (drawing.ShapeEditingData.ProcessingState == GcSpread.ProcessingState.CropFinalizeDelete)
        {
          if (rotation != 0.0)
          {
            GrapeCity.Drawing.Point center = new GrapeCity.Drawing.Point(rect1.X, rect1.Y);
            GrapeCity.Drawing.Point point1 = new GrapeCity.Drawing.Point(this._editingBounds.X + this._editingBounds.Width / 2.0, this._editingBounds.Y + this._editingBounds.Height / 2.0);
            GrapeCity.Drawing.Point point2 = GrapeCity.Drawing.GeometryHelper.Rotate(point1, center, rotation * Math.PI / 180.0);
            point2.Offset(width, height);
            GrapeCity.Drawing.Point center1 = new GrapeCity.Drawing.Point(point1.X + width, point1.Y + height);
            rect1.Location = GrapeCity.Drawing.GeometryHelper.Rotate(center1, point2, -rotation * Math.PI / 180.0);
            if (flag3)
            {
              rect2 = GrapeCity.Drawing.GeometryHelper.Rotate(point1, rect2, rotation * Math.PI / 180.0);
              rect2.Offset(2.0 * width, 0.0);
              rect2 = GrapeCity.Drawing.GeometryHelper.Rotate(center1, rect2, -rotation * Math.PI / 180.0);
            }
            else
            {
              GrapeCity.Drawing.Point point3 = GrapeCity.Drawing.GeometryHelper.Rotate(point1, rect2.Location, rotation * Math.PI / 180.0);
              rect2.Location = GrapeCity.Drawing.GeometryHelper.Rotate(center1, point3, -rotation * Math.PI / 180.0);
            }
          }
          else
            rect1.Offset(width, height);
        }
        else
        {
          // In the other crop states only the source rectangle moves. Its corner is offset in
          // rotated space when the picture is turned, or directly when it is not.
          if (flag3)
            width = -width;
          if (rotation != 0.0)
          {
            GrapeCity.Drawing.Point center = new GrapeCity.Drawing.Point(rect1.X + rect1.Width / 2.0, rect1.Y + rect1.Height / 2.0);
            GrapeCity.Drawing.Point location = rect2.Location;
            GrapeCity.Drawing.Point point = GrapeCity.Drawing.GeometryHelper.Rotate(center, location, rotation * Math.PI / 180.0);
            point.Offset(width, height);
            rect2.Location = GrapeCity.Drawing.GeometryHelper.Rotate(center, point, -rotation * Math.PI / 180.0);
          }
          else
            rect2.Offset(width, height);
        }
        this.ReflectRectangleAroundCenter(shape2.HorizontalFlip, shape2.VerticalFlip, ref rect1, ref rect2, flag3);
        // Remembered so that cropping restarts on the same target picture once the command has
        // run.
        flag1 = true;
        picture = drawing.ShapeEditingData.TargetPicture;
        command = (Command) GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Crop((Picture) picture, this._editingBounds, this._pictureSourceBounds, rect1, rect2, flag3);
      }
      else
      {
        size = this.ConvertToCellSize(drawing, selectedShapes[0], size, ri, true);
        shape1 = selectedShapes[0].FindChartShape(false);
        // When the display scale is not 1 and the selection includes a chart shape, the offset is
        // clamped so that the selection's union stays inside the chart. A positive move is limited
        // to the room to the chart's right/bottom edge, and a negative move to the union's
        // distance from 0. Example: chart right 500, union right 450 and width 80 give 50.
        if (ri != 1.0 && shape1 != null)
        {
          bool displayFormulas = activeWorksheet.View.DisplayFormulas;
          GrapeCity.Drawing.Rectangle clipBoundsMin = drawing.GetRectangle((GrapeCity.Drawing.IDrawingContext) null, (GcSpread.DrawingObject) shape1, displayFormulas ? 2.0 : 1.0, 1.0, true);
          // On a Glyph sheet the chart rectangle is measured from the origin.
          if (flag2)
            clipBoundsMin.Location = new GrapeCity.Drawing.Point();
          GrapeCity.Drawing.Rectangle unionRectangle = drawing.GetUnionRectangle(selectedShapes, selectedShapes.Length, displayFormulas, 1.0, flag3);
          size.Width = size.Width > 0.0 ? Math.Min(clipBoundsMin.Right - unionRectangle.Right, size.Width) : Math.Max(-unionRectangle.X, size.Width);
          size.Height = size.Height > 0.0 ? Math.Min(clipBoundsMin.Bottom - unionRectangle.Bottom, size.Height) : Math.Max(-unionRectangle.Y, size.Height);
        }
        command = (Command) new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand(selectedShapes, size.Width, size.Height, isDuplicate, flag3, ri);
      }
    }
    // The tracking fields are cleared before the command executes, so it runs with no editing
    // object or drag in progress.
    this.shapeSize = GrapeCity.Drawing.Size.Empty;
    this.PaintShapesInViewports(sv, activeWorksheet, true, true);
    if (this._hasMoved && this.editingObject != this.editingObject.Root)
      this.PaintObjectInCells(sv, rowViewportIndex, columnViewportIndex, activeWorksheet, this.editingObject.Root, false, false);
    this.editMode = TrackingMode.None2;
    this._hasMoved = false;
    this.editingObject = (GrapeCity.Spreadsheet.Drawing.DrawingObject) null;
    this.isConnectorDragging = false;
    if (command != null)
      sv.UndoManager.Execute(command);
    // A resize anchor still pending ends the edit after the command has run.
    if (this.pendingResizeAnchor != GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None)
      this.EndEditing();
    if (flag1)
      this.StartCropping(picture, flag3);
    if (this.activeDrawingObject != null)
    {
      this.ClearActiveObject(sv, activeWorksheet, rowViewportIndex, columnViewportIndex);
      if (flag2 && shape1 != null)
      {
        SpreadChart associatedObject = ((ChartObject) ((GraphicFrame) shape1).GraphicObject).AssociatedObject as SpreadChart;
        associatedObject?.DisableTooltip();
      }
    }
    if (drawing.SelectedDrawingObjectCount != 1 || drawing.SelectedDrawingObjects[0].Type != GrapeCity.Spreadsheet.Drawing.ShapeType.Picture)
      return;
    sv.GetSpreadChartForWorksheet(drawing.Worksheet);
  }

  /// <summary>
  /// Converts a pixel offset into a worksheet distance measured through anchor points. On a Glyph
  /// sheet the offset is only divided by scale; for example (20,10) at scale 2 gives (10,5).
  /// </summary>
  private GrapeCity.Drawing.Size ConvertToCellSize(
    GcSpread.WorksheetDrawing worksheetDrawing,
    GcSpread.DrawingObject drawingObject1,
    GrapeCity.Drawing.Size diff,
    double scale,
    bool isToggleCrop = false)
  {
    if (worksheetDrawing.Worksheet.Type == WorksheetType.Glyph)
      return new GrapeCity.Drawing.Size(diff.Width / scale, diff.Height / scale);
    bool displayFormulas = worksheetDrawing.Worksheet.View.DisplayFormulas;
    GrapeCity.Drawing.Rectangle rectangleFromAnchorPoints1 = worksheetDrawing.GetRectangleFromAnchorPoints((GrapeCity.Drawing.IDrawingContext) null, drawingObject1, displayFormulas, true, 1.0);
    // The start anchor sits at the object's position. The end anchor is the same point moved by
    // diff at the given scale. The distance between them is measured at unit scale, with a
    // horizontal factor of 2 only for a toggle crop while formulas are displayed.
    GrapeCity.Spreadsheet.Drawing.AnchorPoint fromAP = worksheetDrawing.MoveBy(GrapeCity.Spreadsheet.Drawing.AnchorPoint.Origin, rectangleFromAnchorPoints1.X, rectangleFromAnchorPoints1.Y, 1.0);
    GrapeCity.Spreadsheet.Drawing.AnchorPoint toAP = fromAP;
    worksheetDrawing.MoveBy(ref toAP, diff.Width, diff.Height, scale, displayFormulas);
    double width;
    double height;
    worksheetDrawing.GetDistance(ref fromAP, ref toAP, out width, out height, isToggleCrop & displayFormulas ? 2.0 : 1.0, 1.0);
    return new GrapeCity.Drawing.Size(width, height);
  }

  /// <summary>
  /// Shows the context menu for a free-form node or point. It returns true only when a menu was
  /// shown, and false when a BeforeRightClick handler cancels or no menu results.
  /// </summary>
  private bool ShowShapeNodeMenu(
    GrapeCity.Spreadsheet.Worksheet sheet,
    GrapeCity.Spreadsheet.Drawing.Shape shape,
    SpreadView sv,
    int rowViewportIndex,
    int columnViewportIndex,
    double ri,
    GrapeCity.Spreadsheet.API.Drawing.FreeFormNode node,
    int ffNodeIndex,
    int ffSegmentIndex,
    int pointIndex,
    MouseEventArgs e,
    bool isPath)
  {
    ContextMenuStrip contextMenuStrip;
    // When handlers are attached, a freshly built point menu is offered to them, and the menu they
    // leave in the event args is the one shown.
    if (this.spreadControl.HasBeforeRightClickHandlers())
    {
      BeforeRightClickEventArgs rightClickEventArgs = this.spreadControl.RaiseBeforeRightClick((object) node, e, this.CreatePointContextMenu(sheet, shape, sv, rowViewportIndex, columnViewportIndex, ri, node, ffNodeIndex, ffSegmentIndex, pointIndex, isPath), ContextMenuType.ShapeNode);
      if (rightClickEventArgs != null && rightClickEventArgs.Cancel)
        return false;
      contextMenuStrip = rightClickEventArgs.ContextMenuStrip;
    }
    else
      contextMenuStrip = this.CreatePointContextMenu(sheet, shape, sv, rowViewportIndex, columnViewportIndex, ri, node, ffNodeIndex, ffSegmentIndex, pointIndex, isPath);
    if (contextMenuStrip != null)
    {
      this.spreadControl.ActiveView.HideTooltipForMouse(null, 0);
      this._pendingAction = AdjustState._c;
      contextMenuStrip.RightToLeft = this.spreadControl.RightToLeft;
      contextMenuStrip.Show((Control) this.spreadControl, e.Location);
      return true;
    }
    return false;
  }

  /// <summary>
  /// Shows the context menu for a selected shape unless a toggle-crop edit is active. It returns
  /// true when the shape's root is selected, after clearing all drag and adjust tracking state;
  /// that happens whether or not a menu appeared.
  /// </summary>
  private bool ShowShapeContextMenu(GcSpread.Shape selectedShape, MouseEventArgs e)
  {
    if (selectedShape != null && selectedShape.Selected)
    {
      GcSpread.WorksheetDrawing worksheetDrawing = selectedShape.WorksheetDrawing ?? selectedShape.Root.WorksheetDrawing;
      GcSpread.ShapeEditingData shapeEditingData = worksheetDrawing.ShapeEditingData;
      if (shapeEditingData == null || shapeEditingData.EditingType != GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.ToggleCrop)
      {
        ContextMenuStrip contextMenuStrip1 = (ContextMenuStrip) null;
        bool cancelled = false;
        if (this.spreadControl.HasBeforeRightClickHandlers())
        {
          // For the event's menu type, a picture inside a graphic frame counts by the frame's
          // type.
          GrapeCity.Spreadsheet.Drawing.ShapeType type = selectedShape.Type;
          if (selectedShape.Root is GcSpread.GraphicFrame root2)
            type = root2.Type;
          BeforeRightClickEventArgs rightClickEventArgs = this.spreadControl.RaiseBeforeRightClick((object) selectedShape, e, this.CreateShapeContextMenu(selectedShape), type == GrapeCity.Spreadsheet.Drawing.ShapeType.Picture ? ContextMenuType.PictureShape : ContextMenuType.Shape);
          if (rightClickEventArgs != null && rightClickEventArgs.Cancel)
            cancelled = true;
          else
            contextMenuStrip1 = rightClickEventArgs.ContextMenuStrip;
        }
        else
          contextMenuStrip1 = this.CreateShapeContextMenu(selectedShape);
        if (!cancelled)
        {
          // If no menu results, a SpreadContextMenuStrip assigned to the control is filled with
          // items for the shape type and used instead. A menu with no items is not shown.
          if (contextMenuStrip1 == null && this.spreadControl.ContextMenuStrip is SpreadContextMenuStrip contextMenuStrip2)
          {
            contextMenuStrip2.GenerateMenuItems(this.spreadControl, selectedShape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Picture ? ContextMenuType.PictureShape : ContextMenuType.Shape, false);
            contextMenuStrip1 = (ContextMenuStrip) contextMenuStrip2;
          }
          if (contextMenuStrip1 != null && contextMenuStrip1.Items.Count > 0)
          {
            this.spreadControl.ActiveView.HideTooltipForMouse(null, 0);
            this._pendingAction = AdjustState._b;
            contextMenuStrip1.RightToLeft = this.spreadControl.RightToLeft;
            contextMenuStrip1.Show((Control) this.spreadControl, e.Location);
          }
        }
        if (selectedShape.Root.Selected)
        {
          this.resizeAnchor = GcSpread.ResizeAnchor.None;
          this.editMode = TrackingMode.None2;
          this._hasMoved = false;
          this.editingObject = (GcSpread.DrawingObject) null;
          this.isConnectorDragging = false;
          this.clickPending = false;
          this.adjustHandle = (GcSpread.ShapeAdjustHandle) null;
          return true;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// Shows the Move/Copy/Cancel menu after a shape drag. The strip is created once and cached in
  /// contextMenu. Its items are looked up by the names "Move", "Copy" and "Cancel", which
  /// OnMoveCopyMenuItemClicked switches on.
  /// </summary>
  private void ShowMoveCopyMenu(MouseEventArgs e)
  {
    RalraNo spread = this.spreadControl;
    ToolStripMenuItem copyItem;
    ContextMenuStrip contextMenuStrip1 = this.contextMenu;
    if (contextMenuStrip1 == null)
    {
      this.contextMenu = contextMenuStrip1 = new ContextMenuStrip();
      contextMenuStrip1.Renderer = spread.ActiveSkin.dhz;
      float scaleFactor = DPIUtils.ScaleFactor;
      Assembly assembly = typeof (SpreadChartContextMenuStrip).Assembly;
      contextMenuStrip1.Items.Add((ToolStripItem) new ToolStripMenuItem(SpreadResources.p_ab.GetString("RalraNo.ChartContextMenu.Move"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Move.gif", scaleFactor), (EventHandler) null, "Move"));
      copyItem = new ToolStripMenuItem(SpreadResources.p_ab.GetString("RalraNo.ChartContextMenu.Copy"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Copy.gif", scaleFactor), (EventHandler) null, "Copy");
      contextMenuStrip1.Items.Add((ToolStripItem) copyItem);
      contextMenuStrip1.Items.Add((ToolStripItem) new ToolStripSeparator());
      contextMenuStrip1.Items.Add((ToolStripItem) new ToolStripMenuItem(SpreadResources.p_ab.GetString("RalraNo.ChartContextMenu.Cancel"), (System.Drawing.Image) null, (EventHandler) null, "Cancel"));
    }
    else
      copyItem = (ToolStripMenuItem) contextMenuStrip1.Items["Copy"];
    GrapeCity.Spreadsheet.Worksheet activeWorksheet = spread.Workbook.ActiveSheet;
    GcSpread.Shape[] selectedShapes = this.GetSelectedShapes(activeWorksheet.Drawing.SelectedDrawingObjects, true);
    // Copy is offered only when the first selected shape is not a graphic frame.
    if (selectedShapes[0].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.GraphicFrame)
      copyItem.Enabled = false;
    else
      copyItem.Enabled = true;
    // A handler may replace the menu. If it leaves none, the edit is finished with true and
    // nothing is shown.
    if (spread.HasBeforeRightClickHandlers())
    {
      BeforeRightClickEventArgs rightClickEventArgs = spread.RaiseBeforeRightClick((object) activeWorksheet.Shapes.Range((object[]) selectedShapes), e, contextMenuStrip1, ContextMenuType.ShapeDrag);
      if (rightClickEventArgs != null)
      {
        contextMenuStrip1 = rightClickEventArgs.ContextMenuStrip;
        if (contextMenuStrip1 == null)
        {
          this.FinishEditing(true);
          return;
        }
      }
    }
    // Handlers are attached on every show and detached in OnMoveCopyMenuClosing, so they do not
    // pile up on the cached strip.
    contextMenuStrip1.Closing += new ToolStripDropDownClosingEventHandler(this.OnMoveCopyMenuClosing);
    contextMenuStrip1.ItemClicked += new ToolStripItemClickedEventHandler(this.OnMoveCopyMenuItemClicked);
    contextMenuStrip1.RightToLeft = this.spreadControl.RightToLeft;
    contextMenuStrip1.Show((Control) spread, e.Location);
  }

  /// <summary>
  /// Move commits without duplicating and Copy commits with duplication. Cancel, or any other item
  /// in a menu a handler supplied, finishes editing with false. The mouse action stops in every
  /// case.
  /// </summary>
  private void OnMoveCopyMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
  {
    switch (e.ClickedItem.Name)
    {
      case "Move":
        this.CommitDuplicateOperation(this.spreadControl.ActiveView2, this.spreadControl.GetActiveRowViewportIndex(), this.spreadControl.GetActiveColumnViewportIndex(), this.spreadControl.Workbook.ActiveSheet, false);
        break;
      case "Copy":
        this.CommitDuplicateOperation(this.spreadControl.ActiveView2, this.spreadControl.GetActiveRowViewportIndex(), this.spreadControl.GetActiveColumnViewportIndex(), this.spreadControl.Workbook.ActiveSheet, true);
        break;
      default:
        this.FinishEditing(false);
        break;
    }
    this.spreadControl.Workbook.ActiveSheet.Drawing.StopMouseAction();
  }

  /// <summary>
  /// Detaches both handlers for the closed strip. An item click is left to
  /// OnMoveCopyMenuItemClicked; any other close reason, such as Escape or a click elsewhere,
  /// finishes the edit with false.
  /// </summary>
  private void OnMoveCopyMenuClosing(object sender, ToolStripDropDownClosingEventArgs e)
  {
    ContextMenuStrip contextMenuStrip = (ContextMenuStrip) sender;
    contextMenuStrip.Closing -= new ToolStripDropDownClosingEventHandler(this.OnMoveCopyMenuClosing);
    contextMenuStrip.ItemClicked -= new ToolStripItemClickedEventHandler(this.OnMoveCopyMenuItemClicked);
    if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
      return;
    this.FinishEditing(false);
  }

  /// <summary>
  /// Starting from the clicked object, walks up the parents to the first selected shape and reports
  /// selection details. Text editability comes from the clicked object itself, before the walk.
  /// When nothing in the chain is selected, it returns null with zero counts and all flags false.
  /// </summary>
  private GcSpread.Shape FindSelectedShape(
    GcSpread.DrawingObject p,
    out bool isTextEditable,
    out bool isSingleSelection,
    out bool isCurvedText,
    out int numSelectedShapes)
  {
    GcSpread.Shape shape = p as GcSpread.Shape;
    isTextEditable = shape?.IsSupportedText() ?? false;
    while (shape != null && !shape.Selected)
      shape = (GcSpread.Shape) shape.Parent;
    if (shape != null)
    {
      isSingleSelection = false;
      GrapeCity.Spreadsheet.Drawing.IShape chartShape = (GrapeCity.Spreadsheet.Drawing.IShape) null;
      // A group with exactly one selected descendant resolves to that descendant, which is the
      // only case that can report curved (word-art) text.
      if (shape is GcSpread.GroupShape && this.TryFindSingleSelectedShape((GcSpread.GroupShape) shape, ref chartShape))
      {
        numSelectedShapes = 1;
        shape = (GcSpread.Shape) chartShape;
        isSingleSelection = true;
        isCurvedText = shape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.WordArtText;
      }
      else
      {
        GcSpread.WorksheetDrawing worksheetDrawing = shape.WorksheetDrawing ?? shape.Root.WorksheetDrawing;
        GcSpread.Shape[] processingDrawingObjects = worksheetDrawing.GetProcessingDrawingObjects();
        numSelectedShapes = processingDrawingObjects.Length;
        isSingleSelection = numSelectedShapes == 1;
        // Several processing objects that all pass either selectability check are treated as a
        // single selection of the first one.
        if (processingDrawingObjects.Length > 1 && (this.AreAllShapesSelectable(processingDrawingObjects, true) || this.AreAllShapesSelectable(processingDrawingObjects, false)))
        {
          shape = processingDrawingObjects[0];
          isSingleSelection = true;
        }
        isCurvedText = false;
      }
      return shape;
    }
    numSelectedShapes = 0;
    isCurvedText = isSingleSelection = false;
    return (GcSpread.Shape) null;
  }

  /// <summary>
  /// Returns the menu for a chart. A chart with its own non-default ContextMenuStrip gets that
  /// strip. Otherwise a shared strip is cached in cellContextMenu2 and updated for the given shape
  /// on each call.
  /// </summary>
  private ContextMenuStrip ShowChartContextMenu(GcSpread.IShape selectedShape, ChartObject graph)
  {
    SpreadChart associatedObject = graph.AssociatedObject as SpreadChart;
    if (associatedObject != null && !associatedObject.HasDefaultContextMenu() && associatedObject.ContextMenuStrip != null)
      return associatedObject.ContextMenuStrip;
    ContextMenuStripEx contextMenuStripEx1 = this.cellContextMenu2;
    if (contextMenuStripEx1 == null)
    {
      this.cellContextMenu2 = contextMenuStripEx1 = new ContextMenuStripEx();
      contextMenuStripEx1.Renderer = this.spreadControl.ActiveSkin.ContextMenuRenderer;
      ToolStripItemCollection items1 = contextMenuStripEx1.Items;
      items1.AddRange(SpreadChartContextMenuStrip.CreateEditItems(true));
      items1.Add((ToolStripItem) new ToolStripSeparator());
      ToolStripItemCollection itemCollection = items1;
      ToolStripItem[] items2 = SpreadChartContextMenuStrip.CreateChartItems();
      itemCollection.AddRange(items2);
      items1.Add((ToolStripItem) new ToolStripSeparator());
      items1.AddRange(this.CreateGroupingItems(false));
      // Format items are added only if a chart is associated when the cached strip is first built.
      if (associatedObject != null)
      {
        items1.Add((ToolStripItem) new ToolStripSeparator());
        items1.AddRange(SpreadChartContextMenuStrip.CreateFormatItems(associatedObject, true));
      }
      contextMenuStripEx1.Closing += new ToolStripDropDownClosingEventHandler(this.OnContextMenuClosingCheckTarget);
      contextMenuStripEx1.ItemClicked += new ToolStripItemClickedEventHandler(this.OnContextMenuItemClicked2);
    }
    // In the Group submenu, Group is always disabled, Ungroup needs a parent group, and Regroup
    // needs the shape to be regroupable. The parent item is enabled when either of the last two
    // applies.
    ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem) contextMenuStripEx1.Items["Group"];
    ToolStripItemCollection dropDownItems = toolStripMenuItem.DropDownItems;
    bool flag1 = ((IShapeBase) selectedShape).ParentGroup != null;
    bool regroupable = ((IShapeBase) selectedShape).Regroupable;
    toolStripMenuItem.Enabled = flag1 || regroupable;
    dropDownItems["Group"].Enabled = false;
    dropDownItems["Ungroup"].Enabled = flag1;
    dropDownItems["Regroup"].Enabled = regroupable;
    // On a Glyph sheet, Cut, Delete, BringToFront and SendToBack are hidden.
    bool flag2 = this.spreadControl.ActiveSheet.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.Glyph;
    contextMenuStripEx1.Items["Cut"].Visible = !flag2;
    contextMenuStripEx1.Items["Delete"].Visible = !flag2;
    contextMenuStripEx1.Items["BringToFront"].Visible = !flag2;
    contextMenuStripEx1.Items["SendToBack"].Visible = !flag2;
    if (associatedObject != null)
      SpreadChartContextMenuStrip.m_q(associatedObject, contextMenuStripEx1.Items);
    return (ContextMenuStrip) contextMenuStripEx1;
  }
}
