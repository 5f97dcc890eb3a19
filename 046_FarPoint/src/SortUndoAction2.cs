/*
 * Applies a sort to a sheet and records what is needed to reverse it. PerformUndoAction first
 * works out sortRange: the auto-filter sort range when range.Row is set, otherwise range's columns
 * over all rows. It then calls SaveUndoState and sorts by one of three routes: the auto-filter
 * Sort for a row-bounded range, SortRangeCore in range-sorting mode, or SortRowsCore otherwise.
 * Each route stores the resulting row order. Undo puts back the saved sort conditions, reverses
 * the sort through the matching route, and restores the sort indicator and row heights. Both
 * directions repaint sort headers and raise a state-changed event.
 */
using System;
using FarPoint.Win.Spread;
using System.ComponentModel;

class SortUndoAction2 : FarPoint.Win.Spread.UndoRedo.UndoAction
{
	private SheetView sheetView;
	
	private int sortedColumn;
	
	private bool sortAscending;
	
	private FarPoint.Win.Spread.Model.SortIndicator sortIndicator;
	
	/// <summary>
	/// Copy of the worksheet's auto-filter sort before the change, or null when it had no keys;
	/// stored as object and cast back to Sort in Undo.
	/// </summary>
	private object sortConditions;
	
	private GrapeCity.Spreadsheet.Sort newSort;
	
	private FarPoint.Win.Spread.Model.CellRange range;
	
	/// <summary>
	/// Assigned in PerformUndoAction before SaveUndoState runs, since SaveUndoState reads its rows
	/// for the range command and the auto heights.
	/// </summary>
	private FarPoint.Win.Spread.Model.CellRange sortRange;
	
	/// <summary>
	/// Row order produced by the sort; Undo hands it back to SortRangeCore or SortRowsCore, and
	/// redo uses it to move row heights.
	/// </summary>
	private int[] rowOrder;
	
	private int[] autoHeights;
	
	/// <summary>
	/// Created only for row-bounded ranges (range.Row != -1); Undo restores those cells directly
	/// from its snapshot instead of re-sorting.
	/// </summary>
	private GrapeCity.Spreadsheet.Commands.Command rangeCommand;
	
	public SortUndoAction2(SheetView sheetView, FarPoint.Win.Spread.Model.CellRange range, GrapeCity.Spreadsheet.Sort sort) : this(sheetView, range, sort, true)
	{
	}
	
	internal SortUndoAction2(SheetView sheetView, FarPoint.Win.Spread.Model.CellRange range, GrapeCity.Spreadsheet.Sort sort, bool performUndoAction) : base(performUndoAction)
	{
		this.sheetView = sheetView;
		this.newSort = sort;
		this.range = range;
	}
	
	public override string ToString()
	{
		return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.SortFilter.Sort", null);
	}
	
	/// <summary>
	/// The action is refused only when it is Enabled, the Protect legacy flag is clear, and either
	/// the sheet is locked for sorting or the sheet is protected and the range bounds are locked.
	/// </summary>
	internal override bool IsApplicableInView(SpreadView view)
	{
		if (Enabled) {
			var ws = this.sheetView.Worksheet;
			if ((ws.WorkbookImpl.LegacyBehaviorsValue & LegacyBehaviors.Protect) == LegacyBehaviors.None) {
				if (!SpreadView.IsSheetUnlockedFor(ws, GrapeCity.Spreadsheet.WorksheetLocks.Sort)) {
					return false;
				}
				if (ws.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None) {
					// Whole-column sorts (Row == -1) outside range-sorting mode skip the
					// locked-bounds check.
					if (this.sheetView.AutoSortEnhancedMode == SortingMode.RangeSorting || this.range.Row != -1) {
						if (view.GetSheetView().IsBoundsLocked(this.range.Row, this.range.Column, this.range.Row2, this.range.Column2))
							return false;
					}
				}
			}
		}
		return true;
	}
	
	protected override bool SaveUndoState()
	{
		if (this.sheetView != null) {
			if (this.range.Row != -1) {
				// The snapshot covers sortRange, the range actually reordered, which for a
				// row-bounded sort is the filter's sort range rather than the requested range.
				GrapeCity.Spreadsheet.Reference reference = new GrapeCity.Spreadsheet.Reference(this.sortRange.Row, this.sortRange.Column, this.sortRange.Row2, this.sortRange.Column2);
				var r = new GrapeCity.Spreadsheet.Reference[] { reference };
				rangeCommand = new GrapeCity.Spreadsheet.Commands.RangeActionsCommand(this.sheetView.Worksheet, r, GrapeCity.Spreadsheet.ManipulationOptions.All);
				rangeCommand.SaveUndoState();
			}
			if (this.sheetView.Worksheet.AutoFilter.Sort.Count != 0) {
				// A copy of the sort (range, keys, header and case settings) is kept to put back on undo.
				var savedSort = new GrapeCity.Spreadsheet.Sort(this.sheetView.Worksheet);
				savedSort.SetRange(this.sheetView.Worksheet.AutoFilter.Sort.Range);
				SortApplier.CopySort(savedSort, this.sheetView.Worksheet.AutoFilter.Sort, true);
				this.sortConditions = savedSort;
			} else {
				this.sortConditions = null;
			}
			this.sortedColumn = this.sheetView.autoSortedColumn;
			this.sortAscending = this.sheetView.autoSortAscending;
			this.sortIndicator = this.sheetView.GetColumnSortIndicator(this.sortedColumn);
			RalraNo spread = this.sheetView.GetFirstOwnerSpread();
			if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0) {
				this.autoHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights(this.sheetView.Worksheet, this.sortRange.Row, this.sortRange.Row2, true);
			} else {
				this.autoHeights = null;
			}
			// True only when a sort existed before; PerformUndoAction ignores this value, so state
			// is saved either way.
			return this.sortConditions != null;
		}
		return false;
	}
	
	public override bool Undo(object sender)
	{
		if (this.sheetView != null) {
			InvalidateSortHeaders();
			var sort = this.sheetView.Worksheet.AutoFilter.Sort;
			// The saved keys go back into the worksheet sort first, so the core sort calls below
			// read the restored conditions from it.
			SortApplier.CopySort(sort, this.sortConditions as GrapeCity.Spreadsheet.Sort, true);
			if (this.sheetView.AutoSortEnhancedMode == SortingMode.RangeSorting || this.range.Row != -1) {
				if (this.range.Row != -1) {
					if (this.rangeCommand != null) {
						this.rangeCommand.Undo(false);
					}
				} else {
					// Range-sorting mode over whole columns: re-sorts sortRange with the restored
					// keys and the row order recorded by PerformUndoAction.
					this.sheetView.SortRangeCore(this.sortRange.Row, this.sortRange.Column, this.sortRange.RowCount, this.sortRange.ColumnCount, true, (this.sortConditions != null) ? SortApplier.GetSortInfos(sort) : null, this.rowOrder, false, sort, null);
				}
			} else {
				int[] newOrder;
				// Row-sorting mode: reverses through SortRowsCore using the recorded row order and
				// the sheet's frozen-row settings; the resulting order is discarded.
				this.sheetView.SortRowsCore(this.sortRange.Row, this.sortRange.RowCount, (this.sortConditions != null) ? SortApplier.GetSortInfos(sort) : null, true, true, this.rowOrder, out newOrder, this.sheetView.AutoSortFrozenRows, this.sheetView.AutoSortTrailingFrozenRows, false, sort, null, true);
			}
			this.sheetView.autoSortedColumn = this.sortedColumn;
			this.sheetView.autoSortAscending = this.sortAscending;
			this.sheetView.SetColumnSortIndicator(this.sortedColumn, this.sortIndicator);
			FarPoint.Win.Spread.SpreadWinUIManager manager = this.sheetView.GetFirstOwnerSpread().Workbook.WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
			if (manager != null) {
				manager.RaiseStateChanged(this.CreateStateEventArgs());
			}
			// Saved heights are written back from sortRange.Row and every view is refreshed;
			// without them only the sort headers are repainted.
			if (this.autoHeights != null) {
				GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights(this.sheetView.Worksheet, this.autoHeights, this.sortRange.Row);
				this.sheetView.RefreshSpreadViews();
			} else {
				this.InvalidateSortHeaders();
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Builds a worksheet sort notification. When the active cell lies inside the sorted range, a
	/// full worksheet cell update is merged in with ActiveCellChanged forced false.
	/// </summary>
	private GrapeCity.Spreadsheet.UI.StateEventArgs CreateStateEventArgs()
	{
		GrapeCity.Spreadsheet.UI.StateEventArgs state = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs {
			Sort = true
		};
		if (this.range.Contains(this.sheetView.ActiveRowIndex, this.sheetView.ActiveColumnIndex)) {
			var sc = new GrapeCity.Spreadsheet.UI.CellStateEventArgs();
			sc.Combine(GrapeCity.Spreadsheet.UI.StateEventArgs.GetFullUpdateEventArgs(GrapeCity.Spreadsheet.UI.StateType.Worksheet));
			sc.ActiveCellChanged = false;
			state = state.Combine(sc);
		}
		return state;
	}
	
	private void InvalidateSortHeaders()
	{
		var autoFilter = this.sheetView.Worksheet.AutoFilter;
		if (autoFilter != null) {
			var sort = autoFilter.Sort;
			if (sort.Count != 0) {
				GrapeCity.Spreadsheet.Reference range = autoFilter.Range;
				// With a row-bounded filter range, the filter's first row is repainted across its
				// columns. Otherwise, the column header of each sort key is repainted, mapped from
				// model to view column when the sheet has column mapping.
				bool showIndicator = range.Row != -1;
				if (showIndicator) {
					foreach (SpreadView view in this.sheetView.SpreadViews) {
						view.InvalidateCells(range.Row, range.Column, 1, range.ColumnCount);
					}
				} else {
					foreach (SpreadView view2 in this.sheetView.SpreadViews) {
						for (int j = 0, k = sort.Count; j < k; j++) {
							int index = this.sheetView.HasColumnMapping ? this.sheetView.GetViewColumnFromModelColumn(((GrapeCity.Spreadsheet.ISortFields)sort)[j].Key.Column) : ((GrapeCity.Spreadsheet.ISortFields)sort)[j].Key.Column;
							view2.InvalidateColumnHeaderCells(-1, index, -1, 1);
						}
					}
				}
			}
		}
	}
	
	public override bool PerformUndoAction(object sender)
	{
		if (this.sheetView != null) {
			this.InvalidateSortHeaders();
			int row = this.range.Row;
			int startRow = this.range.Row;
			int rowCount = this.range.RowCount;
			// A whole-column range covers every row: for example, Row -1 on a 100-row sheet gives
			// startRow 0 and rowCount 100.
			if (startRow == -1) {
				startRow = 0;
				rowCount = this.sheetView.RowCount;
			}
			GrapeCity.Spreadsheet.AutoFilter autoFilter = this.sheetView.Worksheet.AutoFilter;
			GrapeCity.Spreadsheet.Reference filterRange = autoFilter.Sort.Range;
			if (row != -1) {
				this.sortRange = new FarPoint.Win.Spread.Model.CellRange(filterRange);
			} else {
				this.sortRange = new FarPoint.Win.Spread.Model.CellRange(startRow, this.range.Column, rowCount, this.range.ColumnCount);
			}
			this.SaveUndoState();
			bool sorted = false;
			RalraNo spread = this.sheetView.GetFirstOwnerSpread();
			bool updateRowHeight = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0;
			if (this.sheetView.AutoSortEnhancedMode == SortingMode.RangeSorting || row != -1) {
				if (row != -1) {
					// A new sort with no keys clears the sort and resets the row order, and this
					// still counts as a successful sort.
					if (this.newSort.Count != 0) {
						SortApplier.CopySort(autoFilter.Sort, this.newSort, true);
						// A non-int[] result from Apply leaves rowOrder null and marks the sort as
						// failed.
						var sortResult = autoFilter.Sort.Apply(true, this.sheetView.AutoSortFrozenRows, false) as int[];
						sorted = sortResult != null;
						this.rowOrder = sortResult;
					} else {
						this.sheetView.Worksheet.AutoFilter.Sort.Clear();
						this.sheetView.ResetRowOrder(true);
						sorted = true;
					}
				} else {
					var sortInfos = SortApplier.GetSortInfos(this.newSort);
					if (sortInfos != null && sortInfos.Length != 0) {
						sorted = (this.rowOrder = this.sheetView.SortRangeCore(startRow, this.range.Column, rowCount, this.range.ColumnCount, true, sortInfos, null, true, this.newSort, autoFilter)) != null;
					} else {
						this.sheetView.Worksheet.AutoFilter.Sort.Clear();
						sorted = true;
					}
				}
			} else {
				var sortData = SortApplier.GetSortInfos(this.newSort);
				if (sortData != null && sortData.Length != 0) {
					sorted = this.sheetView.SortRowsCore(startRow, rowCount, sortData, true, false, null, out this.rowOrder, this.sheetView.AutoSortFrozenRows, this.sheetView.AutoSortTrailingFrozenRows, true, this.newSort, autoFilter, true);
				} else {
					this.sheetView.Worksheet.AutoFilter.Sort.Clear();
					this.sheetView.ResetRowOrder(true);
					sorted = true;
				}
			}
			// A failed sort is rolled back at once through Undo using the state just saved.
			if (!sorted) {
				this.Undo(sender);
			} else if (updateRowHeight && this.sheetView.AutoSortEnhancedMode != SortingMode.ViewIndex && this.rowOrder != null) {
				this.sheetView.Worksheet.ApplySortedRowHeights(0, this.sortRange.Column, this.sortRange.Column2, this.rowOrder);
			}
			// Clears the sheet's single-column auto-sort state and the indicator of the column
			// recorded in SaveUndoState.
			this.sheetView.autoSortedColumn = -1;
			this.sheetView.SetColumnSortIndicator(this.sortedColumn, FarPoint.Win.Spread.Model.SortIndicator.None);
			this.InvalidateSortHeaders();
			// Column header cells of the requested range are repainted only for whole-column
			// sorts.
			bool showIndicator = row != -1;
			foreach (SpreadView view in this.sheetView.SpreadViews) {
				if (!showIndicator) {
					view.InvalidateColumnHeaderCells(this.range.Row, this.range.Column, this.range.RowCount, this.range.ColumnCount);
				}
			}
			if (sorted) {
				FarPoint.Win.Spread.SpreadWinUIManager manager = this.sheetView.GetFirstOwnerSpread().Workbook.WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
				if (manager != null) {
					manager.RaiseStateChanged(this.CreateStateEventArgs());
				}
			}
			return sorted;
		}
		return false;
	}
}
