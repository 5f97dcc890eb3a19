/*
 * Keeps a sheet's index maps and companion models in step when data columns, data rows, header
 * rows or header columns are removed, and raises internal row and column change events.
 * OnRemoveColumns and OnRemoveRows follow the same order. First they remap the view-to-model index
 * maps. Then they pass the removal on to the axis, header, footer, span, selection and style
 * models and to the worksheet. Last they clamp the selection, the active cell and other stored
 * indexes that may now point past the end. Both methods set isUpdatingAxes while they work and
 * restore its earlier value in finally, so nested calls leave it as they found it. OnCellChanged
 * converts model coordinates to view coordinates before notifying views and committing a pending
 * new row.
 */
using System;
using System.Collections;

using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SheetView
	{
        /// <summary>
        /// Removes count data columns starting at view position column. Layout on every SpreadView
        /// is suspended for the whole operation and released in finally, followed by ResetLayout,
        /// so views never lay out against half-updated models.
        /// </summary>
        protected virtual void OnRemoveColumns(int column, int count)
        {
            // Saves the caller's flag so the finally block restores it, not a hard-coded false; a
            // nested call would otherwise clear the outer caller's state.
            bool tmp_isSuspendLayout = isUpdatingAxes;
            isUpdatingAxes = true;
            IGroupSupport groupModel = this.dataModel as IGroupSupport;
            for (int i = 0; i < spreadViews.Count; i++)
            {
                SpreadView view = (SpreadView)spreadViews[i];
                view.LayoutSuspended = true;
            }
            try
            {
                // Outline range groups shift their indexes here unless the range group model is
                // worksheet-backed; the false argument selects the column axis, while OnRemoveRows
                // passes true.
                if (!(rangeGroupModel is WorkSheetRangeGroupModel))
                {
                    rangeGroupModel.RemoveIndexes(column, count, false);
                }
                if (groupModel == null)
                {
                    // Sparklines are shifted only when the data model does not support grouping.
                    if (this.sparklineContainer is IRangeSupport)
                    {
                        ((IRangeSupport)this.sparklineContainer).RemoveColumns(column, count);
                    }
                }
                int i = -1;
                int index = -1;
                // A PopulatedEnd above zero means the column map holds explicit entries, for
                // example after sorting or moving. Gaps are filled with identity values first,
                // because the loops below cast each entry to int.
                if (ColumnViewIndexes.PopulatedEnd > 0)
                {
                    ColumnViewIndexes.GetNext(ref index);
                    if (index >= 0)
                    {
                        i = index;
                        for (; i < ColumnViewIndexes.PopulatedEnd; i++)
                        {
                            if (ColumnViewIndexes[i] == null)
                            {
                                ColumnViewIndexes[i] = i;
                            }
                        }
                    }
                    index = -1;
                    ColumnIndexes.GetNext(ref index);
                    if (index >= 0)
                    {
                        i = index;
                        for (; i < ColumnIndexes.PopulatedEnd; i++)
                        {
                            if (ColumnIndexes[i] == null)
                            {
                                ColumnIndexes[i] = i;
                            }
                        }
                    }

                    // Collects the model index behind each removed view column. Example: with
                    // ColumnViewIndexes = [2,0,1,3], removing column 1 with count 2 gives indexes
                    // [0,1].
                    int[] indexes = new int[count];

                    for (i = column; i < (column + count); i++)
                    {
                        object oldIndex = ColumnViewIndexes[i];
                        indexes[i - column] = (oldIndex != null) ? (int)oldIndex : i;
                    }
                    // The view entries are removed before the model indexes are processed, so the
                    // renumbering loop below only touches surviving columns.
                    ColumnViewIndexes.RemoveRange(column, count);

                    // Sorting lets the loop below remove from the highest model index down, so
                    // each removal leaves the lower pending indexes valid.
                    Array.Sort(indexes, 0, count);
                    int columnCount = ColumnCount;
                    // The per-column AllowAutoSort2 and ShowIndicator2 arrays are trimmed only
                    // when their length differs from the current ColumnCount.
                    bool hasColumnSizes = (AllowAutoSort2.Length != columnCount);
                    bool hasColumnStyles = (ShowIndicator2.Length != columnCount);

                    // For each removed model index, from highest to lowest, the method drops that
                    // slot and lowers every surviving view entry that pointed above it. Continuing
                    // the example, [2,3] becomes [1,2] after removing 1, then [0,1] after removing
                    // 0, which keeps the map dense.
                    for (i = indexes.Length - 1; i >= 0; i--)
                    {
                        if (hasColumnSizes)
                            AllowAutoSort2.RemoveRange(indexes[i], 1);
                        if (hasColumnStyles)
                            ShowIndicator2.RemoveRange(indexes[i], 1);
                        ColumnIndexes.RemoveRange(indexes[i], 1);
                        int oldIndex = 0;
                        index = -1;
                        ColumnViewIndexes.GetNext(ref index);
                        if (index >= 0)
                        {
                            for (int j = index; j < ColumnViewIndexes.PopulatedEnd; j++)
                            {
                                oldIndex = (int)ColumnViewIndexes[j];
                                if (oldIndex > indexes[i])
                                {
                                    ColumnViewIndexes[j] = oldIndex - 1;
                                }
                            }
                        }
                    }

                    // Entries in ColumnIndexes whose value exceeds column are lowered by count.
                    // Example: column 2 with count 3 turns a stored 7 into 4.
                    index = -1;
                    ColumnIndexes.GetNext(ref index);
                    if (index >= 0)
                    {
                        i = index;
                        for (; i < ColumnIndexes.PopulatedEnd; i++)
                        {
                            int oldModelIndex = (int)ColumnIndexes[i];
                            if (oldModelIndex > column)
                            {
                                ColumnIndexes[i] = oldModelIndex - count;
                            }
                        }
                    }
                }
                else
                {
                    // Without explicit map entries, view and model positions match, so every
                    // per-column list is cut at the same range.
                    int columnCount = ColumnCount;
                    if (AllowAutoSort2 != null && AllowAutoSort2.Length != columnCount)
                        AllowAutoSort2.RemoveRange(column, count);
                    if (ShowIndicator2 != null && ShowIndicator2.Length != columnCount)
                        ShowIndicator2.RemoveRange(column, count);
                    ColumnViewIndexes.RemoveRange(column, count);
                    ColumnIndexes.RemoveRange(column, count);
                }
                if (groupFooters != null)
                    groupFooters.DeleteColumns(count);
                // Axis sizes are removed here unless the axis model is worksheet-backed.
                if (!(columnAxisModel is WorksheetAxisModel) && columnAxisModel is IMovable)
                {
                    ((IMovable)columnAxisModel).Remove(column, count);
                }
                // When the data model is not worksheet-backed and the worksheet's column count no
                // longer matches, the worksheet is synced. If the difference equals count, the
                // same columns are removed from it; otherwise only its count is reset. Example:
                // worksheet 10, sheet 8, count 2 removes; with count 3 it sets ColumnCount to 8.
                if ((this.dataModel is WorksheetDataModel) == false && worksheet.ColumnCount != ColumnCount)
                {
                    if (worksheet.ColumnCount - ColumnCount == count)
                    {
                        this.OnColumnsDeleted(column, count);
                        worksheet.RemoveColumns(column, count, false);
                    }
                    else
                    {
                        worksheet.ColumnCount = ColumnCount;
                    }
                }
                // Header data is left alone while a section is being deserialized.
                if (!isDeserializingSection
                    && this.columnHeaderDataModel is IRangeSupport)
                {
                    ((IRangeSupport)this.columnHeaderDataModel).RemoveColumns(column, count);
                }
                if (this.columnHeaderStyleModel is IRangeSupport)
                {
                    ((IRangeSupport)this.columnHeaderStyleModel).RemoveColumns(column, count);
                }
                if (this.filterBar != null)
                    this.filterBar.DeleteColumns(column, count);
                // While isRemovingColumns is set, spans that overlap the removed columns but do
                // not start at column are taken out first. After RemoveColumns they are put back
                // with their original Row, Column and size. Spans starting exactly at column are
                // left to RemoveColumns.
                if (this.columnHeaderSpanModel is IRangeSupport)
                {
                    if (this.isRemovingColumns)
                    {
                        ArrayList saveCells = new ArrayList();
                        IEnumerator iter = this.columnHeaderSpanModel.GetEnumerator(-1, column, -1, count);
                        while (iter.MoveNext())
                        {
                            CellRange range = (CellRange)iter.Current;
                            if (range.Column != column)
                            {
                                saveCells.Add(range);
                                this.columnHeaderSpanModel.Remove(range.Row, range.Column);
                            }                                
                        }
                        ((IRangeSupport)this.columnHeaderSpanModel).RemoveColumns(column, count);
                        // Each saved span is re-added with the coordinates it had before the
                        // removal.
                        foreach (CellRange range in saveCells)
                        {
                            this.columnHeaderSpanModel.Add(range.Row, range.Column, range.RowCount, range.ColumnCount);
                        }
                    }
                    else
                        ((IRangeSupport)(this.columnHeaderSpanModel)).RemoveColumns(column, count);
                }
                if (!isDeserializingSection
                    && this.ColumnFooterDataModel2 is IRangeSupport)
                {
                    ((IRangeSupport)this.ColumnFooterDataModel2).RemoveColumns(column, count);
                }
                if (this.columnFooterStyleModel is IRangeSupport)
                {
                    ((IRangeSupport)this.columnFooterStyleModel).RemoveColumns(column, count);
                }
                // Footer spans use the same save, remove and re-add sequence as header spans.
                if (this.columnFooterSpanModel is IRangeSupport)
                {
                    if (this.isRemovingColumns)
                    {
                        ArrayList saveCells = new ArrayList();
                        IEnumerator iter = this.columnFooterSpanModel.GetEnumerator(-1, column, -1, count);
                        while (iter.MoveNext())
                        {
                            CellRange range = (CellRange)iter.Current;
                            if (range.Column != column)
                            {
                                saveCells.Add(range);
                                this.columnFooterSpanModel.Remove(range.Row, range.Column);
                            }
                        }
                        ((IRangeSupport)this.columnFooterSpanModel).RemoveColumns(column, count);
                        foreach (CellRange range in saveCells)
                        {
                            this.columnFooterSpanModel.Add(range.Row, range.Column, range.RowCount, range.ColumnCount);
                        }
                    }
                    else
                        ((IRangeSupport)(this.columnFooterSpanModel)).RemoveColumns(column, count);
                }
                if (selectionModel is IRangeSupport)
                {
                    ((IRangeSupport)selectionModel).RemoveColumns(column, count);
                }
                // Data-area spans use the same save, remove and re-add sequence as header spans.
                if (this.spanModel is IRangeSupport)
                {
                    if (this.isRemovingColumns)
                    {
                        ArrayList saveCells = new ArrayList();
                        IEnumerator iter = this.spanModel.GetEnumerator(-1, column, -1, count);
                        while (iter.MoveNext())
                        {
                            CellRange range = (CellRange)iter.Current;
                            if (range.Column != column)
                            {
                                saveCells.Add(range);
                                this.spanModel.Remove(range.Row, range.Column);
                            }
                        }
                        ((IRangeSupport)this.spanModel).RemoveColumns(column, count);
                        foreach (CellRange range in saveCells)
                        {
                            this.spanModel.Add(range.Row, range.Column, range.RowCount, range.ColumnCount);
                        }
                    }
                    else
                        ((IRangeSupport)(this.spanModel)).RemoveColumns(column, count);
                }
                if (this.styleModel is IRangeSupport)
                {
                    ((IRangeSupport)this.styleModel).RemoveColumns(column, count);
                }

                // When styles live in a worksheet but the data does not, the style model's own
                // worksheet also drops the columns, called with true rather than the false used
                // above.
                if ((this.styleModel is WorksheetStyleModel) && !(this.dataModel is WorksheetDataModel))
                {
                    WorksheetStyleModel wss = this.styleModel as WorksheetStyleModel;
                    wss.worksheet.RemoveColumns(column, count, true);                    
                }

                // Ranges that now reach past the last column are gathered first and removed
                // afterwards, so the selection model is not changed while it is being enumerated.
                // Example: with ColumnCount 5, a range at Column 3 with ColumnCount 3 ends at 6
                // and is dropped.
                ArrayList removeSels = new ArrayList();
                foreach (FarPoint.Win.Spread.Model.CellRange range in this.selectionModel)
                {
                    if (range.Column + range.ColumnCount > this.ColumnCount)
                    {
                        removeSels.Add(range);
                    }
                }
                foreach (FarPoint.Win.Spread.Model.CellRange range in removeSels)
                {
                    this.selectionModel.RemoveSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
                }
                // Clamps the active column to the last remaining column; with no columns left this
                // becomes -1.
                if (this.activeColumn >= this.ColumnCount)
                {
                    this.ActiveColumnIndex = this.ColumnCount - 1;
                }                

                // Keeps the auto-sort marker on the same column, or clears it if that column was
                // removed. Example: with column 2 and count 3, a marker at 6 becomes 3, a marker
                // at 3 becomes -1, and a marker at 1 stays.
                if (this.autoSortedColumn >= (column + count))
                {
                    this.autoSortedColumn -= count;
                }
                else
                {
                    if (autoSortedColumn >= column)
                    {
                        autoSortedColumn = -1;
                    }
                }
            }
            finally
            {
                isUpdatingAxes = tmp_isSuspendLayout;
                // Every view is unsuspended and its layout reset, even when an exception left the
                // models partly updated.
                for (int i = 0; i < spreadViews.Count; i++)
                {
                    SpreadView view = (SpreadView)spreadViews[i];
                    view.LayoutSuspended = false;
                    view.ResetLayout();
                }
            }
        }

        internal event SheetViewEventHandler ColumnRemoved;
        /// <summary>
        /// Each Raise method returns without raising while a move is in progress. The event args
        /// carry -1 for the axis that is not affected.
        /// </summary>
        private void RaiseColumnRemoved(int column, int count)
        {
            if (isMoveInProgress) { return; }

            if (this.ColumnRemoved != null)
            {
                this.ColumnRemoved(this, new SheetViewEventArgs(-1, column, -1, count));
            }
        }
        internal event SheetViewEventHandler ColumnAdded;
        private void RaiseColumnAdded(int column, int count)
        {
            if (isMoveInProgress) { return; }

            if (this.ColumnAdded != null)
            {
                this.ColumnAdded(this, new SheetViewEventArgs(-1, column, -1, count));
            }
        }
        internal event SheetViewEventHandler RowRemoved;
        private void RaiseRowRemoved(int row, int count)
        {
            if (isMoveInProgress) { return; }

            if (this.RowRemoved != null)
            {
                this.RowRemoved(this, new SheetViewEventArgs(row, -1, count, -1));
            }
        }
        internal event SheetViewEventHandler RowAdded;

        private void RaiseRowAdded(int row, int count)
        {
            if (isMoveInProgress) { return; }

            if (this.RowAdded != null)
            {
                this.RowAdded(this, new SheetViewEventArgs(row, -1, count, -1));
            }
        }


        /// <summary>
        /// Removes row-header columns from the header axis, style and span models. The corner data
        /// follows only when the sheet is not deserializing and data is not suspended.
        /// </summary>
        protected virtual void OnRemoveRowHeaderColumns(int column, int count)
        {
            if (!(rowHeaderAxisModel is WorksheetAxisModel) && rowHeaderAxisModel is IMovable)
            {
                ((IMovable)rowHeaderAxisModel).Remove(column, count);
            }
            if (this.rowHeaderStyleModel is IRangeSupport)
            {
                ((IRangeSupport)this.rowHeaderStyleModel).RemoveColumns(column, count);
            }
            if (this.rowHeaderSpanModel is IRangeSupport)
            {
                ((IRangeSupport)this.rowHeaderSpanModel).RemoveColumns(column, count);
            }
            if (!this.deserializing)
            {
                // isRemovingHeaderColumns is true only for the duration of the corner-model
                // removal.
                this.isRemovingHeaderColumns = true;
                if (!this.isDataSuspended)
                    ((IRangeSupport)this.SheetCornerDataModel2).RemoveColumns(column, count);                
                this.isRemovingHeaderColumns = false;
            }
        }

        /// <summary>
        /// Removes count data rows starting at view position row. It follows the column path,
        /// without layout suspension, and also updates row state, the current page index, child
        /// views, filter-info tracking and the unbound new-row index.
        /// </summary>
        protected virtual void OnRemoveRows(int row, int count)
        {
            bool tmp_isSuspendLayout = isUpdatingAxes;
            isUpdatingAxes = true;
            // True only during a move while the row filter is manual. In that case the style model
            // is told to ignore filter-info changes around its row removal and to resume them
            // afterwards.
            bool tempFilterChanging = isMoveInProgress && (rowFilter is IManualRowFilterSupport) && (((IManualRowFilterSupport)rowFilter).IsManual);
            try
            {
                int i = -1;
                int index = -1;

                if (RowViewIndexes.PopulatedEnd > 0) {
                    RowViewIndexes.GetNext(ref index);
                    if (index >= 0)
                    {
                        i = index;
                        for (; i < RowViewIndexes.PopulatedEnd; i++)
                        {
                            if (RowViewIndexes[i] == null)
                            {
                                RowViewIndexes[i] = i;
                            }
                        }
                    }
                    index = -1;
                    RowIndexes.GetNext(ref index);
                    if (index >= 0)
                    {
                        i = index;
                        for (; i < RowIndexes.PopulatedEnd; i++)
                        {
                            if (RowIndexes[i] == null)
                            {
                                RowIndexes[i] = i;
                            }
                        }
                    }

                    // Collects the model rows behind the removed view rows and renumbers the
                    // remaining map entries in the same way as the column path.
                    int[] indexes = new int[count];

                    for (i = row; i < (row + count); i++)
                    {
                        object oldIndex = RowViewIndexes[i];
                        indexes[i - row] = (oldIndex != null) ? (int)oldIndex : i;
                    }
                    RowViewIndexes.RemoveRange(row, count);

                    Array.Sort(indexes, 0, count);
                    for (i = indexes.Length - 1; i >= 0; i--)
                    {
                        RowIndexes.RemoveRange(indexes[i], 1);
                        int oldIndex = 0;
                        index = -1;
                        RowViewIndexes.GetNext(ref index);
                        if (index >= 0)
                        {
                            for (int j = index; j < RowViewIndexes.PopulatedEnd; j++)
                            {
                                oldIndex = (int)RowViewIndexes[j];
                                if (oldIndex > indexes[i])
                                {
                                    RowViewIndexes[j] = oldIndex - 1;
                                }
                            }
                        }
                    }

                    // Entries in RowIndexes whose value exceeds row are lowered by count.
                    index = -1;
                    RowIndexes.GetNext(ref index);
                    if (index >= 0)
                    {
                        i = index;
                        for (; i < RowIndexes.PopulatedEnd; i++)
                        {
                            int oldModelIndex = (int)RowIndexes[i];
                            if (oldModelIndex > row)
                            {
                                RowIndexes[i] = oldModelIndex - count;
                            }
                        }
                    }
                }
                else
                {
                    RowViewIndexes.RemoveRange(row, count);
                    RowIndexes.RemoveRange(row, count);
                }
                // Row state is removed by view position, after the index maps are updated.
                RowState.RemoveRange(row, count);
                // If the row behind CurrentPageIndex falls inside [row, row+count), the page index
                // is cleared to -1.
                if (CurrentPageIndex != -1)
                {
                    int rowIndex = GetModelRowFromViewRow(CurrentPageIndex);
                    if (rowIndex != -1)
                    {
                        if ((rowIndex >= row) && (rowIndex < (row + count)))
                        {
                            CurrentPageIndex = -1;
                        }
                    }
                }

                if (!(this.rowAxisModel is WorksheetAxisModel) && this.rowAxisModel is IMovable)
                {
                    ((IMovable)this.rowAxisModel).Remove(row, count);
                }
                GroupDataModel gs;
                
                // The worksheet is synced only when the data model is neither a WorksheetDataModel
                // nor a GroupDataModel wrapping one, and the row counts differ. Rows are removed
                // when the difference equals count; otherwise RowCount is simply reset.
                if (!(this.dataModel is WorksheetDataModel) 
                    && !(this.dataModel is GroupDataModel && (gs = this.dataModel as GroupDataModel).TargetModel is WorksheetDataModel)
                    && ( this.worksheet.RowCount != this.RowCount))
                {
                    if (worksheet.RowCount - RowCount == count)
                    {
                        this.OnRowsInserted(row, count);
                        worksheet.RemoveRows(row, count, false);                        
                    }
                    else
                        worksheet.RowCount = this.RowCount;
                }

                if (!isDeserializingSection
                    && this.rowHeaderDataModel is IRangeSupport)
                {
                    ((IRangeSupport)this.rowHeaderDataModel).RemoveRows(row, count);
                }
                if (this.rowHeaderStyleModel is IRangeSupport)
                {
                    ((IRangeSupport)this.rowHeaderStyleModel).RemoveRows(row, count);
                }
                // While isRemovingColumns is set, spans in the removed rows that do not start at
                // row are saved, removed and re-added around RemoveRows.
                if (this.rowHeaderSpanModel is IRangeSupport)
                {
                    if (this.isRemovingColumns)
                    {
                        ArrayList saveCells = new ArrayList();
                        IEnumerator iter = this.rowHeaderSpanModel.GetEnumerator(row, -1, count, -1);
                        while (iter.MoveNext())
                        {
                            CellRange range = (CellRange)iter.Current;
                            if (range.Row != row)
                            {
                                saveCells.Add(range);
                                this.rowHeaderSpanModel.Remove(range.Row, range.Column);
                            }
                        }
                        ((IRangeSupport)this.rowHeaderSpanModel).RemoveRows(row, count);
                        foreach (CellRange range in saveCells)
                        {
                            this.rowHeaderSpanModel.Add(range.Row, range.Column, range.RowCount, range.ColumnCount);
                        }
                    }
                    else
                        ((FarPoint.Win.Spread.Model.IRangeSupport)(this.rowHeaderSpanModel)).RemoveRows(row, count);
                }
                if (this.selectionModel is IRangeSupport)
                {
                    ((IRangeSupport)this.selectionModel).RemoveRows(row, count);
                }
                if (this.spanModel is IRangeSupport)
                {
                    if (this.isRemovingColumns)
                    {
                        ArrayList saveCells = new ArrayList();
                        IEnumerator iter = this.spanModel.GetEnumerator(row, -1, count, -1);
                        while (iter.MoveNext())
                        {
                            CellRange range = (CellRange)iter.Current;
                            if (range.Row != row)
                            {
                                saveCells.Add(range);
                                this.spanModel.Remove(range.Row, range.Column);
                            }
                        }
                        ((IRangeSupport)this.spanModel).RemoveRows(row, count);
                        foreach (CellRange range in saveCells)
                        {
                            this.spanModel.Add(range.Row, range.Column, range.RowCount, range.ColumnCount);
                        }
                    }
                    else
                        ((IRangeSupport)(this.spanModel)).RemoveRows(row, count);
                }

                IGroupSupport groupModel = this.dataModel as IGroupSupport;
                // Filter-info change handling is paused only around the style model's row removal.
                if (tempFilterChanging && (this.styleModel is IFilteredRowSupport3))
                {
                    ((IFilteredRowSupport3)this.styleModel).IgnoreFilterInfoChanging();
                }
                if (this.styleModel is IRangeSupport)
                {
                    ((IRangeSupport)this.styleModel).RemoveRows(row, count); 
                }
                if (this.styleModel is WorksheetStyleModel && !(this.dataModel is WorksheetDataModel))
                {
                    WorksheetStyleModel wss = this.styleModel as WorksheetStyleModel;
                    wss.worksheet.RemoveRows(row, count, true);
                }

                if (tempFilterChanging && (this.styleModel is IFilteredRowSupport3))
                {
                    ((IFilteredRowSupport3)this.styleModel).ResumeFilterInfoChanging();
                }

                // For each removed row and each child relation, any open child view has its data
                // view refreshed, its worksheet's DataManager disposed, and is dropped from
                // childViews. This is skipped in design mode.
                if(this.ChildRelationCount > 0 && this.childViews.Count>0)
                {
                    if(this.Site == null || !this.Site.DesignMode)
                    {
                        for(int k=0; k<count; k++)
                        {
                            for(int j=0; j<this.ChildRelationCount; j++)
                            {
                                SheetView child = this.FindChildView(row+k, j);
                                if(child != null)
                                {
                                    if(child.DataModel is IDataSourceSupport)
                                    {
                                        ((IDataSourceSupport)child.DataModel).GetDataView(true);
                                    }
                                    child.Worksheet.DataManager.Dispose();
                                    this.childViews.Remove(child);
                                }
                            }
                        }
                    }
                }

                // Selection ranges ending past the new RowCount are trimmed only when
                // SkipGridLineUpdate is false. They are collected first, then removed.
                if (!this.SkipGridLineUpdate) 
                {
                    ArrayList removeSels = new ArrayList();
                    foreach (FarPoint.Win.Spread.Model.CellRange range in this.selectionModel)
                    {
                        if (range.Row + range.RowCount > this.RowCount)
                        {
                            removeSels.Add(range);
                        }
                    }
                    foreach (FarPoint.Win.Spread.Model.CellRange range in removeSels)
                    {
                        this.selectionModel.RemoveSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
                    }
                }

                // Clamps the active row; with no rows left this becomes -1.
                if (this.activeRow >= this.RowCount)
                {
                    this.ActiveRowIndex = this.RowCount - 1;
                }
                if (!(this.rangeGroupModel is WorkSheetRangeGroupModel))
                {
                    this.rangeGroupModel.RemoveIndexes(row, count, true);
                }
                
                // When the data is not grouped, the group footers' row count follows the data
                // model's row count.
                if (groupModel == null && this.groupFooters != null)
                {
                    this.groupFooters.RowCount = this.dataModel.RowCount;
                }

                // Adjusts the unbound new-row index when removed rows lie at or above it. Example:
                // with index 10, removing row 3 with count 2 gives 8. Removing row 8 with count 5
                // reaches past it, so it becomes 10 - (10 - 8) = 8, which is row itself.
                if (row <= UnBoundNewRowIndex && CanAddNew && DataAllowAddNewInternal)
                {
                    if ((UnBoundNewRowIndex != -1) && ((row + count) <= UnBoundNewRowIndex))
                    {
                        UnBoundNewRowIndex -= count;
                    }
                    else if ((UnBoundNewRowIndex != -1) && ((row + count) > UnBoundNewRowIndex) && (row <= UnBoundNewRowIndex))
                    {
                        UnBoundNewRowIndex -= UnBoundNewRowIndex - row;
                    }
                }
            }
            finally
            {
                // Resumes filter-info changing even if a step above threw after
                // IgnoreFilterInfoChanging.
                if (tempFilterChanging && (this.styleModel is IFilteredRowSupport3))
                {//Resume fitler info changing in finally in this function.
                    ((IFilteredRowSupport3)this.styleModel).ResumeFilterInfoChanging();
                }
                isUpdatingAxes = tmp_isSuspendLayout;
            }            
        }

        /// <summary>
        /// Removes column-header rows from the header axis, style and span models. The corner data
        /// follows only when the sheet is not deserializing and the axis is not suspended, with
        /// isRemovingHeaderRows set around that call.
        /// </summary>
        protected virtual void OnRemoveColumnHeaderRows(int row, int count)
        {
            if (!(columnHeaderAxisModel is WorksheetAxisModel) && columnHeaderAxisModel is IMovable)
            {
                ((IMovable)columnHeaderAxisModel).Remove(row, count);
            }
            if (this.columnHeaderStyleModel is IRangeSupport)
            {
                ((IRangeSupport)this.columnHeaderStyleModel).RemoveRows(row, count);
            }
            if (this.columnHeaderSpanModel is IRangeSupport)
            {
                ((IRangeSupport)this.columnHeaderSpanModel).RemoveRows(row, count);
            }
            if (!this.deserializing)
            {
                this.isRemovingHeaderRows = true;
                if (!this.isAxisSuspended)
                    ((IRangeSupport)this.SheetCornerDataModel2).RemoveRows(row, count);
                this.isRemovingHeaderRows = false;
            }
        }

        /// <summary>
        /// Removes column-footer rows from the footer axis, style and span models; unlike the
        /// header version it does not touch corner data.
        /// </summary>
        protected virtual void OnRemoveColumnFooterRows(int row, int count)
        {
            if (!(columnFooterAxisModel is WorksheetAxisModel) && columnFooterAxisModel is IMovable)
            {
                ((IMovable)this.columnFooterAxisModel).Remove(row, count);
            }
            if (this.columnFooterStyleModel is IRangeSupport)
            {
                ((IRangeSupport)this.columnFooterStyleModel).RemoveRows(row, count);
            }
            if (this.columnFooterSpanModel is IRangeSupport)
            {
                ((IRangeSupport)this.columnFooterSpanModel).RemoveRows(row, count);
            }
        }

        /// <summary>
        /// The swap, copy and move hooks in this part do nothing; they exist for overriding.
        /// </summary>
        protected virtual void OnSwapColumns(int fromColumn, int toColumn, int count)
        {
        }
        protected virtual void OnSwapRows(int fromRow, int toRow, int count)
        {
        }

        protected virtual void OnCopyCells(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
        }

        protected virtual void OnMoveCells(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
        }
        protected virtual void OnSwapCells(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
        }

        /// <summary>
        /// Builds each view owner's accessible text as owner name, sheet name, then "Row r, Column
        /// c" from the active indexes. Owners whose layout is deferred or that report IsInitialized
        /// are skipped. The row and column part is omitted when the sheet is empty or row or column
        /// visibility is unavailable.
        /// </summary>
        private void UpdateAccessibleDescription()
        {
            foreach (SpreadView view in this.spreadViews)
            {
                RalraNo spread = view.Owner;
                if (spread != null && !spread.LayoutDeferred && !spread.IsInitialized)
                {
                    if (RowCount > 0 && ColumnCount > 0 && IsRowVisibleAvailable && IsColumnVisibleAvailable)
                    {
                        spread.AccessibleDescription = view.Owner.Name + ", " + this.SheetName + ", Row " + ActiveRowIndex.ToString() + ", Column " + ActiveColumnIndex.ToString();
                    }
                    else { spread.AccessibleDescription = view.Owner.Name + ", " + this.SheetName; }
                }
            }            
        }

        #region OnCellChanged

        /// <summary>
        /// Converts the changed model range to view coordinates and notifies the views when the
        /// start is visible in the view, or the count is -1 for an entire axis. It then refreshes
        /// accessibility text, tracks the add-new row and commits it.
        /// </summary>
        protected virtual void OnCellChanged(int row, int column, int rowCount, int columnCount)
        {
            row = this.GetViewRowFromModelRow(row);
            column = this.GetViewColumnFromModelColumn(column);
            if (row >= 0 || rowCount == -1)
            {
                if (column >= 0 || columnCount == -1)
                {
                    this.NotifyCellRangeChanged(row, column, rowCount, columnCount);
                }
            }
            // Only a change covering the active cell updates the accessible description.
            if (row <= this.activeRow
                && this.activeRow < row + rowCount
                && column <= this.activeColumn
                && this.activeColumn < column + columnCount)
            {
                this.UpdateAccessibleDescription();
            }
            // With add-new allowed and no unbound row being added, the changed view row becomes
            // the current page index that CommitNewRow receives.
            if (!isAddingUnboundRow && this.allowAddNew)
            {
                CurrentPageIndex = row;
            }
            if (!this.isLoadingFormulas)
            {
                // isRowCommitted is cleared before CommitNewRow and read after it. If it is set,
                // rows holding merged cells clear every view's layout state, while other rows only
                // repaint across all data columns.
                isRowCommitted = false;
                this.CommitNewRow(CurrentPageIndex, rowCount);
                if (isRowCommitted)
                {
                    bool hasValue = this.HasMergedCells(new CellRange(row, 0, rowCount, this.dataModel.ColumnCount));
                    if (hasValue)
                    {
                        if (spreadViews != null)
                        {
                            for (int i = 0; i < spreadViews.Count; i++)
                            {
                                SpreadView view = spreadViews[i] as SpreadView;
                                if (view != null)
                                {
                                    view.ClearLayoutState();
                                }
                            }
                        }
                    }
                    else
                    {
                        this.InvalidateRange(row, 0, rowCount, this.dataModel.ColumnCount, 0, 0);
                    }
                    // The flag is cleared again so the next change starts unset.
                    isRowCommitted = false;
                }
            }
        }
        #endregion
    }
}
