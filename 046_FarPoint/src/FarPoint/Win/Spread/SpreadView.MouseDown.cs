/*
 * Handles a mouse press on a spreadsheet view: ProcessMouseDown clears transient UI, deals with
 * touch gestures, switches the active view, settles keyboard focus, and finally sends the press to
 * one handler chosen by where it lands on the viewport layout. Two private hit tests,
 * TryHitTestColumnResize and TryHitTestTableResize, let a touch press find a cell area or a cached
 * table region before normal routing starts. Around each handler that may move focus,
 * OnOwnerLostFocus is attached for a short time so the press can be dropped if focus leaves during
 * deselection. Shared fields such as wasEditModeOnPress, isFocusLost, mouseDownLocation and
 * rootView.activeSpreadView carry the press state to the other partial files.
 */
#pragma warning disable 0618
#pragma warning disable 1591 // CS1591: XML comment missing

using System;
using System.Drawing;
using System.Windows.Forms;

using FarPoint.Win.Spread.DrawingSpace;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        #region Properties
        /// <summary>
        /// Exposes the isDragging2 field read-only to other code in the assembly.
        /// </summary>
        internal bool IsDragingAndMove
        {
            get { return isDragging2; }
        }

        /// <summary>
        /// Exposes the hasMultiSelectRange field read-only; the getter returns that field and
        /// nothing else.
        /// </summary>
        internal bool IsMouseUp
        {
            get { return hasMultiSelectRange; }
        }

        #endregion

        /// <summary>
        /// Finds the cell area under a touch point and the row and column pane segments that hold
        /// it. The result is false, with null segments and empty bounds, when the sheet is missing,
        /// the view is not in touch status, a modeless form is up, permanent edit mode is on, an
        /// editor or filter-bar editor is live, or a windowless object is active. Otherwise the
        /// first BoundsInfo in publicStateByCellKey that has Enabled2 false and whose grown Area2
        /// holds the point wins. The result is true only when both segments resolve, and bounds
        /// always gets the ungrown Area2.
        /// </summary>
        private bool TryHitTestColumnResize(int x, int y, out BandRange rowRange, out ColumnSegment columnSegment, out Rectangle bounds)
        {
            #region [Initialize]
            // The -2 start values match the value the layout finders return for "no hit", so the
            // tests below read the same either way.
            int row = -2;
            int column = -2;
            rowRange = null;
            columnSegment = null;
            bounds = Rectangle.Empty;
            #endregion

            SheetView sheet = GetSheetView();
            if (sheet == null || !IsTouchStatus || IsModelessFormShowing || EditModePermanentInternal ||
                editorControl != null || FilterBarEditingControl != null ||
                spreadControl.ActiveWindowlessObject != null)
            {
                return false;
            }

            GridLayout2 layout = GetViewportLayout(true);

            // Both a row and a column must resolve, and the sheet must report row and column
            // visibility as available, before any area is examined.
            if ((row = layout.FindRowOfCell(x, y)) != -2)
            {
                if ((column = layout.FindColumnOfCell(x, y)) != -2 &&
                    sheet.IsColumnVisibleAvailable &&
                    sheet.IsRowVisibleAvailable)
                {
                    // Only the first matching entry is used, so if grown areas overlap, the
                    // dictionary's enumeration order decides which one answers.
                    foreach (BoundsInfo info in publicStateByCellKey.Values)
                    {
                        if (!info.Enabled2)
                        {
                            // Area2 is a Rectangle struct, so this local is a copy and Inflate
                            // leaves the stored area unchanged. Inflate(10, 6) grows the width by
                            // 20 and the height by 12: an area at (100, 50) of size 40x20 becomes
                            // (90, 44) of size 60x32, so a tap at (95, 48) still counts as a hit.
                            Rectangle area = info.Area2;
                            area.Inflate(10, 6);
                            if (area.Contains(new Point(x, y)))
                            {
                                // Segments are looked up from the hit row and column plus the
                                // ungrown area's top-left corner, not from the touch point.
                                rowRange = !sheet.IsRowVisibleAvailable ? null : FindRowPaneSegment(row, info.Area2.Y);
                                columnSegment = sheet.IsColumnVisibleAvailable ? FindColumnPaneSegment(column, info.Area2.X) : null;
                                bounds = info.Area2;
                                return rowRange != null && columnSegment != null;
                            }
                        }
                    }
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks for a cached region under the point and returns the CellBounds stored for it in
        /// cachedRegions, with Left2, Top2, Width2 and Height2 copied to the outputs. It uses the
        /// same guard list as TryHitTestColumnResize. On any failure it returns false with left and
        /// top at -2 and width and height at -1.
        /// </summary>
        private bool TryHitTestTableResize(int x, int y, out int left, out int top, out int width, out int height)
        {
            #region [Initialize]
            left = -2;
            top = -2;
            width = -1;
            height = -1;
            #endregion

            SheetView sheet = GetSheetView();
            if (sheet == null || !IsTouchStatus || IsModelessFormShowing || EditModePermanentInternal ||
                editorControl != null || FilterBarEditingControl != null ||
                spreadControl.ActiveWindowlessObject != null)
            {
                return false;
            }

            // The first region key that passes the hit test wins; later keys are not checked.
            foreach (Rectangle region in cachedRegions.Keys)
            {
                int offset = 12;
                region.Inflate(offset, offset);
                bool hit = region.Contains(new Point(x, y));
                region.Inflate(-offset, -offset);
                if (hit)
                {
                    CellBounds cell = cachedRegions[region];
                    left = cell.Left2;
                    top = cell.Top2;
                    width = cell.Width2;
                    height = cell.Height2;
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Entry point for a press on this view. Several early returns consume the press before any
        /// routing: an open rich-value drop-down, a pending touch strip, a drag-fill hit, totals or
        /// suggestion UI, touch gestures, shape resizing, and failed focus moves. A press that
        /// survives all of them reaches the layout-based dispatch further down.
        /// </summary>
        internal void ProcessMouseDown(MouseEventArgs e)
        {
            // These per-press flags are reset before any early return so stale values from the
            // last press never leak into this one.
            isMouseHandled = false;
            pendingClick = null;

            // Any visible auto-fill indicator is removed unless this press is on it, so tapping
            // the indicator keeps it alive for the drag-fill branch below.
            if (!IsAutoFillIndicatorHit(e.Location))
            {
                ClearAutoFillIndicator();
            }

            // With a touch strip pending, a single left tap in touch status is used only to clear
            // the flag, unless the whole sheet is selected.
            if (spreadControl.touchStripPending && this.IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1 && GetActiveWorkbook().IsSelectionCoveringAll() == false)
            {
                spreadControl.touchStripPending = false;
                return;
            }
            // While the rich-value drop-down is open, the press only closes it and is not routed
            // any further.
            if (this.RichValueDropDown != null)
            {
                this.RichValueDropDown.Close();
                this.RichValueDropDown = null;
                return;
            }
            // Outside touch status the pending strip flag is cleared but the press goes on.
            if (!this.IsTouchStatus && spreadControl.touchStripPending && e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                spreadControl.touchStripPending = false;
            }

            // Edit mode is recorded before handlers can start or stop editing; it is written again
            // near the end of the method.
            wasEditModeOnPress = EditMode;
            bool cellHandled = false;

            // With a modeless form showing and form focus not allowed, the press is ignored before
            // mouseDownLocation is updated.
            if (IsModelessFormShowing && !isFormFocusAllowed)
            {
                return;
            }
            mouseDownLocation = e.Location;
            bool wasCaptured = false;

            isMouseDownHandled = true;

            // Capture is saved here because the steps that follow can drop it; it is put back
            // after drag-fill handling.
            if (Owner != null)
            {
                wasCaptured = Owner.Capture;
            }

            HideTextTip2();

            if (Owner != null && Owner.ActiveChildControl != null)
            {
                Owner.ActiveSheet.ControlContainer.DeactivateChildControl(Owner.ActiveChildControl);
            }

            // A drag-fill press is owned completely by HandleDragFillMouseDown.
            if (HandleDragFillMouseDown(e))
            {
                return;
            }

            dragFillMenuOpen = false;

            // Capture is only restored, never taken: if it was false before, assigning wasCaptured
            // leaves it false.
            if (Owner != null)
            {
                if (!Owner.Capture)
                    Owner.Capture = wasCaptured;
            }

            bool isTouchDoubleClick = false;
            // Totals, suggestion and touch handling below run only when parentView2 is null and
            // the active cell is in this view.
            if (parentView2 == null)
            {
                if (IsActiveCellInView())
                {
                    SpreadView activeView = GetActiveWorkbook();
                    if (e.Button == MouseButtons.Left)
                    {
                        SheetView activeSheet = activeView.GetSheetView();
                        // A left click on the totals button ends any formula edit first, so the
                        // menu does not open over a live formula, then opens the totals function
                        // menu for the table at the active cell.
                        if (!IsModelessFormShowing && IsPointInTotalsButton(e.Location))
                        {
                            if (spreadControl.AnnotationHandler.IsFormulaEditing)
                            {
                                spreadControl.AnnotationHandler.EndFormulaEdit(this, false);
                            }

                            TableView table = activeSheet.GetTable(activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex);
                            ShowTotalsFunctionMenu(activeSheet, table, Screen.FromPoint(e.Location).WorkingArea);
                            return;
                        }
                        if (!IsModelessFormShowing && IsPointInSuggestionArea(e.Location))
                        {
                            // Validation is keyed by model indexes. The column is mapped only when
                            // HasColumnMapping is set, and the row only when
                            // HasHorizontalGridLines is set.
                            int modelColumn = activeSheet.HasColumnMapping ? activeSheet.GetModelColumnFromViewColumn(activeSheet.ActiveColumnIndex) : activeSheet.ActiveColumnIndex;
                            int modelRow = activeSheet.HasHorizontalGridLines ? activeSheet.GetModelRowFromViewRow(activeSheet.ActiveRowIndex) : activeSheet.ActiveRowIndex;
                            ValidateActionContext context = new ValidateActionContext()
                            {
                                row = modelRow,
                                column = modelColumn,
                                sheetView = activeSheet
                            };
                            DataValidationExecutedResult result = activeSheet.Validations.Execute(modelRow, modelColumn, context);
                            BuiltInDataValidation validation = result.DataValidation as BuiltInDataValidation;
                            // Only a built-in list validation opens a suggestion list; any other
                            // result lets the press fall through to the code below.
                            if (validation != null && validation.Type == DataValidationType.List)
                            {
                                if (spreadControl.AnnotationHandler.IsFormulaEditing)
                                {
                                    spreadControl.AnnotationHandler.EndFormulaEdit(this, false);
                                }

                                DataValidationSuggestionList suggestions = validation.GetSuggestionList(modelRow, modelColumn);
                                ShowSuggestionList(activeSheet, Screen.FromPoint(e.Location).WorkingArea, suggestions);
                                return;
                            }
                        }
                        else if (!IsModelessFormShowing)
                        {
                            // Outside annotating, any left press not on the suggestion button
                            // marks the control as mouse-dragging.
                            if (spreadControl.AnnotationHandler.CurrentInteraction != global::ShapeInteraction.Annotating)
                            {
                                Point location = e.Location;
                                int viewportRow = FindRowViewportAt(location.Y);
                                int viewportColumn = FindColumnViewportAt(location.X);
                                if (!IsPointInSuggestionButton(location, viewportRow, viewportColumn))
                                {
                                    spreadControl.IsMouseDragging = true;
                                }

                            }

                        }
                    }

                    //Convert from touch to mouse envents, when touch status.
                    if (IsTouchStatus && e.Button == MouseButtons.Left && activeView.IsTouchSelectionAllowed() && activeView.IsTouchHitSelection(e.X, e.Y))
                    {
                        // A single tap on the selection starts a pending drag, and may prepare the
                        // touch strip, then ends the press. Any other click count sets
                        // isTouchDoubleClick, which later keeps the row-header, column-header and
                        // footer branches from running.
                        if (e.Clicks == 1)
                        {
                            activeView.BeginPendingDrag(e.X, e.Y);

                            if (activeView.CanStartTouchDrag(e.X, e.Y))
                            {
                                activeView.PrepareTouchStrip(false);
                            }

                            return;
                        }

                        isTouchDoubleClick = true;
                    }

                    // When focus restore is pending, a single tap on the auto-fill indicator
                    // starts a drag fill from the indicator's cell to the selection's end cell.
                    if (IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1 && activeView.spreadControl.restoreFocusPending)
                    {
                        int fillRow;
                        int fillColumn;
                        if (TryHitAutoFillIndicator(e.Location, out fillRow, out fillColumn))
                        {
                            Model.CellRange selectionEnd = activeView.GetSelectionEndCell();

                            activeView.StartDragFilling(fillRow, fillColumn, selectionEnd.Row, selectionEnd.Column);
                            return;
                        }
                    }

                    //Convert from touch to mouse envents for table resizing.
                    if (IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1)
                    {
                        int tableLeft, tableTop, tableWidth, tableHeight;
                        BandRange rowRange;
                        ColumnSegment columnSegment;
                        Rectangle tableBounds;
                        // A touch hit on a cell area that belongs to a table draws the auto-fill
                        // indicator over that area, repaints just those bounds, shows an arrow
                        // cursor and ends the press. A hit with no table at that place falls on to
                        // the table-resize test.
                        bool hitTable = TryHitTestColumnResize(e.X, e.Y, out rowRange, out columnSegment, out tableBounds);

                        if (hitTable)
                        {
                            SheetView sheet = activeView.GetSheetView();
                            TableView table = sheet.GetTable(rowRange.Origin, columnSegment.Index);
                            if (table != null)
                            {
                                DrawAutoFillIndicator(sheet, tableBounds, Screen.FromPoint(e.Location).WorkingArea, rowRange, columnSegment, table);
                                spreadControl.Invalidate(tableBounds);
                                spreadControl.Cursor = Cursors.Arrow;
                                return;
                            }
                        }

                        // This hit test runs on the active view, not on this view, and a hit
                        // starts table resizing with the cached bounds.
                        if (activeView.TryHitTestTableResize(e.X, e.Y, out tableLeft, out tableTop, out tableWidth, out tableHeight))
                        {
                            activeView.StartTableResizing(tableLeft, tableTop, tableWidth, tableHeight);
                            return;
                        }
                    }
                }
            }

            // The view under the point may differ from the root's active view; if so, it becomes
            // active once the old view has given up editing.
            SpreadView targetView = FindSpreadViewAt(e.X, e.Y);
            SpreadView rootView = GetRootWorkbook();
            bool activated = false;

            if (targetView != null && targetView != rootView.activeSpreadView)
            {
                if (rootView.activeSpreadView != null)
                {
                    // While a formula from another sheet is being edited with the caret on a
                    // reference, the press is dropped and the active view stays as it is.
                    if (EditingSheetViewIndex != -1 &&
                        EditingSheetViewIndex != ActiveSheetIndex &&
                        formulaEditor != null && formulaEditor.IsCaretInFormulaReference)
                    {
                        return;
                    }
                    // If cell or filter-bar editing refuses to stop, for example on a failed
                    // commit, the press is abandoned and the old view stays active.
                    if (!rootView.activeSpreadView.StopCellEditing())
                        return;
                    if (!rootView.activeSpreadView.StopFilterBarEditing())
                        return;

                    SheetView previousSheet = rootView.activeSpreadView.GetSheetView();
                    if (previousSheet != null)
                    {
                        if (!IsModelessFormShowing)
                        {
                            previousSheet.SelectionModel.ClearSelection();
                        }
                        rootView.activeSpreadView.InvalidateCellRange(previousSheet.ActiveRowIndex, previousSheet.ActiveColumnIndex, 1, 1, true);
                        rootView.activeSpreadView.CommitActiveRowData(previousSheet);
                        // Repaints a block of up to 3x3 cells starting one row and one column
                        // before the old active cell, clamped at 0. For active cell (0, 5) this is
                        // rows from 0 and columns from 4, each count capped at the sheet's row or
                        // column count.
                        rootView.activeSpreadView.InvalidateCellRange(Math.Max(previousSheet.ActiveRowIndex - 1, 0), Math.Max(previousSheet.ActiveColumnIndex - 1, 0), Math.Min(3, previousSheet.RowCount), Math.Min(3, previousSheet.ColumnCount), false);
                    }
                }
                if (targetView.spreadControl != null)
                {
                    rootView.activeSpreadView = targetView;
                }
                // activated is true only when the root view itself became the active view; it
                // triggers the formula text box refresh at the end.
                if (rootView == rootView.activeSpreadView)
                {
                    activated = true;
                }
            }

            // Without a view under the point, the existing active view is used, so targetView is
            // non-null from here on whenever the root has an active view.
            if (targetView == null)
                targetView = rootView.activeSpreadView;

            SheetView sheetView = targetView.GetSheetView();

            isHandledByWorksheet = false;

            // The layout is taken from this view, not from targetView; all region tests below use
            // it.
            GridLayout2 layout = GetViewportLayout(true);

            ShapeEditor shapeEditor = spreadControl.AnnotationHandler;
            // When the annotation handler allows resizing, the whole press goes to the shape
            // handler and no cell or header logic runs.
            if (shapeEditor.AllowsResize)
            {
                shapeEditor.HandleShapeMouseDown(this, shapeEditor.ActiveRow, shapeEditor.ActiveColumn, sheetView.Worksheet, e);
                return;
            }

            bool insertingTab = false;

            if (TabStripInsertTab)
            {
                if (layout.ContainsBodyCell(e.X, e.Y))
                {
                    TabLayoutBounds tab = GetDrawingLayer().FindBarRing(e.X, e.Y);
                    // The tab whose SheetIndex equals Sheets.Count sits one past the last sheet
                    // and adds a sheet. During cell, filter-bar or formula editing the press is
                    // ignored.
                    if (tab != null && tab.SheetIndex == Sheets.Count)
                    {
                        if (EditMode || FilterBarEditMode || shapeEditor.IsFormulaEditing)
                            return;

                        insertingTab = true;
                        canAddSheet = true;
                    }
                }
            }

            // Split-column routing and range-group hits are only allowed when nothing is being
            // edited.
            bool canRouteMouse = (!EditMode && !FilterBarEditMode && !(shapeEditor.IsFormulaEditing));

            bool proceed = true;

            if (spreadControl.Focused == false)
            {
                // When the control lacks focus, the press goes on only if allowRowResize is set or
                // focus is already inside the control.
                proceed = allowRowResize || spreadControl.ContainsFocus;

                if (!EditModePermanentInternal || !proceed)
                {
                    // AllowFilter is set to the opposite of the input state's visibility.
                    if (InputState.IsVisible)
                    {
                        InputState.AllowFilter = false;
                    }
                    else
                    {
                        InputState.AllowFilter = true;
                    }
                    bool focused = false;

                    if (!insertingTab)
                    {
                        if (spreadControl.AnnotationHandler.IsPendingUpdate)
                        {
                            bool endTextEdit = false;
                            if (e.Button == MouseButtons.Left)
                            {
                                // The single | operators evaluate every finder. A left press on a
                                // span, with one click, or on a group or frozen area ends pending
                                // shape text editing and takes focus.
                                if ((e.Clicks == 1 && (layout.FindRowSpan(e.X, e.Y) != -2 | layout.FindColumnSpan(e.X, e.Y) != -2)) || (layout.FindRowGroup(e.X, e.Y) != -2 | layout.FindColumnGroup(e.X, e.Y) != -2) || (layout.ContainsFrozenCell(e.X, e.Y)))
                                {
                                    endTextEdit = true;
                                }
                            }

                            if (endTextEdit == true)
                            {
                                // IsFormulaEditorFocused is cleared around Focus and set again
                                // after.
                                spreadControl.AnnotationHandler.EndTextEdit(this, false);
                                spreadControl.IsFormulaEditorFocused = false;
                                spreadControl.Focus();

                                focused = true;
                                spreadControl.IsFormulaEditorFocused = true;
                            }
                        }
                        else
                        {
                            spreadControl.IsFormulaEditorFocused = false;

                            bool previousFocusLocked = focusLocked;
                            if (EditMode == true)
                            {
                                // While an IME composition is starting in the editor, focusLocked
                                // is set for the Focus call below and restored afterwards from
                                // previousFocusLocked.
                                if (spreadImeHelper.IsImeCompositionStarting(editorControl.Handle))
                                {
                                    focusLocked = true;
                                }
                            }

                            // While editing a body cell, a click with Control or Shift held keeps
                            // focus in the editor.
                            if (!EditMode || !layout.ContainsBodyCell(e.X, e.Y) || ((Control.ModifierKeys & Keys.Control) != Keys.Control && (Control.ModifierKeys & Keys.Shift) != Keys.Shift))
                            {
                                bool setFocus = true;
                                if (EditMode)
                                {
                                    IEditorHost editorHost = EditingControl as IEditorHost;
                                    // In edit mode, focus stays in the editor unless its text is
                                    // formula input.
                                    if (editorHost != null && !IsFormulaInput(editorHost.Text))
                                    {
                                        setFocus = false;
                                    }
                                }
                                if (setFocus)
                                {
                                    spreadControl.Focus();
                                    focused = true;
                                }
                            }

                            focusLocked = previousFocusLocked;

                            spreadControl.IsFormulaEditorFocused = true;

                            if (spreadControl.AnnotationHandler.HasPendingUpdate)
                            {
                                spreadControl.AnnotationHandler.ClearEditingShape();
                            }
                        }
                    }

                    bool editorFocusLost = false;
                    // When the grid took focus away from a live editor, the editor state is marked
                    // and the cancel and lock flags cleared; the press then ends without routing.
                    if (focused == true && editorControl != null && editorControl.ContainsFocus)
                    {
                        if (editorState != null)
                        {
                            editorState.IsChecked = true;
                            editorState.IsEnabled = false;
                        }

                        cancelRequested = focusLocked = false;

                        editorFocusLost = true;
                    }

                    // The press also ends when no shape update is pending, focus did not reach the
                    // control, the formula-editor test passes and the control is not in design
                    // mode.
                    if (editorFocusLost || (spreadControl.AnnotationHandler.IsPendingUpdate == false && spreadControl.ContainsFocus != true && (FormulaEditor == null || FormulaEditor.Focused == false || (EditingControl is IEditorHost == false)) && (spreadControl.DesignMode == false)))
                    {
                        return;
                    }
                }
            }

            if (proceed == true)
            {
                // Region dispatch starts here; isChartLocked suppresses every handler call but not
                // the deselection and focus steps around them.
                UpdateSplitBoxes(true);

                if (!this.isChartLocked)
                {
                    if (canRouteMouse)
                    {
                        if (layout.IsInSplitColumn(e.X, e.Y) == true)
                        {
                            // Inside a split column the press is routed; elsewhere
                            // HandleRangeGroupHit is called.
                            RouteMouseDown(e);
                        }
                        else
                        {
                            HandleRangeGroupHit(e.X, e.Y, false, null);
                        }
                    }
                }

                // The group bar band is PendingRow < Y < PendingRow + GroupBarHeight: with
                // PendingRow 20 and height 24, Y from 21 to 43 starts a group-bar drag.
                if (GroupBarVisible && layout.PendingRow < e.Y && e.Y < layout.PendingRow + GroupBarHeight)
                {
                    if (!this.isChartLocked)
                    {
                        BeginGroupBarDrag(e);
                    }
                }
                else if (layout.ContainsBodyPoint(e.X, e.Y))
                {
                    ReleaseWorkbookLinks(this);

                    isFocusLost = false;
                    // OnOwnerLostFocus is attached only while drawings are deselected; if that
                    // moves focus away, isFocusLost turns true and the press is dropped before
                    // HandleMouseDown. Removing a new delegate with the same target and method
                    // detaches the handler added here.
                    Owner.LostFocus += new EventHandler(OnOwnerLostFocus);

                    Owner.ActiveWindowlessObject = null;

                    if (Owner.AnnotationHandler.IsFormulaEditing)
                    {
                        Owner.AnnotationHandler.EndFormulaEdit(this, false);
                    }

                    bool deselect;
                    deselect = true;

                    WorksheetDrawing drawing = spreadControl.ActiveSheet.Worksheet.Drawing;

                    // Drawings stay selected while a modeless form is up, while selected objects
                    // coexist with formula editing or a formula editor that can copy, or while
                    // shape text is being edited.
                    if (IsModelessFormShowing ||
                        ((drawing.ContainsSelectedDrawingObjects == true) &&
                        ((spreadControl.AnnotationHandler.IsFormulaEditing) || ((FormulaEditor != null) && FormulaEditor.CanCopy))) ||
                        ((drawing.ShapeEditingData != null) && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeText))
                    {
                        deselect = false;
                    }

                    if (deselect)
                    {
                        sheetView.Worksheet.Drawing.StopEditingShape();
                        sheetView.Worksheet.Drawing.Deselect(null, false, true, true);
                    }

                    Owner.LostFocus -= new EventHandler(OnOwnerLostFocus);
                    if (isFocusLost == true)
                        return;

                    Owner.ActiveChildControl = null;

                    if (!this.isChartLocked)
                    {
                        HandleMouseDown(e);
                    }
                }
                // This test is a separate if, not part of the chain above, so it is checked even
                // when the group-bar or body-point branch already ran, and the else chain below
                // hangs off it.
                if (layout.ContainsRowHeaderPoint(e.X, e.Y))
                {
                    ReleaseWorkbookLinks(this);

                    isFocusLost = false;
                    Owner.LostFocus += new EventHandler(OnOwnerLostFocus);

                    Owner.ActiveWindowlessObject = null;

                    bool deselect = true;

                    WorksheetDrawing drawing = spreadControl.ActiveSheet.Worksheet.Drawing;

                    if (IsModelessFormShowing ||
                        ((drawing.ContainsSelectedDrawingObjects == true) &&
                        ((spreadControl.AnnotationHandler.IsFormulaEditing) || ((FormulaEditor != null) && FormulaEditor.CanCopy))) ||
                        ((drawing.ShapeEditingData != null) && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeText))
                    {
                        deselect = false;
                    }

                    if (deselect)
                    {
                        sheetView.Worksheet.Drawing.StopEditingShape();
                        sheetView.Worksheet.Drawing.Deselect(null, false, true, true);
                    }

                    Owner.LostFocus -= new EventHandler(OnOwnerLostFocus);
                    if (isFocusLost == true)
                        return;
                    Owner.ActiveChildControl = null;

                    if (!this.isChartLocked)
                    {
                        HandleHeaderMouseDown(e);
                    }
                }
                else if (layout.ContainsBodyCell(e.X, e.Y))
                {
                    // This branch only releases workbook links and passes the press to the tab
                    // strip handler.
                    ReleaseWorkbookLinks(this);

                    if (!this.isChartLocked)
                    {
                        HandleTabStripMouseDown(e);
                    }
                }
                else
                {
                    #region [Cached]
                    int row, column;
                    #endregion

                    if ((row = layout.FindColumnInBody(e.X, e.Y)) != -2 && !isTouchDoubleClick)
                    {
                        Owner.ActiveChildControl = null;

                        // The row handler runs when row visibility is available, when a row-resize
                        // edge is hit in the pane, or, for row 0, when the edge before it is hit.
                        if (sheetView.IsRowVisibleAvailable ||
                           (sheetView.RowCount > 0 && HitTestRowResizeInPane(row, e.Y, IsTouchStatus) != null) ||
                           (row == 0 && HitTestRowResizeInPane(-1, e.Y, IsTouchStatus) != null))
                        {
                            ReleaseWorkbookLinks(this);

                            isFocusLost = false;
                            // Unlike the body and row-header branches, this one and the ones after
                            // it listen on spreadControl.LostFocus.
                            spreadControl.LostFocus += new EventHandler(OnOwnerLostFocus);

                            Owner.ActiveWindowlessObject = null;

                            bool deselect = true;

                            WorksheetDrawing drawing = spreadControl.ActiveSheet.Worksheet.Drawing;

                            if (IsModelessFormShowing ||
                                ((drawing.ContainsSelectedDrawingObjects == true) &&
                                ((spreadControl.AnnotationHandler.IsFormulaEditing) || ((FormulaEditor != null) && FormulaEditor.CanCopy))) ||
                                ((drawing.ShapeEditingData != null) && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeText))
                            {
                                deselect = false;
                            }

                            if (deselect)
                            {
                                WorksheetDrawing sheetDrawing = sheetView.Worksheet.Drawing;

                                sheetDrawing.StopEditingShape();
                                spreadControl.AnnotationHandler.DeselectAllDrawings(spreadControl, sheetDrawing);
                            }

                            spreadControl.LostFocus -= new EventHandler(OnOwnerLostFocus);

                            if (isFocusLost == true)
                                return;
                            Owner.ActiveChildControl = null;

                            if (!this.isChartLocked)
                            {
                                HandleMouseDown(row, e);
                            }
                        }
                    }
                    else if ((column = layout.FindColumnInHeader(e.X, e.Y)) != -2 && !isTouchDoubleClick)
                    {
                        Owner.ActiveChildControl = null;

                        // Column-header presses use the same rule as rows: visible-available, a
                        // resize edge in the pane, or the edge before column 0.
                        if (sheetView.IsColumnVisibleAvailable ||
                           (sheetView.ColumnCount > 0 && HitTestColumnResizeInPane(column, e.X, IsTouchStatus) != null) ||
                           (column == 0 && HitTestColumnResizeInPane(-1, e.X, IsTouchStatus) != null))
                        {
                            isFocusLost = false;
                            spreadControl.LostFocus += new EventHandler(OnOwnerLostFocus);

                            Owner.ActiveWindowlessObject = null;

                            bool deselect = true;

                            WorksheetDrawing drawing = spreadControl.ActiveSheet.Worksheet.Drawing;

                            if (IsModelessFormShowing ||
                                ((drawing.ContainsSelectedDrawingObjects == true) &&
                                ((spreadControl.AnnotationHandler.IsFormulaEditing) || ((FormulaEditor != null) && FormulaEditor.CanCopy))) ||
                                ((drawing.ShapeEditingData != null) && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeText))
                            {
                                deselect = false;
                            }

                            if (deselect)
                            {

                                WorksheetDrawing sheetDrawing = sheetView.Worksheet.Drawing;

                                sheetDrawing.StopEditingShape();
                                spreadControl.AnnotationHandler.DeselectAllDrawings(spreadControl, sheetDrawing);
                            }

                            spreadControl.LostFocus -= new EventHandler(OnOwnerLostFocus);

                            if (isFocusLost == true)
                                return;

                            if (!this.isChartLocked)
                            {
                                HandleColumnHeaderMouseDown(column, e);
                            }

                            // AllowFilter is set back to true after a column-header press,
                            // whatever it was set to earlier in this press.
                            InputState.AllowFilter = true;
                        }
                    }
                    else if ((column = layout.FindRowInBody(e.X, e.Y)) != -2)
                    {
                        Owner.ActiveChildControl = null;

                        if (sheetView.IsColumnVisibleAvailable)
                        {
                            isFocusLost = false;
                            spreadControl.LostFocus += new EventHandler(OnOwnerLostFocus);

                            Owner.ActiveWindowlessObject = null;

                            if (spreadControl.Features.EnhancedShapeEngine)
                            {
                                // With the enhanced shape engine, drawings are deselected unless
                                // formula editing has its caret in a reference.
                                if (!((spreadControl.AnnotationHandler.IsFormulaEditing == true) && formulaEditor.IsCaretInFormulaReference == true))
                                {
                                    sheetView.Worksheet.Drawing.StopEditingShape();
                                    sheetView.Worksheet.Drawing.Deselect(null, false, true, true);
                                }
                            }

                            spreadControl.LostFocus -= new EventHandler(OnOwnerLostFocus);
                            if (isFocusLost == true)
                                return;
                            if (!this.isChartLocked)
                            {
                                HandleFilterBarMouseDown(column, e);
                            }
                        }
                    }
                    else if ((column = layout.FindColumnInFooter(e.X, e.Y)) != -2 && !isTouchDoubleClick)
                    {
                        isFocusLost = false;
                        spreadControl.LostFocus += new EventHandler(OnOwnerLostFocus);

                        Owner.ActiveWindowlessObject = null;

                        // Footer presses deselect drawings only under the enhanced shape engine
                        // and with no modeless form showing.
                        if (!IsModelessFormShowing && spreadControl.Features.EnhancedShapeEngine)
                        {
                            WorksheetDrawing sheetDrawing = sheetView.Worksheet.Drawing;

                            sheetDrawing.StopEditingShape();
                            spreadControl.AnnotationHandler.DeselectAllDrawings(spreadControl, sheetDrawing);
                        }

                        spreadControl.LostFocus -= new EventHandler(OnOwnerLostFocus);

                        if (isFocusLost == true)
                            return;

                        Owner.ActiveChildControl = null;

                        if (!this.isChartLocked)
                        {
                            HandleMouseDownInSheet(column, e);
                        }

                    }
                    else if ((row = layout.FindRowOfCell(e.X, e.Y)) != -2 && (column = layout.FindColumnOfCell(e.X, e.Y)) != -2)
                    {
                        // A cell press is always handed on, but workbook links are released only
                        // when row and column visibility are both available; cellHandled records
                        // the press for the chart-lock check below.
                        if (sheetView.IsColumnVisibleAvailable && sheetView.IsRowVisibleAvailable)
                        {
                            ReleaseWorkbookLinks(this);
                        }
                        HandleCellMouseDown(row, column, e);
                        cellHandled = true;
                    }
                    else if ((e.Button == MouseButtons.Left && ((row = layout.FindRowSpan(e.X, e.Y)) != -2 | (column = layout.FindColumnSpan(e.X, e.Y)) != -2)))
                    {
                        ReleaseWorkbookLinks(this);

                        // Only one annotation state is closed, in this order: pending text edit,
                        // then formula edit, then pending shape update.
                        if (spreadControl.AnnotationHandler.IsPendingUpdate) spreadControl.AnnotationHandler.EndTextEdit(this, false);
                        else if (spreadControl.AnnotationHandler.IsFormulaEditing) spreadControl.AnnotationHandler.EndFormulaEdit(this, false);
                        else if (spreadControl.AnnotationHandler.HasPendingUpdate) spreadControl.AnnotationHandler.ClearEditingShape();

                        if (!this.isChartLocked)
                        {
                            if (e.Clicks > 1)
                            {
                                ApplyResizeViewports(row, column);
                            }
                            else
                            {
                                BeginResizeDrag(row, column);
                            }
                        }
                    }
                    else if (e.Button == MouseButtons.Left && ((row = layout.FindRowGroup(e.X, e.Y)) != -2 | (column = layout.FindColumnGroup(e.X, e.Y)) != -2))
                    {
                        ReleaseWorkbookLinks(this);

                        if (spreadControl.AnnotationHandler.IsPendingUpdate) spreadControl.AnnotationHandler.EndTextEdit(this, false);
                        else if (spreadControl.AnnotationHandler.IsFormulaEditing) spreadControl.AnnotationHandler.EndFormulaEdit(this, false);
                        else if (spreadControl.AnnotationHandler.HasPendingUpdate) spreadControl.AnnotationHandler.ClearEditingShape();

                        if (!this.isChartLocked)
                        {
                            BeginSplitDrag(row, column);
                        }
                    }
                    else if (e.Button == MouseButtons.Left && layout.ContainsFrozenCell(e.X, e.Y))
                    {
                        ReleaseWorkbookLinks(this);

                        if (spreadControl.AnnotationHandler.IsPendingUpdate) spreadControl.AnnotationHandler.EndTextEdit(this, false);
                        else if (spreadControl.AnnotationHandler.IsFormulaEditing) spreadControl.AnnotationHandler.EndFormulaEdit(this, false);
                        else if (spreadControl.AnnotationHandler.HasPendingUpdate) spreadControl.AnnotationHandler.ClearEditingShape();

                        if (!this.isChartLocked)
                        {
                            BeginTabSplitDrag();
                        }
                    }
                    else
                    {
                        ReleaseWorkbookLinks(this);
                    }
                }

                // With the chart locked, any press not taken as a cell press cancels the change on
                // the windowless shape.
                if (this.isChartLocked && cellHandled == false)
                {
                    PSShape shape = spreadControl.windowlessElement as PSShape;

                    if (shape != null)
                    {
                        shape.ChangingCancel();
                    }
                }
            }

            // During a resize or with footer invalidation skipped, the method ends here, before
            // the shape and note refresh, the second edit-mode snapshot and the formula text box
            // update.
            if (this.SkipFooterInvalidation == true || IsResizing == true)
            {
                return;
            }

            // The sheet is read again because the active view may have changed above.
            sheetView = GetSheetView();
            if (sheetView == null)
            {
                return;
            }

            SpreadShapesContainer shapesContainer = sheetView.DrawingContainer;
            // With shapes on the sheet, a PSObject windowless element updates itself; any other
            // windowless element causes a full repaint.
            if (shapesContainer != null && shapesContainer.ContainedObjects != null && shapesContainer.ContainedObjects.Count > 0)
            {
                if (spreadControl.windowlessElement is PSObject)
                {
                    ((PSObject)spreadControl.windowlessElement).Update();
                }
                else if (spreadControl.windowlessElement != null)
                {
                    Invalidate();
                }
            }

            SpreadNotesContainer notesContainer = sheetView.NotesContainer;
            // The active note is dropped unless it is the current windowless element; popup and
            // popup sticky notes are hidden at the same time. The note's model row and column are
            // turned into view indexes to look up its style.
            if (notesContainer != null && notesContainer.ContainedObjects != null && notesContainer.ContainedObjects.Count > 0 && spreadControl.ActiveCellNote != null)
            {
                if (spreadControl.ActiveCellNote != null)
                {
                    if (spreadControl.ActiveCellNote != spreadControl.windowlessElement)
                    {
                        NoteStyle noteStyle = spreadControl.ActiveSheet.GetNoteStyle(spreadControl.ActiveSheet.GetViewRowFromModelRow(spreadControl.ActiveCellNote.Row), spreadControl.ActiveSheet.GetViewColumnFromModelColumn(spreadControl.ActiveCellNote.Column));
                        if ((noteStyle == NoteStyle.PopupStickyNote) || (noteStyle == NoteStyle.PopupNote))
                        {
                            spreadControl.ActiveCellNote.Visible = false;
                        }

                        spreadControl.ActiveCellNote = null;
                    }
                }

                Invalidate();
            }

            // Stored again so later mouse handling sees edit mode after this press's handlers have
            // run.
            wasEditModeOnPress = EditMode;

            // Only when this press made the root view active is the formula text box refreshed.
            if (activated)
            {
                UpdateFormulaTextBox(false);
            }

        }
        /// <summary>
        /// Attached only for the brief deselection steps in ProcessMouseDown; the flag it sets is
        /// read straight after to decide whether to drop the press.
        /// </summary>
        private void OnOwnerLostFocus(object sender, EventArgs e)
        {
            isFocusLost = true;
        }
    }
}
#pragma warning restore 1591 // CS1591: XML comment missing
#pragma warning restore 0618
