using System;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// Defines an action (such as a delete) that can be undone and redone with the UndoRedoManager class.
	/// </summary>
	public class AutoSortColumnUndoAction : FarPoint.Win.Spread.UndoRedo.UndoAction
	{
		/// <summary>
		/// Defines the undo action to sort a spread view control with the UndoRedoManager class.
		/// </summary>
		protected SheetView sheetView;
		/// <summary>
		/// Defines the undo action to sort a column with the UndoRedoManager class.
		/// </summary>
		protected int column;
		/// <summary>
		/// Defines the row indexes to be sorted.
		/// </summary>
		protected object[] viewRowIndexes;
		/// <summary>
		/// Defines the previous column number.
		/// </summary>
		protected int prevColumn;
		/// <summary>
		/// Indicates whether the column is in an ascending order.
		/// </summary>
		protected bool prevAscending;
        /// <summary>
        /// Stores the enhanced sort settings before sorting.
        /// </summary>
        private EnhancedSortInfo sortInfo = null;
		/// <summary>
		/// Constructs a new instance of the AutoSortColumnUndoAction class. 
		/// </summary>
		/// <param name="sheetView">Defines the undo action to sort a spread view control with the UndoRedoManager class.</param>
		/// <param name="column">Defines the undo action to sort a column with the UndoRedoManager class.</param>
		public AutoSortColumnUndoAction(SheetView sheetView, int column) : this(sheetView, column, false)
		{
        }
        internal AutoSortColumnUndoAction(SheetView sheetView, int column, bool mergedUndo) : base(mergedUndo)
        {
            this.sheetView = sheetView;
            this.column = column;
        }
        /// <summary>
        /// Save the undo state.
        /// </summary>
        /// <returns>
        /// True if the undo state is saved; otherwise, False
        /// </returns>
        protected override bool SaveUndoState()
        {
            if (sheetView != null)
            {
                this.viewRowIndexes = sheetView.Models.GetViewRowToModelRowArray();
                // These sheet fields keep the last sorted column and direction, so they are saved
                // to restore the previous sort on undo.
                this.prevColumn = sheetView.activeSpreadViewIndex;
                this.prevAscending = sheetView.isActivationPending;
                if (sheetView.EnhancedSortInfo != null)
                {
                    sortInfo = new EnhancedSortInfo(sheetView.EnhancedSortInfo);
                }
                else
                {
                    sortInfo = null;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Performs the Action.
        /// </summary>
        /// <param name="sender">The object that initiated the action.</param>
        /// <returns>
        /// True if the action is performed; otherwise, False
        /// </returns>
        public override bool PerformUndoAction(object sender)
        {
            if (SaveUndoState() && sheetView != null)
            {
                bool ascending = true;
                // Sorting the column that was last sorted ascending reverses it. Any other case
                // sorts ascending.
                if (column == prevColumn && prevAscending)
                {
                    ascending = false;
                }
                if (0 <= column && column < sheetView.ColumnCount)
                {
                    sheetView.AutoSortColumn(column, ascending);
                    sheetView.activeSpreadViewIndex = column;
                    sheetView.isActivationPending = ascending;
                    sheetView.EnhancedSortInfo = null;
                    SpreadView spreadView = sender as SpreadView;
                    RalraNo ralraNo = null;
                    if (spreadView != null)
                    {
                        ralraNo = spreadView.Owner;
                    }
                    int row = spreadView != null ? spreadView.FindVisibleRowForward(0, false) : -1;
                    if (ralraNo != null && row > -1)
                    {
                        if (sheetView.ActiveRowIndex != row || sheetView.ActiveColumnIndex != column)
                        {
                            // The active cell moves to the first visible row of the sorted column
                            // only if the leave-cell handler does not cancel it. The handler may
                            // change row and column.
                            if (!ralraNo.RaiseLeaveCell(spreadView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref row, ref column))
                            {
                                sheetView.SetActiveCell(row, column);
                                ralraNo.RaiseEnterCell(spreadView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                                if ((sheetView.EffectiveSelectionUnit & SelectionUnit.Column) == SelectionUnit.Column)
                                {
                                    sheetView.SelectionModel.SetSelection(-1, column, -1, 1);
                                }
                            }
                        }
                    }
                    sheetView.RefreshSpreadViews();
                    return true;
                }
            }
            return false;
        }

        public override bool Undo(object sender)
        {
            if (sheetView != null)
            {
                // When a valid earlier sorted column exists, undo re-sorts by that column and
                // direction. Otherwise it restores the saved row order directly.
                if (0 <= prevColumn && prevColumn < sheetView.ColumnCount)
                {
                    sheetView.SetActiveCell(0, prevColumn);
                    if ((sheetView.EffectiveSelectionUnit & SelectionUnit.Column) == SelectionUnit.Column)
                    {
                        sheetView.SelectionModel.SetSelection(-1, prevColumn, -1, 1);
                    }
                    sheetView.AutoSortColumn(prevColumn, prevAscending);
                    sheetView.activeSpreadViewIndex = prevColumn;
                    sheetView.isActivationPending = prevAscending;
                }
                else
                {
                    object[] currentViewRowIndexes = sheetView.Models.GetViewRowToModelRowArray();
                    // This restores the view-to-model row order saved before the sort and clears
                    // the sort indicator.
                    sheetView.Models.SetModelRows(viewRowIndexes);
                    sheetView.activeSpreadViewIndex = -1;
                    sheetView.SetColumnSortIndicator(column, SortIndicator.None);
                    int length = currentViewRowIndexes.Length;
                    // This loop only steps over runs of rows whose order changed. It assumes both
                    // arrays have the same length.
                    for (int r2 = 0; r2 < length; r2++)
                    {
                        if ((int)currentViewRowIndexes[r2] != (int)viewRowIndexes[r2])
                        {
                            int r = r2 + 1;
                            while (r < length && (int)currentViewRowIndexes[r] != (int)viewRowIndexes[r])
                            {
                                r++;
                            }
                            r2 = r;
                        }
                    }
                }
                if (sortInfo != null)
                {
                    sheetView.EnhancedSortInfo = new EnhancedSortInfo(sortInfo);
                }
                else
                {
                    sheetView.EnhancedSortInfo = null;
                }

                // Sparkline formulas are reloaded because the row order under them has changed.
                sheetView.ReloadSparklineFormulas();
                return true;
            }
            return false;
        }
        /// <summary>
		/// Create a string that describes the undo action.
		/// </summary>
		/// <returns>A description of the action.</returns>
		public override string ToString()
		{
			return "AutoSort Column " + column.ToString();
        }

        internal override bool ShouldSuspendView(SpreadView spreadView)
        {
            if (Enabled)
            {
                var activeWorksheet = spreadView.GetSheetView().Worksheet;
                // The view is suspended unless the action is enabled, legacy protect is off, and
                // sorting is not allowed on the active worksheet.
                if (((activeWorksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) == 0) && !SpreadView.IsEditAllowed(activeWorksheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
