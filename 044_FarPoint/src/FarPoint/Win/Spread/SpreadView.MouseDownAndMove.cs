/*
 * Routes mouse presses and pointer moves for a spreadsheet view. HandleMouseDown first runs early
 * checks: a suppressed touch click, an open rich-value drop-down, drag-fill, the totals or
 * validation menus, touch selection drags, table filter arrows and table resize handles. It then
 * picks the view under the pointer, ends editing on the previously active view, manages focus, and
 * dispatches to one handler per hit region reported by the GridLayout. The two TryHitTest helpers
 * serve the touch branch: one matches cached drop-down button bounds and the other matches cached
 * text rectangles keyed to cell ranges. HandleMouseMove picks a resize or default cursor, shows or
 * hides a tip over the sheet-corner note indicator, and otherwise hands the cell to SetTipTarget
 * according to TextTipPolicy. During shape deselection a temporary LostFocus subscription sets
 * ownerFocusLost, so a press can stop if focus leaves the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The <see cref="FarPoint.Win.Spread.SpreadView"/> class represents the view of the spreadsheet.
	/// </summary>
	public partial class SpreadView : System.Runtime.Serialization.ISerializable, System.IDisposable, global::IFormulaContext
	{
        /// <summary>
        /// Read-only internal view of the hasFrozenSplit field; reading it has no side effects.
        /// </summary>
        internal bool IsDragingAndMove
        {
            get { return this.hasFrozenSplit; }
        }

        /// <summary>
        /// Read-only internal view of the hasMultiSelectAnchor field; reading it has no side
        /// effects.
        /// </summary>
        internal bool IsMouseUp
        {
            get { return this.hasMultiSelectAnchor; }
        }

        /// <summary>
        /// Returns true only when (x, y) lands on a cell, lies inside an enlarged drop-down button
        /// rectangle, and both viewport segments for that button resolve. On success the out
        /// parameters hold the segments and the button's unenlarged bounds. All outs are assigned
        /// before any return, so callers may read them even on false.
        /// </summary>
        bool TryHitTestTableCell(int x, int y, out SheetSegment rowViewport, out AxisBand colViewport, out Rectangle filterBarSwitchRect) {
            // -2 is the not-found value of FindRowForCell and FindColumnForCell, which the checks
            // below compare against.
            int row = -2;
            int column = -2;
            rowViewport = null;
            colViewport = null;
            filterBarSwitchRect = Rectangle.Empty;
            SheetView sheetView = this.GetSheetView();

            // The same guard opens TryHitTestTableHandle: a missing sheet, mouse mode, a modeless
            // form, overflow editing, an open cell or filter-bar editor, or an active windowless
            // object all make the hit test fail at once.
            if (sheetView == null || !this.IsTouchStatus || this.IsModelessFormShowing || this.EffectiveAllowEditOverflow || this.editorControl != null || this.FilterBarEditingControl != null || this.spreadControl.ActiveWindowlessObject != null) {
                return false;
			}

			GridLayout viewInfo = this.GetRowHeaderPane(true);
			row = viewInfo.FindRowForCell(x, y);
			if (row != -2) {
				column = viewInfo.FindColumnForCell(x, y);
				if (column != -2) {
					if (sheetView.IsColumnVisibleAvailable && sheetView.IsRowVisibleAvailable) {
						// Only buttons whose IsVisible is false are tested, and the first match
						// returns. If enlarged bounds overlap, the dictionary's enumeration order
						// decides which button wins.
						foreach (DropDownButtonInfo value in buttonsByCell.Values) {
							if (!value.IsVisible) {
								Rectangle arrowRetition = value.Bounds2;
								// Inflate grows every side, giving a larger touch target than the
								// drawn arrow. For example, a 16x16 button at (100,50) becomes a
								// 36x28 rectangle at (90,44).
								arrowRetition.Inflate(10,6);
								if (arrowRetition.Contains(new Point(x, y))) {
									// Segments are looked up from the button's own position, not
									// the touch point, so they describe where the arrow is drawn.
									rowViewport = sheetView.IsRowVisibleAvailable ? GetRowSegmentByViewport(row, value.Bounds2.Y) : null;
									colViewport = sheetView.IsColumnVisibleAvailable ? GetColumnSegmentByViewport(column, value.Bounds2.X) : null;
                                    filterBarSwitchRect = value.Bounds2;
                                    // Both segments must resolve because the caller indexes a
                                    // table with rowViewport.Index and colViewport.Index.
                                    return (rowViewport != null) && (colViewport != null);
								}
							}
						}
						// A cell hit with no matching button ends the search here without trying
						// anything else.
						return false;
					}
				}
			}
            return false;
        }

        /// <summary>
        /// Scans cachedTextRects for a key rectangle whose 12-pixel enlargement contains the point,
        /// and returns the cell range stored for it; the first match in enumeration order wins. On
        /// a miss the start outs stay -2 and the end outs stay -1.
        /// </summary>
        bool TryHitTestTableHandle(int x, int y, out int startRow, out int startColumn, out int endRow, out int endColumn) {
            startRow = -2;
            startColumn = -2;
            endRow = -1;
            endColumn = -1;
            SheetView sheetView = this.GetSheetView();

            if (sheetView == null || !this.IsTouchStatus || this.IsModelessFormShowing || this.EffectiveAllowEditOverflow || this.editorControl != null || this.FilterBarEditingControl != null || this.spreadControl.ActiveWindowlessObject != null) {
                return false;
            }

            foreach (Rectangle resizeRet in cachedTextRects.Keys) {
                // Example: a 6x6 rectangle at (200,120) gives a hit area of 30x30 starting at
                // (188,108).
                int resizeGap = 12;
                Rectangle retGap = resizeRet;
                retGap.Inflate(resizeGap, resizeGap);
                bool isGap = retGap.Contains(new Point(x, y));
                retGap.Inflate(-resizeGap, -resizeGap);
                if (isGap) {
                    // Rectangle is a struct, so retGap is a separate copy. The lookup uses the
                    // unchanged key resizeRet.
                    CellKey current = cachedTextRects[resizeRet];
                    startRow = current.FirstRow;
                    startColumn = current.FirstColumn;
                    endRow = current.LastRow;
                    endColumn = current.LastColumn;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Order matters. The early exits run before any focus, selection or editing change, so a
        /// press that opens a menu or starts a touch drag leaves editing untouched. The later
        /// dispatch tests hit regions in a fixed order. The viewport test and the scroll-area test
        /// are separate ifs, so one press can trigger both handlers.
        /// </summary>
        internal void HandleMouseDown(MouseEventArgs e) {
            // Resets per-press state so results from an earlier press do not carry into this one.
            this.mouseDownHandled = false;
            this.lastHitObject = null;
            // The auto-fill indicator is refreshed only when the press is elsewhere, which keeps
            // it in place while it is being pressed.
            if (!this.IsAutoFillIndicatorHit(e.Location)) {
                this.RefreshAutoFillIndicator();
            }
            // A pending suppression flag swallows exactly one single left touch click, unless the
            // workbook reports a full-sheet selection. The flag is cleared so the next click
            // proceeds normally.
            if (this.spreadControl.suppressNextTouchClick && this.IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1 && !this.GetActiveWorkbook().HasFullSheetSelection()) {
                this.spreadControl.suppressNextTouchClick = false;
                return;
            }
            // An open rich-value drop-down is closed and the press is consumed, so a click outside
            // it only dismisses it.
            if (this.richValueDropDown != null) {
                this.richValueDropDown.Close();
                this.richValueDropDown = null;
                return;
            }
            // In mouse mode the flag is cleared without consuming the click, so it cannot linger
            // into a later touch interaction.
            if (!this.IsTouchStatus && this.spreadControl.suppressNextTouchClick && e.Button == MouseButtons.Left && e.Clicks == 1) {
                this.spreadControl.suppressNextTouchClick = false;
            }
            // Captured before any branch ends editing; it is recorded again at the end of the
            // method.
            this.wasEditMode = this.EditMode;
            bool result = false;
            // While a modeless form is showing, presses are ignored unless modelessSelecting is
            // set.
            if (this.IsModelessFormShowing && !modelessSelecting)
            {
                return;
            }
            // The press location is stored before any branch can return.
            scrollOrigin = e.Location;
            // The owner's capture state is saved here and restored below when
            // HandleDragFillMouseDown does not consume the press.
            bool ownerCapture = false;
            this.isExtendedSelectionLocked = true;
            if (this.Owner != null)
            {
                ownerCapture = this.Owner.Capture;
            }

            this.HideTextTip();

            // Any hosted child control is deactivated before hit testing starts.
            if (this.Owner != null && this.Owner.ActiveChildControl != null)
            {
                this.Owner.ActiveSheet.ControlContainer.SetControlActive(this.Owner.ActiveChildControl, false);
            }

            // A drag-fill press ends processing here, before dragFillMenuOpen is reset and capture
            // is restored.
            if (HandleDragFillMouseDown(e))
            {
                return;
            }

            this.dragFillMenuOpen = false;
            // Restores the capture state from entry if the owner lost capture in between.
            if (this.Owner != null && !this.Owner.Capture)
            {
                this.Owner.Capture = ownerCapture;
            }

            // Set when a multi-click touch lands on the selection. It blocks the cell,
            // column-frame and scroll-area branches below.
            bool touchOnSelection = false;
            int primaryIndex;
            int secondaryIndex;
            // This block runs only for a view with no parentView and only when IsActiveRowOnPage
            // holds.
            if (this.parentView == null && this.IsActiveRowOnPage())
            {
                SpreadView rootSpreadView = this.GetActiveWorkbook();
                if (e.Button == MouseButtons.Left)
                {
                    SheetView sheetView2 = rootSpreadView.GetSheetView();
                    // Totals-row press: any formula edit is ended first, then the totals menu
                    // opens for the table at the active cell and the press is consumed.
                    if (!this.IsModelessFormShowing && IsPointOverTotalRow(e.Location))
                    {
                        if (this.spreadControl.drawingController.IsFormulaEditing)
                        {
                            this.spreadControl.drawingController.EndFormulaEdit(this, false);
                        }
                        TableView table = sheetView2.GetTable(sheetView2.ActiveRowIndex, sheetView2.ActiveColumnIndex);
                        // The working area of the screen that contains the press bounds where the
                        // menu is placed.
                        ShowTotalsMenu(sheetView2, table, Screen.FromPoint(e.Location).WorkingArea);
                        return;
                    }
                    else if (!this.IsModelessFormShowing && IsPointOverValidationHit(e.Location))
                    {
                        // Validation runs on model coordinates, so view indices are mapped when
                        // the sheet has mapped rows or columns; otherwise the active view indices
                        // are used directly.
                        int column = sheetView2.HasMappedColumn ? sheetView2.GetModelColumnFromViewColumn(sheetView2.ActiveColumnIndex) : sheetView2.ActiveColumnIndex;
                        int row = sheetView2.HasMappedRow ? sheetView2.GetModelRowFromViewRow(sheetView2.ActiveRowIndex) : sheetView2.ActiveRowIndex;
                        ValidateActionContext context = new ValidateActionContext { sheetView = sheetView2, column = column, row = row };
                        GrapeCity.Spreadsheet.DataValidationExecutedResult result2 = sheetView2.Validations.Execute(row, column, context);
                        GrapeCity.Spreadsheet.BuiltInDataValidation dataValidation = result2.DataValidation as GrapeCity.Spreadsheet.BuiltInDataValidation;
                        // Only list-type validation opens a suggestion list. Other types fall
                        // through without consuming the press.
                        if (dataValidation != null && dataValidation.Type == GrapeCity.Spreadsheet.DataValidationType.List)
                        {
                            if (this.spreadControl.drawingController.IsFormulaEditing)
                            {
                                this.spreadControl.drawingController.EndFormulaEdit(this, false);
                            }
                            GrapeCity.Spreadsheet.DataValidationSuggestionList suggestions = dataValidation.GetSuggestionList(row, column);
                            ShowValidationSuggestionList(sheetView2, Screen.FromPoint(e.Location).WorkingArea, suggestions);
                            return;
                        }
                    }
                    else if (!this.IsModelessFormShowing && this.spreadControl.drawingController.editMode != TrackingMode.Reserved7)
                    {
                        System.Drawing.Point pt = e.Location;
                        if (!IsPointOverSplitBox(pt, this.GetRowViewportIndexAt(pt.Y), this.GetColumnViewportIndexAt(pt.X)))
                        {
                            this.spreadControl.ValidationPending = true;
                        }
                    }
                }
                // With optimized touch selection, a single tap on the selection starts a touch
                // drag and returns. A double tap falls through with touchOnSelection set.
                if (this.IsTouchStatus && e.Button == MouseButtons.Left && rootSpreadView.UsesOptimizedTouchSelection() && rootSpreadView.IsTouchOverSelection(e.X, e.Y))
                {
                    if (e.Clicks == 1)
                    {
                        rootSpreadView.BeginTouchDrag(e.X, e.Y);
                        // The touch strip is updated only when IsTouchPointOnSelection also holds,
                        // which is a separate test from IsTouchOverSelection.
                        if (rootSpreadView.IsTouchPointOnSelection(e.X, e.Y)) {
                            rootSpreadView.UpdateTouchStripState(false);
                        }
                        return;
                    }
                    touchOnSelection = true;
                }
                int fillRow, fillColumn;
                // A single tap on the visible auto-fill indicator starts drag filling from the
                // active corner cell toward the row and column that were hit.
                if (this.IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1 && rootSpreadView.spreadControl.autoFillIndicatorVisible && TryHitAutoFillIndicator(e.Location, out fillRow, out fillColumn)) {
                    Model.CellRange selectedRange = rootSpreadView.GetActiveCornerCell();
                    rootSpreadView.StartDragFilling(fillRow, fillColumn, selectedRange.Row, selectedRange.Column);
                    return;
                }

                if (this.IsTouchStatus && e.Button == MouseButtons.Left && e.Clicks == 1) {
                    SheetSegment rowVp;
                    AxisBand colVp;
                    Rectangle retFilter;
                    // A tap on a table filter arrow shows the indicator UI, repaints only the
                    // arrow rectangle, resets the cursor to an arrow and consumes the tap. If no
                    // table exists at those segments, handling continues.
                    bool isFilterArrow = TryHitTestTableCell(e.X, e.Y, out rowVp, out colVp, out retFilter);
                    if (isFilterArrow) {
                        SheetView currSheetView = rootSpreadView.GetSheetView();
                        TableView arrowTable = currSheetView.GetTable(rowVp.Index, colVp.Index);
                        if (arrowTable != null) {
                            RenderAutoFillIndicator(currSheetView, retFilter, Screen.FromPoint(e.Location).WorkingArea, rowVp, colVp, arrowTable);
                            this.spreadControl.Invalidate(retFilter);
                            this.spreadControl.Cursor = System.Windows.Forms.Cursors.Arrow;
                            return;
                        }
                    }

                    int startRowResizing, startColumnResizing, endRowResizing, endColumnResizing;
                    // Called on the root view, so the root's cachedTextRects are searched. A hit
                    // starts table resizing over the returned range.
                    if (rootSpreadView.TryHitTestTableHandle(e.X, e.Y, out startRowResizing, out startColumnResizing, out endRowResizing, out endColumnResizing)) {
                        rootSpreadView.StartTableResizing(startRowResizing, startColumnResizing, endRowResizing, endColumnResizing);
                        return;
                    }
                }
            }

            // FindViewAtPoint may return null. In that case the current active view becomes the
            // target further down.
            SpreadView spreadView = FindViewAtPoint(e.X, e.Y);
            SpreadView rootSpreadView2 = this.GetRootWorkbook();
            bool activatedRoot = false;

            // Switching to another view requires the old active view to end both cell editing and
            // filter-bar editing. If either refuses, the press is dropped with nothing changed.
            if (spreadView != null && spreadView != rootSpreadView2.activeSpreadView)
            {
                if (rootSpreadView2.activeSpreadView != null) {
                    // While a formula is being edited for a sheet other than the active one, the
                    // current view stays active and the press is dropped.
                    if (this.EditingSheetViewIndex != -1 && this.EditingSheetViewIndex != this.ActiveSheetIndex && this.formulaTextBox != null && this.formulaTextBox.IsEditing) {
                        return;
                    }
                    if (!rootSpreadView2.activeSpreadView.StopCellEditing())
                    {
                        return;
                    }
                    if (!rootSpreadView2.activeSpreadView.StopFilterBarEditing())
                    {
                        return;
                    }
                    SheetView sheetView3 = rootSpreadView2.activeSpreadView.GetSheetView();
                    if (sheetView3 != null)
                    {
                        if (!this.IsModelessFormShowing)
                        {
                            // The old view's selection is cleared only when no modeless form is
                            // showing.
                            sheetView3.SelectionModel.ClearSelection();
                        }
                        rootSpreadView2.activeSpreadView.InvalidateRange(sheetView3.ActiveRowIndex, sheetView3.ActiveColumnIndex, 1, 1, true);
                        rootSpreadView2.activeSpreadView.RefreshActiveRowData(sheetView3);
                        // The old active cell is repainted, its row data refreshed, then a block
                        // of up to 3x3 cells around it is repainted. For active cell (0,5) the
                        // block starts at row 0 and column 4, because Math.Max clamps at zero;
                        // Math.Min caps the count on sheets with fewer than 3 rows or columns.
                        rootSpreadView2.activeSpreadView.InvalidateRange(Math.Max(sheetView3.ActiveRowIndex - 1, 0), Math.Max(sheetView3.ActiveColumnIndex - 1, 0), Math.Min(3, sheetView3.RowCount), Math.Min(3, sheetView3.ColumnCount), false);
                    }
                }
                // The view under the pointer becomes active only if it has a control.
                if (spreadView.spreadControl != null) {
                    rootSpreadView2.activeSpreadView = spreadView;
                }
                // activatedRoot makes the method refresh the formula text box at its very end.
                if (rootSpreadView2 == rootSpreadView2.activeSpreadView)
                {
                    activatedRoot = true;
                }
            }

            if (spreadView == null)
            {
                // A press outside every view falls back to the current active view.
                spreadView = rootSpreadView2.activeSpreadView;
            }

            SheetView sheetView4 = spreadView.GetSheetView();
            // Cleared on every press.
            this.IsMouseInFilterBar = false;
            GridLayout viewInfo = this.GetRowHeaderPane(true);
            SheetDrawingController editingSupport = this.spreadControl.drawingController;

            // While the drawing controller holds a selection, the press goes entirely to
            // HandleMouseDown2 with the anchor cell, and all sheet hit testing is skipped.
            if (editingSupport.HasSelection) {
                editingSupport.HandleMouseDown2(this, editingSupport.AnchorRow, editingSupport.AnchorColumn, sheetView4.Worksheet, e);
                return;
            }

            bool insertTabClicked = false;
            // The insert tab is the one whose Index equals Sheets.Count, past the last sheet.
            // Clicking it is refused during any cell, filter-bar or formula edit. Otherwise
            // insertTabClicked records the click, and that skips the focus handling below.
            if (this.TabStripInsertTab && viewInfo.ContainsInSelection(e.X, e.Y))
            {
                TabItemBounds tabBounds = this.GetColumnHeaderPane().HitTestTab(e.X, e.Y);
                if (tabBounds != null && tabBounds.Index == this.Sheets.Count)
                {
                    if (this.EditMode || this.FilterBarEditMode || editingSupport.IsFormulaEditing) {
                        return;
                    }
                    // Chained assignment: IsResizingColumn and insertTabClicked both become true.
                    insertTabClicked = (this.IsResizingColumn = true);
                }
            }

            // Range groups are processed only when no cell, filter-bar or formula edit is in
            // progress.
            bool canProcessRangeGroup = !this.EditMode && !this.FilterBarEditMode && !editingSupport.IsFormulaEditing;
            bool hasFocus = true;
            // When the control lacks focus, hasFocus stays true only during a selection drag or
            // when a child holds focus. This value gates all region dispatch below.
            if (!this.spreadControl.Focused)
            {
                hasFocus = this.IsDraggingSelection || this.spreadControl.ContainsFocus;
                if (!this.EffectiveAllowEditOverflow || !hasFocus)
                {
                    // The note renderer is disabled while it is captured and enabled otherwise.
                    if (this.ActiveNoteRenderer.IsCaptured)
                    {
                        this.ActiveNoteRenderer.IsEnabled = false;
                    }
                    else
                    {
                        this.ActiveNoteRenderer.IsEnabled = true;
                    }

                    bool focused = false;
                    if (!insertTabClicked)
                    {
                        if (this.spreadControl.drawingController.IsDirty)
                        {
                            bool needsEndEdit = false;
                            if (e.Button == MouseButtons.Left)
                            {
                                // A dirty text edit is committed only by a single left click on a
                                // span index, or by any left click on a band index or the header.
                                // The non-short-circuit | evaluates both index lookups, so
                                // primaryIndex and secondaryIndex are both assigned.
                                if ((e.Clicks == 1 && ((primaryIndex = viewInfo.FindColumnSpanIndex(e.X, e.Y)) != -2 | (secondaryIndex = viewInfo.FindRowSpanIndex(e.X, e.Y)) != -2)) || (primaryIndex = viewInfo.FindColumnBandIndex(e.X, e.Y)) != -2 | (secondaryIndex = viewInfo.FindRowBandIndex(e.X, e.Y)) != -2 || viewInfo.ContainsInHeader(e.X, e.Y))
                                {
                                    needsEndEdit = true;
                                }
                            }

                            if (needsEndEdit)
                            {
                                this.spreadControl.drawingController.EndTextEdit(this, false);
                                // Focus events are turned off around Focus() so the focus change
                                // caused by this press does not fire the control's focus handlers.
                                this.spreadControl.FocusEventsEnabled = false;
                                this.spreadControl.Focus();
                                focused = true;
                                this.spreadControl.FocusEventsEnabled = true;
                            }
                        }
                        else
                        {
                            this.spreadControl.FocusEventsEnabled = false;
                            bool wasStoppingEdit = this.IsStoppingEdit;
                            // During IME composition IsStoppingEdit is set only for the focus
                            // change, and its earlier value is restored right after.
                            if (EditMode && this.spreadImeHelper.IsImeCompositionStarting(editorControl.Handle))
                            {
                                this.IsStoppingEdit = true;
                            }

                            // Focus is taken unless the view is editing, the press is inside the
                            // selection, and Ctrl or Shift is held; in that case the editor keeps
                            // focus.
                            if (!this.EditMode || !viewInfo.ContainsInSelection(e.X, e.Y) || (Control.ModifierKeys & Keys.Control) != Keys.Control && (Control.ModifierKeys & Keys.Shift) != Keys.Shift)
                            {
                                bool canFocus = true;
                                if (this.EditMode)
                                {
                                    ICellEditor cellEditor = this.EditingControl as ICellEditor;
                                    // When the editor text fails IsFormulaStartAllowed, the editor
                                    // keeps focus and the control is not focused.
                                    if (cellEditor != null && !this.IsFormulaStartAllowed(cellEditor.Text))
                                    {
                                        canFocus = false;
                                    }
                                }

                                if (canFocus)
                                {
                                    this.spreadControl.Focus();
                                    focused = true;
                                }
                            }

                            this.IsStoppingEdit = wasStoppingEdit;

                            this.spreadControl.FocusEventsEnabled = true;
                            // After the focus step, an editing shape is cleared when
                            // CanStartChartEdit reports one.
                            if (this.spreadControl.drawingController.CanStartChartEdit)
                            {
                                this.spreadControl.drawingController.ClearEditingShape();
                            }
                        }
                    }

                    bool editorHasFocus = false;
                    // If focus ended up inside the editor, focusGuard gets a pending restore and
                    // is deactivated, and the cancel and stopping flags are cleared.
                    if (focused && this.editorControl != null && this.editorControl.ContainsFocus)
                    {
                        if (this.focusGuard != null)
                        {
                            this.focusGuard.restorePending = true;
                            this.focusGuard.isActive = false;
                        }
                        this.IsCancelled = (this.IsStoppingEdit = false);
                        editorHasFocus = true;
                    }
                    // The press ends here when the editor kept focus. It also ends when the
                    // control still lacks focus, no text edit is dirty, no cell editor is focused,
                    // and the control is not in design mode. In both cases no region handler runs.
                    if (editorHasFocus || (!this.spreadControl.drawingController.IsDirty && !this.spreadControl.ContainsFocus && (this.ActiveCellEditor == null || !this.ActiveCellEditor.Focused || !(this.EditingControl is ICellEditor)) && !this.spreadControl.DesignMode))
                    {
                        return;
                    }
                }
            }

			// hasFocus is already true when the control was focused on entry.
			if (hasFocus) {
                this.UpdatePanelState(true);
                if (!this.IsPointerBusy) {
                    if (canProcessRangeGroup) {
                        // Presses in the trailer column go to the range-group mouse handler; other
                        // points are tested as range-group clicks.
                        if (viewInfo.IsInTrailerColumn(e.X, e.Y))
                        {
                            HandleRangeGroupMouseEvent(e);
                        }
                        else
                        {
                            this.ProcessRangeGroupClick(e.X, e.Y, false, null);
                        }
                    }
                }

                // The group bar spans GroupBarHeight pixels below SelectionStart, and the strict
                // comparisons exclude both edges. With SelectionStart 20 and height 24, y from 21
                // to 43 hits.
                if (GroupBarVisible && viewInfo.SelectionStart < e.Y && e.Y < viewInfo.SelectionStart + GroupBarHeight) {
                    if (!IsPointerBusy) {
                        HandleGroupBarMouseDown(e);
                    }
                }
				else if (viewInfo.ContainsInViewport(e.X, e.Y))
				{
					// Viewport press: linked views are synced, then shape editing is stopped under
					// a temporary LostFocus subscription. If the owner lost focus meanwhile, the
					// press stops before HandleLeftMouseDown.
					this.SyncLinkedViews(this);
					this.ownerFocusLost = false;
					// The subscription lasts only through the shape work; the matching -= removes
					// it, so ownerFocusLost reflects only focus lost during that work.
					Owner.LostFocus += new EventHandler(HandleOwnerLostFocus);
					Owner.ActiveWindowlessObject = null;
					if (Owner.drawingController.IsFormulaEditing)
					{
						Owner.drawingController.EndFormulaEdit(this, false);
					}
					bool blnRestoreShape = true;
					GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wsdwActiveSheet = ((GrapeCity.Spreadsheet.Worksheet)this.spreadControl.ActiveSheet.Worksheet).Drawing;
                    // The shape selection is kept while a modeless form shows, while a selected
                    // drawing coexists with formula editing or an editor's active shape, or while
                    // shape text is being edited.
                    if (this.IsModelessFormShowing || 
                        (((wsdwActiveSheet.ContainsSelectedDrawingObjects && (this.spreadControl.drawingController.IsFormulaEditing || (this.ActiveCellEditor != null && this.ActiveCellEditor.HasActiveShape))) || 
                        (wsdwActiveSheet.ShapeEditingData != null && wsdwActiveSheet.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Text))))
                    {
                        blnRestoreShape = false;
                    }

                    if (blnRestoreShape) {
                        ((GrapeCity.Spreadsheet.Worksheet)sheetView4.Worksheet).Drawing.StopEditingShape();
                        ((GrapeCity.Spreadsheet.Worksheet)sheetView4.Worksheet).Drawing.Deselect((GrapeCity.Spreadsheet.Drawing.Shape)null, false, true, true);
                    }

					Owner.LostFocus -= new EventHandler(HandleOwnerLostFocus);
					if(this.ownerFocusLost)
					{
						return;
					}
					Owner.ActiveChildControl = null;
					if (!this.IsPointerBusy) {
						HandleLeftMouseDown(e);
					}
                }

                // This test is not chained to the viewport test, so a point in both regions runs
                // both handlers.
                if (viewInfo.ContainsInScrollArea(e.X, e.Y))
                {
                    this.SyncLinkedViews(this);
                    this.ownerFocusLost = false;
                    Owner.LostFocus += new EventHandler(HandleOwnerLostFocus);
                    Owner.ActiveWindowlessObject = null;

                    bool blnRestoreShape = true;
                    GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wsdwActiveSheet = ((GrapeCity.Spreadsheet.Worksheet)this.spreadControl.ActiveSheet.Worksheet).Drawing;
                    if (this.IsModelessFormShowing || 
                        (((wsdwActiveSheet.ContainsSelectedDrawingObjects && (this.spreadControl.drawingController.IsFormulaEditing || (this.ActiveCellEditor != null && this.ActiveCellEditor.HasActiveShape))) || 
                        (wsdwActiveSheet.ShapeEditingData != null && wsdwActiveSheet.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Text))))
                    {
                        blnRestoreShape = false;
                    }

                    if (blnRestoreShape) {
                        ((GrapeCity.Spreadsheet.Worksheet)sheetView4.Worksheet).Drawing.StopEditingShape();
                        ((GrapeCity.Spreadsheet.Worksheet)sheetView4.Worksheet).Drawing.Deselect((GrapeCity.Spreadsheet.Drawing.Shape)null, false, true, true);
                    }

                    Owner.LostFocus -= new EventHandler(HandleOwnerLostFocus);
					if(this.ownerFocusLost)
					{
						return;
					}
					Owner.ActiveChildControl = null;
					if (!this.IsPointerBusy) {
						// The scroll-area branch ends by calling HandleRightMouseDown, using the
						// same shape and focus checks as the viewport branch.
						HandleRightMouseDown(e);
					}
                }
                else if (viewInfo.ContainsInSelection(e.X, e.Y))
                {
                    // Presses in the selection region go to HandleTabMouseDown after linked views
                    // are synced.
                    this.SyncLinkedViews(this);
                    if (!this.IsPointerBusy)
                    {
                        this.HandleTabMouseDown(e);
                    }
                }
                else if ((primaryIndex = viewInfo.FindColumnInViewport(e.X, e.Y)) != -2 && !touchOnSelection)
                {
                    // Cell branch: it proceeds when rows are visible-available, when a row resize
                    // spot exists at this index, or, for index 0, when one exists at index -1.
                    Owner.ActiveChildControl = null;
                    if (sheetView4.IsRowVisibleAvailable || (sheetView4.RowCount > 0 && FindRowResizeInternal(primaryIndex, e.Y, this.IsTouchStatus) != null) || (primaryIndex == 0 && FindRowResizeInternal(-1, e.Y, this.IsTouchStatus) != null))
                    {
                        this.SyncLinkedViews(this);
                        this.ownerFocusLost = false;
                        // Here the temporary subscription is on spreadControl rather than Owner,
                        // and the drawing selection is cleared through ClearDrawingSelection.
                        this.spreadControl.LostFocus += new EventHandler(HandleOwnerLostFocus);
                        Owner.ActiveWindowlessObject = null;
                        bool blnRestoreShape = true;
                        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wsdwActiveSheet = ((GrapeCity.Spreadsheet.Worksheet)this.spreadControl.ActiveSheet.Worksheet).Drawing;
                        if (this.IsModelessFormShowing || 
                            (((wsdwActiveSheet.ContainsSelectedDrawingObjects && (this.spreadControl.drawingController.IsFormulaEditing || (this.ActiveCellEditor != null && this.ActiveCellEditor.HasActiveShape))) || 
                            (wsdwActiveSheet.ShapeEditingData != null && wsdwActiveSheet.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Text))))
                        {
                            blnRestoreShape = false;
                        }

                        if (blnRestoreShape) {
                            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wsdwData = ((GrapeCity.Spreadsheet.Worksheet)sheetView4.Worksheet).Drawing;
                            wsdwData.StopEditingShape();
                            this.spreadControl.drawingController.ClearDrawingSelection(this.spreadControl, wsdwData);
                        }

                        this.spreadControl.LostFocus -= new EventHandler(HandleOwnerLostFocus);
						if (this.ownerFocusLost)
						{
							return;
						}
						Owner.ActiveChildControl = null;
						if (!this.IsPointerBusy)
						{
                            HandleCellMouseDown(primaryIndex, e);
                        }
                    }
                }
                else if ((secondaryIndex = viewInfo.FindColumnInFrame(e.X, e.Y)) != -2 && !touchOnSelection)
                {
                    Owner.ActiveChildControl = null;
                    // Column-frame branch: the same tests as the cell branch, applied to columns,
                    // with FindColumnResizeInternal and the press's X coordinate.
                    if (sheetView4.IsColumnVisibleAvailable || (sheetView4.ColumnCount > 0 && FindColumnResizeInternal(secondaryIndex, e.X, this.IsTouchStatus) != null) || (secondaryIndex == 0 && FindColumnResizeInternal(-1, e.X, this.IsTouchStatus) != null))
                    {
                        this.ownerFocusLost = false;
                        this.spreadControl.LostFocus += new EventHandler(HandleOwnerLostFocus);
                        Owner.ActiveWindowlessObject = null;
                        bool blnRestoreShape = true;
                        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wsdwActiveSheet = ((GrapeCity.Spreadsheet.Worksheet)this.spreadControl.ActiveSheet.Worksheet).Drawing;
                        if (this.IsModelessFormShowing || 
                            (((wsdwActiveSheet.ContainsSelectedDrawingObjects && (this.spreadControl.drawingController.IsFormulaEditing || (this.ActiveCellEditor != null && this.ActiveCellEditor.HasActiveShape))) || 
                            (wsdwActiveSheet.ShapeEditingData != null && wsdwActiveSheet.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Text))))
                        {
                            blnRestoreShape = false;
                        }

                        if (blnRestoreShape) {
                            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wsdwData = ((GrapeCity.Spreadsheet.Worksheet)sheetView4.Worksheet).Drawing;
                            wsdwData.StopEditingShape();
                            this.spreadControl.drawingController.ClearDrawingSelection(this.spreadControl, wsdwData);
                        }

                        this.spreadControl.LostFocus -= new EventHandler(HandleOwnerLostFocus);
						if (this.ownerFocusLost)
						{
							return;
						}
						if (!this.IsPointerBusy)
						{
							HandleColumnHeaderMouseDown(secondaryIndex, e);
						}
						// The note renderer is enabled again after the column header press.
						this.ActiveNoteRenderer.IsEnabled = true;
					}
				}
				else if ((secondaryIndex = viewInfo.FindRowInViewport(e.X, e.Y)) != -2)
				{
					Owner.ActiveChildControl = null;
					// Filter-bar presses are handled only when columns are visible-available.
					if (sheetView4.IsColumnVisibleAvailable)
					{
						this.ownerFocusLost = false;
						this.spreadControl.LostFocus += new EventHandler(HandleOwnerLostFocus);
						Owner.ActiveWindowlessObject = null;
						if (this.spreadControl.Features.EnhancedShapeEngine)
						{
							// With the enhanced shape engine, shape editing stops unless a formula
							// edit is active in the formula text box.
							if(!(this.spreadControl.drawingController.IsFormulaEditing && this.formulaTextBox.IsEditing))
							{
								((GrapeCity.Spreadsheet.Worksheet)sheetView4.Worksheet).Drawing.StopEditingShape();
								((GrapeCity.Spreadsheet.Worksheet)sheetView4.Worksheet).Drawing.Deselect((GrapeCity.Spreadsheet.Drawing.Shape)null, false, true, true);
							}
						}
						this.spreadControl.LostFocus -= new EventHandler(HandleOwnerLostFocus);
						if (this.ownerFocusLost)
						{
							return;
						}
						if (!this.IsPointerBusy)
						{
							HandleFilterBarMouseDown(secondaryIndex, e);
						}
					}
				}
                else if ((secondaryIndex = viewInfo.FindColumnInScrollArea(e.X, e.Y)) != -2 && !touchOnSelection)
                {
                    this.ownerFocusLost = false;
                    this.spreadControl.LostFocus += new EventHandler(HandleOwnerLostFocus);
                    Owner.ActiveWindowlessObject = null;
                    // Drawing selection is cleared only without a modeless form and only with the
                    // enhanced shape engine.
                    if (!this.IsModelessFormShowing && this.spreadControl.Features.EnhancedShapeEngine)
					{
						GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wsdwData = ((GrapeCity.Spreadsheet.Worksheet)sheetView4.Worksheet).Drawing;
						wsdwData.StopEditingShape();
						this.spreadControl.drawingController.ClearDrawingSelection(this.spreadControl, wsdwData);
					}
					this.spreadControl.LostFocus -= new EventHandler(HandleOwnerLostFocus);
					if (this.ownerFocusLost)
					{
						return;
					}
					Owner.ActiveChildControl = null;
					if (!this.IsPointerBusy)
					{
						HandleSpreadMouseDown(secondaryIndex, e);
					}
				}
				else
				{
                    // Cell hit: linked views are synced only when both axes are available, but the
                    // row-and-column handler always runs. Setting result prevents the shape-change
                    // cancellation below.
                    if ((primaryIndex = viewInfo.FindRowForCell(e.X, e.Y)) != -2 && (secondaryIndex = viewInfo.FindColumnForCell(e.X, e.Y)) != -2)
                    {
                        if (sheetView4.IsColumnVisibleAvailable && sheetView4.IsRowVisibleAvailable)
                        {
                            SyncLinkedViews(this);
                        }
						HandleMouseDown(primaryIndex, secondaryIndex, e);
						result = true;
					}
					else if (e.Button == MouseButtons.Left && ((primaryIndex = viewInfo.FindColumnSpanIndex(e.X, e.Y)) != -2 | (secondaryIndex = viewInfo.FindRowSpanIndex(e.X, e.Y)) != -2))
					{
						// Split box: only the first applicable of a dirty text edit, a formula
						// edit or a chart edit is ended. Then a double click applies viewport
						// sizes and a single click starts a splitter drag.
						this.SyncLinkedViews(this);
                        if (this.spreadControl.drawingController.IsDirty)
                        {
                            this.spreadControl.drawingController.EndTextEdit(this, false);
                        }
                        else if (this.spreadControl.drawingController.IsFormulaEditing)
                        {
                            this.spreadControl.drawingController.EndFormulaEdit(this, false);
                        }
                        else if (this.spreadControl.drawingController.CanStartChartEdit)
                        {
                            this.spreadControl.drawingController.ClearEditingShape();
                        }

                        if (!this.IsPointerBusy)
                        {
                            if (e.Clicks > 1)
                            {
                                ApplyViewportSizes(primaryIndex, secondaryIndex);
                            }
                            else
                            {
                                BeginSplitterDrag(primaryIndex, secondaryIndex);
                            }
                        }
					}
					else if (e.Button == MouseButtons.Left && ((primaryIndex = viewInfo.FindColumnBandIndex(e.X, e.Y)) != -2 | (secondaryIndex = viewInfo.FindRowBandIndex(e.X, e.Y)) != -2))
                    {
                        // Split bar: edits end in the same order as for the split box, then a
                        // split bar drag starts.
                        this.SyncLinkedViews(this);
                        if (this.spreadControl.drawingController.IsDirty)
                        {
                            this.spreadControl.drawingController.EndTextEdit(this, false);
                        }
                        else if (this.spreadControl.drawingController.IsFormulaEditing)
                        {
                            this.spreadControl.drawingController.EndFormulaEdit(this, false);
                        }
                        else if (this.spreadControl.drawingController.CanStartChartEdit)
                        {
                            this.spreadControl.drawingController.ClearEditingShape();
                        }

                        if (!this.IsPointerBusy)
                        {
							BeginSplitBarDrag(primaryIndex, secondaryIndex);
                        }
					}
					else if (e.Button == MouseButtons.Left && viewInfo.ContainsInHeader(e.X, e.Y))
					{
						// A left press in the header ends edits the same way and starts a tab
						// strip drag.
						this.SyncLinkedViews(this);
                        if (this.spreadControl.drawingController.IsDirty)
                        {
                            this.spreadControl.drawingController.EndTextEdit(this, false);
                        }
                        else if (this.spreadControl.drawingController.IsFormulaEditing)
                        {
                            this.spreadControl.drawingController.EndFormulaEdit(this, false);
                        }
                        else if (this.spreadControl.drawingController.CanStartChartEdit)
                        {
                            this.spreadControl.drawingController.ClearEditingShape();
                        }

                        if (!this.IsPointerBusy)
						{
							BeginTabStripDrag();
						}
                    }
                    else
					{
						this.SyncLinkedViews(this);
					}
				}
				// When the pointer is busy and no cell was hit, any pending change on an active
				// shape is cancelled.
				if (this.IsPointerBusy && !result)
				{
					DrawingSpace.PSShape pSShape = this.spreadControl.activeDrawingObject as DrawingSpace.PSShape;
					if (pSShape != null)
					{
						pSShape.ChangingCancel();
					}
				}
            }

            // A busy clipboard or an active resize skips the drawing and note refresh below.
            if (this.isClipboardBusy || this.isResizing)
            {
                return;
            }

            // The sheet is read again from this view, because spreadView may be a different view.
            sheetView4 = this.GetSheetView();
            if (sheetView4 == null)
            {
                return;
            }

            DrawingSpace.SpreadShapesContainer drawingContainer = sheetView4.DrawingContainer;
            // If drawing objects exist, a PSObject that is active refreshes itself; any other
            // active object invalidates the whole view.
            if (drawingContainer != null && drawingContainer.ContainedObjects != null && drawingContainer.ContainedObjects.Count > 0)
            {
                if (this.spreadControl.activeDrawingObject is DrawingSpace.PSObject)
                {
                    ((DrawingSpace.PSObject)this.spreadControl.activeDrawingObject).Update();
                }
                else if (this.spreadControl.activeDrawingObject != null)
                {
                    this.Invalidate();
                }
            }

            DrawingSpace.SpreadNotesContainer notesContainer = sheetView4.NotesContainer;
            if (notesContainer != null && notesContainer.ContainedObjects != null && notesContainer.ContainedObjects.Count > 0 && this.spreadControl.activeNote != null)
            {
                // An active note that is not also the active drawing object is hidden when its
                // style is a popup sticky note or unassigned, and the reference is cleared. Model
                // row and column are converted to view coordinates for the style lookup.
                if (this.spreadControl.activeNote != null && this.spreadControl.activeNote != this.spreadControl.activeDrawingObject)
                {
                    NoteStyle noteStyle = this.spreadControl.ActiveSheet.GetNoteStyle(this.spreadControl.ActiveSheet.GetViewRowFromModelRow(this.spreadControl.activeNote.Row), this.spreadControl.ActiveSheet.GetViewColumnFromModelColumn(this.spreadControl.activeNote.Column));
                    if (noteStyle == NoteStyle.PopupStickyNote || noteStyle == NoteStyle.Unassigned)
                    {
                        this.spreadControl.activeNote.Visible = false;
                    }
                    this.spreadControl.activeNote = null;
                }
                this.Invalidate();
            }
            // Recorded again so it reflects edit mode after this press.
            this.wasEditMode = this.EditMode;
            if (activatedRoot)
            {
                this.RefreshFormulaTextBox(false);
            }
        }

        /// <summary>
        /// Only sets the flag. Press branches subscribe this handler around shape deselection and
        /// check the flag after unsubscribing.
        /// </summary>
        void HandleOwnerLostFocus(object sender, EventArgs e)
        {
            this.ownerFocusLost = true;
        }

        /// <summary>
        /// Updates the cursor, the note-indicator tip and text tips for the current pointer
        /// position. Returns at once when there is no sheet.
        /// </summary>
        internal void HandleMouseMove(MouseEventArgs e)
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return;
            }

            // The action-button tip is hidden whenever either stored index differs from
            // HitTestHorizontalOffset. Both indices are set to that value when a note tip is
            // shown.
            if (this.currentSheetIndex != this.HitTestHorizontalOffset || this.currentColumnIndex != this.HitTestHorizontalOffset)
            {
                if (this.ActionButton.Visible)
                {
                    this.HideTip();
                }
            }

            this.UpdatePanelState(false);
            // For a view with a parent, the loop skips hidden rows and zero-height rows that
            // cannot be sized. If the first remaining row has height zero and a resize spot is
            // under the pointer, the split cursor is shown and the method returns. Example: row 0
            // hidden and row 1 at height 0 but sizeable means row 1 is tested; if row 1 were 20
            // pixels high the loop would stop there.
            if (this.Parent != null)
            {
                int firstRow = 0;
                while (firstRow < sheetView.RowCount)
                {
                    if (!sheetView.GetRowVisible(firstRow) || (sheetView.GetRowHeight(firstRow) == 0 && !sheetView.GetRowSizeable(firstRow)))
                    {
                        firstRow++;
                        continue;
                    }

                    if (sheetView.GetRowHeight(firstRow) != 0)
                    {
                        break;
                    }

					SheetSegment splitRow = FindRowResizeAt(0, e.Y);
					if (splitRow == null)
					{
						break;
					}

					this.spreadControl.Cursor = ((this.SplitCursor != null) ? this.SplitCursor : Cursors.HSplit);
					return;
                }
            }
            // A row resize handle takes precedence over a column handle. Each custom cursor falls
            // back to a system cursor when it is null.
            SheetSegment rowResize = this.FindRowResizeHandle(e.Y);
            AxisBand columnResize = this.FindColumnResizeHandle(e.X);
            if (rowResize != null)
            {
                this.spreadControl.Cursor = ((this.SplitCursor != null) ? this.SplitCursor : Cursors.HSplit);
            }
            else if (columnResize != null)
            {
                this.spreadControl.Cursor = ((this.expandCursor != null) ? this.expandCursor : Cursors.VSplit);
            }
            else
			{
				this.spreadControl.Cursor = ((this.defaultCursor != null) ? this.defaultCursor : Cursors.Arrow);
			}
            this.InvalidateCorner();
            SheetSegment rowSegment = this.GetRowSegmentEnd(e.Y);
            AxisBand columnSegment = this.GetColumnSegmentEnd(e.X);
            // A corner span whose AreaIndex is 0 supplies the geometry; otherwise the row and
            // column segments do.
            CellSpan cornerSpan = this.GetCornerRectangleAt(e.X, e.Y);
            if (rowSegment != null && columnSegment != null)
            {
                int rowIndex;
                int columnIndex;
                int row;
                int top;
                int width;
                int height;
                if (cornerSpan != null && cornerSpan.AreaIndex == 0)
                {
                    rowIndex = cornerSpan.Row;
                    columnIndex = cornerSpan.Column;
                    row = cornerSpan.X;
                    top = cornerSpan.Y;
                    width = cornerSpan.Width;
                    height = cornerSpan.Height;
                }
				else
				{
					rowIndex = rowSegment.Index;
					columnIndex = columnSegment.Index;
					row = columnSegment.Start;
					top = rowSegment.Origin;
					width = columnSegment.Size;
					height = rowSegment.Size;
				}

				GridLayout viewInfo = this.GetRowHeaderPane(true);
				// Without AllowTableCorner, both indices are forced to 0 and the geometry is taken
				// from layout values.
				if (!sheetView.AllowTableCorner)
				{
					rowIndex = (columnIndex = 0);
					row = viewInfo.OriginX;
					top = viewInfo.RowCountPerPage;
					width = viewInfo.RowsScrolled;
					height = viewInfo.ColumnsScrolled;
				}

				if (sheetView.AllowTableCorner && (this.TipRowIndex != rowIndex || this.TipColumnIndex != columnIndex))
				{
					if (this.ActionButton.Visible)
					{
						this.HideTip();
					}
				}

				string note = sheetView.SheetCornerDataModel.GetNote(rowIndex, columnIndex);
				// The indicator is considered only for a non-empty note whose corner cell has an
				// assigned note style.
				if (this.CellNoteIndicatorVisible && note != null && note.Length != 0 && sheetView.SheetCorner.Cells[rowIndex, columnIndex].NoteStyle != NoteStyle.Unassigned)
                {
                    Cell cell = sheetView.SheetCorner.Cells[rowIndex, columnIndex];
                    Size size = Size.Empty;
                    NoteIndicatorPosition pos = NoteIndicatorPosition.TopRight;
                    if (cell != null)
                    {
                        // Composite style is looked up with rowIndex modulo AltRowCount. The
                        // cell's own indicator settings are used when no composite info exists.
                        StyleInfo compositeInfo = sheetView.SheetCornerStyleModel.GetCompositeInfo(rowIndex, columnIndex, rowIndex % sheetView.SheetCornerStyleModel.AltRowCount, null);
                        if (compositeInfo != null)
                        {
                            size = compositeInfo.NoteIndicatorSize;
                            pos = compositeInfo.NoteIndicatorPosition;
                        }
                        else
                        {
                            size = cell.NoteIndicatorSize;
                            pos = cell.NoteIndicatorPosition;
                        }
                        // The indicator size grows by one pixel on each axis.
                        size.Width++;
                        size.Height++;
                    }

                    int indicatorWidth = Math.Min(size.Width, width);
                    int indicatorHeight = Math.Min(size.Height, height);
                    // The indicator is clamped to the cell, then scaled and rounded up. Example:
                    // 7x7 becomes 8x8 after the increment; if the cell is 5 wide the width is 5,
                    // and at scale 1.5 it becomes ceil(7.5) = 8.
                    indicatorWidth = DoubleMath.CeilToInt((float)indicatorWidth * this.ScaleDimensionX);
                    indicatorHeight = DoubleMath.CeilToInt((float)indicatorHeight * this.ScaleDimensionX);
                    CellSpan noteSpan = cornerSpan;
                    if (!sheetView.AllowTableCorner)
                    {
                        noteSpan = new CellSpan(0, 0, 1, 1, row, top, width, height);
                    }
                    int[] offsets = this.GetNoteIndicatorOffsets(rowSegment, columnSegment, noteSpan, pos, indicatorWidth, indicatorHeight);
                    // Left to right, the indicator sits at the right edge of the cell; in
                    // right-to-left layout it sits at the left edge. Both apply the offsets.
                    Rectangle rect = new Rectangle(row + width - indicatorWidth + offsets[0], top + offsets[1], indicatorWidth, indicatorHeight);
                    if (!IsLeftToRight())
                    {
                        rect = new Rectangle(row + offsets[0], top + offsets[1], indicatorWidth, indicatorHeight);
                    }

                    if (this.IsPointInNoteIndicator(rect, pos, new Point(e.X, e.Y)))
                    {
                        if (!this.ActionButton.Visible)
                        {
                            // The event lets handlers change or suppress the text. The tip shows
                            // only when ShowTip is true and the text is non-empty.
                            TextTipFetchEventArgs textTipFetchEventArgs = new TextTipFetchEventArgs(this, note, rowIndex, columnIndex, false, this.FillTipDuration, true, true, false, false, true);
                            this.spreadControl.RaiseTextTipFetch(textTipFetchEventArgs);
                            if (textTipFetchEventArgs.ShowTip && textTipFetchEventArgs.TipText != null && textTipFetchEventArgs.TipText.Length > 0)
                            {
                                this.currentSheetIndex = this.HitTestHorizontalOffset;
                                this.currentColumnIndex = this.HitTestHorizontalOffset;
                                this.TipRowIndex = rowIndex;
                                this.TipColumnIndex = columnIndex;
                                // The tip goes to the right of the cell, shifted by
                                // RowSelectorImageDisabled and 10 pixels down. In right-to-left
                                // layout TipWidth moves it to the left, and the point is then
                                // converted to screen coordinates.
                                Point loc = new Point(row + width + this.RowSelectorImageDisabled + offsets[0], top + 10 + offsets[1]);
                                if (!IsLeftToRight())
                                {
                                    loc = new Point(row - textTipFetchEventArgs.TipWidth - this.RowSelectorImageDisabled + offsets[0], top + 10 + offsets[1]);
                                }
                                loc = this.spreadControl.PointToScreen(loc);
                                this.ShowTip(loc, true, textTipFetchEventArgs.TipText, false, textTipFetchEventArgs.TipWidth, true, true);
                                this.IsTipShowing = true;
                            }
                        }
                    }
                    else
                    {
                        // Leaving the indicator hides a tip that is showing and clears
                        // IsTipShowing.
                        if (this.IsTipShowing && this.ActionButton.Visible)
                        {
                            this.HideTip();
                        }
                        this.IsTipShowing = false;
                    }
                }
                // Text tips apply only when no note tip is showing. Fixed and Floating target any
                // cell; other policies that are not Off target only the active cell and hide the
                // tip elsewhere.
                if (!this.IsTipShowing)
                {
                    if (this.TextTipPolicy != TextTipPolicy.Off)
                    {
                        // Column index and width are taken from the segment again, overriding any
                        // corner values.
                        columnIndex = columnSegment.Index;
                        width = columnSegment.Size;
                        if (this.TextTipPolicy == TextTipPolicy.Fixed || this.TextTipPolicy == TextTipPolicy.Floating)
                        {
                            this.SetTipTarget(this.HitTestHorizontalOffset, this.HitTestHorizontalOffset, rowIndex, columnIndex, e.X, e.Y, row, top, width, height);
                        }
                        else
                        {
                            if (rowIndex == sheetView.ActiveRowIndex && columnIndex == sheetView.ActiveColumnIndex)
                            {
                                this.SetTipTarget(this.HitTestHorizontalOffset, this.HitTestHorizontalOffset, rowIndex, columnIndex, e.X, e.Y, row, top, width, height);
                            }
                            else
                            {
                                if (this.ActionButton.Visible)
                                {
                                    this.HideTip();
                                }
                            }
                        }
                    }
                }
                // A custom default cursor overrides any resize cursor chosen above for hits on a
                // cell.
                if (this.defaultCursor != null)
                {
                    this.spreadControl.Cursor = this.defaultCursor;
                }
            }
            // An active cell note is hidden on every move, and the views listed in SpreadViews are
            // repainted.
            if (this.activeCellNote != null)
            {
                this.activeCellNote.Visible = false;
                this.activeCellNote = null;
                if (sheetView != null && sheetView.SpreadViews.Count > 1)
                {
                    // The loop stops at Count - 1, so the last view in the list is not invalidated
                    // here.
                    for (int i = 0; i < sheetView.SpreadViews.Count - 1; i++)
                    {
                        ((SpreadView)sheetView.SpreadViews[i]).spreadControl.Invalidate();
                    }
                }
            }
        }
    }
}
