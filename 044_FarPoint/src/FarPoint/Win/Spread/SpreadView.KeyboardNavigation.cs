/*
 * Handles keyboard navigation for the spreadsheet view: moving the active cell, extending or
 * moving the selection, paging through the viewport, jumping to sheet edges or the last non-empty
 * cell, switching sheets, and scrolling the viewport without moving the active cell. Most handlers
 * turn the active cell or the selection's lead cell into a row and column offset and pass it to
 * ScrollToCell, ScrollToCellWithOptions or MoveActiveRowSkippingHidden. The Try variants use the
 * selection lead and, except the three two-axis ones, act only while the sheet reports
 * IsCalculationSuspended. Every viewport-only scroll goes through ScrollViewportTo, which ends
 * cell editing and clamps the target. Row-based navigation goes from MoveActiveRowSkippingHidden
 * to SetActiveRowSelection, which raises the leave, selection-changing, selection-changed and
 * enter-cell events in that order.
 */
using System;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView
	{
		/// <summary>
		/// Fixed-offset wrappers around ScrollToCellWithOptions; in this group and the row-start,
		/// row-end and first-row or last-row handlers, the last flag is true for the forward moves
		/// and false for the backward ones.
		/// </summary>
		private void MoveDown()
		{
			ScrollToCellWithOptions(1, 0, false, true, true);
		}

		private void MoveUp()
		{
			ScrollToCellWithOptions(0, -1, false, true, false);
		}

		private void MoveRight2()
		{
			ScrollToCellWithOptions(0, 1, false, true, true);
		}

		/// <summary>
		/// The column step flips sign when the layout is not left-to-right; TabNext differs from
		/// this method only in passing true as the fifth flag.
		/// </summary>
		private void TabPrevious()
		{
			if (IsLeftToRight())
			{
				MoveActiveCell(0, -1, false, true, false, true, true);
			}
			else
			{
				MoveActiveCell(0, 1, false, true, false, true, true);
			}
		}

		private void TabNext()
		{
			if (IsLeftToRight())
			{
				MoveActiveCell(0, 1, false, true, true, true, true);
			}
			else
			{
				MoveActiveCell(0, -1, false, true, true, true, true);
			}
		}

		/// <summary>
		/// Each extend wrapper passes a one-step row or column delta to TryExecuteCommand, with the
		/// fourth argument true for the down and right steps and false for the up and left steps.
		/// Only ExtendSelectionRight forwards a caller's command and returns the CommandResult.
		/// </summary>
		private void ExtendSelectionUp2()
		{
			TryExecuteCommand(-1, 0, true, false, false, null, false);
		}

		private void ExtendSelectionDown2()
		{
			TryExecuteCommand(1, 0, true, true, false, null, false);
		}

		private void ExtendSelectionLeft(bool extend, bool force = false)
		{
			TryExecuteCommand(0, -1, true, false, extend, null, force);
		}

		private GrapeCity.Spreadsheet.Commands.CommandResult ExtendSelectionRight(bool extend, GrapeCity.Spreadsheet.Commands.Command command, bool force = false)
		{
			return TryExecuteCommand(0, 1, true, true, extend, command, force);
		}

		/// <summary>
		/// These call ExecuteCommandCore directly instead of going through TryExecuteCommand,
		/// passing its extra flags explicitly.
		/// </summary>
		private void MoveSelectionLeft()
		{
			ExecuteCommandCore(0, -1, true, false, false, true, false, null, false);
		}

		private void MoveSelectionRight()
		{
			ExecuteCommandCore(0, 1, true, true, false, true, false, null, false);
		}

		private void MoveToRowStart()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				// The column offset is minus the active column, so it cancels the current column:
				// active column 7 gives -7.
				ScrollToCellWithOptions(-1, -sheet.ActiveColumnIndex, false, true, false);
			}
		}

		private void MoveToRowEnd()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				ScrollToCellWithOptions(1, -sheet.ActiveColumnIndex, false, true, true);
			}
		}

		private void MoveToFirstRow2()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				// The row offset is minus the active row, so an active row of 12 gives -12.
				ScrollToCellWithOptions(-sheet.ActiveRowIndex, -1, false, true, false);
			}
		}

		private void MoveToLastRow2()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				ScrollToCellWithOptions(-sheet.ActiveRowIndex, 1, false, true, true);
			}
		}

		private void PageUp()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				// The offset is minus the number of rows that fit in the active row pane when
				// counting backward from the active row. If 20 rows fit above row 50, the target
				// is row 30.
				ScrollToCell(-CountRowsBackwardInViewport(GetActiveRowPane(), sheet.ActiveRowIndex), 0, false);
			}
		}

		private void PageDown()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				// Moves forward by the number of rows visible in the active row pane, counted from
				// the active row.
				ScrollToCell(GetVisibleRowCount(GetActiveRowPane(), sheet.ActiveRowIndex), 0, false);
			}
		}

		private void PageLeft()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				ScrollToCell(0, -CountColumnsBackwardInViewport(GetActiveColumnPane(), sheet.ActiveColumnIndex), false);
			}
		}

		private void PageRight()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				ScrollToCell(0, GetVisibleColumnCount(GetActiveColumnPane(), sheet.ActiveColumnIndex), false);
			}
		}

		private void MoveToSheetTop()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				ScrollToCell(-sheet.ActiveRowIndex, 0, false);
			}
		}

		private void MoveToSheetBottom()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				// RowCount - 1 - active is the distance to the last row: with 100 rows and active
				// row 10, the offset is 89 and the target is row 99.
				ScrollToCell(sheet.RowCount - 1 - sheet.ActiveRowIndex, 0, false);
			}
		}

		private void MoveToLastNonEmptyRow()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				// NonEmptyRowCount - 1 is the last row holding data. With 25 such rows and active
				// row 30, the offset is -6 and the target is row 24.
				ScrollToCell(sheet.NonEmptyRowCount - 1 - sheet.ActiveRowIndex, 0, false);
			}
		}

		/// <summary>
		/// Jumps to the start of the scrollable columns. When pinned columns exist and the active
		/// column is at or before the last pinned one, the target depends on the active column's
		/// position among the pinned columns. Otherwise the target is column 0.
		/// </summary>
		private void MoveToFirstScrollableColumn()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				int activeColumn = sheet.ActiveColumnIndex;
				int frozenColumns = sheet.FrozenColumnCount;
				if (IsPinnedColumnAvailable())
				{
					// The pinned-column array is searched with Array.BinarySearch, so it must be
					// sorted ascending. It must also be non-empty, because its last element is
					// read next.
					int[] pinnedColumns = GetRowHeaderPane(true)._bg;
					if (activeColumn <= pinnedColumns[pinnedColumns.Length - 1])
					{
						int pinnedIndex = Array.BinarySearch(pinnedColumns, activeColumn);
						// Active column is pinned: with pinned {2, 5}, one frozen column and
						// active column 5, the search returns 1 and the offset is -(1 + 1) = -2.
						if (pinnedIndex >= 0)
						{
							ScrollToCell(0, -(pinnedIndex + frozenColumns), false);
							return;
						}
						// Active column is not pinned: count starts at the number of pinned
						// columns and grows by one for each FindNextUnpinnedIndex step needed to
						// move next from the frozen boundary up to the active column.
						int count = pinnedColumns.Length;
						int next = FindNextUnpinnedIndex(frozenColumns, sheet.ColumnCount - 1, pinnedColumns);
						while (next < activeColumn)
						{
							next = FindNextUnpinnedIndex(next + 1, sheet.ColumnCount - 1, pinnedColumns);
							count++;
						}
						ScrollToCell(0, -(count + frozenColumns), false);
						return;
					}
				}
				ScrollToCell(0, -sheet.ActiveColumnIndex, false);
			}
		}

		private void MoveToLastScrollableColumn()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			int activeColumn = sheet.ActiveColumnIndex;
			if (IsPinnedColumnAvailable())
			{
				// Unlike the first-column case, this path does not read the last element, so an
				// empty array only makes the search return a negative value and falls through.
				int[] pinnedColumns = GetRowHeaderPane(true)._bg;
				int pinnedIndex = Array.BinarySearch(pinnedColumns, activeColumn);
				if (pinnedIndex >= 0)
				{
					// With 20 columns, one frozen column, pinned {2, 5} and active column 5,
					// pinnedIndex becomes 1 + 1 = 2 and the offset is 20 - 1 - 2 = 17.
					pinnedIndex += sheet.FrozenColumnCount;
					int offset = sheet.ColumnCount - 1 - pinnedIndex;
					ScrollToCell(0, offset, false);
					return;
				}
			}
			// Without a pinned match, the offset reaches the sheet's last column.
			ScrollToCell(0, sheet.ColumnCount - 1 - sheet.ActiveColumnIndex, false);
		}

		private void MoveToLastNonEmptyColumn()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				ScrollToCell(0, sheet.NonEmptyColumnCount - 1 - sheet.ActiveColumnIndex, false);
			}
		}

		private void ActivateCellAnchor()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				// The sheet lookup only guards the call; MoveActiveCell receives true here and
				// false in DeactivateCellAnchor.
				MoveActiveCell(true);
			}
		}

		private void ToggleDisplayFormulas()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				((GrapeCity.Spreadsheet.IWorksheetView)((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View).DisplayFormulas = !((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.DisplayFormulas;
				sheet.FireChanged();
			}
		}

		private void DeactivateCellAnchor()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				MoveActiveCell(false);
			}
		}

		private void MoveToLastNonEmptyCell()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				// Combines both last-non-empty offsets so a single ScrollToCell reaches the
				// bottom-right cell holding data.
				ScrollToCell(sheet.NonEmptyRowCount - 1 - sheet.ActiveRowIndex, sheet.NonEmptyColumnCount - 1 - sheet.ActiveColumnIndex, false);
			}
		}

		/// <summary>
		/// Only visible sheets can be reached by the previous-sheet and next-sheet keys, so hidden
		/// sheets are skipped.
		/// </summary>
		private bool IsNavigableSheet(int index)
		{
			return IsSheetVisible(Sheets[index]);
		}

		private void NavigatePreviousSheet()
		{
			// While the filter bar text box is shown, the key stays in the box. It collapses any
			// selected text to its start and returns without changing sheets, even when no text
			// was selected.
			if (FilterBarBox != null && FilterBarBox.Visible)
			{
				if (FilterBarBox.SelectionLength != 0)
				{
					FilterBarBox.Select(FilterBarBox.SelectionStart, 0);
				}
				return;
			}
			// Walks back from the sheet before the active one to the first visible sheet. If no
			// earlier sheet is visible, nothing happens.
			for (int index = ActiveSheetIndex - 1; index >= 0; index--)
			{
				if (IsNavigableSheet(index))
				{
					ActivateSheet(index);
					break;
				}
			}
		}

		private void ActivateSheet(int index)
		{
			global::RalraNoWorkbook workbook = spreadControl.Workbook;
			// When AllSheetsVisible is set, activation goes through the workbook's Select with a
			// one-sheet array instead of assigning ActiveSheetIndex.
			if (workbook.AllSheetsVisible)
			{
				GrapeCity.Spreadsheet.Worksheet worksheet = ((GrapeCity.Spreadsheet.Workbook)workbook).Sheets[index] as GrapeCity.Spreadsheet.Worksheet;
				((GrapeCity.Spreadsheet.Workbook)workbook).Select(true, new GrapeCity.Spreadsheet.Worksheet[] { worksheet });
			}
			else
			{
				ActiveSheetIndex = index;
			}
		}

		private void NavigateNextSheet()
		{
			if (FilterBarBox != null && FilterBarBox.Visible)
			{
				// Collapses the filter bar's selected text to its end, which is start plus length:
				// selecting 3 characters from position 4 leaves the caret at 7.
				int selectionLength = FilterBarBox.SelectionLength;
				if (selectionLength != 0)
				{
					FilterBarBox.Select(FilterBarBox.SelectionStart + selectionLength, 0);
				}
				return;
			}
			for (int index = ActiveSheetIndex + 1; index < Sheets.Count; index++)
			{
				if (IsNavigableSheet(index))
				{
					ActivateSheet(index);
					// Reads ActiveSheetIndex after ActivateSheet has run, so the tab strip scrolls
					// to the newly activated sheet. The previous-sheet path has no matching call.
					ScrollSheetTabsTo(ActiveSheetIndex);
					break;
				}
			}
		}

		/// <summary>
		/// The Try single-step moves act only while IsCalculationSuspended is true, and they pass
		/// true as ScrollToCell's third argument, where the plain handlers pass false.
		/// </summary>
		private void TryMoveUp()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null && sheet.IsCalculationSuspended)
			{
				ScrollToCell(-1, 0, true);
			}
		}

		private void TryMoveDown()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null && sheet.IsCalculationSuspended)
			{
				ScrollToCell(1, 0, true);
			}
		}

		private void TryMoveLeft()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null && sheet.IsCalculationSuspended)
			{
				ScrollToCell(0, -1, true);
			}
		}

		private void TryMoveRight()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null && sheet.IsCalculationSuspended)
			{
				ScrollToCell(0, 1, true);
			}
		}

		/// <summary>
		/// The column step for the Try tab moves depends on IsLeftToRight; the two Try tab methods
		/// use opposite signs for each layout.
		/// </summary>
		private void TryTabForward()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null && sheet.IsCalculationSuspended)
			{
				if (IsLeftToRight())
				{
					ScrollToCell(0, -1, true);
				}
				else
				{
					ScrollToCell(0, 1, true);
				}
			}
		}

		private void TryTabBackward()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null && sheet.IsCalculationSuspended)
			{
				if (IsLeftToRight())
				{
					ScrollToCell(0, 1, true);
				}
				else
				{
					ScrollToCell(0, -1, true);
				}
			}
		}

		/// <summary>
		/// Try paging measures from SelectionModel.LeadRow instead of the active row, so it pages
		/// from the selection's moving end.
		/// </summary>
		private void TryPageUp()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null || !sheet.IsCalculationSuspended)
			{
				return;
			}
			int rowPane = GetActiveRowPane();
			int leadRow = sheet.SelectionModel.LeadRow;
			ScrollToCell(-CountRowsBackwardInViewport(rowPane, leadRow), 0, true);
		}

		private void TryPageDown()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null || !sheet.IsCalculationSuspended)
			{
				return;
			}
			int rowPane = GetActiveRowPane();
			int leadRow = sheet.SelectionModel.LeadRow;
			ScrollToCell(GetVisibleRowCount(rowPane, leadRow), 0, true);
		}

		private void TryPageLeft()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null || !sheet.IsCalculationSuspended)
			{
				return;
			}
			int columnPane = GetActiveColumnPane();
			int leadColumn = sheet.SelectionModel.LeadColumn;
			ScrollToCell(0, -CountColumnsBackwardInViewport(columnPane, leadColumn), true);
		}

		private void TryPageRight()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null || !sheet.IsCalculationSuspended)
			{
				return;
			}
			int columnPane = GetActiveColumnPane();
			int leadColumn = sheet.SelectionModel.LeadColumn;
			ScrollToCell(0, GetVisibleColumnCount(columnPane, leadColumn), true);
		}

		private void TryMoveToFirstRow()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null || !sheet.IsCalculationSuspended)
			{
				return;
			}
			int leadRow = sheet.SelectionModel.LeadRow;
			ScrollToCell(-leadRow, 0, true);
		}

		private void TryMoveToLastRow()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null || !sheet.IsCalculationSuspended)
			{
				return;
			}
			int leadRow = sheet.SelectionModel.LeadRow;
			// The distance from the lead row to the last row: with 50 rows and lead row 7, the
			// offset is 42.
			ScrollToCell(sheet.RowCount - 1 - leadRow, 0, true);
		}

		private void TryMoveToLastNonEmptyRow()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null || !sheet.IsCalculationSuspended)
			{
				return;
			}
			int leadRow = sheet.SelectionModel.LeadRow;
			ScrollToCell(sheet.NonEmptyRowCount - 1 - leadRow, 0, true);
		}

		private void TryMoveToFirstColumn()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null || !sheet.IsCalculationSuspended)
			{
				return;
			}
			int leadColumn = sheet.SelectionModel.LeadColumn;
			ScrollToCell(0, -leadColumn, true);
		}

		private void TryMoveToLastColumn()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null || !sheet.IsCalculationSuspended)
			{
				return;
			}
			int leadColumn = sheet.SelectionModel.LeadColumn;
			ScrollToCell(0, sheet.ColumnCount - 1 - leadColumn, true);
		}

		private void TryMoveToLastNonEmptyColumn()
		{
			SheetView sheet = GetSheetView();
			if (sheet == null || !sheet.IsCalculationSuspended)
			{
				return;
			}
			int leadColumn = sheet.SelectionModel.LeadColumn;
			ScrollToCell(0, sheet.NonEmptyColumnCount - 1 - leadColumn, true);
		}

		/// <summary>
		/// The two-axis Try methods are gated only on a sheet being present; unlike the single-axis
		/// Try methods, they do not test IsCalculationSuspended.
		/// </summary>
		private void TryMoveToTopLeft()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				int leadRow = sheet.SelectionModel.LeadRow;
				int leadColumn = sheet.SelectionModel.LeadColumn;
				ScrollToCell(-leadRow, -leadColumn, true);
			}
		}

		private void TryMoveToBottomRight()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				int leadRow = sheet.SelectionModel.LeadRow;
				int leadColumn = sheet.SelectionModel.LeadColumn;
				ScrollToCell(sheet.RowCount - 1 - leadRow, sheet.ColumnCount - 1 - leadColumn, true);
			}
		}

		private void TryMoveToLastNonEmptyCell()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				int leadRow = sheet.SelectionModel.LeadRow;
				int leadColumn = sheet.SelectionModel.LeadColumn;
				ScrollToCell(sheet.NonEmptyRowCount - 1 - leadRow, sheet.NonEmptyColumnCount - 1 - leadColumn, true);
			}
		}

		/// <summary>
		/// Scrolls one pane pair to the given top row and left column without moving the active
		/// cell. All the ScrollViewport handlers end here.
		/// </summary>
		private void ScrollViewportTo(int rowPane, int columnPane, int topRow, int leftColumn)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			// When no formula text box is set, cell editing must stop first. If StopCellEditing
			// refuses, the viewport stays where it is.
			if (formulaTextBox == null && !StopCellEditing())
			{
				return;
			}
			// If the shape renderer reports either of its two states, the matching renderer call
			// runs before the viewport moves.
			if (spreadControl._shapeRenderer.p_i)
			{
				spreadControl._shapeRenderer.m_bi(this, false);
			}
			else if (spreadControl._shapeRenderer.p_j)
			{
				spreadControl._shapeRenderer.m_bh();
			}
			rowPane = Math.Max(0, rowPane);
			columnPane = Math.Max(0, columnPane);
			// Clamps the target into the sheet: with 100 rows, 130 becomes 99 and -3 becomes 0.
			// With zero rows, Min gives -1 and Max lifts it back to 0.
			topRow = Math.Max(0, Math.Min(topRow, sheet.RowCount - 1));
			leftColumn = Math.Max(0, Math.Min(leftColumn, sheet.ColumnCount - 1));
			// Each setter runs only when its value actually changes, so an unchanged axis is left
			// untouched.
			if (topRow != GetViewportTopRow(rowPane))
			{
				SetViewportTopRow(rowPane, topRow, false);
			}
			if (leftColumn != GetViewportLeftColumn(columnPane))
			{
				SetViewportLeftColumn(columnPane, leftColumn, false);
			}
		}

		private void ScrollViewportUpRow()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			// Finds the first visible row at or after the top row, then the nearest visible row
			// before it.
			int row = FindVisibleRowBackward(FindVisibleRowForward(topRow, false) - 1, false);
			SheetView sheetView = GetSheetView();
			// A zero height means no visible row was found above. In that case, if vertical scroll
			// mode is non-zero and the top row is shown with a non-zero offset, the top row is set
			// again to the first visible row at or after it.
			if (sheetView.GetRowHeight(row) != 0)
			{
				ScrollViewportTo(rowPane, columnPane, row, leftColumn);
			}
			else if (verticalScrollMode != 0 && GetViewportTopOffset(rowPane) != 0)
			{
				SetViewportTopRow(rowPane, FindVisibleRowForward(topRow, false), false);
			}
		}

		private void ScrollViewportDownRow()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			// Targets the next visible row after the first visible one at the top.
			// ScrollViewportTo's clamping handles the bottom edge, so no height check is needed.
			int row = FindVisibleRowForward(FindVisibleRowForward(topRow, false) + 1, false);
			ScrollViewportTo(rowPane, columnPane, row, leftColumn);
		}

		private void ScrollViewportLeftColumn()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			// Single-column viewport steps use a raw ±1 and do not skip hidden columns;
			// ScrollViewportTo clamps the ends.
			ScrollViewportTo(rowPane, columnPane, topRow, leftColumn - 1);
		}

		private void ScrollViewportRightColumn()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			ScrollViewportTo(rowPane, columnPane, topRow, leftColumn + 1);
		}

		private void ScrollLeftToVisibleColumn()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			int column = -1;
			// In left-to-right layout this finds the visible column before the first visible one
			// at the left edge; otherwise it takes the next visible column after it. The -1
			// initializer is always overwritten.
			column = (IsLeftToRight() ? FindVisibleColumnBackward(GetVisibleColumnIndex(leftColumn, false, false) - 1, false, false) : GetVisibleColumnIndex(GetVisibleColumnIndex(leftColumn, false, false) + 1, false, false));
			SheetView sheetView = GetSheetView();
			// A zero width means no visible column was found in that direction. The fallback
			// re-sets the left column only when horizontal scroll mode is non-zero and the left
			// column has an offset.
			if (sheetView.GetColumnWidth(column) != 0)
			{
				ScrollViewportTo(rowPane, columnPane, topRow, column);
			}
			else if (horizontalScrollMode != 0 && GetViewportLeftOffset(columnPane) != 0)
			{
				SetViewportLeftColumn(columnPane, GetVisibleColumnIndex(leftColumn, false, false), false);
			}
		}

		private void ScrollRightToVisibleColumn()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			int column = -1;
			// Mirror of ScrollLeftToVisibleColumn with the directions swapped; a zero-width result
			// does nothing, since this method has no fallback branch.
			column = (IsLeftToRight() ? GetVisibleColumnIndex(GetVisibleColumnIndex(leftColumn, false, false) + 1, false, false) : FindVisibleColumnBackward(GetVisibleColumnIndex(leftColumn, false, false) - 1, false, false));
			SheetView sheetView = GetSheetView();
			if (sheetView.GetColumnWidth(column) != 0)
			{
				ScrollViewportTo(rowPane, columnPane, topRow, column);
			}
		}

		private void ScrollViewportUpByHeight()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			// Moves the top row back by one pane height: with top row 40 and 15 rows fitting above
			// it, the new top row is 25.
			ScrollViewportTo(rowPane, columnPane, topRow - CountRowsBackwardInViewport(rowPane, topRow), leftColumn);
		}

		private void ScrollViewportDownByHeight()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			// Moves the top row forward by the number of rows visible from the current top row.
			ScrollViewportTo(rowPane, columnPane, topRow + GetVisibleRowCount(rowPane, topRow), leftColumn);
		}

		private void ScrollViewportLeftByWidth()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			// Horizontal counterpart of the page-up scroll, counting the columns that fit to the
			// left of the current left column.
			ScrollViewportTo(rowPane, columnPane, topRow, leftColumn - CountColumnsBackwardInViewport(columnPane, leftColumn));
		}

		private void ScrollViewportRightByWidth()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			ScrollViewportTo(rowPane, columnPane, topRow, leftColumn + GetVisibleColumnCount(columnPane, leftColumn));
		}

		private void ScrollViewportToTop()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			// Keeps the current left column and sends the top row to 0.
			ScrollViewportTo(rowPane, columnPane, 0, leftColumn);
		}

		private void ScrollViewportToBottom()
		{
			SheetView sheetView = GetSheetView();
			if (sheetView == null)
			{
				return;
			}
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			// Requests the last row as the top row; any adjustment beyond the clamp is left to
			// SetViewportTopRow.
			ScrollViewportTo(rowPane, columnPane, sheetView.RowCount - 1, leftColumn);
		}

		private void ScrollViewportToLastNonEmptyRow()
		{
			SheetView sheetView = GetSheetView();
			if (sheetView == null)
			{
				return;
			}
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			// With no non-empty rows, NonEmptyRowCount - 1 is -1, which ScrollViewportTo clamps to
			// row 0. The same holds for columns below.
			ScrollViewportTo(rowPane, columnPane, sheetView.NonEmptyRowCount - 1, leftColumn);
		}

		private void ScrollViewportToLeft()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			ScrollViewportTo(rowPane, columnPane, topRow, 0);
		}

		private void ScrollViewportToRight()
		{
			SheetView sheetView = GetSheetView();
			if (sheetView == null)
			{
				return;
			}
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			ScrollViewportTo(rowPane, columnPane, topRow, sheetView.ColumnCount - 1);
		}

		private void ScrollViewportToLastNonEmptyColumn()
		{
			SheetView sheetView = GetSheetView();
			if (sheetView == null)
			{
				return;
			}
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			ScrollViewportTo(rowPane, columnPane, topRow, sheetView.NonEmptyColumnCount - 1);
		}

		private void ScrollViewportToOrigin()
		{
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			// Both axes go to 0, so the viewport returns to the sheet's first row and column.
			ScrollViewportTo(rowPane, columnPane, 0, 0);
		}

		private void ScrollViewportToLastCell()
		{
			SheetView sheetView = GetSheetView();
			if (sheetView == null)
			{
				return;
			}
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			ScrollViewportTo(rowPane, columnPane, sheetView.RowCount - 1, sheetView.ColumnCount - 1);
		}

		private void ScrollViewportToLastNonEmptyCell()
		{
			SheetView sheetView = GetSheetView();
			if (sheetView == null)
			{
				return;
			}
			int rowPane = GetClampedActiveRowPane();
			int columnPane = GetClampedActiveColumnPane();
			int topRow = GetViewportTopRow(rowPane);
			int leftColumn = GetViewportLeftColumn(columnPane);
			ScrollViewportTo(rowPane, columnPane, sheetView.NonEmptyRowCount - 1, sheetView.NonEmptyColumnCount - 1);
		}

		/// <summary>
		/// Applies a row-level move or extension. It clamps the row, raises SelectionChanging,
		/// which cancels the change when it returns true, updates the active cell and selection,
		/// shows the row, then raises SelectionChanged and, when the active row changes, EnterCell.
		/// </summary>
		private void SetActiveRowSelection(int row, bool moveActiveRow, bool keepSelection, int column)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			int rowPane = GetActiveRowPane();
			row = Math.Max(0, Math.Min(row, sheet.RowCount - 1));
			int oldRow = sheet.ActiveRowIndex;
			int oldColumn = sheet.ActiveColumnIndex;
			InvalidateSelectionModel(null);
			// Selection changes are made only when block selection options are set or the
			// operation mode is something other than Normal or ReadOnly.
			bool canSelect = spreadControl.SelectionBlockOptions != SelectionBlockOptions.None || (sheet.EffectiveOperationMode != OperationMode.Normal && sheet.EffectiveOperationMode != OperationMode.ReadOnly);
			bool notMultiSelect = sheet.EffectiveOperationMode != OperationMode.MultiSelect;
			// singleBlock excludes both MultiSelect and ExtendedSelect, while notMultiSelect
			// excludes only MultiSelect.
			bool singleBlock = sheet.EffectiveOperationMode != OperationMode.MultiSelect && sheet.EffectiveOperationMode != OperationMode.ExtendedSelect;
			if (moveActiveRow)
			{
				if (keepSelection)
				{
					FarPoint.Win.Spread.Model.CellRange newRange = null;
					int activeRow = sheet.ActiveRowIndex;
					int activeColumn = sheet.ActiveColumnIndex;
					if (notMultiSelect & canSelect)
					{
						// Normal and ReadOnly select the single cell in column 0; other modes
						// select the whole row, where -1 as column and count means all columns.
						newRange = ((sheet.EffectiveOperationMode == OperationMode.Normal || sheet.EffectiveOperationMode == OperationMode.ReadOnly) ? new FarPoint.Win.Spread.Model.CellRange(row, 0, 1, 1) : new FarPoint.Win.Spread.Model.CellRange(row, -1, 1, -1));
					}
					// newRange is set only under the same condition that guards its use here, so
					// the && operator keeps it from being read while null.
					if ((notMultiSelect & canSelect) && (!IsCellSelectionAllowed(sheet, newRange.Row, newRange.Column, newRange.Row2, newRange.Column2) || Owner.RaiseSelectionChanging(this, newRange, activeRow, activeColumn)))
					{
						return;
					}
					sheet.SetActiveCell(row, column, false);
					if (notMultiSelect & canSelect)
					{
						if (sheet.EffectiveOperationMode == OperationMode.Normal || sheet.EffectiveOperationMode == OperationMode.ReadOnly)
						{
							sheet.SelectionModel.SetSelection(row, 0, 1, 1);
						}
						else
						{
							sheet.SelectionModel.SetSelection(row, -1, 1, -1);
						}
					}
					ShowRow(rowPane, sheet.ActiveRowIndex, VerticalPosition.Nearest);
					if (notMultiSelect & canSelect)
					{
						Owner.RaiseSelectionChanged(this, sheet.SelectionModel[sheet.SelectionModel.Count - 1]);
					}
				}
				else
				{
					// Moving without keeping the selection toggles the whole row: an already
					// selected row is removed and an unselected row is added.
					FarPoint.Win.Spread.Model.CellRange rowRange = new FarPoint.Win.Spread.Model.CellRange(row, -1, 1, -1);
					if (!IsCellSelectionAllowed(sheet, rowRange.Row, rowRange.Column, rowRange.Row2, rowRange.Column2) || Owner.RaiseSelectionChanging(this, rowRange, sheet.ActiveRowIndex, sheet.ActiveColumnIndex))
					{
						return;
					}
					sheet.SetActiveCell(row, column, false);
					if (sheet.SelectionModel.IsSelected(row, -1))
					{
						bool onlyThisRow = false;
						if (sheet.SelectionCount == 1)
						{
							FarPoint.Win.Spread.Model.CellRange firstRange = sheet.SelectionModel[0];
							// When the only selection is exactly this one full row (for example,
							// row 4 with count 1 and column -1), the worksheet view clears all
							// selections instead of removing a single range.
							if (firstRange.Row == row && firstRange.RowCount == 1 && firstRange.Column == -1)
							{
								onlyThisRow = true;
							}
						}
						if (onlyThisRow)
						{
							((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.ClearSelections(true);
						}
						else
						{
							sheet.SelectionModel.RemoveSelection(row, -1, 1, -1);
						}
						sheet.SelectionModel.SetAnchor(row, 0);
					}
					else
					{
						sheet.SelectionModel.AddSelection(row, -1, 1, -1);
					}
					ShowRow(rowPane, sheet.ActiveRowIndex, VerticalPosition.Nearest);
					Owner.RaiseSelectionChanged(this, sheet.SelectionModel[sheet.SelectionModel.Count - 1]);
				}
				// EnterCell fires only when the active row actually changed, so a repeated move
				// onto the same row raises no enter event.
				if (oldRow != row)
				{
					Owner.RaiseEnterCell(this, row, column);
				}
			}
			else
			{
				if (keepSelection)
				{
					FarPoint.Win.Spread.Model.CellRange range = null;
					bool isNewRange = false;
					// With nothing selected, the extension is seeded from the active cell in
					// Normal or ReadOnly mode, or from the active row in the other modes.
					if (sheet.SelectionModel.Count == 0)
					{
						range = ((sheet.EffectiveOperationMode == OperationMode.Normal || sheet.EffectiveOperationMode == OperationMode.ReadOnly) ? new FarPoint.Win.Spread.Model.CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1) : new FarPoint.Win.Spread.Model.CellRange(sheet.ActiveRowIndex, -1, 1, -1));
						isNewRange = true;
					}
					else
					{
						range = sheet.SelectionModel[sheet.SelectionModel.Count - 1];
					}
					if (!IsCellSelectionAllowed(sheet, range.Row, range.Column, range.Row2, range.Column2))
					{
						return;
					}
					if (canSelect)
					{
						// The seed range is committed only in single-block modes; MultiSelect and
						// ExtendedSelect extend without it.
						if (isNewRange && singleBlock)
						{
							sheet.SelectionModel.AddSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
						}
						int extendRow = sheet.ActiveRowIndex;
						int extendColumn = sheet.ActiveColumnIndex;
						if (sheet.SelectionModel is FarPoint.Win.Spread.Model.IQuerySelection)
						{
							// When the model can preview the result, SelectionChanging receives
							// the extended range, and its last row (Row + RowCount - 1) is passed
							// as the event's row.
							FarPoint.Win.Spread.Model.CellRange extendedSelection = ((FarPoint.Win.Spread.Model.IQuerySelection)sheet.SelectionModel).GetExtendedSelection(row, 0);
							if (extendedSelection != null)
							{
								range = extendedSelection;
							}
						}
						extendRow = range.Row + range.RowCount - 1;
						if (Owner.RaiseSelectionChanging(this, range, extendRow, extendColumn))
						{
							return;
						}
						sheet.SelectionModel.ExtendSelection(row, 0);
					}
					// Extension leaves the active cell in place and shows the lead row instead,
					// and no EnterCell is raised because keepSelection is true.
					ShowRow(rowPane, sheet.SelectionModel.LeadRow, VerticalPosition.Nearest);
					if (canSelect)
					{
						Owner.RaiseSelectionChanged(this, range);
					}
				}
				else
				{
					// The active cell is set before SelectionChanging is raised, so cancelling in
					// this branch returns with the active cell already moved.
					sheet.SetActiveCell(row, column, false);
					if (notMultiSelect)
					{
						if (canSelect)
						{
							bool cancel = false;
							// SingleSelect, RowMode and ExtendedSelect report column -1 to the
							// changing event; the other modes report the active column.
							cancel = ((sheet.EffectiveOperationMode == OperationMode.SingleSelect || sheet.EffectiveOperationMode == OperationMode.RowMode || sheet.EffectiveOperationMode == OperationMode.ExtendedSelect) ? Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(sheet.ActiveRowIndex, -1, 1, -1), sheet.ActiveRowIndex, -1) : Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(sheet.ActiveRowIndex, -1, 1, -1), sheet.ActiveRowIndex, sheet.ActiveColumnIndex));
							if (cancel)
							{
								return;
							}
							sheet.SelectionModel.SetSelection(row, -1, 1, -1);
						}
						ShowRow(rowPane, sheet.ActiveRowIndex, VerticalPosition.Nearest);
						if (canSelect)
						{
							Owner.RaiseSelectionChanged(this, sheet.SelectionModel[sheet.SelectionModel.Count - 1]);
						}
					}
					else
					{
						if (Owner.RaiseSelectionChanging(this, new FarPoint.Win.Spread.Model.CellRange(sheet.ActiveRowIndex, -1, 1, -1), sheet.ActiveRowIndex, sheet.ActiveColumnIndex))
						{
							return;
						}
						// MultiSelect adds the row to the existing selection instead of replacing
						// it.
						sheet.SelectionModel.AddSelection(row, -1, 1, -1);
						ShowRow(rowPane, sheet.ActiveRowIndex, VerticalPosition.Nearest);
						Owner.RaiseSelectionChanged(this, sheet.SelectionModel[sheet.SelectionModel.Count - 1]);
					}
				}
				if (!keepSelection && oldRow != row)
				{
					Owner.RaiseEnterCell(this, row, column);
				}
			}
			InvalidateSelectionModel(null);
		}

		/// <summary>
		/// Moves by a row offset while skipping hidden rows, meaning rows of height 0, then hands
		/// the result to SetActiveRowSelection.
		/// </summary>
		private void MoveActiveRowSkippingHidden(int offset, bool moveActiveRow, bool keepSelection)
		{
			SheetView sheet = GetSheetView();
			if (sheet == null)
			{
				return;
			}
			int activeRow = sheet.ActiveRowIndex;
			int activeColumn = sheet.ActiveColumnIndex;
			// Plain moves count from the active row, and extensions count from the selection's
			// lead row, so repeated extensions keep growing from the moving end.
			int startRow = ((moveActiveRow || !keepSelection) ? activeRow : sheet.SelectionModel.LeadRow);
			int row = Math.Max(0, Math.Min(startRow + offset, sheet.RowCount - 1));
			// The target is clamped before these checks, but nothing changes unless row visibility
			// data is available and both cell editing and filter-bar editing can be stopped.
			if (!sheet.IsRowVisibleAvailable || !StopCellEditing() || !StopFilterBarEditing())
			{
				return;
			}
			int column = 0;
			int columnPane = GetScrollAnchorColumn(sheet);
			// The new active cell's column is the left column of the pane chosen by
			// GetScrollAnchorColumn.
			column = Owner.GetViewportLeftColumn(columnPane);
			// Skips hidden rows in the direction of travel and turns back when it reaches the
			// edge. With rows 3 and 4 hidden, moving up from 5 lands on 2. If rows 0 to 2 are
			// hidden, moving up by 3 from row 3 reaches row 0, cannot go further, and walks back
			// down to row 3.
			if (offset < 0)
			{
				while (row > 0 && sheet.GetRowHeight(row) == 0)
				{
					row--;
				}
				while (row < sheet.RowCount - 1 && sheet.GetRowHeight(row) == 0)
				{
					row++;
				}
			}
			else if (offset > 0)
			{
				while (row < sheet.RowCount - 1 && sheet.GetRowHeight(row) == 0)
				{
					row++;
				}
				while (row > 0 && sheet.GetRowHeight(row) == 0)
				{
					row--;
				}
			}
			// LeaveCell is raised only when the active cell would move to another row. Its handler
			// can cancel the move or rewrite row and column by reference, which is why the
			// hidden-row skipping runs again afterward.
			if ((moveActiveRow || !keepSelection) && startRow != row && Owner.RaiseLeaveCell(this, sheet.ActiveRowIndex, sheet.ActiveColumnIndex, ref row, ref column))
			{
				return;
			}
			if (offset < 0)
			{
				while (row > 0 && sheet.GetRowHeight(row) == 0)
				{
					row--;
				}
				while (row < sheet.RowCount - 1 && sheet.GetRowHeight(row) == 0)
				{
					row++;
				}
			}
			else if (offset > 0)
			{
				while (row < sheet.RowCount - 1 && sheet.GetRowHeight(row) == 0)
				{
					row++;
				}
				while (row > 0 && sheet.GetRowHeight(row) == 0)
				{
					row--;
				}
			}
			// Covers offset 0 and any handler-chosen row that is still hidden by walking upward to
			// the nearest visible row.
			while (row > 0 && sheet.GetRowHeight(row) == 0)
			{
				row--;
			}
			SetActiveRowSelection(row, moveActiveRow, keepSelection, column);
		}

		/// <summary>
		/// Returns -1 when leading frozen columns exist, and the sheet's column pane count when
		/// trailing frozen columns cover every column; otherwise pane 0.
		/// </summary>
		private int GetScrollAnchorColumn(SheetView sheet)
		{
			if (sheet.FrozenColumnCount > 0)
			{
				return -1;
			}
			if (sheet.FrozenTrailingColumnCount > 0 && sheet.FrozenTrailingColumnCount >= sheet.ColumnCount)
			{
				return GetColumnPaneCountForSheet(sheet);
			}
			return 0;
		}

		/// <summary>
		/// The Move wrappers pass moveActiveRow and keepSelection as true, so the active row moves
		/// with the selection.
		/// </summary>
		private void MoveRowUp()
		{
			MoveActiveRowSkippingHidden(-1, true, true);
		}

		private void MoveRowDown()
		{
			MoveActiveRowSkippingHidden(1, true, true);
		}

		private void PageUpRows()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				MoveActiveRowSkippingHidden(-CountRowsBackwardInViewport(GetActiveRowPane(), sheet.ActiveRowIndex), true, true);
			}
		}

		private void PageDownRows()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				MoveActiveRowSkippingHidden(GetVisibleRowCount(GetActiveRowPane(), sheet.ActiveRowIndex), true, true);
			}
		}

		/// <summary>
		/// The offset cancels the active row, which sends the move to the sheet's first row; the
		/// other InSelection methods likewise target the last row or the last non-empty row.
		/// </summary>
		private void MoveToFirstRowInSelection()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				MoveActiveRowSkippingHidden(-sheet.ActiveRowIndex, true, true);
			}
		}

		private void MoveToLastRowInSelection()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				MoveActiveRowSkippingHidden(sheet.RowCount - 1 - sheet.ActiveRowIndex, true, true);
			}
		}

		private void MoveToLastNonEmptyRowInSelection()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				MoveActiveRowSkippingHidden(sheet.NonEmptyRowCount - 1 - sheet.ActiveRowIndex, true, true);
			}
		}

		/// <summary>
		/// The Extend wrappers pass moveActiveRow false. Their offsets are measured from LeadRow,
		/// which matches the start row MoveActiveRowSkippingHidden uses for extensions.
		/// </summary>
		private void ExtendRowUp()
		{
			MoveActiveRowSkippingHidden(-1, false, true);
		}

		private void ExtendRowDown()
		{
			MoveActiveRowSkippingHidden(1, false, true);
		}

		private void ExtendPageUpRows()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				MoveActiveRowSkippingHidden(-CountRowsBackwardInViewport(GetActiveRowPane(), sheet.SelectionModel.LeadRow), false, true);
			}
		}

		private void ExtendPageDownRows()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				MoveActiveRowSkippingHidden(GetVisibleRowCount(GetActiveRowPane(), sheet.SelectionModel.LeadRow), false, true);
			}
		}

		private void ExtendToFirstRow()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				MoveActiveRowSkippingHidden(-sheet.SelectionModel.LeadRow, false, true);
			}
		}

		private void ExtendToLastRow()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				MoveActiveRowSkippingHidden(sheet.RowCount - 1 - sheet.SelectionModel.LeadRow, false, true);
			}
		}

		private void ExtendToLastNonEmptyRow()
		{
			SheetView sheet = GetSheetView();
			if (sheet != null)
			{
				MoveActiveRowSkippingHidden(sheet.NonEmptyRowCount - 1 - sheet.SelectionModel.LeadRow, false, true);
			}
		}

		private void MoveUpRowAfterReset()
		{
			SheetView sheet = GetSheetView();
			// Repaints are held from MarkPendingRepaint until FlushPendingRepaint, so the row
			// change is drawn once.
			MarkPendingRepaint();
			// In SingleSelect mode with nothing selected, offset 0 selects the current row instead
			// of stepping away from it. Both flags are false, so the active cell moves and the row
			// selection is replaced.
			if (sheet != null && sheet.EffectiveOperationMode == OperationMode.SingleSelect && sheet.SelectionCount == 0)
			{
				MoveActiveRowSkippingHidden(0, false, false);
			}
			else
			{
				MoveActiveRowSkippingHidden(-1, false, false);
			}
			FlushPendingRepaint(false);
		}

		private void MoveDownRowAfterReset()
		{
			SheetView sheet = GetSheetView();
			MarkPendingRepaint();
			// Same as MoveUpRowAfterReset but steps one row down when there is an existing
			// selection or a different mode.
			if (sheet != null && sheet.EffectiveOperationMode == OperationMode.SingleSelect && sheet.SelectionCount == 0)
			{
				MoveActiveRowSkippingHidden(0, false, false);
			}
			else
			{
				MoveActiveRowSkippingHidden(1, false, false);
			}
			FlushPendingRepaint(false);
		}
	}
}
