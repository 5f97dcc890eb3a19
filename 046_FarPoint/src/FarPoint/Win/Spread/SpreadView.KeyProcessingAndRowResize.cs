/*
 * Routes keystrokes that reach the spreadsheet view to actions, and runs the interactive
 * row-resize drag. The char, arrow and preview handlers first hand the key to the root workbook's
 * active view when that is a different view. Otherwise, if the view is not busy, they build a
 * Keystroke, look it up in an input map (shape, child-control or ancestor-of-focused), and run the
 * matching action from the action map, going through the undo manager when undo is allowed. While
 * busy they only report whether a mapping exists. Row resizing starts in StartRowResize, which
 * sets IsResizing, ResizeRegion, ResizeRowIndex and ResizeTracker; ApplyRowResizeChange and
 * CommitRowResize then read that shared state.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the spreadsheet.
	/// It contains a <see cref="SheetView"/> member that represents the 
	/// active worksheet within the workbook.
	/// </summary>
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
        /// <summary>
        /// Pane codes below zero mark header and footer regions, so they cannot collide with real
        /// row pane indexes, which start at 0; StartRowResize tests "pane &gt; ColumnHeaderRowPane"
        /// to accept this value or any real pane.
        /// </summary>
        private const int HeaderPane = -1;
        private const int ColumnHeaderRowPane = -2;
        private const int ColumnFooterRowPane = -3;

        /// <summary>
        /// Determines whether a keystroke is handled while the component has focus.
        /// </summary>
        /// <param name="keyData">Keys</param>
        /// <returns>True if the input is handled by the component.</returns>
        internal bool IsKeyHandledByShortcut(Keys keyData)
        {
            // Returns true when the keystroke belongs to the spreadsheet and must not be
            // forwarded; without a sheet nothing is claimed.
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return false;
            }
            // Assumes the sheet's worksheet object is the spreadsheet model's Worksheet type; the
            // cast is needed to reach its drawing layer.
            GrapeCity.Spreadsheet.Worksheet worksheet = (GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet;
            // Selected shapes only count when the enhanced shape engine is on; otherwise the count
            // stays 0 and the whole shape branch is skipped.
            int selectedCount = this.spreadControl.Features.EnhancedShapeEngine ? worksheet.Drawing.SelectedDrawingObjectCount : 0;
            bool hasSelectedShapes = selectedCount != 0;
            object actionKey;
            if (hasSelectedShapes)
            {
                // Shape was selected
                if (selectedCount == 1 && (keyData & (Keys.Control | Keys.Alt)) == 0)
                {
                    // Shift is masked off so a shifted printable key still counts as typing;
                    // Control and Alt were already excluded above, so only unmodified or shifted keys reach
                    // this test.
                    Keys keyCode = keyData & ~Keys.Shift;
                    if (keyCode == Keys.Space || keyCode >= Keys.D0) // A printable character starts text editing of the shape.
                    {
                        GrapeCity.Spreadsheet.Drawing.Shape shape = worksheet.Drawing.SelectedDrawingObjects[0];
                        if (shape != null)
                        {
                            bool? canEditText = shape.CanEditText;
                            // An explicit CanEditText value on the shape decides; only when it is
                            // null does the control-wide TextEditing behavior flag decide.
                            if (canEditText.HasValue && canEditText.Value || !canEditText.HasValue && (this.spreadControl.EnhancedShapeBehaviors & EnhancedShapeBehaviors.TextEditing) != 0)
                            {
                                return true;
                            }
                        }
                    }
                }

                // With shapes selected, every key not claimed for text editing goes to the
                // annotation handler, and the focused input map below is never consulted.
                return this.spreadControl.AnnotationHandler.ProcessKeyCommand(keyData);
            }

            // Tests keyData against the direction key flags; when one matches and the windowless
            // element has a selected chart part, the key is claimed so it is not passed on.
            if (((keyData & Keys.Left) == Keys.Left) || ((keyData & Keys.Right) == Keys.Right) || ((keyData & Keys.Up) == Keys.Up) || ((keyData & Keys.Down) == Keys.Down))
            {
                if (this.spreadControl.windowlessElement != null && GetChartSelectedObject(this.spreadControl.windowlessElement) != null)
                {
                    return true;
                }
            }


            // The low 16 bits of keyData are the key code and the high 16 bits the modifier flags,
            // which is how Keystroke splits them. Only the WhenFocused map is used here, and a key
            // counts only when it maps to an action key that also resolves to an action.
            actionKey = GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke((Keys)((int)keyData & 0xFFFF), (Keys)((int)keyData & unchecked((int)0xFFFF0000))));
            if (actionKey != null && (GetActionMap().Get(actionKey) != null))
            {
                return true; // do not forward the keystroke to would-be-parent in this case
            }
            return false;
        }

        /// <summary>
        /// True only when exactly one shape is selected and its chart reports a selected inner
        /// object.
        /// </summary>
        private bool IsChartSelected(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            GrapeCity.Spreadsheet.Drawing.Shape shape = SpreadWinUIManager.GetSingleSelectedShape(worksheet, false);
            if (shape != null)
            {
                // Assumes the single selected shape is a graphic frame whose graphic object is a
                // chart object tied to a spreadsheet chart.
                GrapeCity.Spreadsheet.Charts.ChartObject chartObject = (GrapeCity.Spreadsheet.Charts.ChartObject)((GrapeCity.Spreadsheet.Drawing.GraphicFrame)shape).GraphicObject;
                FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)chartObject.AssociatedObject;
                return chart.SelectedObject != null;
            }
            return false;
        }

        /// <summary>
        /// Executes the action if input arrived for ancestor of focused
        /// </summary>
        /// <param name="keyChar">Char</param>
        /// <returns>True if the input has been handled by the component.</returns>
        internal bool ProcessCharKey(char keyChar)
        {
            // While keys are suppressed every character is reported as handled, so nothing else
            // acts on it.
            if (IsSuppressingKeys)
            {
                return true;
            }

            // In a workbook with several views only the active one handles input; its result is
            // returned as this view's result.
            SpreadView activeView = GetRootWorkbook().activeSpreadView;
            if ((activeView != null) && (activeView != this))
            {
                return activeView.ProcessCharKey(keyChar);
            }
            if (!IsBusy())
            {
                SheetView sheet = GetSheetView();
                object actionKey;

                // The shape input map has first claim when a windowless object is active, or when
                // a child control is active and the control container is in design mode.
                if (this.spreadControl.ActiveWindowlessObject != null || (this.spreadControl.ActiveChildControl != null && sheet.ControlContainer.DesignMode))
                {
                    actionKey = GetInputMapWhenShapeHasFocus().Get(new Keystroke(keyChar));
                    if (actionKey != null)
                    {
                        Action shapeAction = GetActionMap().Get(actionKey);
                        if (shapeAction != null)
                        {
                            //handle undo-redo
                            if (AllowUndoInternal && shapeAction is FarPoint.Win.Spread.UndoRedo.UndoAction)
                            {
                                UndoManager.PerformUndoAction(((FarPoint.Win.Spread.UndoRedo.UndoAction)(shapeAction)).Clone());
                            }
                            else
                                shapeAction.PerformAction(this);
                            return true;
                        }
                    }
                }

                actionKey = GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke(keyChar));
                if (actionKey != null)
                {
                    Action action = GetActionMap().Get(actionKey);
                    if (action != null)
                    {
                        //handle undo-redo
                        if (FilterBarEditMode)
                        {
                            if (action is SpreadView.EditKeyAction)
                            {
                                StopFilterBarEditing();
                                // The active cell is scrolled into view only when filter editing
                                // really ended.
                                if (!FilterBarEditMode) ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                return true;
                            }

                            if (action is SpreadView.CancelEditingAction)
                            {
                                CancelFilterBarEditing();
                                if (!FilterBarEditMode) ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                return true;
                            }

                            return false;
                        }
                        if (AllowUndoInternal && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
                        {
                            UndoManager.PerformUndoAction(((FarPoint.Win.Spread.UndoRedo.UndoAction)(action)).Clone());
                        }
                        else
                            action.PerformAction(this);
                        return true;
                    }
                }
            }
            else
            {
                // When busy, a mapped char is reported as handled without running its action, so
                // it is not passed on.
                object actionKey = GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke(keyChar));
                if (actionKey != null)
                {
                    Action action = GetActionMap().Get(actionKey);
                    if (action != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Executes the action if input arrived for ancestor of focused
        /// </summary>
        /// <param name="msg">Message as ref paramater</param>
        /// <param name="keyData">Keys</param>
        /// <returns>True if the input has been handled by the component.</returns>
        internal bool ProcessArrowKeyMessage(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            SpreadView activeView = GetRootWorkbook().activeSpreadView;
            if ((activeView != null) && (activeView != this))
            {
                return activeView.ProcessArrowKeyMessage(ref msg, keyData);
            }
            // Arrow handling runs only when some arrow movement is allowed and the handler accepts
            // this particular key.
            if ((ArrowKeyMoveHandler != null) && ((int)ArrowKeyMoveHandler.AllowArrowKeysMoveActiveCell != 0) && (ArrowKeyMoveHandler.CheckAllowMoveActiveCell(keyData)))
            {
                // Same key-code and modifier split as in IsKeyHandledByShortcut, here against the
                // ancestor-of-focused map.
                object actionKey = GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke((Keys)((int)keyData & 0xFFFF), (Keys)((int)keyData & unchecked((int)0xFFFF0000))));
                if (actionKey != null)
                {
                    Action action = GetActionMap().Get(actionKey);
                    if (action != null)
                    {
                        var sheet = GetSheetView();

                        // Exception for child control containers
                        if (action is FarPoint.Win.Spread.UndoRedo.ChildChangeUndoAction && (this.Owner.ActiveWindowlessObject == null))
                        {
                            if (this.spreadControl.ActiveChildControl == null || !sheet.ControlContainer.DesignMode) 
                            {
                                //We need not move here so return false
                                return false;
                            }
                        }

                        //handle undo-redo
                        if (AllowUndoInternal && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
                        {
                            UndoManager.PerformUndoAction(((FarPoint.Win.Spread.UndoRedo.UndoAction)(action)).Clone());
                        }
                        else
                            action.PerformAction(this);

                        return true;      
                    }
                }
                // Once arrow movement is allowed the key is consumed, even when no action is
                // mapped to it.
                return true;
            }
            else 
                UpdateDragFillCursor();
            return false;
        }

        /// <summary>
        /// Swaps only between the normal and fill cursors, so any other cursor, such as a resize
        /// cursor, is left untouched. A custom NormalCursor or FillCursor replaces the default
        /// holder's cursor in both checks.
        /// </summary>
        private void UpdateDragFillCursor()
        {
            if (allowDragFillInternal)
            {
                // Drag-fill modes ordered at or after ControlCopy switch to the fill cursor while
                // Control is held; releasing Control swaps it back.
                if (dragFillMode >= DragFillMode.ControlCopy && (Control.ModifierKeys & Keys.Control) != 0)
                {
                    if (this.spreadControl.Cursor == (NormalCursor ?? DefaultCursorHolder.Cursor))
                        this.spreadControl.Cursor = (FillCursor ?? DragFillCursorHolder.Cursor);
                }
                else if (this.spreadControl.Cursor == (FillCursor ?? DragFillCursorHolder.Cursor))
                    this.spreadControl.Cursor = (NormalCursor ?? DefaultCursorHolder.Cursor);
            }
        }

        /// <summary>
        /// True when protection mode is Sheet, or when none of the requested lock flags is set.
        /// Example: locks asks for two flags and the worksheet has one of them set, so the result
        /// is false unless the mode is Sheet.
        /// </summary>
        internal static bool IsSheetUnlockedFor(GrapeCity.Spreadsheet.Worksheet worksheet, GrapeCity.Spreadsheet.WorksheetLocks locks)
        {
            return worksheet.ProtectionMode == GrapeCity.Spreadsheet.ProtectionMode.Sheet ||
                (int)(worksheet.Locks & locks) == 0;
        }

        /// <summary>
        /// Executes the action if input arrived when focus is not within.
        /// </summary>
        /// <param name="keyData">Keys</param>
        /// <returns>True if the input has been handled by the component.</returns>
        internal bool ProcessPreviewKey(Keys keyData)
        {
            // Called when focus is not inside the view; with no hosting control there is nothing
            // to act on.
            if (this.spreadControl == null)
            {
                return false;
            }
            // Unlike the other handlers, this view still processes the key itself when the active
            // view did not handle it.
            SpreadView activeView = GetRootWorkbook().activeSpreadView;
            if (activeView != null && activeView != this)
            {
                if (activeView.ProcessPreviewKey(keyData))
                    return true;
            }
            if (!IsBusy())
            {
                SheetView sheet = GetSheetView();
                // Returning false after the notes editor takes the key lets it continue to
                // command-key processing.
                if (sheet != null && sheet.NotesContainer != null && sheet.NotesContainer.ProcessEditorKey(keyData))
                {
                    // Notes container handles own keys if note is on screen.
                    return false; //Key can be routed to be handled by processcmdkey
                }
                if (InputState.IsVisible)
                    return false; //Key can be routed to be handled by processcmdkey
                object actionKey = null;
                // During filter bar editing the key either commits or cancels the filter edit. Any
                // mapped action, even one not run here, is reported as handled.
                if (FilterBarEditMode)
                {
                    // Trigger action for editor action maps.       
           
                    object filterKey = GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke((Keys)((int)keyData & 0xFFFF), (Keys)((int)keyData & unchecked((int)0xFFFF0000))));
                    Action filterAction = GetActionMap().Get(filterKey);
                    if (filterAction is SpreadView.EditKeyAction)
                    {
                        StopFilterBarEditing();
                    }

                    if (filterAction is SpreadView.CancelEditingAction)
                    {
                        CancelFilterBarEditing();
                    }

                    return filterAction != null;
                }

                // With a child control active, the child-focus map is tried first, then the
                // ancestor-of-focused map as a fallback.
                if (this.spreadControl.ActiveChildControl != null)
                {
                    object childKey = GetInputMapWhenChildHasFocus()?.Get(new Keystroke((Keys)((int)keyData & 0xFFFF), (Keys)((int)keyData & unchecked((int)0xFFFF0000))));
                    if (childKey == null)
                        childKey = GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke((Keys)((int)keyData & 0xFFFF), (Keys)((int)keyData & unchecked((int)0xFFFF0000))));

                    if (childKey != null)
                    {
                        Action childAction = GetActionMap().Get(childKey);
                        if (childAction != null)
                        {
                            //handle undo-redo
                            if (AllowUndoInternal && childAction is FarPoint.Win.Spread.UndoRedo.UndoAction)
                            {
                               UndoManager.PerformUndoAction(((FarPoint.Win.Spread.UndoRedo.UndoAction)(childAction)).Clone());
                            }
                            else
                                childAction.PerformAction(this);
                            return true;
                        }
                    }
                }
                // Drawing counts as active with the enhanced shape engine when text editing is
                // allowed, an interaction is in progress (nonzero CurrentInteraction), or any
                // drawing object is selected.
                bool drawingActive = sheet != null && this.spreadControl.Features.EnhancedShapeEngine && (this.spreadControl.AnnotationHandler.AllowsTextEdit || (int)this.spreadControl.AnnotationHandler.CurrentInteraction != 0 || ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects);
                if (drawingActive || this.spreadControl.ActiveWindowlessObject != null)
                {
                    if (IsChartDragging || IsChartUpdating)
                        // Committing or cancellation of the shape editing session. Return true to avoid invalid shortcuts chain.
                        return true;

                    if (FocusTarget != null && FocusTarget.Focused)
                        // Ignore all keys if focus is on the rich text shape editor.
                        return false;

                    if (this.spreadControl.ActiveWindowlessObject != null )
                    {
                        // The chart dialog gets first chance; otherwise the shape-focus map is
                        // tried for the windowless object.
                        if (ProcessChartDialogKey(this.spreadControl.ActiveWindowlessObject, keyData))
                            return true;
                        actionKey = GetInputMapWhenShapeHasFocus()?.Get(new Keystroke((Keys)((int)keyData & 0xFFFF), (Keys)((int)keyData & unchecked((int)0xFFFF0000))));
                    }
                    // Only when no shape mapping was found does the annotation handler see the
                    // key.
                    if (actionKey == null && drawingActive)
                    {
                        // A key taken by the annotation handler, or any key while rotation is
                        // allowed, is consumed here.
                        if (this.spreadControl.AnnotationHandler.HandleKeyDown(keyData) || this.spreadControl.AnnotationHandler.AllowsRotate)
                        {
                            if (!((GrapeCity.Spreadsheet.Worksheet)(sheet.Worksheet)).Drawing.ContainsSelectedDrawingObjects)
                            {
                                // Even if the drawing object is not selected initially, user may select the object by pressing TAB keys.
                                RefreshLayout(true, false);
                                InvalidateSparklineRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false);
                                if (IsTouchStatus || PaintSelectionBorder)
                                    RefreshSelectionPaint();
                            }
                            return true;
                        }
                        else
                        {
                            // If the annotation handler declines, only the shape-focus map may
                            // still claim the key; without a mapping the key is reported as
                            // unhandled.
                            actionKey = GetInputMapWhenShapeHasFocus()?.Get(new Keystroke((Keys)((int)keyData & 0xFFFF), (Keys)((int)keyData & unchecked((int)0xFFFF0000))));
                            if (actionKey == null)
                                return false;
                        }
                    }
                }

                // Plain cell navigation and editing fall back to the ancestor-of-focused map.
                if (actionKey == null)
                    actionKey = GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke((Keys)((int)keyData & 0xFFFF), (Keys)((int)keyData & unchecked((int)0xFFFF0000))));

                if (actionKey != null)
                {
                    Action action = GetActionMap().Get(actionKey);
                    if (action != null)
                    {
                        //handle undo-redo
                        if (AllowUndoInternal && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
                        {
                            // The clone is enabled before it runs, leaving the shared instance's
                            // Enabled flag as it was.
                            FarPoint.Win.Spread.UndoRedo.UndoAction undoAction = ((FarPoint.Win.Spread.UndoRedo.UndoAction)action).Clone();
                            undoAction.Enabled = true;
                            // For cut actions in edit mode the undo manager's result is returned,
                            // so a cut it did not perform can be reported as unhandled; every
                            // other undo action returns true.
                            if (GetActiveWorkbook().EditMode && ((action is FarPoint.Win.Spread.UndoRedo.ClipboardCutUndoAction) || (action is FarPoint.Win.Spread.UndoRedo.ClipboardCutDataOnlyUndoAction)))
                                return UndoManager.PerformUndoAction(undoAction);
                            UndoManager.PerformUndoAction(undoAction);
                        }
                        else
                        {
                            // Non-undo actions are enabled only for the length of this call and
                            // are left disabled afterward.
                            action.Enabled = true;
                            action.PerformAction(this);
                            action.Enabled = false;
                        }

                        return true;
                    }
                }
            }
            else
            {
                // When busy, a mapped key is swallowed without running its action.
                object actionKey = GetInputMap(InputMapMode.WhenAncestorOfFocused)?.Get(new Keystroke((Keys)((int)keyData & 0xFFFF), (Keys)((int)keyData & unchecked((int)0xFFFF0000))));
                if (actionKey != null)
                {
                    Action action = GetActionMap().Get(actionKey);
                    if (action != null)
                    {
                        return true;
                    }
                }
            }
            // During mouse tracking a modifier change alters tab drag feedback. Only Control alone
            // selects the copy cursor, and a replayed move refreshes the rest of the tracking
            // state.
            if (IsMouseTracking)
            {
                UpdateTabCursor((Control.ModifierKeys == Keys.Control));
                ReplayMouseMove();
            }

            return false;
        }

        private void UpdateTabCursor(bool copy)
        {
            // Counts tab-selected sheets to choose the single or multi-sheet cursor. Example:
            // three selected tabs with copy true give CopySheetsCursor; one selected tab with copy
            // false gives MoveSheetCursor.
            int selectedTabs = 0;
            var count = sheetViews.Count;
            for (int i = 0; i < count; i++)
            {
                if (((GrapeCity.Spreadsheet.Worksheet)sheetViews[i].Worksheet).View.TabSelected)
                    selectedTabs++;
            }

            if (selectedTabs > 1)
            {
                CurrentCursor = (copy) ? SpreadResources.TabCursors.CopySheetsCursor : SpreadResources.TabCursors.MoveSheetsCursor;
            }
            else
            {
                CurrentCursor = (copy) ? SpreadResources.TabCursors.CopySheetCursor : SpreadResources.TabCursors.MoveSheetCursor;
            }
        }

        internal void ReplayMouseMove()
        {
            SheetView sheet = GetSheetView();
            // Skipped while the sheet is loading, and also when an interaction is pending and the
            // mouse is not being tracked.
            if (sheet != null && !sheet.isLoading)
            {
                if (IsMouseTracking || !HasPendingInteraction(false))
                {
                    Point point = this.spreadControl.PointToClient(Control.MousePosition);
                    // The previous simulating flag is restored in finally, so a nested replay or
                    // an exception does not leave it wrong for later real mouse moves.
                    bool wasSimulating = this.IsMouseSimulating;
                    try
                    {
                        IsMouseSimulating = true;
                        // The move is synthesized at the current pointer position in client
                        // coordinates, using the live button state and zero clicks and delta.
                        ProcessMouseMove(new MouseEventArgs(Control.MouseButtons, 0, point.X, point.Y, 0));
                    }
                    finally
                    {
                        IsMouseSimulating = wasSimulating;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a row-resize drag for a row in a given pane: it finds the row's band, ends any
        /// editing, computes vertical drag limits and shows a one-pixel-high outline tracker. The
        /// state it sets is what ApplyRowResizeChange and CommitRowResize read.
        /// </summary>
        private void StartRowResize(int pane, int row, int size)
        {
            GridLayout2 layout = GetViewportLayout(true);
            BandRange band;
            // Footer rows, header rows and data rows each have their own band lookup.
            if (pane == ColumnFooterRowPane)
                band = GetRowResizePaneByIndex(row);
            else if (pane == ColumnHeaderRowPane)
                band = GetRowPaneByIndex(row);
            else
                band = GetRowPaneSegment(pane, row);
            // Layout queries need a real pane index, so header regions use pane 0.
            int rowPane = (pane == ColumnHeaderRowPane || pane == HeaderPane) ? 0 : pane;
            // For the header region or a real pane with no band found, a band is made from the
            // passed row and size. Footer rows without a band fall through and no drag starts.
            if (band == null && pane > ColumnHeaderRowPane)
            {
                band = new BandRange(row, size, 0);
            }
            if (band != null)
            {
                // Cell editing and filter editing must end first; if either refuses to stop, the
                // drag never starts and no resize state is set.
                if ((EditMode && !StopCellEditing()))
                    return;
                if (FilterBarEditMode && !StopFilterBarEditing()) 
                    return;
                // Ends whichever shape text, formula or pending edit is open so it is not left
                // behind during the drag.
                if (this.spreadControl != null && this.spreadControl.AnnotationHandler != null)
                {
                    ShapeEditor shapeEditor = this.spreadControl.AnnotationHandler;

                    if (shapeEditor.IsPendingUpdate)
                    {
                        shapeEditor.EndTextEdit(this.spreadControl.ActiveView, false);
                    }
                    else if (shapeEditor.IsFormulaEditing)
                    {                       
                            shapeEditor.EndFormulaEdit(this, false);
                    }
                    else if (shapeEditor.HasPendingUpdate)
                    {
                        shapeEditor.ClearEditingShape();
                    }
                }
                // For data and header rows the outline starts at the band's bottom edge and can
                // move up to one pixel above its top, which is zero height. Example: Start 100 and
                // Count 20 give top 119 and minTop 99, so at a scale of 1 an unmoved drag yields
                // height 20.
                int minTop = band.Start - 1;
                int maxTop = layout.GetRowStart(rowPane) + layout.GetRowSize(rowPane) - 1;
                int top = band.Start + band.Count - 1;
                // Footer rows grow upward, so the range is inverted: the outline starts at the
                // band's top edge and is bounded by the content bottom above and the band's bottom
                // edge below; CommitRowResize measures height from MaxTop.
                if (pane == ColumnFooterRowPane)
                {
                    minTop = layout.TopEdge + layout.ContentHeight + layout.Flags - 1;
                    top = band.Start - 1;
                    maxTop = band.Start + band.Count - 1;
                }
                this.IsResizing = true;
                this.ResizeRegion = pane;
                this.ResizeRowIndex = row;
                // A view without a parent bounds the drag by its own layout; right-to-left layouts
                // anchor the outline at FooterX.
                if (parentView2 == null)
                {
                    if (IsRightToLeftLayout())
                    {
                        ResizeTracker = new RangeDragOutline(this.spreadControl, layout.FooterX, top, layout.ViewportWidth - layout.RowHeaderWidth, 1, layout.FooterX, minTop, layout.ViewportWidth - layout.RowHeaderWidth, maxTop);
                    }
                    else
                    {
                        ResizeTracker = new RangeDragOutline(this.spreadControl, layout.LeftEdge, top, Math.Min((layout.ViewportX + layout.ViewportWidth), layout.RowHeaderX) - layout.LeftEdge, 1, layout.LeftEdge, minTop,
                            layout.LeftEdge, maxTop);
                    }
                }
                else
                {
                    SpreadView rootView = GetRootWorkbook();
                    // A nested view limits the drag to the root viewport that contains the band's
                    // second pixel.
                    int viewport = rootView.FindRowViewportAt(band.Start + 1);
                    maxTop = rootView.GetViewportY(viewport) + rootView.GetViewportHeight(viewport, true) - 1;
                    if (pane == ColumnFooterRowPane)
                    {
                        maxTop = band.Start + band.Count - 1;
                    }
                    ResizeTracker = new RangeDragOutline(this.spreadControl, layout.LeftEdge, top, Math.Min((layout.ViewportX + layout.ViewportWidth), layout.RowHeaderX) - layout.LeftEdge, 1, layout.LeftEdge, minTop,
                            layout.LeftEdge, maxTop);
                }
                ResizeTracker.Show();
                // A visible editor overlay with fields is repainted so it is not left stale under
                // the outline.
                if (this.ActiveEditorOverlay != null && this.ActiveEditorOverlay.HasFields)
                {
                    Invalidate(ActiveEditorOverlay.Bounds2);
                }
            }
        }

        /// <summary>
        /// Moves the outline to a new top during the drag, after the row-height-changing event
        /// agrees; a handler that returns true cancels the resize.
        /// </summary>
        private void ApplyRowResizeChange(int top)
        {
            int osMajor = Environment.OSVersion.Version.Major;
            this.IsRowResizing = true;
            SheetView sv = GetSheetView();
            if (sv != null)
            {
                ArrayList extents = new ArrayList();
                // When the resized row is part of a row selection, every whole-row range is
                // offered to the event.
                if (sv.IsSelected(this.ResizeRowIndex, -1))
                {
                    foreach (FarPoint.Win.Spread.Model.CellRange range in sv.GetSelections())
                    {
                        // A column of -1 marks whole rows. A row of -1 means all rows: with
                        // RowCount 50 the extent is rows 0 to 49.
                        if (range.Column == -1)
                        {
                            int row = (range.Row == -1) ? 0 : range.Row;
                            int rowCount = (range.Row == -1) ? sv.RowCount : range.RowCount;
                            // The extents list is not cleared between ranges, so each event gets
                            // every range gathered so far.
                            extents.Add(new RowHeightChangeExtents(row, row + rowCount - 1));
                            // The proposed height comes from the tracker's current position,
                            // before it moves to the new top, scaled back to unscaled units and
                            // rounded up.
                            int height = (int)Math.Ceiling((ResizeTracker.Top - ResizeTracker.MinTop) / ScaleDimensionX);
                            if ((spreadControl.RaiseRowHeightChanging(this, extents, height, this.ResizeRegion == ColumnHeaderRowPane,
                                this.ResizeRegion == ColumnFooterRowPane) == false))
                            {
                                if (this.ResizeTracker != null)
                                {
                                    InvalidateVerticalGripper();
                                    // The gripper is invalidated before the move and the outline's
                                    // new bounds after it, so both its old and new positions
                                    // repaint.
                                    this.ResizeTracker.SetTop(top);
                                    Rectangle rc = new Rectangle(this.ResizeTracker.Left, this.ResizeTracker.Top, this.ResizeTracker.Width, this.ResizeTracker.Height);
                                    spreadControl.Invalidate(rc);
                                    InvalidateChartShapes(sv, rc);

                                    if (osMajor >= 6)
                                        InvalidateRowHeaderCells(row, -1, rowCount, -1);
                                }
                            }
                            else
                            {
                                CancelRowResizing();
                            }
                        }
                    }
                    // The single-row path below is only for a row that is not selected.
                    return;
                }
                extents.Add(new RowHeightChangeExtents(this.ResizeRowIndex, this.ResizeRowIndex));
                {
                    int height = (int)Math.Ceiling((ResizeTracker.Top - ResizeTracker.MinTop) / ScaleDimensionX);
                    if ((spreadControl.RaiseRowHeightChanging(this, extents, height, this.ResizeRegion == ColumnHeaderRowPane,
                        this.ResizeRegion == ColumnFooterRowPane) == false))
                    {
                        if (this.ResizeTracker != null)
                        {
                            InvalidateVerticalGripper();
                            this.ResizeTracker.SetTop(top);
                            Rectangle rc = new Rectangle(this.ResizeTracker.Left, this.ResizeTracker.Top, this.ResizeTracker.Width, this.ResizeTracker.Height);
                            spreadControl.Invalidate(rc);
                            InvalidateChartShapes(sv, rc);

                            if (osMajor >= 6)
                                InvalidateRowHeaderCells(this.ResizeRowIndex, -1, 2, -1);
                        }
                    }
                    else
                    {
                        CancelRowResizing();
                    }
                }
            }
        }

        /// <summary>
        /// Finishes the drag: hides the outline and, if it moved, turns its position into a height,
        /// then applies it to the header row, footer row, single row or all selected whole rows.
        /// Shape and child-control pane states are cleared and resize state is reset whether or not
        /// it moved.
        /// </summary>
        private void CommitRowResize()
        {
            bool changed = false;
            SheetView sheet = GetSheetView();
            if (sheet != null && this.ResizeTracker != null)
            {
                this.ResizeTracker.Hide();
                if (ResizeTracker.IsMoved)
                {
                    ArrayList extents = new ArrayList();
                    // Height is the drag distance above MinTop in unscaled units, rounded up by
                    // Math.Ceiling.
                    int height = (int)Math.Ceiling((ResizeTracker.Top - ResizeTracker.MinTop) / ScaleDimensionX);
                    if (ResizeRegion == ColumnHeaderRowPane)
                    {
                        // Compared with the height in effect (the skin default when unset), so an
                        // unchanged height records no undo step and fires no event.
                        if (sheet.GetColumnHeaderRowHeightOrDefault(this.ResizeRowIndex, Owner.ActiveSkin.DefaultColumnHeaderRowHeight) != height)
                        {
                            if (AllowUndoInternal)
                                changed = UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.RowResizeUndoAction(sheet,
                                    new RowHeightChangeExtents[] { new RowHeightChangeExtents(ResizeRowIndex, ResizeRowIndex) }, height, true));
                            else
                            {
                                sheet.SetColumnHeaderRowHeight(this.ResizeRowIndex, height);
                                extents.Add(new RowHeightChangeExtents(this.ResizeRowIndex, this.ResizeRowIndex));
                                changed = true;
                            }
                        }
                    }
                    else if (ResizeRegion == ColumnFooterRowPane)
                    {
                        // Footer heights are measured from the fixed bottom limit down to the
                        // outline, matching StartRowResize's inverted range.
                        height = (int)Math.Ceiling((ResizeTracker.MaxTop - ResizeTracker.Top) / ScaleDimensionX);
                        if (sheet.GetColumnFooterRowHeightOrDefault(this.ResizeRowIndex, Owner.ActiveSkin.DefaultColumnFooterRowHeight) != height)
                        {
                            if (AllowUndoInternal)
                                changed = UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.RowResizeUndoAction(sheet,
                                    new RowHeightChangeExtents[] { new RowHeightChangeExtents(ResizeRowIndex, ResizeRowIndex) }, height, false, true));
                            else
                            {
                                sheet.SetColumnFooterRowHeight(this.ResizeRowIndex, height);
                                extents.Add(new RowHeightChangeExtents(this.ResizeRowIndex, this.ResizeRowIndex));
                                changed = true;
                            }
                        }
                    }
                    else if (sheet.SelectionModel.IsSelected(this.ResizeRowIndex, -1) == false)
                    {
                        // A hidden row under flattened styles is applied even when its stored
                        // height is unchanged, so dragging it still takes effect.
                        if (sheet.GetRowHeight(this.ResizeRowIndex) != height || (((GrapeCity.Spreadsheet.Styles)spreadControl.AsWorkbook().Styles).IsFlattenStyles && !sheet.GetRowVisible(this.ResizeRowIndex)))
                        {
                            if (AllowUndoInternal)
                                changed = UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.RowResizeUndoAction(sheet,
                                    new RowHeightChangeExtents[] { new RowHeightChangeExtents(ResizeRowIndex, ResizeRowIndex) }, height, false));
                            else
                            {
                                extents.Add(new RowHeightChangeExtents(this.ResizeRowIndex, this.ResizeRowIndex));

                                // A row inside a collapsed group is expanded first, so the new
                                // height shows.
                                if(sheet.RangeGroupModel.IsCollapsed(this.ResizeRowIndex, true))
                                {
                                    sheet.RangeGroupModel.Expands(this.ResizeRowIndex,true, true);
                                }

                                sheet.SetRowHeight(this.ResizeRowIndex, height);
                                changed = true;
                            }
                            // When a nonzero height is set on a row above the viewport's top row,
                            // the viewport scrolls back so the row is in view.
                            if (changed && (height > 0) && (this.GetViewportTopRow(ResizeRegion) > this.ResizeRowIndex))
                            {
                                this.SetViewportTopRow(ResizeRegion, ResizeRowIndex, false);
                            }
                        }
                    }
                    else
                    {
                        foreach (FarPoint.Win.Spread.Model.CellRange range in sheet.SelectionModel)
                        {
                            if (range.Column == -1)
                            {
                                int firstRow = range.Row == -1 ? 0 : range.Row;
                                // Only an unbounded range (both Row and RowCount -1) covers every
                                // row; otherwise the range's own count is used.
                                int rowCount = range.Row == -1 && range.RowCount == -1 ? sheet.RowCount : range.RowCount;
                                extents.Add(new RowHeightChangeExtents(firstRow, firstRow + rowCount - 1));
                                if(!AllowUndoInternal)
                                {
                                    // Layout is suspended across the loop so many rows cost one
                                    // layout pass; rows that cannot be resized or already have the
                                    // height are skipped.
                                    this.Owner.SuspendLayout();

                                    for (int i = firstRow; i < firstRow + rowCount; i++)
                                    {
                                        if (sheet.GetRowSizeable(i) && sheet.GetRowHeight(i) != height)
                                        {
                                            if (sheet.RangeGroupModel.IsCollapsed(i, true))
                                                sheet.RangeGroupModel.Expands(i, true, true);
                                            sheet.SetRowHeight(i, height);
                                            changed = true;
                                        }
                                    }

                                    this.Owner.ResumeLayout(true);
                                }
                            }
                        }
                        // With undo, a single action covers all gathered extents, so one undo
                        // restores every row.
                        if (AllowUndoInternal)
                        {
                            RowHeightChangeExtents[] rdata = new RowHeightChangeExtents[extents.Count];
                            extents.CopyTo(rdata);
                            changed = UndoManager.PerformUndoAction(new FarPoint.Win.Spread.UndoRedo.RowResizeUndoAction(sheet, rdata, height, false));
                        }
                        // Hiding rows (height 0) could leave the viewport top inside them, so the
                        // top moves to the lowest first row among the extents when it is below it.
                        if ((height == 0) && (extents.Count > 0) && changed)
                        {
                            int topRow = ((RowHeightChangeExtents)(extents[0])).FirstRow;
                            for (int i = 0; i < extents.Count; i++)
                                topRow = topRow > ((RowHeightChangeExtents)(extents[i])).FirstRow ? ((RowHeightChangeExtents)(extents[i])).FirstRow : topRow;

                            if(this.GetViewportTopRow(sheet.ViewportInfo.ActiveRowPane) > topRow)
                                this.SetViewportTopRow(sheet.ViewportInfo.ActiveRowPane, topRow, false);
                        }
                    }
                    // RowHeightChanged is raised here only on the direct path and only when
                    // something changed.
                    if (!AllowUndoInternal)
                    {
                        if (changed && extents.Count > 0)
                        {
                            this.Owner.RaiseRowHeightChanged(this, extents, ResizeRegion == ColumnHeaderRowPane, ResizeRegion == ColumnFooterRowPane);
                        }
                    }
                    SpreadView av = GetRootWorkbook();
                    // Layout is reset on the root workbook, since every view sharing it depends on
                    // the new heights.
                    av.ResetLayout();
                }
                FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer shapesContainer = sheet.DrawingContainer;
                if (shapesContainer != null)
                {
                    shapesContainer.ClearPaneStates();
                }
                FarPoint.Win.Spread.DrawingSpace.SpreadChildControlContainer controlContainer = sheet.ControlContainer;
                if (controlContainer != null)
                {
                    controlContainer.ClearViewStates();
                }
            }
            // Clearing the tracker and flag ends the resize whether or not the outline moved.
            this.ResizeTracker = null;
            this.IsResizing = false;
            this.Owner.RefreshVolatileCells();
            // If editing is in progress refresh the editor control
            if (this.EditModePermanentInternal && GetCellRectangle(GetActiveRowPaneIndex(), GetActiveColumnPaneIndex(), sheet.ActiveRowIndex, sheet.ActiveColumnIndex) != System.Drawing.Rectangle.Empty)
            {
                StartCellEditing(null, CanEditFormulaAtActiveCell());
            }

            FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer drawingContainer = sheet.DrawingContainer;
            if (drawingContainer != null)
            {   
                // The drawing container's change flag is cleared after the resize.
                drawingContainer.HasChanges = false;
            }

        }

        private void StartRowResizeAt(int row, int column)
        {
            // Delegates to cell selection using the cached left column for two of its arguments.
            int leftColumn = GetCachedLeftColumn();
              ProcessCellSelection(row, column, leftColumn, leftColumn, column);
        }
    }
}
