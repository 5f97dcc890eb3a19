/*
 * Keeps a sheet's layout side effects in step with row, column and range-group changes, and
 * exposes the public range-group API. Column widths are captured before a removal so that the
 * later removal step can shift shapes, notes and hosted controls by the right amount; the removal
 * events are then raised. Range group model changes arrive through one handler that dispatches by
 * change type into helpers. Those helpers update the cached axis ranges, charts and shapes,
 * refresh the views, and pass the event on to internal subscribers. Nested helper types compute
 * span lengths across span models, hold property entries and hold the sheet's model set.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Spreadsheet;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Threading;

    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Records the widths of count columns starting at model column, so that a later removal
        /// can move floating objects by the right amount. It does nothing unless the sheet holds at
        /// least one note, drawing or hosted control, and in that case pendingWidth keeps whatever
        /// value it had before.
        /// </summary>
        internal void CaptureColumnWidths(int column, int count)
        {
            if ((NotesContainer != null && NotesContainer.ContainedObjects.Count > 0) || (DrawingContainer != null && DrawingContainer.Count > 0) || (ControlContainer != null && ControlContainer.Count > 0))
            {
                // Reset first so that widths from a previous capture never add into this one.
                this.pendingWidth = 0;
                if (HasMappedColumn)
                {
                    // With mapped columns the view order differs from the model order, so each
                    // model column gets its own entry keyed by model index instead of adding to a
                    // sum. The array is sized to the worksheet column count and replaces any
                    // earlier array.
                    this.columnFlags = new SparseArray2(((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).ColumnCount);
                    for (int i = count - 1; i >= 0; i--)
                    {
                        int viewColumnFromModelColumn = GetViewColumnFromModelColumn(column + i);
                        int columnWidth = GetColumnWidth(viewColumnFromModelColumn);
                        // Each entry pairs the view index with the width at that view index. For
                        // example, model column 7 shown at view column 2 with width 40 stores (2,
                        // 40) at index 7.
                        this.columnFlags[column + i] = new Tuple<int, int>(viewColumnFromModelColumn, columnWidth);
                    }
                }
                else
                {
                    // Without mapping, the columns are removed as one block, so only the total
                    // width matters; widths 20, 30 and 25 give pendingWidth 75.
                    for (int i = 0; i < count; i++)
                    {
                        int viewColumnFromModelColumn = GetViewColumnFromModelColumn(column + i);
                        this.pendingWidth += GetColumnWidth(viewColumnFromModelColumn);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the cached axis ranges, shapes, hosted controls and notes for rows being
        /// removed, then raises the row-removed event. That event is raised even when the sheet
        /// holds no notes, drawings or controls.
        /// </summary>
        private void RemoveRowsFromLayout(int row, int count)
        {
            if ((NotesContainer != null && NotesContainer.ContainedObjects.Count > 0) || (DrawingContainer != null && DrawingContainer.Count > 0) || (ControlContainer != null && ControlContainer.Count > 0))
            {
                // In the mapped case the (view index, size) pairs are read from columnFlags at row
                // + i, so they must have been stored before this call. Each pair is handled as a
                // removal of one index at its own view position and size, from the last pair to
                // the first. columnFlags is set to null afterwards.
                if (HasMappedRow)
                {
                    for (int i = count - 1; i >= 0; i--)
                    {
                        Tuple<int, int> tuple = (Tuple<int, int>)this.columnFlags[row + i];
                        int viewIndex = tuple.Item1;
                        int size = tuple.Item2;
                        this.CachedLinearRangeAxisManager.m_af(viewIndex, 1);
                        if (!this.SkipDrawingUpdates)
                        {
                            this.DrawingContainer.ShiftShapesOnRowRemove(viewIndex, 1, size);
                        }
                    }
                    this.columnFlags = null;
                }
                else
                {
                    // Unmapped rows go out as one block, and the shapes are shifted by the total
                    // pendingWidth captured beforehand.
                    this.CachedLinearRangeAxisManager.m_af(row, count);
                    if (!this.SkipDrawingUpdates)
                    {
                        this.DrawingContainer.ShiftShapesOnRowRemove(row, count, this.pendingWidth);
                    }
                }
                // Shapes are refreshed again only when trailing rows are frozen, no recalculation
                // is pending and drawing updates are not suppressed.
                if ((!this.isRecalcPending && !this.SkipDrawingUpdates) && ((this.DrawingContainer != null) && (this.frozenTrailingRowCount > 0)))
                {
                    this.DrawingContainer.RefreshContainedShapes(true);
                }
                // Hosted controls are told about the removal only when the data model does not
                // implement IGroupSupport and drawing updates are not suppressed.
                if ((!(this.dataModel is FarPoint.Win.Spread.Model.IGroupSupport) && !this.SkipDrawingUpdates) && (this.ControlContainer != null))
                {
                    this.ControlContainer.OnRowsRemoved(row, count, this.pendingWidth);
                }
                // Both flags are forced true while the notes are moved, then put back to their
                // earlier values rather than to false. An outer operation that had already set
                // them therefore still sees them set.
                bool wasBusy = this.isBusy;
                this.isBusy = true;
                bool wasMoving = this.isMoveInProgress;
                this.isMoveInProgress = true;
                // Notes are moved only while the sheet is not marked invalidated; the busy and
                // move flags are still set and restored either way.
                if (!this.isInvalidated)
                {
                    this.NotesContainer.RowsRemoved(row, count, this.pendingWidth);
                }
                this.isMoveInProgress = wasMoving;
                this.isBusy = wasBusy;
            }
            this.RaiseRowRemoved(row, count);
        }

        /// <summary>
        /// Column counterpart of the row removal. It uses the pairs or the total width captured by
        /// CaptureColumnWidths, then raises the column-removed event whether or not any floating
        /// objects exist.
        /// </summary>
        private void RemoveColumnsFromLayout(int column, int count)
        {
            if ((NotesContainer != null && NotesContainer.ContainedObjects.Count > 0) || (DrawingContainer != null && DrawingContainer.Count > 0)
                || (ControlContainer != null && ControlContainer.Count > 0))
            {
                // Mapped columns are removed one view index at a time, using the view index and
                // width stored for model column column + i. CaptureColumnWidths must have run for
                // the same range first, and the stored array is left in place here.
                if (HasMappedColumn)
                {
                    for (int i = count - 1; i >= 0; i--)
                    {
                        Tuple<int, int> tuple = (Tuple<int, int>)this.columnFlags[column + i];
                        int viewIndex = tuple.Item1;
                        int size = tuple.Item2;
                        this.CachedLinearRangeAxisManager.m_ag(viewIndex, 1);
                        if (!this.SkipDrawingUpdates)
                        {
                            this.DrawingContainer.ShiftShapesOnColumnRemove(viewIndex, 1, size);
                        }
                    }
                }
                else
                {
                    // For example, removing columns 4 to 6 with captured widths 20, 30 and 25
                    // passes column 4, count 3 and pendingWidth 75 to the shape shift.
                    this.CachedLinearRangeAxisManager.m_ag(column, count);
                    if (!this.SkipDrawingUpdates)
                    {
                        this.DrawingContainer.ShiftShapesOnColumnRemove(column, count, this.pendingWidth);
                    }
                }
                // The shape refresh here depends only on frozen trailing columns, a pending
                // recalculation and suppressed drawing updates.
                if (!this.isRecalcPending && !this.SkipDrawingUpdates && (this.frozenTrailingColumnCount > 0))
                {
                    this.DrawingContainer.RefreshContainedShapes(true);
                }
                if ((!(this.dataModel is FarPoint.Win.Spread.Model.IGroupSupport) && !this.SkipDrawingUpdates) && (this.ControlContainer != null))
                {
                    this.ControlContainer.OnColumnsRemoved(column, count, this.pendingWidth);
                }
                bool wasBusy = this.isBusy;
                this.isBusy = true;
                bool wasMoving = this.isMoveInProgress;
                this.isMoveInProgress = true;
                // Unlike the row removal, notes are moved whatever the value of isInvalidated. The
                // busy and move flags are held true for the call and then restored to their
                // earlier values.
                this.NotesContainer.ColumnsRemoved(column, count, this.pendingWidth);
                this.isMoveInProgress = wasMoving;
                this.isBusy = wasBusy;
            }
            this.RaiseColumnRemoved(column, count);
        }

        /// <summary>
        /// Invalidates the range-group area of the root sheet's views first, then of this sheet's
        /// own views.
        /// </summary>
        private void RefreshViewsOnLayout()
        {
            this.RefreshSpreadViews(this.GetRootSheet().SpreadViews);
            this.RefreshSpreadViews(this.spreadViews);
        }

        /// <summary>
        /// A null list is ignored, and entries that are not SpreadView instances are skipped.
        /// </summary>
        private void RefreshSpreadViews(ArrayList views)
        {
            if (views != null)
            {
                for (int i = 0; i < views.Count; i++)
                {
                    if (views[i] is SpreadView)
                    {
                        ((SpreadView)views[i]).InvalidateRangeGroupArea();
                    }
                }
            }
        }

        /// <summary>
        /// Repaints a cell range, widened by the optional padding, in every visible view whose
        /// active sheet is this one. Views with no active sheet (index -1) are included. Nothing
        /// happens when the sheet is not held by its RalraNo.
        /// </summary>
        internal void InvalidateViewRegion(int row, int column, int rowCount, int columnCount, int rowPadding = 0, int columnPadding = 0)
        {
            RalraNo ralraNo = this.RalraNo;
            if ((ralraNo != null) && ralraNo.ContainsSheet(this))
            {
                ArrayList views = this.SpreadViews;
                if (views != null)
                {
                    for (int i = 0; i < views.Count; i++)
                    {
                        SpreadView view = views[i] as SpreadView;
                        // Short-circuit evaluation means a view with an ActiveSheetIndex of -1 or
                        // less is accepted without indexing Sheets, so no lookup at a negative
                        // index happens.
                        if ((view.ActiveSheetIndex <= -1) || (view.Sheets[view.ActiveSheetIndex] == this))
                        {
                            RalraNo owner = view.Owner;
                            if ((view != null) && ((owner != null) && owner.Visible))
                            {
                                view.InvalidateRangeWithPadding(row, column, rowCount, columnCount, true, true, rowPadding, columnPadding);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles every change raised by the range group model. It picks a layout update by e.Type
        /// and, for Add and Remove, by e.isDirty, then forwards the same arguments to
        /// RangeGroupModelChanged subscribers. The forwarding also happens for types that no case
        /// matches.
        /// </summary>
        public void OnSheetRangeGroupModelChanged(object sender, RangeGroupModelEventArgs e)
        {
            int viewIndex;
            ArrayList views;
            switch (e.Type)
            {
                case RangeGroupModelEventType.Add:
                    // Dirty additions take the full update through OnRangeGroupsAdded. Clean ones
                    // only check the range, refresh the views and fire the changed event, and they
                    // rebuild shapes when trailing rows or columns are frozen and at least one
                    // group level exists.
                    if (e.isDirty)
                    {
                        this.OnRangeGroupsAdded(e.StartIndex, e.Count, e.IsRowGroup);
                    }
                    else
                    {
                        // ValidateGroupRange throws for a range past the end, so in that case
                        // neither the shape rebuild nor the forwarding to subscribers happens.
                        this.ValidateGroupRange(e.StartIndex, e.Count, e.IsRowGroup);
                        if ((this.frozenTrailingRowCount > 0) || (this.frozenTrailingColumnCount > 0))
                        {
                            // The level count is read only after validation succeeds, so shapes
                            // are rebuilt only when this orientation has at least one group level.
                            int groupLevels = this.rangeGroupModel.GetGroupLevels(e.IsRowGroup);
                            if (groupLevels > 0)
                            {
                                this.shapesContainer.InitializeDynamicShapeInfo();
                                this.shapesContainer.RefreshAllShapes(false);
                            }
                        }
                    }
                    break;

                case RangeGroupModelEventType.Clear:
                    this.OnRangeGroupsCleared(e.IsRowGroup);
                    // Clearing always goes through OnRangeGroupsCleared. With frozen trailing rows
                    // or columns, the dynamic shape info is rebuilt before all shapes are
                    // refreshed.
                    if ((this.frozenTrailingRowCount > 0) || (this.frozenTrailingColumnCount > 0))
                    {
                        this.shapesContainer.InitializeDynamicShapeInfo();
                        this.shapesContainer.RefreshAllShapes(false);
                    }
                    break;

                case RangeGroupModelEventType.Remove:
                    // Dirty removals only update charts, refresh the views and fire the changed
                    // event. Clean ones also replay the collapsed index runs through
                    // RemoveGroupedRowsAndColumns, which can throw on a bad range.
                    if (e.isDirty)
                    {
                        this.UpdateLayoutAfterGroupRemoval(e.StartIndex, e.Count, e.IsRowGroup);
                    }
                    else
                    {
                        this.RemoveGroupedRowsAndColumns(e.StartIndex, e.Count, e.IsRowGroup);
                        if ((this.frozenTrailingRowCount > 0) || (this.frozenTrailingColumnCount > 0))
                        {
                            this.shapesContainer.InitializeDynamicShapeInfo();
                            this.shapesContainer.RefreshAllShapes(false);
                        }
                    }
                    break;

                case RangeGroupModelEventType.Expand:
                    this.OnRangeGroupsExpanded(e.Expand, e.IsRowGroup, e.GroupsToExpand, e.ChangedIndexes);
                    // After the expansion, MinColumnIndex is set to -1 on every SpreadView of the
                    // root sheet; entries of other types are skipped.
                    viewIndex = 0;
                    views = this.GetRootSheet().SpreadViews;
                    if (views != null)
                    {
                        while (viewIndex < views.Count)
                        {
                            SpreadView view = views[viewIndex] as SpreadView;
                            if (view != null)
                            {
                                view.MinColumnIndex = -1;
                            }
                            viewIndex++;
                        }
                    }
                    break;

                case RangeGroupModelEventType.Move:
                    RangeMoveEventArgs moveArgs;
                    IRangeGroupModel3 model;
                    // The ranged update needs both the move details and an IRangeGroupModel3. If
                    // either is missing, the orientation-wide m_ak call is made with the flags
                    // (e.IsRowGroup, !e.IsRowGroup) instead.
                    if ((moveArgs = e as RangeMoveEventArgs) == null || (model = RangeGroupModel as IRangeGroupModel3) == null)
                    {
                        this.CachedLinearRangeAxisManager.m_ak(e.IsRowGroup, !e.IsRowGroup);
                    }
                    else
                    {
                        // start and end bound every index the move touched, and both are clamped
                        // to the last row or column. For example, with 20 rows, StartIndex 3,
                        // TargetIndex 10 and Count 2, start is 3 and end is min(11, 19) = 11, so a
                        // length of 9 is passed on.
                        int start = Math.Min(Math.Min(moveArgs.StartIndex, moveArgs.TargetIndex), moveArgs.IsRowGroup ? RowCount - 1 : ColumnCount - 1);
                        int end = Math.Min(Math.Max(moveArgs.StartIndex, moveArgs.TargetIndex) + moveArgs.Count - 1, moveArgs.IsRowGroup ? RowCount - 1 : ColumnCount - 1);
                        if (moveArgs.IsRowGroup)
                        {
                            this.CachedLinearRangeAxisManager.m_z(start, end - start + 1);
                        }
                        else
                        {
                            this.CachedLinearRangeAxisManager.m_ab(start, end - start + 1);
                        }
                    }
                    this.RefreshOwningViews();
                    break;

                case RangeGroupModelEventType.Pasted:
                    // A paste carries no range here, so the orientation-wide call is made for the
                    // affected axis before the owning views are refreshed.
                    this.CachedLinearRangeAxisManager.m_ak(e.IsRowGroup, !e.IsRowGroup);
                    this.RefreshOwningViews();
                    break;
            }
            // Subscribers are called last, after the sheet's own layout state has been updated for
            // the change.
            if (this.rangeGroupChangedHandler != null)
            {
                this.rangeGroupChangedHandler(this, e);
            }
        }

        /// <summary>
        /// Both accessors swap the delegate field with Interlocked.CompareExchange in a loop. Each
        /// pass combines or removes against the value it read, and retries if another thread
        /// changed the field in between, so concurrent subscriptions are not lost and no lock is
        /// needed.
        /// </summary>
        internal event RangeGroupModelEventHandler RangeGroupModelChanged
        {
            add
            {
                RangeGroupModelEventHandler handler2;
                RangeGroupModelEventHandler initialValue = this.rangeGroupChangedHandler;
                do
                {
                    handler2 = initialValue;
                    RangeGroupModelEventHandler handler3 = (RangeGroupModelEventHandler)Delegate.Combine(handler2, value);
                    // CompareExchange returns the value it found in the field. The loop ends only
                    // when that value equals the snapshot, which means the new delegate was
                    // stored.
                    initialValue = Interlocked.CompareExchange<RangeGroupModelEventHandler>(ref this.rangeGroupChangedHandler, handler3, handler2);
                }
                while (initialValue != handler2);
            }
            remove
            {
                RangeGroupModelEventHandler handler2;
                RangeGroupModelEventHandler refer = this.rangeGroupChangedHandler;
                do
                {
                    handler2 = refer;
                    // Delegate.Remove returns the list unchanged when value is not in it, so
                    // removing a handler that was never added leaves the field as it was.
                    RangeGroupModelEventHandler handler3 = (RangeGroupModelEventHandler)Delegate.Remove(handler2, value);
                    refer = Interlocked.CompareExchange<RangeGroupModelEventHandler>(ref this.rangeGroupChangedHandler, handler3, handler2);
                }
                while (refer != handler2);
            }
        }

        /// <summary>
        /// Handles a dirty removal. The chart update gets the removed range in the row pair or the
        /// column pair, with -1 for the other axis; the views are then refreshed and the changed
        /// event fires. No axis cache or shape work is done here.
        /// </summary>
        private void UpdateLayoutAfterGroupRemoval(int startIndex, int count, bool isRowGroup)
        {
            if (isRowGroup)
            {
                this.UpdateChartOnLayoutChanged(startIndex, count, -1, -1);
            }
            else
            {
                this.UpdateChartOnLayoutChanged(-1, -1, startIndex, count);
            }
            this.RefreshOwningViews();
            this.FireChanged();
        }

        /// <summary>
        /// Updates the axis cache for level-1 groups that overlap the new range, refreshes the
        /// views and the shapes in the range, then fires the changed event. With drawing updates
        /// suppressed, only the view refresh and the event remain.
        /// </summary>
        private void OnRangeGroupsAdded(int startIndex, int count, bool isRowGroup)
        {
            if (!this.SkipDrawingUpdates)
            {
                if (isRowGroup)
                {
                    if (this.RangeGroupModel is IRangeGroupModel3)
                    {
                        IRangeGroupModel3 model = (IRangeGroupModel3)this.RangeGroupModel;
                        RangeGroupInfo[] rangeGroupDirectInfo = model.GetRangeGroupDirectInfo(1, true);
                        if ((rangeGroupDirectInfo != null) && (rangeGroupDirectInfo.Length != 0))
                        {
                            for (int i = 0; i < rangeGroupDirectInfo.Length; i++)
                            {
                                // The overlap test compares End with startIndex and Start with
                                // startIndex + count, which is one past the new range. For
                                // example, startIndex 4 and count 3 cover 4 to 6, yet a group from
                                // 7 to 9 still passes because 7 <= 7.
                                if ((rangeGroupDirectInfo[i].End >= startIndex) && ((startIndex + count) >= rangeGroupDirectInfo[i].Start))
                                {
                                    this.CachedLinearRangeAxisManager.m_z(rangeGroupDirectInfo[i].Start, rangeGroupDirectInfo[i].Length);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without IRangeGroupModel3 there is no group list to narrow the update,
                        // so the orientation-wide call is made with (true, false) for rows.
                        this.CachedLinearRangeAxisManager.m_ak(true, false);
                    }
                }
                else if (this.RangeGroupModel is IRangeGroupModel3)
                {
                    IRangeGroupModel3 columnModel = (IRangeGroupModel3)this.RangeGroupModel;
                    RangeGroupInfo[] columnGroups = columnModel.GetRangeGroupDirectInfo(1, false);
                    if ((columnGroups != null) && (columnGroups.Length != 0))
                    {
                        for (int j = 0; j < columnGroups.Length; j++)
                        {
                            if ((columnGroups[j].End >= startIndex) && ((startIndex + count) >= columnGroups[j].Start))
                            {
                                this.CachedLinearRangeAxisManager.m_ab(columnGroups[j].Start, columnGroups[j].Length);
                            }
                        }
                    }
                }
                else
                {
                    // Column counterpart of the orientation-wide fallback, called with (false,
                    // true).
                    this.CachedLinearRangeAxisManager.m_ak(false, true);
                }
            }
            this.RefreshOwningViews();
            if (!this.SkipDrawingUpdates)
            {
                // The shape refresh uses the original startIndex and count, not the bounds of the
                // overlapping groups.
                this.DrawingContainer.RefreshShapesInRowRange(startIndex, count, isRowGroup);
            }
            this.FireChanged();
        }

        /// <summary>
        /// Applies an expand or collapse in several steps. It updates the axis cache for the
        /// changed groups and refreshes the views, and on expand it restores zero sizes inside the
        /// expanded tree. It then fires per-index change events for the indexes not already
        /// restored, and updates charts and shapes for each group.
        /// </summary>
        private void OnRangeGroupsExpanded(bool expand, bool isRowGroup, RangeGroupInfo[] groups, int[] changedIndexes)
        {
            // x on the shapes container is held true only for the axis update and view refresh. It
            // is restored in finally, so an exception from RefreshOwningViews still leaves it as
            // it was.
            bool previousState = this.shapesContainer.x;
            this.shapesContainer.x = true;
            ArrayList resetIndexes = null;
            if ((groups == null) || (groups.Length == 0))
            {
                // With no group list, the orientation-wide call is made; otherwise each group's
                // Start and Length are passed to the row or column range call.
                this.CachedLinearRangeAxisManager.m_ak(isRowGroup, !isRowGroup);
            }
            else
            {
                foreach (RangeGroupInfo info in groups)
                {
                    if (isRowGroup)
                    {
                        this.CachedLinearRangeAxisManager.m_z(info.Start, info.Length);
                        continue;
                    }
                    this.CachedLinearRangeAxisManager.m_ab(info.Start, info.Length);
                }
            }
            try
            {
                this.RefreshOwningViews();
            }
            finally
            {
                this.shapesContainer.x = previousState;
            }
            if ((groups != null) && (groups.Length != 0))
            {
                resetIndexes = new ArrayList();
                if (expand)
                {
                    ArrayList currentLevel = new ArrayList();
                    RangeGroupInfo topGroup = null;
                    int index = 0;
                    while (index < groups.Length)
                    {
                        // The loop keeps the group with the smallest Level value, taking the first
                        // one on ties; for example, levels 2, 1, 1 select the second group.
                        if ((topGroup == null) || (topGroup.Level > groups[index].Level))
                        {
                            topGroup = groups[index];
                        }
                        index++;
                    }
                    currentLevel.Add(topGroup);
                    // Breadth-first walk from that group down through the children whose State is
                    // Expanded. Collapsed children and all of their descendants are not visited.
                    while (currentLevel.Count != 0)
                    {
                        int levelIndex = 0;
                        while (levelIndex < currentLevel.Count)
                        {
                            RangeGroupInfo levelGroup = (RangeGroupInfo)currentLevel[levelIndex];
                            int[] positions = levelGroup.GetPositions(false);
                            FarPoint.Win.Spread.Model.ISheetAxisModel axisModel = isRowGroup ? this.rowAxisModel : this.rowAxisModel2;
                            int positionIndex = 0;
                            while (positionIndex < positions.Length)
                            {
                                // Only positions whose size is exactly 0 have their Size property
                                // reset and are recorded, so positions that already have a size
                                // are left alone.
                                if (axisModel.GetSize(positions[positionIndex]) == 0)
                                {
                                    axisModel.ResetProperty(positions[positionIndex], FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                                    resetIndexes.Add(positions[positionIndex]);
                                }
                                positionIndex++;
                            }
                            levelIndex++;
                        }
                        ArrayList nextLevel = new ArrayList();
                        int parentIndex = 0;
                        while (parentIndex < currentLevel.Count)
                        {
                            foreach (RangeGroupInfo child in ((RangeGroupInfo)currentLevel[parentIndex]).ChildGroups)
                            {
                                if (child.State == GroupState.Expanded)
                                {
                                    nextLevel.Add(child);
                                }
                            }
                            parentIndex++;
                        }
                        currentLevel = nextLevel;
                    }
                }
                int changedIndex = 0;
                // changedIndexes must be non-null whenever groups is non-empty, and indexes
                // recorded as reset are skipped. On collapse resetIndexes stays empty, so every
                // changed index fires a row or column changed event.
                while (changedIndex < changedIndexes.Length)
                {
                    if (-1 == resetIndexes.IndexOf(changedIndexes[changedIndex]))
                    {
                        if (isRowGroup)
                        {
                            this.FireRowChanged(changedIndexes[changedIndex]);
                        }
                        else
                        {
                            this.FireColumnChanged(changedIndexes[changedIndex]);
                        }
                    }
                    changedIndex++;
                }
                foreach (RangeGroupInfo expandedGroup in groups)
                {
                    // For each group, the split row or column is read from the worksheet view. A
                    // group that starts before a nonzero split triggers DrawingContainer.m_cl()
                    // before the chart and shape updates for that group.
                    int split = isRowGroup ? ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).View.SplitRow : ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).View.SplitColumn;
                    if ((split != 0) && (expandedGroup.Start < split))
                    {
                        this.DrawingContainer.m_cl();
                    }
                    if (isRowGroup)
                    {
                        this.UpdateChartOnLayoutChanged(expandedGroup.Start, expandedGroup.Length, -1, -1);
                    }
                    else
                    {
                        this.UpdateChartOnLayoutChanged(-1, -1, expandedGroup.Start, expandedGroup.Length);
                    }
                    this.DrawingContainer.RefreshShapesInRange(expandedGroup.Start, expandedGroup.Length, expand, isRowGroup, changedIndexes);
                }
            }
        }

        /// <summary>
        /// Handles a clean group removal. It updates charts, replays the collapsed index runs into
        /// the axis cache and the shapes, and drops that list. It then validates the range and
        /// either refreshes or throws.
        /// </summary>
        private void RemoveGroupedRowsAndColumns(int startIndex, int count, bool isRowGroup)
        {
            int total;
            if (isRowGroup)
            {
                this.UpdateChartOnLayoutChanged(startIndex, count, -1, -1);
                // collapsedGroupIndexes must be non-null on entry; it holds runs of indexes, each
                // run ended by -1.
                if (this.collapsedGroupIndexes.Count > 0)
                {
                    while (this.collapsedGroupIndexes.IndexOf(-1) != -1)
                    {
                        // Each run starts at its first element, and its length is the position of
                        // its -1 marker. For example, [4, 5, 6, -1, 9, -1] gives start 4 with
                        // length 3, then start 9 with length 1. Values after the last marker are
                        // not replayed and are dropped when the list is set to null.
                        int separator = this.collapsedGroupIndexes.IndexOf(-1);
                        int start = this.collapsedGroupIndexes[0];
                        int length = separator;
                        this.CachedLinearRangeAxisManager.m_z(start, length);
                        this.DrawingContainer.RefreshShapesInRange(start, length, true, true, null);
                        // Removing the run together with its marker brings the next run to the
                        // front, so the loop ends once no marker is left.
                        this.collapsedGroupIndexes.RemoveRange(0, separator + 1);
                    }
                }
            }
            else
            {
                this.UpdateChartOnLayoutChanged(-1, -1, startIndex, count);
                if (this.collapsedGroupIndexes.Count > 0)
                {
                    while (this.collapsedGroupIndexes.IndexOf(-1) != -1)
                    {
                        int separator = this.collapsedGroupIndexes.IndexOf(-1);
                        int start = this.collapsedGroupIndexes[0];
                        int length = separator;
                        this.CachedLinearRangeAxisManager.m_ab(start, length);
                        this.DrawingContainer.RefreshShapesInRange(start, length, true, false, null);
                        this.collapsedGroupIndexes.RemoveRange(0, separator + 1);
                    }
                }
            }
            this.collapsedGroupIndexes = null;
            total = isRowGroup ? this.RowCount : this.ColumnCount;
            // Validation runs after the cache and shapes have been updated, so a throw leaves
            // those changes in place. The range is accepted when count > 0, startIndex >= 0 and
            // the last index startIndex + count - 1 is at most the total. For example, with 10
            // rows, start 8 and count 3 give a last index of 10, which is accepted.
            if (((0 < count) && (0 <= startIndex)) && (((startIndex + count) - 1) <= total))
            {
                this.RefreshOwningViews();
                this.FireChanged();
            }
            else
            {
                // A rejected range reports a bad count when count is not positive or is at least
                // the total, and a bad start index otherwise.
                if ((count <= 0) || (count >= total))
                {
                    throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidCount2") + count.ToString());
                }
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5") + startIndex.ToString());
            }
        }

        /// <summary>
        /// Clearing passes -1 for all four chart arguments and tells the drawing container which
        /// axis changed, before refreshing the views and firing the changed event.
        /// </summary>
        private void OnRangeGroupsCleared(bool isRowGroup)
        {
            this.CachedLinearRangeAxisManager.m_ak(isRowGroup, !isRowGroup);
            this.UpdateChartOnLayoutChanged(-1, -1, -1, -1);
            this.DrawingContainer.SetFrozenAxisUpdate(isRowGroup);
            this.RefreshOwningViews();
            this.FireChanged();
        }

        /// <summary>
        /// Checks the range against the current row or column count, then refreshes the views and
        /// fires the changed event. For example, with 10 columns, startIndex 8 and count 3 give 11
        /// &gt; 10 and throw the index error. A negative startIndex is not rejected by these two
        /// checks.
        /// </summary>
        private void ValidateGroupRange(int startIndex, int count, bool isRowGroup)
        {
            int total = isRowGroup ? this.RowCount : this.ColumnCount;
            if (count > total)
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidCount2") + count.ToString());
            }
            if ((count + startIndex) > total)
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5") + startIndex.ToString());
            }
            this.RefreshOwningViews();
            this.FireChanged();
        }

        /// <summary>
        /// Adds a group of rows or columns to the 
        /// FarPoint.Win.Spread.SheetView.RangeGroupModelClass.RangeGroupModel.
        /// </summary>
        /// <param name="startIndex">The index of the row or column in the FarPoint.Win.Spread.SheetView.RangeGroupModelClass.RangeGroupModel.</param>
        /// <param name="count">The number of rows or columns to be grouped.</param>
        /// <param name="isRowGroup">If true, add a row group; if false, add a column group.</param>
        /// <remarks>Group levels are assigned automatically. </remarks>
        public void AddRangeGroup(int startIndex, int count, bool isRowGroup)
        {
            // Each of the four public group operations here does nothing, without an error, when
            // there is no range group model or when any view in SpreadViews is in edit mode.
            if (this.rangeGroupModel != null)
            {
                ArrayList views = this.SpreadViews;
                bool isEditing = false;
                foreach (SpreadView view in views)
                {
                    if (view.EditMode)
                    {
                        isEditing = true;
                        break;
                    }
                }
                if (!isEditing)
                {
                    // count is clamped so that the group ends at the last row or column. For
                    // example, with 10 rows, startIndex 8 and count 5 give count 2, while
                    // startIndex 2 and count 3 keep count 3.
                    int total = isRowGroup ? this.Rows.Count : this.Columns.Count;
                    count = (total > (startIndex + count)) ? count : (total - startIndex);
                    this.rangeGroupModel.AddGroup(startIndex, count, isRowGroup);
                }
            }
        }

        /// <summary>
        /// Clears the FarPoint.Win.Spread.SheetView.RangeGroupModelClass.RangeGroupModel.
        /// </summary>
        /// <param name="isRowGroup">If true, clears the row group; if false, clears the column group.</param>
        public void ClearRangeGroup(bool isRowGroup)
        {
            if (this.rangeGroupModel != null)
            {
                ArrayList views = this.SpreadViews;
                bool isEditing = false;
                foreach (SpreadView view in views)
                {
                    if (view.EditMode)
                    {
                        isEditing = true;
                        break;
                    }
                }
                if (!isEditing)
                {
                    // Only the groups of the chosen orientation are cleared; groups of the other
                    // orientation stay.
                    this.rangeGroupModel.ClearRangeGroup(isRowGroup);
                }
            }
        }

        /// <summary>
        /// Removes a group of rows or columns that were grouped with FarPoint.Win.Spread.SheetView.AddRangeGroup(System.Int32,System.Int32,System.Boolean) previously.
        /// </summary>
        /// <param name="startIndex">The index of the row or column in the FarPoint.Win.Spread.SheetView.RangeGroupModelClass.RangeGroupModel.</param>
        /// <param name="count">The number of rows or columns to be removed from the group.</param>
        /// <param name="isRowGroup">If true, removes the row group; if false, removes the column group.</param>
        public void RemoveRangeGroup(int startIndex, int count, bool isRowGroup)
        {
            if (this.rangeGroupModel != null)
            {
                ArrayList views = this.SpreadViews;
                bool isEditing = false;
                foreach (SpreadView view in views)
                {
                    if (view.EditMode)
                    {
                        isEditing = true;
                        break;
                    }
                }
                if (!isEditing)
                {
                    // Unlike AddRangeGroup, the range is passed to the model without clamping.
                    this.rangeGroupModel.RemoveGroup(startIndex, count, isRowGroup);
                }
            }
        }

        /// <summary>
        /// Expands or collapses the rows or columns of the specified row or column
        /// group.
        /// </summary>
        /// <param name="group">The specified row or column range group.</param>
        /// <param name="isRowGroup">If true, expands/collapses the row group; if false,
        /// expands/collapses the column group.</param>
        /// <param name="expand">if true, expand the range group; otherwsie, collapse the
        /// range group.</param>
        public void ExpandRangeGroup(RangeGroupInfo group, bool isRowGroup, bool expand)
        {
            // The group is identified only by its Level and End, so this acts on whatever group
            // the model finds at that level ending at that index.
            this.ExpandRangeGroup(group.Level, group.End, isRowGroup, expand);
        }

        /// <summary>
        /// Expands or collapses a group of rows or columns that were grouped with FarPoint.Win.Spread.SheetView.AddRangeGroup(System.Int32,System.Int32,System.Boolean) previously.
        /// </summary>
        /// <param name="level">The group level of the group which ends with the specified index in the FarPoint.Win.Spread.SheetView.RangeGroupModelClass.RangeGroupModel.</param>
        /// <param name="endIndex">The ending row or column index of the group.</param>
        /// <param name="isRowGroup">If true, expands/collapses the row group; if false, expands/collapses the column group.</param>
        /// <param name="expand">If true, expands the row or column group; otherwsie, collapses the row or column group.</param>
        public void ExpandRangeGroup(int level, int endIndex, bool isRowGroup, bool expand)
        {
            if (this.rangeGroupModel != null)
            {
                ArrayList views = this.SpreadViews;
                bool isEditing = false;
                foreach (SpreadView view in views)
                {
                    if (view.EditMode)
                    {
                        isEditing = true;
                        break;
                    }
                }
                if (!isEditing)
                {
                    // The model receives the level and end index unchanged; the view-side layout
                    // work happens when the model reports the change back to
                    // OnSheetRangeGroupModelChanged.
                    this.rangeGroupModel.ExpandGroup(level, endIndex, isRowGroup, expand);
                }
            }
        }

        /// <summary>
        /// Gets row or column RangeGroupInfor of the specified row or column index and group level.
        /// </summary>
        /// <param name="level">Group level of the specified row or column index.</param>
        /// <param name="isRowGroup">If true, gets row group information; if false, gets column group information.</param>
        /// <returns>Row or column group information of the RangeGroupModel.</returns>
        public RangeGroupInfo[] GetRangeGroupInfo(int level, bool isRowGroup)
        {
            // Returns null rather than throwing when the sheet has no range group model, so
            // callers must check the result.
            if (this.rangeGroupModel != null)
            {
                return this.rangeGroupModel.GetRangeGroupInfo(level, isRowGroup);
            }
            return null;
        }

        /// <summary>
        /// Gets the number of levels in row or column groups.
        /// </summary>
        /// <param name="isRowGroup">If true, return the levels of row groups; if false, return the
        /// levels of column groups.</param>
        /// <returns>Number of levels of row or column groups in the FarPoint.Win.Spread.SheetView.RangeGroupModelClass.RangeGroupModel.</returns>
        public int GetRangeGroupLevels(bool isRowGroup)
        {
            if (this.rangeGroupModel != null)
            {
                // Returns 0 when the sheet has no range group model.
                return this.rangeGroupModel.GetGroupLevels(isRowGroup);
            }
            return 0;
        }

        /// <summary>
        /// Returns the RangeGroupInfo at the specified group level that contains
        /// the specified row (column) index.
        /// </summary>
        /// <param name="level">The group level to search.</param>
        /// <param name="index">The row or column index that the group must contain.</param>
        /// <param name="isRowGroup">If true, return the range group info for a row; if false,
        /// return the range group info for a column.</param>
        /// <returns>The range group info associated with the specified row or column.</returns>
        internal RangeGroupInfo FindRangeGroupAt(int level, int index, bool isRowGroup)
        {
            // Linear scan that returns the first group at this level whose inclusive Start to End
            // covers index. It returns null when none matches or when the model returns no array.
            RangeGroupInfo[] infoArray = this.RangeGroupModel.GetRangeGroupInfo(level, isRowGroup);
            if (infoArray != null)
            {
                foreach (RangeGroupInfo info in infoArray)
                {
                    if ((info.Start <= index) && (info.End >= index))
                    {
                        return info;
                    }
                }
            }
            return null;
        }

        internal bool HasCollapsedGroup(int index, bool isRowGroup)
        {
            // A WorkSheetRangeGroupModel with no outline for this orientation has nothing to
            // search. Other model types always go on to the level walk.
            if ((this.rangeGroupModel is WorkSheetRangeGroupModel) && !((WorkSheetRangeGroupModel)this.rangeGroupModel).HasOutline(isRowGroup))
            {
                return false;
            }
            // Levels are checked from 1 upward until a level has no group containing index. For
            // example, index 5 inside an expanded level-1 group and a collapsed level-2 group
            // returns true at level 2. A level with no containing group stops the search even if
            // deeper levels exist.
            int level = 1;
            RangeGroupInfo item = this.FindRangeGroupByLevel(level, index, isRowGroup);
            while (item != null)
            {
                if (item.State == GroupState.Collapsed)
                {
                    return true;
                }
                level++;
                item = this.FindRangeGroupByLevel(level, index, isRowGroup);
            }
            return false;
        }

        internal RangeGroupInfo FindRangeGroupByLevel(int level, int index, bool isRowGroup)
        {
            // IRangeGroupModel3 supplies its direct group list and other models the general one.
            // Either way, BinarySearchRangeGroup needs the array ordered by Start with no
            // overlapping groups.
            RangeGroupInfo[] source = (this.RangeGroupModel is IRangeGroupModel3) ? ((IRangeGroupModel3)this.RangeGroupModel).GetRangeGroupDirectInfo(level, isRowGroup) : this.RangeGroupModel.GetRangeGroupInfo(level, isRowGroup);
            if (source != null)
            {
                return this.BinarySearchRangeGroup(source, index, 0, source.Length - 1);
            }
            return null;
        }

        private RangeGroupInfo BinarySearchRangeGroup(RangeGroupInfo[] groups, int index, int low, int high)
        {
            int middle;
            if (low > high)
            {
                return null;
            }
            // Example with groups 0-2, 5-7 and 10-12: index 6 hits the middle group at once. Index
            // 3 goes left to 0-2, whose End 2 < 3 moves low past high, so null is returned.
            RangeGroupInfo info = groups[middle = (low + high) / 2];
            if (info.Start > index)
            {
                return this.BinarySearchRangeGroup(groups, index, low, middle - 1);
            }
            if (info.End < index)
            {
                return this.BinarySearchRangeGroup(groups, index, middle + 1, high);
            }
            return info;
        }

        /// <summary>
        /// Returns the underlying worksheet as IWorksheet only when its sheet Type is Worksheet,
        /// and null for every other sheet type.
        /// </summary>
        public GrapeCity.Spreadsheet.IWorksheet AsWorksheet()
        {
            return (((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet)
                ? (GrapeCity.Spreadsheet.IWorksheet)worksheet : null;
        }

        /// <summary>
        /// Counts become inclusive end indexes for RenderToBitmap; for example, row 2 with rowCount
        /// 3 renders rows 2 to 4. width, height and includedAreas are passed through unchanged.
        /// </summary>
        public Bitmap SaveImage(int row, int column, int rowCount, int columnCount, int width = 0, int height = 0, GrapeCity.Spreadsheet.WorksheetSubType includedAreas = GrapeCity.Spreadsheet.WorksheetSubType.None)
        {
            return SpreadView.RenderToBitmap(this, row, column, row + rowCount - 1, column + columnCount - 1, width, height, true, includedAreas, false);
        }

        internal static GrapeCity.Spreadsheet.ManipulationOptions RowManipulationOption = (GrapeCity.Spreadsheet.ManipulationOptions)8;
        internal static GrapeCity.Spreadsheet.ManipulationOptions ColumnManipulationOption = (GrapeCity.Spreadsheet.ManipulationOptions)256;
        internal static GrapeCity.Spreadsheet.ManipulationOptions ViewManipulationOption = (GrapeCity.Spreadsheet.ManipulationOptions)1073741824;
        internal static GrapeCity.Spreadsheet.ManipulationOptions SpanManipulationOption = (GrapeCity.Spreadsheet.ManipulationOptions)33554432;
        internal static GrapeCity.Spreadsheet.ManipulationOptions ChartManipulationOption = (GrapeCity.Spreadsheet.ManipulationOptions)268435456;
        /// <summary>
        /// Shared message text for a failure while adding a new item to a data source.
        /// </summary>
        internal static string AddItemErrorMessage = "Exception adding new item to data source";
        /// <summary>
        /// Both default style names are read from resources once, when the type is first
        /// initialized.
        /// </summary>
        private static string defaultPivotTableStyleName = ResourceHolder.Resources.GetString("DefaultPivotTableStyleName");
        private static string defaultTableStyleName = ResourceHolder.Resources.GetString("DefaultTableStyleName");

        /// <summary>
        /// Static helpers that find how many rows or columns a span covers at a given index, by
        /// collecting spans from a list of span models into a RangeSet. They also mark the anchor
        /// indexes of spans in a dictionary.
        /// </summary>
        internal static class SpanCalculator
        {
            /// <summary>
            /// Sets indexes[column] to 0 for the anchor column of every span in each non-null
            /// model. A repeated column just overwrites the same key, and a null or empty input
            /// returns at once.
            /// </summary>
            internal static void ClearSpanColumns(List<global::FarPoint.Win.Spread.Model.ISheetSpanModel> spanModels, Dictionary<int, int> indexes)
            {
                if (spanModels == null || spanModels.Count == 0 || indexes == null)
                {
                    return;
                }
                foreach (global::FarPoint.Win.Spread.Model.ISheetSpanModel item in spanModels)
                {
                    if (item != null)
                    {
                        System.Collections.IEnumerator enumerator = item.GetEnumerator(-1, -1, -1, -1);
                        global::FarPoint.Win.Spread.Model.CellRange current = null;
                        if (enumerator != null)
                        {
                            while (enumerator.MoveNext())
                            {
                                current = (global::FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
                                indexes[current.Column] = 0;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Row counterpart: writes 0 at the anchor row of every span, with the same early
            /// return for null or empty input.
            /// </summary>
            internal static void ClearSpanRows(List<global::FarPoint.Win.Spread.Model.ISheetSpanModel> spanModels, Dictionary<int, int> indexes)
            {
                if (spanModels == null || spanModels.Count == 0 || indexes == null)
                {
                    return;
                }
                foreach (global::FarPoint.Win.Spread.Model.ISheetSpanModel item in spanModels)
                {
                    if (item != null)
                    {
                        System.Collections.IEnumerator enumerator = item.GetEnumerator(-1, -1, -1, -1);
                        global::FarPoint.Win.Spread.Model.CellRange current = null;
                        if (enumerator != null)
                        {
                            while (enumerator.MoveNext())
                            {
                                current = (global::FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
                                indexes[current.Row] = 0;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Adds to ranges only spans whose anchor column is at or after start, each with its
            /// column count. A span anchored before start is left out even when it covers start.
            /// </summary>
            internal static void CollectColumnSpans(int start, global::FarPoint.Win.Spread.Model.ISheetSpanModel spanModel, global::RangeSet ranges)
            {
                if (spanModel == null || ranges == null)
                {
                    return;
                }

                {
                    System.Collections.IEnumerator enumerator = spanModel.GetEnumerator(-1, -1, -1, -1);
                    global::FarPoint.Win.Spread.Model.CellRange current = null;
                    if (enumerator != null)
                    {
                        while (enumerator.MoveNext())
                        {
                            current = (global::FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
                            if (current.Column >= start)
                            {
                                ranges.SetSpan(current.Column, current.ColumnCount, true);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Row counterpart: adds spans anchored at or after start, each with its row count.
            /// </summary>
            internal static void CollectRowSpans(int start, global::FarPoint.Win.Spread.Model.ISheetSpanModel spanModel, global::RangeSet ranges)
            {
                if (spanModel == null || ranges == null)
                {
                    return;
                }

                {
                    System.Collections.IEnumerator enumerator = spanModel.GetEnumerator(-1, -1, -1, -1);
                    global::FarPoint.Win.Spread.Model.CellRange current = null;
                    if (enumerator != null)
                    {
                        while (enumerator.MoveNext())
                        {
                            current = (global::FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
                            if (current.Row >= start)
                            {
                                ranges.SetSpan(current.Row, current.RowCount, true);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Returns 1 when there are no models or the set yields no range for column, and
            /// otherwise the Length of the range it yields. For example, one span anchored at
            /// column 3 with 4 columns gives 4 for column 3. For column 5 that span is not
            /// collected, so 1 comes back unless another span applies.
            /// </summary>
            internal static int GetColumnSpanLength(int column, List<global::FarPoint.Win.Spread.Model.ISheetSpanModel> spanModels)
            {
                if (spanModels == null || spanModels.Count == 0)
                {
                    return 1;
                }
                global::RangeSet ranges = new global::RangeSet();
                foreach (global::FarPoint.Win.Spread.Model.ISheetSpanModel single in spanModels)
                {
                    SheetView.SpanCalculator.CollectColumnSpans(column, single, ranges);
                }
                LinearRange empty = LinearRange.Empty;
                if (!ranges.TryGetRange(column, out empty))
                {
                    return 1;
                }
                return empty.Length;
            }

            /// <summary>
            /// Row counterpart of the span-length lookup, returning 1 in the same cases.
            /// </summary>
            internal static int GetRowSpanLength(int row, List<global::FarPoint.Win.Spread.Model.ISheetSpanModel> spanModels)
            {
                if (spanModels == null || spanModels.Count == 0)
                {
                    return 1;
                }
                global::RangeSet ranges = new global::RangeSet();
                foreach (global::FarPoint.Win.Spread.Model.ISheetSpanModel single in spanModels)
                {
                    SheetView.SpanCalculator.CollectRowSpans(row, single, ranges);
                }
                LinearRange empty = LinearRange.Empty;
                if (!ranges.TryGetRange(row, out empty))
                {
                    return 1;
                }
                return empty.Length;
            }

            /// <summary>
            /// Returns null for a null sheet or when any column view index is set.
            /// GetColumnSpanLength answers 1 for a null or empty list.
            /// </summary>
            internal static List<global::FarPoint.Win.Spread.Model.ISheetSpanModel> GetColumnSpanModels(SheetView sheet)
            {
                if (sheet == null)
                {
                    return null;
                }
                bool hasColumnViewIndex = sheet.Models.IsAnyColumnViewIndexSet();
                if (hasColumnViewIndex)
                {
                    return null;
                }
                // The header and footer span models are included only when the print info reports
                // them as shown, and the main SpanModel only when no row view index is set. The
                // list can therefore come back empty.
                bool hasRowViewIndex = sheet.Models.IsAnyRowViewIndexSet();
                bool showColumnHeader = sheet.printInfo.GetShowColumnHeader(sheet.ColumnHeaderVisible);
                bool showColumnFooter = sheet.printInfo.GetShowColumnFooter(sheet.ColumnFooterVisible);
                List<global::FarPoint.Win.Spread.Model.ISheetSpanModel> list = new List<global::FarPoint.Win.Spread.Model.ISheetSpanModel>();
                if (showColumnHeader)
                {
                    list.Add(sheet.ColumnHeaderSpanModel);
                }
                if (showColumnFooter)
                {
                    list.Add(sheet.ColumnFooterSpanModel);
                }
                if (!hasRowViewIndex)
                {
                    list.Add(sheet.SpanModel);
                }
                return list;
            }

            /// <summary>
            /// Row counterpart: returns null when any row view index is set. Otherwise the list
            /// holds the row header span model when it is shown, and the main model unless a column
            /// view index is set.
            /// </summary>
            internal static List<global::FarPoint.Win.Spread.Model.ISheetSpanModel> GetRowSpanModels(SheetView sheet)
            {
                if (sheet == null)
                {
                    return null;
                }
                bool hasRowViewIndex = sheet.Models.IsAnyRowViewIndexSet();
                if (hasRowViewIndex)
                {
                    return null;
                }
                bool hasColumnViewIndex = sheet.Models.IsAnyColumnViewIndexSet();
                bool showRowHeader = sheet.printInfo.GetShowRowHeader(sheet.RowHeaderVisible);
                List<global::FarPoint.Win.Spread.Model.ISheetSpanModel> list = new List<global::FarPoint.Win.Spread.Model.ISheetSpanModel>();
                if (showRowHeader)
                {
                    list.Add(sheet.RowHeaderSpanModel);
                }
                if (!hasColumnViewIndex)
                {
                    list.Add(sheet.SpanModel);
                }
                return list;
            }
        }

        /// <summary>
        /// Plain holder of a property name, display title, value and enabled flag; the
        /// three-argument constructor leaves IsEnabled false.
        /// </summary>
        private class PropertyEntry
        {
            public string Name;
            public string Title;
            public object Value;
            public bool IsEnabled;

            public PropertyEntry(string name, string title, object value)
            {
                this.Name = name;
                this.Title = title;
                this.Value = value;
            }

            public PropertyEntry(string name, string title, object value, bool isEnabled)
            {
                this.Name = name;
                this.Title = title;
                this.Value = value;
                this.IsEnabled = isEnabled;
            }
        }

        [FpDescription("DocumentModels"), TypeConverter(typeof(SerializeSupportConverter)), Serializable]
        public sealed partial class DocumentModels : ISerializable, ISerializeSupport
        {
            /// <summary>
            /// Sheet that FilterBar assignments are forwarded to. When it is null, a new filter bar
            /// is only stored in this object.
            /// </summary>
            private SheetView owner;
            internal FarPoint.Win.Spread.Model.ISheetDataModel MainDataModel;
            internal FarPoint.Win.Spread.Model.ISheetDataModel RowHeaderDataModel2;
            internal FarPoint.Win.Spread.Model.ISheetDataModel ColumnHeaderDataModel2;
            internal FarPoint.Win.Spread.Model.ISheetDataModel ColumnFooterDataModel2;
            internal FarPoint.Win.Spread.Model.ISheetStyleModel RowHeaderStyleModel2;
            internal FarPoint.Win.Spread.Model.ISheetStyleModel ColumnHeaderStyleModel2;
            internal FarPoint.Win.Spread.Model.ISheetStyleModel ColumnFooterStyleModel2;
            internal FarPoint.Win.Spread.Model.ISheetAxisModel RowAxisModel2;
            internal FarPoint.Win.Spread.Model.ISheetAxisModel ColumnAxisModel2;
            internal FarPoint.Win.Spread.Model.ISheetAxisModel RowHeaderColumnAxisModel2;
            internal FarPoint.Win.Spread.Model.ISheetAxisModel ColumnHeaderRowAxisModel2;
            internal FarPoint.Win.Spread.Model.ISheetAxisModel ColumnFooterRowAxisModel2;
            internal FarPoint.Win.Spread.Model.ISheetStyleModel StyleModel2;
            internal FarPoint.Win.Spread.Model.ISheetSelectionModel SelectionModel2;
            internal FarPoint.Win.Spread.Model.ISheetSpanModel SpanModel2;
            internal FarPoint.Win.Spread.Model.ISheetSpanModel RowHeaderSpanModel2;
            internal FarPoint.Win.Spread.Model.ISheetSpanModel ColumnHeaderSpanModel2;
            internal FarPoint.Win.Spread.Model.ISheetSpanModel ColumnFooterSpanModel2;
            internal StyleInfo ColumnFooterSheetCornerStyle2;
            internal StyleInfo SheetCornerStyleInfo;
            internal StyleInfo FilterBarHeaderStyle2;
            internal global::FarPoint.Win.Spread.FilterBar ColumnFilterBar;
            internal SpreadViewportInfo ViewportInfo2;
            internal FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer shapesContainer;
            internal FarPoint.Win.Spread.DrawingSpace.SpreadNotesContainer NotesContainer2;
            internal ISparklineContainer SparklineContainer2;
            internal IRangeGroupModel RangeGroups;
            internal FarPoint.Win.Spread.Model.ISheetDataModel SheetCornerDataModel2;
            internal FarPoint.Win.Spread.Model.ISheetSpanModel SheetCornerSpanModel2;
            internal FarPoint.Win.Spread.Model.ISheetStyleModel SheetCornerStyleModel2;
            private const int SerializedVersion2 = 2;
            private const int SerializedVersion3 = 3;
            private const int SerializedVersion4 = 4;
            private const int ModelCacheSize = 6;
            internal IConditionalFormattingModel ConditionalFormattingModel;

            internal global::FarPoint.Win.Spread.FilterBar FilterBar
            {
                get
                {
                    return this.ColumnFilterBar;
                }
                set
                {
                    // Null is rejected before anything changes. The owner sheet is updated first,
                    // so if its setter throws, ColumnFilterBar keeps its old value.
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    if (owner != null)
                    {
                        owner.FilterBar = value;
                    }
                    this.ColumnFilterBar = value;
                }
            }
        }
    }
}
