/*
 * Keyboard handling for a spread view. It moves the active cell by row and column offsets while
 * honouring spans, pinned rows and columns, and editability. It also runs command-driven moves
 * that wrap across rows or columns, and routes KeyDown, KeyPress and KeyUp to shapes, charts,
 * input-map actions, the undo manager or cell editors. Each key handler first hands the event to
 * the root workbook's active view when that view is another instance. The handlers share state:
 * accessKey, IsInputSuspended, isKeyConsumed, isEditorKeyPending and the selectedRanges character
 * buffer. KeyDown sets that state, KeyPress reads it or adds to the buffer, and KeyUp flushes the
 * buffer into the editor.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Windows.Forms;

using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Moves the active cell, or the selection's lead cell when extend is true, by the given
        /// offsets, clamped to the sheet. The target steps past spans and, with skipUneditable,
        /// past cells that IsCellEditableAt rejects. When no move results and advanceFocus is true,
        /// focus may pass to the next control on the form. It does nothing without a sheet, or when
        /// extending while EffectiveAllowEditOverflow is on.
        /// </summary>
        private void MoveActiveCell(int rowOffset, int columnOffset, bool extend, bool advanceFocus, bool forward, bool notify, bool skipUneditable)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null || extend && EffectiveAllowEditOverflow)
            {
                return;
            }
            // A row or column view index turns off all span handling and pinned-axis handling
            // below.
            bool viewIndexSet = sheet.Models.IsAnyRowViewIndexSet() || sheet.Models.IsAnyColumnViewIndexSet();
            int rowCount = sheet.RowCount;
            int columnCount = sheet.ColumnCount;
            int row, column, newRow, newColumn;
            // Without skipUneditable, any in-range target counts as movable. With it, the
            // editability scan below decides.
            bool canMove = !skipUneditable;
            int[] pinnedRows = sheet.GetPinnedAxisIndexes(true);
            int[] pinnedColumns = sheet.GetPinnedAxisIndexes(false);
            // Pinned rows or columns are honoured only when no view index is set.
            bool hasPinnedRows = !viewIndexSet && pinnedRows.Length != 0;
            bool hasPinnedColumns = !viewIndexSet && pinnedColumns.Length != 0;
            CellRange span = null;
            if (extend)
            {
                // When extending, the lead cell moves and the anchor stays fixed, so the selection
                // grows or shrinks from its moving end.
                row = sheet.SelectionModel.LeadRow;
                column = sheet.SelectionModel.LeadColumn;
            }
            else
            {
                row = sheet.ActiveRowIndex;
                column = sheet.ActiveColumnIndex;
            }
            if (hasPinnedRows || hasPinnedColumns)
            {
                // The pinned-axis path delegates to FindNextSelectableCell, which fills in the
                // target and canMove in one call.
                FindNextSelectableCell(sheet, row, column, rowOffset, columnOffset, out newRow, out newColumn, out canMove, skipUneditable, pinnedRows, pinnedColumns);
            }
            else
            {
                // Clamps to the grid. The lower bound is -1 instead of 0 when rows are not
                // visible-available. Example: rowCount 10, row 9, rowOffset +1 gives Math.Min(10,
                // 9) = 9, so the row does not change.
                newRow = Math.Max(sheet.IsRowVisibleAvailable ? 0 : -1, Math.Min(row + rowOffset, rowCount - 1));
                newColumn = Math.Max(sheet.IsColumnVisibleAvailable ? 0 : -1, Math.Min(column + columnOffset, columnCount - 1));
                if (!viewIndexSet)
                {
                    if (extend)
                    {
                        // The strip used for span lookup covers the whole selection extent on any
                        // axis that is not moving. On a moving axis it covers only the lead row or
                        // column. Every span that meets the strip can push the target.
                        int top = rowOffset == 0 ? Math.Min(sheet.SelectionModel.AnchorRow, sheet.SelectionModel.LeadRow) : row;
                        int bottom = rowOffset == 0 ? Math.Max(sheet.SelectionModel.AnchorRow, sheet.SelectionModel.LeadRow) : row;
                        int left = columnOffset == 0 ? Math.Min(sheet.SelectionModel.AnchorColumn, sheet.SelectionModel.LeadColumn) : column;
                        int right = columnOffset == 0 ? Math.Max(sheet.SelectionModel.AnchorColumn, sheet.SelectionModel.LeadColumn) : column;
                        IEnumerator spans = sheet.SpanModel.GetEnumerator(top, left, bottom - top + 1, right - left + 1);
                        while (spans.MoveNext())
                        {
                            CellRange range = (CellRange)spans.Current;
                            if (rowOffset < 0)
                            {
                                // Moving up: the target is forced above the span's top row.
                                // Example: a span at rows 4–6 with newRow 5 gives Math.Min(3, 5) =
                                // 3.
                                newRow = Math.Max(0, Math.Min(range.Row - 1, newRow));
                            }
                            else if (0 < rowOffset)
                            {
                                // Moving down: the target is forced just below the span's last
                                // row, capped at the last row. Example: Row 4 with RowCount 3
                                // gives 7.
                                newRow = Math.Max(newRow, Math.Min(range.Row + range.RowCount, rowCount - 1));
                            }
                            if (columnOffset < 0)
                            {
                                newColumn = Math.Max(0, Math.Min(range.Column - 1, newColumn));
                            }
                            else if (0 < columnOffset)
                            {
                                newColumn = Math.Max(newColumn, Math.Min(range.Column + range.ColumnCount, columnCount - 1));
                            }
                        }
                    }
                    else
                    {
                        if (row >= 0 && column >= 0)
                        {
                            // Without extend, only the span that contains the current active cell
                            // pushes the target off itself. A negative index skips the lookup.
                            span = sheet.SpanModel.Find(row, column);
                        }
                        if (span != null)
                        {
                            if (rowOffset < 0)
                            {
                                newRow = Math.Max(0, Math.Min(span.Row - 1, newRow));
                            }
                            else if (0 < rowOffset)
                            {
                                newRow = Math.Max(newRow, Math.Min(span.Row + span.RowCount, rowCount - 1));
                            }
                            if (columnOffset < 0)
                            {
                                newColumn = Math.Max(0, Math.Min(span.Column - 1, newColumn));
                            }
                            else if (0 < columnOffset)
                            {
                                newColumn = Math.Max(newColumn, Math.Min(span.Column + span.ColumnCount, columnCount - 1));
                            }
                        }
                    }
                }
                // Each scan looks first in the direction of movement to the sheet edge, then turns
                // back the other way. Rows are scanned with the flags (true, false, false) and
                // columns with (false, true, false). When both offsets are non-zero, the column
                // scan's result replaces canMove from the row scan.
                if (skipUneditable)
                {
                    if (rowOffset < 0)
                    {
                        canMove = IsCellEditableAt(sheet, newRow, newColumn, true, false, false);
                        // Example: moving up, rows 3, 2, 1 and 0 are all rejected. This loop stops
                        // at 0, and the next loop then walks down from row 0.
                        while (!canMove && 0 < newRow)
                        {
                            newRow--;
                            canMove = IsCellEditableAt(sheet, newRow, newColumn, true, false, false);
                        }
                        while (!canMove && newRow < rowCount - 1)
                        {
                            newRow++;
                            canMove = IsCellEditableAt(sheet, newRow, newColumn, true, false, false);
                        }
                    }
                    else if (0 < rowOffset)
                    {
                        canMove = IsCellEditableAt(sheet, newRow, newColumn, true, false, false);
                        while (!canMove && newRow < rowCount - 1)
                        {
                            newRow++;
                            canMove = IsCellEditableAt(sheet, newRow, newColumn, true, false, false);
                        }
                        while (!canMove && 0 < newRow)
                        {
                            newRow--;
                            canMove = IsCellEditableAt(sheet, newRow, newColumn, true, false, false);
                        }
                    }
                    if (columnOffset < 0)
                    {
                        canMove = IsCellEditableAt(sheet, newRow, newColumn, false, true, false);
                        while (!canMove && 0 < newColumn)
                        {
                            newColumn--;
                            canMove = IsCellEditableAt(sheet, newRow, newColumn, false, true, false);
                        }
                        while (!canMove && newColumn < columnCount - 1)
                        {
                            newColumn++;
                            canMove = IsCellEditableAt(sheet, newRow, newColumn, false, true, false);
                        }
                    }
                    else if (0 < columnOffset)
                    {
                        canMove = IsCellEditableAt(sheet, newRow, newColumn, false, true, false);
                        while (!canMove && newColumn < columnCount - 1)
                        {
                            newColumn++;
                            canMove = IsCellEditableAt(sheet, newRow, newColumn, false, true, false);
                        }
                        while (!canMove && 0 < newColumn)
                        {
                            newColumn--;
                            canMove = IsCellEditableAt(sheet, newRow, newColumn, false, true, false);
                        }
                    }
                }
            }
            // A target inside a span is snapped to the span's top-left cell, so the active cell
            // always sits on a span's anchor.
            if (canMove && !viewIndexSet)
            {
                if (newRow >= 0 && newColumn >= 0)
                {
                    span = sheet.SpanModel.Find(newRow, newColumn);
                }
                if (span != null)
                {
                    newRow = span.Row;
                    newColumn = span.Column;
                }
            }
            // A target equal to the start cell is not a move. That sends control to the
            // focus-advance branch.
            canMove &= row != newRow || column != newColumn;
            // Any open cell edit must end before the move. If StopCellEditing returns false, the
            // method returns with nothing moved and no focus change.
            if (!StopCellEditing())
            {
                return;
            }
            // In row mode with edit overflow on, a target that has overflow cells blocks the move.
            if (canMove && IsRowModeActive() && EffectiveAllowEditOverflow && HasOverflowCells(sheet, newRow, newColumn))
            {
                canMove = false;
            }
            // Unlike a failed StopCellEditing, this check runs after canMove is final. It still
            // aborts everything, focus advance included.
            if (!StopFilterBarEditing())
            {
                return;
            }
            if (canMove)
            {
                if (!Owner.ContainsFocus)
                {
                    Owner.Focus();
                }
                // Pane indexes are read before and after activation. If the active row or column
                // pane goes from 0 to -1, the viewport in that pane is reset to index 0.
                int oldRowPane = GetActiveRowPane();
                int oldColumnPane = GetActiveColumnPane();
                // With no visible-available rows or columns there is no cell to activate, so the
                // selection is cleared instead.
                if (!sheet.IsColumnVisibleAvailable || !sheet.IsRowVisibleAvailable)
                {
                    sheet.ClearSelection();
                }
                else
                {
                    // The last argument is false only in MultiSelect operation mode.
                    ActivateCell(newRow, newColumn, extend, sheet.EffectiveOperationMode != OperationMode.MultiSelect);
                }
                int newRowPane = GetActiveRowPane();
                int newColumnPane = GetActiveColumnPane();
                if (oldRowPane == 0 && newRowPane == -1)
                {
                    SetViewportTopRow(0, 0, false);
                }
                if (oldColumnPane == 0 && newColumnPane == -1)
                {
                    SetViewportLeftColumn(0, 0, false);
                }
                // A row change detaches the scroll bars of every child view that exists.
                if (row != newRow)
                {
                    for (int i = 0; i < childViews.Count; i++)
                    {
                        SpreadView childView = GetChildSpreadView(i);
                        if (childView != null)
                        {
                            childView.DetachScrollBars();
                        }
                    }
                }
            }
            else if (advanceFocus && !spreadControl.RaiseAdvanceWithCancel(this, forward, notify) && spreadControl != null && spreadControl.Parent != null)
            {
                Control form = spreadControl.FindForm();
                if (form != null)
                {
                    form.SelectNextControl(spreadControl, forward, true, false, true);
                }
            }
        }

        /// <summary>
        /// Command-move entry point. It sends notify as the inverse of IsTouchEnabled and never
        /// skips the advance event.
        /// </summary>
        private CommandResult TryExecuteCommand(int rowOffset, int columnOffset, bool advanceFocus, bool forward, bool useProtection = false, Command command = null, bool allowLocked = false)
        {
            return ExecuteCommandCore(rowOffset, columnOffset, advanceFocus, forward, !IsTouchEnabled, false, useProtection, command, allowLocked);
        }

        /// <summary>
        /// Moves the active cell to the next editable cell in reading order, wrapping at row or
        /// column ends as Tab or Enter navigation does. Only the sign of an offset matters here.
        /// With protection on, the target can instead come from a command or from the workbook UI
        /// helper. Returns Failed whenever the active cell did not move, even when focus was
        /// advanced. Otherwise it returns Succeed, or the command's result.
        /// </summary>
        private CommandResult ExecuteCommandCore(int rowOffset, int columnOffset, bool advanceFocus, bool forward, bool notify, bool skipNotify, bool useProtection = false, Command command = null, bool allowLocked = false)
        {
            bool canMove = false;
            CommandResult result = CommandResult.Succeed;
            SheetView sheet = GetSheetView();
            if (sheet != null)
            {
                bool viewIndexSet = sheet.Models.IsAnyRowViewIndexSet() || sheet.Models.IsAnyColumnViewIndexSet();
                int rowCount = sheet.RowCount;
                int columnCount = sheet.ColumnCount;
                int row = sheet.ActiveRowIndex;
                int column = sheet.ActiveColumnIndex;
                int newRow = row;
                int newColumn = column;
                // On a sheet with no rows or no columns nothing runs, and canMove stays false, so
                // the result is Failed.
                if (rowCount != 0 && columnCount != 0)
                {
                    CellRange span;
                    if (IsPinnedRowAvailable() || IsPinnedColumnAvailable())
                    {
                        // Pinned rows or columns use the orders of the row header pane layout, and
                        // this path always skips uneditable cells.
                        GridLayout layout = GetRowHeaderPane(true);
                        int[] columnOrder = layout.columnOrder;
                        int[] rowOrder = layout.rowOrder;
                        FindNextSelectableCell(sheet, row, column, rowOffset, columnOffset, out newRow, out newColumn, out canMove, true, columnOrder, rowOrder);
                    }
                    else
                    {
                        if (useProtection)
                        {
                            SpreadWorksheetAdapter worksheet = sheet.Worksheet;
                            // Returns Failed at once when there is no worksheet. It also fails
                            // when the p_f Protect bit is clear and IsEditAllowed rejects the
                            // given lock value.
                            if (worksheet == null || (worksheet.SpreadBook.p_f & LegacyBehaviors.Protect) == 0 && !IsEditAllowed(worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)16384))
                            {
                                return CommandResult.Failed;
                            }
                            if (command != null)
                            {
                                // BeforeExecute runs before Execute. CanChangeActiveCell may veto
                                // the move and may rewrite result by reference. The new active
                                // cell is then read from the result.
                                command.BeforeExecute();
                                result = command.Execute((GrapeCity.Spreadsheet.Workbook)worksheet.SpreadBook);
                                if (!command.CanChangeActiveCell(ref result))
                                {
                                    return CommandResult.Failed;
                                }
                                newRow = result.ActiveCell.Row;
                                newColumn = result.ActiveCell.Column;
                                canMove = IsCellEditableAt(sheet, newRow, newColumn, true, true, true);
                            }
                            else
                            {
                                // With no command, the UI helper supplies the next cell and may
                                // hand back a command through the out parameter. An empty
                                // reference or negative indexes leave canMove false.
                                GrapeCity.Spreadsheet.CellReference next = GrapeCity.Spreadsheet.UI.UIHelper.GetNextActiveCellPosition((GrapeCity.Spreadsheet.IWorksheet)worksheet, forward, out command, forward ? (GrapeCity.Spreadsheet.Direction)4 : (GrapeCity.Spreadsheet.Direction)2, allowLocked && (worksheet.SpreadBook.p_f & LegacyBehaviors.Protect) == 0);
                                if (!next.IsEmpty() && next.Row >= 0 && next.Column >= 0)
                                {
                                    newRow = next.Row;
                                    newColumn = next.Column;
                                    canMove = IsCellEditableAt(sheet, newRow, newColumn, true, true, true);
                                }
                            }
                        }
                        else
                        {
                            if (!viewIndexSet)
                            {
                                // Inside a span, a backward move starts from the span's top-left
                                // and a forward move from its bottom-right, so the first step
                                // leaves the span. Example: a span at rows 2–4 and columns 1–2,
                                // moving forward, starts at (4, 2).
                                span = sheet.SpanModel.Find(row, column);
                                if (span != null)
                                {
                                    if (rowOffset < 0 || columnOffset < 0)
                                    {
                                        newRow = span.Row;
                                        newColumn = span.Column;
                                    }
                                    else if (rowOffset > 0 || columnOffset > 0)
                                    {
                                        newRow = span.Row + span.RowCount - 1;
                                        newColumn = span.Column + span.ColumnCount - 1;
                                    }
                                }
                            }
                            newRow = Math.Max(0, Math.Min(newRow, rowCount - 1));
                            newColumn = Math.Max(0, Math.Min(newColumn, columnCount - 1));
                            if (rowOffset < 0)
                            {
                                // canMove starts false, so the loop takes at least one step.
                                // Moving up a column and wrapping to the bottom of the previous
                                // column: with rowCount 5, (0, 3) becomes (4, 2). The loop ends at
                                // (0, 0) if no editable cell is found.
                                while (!canMove && (0 < newRow || 0 < newColumn))
                                {
                                    if (0 < newRow)
                                    {
                                        newRow--;
                                    }
                                    else
                                    {
                                        newColumn--;
                                        newRow = Math.Max(0, rowCount - 1);
                                    }
                                    canMove = IsCellEditableAt(sheet, newRow, newColumn, true, true, true);
                                }
                            }
                            else if (rowOffset > 0)
                            {
                                // Down the column, wrapping to row 0 of the next column. The scan
                                // ends at the bottom-right cell.
                                while (!canMove && (newRow < rowCount - 1 || newColumn < columnCount - 1))
                                {
                                    if (newRow < rowCount - 1)
                                    {
                                        newRow++;
                                    }
                                    else
                                    {
                                        newColumn++;
                                        newRow = 0;
                                    }
                                    canMove = IsCellEditableAt(sheet, newRow, newColumn, true, true, true);
                                }
                            }
                            else if (columnOffset < 0)
                            {
                                // Left along the row, wrapping to the last column of the row
                                // above.
                                while (!canMove && (0 < newRow || 0 < newColumn))
                                {
                                    if (0 < newColumn)
                                    {
                                        newColumn--;
                                    }
                                    else
                                    {
                                        newRow--;
                                        newColumn = Math.Max(0, columnCount - 1);
                                    }
                                    canMove = IsCellEditableAt(sheet, newRow, newColumn, true, true, true);
                                }
                            }
                            else if (columnOffset > 0)
                            {
                                // Right along the row, wrapping to column 0 of the next row.
                                // Example: columnCount 4, (2, 3) becomes (3, 0).
                                while (!canMove && (newRow < rowCount - 1 || newColumn < columnCount - 1))
                                {
                                    if (newColumn < columnCount - 1)
                                    {
                                        newColumn++;
                                    }
                                    else
                                    {
                                        newRow++;
                                        newColumn = 0;
                                    }
                                    canMove = IsCellEditableAt(sheet, newRow, newColumn, true, true, true);
                                }
                            }
                        }
                        // Editing is stopped only after a target is found. A refusal makes the
                        // whole call Failed.
                        if (!StopCellEditing())
                        {
                            return CommandResult.Failed;
                        }
                    }
                    if (canMove && IsRowModeActive() && EffectiveAllowEditOverflow && HasOverflowCells(sheet, newRow, newColumn))
                    {
                        canMove = false;
                    }
                    // A failed StopFilterBarEditing cancels the move, and because of the else-if
                    // chain it also skips the focus advance.
                    if (!StopFilterBarEditing())
                    {
                        canMove = false;
                    }
                    else if (canMove)
                    {
                        if (!Owner.ContainsFocus)
                        {
                            Owner.Focus();
                        }
                        // A span target is snapped to its top-left cell, as MoveActiveCell does.
                        if (!viewIndexSet)
                        {
                            if (newRow >= 0 && newColumn >= 0)
                            {
                                span = sheet.SpanModel.Find(newRow, newColumn);
                            }
                            else
                            {
                                span = null;
                            }
                            if (span != null)
                            {
                                newRow = span.Row;
                                newColumn = span.Column;
                            }
                        }
                        // Command moves never extend the selection. The last argument is false
                        // only in MultiSelect mode.
                        ActivateCell(newRow, newColumn, false, sheet.EffectiveOperationMode != OperationMode.MultiSelect);
                        if (row != newRow)
                        {
                            for (int i = 0; i < childViews.Count; i++)
                            {
                                SpreadView childView = GetChildSpreadView(i);
                                if (childView != null)
                                {
                                    childView.DetachScrollBars();
                                }
                            }
                        }
                    }
                    else if (advanceFocus)
                    {
                        // With skipNotify the advance event is not raised. Otherwise focus moves
                        // only when RaiseAdvanceWithCancel returns false. Here SelectNextControl
                        // is called with nested true, unlike in MoveActiveCell.
                        if (skipNotify || !spreadControl.RaiseAdvanceWithCancel(this, forward, notify))
                        {
                            if (spreadControl != null && spreadControl.Parent != null)
                            {
                                Control form = spreadControl.FindForm();
                                if (form != null)
                                {
                                    form.SelectNextControl(spreadControl, forward, true, true, true);
                                }
                            }
                        }
                    }
                }
            }
            if (!canMove)
            {
                return CommandResult.Failed;
            }
            return result;
        }

        /// <summary>
        /// True while any drag, resize, edit, filter, clipboard, layout or modeless interaction is
        /// in progress. The key handlers then skip action dispatch, and either handle drag-drop
        /// modifier keys or only mark mapped keys as handled.
        /// </summary>
        private bool IsInputBusy()
        {
            return isEditingCell || isDragging || isFiltering || isResizing || isRowSelecting2 || isClipboardBusy || isColumnSelecting || IsLayoutSuspended || isDragDropping || IsDragFilling || isTableResizing || IsNoteVisible || IsDragFilling2 || IsCellDragging || IsCornerDragging || IsModelessFormShowing || isButtonActive || IsDirtyLayout;
        }

        /// <summary>
        /// Passes the sheet to the action when it is a clipboard cut action.
        /// </summary>
        /// <param name="action">The action to check.</param>
        /// <param name="sheet">The SheetView the action works on.</param>
        private void NotifyClipboardCut(Action action, SheetView sheet)
        {
            if (action is FarPoint.Win.Spread.UndoRedo.ClipboardCutUndoAction)
            {
                FarPoint.Win.Spread.UndoRedo.ClipboardCutUndoAction cutAction = (FarPoint.Win.Spread.UndoRedo.ClipboardCutUndoAction)action;
                cutAction.SetSheetView(sheet);
            }
        }

		/// <summary>
		/// Handles a key down in priority order. First comes the shape editor, then selected
		/// drawing objects, then windowless objects or design-mode child controls, then the note
		/// renderer, then the focused input map. Finally the active cell's editor is asked about
		/// reserved keys. A handled action suspends input so the KeyPress that follows is
		/// swallowed.
		/// </summary>
		internal void ProcessKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
            if (spreadControl == null)
			{
				return;
			}
			SheetView sheet = GetSheetView();
			// Every key down resets the access character and the suspension that ProcessKeyPress
			// reads.
			this.accessKey = '\0';
			IsInputSuspended = false;
            // Keys go to the root workbook's active view whenever that view is a different
            // instance.
            SpreadView rootView = GetRootWorkbook().activeSpreadView;
			if (rootView != null && rootView != this)
			{
				rootView.ProcessKeyDown(e);
				return;
			}
			else
			{
				if (sheet == null)
				{
					return;
				}
				// While the enhanced shape renderer is in an edit mode, it gets the key first.
				if (spreadControl.Features.EnhancedShapeEngine && (int)spreadControl._shapeRenderer.editMode != 0 && spreadControl._shapeRenderer.HandleKeyCommand(e.KeyData))
				{
					e.Handled = true;
					return;
				}
				if (!IsInputBusy())
				{
					if (spreadControl.Features.EnhancedShapeEngine && sheet != null)
					{
                        int objectCount = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.SelectedDrawingObjectCount;
						if (objectCount > 0)
						{
                            // With exactly one selected drawing object, a preview-key handler may
                            // take the key. Otherwise a keyboard command built from the key code
                            // and modifiers is run through the undo manager.
                            if (objectCount == 1 && spreadControl._shapeRenderer.TryHandlePreviewKey(e)) return;
                            var action = spreadControl._shapeRenderer.CreateKeyboardCommand(e.KeyCode | e.Modifiers);
                            if (action != null)
                            {
                                spreadControl.UndoManager.PerformUndoAction(action);
                                return;
                            }
						}
					}
					bool isInWindowlessMode = spreadControl.ActiveWindowlessObject != null;
                    if (isInWindowlessMode || (spreadControl.ActiveChildControl != null && sheet.ControlContainer.DesignMode))
					{
						if (isInWindowlessMode)
						{
							// A chart or other windowless object that marks the key as handled
							// ends processing. Otherwise the shape-focus input map is tried.
							ForwardChartKeyDown(spreadControl.ActiveWindowlessObject, e);
							if (e.Handled)
							{
								return;
							}
						}

						object actionTag = GetInputMapWhenShapeHasFocus().Get(new Keystroke(e.KeyCode, e.Modifiers));
						if (actionTag != null)
						{
							Action action = GetActionMap().Get(actionTag);
							if (action != null)
							{
								NotifyClipboardCut(action, sheet);
								// Undo actions are cloned, so the undo manager receives a copy and
								// not the instance held by the action map.
								if (UndoEnabled && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
								{
									UndoManager.PerformUndoAction((FarPoint.Win.Spread.UndoRedo.UndoAction)((FarPoint.Win.Spread.UndoRedo.UndoAction)action).Clone());
								}
								else
								{
									action.PerformAction(this);
								}
								// Suspends input so the character event for this same key is
								// dropped in ProcessKeyPress.
								IsInputSuspended = action != null;
								e.Handled = true;
								return;
							}
						}
					}
					// When the note renderer's p_c is set and its m_p accepts the key, the key is
					// consumed here.
					if (ActiveNoteRenderer.p_c && ActiveNoteRenderer.m_p(e))
					{
						e.Handled = true;
						return;
					}
					// While drawing objects are selected, only Undo and Redo go through the
					// focused input map.
					object actionKey = GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(e.KeyCode, e.Modifiers));
					if (actionKey != null)
					{
						// check if there are any selected drawing objects
						if (!((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects || actionKey.Equals(SpreadActions.Undo) || actionKey.Equals(SpreadActions.Redo))
						{
							Action action = GetActionMap().Get(actionKey);
							if (action != null)
							{
								IsInputSuspended = true;

								// With no editor open, a forwarded key on a non-editable combo box
								// set to drop down on edit start opens the sub-editor instead.
								if (editorControl == null && action is MessageForwardAction)
								{
									var cellType = sheet.GetCellType(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
									if (cellType is ComboBoxCellType)
									{
										var comboCellType = cellType as ComboBoxCellType;
										if (!comboCellType.Editable && comboCellType.DropDownWhenStartEditing)
										{
											action = new ShowSubEditorAction();
										}
									}
								}
								// While an editor and the formula text box are open, a forwarded
								// key first returns to the sheet that started the edit. The key
								// then becomes a multi-cell edit.
								if (formulaTextBox != null && action is MessageForwardAction && editorControl != null)
								{
                                    if (EditingSheetViewIndex != -1)
									{
                                        ActiveSheetIndex = EditingSheetViewIndex;
                                        EditingSheetViewIndex = -1;
									}
									action = new EditMultipleCellsAction(ResultKind.None);
								}

								// Undo actions are cloned and enabled before use. The undo manager
								// is used only when UndoEnabled is on, otherwise the action runs
								// directly after BeginDragFill(false, true).
								UndoAction undoAction = action as UndoAction;
								if (undoAction != null)
								{
									undoAction = (UndoAction)undoAction.Clone();
									undoAction.Enabled = true;
									action = undoAction;
								}
                                if (UndoEnabled && undoAction != null)
								{
									UndoManager.PerformUndoAction(undoAction);
								}
								else
								{
									BeginDragFill(false, true);
									action.PerformAction(this);
								}
								e.Handled = true;
								IsInputSuspended = true;
							}
						}
					}

					if (!e.Handled)
					{
						// Reserved editor keys start editing right away. isKeyConsumed then stops
						// ProcessKeyPress from starting a second edit for the same key.
						// Keys.ProcessKey sets isEditorKeyPending so that later characters are
						// buffered.
						IEditor editor = sheet.GetEditor(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
						if (editor != null && editor.IsReservedKey(e))
						{
							isKeyConsumed = true;
							StartCellEditing(e, IsFormulaEditing3());
							e.Handled = true;
						}
						else if (editor != null && e.KeyCode == Keys.ProcessKey)
						{
							isEditorKeyPending = true;
						}
						else
						{
							isEditorKeyPending = false;
						}

						// Each unhandled key down empties the character buffer that
						// ProcessKeyPress fills and ProcessKeyUp flushes.
						selectedRanges.Clear();
					}
				}
				else if (isDragDropping)
				{
					// During drag-drop, Ctrl shows the No cursor when the copy target is out of
					// the allowed data extent or would conflict with spans. Otherwise it shows the
					// custom drag cursor, or the default one.
					if ((e.KeyCode & Keys.ControlKey) == Keys.ControlKey)
					{
                        if (sheet.IsColumnDataRestricted && dragEndColumn > sheet.NonEmptyColumnCount || (sheet.RuntimeAllowFlag && dragEndRow > sheet.NonEmptyRowCount || sheet.HasSpanConflictOnCopy(anchorRow3, anchorColumn3, dragEndRow, dragEndColumn, SelectionStartRow, SelectionStartColumn, (Control.ModifierKeys & Keys.Control) == Keys.Control)))
                        {
                            spreadControl.Cursor = Cursors.No;
                        }
                        else
                        {
                            spreadControl.Cursor = (customDragCursor != null) ? customDragCursor : DefaultDragCursor.Cursor;
                        }
					}

                    if ((e.KeyCode & Keys.ShiftKey) == Keys.ShiftKey)
                    {
                        // Shift during drag-drop sets isResizing2 and repaints the drag area.
                        // ProcessKeyUp sets the flag again on release.
                        isResizing2 = true;
                        InvalidateDragArea(dragDroppingRowPane, cachedRowOffset, dragEndRow, dragEndColumn, dragRowSpan, lastRowIndex);
                    }
                    
					return;
				}
				else
				{
					// While busy, a mapped key is only marked handled, without running its action,
					// so it does not reach other handlers.
					object mappedKey = GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(e.KeyCode, e.Modifiers));
					if (mappedKey != null)
					{
						Action mappedAction = GetActionMap().Get(mappedKey);
						if (mappedAction != null)
						{
							e.Handled = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Processes a character typed by the user.
		/// </summary>
		/// <param name="e">
		/// A KeyPressEventArgs that contains the event data.
		/// </param>
		internal void ProcessKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			// A character that differs from the one recorded since the last key down lifts the
			// suspension. A repeat of the same character keeps it.
			if (IsInputSuspended && this.accessKey != '\0' && this.accessKey != e.KeyChar)
			{
				IsInputSuspended = false;
			}
			this.accessKey = e.KeyChar;
			// Typing '=' clears the control's deferred-focus flag.
			if (spreadControl.isDeferredFocus && e.KeyChar == '=')
			{
				spreadControl.isDeferredFocus = false;
			}
			if (IsInputSuspended)
			{
				e.Handled = true;
				return;
			}
			// Suspension is checked before forwarding, so a suspended key is never sent to the
			// root view.
			SpreadView rootView = GetRootWorkbook().activeSpreadView;
			if (rootView != null && rootView != this)
			{
				rootView.ProcessKeyPress(e);
				return;
			}
			else
			{
				SheetView sheet = GetSheetView();
                if (sheet == null)
					return;

                if (!IsInputBusy())
                {
                    SpreadWorksheetAdapter ws = sheet.Worksheet;
                    // With any drawing object selected, the key goes only to shapes. The first
                    // selected object is followed down through composite shapes while each has
                    // exactly one selected child. Example: a group holding one selected subgroup,
                    // which holds one selected shape, resolves to that shape.
                    int selectedCount = ((GrapeCity.Spreadsheet.Worksheet)ws).Drawing.SelectedDrawingObjectCount;
                    // check if there is selected drawing object
                    if (selectedCount > 0)
                    {
                        GrapeCity.Spreadsheet.Drawing.Shape drawing = ((GrapeCity.Spreadsheet.Worksheet)ws).Drawing.SelectedDrawingObjects[0];
                        while (true)
                        {
                            var compositeShape = drawing as GrapeCity.Spreadsheet.Drawing.ICompositeShape;
                            if (compositeShape == null || !compositeShape.ContainsSelectedChild() || compositeShape.GetSelectedChilds().Length != 1) break;
                            drawing = compositeShape.GetSelectedChilds()[0];
                        }
                        
                        // Only a single selection starts text or formula editing. Any selection
                        // still consumes the character.
                        if (selectedCount == 1) 
						{
                            if (((GrapeCity.Spreadsheet.Worksheet)ws).Drawing.ShapeEditingData == null && (FormulaTextBox == null || string.IsNullOrEmpty(((GrapeCity.Spreadsheet.Drawing.IShape)drawing).Formula)))
                            {
                                // start editing the shape text unless the key is a control key or the text is locked
                                if (!((!spreadControl._shapeRenderer.IsDirty && Char.IsControl(e.KeyChar)) || (!IsEditAllowed(ws, (GrapeCity.Spreadsheet.WorksheetLocks)1) && ((GrapeCity.Spreadsheet.Drawing.DrawingObject)drawing).LockedText)))
                                {
                                    spreadControl._shapeRenderer.BeginTextEdit(this, GetActiveRowPaneForSheet(sheet), GetActiveColumnPaneForSheet(sheet), ws, drawing, e.KeyChar);
                                }
                            }
                            else if (!Char.IsControl(e.KeyChar) && drawing.IsSupportedFormula() && !sheet.Protect)
                            {
                                spreadControl._shapeRenderer.BeginFormulaEdit(this, ws, drawing, e.KeyChar.ToString());
                            }
                        }
                        e.Handled = true;
                        return;
                    }
                    InputMap inputMapWhenFocused = GetInputMap(InputMapMode.WhenFocused);
					if (inputMapWhenFocused != null)
					{
						bool modifierNeeded;
						// When FindAction reports that a modifier is needed, the action key is
						// passed through m_oc.
						object actionKey = inputMapWhenFocused.FindAction(new Keystroke(e.KeyChar), out modifierNeeded);
						if (modifierNeeded)
						{
							actionKey = spreadControl.m_oc(actionKey);
						}
						if (actionKey != null)
						{
							Action action = GetActionMap().Get(actionKey);
							if (action != null)
							{
                                if (UndoEnabled && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
								{
									UndoManager.PerformUndoAction((FarPoint.Win.Spread.UndoRedo.UndoAction)((FarPoint.Win.Spread.UndoRedo.UndoAction)action).Clone());
								}
								else
								{
									action.PerformAction(this);
								}
								e.Handled = true;
							}
						}
					}
					// Printable characters (code 32 and above) that KeyDown did not consume start
					// cell editing. The last argument to BeginCellEdit is true when F2 has no
					// mapping.
					if (!e.Handled && e.KeyChar >= (Char)32 && !isKeyConsumed)
					{
						// After a ProcessKey down, characters are buffered for ProcessKeyUp to
						// replay. An editor is started first if none exists. FpButton editors
						// receive the character at once.
						if (isEditorKeyPending)
						{
							if (editorControl == null)
							{
								StartCellEditing(e, IsFormulaEditing3());
							}

							if (editorControl is FpButton)
							{
								SendKeyPressMessage(editorControl, e); // if the editor is FpButton, send the key press directly
							}
							else
							{
								selectedRanges.Add(e.KeyChar);
							}
						}
						else
						{
							Message message = new Message();
							BeginCellEdit(e, IsFormulaEditing3(), ref message, null, false, inputMapWhenFocused.Get(new Keystroke( Keys.F2, Keys.None)) == null);
						}
					}

					// isKeyConsumed covers only one key press, so it is reset on every path
					// through the idle branch.
					isKeyConsumed = false;
					return;
				}
				// While busy, a mapped character is only marked handled.
				object mappedKey = GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(e.KeyChar));
				if (mappedKey != null)
				{
					Action mappedAction = GetActionMap().Get(mappedKey);
					if (mappedAction != null)
					{
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Handles a key up. The owner's interceptor goes first, then the shape renderer. Modifier
		/// releases trigger a view refresh, and key-up mappings (Keystroke with a third argument of
		/// true) are dispatched. Buffered editor characters are replayed at the end.
		/// </summary>
		internal void ProcessKeyUp(System.Windows.Forms.KeyEventArgs e)
		{
            if (spreadControl == null)
			{
				return;
			}
			SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
			if (_owner != null)
			{
				if (_owner.InterceptKey(this, e))
				{
					return;
				}
			}
			if (spreadControl._shapeRenderer.HandleKeyUp(e))
			{
                return;
			}
			Keys keyData = e.KeyData;
            // A modifier in the key data, or a bare Ctrl or Shift key, refreshes the view through
            // the UI manager, but only when no mouse button is down.
            if ((keyData & (Keys.Shift | Keys.Control | Keys.Alt)) != 0 || keyData == Keys.ControlKey || keyData == Keys.ShiftKey)
			{
                if (Control.MouseButtons == MouseButtons.None)
                {
                    var uiManager = (SpreadWinUIManager)((GrapeCity.Spreadsheet.WorkbookBase)spreadControl.Workbook).WorkbookSet.UIManager;
                    if (uiManager != null)
                        uiManager.RefreshSpreadView(spreadControl);
                }

			}

			// Resets the same state as ProcessKeyDown, before forwarding to the root view.
			this.accessKey = '\0';
            IsInputSuspended = false;
            SpreadView rootView = GetRootWorkbook().activeSpreadView;
            if (rootView != null && rootView != this)
			{                
				rootView.ProcessKeyUp(e);
				return;
			}

            if (EffectiveAllowEditOverflow)
			{
				// With edit overflow in effect, every key up that reaches this point starts cell
				// editing.
				StartCellEditing(e, IsFormulaEditing3());
			}
			if (!IsInputBusy())
			{
                if (spreadControl.ActiveWindowlessObject != null)
                {
                    // A windowless object takes every key up while input is idle.
                    ForwardChartKeyUp(spreadControl.ActiveWindowlessObject, e);
                    e.Handled = true;
                    return;
                }

				// The true argument looks up key-up bindings, which are separate from the key-down
				// bindings used in ProcessKeyDown.
				object actionKey = GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(e.KeyCode, e.Modifiers, true));
				if (actionKey != null)
				{
					Action action = GetActionMap().Get(actionKey);
					if (action != null)
					{
                        if (UndoEnabled && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
						{
							UndoManager.PerformUndoAction((FarPoint.Win.Spread.UndoRedo.UndoAction)((FarPoint.Win.Spread.UndoRedo.UndoAction)action).Clone());
						}
						else
						{
							action.PerformAction(this);
						}
                        e.Handled = true;
                    }
				}

			}
			else if (isDragDropping)
			{
				// Mirrors the Ctrl cursor update from ProcessKeyDown, so releasing Ctrl
				// re-evaluates the copy cursor.
				if ((e.KeyCode & Keys.ControlKey) == Keys.ControlKey)
				{
                    if (sheet.IsColumnDataRestricted && dragEndColumn > sheet.NonEmptyColumnCount || (sheet.RuntimeAllowFlag && dragEndRow > sheet.NonEmptyRowCount || sheet.HasSpanConflictOnCopy(anchorRow3, anchorColumn3, dragEndRow, dragEndColumn, SelectionStartRow, SelectionStartColumn, (Control.ModifierKeys & Keys.Control) == Keys.Control)))
                    {
                        spreadControl.Cursor = Cursors.No;
                    }
                    else
                    {
                        spreadControl.Cursor = (customDragCursor != null) ? customDragCursor : DefaultDragCursor.Cursor;
                    }
				}

				if ((e.KeyCode & Keys.ShiftKey) == Keys.ShiftKey)
                {
                    // On Shift release, isResizing2 is cleared only when pendingFocusIndex is set.
                    // Otherwise it stays true, and the drag area is repainted in both cases.
                    if (pendingFocusIndex != -1)
                        isResizing2 = false;
                    else
                        isResizing2 = true;

                    InvalidateDragArea(dragDroppingRowPane, cachedRowOffset, dragEndRow, dragEndColumn, dragRowSpan, lastRowIndex);
				}
			}
			else
			{
				object mappedKey = GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(e.KeyCode, e.Modifiers, true));
				if (mappedKey != null)
				{
					Action mappedAction = GetActionMap().Get(mappedKey);
					if (mappedAction != null)
					{
						e.Handled = true;
					}
				}
			}

            // With a dirty layout, a Ctrl key up updates the sheet tab cursor and replays the last
            // mouse move.
            if (IsDirtyLayout && (e.KeyCode & Keys.ControlKey) == Keys.ControlKey)
			{
				UpdateSheetTabCursor(false);
				ResendMouseMove();
			}

            // Replays the buffered characters into the editor as key presses, then empties the
            // buffer. On runtime major version 2 or later, count / 2 items are removed from index
            // count / 2 first. Example: 4 characters keep indexes 0 and 1, and 5 keep indexes 0, 1
            // and 4.
            if (editorControl != null && selectedRanges.Count > 0)
            {
                editorControl.Focus();
                if (System.Environment.Version.Major >= 2)
                {
                    int count = selectedRanges.Count;
                    selectedRanges.RemoveRange(count / 2, count / 2);
                }
                
                foreach (char ch in selectedRanges)
                {
                    KeyPressEventArgs keyPressArgs = new KeyPressEventArgs(ch);
                    SendKeyPressMessage(editorControl, keyPressArgs);
                }
                selectedRanges.Clear();
            }

            m_and();
		}

		/// <summary>
		/// Validates that the character typed by the user is a valid input for given cell.
		/// </summary>
		/// <param name="keyChar">The character typed.</param>
		/// <returns>
		/// True if the character is a valid input character for the given cell; False otherwise.
		/// </returns>
		internal bool CanHandleKeyChar(char keyChar)
		{
			SheetView sheet = GetSheetView();
            if (sheet == null)
                return false;

            GrapeCity.Spreadsheet.Worksheet ws = sheet.Worksheet;
            // With the enhanced shape engine, any selected drawing object accepts every character,
            // matching the ProcessKeyPress path that gives keys to shapes.
            if (spreadControl.Features.EnhancedShapeEngine)
            {
                if (ws.Drawing.SelectedDrawingObjectCount > 0) return true;
            }
			object actionKey = GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(keyChar));
			// && binds tighter than ||, so a character passes when it maps to an existing action
			// or is at least a space. Control characters pass only when mapped.
			return actionKey != null && GetActionMap().Get(actionKey) != null || keyChar >= 0x20;
		}
    }
}
