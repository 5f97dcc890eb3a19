/*
 * Records and reverses an automatic sort on one sheet column. PerformUndoAction first calls
 * SaveUndoState, so every redo takes a fresh snapshot before it sorts. The snapshot holds the row
 * view order, the sheet's last auto-sorted column and its direction, and a copy of the enhanced
 * sort settings. Undo then either re-sorts the previous column in its previous direction or, when
 * there was no previous column in range, puts back the saved row order. In both cases it restores
 * the sort settings and reloads formulas.
 */
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// 自动排序列撤消操作
    /// </summary>
    public class AutoSortColumnUndoAction : UndoAction
    {
		/// <summary>
		/// Built from EnhancedSortInfo when the snapshot is taken, and null when the sheet had
		/// none. Undo writes a new settings object built from this one back to the sheet.
		/// </summary>
		private global::EnhancedSortSettings savedSortSettings;

		#region 变量
		/// <summary>
		/// 工作表视图
		/// </summary>
		protected SheetView sheetView;

		/// <summary>
		/// 列
		/// </summary>
		protected int column;

		/// <summary>
		/// 视图行索引
		/// </summary>
		protected object[] viewRowIndexes;

		/// <summary>
		/// 前一个列
		/// </summary>
		protected int prevColumn;

		/// <summary>
		/// 前一个升序
		/// </summary>
		protected bool prevAscending;
		#endregion

		#region 构造函数
		/// <summary>
		/// 自动排序列撤消操作
		/// </summary>
		/// <param name="sheetView">工作表视图</param>
		/// <param name="column">列</param>
		public AutoSortColumnUndoAction(
			SheetView sheetView,
			int column)
			: this(sheetView, column, false)
		{

		}

		/// <summary>
		/// The public constructor passes false here. The value reaches the base class as Enabled,
		/// which decides whether IsApplicableInView checks sheet protection.
		/// </summary>
		internal AutoSortColumnUndoAction(
			SheetView sheetView,
			int column,
			bool enabled)
			: base(enabled)
		{
			this.sheetView = sheetView;
			this.column = column;
		}
		#endregion

		#region 方法

		/// <summary>
		/// 保存撤消状态
		/// </summary>
		/// <returns>撤消状态</returns>
		protected override bool SaveUndoState()
		{
			if (this.sheetView != null)
			{
				// Undo falls back to this row order when prevColumn is out of range.
				this.viewRowIndexes = this.sheetView.Models.GetRowViewOrder();
				this.prevColumn = this.sheetView.autoSortedColumn;
				this.prevAscending = this.sheetView.autoSortAscending;
				var groupingSortInfo = this.sheetView.EnhancedSortInfo;
				if (groupingSortInfo != null)
				{
					this.savedSortSettings = new global::EnhancedSortSettings(groupingSortInfo);
				}
				else
				{
					this.savedSortSettings = null;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// 执行撤消操作
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <returns>撤消操作</returns>
		/// <remarks>
		/// 执行此方法时会实现撤消操作。
		/// </remarks>
		public override bool PerformUndoAction(object sender)
		{
			bool result;
			if (this.SaveUndoState() && this.sheetView != null)
			{
				bool ascending = true;
				// The direction toggles only when the same column was last sorted ascending. For
				// example, prevColumn 3 ascending and column 3 gives descending; prevColumn 3
				// descending gives ascending again; column 5 after column 3 gives ascending.
				if (this.column == this.prevColumn && this.prevAscending)
				{
					ascending = false;
				}
				// An out-of-range column returns false without sorting, even though the snapshot
				// has already been taken.
				if (0 <= this.column && this.column < this.sheetView.ColumnCount)
				{
					this.sheetView.AutoSortColumn(this.column, ascending);
					this.sheetView.autoSortedColumn = this.column;
					this.sheetView.autoSortAscending = ascending;
					// The plain auto sort replaces any enhanced sort, so the settings are cleared
					// here and put back only by Undo.
					this.sheetView.EnhancedSortInfo = null;
					SpreadView spreadView = sender as SpreadView;
					RalraNo ownerSpread = null;
					if (spreadView != null)
					{
						ownerSpread = spreadView.Owner;
					}
					// Without a SpreadView this is -1, which skips the whole active-cell move
					// below.
					int focusRange = spreadView != null ? spreadView.FindVisibleRow(0, false) : -1;
					if (ownerSpread != null && focusRange > -1)
					{
						if (this.sheetView.ActiveRowIndex != focusRange || this.sheetView.ActiveColumnIndex != this.column)
						{
							// Both the target row and this.column are passed by ref, so a handler
							// may change them, including the field itself. A true result skips the
							// move.
							if (!ownerSpread.RaiseLeaveCell(spreadView, this.sheetView.ActiveRowIndex, this.sheetView.ActiveColumnIndex, ref focusRange, ref this.column))
							{
								this.sheetView.SetActiveCell(focusRange, this.column);
								ownerSpread.RaiseEnterCell(spreadView, this.sheetView.ActiveRowIndex, this.sheetView.ActiveColumnIndex);
								// When the selection unit includes columns, the whole sorted
								// column is selected as one column.
								if ((this.sheetView.SelectionUnitInternal & FarPoint.Win.Spread.Model.SelectionUnit.Column) == FarPoint.Win.Spread.Model.SelectionUnit.Column)
								{
									this.sheetView.SelectionModel.SetSelection(-1, this.column, -1, 1);
								}
							}
						}
					}
					this.sheetView.UpdateSpreadViews();
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// 撤消操作
		/// </summary>
		/// <returns>撤消操作</returns>
		public override bool Undo(object sender)
		{
			if (this.sheetView != null)
			{
				// A prevColumn of -1, which Undo stores after restoring a raw order, or any other
				// out-of-range value, takes the row-order branch instead.
				if (0 <= this.prevColumn && this.prevColumn < this.sheetView.ColumnCount)
				{
					// The active cell moves to row 0 of the previous column before that column is
					// re-sorted.
					this.sheetView.SetActiveCell(0, this.prevColumn);
					if ((this.sheetView.SelectionUnitInternal & FarPoint.Win.Spread.Model.SelectionUnit.Column) == FarPoint.Win.Spread.Model.SelectionUnit.Column)
					{
						this.sheetView.SelectionModel.SetSelection(-1, this.prevColumn, -1, 1);
					}
					this.sheetView.AutoSortColumn(this.prevColumn, this.prevAscending);
					this.sheetView.autoSortedColumn = this.prevColumn;
					this.sheetView.autoSortAscending = this.prevAscending;
				}
				else
				{
					object[] indexes = this.sheetView.Models.GetRowViewOrder();
					// The saved order replaces the current one outright, and the auto-sort column
					// is cleared to -1 together with this column's sort indicator.
					this.sheetView.Models.SetRowViewOrder(this.viewRowIndexes);
					this.sheetView.autoSortedColumn = -1;
					this.sheetView.SetColumnSortIndicator(this.column, FarPoint.Win.Spread.Model.SortIndicator.None);
					for (int i = indexes.Length, j = 0; j < i; j++)
					{
						if ((int)indexes[j] != (int)this.viewRowIndexes[j])
						{
							int k;
							for (k = j + 1; k < i; k++)
							{
								if ((int)indexes[k] == (int)this.viewRowIndexes[k])
								{
									break;
								}
							}
							j = k;
						}
					}
				}
				if (this.savedSortSettings != null)
				{
					this.sheetView.EnhancedSortInfo = new global::EnhancedSortSettings(this.savedSortSettings);
				}
				else
				{
					this.sheetView.EnhancedSortInfo = null;
				}
				// Formulas are reloaded after rows have moved, in both branches.
				this.sheetView.ReloadFormulas();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 获取显示返回或重新执行撤消操作的文本。
		/// </summary>
		/// <returns>该字符串显示返回或重新执行的撤消操作</returns>
		public override string ToString()
		{
			return "AutoSort Column " + this.column.ToString();
		}

		/// <summary>
		/// When Enabled, the action is refused only if the workbook lacks the Protect legacy
		/// behavior and the sheet is not unlocked for sorting.
		/// </summary>
		internal override bool IsApplicableInView(SpreadView view)
		{
			if (this.Enabled)
			{
				global::SpreadWorksheet2 worksheet = view.GetSheetView().Worksheet;
				if ((worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) == 0 && !SpreadView.IsSheetUnlockedFor(worksheet, WorksheetLocks.Sort))
				{
					return false;
				}
			}
			return true;
		}
		#endregion
	}
}
