/*
 * Handles the context menu for editing the points of a freeform shape, and Delete on a chart. A
 * menu click reads the node tuple stored in the menu's Tag and resolves path and segment indexes
 * through a freeform builder. It then wraps the edit in a ShapeActionsCommand, which goes through
 * the undo manager when undo is allowed and is performed directly otherwise. In right-to-left
 * views the edit is first applied to a cloned builder so that the resulting freeform size can be
 * measured and passed with the command. Two closing handlers decide, from where a left click
 * landed, whether the pending adjust state survives the menu closing, and two helpers test whether
 * a set of shapes or a selection qualifies.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.UI;
using Action = FarPoint.Win.Spread.Action;
using Shape = GrapeCity.Spreadsheet.Drawing.Shape;

internal sealed partial class SheetDrawingController
{
    /// <summary>
    /// Runs the edit named by the clicked item on the first selected shape. Every path ends in at
    /// most one action. The size passed to each command stays the default empty Size unless the
    /// view is right-to-left.
    /// </summary>
    private void OnContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        ContextMenuStrip csm = (ContextMenuStrip)sender;
        var activeSheet = ((Workbook)spreadControl.Workbook).ActiveSheet;
        var drawingObjects = activeSheet.Drawing;
        var spreadView = spreadControl.ActiveView;
        var undoManager = spreadControl.UndoManager;
        Action action = null;
        // Returns early when nothing is selected. selected[0] below is the shape whose points are
        // being edited.
        var selected = GetSelectedShapes(activeSheet.Drawing.SelectedDrawingObjects, true);
        if (selected == null)
        {
            return;
        }
        Shape shape = selected[0];
        // Item1 is the node the menu was opened on. Item2 and Item3 are optional nodes, which the
        // segment cases use as the two ends of a segment.
        var tag = (Tuple<FreeFormNode, FreeFormNode?, FreeFormNode?>)csm.Tag;
        float dpiFactor = GetDisplayWidth(drawingObjects.Worksheet, spreadView, spreadView.GetViewportWidth(AnchorColumn, true), spreadView.GetViewportHeight(AnchorRow, true));
        var builder = CreateFreeFormBuilder(drawingObjects.Worksheet, shape, spreadView, AnchorRow, AnchorColumn, dpiFactor);
        // The builder is stored on the editing data before the switch, so it is set on every
        // click, including clicks that end up doing nothing.
        drawingObjects.ShapeEditingData.Builder = (FreeFormBuilder)builder;
        // The right-to-left branches make their trial edits on this clone rather than on builder,
        // only to measure the size the edit would give. Index lookups go through builder.
        var indexBuilder = builder.Clone();

        var displayFractions = activeSheet.View.DisplayFormulas;
        // True only when the Connectors flag is set in adjustEditingType. In that mode the add,
        // open and close cases take their index nodes from Item2 and Item3 instead of Item1.
        var isHandled = ((adjustEditingType & AdjustEditingShapeTypes.Connectors) == AdjustEditingShapeTypes.Connectors);

        GrapeCity.Drawing.Size size = new GrapeCity.Drawing.Size();
        int pathIndex;
        // -1 marks a segment index that was never looked up. It reaches the command unchanged when
        // a case has no second node.
        int segIndex = -1;
        int segIndex2 = -1;
        switch (e.ClickedItem.Name)
        {
            case "AddPoint":
                // In connectors mode Item1 is the node to add. segIndex comes from Item2, while
                // pathIndex and segIndex2 both come from Item3.
                if (isHandled)
                {
                    if (spreadView.IsRightToLeft())
                    {
                        indexBuilder.AddNode(ref shape, tag.Item1, tag.Item2, tag.Item3, false, false);
                        size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                    }
                    builder.GetIndexes(tag.Item2.Value, out _, out segIndex);
                    builder.GetIndexes(tag.Item3.Value, out pathIndex, out segIndex2);
                    action = new CommandUndoAction(new ShapeActionsCommand(shape, tag.Item1, pathIndex, segIndex, segIndex2, size));
                }
                else
                {
                    FreeFormNode? node1 = tag.Item1;
                    FreeFormNode? node2 = tag.Item3;
                    FreeFormNode value;
                    // With no previous node, the new node goes before Item1. node1 is cleared so
                    // that only Item1's index is looked up below, and segIndex stays -1.
                    if (!tag.Item2.HasValue)
                    {
                        value = builder.CreateAddingNode(tag.Item1.Location.X, tag.Item1.Location.Y, null, tag.Item1, false);
                        node1 = null;
                    }
                    else
                    {
                        if (!tag.Item3.HasValue)
                        {
                            value = builder.CreateAddingNode(tag.Item1.Location.X, tag.Item1.Location.Y, tag.Item1, null, false);
                        }
                        else
                        {
                            value = builder.CreateAddingNode(tag.Item1.Location.X, tag.Item1.Location.Y, tag.Item1, tag.Item3, false);
                        }
                    }
                    if (spreadView.IsRightToLeft())
                    {
                        indexBuilder.AddNode(ref shape, value, tag.Item1, tag.Item3, false, false);
                        size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                    }
                    // Example: with Item2 and Item3 both set, segIndex comes from Item1, and
                    // pathIndex and segIndex2 come from Item3. With Item3 missing, pathIndex comes
                    // from Item1 and segIndex2 stays -1.
                    if (node1.HasValue)
                    {
                        builder.GetIndexes(node1.Value, out pathIndex, out segIndex);
                        if (node2.HasValue)
                        {
                            builder.GetIndexes(node2.Value, out pathIndex, out segIndex2);
                        }
                    }
                    else
                    {
                        // node1 is null only in the branch above, where the new node goes before
                        // Item1.
                        builder.GetIndexes(tag.Item1, out pathIndex, out segIndex2);
                    }
                    action = new CommandUndoAction(new ShapeActionsCommand(shape, value, pathIndex, segIndex, segIndex2, size));
                }
                break;
            case "OpenPath":
                // Connectors mode locates the path through Item2, otherwise through Item1. The
                // command is the same in both branches.
                if (isHandled)
                {
                    var node2 = tag.Item2;
                    if (spreadView.IsRightToLeft())
                    {
                        indexBuilder.OpenPath(ref shape, node2.Value, false, false);
                        size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                    }
                    builder.GetIndexes(tag.Item2.Value, out pathIndex, out segIndex);
                    action = new CommandUndoAction(new ShapeActionsCommand(shape, pathIndex, segIndex, AdjustEditingShapeTypes.OpenCurve, size));
                }
                else
                {
                    var node1 = tag.Item1;
                    if (spreadView.IsRightToLeft())
                    {
                        indexBuilder.OpenPath(ref shape, node1, false, false);
                        size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                    }
                    builder.GetIndexes(tag.Item1, out pathIndex, out segIndex);
                    action = new CommandUndoAction(new ShapeActionsCommand(shape, pathIndex, segIndex, AdjustEditingShapeTypes.OpenCurve, size));

                }
                break;
            case "DeletePoint":
                // When the point may not be removed, break leaves action null and the click does
                // nothing.
                if (!UIHelper.IsShapePointsRemovable(shape, tag.Item1))
                {
                    break;
                }
                builder.GetIndexes(tag.Item1, out pathIndex, out segIndex);
                if (spreadView.IsRightToLeft())
                {
                    indexBuilder.RemoveNode(ref shape, pathIndex, segIndex, false, false);
                    size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                }
                action = new CommandUndoAction(new ShapeActionsCommand(shape, pathIndex, segIndex, size));
                break;
            case "SmoothPoint":
                // The three point cases share one pattern: look up the clicked node's indexes,
                // then set its editing type. SmoothPoint maps to AutoSmoothCurve, CornerPoint to
                // CornerPoint and StraightPoint to AutoCornerPoint.
                builder.GetIndexes(tag.Item1, out pathIndex, out segIndex);
                if (spreadView.IsRightToLeft())
                {
                    indexBuilder.ChangeEditingType(ref shape, pathIndex, segIndex, EditingType.AutoSmoothCurve, false, false);
                    size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                }
                action = new CommandUndoAction(new ShapeActionsCommand(selected[0], pathIndex, segIndex, AdjustEditingShapeTypes.Point, EditingType.AutoSmoothCurve, size));
                break;
            case "CornerPoint":
                builder.GetIndexes(tag.Item1, out pathIndex, out segIndex);
                if (spreadView.IsRightToLeft())
                {
                    indexBuilder.ChangeEditingType(ref shape, pathIndex, segIndex, EditingType.CornerPoint, false, false);
                    size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                }
                action = new CommandUndoAction(new ShapeActionsCommand(selected[0], pathIndex, segIndex, AdjustEditingShapeTypes.Point, EditingType.CornerPoint, size));
                break;
            case "StraightPoint":
                builder.GetIndexes(tag.Item1, out pathIndex, out segIndex);
                if (spreadView.IsRightToLeft())
                {
                    indexBuilder.ChangeEditingType(ref shape, pathIndex, segIndex, EditingType.AutoCornerPoint, false, false);
                    size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                }
                action = new CommandUndoAction(new ShapeActionsCommand(selected[0], pathIndex, segIndex, AdjustEditingShapeTypes.Point, EditingType.AutoCornerPoint, size));
                break;
            case "DeleteSegment":
                // The segment cases identify a segment by its end nodes Item2 and Item3. The path
                // index comes from the pair, and segIndex and segIndex2 come from each end.
                pathIndex = builder.GetPathIndex(tag.Item2.Value, tag.Item3.Value);
                builder.GetIndexes(tag.Item2.Value, tag.Item3.Value, out segIndex, out segIndex2);
                if (spreadView.IsRightToLeft())
                {
                    indexBuilder.DeleteSegment(ref shape, pathIndex, segIndex, segIndex2, false, false);
                    size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                }
                action = new CommandUndoAction(new ShapeActionsCommand(selected[0], pathIndex, segIndex, segIndex2, AdjustEditingShapeTypes.DeleteSegment, SegmentType.Line, size));
                break;
            case "CurvedSegment":
                pathIndex = builder.GetPathIndex(tag.Item2.Value, tag.Item3.Value);
                builder.GetIndexes(tag.Item2.Value, tag.Item3.Value, out segIndex, out segIndex2);
                if (spreadView.IsRightToLeft())
                {
                    indexBuilder.ChangeSegment(ref shape, pathIndex, segIndex, segIndex2, SegmentType.Curve, false, false);
                    size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                }
                action = new CommandUndoAction(new ShapeActionsCommand(selected[0], pathIndex, segIndex, segIndex2, AdjustEditingShapeTypes.Segment, SegmentType.Curve, size));
                break;
            case "StraightSegment":
                pathIndex = builder.GetPathIndex(tag.Item2.Value, tag.Item3.Value);
                builder.GetIndexes(tag.Item2.Value, tag.Item3.Value, out segIndex, out segIndex2);
                if (spreadView.IsRightToLeft())
                {
                    indexBuilder.ChangeSegment(ref shape, pathIndex, segIndex, segIndex2, SegmentType.Line, false, false);
                    size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                }
                action = new CommandUndoAction(new ShapeActionsCommand(selected[0], pathIndex, segIndex, segIndex2, AdjustEditingShapeTypes.Segment, SegmentType.Line, size));
                break;

            // Leaves point editing and reselects the shape as a whole. No action is created, so
            // this step is not recorded for undo.
            case "ExitEditPoint":
                drawingObjects.StopEditingShape();
                selected[0].Select(true);
                break;
            case "ClosePath":
                // As in OpenPath, connectors mode takes the node from Item2 and otherwise from
                // Item1. Both branches then close the whole path that pathIndex names.
                if (isHandled)
                {
                    var node = (FreeFormNode)tag.Item2;
                    builder.GetIndexes(node, out pathIndex, out segIndex);
                    if (spreadView.IsRightToLeft())
                    {
                        indexBuilder.ClosePath(ref shape, pathIndex, false, false);
                        size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                    }
                    action = new CommandUndoAction(new ShapeActionsCommand(shape, pathIndex, segIndex, AdjustEditingShapeTypes.ClosePath, size));
                    break;
                }
                else
                {
                    var node = tag.Item1;
                    builder.GetIndexes(node, out pathIndex, out segIndex);
                    if (spreadView.IsRightToLeft())
                    {
                        indexBuilder.ClosePath(ref shape, pathIndex, false, false);
                        size = CalculateFreeFormSize(shape, drawingObjects, indexBuilder, displayFractions);
                    }
                    action = new CommandUndoAction(new ShapeActionsCommand(shape, pathIndex, segIndex, AdjustEditingShapeTypes.ClosePath, size));
                    break;
                }
        }
        // Unknown item names, and cases that broke early, leave action null. An UndoAction goes
        // through the undo manager when undo is allowed, so it can be undone. Otherwise the action
        // is applied directly to the root workbook.
        if (action != null)
        {
            if (spreadControl.AllowUndo && action is UndoAction)
            {
                undoManager.PerformUndoAction((UndoAction)action);
            }
            else
            {
                action.PerformAction(spreadControl.GetRootWorkbook());
            }
        }
    }

    /// <summary>
    /// This handler runs once: it unsubscribes itself and clears the Connectors flag whatever the
    /// close reason. The pending adjust state is kept only when a left click inside the application
    /// closed the menu and landed on the shape being edited. Any other close resets it to None2.
    /// </summary>
    private void OnContextMenuClosingSelectTarget(object sender, ToolStripDropDownClosingEventArgs e)
    {
        var csm = (ContextMenuStrip)sender;
        csm.Closing -= OnContextMenuClosingSelectTarget;
        adjustEditingType = adjustEditingType & ~AdjustEditingShapeTypes.Connectors;
        if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked && (Control.MouseButtons & MouseButtons.Left) != 0)
        {
            Worksheet workSheet = spreadControl.ActiveSheet.Worksheet;
            var point = spreadControl.PointToClient(Control.MousePosition);
            var ht = HitTestWorksheet(spreadControl.ActiveView, AnchorRow, AnchorColumn, workSheet, point.X, point.Y);
            var shape = workSheet.Drawing.ShapeEditingData.Shape;
            if ((object)ht.Target == (object)shape)
            {
                return;
            }
        }
        _pendingAction = AdjustState.None2;
    }

    /// <summary>
    /// Unlike the handler above, this one stays subscribed and leaves adjustEditingType alone. The
    /// pending state is kept when a left click closed the menu over any hit-test target. It is
    /// reset to None2 when the click hit empty sheet area or the menu closed for another reason.
    /// </summary>
    private void OnContextMenuClosingCheckTarget(object sender, ToolStripDropDownClosingEventArgs e)
    {
        var csm = (ContextMenuStrip)sender;
        if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked && (Control.MouseButtons & MouseButtons.Left) != 0)
        {
            Worksheet workSheet = spreadControl.ActiveSheet.Worksheet;
            var point = spreadControl.PointToClient(Control.MousePosition);
            var ht = HitTestWorksheet(spreadControl.ActiveView, AnchorRow, AnchorColumn, workSheet, point.X, point.Y);
            if (ht.Target != null)
            {
                return;
            }
        }
        _pendingAction = AdjustState.None2;
    }

    /// <summary>
    /// Returns false for a null or empty array. With slicersOnly, the result is true only if every
    /// shape is a slicer. Without it, every shape must be an AutoShape that is not a connector.
    /// </summary>
    private bool AreAllShapesSelectable(Shape[] shapes, bool slicersOnly)
    {
        if (shapes == null || shapes.Length == 0)
            return false;
        int i = 0;
        int count = shapes.Length;
        for (; i < count; i++)
        {
            IShapeBase sp = shapes[i];
            if (slicersOnly)
            {
                if (sp.Type == ShapeType.Slicer)
                    continue;
                break;
            }
            if (sp.Type != ShapeType.AutoShape || sp.Connector)
                break;
        }
        // The loop breaks at the first shape that fails, so i equals count only when none failed.
        // Example: an AutoShape followed by a connector breaks at i = 1 with count 2, so the
        // result is false.
        return i == count;
    }

    /// <summary>
    /// True only when the range holds exactly one shape and, after stepping down into charts,
    /// exactly one item is selected.
    /// </summary>
    private bool IsSingleSelectedShape(IShapeRange shapes)
    {
        byte i = 0;
        if (shapes.Count != 1)
            return false;
        IShape sp = shapes[0];
        while (true)
        {
            switch (((IShapeBase)sp).Type)
            {
                // For a group, counts the selected children, and a selected slicer fails at once.
                // True means exactly one selected child.
                case ShapeType.Group:
                    var groupItem = (IGroupShape)sp;
                    var groupItems = ((IShapeBase)groupItem).GroupItems;
                    for (int j = 0; j < groupItems.Count; j++)
                    {
                        if (groupItems[j].Selected)
                        {
                            if (((IShapeBase)groupItems[j]).Type == ShapeType.Slicer)
                            {
                                return false;
                            }
                            i++;
                        }
                        // Counting stops at 2, since any count above one already means false. That
                        // also keeps the byte counter small.
                        if (i == 2)
                            break;
                    }
                    return i == 1;
                case ShapeType.Slicer:
                    return false;
                // A chart qualifies only with exactly one selected child. That child replaces sp
                // and the loop checks it again, so a group or chart inside it is judged by the
                // same rules.
                case ShapeType.Chart:
                    var compositeItem = (ICompositeShape)sp;
                    var sub = compositeItem.GetSelectedChilds();
                    if (sub == null || sub.Length != 1)
                    {
                        return false;
                    }
                    sp = sub[0];
                    continue;
                // Any other single shape type counts as one selection.
                default:
                    return true;
            }
        }
    }

    /// <summary>
    /// If one of the chart's child shapes is selected, the selected drawing objects are deleted
    /// through a shape action that can be undone. Otherwise the Delete key is passed on to the
    /// chart itself.
    /// </summary>
    internal void OnDeleteKeyPressed(SpreadChart chart, ToolStripItemClickedEventArgs e)
    {
        if (((ICompositeShape)chart._he).ContainsSelectedChild())
        {
            var workSheet = (Worksheet)spreadControl.ActiveSheet.Worksheet;
            WorksheetDrawing drawing = workSheet.Drawing;
            // Direction here comes from the control's RightToLeft property, while the menu handler
            // asks the active view.
            bool isRightToLeft = spreadControl.RightToLeft == RightToLeft.Yes;
            var selected = GetSelectedShapes(workSheet.Drawing.SelectedDrawingObjects, true);
            Action action = CreateDeleteShapeAction(drawing, isRightToLeft, selected);
            if (spreadControl.AllowUndo && action is UndoAction)
            {
                spreadControl.UndoManager.PerformUndoAction((UndoAction)action);
            }
            else
            {
                action.PerformAction(spreadControl.GetRootWorkbook());
            }
        }
        else
        {
            chart.ProcessDialogKey(Keys.Delete);
        }
    }

    /// <summary>
    /// Builds a CopyCutPasteDelete command over a copy of the whole selection array, from index 0
    /// for its full length, together with the drawing's group offset. It wraps the command in a
    /// CommandUndoAction so callers can route it through the undo manager.
    /// </summary>
    private Action CreateDeleteShapeAction(WorksheetDrawing drawing, bool isRightToLeft, Shape[] selection)
    {
        var size = GetGroupOffset(drawing);
        ShapeActionsCommand command = ShapeActionsCommand.Create(ArrayHelperUtils.Clone<Shape>(selection, 0, selection.Length), ShapeActionsCommand.Actions.CopyCutPasteDelete, isRightToLeft, size, null);
        Action action = new CommandUndoAction(command);
        return action;
    }
}
