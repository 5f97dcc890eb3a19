using System;
using System.Collections;

namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// This class is used to undo handling of range group.
	/// </summary>
	public class RangeGroupStateChangeUndoAction : UndoAction
	{
		#region Declaration

		/// <summary>
		/// Represents the sheetView instance.
		/// </summary>
		protected SheetView sheetView;

		/// <summary>
		/// A value indicating whether row group or column group
		/// </summary>
		protected bool isRowGroup;

		/// <summary>
		/// Represents the list with the index of the row which is collapsed.
		/// </summary>
		protected System.Collections.ArrayList collapsedIndexList;

		/// <summary>
		/// Represents the range group.
		/// </summary>
		protected RangeGroupInfo group;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the RangeGroupStateChangeUndoAction class.
		/// </summary>
		public RangeGroupStateChangeUndoAction()
		{
		}

		/// <summary>
		/// Initializes a new instance of the RangeGroupStateChangeUndoAction class.
		/// </summary>
		/// <param name="sheetView">Represents the operating Sheet object</param>
		/// <param name="group">Represents focused RangeGroup</param>
		/// <param name="isRowGroup">Represents whether the group is to be checked is row group</param>
		public RangeGroupStateChangeUndoAction(SheetView sheetView, RangeGroupInfo group, bool isRowGroup) : base(true)
		{
			// The collapsed snapshot is left null until PerformUndoAction runs; Undo does nothing
			// until then.
			this.sheetView = sheetView;
			this.isRowGroup = isRowGroup;
			this.group = group;
			collapsedIndexList = null;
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
			int totalIndex = isRowGroup ? sheetView.RowCount : sheetView.ColumnCount;
			collapsedIndexList = new System.Collections.ArrayList();

			for (int i = 0; i < totalIndex; i++)
			{
				if (sheetView.RangeGroupModel.IsCollapsed(i, isRowGroup))
				{
					collapsedIndexList.Add(i);
				}
			}
			return true;
		}

        /// <summary>
        /// Toggles the range group.
        /// </summary>
        /// <param name="sender">SpreadView</param>
        /// <returns>Whether the operation is performed or not</returns>
        public override bool PerformUndoAction(object sender)
		{
			if ((this.sheetView != null) && (this.sheetView.SpreadViews != null))
			{
				// The snapshot is retaken on every perform, so a redo after an undo saves the
				// state right before the toggle.
				this.SaveUndoState();
				if (sender is SpreadView)
				{
					SpreadView sv1 = (SpreadView)sender;
					bool found = false;
					foreach (SpreadView spreadView in this.sheetView.SpreadViews)
					{
						if (spreadView == sv1)
						{
							found = true;
							break;
						}
					}
					// A sender that belongs to this sheet toggles only itself; otherwise every
					// view of the sheet toggles.
					if (found)
						sv1.ToggleRangeGroup(this.group, this.isRowGroup);
					else
					{
						foreach (SpreadView spreadView in this.sheetView.SpreadViews)
						{
							spreadView.ToggleRangeGroup(this.group, this.isRowGroup);
						}
					}
				}
				else
				{
					foreach (SpreadView spreadView in this.sheetView.SpreadViews)
					{
						spreadView.ToggleRangeGroup(this.group, this.isRowGroup);
					}
				}
				return true;
			}
			return false;
		}

        /// <summary>
        /// Performs the undo operation.
        /// </summary>
        /// <param name="sender">SpreadView</param>
        /// <returns>Whether the undo operation is performed or not</returns>
        public override bool Undo(object sender)
		{
            SpreadView spreadView = sender as SpreadView;
            if ((this.sheetView != null) && (this.collapsedIndexList != null))
			{
                // Layout is suspended on all views of the root sheet while indexes change one at a
                // time, and resumed afterwards.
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

				bool isModified = false;
				int totalIndex = this.isRowGroup ? this.sheetView.RowCount : this.sheetView.ColumnCount;

				if (spreadView != null)
				{
                    spreadView.Owner.InternalPreCollapse(spreadView, this.group, this.isRowGroup);
				}

                bool collapsedNow = false;
 
				// Each index is brought back to its snapshot state: indexes collapsed then are
				// collapsed again, and all others expanded.
				for (int i = 0; i < totalIndex; i++)
				{
					if (this.collapsedIndexList.Contains(i))
					{
						if (!this.sheetView.RangeGroupModel.IsCollapsed(i, this.isRowGroup))
						{
							this.sheetView.RangeGroupModel.Expands(i, this.isRowGroup, false);
							// collapsedNow keeps only the direction of the last changed index, and
							// that decides the group state set below.
							collapsedNow = false;
							isModified = true;
						}
					}
					else
					{
						if (this.sheetView.RangeGroupModel.IsCollapsed(i, this.isRowGroup))
                        {
                            this.sheetView.RangeGroupModel.Expands(i, this.isRowGroup, true);
							collapsedNow = true;
							isModified = true;
						}
					}
				}

				if (isModified)
				{
					if (collapsedNow)
						this.group.SetState(GroupState.Expanded, false);
					else
						this.group.SetState(GroupState.Collapsed, false);
				}

				if (isModified)
				{
                    bool prevSuppressed = this.sheetView.DrawingContainer.SuppressDrawingContainerUpdates;
                    this.sheetView.DrawingContainer.SuppressDrawingContainerUpdates = true;

					// remove size / change cache canvases
					if (isRowGroup)
						this.sheetView.CachedLinearRangeAxisManager.InvalidateRowRange(group.Start, group.End - group.Start + 1);
					else
						this.sheetView.CachedLinearRangeAxisManager.InvalidateColumnRange(group.Start, group.End - group.Start + 1);

                    this.sheetView.DrawingContainer.RefreshContainedObjectCore(group.Start, group.End - group.Start + 1, collapsedNow, this.isRowGroup, null);

                    if (isRowGroup)
                        this.sheetView.UpdateChartOnLayoutChanged(group.Start, group.End - group.Start + 1, -1, -1);
                    else
                        this.sheetView.UpdateChartOnLayoutChanged(-1, -1, group.Start, group.End - group.Start + 1);

                    // The earlier suppression setting is put back, not just turned off, so an
                    // outer suppression survives.
                    this.sheetView.DrawingContainer.SuppressDrawingContainerUpdates = prevSuppressed;
				}

                if (spreadView != null)
				{
                    spreadView.Owner.InternalPostCollapse(spreadView, this.group, this.isRowGroup);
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

                // ResetLayout only runs after layout has been resumed and only when something
                // changed.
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
