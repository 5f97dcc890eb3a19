/*
 * Implements two undoable grouping operations on a SheetView's data model. GroupColumnUndoAction
 * adds, removes or reorders grouping levels (SortInfo entries), depending on whether a column was
 * dropped on the group bar, dragged off it, or moved within it. PerformUndoAction first calls
 * SaveUndoState to capture the current data model and its sort info, and also the sheet's column
 * index mapping when the last level is about to be removed; Undo later replays that saved state.
 * When grouping ends, the GroupDataModel is replaced by its TargetModel and the columns are
 * physically reordered through two temporary columns; undoing wraps the model again and exchanges
 * model columns back. GroupClickUndoAction flips the ascending flag of one level, so performing
 * and undoing are the same call.
 */
namespace FarPoint.Win.Spread.UndoRedo
{
	using System.Collections;
	using System;
	using FarPoint.Win.Spread;

	/// <summary>
	/// Represents an action of grouping by column header of which this undo action is a part of.
	/// </summary>
	public class GroupColumnUndoAction : UndoAction
	{
		/// <summary>
		/// Sheet of this Undo action.
		/// </summary>
		protected SheetView sheetView;
		/// <summary>
		/// Index of column involved in grouping.
		/// </summary>
		protected int column;

		/// <summary>
		/// Column at which the drag action ended.
		/// </summary>
		protected int targetColumn = -1;

		/// <summary>
		/// Previous <see cref="FarPoint.Win.Spread.Model.ISheetDataModel"/>.
		/// </summary>
		protected FarPoint.Win.Spread.Model.ISheetDataModel prevDataModel;
		/// <summary>
		/// Previous <see cref="SortInfo"/>.
		/// </summary>
		protected SortInfo[] prevSortInfo;
		/// <summary>
		/// Whether grouping is performed with append=true or not.
		/// </summary>
		protected bool append;
		/// <summary>
		/// Whether start drag action is from group bar or not.
		/// </summary>
		protected bool dragFromGroupBar;

		/// <summary>
		/// Snapshot of sheetView.ColumnIndexes entries (key to value), taken only when a group-bar
		/// drag off the bar removes the sole grouping level, and null otherwise. Undo uses it to
		/// restore column order and model column exchanges after the ungrouped model is wrapped
		/// again.
		/// </summary>
		System.Collections.Hashtable groupedRowHeaderAOColumns;

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupColumnUndoAction"/> class.
		/// </summary>
		/// <param name="sheetView">The sheet involved in this action.</param>
		/// <param name="column">The column involved in grouping.</param>
		/// <param name="append">Indicates whether to append this column to current grouping levels.</param>
		public GroupColumnUndoAction(SheetView sheetView, int column, bool append)
			: this(sheetView, column, append, false, -1)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupColumnUndoAction"/> class.
		/// </summary>
		/// <param name="sheetView">The sheet involved in this action.</param>
		/// <param name="column">The column involved in grouping.</param>
		/// <param name="append">Indicates whether to append this column to current grouping levels.</param>
		/// <param name="dragFromGroupBar">Whether start drag action is from group bar or not</param>
		/// <param name="targetColumn">mouse up column position</param>
		public GroupColumnUndoAction(SheetView sheetView, int column, bool append, bool dragFromGroupBar, int targetColumn)
			: base(true)
		{
			this.sheetView = sheetView;
			this.column = column;
			this.append = append;

			// Stays null until SaveUndoState runs, and SaveUndoState reports whether it was set,
			// which PerformUndoAction requires before doing anything.
			this.prevDataModel = null;
			this.dragFromGroupBar = dragFromGroupBar;
			this.targetColumn = targetColumn;
		}

		/// <summary>
		/// Saves the state for undoing this action.
		/// </summary>
		/// <returns>Whether the state is changed.</returns>
		protected override bool SaveUndoState()
		{
			// Nothing is captured for an out-of-range column, so the method returns false and
			// PerformUndoAction does nothing.
			if (sheetView != null && 0 <= this.column &&
				this.column < sheetView.ColumnCount)
			{
				this.prevDataModel = sheetView.DataModel;
				if (this.prevDataModel is FarPoint.Win.Spread.Model.GroupDataModel &&
					((FarPoint.Win.Spread.Model.GroupDataModel)this.prevDataModel).SortInfo != null)
				{
					// Clone makes a new array holding the same entries, so Undo keeps the level
					// order that existed before this action ran.
					this.prevSortInfo = (SortInfo[])((FarPoint.Win.Spread.Model.GroupDataModel)this.prevDataModel).SortInfo.Clone();

					// A drag from the group bar with targetColumn -1 removes a level. With exactly
					// one level left, PerformUndoAction will unwrap the GroupDataModel and rewrite
					// the column order, so the current column mapping is saved first.
					if (this.dragFromGroupBar &&this.targetColumn == -1)
					{
						int n = this.prevSortInfo.Length;
						if (n == 1)
						{
							if(sheetView.ColumnIndexes != null && sheetView.ColumnIndexes.Count > 0)
							{
								groupedRowHeaderAOColumns = new System.Collections.Hashtable();
								int oldColumn = -1;
								// GetNext moves the ref index on to the next recorded
								// entry. A value of -1 or less ends the walk, which is why it
								// starts at -1.
								sheetView.ColumnIndexes.GetNext(ref oldColumn);
								while(oldColumn > -1)
								{
									groupedRowHeaderAOColumns.Add(oldColumn, sheetView.ColumnIndexes[oldColumn]);
									sheetView.ColumnIndexes.GetNext(ref oldColumn);
								}
							}
						}
					}
				}
			}
			// True whenever a data model existed and the column was in range, even if that model
			// was not a GroupDataModel.
			return (this.prevDataModel != null);
		}

		/// <summary>
		/// Undoes this action.
		/// </summary>
		/// <param name="sender">The <see cref="SpreadView"/> object of undo event.</param>
		/// <returns>Whether the undo is successfully performed.</returns>
		public override bool Undo(object sender)
		{
			SpreadView spreadView = sender as SpreadView;
			bool flag = (spreadView != null);

			bool retValue = false;
			if (sheetView != null && 0 <= this.column &&
				this.column < sheetView.ColumnCount
				)
			{
				// Undo of a group-bar drag, whether a removal or a reorder, reapplies the saved
				// prevSortInfo as a whole rather than reversing the single step.
				if (this.dragFromGroupBar)
				{
					SortInfo[] values = prevSortInfo;
					GroupingEventArgs gEventArgs = new GroupingEventArgs(values);
					// The Grouping handler may cancel, in which case nothing changes and Undo
					// returns false, or it may set the GroupComparer used below.
					spreadView.Owner.RaiseGrouping(gEventArgs);

					if (!gEventArgs.Cancel)
					{
						// A null here means the last level was removed and the model unwrapped, so
						// a grouping model has to be rebuilt around the current data.
						FarPoint.Win.Spread.Model.IGroupSupport data = sheetView.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;

						if (data == null  )
						{
							FarPoint.Win.Spread.Model.GroupDataModel m;

							if(this.groupedRowHeaderAOColumns != null)
							{
								// Columns are only physically reordered for an unbound sheet
								// (DataSource null); a bound sheet gets only the model column
								// exchanges further down.
								if(this.groupedRowHeaderAOColumns != null && sheetView.DataSource == null)
								{
									// Layout is suspended across the many column insertions and
									// moves, and the finally block resumes it even if a move
									// throws.
									spreadView.Owner.SuspendLayout();
									try
									{
										// A working copy is consumed entry by entry below, which
										// leaves the snapshot intact for the ExchangeModelColumn
										// loop after the model is rebuilt.
										System.Collections.Hashtable curGroupedAOColumns = new System.Collections.Hashtable();

										foreach(int col in this.groupedRowHeaderAOColumns.Keys)
										{
											curGroupedAOColumns.Add(col, (int)groupedRowHeaderAOColumns[col]);
										}

										int n = curGroupedAOColumns.Count;

										if (n > 0)
										{
											int oldColumn = 0, oldColumn2 = 0;
											// Two scratch columns are inserted at column 0 and act
											// as holding slots. While they exist, every original
											// position is read at index + insertCount.
											int insertCount = 2;
											int insertOrignalCol = 0;
											int direction = 1;
											bool flip = true;

											// Hashtable enumeration order is unspecified, so the
											// walk starts from whichever value comes first.
											foreach (int key in curGroupedAOColumns.Values)
											{
												oldColumn = key;
												break;
											}

											sheetView.AddColumns(insertOrignalCol, insertCount);
											// Parks the starting column in scratch slot 0 before
											// anything overwrites it.
											sheetView.MoveRange(-1, oldColumn+insertCount, -1, insertOrignalCol, -1, direction, false);

											// Follows the mapping as a chain. Each step looks up
											// the next position from the current one, parks the
											// column found there in the free scratch slot if the
											// chain continues, then drops the held column into
											// that position; flip alternates which slot is free.
											// With {0:2, 2:0} starting at 2: column 4 goes to slot
											// 0, column 2 to slot 1, slot 0 to column 2, then slot
											// 1 to column 4.
											while (n>0)
											{
												oldColumn2 = oldColumn;
												oldColumn = (int)curGroupedAOColumns[oldColumn2];

												bool isEnd = false;
												if(curGroupedAOColumns.Contains(oldColumn))
												{
													sheetView.MoveRange(-1, oldColumn + insertCount, -1, flip ? insertOrignalCol + direction : insertOrignalCol, -1, direction, false);
												}
												else
												{
													isEnd = true;
												}
												sheetView.MoveRange(-1, flip ? insertOrignalCol : insertOrignalCol + 1, -1, oldColumn+insertCount, -1, direction, false);
												flip = !flip;
												curGroupedAOColumns.Remove(oldColumn2);
												n = curGroupedAOColumns.Count;

												// When a chain closes but two or more entries
												// remain, another cycle exists, so its first
												// remaining value is parked in the slot that the
												// next step reads from.
												if(isEnd && n > 1)
												{
													foreach (int key in curGroupedAOColumns.Values)
													{
														oldColumn = key;
														sheetView.MoveRange(-1, oldColumn+insertCount, -1, !flip ? insertOrignalCol + direction: insertOrignalCol, -1, direction, false);
														break;
													}
												}
											}
											// Removes the two scratch columns, so the remaining
											// columns return to their unshifted indexes.
											sheetView.RemoveColumns(insertOrignalCol, insertCount);
										}
									}
									finally
									{
										spreadView.Owner.ResumeLayout();
									}
								}

							}

							// Wraps the current data in a new GroupDataModel with the sheet's
							// grouping policy and footer visibility, rebuilding the state that
							// existed before the last level was removed.
							data = new FarPoint.Win.Spread.Model.GroupDataModel(sheetView.Models.Data);
							m = (data as FarPoint.Win.Spread.Model.GroupDataModel);
							if (m != null)
							{
								m.GroupingPolicy = sheetView.GroupingPolicy;
							}
							if (data is FarPoint.Win.Spread.Model.IGroupFooterSupport)
							{
								((FarPoint.Win.Spread.Model.IGroupFooterSupport)data).GroupFooterVisible = sheetView.GroupFooterVisible;
							}
							sheetView.Models.Data = (FarPoint.Win.Spread.Model.ISheetDataModel)data;

							if(this.groupedRowHeaderAOColumns != null)
							{
								foreach(int col in this.groupedRowHeaderAOColumns.Keys)
								{
									// Reapplies each saved key/value pair as a model column
									// exchange, so the mapping matches the one captured before
									// ungrouping.
									sheetView.ExchangeModelColumn(col, (int)(this.groupedRowHeaderAOColumns[col]));
								}
							}
						}

						data.Group(values, gEventArgs.GroupComparer);
						FarPoint.Win.Spread.Model.GroupDataModel gdm = (data as FarPoint.Win.Spread.Model.GroupDataModel);
						// OnSortChanged runs with the model's change firing suspended. The
						// previous flag is restored afterwards rather than cleared, so any outer
						// suspension stays in effect.
						bool oldSuspendFireChanged = false;
						if (gdm != null)
						{
							oldSuspendFireChanged = gdm.SuspendFireChanged;
							gdm.SuspendFireChanged = true;
						}
						spreadView.Owner.OnSortChanged();
						if (gdm != null)
						{
							gdm.SuspendFireChanged = oldSuspendFireChanged;
						}
						retValue = true;
					}
				}
				else if (sheetView.DataModel is FarPoint.Win.Spread.Model.IGroupSupport)
				{
					FarPoint.Win.Spread.Model.IGroupSupport data = (FarPoint.Win.Spread.Model.IGroupSupport)sheetView.DataModel;
					SortInfo[] values = data.SortInfo;

					// When this action replaced the grouping or created the only level, undoing
					// means returning to the saved model. If that model is still installed it is
					// regrouped with the saved levels; otherwise it is reinstalled, the grouping
					// model is disposed and Ungrouped is raised.
					if (!this.append || (values.Length == 1 && values[0].Index == this.column))
					{
						if ((sheetView.DataModel == this.prevDataModel) &&
							(this.prevDataModel is FarPoint.Win.Spread.Model.GroupDataModel))
						{
							((FarPoint.Win.Spread.Model.GroupDataModel)this.prevDataModel).Group(this.prevSortInfo);
						}
						else
						{
							sheetView.DataModel = this.prevDataModel;
							data.Dispose();
							spreadView.Owner.RaiseUngrouped();
						}
						retValue = true;
					}
					else
					{
						// In the appended case, the column's level is found by searching from the
						// last level down and is cut out of a new array. Example: levels [A,B,C]
						// with the column matching B give itemToBeRemoved 1 and valuesLength 2; A
						// is copied from the first part and C shifts into index 1.
						int valuesLength = values != null ? values.Length : 0;
						int itemToBeRemoved;
						SortInfo[] infos = null;
						for (itemToBeRemoved = valuesLength - 1; itemToBeRemoved >= 0; itemToBeRemoved--)
						{
							if (values[itemToBeRemoved].Index == sheetView.GetModelColumnFromViewColumn(this.column))
							{
								break;
							}
						}
						// If no level matches, nothing is regrouped and Undo returns false.
						if (itemToBeRemoved >= 0)
						{
							valuesLength = valuesLength - 1;
							infos = new SortInfo[valuesLength];
							if (valuesLength > 0)
							{
								if (itemToBeRemoved > 0)
								{
									// copy first part
									Array.Copy(values, infos, itemToBeRemoved);
								}
								if (itemToBeRemoved < valuesLength)
								{
									// copy second part
									Array.Copy(values, itemToBeRemoved + 1, infos, itemToBeRemoved, valuesLength - itemToBeRemoved);
								}
							}
							GroupingEventArgs gEventArgs = new GroupingEventArgs(infos);
							// With no SpreadView sender, no Grouping event is raised, so the
							// regroup cannot be canceled, and OnSortChanged is skipped.
							if (spreadView != null)
							{
								spreadView.Owner.RaiseGrouping(gEventArgs);
							}
							if (!gEventArgs.Cancel)
							{
								data.Group(infos, gEventArgs.GroupComparer);
								if (spreadView != null)
								{
									FarPoint.Win.Spread.Model.GroupDataModel gdm = (data as FarPoint.Win.Spread.Model.GroupDataModel);
									bool oldSuspendFireChanged = false;
									if (gdm != null)
									{
										oldSuspendFireChanged = gdm.SuspendFireChanged;
										gdm.SuspendFireChanged = true;
									}

									spreadView.Owner.OnSortChanged();

									if (gdm != null)
									{
										gdm.SuspendFireChanged = oldSuspendFireChanged;
									}
								}
								retValue = true;
							}
						}
					}
				}
			}
			return retValue;
		}

		/// <summary>
		/// Performs this action.
		/// </summary>
		/// <param name="sender">The <see cref="SpreadView"/> object which initiates this action.</param>
		/// <returns>Whether this action is successfully performed.</returns>
		public override bool PerformUndoAction(object sender)
		{
			SpreadView spreadView = sender as SpreadView;
			bool retValue = false;
			// SaveUndoState runs on every perform and must find a data model. It also refreshes
			// prevSortInfo and the column snapshot from the state just before this call.
			if (SaveUndoState() && sheetView != null && 0 <= this.column &&
				this.column < sheetView.ColumnCount)
			{
				FarPoint.Win.Spread.Model.IGroupSupport data = sheetView.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;

				// When the sheet has no grouping model and grouping is allowed, a GroupDataModel
				// is built around the current data. It is installed only later, in the non-drag
				// branch, and only if the Grouping event is not canceled.
				if (data == null && sheetView.AllowGroup)
				{
					data = new FarPoint.Win.Spread.Model.GroupDataModel(sheetView.Models.Data, sheetView.GroupFooterVisible, sheetView.DefaultGroupFooter);
					FarPoint.Win.Spread.Model.GroupDataModel m = data as FarPoint.Win.Spread.Model.GroupDataModel;
					if (m != null)
					{
						m.GroupingPolicy = sheetView.GroupingPolicy;
					}
				}
				if (data != null)
				{
					SortInfo[] infos = data.SortInfo;
					if (this.dragFromGroupBar)
					{

						// targetColumn -1 means the level was dragged off the group bar and is
						// removed.
						if (targetColumn == -1)
						{
							int n = 0;
							if (infos != null)
							{
								n = infos.Length;

								// The array is sized for exactly one removed entry, so the
								// column's model index has to appear once among the levels.
								SortInfo[] values = new SortInfo[n-1];
								int count = 0;
								for(int i=0; i<n; ++i)
								{
									if(infos[i].Index != sheetView.GetModelColumnFromViewColumn(this.column))
									{
										values[count] = infos[i];
										count++;
									}
								}

								// If levels remain, the data is regrouped with the reduced list.
								// With only one level (the else branch), grouping ends entirely.
								if(n > 1)
								{
									GroupingEventArgs gEventArgs = new GroupingEventArgs(values);
									spreadView.Owner.RaiseGrouping(gEventArgs);
									if (!gEventArgs.Cancel)
									{
										data.Group(values, gEventArgs.GroupComparer);
										FarPoint.Win.Spread.Model.GroupDataModel gdm = (data as FarPoint.Win.Spread.Model.GroupDataModel);
										bool oldSuspendFireChanged = false;
										if (gdm != null)
										{
											oldSuspendFireChanged = gdm.SuspendFireChanged;
											gdm.SuspendFireChanged = true;
										}

										spreadView.Owner.OnSortChanged();

										if (gdm != null)
										{
											gdm.SuspendFireChanged = oldSuspendFireChanged;
										}
									}
								}
								else//n==1
								{
									// Ungrouping replaces the grouping model with the model it
									// wraps.
									sheetView.Models.Data = (FarPoint.Win.Spread.Model.ISheetDataModel)((FarPoint.Win.Spread.Model.GroupDataModel)data).TargetModel;
									if(((FarPoint.Win.Spread.Model.GroupDataModel)data).TargetModel is FarPoint.Win.Spread.Model.IRangeSupport
										&& sheetView.ColumnIndexes != null && sheetView.ColumnIndexes.Count > 0)
									{
										FarPoint.Win.Spread.Model.IRangeSupport model = (FarPoint.Win.Spread.Model.IRangeSupport)((FarPoint.Win.Spread.Model.GroupDataModel)data).TargetModel;
										// The physical column reorder runs only when the wrapped
										// model is not bound to a data source.
										if(!(((FarPoint.Win.Spread.Model.GroupDataModel)data).TargetModel is FarPoint.Win.Spread.Model.IDataSourceSupport) || ((FarPoint.Win.Spread.Model.IDataSourceSupport)((FarPoint.Win.Spread.Model.GroupDataModel)data).TargetModel).DataSource == null)

										{
											// Builds the reverse of ColumnIndexes (value to key),
											// the inverse of what SaveUndoState saved.
											// Hashtable.Add throws if two keys share a value. The
											// first key and its value seed the walk.
											System.Collections.Hashtable curGroupedAOColumns = new System.Collections.Hashtable();
											int oldColumn3 = -1, oldColumn4 = -1;
											int index = -1;
											sheetView.ColumnIndexes.GetNext(ref index);
											while(index > -1)
											{
												if(oldColumn3 == -1)
												{
													oldColumn3 = index;
													oldColumn4 = (int)sheetView.ColumnIndexes[index];
												}
												curGroupedAOColumns.Add(sheetView.ColumnIndexes[index], index);
												sheetView.ColumnIndexes.GetNext(ref index);
											}

											// Both index mappings are cleared first; the moves
											// below then follow curGroupedAOColumns.
											sheetView.ColumnIndexes.Clear();
											sheetView.ColumnViewIndexes.Clear();

											if(oldColumn3 > -1)
											{
												spreadView.Owner.SuspendLayout();
												try
												{
													int remainingCount = curGroupedAOColumns.Count;
													int insertCount = 2;
													int orignalCol = oldColumn4;
													int direction = 1;
													bool flip = true;

													// Runs the same two-scratch-column chain walk as
													// Undo, but the scratch columns are inserted at
													// oldColumn3 and the walk starts from oldColumn4.
													sheetView.AddColumns(oldColumn3, insertCount);

													sheetView.MoveRange(-1, orignalCol + insertCount, -1, oldColumn3, -1, direction, false); 
													while (remainingCount>0)
													{
														oldColumn4 = orignalCol;
														orignalCol = (int)curGroupedAOColumns[oldColumn4];

														bool isEnd = false;
														if(curGroupedAOColumns.Contains(orignalCol))
														{
															sheetView.MoveRange(-1, orignalCol + insertCount, -1, flip ? oldColumn3 + direction : oldColumn3, -1, direction, false);
														}
														else
														{
															isEnd = true;
														}
														sheetView.MoveRange(-1, flip ? oldColumn3 : oldColumn3 + direction, -1, orignalCol+insertCount, -1, 1, false);
														flip = !flip;
														curGroupedAOColumns.Remove(oldColumn4);
														remainingCount = curGroupedAOColumns.Count;

														if(isEnd && remainingCount > 1)
														{
															foreach (int key in curGroupedAOColumns.Values)
															{
																orignalCol = key;
																sheetView.MoveRange(-1, orignalCol+insertCount, -1, !flip ? oldColumn3 + direction: oldColumn3, -1, 1, false);
																break;
															}
														}
													}

													sheetView.RemoveColumns(oldColumn3, insertCount);
												}
												finally
												{
													spreadView.Owner.ResumeLayout();
												}
											}
										}
									}
									((FarPoint.Win.Spread.Model.GroupDataModel)data).Dispose();
									// Notes are updated over the whole sheet because any column
									// may have moved.
									if(sheetView.NotesContainer != null && sheetView.NotesContainer.ContainedObjects != null && sheetView.NotesContainer.ContainedObjects.Count > 0)
									{
										spreadView.UpdateNotesInRange(0, 0, sheetView.RowCount, sheetView.ColumnCount);
									}
									spreadView.Owner.RaiseUngrouped();
								}
								retValue = true;

							}

						}
						else
						{
							// Otherwise the column's level is moved before the level for
							// targetColumn, or to the end when targetColumn is -2. Both are
							// matched by converting each level's model index to a view column.
							int fromColumn = this.column;
							int toColumn = this.targetColumn;
							SortInfo fromSortInfo = null;
							SortInfo toSortInfo = null;

							for (int i = 0; i < infos.Length; i++)
							{
								if (sheetView.GetViewColumnFromModelColumn(infos[i].Index) == fromColumn)
								{
									fromSortInfo = infos[i];
								}
								if (sheetView.GetViewColumnFromModelColumn(infos[i].Index) == toColumn)
								{
									toSortInfo = infos[i];
								}
								if (fromSortInfo != null && (toSortInfo != null || toColumn == -2))
								{
									break;
								}
							}

							// Example: levels [A,B,C] with from C and to A give [C,A,B]. With from
							// A and toColumn -2, the loop yields [B,C] and then A is appended,
							// giving [B,C,A].
							ArrayList valueList = new ArrayList();
							for (int i = 0; i < infos.Length; i++)
							{
								if (infos[i] != fromSortInfo)
								{
									if (infos[i] == toSortInfo)
									{
										valueList.Add(fromSortInfo);
									}
									valueList.Add(infos[i]);
								}
							}
							if (toColumn == -2)
							{
								valueList.Add(fromSortInfo);
							}
							SortInfo[] values = valueList.ToArray(typeof(SortInfo)) as SortInfo[];

							GroupingEventArgs gEventArgs = new GroupingEventArgs(values);
							spreadView.Owner.RaiseGrouping(gEventArgs);
							if (!gEventArgs.Cancel)
							{
								data.Group(values, gEventArgs.GroupComparer);
								FarPoint.Win.Spread.Model.GroupDataModel gdm = (data as FarPoint.Win.Spread.Model.GroupDataModel);
								bool oldSuspendFireChanged = false;
								if (gdm != null)
								{
									oldSuspendFireChanged = gdm.SuspendFireChanged;
									gdm.SuspendFireChanged = true;
								}

								spreadView.Owner.OnSortChanged();

								if (gdm != null)
								{
									gdm.SuspendFireChanged = oldSuspendFireChanged;
								}

								retValue = true;
							}
						}
					}
					else
					{
						// Appending a column that already has a level is refused with false,
						// before any event is raised or any refresh happens.
						if (infos != null && append)
						{
							foreach (SortInfo sortInfo in infos)
							{
								if (sortInfo.Index == sheetView.GetModelColumnFromViewColumn(this.column))
								{
									return false;
								}
							}
						}

						// When not appending, the new level replaces all existing ones, so
						// rowLevel is 0. Otherwise rowLevel counts the current levels, which must
						// stay below GroupMaximumLevel.
						int rowLevel = append && infos != null ? infos.Length : 0;
						if (rowLevel < sheetView.GroupMaximumLevel)
						{
							SortInfo[] values = new SortInfo[rowLevel + 1];
							if (rowLevel > 0)
							{
								// The new level goes just before the existing level whose index
								// equals targetColumn's model column, and infoIdx then advances by
								// 2. Example: levels [A,B], target B, new X give values [A,X,B],
								// with infoIdx ending at 3.
								int infoIdx = 0;
								for (int i = 0; i < infos.Length; i++)
								{
									if (infos[i].Index != sheetView.GetModelColumnFromViewColumn(this.targetColumn))
									{
										values[infoIdx] = infos[i];
									}
									else
									{
										values[infoIdx] = new SortInfo(sheetView.GetModelColumnFromViewColumn(this.column), true);
										values[infoIdx + 1] = infos[i];
										infoIdx++;
									}

									infoIdx++;
								}

								// infoIdx equal to infos.Length means no level matched the target,
								// so the new level is placed last; for example, [A,B] becomes
								// [A,B,X].
								if (infoIdx == infos.Length)
								{
									values[rowLevel] = new SortInfo(sheetView.GetModelColumnFromViewColumn(this.column), true);
								}
							}
							else
							{
								values[rowLevel] = new SortInfo(sheetView.GetModelColumnFromViewColumn(this.column), true);
							}
							GroupingEventArgs gEventArgs = new GroupingEventArgs(values);
							if (spreadView != null)
							{
								spreadView.Owner.RaiseGrouping(gEventArgs);
							}
							if (!gEventArgs.Cancel)
							{
								// The model built earlier is installed only now, after the event
								// was not canceled, and only if it is not already the sheet's
								// model.
								if (!object.ReferenceEquals(sheetView.Models.Data, data))
								{
									sheetView.Models.Data = data;
								}
								data.Group(values, gEventArgs.GroupComparer);

								if (spreadView != null)
								{
									FarPoint.Win.Spread.Model.GroupDataModel gdm = (data as FarPoint.Win.Spread.Model.GroupDataModel);
									bool oldSuspendFireChanged = false;
									if (gdm != null)
									{
										oldSuspendFireChanged = gdm.SuspendFireChanged;
										gdm.SuspendFireChanged = true;
									}
									
									spreadView.Owner.OnSortChanged();

									if (gdm != null)
									{
										gdm.SuspendFireChanged = oldSuspendFireChanged;
									}
								}
								retValue = true;
							}
						}
						else
						{
							if (spreadView != null)
							{
								// rowLevel in the message is the current count of levels, which at
								// this point is at or above GroupMaximumLevel.
								spreadView.Owner.RaiseErrorWithDefaults(spreadView, false, default(EditError), -1, this.column, "You can only group " + rowLevel.ToString() + " columns.", null, false);
							}
						}
					}
				}
			}
			if (retValue)
			{
				// Views are refreshed and the accessibility object invalidated only after a
				// successful change. RalraNo may be null, and then the invalidation is skipped.
				sheetView.RefreshSpreadViews();
				sheetView.RalraNo?.InvalidateAccessibilityObject();
			}
			return retValue;
		}

		/// <summary>
		/// Converts this object to <see cref="System.String"/>.
		/// </summary>
		public override string ToString()
		{
			// Label shown for this action.
			return "Grouping";
		}
	}

	/// <summary>
	/// Represents an action of grouping by clicking on grouping column.
	/// <seealso cref="GroupColumnUndoAction"/>
	/// </summary>
	public class GroupClickUndoAction : UndoAction
	{
		/// <summary>
		/// Sheet of this Undo action.
		/// </summary>
		protected SheetView sheetView;
		/// <summary>
		/// Index of column involved in grouping.
		/// </summary>
		protected int column;

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupClickUndoAction"/> class.
		/// </summary>
		/// <param name="sheetView">Sheet of this Undo action.</param>
		/// <param name="column">Index of column involved in grouping.</param>
		public GroupClickUndoAction(SheetView sheetView, int column)
			: base(true)
		{
			this.sheetView = sheetView;
			this.column = column;
		}

		/// <summary>
		/// Saves the state for undoing this action.
		/// </summary>
		/// <returns>Whether the state is changed.</returns>
		protected override bool SaveUndoState()
		{
			// Only the sheet and the column range are checked. No state is saved, because the
			// action is its own inverse.
			return (sheetView != null && 0 <= this.column && this.column < sheetView.ColumnCount);
		}
		/// <summary>
		/// Undoes this action.
		/// </summary>
		/// <param name="sender">The <see cref="SpreadView"/> object of undo event.</param>
		/// <returns>Whether the undo is successfully performed.</returns>
		public override bool Undo(object sender)
		{
			// Undo repeats the toggle, since flipping Ascending twice returns the level to its
			// first direction.
			return ClickGroup(sender as SpreadView);
		}

		/// <summary>
		/// Performs this action.
		/// </summary>
		/// <param name="sender">The <see cref="SpreadView"/> object which initiates this action.</param>
		/// <returns>Whether this action is successfully performed.</returns>
		public override bool PerformUndoAction(object sender)
		{
			bool retValue = SaveUndoState();
			if (retValue)
			{
				retValue = ClickGroup(sender as SpreadView);
			}
			return retValue;
		}

		/// <summary>
		/// Execute perform or clicked Undo action. 
		/// (by switching whether column is Ascending or not) and regroup
		/// data in sheet.
		/// </summary>
		/// <param name="spreadView">The SpreadView associate with this sheet.</param>
		/// <returns>true if action is successfully done.</returns>
		protected virtual bool ClickGroup(SpreadView spreadView)
		{
			if (sheetView == null)
			{
				return false;
			}
			FarPoint.Win.Spread.Model.IGroupSupport data = sheetView.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
			if (data == null)
			{
				return false;
			}
			// The levels are changed inside the array returned by SortInfo, and that same array is
			// then passed back to Group.
			SortInfo[] infos = data.SortInfo;
			if (infos == null || infos.Length == 0)
			{
				return false;
			}
			int valuesLength = 0;
			if (infos != null)
			{
				valuesLength = infos.Length;
				for (int i = 0; i < valuesLength; i++)
				{
					// The level is matched by comparing its Index directly with column. If no
					// level matches, Group still runs with unchanged levels and true is returned.
					if (infos[i].Index == this.column)
					{
						infos[i].Ascending = !infos[i].Ascending;
						break;
					}
				}
			}
			// The model's current GroupComparer is reused. No Grouping event is raised for this
			// action, so it cannot be canceled.
			data.Group(infos, data.GroupComparer);
			if (spreadView != null)
			{
				FarPoint.Win.Spread.Model.GroupDataModel gdm = (data as FarPoint.Win.Spread.Model.GroupDataModel);
				bool oldSuspendFireChanged = false;
				if (gdm != null)
				{
					oldSuspendFireChanged = gdm.SuspendFireChanged;
					gdm.SuspendFireChanged = true;
				}

				spreadView.Owner.OnSortChanged();

				if (gdm != null)
				{
					gdm.SuspendFireChanged = oldSuspendFireChanged;
				}
			}
			return true;
		}

		/// <summary>
		/// Converts this object to <see cref="System.String"/>.
		/// </summary>
		public override string ToString()
		{
			// Label shown for this action.
			return "Group Sort";
		}
	}
}
