/*
 * Handles the shape context menu and the two in-place editing sessions a sheet drawing supports:
 * editing a shape's formula (or a form control's linked cell) in the view's formula text box, and
 * editing a shape's text in a rich text box placed over the control. Menu clicks become undoable
 * actions, modal dialogs, or keystrokes replayed on the active view. Each Begin/End pair shares
 * state: IsFormulaEditing and _editingShape for formulas, IsDirty, textEditor and _editingShape
 * for text, so an End call does nothing unless its matching Begin set the flag. Both End methods
 * walk the focused control chain to restore focus, then drop the editing shape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Drawing;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;
using FarPoint.Win.Spread.UndoRedo;

using SheetType = GrapeCity.Spreadsheet.WorksheetType;
using GroupShape = GrapeCity.Spreadsheet.Drawing.GroupShape;

internal sealed partial class SheetDrawingController
{
    #region Methods

    /// <summary>
    /// Dispatches on the clicked item's Name. It stops if GetSelectedShapes returns null, and
    /// treats the first selected shape as the target. Only the cases that build an action reach the
    /// undo/perform block at the end; clipboard, dialog, text-edit and point-edit items act
    /// directly and leave action null.
    /// </summary>
    private void OnContextMenuItemClicked2(object sender, ToolStripItemClickedEventArgs e)
    {
        var sheet = spreadControl.ActiveSheet.Worksheet;

        var drawing = sheet.Drawing;
        var undoManager = spreadControl.UndoManager;
        bool isRTL = spreadControl.RightToLeft == RightToLeft.Yes;

        FarPoint.Win.Spread.Action action = null;

        var selectedDrawingObjects = GetSelectedShapes(sheet.Drawing.SelectedDrawingObjects, true);
        if (selectedDrawingObjects == null)
            return;

        var targetShape = selectedDrawingObjects[0];
        // When FindChartShape finds a chart shape in the first selected shape, the right-to-left
        // flag passed to the group and ungroup commands is cleared, so those commands are built
        // left-to-right.
        if (isRTL && targetShape.FindChartShape(false) != null)
            isRTL = false;

        switch (e.ClickedItem.Name)
        {
            case "Cut":
                // Clipboard items replay Ctrl+X, Ctrl+C and Ctrl+V on the active view, so they
                // take the same path as the keyboard shortcuts.
                spreadControl.ActiveView2.Execute(new Keystroke(Keys.X, Keys.Control));
                break;
            case "Copy":
                spreadControl.ActiveView2.Execute(new Keystroke(Keys.C, Keys.Control));
                break;
            case "Paste":
                spreadControl.ActiveView2.Execute(new Keystroke(Keys.V, Keys.Control));
                break;

            case "Delete":
                action = CreateDeleteShapeAction(drawing, isRTL, selectedDrawingObjects);
                break;

            case "Group":
                // A Group item that has a submenu only opens that submenu; the command is issued
                // only from a leaf item. BringToFront and SendToBack use the same check below.
                if (((ToolStripMenuItem)e.ClickedItem).DropDownItems.Count != 0)
                    return;
                action = new CommandUndoAction(new ShapeActionsCommand(ArrayHelperUtils.Clone(selectedDrawingObjects, 0, selectedDrawingObjects.Length),
                    ShapeActionsCommand.Actions.Group, isRTL));
                break;

            case "Ungroup":
                action = new CommandUndoAction(new ShapeActionsCommand(ArrayHelperUtils.Clone(selectedDrawingObjects, 0, selectedDrawingObjects.Length),
                    ShapeActionsCommand.Actions.Ungroup, isRTL));
                break;
            case "Regroup":
                action = new CommandUndoAction(new ShapeActionsCommand(ArrayHelperUtils.Clone(selectedDrawingObjects, 0, selectedDrawingObjects.Length),
                    ShapeActionsCommand.Actions.Regroup, isRTL));
                break;

            case "BringToFront":
            case "BringToFrontSub":
                if (((ToolStripMenuItem)e.ClickedItem).DropDownItems.Count != 0)
                    return;
                // Z-order commands receive the selection array as is, unlike the group commands
                // above, which pass ArrayHelperUtils.Clone of it over its full length.
                action = new CommandUndoAction(ShapeActionsCommand.ZOrder(selectedDrawingObjects, ZOrderCommand.BringToFront));
                break;

            case "BringForward":
                action = new CommandUndoAction(ShapeActionsCommand.ZOrder(selectedDrawingObjects, ZOrderCommand.BringForward));
                break;

            case "SendToBack":
            case "SendToBackSub":
                if (((ToolStripMenuItem)e.ClickedItem).DropDownItems.Count != 0)
                    return;
                action = new CommandUndoAction(ShapeActionsCommand.ZOrder(selectedDrawingObjects, ZOrderCommand.SendToBack));
                break;

            case "SendBackward":
                action = new CommandUndoAction(ShapeActionsCommand.ZOrder(selectedDrawingObjects, ZOrderCommand.SendBackward));
                break;

            case "SetAsDefaultShape":
                action = new CommandUndoAction(new ShapeActionsCommand(ArrayHelperUtils.Clone(selectedDrawingObjects, 0, selectedDrawingObjects.Length),
                    ShapeActionsCommand.Actions.SetAsDefaultShape));
                break;

            case "SlicerSettings" :
                // With several shapes selected, the GraphicObject of each selected GraphicFrame is
                // cast to Slicer and other shapes are skipped. With one shape selected, the target
                // is expected to be a GraphicFrame holding a slicer, and the casts throw
                // otherwise. The dialog is modal, and no undo action is built here.
                int count = selectedDrawingObjects.Length;
                SlicerSettingsForm slicerSettings;
                if (count > 1)
                {
                    // multiple slicers are selected.
                    var slicers = new System.Collections.Generic.List<GrapeCity.Spreadsheet.Slicers.ISlicer>(count);
                    for (int i = 0; i < count; i++)
                    {
                        var slicerDrawing = selectedDrawingObjects[i] as GrapeCity.Spreadsheet.Drawing.GraphicFrame;
                        if (slicerDrawing != null)
                            slicers.Add((GrapeCity.Spreadsheet.Slicers.Slicer)slicerDrawing.GraphicObject);
                    }

                    slicerSettings = new SlicerSettingsForm(slicers.ToArray(), spreadControl.Workbook);
                }
                else
                {
                    slicerSettings = new SlicerSettingsForm((GrapeCity.Spreadsheet.Slicers.Slicer)((GrapeCity.Spreadsheet.Drawing.GraphicFrame)targetShape).GraphicObject, spreadControl.Workbook);
                }
                slicerSettings.ShowDialog(spreadControl);
                break;

            case "EditText":
                // Text editing needs exactly one selected shape that the view allows editing. It
                // passes '\0' so that BeginTextEdit, which only appends keyChar when it is greater
                // than zero, adds no typed character.
                if (selectedDrawingObjects.Length != 1)
                    return;
                var editSpread = spreadControl;
                if (!editSpread.ActiveView.CanEditShapeText(targetShape))
                    return;
                BeginTextEdit(editSpread.ActiveView, AnchorRow, AnchorColumn,
                    sheet, targetShape, '\0');
                break;

            case "EditPoints":
                if (selectedDrawingObjects.Length != 1)
                    return;
                // Point editing also needs a single selection, and the shape's CanEditPoints must
                // be true.
                if (!selectedDrawingObjects[0].CanEditPoints)
                    return;

                selectedDrawingObjects[0].EditPoints();
                break;

            case "FormatComment":
                // A cell note opens the Format Cells dialog and stores the tab the user ended on
                // in LastFormatCellsTab, so the next Format Cells dialog opens on that tab. A form
                // control opens the format control dialog. Any other shape type does nothing.
                switch (targetShape.Type)
                {
                    case ShapeType.CellNoteShape:
                        var cellNote = (CellNote)selectedDrawingObjects[0];
                        var dlg = new FormatCells(sheet, cellNote, false, spreadControl.LastFormatCellsTab);
                        dlg.ShowDialog();
                        spreadControl.LastFormatCellsTab = dlg.SelectedTab;
                        break;
                    case ShapeType.BetterFormControlShape:
                        BuiltInDialogs.FormatControl(spreadControl, ((GrapeCity.Spreadsheet.FormControls.ControlShape)targetShape).Control);
                        break;
                }
                break;

            default:
                // Unnamed items are handled only when they come from cellContextMenu2 and the
                // target is a plain GraphicFrameShape holding a chart. The item is forwarded to
                // the chart menu dispatcher, and the shape's root is invalidated for repaint only
                // when the dispatcher reports it handled the item.
                if (sender == cellContextMenu2)
                {
                    var graphicFrame = targetShape as GrapeCity.Spreadsheet.Drawing.GraphicFrame;
                    if (graphicFrame != null && graphicFrame.Type == ShapeType.GraphicFrameShape)
                    {
                        ChartObject chartObj = (ChartObject)graphicFrame.GraphicObject;

                        var c = chartObj.AssociatedObject as SpreadChart;
                        bool handled = SpreadChartContextMenuStrip.DispatchItemClick(cellContextMenu2, c, e);
                        if (handled && targetShape.WorksheetDrawing != null)
                            InvalidateObject(spreadControl.ActiveView, targetShape.WorksheetDrawing.Worksheet, targetShape.Root);
                    }
                }
                break;
        }

        if (action == null)
            return;
        // With undo enabled, an UndoAction goes through the undo manager so it can be undone.
        // Otherwise it is performed directly on the root workbook and leaves no undo entry.
        if (spreadControl.AllowUndo && action is UndoAction)
        {
            undoManager.PerformUndoAction((UndoAction)action);
        }
        else
        {
            action.PerformAction(spreadControl.GetRootWorkbook());
        }
    }

    /// <summary>
    /// Depth-first search of a group for exactly one selected leaf shape. Selected subgroups are
    /// searched recursively and share lastShape; unselected subgroups are not entered. A second
    /// selected leaf anywhere returns false. A selected subgroup with no selected leaves, reached
    /// before any leaf was found, also returns false and stops the search. Example: selected
    /// subgroup holding selected leaf A, then selected top-level leaf B: A is stored, then B fails
    /// the search.
    /// </summary>
    private bool TryFindSingleSelectedShape(GroupShape parentShape, ref IShape lastShape)
    {
        IShape shape;
        var items = parentShape.GroupItems;
        int itemCount = items.Count;
        for (int i = 0; i < itemCount; i++)
        {
            shape = items[i];
            if (shape.Selected)
            {
                var groupShape = shape as GrapeCity.Spreadsheet.Drawing.GroupShape;
                if (groupShape != null)
                {
                    if (!TryFindSingleSelectedShape(groupShape, ref lastShape))
                        return false;
                }
                else if (lastShape == null)
                {
                    lastShape = shape;
                }
                else
                {
                    return false;
                }
            }
        }
        return lastShape != null;
    }

    /// <summary>
    /// Gets the <see cref="SheetView"/> object for the sheet that holds the shape whose formula is being edited.
    /// </summary>
    /// <returns>The <see cref="SheetView"/> object.</returns>
    internal SheetView GetFormulaSheetView()
    {
        // Returns a view only while a formula edit is open on a shape. The shape's worksheet must
        // be a SpreadWorksheetAdapter, because it is cast to one.
        if (IsFormulaEditing && _editingShape != null)
        {
            var sheet =  _editingShape.WorksheetDrawing.Worksheet;
            return ((SpreadWorksheetAdapter)sheet).ActiveView;
        }
        return null;
    }

    /// <summary>
    /// Backed by formulaEditing. Only this class sets it, from BeginFormulaEdit and EndFormulaEdit.
    /// </summary>
    internal bool IsFormulaEditing
    {
        get { return formulaEditing; }
        private set { formulaEditing = value; }
    }
    
    /// <summary>
    /// Ignored if a formula edit is already open. For a group, the single selected leaf found by
    /// TryFindSingleSelectedShape is edited, and no edit starts if there isn't exactly one. The
    /// edit starts only if the view has a formula text box. formula must not be null because its
    /// Length is read.
    /// </summary>
    internal void BeginFormulaEdit(SpreadView editingSpread, GrapeCity.Spreadsheet.Worksheet sheet, GrapeCity.Spreadsheet.Drawing.Shape shape, string formula)
    {
        if (IsFormulaEditing)
            return;

        var shapeForEditing = shape;
        var groupShape = shape as GrapeCity.Spreadsheet.Drawing.GroupShape;
        if (groupShape != null)
        {
            IShape lastShape = null;
            if (TryFindSingleSelectedShape(groupShape, ref lastShape))
                shapeForEditing = (GrapeCity.Spreadsheet.Drawing.Shape)lastShape;
            else
                return;
        }

        var editor = editingSpread.FormulaTextBox;
        if (editor != null)
        {
            // Focuses the formula box only when it does not already contain focus and can accept
            // it.
            if (!editor.ContainsFocus && editor.CanFocus)
                editor.FocusEditor();
            IsFormulaEditing = true;
            editor.SetTextInternal(formula, false, true);
            // Places the caret after the last character, with nothing selected.
            editor.Select(formula.Length, 0);
            editor._isInlineFormulaEditing = true;
            shapeForEditing.IsEditingFormula = true;
            // _editingShape is set last, together with the shape's IsEditingFormula flag;
            // EndFormulaEdit reads both back.
            _editingShape = shapeForEditing;
        }
    }

    /// <summary>
    /// A form control that supports a linked cell gets the command built by
    /// ShapeActionsCommand.Create, cast to FormatControlCommand, with LinkedCell set to the new
    /// value. Every other shape, and any form control without linked-cell support, gets a plain
    /// EditChartFormula command carrying the formula text.
    /// </summary>
    private GrapeCity.Spreadsheet.Commands.ShapeActionsCommand CreateLinkedCellCommand(GrapeCity.Spreadsheet.Drawing.Shape shape, string formula)
    {
        if (shape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.BetterFormControlShape)
        {
            var linkableControl = shape as GrapeCity.Spreadsheet.FormControls.ControlShape;
            if (linkableControl.Control.IsLinkedCellSupported())
            {
                var action = (GrapeCity.Spreadsheet.Commands.FormatControlCommand)ShapeActionsCommand.Create(new GrapeCity.Spreadsheet.Drawing.Shape[] { shape },
                    GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions.EditChartFormula, false);
                action.LinkedCell = formula;
                return action;
            }
        }
        return new ShapeActionsCommand(shape, formula, GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions.EditChartFormula);
    }

    /// <summary>
    /// Does nothing unless a formula edit is open. On commit, the text after its first character
    /// becomes the new value when the box is in formula mode (example: "=A1" gives "A1"). An
    /// emptied box becomes the empty string when the shape had a stored value, which clears it. Any
    /// other text builds no command. The command is built before the editing state is cleared but
    /// executed only after it.
    /// </summary>
    internal void EndFormulaEdit(SpreadView editingSpread, bool cancel)
    {
        if (!IsFormulaEditing)
            return;

        var shape = _editingShape;
        // Chooses which stored value is read and compared: the control's ControlFormat.LinkedCell
        // for linked-cell form controls, the shape's Formula otherwise.
        var isFormControl = (shape.Type == ShapeType.BetterFormControlShape && ((GrapeCity.Spreadsheet.FormControls.ControlShape)shape).Control.IsLinkedCellSupported());
        string linkedCell = null;
        GrapeCity.Spreadsheet.Commands.Command editActionCommand = null;
        if (!cancel)
        {
            var editor = editingSpread.FormulaTextBox;
            if (editor.IsFormulaMode2)
                linkedCell = editor.Text.Substring(1);
            else if (editor.Text.Length == 0 && !string.IsNullOrEmpty(isFormControl ? ((IShapeBase)shape).ControlFormat.LinkedCell : ((IShape)shape).Formula))
                linkedCell = string.Empty;

            if (linkedCell != null)
                editActionCommand = CreateLinkedCellCommand(shape, linkedCell);
        }

        // Editing flags are cleared on both the commit and the cancel path.
        IsFormulaEditing = false;
        shape.IsEditingFormula = false;
        _editingShape = null;

        if (!cancel)
        {
            if (editActionCommand != null)
                editingSpread.UndoManager.Execute(editActionCommand);
            var editor = editingSpread.FormulaTextBox;
            // After committing, the box is refilled from what the shape now stores, prefixed with
            // "=", or set to null when nothing is stored. It therefore shows the applied value,
            // not the typed text.
            var formulaText = isFormControl ? ((IShapeBase)shape).ControlFormat.LinkedCell : ((IShape)shape).Formula;
            editor.SetTextInternal(string.IsNullOrEmpty(formulaText) ? null : "=" + formulaText, false, true);
            editor._isInlineFormulaEditing = false;
            editor.ExitReferenceMode();
        }
        else if(editingSpread != null)
        {
            var editor = editingSpread.FormulaTextBox;
            // On cancel, the box is reset the same way from the shape's unchanged value.
            var formulaText = isFormControl ? ((IShapeBase)shape).ControlFormat.LinkedCell : ((IShape)shape).Formula;
            editor.SetTextInternal(string.IsNullOrEmpty(formulaText) ? null : "=" + formulaText, false, false);
            editor._isInlineFormulaEditing = false;
            editor.ExitReferenceMode();
        }

        var form = spreadControl.FindForm();

        Control controlThatWasEditing = null;
        if (form != null)
        {
            #region Find last control that was editing

            // Descends from the form through the child that contains focus at each level. It stops
            // at the focused control, at a control with no focused child, or at the text editor.
            controlThatWasEditing = form;
            while (controlThatWasEditing.ContainsFocus && !controlThatWasEditing.Focused)
            {
                bool foundNextVisibleChild = false;
                foreach (Control child in controlThatWasEditing.Controls)
                {
                    if (child.ContainsFocus)
                    {
                        foundNextVisibleChild = true;
                        controlThatWasEditing = child;
                        break;
                    }
                }

                if (!foundNextVisibleChild || controlThatWasEditing == textEditor)
                    break;
            }

            #endregion

            try
            {
                // If the control that was editing's form is the current form, give that control the focus.
                if (controlThatWasEditing != form &&
                    controlThatWasEditing != textEditor &&
                    !controlThatWasEditing.IsDisposed &&
                    !form.IsDisposed)
                {
                    form.ActiveControl = controlThatWasEditing;
                }
                else if (!form.ContainsFocus || controlThatWasEditing == textEditor) // The form doesn't have the focus or our editbox has the focus
                {
                    if(!spreadControl.IsDisposed && !form.IsDisposed)
                        form.ActiveControl = spreadControl;
                }
            }
            catch
            {
                form.ActiveControl = spreadControl;
            }
        }

        if (editingSpread != null)
        {
            // EditingSheetViewIndex of -1 means no sheet switch is pending. Otherwise that sheet
            // is made active again and the index is reset to -1.
            editingSpread.ClearAndRefreshRanges();
            if (editingSpread.EditingSheetViewIndex != -1)
            {
                editingSpread.ActiveSheetIndex = editingSpread.EditingSheetViewIndex;
                editingSpread.EditingSheetViewIndex = -1;
            }

            var owner = editingSpread.Owner;
            // The user state event with EditChange set is raised only when the owner enables it.
            if (owner.EnableInvokeUserState())
            {
                var e = new UserStateEventArgs();
                e.EditChange = true;
                owner.CallUserStateEvent(e);
            }
        }
    }

    /// <summary>
    /// Refuses to start when a text edit is already open (IsDirty), when the shape is already
    /// editing, or when editMode is not Mode0. A group resolves to its single selected leaf.
    /// keyChar greater than zero is appended to the text and marks the editor modified; '\0'
    /// appends nothing.
    /// </summary>
    internal void BeginTextEdit(SpreadView editingSpread, int viewRowIndex, int viewColumnIndex, GrapeCity.Spreadsheet.Worksheet sheet, GrapeCity.Spreadsheet.Drawing.Shape shape, char keyChar)
    {
        if (IsDirty || shape.IsEditing || editMode != TrackingMode.Mode0)
            return;

        var spread = spreadControl;

        var shapeForEditing = shape;
        var groupShape = shape as GrapeCity.Spreadsheet.Drawing.GroupShape;
        if (groupShape != null)
        {
            IShape lastShape = null;
            if (TryFindSingleSelectedShape(groupShape, ref lastShape))
                shapeForEditing = (GrapeCity.Spreadsheet.Drawing.Shape)lastShape;
            else
                return;
        }

        #region Determine whether text editing is allowed, leave if it is not allowed.

        // CanEditText set to true allows editing outright, and false refuses it. Null defers to
        // sheet protection of objects with locked text, and then to the TextEditing bit of
        // EnhancedShapeBehaviors, which must be set.
        var canEditText = shapeForEditing.CanEditText;
        if (!canEditText.HasValue)
        {
            if (!SpreadView.IsEditAllowed(sheet, WorksheetLocks.EditingObjects) && shapeForEditing.LockedText)
                return;

            if ((spread.EnhancedShapeBehaviors & EnhancedShapeBehaviors.TextEditing) != EnhancedShapeBehaviors.TextEditing)
                return;
        }
        else if (!canEditText.Value)
        {
            return;
        }

        #endregion

        var drawingModel = sheet.Drawing;
        // The zoom from GetDisplayWidth is used both for the shape's client bounds here and for
        // the editor's ZoomFactor at the end.
        var zoom = GetDisplayWidth(sheet, editingSpread, editingSpread.GetViewportWidth(viewColumnIndex, true), editingSpread.GetViewportHeight(viewRowIndex, true));
        GrapeCity.Drawing.Rectangle clientRectangle = GetShapeBounds(shapeForEditing, drawingModel, editingSpread, viewRowIndex, viewColumnIndex, zoom);

        AnchorPoint upperLeft;
        AnchorPoint lowerRight;
        // The shape's anchor rows and columns decide below whether it sits in a frozen leading or
        // trailing area.
        WorksheetDrawing.UnionAnchorPoints(new GrapeCity.Spreadsheet.Drawing.Shape[] { shapeForEditing }, out upperLeft, out lowerRight);

        var viewInfo = editingSpread.GetRowHeaderPane(true);
        var activeSheet = spread.ActiveSheet;
        int x, y, width, height;
        // The clip box uses x and y for its origin, while the values named width and height hold
        // start plus size. On chart sheets they come straight from the header pane for the given
        // indices.
        if (sheet.Type == SheetType.Chart)
        {
            x = viewInfo.GetRowStart(viewColumnIndex);
            y = viewInfo.GetColumnStart(viewRowIndex);
            height = y + viewInfo.GetColumnSize(viewRowIndex);
            width = x + viewInfo.GetRowSize(viewColumnIndex);
        }
        else
        {
            // Each of y, height, x and width first uses the given viewport's own row top or column
            // left when that viewport qualifies by index and hit values. Otherwise it falls back
            // to the frozen leading area when the anchor row or column is below the frozen count,
            // then to the trailing area, and finally to the first or last viewport. Example:
            // viewRowIndex 0 with RightHit 0 and upper-left row 1 under FrozenRowCount 2 gives y =
            // TrailingX.
            if (viewRowIndex == 0 && viewInfo.RightHit > 0
                || viewRowIndex > 0 && viewRowIndex < viewInfo.ColumnCount
                || viewRowIndex == viewInfo.ColumnCount && viewInfo.HitOriginX > 0
                || viewRowIndex == -1)
            {
                y = GetRowTop(editingSpread, viewRowIndex);
            }
            else if (upperLeft.Row < activeSheet.FrozenRowCount)
            {
                y = viewInfo.TrailingX;
            }
            else if (upperLeft.Row >= activeSheet.RowCount - activeSheet.FrozenTrailingRowCount)
            {
                y = viewInfo.ColumnAreaX;
            }
            else if (viewRowIndex == 0)
            {
                y = GetRowTop(editingSpread, 0);
            }
            else
            {
                y = GetRowTop(editingSpread, viewInfo.ColumnCount - 1);
            }

            if (viewRowIndex == -1 && viewInfo.RightHit > 0
                || viewRowIndex == viewInfo.ColumnCount - 1 && viewInfo.HitOriginX > 0
                || viewRowIndex > 0 && viewRowIndex < viewInfo.ColumnCount - 1
                || viewRowIndex == viewInfo.ColumnCount)
            {
                height = GetRowTop(editingSpread, viewRowIndex) + GetVisibleRowHeight(editingSpread, viewRowIndex);
            }
            else if (lowerRight.Row < activeSheet.FrozenRowCount)
            {
                height = viewInfo.TrailingX + viewInfo.TrailingWidth;
            }
            else if (lowerRight.Row >= activeSheet.RowCount - activeSheet.FrozenTrailingRowCount)
            {
                height = viewInfo.ColumnAreaX + viewInfo.ColumnAreaWidth;
            }
            else if (viewRowIndex == 0)
            {
                height = GetRowTop(editingSpread, 0) + GetVisibleRowHeight(editingSpread, 0);
            }
            else
            {
                height = GetRowTop(editingSpread, viewInfo.ColumnCount) + GetVisibleRowHeight(editingSpread, viewInfo.ColumnCount);
            }

            if (viewColumnIndex == 0 && viewInfo.BottomHit > 0
                || viewColumnIndex > 0 && viewColumnIndex < viewInfo.RowCount
                || viewColumnIndex == viewInfo.RowCount && viewInfo.HitOriginY > 0
                || viewColumnIndex == -1)
            {
                x = GetColumnLeft(editingSpread, viewColumnIndex);
            }
            else if (upperLeft.Column < activeSheet.FrozenColumnCount)
            {
                x = viewInfo.WidthTotal;
            }
            else if (upperLeft.Column >= activeSheet.ColumnCount - activeSheet.FrozenTrailingColumnCount)
            {
                x = viewInfo.TrailingHeight;
            }
            else if (viewColumnIndex == 0)
            {
                x = GetColumnLeft(editingSpread, 0);
            }
            else
            {
                x = GetColumnLeft(editingSpread, viewInfo.RowCount - 1);
            }

            if (viewColumnIndex == -1 && viewInfo.BottomHit > 0
                || viewColumnIndex == viewInfo.RowCount - 1 && viewInfo.HitOriginY > 0
                || viewColumnIndex > 0 && viewColumnIndex < viewInfo.RowCount - 1
                || viewColumnIndex == viewInfo.RowCount)
            {
                width = GetColumnLeft(editingSpread, viewColumnIndex) + GetVisibleColumnWidth(editingSpread, viewColumnIndex);
            }
            else if (lowerRight.Column < activeSheet.FrozenColumnCount)
            {
                width = viewInfo.WidthTotal + viewInfo.TrailingY;
            }
            else if (lowerRight.Column >= activeSheet.ColumnCount - activeSheet.FrozenTrailingColumnCount)
            {
                width = viewInfo.TrailingHeight + viewInfo.RowAreaY;
            }
            else if (viewColumnIndex == 0)
            {
                width = GetColumnLeft(editingSpread, 0) + GetVisibleColumnWidth(editingSpread, 0);
            }
            else
            {
                width = GetColumnLeft(editingSpread, viewInfo.RowCount) + GetVisibleColumnWidth(editingSpread, viewInfo.RowCount);
            }
        }

        GrapeCity.Drawing.Rectangle editBounds = GrapeCity.Drawing.Rectangle.Empty;
        if (!clientRectangle.IsEmpty)
        {
            // The shape bounds are moved by the viewport's column left and row top, then clipped
            // to the box. An empty client rectangle or an empty intersection opens no editor.
            clientRectangle.Offset(GetColumnLeft(editingSpread, viewColumnIndex), GetRowTop(editingSpread, viewRowIndex));
            editBounds = GrapeCity.Drawing.Rectangle.Intersect(clientRectangle, new GrapeCity.Drawing.Rectangle(x, y, width, height));
        }

        if (editBounds.IsEmpty)
            return;

        if (shapeForEditing.Rotation != 0.0)
        {
            // Rotation is in degrees and converted to radians (90 gives π/2). The rotated corners
            // are reduced to their extent by MinMax.
            var normalized = GeometryHelper.Rotate(editBounds, shapeForEditing.Rotation * Math.PI / 180.0);
            double left, right, top, bottom;
            GeometryHelper.MinMax(normalized, out left, out right, out top, out bottom);
            editBounds = new GrapeCity.Drawing.Rectangle(left, top, right, bottom);
        }

        IShape graphicsShape = shapeForEditing;
        var horzOverflow = ((IShapeBase)graphicsShape).TextFrame.HorizontalOverflow;
        var vertOverflow = ((IShapeBase)graphicsShape).TextFrame.VerticalOverflow;
        // When the text frame allows overflow and a rendered text element exists, that element's
        // bounds are enlarged by 5% (width 200 becomes 210). Each dimension then takes the larger
        // of that value and the text area, keeping the text area's origin.
        GrapeCity.Drawing.Rectangle validBounds = shapeForEditing.GetTextRectangle(editBounds, zoom);
        if ((horzOverflow || vertOverflow) && shapeForEditing.VisualElement != null && shapeForEditing.VisualElement.TextVisualElement != null)
        {
            var textBounds = shapeForEditing.VisualElement.TextVisualElement.Bounds;
            textBounds.Width *= 1.05;
            textBounds.Height *= 1.05;
            double textBoundsx = validBounds.X;
            double textBoundsy = validBounds.Y;
            double right = textBoundsx + Math.Max(textBounds.Width, validBounds.Width);
            double bottom = textBoundsy + Math.Max(textBounds.Height, validBounds.Height);
            GrapeCity.Drawing.Rectangle newTextBounds = new GrapeCity.Drawing.Rectangle(textBoundsx, textBoundsy, right, bottom);
            if (horzOverflow && newTextBounds.Width < validBounds.Width)
                newTextBounds.Width = newTextBounds.Width;
            if (vertOverflow && newTextBounds.Height < validBounds.Height)
                newTextBounds.Height = validBounds.Height;
            validBounds = newTextBounds;
        }

        // A zero-width text area is widened to the edit bounds' right edge, minus its own left
        // inset. Example: edit X 100 and Right 300, text X 110, gives Right 290.
        if (validBounds.Width == 0)
        {
            double leftOffset = validBounds.X - editBounds.X;
            validBounds.Right = editBounds.Right - leftOffset;
        }

        if (validBounds.IsInvalid || validBounds.IsEmpty)
            return;

        // Values are rounded half away from zero (10.5 becomes 11). A width or height that is zero
        // or less after rounding cancels the edit.
        System.Drawing.Rectangle valid = new System.Drawing.Rectangle(
            (int)Math.Round(validBounds.X, MidpointRounding.AwayFromZero),
            (int)Math.Round(validBounds.Y, MidpointRounding.AwayFromZero),
            (int)Math.Round(validBounds.Width, MidpointRounding.AwayFromZero),
            (int)Math.Round(validBounds.Height, MidpointRounding.AwayFromZero)
        );

        if (valid.Width <= 0) return;
        if (valid.Height <= 0) return;

        #region Text Editor

        RichTextBoxEx editor = new RichTextBoxEx(true, true, false);
        // Losing focus ends the edit through OnEditorLostFocus, which EndTextEdit unhooks again.
        editor.LostFocus += OnEditorLostFocus;
        editor.Bounds = valid;

        GrapeCity.Spreadsheet.Workbook workbook = sheet.Workbook;

        // A cell note is edited as rich text, using the font and color of the workbook's Normal
        // style; an automatic color maps to the system window text color. A typed key starts new
        // rich text when the comment has none, and otherwise is appended to a clone of it.
        var cellNote = shapeForEditing as CellNote;
        if (cellNote != null)
        {
            var comment = cellNote.Comment;
            editor.SpreadMenuEnabled = true;
            editor.FormatCellsLabel = SpreadResources.FolderErrorStrings.GetString("ShapeContextMenu.FormatComment");
            editor.ActiveComment = comment;
            var font = workbook.Styles.GetNormalStyleRef().Font;

            var color = sheet.WorkbookSet.ColorManager.ToArgbColor(workbook, font.Color);
            editor.ForeColor = color.IsAutoColor() ? SystemColors.WindowText : System.Drawing.Color.FromArgb(color.ToArgb());
            editor.Font = (System.Drawing.Font)font.ToGdiFont(workbook, FontExtension.FontCreator, 1);

            RichText richText = comment.RichText;
            if (keyChar > 0)
            {
                if (richText == null)
                {
                    richText = new RichText(keyChar.ToString());
                }
                else
                {
                    richText = richText.Clone();
                    richText.Append(keyChar.ToString());
                }
            }

            if (richText == null)
            {
                editor.Clear();
            }
            else
            {
                editor.LoadRichText(workbook, richText);
            }

            editor.Select(editor.Text.Length, 0);
            // Setting Modified makes EndTextEdit commit even if the typed character was the only
            // input.
            if (keyChar > 0)
                editor.Modified = true;
        }
        else
        {
            // Other shapes edit their text frame's plain text, using the shape's own text font and
            // color.
            GrapeCity.Spreadsheet.Font font = shapeForEditing.TextFont;
            GrapeCity.Spreadsheet.Color color = sheet.WorkbookSet.ColorManager.ToArgbColor(workbook, font.Color);
            editor.ForeColor = color.IsAutoColor() ? SystemColors.WindowText : System.Drawing.Color.FromArgb(color.ToArgb());
            editor.Font = (System.Drawing.Font)font.ToGdiFont(workbook, FontExtension.FontCreator, 1);
            string s = ((IShapeBase)shapeForEditing).TextFrame.TextRange.Text;
            if (keyChar > 0)
                s += keyChar.ToString();
            editor.Text = s;
            editor.Select(s.Length, 0);
            if (keyChar > 0)
                editor.Modified = true;
        }

        // IsDirty and textEditor are what EndTextEdit and OnEditorLostFocus rely on, so they are
        // set before the editor is added and focused.
        IsDirty = true;
        textEditor = editor;

        shapeForEditing.IsEditingText = true;
        _editingShape = shapeForEditing;

        spread.Update();
        spread.Controls.Add(editor);

        // ZoomFactor is the display zoom divided by the owner's scale dimension; for example, 1.5
        // over 1.25 gives 1.2.
        editor.ZoomFactor = zoom / editingSpread.OwnerScaleDimension;
        editor.Focus();

        #endregion
    }

    /// <summary>
    /// Ends the edit and commits only when focus has left the editor and all its children, and no
    /// format dialog opened from the editor is showing.
    /// </summary>
    private void OnEditorLostFocus(object sender, EventArgs e)
    {
        if (!textEditor.ContainsFocus && !textEditor.IsFormatDialogOpen)
            EndTextEdit(spreadControl.ActiveView, false);
    }

    /// <summary>
    /// Does nothing unless a text edit is open. The handler is removed first, so focus changes
    /// later in this method do not call back into it.
    /// </summary>
    internal void EndTextEdit(SpreadView editingSpread, bool cancel)
    {
        if (!IsDirty)
            return;

        textEditor.LostFocus -= OnEditorLostFocus;

        var drawing = _editingShape;
        // Commits only if the edit is not canceled and the text was modified. The rich text form
        // is used when one can be built from the editor, and the plain Text otherwise. The change
        // goes through the undo manager.
        if (!cancel && textEditor.Modified)
        {
            var richText = RichTextBoxEx.ToRichText(textEditor, false);

            var action = (richText != null)
                ? new ShapeActionsCommand(drawing, richText, ShapeActionsCommand.Actions.SetText)
                : new ShapeActionsCommand(drawing, textEditor.Text, ShapeActionsCommand.Actions.SetText);

            editingSpread.UndoManager.Execute(action);
        }
        IsDirty = false;
        _editingShape.IsEditingText = false;

        var form = spreadControl.FindForm();

        Control controlThatWasEditing = null;
        if (form != null)
        {
            #region Find last control that was editing

            // Same focus walk and restore as in EndFormulaEdit, run before the editor is removed.
            controlThatWasEditing = form;
            while (controlThatWasEditing.ContainsFocus && !controlThatWasEditing.Focused)
            {
                bool foundNextVisibleChild = false;
                foreach (Control child in controlThatWasEditing.Controls)
                {
                    if (child.ContainsFocus)
                    {
                        foundNextVisibleChild = true;
                        controlThatWasEditing = child;
                        break;
                    }
                }

                if (!foundNextVisibleChild || controlThatWasEditing == textEditor)
                    break;
            }

            #endregion

            try
            {
                // If the control that was editing's form is the current form, give that control the focus.
                if (controlThatWasEditing != form &&
                    controlThatWasEditing != textEditor &&
                    !controlThatWasEditing.IsDisposed &&
                    !form.IsDisposed)
                {
                    form.ActiveControl = controlThatWasEditing;
                }
                else if (!form.ContainsFocus || controlThatWasEditing == textEditor) // The form doesn't have the focus or our editbox has the focus
                {
                    if (!spreadControl.IsDisposed && !form.IsDisposed)
                        form.ActiveControl = spreadControl;
                }

            }
            catch
            {
                form.ActiveControl = spreadControl;
            }
        }

        // The editor is removed from the spread control if present, then disposed. Both references
        // are cleared, so a new BeginTextEdit can start.
        if (spreadControl.Controls.Contains(textEditor))
            spreadControl.Controls.Remove(textEditor);
        textEditor.Dispose();
        textEditor = null;
        _editingShape = null;
    }

    /// <summary>
    /// Deselects the shape being edited, clears its text-editing flag, hides it when
    /// CanStartChartEdit is true, and forgets it. IsDirty and textEditor are left unchanged.
    /// </summary>
    internal void ClearEditingShape()
    {
        if (_editingShape != null)
        {
            _editingShape.WorksheetDrawing.Deselect(_editingShape, false, false, true);
            _editingShape.IsEditingText = false;
            if (CanStartChartEdit)
            {
                _editingShape.Visible = false;
            }
            _editingShape = null;
        }
    }
    #endregion
}
