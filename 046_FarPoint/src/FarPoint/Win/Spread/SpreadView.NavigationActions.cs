/*
 * Implements the Spread view's navigation actions: moving the active cell, growing the selection,
 * switching sheets and scrolling panes. Cell moves compute a row/column offset from the active
 * cell, or from the selection's lead cell when extending. They pass that offset to
 * SelectCellWithFlags, MoveActiveCell or ExecuteCommand. Scroll actions compute a new top row or
 * left column for the active panes and mostly end in SetViewportPosition, which ends editing and
 * clamps before applying it. Row-mode actions go through MoveActiveRowBy, which skips hidden rows
 * and lets LeaveCell redirect or cancel, and then ExtendOrMoveActiveCell, which updates the active
 * cell and selection and raises the selection and EnterCell events. The sheet view from
 * GetSheetView is the shared state, and many actions return quietly when it is null.
 */
using System;
using System.Runtime.Serialization;

using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the user interface of the Spread control.
	/// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        #region Navigation Actions

        /// <summary>
        /// Steps one column backward in layout order. The column delta is -1 in left-to-right
        /// layout and +1 otherwise, so the move follows the visual direction.
        /// </summary>
        private void MoveColumnPrevious()
		{
            if (IsLeftToRight())
            {
                MoveActiveCellCore(0, -1, false, true, false, true, true);
                return;
            }
            MoveActiveCellCore(0, 1, false, true, false, true, true);
        }

		/// <summary>
		/// Mirror of MoveColumnPrevious. It differs only in the sign of the column delta and in
		/// passing true instead of false as the fifth argument to MoveActiveCellCore.
		/// </summary>
		private void MoveColumnNext()
		{
			if (IsLeftToRight())
			{
				MoveActiveCellCore(0, 1, false, true, true, true, true);
				return;
			}
			MoveActiveCellCore(0, -1, false, true, true, true, true);
		}

		/// <summary>
		/// Row moves go through ExecuteCommand with a (row, column) delta. Up and down differ only
		/// in the sign and in the fourth argument, which is false for up and left and true for down
		/// and right, as in the column commands below.
		/// </summary>
		private void MoveRowUp()
		{
			ExecuteCommand(-1, 0, true, false, false, null, false);
		}

		private void MoveRowDown()
		{
			ExecuteCommand(1, 0, true, true, false, null, false);
		}

		/// <summary>
		/// Forwards the caller's doNormalAction and isInFilterBar flags and passes no command
		/// object.
		/// </summary>
		private void MoveColumnLeftWithSelection(bool doNormalAction, bool isInFilterBar = false)
		{
			ExecuteCommand(0, -1, true, false, doNormalAction, 
				null, isInFilterBar);
		}

		/// <summary>
		/// Unlike the other column moves, this one forwards the caller's command object and returns
		/// the CommandResult from ExecuteCommand, so the caller can act on the outcome.
		/// </summary>
		private GrapeCity.Spreadsheet.Commands.CommandResult MoveColumnRightCommand(
			bool doNormalAction, GrapeCity.Spreadsheet.Commands.Command cmd, bool isInFilterBar = false)
		{
			return ExecuteCommand(0, 1, true, true, doNormalAction, cmd, isInFilterBar);
		}

		/// <summary>
		/// Calls the nine-argument ExecuteCommandCore directly, where the moves above go through
		/// the seven-argument ExecuteCommand. The direction argument again follows left (false)
		/// versus right (true).
		/// </summary>
		private void SelectColumnLeft()
		{
			ExecuteCommandCore(0, -1, true, false, false, true, false, null, false);
		}

		private void SelectColumnRight()
		{
			ExecuteCommandCore(0, 1, true, true, false, true, false, null, false);
		}

		/// <summary>
		/// The column delta is minus the active column, so the target column is 0 while the row
		/// steps by one: from (5, 7) the move lands on (4, 0). MoveDownToRowStart does the same
		/// downward and passes true as the last flag instead of false.
		/// </summary>
		private void MoveUpToRowStart()
		{
            SheetView view = GetSheetView();
            if (view != null)
			    MoveActiveCell(-1, -view.ActiveColumnIndex, false, true, false);
		}

		private void MoveDownToRowStart()
		{
            SheetView view = GetSheetView();
            if (view != null)
			    MoveActiveCell(1, -view.ActiveColumnIndex, false, true, true);
		}

		/// <summary>
		/// Same pattern with the axes swapped: the row delta cancels the active row and the column
		/// steps by one, so from (5, 7) the move lands on (0, 6).
		/// </summary>
		private void MoveLeftToColumnStart()
		{
            SheetView view = GetSheetView();
            if (view != null)
			    MoveActiveCell(-view.ActiveRowIndex, -1, false, true, false);
		}

		private void MoveRightToColumnStart()
		{
            SheetView view = GetSheetView();
            if (view != null)
			    MoveActiveCell(-view.ActiveRowIndex, 1, false, true, true);
		}

        /// <summary>
        /// Pages by the count CountRowsFromBottom returns for the active row pane, measured from
        /// the active row. The final false separates these plain moves from the Extend* versions
        /// further down, which pass true and measure from the lead row.
        /// </summary>
        private void PageUpViewportRows()
        {
            SheetView view = GetSheetView();
            if (view != null)
                SelectCellWithFlags(-CountRowsFromBottom(GetActiveRowPaneIndex(), view.ActiveRowIndex), 0, false);
        }

        /// <summary>
        /// Downward counterpart: CountVisibleRows from the active row gives a positive row delta.
        /// </summary>
        private void PageDownViewportRows()
        {
            SheetView view = GetSheetView();
            if (view != null)
                SelectCellWithFlags(CountVisibleRows(GetActiveRowPaneIndex(), view.ActiveRowIndex), 0, false);
        }

        /// <summary>
        /// Column counterparts of the page moves. CountColumnsFromRight sizes a move to the left
        /// and CountVisibleColumns a move to the right, both counted from the active column in the
        /// active column pane.
        /// </summary>
        private void PageLeftViewportColumns()
        {
            SheetView view = GetSheetView();
            if (view != null)
                SelectCellWithFlags(0, -CountColumnsFromRight(GetActiveColumnPaneIndex(), view.ActiveColumnIndex), false);
        }

        private void PageRightViewportColumns()
        {
            SheetView view = GetSheetView();
            if (view != null)
                SelectCellWithFlags(0, CountVisibleColumns(GetActiveColumnPaneIndex(), view.ActiveColumnIndex), false);
        }

        /// <summary>
        /// Offsets are relative, so subtracting the active row targets row 0. MoveToBottomRow uses
        /// RowCount - 1 - active row: with 100 rows and the active row at 10 that gives +89 and
        /// lands on row 99.
        /// </summary>
        private void MoveToTopRow()
		{
            SheetView view = GetSheetView();
            if (view != null)
			    SelectCellWithFlags(-view.ActiveRowIndex, 0, false);
		}

		private void MoveToBottomRow()
		{
            SheetView view = GetSheetView();
            if (view != null)
			    SelectCellWithFlags(view.RowCount-1-view.ActiveRowIndex, 0, false);
		}

		/// <summary>
		/// Targets row NonEmptyRowCount - 1 the same way: with 40 non-empty rows and the active row
		/// at 50, the delta is -11 and the target is row 39.
		/// </summary>
		private void MoveToLastNonEmptyRow()
		{
            SheetView view = GetSheetView();
            if (view != null)
			    SelectCellWithFlags((view.NonEmptyRowCount-1)-view.ActiveRowIndex, 0, false);
		}

		/// <summary>
		/// Computes a leftward offset from the active column. The RowBands array of the layout is
		/// searched with Array.BinarySearch, so it must hold column indices in ascending order.
		/// Without pins, or past the last pinned index, the offset simply cancels the active
		/// column.
		/// </summary>
		private void MoveToFirstUnpinnedColumn()
		{
            SheetView view = GetSheetView();
            if (view != null)
            {
                int col = view.ActiveColumnIndex;
                int start = view.FrozenColumnCount;

                if (IsPinnedColumnAvailable())
                {
                    int[] pinCols = GetViewportLayout(true).RowBands;
                    if (col <= pinCols[pinCols.Length - 1])
                    {
                        // A non-negative result means the active column is itself in the pin list
                        // at position index. The offset adds the frozen column count: with 2
                        // frozen columns, pins {3, 5, 7} and the active column 5, index is 1 and
                        // the delta is -3.
                        int index = Array.BinarySearch(pinCols, col);
                        if (index >= 0)
                        {
                            SelectCellWithFlags(0, -(index + start), false);
                            return;
                        }
                        // Here the active column is not pinned but lies before the last pin. The
                        // count starts at the number of pins and grows by one for each further
                        // index NextUnpinnedIndex yields before reaching the active column. The
                        // offset again adds the frozen count.
                        int pinCount = pinCols.Length;
                        int lastPinIndex = NextUnpinnedIndex(start, view.ColumnCount - 1, pinCols);
                        while (lastPinIndex < col)
                        {
                            lastPinIndex = NextUnpinnedIndex(lastPinIndex + 1, view.ColumnCount - 1, pinCols);
                            pinCount++;
                        }
                        SelectCellWithFlags(0, -(pinCount + start), false);
                        return;
                    }
                }
                // Reached when no pinned columns are available or the active column lies beyond
                // the last pin. The offset lands on column 0.
                SelectCellWithFlags(0, -view.ActiveColumnIndex, false);
            }
        }

		/// <summary>
		/// Uses the pin list only when the active column is itself pinned; the binary search again
		/// needs RowBands sorted ascending. Otherwise the offset ColumnCount - 1 - active column
		/// targets the last column.
		/// </summary>
		private void MoveToLastUnpinnedColumn()
		{
            SheetView view = GetSheetView();
            if (view != null)
            {
                int col = view.ActiveColumnIndex;

                if (IsPinnedColumnAvailable())
                {
                    int[] pinCols = GetViewportLayout(true).RowBands;
                    int index = Array.BinarySearch(pinCols, col);
                    if (index >= 0)
                    {
                        // The pin position plus the frozen count becomes a distance from the last
                        // column. With 10 columns, 2 frozen and the active column at position 1 of
                        // the pin list, index becomes 3 and the delta passed is 6.
                        index += view.FrozenColumnCount;
                        int count = view.ColumnCount - 1 - index;
                        SelectCellWithFlags(0, count, false);
                        return;
                    }
                }
                SelectCellWithFlags(0, view.ColumnCount - 1 - view.ActiveColumnIndex, false);
            }
        }

		/// <summary>
		/// Column counterpart of MoveToLastNonEmptyRow; the target column index is
		/// NonEmptyColumnCount - 1.
		/// </summary>
		private void MoveToLastNonEmptyColumn()
		{
            SheetView view = GetSheetView();
            if (view != null)
			    SelectCellWithFlags(0, (view.NonEmptyColumnCount-1)-view.ActiveColumnIndex, false);
		}

        /// <summary>
        /// Hands the move to the boolean overload of MoveActiveCell; MoveToLastCell passes false
        /// where this passes true.
        /// </summary>
        private void MoveToFirstCell()
        {
            SheetView view = GetSheetView();
            if (view != null)
            {
                MoveActiveCell(true);
            }
        }

        /// <summary>
        /// DisplayFormulas is written through the IWorksheetView cast and read through the View
        /// property directly. The new value is the negation, so each call flips the display.
        /// RaiseChanged is called after the flip so the view's change notification follows the new
        /// state.
        /// </summary>
        private void ToggleFormulaDisplay()
        {
            SheetView view = GetSheetView();
            if (view != null)
            {
                ((GrapeCity.Spreadsheet.IWorksheetView)view.Worksheet.View).DisplayFormulas = !view.Worksheet.View.DisplayFormulas;
                view.RaiseChanged();
            }
        }

        private void MoveToLastCell()
        {
            SheetView view = GetSheetView();
            if (view != null)
            {
                MoveActiveCell(false);
            }
        }

        /// <summary>
        /// Moves both axes at once toward (NonEmptyRowCount - 1, NonEmptyColumnCount - 1). From (3,
        /// 4) with 20 non-empty rows and 6 non-empty columns, the offsets are (16, 1).
        /// </summary>
        private void MoveToLastCellWithData()
        {
            SheetView view = GetSheetView();
            if (view != null)
                SelectCellWithFlags(
                    view.NonEmptyRowCount - 1 - view.ActiveRowIndex,
                    view.NonEmptyColumnCount - 1 - view.ActiveColumnIndex,
                    false);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// A sheet is a candidate for previous/next navigation only when IsSheetShown accepts it.
        /// The index goes straight into Sheets, so it must be in range; both callers keep it in
        /// range through their loop bounds.
        /// </summary>
        private bool IsSheetNavigable(int selectionIndex)
        {
            return IsSheetShown(Sheets[selectionIndex]);
        }

        /// <summary>
        /// When FocusTarget exists and is visible, the command acts on its text instead: a
        /// non-empty text selection collapses to its start and the sheet stays unchanged. Otherwise
        /// it scans leftward from the sheet before the active one and activates the first navigable
        /// sheet. On the first sheet, or when none qualifies, nothing changes.
        /// </summary>
        private void ActivatePreviousSheet()
        {
            if (FocusTarget != null && FocusTarget.Visible)
            {
                if (FocusTarget.SelectionLength != 0)
                {
                    FocusTarget.Select(FocusTarget.SelectionStart, 0);
                }
            }
            else 
            {
                for (int i = this.ActiveSheetIndex - 1; i >= 0; --i)
                {
                    if (IsSheetNavigable(i))
                    {
                        ActivateSheet(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// When the workbook reports AllSheetsVisibleOrSelected, the target is activated by
        /// selecting a one-element worksheet array on the workbook. Otherwise it is set through
        /// ActiveSheetIndex. Both sheet-stepping actions route through here.
        /// </summary>
        private void ActivateSheet(int i)
        {
            SpreadWorkbookImpl nc = spreadControl.Workbook;
            if (nc.AllSheetsVisibleOrSelected)
            {
                GrapeCity.Spreadsheet.Workbook workbook = nc;
                var sheet = workbook.Sheets[i] as GrapeCity.Spreadsheet.Worksheet;
                workbook.Select(true, new GrapeCity.Spreadsheet.Worksheet[] { sheet });
            }
            else
            {
                ActiveSheetIndex = i;
            }
        }


        /// <summary>
        /// Mirror of ActivatePreviousSheet. A text selection in the visible FocusTarget collapses
        /// to its end (start plus length); otherwise the scan runs rightward up to Sheets.Count -
        /// 1. After a switch, ScrollTabsToIndex is called with the new ActiveSheetIndex.
        /// </summary>
        private void ActivateNextSheet()
        {
            if (FocusTarget != null && FocusTarget.Visible)
            {
                int len = FocusTarget.SelectionLength;
                if (len != 0)
                {
                    FocusTarget.Select(FocusTarget.SelectionStart + len, 0);
                }
            }
            else
            {
                for (int i = this.ActiveSheetIndex + 1; i < Sheets.Count; ++i)
                {
                    if (IsSheetNavigable(i))
                    {
                        ActivateSheet(i);
                        ScrollTabsToIndex(ActiveSheetIndex);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The one-step moves return quietly unless the view exists and is a worksheet. They then
        /// move by one cell with the last flag set to true, unlike the page and edge moves in the
        /// region above, which pass false.
        /// </summary>
        private void MoveUpOneRow()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            SelectCellWithFlags(-1, 0, true);
        }

        private void MoveDownOneRow()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            SelectCellWithFlags(1, 0, true);
        }

        private void MoveLeftOneColumn()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            SelectCellWithFlags(0, -1, true);
        }

        private void MoveRightOneColumn()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            SelectCellWithFlags(0, 1, true);
        }

        /// <summary>
        /// Back and forward follow layout direction: back is column -1 in left-to-right layout and
        /// +1 otherwise. MoveForwardOneColumn uses the opposite signs.
        /// </summary>
        private void MoveBackOneColumn()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            if (IsLeftToRight())
            {
                SelectCellWithFlags(0, -1, true);
            }
            else
            {
                SelectCellWithFlags(0, 1, true);
            }
        }

        private void MoveForwardOneColumn()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            if (IsLeftToRight())
            {
                SelectCellWithFlags(0, 1, true);
            }
            else
            {
                SelectCellWithFlags(0, -1, true);
            }
        }

        /// <summary>
        /// The Extend* page moves measure from SelectionModel.LeadRow or LeadColumn rather than the
        /// active cell, so repeated calls keep stepping from the moving end of the selection. They
        /// pass true as the last flag.
        /// </summary>
        private void ExtendPageUpRows()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            int rowPane = GetActiveRowPaneIndex();
            int currentRow = view.SelectionModel.LeadRow;
            SelectCellWithFlags(-CountRowsFromBottom(rowPane, currentRow), 0, true);
        }

        private void ExtendPageDownRows()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            int rowPane = GetActiveRowPaneIndex();
            int currentRow = view.SelectionModel.LeadRow;
            SelectCellWithFlags(CountVisibleRows(rowPane, currentRow), 0, true);
        }

        private void ExtendPageLeftColumns()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            int columnPane = GetActiveColumnPaneIndex();
            int currentCol = view.SelectionModel.LeadColumn;
            SelectCellWithFlags(0, -CountColumnsFromRight(columnPane, currentCol), true);
        }

        private void ExtendPageRightColumns()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            int columnPane = GetActiveColumnPaneIndex();
            int currentCol = view.SelectionModel.LeadColumn;
            SelectCellWithFlags(0, CountVisibleColumns(columnPane, currentCol), true);
        }

        /// <summary>
        /// From lead row r, the offset -r targets row 0. ExtendToBottomRow and
        /// ExtendToLastNonEmptyRow use RowCount - 1 - r and NonEmptyRowCount - 1 - r in the same
        /// way.
        /// </summary>
        private void ExtendToTopRow()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            int currentRow = view.SelectionModel.LeadRow;
            SelectCellWithFlags(-currentRow, 0, true);
        }

        private void ExtendToBottomRow()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            int currentRow = view.SelectionModel.LeadRow;
            SelectCellWithFlags(view.RowCount-1-currentRow, 0, true);
        }

        private void ExtendToLastNonEmptyRow()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            int currentRow = view.SelectionModel.LeadRow;
            SelectCellWithFlags(view.NonEmptyRowCount-1-currentRow, 0, true);
        }

        /// <summary>
        /// Column counterparts of the row extensions: -LeadColumn reaches column 0, and ColumnCount
        /// - 1 - LeadColumn reaches the last column.
        /// </summary>
        private void ExtendToFirstColumn()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            int currentColumn = view.SelectionModel.LeadColumn;
            SelectCellWithFlags(0, -currentColumn, true);
        }

        private void ExtendToLastColumn()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            int currentColumn = view.SelectionModel.LeadColumn;
            SelectCellWithFlags(0, view.ColumnCount-1-currentColumn, true);
        }

        private void ExtendToLastNonEmptyColumn()
        {
            SheetView view = GetSheetView();
            if (view == null || !view.IsWorksheet)
                return;
            int currentColumn = view.SelectionModel.LeadColumn;
            SelectCellWithFlags(0, view.NonEmptyColumnCount-1-currentColumn, true);
        }

        /// <summary>
        /// The corner extensions move both axes from the lead cell. Unlike the single-axis
        /// extensions, they check only for a null view, not IsWorksheet.
        /// </summary>
        private void ExtendToTopLeftCell()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            int currentRow = view.SelectionModel.LeadRow;
            int currentColumn = view.SelectionModel.LeadColumn;
            SelectCellWithFlags(-currentRow, -currentColumn, true);
        }

        private void ExtendToBottomRightCell()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            int currentRow = view.SelectionModel.LeadRow;
            int currentColumn = view.SelectionModel.LeadColumn;
            SelectCellWithFlags(view.RowCount-1-currentRow, view.ColumnCount-1-currentColumn, true);
        }

        private void ExtendToLastNonEmptyCell()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            int currentRow = view.SelectionModel.LeadRow;
            int currentColumn = view.SelectionModel.LeadColumn;
            SelectCellWithFlags(view.NonEmptyRowCount-1-currentRow, view.NonEmptyColumnCount-1-currentColumn, true);
        }

        /// <summary>
        /// Common sink for the Scroll* methods. It ends in-cell editing, but only when
        /// formulaEditor is null, and returns if StopCellEditing refuses. It then finishes any
        /// annotation text edit or shape tracking, clamps the inputs, and applies the new top row
        /// and left column.
        /// </summary>
        private void SetViewportPosition(int rowPane, int columnPane, int row, int column)
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            if (formulaEditor == null)
                if (!StopCellEditing())
                    return;

            if (spreadControl.AnnotationHandler.IsEditing)
            {
                spreadControl.AnnotationHandler.EndTextEdit(this, false);
            }
            else if (spreadControl.AnnotationHandler.IsTracking)
            {
                spreadControl.AnnotationHandler.FinishShapeEdit();
            }

            // Panes are floored at 0 and row and column are clamped into the sheet, so callers can
            // pass raw arithmetic. A row of -3 becomes 0, and 250 on a 100-row sheet becomes 99;
            // with RowCount 0 the Min gives -1 and the Max raises it to 0.
            rowPane = Math.Max(0, rowPane);
            columnPane = Math.Max(0, columnPane);
            row = Math.Max(0, Math.Min(row, view.RowCount - 1));
            column = Math.Max(0, Math.Min(column, view.ColumnCount - 1));

            // Each axis is set only when it differs from the current viewport origin, so an
            // unchanged axis causes no setter call.
            if (row != GetViewportTopRow(rowPane))
                SetViewportTopRow(rowPane, row, false);
            if (column != GetViewportLeftColumn(columnPane))
                SetViewportLeftColumn(columnPane, column, false);
        }

        /// <summary>
        /// FindVisibleRow resolves the current top row to a visible one, and FindPreviousVisibleRow
        /// searches back from the row above it. When the found row has zero height there is no
        /// scroll up. Instead, outside row-by-row scroll mode and when the pane has a nonzero top
        /// offset, the top is reset to the visible top row, removing that offset.
        /// </summary>
        private void ScrollRowUp()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            int leftColumn = GetViewportLeftColumn(columnPane);
            int row = FindPreviousVisibleRow(FindVisibleRow(topRow, false) - 1, false);
            SheetView view = GetSheetView();
            if (view.GetRowHeight(row) != 0)
            {
                SetViewportPosition(rowPane, columnPane, row, leftColumn);
                return;
            }
            if (verticalScrollMode != VerticalScrollMode.Row && GetViewportTopOffset(rowPane) != 0)
                SetViewportTopRow(rowPane, FindVisibleRow(topRow, false), false);
        }

        /// <summary>
        /// Scrolls to the next visible row after the one now at the top; SetViewportPosition clamps
        /// past the last row.
        /// </summary>
        private void ScrollRowDown()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            int leftColumn = GetViewportLeftColumn(columnPane);
            int row = FindVisibleRow(FindVisibleRow(topRow, false) + 1, false);
            SetViewportPosition(rowPane, columnPane, row, leftColumn);
        }

        /// <summary>
        /// Moves the left column by one raw index without skipping hidden columns. At column 0,
        /// ScrollColumnLeft passes -1 and SetViewportPosition clamps it back to 0.
        /// </summary>
        private void ScrollColumnLeft()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            int leftColumn = GetViewportLeftColumn(columnPane);
            SetViewportPosition(rowPane, columnPane, topRow, leftColumn - 1);
        }

        private void ScrollColumnRight()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            int leftColumn = GetViewportLeftColumn(columnPane);
            SetViewportPosition(rowPane, columnPane, topRow, leftColumn + 1);
        }

        /// <summary>
        /// Skips hidden columns and follows layout direction: in left-to-right layout "left" is the
        /// previous visible column, and in right-to-left it is the next one. As in ScrollRowUp, a
        /// zero-width result leads only to the offset reset, and only outside column-by-column
        /// scroll mode.
        /// </summary>
        private void ScrollVisibleColumnLeft()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            int leftColumn = GetViewportLeftColumn(columnPane);
            int column = -1;
            if (IsLeftToRight())
                column = FindPreviousVisibleColumn(GetVisibleColumn(leftColumn, false, false) - 1, false, false);
            else
                column = GetVisibleColumn(GetVisibleColumn(leftColumn, false, false) + 1, false, false);
            SheetView view = GetSheetView();
            if (view.GetColumnWidth(column) != 0)
            {
                SetViewportPosition(rowPane, columnPane, topRow, column);
                return;
            }
            if (horizontalScrollMode != HorizontalScrollMode.Column && GetViewportLeftOffset(columnPane) != 0)
                SetViewportLeftColumn(columnPane, GetVisibleColumn(leftColumn, false, false), false);
        }

        /// <summary>
        /// Swaps the two searches of ScrollVisibleColumnLeft and has no offset-reset step, so a
        /// zero-width result leaves the viewport unchanged.
        /// </summary>
        private void ScrollVisibleColumnRight()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            int leftColumn = GetViewportLeftColumn(columnPane);
            int column = -1;
            if (IsLeftToRight())
                column = GetVisibleColumn(GetVisibleColumn(leftColumn, false, false) + 1, false, false);
            else
                column = FindPreviousVisibleColumn(GetVisibleColumn(leftColumn, false, false) - 1, false, false);
            SheetView view = GetSheetView();
            if (view.GetColumnWidth(column) != 0)
                SetViewportPosition(rowPane, columnPane, topRow, column);
        }

        /// <summary>
        /// Page scrolls move the viewport origin, not the active cell. The step is the count
        /// CountRowsFromBottom or CountVisibleRows (or their column versions) reports for the
        /// current top row or left column. Overshooting either end is clamped in
        /// SetViewportPosition.
        /// </summary>
        private void ScrollPageUp()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            int leftColumn = GetViewportLeftColumn(columnPane);
            SetViewportPosition(rowPane, columnPane, topRow - CountRowsFromBottom(rowPane, topRow), leftColumn);
        }

        private void ScrollPageDown()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            int leftColumn = GetViewportLeftColumn(columnPane);
            SetViewportPosition(rowPane, columnPane, topRow + CountVisibleRows(rowPane, topRow), leftColumn);
        }

        private void ScrollPageLeft()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            int leftColumn = GetViewportLeftColumn(columnPane);
            SetViewportPosition(rowPane, columnPane, topRow, leftColumn - CountColumnsFromRight(columnPane, leftColumn));
        }

        private void ScrollPageRight()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            int leftColumn = GetViewportLeftColumn(columnPane);
            SetViewportPosition(rowPane, columnPane, topRow, leftColumn + CountVisibleColumns(columnPane, leftColumn));
        }

        /// <summary>
        /// Edge scrolls keep the other axis where it is and send a fixed target: 0, RowCount - 1 or
        /// NonEmptyRowCount - 1. Only the ones that read the view check it for null.
        /// </summary>
        private void ScrollToTopRow()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int leftColumn = GetViewportLeftColumn(columnPane);
            SetViewportPosition(rowPane, columnPane, 0, leftColumn);
        }

        private void ScrollToLastRow()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int leftColumn = GetViewportLeftColumn(columnPane);
            SetViewportPosition(rowPane, columnPane, view.RowCount - 1, leftColumn);
        }

        private void ScrollToLastNonEmptyRow()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int leftColumn = GetViewportLeftColumn(columnPane);
            SetViewportPosition(rowPane, columnPane, view.NonEmptyRowCount - 1, leftColumn);
        }

        private void ScrollToLeftmostColumn()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            SetViewportPosition(rowPane, columnPane, topRow, 0);
        }

        private void ScrollToRightmostColumn()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            SetViewportPosition(rowPane, columnPane, topRow, view.ColumnCount - 1);
        }

        private void ScrollToLastNonEmptyColumn()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            int topRow = GetViewportTopRow(rowPane);
            SetViewportPosition(rowPane, columnPane, topRow, view.NonEmptyColumnCount - 1);
        }

        /// <summary>
        /// Both axes go to 0 while the panes stay the clamped active ones.
        /// </summary>
        private void ScrollToOrigin()
        {
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            SetViewportPosition(rowPane, columnPane, 0, 0);
        }

        private void ScrollToBottomRight()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            SetViewportPosition(rowPane, columnPane, view.RowCount - 1, view.ColumnCount - 1);
        }

        /// <summary>
        /// If NonEmptyRowCount and NonEmptyColumnCount are 0, both targets are -1, which
        /// SetViewportPosition clamps to 0.
        /// </summary>
        private void ScrollToLastNonEmptyCell()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            int rowPane = GetClampedActiveRowPane();
            int columnPane = GetClampedActiveColumnPane();
            SetViewportPosition(rowPane, columnPane, view.NonEmptyRowCount - 1, view.NonEmptyColumnCount - 1);
        }

        /// <summary>
        /// Applies a row move chosen by MoveActiveRowBy. Two flags pick one of four paths. With
        /// useNewSelection, either a single range is rebuilt around the row (extendSelection) or
        /// the whole row is toggled in or out of the selection. Without it, either the last range
        /// is extended to the row or the row becomes the selection. InvalidateSelections runs
        /// before and after, so areas of both the old and the new selection are invalidated.
        /// </summary>
        private void ExtendOrMoveActiveCell(int row, bool useNewSelection, bool extendSelection, int leftColumn)
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            int rowPane = GetActiveRowPaneIndex();
            row = Math.Max(0, Math.Min(row, view.RowCount - 1));
            int oldRow = view.ActiveRowIndex;
            int oldColumn = view.ActiveColumnIndex;
            InvalidateSelections(null);
            // allowMultipleSelection is true when SelectionBlockOptions is not None or the mode is
            // neither Normal nor ReadOnly. allowMultiRangeSelection is false only in MultiSelect,
            // and singleSelect is false in MultiSelect and ExtendedSelect. In RowMode all three
            // are true; in MultiSelect only the first is.
            bool allowMultipleSelection = (spreadControl.SelectionBlockOptions != SelectionBlockOptions.None
                                           || (view.OperationModeInternal != OperationMode.Normal
                                               && view.OperationModeInternal != OperationMode.ReadOnly));
            bool allowMultiRangeSelection = (view.OperationModeInternal != OperationMode.MultiSelect);
            bool singleSelect = (view.OperationModeInternal != OperationMode.MultiSelect
                                    && view.OperationModeInternal != OperationMode.ExtendedSelect);

            if (useNewSelection)
            {
                if (extendSelection)
                {
                    // selection out from current region to new region
                    CellRange range = null;
                    int lastRow = view.ActiveRowIndex;
                    int lastColumn = view.ActiveColumnIndex;
                    // In Normal and ReadOnly the new range is the single cell in column 0 of the
                    // row. Other modes use column -1 with count -1, the whole-row form used
                    // throughout this method. If either flag is false, range stays null and only
                    // the active cell moves below.
                    if (allowMultipleSelection && allowMultiRangeSelection)
                    {
                        if (view.OperationModeInternal == OperationMode.Normal
                            || view.OperationModeInternal == OperationMode.ReadOnly)
                        {
                            range = new CellRange(row, 0, 1, 1);
                        }
                        else
                        {
                            range = new CellRange(row, -1, 1, -1);
                        }
                    }
                    if (allowMultipleSelection && allowMultiRangeSelection)
                    {
                        // A true return from RaiseSelectionChanging cancels, as at every such call
                        // here. CanSelectRange refusing the range also stops the move before any
                        // state changes.
                        if (!CanSelectRange(view, range.Row, range.Column, range.Row2, range.Column2)
                            || Owner.RaiseSelectionChanging(this, range, lastRow, lastColumn))
                        {
                            return;
                        }
                    }
                    // The active column becomes leftColumn, which MoveActiveRowBy takes from a
                    // viewport's left column, not from the previous active column.
                    view.SetActiveCell(row, leftColumn, false);
                    if (allowMultipleSelection && allowMultiRangeSelection)
                    {
                        if (view.OperationModeInternal == OperationMode.Normal
                            || view.OperationModeInternal == OperationMode.ReadOnly)
                        {
                            view.SelectionModel.SetSelection(row, 0, 1, 1);
                        }
                        else
                        {
                            view.SelectionModel.SetSelection(row, -1, 1, -1);
                        }

                    }
                    ShowRow(rowPane, view.ActiveRowIndex, VerticalPosition.Nearest);
                    if (allowMultipleSelection && allowMultiRangeSelection)
                    {
                        // SelectionChanged reports the last range in the selection model.
                        Owner.RaiseSelectionChanged(this, view.SelectionModel[view.SelectionModel.Count - 1]);
                    }
                }
                else
                {
                    // Toggle path. The whole-row range is vetted before anything changes. If the
                    // row is already selected and is the only selection, all selections are
                    // cleared; if other ranges exist, just this row is removed, and either way the
                    // anchor returns to column 0 of the row. An unselected row is added beside the
                    // existing ranges.
                    var selRange = new CellRange(row, -1, 1, -1);
                    if (!CanSelectRange(view, selRange.Row, selRange.Column, selRange.Row2, selRange.Column2)
                        || Owner.RaiseSelectionChanging(this, selRange, view.ActiveRowIndex, view.ActiveColumnIndex))
                    {
                        return;
                    }
                    view.SetActiveCell(row, leftColumn, false);
                    if (view.SelectionModel.IsSelected(row, -1))
                    {
                        bool removeRange = false;
                        if (view.SelectionCount == 1)
                        {
                            CellRange range0 = view.SelectionModel[0];
                            if (range0.Row == row && range0.RowCount == 1 && range0.Column == -1)
                            {
                                removeRange = true;
                            }
                        }
                        if (removeRange)
                        {
                            view.Worksheet.View.ClearSelections(true);
                        }
                        else
                        {
                            view.SelectionModel.RemoveSelection(row, -1, 1, -1);
                        }
                        view.SelectionModel.SetAnchor(row, 0);
                    }
                    else
                    {
                        view.SelectionModel.AddSelection(row, -1, 1, -1);
                    }
                    ShowRow(rowPane, view.ActiveRowIndex, VerticalPosition.Nearest);
                    Owner.RaiseSelectionChanged(this, view.SelectionModel[view.SelectionModel.Count - 1]);
                }
                // EnterCell fires only when the row changed, with the clamped row and leftColumn.
                if (oldRow != row)
                {
                    this.Owner.RaiseEnterCell(this, row, leftColumn);
                }
            }
            else // use current selection
            {
                if (extendSelection)
                {
                    CellRange range = null;
                    bool addRequired = false;
                    // With no selection yet, a range is built at the active cell (a single cell in
                    // Normal and ReadOnly, the whole row otherwise) and marked for adding.
                    // Otherwise the last existing range is the one to extend.
                    if (view.SelectionModel.Count == 0)
                    {
                        if (view.OperationModeInternal == OperationMode.Normal
                            || view.OperationModeInternal == OperationMode.ReadOnly)
                        {
                            range = new CellRange(view.ActiveRowIndex, view.ActiveColumnIndex, 1, 1);
                        }
                        else
                        {
                            range = new CellRange(view.ActiveRowIndex, -1, 1, -1);
                        }
                        addRequired = true;
                    }
                    else
                    {
                        range = view.SelectionModel[view.SelectionModel.Count - 1];
                    }
                    if (!CanSelectRange(view, range.Row, range.Column, range.Row2, range.Column2))
                    {
                        return;
                    }
                    if (allowMultipleSelection)
                    {
                        // The seeded range is added only outside MultiSelect and ExtendedSelect.
                        // When the model implements IQuerySelection, GetExtendedSelection previews
                        // the result so SelectionChanging sees it rather than the starting range.
                        // lastRow is the bottom row of that range: a range starting at row 4 with
                        // 3 rows gives 6.
                        if (addRequired && singleSelect)
                        {
                            view.SelectionModel.AddSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
                        }
                        int lastRow = view.ActiveRowIndex, lastColumn = view.ActiveColumnIndex;
                        CellRange range1 = null;
                        if (view.SelectionModel is IQuerySelection)
                        {
                            range1 = ((IQuerySelection)view.SelectionModel).GetExtendedSelection(row, 0);
                            
                        }
                        if (range1 != null)
                        {
                            range = range1;
                        }
                        lastRow = range.Row + range.RowCount - 1;
                        if (Owner.RaiseSelectionChanging(this, range, lastRow, lastColumn))
                        {
                            return;
                        }
                        view.SelectionModel.ExtendSelection(row, 0);
                    }
                    // The viewport follows the lead row, the moving end of the selection, not the
                    // active row.
                    ShowRow(rowPane, view.SelectionModel.LeadRow, VerticalPosition.Nearest);
                    if (allowMultipleSelection)
                    {
                        Owner.RaiseSelectionChanged(this, range);
                    }
                }
                else
                {
                    // The active cell is set before SelectionChanging is raised, so a cancel
                    // returns with the active cell already moved. rangeValid holds the return of
                    // RaiseSelectionChanging, and true returns early as at the other calls.
                    // SingleSelect, RowMode and ExtendedSelect pass -1 as the event's column;
                    // other modes pass the active column.
                    view.SetActiveCell(row, leftColumn, false);
                    if (allowMultiRangeSelection)
                    {
                        if (allowMultipleSelection)
                        {
                            bool rangeValid = false;
                            if (view.OperationModeInternal == OperationMode.SingleSelect
                                || view.OperationModeInternal == OperationMode.RowMode
                                || view.OperationModeInternal == OperationMode.ExtendedSelect)
                            {
                                rangeValid = Owner.RaiseSelectionChanging(this, new CellRange(view.ActiveRowIndex, -1, 1, -1), view.ActiveRowIndex, -1);

                            }
                            else
                            {
                                rangeValid = Owner.RaiseSelectionChanging(this, new CellRange(view.ActiveRowIndex, -1, 1, -1), view.ActiveRowIndex, view.ActiveColumnIndex);
                            }
                            if (rangeValid)
                            {
                                return;
                            }
                            view.SelectionModel.SetSelection(row, -1, 1, -1);
                        }
                        ShowRow(rowPane, view.ActiveRowIndex, VerticalPosition.Nearest);
                        if (allowMultipleSelection)
                        {
                            Owner.RaiseSelectionChanged(this, view.SelectionModel[view.SelectionModel.Count - 1]);
                        }
                    }
                    else
                    {
                        // In MultiSelect the row is added beside the existing ranges instead of
                        // replacing them.
                        if (Owner.RaiseSelectionChanging(this, new CellRange(view.ActiveRowIndex, -1, 1, -1), view.ActiveRowIndex, view.ActiveColumnIndex))
                        {
                            return;
                        }
                        view.SelectionModel.AddSelection(row, -1, 1, -1);
                        ShowRow(rowPane, view.ActiveRowIndex, VerticalPosition.Nearest);
                        Owner.RaiseSelectionChanged(this, view.SelectionModel[view.SelectionModel.Count - 1]);
                    }
                }
                // Extending never raises EnterCell here; a plain move raises it when the row
                // changed.
                if (!extendSelection && oldRow != row)
                {
                    Owner.RaiseEnterCell(this, row, leftColumn);
                }
            }
            InvalidateSelections(null);
        }

        /// <summary>
        /// Shared by the row-mode commands below. The base row is the active row for a new
        /// selection or a plain move, and the lead row when extending the current selection; the
        /// delta is added and clamped. It gives up if rows aren't visible-available or if cell or
        /// filter-bar editing can't be stopped. It then skips zero-height rows, lets LeaveCell
        /// redirect or cancel, and hands the final row to ExtendOrMoveActiveCell.
        /// </summary>
        private void MoveActiveRowBy(int rowDelta, bool useNewSelection, bool extendSelection)
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;

            int targetRow;
            int currentRow = view.ActiveRowIndex;
            int currentColumn = view.ActiveColumnIndex;
            if (useNewSelection || !extendSelection)
            {
                targetRow = currentRow;
            }
            else
            {
                targetRow = view.SelectionModel.LeadRow;
            }
            int row = Math.Max(0, Math.Min(targetRow + rowDelta, view.RowCount - 1));
            if (!view.IsRowVisibleAvailable)
            {
                return;
            }
            if (!StopCellEditing())
            {
                return;
            }
            if (!StopFilterBarEditing())
            {
                return;
            }
            // left is the left column of the viewport in the pane that GetScrollableStartRow
            // picks, and becomes the active column of the target row.
            int left = 0;
            int freezeIndex = GetScrollableStartRow(view);
            left = Owner.GetViewportLeftColumn(freezeIndex);
            // Zero-height rows are skipped in the direction of travel, then backward when the
            // sheet's end is hit. Moving down onto row 5 with rows 5 and 6 hidden lands on 7.
            // Moving down to row 99 of 100 with rows 98 and 99 hidden comes back to 97.
            if (rowDelta < 0)
            {
                while (0 < row && view.GetRowHeight(row) == 0)
                    row--;
                while (row < view.RowCount - 1 && view.GetRowHeight(row) == 0)
                    row++;
            }
            else if (0 < rowDelta)
            {
                while (row < view.RowCount - 1 && view.GetRowHeight(row) == 0)
                    row++;
                while (0 < row && view.GetRowHeight(row) == 0)
                    row--;
            }

            // LeaveCell is raised only when the active row really changes and the move is not
            // extending. The handler receives row and left by ref and may change them, and a true
            // return cancels the move.
            if (useNewSelection || !extendSelection)
            {
                if (currentRow != row
                    && Owner.RaiseLeaveCell(this, view.ActiveRowIndex, view.ActiveColumnIndex, ref row, ref left))
                {
                    return;
                }
            }

            // The skip is repeated because the LeaveCell handler may have redirected row onto a
            // hidden row.
            if (rowDelta < 0)
            {
                while (0 < row && view.GetRowHeight(row) == 0)
                    row--;
                while (row < view.RowCount - 1 && view.GetRowHeight(row) == 0)
                    row++;
            }
            else if (0 < rowDelta)
            {
                while (row < view.RowCount - 1 && view.GetRowHeight(row) == 0)
                    row++;
                while (0 < row && view.GetRowHeight(row) == 0)
                    row--;
            }

            // Final pass moves upward off any remaining zero-height row; when rowDelta is 0 this
            // is the only skip applied.
            while (0 < row && view.GetRowHeight(row) == 0)
                row--;

            ExtendOrMoveActiveCell(row, useNewSelection, extendSelection, left);
        }

        /// <summary>
        /// Picks the column pane whose left column MoveActiveRowBy uses. It returns -1 when there
        /// are frozen leading columns, the sheet's column pane count when frozen trailing columns
        /// cover every column, and 0 otherwise.
        /// </summary>
        private int GetScrollableStartRow(SheetView view)
        {
            int showRowsPolicy = -2;
            if (view.FrozenColumnCount > 0)
                showRowsPolicy = -1;
            else if (view.FrozenTrailingColumnCount > 0 && view.FrozenTrailingColumnCount >= view.ColumnCount)
                showRowsPolicy = GetColumnPaneCountForSheet(view);
            else showRowsPolicy = 0;
            return showRowsPolicy;

        }


        /// <summary>
        /// Row-mode moves pass useNewSelection and extendSelection as true, so
        /// ExtendOrMoveActiveCell rebuilds a single-range selection on the target row when the mode
        /// flags allow it.
        /// </summary>
        private void MoveActiveRowUp()
        {
            MoveActiveRowBy(-1, true, true);
        }

        private void MoveActiveRowDown()
        {
            MoveActiveRowBy(1, true, true);
        }

        /// <summary>
        /// Page and edge row moves compute the delta from the active row, the base MoveActiveRowBy
        /// uses in this mode. With 100 rows and the active row at 10, MoveToBottomActiveRow passes
        /// +89.
        /// </summary>
        private void PageUpActiveRows()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            MoveActiveRowBy(-CountRowsFromBottom(GetActiveRowPaneIndex(), view.ActiveRowIndex), true, true);
        }

        private void PageDownActiveRows()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            MoveActiveRowBy(CountVisibleRows(GetActiveRowPaneIndex(), view.ActiveRowIndex), true, true);
        }

        private void MoveToTopActiveRow()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            MoveActiveRowBy(-view.ActiveRowIndex, true, true);
        }

        private void MoveToBottomActiveRow()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            MoveActiveRowBy(view.RowCount-1-view.ActiveRowIndex, true, true);
        }

        private void MoveToLastNonEmptyActiveRow()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            MoveActiveRowBy(view.NonEmptyRowCount-1-view.ActiveRowIndex, true, true);
        }

        /// <summary>
        /// Extend variants pass useNewSelection = false and extendSelection = true, so
        /// MoveActiveRowBy starts from the lead row and ExtendOrMoveActiveCell grows the last
        /// range.
        /// </summary>
        private void ExtendActiveRowUp()
        {
            MoveActiveRowBy(-1, false, true);
        }

        private void ExtendActiveRowDown()
        {
            MoveActiveRowBy(1, false, true);
        }

        /// <summary>
        /// The Select* row commands measure from the lead row because MoveActiveRowBy adds the
        /// delta to the lead row in this mode. From lead row 30, SelectToTopRow passes -30 and
        /// reaches row 0.
        /// </summary>
        private void SelectPageUpRows()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            MoveActiveRowBy(-CountRowsFromBottom(GetActiveRowPaneIndex(), view.SelectionModel.LeadRow), false, true);
        }

        private void SelectPageDownRows()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            MoveActiveRowBy(CountVisibleRows(GetActiveRowPaneIndex(), view.SelectionModel.LeadRow), false, true);
        }

        private void SelectToTopRow()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            MoveActiveRowBy(-view.SelectionModel.LeadRow, false, true);
        }

        private void SelectToBottomRow()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            MoveActiveRowBy(view.RowCount-1-view.SelectionModel.LeadRow, false, true);
        }

        private void SelectToLastNonEmptyRow()
        {
            SheetView view = GetSheetView();
            if (view == null)
                return;
            MoveActiveRowBy(view.NonEmptyRowCount-1-view.SelectionModel.LeadRow, false, true);
        }

        /// <summary>
        /// Both flags are false, so the plain-move path makes the target row the selection. In
        /// SingleSelect with nothing selected the delta is 0, re-selecting the active row;
        /// otherwise the delta is -1, clamped to row 0 when the active row is already 0.
        /// MarkInvalidated and FlushPendingInvalidations(false) bracket the move, and the flush
        /// runs after the selection has changed.
        /// </summary>
        private void ReturnToActiveRow()
        {
            SheetView view = GetSheetView();
            {
                MarkInvalidated();
                if (view != null  && view.OperationModeInternal == OperationMode.SingleSelect && view.SelectionCount == 0)
                {
                    MoveActiveRowBy(0, false, false);
                }
                else
                {
                    MoveActiveRowBy(-1, false, false);
                }
                FlushPendingInvalidations(false);
            }
        }

		#endregion
	}

}
