/*
 * Runs the shape context-menu commands and the formula editing of a selected shape's formula or
 * linked cell for a spreadsheet control. A menu click on the selected shapes becomes a command
 * action, such as delete, group or z-order. That action goes through the undo manager when undo is
 * allowed and the action supports it; otherwise it is performed directly on the root workbook.
 * Formula editing is a two-call sequence. BeginFormulaEdit records the target in selectedShape and
 * sets formulaEditing. EndFormulaEdit then turns the formula box text into a command, clears that
 * shared state, redisplays the stored value and restores focus.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using System.Collections.Generic;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;

internal sealed partial class ShapeEditor
{
    /// <summary>
    /// When the chart's composite shape has a selected child, the selected drawing shapes are
    /// deleted through the same delete command the menu uses; otherwise the chart handles the
    /// Delete key itself.
    /// </summary>
    internal void HandleContextMenuClick(SpreadChart spreadChart, ToolStripItemClickedEventArgs e)
    {
        if (((ICompositeShape)spreadChart.Shape).ContainsSelectedChild())
        {
            SpreadWorksheet2 worksheet = this.spread.ActiveSheet.Worksheet;
            var shapes = worksheet.Drawing;
            // The RTL flag is true only when the control's RightToLeft is Yes; it is passed on to
            // the delete command.
            bool toRight = this.spread.RightToLeft == RightToLeft.Yes;
            var selectedShapes = GetSelectedShapes(worksheet.Drawing.SelectedDrawingObjects, true);
            var action = CreateShapeAction(shapes, toRight, selectedShapes);
            // Undo is recorded only when it is enabled and the action is an UndoAction; in every
            // other case the action runs directly against the root workbook and leaves no undo
            // entry.
            if (this.spread.AllowUndo && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
                this.spread.UndoManager.PerformUndoAction((FarPoint.Win.Spread.UndoRedo.UndoAction)action);
            else
                action.PerformAction(this.spread.GetRootWorkbook());
        }
        else
        {
            spreadChart.ProcessDialogKey(Keys.Delete);
        }
    }

    /// <summary>
    /// Builds a Delete command over ArrayHelperUtils.Clone of the whole selection rather than the
    /// array itself, with the size from ComputeGroupOffset, and wraps it in a CommandAction.
    /// </summary>
    private FarPoint.Win.Spread.Action CreateShapeAction(WorksheetDrawing shapes, bool toRight, Shape[] shapeArray)
    {
        GrapeCity.Drawing.Size chartSize = ComputeGroupOffset(shapes);
        var cmd = ShapeActionsCommand.Create(ArrayHelperUtils.Clone(shapeArray, 0, shapeArray.Length), ShapeActionsCommand.Actions.Delete, toRight, chartSize, null);
        return new CommandAction(cmd);
    }

    private void OnShapeMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        SpreadWorksheet2 worksheet = spread.ActiveSheet.Worksheet;
        WorksheetDrawing shapes = worksheet.Drawing;

        var undoManager = spread.UndoManager;

        bool toRight = spread.RightToLeft == RightToLeft.Yes;
        FarPoint.Win.Spread.Action action = null;
        Shape[] shapeArray = GetSelectedShapes(worksheet.Drawing.SelectedDrawingObjects, true);
        // With no selection the click is ignored; the first selected shape stands in for the
        // selection in the RTL check and the type-based cases below.
        if(shapeArray==null)return;
        Shape shape = shapeArray[0];

        //If a shape is in chart(ChartType shape or ChartType in shape),Excel will use its format side's RTL.
        if (toRight && shape.FindChartShape(false) != null)
            toRight = false;

        // Menu items are told apart by their Name; unmatched names fall to the chart-menu dispatch
        // in the default case.
        switch (e.ClickedItem.Name)
        {
            // Clipboard items are replayed as Ctrl+X, Ctrl+C and Ctrl+V keystrokes on the active
            // view, so they reuse the keyboard path and leave action null.
            case "Cut":
                spread.ActiveView2.Execute(new Keystroke(Keys.X, Keys.Control));
                break;
            case "Copy":
                spread.ActiveView2.Execute(new Keystroke(Keys.C, Keys.Control));
                break;
            case "Paste":
                spread.ActiveView2.Execute(new Keystroke(Keys.V, Keys.Control));
                break;
            case "Delete":
                action = CreateShapeAction(shapes, toRight, shapeArray);
                break;
            case "Group":
                // An item that owns a submenu only opens it, so the command is created only for a
                // leaf item; the return skips running any action.
                if (((ToolStripMenuItem)e.ClickedItem).DropDownItems.Count == 0)
                    action = new CommandAction(new ShapeActionsCommand(ArrayHelperUtils.Clone(shapeArray, 0, shapeArray.Length), ShapeActionsCommand.Actions.Group, toRight, default(GrapeCity.Drawing.Size), null));
                else return;
                break;
            case "Ungroup":
                action = new CommandAction(new ShapeActionsCommand(ArrayHelperUtils.Clone(shapeArray, 0, shapeArray.Length), ShapeActionsCommand.Actions.Ungroup, toRight, default(GrapeCity.Drawing.Size), null));
                break;
            case "Regroup":
                action = new CommandAction(new ShapeActionsCommand(ArrayHelperUtils.Clone(shapeArray, 0, shapeArray.Length), ShapeActionsCommand.Actions.Regroup, toRight, default(GrapeCity.Drawing.Size), null));
                break;
            case "BringToFront":
            // The top-level item and its submenu counterpart share one case and follow the same
            // leaf-only rule as Group.
            case "BringToFrontSub":
                if (((ToolStripMenuItem)e.ClickedItem).DropDownItems.Count == 0)
                    action = new CommandAction(ShapeActionsCommand.ZOrder(shapeArray, ZOrderCommand.BringToFront));
                else return;
                break;
            case "BringForward":
                // Single-step z-order changes pass shapeArray to the ZOrder factory directly,
                // without the clone used by the group commands.
                action = new CommandAction(ShapeActionsCommand.ZOrder(shapeArray, ZOrderCommand.BringForward));
                break;
            case "SendToBack":        
            case "SendToBackSub":
                if (((ToolStripMenuItem)e.ClickedItem).DropDownItems.Count == 0)
                    action = new CommandAction(ShapeActionsCommand.ZOrder(shapeArray, ZOrderCommand.SendToBack));
                else return;
                break;
            case "SendBackward":
                action = new CommandAction(ShapeActionsCommand.ZOrder(shapeArray, ZOrderCommand.SendBackward));
                break;
            case "SetAsDefaultShape":
                action = new CommandAction(new ShapeActionsCommand(ArrayHelperUtils.Clone(shapeArray, 0, shapeArray.Length), ShapeActionsCommand.Actions.SetDefaultShape));
                break;
            case "SlicerSettings":
                // With several shapes selected, only those that are GraphicFrames are collected as
                // slicers for one settings dialog; a single selection opens the dialog for the
                // first shape alone.
                int length = shapeArray.Length;
                if (length > 1)
                {
                    var slicers = new List<ISlicer>(length);
                    for (int i = 0; i < length; i++)
                    {
                        if (shapeArray[i] is GraphicFrame temp)
                            slicers.Add((Slicer)temp.GraphicObject);
                    }
                    new FarPoint.Win.Spread.SlicerSettingsForm(slicers.ToArray(), (IWorkbook)spread.Workbook).ShowDialog(spread);
                }
                else
                {
                    new FarPoint.Win.Spread.SlicerSettingsForm((Slicer)((GraphicFrame)shape).GraphicObject, (IWorkbook)spread.Workbook).ShowDialog(spread);
                }
                break;
            case "EditText":
                // Text editing starts only for a single selected shape that the active view
                // allows, using '\0' as the initial character.
                if (shapeArray.Length != 1) break;
                RalraNo pView = spread;
                if (!pView.ActiveView.CanEditShapeText(shape)) break;
                BeginTextEdit(pView.ActiveView, ActiveRow, ActiveColumn, worksheet, shape, '\0');
                break;
            case "EditPoints":
                if (shapeArray.Length != 1) break;
                // Point editing applies only to a single shape whose CanEditPoints is true.
                if (shapeArray[0].CanEditPoints)
                    shapeArray[0].EditPoints();
                break;
            case "FormatComment":
                // The dialog depends on the first shape's type: a cell note gets Format Cells, and
                // a control shape gets the format-control dialog. Other types do nothing.
                switch (shape.Type)
                {
                    case ShapeType.CellNote:
                        CellNote cellNote = (CellNote)shapeArray[0];
                        FormatCells form = new FormatCells(worksheet, cellNote, false, spread.LastFormatCellsTab);
                        form.ShowDialog();
                        // Storing the tab the dialog closed on makes the next Format Cells dialog
                        // open on that same tab.
                        spread.LastFormatCellsTab = form.SelectedTab;
                        break;
                    case ShapeType.ControlShape:
                        BuiltInDialogs.FormatControl(spread, (IFormControl)((ControlShape)shape).Control);
                        break;
                }
                break;
            default:
                // Other items from the chart menu are forwarded to the chart; the shape's root is
                // redrawn only if dispatch reports handling it and the shape still belongs to a
                // drawing.
                if (sender == chartContextMenu)
                {
                    var graphicFrame = shape as GraphicFrame;
                    if (graphicFrame?.Type == ShapeType.Chart)
                    {
                        var graphicObject = (ChartObject)graphicFrame.GraphicObject;
                        if (SpreadChartContextMenuStrip.DispatchMenuClick(chartContextMenu, graphicObject.AssociatedObject as SpreadChart, e)
                            && shape.WorksheetDrawing != null)
                        {
                            InvalidateObject(spread.ActiveView, shape.WorksheetDrawing.Worksheet, shape.Root);
                        }
                    }
                }
                break;
        }

        // Dialog, clipboard and edit cases leave action null, so nothing further runs for them.
        if (action != null)
        {
            if (spread.AllowUndo && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
                undoManager.PerformUndoAction((FarPoint.Win.Spread.UndoRedo.UndoAction)action);
            else
                action.PerformAction(this.spread.GetRootWorkbook());
        }

    }

    /// <summary>
    /// Depth-first search of a group's selected items for exactly one selected non-group shape,
    /// which is returned through none. Selected subgroups are searched recursively and unselected
    /// items are skipped. A second selected leaf makes the result false. A selected subgroup with
    /// no selected leaf returns none != null, so it fails only when no leaf was found before it:
    /// with items [empty selected subgroup, A] the result is false, and with [A, empty selected
    /// subgroup] it is true.
    /// </summary>
    private bool FindSingleSelectedShape(GroupShape parent, ref IShape none)
    {
        IShape child;
        var groupShapes = parent.GroupItems;
        int count = groupShapes.Count;
        for (int i = 0; i < count; i++)
        {
            child = groupShapes[i];
            if (child.Selected)
            {
                var groupShape = child as GroupShape;
                if (groupShape != null)
                {
                    if (!FindSingleSelectedShape(groupShape, ref none))
                        return false;
                }
                else if (none == null)
                {
                    none = child;
                }
                else
                {
                    return false;
                }
            }
        }

        return none != null;
    }
    #region Formula editing
    /// <summary>
    /// Returns the sheet view of the worksheet that holds the shape being edited, or null outside
    /// formula editing.
    /// </summary>
    internal SheetView GetFormulaSheetView()
    {
        if (IsFormulaEditing && selectedShape != null)
            return ((SpreadWorksheet2)selectedShape.WorksheetDrawing.Worksheet).SheetView;
        return null;
    }
    /// <summary>
    /// Indicates whether this object is in formula edit mode
    /// </summary>
    internal bool IsFormulaEditing
    {
        get { return formulaEditing; }
        private set { formulaEditing = value; }
    }
    #region Method
    /// <summary>
    /// Ignored while an edit is already in progress. A group shape is resolved to its single
    /// selected descendant, and if that fails no edit starts.
    /// </summary>
    internal void BeginFormulaEdit(SpreadView spreadView, Worksheet activeSheet, Shape shape, string formula)
    {
        if (!this.IsFormulaEditing)
        {
            var currentShape = shape;
            if (currentShape is GroupShape groupShape)
            {
                IShape singleShape = null;
                if (FindSingleSelectedShape(groupShape, ref singleShape))
                {
                    currentShape = (Shape)singleShape;
                }
                else
                {
                    return;
                }
            }

            // Without a formula text box nothing is set, so IsFormulaEditing stays false and
            // EndFormulaEdit will do nothing.
            if (spreadView.FormulaTextBox != null)
            {
                FormulaTextBox ft = spreadView.FormulaTextBox;
                if (!ft.ContainsFocus && ft.CanFocus)
                    ft.FocusEditor();

                this.IsFormulaEditing = true;
                ft.SetFormulaText(formula, false, true);
                // The caret goes after the supplied formula; isPickingCell is set here and cleared
                // in both branches of EndFormulaEdit.
                ft.Select(formula.Length, 0);
                ft.isPickingCell = true;
                currentShape.IsEditingFormula = true;
                // selectedShape is the shape EndFormulaEdit will commit to and then clear.
                selectedShape = currentShape;
            }
        }
    }
    /// <summary>
    /// Control shapes that support a linked cell get a FormatControl command from the factory, with
    /// LinkedCell set on it; any other shape gets the constructor form that carries the text.
    /// </summary>
    private ShapeActionsCommand CreateFormulaCommand(Shape shape, string linkedCell)
    {
        if (shape.Type == ShapeType.ControlShape && ((ControlShape)shape).Control.IsLinkedCellSupported())
        {
            var command = (FormatControlCommand)ShapeActionsCommand.Create(
                new Shape[] { shape }, ShapeActionsCommand.Actions.FormatControl, false, default(GrapeCity.Drawing.Size), null);
            command.LinkedCell = linkedCell;
            return command;
        }
        return new ShapeActionsCommand(shape, linkedCell, ShapeActionsCommand.Actions.FormatControl);
    }
    internal void EndFormulaEdit(SpreadView spreadView, bool cancel)
    {
        if (!this.IsFormulaEditing) return;

        var shape = selectedShape;
        // This flag chooses whether the value read and redisplayed is ControlFormat.LinkedCell or
        // the shape's Formula.
        bool isFormControl = shape.Type == ShapeType.ControlShape && ((ControlShape)shape).Control.IsLinkedCellSupported();
        string linkedCell = null;
        Command command = null;

        // linkedCell stays null when nothing should change. In formula mode the first character is
        // dropped, so "=A1" becomes "A1". Empty text gives string.Empty only when a value already
        // exists, which clears it. Non-empty text outside formula mode produces no command.
        if (!cancel)
        {
            FormulaTextBox formulaTextBox = spreadView.FormulaTextBox;
            if (isFormControl)
            {
                var actual = shape as IShapeBase;
                if (formulaTextBox.IsFormulaMode)
                    linkedCell = formulaTextBox.Text.Substring(1);
                else if (formulaTextBox.Text.Length == 0)
                {
                    if (!string.IsNullOrEmpty(actual.ControlFormat.LinkedCell))
                        linkedCell = string.Empty;
                }
            }
            else
            {
                var actual = shape as IShape;
                if (formulaTextBox.IsFormulaMode)
                    linkedCell = formulaTextBox.Text.Substring(1);
                else if (formulaTextBox.Text.Length == 0)
                {
                    if (!string.IsNullOrEmpty(actual.Formula))
                        linkedCell = string.Empty;
                }
            }

            if (linkedCell != null)
                command = CreateFormulaCommand(shape, linkedCell);
        }

        // The edit state is cleared before the command runs, so anything it triggers sees the
        // editor out of formula edit mode.
        IsFormulaEditing = false;
        shape.IsEditingFormula = false;
        selectedShape = null;

        if (!cancel)
        {
            // The command runs through the view's undo manager, so a committed formula can be
            // undone.
            if (command != null) spreadView.UndoManager.Execute(command);

            FormulaTextBox formulaTextBox = spreadView.FormulaTextBox;
            if (isFormControl)
            {
                var actual = shape as IShapeBase;
                var realFormula = actual.ControlFormat.LinkedCell;
                // The box shows the value now stored, with "=" added, so a linked cell "B2" shows
                // "=B2"; an empty value shows null.
                formulaTextBox.SetFormulaText(string.IsNullOrEmpty(realFormula) ? null : "=" + realFormula, false, true);
            }
            else
            {
                var actual = shape as IShape;
                var realFormula = actual.Formula;
                formulaTextBox.SetFormulaText(string.IsNullOrEmpty(realFormula) ? null : "=" + actual.Formula, false, true);
            }

            formulaTextBox.isPickingCell = false;
            formulaTextBox.FlushPendingEditsCore();
        }
        else if (spreadView != null)
        {
            // On cancel the box shows the shape's unchanged value again, with false as the last
            // argument where the commit path passes true.
            if (isFormControl)
            {
                var actual = shape as IShapeBase;
                var realFormula = actual.ControlFormat.LinkedCell;
                spreadView.FormulaTextBox.SetFormulaText(string.IsNullOrEmpty(realFormula) ? null : "=" + realFormula, false, false);
            }
            else
            {
                var actual = shape as IShape;
                var realFormula = actual.Formula;
                spreadView.FormulaTextBox.SetFormulaText(string.IsNullOrEmpty(realFormula) ? null : "=" + actual.Formula, false, false);
            }
  
            spreadView.FormulaTextBox.isPickingCell = false;
            spreadView.FormulaTextBox.FlushPendingEditsCore();
        }

        // Walks down from the form through each child that contains focus, stopping at the focused
        // control, at a control with no focused child, or at the text editor.
        Form form = this.spread.FindForm();
        if (form != null)
        {
            Control target = null;
            target = form;

            while (target.ContainsFocus && !target.Focused)
            {
                bool next = false;
                foreach (Control clild in target.Controls)
                {
                    if (!clild.ContainsFocus)
                        continue;
                    target = clild;
                    next = true;
                    break;
                }

                if (!next || target == this.textEditor)
                    break;
            }

            // A focused control other than the form and text editor becomes the active control. If
            // focus left the form or sat in the text editor, the spread takes it. Any exception
            // also falls back to the spread.
            try
            {
                if (target != form && target != this.textEditor && !target.IsDisposed && !form.IsDisposed)
                    form.ActiveControl = target;
                else if (!form.ContainsFocus || target == this.textEditor)
                {
                    if (!this.spread.IsDisposed && !form.IsDisposed)
                        form.ActiveControl = this.spread;
                }
            }
            catch
            {
                form.ActiveControl = this.spread;
            }
        }

        if (spreadView != null)
        {
            // If editing began from another sheet (EditingSheetViewIndex not -1), that sheet is
            // made active again and the index is reset to -1.
            spreadView.ClearPendingRanges();
            if (spreadView.EditingSheetViewIndex != -1)
            {
                spreadView.ActiveSheetIndex = spreadView.EditingSheetViewIndex;
                spreadView.EditingSheetViewIndex = -1;
            }

            RalraNo owner = spreadView.Owner;
            // A UI manager, if present, is told that the edit state changed.
            if (owner.HasUIManager())
            {
                UserStateEventArgs e = new UserStateEventArgs();
                e.EditChange = true;
                owner.NotifyUIState(e);
            }
            
        }
    }
    #endregion
    #endregion
}
