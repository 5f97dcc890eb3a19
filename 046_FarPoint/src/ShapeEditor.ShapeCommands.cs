/*
 * Finishes mouse-driven shape edits on a worksheet by turning drag and crop data into commands,
 * and shows the right-click and drag-end menus that lead to them. CommitShapeAction is the central
 * step. It works out either new crop rectangles or a move offset, resets the shared drag fields
 * (pendingSize, hasMoved, dragTarget, isAdjusting, CurrentInteraction) and runs the command
 * through the view's UndoManager. BuildShapeMenu shows a Move/Copy/Cancel menu. OnMenuItemClicked
 * routes the choice into CommitShapeAction with a duplicate flag, and OnMenuClosing detaches both
 * handlers. Rotated shapes are handled by rotating points about a center into an unrotated frame,
 * adjusting them, and rotating back, with MirrorRectangle applied before and after so the work is
 * done in unflipped space.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.Security.Permissions;
using FarPoint.Win;
using FarPoint.Excel;
using FarPoint.Win.DPISupporting;
using Picture = GrapeCity.Spreadsheet.Drawing.Picture;
using ShapeType = GrapeCity.Spreadsheet.Drawing.ShapeType;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Commands;
using API=GrapeCity.Spreadsheet.API;
using System.Linq;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.DrawingSpace;

internal sealed partial class ShapeEditor
{
    /// <summary>
    /// Builds a Crop command from CropStart (rect) and CropEnd (rect2). In the shadow state only
    /// rect2 is resized. Otherwise rect is resized and rect2 is carried along with it. Both are
    /// then pulled inside the layout by the same shift, so their relative position is kept.
    /// </summary>
    private ShapeActionsCommand BuildCropCommand(WorksheetDrawing drawing, bool duplicate, ResizeAnchor anchor, Keys modifierKeys, SpreadView view, int vIndex, int hIndex)
    {
        var shape = drawing.ShapeEditingData.Shape as Picture;
        var rect = this.CropStart;
        var rect2 = this.CropEnd;
        MirrorRectangle(shape.HorizontalFlip, shape.VerticalFlip, ref rect, ref rect2, false);
        var size = ResizeRatio;
        // In the shadow state the resize ratio is measured against SourceImage, and only that
        // state honours LockAspectRatio.
        var isShadow = drawing.ShapeEditingData.ProcessingState == ShapeEditingData.ProcessingEditState.ProcessingShadow;
        var obj = isShadow ? drawing.ShapeEditingData.SourceImage : shape;
        bool lockAspectRatio = isShadow && ((Shape)obj).LockAspectRatio;
        // The ratio is taken with the resizeAnchor2 field, while the preview resize below uses the
        // anchor parameter.
        size = drawing.GetReSizeRatio(obj, resizeAnchor2, ref size, lockAspectRatio);
        if (isShadow)
        {
            var rotation = shape.Rotation;
            if (rotation != 0)
            {
                // rect2 is turned about rect's center by the rotation (degrees to radians, e.g. 30
                // becomes about 0.5236) so the resize sees it unrotated.
                var c = new GrapeCity.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                rect2 = GeometryHelper.Rotate(c, rect2, rotation * Math.PI / 180);
            }
            // The Control-key flag is passed on to the preview resize; rect itself is not changed
            // in this branch.
            rect2 = drawing.GetPreviewResizeRectangle(obj, obj, rect2, anchor, size, (modifierKeys & Keys.Control) != 0, true);
            if (rotation != 0)
            {
                // rect is unchanged, so rotating back about the same center undoes the turn
                // exactly, apart from the resize.
                var c = new GrapeCity.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                rect2 = GeometryHelper.Rotate(c, rect2, -rotation * Math.PI / 180);
            }
        }
        else
        {
            rect = drawing.GetPreviewResizeRectangle(obj, obj, rect, anchor, size, (modifierKeys & Keys.Control) != 0, true);
            var rotation = shape.Rotation;
            if (rotation != 0)
            {
                // Rotating rect2 forward about the old center and back about the resized rect's
                // center moves it with the center; if the center did not move, the two turns
                // cancel.
                var c1 = new GrapeCity.Drawing.Point(this.CropStart.X + this.CropStart.Width / 2, this.CropStart.Y + this.CropStart.Height / 2);
                var c2 = new GrapeCity.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                rect2 = GeometryHelper.Rotate(c1, rect2, rotation * Math.PI / 180);
                rect2 = GeometryHelper.Rotate(c2, rect2, -rotation * Math.PI / 180);
            }
            if (duplicate && shape.Parent == null)
            {
                // Shifts both rectangles by the negated sum of the left and right edge changes.
                // For example, CropStart 10..110 and rect 20..130 give -(20+10) = -30.
                var offset = -(rect.Right - this.CropStart.Right + rect.Left - this.CropStart.Left);
                rect.Offset(offset, 0);
                rect2.Offset(offset, 0);
            }
        }
        var target = drawing.ShapeEditingData.TargetPicture;
        MirrorRectangle(target.HorizontalFlip, target.VerticalFlip, ref rect, ref rect2, false);
        var newRect = rect;
        if (target.Parent != null && target.Rotation != 0)
        {
            var selectedShape = drawing.FindTargetSelectedShape(target);
            var unit = drawing.GetRectangle(null, selectedShape, 1, 1, true);
            var shapeCenter = new GrapeCity.Drawing.Point(unit.X + unit.Width / 2, unit.Y + unit.Height / 2);
            // Dividing by 45 puts the rotation in eighths of a turn. Ranges 1–3 and 5–7 cover
            // about 45–135 and 225–315 degrees, e.g. 90 gives 2.
            var rotation = GeometryHelper.ToPositiveDegree(target.Rotation) / 45;
            if ((1 <= rotation && rotation < 3) || (5 <= rotation && rotation < 7))
            {
                newRect = GeometryHelper.Rotate(shapeCenter, newRect, Math.PI / 2);
            }
            drawing.PullRectangleInsideLayout(ref newRect);
            if ((1 <= rotation && rotation < 3) || (5 <= rotation && rotation < 7))
            {
                newRect = GeometryHelper.Rotate(shapeCenter, newRect, -Math.PI / 2);
            }
        }
        else
        {
            drawing.PullRectangleInsideLayout(ref newRect);
        }
        // Whatever shift the clamp applied to rect is also applied to rect2. For example, X pulled
        // from -5 to 0 gives dx 5.
        var dx = newRect.X - rect.X;
        var dy = newRect.Y - rect.Y;
        rect = newRect;
        rect2.Offset(dx, dy);
        return ShapeActionsCommand.Crop(target, this.CropStart, this.CropEnd, rect, rect2, duplicate);
    }

    /// <summary>
    /// Gives the horizontal shift that centres a free-form's geometry in its frame, in unscaled
    /// units. Height is always 0 because dx stays 0. Shapes inside a chart return Size.Empty.
    /// </summary>
    private GrapeCity.Drawing.Size ComputeFreeFormSize(Shape shape, WorksheetDrawing drawing, API.Drawing.FreeFormBuilder builder, bool displayFormulas)
    {
        var scaleDimensionX = this.spread.ActiveView.ScaleDimensionX;
        var chart = shape.FindChartShape(false);
        if (chart != null)
            return GrapeCity.Drawing.Size.Empty;
        GrapeCity.Drawing.Rectangle rect, boundingBox;
        if (shape.Parent != null)
        {
            // For a grouped shape the group's rectangle is taken at scale 1 and moved to the
            // origin, so the bounds below are measured in group coordinates.
            var groupShape = (GroupShape)shape.Root;
            rect = drawing.GetRectangleFromAnchorPoints(null, groupShape, displayFormulas, true, 1);
            rect.Location = default(GrapeCity.Drawing.Point);
            var children = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.GetChildrenShapes(groupShape, false);
            GrapeCity.Drawing.Rectangle groupRectangle = groupShape.CalculateRect(null, shape, rect, 1);
            boundingBox = drawing.GetGeometryBounds(builder);
            // Mirrors the geometry bounds inside the group rectangle's width. With Left 10, Right
            // 40 and width 100, offset = -(40-100+10) = 50, giving 60..90.
            if (shape.HorizontalFlip)
            {
                var offset = -(boundingBox.Right - groupRectangle.Width + boundingBox.Left);
                boundingBox.X += offset;
            }
            // Moves the bounds from the shape's own frame to its place inside the group.
            boundingBox.Offset(groupRectangle.X, groupRectangle.Y);
            for (int i = 0; i < children.Length; i++)
            {
                // The shape itself is skipped because its geometry bounds already stand in for it;
                // every sibling's rectangle is unioned in.
                if (children[i] != shape)
                {
                    boundingBox.Union(groupShape.CalculateRect(null, children[i], rect, 1));
                }
            }
        }
        else
        {
            // A top-level shape uses the view's zoom, and the result is divided back by it. For
            // example, Left 10, Right 90, width 120 gives dy 20 and, at scale 2, a Width of 10.
            rect = drawing.GetRectangleFromAnchorPoints(null, shape, displayFormulas, true, scaleDimensionX);
            boundingBox = drawing.GetGeometryBounds(builder);
        }
        var dx = 0.0;
        // The value is the negated amount by which the geometry bounds are off-center inside rect,
        // in scaled units. It is halved when displayFormulas is set and negated for a flipped top-level shape.
        // The width and height arguments are passed as (dy, dx), so the horizontal shift is placed
        // in Width.
        var dy = -(boundingBox.Right - rect.Width + boundingBox.Left);
        if (displayFormulas) dy /= 2;
        if (shape.HorizontalFlip && shape.Parent == null) dy = -dy;
        return new GrapeCity.Drawing.Size(dy / scaleDimensionX, dx / scaleDimensionX);
    }

    private void CommitShapeAction(SpreadView view, int vIndex, int hIndex, GrapeCity.Spreadsheet.Worksheet sheet, bool duplicate)
    {
        // Undoes the last command, then moves the selected shapes, before the final command is
        // built from the pending drag data.
        UndoLastCommand();
        MoveSelectedShapes(view, sheet, false, true);
        var drawing = sheet.Drawing;
        drawing.DeselectConnector();
        var array = GetSelectedShapes(drawing.SelectedDrawingObjects, true);
        var command = (Command)null;
        var setCropArg = false;
        IPicture targetPicture = null;
        // Chart sheets are named OLE picture sheets here, and right-to-left layout is ignored on
        // them.
        var isOLEPictureSheet = ((ISheet)sheet).Type == WorksheetType.ChartSheet;
        var isRightToLeft = view.IsRightToLeftLayout() && !isOLEPictureSheet;
        Shape chart = null;
        // array[0] must exist. When a copy is asked for but the first shape can't be duplicated,
        // no command is made, but the state reset below still runs.
        if (!duplicate || array[0].CanDuplicate())
        {
            var scaleDimensionX = GetZoomScale(sheet, view, view.GetViewportWidth(hIndex, true), view.GetViewportHeight(vIndex, true));
            // pendingSize holds the screen offset gathered during the drag.
            var drawingOffset = this.pendingSize;
            if (this.hasPendingDrag)
                this.hasPendingDrag = false;
            var existsCropShape = drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Crop;
            // For a shape inside a group in right-to-left layout, the horizontal drag is reversed.
            if (this.dragTarget.Root != this.dragTarget && isRightToLeft)
                drawingOffset.Width = -drawingOffset.Width;
            if (existsCropShape)
            {
                var shape = drawing.ShapeEditingData.Shape as Picture;
                var rect = this.CropStart;
                var rect2 = this.CropEnd;
                MirrorRectangle(shape.HorizontalFlip, shape.VerticalFlip, ref rect, ref rect2, isRightToLeft);

                var rotation = shape.Rotation;
                drawingOffset = MeasureMoveOffset(drawing, shape, this.pendingSize, scaleDimensionX);
                var dx = drawingOffset.Width;
                var dy = drawingOffset.Height;
                // In the determine state the frame rect moves with the drag. In the other states
                // rect2 moves inside rect.
                if (drawing.ShapeEditingData.ProcessingState == ShapeEditingData.ProcessingEditState.ProcessingDetermine)
                {
                    if (rotation != 0)
                    {
                        // The top-left corner is turned about the old center, moved by the drag,
                        // then turned back about the moved center p = center + (dx, dy).
                        var p0 = new GrapeCity.Drawing.Point(rect.X, rect.Y);
                        var center = new GrapeCity.Drawing.Point(this.CropStart.X + this.CropStart.Width / 2, this.CropStart.Y + this.CropStart.Height / 2);
                        p0 = GeometryHelper.Rotate(center, p0, rotation * Math.PI / 180);
                        p0.Offset(dx, dy);
                        var p = new GrapeCity.Drawing.Point(center.X+ dx, center.Y+ dy);
                        rect.Location = GeometryHelper.Rotate(p, p0, -rotation * (Math.PI / 180));
                        if (isRightToLeft)
                        {
                            rect2 = GeometryHelper.Rotate(center, rect2, rotation * Math.PI / 180);
                            // In right-to-left layout rect2 is shifted by twice dx while in the
                            // turned frame.
                            rect2.Offset(2 * dx, 0);
                            rect2 = GeometryHelper.Rotate(p, rect2, -rotation * Math.PI / 180);
                        }
                        else
                        {
                            var p1 = GeometryHelper.Rotate(center, rect2.Location, rotation * Math.PI / 180);
                            rect2.Location = GeometryHelper.Rotate(p, p1, -rotation * Math.PI / 180);
                        }
                    }
                    else
                    {
                        rect.Offset(dx, dy);
                    }
                }
                else
                {
                    // Outside the determine state the horizontal drag is reversed for
                    // right-to-left before moving rect2.
                    if (isRightToLeft)
                        dx = -dx;
                    if (rotation != 0)
                    {
                        // rect2's corner is moved by the drag in rect's rotated frame and turned
                        // back about the same center.
                        var c1 = new GrapeCity.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                        var loc = rect2.Location;
                        loc = GeometryHelper.Rotate(c1, loc, rotation * Math.PI / 180);
                        loc.Offset(dx, dy);
                        rect2.Location = GeometryHelper.Rotate(c1, loc, -rotation * Math.PI / 180);
                    }
                    else
                    {
                        rect2.Offset(dx, dy);
                    }
                }
                MirrorRectangle(shape.HorizontalFlip, shape.VerticalFlip, ref rect, ref rect2, isRightToLeft);

                // Remembers the target so StartCropping can reopen crop mode after the command has
                // run.
                setCropArg = true;
                targetPicture = drawing.ShapeEditingData.TargetPicture;
                command = ShapeActionsCommand.Crop((Picture)targetPicture, this.CropStart, this.CropEnd, rect, rect2, isRightToLeft);
            }
            else
            {
                // The offset is measured against the first selected shape, with rotatedOutput set.
                drawingOffset = MeasureMoveOffset(drawing, array[0], drawingOffset, scaleDimensionX, true);
                chart = array[0].FindChartShape(false);
                // When zoomed, the offset is clamped so the union of the selection stays inside
                // the chart. For example, chart Right 400, union Right 380 and Width 50 give 20;
                // union X 15 and Width -40 give -15.
                if (scaleDimensionX != 1 && chart != null)
                {
                    var showFormulas = sheet.View.DisplayFormulas;
                    var chartRect = drawing.GetRectangle(null, chart, showFormulas ? 2 : 1, 1, true);
                    // On a chart sheet the chart rectangle is taken at the origin.
                    if (isOLEPictureSheet)
                        chartRect.Location = default(GrapeCity.Drawing.Point);
                    var rect = drawing.GetUnionRectangle(array, array.Length, showFormulas, 1, isRightToLeft);
                    drawingOffset.Width = drawingOffset.Width > 0 ?
                        Math.Min(chartRect.Right - rect.Right, drawingOffset.Width) : Math.Max(-rect.X, drawingOffset.Width);
                    drawingOffset.Height = drawingOffset.Height > 0 ?
                        Math.Min(chartRect.Bottom - rect.Bottom, drawingOffset.Height) : Math.Max(-rect.Y, drawingOffset.Height);
                }
                command = new ShapeActionsCommand(array, drawingOffset.Width, drawingOffset.Height, duplicate, isRightToLeft, scaleDimensionX);
            }
        }
        // The drag state is cleared and repainted before the command runs, so the command starts
        // from a clean state.
        this.pendingSize = GrapeCity.Drawing.Size.Empty;
        PaintShapesInViewports(view, sheet, true, true);
        // After moving a shape inside a group, the whole group root is repainted.
        if (this.hasMoved && this.dragTarget != this.dragTarget.Root)
        {
            PaintObjectInViewports(view, vIndex, hIndex, sheet, this.dragTarget.Root, false, false);
        }
        this.CurrentInteraction = ShapeInteraction.None;
        this.hasMoved = false;
        this.dragTarget = null;
        this.isAdjusting = false;

        if (command != null)
        {
            view.UndoManager.Execute(command);
        }
        // A live resize anchor means a resize was in progress, so it is ended after the command.
        var deleteAction = this.resizeAnchor != ResizeAnchor.None;
        if (deleteAction)
            EndResize();
        if (setCropArg)
            StartCropping((Picture)targetPicture, isRightToLeft);
        if (this.ActiveDrawingObject != null)
        {
            ClearActiveObject(view, sheet, vIndex, hIndex);
            // On a chart sheet, the chart's tooltip is turned off once the active object is
            // cleared.
            if (isOLEPictureSheet && chart != null)
            {
                var chartObject = (ChartObject)((GraphicFrame)chart).GraphicObject;
                var spreadChart = chartObject.AssociatedObject as FarPoint.Win.Spread.Chart.SpreadChart;
                if (spreadChart != null)
                    spreadChart.DisableTooltip();
            }
        }
        // A single selected graphic frame also selects its chart on the sheet.
        if (drawing.SelectedDrawingObjectCount == 1 && drawing.SelectedDrawingObjects[0].Type == ShapeType.GraphicFrame)
        {
            view.SelectChartOnSheet(drawing.Worksheet);
        }
    }

    /// <summary>
    /// Converts a screen drag ds into a sheet distance. Anchor points are placed at the shape's
    /// corner and at that corner plus ds, then measured between. On a chart sheet it simply
    /// divides, e.g. 30×20 at 1.5 gives 20×13.33.
    /// </summary>
    private GrapeCity.Drawing.Size MeasureMoveOffset(WorksheetDrawing drawing, DrawingObject shape, GrapeCity.Drawing.Size ds, double scaleRatio, bool rotatedOutput = false)
    {
        if (((ISheet)drawing.Worksheet).Type == WorksheetType.ChartSheet)
            return new GrapeCity.Drawing.Size(ds.Width / scaleRatio, ds.Height / scaleRatio);

        var isDisplayFormulas = drawing.Worksheet.View.DisplayFormulas;
        AnchorPoint ap1 = AnchorPoint.Origin, ap2 = AnchorPoint.Origin;
        // Rounds to 7 digits, so all three calls below get the same ratio.
        scaleRatio = Math.Round(scaleRatio, 7);
        // With rotatedOutput and formulas shown, the horizontal ratio is doubled, and the same
        // mode is passed to MoveBy and GetDistance (factor 2).
        var validDimensionRatio = rotatedOutput && isDisplayFormulas ? scaleRatio * 2 : scaleRatio;
        var rect = drawing.GetRectangle(null, shape, validDimensionRatio, scaleRatio, true);
        var x = rect.X;
        var y = rect.Y;
        drawing.MoveBy(ref ap1, x, y, scaleRatio, rotatedOutput && isDisplayFormulas);
        x += ds.Width;
        y += ds.Height;
        drawing.MoveBy(ref ap2, x, y, scaleRatio, rotatedOutput && isDisplayFormulas);

        double cx, cy;
        drawing.GetDistance(ref ap1, ref ap2, out cx, out cy, rotatedOutput && isDisplayFormulas ? 2 : 1, 1);
        return new GrapeCity.Drawing.Size(cx, cy);
    }

    /// <summary>
    /// Shows the free-form node menu. With BeforeRightClick handlers, the built menu goes through
    /// the event: Cancel gives false, otherwise the event's menu is used. Returns true only when a
    /// menu is shown, and sets dragHandler to Locked.
    /// </summary>
    private bool ShowFreeFormNodeMenu(GrapeCity.Spreadsheet.Worksheet sheet, Shape sd, SpreadView view, int row, int col, double ratio, API.Drawing.FreeFormNode pt, int index, int rowViewportIndex, int colViewportIndex, MouseEventArgs e, bool needAdjustHandle)
    {
        ContextMenuStrip contextMenu = null;
        if (this.spread.HasBeforeRightClickHandlers())
        {
            var evt = this.spread.RaiseBeforeRightClick(pt, e, BuildShapePointMenu(sheet, sd, view, row, col, ratio, pt, index, rowViewportIndex, colViewportIndex, needAdjustHandle), ContextMenuType.ShapeNode);
            if (evt != null && evt.Cancel)
                return false;
            else
                contextMenu = evt.ContextMenuStrip;
        }
        else
            contextMenu = BuildShapePointMenu(sheet, sd, view, row, col, ratio, pt, index, rowViewportIndex, colViewportIndex, needAdjustHandle);
        if (contextMenu != null)
        {
            this.spread.ActiveView.HideToolTip(null, 0);
            dragHandler = CloseState.Locked;
            contextMenu.RightToLeft = this.spread.RightToLeft;
            contextMenu.Show(this.spread, e.Location);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows a selected shape's context menu; it returns false at once during crop editing. The
    /// menu type is Chart when the shape or its root is a graphic frame.
    /// </summary>
    private bool ShowShapeContextMenu(Shape shape, MouseEventArgs e)
    {
        if (shape != null && shape.Selected)
        {
            var drawing = shape.WorksheetDrawing ?? shape.Root.WorksheetDrawing;
            var editingData = drawing.ShapeEditingData;
            if (editingData != null && editingData.EditingType == ShapeEditingData.ShapeEditingType.Crop)
                return false;
            else
            {
                ContextMenuStrip contextMenu = null;
                var cancelled = false;
                if (this.spread.HasBeforeRightClickHandlers())
                {
                    var type = shape.Type;
                    if (shape.Root is GraphicFrame frame)
                        type = frame.Type;
                    var evt = this.spread.RaiseBeforeRightClick(shape, e, BuildShapeContextMenu(shape), type == ShapeType.GraphicFrame ? ContextMenuType.Chart : ContextMenuType.Shape);
                    if (evt != null && evt.Cancel)
                        cancelled = true;
                    else
                        contextMenu = evt.ContextMenuStrip;
                }
                else
                    contextMenu = BuildShapeContextMenu(shape);

                if (!cancelled)
                {
                    // If no menu came back, the spread's own SpreadContextMenuStrip fills its
                    // items for the shape type and is used instead.
                    if (contextMenu == null)
                    {
                        var menu = this.spread.ContextMenuStrip as SpreadContextMenuStrip;
                        if (menu != null)
                        {
                            menu.GenerateMenuItems(this.spread, shape.Type == ShapeType.GraphicFrame ? ContextMenuType.Chart : ContextMenuType.Shape, false);
                            contextMenu = menu;
                        }
                    }

                    // An empty menu is not shown.
                    if (contextMenu != null && contextMenu.Items.Count > 0)
                    {
                        this.spread.ActiveView.HideToolTip(null, 0);
                        dragHandler = CloseState.Active;
                        contextMenu.RightToLeft = this.spread.RightToLeft;
                        contextMenu.Show(this.spread, e.Location);
                    }
                }

                // Drag state is reset and true is returned whenever the root is selected, even if
                // the menu was cancelled or not shown.
                if (shape.Root.Selected)
                {
                    this.resizeAnchor2 = ResizeAnchor.None;
                    this.CurrentInteraction = ShapeInteraction.None;
                    this.hasMoved = false;
                    this.dragTarget = null;
                    this.isAdjusting = false;
                    this.isResizing = false;
                    this.adjustHandle = null;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the menu after a shape drag. It is built once and cached in this.contextMenu. Its item
    /// names Move, Copy and Cancel are the keys OnMenuItemClicked switches on.
    /// </summary>
    private void BuildShapeMenu(MouseEventArgs e)
    {
        var spread = this.spread;
        if (this.contextMenu == null)
        {
            this.contextMenu = new ContextMenuStrip();
            this.contextMenu.Renderer = spread.ActiveSkin.MenuRenderer;
            var scaleFactor = DPIUtils.ScaleFactor;
            var assem = typeof(FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip).Assembly;
            this.contextMenu.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.Move"), DPIUtils.GetImage(assem, "FarPoint.Win.Spread.SpreadResources.Chart.Move.gif", scaleFactor), null, "Move"));
            var copyMenu = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.Copy"), DPIUtils.GetImage(assem, "FarPoint.Win.Spread.SpreadResources.Chart.Copy.gif", scaleFactor), null, "Copy");
            this.contextMenu.Items.Add(copyMenu);
            this.contextMenu.Items.Add(new ToolStripSeparator());
            this.contextMenu.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.Cancel"), null, null, "Cancel"));
        }
        var contextMenu1 = (ToolStripMenuItem)this.contextMenu.Items["Copy"];
        var sheet = ((GrapeCity.Spreadsheet.Workbook)spread.Workbook).ActiveSheet;
        var arr = GetSelectedShapes(sheet.Drawing.SelectedDrawingObjects, true);
        // Copy is disabled when the first selected shape is a free-form.
        if (arr[0].Type == ShapeType.FreeForm)
            contextMenu1.Enabled = false;
        else
            contextMenu1.Enabled = true;
        var menu = this.contextMenu;
        if (spread.HasBeforeRightClickHandlers())
        {
            var evt = spread.RaiseBeforeRightClick(((IWorksheet)sheet).Shapes.Range(arr), e, menu, ContextMenuType.ShapeDrag);
            if (evt != null)
            {
                menu = evt.ContextMenuStrip;
                // A handler that returns no menu ends the edit at once with FinishShapeEdit(true),
                // and nothing is shown.
                if (menu == null)
                {
                    FinishShapeEdit(true);
                    return;
                }
            }
        }
        // The handlers are added each time the menu is shown and removed in OnMenuClosing, so they
        // do not pile up on the cached menu.
        menu.Closing += OnMenuClosing;
        menu.ItemClicked += OnMenuItemClicked;
        menu.RightToLeft = this.spread.RightToLeft;
        menu.Show(spread, e.Location);
    }

    private void OnMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        var spread = this.spread;
        var view = spread.ActiveView2;
        var commit = true;
        bool dup = false;
        // Move commits without copying and Copy commits as a duplicate; Cancel or any other item
        // ends the edit without a command.
        switch (e.ClickedItem.Name)
        {
            case "Move":
                dup = false;
                break;
            case "Copy":
                dup = true;
                break;
            default:
                FinishShapeEdit(false);
                commit = false;
                break;
        }
        if (commit)
        {
            CommitShapeAction(view, spread.GetActiveRowViewportIndex(), spread.GetActiveColumnViewportIndex(), ((GrapeCity.Spreadsheet.Workbook)spread.Workbook).ActiveSheet, dup);
        }
        // StopMouseAction runs whatever item was clicked.
        var sheet = ((GrapeCity.Spreadsheet.Workbook)spread.Workbook).ActiveSheet;
        sheet.Drawing.StopMouseAction();
    }

    private void OnMenuClosing(object sender, ToolStripDropDownClosingEventArgs e)
    {
        var menu = (ContextMenuStrip)sender;
        menu.Closing -= OnMenuClosing;
        menu.ItemClicked -= OnMenuItemClicked;
        // A close caused by an item click is left to OnMenuItemClicked; any other close, such as
        // Escape or clicking away, cancels the edit.
        if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
            FinishShapeEdit(false);
    }

    // 図形の検出
    private Shape FindSelectedShape(DrawingObject shape, out bool isText, out bool singleContainer, out bool isCircular, out int shapeCount)
    {
        // isText comes from the hit shape itself, before walking up to a selected ancestor.
        var sd = shape as Shape;

        isText = sd != null && sd.IsSupportedText();

        // Walks up parents until a selected shape is found; null if none is selected.
        while (sd != null && !sd.Selected)
            sd = (Shape)sd.Parent;

        if (sd != null)
        {
            singleContainer = false;
            IShape container = (IShape)null;
            // A group with exactly one selected descendant returns that descendant, with
            // shapeCount 1.
            if (sd is GroupShape group && FindSingleSelectedShape(group, ref container))
            {
                shapeCount = 1;
                sd = (Shape)container;
                singleContainer = true;
                isCircular = sd.Type == ShapeType.CircularFlowchart;
            }
            else
            {
                var drawing = sd.WorksheetDrawing ?? sd.Root.WorksheetDrawing;
                var all = drawing.GetProcessingDrawingObjects();
                shapeCount = all.Length;
                singleContainer = shapeCount == 1;
                if (all.Length > 1)
                {
                    // With several processing objects forming a point-edit selection, the first is
                    // returned and treated as a single container.
                    if (IsPointEditSelection(all, true) || IsPointEditSelection(all, false))
                    {
                        sd = all[0];
                        singleContainer = true;
                    }
                }
                isCircular = false;
            }
            return sd;
        }
        else
        {
            // With nothing selected, every out value is cleared and null is returned.
            shapeCount = 0;
            singleContainer = isCircular = false;
            return null;
        }
    }
}
