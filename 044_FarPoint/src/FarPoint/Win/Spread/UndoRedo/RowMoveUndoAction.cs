using System;
using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// This class is used to perform undo action of the row moving in the Spread.
	/// </summary>
	public class RowMoveUndoAction : UndoAction
	{
		#region Declaration

		/// <summary>
		/// Represents the sheetView instance.
		/// </summary>
		protected SheetView sheetView;

		/// <summary>
		/// The row index of the row which is to be moved.
		/// </summary>
		protected int row;

		/// <summary>
		/// Represents moving count of the row.
		/// </summary>
		protected int count;

		/// <summary>
		/// Represents the actual row count moved in the Moving row back operation,
		/// when a part of rows which are to be moved are pinned.
		/// </summary>
		protected int actualMovedRowCount;

		/// <summary>
		/// The row index of the row where the row is to be moved.
		/// </summary>
		protected int movedToRow;

		/// <summary>
		/// A value indicating whether moves only the contents or entire row when moving rows.
		/// </summary>
		protected bool moveContent;

		/// <summary>
		/// Represents the conditional formatting state restored when moving rows back.
		/// </summary>
		private ConditionalFormatState _rollbackObj;

        /// <summary>
        /// Represents saved state of the drawing container.
        /// </summary>
        private List<ShapeAnchorComparer> _containtedObjectState;

		/// <summary>
		/// Copy of the row header spans taken before a move, set only when a row view index is in
		/// use; Undo re-adds these spans after moving the rows back.
		/// </summary>
		private System.Collections.ArrayList list;
		#endregion

		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.UndoRedo.RowMoveUndoAction"/> class.
		/// </summary>
		/// <param name="sheetView">Represents the sheetView instance. </param>
		/// <param name="row">The row index of the row which is to be moved.</param>
		/// <param name="movedToRow">The row index of the row where the row is to be moved.</param>
		/// <param name="moveContent">Determines whether move contents only or entire row</param>
		public RowMoveUndoAction(SheetView sheetView, int row, int movedToRow, bool moveContent) : base(true)
		{
			this.sheetView = sheetView;
			this.row = row;
			this.movedToRow = movedToRow;
			this.moveContent = moveContent;
			this.count = 1;

            // Shape anchors are captured at construction, before the move runs, so Undo can put
            // shapes back where they were.
            SaveUndoState();
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.UndoRedo.RowMoveUndoAction"/> class.
        /// </summary>
        /// <param name="sheetView">Represents the sheetView.</param>
        /// <param name="row">The row index of the row which is to be moved.</param>
        /// <param name="movedToRow">The row index of the row where the row is to be moved.</param>
        /// <param name="movedRowCount">Determines row count which is to be moved.</param>
        /// <param name="moveContent">Determines whether move contents only or entire row</param>
		public RowMoveUndoAction(SheetView sheetView, int row, int movedToRow, int movedRowCount, bool moveContent)
		{
			this.sheetView = sheetView;
			this.row = row;
			this.count = movedRowCount;
			this.movedToRow = movedToRow;
			this.moveContent = moveContent;

            SaveUndoState();
		}

		#endregion

		#region method

        /// <summary>
        /// Save the state for performing undo action of moving rows.
        /// </summary>
        /// <returns>Whether saving the state of actions which are needed to move move rows back by undo operation</returns>
		protected override bool SaveUndoState()
		{
			this._containtedObjectState = SaveContainedObjectState();

			return true;
		}

        /// <summary>
        /// Collects anchor copies only for shapes that move with cells and whose anchor lies in the
        /// affected band or is pinned to one past the last row (RowCount + 1).
        /// </summary>
        private List<ShapeAnchorComparer> SaveContainedObjectState()
        {
            List<ShapeAnchorComparer> state = new List<ShapeAnchorComparer>();

            // prepare to rollback to container conditions(resize)
            foreach (FarPoint.Win.Spread.DrawingSpace.PSShape item in sheetView.DrawingContainer.ContainedObjects)
            {
                if (item.DynamicMove == false) continue;

                ShapeAnchor p = sheetView.DrawingContainer.GetPreservedPositionDragAndDrop(item.UniqueIdentifier.ToString());
                ShapeAnchor pItem = item.PreservedPosition;
                if (pItem == null)
                {
                    // A shape with no preserved position gets one computed from its drag-and-drop
                    // anchor, so every shape tested below has row bounds.
                    pItem = sheetView.DrawingContainer.GetPreservedPositionDragAndDropCore(item, p, 0, -1, true);
                }

                // A shape counts if it starts at or after either end of the move and ends before
                // either end plus the count; anchors at RowCount + 1 are always kept.
                if (((pItem.Row >= row || pItem.Row >= movedToRow) && (row + count >= pItem.RowEnd || movedToRow >= pItem.RowEnd))
                    || pItem.RowEnd == sheetView.RowCount + 1 || pItem.Row == sheetView.RowCount + 1)
                {
                    state.Add(new ShapeAnchorComparer(item, pItem.Copy()));
                }
            }
            return state;
        }

        internal override bool ShouldSuspendView(SpreadView view)
        {
            // When the worksheet refuses the move, the view is not suspended, since nothing will
            // change.
            if (!sheetView.Worksheet.CanMoveRowsOrColumns(this.row, this.movedToRow, this.count, true))
            {
                return false;
            }
            return base.ShouldSuspendView(view);
        }

		/// <summary>
		/// Performs the row move.
		/// </summary>
		/// <param name="sender">SpreadView</param>
		/// <returns>Whether the operation is performed or not</returns>
		public override bool PerformUndoAction(object sender)
		{
			SpreadView spreadView = sender as SpreadView;
			bool rtn = true;
			if ((this.sheetView != null))
			{
				int rowCount = this.sheetView.RowCount;
				// Dropping the block onto itself is rejected: the target must lie above the source
				// or at or past row + count.
				if ((this.row > this.movedToRow) || (this.movedToRow >= (this.row + this.count)))
				{
					if ((((0 <= this.row) && (this.row < rowCount)) && ((0 <= this.movedToRow) && (this.movedToRow < rowCount))))
					{
						// A move is refused as a whole if any source row overlaps a pinned row.
						if (spreadView != null && spreadView.IsPinnedRowAvailable() && SpreadView.OverlapsPinnedIndexes(this.row, (this.row + this.count) - 1, this.sheetView.GetPinnedAxisIndexes(false)))
						{
							return false;
						}

						// Header spans are snapshotted before the move because they may be cleared
						// afterwards.
						System.Collections.ArrayList rhSpanList = null;
						if (sheetView.Models.RowHeaderSpan != null)
						{
							rhSpanList = new ArrayList();
							System.Collections.IEnumerator enumerator = sheetView.Models.RowHeaderSpan.GetEnumerator(-1, -1, -1, -1);
							while (enumerator.MoveNext())
							{
								rhSpanList.Add(enumerator.Current);
							}
						}

						try
						{
							// The formattings over every row the move shifts are kept for Undo.
							SheetView.CaptureConditionalFormatting(this.sheetView, ref this._rollbackObj, new List<Model.CellRange> { new Model.CellRange(Math.Min(this.row, this.movedToRow), -1, Math.Max(this.row + this.count, this.movedToRow + 1) - Math.Min(this.row, this.movedToRow), -1) });
							if (this.sheetView.TryMoveRows(this.row, this.movedToRow, this.count, this.moveContent, true, true, this.Enabled))
							{
								this.actualMovedRowCount = this.count;

                                this.sheetView.RefreshSpreadViews();
							}
							else
							{
								this.actualMovedRowCount = 0;
								rtn = false;
							}
						}
						catch (SheetView.MultipleRowMovingException ex)
						{
							// A partial move still moved some rows; the finally block below
							// reselects exactly those rows.
							this.actualMovedRowCount = ex.ActualMovedRowCount;

							rtn = false;
						}
						finally
						{
							if (this.actualMovedRowCount > 0)
							{
								int row2 = movedToRow;

                                int rowToRestoreAfterUndo = -1;
								if (this.row < this.movedToRow)
								{
									// Moving down, the block ends at movedToRow, so its first row
									// is movedToRow - moved + 1. Example: 3 rows dropped at 10
									// start at row 8.
									row2 = Math.Max(0, this.movedToRow - this.actualMovedRowCount + 1);
								}
								else
								{
									// Moving up, Undo will find the block's last row at row +
									// moved - 1, so row is rewritten to that.
									rowToRestoreAfterUndo = Math.Max(0, this.row + this.actualMovedRowCount - 1);
								}

								int col = spreadView != null ? spreadView.GetVisibleColumnIndex(0, false, false) : 0;
                                
                                bool suppressSelChange = false;
								if ((row2 != sheetView.ActiveRowIndex || col != sheetView.ActiveColumnIndex))
								{
									bool valid = true;
									if (spreadView != null && sheetView.ColumnCount > 0)
									{
										// The leave-cell handler can cancel or redirect the new
										// active cell through row2 and col.
										valid = spreadView.Owner.RaiseLeaveCell(spreadView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref row2, ref col);
									}
									if (spreadView == null || (!valid))
									{
										sheetView.SetActiveCell(row2, col);
										// If the handler cancelled, the active cell is forced
										// anyway and an enter-cell event is raised below to keep
										// listeners in step.
										suppressSelChange = !valid;
									}
								}

								sheetView.ClearSelection();
								if (sheetView.EffectiveOperationMode != OperationMode.RowMode)
								{
									if (spreadView == null || (spreadView.SelectionBlockFlags & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows)
									{
										sheetView.AddSelection(row2, -1, this.actualMovedRowCount, -1);
									}
								}

                                if (suppressSelChange)
								{
									spreadView.Owner.RaiseEnterCell(spreadView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
								}

								if (spreadView != null)
								{
									// Moving up, invalidation starts one row above the target so
									// the header just above repaints too.
									spreadView.InvalidateRowHeaderCells((movedToRow < row ? System.Math.Max(movedToRow - 1, 0) : movedToRow ), -1, 3, -1);			              
									spreadView.Owner.RaiseRowDragMoveCompleted(spreadView, this.row, this.actualMovedRowCount, this.movedToRow);
								}

                                // movedToRow now holds where the block really lies, which Undo
                                // uses as its source.
                                this.movedToRow = row2;

								// A value of 0 is never written back here, so an upward move
								// ending at row 0 keeps the old row.
								if (rowToRestoreAfterUndo > 0)
								{
									this.row = rowToRestoreAfterUndo;
								}
							}
						}

                        // With row view indexes in effect, header spans are cleared after the move
                        // and restored only by Undo.
                        if (sheetView.Models.IsAnyRowViewIndexSet() && rhSpanList != null)
                        {
                            list = rhSpanList;
                            sheetView.Models.RowHeaderSpan.Clear();
                        }

						if (rtn)
						{
							if (this.sheetView.RalraNo != null)
								this.sheetView.RalraNo.RaiseLayoutChanged(GrapeCity.Spreadsheet.UI.StateType.Layout);
						}

						return rtn;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Performs the undo operation.
		/// </summary>
		/// <param name="sender">Represent the sender object.</param>
		/// <returns>Whether the undo operation is performed or not</returns>
		public override bool Undo(object sender)
		{
			SpreadView spreadView = sender as SpreadView;
			if ((this.sheetView != null))
			{
				int rowCount = this.sheetView.RowCount;
				if ((((0 <= this.row) && (this.row < rowCount)) && ((0 <= this.movedToRow) && (this.movedToRow < rowCount))))
				{
                    FarPoint.Win.Spread.DrawingSpace.Containers.DrawingContainerManager dcm = this.sheetView.DrawingContainer;
                    bool prevState = dcm.EnableDynamicMove;
                    try
                    {
                        // Shapes must follow the rows while moving back, whatever the current
                        // setting; the old value is restored in finally.
                        dcm.EnableDynamicMove = true;

                        // After a partial move only the last actualMovedRowCount source rows
                        // moved, so row shifts forward by the unmoved count. Example: row 5, count
                        // 4, moved 2 gives row 7.
                        if (actualMovedRowCount < count)
                        {
                            row = row + count - actualMovedRowCount;
                            count = actualMovedRowCount;
                        }

                        try
                        {
                            this.sheetView.MoveRow(this.movedToRow, this.row, this.actualMovedRowCount, this.moveContent, false, false, this.Enabled);
                        }
                        finally
                        {
                            // Conditional formatting is restored even if moving back throws.
                            SheetView.RestoreConditionalFormatting(this._rollbackObj);
                        }

                        int rowToRestore = row;

                        int rowToRestoreAfterUndo = -1;
                        int newMovedToRow = -1;
                        if (this.movedToRow < this.row)
                        {
                            // movedToRow < row means the rows originally moved down, so row here
                            // is the block's last row; the first row is row - moved + 1.
                            rowToRestore = Math.Max(0, this.row - this.actualMovedRowCount + 1);
                            rowToRestoreAfterUndo = rowToRestore;
                        }
                        else
                        {
                            // Moving back upward, the field is turned into the last row of the
                            // block so a redo that moves down sees the right end.
                            newMovedToRow = Math.Max(0, this.movedToRow + this.actualMovedRowCount - 1);
                        }

                        sheetView.SetActiveCell(rowToRestore, 0);
                        sheetView.ClearSelection();
                        if (sheetView.EffectiveOperationMode != OperationMode.RowMode)
                        {
                            if (spreadView == null || (spreadView.SelectionBlockFlags & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows)
                            {
                                sheetView.AddSelection(rowToRestore, -1, this.actualMovedRowCount, -1);
                            }
                        }

                        if (spreadView != null)
                        {
                            spreadView.Owner.RaiseRowDragMoveCompleted(spreadView, this.movedToRow, this.actualMovedRowCount, this.row);
                        }

                        // Values of 0 are skipped, so a result at row 0 leaves the field as it
                        // was.
                        if (newMovedToRow > 0)
                        {
                            this.movedToRow = newMovedToRow;
                        }
                        

                        if (rowToRestoreAfterUndo > 0)
                        {
                            this.row = rowToRestoreAfterUndo;
                        }

                        FarPoint.Win.Spread.Model.ISheetSpanModel model = sheetView.Models.RowHeaderSpan;
                        
                        if (this.list != null && model != null)
                        {
                            model.Clear();

                            foreach (FarPoint.Win.Spread.Model.CellRange range in this.list)
                            {
                                model.Add(range.Row, range.Column, range.RowCount, range.ColumnCount);
                            }
                        }

                    }
                    finally
                    {
                        dcm.EnableDynamicMove = prevState;
                    }

                    // Shapes are restored after dynamic move is reset, overriding the positions
                    // the move gave them.
                    if (this._containtedObjectState.Count != 0)
                    {
                        this.sheetView.DrawingContainer.RestoreContainedObjectState(this._containtedObjectState, true);
                    }

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the name of the action.
		/// </summary>
		/// <returns>The name of the action.</returns>
		public override string ToString()
		{
			return "Row Move";
		}
        #endregion
        
		
	}
}
