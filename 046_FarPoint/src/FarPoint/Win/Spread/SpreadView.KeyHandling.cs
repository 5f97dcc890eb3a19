/*
 * Handles keyboard input for the spread view: it moves the active cell or selection lead by row
 * and column steps, and it routes key-down, key-press and key-up events to actions. Each key
 * handler first hands the event to the root workbook's active spread view when that is a different
 * view. It then gives drawing objects, windowless objects and the input state a chance before
 * looking up the keystroke in the input map and running the matching action from the action map.
 * An action that is an UndoAction runs as a clone through the UndoManager when undo is allowed.
 * HandleKeyDown sets IsSuppressingKeys and clears lastKeyChar so that HandleKeyPress can swallow
 * characters from a key that was already handled; HandleKeyUp resets both. MoveActiveCellCore and
 * ExecuteCommandCore stop cell editing and filter bar editing before they select a cell, and they
 * can pass focus to the next control when no move is possible.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.UndoRedo;
namespace FarPoint.Win.Spread
{
	public partial class SpreadView
	{
		/// <summary>
		/// Calls the core routine with autoAdvance and checkSelectable both true, so the target is
		/// checked with CanSelectCell.
		/// </summary>
		private void MoveActiveCell(int rowDelta, int columnDelta, bool extendSelection, bool advanceFocus, bool forward)
		{
			MoveActiveCellCore(rowDelta, columnDelta, extendSelection, advanceFocus, forward, true, true);
		}
		/// <summary>
		/// Works out the target cell, selects it, or advances focus when no move is possible. With
		/// extendSelection the selection's lead cell moves instead of the active cell.
		/// </summary>
		private void MoveActiveCellCore(int rowDelta, int columnDelta, bool extendSelection, bool advanceFocus, bool forward, bool autoAdvance, bool checkSelectable)
		{
			SheetView sheetView = GetSheetView();

			// Because && binds tighter than ||, this returns when there is no sheet, or when
			// extending a selection while permanent edit mode is on.
			if (sheetView == null || extendSelection && EditModePermanentInternal)
				return;

			// When any row or column view index is set, all span and pinned handling below is
			// skipped.
			bool hasViewIndex = sheetView.Models.IsAnyRowViewIndexSet() || sheetView.Models.IsAnyColumnViewIndexSet();

			int rowCount = sheetView.RowCount;
			int columnCount = sheetView.ColumnCount;

			int row, column;
			int newRow, newColumn;
			// Starts true only when checkSelectable is false. Otherwise only the selectable scan
			// further down can set it.
			bool canMove = !checkSelectable;

			int[] pinnedRows = sheetView.GetPinnedIndexesAfterFrozen(true);
			int[] pinnedColumns = sheetView.GetPinnedIndexesAfterFrozen(false);
			// Pinned indexes are ignored whenever a view index is set.
			bool hasPinnedRows = !hasViewIndex && pinnedRows.Length != 0;
			bool hasPinnedColumns = !hasViewIndex && pinnedColumns.Length != 0;
			FarPoint.Win.Spread.Model.CellRange span = null;

			if (extendSelection)
			{
				row = sheetView.SelectionModel.LeadRow;
				column = sheetView.SelectionModel.LeadColumn;
			}
			else
			{
				row = sheetView.ActiveRowIndex;
				column = sheetView.ActiveColumnIndex;
			}

			if (hasPinnedRows || hasPinnedColumns)
			{
				// The pinned layout fills in newRow, newColumn and canMove itself, so the clamping
				// and span logic below does not run.
				ResolveSpanBounds(sheetView, row, column, rowDelta, columnDelta, out newRow, out newColumn, out canMove, checkSelectable, pinnedRows, pinnedColumns);
			}
			else
			{
				// Clamps the step into the grid. The lower bound is 0 when visible rows exist and
				// -1 otherwise. Example: row 0, rowDelta -1 gives Max(0, Min(-1, rowCount - 1)) =
				// 0. Row 9, rowDelta +1 with rowCount 10 gives Min(10, 9) = 9.
				newRow = Math.Max(sheetView.IsRowVisibleAvailable ? 0 : -1, Math.Min(row + rowDelta, rowCount - 1));
				newColumn = Math.Max(sheetView.IsColumnVisibleAvailable ? 0 : -1, Math.Min(column + columnDelta, columnCount - 1));
				if (!hasViewIndex)
				{
					if (extendSelection)
					{
                        // Builds the band of the selection to scan for spans. Along the axis of
                        // movement the band narrows to the lead row or column, and across it the
                        // band runs from anchor to lead. Example: anchor (2,1), lead (5,3),
                        // rowDelta +1 gives rows 5..5 and columns 1..3.
                        int startRow = rowDelta == 0 ? Math.Min(sheetView.SelectionModel.AnchorRow, sheetView.SelectionModel.LeadRow) : row;
                        int endRow = rowDelta == 0 ? Math.Max(sheetView.SelectionModel.AnchorRow, sheetView.SelectionModel.LeadRow) : row;
                        int startColumn = columnDelta == 0 ? Math.Min(sheetView.SelectionModel.AnchorColumn, sheetView.SelectionModel.LeadColumn) : column;
                        int endColumn = columnDelta == 0 ? Math.Max(sheetView.SelectionModel.AnchorColumn, sheetView.SelectionModel.LeadColumn) : column;
                        var startingEnumerator = sheetView.SpanModel.GetEnumerator(startRow, startColumn, endRow - startRow + 1, endColumn - startColumn + 1);
                        while (startingEnumerator.MoveNext())
                        {
                            FarPoint.Win.Spread.Model.CellRange range = (FarPoint.Win.Spread.Model.CellRange)startingEnumerator.Current;
                            // For each span in the band, moving up puts the target at least one
                            // row above the span's top, and moving down puts it at least one row
                            // past the span's bottom. Example: a span at Row 4 with RowCount 3,
                            // and newRow 6, gives Max(6, Min(7, rowCount - 1)) = 7.
                            if (rowDelta < 0)
                            {
                                newRow = Math.Max(0, Math.Min(range.Row - 1, newRow));
                            }
                            else if (rowDelta > 0)
                            {
                                newRow = Math.Max(newRow, Math.Min(range.Row + range.RowCount, rowCount - 1));
                            }
                            if (columnDelta < 0)
                            {
                                newColumn = Math.Max(0, Math.Min(range.Column - 1, newColumn));
                            }
                            else if (columnDelta > 0)
                            {
                                newColumn = Math.Max(newColumn, Math.Min(range.Column + range.ColumnCount, columnCount - 1));
                            }
                        }
					}
					else
					{
						// Without extension, only the span holding the active cell matters. The
						// lookup is skipped when either index is negative.
						if (row >= 0 && column >= 0)
						span = sheetView.SpanModel.Find(row, column);
						if (span != null)
						{
							if (rowDelta < 0)
							{
								// Example: a span at Row 3 with RowCount 2 and rowDelta +1 from
								// row 3 gives newRow = Max(4, Min(5, rowCount - 1)) = 5, the first
								// row below the span.
								newRow = Math.Max(0, Math.Min(span.Row - 1, newRow));
							}
							else if (rowDelta > 0)
							{
								newRow = Math.Max(newRow, Math.Min(span.Row + span.RowCount, rowCount - 1));
							}
							if (columnDelta < 0)
							{
								newColumn = Math.Max(0, Math.Min(span.Column - 1, newColumn));
							}
							else if (columnDelta > 0)
							{
								newColumn = Math.Max(newColumn, Math.Min(span.Column + span.ColumnCount, columnCount - 1));
							}
						}
						
					}
				}
				
				// First searches onward in the direction of travel, then searches back the other
				// way, so the target settles on a selectable cell and may end up behind the start.
				// Example: rowCount 10, newRow 8, rows 8 and 9 not selectable: the forward loop
				// stops at 9, then the backward loop walks 8, 7 and on until one passes. When both
				// deltas are 0, canMove stays false.
				if (checkSelectable)
				{
					if (rowDelta < 0)
					{
						canMove = CanSelectCell(sheetView, newRow, newColumn, true, false, false);
						while (newRow > 0 && !canMove)
						{
							newRow--;
							canMove = CanSelectCell(sheetView, newRow, newColumn, true, false, false);
						}
						while (newRow < rowCount - 1 && !canMove)
						{
							newRow++;
							canMove = CanSelectCell(sheetView, newRow, newColumn, true, false, false);
						}
					}
					else if (rowDelta > 0)
					{
						canMove = CanSelectCell(sheetView, newRow, newColumn, true, false, false);
						while (newRow < rowCount - 1 && !canMove)
						{
							newRow++;
							canMove = CanSelectCell(sheetView, newRow, newColumn, true, false, false);
						}
						while (newRow > 0 && !canMove)
						{
							newRow--;
							canMove = CanSelectCell(sheetView, newRow, newColumn, true, false, false);
						}
					}
					// The column pass runs after the row pass and overwrites canMove whenever
					// columnDelta is non-zero.
					if (columnDelta < 0)
					{
						canMove = CanSelectCell(sheetView, newRow, newColumn, false, true, false);
						while (newColumn > 0 && !canMove)
						{
							newColumn--;
							canMove = CanSelectCell(sheetView, newRow, newColumn, false, true, false);
						}
						while (newColumn < columnCount - 1 && !canMove)
						{
							newColumn++;
							canMove = CanSelectCell(sheetView, newRow, newColumn, false, true, false);
						}
					}
					else if (columnDelta > 0)
					{
						canMove = CanSelectCell(sheetView, newRow, newColumn, false, true, false);
						while (newColumn < columnCount - 1 && !canMove)
						{
							newColumn++;
							canMove = CanSelectCell(sheetView, newRow, newColumn, false, true, false);
						}
						while (newColumn > 0 && !canMove)
						{
							newColumn--;
							canMove = CanSelectCell(sheetView, newRow, newColumn, false, true, false);
						}
					}
				}
			}

			// Snaps the target to the top-left cell of any span containing it, so the active cell
			// always lands on the span's anchor.
			if (canMove && !hasViewIndex)
			{
				if (newRow >= 0 && newColumn >= 0)
					span = sheetView.SpanModel.Find(newRow, newColumn);
				if (span != null)
				{
					newRow = span.Row;
					newColumn = span.Column;
				}
			}

			// A target equal to the start cancels the move. Example: pressing down on the last row
			// clamps to the same row, canMove becomes false, and focus may advance instead.
			canMove &= (row != newRow) || (column != newColumn);
            // Editing has to end before the selection changes. If the editor refuses, the method
            // returns without moving or advancing focus.
            if (!StopCellEditing())
            {
                return;
            }
            // In row mode with permanent edit, a target beyond the restricted range blocks the
            // move.
            if (canMove && IsRowMode() && EditModePermanentInternal && IsBeyondRestrictedRange(sheetView, newRow, newColumn))
			{
				canMove = false;
			}
			// Filter bar editing has to end as well; if it does not, the method returns.
			if (!StopFilterBarEditing())
			{
				return;
			}
			if (canMove)
			{
				if (!Owner.ContainsFocus)
					Owner.Focus();

                // Pane indexes are captured before and after selecting. When a pane index goes
                // from 0 to -1, the pane-0 viewport is reset to its first row or column.
                int rowPaneBefore = GetActiveRowPaneIndex();
                int columnPaneBefore = GetActiveColumnPaneIndex();

                // If visible rows or columns are unavailable, the selection is cleared instead.
                // The last argument to SelectCellCore is false only in MultiSelect mode.
                if (!sheetView.IsColumnVisibleAvailable || !sheetView.IsRowVisibleAvailable)
                    sheetView.ClearSelection();
                else
                    SelectCellCore(newRow, newColumn, extendSelection, sheetView.OperationModeInternal != OperationMode.MultiSelect);

                int rowPaneAfter = GetActiveRowPaneIndex();
                int columnPaneAfter = GetActiveColumnPaneIndex();

                if (rowPaneBefore == 0 && rowPaneAfter == -1)
                {
                    SetViewportTopRow(0, 0, false);
                }
                if (columnPaneBefore == 0 && columnPaneAfter == -1)
                {
                    SetViewportLeftColumn(0, 0, false);
                }
                // A row change disposes the scroll bars of every view returned by GetParentViewAt
                // for each child index.
                if (row != newRow)
                {
                    for (int index = 0; index < childViews.Count; index++)
                    {
                        SpreadView view = GetParentViewAt(index);
                        if (view != null)
                            view.DisposeScrollBars();
                    }

                }
            }
            else if (advanceFocus && !this.spreadControl.RaiseAdvance(this, forward, autoAdvance) && this.spreadControl != null && this.spreadControl.Parent != null)
            {
                Form form = this.spreadControl.FindForm();
                if (form != null)
                {
                    form.SelectNextControl(this.spreadControl, forward, true, false, true);
                }
            }
        }
		/// <summary>
		/// Passes autoAdvance as the inverse of autoAdvanceFlag and forceAdvance as false.
		/// </summary>
		private GrapeCity.Spreadsheet.Commands.CommandResult ExecuteCommand(int rowDelta, int columnDelta, bool advanceFocus, bool forward, bool useCommand = false, GrapeCity.Spreadsheet.Commands.Command command = null, bool skipLocked = false)
		{
			return ExecuteCommandCore(rowDelta, columnDelta, advanceFocus, forward, !autoAdvanceFlag, false, useCommand, command, skipLocked);
		}

		/// <summary>
		/// Moves to the next selectable cell in wrap-around order, or runs a worksheet command to
		/// pick the cell. It returns Failed whenever nothing was selected; otherwise it returns
		/// Succeed or the command's result.
		/// </summary>
		private GrapeCity.Spreadsheet.Commands.CommandResult ExecuteCommandCore(int rowDelta, int columnDelta,
			bool advanceFocus, bool forward, bool autoAdvance, bool forceAdvance, bool useCommand = false, GrapeCity.Spreadsheet.Commands.Command command = null, bool skipLocked = false)
		{
			// Every path that leaves this false ends in Failed at the bottom.
			bool moved = false;
			GrapeCity.Spreadsheet.Commands.CommandResult result = GrapeCity.Spreadsheet.Commands.CommandResult.Succeed;
			SheetView sheetView = GetSheetView();
            if (sheetView != null)
            {
                bool hasViewIndex = sheetView.Models.IsAnyRowViewIndexSet() || sheetView.Models.IsAnyColumnViewIndexSet();
                int rowCount = sheetView.RowCount;
                int columnCount = sheetView.ColumnCount;
                int activeRow = sheetView.ActiveRowIndex;
                int activeColumn = sheetView.ActiveColumnIndex;
                int row = activeRow;
                int column = activeColumn;
                // With zero rows or columns, nothing is attempted and the result is Failed.
                if (rowCount != 0 && columnCount != 0)
                {
                    // Pinned layouts pass the viewport layout's bands to ResolveSpanBounds, which
                    // also sets moved.
                    if (IsPinnedRowAvailable() || IsPinnedColumnAvailable())
                    {
                        GridLayout2 layout = GetViewportLayout(true);
                        int[] columnBands = layout.ColumnBands;
                        int[] rowBands = layout.RowBands;
                        ResolveSpanBounds(sheetView, activeRow, activeColumn, rowDelta, columnDelta, out row, out column, out moved, true, columnBands, rowBands);
                    }
                    else
                    {
                        if (useCommand)
                        {
                            SpreadWorksheet2 worksheet = sheetView.Worksheet;
                            // Given operator precedence, this fails when there is no worksheet, or
                            // when the Protect legacy flag is clear and SelectLockedCells is not
                            // unlocked.
                            if (worksheet == null || (worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0
                                && !IsSheetUnlockedFor(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectLockedCells))
                            {
                                return GrapeCity.Spreadsheet.Commands.CommandResult.Failed;
                            }
                            // An explicit command runs BeforeExecute and then Execute on the
                            // workbook. CanChangeActiveCell may adjust the result by ref or veto
                            // the change. The result's active cell is used only if CanSelectCell
                            // accepts it.
                            if (command != null)
                            {
                                command.BeforeExecute();
                                result = command.Execute((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook);
                                if (!command.CanChangeActiveCell(ref result))
                                {
                                    return GrapeCity.Spreadsheet.Commands.CommandResult.Failed;
                                }
                                row = result.ActiveCell.Row;
                                column = result.ActiveCell.Column;
                                moved = CanSelectCell(sheetView, row, column, true, true, true);
                            }
                            else
                            {
                                // Without a command, UIHelper supplies the next position. The
                                // sheet direction follows forward, and skipLocked counts only when
                                // the Protect legacy flag is clear. An empty or negative reference
                                // leaves moved false.
                                GrapeCity.CalcEngine.CellReference next = GrapeCity.Spreadsheet.UI.UIHelper.GetNextActiveCellPosition(worksheet,
                                    forward, out command, forward ? GrapeCity.Spreadsheet.Direction.NextSheet : GrapeCity.Spreadsheet.Direction.PreviousSheet, skipLocked && (worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0);
                                if (!next.IsEmpty() && next.Row >= 0 && next.Column >= 0)
                                {
                                    row = next.Row;
                                    column = next.Column;
                                    moved = CanSelectCell(sheetView, row, column, true, true, true);
                                }
                            }
                        }
                        else
                        {
                            // Starts from the edge of a span so the first step leaves it: a
                            // backward step starts at the span's top-left, a forward step at its
                            // bottom-right. Example: a span over rows 2-3 and columns 1-2, active
                            // (2,1), columnDelta +1 starts at (3,2), so the first candidate is
                            // (3,3).
                            if (!hasViewIndex)
                            {
                                FarPoint.Win.Spread.Model.CellRange span = sheetView.SpanModel.Find(activeRow, activeColumn);
                                if (span != null)
                                {
                                    if (rowDelta < 0 || columnDelta < 0)
                                    {
                                        row = span.Row;
                                        column = span.Column;
                                    }
                                    else if (rowDelta > 0 || columnDelta > 0)
                                    {
                                        row = span.Row + span.RowCount - 1;
                                        column = span.Column + span.ColumnCount - 1;
                                    }
                                }
                            }
                            // Clamps the start into the grid before walking.
                            row = Math.Max(0, Math.Min(row, rowCount - 1));
                            column = Math.Max(0, Math.Min(column, columnCount - 1));
                            // Walks up the column. At row 0 it wraps to the bottom row of the
                            // previous column and stops at (0,0). Example: rowCount 5 at (0,2)
                            // steps to (4,1).
                            if (rowDelta < 0)
                            {
                                while (!moved && (0 < row || 0 < column))
                                {
                                    if (0 < row)
                                    {
                                        row--;
                                    }
                                    else
                                    {
                                        column--;
                                        row = Math.Max(0, rowCount - 1);
                                    }
                                    moved = CanSelectCell(sheetView, row, column, true, true, true);
                                }
                            }
                            else if (rowDelta > 0)
                            {
                                // Walks down the column. At the last row it wraps to row 0 of the
                                // next column and stops at the last cell. Example: rowCount 5 at
                                // (4,1) steps to (0,2).
                                while (!moved && (row < rowCount - 1 || column < columnCount - 1))
                                {
                                    if (row < rowCount - 1)
                                    {
                                        row++;
                                    }
                                    else
                                    {
                                        column++;
                                        row = 0;
                                    }
                                    moved = CanSelectCell(sheetView, row, column, true, true, true);
                                }
                            }
                            else if (columnDelta < 0)
                            {
                                // Walks left. At column 0 it wraps to the last column of the
                                // previous row. Example: columnCount 4 at (3,0) steps to (2,3).
                                while (!moved && (0 < row || 0 < column))
                                {
                                    if (0 < column)
                                    {
                                        column--;
                                    }
                                    else
                                    {
                                        row--;
                                        column = Math.Max(0, columnCount - 1);
                                    }
                                    moved = CanSelectCell(sheetView, row, column, true, true, true);
                                }
                            }
                            else if (columnDelta > 0)
                            {
                                // Walks right. At the last column it wraps to column 0 of the next
                                // row. Example: columnCount 4 at (2,3) steps to (3,0). With both
                                // deltas 0, no loop runs and the result is Failed.
                                while (!moved && (row < rowCount - 1 || column < columnCount - 1))
                                {
                                    if (column < columnCount - 1)
                                    {
                                        column++;
                                    }
                                    else
                                    {
                                        row++;
                                        column = 0;
                                    }
                                    moved = CanSelectCell(sheetView, row, column, true, true, true);
                                }
                            }
                        }
                        // Ends cell editing before anything is selected; if the editor refuses,
                        // the result is Failed.
                        if (!StopCellEditing())
                        {
                            return GrapeCity.Spreadsheet.Commands.CommandResult.Failed;
                        }
                    }
                    if (moved && IsRowMode() && EditModePermanentInternal && IsBeyondRestrictedRange(sheetView, row, column))
                    {
                        moved = false;
                    }
                    // A failed filter bar stop counts as no move. Because of the else-if chain,
                    // focus is then not advanced either.
                    if (!StopFilterBarEditing())
                    {
                        moved = false;
                    }
                    else if (moved)
                    {
                        if (!Owner.ContainsFocus)
                            Owner.Focus();

                        // Snaps to the anchor of any span at the target, as MoveActiveCellCore
                        // does.
                        if (!hasViewIndex)
                        {
                            FarPoint.Win.Spread.Model.CellRange span;
                            if (row >= 0 && column >= 0)
                            {
                                span = sheetView.SpanModel.Find(row, column);
                            }
                            else
                            {
                                span = null;
                            }
                            if (span != null)
                            {
                                row = span.Row;
                                column = span.Column;
                            }
                        }
                        SelectCellCore(row, column, false, sheetView.OperationModeInternal != OperationMode.MultiSelect);
                        // A change of row disposes the parent views' scroll bars, as in
                        // MoveActiveCellCore.
                        if (activeRow != row)
                        {
                            for (int index = 0; index < childViews.Count; index++)
                            {
                                SpreadView view = GetParentViewAt(index);
                                if (view != null)
                                    view.DisposeScrollBars();
                            }

                        }
                    }
                    else if (advanceFocus)
                    {
                        // forceAdvance skips RaiseAdvance and goes straight to the form. Here
                        // SelectNextControl also searches nested controls.
                        if (forceAdvance || !this.spreadControl.RaiseAdvance(this, forward, autoAdvance))
                        {
                            if (this.spreadControl != null && this.spreadControl.Parent != null)
                            {
                                Form form = this.spreadControl.FindForm();
                                if (form != null)
                                {
                                    form.SelectNextControl(this.spreadControl, forward, true, true, true);
                                }
                            }
                        }
                    }
                }

            }
            if (!moved)
            {
                return GrapeCity.Spreadsheet.Commands.CommandResult.Failed;
            }
            return result;
		}
		/// <summary>
		/// Gets whether a mouse, drag or selection operation is in progress.
		/// </summary>
		/// <returns>Whether such an operation is in progress.</returns>
		private bool IsBusy()
		{
			// Any single flag marks the view as busy, and the key handlers then skip their normal
			// action processing.
			return isDraggingViewport || isDragging || isResizingRow || IsResizing || isMouseRangeSelecting || this.SkipFooterInvalidation || columnSelecting || cellSelecting || isDragDropActive || isCellEditLocked || isClipboardBusy || columnGroupBar || columnIndicatorActive || IsChartDragging || IsChartUpdating || IsModelessFormShowing || buttonPressed || IsMouseTracking;
		}
		/// <summary>
		/// A cut action is told which sheet view it started on before it runs; other actions pass
		/// through unchanged.
		/// </summary>
		private void ApplyClipboardCutAction(Action action, SheetView sheetView)
		{
			if (action is ClipboardCutUndoAction)
			{
				ClipboardCutUndoAction cutAction = (ClipboardCutUndoAction)action;
				cutAction.SetInitialSheetView(sheetView);
			}

		}

		/// <summary>
		/// Acts only on the ProcessKey code that Windows Forms reports while an IME is composing. A
		/// bound action causes an immediate return; otherwise a visible input state gets the key as
		/// an escape.
		/// </summary>
		internal void HandlePreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			if (spreadControl == null)
				return;
			SheetView sheetView;
			if (!IsWorking)
			{
				// Forwarding to the workbook's active view happens only when IsWorking is false.
				SpreadView container = GetRootWorkbook().activeSpreadView;
				if (container != null && container != this)
				{
					container.HandlePreviewKeyDown(e);
					return;
				}
			}
			sheetView = GetSheetView();
			if (sheetView == null)
				return;
			if (!IsBusy() && spreadControl.ActiveWindowlessObject == null && spreadControl.ActiveChildControl == null
                && !sheetView.ControlContainer.DesignMode
				&& e.KeyCode == System.Windows.Forms.Keys.ProcessKey)
			{
				object action;
				action = GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(e.KeyCode, e.Modifiers));
				if (action != null)
				{
					Action action2 = GetActionMap().Get(action);
					if (action2 != null)
					{
						return;
					}
				}
				if (InputState.IsVisible)
				{
					InputState.HandleEscapeKey(new KeyEventArgs(e.KeyData));
					return;
				}
			}
		}

		/// <summary>
		/// Key handling, in order: annotation interaction, selected drawing objects, windowless or
		/// design-mode objects, the input state, input map bindings, and finally starting an edit
		/// on an editor's reserved keys.
		/// </summary>
		internal void HandleKeyDown(KeyEventArgs e)
		{
			if (spreadControl == null)
				return;

			SheetView sheetView = GetSheetView();
			// Each key-down resets the suppression state, so a character left over from an earlier
			// key cannot affect this one.
			lastKeyChar = '\0';
			IsSuppressingKeys = false;

			// Forwarding happens before the null-sheet check, so another active view handles the
			// key even when this view has no sheet.
			SpreadView container = GetRootWorkbook().activeSpreadView;
			if (container != null && container != this)
			{
				container.HandleKeyDown(e);
				return;
			}

			if (sheetView == null)
				return;

			if (spreadControl.Features.EnhancedShapeEngine && spreadControl.AnnotationHandler.CurrentInteraction != ShapeInteraction.None && spreadControl.AnnotationHandler.HandleKeyDown(e.KeyData))
			{
				e.Handled = true;
				return;
			}

			if (!IsBusy())
			{
				// With drawing objects selected, a single object may consume the key in
				// PreProcessKey. Otherwise a mapped shape command runs through the undo manager.
				// Both returns leave e.Handled unset.
				if (spreadControl.Features.EnhancedShapeEngine && sheetView != null)
				{
					int count;
					GrapeCity.Spreadsheet.Worksheet sheet;
					sheet = sheetView.Worksheet;
					count = sheet.Drawing.SelectedDrawingObjectCount;
					if (count > 0)
					{
						if (count == 1 && spreadControl.AnnotationHandler.PreProcessKey(e))
						{
							return;
						}
						CommandAction command;
						command = spreadControl.AnnotationHandler.GetShapeCommand(e.KeyCode | e.Modifiers);

						if (command != null)
						{
							spreadControl.UndoManager.PerformUndoAction(command);
							return;
						}
					}
				}

				// keyboard input to Shape/Chart/Floatpicture
				bool useWindowless;
				// A windowless object gets the key first. If it leaves the key unhandled, the
				// shape-focus input map is used; the same map also serves child controls in design
				// mode.
				useWindowless = spreadControl.ActiveWindowlessObject != null;
                if (useWindowless || (spreadControl.ActiveChildControl != null && sheetView.ControlContainer.DesignMode))
				{
					if (useWindowless)
					{
						ForwardChartKeyDown(spreadControl.ActiveWindowlessObject, e);
						if (e.Handled)
							return;
					}
					object action;
					action = this.GetInputMapWhenShapeHasFocus().Get(new Keystroke(e.KeyCode, e.Modifiers));
					if (action != null)
					{
						Action action2;
						action2 = this.GetActionMap().Get(action);
						if (action2 != null)
						{
							ApplyClipboardCutAction(action2, sheetView);

							// Undo actions run as a clone so that the instance stored in the
							// action map is not the one executed.
							if (AllowUndoInternal && action2 is UndoAction)
								UndoManager.PerformUndoAction(((UndoAction)action2).Clone());
							else
								action2.PerformAction(this);
							// action2 is non-null here, so this is always true and the KeyPress
							// that follows is swallowed.
							IsSuppressingKeys = action2 != null;
							e.Handled = true;
							return;
						}
					}
				}
				if (InputState.IsVisible && InputState.HandleEscapeKey(e))
				{
					e.Handled = true;
					return;
				}

				// process key binding on spread
				object actionkey = GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(e.KeyCode, e.Modifiers));
				if (actionkey != null)
				{
                    // While drawing objects are selected, only Undo and Redo bindings reach the
                    // worksheet.
                    if (!sheetView.Worksheet.Drawing.ContainsSelectedDrawingObjects
                     // Undo and redo are still executed by the worksheet even if a shape is selected.
                     || actionkey.Equals(SpreadActions.Undo)
                        || actionkey.Equals(SpreadActions.Redo))
                    {
                        Action action2;
                        action2 = GetActionMap().Get(actionkey);
                        if (action2 != null)
                        {
                            IsSuppressingKeys = true;
                            // When no editor is open, starting an edit on a non-editable combo box
                            // with DropDownWhenStartEditing opens its drop-down instead.
                            if (editorControl == null)
                            {
                                if (action2 is EditStartAction)
                                {
                                    CellType.ICellType ct = sheetView.GetCellType(sheetView.ActiveRowIndex,
                                        sheetView.ActiveColumnIndex);
                                    if (ct is CellType.ComboBoxCellType)
                                    {
                                        CellType.ComboBoxCellType combo = (CellType.ComboBoxCellType)ct;
                                        if (!combo.Editable && combo.DropDownWhenStartEditing)
                                            action2 = new DropDownOpenAction();
                                    }
                                }

                            }
                            // With a formula editor and an open editor control, the edit-start key
                            // becomes an EditKeyAction. A pending editing sheet index is first
                            // restored as the active sheet and then reset to -1.
                            if (formulaEditor != null && action2 is EditStartAction && editorControl != null)
                            {
                                if (EditingSheetViewIndex != -1)
                                {
                                    ActiveSheetIndex = EditingSheetViewIndex;
                                    EditingSheetViewIndex = -1;
                                }
                                action2 = new EditKeyAction(Layout.Layout0);
                            }

                            // The cloned UndoAction is force-enabled before it runs.
                            var item = action2 as UndoAction;
                            if (item != null)
                            {
                                item = item.Clone();
                                item.Enabled = true;
                                action2 = item;
                            }
                            if (AllowUndoInternal && item != null)
                                UndoManager.PerformUndoAction(item);
                            else
                            {
                                // The non-undo path calls BeginDragFill before performing the
                                // action.
                                BeginDragFill(false, true);
                                action2.PerformAction(this);
                            }
                            e.Handled = true;
                            IsSuppressingKeys = true;
                        }
                    }
				}
				// For unhandled keys, a reserved editor key starts editing and sets
				// isEditingStartedByKey so HandleKeyPress does not start it again. ProcessKey sets
				// isTypingIntoCell, and any other key clears it.
				if (!e.Handled)
				{
					//start editing when typing a reserved key
					IEditor editor;
					editor = sheetView.GetEditor(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
					if (editor != null && editor.IsReservedKey(e))
					{
						isEditingStartedByKey = true;
						StartCellEditing(e, CanEditFormulaAtActiveCell());
						e.Handled = true;
					}
					else if (editor != null && e.KeyCode == System.Windows.Forms.Keys.ProcessKey)
					{
						isTypingIntoCell = true;
					}
					else
						isTypingIntoCell = false;

					// Buffered characters are discarded on every unhandled key-down.
					this.pendingKeyChars.Clear();
				}
			}
			else if (isDragDropActive)
			{
				// This is a bitwise test of the key code against ControlKey. The cursor shows No
				// when the drop end lies past restricted non-empty rows or columns, or when the
				// move conflicts with spans.
				if ((e.KeyCode & System.Windows.Forms.Keys.ControlKey) == System.Windows.Forms.Keys.ControlKey)
				{
					if (sheetView.RestrictColumnsInternal && dragEndColumn > sheetView.NonEmptyColumnCount
						|| (sheetView.RestrictRowsInternal && this.dragEndRow > sheetView.NonEmptyRowCount)
						|| (sheetView.HasMoveSpanConflict(dragSourceRow, dragSourceColumn, this.dragEndRow, dragEndColumn, dragLimitRow, activeFocusIndex, ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control))))
					{
						spreadControl.Cursor = System.Windows.Forms.Cursors.No;
					}
					else
					{
                        spreadControl.Cursor = this.dragOverrideCursor != null ? this.dragOverrideCursor : SpreadView.dragCursorProvider.Cursor;
					}
				}
				if ((e.KeyCode & System.Windows.Forms.Keys.ShiftKey) == System.Windows.Forms.Keys.ShiftKey)
				{
					// A Shift key-down turns on copy mode and redraws the drag feedback.
					isCopyKeyDown = true;
					this.DrawDragFeedback(dragRowPane, dragColumnPane, this.dragEndRow, dragEndColumn,
					  dragOffsetRow, columnScale);
				}
			}
			else
			{
				// process key binding on spread when filter mode
				object action;

				// When busy and not dragging, a bound key is only marked handled and its action
				// does not run.
				action = this.GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(e.KeyCode, e.Modifiers));

                if (action != null)
                {
                    Action action2;
                    action2 = this.GetActionMap().Get(action);
                    if (action2 != null)
                    {
                        e.Handled = true;
                    }
                }

            }
        }

		/// <summary>
		/// Suppression ends when a character differs from the previous one. Example: KeyDown
		/// handles a key, so lastKeyChar is 0; the first press of 'a' stays suppressed and records
		/// 'a'; a repeated 'a' is swallowed; a 'b' ends suppression.
		/// </summary>
		internal void HandleKeyPress(KeyPressEventArgs e)
		{
			if (IsSuppressingKeys && lastKeyChar != 0 && lastKeyChar != e.KeyChar)
				IsSuppressingKeys = false;

			lastKeyChar = e.KeyChar;

			// Typing '=' clears the context-menu key flag.
			if (this.spreadControl.contextMenuKeyPressed && e.KeyChar == '=')
			{
				this.spreadControl.contextMenuKeyPressed = false;
			}

			if (IsSuppressingKeys)
			{
				e.Handled = true;
			}
			else
			{
                // Forwarding to another view happens only when the character is not being
                // suppressed.
                SpreadView container = GetRootWorkbook().activeSpreadView;
                if (container != null && container != this)
                {
                    container.HandleKeyPress(e);
                    return;
                }
                
                SheetView sheetView = GetSheetView();

				if (sheetView == null)
					return;

				if (!IsBusy())
				{
					//when performing drawingobject action
					var workbookBase = sheetView.Worksheet;
					int shapeCount = workbookBase.Drawing.SelectedDrawingObjectCount;
					// Any selected drawing object consumes the character. For composites with
					// exactly one selected child, the handler descends to that child.
					if (shapeCount > 0)
					{
						GrapeCity.Spreadsheet.Drawing.Shape shape = workbookBase.Drawing.SelectedDrawingObjects[0];
						
						while (shape is GrapeCity.Spreadsheet.Drawing.ICompositeShape comp
							&& comp.ContainsSelectedChild()
							&& comp.GetSelectedChilds().Length == 1)
						{
							shape = (GrapeCity.Spreadsheet.Drawing.Shape)comp.GetSelectedChilds()[0];
						}

						if (shapeCount == 1 /*single drawing object is highlighted */)
						{
							// Text editing is used when no shape edit is active and either there
							// is no formula box or the shape has no formula. Otherwise a printable
							// character starts a formula edit on an unprotected sheet.
							if (workbookBase.Drawing.ShapeEditingData == null
								&& (FormulaTextBox == null || string.IsNullOrEmpty(((GrapeCity.Spreadsheet.Drawing.IShape)shape).Formula)))
							{
								// Text editing starts unless the character is a control character
								// with no pending update, or the sheet is locked and the shape's
								// text is locked.
								if (!((!spreadControl.AnnotationHandler.IsPendingUpdate && char.IsControl(e.KeyChar))
									|| (!IsSheetUnlockedFor(workbookBase, GrapeCity.Spreadsheet.WorksheetLocks.All)
									&& shape.LockedText)))
								{
									spreadControl.AnnotationHandler.BeginTextEdit(this, GetActiveRowPaneIndexForSheet(sheetView), GetActiveColumnPaneIndexForSheet(sheetView), workbookBase, shape, e.KeyChar);
								}
							}
							else if (!char.IsControl(e.KeyChar)
								&& shape.IsSupportedFormula()
								// don't allow editing when sheetview is protected
								&& !sheetView.Protect)
							{
								spreadControl.AnnotationHandler.BeginFormulaEdit(this
								, workbookBase, shape, e.KeyChar.ToString());
							}
							
						}
						e.Handled = true;
						return;
					}

					InputMap inputMap = this.GetInputMap(InputMapMode.WhenFocused);
                    if (inputMap != null)
                    {
                        // When FindAction reports the control flag, the action passes through
                        // spreadControl.FilterAction and may be replaced.
                        object action = inputMap.FindAction(new Keystroke(e.KeyChar), out bool control);
                        if (control)
                            action = spreadControl.FilterAction(action);
                        if (action != null)
                        {
                            Action action2 = this.GetActionMap().Get(action);
                            if (action2 != null)
                            {
                                if (AllowUndoInternal && action2 is UndoAction)
                                    UndoManager.PerformUndoAction(((UndoAction)action2).Clone());
                                else
                                    action2.PerformAction(this);
                                e.Handled = true;
                            }
                        }
                    }
                    // only allow char
                    if (!e.Handled
						&& e.KeyChar >= ' '
						&& !isEditingStartedByKey)
					{
						// In the ProcessKey typing path, editing starts if needed. A button editor
						// gets the key forwarded; otherwise the character is buffered in
						// pendingKeyChars.
						if (isTypingIntoCell)
						{
							if (editorControl == null) //not in editing
							{
								StartCellEditing(e, CanEditFormulaAtActiveCell());
							}
							if (editorControl is FpButton)
							{
								ForwardKeyPress(editorControl, e);
							}
							else
							{
								pendingKeyChars.Add(e.KeyChar);
							}
						}
						else
						{
							Message msg = new Message();

							// The last argument is true when F2 has no binding in the input map.
							StartCellEditingCore(e, CanEditFormulaAtActiveCell(), ref msg, null, false,
								inputMap.Get(new Keystroke(System.Windows.Forms.Keys.F2, System.Windows.Forms.Keys.None)) == null);
						}
					}
					// The key-down flag lasts for a single key press.
					this.isEditingStartedByKey = false;
				}
				else
				{
					// When busy, a bound character is only marked handled and its action does not
					// run.
					object action = this.GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(e.KeyChar));
					if (action != null)
					{
						Action action2 = this.GetActionMap().Get(action);
						if (action2 != null)
						{
							e.Handled = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Key release handling: editOwner and the annotation handler can consume the release
		/// first. Modifier releases refresh the UI manager when no mouse button is held. Bound
		/// key-up actions then run.
		/// </summary>
		internal void HandleKeyUp(KeyEventArgs e)
		{
			if (this.spreadControl == null)
				return;
			SheetView sheetView;
			sheetView = this.GetSheetView();
			if (sheetView == null)
			{
				return;
			}
			if (editOwner != null && editOwner.HandleKey(this, e))
			{
				return;
			}
			if (this.spreadControl.AnnotationHandler.HandleKeyUp(e))
			{
				return;
			}
			System.Windows.Forms.Keys keyData = e.KeyData;
			// Runs for any release carrying Shift, Control or Alt, or a bare Control or Shift key.
			// This happens before forwarding to another view.
			if ((keyData & (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt)) != 0
				|| keyData == System.Windows.Forms.Keys.ControlKey || keyData == System.Windows.Forms.Keys.ShiftKey)
			{
				if (System.Windows.Forms.Control.MouseButtons == MouseButtons.None)
				{
					SpreadWinUIManager uiManager = (SpreadWinUIManager)((GrapeCity.Spreadsheet.WorkbookBase)this.spreadControl.Workbook).WorkbookSet.UIManager;
					if (uiManager != null)
					{
						uiManager.RefreshSpreadView(this.spreadControl);
					}
				}
			}
			lastKeyChar = '\0';
			IsSuppressingKeys = false;
			SpreadView container = GetRootWorkbook().activeSpreadView;
			if (container != null && container != this)
			{
				container.HandleKeyUp(e);
				return;
			}
			// In permanent edit mode, every key-up restarts editing at the active cell.
			if (EditModePermanentInternal)
			{
				StartCellEditing(e, CanEditFormulaAtActiveCell());
			}
			if (!IsBusy())
			{
				if (this.spreadControl.ActiveWindowlessObject != null)
				{
					ForwardChartKeyUp(this.spreadControl.ActiveWindowlessObject, e);
					e.Handled = true;
					return;
				}
				// The third Keystroke argument selects the key-up binding, not the key-down
				// binding.
				object action = this.GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(e.KeyCode, e.Modifiers, true));
				if (action != null)
				{
					Action action2 = this.GetActionMap().Get(action);
					if (action2 != null)
					{
						if (AllowUndoInternal && action2 is UndoAction)
							UndoManager.PerformUndoAction(((UndoAction)action2).Clone());
						else
							action2.PerformAction(this);
						e.Handled = true;
					}
				}
			}
			else if (isDragDropActive)
			{
				if ((e.KeyCode & System.Windows.Forms.Keys.ControlKey) == System.Windows.Forms.Keys.ControlKey)
				{
					if (sheetView.RestrictColumnsInternal && dragEndColumn > sheetView.NonEmptyColumnCount
						        || (sheetView.RestrictRowsInternal && this.dragEndRow > sheetView.NonEmptyRowCount)
						        || (sheetView.HasMoveSpanConflict(dragSourceRow, dragSourceColumn, this.dragEndRow, dragEndColumn,
							        dragLimitRow, activeFocusIndex, ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control))))
					{
						spreadControl.Cursor = System.Windows.Forms.Cursors.No;
					}
					else
					{
                        spreadControl.Cursor = this.dragOverrideCursor != null ? this.dragOverrideCursor : SpreadView.dragCursorProvider.Cursor;
					}
				}
				if ((e.KeyCode & System.Windows.Forms.Keys.ShiftKey) == System.Windows.Forms.Keys.ShiftKey)
				{
					// On Shift release, copy mode stays on only when lastFocusIndex2 is -1.
					if (this.lastFocusIndex2 != -1)
						isCopyKeyDown = false;
					else
						isCopyKeyDown = true;
					this.DrawDragFeedback(dragRowPane, dragColumnPane, this.dragEndRow, dragEndColumn, dragOffsetRow, columnScale);
				}
			}
			else
			{
				// process key binding on spread when filter mode
				object action;

				action = this.GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(e.KeyCode, e.Modifiers, true));

                if (action != null)
                {
                    Action action2;
                    action2 = this.GetActionMap().Get(action);
                    if (action2 != null)
                    {
                        e.Handled = true;
                    }
                }
            }
			// While mouse tracking, a Control release updates the tab cursor and replays the last
			// mouse move. The drag-fill cursor is updated after every key-up.
			if (IsMouseTracking && (e.KeyCode & System.Windows.Forms.Keys.ControlKey) == System.Windows.Forms.Keys.ControlKey)
			{
				UpdateTabCursor(false);
				ReplayMouseMove();
			}
			UpdateDragFillCursor();
		}

		/// <summary>
		/// Returns false without a sheet, and true when enhanced-engine drawing objects are
		/// selected. Otherwise it returns true for any bound key or printable code. Example: an
		/// unbound '\b' (8) gives false, and 'A' (65) gives true.
		/// </summary>
		internal bool CanAcceptKeyPress(char key)
		{
			SheetView sheetView = this.GetSheetView();
			if (sheetView == null)
			{
				return false;
			}

			GrapeCity.Spreadsheet.Worksheet wb = sheetView.Worksheet;
            if ((this.spreadControl.Features.EnhancedShapeEngine) && (wb.Drawing.SelectedDrawingObjectCount > 0))
                return true;

            object action;
            action = GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke(key));
			 return ((action != null
                    && this.GetActionMap().Get(action) != null)
                    || key >= 32);

		}
        
	}
}
