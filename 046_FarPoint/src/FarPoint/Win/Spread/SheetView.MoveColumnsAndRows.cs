/*
 * Moves sheet columns and rows to new positions, either carrying the cell content along with them
 * or only reordering how view indexes map onto model indexes. Public single and multi-item entry
 * points first check tables, multi-cell array formulas, spans and outlines; they refuse the move
 * by throwing, or skip it by returning early. The multi-item paths lift the affected spans out,
 * then move one column or row at a time from the highest index in the block down, then put the
 * spans back at their new place. Shared flags coordinate the steps: isFinalColumnMoveStep and
 * invalidateOnMove mark the last step, activeMoveCount holds back repainting, and moveContextStack
 * is pushed and popped around each whole move.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win;
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;


    public partial class SheetView
    {
        /// <summary>
        /// Moves a single column. It does not check spans. It does not clear isFinalColumnMoveStep,
        /// so whether MoveColumnRange clears isMoveInProgress and repaints depends on the value
        /// that flag already holds.
        /// </summary>
        public virtual void MoveColumn(int fromIndex, int toIndex, bool moveContent)
        {
            // An equal index returns before any restriction check, shape work or change
            // notification.
            if (fromIndex == toIndex)
            {
                return;
            }

            // The scope leaves out the Local check, so spanned cells are not tested here. Write
            // means a table intersects the move, and Execute means a multi-cell array formula lies
            // in the source column.
            Permission tableOperateResult = this.GetColumnMoveRestrictions(fromIndex, toIndex, 1, moveContent, false, Scope2.Shared | Scope2.Global);
            if ((tableOperateResult & Permission.Write) != 0)
            {
                throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveColumn.HaveTableNotSupportMoveIndex"));
            }
            if ((tableOperateResult & Permission.Execute) != 0)
            {
                throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveColumn.HaveFormulaArrayNotSupportMoveIndex"));
            }

            // Without content, any table on the sheet blocks the move, even one the moved column
            // does not touch.
            if (!moveContent && this.TableModel.Count > 0)
            {
                throw new System.NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveColumn.HaveTableNotSupportMoveIndex"));
            }

            // An outline between the two indexes makes a mapping-only move return silently, with
            // no exception and no change.
            if (!moveContent && this.worksheet.Layout.IsMovingRangeContainsOrIntersectsOutline(Math.Min(fromIndex, toIndex), Math.Max(fromIndex, toIndex), false))
            {
                return;
            }

            try
            {
                // The finally block pops this context even when the move throws, so the stack
                // stays balanced.
                this.moveContextStack.Push(Quality.Quality6);
                // The shapes are told about the one-column move before the columns change, and
                // EndMoveColumns completes that move after them.
                this.DrawingContainer.MoveShapes(-1, fromIndex, -1, -1, 0, 1);
                this.MoveColumnRange(fromIndex, toIndex, moveContent, true, true);
                this.DrawingContainer.EndMoveColumns(fromIndex, toIndex, 1);
            }
            finally
            {
                this.moveContextStack.Pop();
            }
        }

        /// <summary>
        /// Performs one single-column step: it checks the indexes, then either moves the cells
        /// physically or reorders the view-to-model column map. It then notifies listeners of every
        /// column between the two indexes. Multi-column moves call it once per column with
        /// singleMove false, and they control the final-step flags it reads.
        /// </summary>
        private void MoveColumnRange(int fromIndex, int toIndex, bool moveContent, bool singleMove, bool checkRestrictions, bool honorLegacyProtect = false)
        {
            // isAddingNote stays true for the whole step, and it is cleared only at the end of a
            // step that does not throw.
            this.isAddingNote = true;
            int step;
            int columnCount = this.ColumnCount;
            string invalidFromMessage = SpreadResources.ResourceStrings2.GetString("Exception.InvalidFromIndex");
            string invalidToMessage = SpreadResources.ResourceStrings2.GetString("Exception.InvalidToIndex");
            string emptyBeforeDataMessage = SpreadResources.ResourceStrings2.GetString("Exception.MoveColumns.ColumnsRestricted.CantMoveEmptyBeforeData");
            string dataAfterEmptyMessage = SpreadResources.ResourceStrings2.GetString("Exception.MoveColumns.ColumnsRestricted.CantMoveDataAfterEmpty");

            // Both indexes must lie in 0..ColumnCount-1. With 5 columns, fromIndex 5 throws, and
            // the message reports the range 0 to 4.
            if ((fromIndex < 0) || (columnCount <= fromIndex))
            {
                throw new IndexOutOfRangeException(string.Format(invalidFromMessage, 0, columnCount - 1));
            }

            if ((toIndex < 0) || (columnCount <= toIndex))
            {
                throw new IndexOutOfRangeException(string.Format(invalidToMessage, 0, columnCount - 1));
            }

            // With restricted columns, a column cannot cross the boundary between data and empty
            // columns. With NonEmptyColumnCount 3, moving column 4 to 1 throws, moving 1 to 4
            // throws, and moving 0 to 2 is allowed.
            if (checkRestrictions && this.RestrictColumnsInternal)
            {
                int nonEmptyColumnCount = this.NonEmptyColumnCount;
                if ((fromIndex >= nonEmptyColumnCount) && (toIndex < nonEmptyColumnCount))
                {
                    throw new InvalidOperationException(emptyBeforeDataMessage);
                }

                if ((fromIndex < nonEmptyColumnCount) && (toIndex >= nonEmptyColumnCount))
                {
                    throw new InvalidOperationException(dataAfterEmptyMessage);
                }
            }

            // Equal indexes skip the move and all notifications, but they still reset
            // isAddingNote.
            if (fromIndex != toIndex)
            {
                Cursor current = Cursor.Current;
                // The previous cursor and isMovingRange are restored in the finally block, so
                // nested or failing steps leave them as the caller had them.
                bool wasMovingRange = this.isMovingRange;
                try
                {
                    bool oldFlag = this.chartDataSourceUpdateStopped;
                    // Chart data-source updates are held off during the step. The caller's value
                    // is put back only on the success path.
                    this.chartDataSourceUpdateStopped = true;
                    Cursor.Current = Cursors.WaitCursor;
                    this.isMovingRange = true;
                    this.isMoveInProgress = true;
                    // The physical path moves cell content. It needs a data model with range
                    // support and no child relations. Otherwise the move only remaps view columns
                    // onto model columns.
                    if (moveContent && (this.Models.Data is IRangeSupport) && (this.ChildRelationCount == 0))
                    {
                        RalraNo ralraNo;
                        // Protection is lifted for the move unless honorLegacyProtect is set and a
                        // RalraNo exists whose LegacyBehaviors lack the Protect flag. Only in that
                        // case does the move run with the current protection.
                        bool unprotect = !honorLegacyProtect || (ralraNo = this.RalraNo) == null || ((ralraNo.LegacyBehaviors & LegacyBehaviors.Protect) != 0);
                        int modelColumn;
                        // A forward move inserts a scratch column after the destination, shifts
                        // the block, and then deletes the emptied column.
                        if (fromIndex < toIndex)
                        {
                            ArrayList dataColumnNames = new ArrayList();
                            // Each view column's bound data-column name, or null if it is unbound,
                            // is recorded in view order. The column is then unbound so that the
                            // column inserts and removals below do not carry bindings along.
                            if ((this.DataSource != null) && (this.Models.Data is IDataSourceSupport))
                            {
                                bool wasRebinding = this.isRebindingDataSource;
                                this.isRebindingDataSource = true;
                                IDataSourceSupport data = (IDataSourceSupport)this.Models.Data;
                                for (int k = 0; k < this.ColumnCount; k++)
                                {
                                    modelColumn = this.GetModelColumnFromViewColumn(k);
                                    if (data.IsColumnBound(modelColumn))
                                    {
                                        dataColumnNames.Add(data.GetDataColumnName(modelColumn));
                                    }
                                    else
                                    {
                                        dataColumnNames.Add(null);
                                    }
                                    data.SetModelDataColumn(modelColumn, null);
                                }
                                this.isRebindingDataSource = wasRebinding;
                            }
                            // The old Protect value is restored in the finally block, even if a
                            // cell-block move fails.
                            bool protect = this.Protect;
                            if (unprotect)
                            {
                                this.Protect = false;
                            }
                            this.isMovingColumns = true;
                            // A blank column at toIndex+1 receives the moved column. toIndex is at
                            // most ColumnCount-1, so the insert position is at most ColumnCount.
                            this.AddColumns(toIndex + 1, 1);
                            try
                            {
                                // Trace with from 1 and to 3. Column 1 is copied into the blank
                                // column 4. Columns 2 and 3 shift left into 1 and 2, which leaves
                                // column 3 empty. Removing column 3 then brings the moved column
                                // down to index 3.
                                this.MoveCellBlock(-1, fromIndex, -1, toIndex + 1, -1, 1, false, false);
                                this.MoveCellBlock(-1, fromIndex + 1, -1, fromIndex, -1, toIndex - fromIndex, false, false);
                            }
                            finally
                            {
                                // The removal runs even if a cell-block move throws, so the
                                // scratch column never remains. isRemovingColumns marks this
                                // removal as part of a move.
                                this.isRemovingColumns = true;
                                this.RemoveColumns(toIndex, 1);
                                this.isRemovingColumns = false;
                                this.isMovingColumns = false;
                                if (unprotect)
                                {
                                    this.Protect = protect;
                                }
                            }
                            // The list is empty when nothing was captured, and then no rebinding
                            // happens. Otherwise the names get the same reordering as the columns.
                            // [A,B,C,D] with from 1 and to 3 becomes [A,C,D,B], and each view
                            // column is bound again to its name.
                            if (dataColumnNames.Count > 0)
                            {
                                object item = dataColumnNames[fromIndex];
                                dataColumnNames.RemoveAt(fromIndex);
                                dataColumnNames.Insert(toIndex, item);
                                bool wasRebindingAfter = this.isRebindingDataSource;
                                this.isRebindingDataSource = true;
                                IDataSourceSupport dataSupport = (IDataSourceSupport)this.Models.Data;
                                for (int m = 0; m < this.ColumnCount; m++)
                                {
                                    modelColumn = this.GetModelColumnFromViewColumn(m);
                                    dataSupport.SetModelDataColumn(modelColumn, (string)dataColumnNames[m]);
                                }
                                this.isRebindingDataSource = wasRebindingAfter;
                            }
                        }
                        else
                        {
                            // This capture is the same as in the forward branch: it records the
                            // names in view order and then unbinds every column.
                            ArrayList dataColumnNames = new ArrayList();
                            if ((this.DataSource != null) && (this.Models.Data is IDataSourceSupport))
                            {
                                bool wasRebinding = this.isRebindingDataSource;
                                this.isRebindingDataSource = true;
                                IDataSourceSupport data = (IDataSourceSupport)this.Models.Data;
                                for (int n = 0; n < this.ColumnCount; n++)
                                {
                                    modelColumn = this.GetModelColumnFromViewColumn(n);
                                    if (data.IsColumnBound(modelColumn))
                                    {
                                        dataColumnNames.Add(data.GetDataColumnName(modelColumn));
                                    }
                                    else
                                    {
                                        dataColumnNames.Add(null);
                                    }
                                    data.SetModelDataColumn(modelColumn, null);
                                }
                                this.isRebindingDataSource = wasRebinding;
                            }
                            bool protect = this.Protect;
                            if (unprotect)
                            {
                                this.Protect = false;
                            }
                            this.isMovingColumns = true;
                            // A backward move inserts the blank column at toIndex. The source
                            // column shifts to fromIndex+1.
                            this.AddColumns(toIndex, 1);
                            try
                            {
                                // Trace with from 3 and to 1. The blank column goes in at 1, and
                                // the old column 3 is now at 4. It is moved into 1, and the
                                // emptied column 4 is removed. The old columns 1 and 2 end at 2
                                // and 3.
                                this.MoveCellBlock(-1, fromIndex + 1, -1, toIndex, -1, 1, false, false);
                            }
                            finally
                            {
                                this.isRemovingColumns = true;
                                this.RemoveColumns(fromIndex + 1, 1);
                                this.isRemovingColumns = false;
                                this.isMovingColumns = false;
                                if (unprotect)
                                {
                                    this.Protect = protect;
                                }
                            }
                            // The name list is rotated with the same RemoveAt and Insert, and then
                            // rebound, exactly as in the forward branch.
                            if (dataColumnNames.Count > 0)
                            {
                                object item = dataColumnNames[fromIndex];
                                dataColumnNames.RemoveAt(fromIndex);
                                dataColumnNames.Insert(toIndex, item);
                                bool wasRebindingAfter = this.isRebindingDataSource;
                                this.isRebindingDataSource = true;
                                IDataSourceSupport dataSupport = (IDataSourceSupport)this.Models.Data;
                                for (int i = 0; i < this.ColumnCount; i++)
                                {
                                    modelColumn = this.GetModelColumnFromViewColumn(i);
                                    dataSupport.SetModelDataColumn(modelColumn, (string)dataColumnNames[i]);
                                }
                                this.isRebindingDataSource = wasRebindingAfter;
                            }
                        }
                    }
                    else
                    {
                        // The mapping-only path leaves cell storage in place and rotates the
                        // view-to-model column map, the sort flags and the range groups.
                        if (fromIndex < toIndex)
                        {
                            // Non-worksheet range-group models get the same insert, move and
                            // remove sequence that the physical forward move uses on cells, so the
                            // groups follow the column.
                            if (!(this.RangeGroupModel is WorkSheetRangeGroupModel))
                            {
                                this.RangeGroupModel.AddIndexes(toIndex + 1, 1, false);
                                this.RangeGroupModel.Move(fromIndex, toIndex + 1, 1, false);
                                this.RangeGroupModel.Move(fromIndex + 1, fromIndex, toIndex - fromIndex, false);
                                this.RangeGroupModel.RemoveIndexes(toIndex, 1, false);
                            }

                            step = 1;
                        }
                        else
                        {
                            if (!(this.RangeGroupModel is WorkSheetRangeGroupModel))
                            {
                                // For a backward move, the group index is inserted at toIndex, and
                                // the entry that shifted to fromIndex+1 moves into it. The
                                // now-empty slot at fromIndex+1 is then removed.
                                this.RangeGroupModel.AddIndexes(toIndex, 1, false);
                                this.RangeGroupModel.Move(fromIndex + 1, toIndex, 1, false);
                                this.RangeGroupModel.RemoveIndexes(fromIndex + 1, 1, false);
                            }

                            step = -1;
                        }
                        // The source column's model index, sort indicator and auto-sort setting
                        // are saved before the loop overwrites them.
                        int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(fromIndex);
                        bool columnShowSortIndicator = this.GetColumnShowSortIndicator(fromIndex);
                        bool columnAllowAutoSort = this.GetColumnAllowAutoSort(fromIndex);
                        int column = fromIndex;
                        // Each view column between the two indexes takes its neighbour's settings
                        // one step toward toIndex. With from 1, to 3 and map [0,1,2,3], view 1
                        // gets 2, view 2 gets 3, and view 3 gets the saved 1, giving [0,2,3,1].
                        while (column != toIndex)
                        {
                            this.ExchangeModelColumn(column, this.GetModelColumnFromViewColumn(column + step));
                            this.SetSortIndicatorFlag(column, this.GetColumnShowSortIndicator(column + step));
                            this.SetColumnAllowAutoSortValue(column, this.GetColumnAllowAutoSort(column + step));
                            column += step;
                        }
                        this.ExchangeModelColumn(toIndex, modelColumnFromViewColumn);
                        this.SetSortIndicatorFlag(toIndex, columnShowSortIndicator);
                        this.SetColumnAllowAutoSortValue(toIndex, columnAllowAutoSort);
                        // Listeners hear of the remapped indexes before formulas are reloaded
                        // against the new column order.
                        this.FirePropertyChanged("columnIndexes");

                        this.ReloadFormulas();

                        // A regroup is needed only when a sorted column now sits between the two
                        // indexes.
                        if (this.dataModel is IGroupSupport)
                        {
                            IGroupSupport support = (IGroupSupport)this.dataModel;
                            SortInfo[] sortInfo = support.SortInfo;
                            if ((sortInfo != null) && (sortInfo.Length != 0))
                            {
                                for (int k = 0; k < sortInfo.Length; k++)
                                {
                                    SortInfo info = sortInfo[k];
                                    int viewColumnFromModelColumn = this.GetViewColumnFromModelColumn(info.Index);
                                    // The sum of distances equals the span exactly when the sorted
                                    // column lies between fromIndex and toIndex inclusive. With
                                    // from 1 and to 4, view 2 gives 1+2=3, which matches. View 5
                                    // gives 4+1=5, which does not.
                                    if ((Math.Abs((int)(viewColumnFromModelColumn - fromIndex)) + Math.Abs((int)(toIndex - viewColumnFromModelColumn))) == Math.Abs((int)(toIndex - fromIndex)))
                                    {
                                        if (support is GroupDataModel)
                                        {
                                            GroupDataModel model = (GroupDataModel)support;
                                            // For a GroupDataModel, footers are marked for
                                            // rebuilding, with the model columns now at the two
                                            // ends of the moved range.
                                            model.rebuildFooters = true;
                                            model.firstSortColumn = this.GetModelColumnFromViewColumn(fromIndex);
                                            model.lastSortColumn = this.GetModelColumnFromViewColumn(toIndex);
                                        }
                                        // The model is regrouped with its current sort info and
                                        // comparer. The loop stops at the first match, so one
                                        // regroup covers any number of affected sort columns.
                                        support.Group(support.SortInfo, support.GroupComparer);
                                        break;
                                    }
                                }
                            }
                        }
                        // Cached sizes are reset for every column from the lower index through the
                        // higher one. For 1 and 3 that is 3 columns starting at 1.
                        this.CachedLinearRangeAxisManager.ResetColumnSizes(Math.Min(fromIndex, toIndex), Math.Abs((int)(fromIndex - toIndex)) + 1);
                    }
                    this.isMoveInProgress = false;
                    this.chartDataSourceUpdateStopped = oldFlag;
                    // Both paths report the same range: the lower index and |fromIndex-toIndex|+1
                    // columns.
                    this.NotifyCellRangeChanged(-1, (fromIndex < toIndex) ? fromIndex : toIndex, -1, Math.Abs((int)(fromIndex - toIndex)) + 1);
                    this.RaiseColumnChanged((fromIndex < toIndex) ? fromIndex : toIndex, Math.Abs((int)(fromIndex - toIndex)) + 1);
                }
                catch
                {
                    // A failed step clears the in-progress flag before the exception propagates.
                    this.isMoveInProgress = false;
                    throw;
                }
                finally
                {
                    Cursor.Current = current;
                    this.isMovingRange = wasMovingRange;
                    // isMoveInProgress is cleared here only on the last step of a move. Earlier
                    // steps of a multi-column move leave it to later steps.
                    if (this.isFinalColumnMoveStep)
                    {
                        this.isMoveInProgress = false;
                    }
                }
                // Views are repainted only after the final step, and only while no caller holds
                // activeMoveCount above zero, so multi-column moves do not repaint after each
                // column.
                if ((this.spreadViews.Count > 0) && this.isFinalColumnMoveStep && (this.activeMoveCount <= 0))
                {
                    foreach (SpreadView view in this.spreadViews)
                    {
                        view.Owner.Invalidate();
                    }
                }
            }
            this.isAddingNote = false;
        }

        /// <summary>
        /// Lifts the spans of a band out of a span model. It returns copies whose rows and columns
        /// are relative to the band's origin. An index of -1 selects the whole extent, using the
        /// given total.
        /// </summary>
        private ArrayList ExtractSpanRangesToMove(ISheetSpanModel model, int row, int column, int rowCount, int columnCount, int totalRowCount, int totalColumnCount)
        {
            ArrayList list = new ArrayList();
            ArrayList removedRanges = new ArrayList();
            if (row == -1)
            {
                row = 0;
                rowCount = totalRowCount;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = totalColumnCount;
            }
            // The enumerator receives the band bounds. Ranges whose start lies before the origin
            // keep that coordinate absolute rather than relative.
            IEnumerator enumerator = model.GetEnumerator(row, column, rowCount, columnCount);
            while (enumerator.MoveNext())
            {
                CellRange range = (CellRange)enumerator.Current;
                int rangeRow = range.Row;
                int rangeColumn = range.Column;
                int rangeRowCount = range.RowCount;
                int rangeColumnCount = range.ColumnCount;
                bool inside = false;
                // For a whole-row band the row origin is 0, so every range counts as inside. A
                // span at column 6 in a column band starting at 5 is stored as column 1.
                if (range.Row >= row)
                {
                    rangeRow = range.Row - row;
                    inside = true;
                }
                if (range.Column >= column)
                {
                    rangeColumn = range.Column - column;
                    inside = true;
                }
                if (inside)
                {
                    removedRanges.Add(range);
                    CellRange item = new CellRange(rangeRow, rangeColumn, rangeRowCount, rangeColumnCount);
                    list.Add(item);
                }
            }
            // Spans are removed only after enumeration ends, so the model is not modified while it
            // is being enumerated.
            foreach (CellRange removed in removedRanges)
            {
                model.Remove(removed.Row, removed.Column);
            }
            return list;
        }

        /// <summary>
        /// Puts extracted spans back after a multi-item move. Exactly one of toColumn and toRow is
        /// -1, and that one picks whether row or column coordinates are rebased. splitOffset is
        /// count minus movedCount, the number of leading items that were never moved.
        /// </summary>
        private void RestoreSpanRanges(ISheetSpanModel model, ArrayList ranges, int fromIndex, int toColumn, int toRow, int movedCount, int splitOffset)
        {
            // toColumn -1 means a row move. Column coordinates are kept unchanged, and row
            // coordinates are rebased.
            if (toColumn == -1)
            {
                toColumn = 0;
                // The offset is where the moved rows now begin, based on how many were actually
                // moved.
                int offset = this.GetSpanShiftOffset(fromIndex, toRow, movedCount);
                foreach (CellRange range in ranges)
                {
                    // Items at or past splitOffset were moved. After a complete move splitOffset
                    // is 0, so every span lands at offset plus its relative row.
                    if (range.Row >= splitOffset)
                    {
                        model.Add((offset + range.Row) - splitOffset, toColumn + range.Column, range.RowCount, range.ColumnCount);
                    }
                    else if (fromIndex < toRow)
                    {
                        // After a forward move stops early, the unmoved leading rows are still at
                        // fromIndex.
                        model.Add(fromIndex + range.Row, toColumn + range.Column, range.RowCount, range.ColumnCount);
                    }
                    else
                    {
                        // After a backward move stops early, the unmoved rows have shifted down by
                        // the movedCount rows that were inserted above them.
                        model.Add((fromIndex + range.Row) + movedCount, toColumn + range.Column, range.RowCount, range.ColumnCount);
                    }
                }
            }
            else if (toRow == -1)
            {
                // This is the column-move branch. It mirrors the row branch with rows and columns
                // swapped.
                toRow = 0;
                int offset = this.GetSpanShiftOffset(fromIndex, toColumn, movedCount);
                foreach (CellRange range in ranges)
                {
                    if (range.Column >= splitOffset)
                    {
                        // With from 1, to 5 and both columns moved, the offset is 4. A span at
                        // relative column 1 returns at column 5.
                        model.Add(toRow + range.Row, (offset + range.Column) - splitOffset, range.RowCount, range.ColumnCount);
                    }
                    else if (fromIndex < toColumn)
                    {
                        model.Add(toRow + range.Row, fromIndex + range.Column, range.RowCount, range.ColumnCount);
                    }
                    else
                    {
                        model.Add(toRow + range.Row, (fromIndex + range.Column) + movedCount, range.RowCount, range.ColumnCount);
                    }
                }
            }
        }

        /// <summary>
        /// Gives the first index of a block after it has moved. Forward from 1 to 5 with count 2
        /// ends at 4..5 and returns 4. Backward moves start the block at toIndex.
        /// </summary>
        private int GetSpanShiftOffset(int fromIndex, int toIndex, int count)
        {
            if (fromIndex < toIndex)
            {
                return (toIndex - count) + 1;
            }
            return toIndex;
        }

        /// <summary>
        /// Moves several columns. It checks spans and restrictions, and it always uses the current
        /// protection handling.
        /// </summary>
        public virtual void MoveColumn(int fromIndex, int toIndex, int columnCount, bool moveContent)
        {
            this.MoveColumnsInternal(fromIndex, toIndex, columnCount, moveContent, true, true);
        }

        /// <summary>
        /// Gets or sets whether updating the chart data source is stopped.
        /// </summary>
        /// <value>The <see cref="T:System.Boolean"></see> value.</value>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool StopUpdatingChartDataSource
        {
            // MoveColumnRange sets this same flag during each column step. It restores the
            // caller's value after a step that succeeds.
            get
            {
                return this.chartDataSourceUpdateStopped;
            }
            set
            {
                this.chartDataSourceUpdateStopped = value;
            }
        }

        internal void MoveColumnsInternal(int fromIndex, int toIndex, int count, bool moveContent, bool checkSpans, bool checkRestrictions, bool honorLegacyProtect = false)
        {
          this.MoveColumnsWithSpans(fromIndex, toIndex, count, moveContent, checkSpans, checkRestrictions, honorLegacyProtect);
        }

        /// <summary>
        /// Moves a block of count columns so that it lands at toIndex. It returns false if an
        /// outline cancels a mapping-only move. It throws MultipleColumnMovingException, carrying
        /// how many columns were moved, when a step fails.
        /// </summary>
        internal bool MoveColumnsWithSpans(int fromIndex, int toIndex, int count, bool moveContent, bool checkSpans, bool checkRestrictions, bool honorLegacyProtect = false)
        {
            string format = SpreadResources.ResourceStrings2.GetString("Exception.InvalidToIndexOutOfValidRange");
            string spannedCellsMessage = SpreadResources.ResourceStrings2.GetString("RalraNo.RangeOverSpanningCellMovingAttemptDetected");
            // The destination must not fall inside the source block. With from 2 and count 3, a
            // toIndex of 2, 3 or 4 throws.
            if ((fromIndex <= toIndex) && (toIndex < (fromIndex + count)))
            {
                throw new IndexOutOfRangeException(string.Format(format, toIndex, (toIndex + count) - 1));
            }
            int movedCount = 0;
            // Every restriction scope is checked. Each flag maps to its own exception, and the
            // checks run in order: spans, tables, array formulas, then enhanced sort.
            Permission tableOperateResult = this.GetColumnMoveRestrictions(fromIndex, toIndex, count, moveContent, checkSpans, Scope2.All);
            if ((tableOperateResult & Permission.Read1) == Permission.Read1)
            {
                throw new InvalidOperationException(spannedCellsMessage);
            }
            if ((tableOperateResult & Permission.Write) == Permission.Write)
            {
                throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveColumn.HaveTableNotSupportMoveIndex"));
            }
            if ((tableOperateResult & Permission.Execute) == Permission.Execute)
            {
                throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveColumn.HaveFormulaArrayNotSupportMoveIndex"));
            }
            if ((tableOperateResult & Permission.Read2) == Permission.Read2)
            {
                throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveColumn.HaveEnhancedSortNotSupportMoveIndex"));
            }

            // The outline test covers both the source and the destination extents of the block.
            if (!moveContent && this.worksheet.Layout.IsMovingRangeContainsOrIntersectsOutline(Math.Min(fromIndex, toIndex), Math.Max(fromIndex + count - 1, toIndex + count - 1), false))
            {
                return false;
            }

            // This stays false until the last single-column step, so only that step clears
            // isMoveInProgress and triggers repainting.
            this.isFinalColumnMoveStep = false;
            // The column header, column footer and sheet span models are each processed across
            // their own row counts.
            ISheetSpanModel[] modelArray = new ISheetSpanModel[] { this.columnHeaderSpanModel, this.columnFooterSpanModel, this.spanModel };
            Hashtable hashtable = new Hashtable();
            // Spans are lifted out before any column moves, and they are restored in the finally
            // block even if a step fails.
            if (moveContent)
            {
                hashtable.Add(modelArray[0], this.ExtractSpanRangesToMove(modelArray[0], -1, fromIndex, -1, count, this.ColumnHeaderRowCount, this.ColumnCount));
                hashtable.Add(modelArray[1], this.ExtractSpanRangesToMove(modelArray[1], -1, fromIndex, -1, count, this.ColumnFooterRowCount, this.ColumnCount));
                hashtable.Add(modelArray[2], this.ExtractSpanRangesToMove(modelArray[2], -1, fromIndex, -1, count, this.RowCount, this.ColumnCount));
            }
            // When the data model does not support grouping and conditional formatting has range
            // support, activeMoveCount is raised. This holds back repaints from every column step
            // of this move.
            bool suspendRangeGroupUpdate = !(this.dataModel is IGroupSupport) && this.conditionalFormattingModel is IRangeSupport;
            try
            {
                this.moveContextStack.Push(Quality.Quality6);
                if (suspendRangeGroupUpdate)
                {
                    this.activeMoveCount++;
                }
                // Shapes are moved once for the whole block. EndMoveColumns later reports only the
                // count actually moved.
                this.DrawingContainer.MoveShapes(-1, fromIndex, -1, toIndex, 0, count);
                if (fromIndex < toIndex)
                {
                    // A forward move sends the highest column first, and each later column goes
                    // one slot left of the one before. From 1, count 2, to 5: column 2 goes to 5,
                    // then column 1 goes to 4.
                    for (int i = count - 1; i >= 0; i--)
                    {
                        if (i == 0)
                        {
                            this.isFinalColumnMoveStep = true;
                        }
                        this.MoveColumnRange(fromIndex + i, toIndex - movedCount, moveContent, false, checkRestrictions, honorLegacyProtect);
                        movedCount++;
                    }
                }
                else
                {
                    for (int j = count - 1; j >= 0; j--)
                    {
                        if (j == 0)
                        {
                            this.isFinalColumnMoveStep = true;
                        }
                        // In a backward move each step pushes the remaining block right by one,
                        // and adding movedCount follows that shift. From 5, count 2, to 1: column
                        // 6 goes to 1, then the old column 5, now at 6, goes to 1. The result is
                        // the old columns 5 and 6 at 1 and 2.
                        this.MoveColumnRange((fromIndex + j) + movedCount, toIndex, moveContent, false, checkRestrictions, honorLegacyProtect);
                        movedCount++;
                    }
                }
                // Formulas are reloaded once after all steps, in addition to any reloads a step
                // may already have done.
                this.ReloadFormulas();
            }
            catch (System.Exception exception)
            {
                this.isMoveInProgress = false;
                // The wrapped exception carries movedCount, so callers know how far the move got.
                // The finally block still restores the spans based on that count.
                throw new MultipleColumnMovingException(movedCount, exception);
            }
            finally
            {
                this.moveContextStack.Pop();
                this.DrawingContainer.EndMoveColumns(fromIndex, toIndex, movedCount);
                if (suspendRangeGroupUpdate)
                {
                    this.activeMoveCount--;
                }
                if (moveContent)
                {
                    foreach (ISheetSpanModel model in hashtable.Keys)
                    {
                        // Each span model's saved ranges go back relative to fromIndex and
                        // toIndex, with splitOffset telling moved columns apart from unmoved ones.
                        this.RestoreSpanRanges(model, (ArrayList)hashtable[model], fromIndex, toIndex, -1, movedCount, count - movedCount);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a flag set of what blocks a column move: Read1 for a span conflict, Write for a
        /// table in the moved range, and Execute for a multi-cell array formula. The scope picks
        /// which checks run. It returns None when none apply.
        /// </summary>
        internal Permission GetColumnMoveRestrictions(int fromIndex, int toIndex, int count, bool moveContent, bool checkSpans, Scope2 scope)
        {
            Permission result = Permission.None;
            bool restricted = false;
            if ((scope & Scope2.Local) != Scope2.None)
            {
                // Spans are checked only when content moves and the caller asks for a span check.
                if (moveContent && checkSpans)
                {
                    if (this.HasInsertSpanConflict(-1, fromIndex, -1, toIndex, -1, count))
                    {
                        result |= Permission.Read1;
                        restricted = true;
                    }
                }
            }
            if ((scope & Scope2.Shared) != Scope2.None)
            {
                if (this.TableModel.Count > 0)
                {
                    if (this.TableViewManager.IntersectsMovedRange(-1, fromIndex, -1, toIndex, -1, count))
                    {
                        result |= Permission.Write;
                        restricted = true;
                    }
                }
            }
            if ((scope & Scope2.Global) != Scope2.None)
            {
                // The array-formula test covers every worksheet row in the source columns, from
                // fromIndex for count columns.
                if (this.worksheet.ContainMultiCellsArrayFormula(0, fromIndex, ((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).RowCount, count))
                {
                    result |= Permission.Execute;
                    restricted = true;
                }
            }
            if (restricted)
            {
                return result;
            }
            return Permission.None;
        }

        /// <summary>
        /// Row counterpart of GetColumnMoveRestrictions, with the same flags.
        /// </summary>
        internal Permission GetRowMoveRestrictions(int fromIndex, int toIndex, int count, bool moveContent, bool checkSpans, Scope2 scope)
        {
            Permission result = Permission.None;
            bool restricted = false;

            if ((((scope & Scope2.Local) != Scope2.None) && (moveContent && checkSpans)) && this.HasInsertSpanConflict(fromIndex, -1, toIndex, -1, count, -1))
            {
                result |= Permission.Read1;
                restricted = true;
            }

            if ((scope & Scope2.Shared) != Scope2.None)
            {
                var hasTables = this.TableModel.Count > 0;
                if (hasTables)
                {
                    // Unlike the column version, any table makes a mapping-only row move
                    // restricted, whatever rows it covers.
                    if (!moveContent || this.TableModel.IntersectsMovedRange(fromIndex, -1, toIndex, -1, count, -1))
                    {
                        result |= Permission.Write;
                        restricted = true;
                    }
                }
            }

            // The array-formula test covers the source rows across every worksheet column.
            if ((((scope & Scope2.Global) != Scope2.None) && this.worksheet.ContainMultiCellsArrayFormula(fromIndex, 0, count, ((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).ColumnCount)))
            {
                result |= Permission.Execute;
                restricted = true;
            }

            if (restricted)
            {
                return result;
            }
            return Permission.None;
        }

        /// <summary>
        /// Moves several rows with span and restriction checks enabled.
        /// </summary>
        public virtual void MoveRow(int fromIndex, int toIndex, int rowCount, bool moveContent)
        {
            this.MoveRow(fromIndex, toIndex, rowCount, moveContent, true, true);
        }

        internal virtual void MoveRow(int fromIndex, int toIndex, int count, bool moveContent, bool checkSpans, bool checkRestrictions, bool honorLegacyProtect = false)
        {
            this.MoveRowsWithSpans(fromIndex, toIndex, count, moveContent, checkSpans, checkRestrictions, honorLegacyProtect);
        }

        /// <summary>
        /// Row counterpart of MoveColumnsWithSpans. It also takes an unbound new row out of the
        /// block and puts it back after the move. It throws MultipleRowMovingException, carrying
        /// the number of rows moved, when a step fails.
        /// </summary>
        internal bool MoveRowsWithSpans(int fromIndex, int toIndex, int count, bool moveContent, bool checkSpans, bool checkRestrictions, bool honorLegacyProtect = false)
        {
            string format = SpreadResources.ResourceStrings2.GetString("Exception.InvalidToIndexOutOfValidRange");
            // Overlapping destinations are rejected. With from 4 and count 2, a toIndex of 4 or 5
            // throws.
            if ((fromIndex <= toIndex) && (toIndex < (fromIndex + count)))
            {
                throw new IndexOutOfRangeException(string.Format(format, toIndex, (toIndex + count) - 1));
            }
            // Row-move failures use their own messages. Tables and array formulas raise
            // NotSupportedException rather than InvalidOperationException.
            Permission tableOperateResult = this.GetRowMoveRestrictions(fromIndex, toIndex, count, moveContent, checkSpans, Scope2.All);
            if ((tableOperateResult & Permission.Read1) == Permission.Read1)
            {
                throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("Exception.MoveRange.SpannedCells"));
            }
            if ((tableOperateResult & Permission.Write) == Permission.Write)
            {
                throw new System.NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveRow.HaveTableNotSupportMoveIndex"));
            }
            if ((tableOperateResult & Permission.Execute) == Permission.Execute)
            {
                throw new System.NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveRow.HaveFormulaArrayNotSupportMoveIndex"));
            }

            if (!moveContent && this.worksheet.Layout.IsMovingRangeContainsOrIntersectsOutline(Math.Min(fromIndex, toIndex), Math.Max(fromIndex + count - 1, toIndex + count - 1), true))
            {
                return false;
            }

            int movedCount = 0;
            // invalidateOnMove stays false until the last step, in the same way as
            // isFinalColumnMoveStep for columns.
            this.invalidateOnMove = false;
            // The new row's model index is recorded so its view index can be found again after a
            // mapping-only move.
            int modelRowFromViewRow = this.GetModelRowFromViewRow(this.UnBoundNewRowIndex);
            Hashtable hashtable = new Hashtable();
            if (moveContent)
            {
                // Row header and sheet spans are lifted out across all of their columns.
                hashtable.Add(this.rowHeaderSpanModel, this.ExtractSpanRangesToMove(this.rowHeaderSpanModel, fromIndex, -1, count, -1, this.RowCount, this.RowHeaderColumnCount));
                hashtable.Add(this.spanModel, this.ExtractSpanRangesToMove(this.spanModel, fromIndex, -1, count, -1, this.RowCount, this.ColumnCount));
            }
            bool suspendRangeGroupUpdate = !(this.dataModel is IGroupSupport) && (this.conditionalFormattingModel is IRangeSupport);
            try
            {
                this.moveContextStack.Push(Quality.Quality5);
                if (suspendRangeGroupUpdate)
                {
                    this.activeMoveCount++;
                }
                int originalCount = count;
                int unBoundNewRowIndex = this.UnBoundNewRowIndex;
                // If content moves and the unbound new row lies inside the block, it is removed
                // first and count drops by one. It is added back later at the same offset from the
                // destination.
                if ((((this.CanAddNew && this.DataAllowAddNewInternal) && moveContent) && ((fromIndex + originalCount) > this.UnBoundNewRowIndex)) && (fromIndex <= this.UnBoundNewRowIndex))
                {
                    count--;
                    this.isAddingNewRow = true;
                    try
                    {
                        this.RemoveRows(this.UnBoundNewRowIndex, 1);
                    }
                    finally
                    {
                        this.isAddingNewRow = false;
                    }
                    // The new row is marked as absent until it is added again after the move.
                    this.UnBoundNewRowIndex = -1;
                }
                // Shapes are moved with the possibly reduced count.
                this.DrawingContainer.MoveShapes(fromIndex, -1, toIndex, -1, count, 0);
                if (fromIndex < toIndex)
                {
                    // The step order is the same as for columns: the highest row goes first.
                    // Forward steps target toIndex minus movedCount, and backward steps add
                    // movedCount to the source.
                    for (int i = count - 1; i >= 0; i--)
                    {
                        if (i == 0)
                        {
                            this.invalidateOnMove = true;
                        }
                        this.MoveRows(fromIndex + i, toIndex - movedCount, moveContent, false, checkRestrictions, honorLegacyProtect);
                        movedCount++;
                    }
                }
                else
                {
                    for (int j = count - 1; j >= 0; j--)
                    {
                        if (j == 0)
                        {
                            this.invalidateOnMove = true;
                        }
                        this.MoveRows((fromIndex + j) + movedCount, toIndex, moveContent, false, checkRestrictions, honorLegacyProtect);
                        movedCount++;
                    }
                }
                // The test uses the saved index, because UnBoundNewRowIndex is now -1. With from
                // 4, new row 5 and to 10, the row is added at 11.
                if ((((this.CanAddNew && this.DataAllowAddNewInternal) && moveContent) && ((fromIndex + originalCount) > unBoundNewRowIndex)) && (fromIndex <= unBoundNewRowIndex))
                {
                    this.AddUnboundRow((toIndex + unBoundNewRowIndex) - fromIndex);
                }

                // A mapping-only move leaves the new row's model index unchanged, so its view
                // index is looked up again from that model row before formulas are reloaded.
                if (!moveContent)
                {
                    this.UnBoundNewRowIndex = this.GetViewRowFromModelRow(modelRowFromViewRow);
                    this.ReloadFormulas();
                }
            }
            catch (System.Exception exception)
            {
                this.isMoveInProgress = false;
                throw new MultipleRowMovingException(movedCount, exception);
            }
            finally
            {
                this.moveContextStack.Pop();
                if (suspendRangeGroupUpdate)
                {
                    this.activeMoveCount--;
                }
                // EndMoveRows receives the rows actually moved, so shapes finish consistently
                // after a partial failure.
                this.DrawingContainer.EndMoveRows(fromIndex, toIndex, movedCount);
                if (moveContent)
                {
                    foreach (ISheetSpanModel model in hashtable.Keys)
                    {
                        // splitOffset uses the possibly reduced count. The restore rules are the
                        // same as for column spans.
                        this.RestoreSpanRanges(model, (ArrayList)hashtable[model], fromIndex, -1, toIndex, movedCount, count - movedCount);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Moves a single row. It checks tables and outlines but not array formulas or spans.
        /// </summary>
        public virtual void MoveRow(int fromIndex, int toIndex, bool moveContent)
        {
            if (fromIndex == toIndex)
            {
                return;
            }
            // Any table that intersects the moved row blocks the move, whether or not content
            // moves.
            if (this.TableModel.Count > 0 && this.TableModel.IntersectsMovedRange(fromIndex, -1, toIndex, -1, 1, -1))
            {
                throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveRow.HaveTableNotSupportMoveIndex"));
            }

            if (!moveContent && this.TableModel.Count > 0)
            {
                throw new System.NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveRow.HaveTableNotSupportMoveIndex"));
            }

            // An outline between the indexes makes a mapping-only move return with no change and
            // no exception.
            if (!moveContent && this.worksheet.Layout.IsMovingRangeContainsOrIntersectsOutline(Math.Min(fromIndex, toIndex), Math.Max(fromIndex, toIndex), true))
            {
                return;
            }

            try
            {
                // Rows push a different context value than columns. The finally block pops it even
                // if MoveRows throws.
                this.moveContextStack.Push(Quality.Quality5);
                this.DrawingContainer.MoveShapes(fromIndex, -1, -1, -1, 1, 0);
                this.MoveRows(fromIndex, toIndex, moveContent, true, true);
                this.DrawingContainer.EndMoveRows(fromIndex, toIndex, 1);
            }
            finally
            {
                this.moveContextStack.Pop();
            }
        }
    }
}
