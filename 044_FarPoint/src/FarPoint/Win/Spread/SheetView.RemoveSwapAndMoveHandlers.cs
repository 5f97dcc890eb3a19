/*
 * Handles the bookkeeping a sheet does when data columns, data rows, header columns or header and
 * footer rows are removed. Each removal handler first rewrites the index tables that map view
 * positions to model positions. It then passes the same removal on to the dependent models:
 * headers, footers, spans, styles, selection, range groups and the backing worksheet. Finally it
 * clamps the active indices and the selections to the new size. The row and column handlers save
 * isAddingTable, set it for the duration and restore it in a finally block; internal add and
 * remove events use lock-free delegate fields and stay silent while filterLocked is set.
 * Cell-change handling converts model coordinates to view coordinates, raises a detail
 * notification, refreshes the accessibility text and either repaints the changed rows or resets
 * span caches.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading;

using FarPoint.Win.Spread.Model;
#endregion

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        #region Column

        /// <exclude/>
        protected virtual void OnRemoveColumns(int column, int count)
        {
            // The previous value is kept so that nested calls do not lose it; the finally block
            // puts it back even if any dependent model throws during the removal.
            bool wasAddingTable = this.isAddingTable;
            this.isAddingTable = true;
            IGroupSupport groupSupport = this.dataModel as IGroupSupport;
            // Layout is suspended on every SpreadView while the models change, so no view
            // relayouts against a half-updated state. The finally block resumes each view and
            // calls ResetLayout.
            for (int i = 0; i < this.spreadViews.Count; i++)
            {
                SpreadView view = (SpreadView)this.spreadViews[i];
                view.LayoutSuspended = true;
            }

            try
            {
                // Worksheet range group models are skipped here. The false argument is the column
                // form of the call; OnRemoveRows passes true for rows.
                if (!(this.rangeGroupModel is WorkSheetRangeGroupModel))
                    this.rangeGroupModel.RemoveIndexes(column, count, false);

                // Sparklines are shifted only when the data model does not support grouping.
                if (groupSupport == null && this.sparklineContainer is IRangeSupport)
                    ((IRangeSupport)this.sparklineContainer).RemoveColumns(column, count);

                int k;
                int first = -1;

                // A non-zero UsedLength means the axis state holds explicit view-to-model
                // mappings, so each removed view column must be translated to the model column it
                // stands for before anything is deleted.
                if (this.columnAxisState.UsedLength > 0)
                {
                    // Starting from the index the seek returns, each null slot up to UsedLength is
                    // filled with its own index. This gives every entry in that stretch a concrete
                    // number that the decrement loop below can shift.
                    this.columnAxisState.SeekNextValue(ref first);
                    if (first >= 0)
                    {
                        for (k = first; k < this.columnAxisState.UsedLength; k++)
                        {
                            if (this.columnAxisState[k] == null)
                                this.columnAxisState[k] = k;
                        }
                    }

                    first = -1;
                    // The same null-to-identity fill is applied to the column layout table, so
                    // that its later shift by count has a number in every slot.
                    this.columnLayout.SeekNextValue(ref first);
                    if (first >= 0)
                    {
                        for (k = first; k < this.columnLayout.UsedLength; k++)
                        {
                            if (this.columnLayout[k] == null)
                                this.columnLayout[k] = k;
                        }
                    }

                    // Records the model column behind each removed view column, using the view
                    // index when no mapping is stored. For example, with column 1, count 2,
                    // state[1] = 5 and state[2] null, the array becomes {5, 2}.
                    int[] removedColumns = new int[count];
                    for (k = column; k < column + count; k++)
                    {
                        object value = this.columnAxisState[k];
                        removedColumns[k - column] = (value != null) ? ((int)value) : k;
                    }

                    // The removed view slots are dropped first, so the loops below only adjust
                    // mappings for the columns that stay.
                    this.columnAxisState.RemoveRange(column, count);
                    // Sorting ascending and then walking from the end removes the highest model
                    // index first, so each later, lower removal index still points at the right
                    // slot. With {2, 5}, slot 5 goes before slot 2.
                    Array.Sort<int>(removedColumns, 0, count);
                    int columnCount = this.ColumnCount;
                    // Both flags are computed once, before the loop changes any lengths. An array
                    // whose length already equals ColumnCount is taken as already trimmed and is
                    // left alone.
                    bool trimAutoSort = this.allowAutoSort.Length != columnCount;
                    bool trimIndexBackup = this.columnIndexBackup.Length != columnCount;
                    for (k = removedColumns.Length - 1; k >= 0; k--)
                    {
                        if (trimAutoSort)
                            this.allowAutoSort.RemoveRange(removedColumns[k], 1);
                        if (trimIndexBackup)
                            this.columnIndexBackup.RemoveRange(removedColumns[k], 1);
                        this.columnLayout.RemoveRange(removedColumns[k], 1);
                        first = -1;
                        // After each removed model column, every surviving mapping above it drops
                        // by one. A stored 6 becomes 5 after 5 is removed, then 4 after 2 is
                        // removed.
                        this.columnAxisState.SeekNextValue(ref first);
                        if (first >= 0)
                        {
                            for (int j = first; j < this.columnAxisState.UsedLength; j++)
                            {
                                int index = (int)this.columnAxisState[j];
                                if (index > removedColumns[k])
                                    this.columnAxisState[j] = index - 1;
                            }
                        }
                    }

                    // Both the seek and the loop use the layout, so the start index comes from
                    // the layout.
                    first = -1;
                    // Layout entries above the first removed position are shifted down by the
                    // whole count in one pass; with column 2 and count 3, a stored 7 becomes 4.
                    this.columnLayout.SeekNextValue(ref first);
                    if (first >= 0)
                    {
                        for (k = first; k < this.columnLayout.UsedLength; k++)
                        {
                            int index = (int)this.columnLayout[k];
                            if (index > column)
                                this.columnLayout[k] = index - count;
                        }
                    }
                }
                else
                {
                    // With no stored mappings, view and model positions coincide, so each table
                    // loses the same contiguous block directly. The two arrays are trimmed only
                    // when present and not already at the new column count.
                    int columnCount = this.ColumnCount;
                    if (this.allowAutoSort != null && this.allowAutoSort.Length != columnCount)
                        this.allowAutoSort.RemoveRange(column, count);
                    if (this.columnIndexBackup != null && this.columnIndexBackup.Length != columnCount)
                        this.columnIndexBackup.RemoveRange(column, count);
                    this.columnAxisState.RemoveRange(column, count);
                    this.columnLayout.RemoveRange(column, count);
                }

                // Group footers receive only the count, not the starting column.
                if (this.groupFooters != null)
                    this.groupFooters.RemoveColumns(count);

                // The axis model is shifted only when it supports moving and is not a
                // worksheet-backed model, which is handled through the worksheet below.
                if (!(this.rowAxisModel2 is WorksheetAxisModel) && (this.rowAxisModel2 is IMovable))
                    ((IMovable)this.rowAxisModel2).Remove(column, count);

                // Keeps the standalone worksheet in step with the sheet. If the worksheet is
                // larger by exactly count, for example 10 against 8 with count 2, the same block
                // is removed from both the layout and the worksheet. Any other mismatch just
                // resizes the worksheet to ColumnCount.
                if (!(this.dataModel is WorksheetDataModel) && this.worksheet.ColumnCount != this.ColumnCount)
                {
                    if ((this.worksheet.ColumnCount - this.ColumnCount) == count)
                    {
                        this.RemoveColumnsFromLayout(column, count);
                        this.worksheet.RemoveColumns(column, count, false);
                    }
                    else
                    {
                        this.worksheet.ColumnCount = this.ColumnCount;
                    }
                }

                // The header data model is left untouched while isColumnBusy is set.
                if (!this.isColumnBusy && this.columnHeaderModel is IRangeSupport)
                    ((IRangeSupport)this.columnHeaderModel).RemoveColumns(column, count);

                if (this.columnHeaderStyleModel is IRangeSupport)
                    ((IRangeSupport)this.columnHeaderStyleModel).RemoveColumns(column, count);

                if (this.filterBar != null)
                    this.filterBar.RemoveColumns(column, count);

                // With auto scroll on, spans found in the removed range whose start column differs
                // from column are taken out before RemoveColumns runs. They are added back
                // afterwards with their original row, column and size.
                if (this.columnHeaderSpanModel is IRangeSupport)
                {
                    if (this.isAutoScroll)
                    {
                        ArrayList list = new ArrayList();
                        // A -1 row and row count make the enumeration cover every header row
                        // within the removed columns.
                        IEnumerator en = this.columnHeaderSpanModel.GetEnumerator(-1, column, -1, count);
                        while (en.MoveNext())
                        {
                            CellRange cellRange = (CellRange)en.Current;
                            if (cellRange.Column != column)
                            {
                                list.Add(cellRange);
                                this.columnHeaderSpanModel.Remove(cellRange.Row, cellRange.Column);
                            }
                        }

                        ((IRangeSupport)this.columnHeaderSpanModel).RemoveColumns(column, count);
                        foreach (CellRange cellRange in list)
                            this.columnHeaderSpanModel.Add(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                    }
                    else
                    {
                        ((IRangeSupport)this.columnHeaderSpanModel).RemoveColumns(column, count);
                    }
                }

                if (!this.isColumnBusy && this.columnFooterDataModel is IRangeSupport)
                    ((IRangeSupport)this.columnFooterDataModel).RemoveColumns(column, count);

                if (this.columnFooterStyleModel is IRangeSupport)
                    ((IRangeSupport)this.columnFooterStyleModel).RemoveColumns(column, count);

                // Footer spans follow the same remove, shift and re-add sequence as the header
                // spans above.
                if (this.columnFooterSpanModel is IRangeSupport)
                {
                    if (this.isAutoScroll)
                    {
                        ArrayList list = new ArrayList();
                        IEnumerator en = this.columnFooterSpanModel.GetEnumerator(-1, column, -1, count);
                        while (en.MoveNext())
                        {
                            CellRange cellRange = (CellRange)en.Current;
                            if (cellRange.Column != column)
                            {
                                list.Add(cellRange);
                                this.columnFooterSpanModel.Remove(cellRange.Row, cellRange.Column);
                            }
                        }

                        ((IRangeSupport)this.columnFooterSpanModel).RemoveColumns(column, count);
                        foreach (CellRange cellRange in list)
                            this.columnFooterSpanModel.Add(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                    }
                    else
                    {
                        ((IRangeSupport)this.columnFooterSpanModel).RemoveColumns(column, count);
                    }
                }

                if (this.selectionModel is IRangeSupport)
                    ((IRangeSupport)this.selectionModel).RemoveColumns(column, count);

                // Cell spans follow the same remove, shift and re-add sequence as the header and
                // footer spans.
                if (this.spanModel is IRangeSupport)
                {
                    if (this.isAutoScroll)
                    {
                        ArrayList list = new ArrayList();
                        IEnumerator en = this.spanModel.GetEnumerator(-1, column, -1, count);
                        while (en.MoveNext())
                        {
                            CellRange cellRange = (CellRange)en.Current;
                            if (cellRange.Column != column)
                            {
                                list.Add(cellRange);
                                this.spanModel.Remove(cellRange.Row, cellRange.Column);
                            }
                        }

                        ((IRangeSupport)this.spanModel).RemoveColumns(column, count);
                        foreach (CellRange cellRange in list)
                            this.spanModel.Add(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                    }
                    else
                    {
                        ((IRangeSupport)this.spanModel).RemoveColumns(column, count);
                    }
                }

                if (this.styleModel is IRangeSupport)
                    ((IRangeSupport)this.styleModel).RemoveColumns(column, count);

                // When the style model is backed by a worksheet but the data model is not, the
                // removal is also applied to that style worksheet. The true argument there differs
                // from the false passed for the data worksheet above.
                if (this.styleModel is WorksheetStyleModel && !(this.dataModel is WorksheetDataModel))
                {
                    WorksheetStyleModel rm = (WorksheetStyleModel)this.styleModel;
                    rm.worksheet.RemoveColumns(column, count, true);
                }

                // Selections that still reach past the new ColumnCount are gathered first and
                // removed in a second loop. This way the selection model is not changed while it
                // is being enumerated.
                ArrayList range = new ArrayList();
                foreach (CellRange cellRange in this.selectionModel)
                {
                    if ((cellRange.Column + cellRange.ColumnCount) > this.ColumnCount)
                        range.Add(cellRange);
                }

                foreach (CellRange cellRange in range)
                    this.selectionModel.RemoveSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);

                // Clamps the active column to the last remaining one; with no columns left it
                // becomes -1.
                if (this.activeColumn >= this.ColumnCount)
                    this.ActiveColumnIndex = this.ColumnCount - 1;

                // With column 2 and count 3, an index of 6 becomes 3, an index of 2 to 4 becomes
                // -1 because its column is gone, and an index of 1 is unchanged.
                if (this.activeSpreadViewIndex >= column + count)
                    this.activeSpreadViewIndex -= count;
                else if (this.activeSpreadViewIndex >= column)
                    this.activeSpreadViewIndex = -1;
            }
            finally
            {
                this.isAddingTable = wasAddingTable;
                for (int i = 0; i < this.spreadViews.Count; i++)
                {
                    SpreadView view = (SpreadView)this.spreadViews[i];
                    view.LayoutSuspended = false;
                    view.ResetLayout();
                }
            }
        }

        #endregion

        #region Events

        #region Column

        #region ColumnRemoved
        /// <summary>
        /// Delegate field behind the ColumnRemoved event; RaiseColumnRemoved invokes it.
        /// </summary>
        SheetViewEventHandler onPaintHandler;

        /// <exclude/>
        internal event SheetViewEventHandler ColumnRemoved
        {
            // Adds the handler without a lock. The loop builds a combined delegate from the value
            // it read and publishes it only if the field still holds that value. When another
            // thread changed the field first, CompareExchange returns the new value and the loop
            // retries with it.
            add
            {
                SheetViewEventHandler current = this.onPaintHandler;
                SheetViewEventHandler previous;
                do
                {
                    previous = current;
                    SheetViewEventHandler combined = (SheetViewEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.onPaintHandler, combined, previous);
                }
                while (current != previous);
            }
            // Uses the same compare-and-swap retry as add, with Delegate.Remove in place of
            // Delegate.Combine.
            remove
            {
                SheetViewEventHandler current = this.onPaintHandler;
                SheetViewEventHandler previous;
                do
                {
                    previous = current;
                    SheetViewEventHandler combined = (SheetViewEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.onPaintHandler, combined, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Column events pass -1 for the row and the row count, so the arguments describe only the
        /// removed column block.
        /// </summary>
        private void RaiseColumnRemoved(int column, int count)
        {
            // Notifications are suppressed while filterLocked is set.
            if (this.filterLocked) return;

            if (onPaintHandler != null)
                onPaintHandler(this, new SheetViewEventArgs(-1, column, -1, count));
        }

        #endregion

        #region ColumnAdded
        /// <summary>
        /// Delegate field behind the ColumnAdded event; RaiseColumnAdded invokes it.
        /// </summary>
        SheetViewEventHandler onPrintHandler;

        /// <exclude/>
        internal event SheetViewEventHandler ColumnAdded
        {
            // Adds the handler with the same lock-free compare-and-swap retry loop as
            // ColumnRemoved.
            add
            {
                SheetViewEventHandler current = this.onPrintHandler;
                SheetViewEventHandler previous;
                do
                {
                    previous = current;
                    SheetViewEventHandler combined = (SheetViewEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.onPrintHandler, combined, previous);
                }
                while (current != previous);
            }
            // Removes the handler with the same compare-and-swap retry loop.
            remove
            {
                SheetViewEventHandler current = this.onPrintHandler;
                SheetViewEventHandler previous;
                do
                {
                    previous = current;
                    SheetViewEventHandler combined = (SheetViewEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.onPrintHandler, combined, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Fires ColumnAdded with -1 for the row fields, unless filterLocked is set.
        /// </summary>
        private void RaiseColumnAdded(int column, int count)
        {
            if (this.filterLocked) return;
            if (this.onPrintHandler != null)
                this.onPrintHandler(this, new SheetViewEventArgs(-1, column, -1, count));
        }

        #endregion

        #endregion

        #region Row

        #region RowRemoved
        /// <summary>
        /// Delegate field behind the RowRemoved event; RaiseRowRemoved invokes it.
        /// </summary>
        SheetViewEventHandler onSelectHandler;

        /// <exclude/>
        internal event SheetViewEventHandler RowRemoved
        {
            // Adds the handler using the compare-and-swap retry loop shared by these events.
            add
            {
                SheetViewEventHandler current = onSelectHandler;
                SheetViewEventHandler previous;
                do
                {
                    previous = current;
                    SheetViewEventHandler combined = (SheetViewEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref onSelectHandler, combined, previous);
                }
                while (current != previous);
            }
            // Removes the handler using the same compare-and-swap retry loop.
            remove
            {
                SheetViewEventHandler current = onSelectHandler;
                SheetViewEventHandler previous;
                do
                {
                    previous = current;
                    SheetViewEventHandler combined = (SheetViewEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref onSelectHandler, combined, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Row events pass -1 for the column and the column count, which is the reverse of the
        /// column events.
        /// </summary>
        private void RaiseRowRemoved(int row, int count)
        {
            if (this.filterLocked) return;
            if (onSelectHandler != null)
                onSelectHandler(this, new SheetViewEventArgs(row, -1, count, -1));
        }

        #endregion

        #region RowAdded
        /// <summary>
        /// Delegate field behind the RowAdded event; RaiseRowAdded invokes it.
        /// </summary>
        SheetViewEventHandler onSortHandler;

        /// <exclude/>
        internal event SheetViewEventHandler RowAdded
        {
            // Adds the handler using the compare-and-swap retry loop shared by these events.
            add
            {
                SheetViewEventHandler current = onSortHandler;
                SheetViewEventHandler previous;
                do
                {
                    previous = current;
                    SheetViewEventHandler combined = (SheetViewEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref onSortHandler, combined, previous);
                }
                while (current != previous);
            }
            // Removes the handler using the same compare-and-swap retry loop.
            remove
            {
                SheetViewEventHandler current = onSortHandler;
                SheetViewEventHandler previous;
                do
                {
                    previous = current;
                    SheetViewEventHandler combined = (SheetViewEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref onSortHandler, combined, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Fires RowAdded with -1 for the column fields, unless filterLocked is set.
        /// </summary>
        private void RaiseRowAdded(int row, int count)
        {
            if (this.filterLocked) return;
            if (onSortHandler != null)
                onSortHandler(this, new SheetViewEventArgs(row, -1, count, -1));
        }

        #endregion

        #endregion

        #endregion

        #region Column Header

        /// <exclude/>
        protected virtual void OnRemoveRowHeaderColumns(int column, int count)
        {
            // Removes columns from the row header area: its axis, style and span models each shift
            // left by count.
            if (!(this.rowHeaderAxisModel is WorksheetAxisModel) &&
                (this.rowHeaderAxisModel is IMovable))
                ((IMovable)this.rowHeaderAxisModel).Remove(column, count);

            if (this.rowHeaderStyleModel is IRangeSupport)
                ((IRangeSupport)this.rowHeaderStyleModel).RemoveColumns(column, count);

            if (this.rowHeaderSpanModel is IRangeSupport)
                ((IRangeSupport)this.rowHeaderSpanModel).RemoveColumns(column, count);

            // The corner model is updated only when not freezing. columnHeaderRemoving is set for
            // the duration of that call and cleared afterwards.
            if (!this.isFreezing)
            {
                this.columnHeaderRemoving = true;
                if (!this.isScrollable)
                    ((IRangeSupport)this.cornerModel).RemoveColumns(column, count);
                this.columnHeaderRemoving = false;
            }

        }

        #endregion

        #region Row

        /// <exclude/>
        protected virtual void OnRemoveRows(int row, int count)
        {
            // Saves isAddingTable so the finally block can restore it whatever happens during the
            // removal.
            bool wasAddingTable = this.isAddingTable;
            this.isAddingTable = true;
            // Manual filtering counts only while filterLocked is set and the row filter reports
            // manual mode. It controls whether filter-info changes on the style model are paused
            // around the style removal.
            bool isManualFilter = this.filterLocked && this.rowFilter is IManualRowFilterSupport &&
                ((IManualRowFilterSupport)this.rowFilter).IsManual;

            try
            {
                int k;
                int first = -1;

                // Uses the same remapping scheme as columns. Null mapping slots from the seek
                // position onward become their own index, so every slot can be shifted.
                int usedLength = this.rowAxisState.UsedLength;
                if (usedLength > 0)
                {
                    this.rowAxisState.SeekNextValue(ref first);
                    if (first >= 0)
                    {
                        for (k = first; k < this.rowAxisState.UsedLength; k++)
                        {
                            if (this.rowAxisState[k] == null)
                                this.rowAxisState[k] = k;
                        }
                    }

                    first = -1;
                    this.rowLayout.SeekNextValue(ref first);
                    if (first >= 0)
                    {
                        for (k = first; k < this.rowLayout.UsedLength; k++)
                        {
                            if (this.rowLayout[k] == null)
                                this.rowLayout[k] = k;
                        }
                    }

                    // Collects the model row behind each removed view row, falling back to the
                    // view index. With row 3, count 2, state[3] = 9 and state[4] null, the array
                    // becomes {9, 4}.
                    int[] removedRows = new int[count];
                    for (k = row; k < row + count; k++)
                    {
                        object value = this.rowAxisState[k];
                        removedRows[k - row] = (value != null) ? ((int)value) : k;
                    }

                    this.rowAxisState.RemoveRange(row, count);
                    // Sorted ascending, the array is walked from the end so the highest model row
                    // is removed from the layout first. After each removal, every surviving
                    // mapping above it is decremented.
                    Array.Sort<int>(removedRows, 0, count);
                    for (k = removedRows.Length - 1; k >= 0; k--)
                    {
                        this.rowLayout.RemoveRange(removedRows[k], 1);
                        int index = 0;
                        first = -1;
                        this.rowAxisState.SeekNextValue(ref first);
                        if (first >= 0)
                        {
                            for (int j = first; j < this.rowAxisState.UsedLength; j++)
                            {
                                index = (int)this.rowAxisState[j];
                                if (index > removedRows[k])
                                    this.rowAxisState[j] = index - 1;
                            }
                        }
                    }

                    first = -1;
                    // Layout values above the first removed row move down by count; with row 3 and
                    // count 2, a stored 8 becomes 6.
                    this.rowLayout.SeekNextValue(ref first);
                    if (first >= 0)
                    {
                        for (k = first; k < this.rowLayout.UsedLength; k++)
                        {
                            int layoutIndex = (int)this.rowLayout[k];
                            if (layoutIndex > row)
                                this.rowLayout[k] = layoutIndex - count;
                        }
                    }
                }
                else
                {
                    // Without stored mappings, view and model rows coincide, so both tables lose
                    // the same contiguous block.
                    this.rowAxisState.RemoveRange(row, count);
                    this.rowLayout.RemoveRange(row, count);
                }

                // Row flags are removed in both branches, after the remapping.
                this.rowFlags.RemoveRange(row, count);

                // A pending drag start is cancelled when its model row falls inside the removed
                // block; a row that maps to -1 is left alone.
                if (this.dragStartRow != -1)
                {
                    int modelRow = this.GetModelRowFromViewRow(this.dragStartRow);
                    if ((modelRow != -1) && (modelRow >= row) && (modelRow < (row + count)))
                        this.dragStartRow = -1;
                }

                if (!(this.rowAxisModel is WorksheetAxisModel) && (this.rowAxisModel is IMovable))
                    ((IMovable)this.rowAxisModel).Remove(row, count);

                // The backing worksheet is synchronized only when neither the data model nor a
                // group model's target is worksheet-backed. If the sizes differ by exactly count,
                // the block is removed; otherwise the worksheet is resized to RowCount.
                if (!(this.dataModel is WorksheetDataModel))
                {
                    GroupDataModel groupModel = this.dataModel as GroupDataModel;
                    if ((groupModel == null) || !(groupModel.TargetModel is WorksheetDataModel))
                    {
                        if (this.worksheet.RowCount != this.RowCount)
                        {
                            if ((this.worksheet.RowCount - this.RowCount) == count)
                            {
                                this.RemoveRowsFromLayout(row, count);
                                this.worksheet.RemoveRows(row, count, false);
                            }
                            else
                            {
                                this.worksheet.RowCount = this.RowCount;
                            }
                        }
                    }
                }

                // The row header data model is skipped while isColumnBusy is set.
                if (!this.isColumnBusy && (this.rowHeaderModel is IRangeSupport))
                    ((IRangeSupport)this.rowHeaderModel).RemoveRows(row, count);

                if (this.rowHeaderStyleModel is IRangeSupport)
                    ((IRangeSupport)this.rowHeaderStyleModel).RemoveRows(row, count);

                // With auto scroll on, row header spans in the removed range that start on a row
                // other than row are removed before the shift and re-added afterwards with their
                // original coordinates.
                if (this.rowHeaderSpanModel is IRangeSupport)
                {
                    if (this.isAutoScroll)
                    {
                        ArrayList list = new ArrayList();
                        IEnumerator en = this.rowHeaderSpanModel.GetEnumerator(row, -1, count, -1);
                        while (en.MoveNext())
                        {
                            CellRange cellRange = (CellRange)en.Current;
                            if (cellRange.Row != row)
                            {
                                list.Add(cellRange);
                                rowHeaderSpanModel.Remove(cellRange.Row, cellRange.Column);
                            }
                        }

                        ((IRangeSupport)this.rowHeaderSpanModel).RemoveRows(row, count);
                        foreach (CellRange cellRange in list)
                            this.rowHeaderSpanModel.Add(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                    }
                    else
                    {
                        ((IRangeSupport)this.rowHeaderSpanModel).RemoveRows(row, count);
                    }
                }

                if (this.selectionModel is IRangeSupport)
                    ((IRangeSupport)this.selectionModel).RemoveRows(row, count);

                // Cell spans follow the same remove, shift and re-add sequence when auto scroll is
                // on.
                if (this.spanModel is IRangeSupport)
                {
                    if (this.isAutoScroll)
                    {
                        ArrayList list = new ArrayList();
                        IEnumerator en = this.spanModel.GetEnumerator(row, -1, count, -1);
                        while (en.MoveNext())
                        {
                            CellRange cellRange = (CellRange)en.Current;
                            if (cellRange.Row != row)
                            {
                                list.Add(cellRange);
                                this.spanModel.Remove(cellRange.Row, cellRange.Column);
                            }
                        }

                        ((IRangeSupport)this.spanModel).RemoveRows(row, count);
                        foreach (CellRange cellRange in list)
                            this.spanModel.Add(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                    }
                    else
                    {
                        ((IRangeSupport)this.spanModel).RemoveRows(row, count);
                    }
                }

                IGroupSupport itemModel = this.dataModel as IGroupSupport;
                // While the style model removes rows under manual filtering, filter-info changes
                // are ignored and then resumed. The finally block also calls the resume when the
                // flag and model type still match.
                if (isManualFilter && this.styleModel is IFilteredRowSupport3)
                    ((IFilteredRowSupport3)this.styleModel).IgnoreFilterInfoChanging();

                if (this.styleModel is IRangeSupport)
                    ((IRangeSupport)this.styleModel).RemoveRows(row, count);

                // A worksheet-backed style model over a non-worksheet data model also removes the
                // rows from its own worksheet, passing true.
                if (this.styleModel is WorksheetStyleModel && !(this.dataModel is WorksheetDataModel))
                {
                    WorksheetStyleModel rm = (WorksheetStyleModel)this.styleModel;
                    rm.worksheet.RemoveRows(row, count, true);
                }

                if (isManualFilter && this.styleModel is IFilteredRowSupport3)
                    ((IFilteredRowSupport3)this.styleModel).ResumeFilterInfoChanging();

                // Each removed row may own a child view per relation. Outside design mode, each
                // child found is released and dropped from childViews. This adds count multiplied
                // by ChildRelationCount lookups.
                if (this.ChildRelationCount > 0 && this.childViews.Count > 0)
                {
                    if (this.Site == null || !this.Site.DesignMode)
                    {
                        for (int m = 0; m < count; m++)
                        {
                            for (int h = 0; h < this.ChildRelationCount; h++)
                            {
                                SheetView child = this.FindChildView(row + m, h);
                                if (child != null)
                                {
                                    // close dataview to free considered data source
                                    if (child.DataModel is IDataSourceSupport)
                                        ((IDataSourceSupport)child.DataModel).GetDataView(true);

                                    // clear dataManager's field
                                    child.Worksheet.DataManager.Dispose();

                                    this.childViews.Remove(child);
                                }
                            }
                        }
                    }
                }

                // Selections reaching past the new RowCount are collected and then removed, but
                // only while the layout is not marked dirty.
                if (!this.isLayoutDirty)
                {
                    ArrayList range = new ArrayList();
                    foreach (CellRange cellRange in this.selectionModel)
                    {
                        if ((cellRange.Row + cellRange.RowCount) > RowCount)
                            range.Add(cellRange);
                    }

                    foreach (CellRange cellRange in range)
                        this.selectionModel.RemoveSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                }

                // Clamps the active row to the last remaining row; with no rows left it becomes
                // -1.
                if (this.activeRow >= this.RowCount)
                    this.ActiveRowIndex = this.RowCount - 1;

                if (!(this.rangeGroupModel is WorkSheetRangeGroupModel))
                    this.rangeGroupModel.RemoveIndexes(row, count, true);

                // Without group support, the group footers take the data model's row count
                // directly.
                if ((itemModel == null) && (this.groupFooters != null))
                    this.groupFooters.RowCount = this.dataModel.RowCount;

                // Moves the unbound new-row index when the removal starts at or before it. With
                // the index at 5: removing rows 3 and 4 gives 3, since 5 - 2 = 3. Removing rows 4
                // to 6 runs past it, so it becomes row, which is 4.
                if (row <= UnBoundNewRowIndex && this.CanAddNew && AllowsUnboundNewRow && UnBoundNewRowIndex != -1)
                {
                    if (row + count <= UnBoundNewRowIndex)
                        UnBoundNewRowIndex = UnBoundNewRowIndex - count;
                    else
                        UnBoundNewRowIndex = UnBoundNewRowIndex - (UnBoundNewRowIndex - row);
                }
            }
            finally
            {
                // Resumes filter-info changes on every exit path under manual filtering, then
                // restores isAddingTable.
                if (isManualFilter && this.styleModel is IFilteredRowSupport3)
                    ((IFilteredRowSupport3)this.styleModel).ResumeFilterInfoChanging();

                this.isAddingTable = wasAddingTable;
            }
        }

        /// <exclude/>
        protected virtual void OnRemoveColumnHeaderRows(int row, int count)
        {
            // Removes rows from the column header area: its axis, style and span models shift up
            // by count.
            if (!(this.columnAxisModel is WorksheetAxisModel) &&
                (this.columnAxisModel is IMovable))
                ((IMovable)this.columnAxisModel).Remove(row, count);

            if (this.columnHeaderStyleModel is IRangeSupport)
                ((IRangeSupport)this.columnHeaderStyleModel).RemoveRows(row, count);

            if (this.columnHeaderSpanModel is IRangeSupport)
                ((IRangeSupport)this.columnHeaderSpanModel).RemoveRows(row, count);

            // The corner model is updated only when not freezing and the grid is not visible.
            // isFiltered is set only for the duration of that call and then cleared.
            if (!this.isFreezing)
            {
                this.isFiltered = true;
                if (!this.isGridVisible)
                    ((IRangeSupport)this.cornerModel).RemoveRows(row, count);
                this.isFiltered = false;
            }

        }

        /// <exclude/>
        protected virtual void OnRemoveColumnFooterRows(int row, int count)
        {
            // Removes footer rows from the footer axis when it is movable and not
            // worksheet-backed, then from the footer style and span models.
            if (!(this.columnFooterAxisModel is WorksheetAxisModel) &&
                (this.columnFooterAxisModel is IMovable))
                ((IMovable)this.columnFooterAxisModel).Remove(row, count);

            if (this.columnFooterStyleModel is IRangeSupport)
                ((IRangeSupport)this.columnFooterStyleModel).RemoveRows(row, count);

            if (this.columnFooterSpanModel is IRangeSupport)
                ((IRangeSupport)this.columnFooterSpanModel).RemoveRows(row, count);
        }

        #endregion

        #region Swap (Column and Row)

        /// <exclude/>
        protected virtual void OnSwapColumns(int fromColumn, int toColumn, int count)
        {
        }

        /// <exclude/>
        protected virtual void OnSwapRows(int fromRow, int toRow, int count)
        {
        }

        #endregion

        #region Cell

        /// <exclude/>
        protected virtual void OnCopyCells(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
        }

        /// <exclude/>
        protected virtual void OnMoveCells(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
        }

        /// <exclude/>
        protected virtual void OnSwapCells(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
        }


        #endregion

        #region When SheetView changed, peek SpreadView and sets AccessibleDescription (Column Active Row)

        /// <summary>
        /// Rebuilds each owning control's accessible description from the control name and sheet
        /// name. The active row and column are added when rows and columns exist and visibility is
        /// available, giving for example "grid1, Sheet1, Row 3, Column 2".
        /// </summary>
        private void UpdateAccessibleDescription()
        {
            foreach (SpreadView view in this.spreadViews)
            {
                // Check null for Window layout design
                RalraNo spread = view.Owner;
                // Owners that are null, have hasTouchFocus set, or report IsInitialized2 keep
                // their current description.
                if ((spread != null) && !spread.hasTouchFocus && !spread.IsInitialized2)
                {
                    if (RowCount > 0 && ColumnCount > 0 && IsRowVisibleAvailable && IsColumnVisibleAvailable)
                        spread.AccessibleDescription = view.Owner.Name + ", " + SheetName + ", Row " + ActiveRowIndex.ToString() + ", Column " + ActiveColumnIndex.ToString();
                    else
                        spread.AccessibleDescription = view.Owner.Name + ", " + SheetName;
                }
            }
        }

        #endregion

        #region When Formulas is changed, GC is notified

        /// <exclude/>
        protected virtual void OnCellChanged(int row, int column, int rowCount, int columnCount)
        {
            // get absolute position of performed cell range.
            row = GetViewRowFromModelRow(row);
            // From here on, row and column are view positions; -1 means the model position has no
            // view position.
            column = GetViewColumnFromModelColumn(column);

            // A detail event fires when both positions map to the view, or when the matching count
            // is -1, which the check accepts even though the position is then -1.
            if ((row >= 0 || rowCount == -1) && (column >= 0 || columnCount == -1))
                this.FireCellChangedDetail(row, column, rowCount, columnCount);

            // The accessible text is refreshed only when the active cell lies inside the changed
            // block; a count of -1 makes this test false.
            if (row <= activeRow && activeRow < row + rowCount && column <= activeColumn && activeColumn < column + columnCount)
                UpdateAccessibleDescription();

            // When the filter bar is hidden and add-new is allowed, the changed view row becomes
            // the drag start row that CommitNewRow receives below.
            if (!this.isFilterBarVisible && this.DataAllowAddNewCore)
                this.dragStartRow = row;

            if (!this.isLoadingFormulas)
            {
                // The flag is cleared before CommitNewRow, so a true value afterwards can only
                // come from work done during that call. It is cleared again once handled.
                this.isStateLoaded = false;
                this.CommitNewRow(this.dragStartRow, rowCount);

                if (this.isStateLoaded)
                {
                    // The merge check covers the changed rows across every data model column. If
                    // any are merged, span caches on the SpreadViews are reset; otherwise only
                    // those rows are invalidated.
                    bool merged = this.HasMergedCells(new CellRange(row, 0, rowCount, this.dataModel.ColumnCount));

                    if (merged)
                    {
                        if (this.spreadViews != null)
                        {
                            for (int i = 0; i < this.spreadViews.Count; i++)
                            {
                                SpreadView sv = this.spreadViews[i] as SpreadView;
                                if (sv != null)
                                    sv.ResetSpanCache();
                            }
                        }
                    }
                    else
                        this.InvalidateViewRegion(row, 0, rowCount, this.dataModel.ColumnCount, 0, 0);
                    this.isStateLoaded = false;
                }
            }
        }
        #endregion


        /// <summary>
        /// Exposes the data model's unbound new-row index as a view row. It returns the mapped view
        /// row when one exists, the raw model index when the row has no view position, and -1 when
        /// unset or when the model lacks support.
        /// </summary>
        internal int UnBoundNewRowIndex
        {
            get
            {
                if (this.dataModel is IUnboundRowAddNewRowSupport)
                {
                    int index = ((IUnboundRowAddNewRowSupport)this.dataModel).UnBoundNewRowIndex;
                    if (index != -1 && GetViewRowFromModelRow(index) != -1)
                        return GetViewRowFromModelRow(index);
                    else if (index != -1 && GetViewRowFromModelRow(index) == -1)
                        return index;
                    else
                        return -1;
                }
                else
                    return -1;
            }
            // Converts the view row back to a model row before storing it. Models without unbound
            // new-row support ignore the assignment.
            set
            {
                if (this.dataModel is IUnboundRowAddNewRowSupport)
                    ((IUnboundRowAddNewRowSupport)this.dataModel).UnBoundNewRowIndex = GetModelRowFromViewRow(value);
            }
        }
    }
}
