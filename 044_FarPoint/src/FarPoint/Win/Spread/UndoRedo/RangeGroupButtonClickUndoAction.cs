using System;
using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// This class is used to undo action of the range group button click in the Spread.
	/// </summary>
	public class RangeGroupButtonClickUndoAction : UndoAction
	{
		#region Declaration and Constructor

		/// <summary>
		/// Represents the sheetView instance.
		/// </summary>
		protected SheetView sheetView;

		/// <summary>
		/// A value indicating whether row group or column group.
		/// </summary>
		protected bool isRowGroup;

		/// <summary>
		/// Represents the level of the group.
		/// </summary>
		protected int activeLevel;

		/// <summary>
		/// Represents the list with the index of the row which is collapsed.
		/// </summary>
		protected System.Collections.ArrayList collapsedIndexList;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.UndoRedo.RangeGroupButtonClickUndoAction"/> class.
		/// </summary>
		public RangeGroupButtonClickUndoAction() : base(true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.UndoRedo.RangeGroupButtonClickUndoAction"/> class.
		/// </summary>
		/// <param name="sheetView">Represents the sheetView instance.</param>
		/// <param name="activeLevel">Represents the level of the group.</param>
		/// <param name="isRowGroup">A value indicating whether row group or column group.</param>
		public RangeGroupButtonClickUndoAction(SheetView sheetView, int activeLevel, bool isRowGroup) : base(true)
		{
			this.sheetView = sheetView;
			this.isRowGroup = isRowGroup;
			this.activeLevel = activeLevel;
			this.collapsedIndexList = null;
		}

		#endregion

		#region Method

		/// <summary>
		/// Saves the indexes that are currently collapsed.
		/// </summary>
		/// <returns>Always true.</returns>
		protected override bool SaveUndoState()
		{
			// Every index on the axis is scanned, so the cost grows with the row or column count.
			int totalIndex = this.isRowGroup ? this.sheetView.RowCount : this.sheetView.ColumnCount;
			this.collapsedIndexList = new System.Collections.ArrayList();

			for (int i = 0; i < totalIndex; i++)
			{
				if (this.sheetView.RangeGroupModel.IsCollapsed(i, this.isRowGroup))
				{
					this.collapsedIndexList.Add(i);
				}
			}
			return true;
		}

        /// <summary>
		/// Shows the range group levels up to the active level.
		/// </summary>
		/// <param name="sender">SpreadView</param>
		/// <returns>Whether the operation is performed or not</returns>
		public override bool PerformUndoAction(object sender)
		{
			// The snapshot is taken right before showing levels, so an undo returns to this exact
			// state.
			if ((this.sheetView != null) && this.SaveUndoState())
			{
				// The direct cast throws if sender is not a SpreadView; null passes and falls to
				// the all-views branch.
				SpreadView sv = (SpreadView)sender;
				bool found = false;
				foreach (SpreadView spreadView in this.sheetView.SpreadViews)
				{
					if (spreadView == sv)
					{
						found = true;
						break;
					}
				}
				if (found)
					sv.ShowRangeGroupLevels(this.activeLevel, this.isRowGroup);
				else
				{
					foreach (SpreadView spreadView in this.sheetView.SpreadViews)
					{
						spreadView.ShowRangeGroupLevels(this.activeLevel, this.isRowGroup);
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Performs the undo operation.
		/// </summary>
		/// <param name="sender">Represent the current Sheet object.</param>
		/// <returns>Whether the undo operation is performed or not</returns>
		public override bool Undo(object sender)
		{
			if ((this.sheetView != null) && (this.collapsedIndexList != null))
			{
                ArrayList spreadList = sheetView.GetRootSheet().SpreadViews;
                if (spreadList != null)
                {
                    for (int i = 0; i < spreadList.Count; i++)
                    {
                        SpreadView sv = spreadList[i] as SpreadView;
                        if (sv != null)
                        {
                            sv.LayoutSuspended = true;
                        }
                    }
                }
				// Group info for levels 1 to activeLevel is recorded before changes, so groups
				// whose state flips can get post-collapse events.
				Dictionary<int, RangeGroupInfo[]> oldGroups = new Dictionary<int,RangeGroupInfo[]>();
				IRangeGroupSupport sv1 = sheetView as IRangeGroupSupport;
				for (int i = 1; i <= activeLevel; i++)
				{
					oldGroups.Add(i, sv1.GetRangeGroupInfo(i, isRowGroup));
				}
				ArrayList expandList = new ArrayList();
				bool collapsedNow = false;
				bool isModified = false;
				int totalIndex = this.isRowGroup ? this.sheetView.RowCount : this.sheetView.ColumnCount;

				for (int i = 0; i < totalIndex; i++)
				{
					if (this.collapsedIndexList.Contains(i))
					{
						if (!this.sheetView.RangeGroupModel.IsCollapsed(i, this.isRowGroup))
						{
							this.sheetView.RangeGroupModel.Expands(i, this.isRowGroup, false);
							isModified = true;
							collapsedNow = false;
							// expandList holds the changed indexes with -1 after each contiguous
							// run, so each run can be invalidated as one range.
							int previousIndex = 0;
							if (expandList.Count > 0)
								previousIndex = Convert.ToInt32(expandList[expandList.Count - 1]);

							// A gap from the last index closes the previous run. Example: changes
							// at 3, 4 and 8 give 3, 4, -1, 8, then the final marker makes 3, 4, -1,
							// 8, -1.
							if (i > previousIndex + 1 && expandList.Count > 0 && previousIndex != -1)
								expandList.Add(-1);
							expandList.Add(i);
						}
					}
					else
					{
						if (this.sheetView.RangeGroupModel.IsCollapsed(i, this.isRowGroup))
						{
							this.sheetView.RangeGroupModel.Expands(i, this.isRowGroup, true);
							isModified = true;
							collapsedNow = true;
							int previousIndex = 0;
							if (expandList.Count > 0)
								previousIndex = Convert.ToInt32(expandList[expandList.Count - 1]);

							if (i > previousIndex + 1 && expandList.Count > 0 && previousIndex != -1)
								expandList.Add(-1);
							expandList.Add(i);
						}
					}
				}
   
				if (isModified)
				{
					RalraNo ralraNo = this.sheetView.RalraNo;
                    SpreadView rootSpreadView = ralraNo != null ? ralraNo.GetRootWorkbook() : null;
					if (ralraNo != null)
					{
						for (int i = 1; i <= activeLevel; i++)
						{
							RangeGroupInfo[] newGroup = sv1.GetRangeGroupInfo(i, isRowGroup);
							RangeGroupInfo[] oldGroup;
							oldGroups.TryGetValue(i, out oldGroup);
							if (newGroup != null && oldGroup != null)
							{
								for (int j = 0; j < newGroup.Length; j++)
								{
									RangeGroupInfo newUnit = newGroup[j];
									RangeGroupInfo oldUnit = oldGroup[j];
									// Old and new arrays are matched by position, which assumes
									// both list the same groups for a level.
									if (newUnit.State != oldUnit.State)
									{
										ralraNo.InternalPostCollapse(rootSpreadView, newUnit, isRowGroup);
									}
								}
							}
						}
					}

                    bool prevSuppressed = sheetView.DrawingContainer.SuppressDrawingContainerUpdates;
                    sheetView.DrawingContainer.SuppressDrawingContainerUpdates = true;

					// This closing marker ends the last run, so the loop below handles every run.
					expandList.Add(-1);
                    while (expandList.IndexOf(-1) > -1)
                    {
                        int start = (int)expandList[0];
                        // The index of the first -1 is the length of the leading run; the run and
                        // its marker are then removed.
                        int length = expandList.IndexOf(-1);

                        // remove size / change cache canvases
                        if (isRowGroup)
                            this.sheetView.CachedLinearRangeAxisManager.InvalidateRowRange(start, length);
                        else
                            this.sheetView.CachedLinearRangeAxisManager.InvalidateColumnRange(start, length);
                        // collapsedNow reflects only the last changed index, and that is applied
                        // to every run.
                        this.sheetView.DrawingContainer.RefreshContainedObjectCore(start, length, collapsedNow, this.isRowGroup, null);
                        
                        expandList.RemoveRange(0, length + 1);

                        if (isRowGroup)
                            this.sheetView.UpdateChartOnLayoutChanged(start, length, -1, -1);
                        else
                            this.sheetView.UpdateChartOnLayoutChanged(-1, -1, start, length);
                    }

                    sheetView.DrawingContainer.SuppressDrawingContainerUpdates = prevSuppressed;
				}

                if (spreadList != null)
                {
                    for (int i = 0; i < spreadList.Count; i++)
                    {
                        SpreadView sv = spreadList[i] as SpreadView;
                        if (sv != null)
                        {
                            sv.LayoutSuspended = false;
                        }
                    }
                }

                if (isModified)
                {
                    if (spreadList != null)
                    {
                        for (int i = 0; i < spreadList.Count; i++)
                        {
                            SpreadView sv = spreadList[i] as SpreadView;
                            if (sv != null)
                            {
                                sv.ResetLayout();
                            }
                        }
                    }
                }
				return true;
			}
			return false;
		}

		#endregion
	}
}
