/*
 * Handles the outline (range group) buttons of a spreadsheet view. A press is hit-tested, checked
 * against sheet protection unless a legacy flag is set, and routed to a group lookup that records
 * the button's anchor in anchorRow4 and anchorColumn4. A release inside that anchor toggles the
 * group, and the anchors are then cleared. Toggling and level refresh both change groups through
 * ExpandRangeGroupInternal, which lets the control veto the change and then applies the state,
 * scrolls and refreshes volatile cells. A per-pane border layout engine is also supplied here,
 * cached in the sheet's viewport info.
 */
using System.Collections;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a view of the contents of a spreadsheet.
    /// </summary>
    public partial class SpreadView
    {
        /// <summary>
        /// Shows the outline down to depth levelCount. Groups above that level are opened and
        /// groups at that level are closed. A top-down walk only collects work into lists, and
        /// separate passes afterwards apply it.
        /// </summary>
        private void RefreshRangeGroups(SheetView sheet, int levelCount, bool isRow)
        {
            ArrayList currentGroups = new ArrayList();
            // Level 1 groups are the roots. Null means the axis has no groups, and every later
            // loop then does nothing.
            RangeGroupInfo[] topGroups = ((IRangeGroupSupport)sheet).GetRangeGroupInfo(1, isRow);
            if (topGroups != null)
            {
                currentGroups.AddRange(topGroups);
            }

            ArrayList childGroups = null;
            // groupsToExpand and expandStates are parallel lists: entry i holds a group and
            // whether it is to be expanded (true) or collapsed (false).
            ArrayList groupsToExpand = new ArrayList();
            ArrayList groupsWithHiddenItems = new ArrayList();
            ArrayList expandStates = new ArrayList();
            ArrayList collapsedIndexes = new ArrayList();
            ArrayList zeroSizeIndexes = new ArrayList();
            ISheetAxisModel axisModel = isRow ? sheet.RowAxisModel : sheet.ColumnAxisModel;
            // Each pass handles one level and gathers the next level's groups into childGroups.
            // For example, with levelCount 3, levels 1 and 2 are queued for expansion and level 3
            // groups for collapse.
            for (int level = 1; level <= levelCount; level++)
            {
                childGroups = new ArrayList();
                for (int i = 0; i < currentGroups.Count; i++)
                {
                    RangeGroupInfo group = (RangeGroupInfo)currentGroups[i];
                    childGroups.AddRange(group.ChildGroups);
                }

                for (int i = 0; i < currentGroups.Count; i++)
                {
                    RangeGroupInfo group = (RangeGroupInfo)currentGroups[i];
                    if (level < levelCount)
                    {
                        if (group.State != GroupState.Collapsed)
                        {
                            // For a group that is not fully collapsed, each position is scanned.
                            // Zero-size items are saved for a size reset, and hidden items mark
                            // the group for a worksheet-model expand. Collapsed positions are
                            // saved for a later direct expand.
                            int[] positions = group.GetPositions(false);
                            int index = -1;
                            bool hasHiddenItems = false;
                            for (int k = 0; k < positions.Length; k++)
                            {
                                index = positions[k];
                                if (axisModel.GetSize(index) == 0)
                                {
                                    zeroSizeIndexes.Add(index);
                                    hasHiddenItems = true;
                                }
                                else if (!hasHiddenItems && axisModel.GetVisible(index))
                                {
                                    // Once hasHiddenItems is true this check is skipped, because
                                    // one hidden item is enough to flag the group.
                                    if ((isRow && !sheet.GetRowVisible(index)) ||
                                        (!isRow && !sheet.GetColumnVisible(index)))
                                    {
                                        hasHiddenItems = true;
                                    }
                                }

                                if (sheet.RangeGroupModel.IsCollapsed(index, isRow))
                                {
                                    collapsedIndexes.Add(index);
                                }
                            }

                            if (hasHiddenItems)
                            {
                                groupsWithHiddenItems.Add(group);
                            }
                        }

                        // A group that is not Expanded is queued unless its last child covers
                        // exactly the same range. Such a chain is handled from its outermost group
                        // by the downward walk after this loop.
                        if (group.State != GroupState.Expanded)
                        {
                            bool lastChildMatches = false;
                            if (!group.IsLeaf())
                            {
                                int childCount = group.ChildGroups.Count;
                                RangeGroupInfo lastChild = (RangeGroupInfo)group.ChildGroups[childCount - 1];
                                lastChildMatches = lastChild.End == group.End && lastChild.Start == group.Start;
                            }

                            if (!lastChildMatches)
                            {
                                groupsToExpand.Add(group);
                                expandStates.Add(true);
                            }
                        }
                    }
                    else
                    {
                        // At the deepest requested level every group is queued for collapse,
                        // whatever its current state.
                        groupsToExpand.Add(group);
                        expandStates.Add(false);
                    }
                }

                currentGroups = childGroups;
            }

            for (int i = 0; i < groupsToExpand.Count; i++)
            {
                RangeGroupInfo group = (RangeGroupInfo)groupsToExpand[i];
                RangeGroupInfo outerGroup = group;
                // Climbs to the outermost ancestor with the same start and end, so nested groups
                // covering one identical range change together, starting from the top.
                for (; outerGroup.Parent != null && outerGroup.Parent.Start == outerGroup.Start && outerGroup.Parent.End == outerGroup.End; outerGroup = outerGroup.Parent)
                {
                }

                RangeGroupInfo current = outerGroup;
                bool continueDown;
                // Applies the state, then follows last children while they cover the same range.
                // For example, A(2..8) > B(2..8) > C(2..8) all get the same state, while a last
                // child covering 5..8 ends the walk.
                do
                {
                    ExpandRangeGroupInternal(current, isRow, (bool)expandStates[i], true);
                    continueDown = false;
                    if (!current.IsLeaf())
                    {
                        int childCount = current.ChildGroups.Count;
                        RangeGroupInfo lastChild = (RangeGroupInfo)current.ChildGroups[childCount - 1];
                        continueDown = lastChild.End == current.End && lastChild.Start == current.Start;
                        current = lastChild;
                    }
                } while (continueDown);
            }

            for (int i = 0; i < zeroSizeIndexes.Count; i++)
            {
                int index = (int)zeroSizeIndexes[i];
                // Resetting Size and Visible to their defaults makes the zero-size items found in
                // open groups show again.
                axisModel.ResetProperty(index, SheetAxisProperty.Size);
                axisModel.ResetProperty(index, SheetAxisProperty.Visible);
            }

            // Only a WorkSheetRangeGroupModel gets this extra expand, addressed by each flagged
            // group's level and end index.
            if (sheet.RangeGroupModel is WorkSheetRangeGroupModel && groupsWithHiddenItems.Count > 0)
            {
                WorkSheetRangeGroupModel worksheetModel = sheet.RangeGroupModel as WorkSheetRangeGroupModel;
                foreach (RangeGroupInfo group in groupsWithHiddenItems)
                {
                    worksheetModel.ExpandGroupInternal(group.Level, group.End, isRow, true);
                }
            }

            bool expandedAny = false;
            // Positions are checked again because the passes above may already have expanded them;
            // only those still collapsed are expanded here.
            for (int i = 0; i < collapsedIndexes.Count; i++)
            {
                int index = (int)collapsedIndexes[i];
                if (sheet.RangeGroupModel.IsCollapsed(index, isRow))
                {
                    sheet.RangeGroupModel.Expands(index, isRow, true);
                    expandedAny = true;
                }
            }

            // Layout is reset only when no group was queued but the position pass above expanded
            // something.
            bool noGroupsExpanded = groupsToExpand.Count == 0;
            if (noGroupsExpanded && expandedAny)
            {
                ResetLayout();
            }
        }

        /// <summary>
        /// Finds the group whose button was hit. On release it toggles the group, through an undo
        /// action when undo is enabled. On press it stores the button's coordinates in anchorRow4
        /// and anchorColumn4 for ProcessRangeGroupClick to compare on release.
        /// </summary>
        private void HandleRangeGroupHit(RangeGroupHitTestInformation hitInfo, bool isRow, int viewportIndex, bool isMouseUp)
        {
            SheetView sheet = GetSheetView();
            int index = isRow ? hitInfo.RowIndex : hitInfo.ColumnIndex;
            int level = isRow ? hitInfo.RowLevel : hitInfo.ColumnLevel;
            int levelCount = ((IRangeGroupSupport)sheet).GetRangeGroupLevels(isRow);
            // The summary counts as default (placed after the group) when the model does not
            // implement IRangeGroupSummary.
            bool summaryDefault = !(sheet.RangeGroupModel is IRangeGroupSummary) || ((IRangeGroupSummary)sheet.RangeGroupModel).IsSummaryDefault(isRow);
            // A hit needs an index other than -1 and a level in 1..levelCount; a level of 0 or one
            // above levelCount does nothing.
            bool isValid = -1 != index && 0 < level && !(level > levelCount);
            if (isValid)
            {
                // The button sits next to its group. With the summary after, the group ends at
                // index-1; with the summary before, it starts at index+1. A button on row 10 finds
                // a group containing row 9, or one starting at row 11.
                int groupIndex = summaryDefault ? index - 1 : index + 1;
                RangeGroupInfo group = null;
                if (summaryDefault)
                {
                    group = sheet.RangeGroupModel.FindGroup(level, groupIndex, isRow);
                }
                else
                {
                    group = ((IRangeGroupModel3)sheet.RangeGroupModel).FindGroupByIndex(level, groupIndex, isRow);
                    // A group found by index is kept only if it starts exactly on the row or
                    // column after the button.
                    if (group != null && group.Start != groupIndex)
                    {
                        group = null;
                    }
                }

                bool found = group != null;
                if (found)
                {
                    if (isMouseUp)
                    {
                        // The shape renderer calls run before the group state changes.
                        if (spreadControl._shapeRenderer.p_i)
                        {
                            spreadControl._shapeRenderer.m_bi(this, false);
                        }
                        else if (spreadControl._shapeRenderer.p_j)
                        {
                            spreadControl._shapeRenderer.m_bh();
                        }

                        if (UndoEnabled)
                        {
                            this.UndoManager.PerformUndoAction(new RangeGroupStateChangeUndoAction(sheet, group, isRow));
                        }
                        else
                        {
                            ToggleRangeGroup(group, isRow);
                        }
                    }
                    else
                    {
                        // position is the summary row or column: one past the group's end, or one
                        // before its start. It is passed to the group-center lookup together with
                        // the viewport.
                        int position = summaryDefault ? group.End + 1 : group.Start - 1;
                        if (isRow)
                        {
                            anchorRow4 = GetRangeGroupButtonPosition(group, summaryDefault);
                            TryGetRowGroupCenter(position, viewportIndex, out anchorColumn4);
                        }
                        else
                        {
                            anchorColumn4 = GetGroupLevelEdgeOffset(group, summaryDefault);
                            TryGetColumnGroupCenter(position, viewportIndex, out anchorRow4);
                        }
                    }
                }
            }
        }

        internal void ToggleRangeGroup(RangeGroupInfo group, bool isRow)
        {
            // PartCollapsed counts as collapsed, so a release on a partly collapsed group expands
            // it.
            bool isCollapsed = GroupState.Collapsed == group.State || GroupState.PartCollapsed == group.State;
            SheetView sheet = GetSheetView();
            bool summaryDefault = !(sheet.RangeGroupModel is IRangeGroupSummary) || ((IRangeGroupSummary)sheet.RangeGroupModel).IsSummaryDefault(isRow);
            // An inner group does not share its parent's summary edge: it ends before the parent's
            // end (summary after) or starts after the parent's start (summary before). Only
            // collapsed or inner groups are toggled, so an expanded group on its parent's summary
            // edge is left as it is.
            bool isInnerGroup = group.Parent != null && ((summaryDefault && group.End < group.Parent.End) || (!summaryDefault && group.Start > group.Parent.Start));
            bool shouldToggle = isCollapsed || isInnerGroup;
            if (shouldToggle)
            {
                if (isCollapsed)
                {
                    ExpandRangeGroupInternal(group, isRow, true, false);
                    RangeGroupInfo current = group;
                    bool continueDown;
                    // After expanding, the walk descends through the child on the summary side
                    // while that child shares the same edge, expanding any child not already
                    // Expanded. This way, nested groups behind one button open together.
                    do
                    {
                        continueDown = false;
                        if (!current.IsLeaf())
                        {
                            int childCount = current.ChildGroups.Count;
                            RangeGroupInfo child = (RangeGroupInfo)current.ChildGroups[summaryDefault ? childCount - 1 : 0];
                            continueDown = (summaryDefault && child.End == current.End) || (!summaryDefault && child.Start == current.Start);
                            if (continueDown && child.State != GroupState.Expanded)
                            {
                                ExpandRangeGroupInternal(child, isRow, true, false);
                            }

                            current = child;
                        }
                    } while (continueDown);
                }
                else
                {
                    ExpandRangeGroupInternal(group, isRow, false, false);
                }

                // Reads the group again from the model by level and end, and copies its state onto
                // the instance passed in, so a caller holding that instance sees the new state.
                RangeGroupInfo updated = sheet.RangeGroupModel.FindGroup(group.Level, group.End, isRow);
                if (updated != null)
                {
                    group.SetState(updated.State, false);
                }
            }
        }

        private void HandleRangeGroupMouseEvent(MouseEventArgs e)
        {
            HandleLeftMouseDown(e);
        }

        /// <summary>
        /// Entry point for presses and releases on the outline area. Nothing happens while a
        /// modeless form is showing. If hitInfo is not given, it is computed from x and y.
        /// </summary>
        private void ProcessRangeGroupClick(int x, int y, bool isMouseUp, HitTestInformation hitInfo = null)
        {
            if (IsModelessFormShowing == true)
            {
                return;
            }
            // A release with no anchor from an earlier press is ignored. The anchor counts as
            // missing when anchorRow4 is -1 or less, or anchorColumn4 is not above -1.
            bool noAnchor = anchorRow4 <= -1 || !(anchorColumn4 > -1);
            if (isMouseUp && noAnchor)
            {
                return;
            }
            if (hitInfo == null)
            {
                hitInfo = HitTest2(x, y, true, HitTestType.RangeGroup);
            }

            RangeGroupHitTestInformation groupHit = hitInfo.RangeGroupInfo;
            bool isRangeGroupHit = hitInfo.hitType == HitTestType.RangeGroup && groupHit != null;
            if (isRangeGroupHit)
            {
                SpreadWorksheetAdapter worksheet = GetSheetView().Worksheet;
                // When the book's legacy Protect flag is clear, the sheet lock must allow the
                // change. Column bar or panel hits check FormatColumns; all other hits check
                // FormatRows.
                bool legacyProtect = (worksheet.SpreadBook.p_f & LegacyBehaviors.Protect) != 0;
                if (!legacyProtect)
                {
                    if (!IsEditAllowed(worksheet,
                        groupHit.InColumnBar || groupHit.InColumnPanel ?
                            WorksheetLocks.FormatColumns :
                            WorksheetLocks.FormatRows))
                    {
                        return;
                    }
                }

                // A release counts only if x and y fall inside the indicator square that starts at
                // the stored anchor. With an anchor of (40, 100) and a size of 12, x must be
                // 40..52 and y must be 100..112. A press always passes.
                bool onAnchor = anchorRow4 <= x && x <= anchorRow4 + GetGroupIndicatorSize() && this.anchorColumn4 <= y && !(y > this.anchorColumn4 + GetGroupIndicatorSize());
                bool isMouseDown = !isMouseUp;
                if (isMouseDown || onAnchor)
                {
                    GridLayout layout = GetRowHeaderPane(true);
                    bool inRow = groupHit.InRowBar || groupHit.InRowPanel;
                    if (inRow)
                    {
                        bool inRowBar = groupHit.InRowBar;
                        if (inRowBar)
                        {
                            // A bar hit is handled only when GetHeaderExtent returns true and the
                            // indicator size is less than the scrolled count of the row header
                            // layout.
                            bool fitsColumns = GetGroupIndicatorSize() < layout.ColumnsScrolled;
                            if (GetHeaderExtent(true) && fitsColumns)
                            {
                                HandleRangeGroupHit(groupHit, true, isMouseUp);
                            }
                        }
                        else
                        {
                            // A panel hit passes the viewport under the pointer, so that the
                            // anchor is computed within that viewport.
                            int rowViewportIndex = GetRowViewportIndexAt(y);
                            HandleRangeGroupHit(groupHit, true, rowViewportIndex, isMouseUp);
                        }
                    }
                    else
                    {
                        bool inColumnBar = groupHit.InColumnBar;
                        if (inColumnBar)
                        {
                            bool fitsRows = GetGroupIndicatorSize() < layout.RowsScrolled;
                            if (GetHeaderExtent(false) && fitsRows)
                            {
                                HandleRangeGroupHit(groupHit, false, isMouseUp);
                            }
                        }
                        else
                        {
                            int columnViewportIndex = GetColumnViewportIndexAt(x);
                            HandleRangeGroupHit(groupHit, false, columnViewportIndex, isMouseUp);
                        }
                    }
                }
            }

            // Anchors are cleared after every release, so each toggle needs a fresh press.
            if (isMouseUp)
            {
                anchorRow4 = -1;
                anchorColumn4 = -1;
            }
        }

        /// <summary>
        /// The change goes ahead only when m_hn returns false. The group is then found again by
        /// level and end, so the scroll, the refresh and the m_ho call all get the instance after
        /// the change. The scroll flag is passed on to ScrollToRangeGroup.
        /// </summary>
        internal void ExpandRangeGroupInternal(RangeGroupInfo group, bool isRow, bool expand, bool scroll)
        {
            if (!spreadControl.m_hn(this, group, isRow))
            {
                SheetView sheet = GetSheetView();
                ((IRangeGroupSupport)sheet).ExpandRangeGroup(group, isRow, expand);
                RangeGroupInfo updated = sheet.RangeGroupModel.FindGroup(group.Level, group.End, isRow);
                ScrollToRangeGroup(updated, isRow, scroll);
                spreadControl.RefreshVolatileCells();
                spreadControl.m_ho(this, updated, isRow);
            }
        }

        /// <summary>
        /// When IsSheetViewMissing returns true and the sheet has viewport info, engines are cached
        /// per pane. The grid is two larger than the pane counts and indexed with a +1 offset, so
        /// pane -1 maps to slot 0; for example, rowPane -1 and columnPane 0 use [0,1]. In every
        /// other case a new engine is built on each call.
        /// </summary>
        private BorderLayoutEngine GetBorderLayoutEngine(SheetView sheet, int rowPane, int columnPane)
        {
            if (IsSheetViewMissing())
            {
                SpreadViewportInfo viewportInfo = sheet.ViewportInfo;
                if (viewportInfo != null)
                {
                    var engines = viewportInfo.LayoutEngines;
                    if (engines == null)
                    {
                        // The cache array is created when it is first needed, sized from the
                        // current pane counts.
                        viewportInfo.LayoutEngines = engines = new BorderLayoutEngine[viewportInfo.RowPaneCount + 2, viewportInfo.ColumnPaneCount + 2];
                    }

                    var engine = engines[rowPane + 1, columnPane + 1];
                    if (engine == null)
                    {
                        engines[rowPane + 1, columnPane + 1] = engine = new BorderLayoutEngine((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet, false, sheet.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                    }

                    return engine;
                }
            }

            return new BorderLayoutEngine((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet, false, sheet.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
        }
    }
}
