/*
 * Turns keyboard shortcuts on selected drawing shapes into undoable commands (nudge, resize,
 * rotate, delete, duplicate, cut, copy, paste), and hit-tests resize handles on shapes and their
 * nested composite children. CreateKeyboardCommand maps a key and its modifiers to an action, or
 * returns some clipboard and duplicate commands directly. For the rest it resolves the target
 * shapes through GetSelectedShapes and adjusts for right-to-left layout, either by swapping
 * horizontal moves or by taking a group offset from GetGroupOffset for deletes inside groups. It
 * then wraps a ShapeActionsCommand or a clipboard command in a CommandUndoAction. FindResizeAnchor
 * recurses into selected children of composite shapes and narrows connector handles through
 * NormalizeAnchorForSize, while GetFlipFlags decides whether a drag past the opposite edge flips a
 * shape.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;

internal sealed partial class SheetDrawingController
{
    /// <summary>
    /// A shape flips on an axis only when the drag crosses past the opposite edge from an anchor on
    /// the matching side. Example: width 40 with RightMiddle gives flipHorizontal for dx -50 but
    /// not for dx -30, and LeftMiddle needs dx above 40. Middle anchors never flip the other axis:
    /// TopMiddle and BottomMiddle cannot set flipHorizontal.
    /// </summary>
    private void GetFlipFlags(ResizeAnchor anchor, double dx, double dy, double width, double height, out bool flipVertical, out bool flipHorizontal)
    {
        flipVertical = flipHorizontal = false;

        if (dx < 0 && Math.Abs(dx) > width)
        {
            if (anchor == ResizeAnchor.RightMiddle || anchor == ResizeAnchor.BottomRight || anchor == ResizeAnchor.TopRight)
            {
                flipHorizontal = true;
            }
        }
        else if (dx > 0 && dx > width)
        {
            if (anchor == ResizeAnchor.LeftMiddle || anchor == ResizeAnchor.BottomLeft || anchor == ResizeAnchor.TopLeft)
            {
                flipHorizontal = true;
            }
        }

        if (dy < 0 && Math.Abs(dy) > height)
        {
            if (anchor == ResizeAnchor.BottomMiddle || anchor == ResizeAnchor.BottomRight || anchor == ResizeAnchor.BottomLeft)
            {
                flipVertical = true;
                // The return only skips the downward check, which cannot pass anyway because dy
                // here is negative.
                return;
            }
        }

        if (dy > 0 && dy > height)
        {
            if (anchor == ResizeAnchor.TopMiddle || anchor == ResizeAnchor.TopRight || anchor == ResizeAnchor.TopLeft)
            {
                flipVertical = true;
            }
        }
    }

    /// <summary>
    /// Returns null when the key and modifiers map to no action. Ctrl+D, Ctrl+C and Ctrl+V build
    /// and return their command inside the switch. Every other key only sets action (and
    /// isClipboard for Ctrl+X) and falls through to the shared code below.
    /// </summary>
    internal CommandUndoAction CreateKeyboardCommand(Keys keyData)
    {
        Worksheet sheet = ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).ActiveSheet;

        // -1 is a sentinel for "no action chosen"; the check after the switch turns it into a null
        // result.
        ShapeActionsCommand.Actions action = (ShapeActionsCommand.Actions)(-1);
        GrapeCity.Drawing.Size s = new GrapeCity.Drawing.Size();
        WorksheetDrawing wd = sheet.Drawing;
        bool isClipboard = false;

        // On a chart sheet, a single selected composite with no selected child counts as a
        // container. That blocks nudge, resize, rotate, delete, duplicate and cut, but the copy
        // and paste cases do not test it.
        bool isContainerShape = (((ISheet)sheet).Type == WorksheetType.Charts &&
            wd.SelectedDrawingObjectCount == 1);
        if (isContainerShape)
        {
            Shape s1 = wd.SelectedDrawingObjects[0];
            isContainerShape = (s1.Type == ShapeType.Composite
                && s1 is ICompositeShape cs
                && !cs.ContainsSelectedChild()
            );
        }

        switch (keyData & Keys.KeyCode)
        {
            case Keys.Up:
                if (!isContainerShape &&
                    wd.CanProcessShape(wd.SelectedDrawingObjects, true, ShapeActionsCommand.Actions.Nudged))
                {

                    // With Alt held, Up produces no action. Shift resizes, Shift+Ctrl resizes in
                    // the fine step, and no Shift moves, so Ctrl alone still moves.
                    if ((keyData & Keys.Alt) != Keys.Alt)
                    {
                        if ((keyData & Keys.Shift) == Keys.Shift)
                            action = ((keyData & Keys.Control) == Keys.Control) ? ShapeActionsCommand.Actions.ResizedUpFine : ShapeActionsCommand.Actions.ResizedUp;
                        else
                            action = ShapeActionsCommand.Actions.MovedUp;
                    }
                }
                break;

            case Keys.Down:
                if (!isContainerShape && wd.CanProcessShape(wd.SelectedDrawingObjects, true, ShapeActionsCommand.Actions.Nudged))
                {
                    if ((keyData & Keys.Alt) != Keys.Alt)
                    {
                        if ((keyData & Keys.Shift) == Keys.Shift)
                            action = ((keyData & Keys.Control) == Keys.Control) ? ShapeActionsCommand.Actions.ResizedDownFine : ShapeActionsCommand.Actions.ResizedDown;
                        else
                            action = ShapeActionsCommand.Actions.MovedDown;
                    }
                }
                break;

            case Keys.Left:
                if (!isContainerShape && wd.CanProcessShape(wd.SelectedDrawingObjects, true, ShapeActionsCommand.Actions.Nudged))
                {
                    if ((keyData & Keys.Alt) != Keys.Alt)
                    {
                        if ((keyData & Keys.Shift) == Keys.Shift)
                            action = ((keyData & Keys.Control) == Keys.Control) ? ShapeActionsCommand.Actions.ResizedLeftFine : ShapeActionsCommand.Actions.ResizedLeft;
                        else
                            action = ShapeActionsCommand.Actions.MovedLeft;
                    }
                    else
                    {
                        // Alt+Left rotates, adding Ctrl picks the fine step, and Alt+Shift yields
                        // no action.
                        if ((keyData & Keys.Shift) != Keys.Shift)
                            action = ((keyData & Keys.Control) == Keys.Control) ? ShapeActionsCommand.Actions.RotatedLeftFine : ShapeActionsCommand.Actions.RotatedLeft;
                    }
                }
                break;

            case Keys.Right:
                if (!isContainerShape && wd.CanProcessShape(wd.SelectedDrawingObjects, true, ShapeActionsCommand.Actions.Nudged))
                {
                    if ((keyData & Keys.Alt) != Keys.Alt)
                    {
                        if ((keyData & Keys.Shift) == Keys.Shift)
                            action = ((keyData & Keys.Control) == Keys.Control) ? ShapeActionsCommand.Actions.ResizedRightFine : ShapeActionsCommand.Actions.ResizedRight;
                        else
                            action = ShapeActionsCommand.Actions.MovedRight;
                    }
                    else
                    {
                        if ((keyData & Keys.Shift) != Keys.Shift)
                            action = ((keyData & Keys.Control) == Keys.Control) ? ShapeActionsCommand.Actions.RotatedRightFine : ShapeActionsCommand.Actions.RotatedRight;
                    }
                }
                break;


            // Delete and Backspace map to the same action and use the same Nudged permission check
            // as the arrow keys.
            case Keys.Delete:
            case Keys.Back:
                if (!isContainerShape && wd.CanProcessShape(wd.SelectedDrawingObjects, true, ShapeActionsCommand.Actions.Nudged))
                {
                    action = ShapeActionsCommand.Actions.Deleted;
                }
                break;

            case Keys.D:
                if (!isContainerShape && wd.CanProcessShape(wd.SelectedDrawingObjects, true, ShapeActionsCommand.Actions.Nudged))
                {
                    if ((keyData & Keys.Control) == Keys.Control)
                    {
                        action = ShapeActionsCommand.Actions.Duplicated;
                        // Editing stops before the selection is read. Only the first resolved
                        // shape's CanDuplicate decides for the whole set. The command gets 16 in
                        // the same width and height slots that nudges use, the true flag, and a
                        // fixed scale of 1.
                        StopEditing();
                        Shape[] cloneShape = GetSelectedShapes(sheet.Drawing.SelectedDrawingObjects);
                        if (!cloneShape[0].CanDuplicate())
                            return null;
                        bool rightToLeft = (spreadControl.RightToLeft == RightToLeft.Yes);
                        return new CommandUndoAction((GrapeCity.Spreadsheet.Commands.Command)new ShapeActionsCommand((Shape[])cloneShape.Clone(), 16d, 16d, true, rightToLeft, 1d));
                    }
                }
                break;

            case Keys.X:
                if (!isContainerShape && wd.CanProcessShape(wd.SelectedDrawingObjects, true, ShapeActionsCommand.Actions.Nudged))
                    if ((keyData & Keys.Control) == Keys.Control)
                    {
                        // Only the first selected object's clipboard support is checked. Cut
                        // reuses the Deleted action so the right-to-left group offset below still
                        // applies, and then builds a ClipboardCutShapeCommand instead of a shape
                        // action.
                        if (wd.SelectedDrawingObjects[0].IsClipboardSupport())
                        {
                            action = ShapeActionsCommand.Actions.Deleted;
                            isClipboard = true;
                        }
                    }
                break;
            case Keys.C:
                // Copy checks only Ctrl and the first selected object's clipboard support, not the
                // container or CanProcessShape tests.
                if ((keyData & Keys.Control) == Keys.Control)
                {
                    if (wd.SelectedDrawingObjects[0].IsClipboardSupport())
                    {
                        return new CommandUndoAction((GrapeCity.Spreadsheet.Commands.Command)(new ClipboardCopyShapeCommand(sheet)));
                    }
                }
                break;
            case Keys.V:
                if ((keyData & Keys.Control) == Keys.Control)
                {
                    // With no selected drawing objects, or a zero count, paste falls out with the
                    // sentinel action and returns null.
                    if (wd.ContainsSelectedDrawingObjects)
                    {
                        int i = wd.SelectedDrawingObjectCount;
                        if (i != 0)
                        {
                            // A single selected picture with a pending cut or copy in the workbook
                            // set gets a full cell paste with all options. Otherwise a pending cut
                            // or copy pastes as a picture, and with none pending the shape
                            // clipboard is pasted.
                            if (i == 1 && sheet.WorkbookSet.CutCopyMode != CutCopyMode.None && wd.SelectedDrawingObjects[0].Type == ShapeType.Picture)
                            {
                                return new CommandUndoAction((GrapeCity.Spreadsheet.Commands.Command)ClipboardPasteCommand.Paste((IWorksheet)sheet, ManipulationOptions.All));
                            }
                            else
                            {
                                Command pastecommand;
                                if (sheet.WorkbookSet.CutCopyMode == CutCopyMode.None)
                                {
                                    pastecommand = new ClipboardPasteShapeCommand(sheet);
                                }
                                else
                                {
                                    pastecommand = ClipboardPasteCommand.PastePicture(sheet, true);
                                }
                                return new CommandUndoAction(pastecommand);
                            }
                        }
                        break;
                    }
                }
                break;
        }
        if ((int)action == -1)
            return null;

        Shape[] processingObjects;
        // While a picture is being edited, the action applies to the editing target picture rather
        // than to the selection.
        if (wd.ShapeEditingData != null && wd.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Picture)
            processingObjects = new Shape[] {
                wd.ShapeEditingData.TargetPicture
            };
        else
            processingObjects = GetSelectedShapes(sheet.Drawing.SelectedDrawingObjects);

        bool bRightToLeft = (spreadControl.RightToLeft == RightToLeft.Yes);
        // In right-to-left layout, a shape inside a parent that belongs to no chart keeps its
        // action, and only a delete picks up the horizontal group offset. Top-level or chart
        // shapes instead swap MovedLeft and MovedRight so the arrow follows the visual direction.
        // Resize and rotate actions are not swapped.
        if (bRightToLeft)
        {
            Shape firstShape = processingObjects[0];
            if (firstShape.Parent != null && firstShape.FindChartShape(false) == null)
            {
                if (action == ShapeActionsCommand.Actions.Deleted)
                {
                    s = GetGroupOffset(wd);
                }
            }
            else
            {
                switch (action)
                {
                    case ShapeActionsCommand.Actions.MovedLeft:
                        action = ShapeActionsCommand.Actions.MovedRight;
                        break;
                    case ShapeActionsCommand.Actions.MovedRight:
                        action = ShapeActionsCommand.Actions.MovedLeft;
                        break;
                }
            }
        }

        // Deleting a picture while CanStartChartEdit is true hides the first shape before the
        // command is built.
        if (action == ShapeActionsCommand.Actions.Deleted && processingObjects[0].Type == ShapeType.Picture && CanStartChartEdit)
        {
            processingObjects[0].Visible = false;
        }

        CommandUndoAction command;
        if (isClipboard)
        {
            command = new CommandUndoAction((GrapeCity.Spreadsheet.Commands.Command)new ClipboardCutShapeCommand(sheet, s));
        }
        else
        {
            // The command receives its own array, and the shapes in it are the same objects.
            Shape[] processingList = (Shape[])processingObjects.Clone();
            FarPoint.Win.Spread.SpreadView spreadView = spreadControl.ActiveView;
            int rowPane = spreadView.GetActiveRowPane(), columnPane = spreadView.GetActiveColumnPane();
            // The scale factor comes from the active row and column pane viewport sizes. It
            // converts the one-unit nudge and is also passed to the command.
            double scaleFactor = GetDisplayWidth(sheet, spreadControl.ActiveView, spreadView.GetViewportWidth(columnPane, true), spreadView.GetViewportHeight(rowPane, true));
            switch (action)
            {
                case ShapeActionsCommand.Actions.MovedUp:
                    s = new GrapeCity.Drawing.Size(0, -1);
                    break;
                case ShapeActionsCommand.Actions.MovedDown:
                    s = new GrapeCity.Drawing.Size(0, 1);
                    break;
                case ShapeActionsCommand.Actions.MovedLeft:
                    s = new GrapeCity.Drawing.Size(-1, 0);
                    break;
                case ShapeActionsCommand.Actions.MovedRight:
                    s = new GrapeCity.Drawing.Size(1, 0);
                    break;
                // Resize, rotate, delete and other non-move actions go to
                // ShapeActionsCommand.Create with s. That value is an empty size unless a
                // right-to-left group delete filled it in.
                default:
                    command = new CommandUndoAction((GrapeCity.Spreadsheet.Commands.Command)ShapeActionsCommand.Create(
                        (Shape[])processingObjects.Clone(), action, bRightToLeft, s, (IWorksheet)null));
                    command.Enabled = true;
                    return command;
            }
            // Example: Left in right-to-left layout became MovedRight, so Size(1, 0) is converted
            // here with the first shape's position and the scale factor.
            s = ConvertToCellSize(wd, processingList[0], s, scaleFactor, false);
            command = new CommandUndoAction((GrapeCity.Spreadsheet.Commands.Command)new ShapeActionsCommand(processingList, s.Width, s.Height, false, bRightToLeft, scaleFactor));
        }

        command.Enabled = true;
        return command;
    }

    /// <summary>
    /// Computes the horizontal shift used when deleting selected children of a group in
    /// right-to-left layout. It returns an empty size when the layout is left-to-right, the first
    /// processed shape has no parent, its target is not a GroupShape, or it lies in a chart.
    /// Otherwise it measures the group rectangle and unions the rectangles of all unselected
    /// children relative to the group origin. Example: group width 100 with remaining children
    /// spanning Left 10 to Right 60 gives -(60 - 100 + 10) = 30.
    /// </summary>
    private GrapeCity.Drawing.Size GetGroupOffset(WorksheetDrawing wd)
    {
        Shape[] selectedShapeList = wd.GetProcessingDrawingObjects();
        GroupShape gs = wd.FindTargetSelectedShape(selectedShapeList[0]) as GroupShape;
        if (spreadControl.RightToLeft == RightToLeft.No || selectedShapeList == null
            || selectedShapeList[0].Parent == null || gs == null
            || selectedShapeList[0].FindChartShape(false) != null)
            return new GrapeCity.Drawing.Size();

        // The sheet's DisplayFormulas setting is passed to every rectangle lookup so all
        // measurements use the same setting.
        bool useFormulaTextAsFixed = wd.Worksheet.View.DisplayFormulas;
        GrapeCity.Drawing.Rectangle oRc = wd.GetRectangleFromAnchorPoints(null, gs, useFormulaTextAsFixed, true, 1d);

        Shape[] validShapes = WorksheetDrawing.GetChildrenShapes(gs, false);
        GrapeCity.Drawing.Rectangle oRcResult = new GrapeCity.Drawing.Rectangle();
        // Seeds the union with the first unselected child. If every child is selected it stays
        // empty and no offset is returned.
        for (int i = 0; i < validShapes.Length; i++)
        {
            if (!validShapes[i].Selected)
            {
                oRcResult = wd.GetRectangleFromAnchorPoints(null, validShapes[i], useFormulaTextAsFixed, false, 1d);
                oRcResult.Offset(-oRc.X, -oRc.Y);
                break;
            }
        }
        if (oRcResult.IsEmpty)
            return new GrapeCity.Drawing.Size();

        // Unions every unselected child, including the seed again, which leaves the result
        // unchanged.
        for (int j = 0; j < validShapes.Length; j++)
        {
            if (!validShapes[j].Selected)
            {
                GrapeCity.Drawing.Rectangle shapeRect = wd.GetRectangleFromAnchorPoints(null, validShapes[j], useFormulaTextAsFixed, false, 1d);
                shapeRect.Offset(-oRc.X, -oRc.Y);
                oRcResult.Union(shapeRect);
            }
        }
        double viewOffset = -(oRcResult.Right - oRc.Width + oRcResult.Left);
        return new GrapeCity.Drawing.Size((double)viewOffset, 0);

    }

    /// <summary>
    /// In Mode5 a mouse event is handled as a click. Otherwise it goes to drawing mouse-move
    /// handling with the current anchor row and column.
    /// </summary>
    internal bool ProcessMouseInput(SpreadView view, SpreadWorksheetAdapter workSheet, MouseEventArgs e)
    {
        if (editMode == TrackingMode.Mode5)
        {
            return TryHandleClick(view, workSheet);
        }
        return HandleDrawingMouseMove(view, AnchorRow, AnchorColumn, workSheet, e);
    }

    /// <summary>
    /// When CanQueryChildren is true, the current edit is ended and the click counts as handled. In
    /// Reserved7 mode the annotation is committed, otherwise editing is finished. Failing that, a
    /// secondary object delegates the click to its interaction kind. With neither, false is
    /// returned.
    /// </summary>
    internal bool TryHandleClick(SpreadView view, Worksheet sheet)
    {
        if (CanQueryChildren)
        {
            if (editMode == TrackingMode.Reserved7)
            {
                CommitAnnotation(true);
            }
            else
            {
                FinishEditing(true);
            }
            return true;
        }
        if (HasSecondaryObject)
        {
            ShapeInteraction interaction = GetControlKind(editingObject2);
            return interaction.cro(view, editingObject2);
        }
        return false;
    }

    /// <summary>
    /// Null input yields null. Non-null input must have at least one element, because the drawing
    /// is read from the first shape. The picture-editing shortcut applies only when
    /// returnSelectedChildren is false: it returns the source image when ProcessingState is 1 and
    /// the target picture otherwise.
    /// </summary>
    internal static Shape[] GetSelectedShapes(Shape[] shapes, bool returnSelectedChildren = true)
    {
        if (shapes != null)
        {
            WorksheetDrawing wd = shapes[0].WorksheetDrawing;

            if (!returnSelectedChildren && wd.ShapeEditingData != null && wd.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Picture)
            {
                if (wd.ShapeEditingData.ProcessingState == 1)
                    return new Shape[] {
                        wd.ShapeEditingData.SourceImage
                    };
                else
                    return new Shape[] {
                        wd.ShapeEditingData.TargetPicture
                    };
            }

            // Unselected shapes are dropped. A selected composite is replaced by its selected
            // children when GetSelectedChilds returns non-null, else it is kept whole. Order
            // follows the input array.
            List<Shape> list = new List<Shape>();
            for (int i = 0; i < shapes.Length; i++)
            {
                Shape org = shapes[i];
                if (org.Selected)
                {
                    ICompositeShape cs;
                    if (org is ICompositeShape)
                    {
                        cs = (ICompositeShape)org;
                        Shape[] selectChild = cs.GetSelectedChilds();
                        if (selectChild != null)
                        {
                            list.AddRange(selectChild);
                        }
                        else
                        {
                            list.Add(org);
                        }
                    }
                    else
                    {
                        list.Add(org);
                    }
                }
            }
            return list.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Collapses a connector's handles when its box is under 5 wide or tall. Width is tested first:
    /// the top row maps to TopLeft, the bottom row to BottomRight, and the middle sides to None.
    /// Then height: the left column maps to TopLeft and the right column to BottomRight. Example:
    /// width 3 with TopMiddle gives TopLeft. A box at least 5 in both directions always gives None.
    /// </summary>
    private ResizeAnchor NormalizeAnchorForSize(ResizeAnchor nResult, GrapeCity.Drawing.Rectangle oRc)
    {
        if (oRc.Width < 5)
        {
            switch (nResult)
            {
                case ResizeAnchor.TopLeft:
                case ResizeAnchor.TopMiddle:
                case ResizeAnchor.TopRight:
                    nResult = ResizeAnchor.TopLeft;
                    break;
                case ResizeAnchor.BottomRight:
                case ResizeAnchor.BottomMiddle:
                case ResizeAnchor.BottomLeft:
                    nResult = ResizeAnchor.BottomRight;
                    break;
                default:
                    nResult = ResizeAnchor.None;
                    break;
            }
        }
        else if (oRc.Height < 5)
        {
            switch (nResult)
            {
                case ResizeAnchor.TopLeft:
                case ResizeAnchor.BottomLeft:
                case ResizeAnchor.LeftMiddle:
                    nResult = ResizeAnchor.TopLeft;
                    break;
                case ResizeAnchor.TopRight:
                case ResizeAnchor.RightMiddle:
                case ResizeAnchor.BottomRight:
                    nResult = ResizeAnchor.BottomRight;
                    break;
                default:
                    nResult = ResizeAnchor.None;
                    break;
            }
        }
        else
            nResult = ResizeAnchor.None;
        return nResult;
    }

    /// <summary>
    /// The out value starts as dobj and is overwritten by each recursive call. When a child's
    /// handle is hit, it names that child. When nothing is hit, it may be the last selected child
    /// examined rather than dobj.
    /// </summary>
    private ResizeAnchor FindResizeAnchor(DrawingObject dobj, GrapeCity.Drawing.Rectangle oRc, WorksheetDrawing wd, int clientX, int clientY, float scrollX, float scrollY, out DrawingObject out_patentGroupShape)
    {
        out_patentGroupShape = dobj;
        SelectionRenderer2 renderer = _hitTester.GetRenderer(dobj);

        ResizeAnchor nResult = renderer.HitTestResizeAnchor(dobj, oRc, clientX, clientY, scrollX);
        IShape shape = dobj as IShape;
        // A connector keeps only TopLeft and BottomRight as hits. Any other handle is remapped
        // through NormalizeAnchorForSize, which may turn it into None.
        if (shape != null && shape.Connector && (nResult != ResizeAnchor.None && nResult != ResizeAnchor.TopLeft && nResult != ResizeAnchor.BottomRight))
        {
            nResult = NormalizeAnchorForSize(nResult, oRc);
        }

        // With no hit on the shape itself, each selected child of a composite is tested at the
        // rectangle the composite computes for it. Recursion reaches nested composites, and the
        // first child hit wins.
        if (nResult == ResizeAnchor.None)
        {
            ICompositeShape cs = dobj as ICompositeShape;
            if (cs != null)
            {
                int count = cs.Count;
                for (int i = 0; i < count; i++)
                {
                    GrapeCity.Spreadsheet.Drawing.Shape tmpShape = cs[i] as Shape;
                    if (tmpShape.Selected)
                    {
                        GrapeCity.Drawing.Rectangle rc = cs.CalculateRect(null, tmpShape, oRc, scrollY);
                        nResult = FindResizeAnchor(tmpShape, rc, wd, clientX, clientY, scrollX, scrollY, out out_patentGroupShape);
                        if (nResult != ResizeAnchor.None)
                        {
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // The cursor is updated only at the level where the hit was found, so a hit found
            // through recursion does not update it again here.
            UpdateResizeCursor(nResult, false);
        }
        return nResult;
    }

}
