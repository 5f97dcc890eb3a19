using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Xml.Serialization;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;


namespace FarPoint.Win.Spread.UndoRedo
{
	#region RowMoveUndoAction

	/// <summary>
	/// This class recognizes and handles the undo/redo for row-move.
	/// Supports undo/redo for moving one row.
	/// </summary>
	public class RowMoveUndoAction : UndoAction
	{
		/// <summary>The sheetview on which the action is taking place.</summary>
		protected SheetView sheetView;
        /// <summary>Row index of the row to be moved.</summary>
		protected int row;
        /// <summary>Number of rows to be moved.</summary>
		protected int count;
        /// <summary>Number of rows moved.</summary>
		protected int actualMovedRowCount;
		/// <summary>Row index of the destination.</summary>
		protected int movedToRow;
        /// <summary>If true, move the content of the rows also.</summary>
		protected bool moveContent;

        private ConditionalFormatSnapshot _state;
        private List<DrawingShapeComparer> _shapes;
        private ArrayList _rowHeaderSpansBeforeMove;

        /// <summary>
		/// Initialized with the sheetview to do the action, row-index moving from and the row-index moving to.
		/// </summary>
		/// <param name="sheetView">The SheetView on which the action is taking place.</param>
		/// <param name="row">Row to be moved.</param>
		/// <param name="movedToRow">Row index of the destination.</param>
        /// <param name="moveContent">If true, move the content of the rows also.</param>
		public RowMoveUndoAction(SheetView sheetView, int row, int movedToRow, bool moveContent)
			: base(true)
		{
			this.sheetView = sheetView;
			this.row = row;
            this.movedToRow = movedToRow;
            this.moveContent = moveContent;
            this.count = 1;
			SaveUndoState();
		}

		/// <summary>
		/// Initialized with the sheetview to do the action, row-index moving from, the row-index moving to and number of rows to be moved.
		/// </summary>
		/// <param name="sheetView">The SheetView on which the action is taking place.</param>
		/// <param name="row">Row to be moved.</param>
		/// <param name="movedToRow">Row index of the destination.</param>
        /// <param name="movedRowCount">Number of rows to be moved.</param>
        /// <param name="moveContent">If true, move the content of the rows also.</param>
		public RowMoveUndoAction(SheetView sheetView, int row, int movedToRow, int movedRowCount, bool moveContent)
		{
			this.sheetView = sheetView;
			this.row = row;
            this.count = movedRowCount;
			this.movedToRow = movedToRow;
            this.moveContent = moveContent;
			SaveUndoState();
		}

        /// <summary>
		/// This method gets called by the constructor.
		/// </summary>
		/// <returns>always returns true for Row-Move</returns>
		protected override bool SaveUndoState()
        {
            _shapes = GetDrawingObjects();
            return true;
        }

        private List<DrawingShapeComparer> GetDrawingObjects()
        {
            List<DrawingShapeComparer> list = new List<DrawingShapeComparer>();
            foreach (PSShape shape in sheetView.DrawingContainer.ContainedObjects)
            {
                if (shape.DynamicMove)
                {
                    CellAnchor oldRangeCopy = sheetView.DrawingContainer.GetCellRange(shape.UniqueIdentifier.ToString());
                    // An explicit ShapeLocator takes precedence. Otherwise the anchor is
                    // recomputed from the stored range info. The result is cloned so that later
                    // moves do not alter the snapshot.
                    CellAnchor currentRange = shape.ShapeLocator ?? sheetView.DrawingContainer.GetShapeRange(shape, oldRangeCopy, 0, -1, true);
                    // A drawing is kept when its row range overlaps the span between source and
                    // destination, or when it is anchored at RowCount + 1. Undo later re-anchors
                    // its connecting lines from these saved ranges.
                    if (((currentRange.EndRow >= row || currentRange.EndRow >= movedToRow) && (row + count >= currentRange.StartRow || movedToRow >= currentRange.StartRow))
                        || (currentRange.StartRow == sheetView.RowCount + 1 || currentRange.EndRow == sheetView.RowCount + 1))
                    {
                        list.Add(new DrawingShapeComparer(shape, currentRange.Clone()));
                    }
                }
            }
            return list;
        }

        internal override bool IsApplicableInView(SpreadView spreadView)
        {
            // Undo is offered only while the worksheet still allows this row, destination and
            // count to be moved.
            if (!sheetView.Worksheet.CanMoveRowsOrColumns(row, movedToRow, count, true))
                return false;
            return base.IsApplicableInView(spreadView);
        }

        /// <summary>
		/// Does the row-move action. The method gets called by undo/redo manager.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <returns>Method returns true on success and false otherwise.</returns>
		public override bool PerformUndoAction(object sender)
		{
			SpreadView spreadView = sender as SpreadView;
			bool actionSucceed = true;
	
			if (this.sheetView != null)
			{
				int rowCount = sheetView.RowCount;
				// A move is only performed when the destination lies outside the moved block. For
				// example, with row 5 and count 3, a destination of 6 or 7 is refused, while 4 or
				// 8 is accepted. Anything else falls through and returns false.
				if ((row > movedToRow) || (movedToRow >= (row + count)))
				{
					if (0 <= row && row < rowCount && 0 <= movedToRow && movedToRow < rowCount)
					{

                        // check whether the moved block is pinned
                        if (spreadView != null && spreadView.IsPinnedRowAvailable())
                        {
                            if (SpreadView.RangeIntersectsPinned(row, row + count - 1, sheetView.GetPinnedIndexesAfterFrozen(false)))
                            {
                                return false;
                            }
                        }						
						// The row header spans are copied before MoveRowsWithSpans changes them.
						// The copy is needed so they can be reinstated on undo.
						System.Collections.ArrayList rowHeaderSpan = null;
						if (sheetView.Models.RowHeaderSpan != null)
						{
							rowHeaderSpan = new System.Collections.ArrayList();
							System.Collections.IEnumerator enumerator = sheetView.Models.RowHeaderSpan.GetEnumerator(-1, -1, -1, -1);
							while (enumerator.MoveNext())
							{
								rowHeaderSpan.Add(enumerator.Current);
							}
						}

						try
						{
							// The formattings over every row the move shifts are kept for Undo.
							SheetView.CaptureConditionalFormatting(sheetView, ref _state, new List<CellRange> { new CellRange(Math.Min(row, movedToRow), -1, Math.Max(row + count, movedToRow + 1) - Math.Min(row, movedToRow), -1) });
							// MoveRowsWithSpans either moves everything, reports failure, or
							// throws MultipleRowMovingException carrying the number of rows that
							// did move. The finally block handles every one of these outcomes.
							if (sheetView.MoveRowsWithSpans(row, movedToRow, count, moveContent, true, true, this.Enabled))
							{
								actualMovedRowCount = count;
								sheetView.Reset();
							}
							else
							{
								actualMovedRowCount = 0;
								actionSucceed = false;
							}
						}
						catch (SheetView.MultipleRowMovingException e)
						{
							actualMovedRowCount = e.ActualMovedRowCount;
							actionSucceed = false;
						}
						finally
						{
							// Selection, active cell and events are updated only when some rows
							// moved, including partial moves.
							if (actualMovedRowCount > 0)
							{
								int moveToRow = movedToRow;
                                int active = -1;
								if (row < movedToRow)
								{
									// When moving down, movedToRow names the last row the block
									// lands on, so the block starts actualMovedRowCount - 1 rows
									// above it. For example, row 2, count 3 and movedToRow 10 give
									// a new block starting at row 8.
									moveToRow = Math.Max(0, movedToRow - actualMovedRowCount + 1);
								}
								else
								{	
									// When moving up, the original position of the block's last
									// row is kept. It replaces row below, so Undo moves the block
									// back from its new location onto the correct target.
									active = Math.Max(0, row + actualMovedRowCount - 1);
								}

								// The active cell goes to the first visible column of the landing
								// row, or column 0 when there is no view.
								int activeColumn = (spreadView != null) ? spreadView.GetVisibleColumn(0, false, false) : 0;
								bool isValidArrangement = false;
								// LeaveCell is raised only when the active cell would actually
								// change. SetActiveCell is called directly when there is no view
								// or when the handler returns false, and EnterCell follows only in
								// the latter case.
								if (moveToRow != sheetView.ActiveRowIndex || activeColumn != sheetView.ActiveColumnIndex)
								{
									bool moveValid = true;
									if (spreadView != null && sheetView.ColumnCount > 0)
										moveValid = spreadView.Owner.RaiseLeaveCell(spreadView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref moveToRow, ref activeColumn);
									if (spreadView == null || !moveValid)
									{
										sheetView.SetActiveCell(moveToRow, activeColumn);
										isValidArrangement = !moveValid;
									}
								}

								sheetView.ClearSelection();
								// In RowMode, selection is managed by the row mode itself, so only
								// a cleared selection is left.
								if (sheetView.OperationModeInternal != OperationMode.RowMode)
								{
									if (spreadView == null || (spreadView.SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows)
										sheetView.AddSelection(moveToRow, -1, actualMovedRowCount, -1);
								}
								if (isValidArrangement)
								{
									spreadView.Owner.RaiseEnterCell(spreadView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
								}

								if (spreadView != null)
								{
									// When moving up, invalidation starts one row above the
									// destination so the header above the block is redrawn as
									// well. It never goes below row 0.
									spreadView.InvalidateRowHeaderCells(movedToRow < row ? Math.Max(movedToRow - 1, 0) : movedToRow, -1, 3, -1);
									spreadView.Owner.RaiseRowDragMoveCompleted(spreadView, row, actualMovedRowCount, movedToRow);
								}

								// The fields are rewritten to describe the reverse move, which
								// Undo relies on. The update happens only when at least one row
								// actually moved.
								movedToRow = moveToRow;
                                if (active > 0)
                                {
                                    row = active;
                                }
							}
						}
						// The header span list captured before the move is kept only when a row
						// view index is set. In that case the live spans are cleared, and Undo
						// re-adds the captured ones.
						if (sheetView.Models.IsAnyRowViewIndexSet() && rowHeaderSpan != null)
						{
							this._rowHeaderSpansBeforeMove = rowHeaderSpan;
							sheetView.Models.RowHeaderSpan.Clear();
						}
						if (actionSucceed)
						{
							// The state is refreshed only after a fully successful move.
							sheetView.RalraNo?.RefreshState(GrapeCity.Spreadsheet.UI.StateType.Cell);
						}
						return actionSucceed;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Undo the rows move. The method gets called by undo/redo manager.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <returns>Method returns true on success and false otherwise.</returns>
		public override bool Undo(object sender)
		{
			SpreadView spreadView = sender as SpreadView;
	
			if (this.sheetView != null)
			{
				int rowCount = sheetView.RowCount;
				if (0 <= row && row < rowCount && 0 <= movedToRow && movedToRow < rowCount)
				{
                    // Drawing layout is suspended while rows and spans are restored and then
                    // returned to its prior value, even if an exception occurs.
                    bool layoutSuspended = sheetView.DrawingContainer.LayoutSuspended;
                    try
                    {
                        sheetView.DrawingContainer.LayoutSuspended = true;
                        // take care of actual count
                        if (actualMovedRowCount < count)
                        {
                            row = row + count - actualMovedRowCount;
                            count = actualMovedRowCount;
                        }

                        try
                        {
                            sheetView.MoveRow(movedToRow, row, actualMovedRowCount, moveContent, false, false, this.Enabled);
                        }
                        finally
                        {
                            // This runs in finally so conditional formatting is restored even if
                            // MoveRow throws.
                            SheetView.RestoreConditionalFormatting(this._state);
                        }

                        int startRow = row;
                        int moveToRow = -1;
                        int active = -1;
                        // The undo moves the block back in the opposite direction, so the same
                        // last-row rule as in PerformUndoAction applies. The fields are then
                        // rewritten for a following redo.
                        if (movedToRow < row)
                        {
                            startRow = Math.Max(0, row - actualMovedRowCount + 1);
                            moveToRow = startRow;
                        }
                        else
                        {
                            active = Math.Max(0, movedToRow + actualMovedRowCount - 1);
                        }

                        sheetView.SetActiveCell(startRow, 0);
                        sheetView.ClearSelection();
                        if (sheetView.OperationModeInternal != OperationMode.RowMode)
                        {
                            if (spreadView == null || (spreadView.SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows)
                                sheetView.AddSelection(startRow, -1, actualMovedRowCount, -1);
                        }


                        if (spreadView != null)
                        {
                            spreadView.Owner.RaiseRowDragMoveCompleted(spreadView, movedToRow, actualMovedRowCount, row);
                        }

                        if (active > 0)
                        {
                            movedToRow = active;
                        }

                        // The checks against 0 leave the fields unchanged when the computed index
                        // is 0 or the branch did not set it.
                        if (moveToRow > 0)
                        {
                            row = moveToRow;
                        }

                        ISheetSpanModel rowHeaderSpan = sheetView.Models.RowHeaderSpan;
                        if (this._rowHeaderSpansBeforeMove != null && rowHeaderSpan != null)
                        {
                            rowHeaderSpan.Clear();
                            foreach (CellRange cr in this._rowHeaderSpansBeforeMove)
                            {
                                rowHeaderSpan.Add(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
                            }
                        }
                    }
                    finally
                    {
                        sheetView.DrawingContainer.LayoutSuspended = layoutSuspended;
                    }   
                    // Lines between anchors are moved only after layout is resumed, using the
                    // ranges captured when the action was created.
                    if (this._shapes.Count != 0)
                    {
                        sheetView.DrawingContainer.ReapplyShapeBounds(this._shapes, true);                      
                    }                   
                    return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Overrides Object.ToString and return row move.
		/// </summary>
		/// <returns>always returns Row Move.</returns>
		public override string ToString()
		{
            return "Row Move";
        }
    }
	#endregion //RowMoveUndoAction

	#region RangeGroupStateChangeUndoAction

	/// <summary>
	/// This class recognizes and handles the undo/redo for the range group state change event.
	/// </summary>
	public class RangeGroupStateChangeUndoAction : UndoAction
	{
        /// <summary>The sheetview on which the action is taking place.</summary>
		protected SheetView sheetView;
        /// <summary>True if for row-group.False for column group.</summary>
		protected bool isRowGroup;
        /// <summary>Array list of indexes of the columns/rows which are grouped, collapsed and need to be re-collapsed on undo.</summary>
		protected System.Collections.ArrayList collapsedIndexList;
        /// <summary>Group on which the action is executed.</summary>
		protected RangeGroupInfo group;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public RangeGroupStateChangeUndoAction()
		{
		}

		/// <summary>
		/// Initialized with the sheetview to do the action, group and row-group/col-group.
		/// </summary>
		/// <param name="sheetView">The SheetView on which the action is taking place.</param>
		/// <param name="group">The range group on which the action is executed.</param>
		/// <param name="isRowGroup">True if the range group is a row group.False if column group.</param>
		public RangeGroupStateChangeUndoAction(SheetView sheetView, RangeGroupInfo group, bool isRowGroup) : base(true)
		{
			this.sheetView = sheetView;
			this.isRowGroup = isRowGroup;
			this.group = group;
			this.collapsedIndexList = null;
		}

		/// <summary>
		/// This method gets called by the constructor.
		/// </summary>
		/// <returns>Returns true on success and false otherwise.</returns>
		protected override bool SaveUndoState()
		{
			int count = isRowGroup ? sheetView.RowCount : sheetView.ColumnCount;
			this.collapsedIndexList = new ArrayList();
			for (int i = 0; i < count;i++)
			{
				if (sheetView.RangeGroupModel.IsCollapsed(i, isRowGroup))
					this.collapsedIndexList.Add(i);
			}
			return true;
		}

		/// <summary>
		/// Does the action. Radiates it to all the listening spread views or
		/// the sheet view which raised it.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <returns>Method returns true on success and false otherwise.</returns>
		public override bool PerformUndoAction(object sender)
		{
			if (this.sheetView != null && this.sheetView.SpreadViews != null)
			{
                // The collapsed set is captured just before each toggle. Undo therefore restores
                // the state from immediately before the most recent perform, which also makes redo
                // work.
                this.SaveUndoState();
                if (sender is SpreadView)
				{
					SpreadView spreadView = (SpreadView)sender;
					bool bFoundSpread = false;
					foreach (SpreadView spread in this.sheetView.SpreadViews)
					{
						if (spread == spreadView)
						{
							bFoundSpread = true;
							break;
						}
					}

					// When the sender view belongs to this sheet, only that view toggles the
					// group. Otherwise every view of the sheet does.
					if (bFoundSpread)
						spreadView.ToggleRangeGroup(group, this.isRowGroup);
					else
					{
						foreach (SpreadView spread in this.sheetView.SpreadViews)
							spread.ToggleRangeGroup(group, this.isRowGroup);
					}
				}
				else
				{
					foreach (SpreadView spread in this.sheetView.SpreadViews)
						spread.ToggleRangeGroup(group, this.isRowGroup);
				}
				return true;
			}
			return false;
		}


		/// <summary>
        /// Undo the range grouping state changes. The method gets called by undo/redo manager.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <returns>Method returns true on success and false otherwise.</returns>
		public override bool Undo(object sender)
		{
			SpreadView spreadView = sender as SpreadView;
			if (this.sheetView != null && this.collapsedIndexList != null)
			{
				// Suspend layout until everything is changed
				ArrayList spreadViews = this.sheetView.GetRootSheet().SpreadViews;
				if (spreadViews != null)
				{
					for (int i = 0; i < spreadViews.Count; i++)
					{
						SpreadView spreadTemp = spreadViews[i] as SpreadView;
						if (spreadTemp != null)
							spreadTemp.LayoutSuspended = true;
					}
				}


				bool bChanged = false;
				int groupStart, base_;
				int count = isRowGroup ? sheetView.RowCount : sheetView.ColumnCount;

                if (spreadView != null)
				    spreadView.Owner.RaiseRangeGroupStateChanging(spreadView, group, this.isRowGroup);

				bool action = false;
				groupStart = -1;
				base_ = 0;
				// Each index is compared with the snapshot. Indexes collapsed in the snapshot but
				// expanded now are collapsed again, and the reverse. The last change made decides
				// the state reported for the group.
				for (int i = 0; i < count;i++)
				{
					if (this.collapsedIndexList.Contains(i))
					{
						if (!sheetView.RangeGroupModel.IsCollapsed(i, isRowGroup))
						{
							if (groupStart == -1)
								groupStart = i;

							base_++;
							sheetView.RangeGroupModel.Expands(i, isRowGroup, false);
							action = false;
							bChanged = true;
						}
					}
					else
					{
						if (sheetView.RangeGroupModel.IsCollapsed(i, isRowGroup))
						{
							if (groupStart == -1)
								groupStart = i;

							base_++;
							sheetView.RangeGroupModel.Expands(i, isRowGroup, true);
							action = true;
							bChanged = true;
						}
					}
				}
				if (bChanged)
				{
					if (action)
						group.SetState(GroupState.Expanded, false);
					else
						group.SetState(GroupState.Collapsed, false);
				}				

                if (bChanged)
                {
                    // DynamicMove is forced on so that drawings follow the hidden or shown rows or
                    // columns, and the previous value is restored afterwards.
                    bool dyn = this.sheetView.DrawingContainer.DynamicMove;
                    this.sheetView.DrawingContainer.DynamicMove = true;
                    // The cached sizes over the whole group span are dropped so they are
                    // recalculated. For example, Start 3 and End 7 remove 5 entries.
                    if (isRowGroup)
                        this.sheetView.CachedLinearRangeAxisManager.RemoveRowSizes(group.Start, group.End - group.Start + 1);
                    else
                        this.sheetView.CachedLinearRangeAxisManager.RemoveColumnSizes(group.Start, group.End - group.Start + 1);

                    this.sheetView.DrawingContainer.UpdateShapesForRangeGroup(group.Start, group.End - group.Start + 1, action, isRowGroup, null);

                    if (isRowGroup)
                        this.sheetView.UpdateChartOnLayoutChanged(group.Start, group.End - group.Start + 1, -1, -1);
                    else
                        this.sheetView.UpdateChartOnLayoutChanged(-1, -1, group.Start, group.End - group.Start + 1);
                    this.sheetView.DrawingContainer.DynamicMove = dyn;
                }

                if (spreadView != null)
                    spreadView.Owner.RaiseRangeGroupStateChanged(spreadView, group, this.isRowGroup);

				// Resume layout for all
				if (spreadViews != null)
				{
					for (int i = 0; i < spreadViews.Count; i++)
					{
						SpreadView spreadTemp = spreadViews[i] as SpreadView;
						if (spreadTemp != null)
							spreadTemp.LayoutSuspended = false;
					}
				}
				// ResetLayout runs only after layout has been resumed and only when something
				// actually changed.
				if (bChanged && spreadViews != null)
				{
					for (int i = 0; i < spreadViews.Count; i++)
					{
						SpreadView spreadTemp = spreadViews[i] as SpreadView;
						if (spreadTemp != null)
							spreadTemp.ResetLayout();
					}
				}


				return true;
			}
			return false;
		}
	}
	#endregion //RangeGroupStateChangeUndoAction

	#region RangeGroupButtonClickUndoAction

	/// <summary>
	/// This class recognizes and handles the undo/redo for the range group button click event.
	/// </summary>
	public class RangeGroupButtonClickUndoAction : UndoAction
	{
		/// <summary>The sheetview on which the action is taking place.</summary>
		protected SheetView sheetView;
        /// <summary>True if for row-group.False for column group.</summary>
		protected bool isRowGroup;
		/// <summary>The level on which the button was clicked.</summary>
		protected int activeLevel;
        /// <summary>Array list of indexes of the columns/rows which are grouped, collapsed and need to be re-collapsed on undo.</summary>
		protected System.Collections.ArrayList collapsedIndexList;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public RangeGroupButtonClickUndoAction() : base(true)
		{
		}

		/// <summary>
		/// Initialized with the sheetview to do the action, the active level and row-group/col-group.
		/// </summary>
		/// <param name="sheetView">The SheetView on which the action is taking place.</param>
		/// <param name="activeLevel">The level on which the button was clicked.</param>
		/// <param name="isRowGroup">True if the range group is a row group.False if column group.</param>
		public RangeGroupButtonClickUndoAction(SheetView sheetView, int activeLevel, bool isRowGroup) : base(true)
		{
			this.sheetView = sheetView;
			this.isRowGroup = isRowGroup;
			this.activeLevel = activeLevel;
			this.collapsedIndexList = null;
		}

		/// <summary>
		/// This method gets called by the constructor.
		/// </summary>
		/// <returns>Returns true on success and false otherwise.</returns>
		protected override bool SaveUndoState()
		{
			int count = isRowGroup ? sheetView.RowCount : sheetView.ColumnCount;
			this.collapsedIndexList = new ArrayList();
			for (int i = 0; i < count;i++)
			{
				if (sheetView.RangeGroupModel.IsCollapsed(i, isRowGroup))
					this.collapsedIndexList.Add(i);
			}
			return true;
		}

		/// <summary>
		/// Does the action. Radiates it to all the listening spread views or
		/// the sheet view which raised it.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <returns>Method returns true on success and false otherwise.</returns>
		public override bool PerformUndoAction(object sender)
		{
			// The collapsed set is captured before levels are shown, so Undo restores exactly the
			// state from just before this perform.
			if (this.sheetView != null && this.SaveUndoState())
			{
				SpreadView spreadView = (SpreadView)sender;
				bool bFoundSpread = false;
				foreach (SpreadView spread in this.sheetView.SpreadViews)
				{
					if (spread == spreadView)
					{
						bFoundSpread = true;
						break;
					}
				}

				if (bFoundSpread)
					spreadView.ShowRangeGroupLevels(this.activeLevel, this.isRowGroup);
				else
				{
					foreach (SpreadView spread in this.sheetView.SpreadViews)
						spread.ShowRangeGroupLevels(this.activeLevel, this.isRowGroup);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Undo the range group level changes. The method gets called by undo/redo manager.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <returns>Method returns true on success and false otherwise.</returns>
		public override bool Undo(object sender)
		{
			if (this.sheetView != null && this.collapsedIndexList != null)
			{
				// Suspend layout until everything is changed
				ArrayList spreadViews = this.sheetView.GetRootSheet().SpreadViews;
				if (spreadViews != null)
				{
					for (int i = 0; i < spreadViews.Count; i++)
					{
						SpreadView spreadTemp = spreadViews[i] as SpreadView;
						if (spreadTemp != null)
							spreadTemp.LayoutSuspended = true;
					}
				}

				// The group states for levels 1 through activeLevel are captured before restoring.
				// Afterwards, StateChanged is raised for each group whose state differs. Groups at
				// the same level are matched by array index.
				System.Collections.Generic.Dictionary<int, RangeGroupInfo[]> origStates = new Dictionary<int, RangeGroupInfo[]>();
				IRangeGroupSupport groupSupport = this.sheetView;
				for (int i = 1; i <= this.activeLevel; i++)
				{
					origStates.Add(i, groupSupport.GetRangeGroupInfo(i, this.isRowGroup));
				}

				// The changed indexes are collected in order, and -1 acts as a separator between
				// sections that are processed separately.
				ArrayList oneBasedAdjustmentList = new ArrayList();
				bool bExpanded = false;
				bool bChanged = false;
				int count = isRowGroup ? sheetView.RowCount : sheetView.ColumnCount;
				for (int i = 0; i < count;i++)
				{
					if (this.collapsedIndexList.Contains(i))
					{
						if (!sheetView.RangeGroupModel.IsCollapsed(i, isRowGroup))
						{
							sheetView.RangeGroupModel.Expands(i, isRowGroup, false);
							bChanged = true;
							bExpanded = false;
							int oneBasedLastIndex = 0;
							if (oneBasedAdjustmentList.Count > 0)
								oneBasedLastIndex = Convert.ToInt32(oneBasedAdjustmentList[oneBasedAdjustmentList.Count - 1]);
							if (i > (oneBasedLastIndex + 1) && oneBasedAdjustmentList.Count > 0 && oneBasedLastIndex != -1)
								oneBasedAdjustmentList.Add(-1); //Separate sections will be processed by calling adjustment method separately
							oneBasedAdjustmentList.Add(i);
						}
					}
					else
					{
						if (sheetView.RangeGroupModel.IsCollapsed(i, isRowGroup))
						{
							sheetView.RangeGroupModel.Expands(i, isRowGroup, true);
							bChanged = true;
							bExpanded = true;
							int oneBasedLastIndex = 0;
							if (oneBasedAdjustmentList.Count > 0)
								oneBasedLastIndex = Convert.ToInt32(oneBasedAdjustmentList[oneBasedAdjustmentList.Count - 1]);
							if (i > (oneBasedLastIndex + 1) && oneBasedAdjustmentList.Count > 0 && oneBasedLastIndex != -1)
								oneBasedAdjustmentList.Add(-1); //Separate sections will be processed by calling adjustment method separately
							oneBasedAdjustmentList.Add(i);
						}
					}
				}

				if (bChanged)
				{
					RalraNo ralraNo = this.sheetView.RalraNo;
					SpreadView rootSpreadView = ralraNo?.GetRootWorkbook();

					if (ralraNo != null)
					{
						for (int i = 1; i <= this.activeLevel; i++)
						{
							RangeGroupInfo[] newStates = groupSupport.GetRangeGroupInfo(i, this.isRowGroup);
							RangeGroupInfo[] origStatesForLevel;
							origStates.TryGetValue(i, out origStatesForLevel);
							if (newStates != null && origStatesForLevel != null)
							{
								for (int index = 0; index < newStates.Length; index++)
								{
									RangeGroupInfo newRgInfo = newStates[index];
									RangeGroupInfo origRgInfo = origStatesForLevel[index];
									if (newRgInfo.State != origRgInfo.State)
									{
										// The event is raised against the root workbook view
										// rather than the sender.
										ralraNo.RaiseRangeGroupStateChanged(rootSpreadView, newRgInfo, this.isRowGroup); // raise the group state change again, with old individual group item
									}
								}
							}
						}
					}

					bool dyn = this.sheetView.DrawingContainer.DynamicMove;
					this.sheetView.DrawingContainer.DynamicMove = true;

					//Perform adjustments handling separate sections
					oneBasedAdjustmentList.Add(-1);
					while (oneBasedAdjustmentList.IndexOf(-1) > -1)
					{
						// Each pass takes the run before the first -1. Its first entry is the
						// start and its length is the count. The run and its separator are then
						// removed, so the loop ends once no -1 remains.
						int start = (int) oneBasedAdjustmentList[0];
						int sectionCount = oneBasedAdjustmentList.IndexOf(-1); // count till the -1 separator
						if (this.isRowGroup)
							this.sheetView.CachedLinearRangeAxisManager.RemoveRowSizes(start, sectionCount);
						else
							this.sheetView.CachedLinearRangeAxisManager.RemoveColumnSizes(start, sectionCount);

						// bExpanded holds the direction of the last index changed and is used for
						// every section.
						this.sheetView.DrawingContainer.UpdateShapesForRangeGroup(start, sectionCount, bExpanded, isRowGroup, null);
						oneBasedAdjustmentList.RemoveRange(0, sectionCount + 1); // remove the section and the -1 separator

                        if (this.isRowGroup)
                            this.sheetView.UpdateChartOnLayoutChanged(start, sectionCount, -1, -1);
                        else
                            this.sheetView.UpdateChartOnLayoutChanged(-1, -1, start, sectionCount);
                    }
					this.sheetView.DrawingContainer.DynamicMove = dyn;
				}

				// Resume layout for all
				if (spreadViews != null)
				{
					for (int i = 0; i < spreadViews.Count; i++)
					{
						SpreadView spreadTemp = spreadViews[i] as SpreadView;
						if (spreadTemp != null)
							spreadTemp.LayoutSuspended = false;
					}
				}
				if (bChanged && spreadViews != null)
				{
					for (int i = 0; i < spreadViews.Count; i++)
					{
						SpreadView spreadTemp = spreadViews[i] as SpreadView;
						if (spreadTemp != null)
							spreadTemp.ResetLayout();
					}
				}
				return true;
			}
			return false;
		}
	}
	#endregion //RangeGroupButtonClickUndoAction
}
