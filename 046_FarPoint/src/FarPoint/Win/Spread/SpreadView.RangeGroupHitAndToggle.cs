/*
 * Drives outline (range group) interaction and state for the view. On mouse down over a group
 * button, HandleRangeGroupHit and ProcessRangeGroupHit record the button's square in
 * cachedLeft/cachedBottom. A mouse up inside that square toggles the group, either through an undo
 * action or through ToggleRangeGroup. Every expand or collapse goes through
 * ExpandRangeGroupAndRefresh, which raises the changing and changed events, scrolls and refreshes.
 * SyncRangeGroups walks the group tree and re-expands groups whose stored state disagrees with
 * hidden or zero-size rows or columns. GetBorderLayoutEngine hands out border layout engines,
 * cached per pane when viewport info is available.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System;
using System.Runtime.Serialization;
namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
#region private



/// <summary>
/// Walks the group tree breadth first from level 1 down to level 18 and collects work in several
/// lists. ke holds groups to expand and kg holds the matching forceToExpandState flags. ki holds
/// indices whose axis size is 0. kf holds non-collapsed groups that contain hidden indices. ql
/// holds indices the group model reports as collapsed. Only after the walk does it expand the
/// groups, reset the zero-size indices and fix the model flags.
/// </summary>
private void SyncRangeGroups(SheetView sheetView, int level, bool isRow)
{
    ArrayList childList = new ArrayList();
    RangeGroupInfo[] rp = ((IRangeGroupSupport)sheetView).GetRangeGroupInfo(1, isRow);
    if (rp != null)
    {
        childList.AddRange(rp);
    }
    ArrayList kd;
    ArrayList ke = new ArrayList();
    ArrayList kf = new ArrayList();
    ArrayList kg = new ArrayList();
    ArrayList ki = new ArrayList(); 
    ArrayList ql = new ArrayList();
    FarPoint.Win.Spread.Model.ISheetAxisModel axisModel = (isRow) ? sheetView.RowAxisModel : sheetView.ColumnAxisModel;
    bool hasRangeGroupInitState;
    bool IsParentVisible;
    for (int j = 1; j <= 18; j++)
    {
        // kd gathers the next level's groups while childList, the current level, is scanned.
        kd = new ArrayList();
        for (int p = 0; p < childList.Count; p++)
        {
            RangeGroupInfo inf = (RangeGroupInfo)childList[p];
            kd.AddRange(inf.ChildGroups);//add all the group child in parent's list.
        }
        for (int q = 0; q < childList.Count; q++)
        {
            RangeGroupInfo tGroup = (RangeGroupInfo)childList[q];
            if (j < 18) //not recursion to the max group level
            {
                if (tGroup.State != GroupState.Collapsed)
                {
                    // An index counts as hidden if its axis size is 0. It also counts if the axis
                    // model says visible but the sheet reports the row or column as not visible.
                    // Zero-size indices are recorded for a later reset and can appear once per
                    // enclosing non-collapsed group.
                    int[] visibleHddenIndex = tGroup.GetIndices(false);
                    int hiddenIndex = -1;
                    //special process for hidden range in the middle of the parent group
                    //check is the sheetaxis visible value is the same with row/column helper
                    bool state_Expanded = false;
                    for (int ii = 0; ii < visibleHddenIndex.Length; ii++)
                    {
                        hiddenIndex = visibleHddenIndex[ii];
                        if (axisModel.GetSize(hiddenIndex) == 0)
                        {
                            ki.Add(hiddenIndex);
                            state_Expanded = true;
                        }
                        else if (!state_Expanded && axisModel.GetVisible(hiddenIndex))
                        {
                            if ((isRow && !sheetView.GetRowVisible(hiddenIndex)) || (!isRow && !sheetView.GetColumnVisible(hiddenIndex)))
                            {
                                state_Expanded = true;
                            }
                        }
                        if (sheetView.RangeGroupModel.IsCollapsed(hiddenIndex, isRow))
                        {
                            ql.Add(hiddenIndex);
                        }
                    }
                    if (state_Expanded)
                    {
                        kf.Add(tGroup);
                    }
                }
                //need to re-expand the groupstate value in partcollapsed state
                if (tGroup.State != GroupState.Expanded)
                {
                    // A collapsed or part-collapsed group is skipped when its last child spans
                    // exactly the same range. The child is reached on the next level instead, so
                    // the pair is not expanded twice through the same chain.
                    hasRangeGroupInitState = false;
                    //check if the parent is the init state.
                    if (!tGroup.IsLeaf())
                    {
                        int childListCount = tGroup.ChildGroups.Count;
                        RangeGroupInfo lastChild = (RangeGroupInfo)tGroup.ChildGroups[childListCount - 1];
                        

                        hasRangeGroupInitState = (lastChild.End == tGroup.End) && (lastChild.Start == tGroup.Start);
                    }
                    //also, parent can't be the init state.
                    if (!hasRangeGroupInitState)
                    {
                        ke.Add(tGroup);
                        kg.Add(true);
                    }
                }
            }
            else
            {
                // At the deepest level every group is queued, with a false flag, whatever its
                // state.
                ke.Add(tGroup);
                kg.Add(false);
            }
        }
        childList = kd;//replace the child list with the new list.
    }
    //revert all the range group into expand state
    for (int i = 0; i < ke.Count; i++)
    {
        RangeGroupInfo rangeGroupInfo = (RangeGroupInfo)ke[i];

        RangeGroupInfo tGroup = rangeGroupInfo;
        // Climbs to the outermost ancestor with an identical span. The do-loop below then expands
        // that ancestor and each same-span last child beneath it. Example: nested groups all
        // spanning rows 5–9 are expanded from the outermost one down.
        while (tGroup.Parent != null && (tGroup.Parent.Start == tGroup.Start && tGroup.Parent.End == tGroup.End))
        {
            tGroup = tGroup.Parent;//search root
        }
        RangeGroupInfo tGroup1 = tGroup;
        do
        {
            ExpandRangeGroupAndRefresh(tGroup1, isRow, (bool)kg[i], true);
            IsParentVisible = false;
            if (!tGroup1.IsLeaf())
            {
                int childListCount = tGroup1.ChildGroups.Count;
                RangeGroupInfo lastChild = (RangeGroupInfo)tGroup1.ChildGroups[childListCount - 1];


                IsParentVisible = (lastChild.End == tGroup1.End) && (lastChild.Start == tGroup1.Start);
                tGroup1 = lastChild;
            }
        } while (IsParentVisible);
    }
    // Zero-size indices get their Size and Visible properties reset, so they fall back to the
    // defaults once their groups are expanded.
    for (int k = 0; k < ki.Count; k++)
    {
        int hiddenIndex = (int)ki[k];
        axisModel.ResetProperty(hiddenIndex, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
        axisModel.ResetProperty(hiddenIndex, FarPoint.Win.Spread.Model.SheetAxisProperty.Visible);
    }
    // Set RangeGroupModel state
    if (sheetView.RangeGroupModel is WorkSheetRangeGroupModel && kf.Count > 0)
    {
        WorkSheetRangeGroupModel wsRangeGroupModel = sheetView.RangeGroupModel as WorkSheetRangeGroupModel;
        foreach (RangeGroupInfo rangeGroupInfo in kf)
        {
            // change ExpandChangeFlag
            wsRangeGroupModel.ExpandGroupInternal(rangeGroupInfo.Level, rangeGroupInfo.End, isRow, true);
        }
    }

    // Set visible state for expanded range
    bool hasCollapsedRange = false;
    // Indices are expanded again only if they are still collapsed after the group expansion above.
    // A layout reset is needed only when no group went through ExpandRangeGroupAndRefresh but some
    // index changed here.
    for (int i = 0; i < ql.Count; i++)
    {
        int rowColIndex = (int)ql[i];
        if (sheetView.RangeGroupModel.IsCollapsed(rowColIndex, isRow))
        {
            sheetView.RangeGroupModel.Expands(rowColIndex, isRow, true);
            hasCollapsedRange = true;
        }
    }
    bool nothingExpand = (ke.Count == 0);
    if (nothingExpand && hasCollapsedRange)
    {
        ResetLayout();
    }
}

	/// <summary>
	/// Handles a hit on a group button in the row or column header panel. force2Toggle is the
	/// mouse-up flag from HandleRangeGroupHit. On mouse down it only caches the button position,
	/// and on mouse up it toggles the group.
	/// </summary>
	private void ProcessRangeGroupHit(RangeGroupHitTestInformation hit, bool isRow, int index, bool force2Toggle)
	{
		 var sheetView = GetSheetView();
		// Get index of hitted outline cell
		int hittedIndex = isRow ? hit.RowIndex : hit.ColumnIndex;
		int hittedLevel = isRow ? hit.RowLevel : hit.ColumnLevel;
		int totalLevel = ((IRangeGroupSupport)sheetView).GetRangeGroupLevels(isRow);
		// Without ISummaryRowModel the summary is treated as the default, which is after the
		// group.
		bool isSummaryDefault = ! (sheetView.RangeGroupModel is ISummaryRowModel summaryRowModel) || summaryRowModel.IsSummaryDefault(isRow);
		bool isValidHit = (hittedIndex != -1) && (hittedLevel > 0 && hittedLevel <= totalLevel);

		if (isValidHit)
		{
			// The button sits on the summary index next to the group. With the default summary
			// placement, a button at row 10 belongs to the group at that level that contains row
			// 9. Otherwise a button at row 10 belongs to the group that starts at row 11.
			var inRightOfCenter = isSummaryDefault ? hittedIndex - 1 : hittedIndex + 1;
			RangeGroupInfo sourceGroup = null;
			if (isSummaryDefault)
			{
				sourceGroup = sheetView.RangeGroupModel.FindGroup(hittedLevel, inRightOfCenter, isRow);
			}
			else
			{
				sourceGroup = ((IRangeGroupModel3)sheetView.RangeGroupModel).FindGroupByIndex(hittedLevel, inRightOfCenter, isRow);
				// FindGroupByIndex may return a group that only contains the index. Requiring
				// Start to equal it keeps hits that are not on the group's leading edge from
				// toggling anything.
				if (sourceGroup != null && sourceGroup.Start != inRightOfCenter) sourceGroup = null;
			}

			var groupFound = (sourceGroup != null);
			// Found the group
			if (groupFound)
			{
				// Perform action
				if (force2Toggle)
				{
					// Any text editing of an annotation is ended, or else any shape selection is
					// cleared, before the group state changes.
					if (this.spreadControl.AnnotationHandler.IsEditing)
					{
						this.spreadControl.AnnotationHandler.EndTextEdit(this, false);
					}
					else if (((GrapeCity.Spreadsheet.Worksheet)this.GetSheetView().Worksheet).Drawing.ContainsSelectedDrawingObjects)
					{
						this.spreadControl.AnnotationHandler.ClearShapeSelection(this, this.GetSheetView().Worksheet);
					}

					if (AllowUndoInternal)
					{
						UndoManager.PerformUndoAction(new UndoRedo.RangeGroupStateChangeUndoAction(sheetView, sourceGroup, isRow));
					}
					else
					{
						ToggleRangeGroup(sourceGroup, isRow);
					}
				}
				else
				{
					// This is the summary index holding the button, End + 1 or Start - 1. For rows
					// the cached x is the group boundary and the cached y is the button centre;
					// for columns the roles are swapped.
					int indexNeedToUpdate = isSummaryDefault ? sourceGroup.End + 1 : sourceGroup.Start - 1;
					if (isRow)
					{
						this.cachedLeft = GetGroupBoundary(sourceGroup, isSummaryDefault);
							
						TryGetRowGroupCenter(indexNeedToUpdate, index, out this.cachedBottom);
					}
					else
					{
						this.cachedBottom = GetOutermostGroupPosition(sourceGroup, isSummaryDefault);

						TryGetColumnGroupCenter(indexNeedToUpdate, index, out this.cachedLeft);
					}
				}
			}
		}
	}
	internal void ToggleRangeGroup(RangeGroupInfo sourceGroup, bool isRow)
	{
		// A group needs a change if it is collapsed or part-collapsed. It also needs one if it has
		// a parent and its summary edge lies inside the parent's range. An expanded root group, or
		// one whose summary edge matches its parent's, is left unchanged.
		bool isGroupCollapsed = ((GroupState.Collapsed == sourceGroup.State) || (GroupState.PartCollapsed == sourceGroup.State));

		SheetView view = GetSheetView();
		bool isSummaryDefault = !(view.RangeGroupModel is ISummaryRowModel summaryRowModel) || summaryRowModel.IsSummaryDefault(isRow);
		bool isGroupExpanded = ((sourceGroup.Parent != null) && ((isSummaryDefault && (sourceGroup.End < sourceGroup.Parent.End)) || (!isSummaryDefault && (sourceGroup.Start > sourceGroup.Parent.Start))));
		bool needToChangeState = isGroupCollapsed || isGroupExpanded;
		if (needToChangeState)
		{
			//need to change collapsed range(entire index range is collapsed) to express range(the entire index range is visible)
			if (isGroupCollapsed)
			{
				ExpandRangeGroupAndRefresh(sourceGroup, isRow, /*forceToExpandState*/true, /*fromGroupChange*/false); // update inner groups and view if needed

				// Try to update collapse group
				RangeGroupInfo rt = sourceGroup;
				// After expanding, the code descends through children that share the summary edge,
				// the last child or the first when the summary is not default. Each such child
				// that is not already Expanded is expanded too, so the nested chain behind the
				// same button opens together.
				bool IsParentVisible;
				do
				{
					IsParentVisible = false;
					if (!rt.IsLeaf())
					{
						int childListCount = rt.ChildGroups.Count;
						RangeGroupInfo lastChild = (RangeGroupInfo)rt.ChildGroups[isSummaryDefault ? childListCount - 1 : 0];


						IsParentVisible = (isSummaryDefault && lastChild.End == rt.End) || (!isSummaryDefault && lastChild.Start == rt.Start);
						if (IsParentVisible && lastChild.State != GroupState.Expanded)
						{
							ExpandRangeGroupAndRefresh(lastChild, isRow, /*forceToExpandState*/true, /*fromGroupChange*/false); // update inner groups and view if needed
						}
						rt = (RangeGroupInfo)lastChild;
					}
				} while (IsParentVisible);
			}
			else
			{
				// An expanded group goes through the same call with forceToExpandState false.
				ExpandRangeGroupAndRefresh(sourceGroup, isRow, false, false);    // update inner groups and view if needed
			}

			// Update group state
			RangeGroupInfo matchedLevelInfo = view.RangeGroupModel.FindGroup(
				sourceGroup.Level, sourceGroup.End, isRow);
			// not find, because all subgroup has been hidden.
			if (matchedLevelInfo != null)
			{
				// The model may hold a different object for this group after the change. The state
				// is copied from the one found by Level and End.
				sourceGroup.SetState(matchedLevelInfo.State, false);
			}
		}
	}


	/// <summary>
	/// Forwards the mouse down straight to HandleMouseDown.
	/// </summary>
	private void RouteMouseDown(MouseEventArgs e)
	{

		HandleMouseDown(e);
	}
    /// <summary>
    /// Called for both mouse down and mouse up. A mouse up acts only if a prior mouse down cached a
    /// button square, meaning both cachedLeft and cachedBottom are above -1, and the pointer is
    /// still inside that square.
    /// </summary>
    private void HandleRangeGroupHit(int x, int y, bool isMouseUp, HitTestInformation hit = null)
	    {
	        if (IsModelessFormShowing)
	        {
	            return;
	        }
	
	        bool noPreviousMouseDown = cachedLeft <= -1 || !(cachedBottom > -1);
	        if (isMouseUp && noPreviousMouseDown)
	        {
	            return;
	        }
	
	        // Get hit test info if not given
	        if (hit == null)
	        {
	            hit = HitTestAt(x, y, true, /*hittype:*/ HitTestType.RangeGroup);
	        }
	
	        // Check if toggle action is triggered
	        RangeGroupHitTestInformation rangeGroupHit = hit.RangeGroupInfo;
	        bool toggleActionTriggered = hit.HitType == HitTestType.RangeGroup && rangeGroupHit != null;
	        if (toggleActionTriggered)
	        {
	            SpreadWorksheet2 worksheet = GetSheetView().Worksheet;
	            // Unless the workbook uses legacy protection, a locked sheet blocks the toggle.
	            // Column headers need FormatColumns unlocked and row headers need FormatRows.
	            bool hasLegacyProtect = (worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != LegacyBehaviors.None;
	            if (!hasLegacyProtect)
	            {
	                if (!IsSheetUnlockedFor(worksheet, (rangeGroupHit.InColumnBar || rangeGroupHit.InColumnPanel) ? GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns : GrapeCity.Spreadsheet.WorksheetLocks.FormatRows))
	                {
	                    return;
	                }
	            }
	
	            // Get default display position of range group
	            bool inOutlineRange = cachedLeft <= x && x <= cachedLeft + GetGroupLevelWidth()
	                    && cachedBottom <= y && y <= cachedBottom + GetGroupLevelWidth();
	
	            // Mouse down always proceeds, so its position gets cached. Example: with
	            // cachedLeft 20 and a level width of 16, a mouse up counts only for x from 20 to
	            // 36.
	            bool shouldPerformAction = !isMouseUp || inOutlineRange;
	            // Do not perform action when not mouseup, it will run twice
	            if (shouldPerformAction)
	            {
	                GridLayout2 otlRange = GetViewportLayout(true);
	                // Check if hit on row range group
	                if (rangeGroupHit.InRowBar || rangeGroupHit.InRowPanel)
	                {
	                    // Bar hits go to HandleRangeGroupClick, and only when the group area is
	                    // enabled and the level width fits in the viewport content. Panel hits go
	                    // to ProcessRangeGroupHit with the row or column viewport under the
	                    // pointer.
	                    if (rangeGroupHit.InRowBar)
	                    {
	                        // Check if hit position is at outline range
	                        bool hitOutline = GetGroupLevelWidth() < otlRange.ContentHeight;
	                        // Check if configuration allows users show/hide outline
	                        if (HasRangeGroupArea(/*rowRangeGroup*/true) && hitOutline)
	                        {
	                            HandleRangeGroupClick(rangeGroupHit, /*isRow:*/ true, isMouseUp);
	                        }
	                    }
	                    else
	                    {
	                        int index = FindRowViewportAt(y);
	                        ProcessRangeGroupHit(rangeGroupHit, /*isRow:*/ true, index, isMouseUp);
	                    }
	                }
	                else
	                {
	                    if (rangeGroupHit.InColumnBar)
	                    {
	                        // Check if hit position is at outline range
	                        bool hitOutline = GetGroupLevelWidth() < otlRange.ContentWidth;
	                        // Check if configuration allows users show/hide outline
	                        if (HasRangeGroupArea(/*rowRangeGroup*/false) && hitOutline)
	                        {
	                            HandleRangeGroupClick(rangeGroupHit, /*isRow:*/ false, isMouseUp);
	                        }
	                    }
	                    else
	                    {
	                        int index = FindColumnViewportAt(x);
	                        ProcessRangeGroupHit(rangeGroupHit, /*isRow:*/ false, index, isMouseUp);
	                    }
	                }
	            }
	        }
	
	        // Reset mouse down region
	        if (isMouseUp)
	        {
	            // The cached square is cleared after a mouse up, so a later mouse up without a
	            // fresh mouse down is ignored.
	            cachedLeft = -1;
	            cachedBottom = -1;
	        }
	    }
	internal void ExpandRangeGroupAndRefresh(RangeGroupInfo info, bool isRow, bool forceToExpandState, bool fromGroupChange)
	{
		// The work runs only when the changing event call returns false. A true result skips the
		// expand, scroll, refresh and changed event.
		if (!this.spreadControl.RaiseRangeGroupStateChanging(this, info, isRow))
		{
			var sheetView = GetSheetView();
			((IRangeGroupSupport)sheetView).ExpandRangeGroup(info, isRow, forceToExpandState);
			// The group is looked up again by Level and End after the expand. The scroll and the
			// changed event use this result, which may be null, rather than the object that was
			// passed in.
			RangeGroupInfo matchRangeGroupInfo = sheetView.RangeGroupModel.FindGroup(info.Level, info.End, isRow);

			// Update view if needed
			ScrollToRangeGroup(matchRangeGroupInfo, isRow, fromGroupChange);

			this.spreadControl.RefreshVolatileCells();
			this.spreadControl.RaiseRangeGroupStateChanged(this, matchRangeGroupInfo, isRow);
		}
	}
	/// <summary>
	/// When IsSheetViewMissing() is true and viewport info exists, engines are created lazily and
	/// cached per pane. Otherwise a new engine is built on every call.
	/// </summary>
	private GrapeCity.Spreadsheet.UI.BorderLayoutEngine GetBorderLayoutEngine(SheetView view, int rowPaneIndex, int columnPaneIndex)
	{
		if (IsSheetViewMissing())
		{
			var viewportInfo = view.ViewportInfo;
			if (viewportInfo != null)
			{
				GrapeCity.Spreadsheet.UI.BorderLayoutEngine[,] engines = viewportInfo.BorderLayoutEngines;

				if (engines == null)
				{
					// The array has two extra rows and columns, and indices are offset by one, so
					// pane indices from -1 up to the pane count fit. Example: with 2 row panes
					// there are 4 slots, and row pane indices -1 to 2 map to slots 0 to 3.
					viewportInfo.BorderLayoutEngines = engines = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine[viewportInfo.RowPaneCount + 2, viewportInfo.ColumnPaneCount + 2];
				}

				var engine = engines[rowPaneIndex + 1, columnPaneIndex + 1];

				if (engine == null)
				{
					engines[rowPaneIndex + 1, columnPaneIndex + 1] = engine = new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(view.Worksheet, 1.0, false, view.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
				}

				return engine;
			}
		}

		return new GrapeCity.Spreadsheet.UI.BorderLayoutEngine(view.Worksheet, 1.0, false, view.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
	}
#endregion
}
}
