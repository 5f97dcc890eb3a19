/*
 * Routes keystrokes to actions and drives an interactive row-height drag for a spreadsheet view.
 * Character, arrow and data keys first defer to the root workbook's active view when that is a
 * different view. Otherwise each key is turned into a Keystroke, looked up in an input map chosen
 * by what has focus (shape, child control or cell area), and resolved through the action map.
 * Undo-capable actions run as clones through the UndoManager, and other actions run directly. Row
 * resizing runs in order: StartRowResizing sets isResizing, ResizeTargetType, ResizeTargetIndex
 * and ResizeTracker; ApplyRowHeightChange raises the changing event and moves the tracker;
 * CommitRowResizing writes the heights and clears that state.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Decides whether a selected drawing object or chart claims a key before cell navigation
        /// sees it. With drawing objects selected, a single text-editable shape claims plain typing
        /// keys and the shape renderer decides everything else. Otherwise arrow keys are claimed
        /// while a chart element is selected. Failing both, the key counts as handled only when the
        /// focused input map binds it to an existing action.
        /// </summary>
        internal bool IsKeyHandledByShape(Keys keyData)
        {
            SheetView sheet = this.GetSheetView();
            if (sheet == null)
                return false;
            Worksheet worksheet = sheet.Worksheet;
            // Drawing-object selection only counts when the enhanced shape engine feature is on;
            // otherwise the count stays 0 and the key is judged by the cell rules below.
            int drawingObjectCount = (this.spreadControl.Features.EnhancedShapeEngine) ? worksheet.Drawing.SelectedDrawingObjectCount : 0;
            bool drawingObjectSelected = (drawingObjectCount != 0);
            if (drawingObjectSelected)
            {
                // Typing goes to a shape only when exactly one object is selected and neither Ctrl
                // nor Alt is held, so Ctrl or Alt shortcuts still reach the shape renderer.
                if (drawingObjectCount == 1
                    && ((keyData & (Keys.Control | Keys.Alt)) == 0))
                {
                    // Shift is stripped so shifted characters count as typing: Shift+A becomes
                    // Keys.A (65), which passes the test below because it is at or above Keys.D0
                    // (48), as are digits, letters, numpad and function keys.
                    Keys key = keyData & ~Keys.Shift;
                    if (key == Keys.Space || key >= Keys.D0)
                    {
                        GrapeCity.Spreadsheet.Drawing.Shape shape = worksheet.Drawing.SelectedDrawingObjects[0];
                        if (shape != null)
                        {
                            bool? canEditText = shape.CanEditText;
                            // An explicit CanEditText of true claims the key and an explicit false
                            // falls through to the renderer. When it is unset, the control's
                            // TextEditing flag in EnhancedShapeBehaviors decides.
                            if (canEditText.HasValue && canEditText.Value || (!canEditText.HasValue && (this.spreadControl.EnhancedShapeBehaviors & EnhancedShapeBehaviors.TextEditing) != 0))
                                return true;
                        }
                    }
                }
                // While any drawing object is selected the cell input map is never consulted; the
                // renderer's answer is final.
                return (this.spreadControl._shapeRenderer.ProcessKeyDown(keyData));
            }

            // Arrow keys are claimed when the active windowless element has a selected chart
            // object, so they act on the chart rather than moving the active cell.
            if ((keyData & Keys.Left) == Keys.Left
                || (keyData & Keys.Right) == Keys.Right
                || (keyData & Keys.Up) == Keys.Up
                || (keyData & Keys.Down) == Keys.Down)
            {
                if (this.spreadControl.windowlessElement != null && GetChartShapeSelectedObject(this.spreadControl.windowlessElement) != null)
                    return true;
            }

            // The key is split into key code and modifiers to build the lookup Keystroke. A
            // missing input map, an unbound key, or a binding with no action all give false.
            object input = this.GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke((Keys)(keyData & Keys.KeyCode), (Keys)(keyData & Keys.Modifiers)));
            return input != null && this.GetActionMap().Get(input) != null;
        }


        /// <summary>
        /// True only when exactly one shape is selected and the chart it hosts reports a selected
        /// sub-object. The shape is cast to GraphicFrame, then its graphic object to ChartObject,
        /// then the associated object to SpreadChart.
        /// </summary>
        private bool IsChartSelected(Worksheet sheet)
        {
            GrapeCity.Spreadsheet.Drawing.Shape container = SpreadWinUIManager.GetSingleSelectedShape(sheet, false);
            if (container != null)
            {
                object chartObject = ((ChartObject)((GraphicFrame)container).GraphicObject);
                FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)((ChartObject)chartObject).AssociatedObject;
                return chart.SelectedObject != null;
            }
            return false;
        }


        /// <summary>
        /// Handles a typed character and returns true when it was consumed. Suspended input
        /// swallows every character. While input is busy a bound character is reported as consumed
        /// without running its action.
        /// </summary>
        internal bool ProcessCharKey(char ch)
        {
            if (this.IsInputSuspended)
                return true;
            // Nested views forward the character to the root workbook's active view and return its
            // answer unchanged.
            SpreadView activeWB = this.GetRootWorkbook().activeSpreadView;
            if (activeWB != null && activeWB != this)
            {
                return activeWB.ProcessCharKey(ch);
            }
            if (!this.IsInputBusy())
            {
                SheetView sheetView = this.GetSheetView();
                // With a windowless object active, or a child control active while its container
                // is in design mode, the shape-focus map is tried before the cell map.
                if (this.spreadControl.ActiveWindowlessObject != null
                    || (this.spreadControl.ActiveChildControl != null && sheetView.ControlContainer.DesignMode))
                {
                    object input = this.GetInputMapWhenShapeHasFocus().Get(new Keystroke(ch));
                    if (input != null)
                    {
                        Action action = GetActionMap().Get(input);
                        if (action != null)
                        {
                            // Undo-capable actions are handed to the UndoManager as a clone rather
                            // than the instance stored in the action map; all other actions run
                            // directly against this view.
                            if (this.UndoEnabled && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
                            {
                                this.UndoManager.PerformUndoAction(((FarPoint.Win.Spread.UndoRedo.UndoAction)action).Clone());
                            }
                            else
                                action.PerformAction(this);
                            return true;
                        }
                    }
                }

                object input1 = this.GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke(ch));
                if (input1 != null)
                {
                    Action action = GetActionMap().Get(input1);
                    if (action != null)
                    {
                        // In filter-bar editing only commit (EditMultipleCellsAction) and cancel
                        // (CancelEditingAction) are honoured; any other bound character returns
                        // false so it reaches the filter-bar box.
                        if (this.FilterBarEditMode)
                        {
                            if (action is EditMultipleCellsAction)
                            {
                                this.StopFilterBarEditing();
                                // The active cell is scrolled into view only if filter-bar editing
                                // actually ended, but the character counts as consumed either way.
                                if (!FilterBarEditMode)
                                    this.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                return true;
                            }
                            else if (action is CancelEditingAction)
                            {
                                this.CancelFilterBarEditing();
                                if (!FilterBarEditMode)
                                    this.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                return true;
                            }
                            return false;
                        }
                        else
                        {
                            if (this.UndoEnabled && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
                            {
                                UndoManager.PerformUndoAction(((FarPoint.Win.Spread.UndoRedo.UndoAction)action).Clone());
                            }
                            else
                                action.PerformAction(this);
                        }
                        return true;
                    }
                }
            }
            else
            {
                // While input is busy a bound character is swallowed without running its action,
                // so it cannot start a second operation.
                object input = this.GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke(ch));
                if (input != null)
                {
                    Action action = this.GetActionMap().Get(input);
                    if (action != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Arrow keys are taken over only when an ArrowKeyHandler exists, its mode is not Always,
        /// and it approves this key. In that case the key is consumed even when no action is bound.
        /// Otherwise the drag-fill cursor is refreshed and false leaves the key to default
        /// handling.
        /// </summary>
        internal bool ProcessArrowKeyMessage(ref Message msg, Keys keyData)
        {
            SpreadView activeWB = this.GetRootWorkbook().activeSpreadView;
            if (activeWB != null && activeWB != this)
                return activeWB.ProcessArrowKeyMessage(ref msg, keyData);
            if (this.ArrowKeyHandler != null && this.ArrowKeyHandler.AllowArrowKeysMoveActiveCell != AllowArrowKeysMoveActiveCell.Always && this.ArrowKeyHandler.CheckAllowMoveActiveCell(keyData))
            {
                object input = this.GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke((Keys)(keyData & Keys.KeyCode), (Keys)(keyData & Keys.Modifiers)));
                if (input != null)
                {
                    Action action = this.GetActionMap().Get(input);
                    if (action != null)
                    {
                        SheetView sheetView = GetSheetView();
                        // A ChildChangeUndoAction with no active windowless object runs only when
                        // a child control is active in design mode; otherwise the arrow key is
                        // left to the child control.
                        if (action is ChildChangeUndoAction
                            && this.Owner.ActiveWindowlessObject == null)
                        {
                            if (this.spreadControl.ActiveChildControl == null || !sheetView.ControlContainer.DesignMode)
                            {
                                return false;
                            }
                        }
                        if (this.UndoEnabled && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
                        {
                            this.UndoManager.PerformUndoAction(((FarPoint.Win.Spread.UndoRedo.UndoAction)action).Clone());
                        }
                        else
                            action.PerformAction(this);
                        return true;
                    }
                }
                return true;
            }
            UpdateDragFillCursor();
            return false;
        }

        /// <summary>
        /// Swaps between the default arrow cursor and the fill cursor as Ctrl is pressed or
        /// released, but only when edits are allowed and DragFillMode is TouchDragIndicator or
        /// later in the enum. A cursor is replaced only when it equals the other one of the pair,
        /// so resize or other cursors are left alone. DefaultCursor and AlternateCursor override
        /// the built-in cursors when set.
        /// </summary>
        private void UpdateDragFillCursor()
        {
            if (this.AllowEdits)
            {
                if (this.DragFillMode >= DragFillMode.TouchDragIndicator && (Control.ModifierKeys & Keys.Control) != 0)
                {
                    if (this.spreadControl.Cursor == (this.DefaultCursor ?? ArrowCursorSource.Cursor))
                        this.spreadControl.Cursor = (this.AlternateCursor ?? FillNativeCursor.Cursor);
                }
                else
                {
                    if (this.spreadControl.Cursor == (this.AlternateCursor ?? FillNativeCursor.Cursor))
                        this.spreadControl.Cursor = (this.DefaultCursor ?? ArrowCursorSource.Cursor);
                }
            }
        }

        /// <summary>
        /// UserInterfaceOnly protection always permits the edit. Otherwise it is permitted only
        /// when none of the requested lock bits are set on the worksheet. For example, asking for
        /// two locks when the worksheet holds either one of them gives false.
        /// </summary>
        internal static bool IsEditAllowed(Worksheet worksheet, WorksheetLocks locks)
        {
            return worksheet.ProtectionMode == ProtectionMode.UserInterfaceOnly || (worksheet.Locks & locks) == 0;
        }

        /// <summary>
        /// Handles non-character keys in priority order: notes, filter bar, active child control,
        /// drawing objects or windowless objects, then the cell map. Unlike ProcessCharKey, this
        /// view still tries the key when the active view declines it.
        /// </summary>
        internal bool ProcessDataKey(Keys keyData)
        {
            if (this.spreadControl == null)
                return false;
            SpreadView activeWB = this.GetRootWorkbook().activeSpreadView;
            if (activeWB != null && activeWB != this && activeWB.ProcessDataKey(keyData))
                return true;

            if (!this.IsInputBusy())
            {
                SheetView sheetView = this.GetSheetView();
                // Keys wanted by the notes container, or any key while the active note renderer
                // accepts characters, return false so the note editor receives them.
                if (sheetView != null && sheetView.NotesContainer != null && sheetView.NotesContainer.HandlesKey(keyData))
                    return false;
                if (this.ActiveNoteRenderer.AcceptsChar)
                    return false;
                // In filter-bar editing every bound key reports handled, but only commit and
                // cancel actually act; all other actions are suppressed until editing ends.
                if (this.FilterBarEditMode)
                {
                    object input = this.GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke((Keys)(keyData & Keys.KeyCode), (Keys)(keyData & Keys.Modifiers)));
                    Action action3 = GetActionMap().Get(input);
                    if (action3 is EditMultipleCellsAction)
                    {
                        this.StopFilterBarEditing();
                    }
                    if (action3 is CancelEditingAction)
                    {
                        this.CancelFilterBarEditing();
                    }
                    return action3 != null;
                }

                // While a child control has focus its own map is tried first and the cell map is
                // the fallback. Only a found action ends processing here; an unbound key falls
                // through to the checks below.
                if (this.spreadControl.ActiveChildControl != null)
                {
                    object nput = GetInputMapWhenChildHasFocus()?.Get(new Keystroke((Keys)(keyData & Keys.KeyCode), (Keys)(keyData & Keys.Modifiers)));
                    if (nput == null)
                        nput = GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke((Keys)(keyData & Keys.KeyCode), (Keys)(keyData & Keys.Modifiers)));
                    if (nput != null)
                    {
                        Action action1 = GetActionMap().Get(nput);
                        if (action1 != null)
                        {
                            if (this.UndoEnabled && action1 is FarPoint.Win.Spread.UndoRedo.UndoAction)
                            {
                                UndoManager.PerformUndoAction(((FarPoint.Win.Spread.UndoRedo.UndoAction)action1).Clone());
                            }
                            else
                                action1.PerformAction(this);
                            return true;
                        }
                    }
                }

                // Drawing objects count as active when the enhanced shape engine is on and the
                // renderer can hit-test, is in a non-normal edit mode, or the sheet has selected
                // drawing objects.
                bool isDrawingObjectSelected = (sheetView != null
                    && this.spreadControl.Features.EnhancedShapeEngine
                    && (this.spreadControl._shapeRenderer.CanHitTest
                    || this.spreadControl._shapeRenderer.editMode != CustomShapeAction.Normal
                    || ((Worksheet)sheetView.Worksheet).Drawing.ContainsSelectedDrawingObjects));

                object nput1 = null;
                if (isDrawingObjectSelected || this.spreadControl.ActiveWindowlessObject != null)
                {
                    // Keys are swallowed while cells or the selection corner are being dragged, so
                    // nothing changes under the drag.
                    if (this.IsCellDragging || this.IsCornerDragging)
                        return true;
                    // A focused filter-bar box gets the key itself.
                    if (this.FilterBarBox != null && this.FilterBarBox.Focused)
                        return false;
                    if (this.spreadControl.ActiveWindowlessObject != null)
                    {
                        // Chart dialog keys take precedence over the shape-focus map for an active
                        // windowless object.
                        if (ProcessChartDialogKey(this.spreadControl.ActiveWindowlessObject, keyData))
                            return true;
                        nput1 = this.GetInputMapWhenShapeHasFocus()?.Get(new Keystroke((Keys)(keyData & Keys.KeyCode), (Keys)(keyData & Keys.Modifiers)));
                    }
                    if (nput1 == null && isDrawingObjectSelected)
                    {
                        // When the renderer consumes the command, or can query children, the key
                        // is done. If no drawing object is still selected afterwards, the layout
                        // is refreshed, the sparkline at the active cell is re-evaluated and
                        // selection borders are redrawn for touch or border painting.
                        if (this.spreadControl._shapeRenderer.HandleKeyCommand(keyData) || this.spreadControl._shapeRenderer.CanQueryChildren)
                        {
                            if (!((Worksheet)sheetView.Worksheet).Drawing.ContainsSelectedDrawingObjects)
                            {
                                this.RefreshLayoutHierarchy(true, false);
                                this.ProcessSparklineClick(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, false);
                                if (IsTouchStatus || PaintSelectionBorder)
                                    UpdateSelectionBorders();
                            }
                            return true;
                        }
                        // With drawing objects selected, only the shape-focus map is tried. An
                        // unbound key returns false instead of reaching cell bindings, so cell
                        // navigation cannot move behind a selected shape.
                        nput1 = this.GetInputMapWhenShapeHasFocus()?.Get(new Keystroke((Keys)(keyData & Keys.KeyCode), (Keys)(keyData & Keys.Modifiers)));
                        if (nput1 == null)
                            return false;
                    }
                }

                // Cell-area bindings are the last resort, used when no earlier map produced an
                // input.
                if (nput1 == null)
                    nput1 = this.GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke((Keys)(keyData & Keys.KeyCode), (Keys)(keyData & Keys.Modifiers)));
                if (nput1 != null)
                {
                    Action action2 = this.GetActionMap().Get(nput1);
                    if (action2 != null)
                    {
                        // The clone is enabled before it runs. In cell edit mode, cut actions
                        // return the UndoManager's result so a refused cut is reported as
                        // unhandled. Every other undo action reports handled whatever the result.
                        if (this.UndoEnabled)
                        {
                            FarPoint.Win.Spread.UndoRedo.UndoAction undoAction = action2 as FarPoint.Win.Spread.UndoRedo.UndoAction;
                            if (undoAction != null)
                            {
                                undoAction = undoAction.Clone();
                                undoAction.Enabled = true;
                                if (this.GetActiveWorkbook().EditMode)
                                {
                                    if (action2 is ClipboardCutUndoAction || action2 is ClipboardCutDataOnlyUndoAction)
                                        return UndoManager.PerformUndoAction(undoAction);
                                }

                                UndoManager.PerformUndoAction(undoAction);
                                return true;
                            }
                        }
                        // Non-undo actions are enabled just for the call and left disabled
                        // afterwards.
                        action2.Enabled = true;
                        action2.PerformAction(this);
                        action2.Enabled = false;
                        return true;
                    }
                }
            }
            else
            {
                object input = this.GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke((Keys)(keyData & Keys.KeyCode), (Keys)(keyData & Keys.Modifiers)));
                if (input != null)
                {
                    Action action = this.GetActionMap().Get(input);
                    if (action != null)
                    {
                        return true;
                    }
                }
            }

            // For a key nobody handled while the layout is dirty, the sheet-tab cursor is
            // refreshed and a synthetic mouse event re-evaluates hover state. The copy cursor is
            // used only when Ctrl is the sole modifier held.
            if (this.IsDirtyLayout)
            {
                this.UpdateSheetTabCursor(Control.ModifierKeys == Keys.Control);
                this.ResendMouseMove();
            }
            return false;
        }

        /// <summary>
        /// Picks the sheet-tab drag cursor. More than one tab-selected sheet gives the multi-tab
        /// variants, and control chooses copy over move. For example, two of three sheets selected
        /// with control true gives MultiTabCopyCursor.
        /// </summary>
        private void UpdateSheetTabCursor(bool control)
        {
            int selCount = 0;
            for (int i = 0, count = this.sheetViews.Count; i < count; i++)
            {
                if (((Worksheet)this.sheetViews[i].Worksheet).View.TabSelected)
                    selCount++;
            }
            if (selCount > 1)
                this.CurrentCursor = control ? SpreadResources.CursorFactory.MultiTabCopyCursor : SpreadResources.CursorFactory.MultiTabMoveCursor;
            else
                this.CurrentCursor = control ? SpreadResources.CursorFactory.TabCopyCursor : SpreadResources.CursorFactory.TabMoveCursor;
        }

        /// <summary>
        /// Replays the current pointer as a mouse release through HandleMouseRelease so cursors and
        /// hover state match the new layout. It runs only when the sheet is not initializing and
        /// the layout is dirty or the view is not in a working state.
        /// </summary>
        internal void ResendMouseMove()
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView != null && !sheetView.isInitializing)
            {
                if (this.IsDirtyLayout || !IsWorkingState(false))
                {
                    // Screen coordinates are converted to the control's client space, and the
                    // buttons currently held are passed through.
                    Point p = spreadControl.PointToClient(Control.MousePosition);
                    bool oldHitTest = this.IsMouseSynthesized;
                    try
                    {
                        // IsMouseSynthesized marks the event as synthetic during the call; finally
                        // restores the previous value even if the handler throws.
                        this.IsMouseSynthesized = true;
                        this.HandleMouseRelease(new MouseEventArgs(Control.MouseButtons, 0, p.X, p.Y, 0));
                    }
                    finally
                    {
                        this.IsMouseSynthesized = oldHitTest;
                    }
                }
            }
        }

        /// <summary>
        /// Begins a row-height drag for the row index in x. Area -3 resolves the segment with
        /// GetRowHeaderSegmentStart, -2 with GetRowSegmentStart, and any other value with
        /// GetRowSegmentInPane using area as the pane. Areas -1 and -2 use viewport 0 for the
        /// tracker's extent.
        /// </summary>
        private void StartRowResizing(int area, int x, int y)
        {
            GridLayout sheetViewInfo = this.GetRowHeaderPane(true);
            SheetSegment resizingHeaderCellInfo;
            if (area == -3)
            {
                resizingHeaderCellInfo = this.GetRowHeaderSegmentStart(x);
            }
            else
                resizingHeaderCellInfo = area == -2 ? this.GetRowSegmentStart(x) : this.GetRowSegmentInPane(area, x);
            int viewport = area == -2 || area == -1 ? 0 : area;
            // Areas -1 and above fall back to a zero-size segment at (x, y) when none is found;
            // for -2 and -3 a missing segment means no drag starts.
            if (resizingHeaderCellInfo == null && area > -2)
                resizingHeaderCellInfo = new SheetSegment(x, y, 0);

            if (resizingHeaderCellInfo != null)
            {
                // Pending cell or filter-bar edits must commit first; if either refuses, the drag
                // is not started.
                if (this.EditMode && !this.StopCellEditing())
                    return;
                if (this.FilterBarEditMode && !this.StopFilterBarEditing())
                    return;

                // Any shape text edit, formula edit or chart editing is ended first, passing
                // false, before the tracker appears.
                if (this.spreadControl != null && this.spreadControl._shapeRenderer != null)
                {
                    if (this.spreadControl._shapeRenderer.IsDirty)
                        this.spreadControl._shapeRenderer.EndTextEdit(this.spreadControl.ActiveView, false);
                    else if (this.spreadControl._shapeRenderer.IsFormulaEditing)
                        this.spreadControl._shapeRenderer.EndFormulaEdit(this, false);
                    else if (this.spreadControl._shapeRenderer.CanStartChartEdit)
                        this.spreadControl._shapeRenderer.ClearEditingShape();
                }

                // y1 sits one pixel above the row's origin and topPosition on its last pixel. For
                // example, origin 100 and size 20 give 99 and 119, a 20-pixel gap. x2 is the last
                // pixel of the chosen viewport's column span.
                int y1 = resizingHeaderCellInfo.Origin - 1;
                int x2 = sheetViewInfo.GetColumnStart(viewport) + sheetViewInfo.GetColumnSize(viewport) - 1;
                int topPosition = resizingHeaderCellInfo.Origin + resizingHeaderCellInfo.Size - 1;
                // For area -3, whose height CommitRowResizing measures from MaxTop down to Top,
                // topPosition becomes one pixel above the segment. y1 is derived from the pane's
                // RowCountPerPage, ColumnsScrolled and ExtraHeight, and x2 is the segment's last
                // pixel.
                if (area == -3)
                {
                    y1 = sheetViewInfo.RowCountPerPage + sheetViewInfo.ColumnsScrolled + sheetViewInfo.ExtraHeight - 1;
                    topPosition = resizingHeaderCellInfo.Origin - 1;
                    x2 = resizingHeaderCellInfo.Origin + resizingHeaderCellInfo.Size - 1;
                }
                // This state is read by ApplyRowHeightChange and CommitRowResizing;
                // ResizeTargetType keeps the area code and ResizeTargetIndex keeps the row index.
                this.isResizing = true;
                this.ResizeTargetType = area;
                this.ResizeTargetIndex = x;
                if (this.parentView == null)
                {
                    // Right-to-left layouts anchor the tracker at TrailingHeight; left-to-right
                    // ones anchor it at OriginX and limit its length to the frozen plus viewport
                    // rows or the row area height, whichever is smaller.
                    if (this.IsRightToLeft())
                        this.ResizeTracker = new ResizeFrame(this.spreadControl, sheetViewInfo.TrailingHeight, topPosition, sheetViewInfo.ViewportRows - sheetViewInfo.FrameY, 1, sheetViewInfo.TrailingHeight, y1, sheetViewInfo.ViewportRows - sheetViewInfo.FrameY, x2);
                    else
                        this.ResizeTracker = new ResizeFrame(this.spreadControl, sheetViewInfo.OriginX, topPosition, Math.Min(sheetViewInfo.FrozenRows + sheetViewInfo.ViewportRows, sheetViewInfo.RowAreaHeight) - sheetViewInfo.OriginX, 1, sheetViewInfo.OriginX, y1, sheetViewInfo.OriginX, x2);
                }
                else
                {
                    // Nested views take the far limit from the root workbook's viewport containing
                    // the row origin plus one pixel. Area -3 keeps the segment's last pixel
                    // instead.
                    SpreadView rootBook = GetRootWorkbook();
                    int index = rootBook.GetRowViewportIndexAt(resizingHeaderCellInfo.Origin + 1);
                    x2 = rootBook.GetViewportY(index) + rootBook.GetViewportHeight(index, true) - 1;
                    if (area == -3)
                        x2 = resizingHeaderCellInfo.Origin + resizingHeaderCellInfo.Size - 1;
                    this.ResizeTracker = new ResizeFrame(this.spreadControl, sheetViewInfo.OriginX, topPosition, Math.Min(sheetViewInfo.FrozenRows + sheetViewInfo.ViewportRows, sheetViewInfo.RowAreaHeight) - sheetViewInfo.OriginX, 1, sheetViewInfo.OriginX, y1, sheetViewInfo.OriginX, x2);
                }
                this.ResizeTracker.Show();
                // The active edit state's bounds are repainted so the editor does not show stale
                // pixels beneath the tracker.
                if (this.ActiveEditStateValue != null && this.ActiveEditStateValue.HasFields)
                {
                    this.Invalidate(this.ActiveEditStateValue.bounds);
                }
            }
        }

        /// <summary>
        /// Handles one drag step. The pending height (tracker offset from MinTop, converted by
        /// ScaleDimensionX and rounded up) is reported through RowHeightChanging. If no handler
        /// cancels, the tracker moves to area and the affected region is repainted. A cancellation
        /// ends the drag through CancelRowResizing. The height is computed before SetTop, so it
        /// reflects the tracker's position before this step.
        /// </summary>
        private void ApplyRowHeightChange(int area)
        {
            int os = System.Environment.OSVersion.Version.Major;
            this.IsCellSelecting = true;
            SheetView activeSheet = this.GetSheetView();
            if (activeSheet != null)
            {
                System.Collections.ArrayList rows = new System.Collections.ArrayList();
                // When the dragged row is in a selection, every whole-row selection range takes
                // part. Row -1 stands for all rows, so such a range covers 0 through RowCount - 1.
                if (activeSheet.IsSelected(ResizeTargetIndex, -1))
                {
                    foreach (CellRange range in activeSheet.GetSelections())
                    {
                        if (range.Column == -1)
                        {
                            int start = range.Row == -1 ? 0 : range.Row;
                            int count = range.Row == -1 ? activeSheet.RowCount : range.RowCount;
                            // The rows list is not cleared between ranges, so each event sees the
                            // ranges gathered so far plus the current one.
                            rows.Add(new RowHeightChangeExtents(start, start + count - 1));
                            // With ScaleDimensionX 1, a tracker at 130 and MinTop 99 give a height
                            // of 31.
                            int newHeight = (int)Math.Ceiling((float)((ResizeTracker.Top - ResizeTracker.MinTop) / ScaleDimensionX));
                            if (!this.spreadControl.RaiseRowHeightChanging(this, rows, newHeight, ResizeTargetType == -2, ResizeTargetType == -3))
                            {
                                if (ResizeTracker != null)
                                {
                                    InvalidateVerticalGripper();
                                    ResizeTracker.SetTop(area);

                                    System.Drawing.Rectangle dirty = new Rectangle(ResizeTracker.Left, ResizeTracker.Top, ResizeTracker.Width, ResizeTracker.Height);
                                    this.spreadControl.Invalidate(dirty);
                                    InvalidateDrawingObjects(activeSheet, dirty);
                                    // Row header cells are also invalidated on OS major version 6
                                    // or later.
                                    if (os.CompareTo(6) >= 0) InvalidateRowHeaderCells(start, -1, count, -1);
                                }
                            }
                            else
                                CancelRowResizing();
                        }
                    }
                }
                else
                {
                    // Only the dragged row is reported; afterwards the header cells of that row
                    // and the next are repainted.
                    rows.Add(new RowHeightChangeExtents(ResizeTargetIndex, ResizeTargetIndex));
                    {
                        int newHeight = (int)Math.Ceiling((float)((ResizeTracker.Top - ResizeTracker.MinTop) / ScaleDimensionX));
                        if (!this.spreadControl.RaiseRowHeightChanging(this, rows, newHeight, ResizeTargetType == -2, ResizeTargetType == -3))
                        {
                            if (ResizeTracker != null)
                            {
                                InvalidateVerticalGripper();
                                ResizeTracker.SetTop(area);
                                System.Drawing.Rectangle oldRegion = new Rectangle(ResizeTracker.Left, ResizeTracker.Top, ResizeTracker.Width, ResizeTracker.Height);
                                this.spreadControl.Invalidate(oldRegion);
                                InvalidateDrawingObjects(activeSheet, oldRegion);
                                if (os.CompareTo(6) >= 0) InvalidateRowHeaderCells(ResizeTargetIndex, -1, 2, -1);
                            }
                        }
                        else
                            CancelRowResizing();
                    }
                }
            }
        }

        /// <summary>
        /// Finishes the drag. If the tracker moved, the new height is applied to the target header
        /// or footer row, the single row, or every row in whole-row selections, either through the
        /// undo stack or directly. Shape layout and child-control pane states are then reset, the
        /// drag state is cleared and cell editing may restart.
        /// </summary>
        private void CommitRowResizing()
        {
            bool changed = false;
            SheetView sv = GetSheetView();
            SpreadShapesContainer root;
            if (sv != null && ResizeTracker != null)
            {
                ResizeTracker.Hide();
                if (ResizeTracker.Moved)
                {
                    System.Collections.ArrayList rowsChanged = new System.Collections.ArrayList();
                    int newRowHeight = (int)Math.Ceiling((float)((ResizeTracker.Top - ResizeTracker.MinTop) / ScaleDimensionX));
                    // Area -2 changes the row-size entry at the target index, using the skin's
                    // default column-header row height when none is set; it is skipped when the
                    // height is unchanged.
                    if (ResizeTargetType == -2)
                    {
                        if (sv.GetRowSizeOrDefault(ResizeTargetIndex, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) != newRowHeight)
                        {
                            if (this.UndoEnabled)
                                changed = UndoManager.PerformUndoAction(new RowResizeUndoAction(sv, new RowHeightChangeExtents[] { new RowHeightChangeExtents(ResizeTargetIndex, ResizeTargetIndex) }, newRowHeight, true));
                            else
                            {
                                sv.SetRowSizeInternal(ResizeTargetIndex, newRowHeight);
                                rowsChanged.Add(new RowHeightChangeExtents(ResizeTargetIndex, ResizeTargetIndex));
                                changed = true;
                            }
                        }
                    }
                    else if (ResizeTargetType == -3)
                    {
                        // Area -3 measures height from MaxTop down to Top and compares and stores
                        // it through the column-size accessors, with the skin's default footer row
                        // height as the fallback.
                        newRowHeight = (int)Math.Ceiling((float)((ResizeTracker.MaxTop - ResizeTracker.Top) / ScaleDimensionX));
                        if (sv.GetColumnSizeOrDefault(ResizeTargetIndex, this.spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) != newRowHeight)
                        {
                            if (this.UndoEnabled)
                                changed = UndoManager.PerformUndoAction(new RowResizeUndoAction(sv, new RowHeightChangeExtents[] { new RowHeightChangeExtents(ResizeTargetIndex, ResizeTargetIndex) }, newRowHeight, false, true));
                            else
                            {
                                sv.SetColumnSizeInternal(ResizeTargetIndex, newRowHeight);
                                rowsChanged.Add(new RowHeightChangeExtents(ResizeTargetIndex, ResizeTargetIndex));
                                changed = true;
                            }
                        }
                    }
                    else if (!sv.SelectionModel.IsSelected(ResizeTargetIndex, -1))
                    {
                        // A single unselected row is updated when its height differs, or, with
                        // flattened styles, when it is hidden, so dragging a hidden row applies
                        // the height even if the value is the same.
                        if (sv.GetRowHeight(ResizeTargetIndex) != newRowHeight || (((GrapeCity.Spreadsheet.Styles)this.spreadControl.AsWorkbook().Styles).IsFlattenStyles && !sv.GetRowVisible(ResizeTargetIndex)))
                        {
                            if (this.UndoEnabled)
                                changed = UndoManager.PerformUndoAction(new RowResizeUndoAction(sv, new RowHeightChangeExtents[] { new RowHeightChangeExtents(ResizeTargetIndex, ResizeTargetIndex) }, newRowHeight, false));
                            else
                            {
                                rowsChanged.Add(new RowHeightChangeExtents(ResizeTargetIndex, ResizeTargetIndex));
                                // A row inside a collapsed group is expanded before its height is
                                // set.
                                if (sv.RangeGroupModel.IsCollapsed(ResizeTargetIndex, true))
                                {
                                    sv.RangeGroupModel.Expands(ResizeTargetIndex, true, true);
                                }
                                sv.SetRowHeight(ResizeTargetIndex, newRowHeight);
                                changed = true;
                            }
                            // If the row now has a height and lies above the viewport's top row,
                            // it becomes the top row so it stays visible; ResizeTargetType serves
                            // as the viewport index.
                            if (changed && newRowHeight > 0 && GetViewportTopRow(ResizeTargetType) > ResizeTargetIndex)
                            {
                                SetViewportTopRow(ResizeTargetType, ResizeTargetIndex, false);
                            }
                        }
                    }
                    else
                    {

                        foreach (CellRange range in sv.SelectionModel)
                        {
                            if (range.Column == -1)
                            {
                                int start = range.Row == -1 ? 0 : range.Row;
                                // Row -1 with RowCount -1 covers every row of the sheet.
                                int count = range.Row == -1 && range.RowCount == -1 ? sv.RowCount : range.RowCount;
                                rowsChanged.Add(new RowHeightChangeExtents(start, start + count - 1));
                                if (!this.UndoEnabled)
                                {
                                    // Without undo, each sizeable row whose height differs is
                                    // changed directly; layout is suspended so the loop causes a
                                    // single relayout.
                                    spreadControl.SuspendLayout();
                                    for (int j = start; j < start + count; j++)
                                    {
                                        if (sv.GetRowSizeable(j)
                                            && sv.GetRowHeight(j) != newRowHeight)
                                        {
                                            if (sv.RangeGroupModel.IsCollapsed(j, true))
                                            {
                                                sv.RangeGroupModel.Expands(j, true, true);
                                            }
                                            sv.SetRowHeight(j, newRowHeight);
                                            changed = true;
                                        }
                                    }
                                    spreadControl.ResumeLayout(true);
                                }
                            }
                        }
                        // With undo, all whole-row ranges go into one RowResizeUndoAction, so a
                        // single undo restores them together.
                        if (this.UndoEnabled)
                        {
                            RowHeightChangeExtents[] extents = new RowHeightChangeExtents[rowsChanged.Count];
                            rowsChanged.CopyTo(extents);
                            changed = UndoManager.PerformUndoAction(new RowResizeUndoAction(sv, extents, newRowHeight, false));
                        }
                        // A height of 0 hides rows. The smallest first row among the changed
                        // ranges is found, for example 4 from ranges starting at 10 and 4, and the
                        // active row pane scrolls up to it if its top row lies below.
                        if (newRowHeight == 0
                            && rowsChanged.Count > 0
                            && changed)
                        {
                            int start = ((RowHeightChangeExtents)rowsChanged[0]).FirstRow;
                            for (int j = 0; j < rowsChanged.Count; j++)
                            {
                                start = (start > ((RowHeightChangeExtents)rowsChanged[j]).FirstRow ? ((RowHeightChangeExtents)rowsChanged[j]).FirstRow : start);
                            }
                            if (GetViewportTopRow(sv.ViewportInfo.ActiveRowPane) > start)
                            {
                                SetViewportTopRow(sv.ViewportInfo.ActiveRowPane, start, false);
                            }
                        }

                    }
                    // RowHeightChanged is raised here only for direct changes that touched at
                    // least one range; the undo path does not raise it here.
                    if (!this.UndoEnabled)
                    {
                        if (changed && rowsChanged.Count > 0)
                        {
                            this.Owner.RaiseRowHeightChanged(this, rowsChanged, ResizeTargetType == -2, ResizeTargetType == -3);
                        }
                    }

                    SpreadView rootBook = GetRootWorkbook();
                    rootBook.ResetLayout();
                }
                // Shape layout and child-control pane states are reset whether or not the tracker
                // moved.
                root = sv.DrawingContainer;
                if (root != null)
                {
                    root.ResetShapeLayout();
                }
                SpreadChildControlContainer container = sv.ControlContainer;
                if (container != null)
                {
                    container.ClearPaneStates();
                }
            }
            // The drag state is cleared on every path, including when no sheet or tracker was
            // present.
            ResizeTracker = null;
            this.isResizing = false;
            this.Owner.RefreshVolatileCells();
            // When edit overflow is allowed and the active cell is on screen, cell editing
            // restarts after the resize.
            if (this.EffectiveAllowEditOverflow
                && GetCellRectangle(GetActiveRowPane(), GetActiveColumnPane(), sv.ActiveRowIndex, sv.ActiveColumnIndex) != System.Drawing.Rectangle.Empty)
            {
                StartCellEditing(null, IsFormulaEditing3());
            }
            // needsRefresh is cleared after the layout reset above.
            root = sv.DrawingContainer;
            if ((object)root != null)
                root.needsRefresh = false;
        }

        /// <summary>
        /// Turns a row-area gesture into a cell selection click on the given row at the first
        /// visible column, passing that column for both column arguments.
        /// </summary>
        private void ForwardRowResize(int flags, int row)
        {
            int lastViewport = this.GetFirstVisibleColumn();
            this.HandleCellSelectionClick(flags, row, lastViewport, lastViewport, row);
        }
    }
}
