/*
 * Turns keyboard shortcuts into shape commands, and hit-tests the resize handles of selected
 * drawing objects, recursing into the selected children of composite shapes. GetShapeCommand picks
 * an action from the key and modifiers. It gathers the shapes to act on through GetSelectedShapes,
 * mirrors the work for right-to-left layout (including a group offset from ComputeGroupOffset),
 * and wraps the result in a CommandAction. FindResizeAnchor asks the painter for the handle under
 * the point and reduces connector handles through NormalizeResizeAnchor. GetResizeEdgeFlags
 * reports when a drag carries an edge past the opposite one. HandleMouseDown sends a click to the
 * active-shape handler or the general mouse handler, based on CurrentInteraction.
 */
using Drawing = System.Drawing;
using GrapeCity.Drawing;
using System;
using FarPoint.Win.Spread;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win;
using System.Collections.Generic;
using System.Resources;

internal sealed partial class ShapeEditor
{
    #region def

    /// <summary>
    /// Sets a flip flag only when the drag delta is larger than the current size and the dragged
    /// handle lies on the side that moves toward the fixed edge. For example, with width 100,
    /// anchor Right and dx = -150, we have dx &lt; 0 and 150 &gt; 100, so flipHorizontal is true;
    /// with anchor Left and the same dx, nothing flips. The comparisons are strict, so dx = -100
    /// (exactly collapsing the width) does not flip.
    /// </summary>
    private void GetResizeEdgeFlags(ResizeAnchor anchor, double dx, double dy, double width,
        double height, out bool flipVertical, out bool flipHorizontal)
    {
        // Both outputs start false, so any case below that does not match leaves no flip.
        flipVertical = flipHorizontal = false;

        if (dx < 0 && Math.Abs(dx) > width)
        {
            if (anchor == ResizeAnchor.Right ||
                anchor == ResizeAnchor.BottomRight ||
                anchor == ResizeAnchor.TopRight)
            {
                flipHorizontal = true;
            }
        }
        else if (dx > 0 && dx > width)
        {
            if (anchor == ResizeAnchor.Left ||
                anchor == ResizeAnchor.BottomLeft ||
                anchor == ResizeAnchor.TopLeft)
            {
                flipHorizontal = true;
            }
        }

        // The vertical test is independent of the horizontal one, so a corner handle can set both
        // flags in one call.
        if (dy < 0 && Math.Abs(dy) > height)
        {
            if (anchor == ResizeAnchor.Bottom ||
                anchor == ResizeAnchor.BottomRight ||
                anchor == ResizeAnchor.BottomLeft)
            {
                flipVertical = true;
            }
        }
        else if (dy > 0 && dy > height)
        {
            if (anchor == ResizeAnchor.Top ||
                anchor == ResizeAnchor.TopRight ||
                anchor == ResizeAnchor.TopLeft)
            {
                flipVertical = true;
            }
        }
    }

    /// <summary>
    /// Returns null when the key maps to no shape action. Ctrl+D, Ctrl+C and Ctrl+V return their
    /// own commands straight from the switch. Every other action goes through the shared tail,
    /// which resolves the target shapes, applies right-to-left mirroring and builds either a move
    /// or a general ShapeActionsCommand.
    /// </summary>
    internal CommandAction GetShapeCommand(Keys keyData)
    {
        var wsheet = spread.Workbook.ActiveSheet;
        ShapeActionsCommand.Actions sp = ShapeActionsCommand.Actions.Unknown;
        GrapeCity.Drawing.Size size = new GrapeCity.Drawing.Size();
        var drawing = wsheet.Drawing;
        bool slicerOnly = false;
        // The flag stays set only on a chart sheet with exactly one selected object that is a
        // slicer composite with no selected child. For a non-composite shape the ?. yields null,
        // and null == false is false, so the flag clears.
        bool slicer = wsheet.Type == WorksheetType.ChartSheet && drawing.SelectedDrawingObjectCount == 1;
        if (slicer)
        {
            var shap = drawing.SelectedDrawingObjects[0];
            slicer = (shap.Type == ShapeType.Slicer && (shap as ICompositeShape)?.ContainsSelectedChild() == false);
        }
        switch (keyData & Keys.KeyCode)
        {
            // Alt suppresses vertical movement. Shift alone gives MoveUp, Shift+Ctrl gives
            // MoveUpBottom, and no Shift gives MoveUpSmall, including Ctrl alone.
            case Keys.Up:
                if (!slicer)
                {
                    if (drawing.CanProcessShape(drawing.SelectedDrawingObjects) &&
                        (keyData & Keys.Alt) == Keys.None)
                    {
                        if ((keyData & Keys.Shift) != Keys.None)
                        {
                            sp = (keyData & Keys.Control) != Keys.None ?
                                ShapeActionsCommand.Actions.MoveUpBottom :
                                ShapeActionsCommand.Actions.MoveUp;
                        }
                        else
                        {
                            sp = ShapeActionsCommand.Actions.MoveUpSmall;
                        }
                    }
                }

                break;
            case Keys.Down:
                if (!slicer)
                {
                    if (drawing.CanProcessShape(drawing.SelectedDrawingObjects) &&
                        (keyData & Keys.Alt) == Keys.None)
                    {
                        if ((keyData & Keys.Shift) != Keys.None)
                        {
                            sp = (keyData & Keys.Control) != Keys.None ?
                                ShapeActionsCommand.Actions.MoveDownBottom :
                                ShapeActionsCommand.Actions.MoveDown;
                        }
                        else
                        {
                            sp = ShapeActionsCommand.Actions.MoveDownSmall;
                        }
                    }
                }

                break;
            // Horizontal keys differ from vertical ones. Without Alt, Shift resizes (Ctrl picks
            // the Bottom variant) and a plain arrow nudges. With Alt but no Shift the key resizes,
            // and Alt+Shift produces no action.
            case Keys.Left:
                if (!slicer)
                {
                    if ((drawing.CanProcessShape(drawing.SelectedDrawingObjects)))
                    {
                        if ((keyData & Keys.Alt) == Keys.None)
                        {
                            if ((keyData & Keys.Shift) != Keys.None)
                            {
                                sp = (keyData & Keys.Control) != Keys.None ?
                                    ShapeActionsCommand.Actions.ResizeLeftBottom :
                                    ShapeActionsCommand.Actions.ResizeLeft;
                            }
                            else
                            {
                                sp = ShapeActionsCommand.Actions.MoveLeftSmall;
                            }
                        }
                        else if ((keyData & Keys.Shift) == Keys.None)
                        {
                            sp = (keyData & Keys.Control) != Keys.None ?
                                ShapeActionsCommand.Actions.ResizeLeftBottom :
                                ShapeActionsCommand.Actions.ResizeLeft;
                        }
                    }
                }

                break;
            case Keys.Right:
                if (!slicer)
                {
                    if ((drawing.CanProcessShape(drawing.SelectedDrawingObjects)))
                    {
                        if ((keyData & Keys.Alt) == Keys.None)
                        {
                            if ((keyData & Keys.Shift) != Keys.None)
                            {
                                sp = (keyData & Keys.Control) != Keys.None ?
                                    ShapeActionsCommand.Actions.ResizeRightBottom :
                                    ShapeActionsCommand.Actions.ResizeRight;
                            }
                            else
                            {
                                sp = ShapeActionsCommand.Actions.MoveRightSmall;
                            }
                        }
                        else if ((keyData & Keys.Shift) == Keys.None)
                        {
                            sp = (keyData & Keys.Control) != Keys.None ?
                                ShapeActionsCommand.Actions.ResizeRightBottom :
                                ShapeActionsCommand.Actions.ResizeRight;
                        }
                    }
                }

                break;
            case Keys.Back:
            case Keys.Delete:
                if (!slicer)
                {
                    if ((drawing.CanProcessShape(drawing.SelectedDrawingObjects)))
                    {
                        sp = ShapeActionsCommand.Actions.Delete;
                    }
                }

                break;
            // Duplicate returns here and never reaches the shared tail. Editing is stopped first
            // so the selection read next reflects committed state. The command is built with the
            // same constructor overload as the nudge below: 16, 16 sit in the offset slots, true
            // in the flag slot and 1 in the scale slot.
            case Keys.D:
                if (!slicer)
                {
                    if ((drawing.CanProcessShape(drawing.SelectedDrawingObjects)) && ((keyData & Keys.Control) != Keys.None))
                    {
                        sp = ShapeActionsCommand.Actions.DuplicateShape;

                        StopAllEditing();

                        var shape = GetSelectedShapes(wsheet.Drawing.SelectedDrawingObjects, true);

                        // Only the first selected shape decides whether duplication is allowed; a
                        // refusal yields null, meaning no command.
                        if (!shape[0].CanDuplicate())
                        {
                            return null;
                        }
                        bool rtl = spread.RightToLeft == RightToLeft.Yes;
                        return new CommandAction(new ShapeActionsCommand(
                            ArrayHelperUtils.Clone(shape, 0, shape.Length),
                            16, 16, true, rtl, 1));
                    }
                }
                break;
            // Ctrl+X is recorded as a Delete with slicerOnly set. The tail then turns it into a
            // ClipboardCutShapeCommand, which receives any right-to-left group offset computed for
            // Delete.
            case Keys.X:
                if (!slicer)
                {
                    if ((drawing.CanProcessShape(drawing.SelectedDrawingObjects)) && ((keyData & Keys.Control) != Keys.None) && drawing.SelectedDrawingObjects[0].IsClipboardSupport())
                    {
                        sp = ShapeActionsCommand.Actions.Delete;
                        slicerOnly = true;
                    }
                }
                break;
            case Keys.C:
                // Unlike the other keys, copy is not blocked by the slicer flag. It reads the
                // first selected object, so it expects at least one selection.
                if (((keyData & Keys.Control) != Keys.None) && drawing.SelectedDrawingObjects[0].IsClipboardSupport())
                {
                    return new CommandAction(new ClipboardCopyShapeCommand(wsheet));
                }
                break;
            case Keys.V:
                if (((keyData & Keys.Control) != Keys.None) && drawing.ContainsSelectedDrawingObjects)
                {
                    int count = drawing.SelectedDrawingObjectCount;
                    if (count != 0)
                    {
                        // A single selected picture with an active cut/copy mode gets a full paste
                        // with all manipulation options. Otherwise, with no cut/copy mode the
                        // shape clipboard is pasted, and with one the clipboard is pasted as a
                        // picture.
                        if (count == 1 &&
                            (wsheet.WorkbookSet.CutCopyMode != CutCopyMode.None) &&
                            drawing.SelectedDrawingObjects[0].Type == ShapeType.Picture)
                        {
                            return new CommandAction(ClipboardPasteCommand.Paste(
                                wsheet, ManipulationOptions.All));
                        }

                        var paste = wsheet.WorkbookSet.CutCopyMode == CutCopyMode.None ?
                            (Command)new ClipboardPasteShapeCommand(wsheet) :
                            ClipboardPasteCommand.PastePicture(wsheet, true);
                        return new CommandAction(paste);
                    }
                }
                break;
        }

        if (sp == ShapeActionsCommand.Actions.Unknown)
        {
            return null;
        }

        GrapeCity.Spreadsheet.Drawing.Shape[] sends;

        // While background removal is in progress, the command targets only the picture being
        // edited, not the selection.
        if (drawing.ShapeEditingData != null &&
            drawing.ShapeEditingData.EditingType ==
            ShapeEditingData.ShapeEditingType.BackgroundRemoval)
        {
            sends = new GrapeCity.Spreadsheet.Drawing.Shape[]
            {
                drawing.ShapeEditingData.TargetPicture
            };
        }
        else
        {
            // The default ignoreEditing of true skips the background-removal branch inside
            // GetSelectedShapes and flattens composite selections into their selected children.
            sends = GetSelectedShapes(wsheet.Drawing.SelectedDrawingObjects);
        }

        bool is_rtl = spread.RightToLeft == RightToLeft.Yes;

        // In right-to-left layout, a first shape that is a child of a group and not part of a
        // chart only gets a group offset, and only for Delete. Any other first shape has its small
        // left/right nudges swapped, so the arrow keys follow the mirrored screen.
        if (is_rtl)
        {
            var obj = sends[0];
            var shape = obj;
            if (shape.Parent != null && shape.FindChartShape(false) == null)
            {
                if (sp == ShapeActionsCommand.Actions.Delete)
                {
                    size = ComputeGroupOffset(drawing);
                }
            }
            else
            {
                switch (sp)
                {
                    case ShapeActionsCommand.Actions.MoveLeftSmall:
                        sp = ShapeActionsCommand.Actions.MoveRightSmall;
                        break;
                    case ShapeActionsCommand.Actions.MoveRightSmall:
                        sp = ShapeActionsCommand.Actions.MoveLeftSmall;
                        break;
                }
            }
        }

        // A picture being deleted while an update is pending is hidden first.
        if (sp == ShapeActionsCommand.Actions.Delete && sends[0].Type == ShapeType.Picture && HasPendingUpdate)
        {
            sends[0].Visible = false;
        }

        CommandAction result;
        if (slicerOnly)
        {
            result = new CommandAction(new ClipboardCutShapeCommand(wsheet, size));
        }
        else
        {
            GrapeCity.Spreadsheet.Drawing.Shape[] args =
            ArrayHelperUtils.Clone(sends, 0, sends.Length);
            var vv = spread.ActiveView;
            var ri = vv.GetActiveRowPaneIndex();
            var di = vv.GetActiveColumnPaneIndex();
            // The zoom scale comes from the active row and column pane's viewport size.
            // MeasureMoveOffset uses it to convert the one-unit nudge into the offset passed to
            // the command.
            double k = GetZoomScale(wsheet, spread.ActiveView,
                vv.GetViewportWidth(di), vv.GetViewportHeight(ri));
            GrapeCity.Drawing.Size offset = new GrapeCity.Drawing.Size();
            bool move = true;
            switch (sp)
            {
                case ShapeActionsCommand.Actions.MoveUpSmall:
                    offset = new GrapeCity.Drawing.Size(0, -1);
                    break;
                case ShapeActionsCommand.Actions.MoveDownSmall:
                    offset = new GrapeCity.Drawing.Size(0, 1);
                    break;
                case ShapeActionsCommand.Actions.MoveLeftSmall:
                    offset = new GrapeCity.Drawing.Size(-1, 0);
                    break;
                case ShapeActionsCommand.Actions.MoveRightSmall:
                    offset = new GrapeCity.Drawing.Size(1, 0);
                    break;
                default:
                    move = false;
                    break;
            }

            if (move)
            {
                offset = MeasureMoveOffset(drawing, args[0], offset, k, false);
                result = new CommandAction(new ShapeActionsCommand(
                    args, offset.Width, offset.Height, false, is_rtl, k));
            }
            else
            {
                result = new CommandAction(ShapeActionsCommand.Create(
                    ArrayHelperUtils.Clone(sends, 0, sends.Length),
                    sp, is_rtl, size));
            }
        }

        // The command is marked enabled before it is returned.
        result.Enabled = true;
        return result;
    }

    /// <summary>
    /// Returns a zero Size unless the layout is right-to-left and the first processing shape is a
    /// child, not in a chart, of a selected group. Otherwise it measures the group's unselected
    /// children relative to the group origin and returns the difference between their right margin
    /// and left margin, negated horizontally. Example: group width 200, remaining children spanning
    /// 20..120 gives -(120 - 200 + 20) = 60.
    /// </summary>
    private GrapeCity.Drawing.Size ComputeGroupOffset(WorksheetDrawing drawing)
    {
        Shape[] selectedShape = drawing.GetProcessingDrawingObjects();
        var s = drawing.FindTargetSelectedShape(selectedShape[0]) as GroupShape;
        if (spread.RightToLeft == RightToLeft.No || selectedShape == null
            || selectedShape[0].Parent == null || s == null || selectedShape[0].FindChartShape(false) != null)
        {
            return new GrapeCity.Drawing.Size();
        }

        var dv = drawing.Worksheet.View.DisplayFormulas;
        var s1 = drawing.GetRectangleFromAnchorPoints(null, s, dv);
        var childs = WorksheetDrawing.GetChildrenShapes(s, false);
        var rt1 = new GrapeCity.Drawing.Rectangle();
        // Seeds the union with the first unselected child; if every child is selected, rt1 stays
        // empty and the offset is zero.
        for (int j = 0; j < childs.Length; j++)
        {
            if (!childs[j].Selected)
            {
                rt1 = drawing.GetRectangleFromAnchorPoints(null, childs[j], dv, false);
                rt1.Offset(-s1.X, -s1.Y);
                break;
            }
        }
        if (rt1.IsEmpty)
        {
            return new GrapeCity.Drawing.Size();
        }

        // The union includes the seed child again, which leaves the rectangle unchanged.
        for (int i = 0; i < childs.Length; i++)
        {
            if (!childs[i].Selected)
            {
                var rt2 = drawing.GetRectangleFromAnchorPoints(null, childs[i], dv, false);
                rt2.Offset(-s1.X, -s1.Y);
                rt1.Union(rt2);
            }
        }

        var removeWidth = -(rt1.Right - s1.Width + rt1.Left);
        return new GrapeCity.Drawing.Size(removeWidth, 0);
    }
    /// <summary>
    /// A click while a shape is merely selected goes to the active-shape handler; every other state
    /// goes through the general mouse handler at the active cell.
    /// </summary>
    internal bool HandleMouseDown(SpreadView view, SpreadWorksheet2 sheet, MouseEventArgs e)
    {
        if (CurrentInteraction == ShapeInteraction.ShapeSelected)
        {
            return HandleActiveShapeClick(view, sheet);
        }
        else
        {
            return HandleMouseAction(view, ActiveRow, ActiveColumn, sheet, e);
        }
    }
    /// <summary>
    /// When rotation is allowed, the click ends the current work: a text edit is committed,
    /// otherwise the shape edit is finished, and the click counts as handled. Without rotation, a
    /// hovered object has its pressed state reset through its resolved target kind.
    /// </summary>
    internal bool HandleActiveShapeClick(SpreadView view, Worksheet sheet)
    {
        if (AllowsRotate)
        {
            if (CurrentInteraction == ShapeInteraction.TextEditing)
            {
                CommitEdit(true);
            }
            else
            {
                FinishShapeEdit(true);
            }
            return true;
        }
        else if (HasHoverObject)
        {
            var ce = ResolveTargetKind(hoverObject);

            return ce.ResetPressedState(view, hoverObject);
        }

        return false;
    }
    /// <summary>
    /// Returns null for a null input. A non-null array must have at least one element, because its
    /// first shape supplies the worksheet drawing.
    /// </summary>
    internal static GrapeCity.Spreadsheet.Drawing.Shape[] GetSelectedShapes(GrapeCity.Spreadsheet.Drawing.Shape[] si,
        bool ignoreEditing = true)
    {
        if (si != null)
        {
            var wd = si[0].WorksheetDrawing;
            // With ignoreEditing false during background removal, the result is a single shape:
            // the source image while entering the mode, or the target picture afterward.
            if (!ignoreEditing && wd.ShapeEditingData != null &&
                wd.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.BackgroundRemoval)
            {
                if (wd.ShapeEditingData.ProcessingState == (int)ShapeEditingData.State.Entering)
                {
                    return new GrapeCity.Spreadsheet.Drawing.Shape[]
                    {
                    wd.ShapeEditingData.SourceImage
                    };
                }
                else
                {
                    return new GrapeCity.Spreadsheet.Drawing.Shape[]
                    {
                    wd.ShapeEditingData.TargetPicture
                    };

                }
            }

            // Unselected top-level items are dropped. A selected composite contributes its
            // selected children instead of itself when it reports any; otherwise the composite
            // itself is added.
            var list = new List<GrapeCity.Spreadsheet.Drawing.Shape>();
            for (int j = 0; j < si.Length; j++)
            {
                var item = si[j];
                if (item.Selected)
                {
                    if (item is ICompositeShape composite)
                    {
                        var children = composite.GetSelectedChilds();
                        if (children != null)
                        {
                            list.AddRange(children);
                        }
                        else
                        {
                            list.Add(item);
                        }
                    }
                    else
                    {
                        list.Add(item);
                    }

                }
            }
            return list.ToArray();

        }
        return null;
    }

    /// <summary>
    /// Reduces a connector handle on a nearly flat shape to one of its two endpoints. Under 5 units
    /// wide, top handles become TopLeft, bottom handles become BottomRight, and Left/Right become
    /// None. Under 5 units tall, left handles become TopLeft and right handles become BottomRight.
    /// Width is checked first, so a shape small in both directions follows the width rules; a shape
    /// large in both returns None.
    /// </summary>
    ResizeAnchor NormalizeResizeAnchor(ResizeAnchor anchor, GrapeCity.Drawing.Rectangle bounds)
    {
        if (bounds.Width < 5)
        {
            switch (anchor)
            {
                case ResizeAnchor.TopLeft:
                case ResizeAnchor.Top:
                case ResizeAnchor.TopRight:
                    anchor = ResizeAnchor.TopLeft;
                    break;
                case ResizeAnchor.BottomRight:
                case ResizeAnchor.Bottom:
                case ResizeAnchor.BottomLeft:
                    anchor = ResizeAnchor.BottomRight;
                    break;
                default:
                    anchor = ResizeAnchor.None;
                    break;
            }
        }
        else if (bounds.Height < 5)
        {
            switch (anchor)
            {
                case ResizeAnchor.TopLeft:
                case ResizeAnchor.BottomLeft:
                case ResizeAnchor.Left:
                    anchor = ResizeAnchor.TopLeft;
                    break;
                case ResizeAnchor.TopRight:
                case ResizeAnchor.Right:
                case ResizeAnchor.BottomRight:
                    anchor = ResizeAnchor.BottomRight;
                    break;
                default:
                    anchor = ResizeAnchor.None;
                    break;
            }
        }
        else
        {
            anchor = ResizeAnchor.None;
        }

        return anchor;
    }

    /// <summary>
    /// Hit-tests the painter for this object. If nothing is hit, it recurses into each selected
    /// child of a composite, using child bounds computed inside the parent bounds, and stops at the
    /// first child hit. On a hit, hitObject is the object whose handle was found, and the cursor is
    /// updated at the level where the hit occurred.
    /// </summary>
    private ResizeAnchor FindResizeAnchor(GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject, GrapeCity.Drawing.Rectangle bounds, GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing,
        int fx, int fy, float fs, float dv, out GrapeCity.Spreadsheet.Drawing.DrawingObject hitObject)
    {
        hitObject = drawingObject;
        var painter = anchorManager.GetPainter(drawingObject);
        var anchor = painter.HitTestAnchor(drawingObject, bounds, fx, fy, fs);

        // On a connector, only the TopLeft and BottomRight results pass through unchanged; any
        // other handle is normalized against the bounds, which can turn it into None and trigger
        // the child search.
        if (drawingObject is IShape shape && shape.Connector && anchor != ResizeAnchor.None
            && anchor != ResizeAnchor.TopLeft && anchor != ResizeAnchor.BottomRight)
        {
            anchor = NormalizeResizeAnchor(anchor, bounds);
        }

        if (anchor == ResizeAnchor.None)
        {
            if (drawingObject is ICompositeShape cs)
            {
                for (int count = cs.Count, i = 0; i < count; i++)
                {
                    var child = cs[i] as GrapeCity.Spreadsheet.Drawing.Shape;
                    if (((GrapeCity.Spreadsheet.Drawing.Shape)child).Selected)
                    {
                        var childBounds = cs.CalculateRect(null, child, bounds, dv);
                        anchor = FindResizeAnchor(child, childBounds, drawing, fx, fy, fs, dv, out hitObject);
                        if (anchor != ResizeAnchor.None)
                        {
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            UpdateCursor(anchor, false);
        }

        return anchor;
    }
    #endregion
}
