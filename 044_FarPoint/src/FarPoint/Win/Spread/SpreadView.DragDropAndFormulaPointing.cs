/*
 * Implements block drag-and-drop of cells, whole rows and whole columns inside the spread view,
 * and the first steps of pointing at cells while a formula is being edited. StartDragDropping
 * records the selected block, widened to cover merged spans, along with the grab offset and the
 * panes. ContinueDragDropping follows the pointer, clamps the drop position, sets the cursor and,
 * for whole table rows or columns, tracks an insertion index. StopDragDropping checks the
 * restrictions, commits through an undo action, a table move or CopyRange/MoveRange, moves the
 * selection and resets the drag fields, so the three must run in that order. The formula members
 * track the sheet being edited, hide or show the editor, insert pointed references and build
 * structured table references.
 */
namespace FarPoint.Win.Spread
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.Serialization;
	using System.Windows.Forms;
	using FarPoint.Win.Spread.Model;
	using FarPoint.Win.Spread.UndoRedo;
	using GrapeCity.CalcEngine;

	public partial class SpreadView : IDisposable, ISerializable, IFormulaContext
	{
		/// <summary>
		/// Repaints the drag outline, padded by the focus size of an AltFocusIndicator skin so a
		/// wider focus frame is fully erased. Callers pass the block's start row, start column, row
		/// extent and column extent as oldY, oldX, newY and newX. Nothing is repainted while layout
		/// is suspended or invalidation is deferred.
		/// </summary>
		private void InvalidateDragArea(int x, int y, int oldY, int oldX, int newY, int newX)
		{
			if (this.LayoutSuspended || this.invalidationDeferred)
			{
				return;
			}
			// The padding stays zero unless the active skin model is an AltFocusIndicator.
			Size a = new Size();
			AltFocusIndicator skin = this.spreadControl.ActiveSkin.SkinModel as AltFocusIndicator;
			if (skin != null)
			{
				AltFocusIndicator.FocusRectStyle skinState = AltFocusIndicator.FocusRectStyle.Default;
				// A pending table row move asks the skin for its Column focus style, and a pending
				// column move asks for its Row style.
				if (this.isRowFocusPending)
				{
					skinState = AltFocusIndicator.FocusRectStyle.Column;
				}
				else if (this.isColumnFocusPending)
				{
					skinState = AltFocusIndicator.FocusRectStyle.Row;
				}
				a = skin.GetFocusSize(skinState);
			}
			this.InvalidateRangeWithPadding(oldY, oldX, newY, newX, true, false, a.Width, a.Height);
		}

		/// <summary>
		/// Returns the list held in CustomFillSeries.
		/// </summary>
		public CustomFillSeriesList CustomFillSeriesList
		{
			get
			{
				return this.CustomFillSeries;
			}
		}

		/// <summary>
		/// Repaints a fill range with the same padding as InvalidateDragArea, but it always uses
		/// the Default focus style.
		/// </summary>
		private void InvalidateFillArea(int x, int y, int oldY, int oldX, int newY, int newX)
		{
			if (this.LayoutSuspended || this.invalidationDeferred)
			{
				return;
			}
			Size a = new Size();
			AltFocusIndicator skin = this.spreadControl.ActiveSkin.SkinModel as AltFocusIndicator;
			if (skin != null)
			{
				a = skin.GetFocusSize(AltFocusIndicator.FocusRectStyle.Default);
			}
			this.InvalidateRangeWithPadding(oldY, oldX, newY, newX, true, false, a.Width, a.Height);
		}

		/// <summary>
		/// Repaints a cell range the same way as InvalidateFillArea, with Default focus padding,
		/// and skips the repaint under the same suspended or deferred conditions.
		/// </summary>
		private void InvalidateCellArea(int x, int y, int oldY, int oldX, int newY, int newX)
		{
			if (this.LayoutSuspended || this.invalidationDeferred)
			{
				return;
			}
			Size a = new Size();
			AltFocusIndicator skin = this.spreadControl.ActiveSkin.SkinModel as AltFocusIndicator;
			if (skin != null)
			{
				a = skin.GetFocusSize(AltFocusIndicator.FocusRectStyle.Default);
			}
			this.InvalidateRangeWithPadding(oldY, oldX, newY, newX, true, false, a.Width, a.Height);
		}

		/// <summary>
		/// Adjusts a start/length range after a block of columnCount items at dragTo is taken out.
		/// A range wholly after the block shifts left: start 10, dragTo 2, count 3 gives start 7. A
		/// range wholly before the block is left as it is. A range ending inside the block is cut
		/// at the block start. A range that runs past the block end keeps only the part after the
		/// block, and its start moves to the block end.
		/// </summary>
		private void AdjustRangeForMove(ref int start, ref int length, int dragTo, int columnCount)
		{
			// num is the exclusive end of the removed block and num2 is the exclusive end of the
			// range.
			int num = dragTo + columnCount;
			int num2 = start + length;
			if (start >= num)
			{
				start -= columnCount;
				return;
			}
			if (dragTo >= num2)
			{
				return;
			}
			if (num2 <= num)
			{
				num = Math.Max(dragTo, start);
				length = num - start;
				return;
			}
			length = num2 - num;
			start = num;
		}

		protected void StartDragDropping(int rowPane, int columnPane, int row, int column)
		{
			SheetView activeSheet = this.GetSheetView();
			if (activeSheet == null)
			{
				return;
			}
			CellRange selection;
			ISheetSelectionModel pSelection = activeSheet.SelectionModel;
			// The most recent selection range is the one dragged. With no selection, the anchor
			// cell is dragged as a 1x1 block.
			if (pSelection.Count > 0)
			{
				selection = pSelection[pSelection.Count - 1];
			}
			else
			{
				selection = new CellRange(pSelection.AnchorRow, pSelection.AnchorColumn, 1, 1);
			}
			// A single selected cell inside a merged span drags the whole span. This happens only
			// when no row or column view index remapping is set.
			if (selection.RowCount == 1 && selection.ColumnCount == 1)
			{
				CellRange span = activeSheet.SpanModel.Find(selection.Row, selection.Column);
				if (!activeSheet.Models.IsAnyRowViewIndexSet() && !activeSheet.Models.IsAnyColumnViewIndexSet() && span != null && span.Contains(selection))
				{
					selection = span;
				}
			}
			int startRow = selection.Row;
			int startColumn = selection.Column;
			int rowCount = selection.RowCount;
			int columnCount = selection.ColumnCount;
			int spannedRowCount;
			int num;
			// A row of -1 means whole columns are selected, so the span scan covers every row. A
			// column of -1 likewise means whole rows, and the scan covers every column.
			if (startRow == -1)
			{
				num = 0;
				spannedRowCount = activeSheet.RowCount;
			}
			else
			{
				num = startRow;
				spannedRowCount = rowCount;
			}
			int num2;
			int spannedColumnCount2;
			if (startColumn == -1)
			{
				num2 = 0;
				spannedColumnCount2 = activeSheet.ColumnCount;
			}
			else
			{
				num2 = startColumn;
				spannedColumnCount2 = columnCount;
			}
			// num3 and num4 grow until the block covers every span whose top-left cell lies inside
			// it. Any growth restarts the scan, because the larger block can hold more span
			// anchors. Example: a 2x2 block at (0,0) holding a 3x3 span anchored at (1,1) grows to
			// 4x4 and is scanned again. Spans anchored outside the block are not counted.
			int num3 = rowCount;
			int num4 = columnCount;
			bool flag;
			do
			{
				flag = false;
				spannedRowCount = Math.Max(spannedRowCount, num3);
				spannedColumnCount2 = Math.Max(spannedColumnCount2, num4);
				for (int i = num; i < num + spannedRowCount; i++)
				{
					for (int j = num2; j < num2 + spannedColumnCount2; j++)
					{
						selection = activeSheet.SpanModel.Find(i, j);
						if (selection != null && selection.Row == i && selection.Column == j)
						{
							if (num3 < i - num + selection.RowCount)
							{
								num3 = i - num + selection.RowCount;
								flag = true;
							}
							if (num4 < j - num2 + selection.ColumnCount)
							{
								num4 = j - num2 + selection.ColumnCount;
								flag = true;
							}
							if (flag)
							{
								break;
							}
						}
					}
					if (flag)
					{
						break;
					}
				}
			}
			while (flag);
			// Any open cell or filter-bar edit must commit first. If it refuses, no drag starts.
			if (this.EditMode && !this.StopCellEditing())
			{
				return;
			}
			if (this.FilterBarEditMode && !this.StopFilterBarEditing())
			{
				return;
			}
			// Blocks that straddle a pinned boundary cannot be dragged. This check uses the
			// selection size before span widening.
			if (this.IsCrossingPinnedBoundary(startRow, startColumn, startRow + rowCount - 1, startColumn + columnCount - 1))
			{
				return;
			}
			// From here, cachedRowOffset holds the column pane and
			// SelectionStartRow/SelectionStartColumn hold the selection's row and column counts.
			// dragRowSpan and lastRowIndex hold the span-widened extents, and dragOffsetRow/Column
			// hold the grab point relative to the block's top-left cell.
			this.isDragDropping = true;
			this.dragDroppingRowPane = rowPane;
			this.cachedRowOffset = columnPane;
			this.anchorRow3 = startRow;
			this.anchorColumn3 = startColumn;
			this.dragEndRow = startRow;
			this.dragEndColumn = startColumn;
			this.SelectionStartRow = rowCount;
			this.SelectionStartColumn = columnCount;
			this.dragOffsetRow = row - startRow;
			this.dragOffsetColumn = column - startColumn;
			this.isCopyDrag = (Control.ModifierKeys & Keys.Control) == Keys.Control;
			this.dragRowSpan = num3;
			this.lastRowIndex = num4;
			// Inside a table, a block that is not the whole data range but covers all of its data
			// rows becomes a pending column move. One that covers all of its data columns becomes
			// a pending row move. pendingFocusIndex starts at the block's own index, which means
			// no move yet.
			TableView tableAtCell = activeSheet.GetTable(this.anchorRow3, this.anchorColumn3);
			if (tableAtCell != null && !tableAtCell.DataRange.Equals(new CellRange(this.anchorRow3, this.anchorColumn3, this.SelectionStartRow, this.SelectionStartColumn)))
			{
				if (this.anchorRow3 == tableAtCell.DataRange.Row && this.SelectionStartRow == tableAtCell.DataRange.RowCount)
				{
					this.pendingFocusIndex = this.anchorColumn3;
					this.isColumnFocusPending = true;
				}
				else if (this.anchorColumn3 == tableAtCell.DataRange.Column && this.SelectionStartColumn == tableAtCell.DataRange.ColumnCount)
				{
					this.pendingFocusIndex = this.anchorRow3;
					this.isRowFocusPending = true;
				}
			}
			// Draws the outline at the starting position.
			this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.dragEndRow, this.dragEndColumn, this.SelectionStartRow, this.SelectionStartColumn);
		}

		protected void ContinueDragDropping(int x, int y)
		{
			SheetView activeSheet = this.GetSheetView();
			if (activeSheet == null)
			{
				return;
			}
			// The Shift state is kept in isResizing2. When Shift is held at release,
			// StopDragDropping skips the table move path.
			this.isResizing2 = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
			SheetSegment rowPaneRow = this.FindRowSegment(this.dragDroppingRowPane, y, true);
			AxisBand columnPaneColumn = this.FindColumnSegment(this.cachedRowOffset, x, true);
			CellSpan pane = this.GetCellEnd(this.dragDroppingRowPane, this.cachedRowOffset, x, y);
			int maximumRow = activeSheet.RowCount;
			int maximumColumn = activeSheet.ColumnCount;
			if (rowPaneRow != null && columnPaneColumn != null)
			{
				int row = rowPaneRow.Index;
				int tableColumn = columnPaneColumn.Index;
				// The drop's top-left cell is the pointer cell minus the grab offset, clamped so
				// the widened block stays on the sheet. Example: 100 rows, dragRowSpan 3, pointer
				// row 99, offset 0 gives min(99, 97) = 97. A whole-column drag (anchorRow3 of -1)
				// keeps -1.
				int idropIndex = ((this.anchorRow3 >= 0) ? Math.Max(0, Math.Min(row - this.dragOffsetRow, maximumRow - this.dragRowSpan)) : -1);
				int idropColumnIndex = ((this.anchorColumn3 >= 0) ? Math.Max(0, Math.Min(tableColumn - this.dragOffsetColumn, maximumColumn - this.lastRowIndex)) : -1);
				bool insideTable = false;
				// Table rows or columns are reordered only while the drop stays aligned with the
				// source on the other axis and the pointer is inside the same table's data range.
				if (this.isRowFocusPending && this.anchorColumn3 == idropColumnIndex || this.isColumnFocusPending && this.anchorRow3 == idropIndex)
				{
					TableView indropTable = activeSheet.GetTable(this.anchorRow3, this.anchorColumn3);
					if (indropTable != null && indropTable.DataRange.Contains(row, tableColumn, 1, 1))
					{
						insideTable = true;
						if (this.isRowFocusPending)
						{
							// pendingFocusIndex becomes the row the moved rows will land at. Below
							// the anchor, pointing past a row's middle selects that row, otherwise
							// the row above it. Above the anchor, pointing in a row's upper half
							// selects that row, otherwise the row below it. Example: anchor 5,
							// pointer in the top quarter of row 8, gives 7.
							int offset = row;
							if (row > this.anchorRow3)
							{
								offset = ((y - rowPaneRow.Origin) > rowPaneRow.Size / 2) ? row : (row - 1);
							}
							else if (row < this.anchorRow3)
							{
								offset = ((y - rowPaneRow.Origin) < rowPaneRow.Size / 2) ? row : (row + 1);
							}
							// The old marker is repainted before the index changes and the new one
							// after it. An index falling inside the dragged block snaps back to
							// the anchor, which means no move.
							if (offset != this.pendingFocusIndex)
							{
								this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.pendingFocusIndex, this.dragEndColumn, this.dragRowSpan, this.lastRowIndex);
								if (offset >= this.anchorRow3 && offset < this.anchorRow3 + this.SelectionStartRow)
								{
									this.pendingFocusIndex = this.anchorRow3;
								}
								else
								{
									this.pendingFocusIndex = offset;
								}
								this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.pendingFocusIndex, this.anchorColumn3, this.dragRowSpan, this.lastRowIndex);
							}
						}
						else if (this.isColumnFocusPending)
						{
							int offset = tableColumn;
							if (tableColumn > this.anchorColumn3)
							{
								// In right-to-left layout the halves are swapped, because column
								// positions run the other way.
								if (this.IsRightToLeft())
								{
									offset = ((x - columnPaneColumn.Start) > columnPaneColumn.Size / 2) ? (tableColumn - 1) : tableColumn;
								}
								else
								{
									offset = ((x - columnPaneColumn.Start) > columnPaneColumn.Size / 2) ? tableColumn : (tableColumn - 1);
								}
							}
							else if (tableColumn < this.anchorColumn3)
							{
								if (this.IsRightToLeft())
								{
									offset = ((x - columnPaneColumn.Start) < columnPaneColumn.Size / 2) ? (tableColumn + 1) : tableColumn;
								}
								else
								{
									offset = ((x - columnPaneColumn.Start) < columnPaneColumn.Size / 2) ? tableColumn : (tableColumn + 1);
								}
							}
							if (offset != this.pendingFocusIndex)
							{
								this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.dragEndRow, this.pendingFocusIndex, this.dragRowSpan, this.lastRowIndex);
								if (offset >= this.anchorColumn3 && offset < this.anchorColumn3 + this.SelectionStartColumn)
								{
									this.pendingFocusIndex = this.anchorColumn3;
								}
								else
								{
									this.pendingFocusIndex = offset;
								}
								this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.anchorRow3, this.pendingFocusIndex, this.dragRowSpan, this.lastRowIndex);
							}
						}
					}
				}
				// Once the pointer leaves the table, the marker is erased and pendingFocusIndex is
				// set to -1, so release does an ordinary block drop.
				if (!insideTable && this.pendingFocusIndex != -1)
				{
					if (this.isRowFocusPending)
					{
						this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.pendingFocusIndex, this.dragEndColumn, this.dragRowSpan, this.lastRowIndex);
					}
					else if (this.isColumnFocusPending)
					{
						this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.dragEndRow, this.pendingFocusIndex, this.dragRowSpan, this.lastRowIndex);
					}
					this.pendingFocusIndex = -1;
				}
				// From here, row and tableColumn hold the clamped drop position, not the pointer
				// cell.
				row = idropIndex;
				tableColumn = idropColumnIndex;
				this.isCopyDrag = ((Control.ModifierKeys & Keys.Control) == Keys.Control);
				if (this.dragEndRow != row || this.dragEndColumn != tableColumn)
				{
					// A drop that would straddle a pinned boundary is ignored, and the last valid
					// drop position is kept.
					if (this.IsCrossingPinnedBoundary(row, tableColumn, row + this.dragRowSpan - 1, tableColumn + this.lastRowIndex - 1))
					{
						return;
					}
					this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.dragEndRow, this.dragEndColumn, this.dragRowSpan, this.lastRowIndex);
					this.dragEndRow = row;
					this.dragEndColumn = tableColumn;
					this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.dragEndRow, this.dragEndColumn, this.dragRowSpan, this.lastRowIndex);
					// The No cursor shows when the drop passes the non-empty columns under column
					// data restriction, passes the non-empty rows under RuntimeAllowFlag, or would
					// conflict with spans.
					if ((activeSheet.IsColumnDataRestricted && this.dragEndColumn > activeSheet.NonEmptyColumnCount) || (activeSheet.RuntimeAllowFlag && this.dragEndRow > activeSheet.NonEmptyRowCount) || activeSheet.HasSpanConflictOnCopy(this.anchorRow3, this.anchorColumn3, this.dragEndRow, this.dragEndColumn, this.SelectionStartRow, this.SelectionStartColumn, (Control.ModifierKeys & Keys.Control) == Keys.Control))
					{
						this.spreadControl.Cursor = Cursors.No;
					}
					else
					{
						this.spreadControl.Cursor = ((this.customDragCursor != null) ? this.customDragCursor : SpreadView.DefaultDragCursor.Cursor);
					}
				}
			}
		}

		protected void StopDragDropping()
		{
			SheetView activeSheet = this.GetSheetView();
			if (activeSheet == null)
			{
				return;
			}
			this.isResizing2 = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
			CellRange newObject = null;
			bool dragToNonEmpty = false;
			bool moveToNonEmpty = false;
			this.isCopyDrag = ((Control.ModifierKeys & Keys.Control) == Keys.Control);
			int copyTag = this.isCopyDrag ? 1 : 0;
			// The target area scanned for existing values is the drop block, or the whole axis
			// when the drop index is -1. The result is passed to the DragDropBlock events as
			// dragToNonEmpty.
			int attemptToDragFromRow = (this.dragEndRow == -1) ? 0 : this.dragEndRow;
			int attemptToDragFromRowCount = (this.dragEndRow == -1) ? activeSheet.RowCount : this.SelectionStartRow;
			int attemptToDragFromColumn = (this.dragEndColumn == -1) ? 0 : this.dragEndColumn;
			int attemptToDragFromColumnCount = (this.dragEndColumn == -1) ? activeSheet.ColumnCount : this.SelectionStartColumn;
			string errorMessageOfColumn = ResourceHolder.Resources.GetString("Exception.MoveColumns.ColumnsRestricted.CantMoveEmptyBeforeData");
			string errorMessageOfColumn2 = ResourceHolder.Resources.GetString("Exception.MoveColumns.ColumnsRestricted.CantMoveDataAfterEmpty");
			string errorMessageOfRow = ResourceHolder.Resources.GetString("Exception.MoveRows.RowsRestricted.CantMoveEmptyBeforeData");
			string errorMessageOfRow2 = ResourceHolder.Resources.GetString("Exception.MoveRows.RowsRestricted.CantMoveDataAfterEmpty");
			bool cancelled = false;
			// Under column data restriction, a whole-column move may not put an empty column
			// before the last data column, or a data column past it. Example: NonEmptyColumnCount
			// 5, anchor 7, drop 2 is refused because 2 < 4. Copies are not checked.
			if (!this.isCopyDrag && activeSheet.IsColumnDataRestricted && this.anchorRow3 == -1)
			{
				int lastNonEmptyColumnIndex = activeSheet.NonEmptyColumnCount;
				if (this.anchorColumn3 >= lastNonEmptyColumnIndex && this.dragEndColumn < lastNonEmptyColumnIndex - 1)
				{
					cancelled = true;
					this.isDragDropping = false;
					InvalidOperationException invalidOperationException = new InvalidOperationException(errorMessageOfColumn);
					// The message box is shown only when RaiseEditError returns false.
					if (!this.spreadControl.RaiseEditError(this, true, EditError.ColumnRestricted, -1, this.anchorColumn3, errorMessageOfColumn, invalidOperationException, false))
					{
						MessageBox.Show(errorMessageOfColumn, SpreadResources.HelpStrings.GetString("RalraNo.DragDropError"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
				else if (this.anchorColumn3 < lastNonEmptyColumnIndex && this.dragEndColumn >= lastNonEmptyColumnIndex)
				{
					cancelled = true;
					this.isDragDropping = false;
					InvalidOperationException invalidOperationException2 = new InvalidOperationException(errorMessageOfColumn2);
					if (!this.spreadControl.RaiseEditError(this, true, EditError.ColumnRestricted, -1, this.anchorColumn3, errorMessageOfColumn2, invalidOperationException2, false))
					{
						MessageBox.Show(errorMessageOfColumn2, SpreadResources.HelpStrings.GetString("RalraNo.DragDropError"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
			// The same checks apply to whole-row moves when RuntimeAllowFlag is set. They run only
			// if the column checks did not already cancel the drop.
			if (!cancelled && !this.isCopyDrag && activeSheet.RuntimeAllowFlag && this.anchorColumn3 == -1)
			{
				int lastNonEmptyRowIndex = activeSheet.NonEmptyRowCount;
				if (this.anchorRow3 >= lastNonEmptyRowIndex && this.dragEndRow < lastNonEmptyRowIndex - 1)
				{
					cancelled = true;
					this.isDragDropping = false;
					InvalidOperationException invalidOperationException3 = new InvalidOperationException(errorMessageOfRow);
					if (!this.spreadControl.RaiseEditError(this, true, EditError.RowRestricted, this.anchorRow3, -1, errorMessageOfRow, invalidOperationException3, false))
					{
						MessageBox.Show(errorMessageOfRow, SpreadResources.HelpStrings.GetString("RalraNo.DragDropError"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
				else if (this.anchorRow3 < lastNonEmptyRowIndex && this.dragEndRow >= lastNonEmptyRowIndex)
				{
					cancelled = true;
					this.isDragDropping = false;
					InvalidOperationException invalidOperationException4 = new InvalidOperationException(errorMessageOfRow2);
					if (!this.spreadControl.RaiseEditError(this, true, EditError.RowRestricted, this.anchorRow3, -1, errorMessageOfRow2, invalidOperationException4, false))
					{
						MessageBox.Show(errorMessageOfRow2, SpreadResources.HelpStrings.GetString("RalraNo.DragDropError"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
			if (!cancelled)
			{
				ISheetDataModel sheetDataModel = activeSheet.DataModel;
				// The scan stops at the first non-null value.
				for (int i = attemptToDragFromRow; i < attemptToDragFromRow + attemptToDragFromRowCount && !dragToNonEmpty; i++)
				{
					for (int j = attemptToDragFromColumn; j < attemptToDragFromColumn + attemptToDragFromColumnCount; j++)
					{
						if (sheetDataModel.GetValue(i, j) != null)
						{
							dragToNonEmpty = true;
							break;
						}
					}
				}
				this.isDragDropping = false;
				// isCommittingMove stays true through the commit and until pendingRangeUpdates has
				// been applied below.
				this.isCommittingMove = true;
				// The table reorder path is taken when Shift is not held and a pending insertion
				// index survived the drag.
				if (!this.isResizing2 && this.pendingFocusIndex != -1)
				{
					TableView sourceTable = activeSheet.GetTable(this.anchorRow3, this.anchorColumn3);
					try
					{
						// The table is changed only when the legacy Protect behavior is on or the
						// sheet is unprotected. Otherwise the marker is just erased. Indexes are
						// passed relative to the table's data range: DataRange.Row 10, anchor 12
						// and pending index 15 become 2 and 5.
						bool changeAll = (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || !activeSheet.Protect;
						if (this.isRowFocusPending)
						{
							if (changeAll)
							{
								if (this.UndoEnabled)
								{
									this.UndoManager.PerformUndoAction(new TableMoveUndoAction(activeSheet, sourceTable, this.anchorRow3 - sourceTable.DataRange.Row, this.pendingFocusIndex - sourceTable.DataRange.Row, this.SelectionStartRow, true));
								}
								else
								{
									sourceTable.MoveTableRows(this.anchorRow3 - sourceTable.DataRange.Row, this.pendingFocusIndex - sourceTable.DataRange.Row, this.SelectionStartRow);
								}
							}
							this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.pendingFocusIndex, this.dragEndColumn, this.dragRowSpan, this.lastRowIndex);
						}
						else if (this.isColumnFocusPending)
						{
							if (changeAll)
							{
								if (this.UndoEnabled)
								{
									this.UndoManager.PerformUndoAction(new TableMoveUndoAction(activeSheet, sourceTable, this.anchorColumn3 - sourceTable.DataRange.Column, this.pendingFocusIndex - sourceTable.DataRange.Column, this.SelectionStartColumn, false));
								}
								else
								{
									sourceTable.MoveTableColumns(this.anchorColumn3 - sourceTable.DataRange.Column, this.pendingFocusIndex - sourceTable.DataRange.Column, this.SelectionStartColumn);
								}
							}
							this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.dragEndRow, this.pendingFocusIndex, this.dragRowSpan, this.lastRowIndex);
						}
					}
					catch (Exception ex)
					{
						// Any failure of the table move is reported through RaiseEditError with
						// the exception's message. A message box is the fallback.
						InvalidOperationException invalidOperationException5 = new InvalidOperationException(ex.Message);
						if (!this.spreadControl.RaiseEditError(this, true, EditError.ColumnRestricted, -1, this.anchorColumn3, errorMessageOfColumn, invalidOperationException5, false))
						{
							MessageBox.Show(ex.Message, SpreadResources.HelpStrings.GetString("RalraNo.DragDropError"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
				}
				else if (this.UndoEnabled)
				{
					// With undo enabled, the whole drop goes through CellDragDropUndoAction, and
					// the restriction, span and protection checks below are not run here. A
					// selection one row or column thick passes the span-widened extent instead.
					UndoManager.PerformUndoAction(new CellDragDropUndoAction(activeSheet, this.anchorRow3, this.anchorColumn3, (this.SelectionStartRow == 1) ? this.dragRowSpan : this.SelectionStartRow, (this.SelectionStartColumn == 1) ? this.lastRowIndex : this.SelectionStartColumn, this.dragEndRow, this.dragEndColumn, this.isCopyDrag, true));
				}
				else if (!activeSheet.IsColumnDataRestricted || this.dragEndColumn <= activeSheet.NonEmptyColumnCount)
				{
					if (!activeSheet.RuntimeAllowFlag || this.dragEndRow <= activeSheet.NonEmptyRowCount)
					{
						if (!activeSheet.HasSpanConflictOnCopy(this.anchorRow3, this.anchorColumn3, this.dragEndRow, this.dragEndColumn, this.SelectionStartRow, this.SelectionStartColumn, this.isCopyDrag))
						{
							// Dropping back onto the source skips the copy or move, but the
							// selection is still reset below.
							if (this.anchorRow3 != this.dragEndRow || this.anchorColumn3 != this.dragEndColumn)
							{
								newObject = new CellRange(this.dragEndRow, this.dragEndColumn, this.SelectionStartRow, this.SelectionStartColumn);
								// The target counts as protected when the sheet is protected and
								// the target cells are locked. A -1 start covers the entire axis.
								// Whole-column and whole-row drops also check header and footer
								// locks, and a move also checks that the source cells are not
								// locked.
								bool isProtected = activeSheet.IsCellRangeLocked((this.dragEndRow == -1) ? 0 : this.dragEndRow, (this.dragEndColumn == -1) ? 0 : this.dragEndColumn, (this.SelectionStartRow == -1) ? activeSheet.RowCount : (this.dragEndRow + this.SelectionStartRow - 1), (this.SelectionStartColumn == -1) ? activeSheet.ColumnCount : (this.dragEndColumn + this.SelectionStartColumn - 1)) && activeSheet.Protect;
								if (this.dragEndRow == -1 && !isProtected)
								{
									isProtected = (activeSheet.IsColumnHeaderRangeLocked(newObject) || activeSheet.IsColumnFooterRangeLocked(newObject));
								}
								if (this.dragEndColumn == -1 && !isProtected)
								{
									isProtected = activeSheet.IsRowHeaderRangeLocked(newObject);
								}
								if (!isProtected && !this.isCopyDrag)
								{
									isProtected = (activeSheet.IsCellRangeLocked((this.anchorRow3 == -1) ? 0 : this.anchorRow3, (this.anchorColumn3 == -1) ? 0 : this.anchorColumn3, (this.SelectionStartRow == -1) ? activeSheet.RowCount : (this.anchorRow3 + this.SelectionStartRow - 1), (this.SelectionStartColumn == -1) ? activeSheet.ColumnCount : (this.anchorColumn3 + this.SelectionStartColumn - 1)) && activeSheet.Protect);
								}
								// Handlers of the DragDropBlock event may change copyTag,
								// moveToNonEmpty and isProtected through their ref arguments, and
								// those values decide what happens next.
								this.spreadControl.RaiseDragDropBlock(this, this.anchorRow3, this.anchorColumn3, (this.SelectionStartRow == -1) ? -1 : (this.anchorRow3 + this.SelectionStartRow - 1), (this.SelectionStartColumn == -1) ? -1 : (this.anchorColumn3 + this.SelectionStartColumn - 1), this.dragEndRow, this.dragEndColumn, (this.SelectionStartRow == -1) ? -1 : (this.dragEndRow + this.SelectionStartRow - 1), (this.SelectionStartColumn == -1) ? -1 : (this.dragEndColumn + this.SelectionStartColumn - 1), dragToNonEmpty, ref copyTag, ref moveToNonEmpty, ref isProtected);
								if (!isProtected)
								{
									// Open editors are closed before the sheet data changes.
									if (this.editorControl != null)
									{
										this.StopCellEditing();
									}
									if (this.filterBarControl != null)
									{
										this.StopFilterBarEditing();
									}
									if (copyTag == 1)
									{
										activeSheet.CopyRange(this.anchorRow3, this.anchorColumn3, this.dragEndRow, this.dragEndColumn, this.SelectionStartRow, this.SelectionStartColumn, moveToNonEmpty);
									}
									else
									{
										activeSheet.MoveRange(this.anchorRow3, this.anchorColumn3, this.dragEndRow, this.dragEndColumn, this.SelectionStartRow, this.SelectionStartColumn, moveToNonEmpty);
									}
									this.spreadControl.RaiseDragDropBlockCompleted(this, this.anchorRow3, this.anchorColumn3, (this.SelectionStartRow == -1) ? -1 : (this.anchorRow3 + this.SelectionStartRow - 1), (this.SelectionStartColumn == -1) ? -1 : (this.anchorColumn3 + this.SelectionStartColumn - 1), this.dragEndRow, this.dragEndColumn, (this.SelectionStartRow == -1) ? -1 : (this.dragEndRow + this.SelectionStartRow - 1), (this.SelectionStartColumn == -1) ? -1 : (this.dragEndColumn + this.SelectionStartColumn - 1), dragToNonEmpty, copyTag, moveToNonEmpty);
								}
							}
							// The selection moves to the drop position. Normal mode keeps the
							// first selection's size, the select modes select whole rows, and
							// RowMode only moves the anchor.
							CellRange selection = activeSheet.GetSelection(0);
							activeSheet.SetActiveCell(this.dragEndRow, this.dragEndColumn);
							if (activeSheet.EffectiveOperationMode == OperationMode.Normal)
							{
								if (selection != null)
								{
									activeSheet.SelectionModel.AddSelection(this.dragEndRow, this.dragEndColumn, selection.RowCount, selection.ColumnCount);
								}
								else
								{
									activeSheet.SelectionModel.AddSelection(this.dragEndRow, this.dragEndColumn, this.SelectionStartRow, this.SelectionStartColumn);
								}
							}
							else if (activeSheet.EffectiveOperationMode == OperationMode.SingleSelect || activeSheet.EffectiveOperationMode == OperationMode.MultiSelect)
							{
								activeSheet.SelectionModel.AddSelection(this.dragEndRow, -1, 1, -1);
							}
							else if (activeSheet.EffectiveOperationMode == OperationMode.ExtendedSelect)
							{
								activeSheet.SelectionModel.AddSelection(this.dragEndRow, -1, this.SelectionStartRow, -1);
							}
							else if (activeSheet.EffectiveOperationMode == OperationMode.RowMode)
							{
								activeSheet.SelectionModel.SetAnchor(this.dragEndRow, this.dragEndColumn);
							}
						}
					}
				}
				// The table-move flags are cleared so the next drag starts fresh.
				this.isRowFocusPending = false;
				this.isColumnFocusPending = false;
				int selRows = this.SelectionStartRow;
				int selCols = this.SelectionStartRow;
				// pendingRangeUpdates is read as (start, count) pairs and applied to anchorRow3
				// and dragEndRow through AdjustRangeForMove. It is then dropped.
				if (this.pendingRangeUpdates != null)
				{
					for (int k = 0, count = this.pendingRangeUpdates.Count; k < count; k += 2)
					{
						this.AdjustRangeForMove(ref this.anchorRow3, ref selRows, this.pendingRangeUpdates[k], this.pendingRangeUpdates[k + 1]);
						this.AdjustRangeForMove(ref this.dragEndRow, ref selCols, this.pendingRangeUpdates[k], this.pendingRangeUpdates[k + 1]);
					}
					this.pendingRangeUpdates = null;
				}
				this.isCommittingMove = false;
			}
			// The final outline is repainted before the drag fields are zeroed.
			this.InvalidateDragArea(this.dragDroppingRowPane, this.cachedRowOffset, this.dragEndRow, this.dragEndColumn, this.dragRowSpan, this.lastRowIndex);
			this.dragDroppingRowPane = 0;
			this.cachedRowOffset = 0;
			this.anchorRow3 = 0;
			this.anchorColumn3 = 0;
			this.dragEndRow = 0;
			this.dragEndColumn = 0;
			this.SelectionStartRow = 0;
			this.SelectionStartColumn = 0;
			this.dragOffsetRow = 0;
			this.dragOffsetColumn = 0;
			// Editing restarts at once when edit overflow is in effect.
			if (this.EffectiveAllowEditOverflow)
			{
				this.StartCellEditing(null, this.IsFormulaEditing3());
			}
			this.Owner.RefreshVolatileCells();
		}

		/// <summary>
		/// Reads and writes formulaEditStarted.
		/// </summary>
		internal bool FormulaCellChoosed
		{
			get
			{
				return this.formulaEditStarted;
			}
			set
			{
				this.formulaEditStarted = value;
			}
		}

		/// <summary>
		/// Reads and writes hasActiveRangeSelection, which the pointer selection methods below set
		/// to true.
		/// </summary>
		internal bool FormulaCellChoosing
		{
			get
			{
				return this.hasActiveRangeSelection;
			}
			set
			{
				this.hasActiveRangeSelection = value;
			}
		}

		/// <summary>
		/// True while the active workbook's isDragging2 or isFormulaActive flag is set.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsFormulaChanging
		{
			get
			{
				if (this.GetActiveWorkbook().isDragging2)
				{
					return true;
				}
				if (this.GetActiveWorkbook().isFormulaActive)
				{
					return true;
				}
				return false;
			}
		}

		internal SheetView EditingSheetView
		{
			get
			{
				return this.editingSheetView;
			}
		}

		/// <summary>
		/// Returns the sheet whose cell is being edited when one is recorded, otherwise the current
		/// sheet.
		/// </summary>
		internal SheetView ActiveSheetView
		{
			get
			{
				return this.editingSheetView ?? this.GetSheetView();
			}
		}

		/// <summary>
		/// Setting the index keeps editingSheetView in step. A negative value clears it, and a
		/// non-negative value must be a valid index into Sheets. Setting the same value does
		/// nothing.
		/// </summary>
		internal int EditingSheetViewIndex
		{
			get
			{
				return this.editingSheetIndex;
			}
			set
			{
				if (this.editingSheetIndex != value)
				{
					this.editingSheetIndex = value;
					if (value >= 0)
					{
						this.editingSheetView = this.Sheets[value];
						return;
					}
					this.editingSheetView = null;
				}
			}
		}

		/// <summary>
		/// Hides the editor by mirroring its bounds to negative coordinates instead of toggling
		/// Visible. Bounds (10, 20, 100, 30) become (-110, -50), whose Right is -10. Applying the
		/// same mirror again restores (10, 20). The Right check keeps the mirror from being applied
		/// twice in a row.
		/// </summary>
		internal void SetEditorVisible(bool visible)
		{
			if (this.editorControl != null)
			{
				Rectangle bounds = this.editorControl.Bounds;
				if (visible && bounds.Right < 0 || !visible && bounds.Right >= 0)
				{
					int x = -(bounds.X + bounds.Width);
					int y = -(bounds.Y + bounds.Height);
					this.editorControl.SetBounds(x, y, bounds.Width, bounds.Height);
				}
				if (this.overlayControl != null)
				{
					this.overlayControl.Visible = visible;
				}
			}
		}

		/// <summary>
		/// Inserts a reference to refFormulaCell into the active formula editor. It does nothing
		/// when the editor is missing or disabled, there is no sheet, the sheet's state has
		/// changed, or the data model lacks IExpressionSupport.
		/// </summary>
		private void UpdateFormulaReference(int rowViewIndex, int colIndex, RangeReference refFormulaCell, bool? reEditSate)
		{
			IFormulaEditor2 textEditor = this.ActiveCellEditor;
			if (textEditor == null || !((Control)textEditor).Enabled)
			{
				return;
			}
			SheetView sheet = this.GetSheetView();
			if (sheet == null)
			{
				return;
			}
			if (sheet.isStateChanged)
			{
				return;
			}
			if (!(sheet.DataModel is IExpressionSupport))
			{
				return;
			}
			if (this.HasDrawingLayer)
			{
				int colVew = refFormulaCell.Column;
				int rowView = refFormulaCell.Row;
				// formulaChangeState is recorded only in Normal or ReadOnly operation mode.
				if (this.OperationMode == OperationMode.Normal || this.OperationMode == OperationMode.ReadOnly)
				{
					this.formulaChangeState = reEditSate;
				}
				// Undo runs only when the editor lacks focus, but Redo runs in every case after
				// the reference refresh.
				if (!textEditor.ContainsFocus)
				{
					textEditor.Undo();
				}
				this.isCtrlHeldForRange = ((Control.ModifierKeys & Keys.Control) == Keys.Control);
				// With the caret at the end of the text and Ctrl not held, the current reference
				// is refreshed before the new location is stored. It is refreshed once more
				// afterwards.
				if (textEditor.IsCaretAtEnd && !this.isCtrlHeldForRange)
				{
					this.RefreshRangeReference(textEditor.ActiveReference);
				}
				this.formulaCellLocation.X = colVew;
				this.formulaCellLocation.Y = rowView;
				this.hasActiveRangeSelection = true;
				this.formulaPointerDown = false;
				this.ActiveRowPane = rowViewIndex;
				this.formulaPressColumnPane = colIndex;
				this.RefreshRangeReference(textEditor.ActiveReference);
				textEditor.Redo();
				this.SetFormulaReference(refFormulaCell, sheet);
			}
		}

		/// <summary>
		/// Starts pointing without cached hit-test results.
		/// </summary>
		internal void StartPointerSelection(int rowViewIndex, int colIndex, int row, int column)
		{
			this.StartRangePointerSelection(rowViewIndex, colIndex, row, column, null, null, null);
		}

		/// <summary>
		/// Begins selecting a formula range with the mouse when expression editing is possible. The
		/// editor's ActiveReference and ActiveView are cleared so a new reference is started. The
		/// range is then updated from the current mouse position and the mouse is captured, so
		/// moves outside the control are still received.
		/// </summary>
		internal void StartRangePointerSelection(int rowViewIndex, int colIndex, int row, int column, AxisBand columnPaneClear, SheetSegment rowPaneClear, CellSpan pane)
		{
			if (!this.CanUseExpressionEditing())
			{
				return;
			}
			this.formulaChangeState = default(bool?);
			if (this.HasDrawingLayer)
			{
				IFormulaEditor2 formulaEditBox = this.ActiveCellEditor;
				if (!formulaEditBox.ContainsFocus)
				{
					formulaEditBox.Undo();
				}
				this.isCtrlHeldForRange = ((Control.ModifierKeys & Keys.Control) == Keys.Control);
				if (formulaEditBox.IsCaretAtEnd && !this.isCtrlHeldForRange)
				{
					this.RefreshRangeReference(formulaEditBox.ActiveReference);
				}
				this.formulaCellLocation.X = column;
				this.formulaCellLocation.Y = row;
				this.hasActiveRangeSelection = true;
				this.formulaPointerDown = false;
				this.ActiveRowPane = rowViewIndex;
				this.formulaPressColumnPane = colIndex;
				this.RefreshRangeReference(formulaEditBox.ActiveReference);
				formulaEditBox.ActiveReference = RangeReference.Empty;
				formulaEditBox.ActiveView = null;
				formulaEditBox.Redo();
				Point ptClient = this.spreadControl.PointToClient(Control.MousePosition);
				this.UpdateFormulaRangeSelection(ptClient.X, ptClient.Y, columnPaneClear, rowPaneClear, pane);
				this.spreadControl.Capture = true;
			}
		}

		/// <summary>
		/// Uses the editor's structured reference builder when an editor is active. Otherwise it
		/// asks the table itself for the formula text.
		/// </summary>
		private string CreateStructuredFormula(GrapeCity.Spreadsheet.Worksheet sheet, GrapeCity.Spreadsheet.Win.SpreadTable spreadTable, int row, int column, StructuredItemSpecifiers itemSpecifiers, int columnStart, int columnEnd, bool ignoreCurrentRow)
		{
			IFormulaEditor2 textEditor = this.ActiveCellEditor;
			if (textEditor != null)
			{
				return textEditor.BuildStructuredReference(sheet, spreadTable, row, column, itemSpecifiers, columnStart, columnEnd, ignoreCurrentRow);
			}
			return ((GrapeCity.Spreadsheet.Table)spreadTable).CreateFormula(sheet, row, column, itemSpecifiers, columnStart, columnEnd, ignoreCurrentRow);
		}

		/// <summary>
		/// Builds a structured table reference for the cell range in table, or returns null. A
		/// range whose columns extend past the table gets null. A range that is exactly row
		/// rowViewIndex inside the data rows gets a ThisRow reference. Other row extents map to
		/// item specifiers: headers, headers plus data, all, data plus totals, or totals. The
		/// reference source is the worksheet only when EditingSheetViewIndex is not -1.
		/// </summary>
		internal FormulaReference GetStructuredReference(RangeReference table, SheetView sheetView, GrapeCity.Spreadsheet.Win.SpreadTable tableView, int rowViewIndex, int colIndex, bool refStyleR1C1)
		{
			FormulaReference textEditorBase = null;
			int tableStartColumn = ((GrapeCity.Spreadsheet.Table)tableView).Range.Column;
			int tableEndColumn = ((GrapeCity.Spreadsheet.Table)tableView).Range.Column2;
			int tableRowStart = table.Row;
			int tableColStart = table.Column;
			int tableRowEnd = table.Row2;
			int tableColEnd = table.Column2;
			if (tableColStart < tableStartColumn || tableColEnd > tableEndColumn)
			{
				textEditorBase = null;
			}
			else if (tableRowStart != rowViewIndex || tableRowEnd != rowViewIndex || tableRowStart < tableView.DataRow || tableRowEnd > tableView.DataRow2)
			{
				StructuredItemSpecifiers itemSpecifiers = StructuredItemSpecifiers.None;
				if (((GrapeCity.Spreadsheet.Table)tableView).ShowHeaders)
				{
					if (tableRowStart == ((GrapeCity.Spreadsheet.Table)tableView).Range.Row)
					{
						if (tableRowEnd == ((GrapeCity.Spreadsheet.Table)tableView).Range.Row)
						{
							itemSpecifiers = StructuredItemSpecifiers.Headers;
						}
						else if (((GrapeCity.Spreadsheet.Table)tableView).ShowTotals)
						{
							if (tableRowEnd == ((GrapeCity.Spreadsheet.Table)tableView).Range.Row2)
							{
								itemSpecifiers = StructuredItemSpecifiers.All;
							}
							else if (tableRowEnd == tableView.DataRow2)
							{
								itemSpecifiers |= StructuredItemSpecifiers.Data;
								itemSpecifiers |= StructuredItemSpecifiers.Headers;
							}
						}
						else if (tableRowEnd == tableView.DataRow2)
						{
							itemSpecifiers = StructuredItemSpecifiers.All;
						}
					}
					else if (tableRowStart == tableView.DataRow)
					{
						if (((GrapeCity.Spreadsheet.Table)tableView).ShowTotals && tableRowEnd == ((GrapeCity.Spreadsheet.Table)tableView).Range.Row2)
						{
							itemSpecifiers = StructuredItemSpecifiers.Data;
							itemSpecifiers |= StructuredItemSpecifiers.Totals;
						}
					}
					else if (((GrapeCity.Spreadsheet.Table)tableView).ShowTotals && tableRowStart == ((GrapeCity.Spreadsheet.Table)tableView).Range.Row2 && tableRowEnd == ((GrapeCity.Spreadsheet.Table)tableView).Range.Row2)
					{
						itemSpecifiers |= StructuredItemSpecifiers.Totals;
					}
				}
				else if (tableRowStart == tableView.DataRow)
				{
					if (((GrapeCity.Spreadsheet.Table)tableView).ShowTotals && tableRowEnd == ((GrapeCity.Spreadsheet.Table)tableView).Range.Row2 || !((GrapeCity.Spreadsheet.Table)tableView).ShowTotals && tableRowEnd == tableView.DataRow2)
					{
						itemSpecifiers = StructuredItemSpecifiers.All;
					}
				}
				else if (((GrapeCity.Spreadsheet.Table)tableView).ShowTotals && tableRowStart == ((GrapeCity.Spreadsheet.Table)tableView).Range.Row2 && tableRowEnd == ((GrapeCity.Spreadsheet.Table)tableView).Range.Row2)
				{
					itemSpecifiers |= StructuredItemSpecifiers.Totals;
				}
				if (itemSpecifiers != StructuredItemSpecifiers.None)
				{
					string formula;
					// When the range spans every column of a table wider than one column, -1/-1
					// requests no column part. Otherwise columns are offsets from the table start:
					// table columns 3..7 with range 4..5 pass 1 and 2, and range 4..4 passes 1 and
					// -1. ignoreCurrentRow is the opposite of refStyleR1C1.
					if (tableStartColumn != tableEndColumn && tableColStart == tableStartColumn && tableColEnd == tableEndColumn)
					{
						formula = this.CreateStructuredFormula(sheetView.Worksheet, tableView, rowViewIndex, colIndex, itemSpecifiers, -1, -1, !refStyleR1C1);
					}
					else
					{
						formula = this.CreateStructuredFormula(sheetView.Worksheet, tableView, rowViewIndex, colIndex, itemSpecifiers, tableColStart - tableStartColumn, (tableColEnd == tableColStart) ? -1 : (tableColEnd - tableStartColumn), !refStyleR1C1);
					}
					if (formula != null)
					{
						textEditorBase = new FormulaReference(sheetView.RalraNo, (IReferenceSource)((this.EditingSheetViewIndex == -1) ? null : sheetView.Worksheet), formula, rowViewIndex, colIndex, refStyleR1C1);
					}
				}
				else if (tableRowStart == tableView.DataRow && tableRowEnd == tableView.DataRow2)
				{
					string formula2;
					if (tableStartColumn != tableEndColumn && tableColStart == tableStartColumn && tableColEnd == tableEndColumn)
					{
						formula2 = this.CreateStructuredFormula(sheetView.Worksheet, tableView, rowViewIndex, colIndex, StructuredItemSpecifiers.None, -1, -1, !refStyleR1C1);
					}
					else
					{
						formula2 = this.CreateStructuredFormula(sheetView.Worksheet, tableView, rowViewIndex, colIndex, StructuredItemSpecifiers.None, tableColStart - tableStartColumn, (tableColEnd == tableColStart) ? -1 : (tableColEnd - tableStartColumn), !refStyleR1C1);
					}
					if (formula2 != null)
					{
						textEditorBase = new FormulaReference(sheetView.RalraNo, (IReferenceSource)((this.EditingSheetViewIndex == -1) ? null : sheetView.Worksheet), formula2, rowViewIndex, colIndex, refStyleR1C1);
					}
				}
				else
				{
					textEditorBase = null;
				}
			}
			else
			{
				// The range is the single row rowViewIndex inside the data rows, so a ThisRow
				// reference is built.
				string formula3 = this.CreateStructuredFormula(sheetView.Worksheet, tableView, rowViewIndex, colIndex, StructuredItemSpecifiers.ThisRow, tableColStart - tableStartColumn, (tableColEnd == tableColStart) ? -1 : (tableColEnd - tableStartColumn), !refStyleR1C1);
				if (formula3 != null)
				{
					textEditorBase = new FormulaReference(sheetView.RalraNo, (IReferenceSource)((this.EditingSheetViewIndex == -1) ? null : sheetView.Worksheet), formula3, rowViewIndex, colIndex, refStyleR1C1);
				}
			}
			return textEditorBase;
		}

		/// <summary>
		/// Updates the formula range from client point (x, y) without cached hit-test results.
		/// </summary>
		internal void BeginPointerSelection(int x, int y)
		{
			this.UpdateFormulaRangeSelection(x, y, null, null, null);
		}
	}
}
