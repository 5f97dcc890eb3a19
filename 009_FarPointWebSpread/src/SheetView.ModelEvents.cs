/*
 * Keeps a sheet's many parallel models in step whenever one of its data models changes shape.
 * OnDataModelChanged sorts each change by event type and by which of the sheet's data models
 * raised it (main, row header, column header, column footer or sheet corner), then calls the
 * matching OnAdd or OnRemove handler. The main-area handlers first shift the stored index maps and
 * the sorted column, then pass the same range to every axis, style, span, selection and header or
 * footer model that supports range edits. For ModelUpdated, which carries no exact range, each
 * model's count is compared with the matching axis or header count and the difference is added or
 * removed at the end. Header handlers and corner reconciliation share boolean flags, so corner
 * rows or columns are not added or removed twice when the corner itself started the change. The
 * file also installs the default named styles, picks cell types for bound columns from their data
 * types, and exposes a few data-related properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web.UI;
using ComponentModel = System.ComponentModel;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Design;
using FarPoint.Web.Spread;
using SpreadModel = FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    public partial class SheetView : SpreadModel.ISerializeSupport,SpreadModel.ISerializeSettings,SpreadModel.ISerializeStyles,SpreadModel.ISerializeData,SpreadModel.ISerializePresentation
    {

        #region generic events that propergate events
        /// <summary> 
        /// Called when data model has been changed.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arg</param>
        protected void OnDataModelChanged(object sender, SpreadModel.SheetDataModelEventArgs e)
        {
            // Changes raised while deserializing are dropped, unless loadingDataOnly is set; in
            // that case they are handled like any other change.
            if (deserializing && !loadingDataOnly)
            {
                return;
            }
            // Each case compares the sender by reference with the sheet's own data models. A
            // sender that matches none of them, or an event type not listed, does nothing.
            switch (e.Type)
            {
                // Column insertions are handled only when they come from the main, row header or
                // corner data model. Column header and footer columns follow the main area through
                // OnAddColumns instead.
                case SpreadModel.SheetDataModelEventType.ColumnsAdded:
                    if (sender == this.dataModel)
                    {
                        OnAddColumns(e.Column, e.ColumnCount);
                    }
                    else if (sender == this.rowHeaderDataModel)
                    {
                        OnAddRowHeaderColumns(e.Column, e.ColumnCount);
                    }
                    else if (sender == this.sheetCornerDataModel)
                    {
                        OnAddSheetCornerColumns(e.Column, e.ColumnCount);
                    }
                    break;
                // Row insertions are handled from the main, column header, corner and column
                // footer models. Row header rows follow the main area through OnAddRows.
                case SpreadModel.SheetDataModelEventType.RowsAdded:
                    if (sender == this.dataModel)
                    {
                        OnAddRows(e.Row, e.RowCount);
                    }
                    else if (sender == this.columnHeaderDataModel)
                    {
                        OnAddColumnHeaderRows(e.Row, e.RowCount);
                    }
                    else if (sender == this.sheetCornerDataModel)
                    {
                        OnAddSheetCornerRows(e.Row, e.RowCount);
                    }
                    else if (sender == this.columnFooterDataModel)
                    {
                        OnAddColumnFooterRows(e.Row, e.RowCount);
                    }
                    break;
                // Mirrors the ColumnsAdded case, using the same senders and removal handlers.
                case SpreadModel.SheetDataModelEventType.ColumnsRemoved:
                    if (sender == this.dataModel)
                    {
                        OnRemoveColumns(e.Column, e.ColumnCount);
                    }
                    else if (sender == this.rowHeaderDataModel)
                    {
                        OnRemoveRowHeaderColumns(e.Column, e.ColumnCount);
                    }
                    else if (sender == this.sheetCornerDataModel)
                    {
                        OnRemoveSheetCornerColumns(e.Column, e.ColumnCount);
                    }
                    break;
                // Mirrors the RowsAdded case, using the same senders and removal handlers.
                case SpreadModel.SheetDataModelEventType.RowsRemoved:
                    if (sender == this.dataModel)
                    {
                        OnRemoveRows(e.Row, e.RowCount);
                    }
                    else if (sender == this.columnHeaderDataModel)
                    {
                        OnRemoveColumnHeaderRows(e.Row, e.RowCount);
                    }
                    else if (sender == this.sheetCornerDataModel)
                    {
                        OnRemoveSheetCornerRows(e.Row, e.RowCount);
                    }
                    else if (sender == this.columnFooterDataModel)
                    {
                        OnRemoveColumnFooterRows(e.Row, e.RowCount);
                    }
                    break;
                // ModelUpdated gives no changed range, so each branch rebuilds one by comparing
                // the sender's count with the count the matching models already hold.
                case SpreadModel.SheetDataModelEventType.ModelUpdated:
                    int dCount;
                    int tmpCount;
                    int tmpCount2;
                    if (sender == this.dataModel)
                    {
                        // A child view whose ParentRowIndex is negative is detached from its
                        // parent's childViews and is not resynchronized.
                        if (Parent != null && ParentRowIndex < 0)
                        {
                            Parent.childViews.Remove(this);
                        }
                        else
                        {
                            // The row header data model's row count stands for the rows the
                            // dependent models hold. For example, with 10 data rows and 7 header
                            // rows, 3 rows are added at e.Row when it is zero or more, otherwise
                            // at 7. With 5 data rows and 7 header rows, OnRemoveRows(5, 2) trims
                            // the tail.
                            int rCount = this.dataModel.RowCount;
                            dCount = this.rowHeaderDataModel.RowCount;
                            if (rCount > dCount)
                            {
                                if (e.Row >= 0)
                                {
                                    OnAddRows(e.Row, rCount - dCount);
                                }
                                else
                                {
                                    OnAddRows(dCount, rCount - dCount);
                                }
                            }
                            else if (rCount < dCount)
                            {
                                OnRemoveRows(rCount, dCount - rCount);
                            }
                            // Columns are checked against the column header data model. With 8
                            // data columns and 6 header columns, OnAddColumns(6, 2) runs; with 4
                            // and 6, OnRemoveColumns(4, 2) runs.
                            int cCount = this.dataModel.ColumnCount;
                            dCount = this.columnHeaderDataModel.ColumnCount;
                            if (cCount > dCount)
                            {
                                OnAddColumns(dCount, cCount - dCount);
                            }
                            else if (cCount < dCount)
                            {
                                OnRemoveColumns(cCount, dCount - cCount);
                            }
                            // Both counts are read again here. OnAddColumns and OnRemoveColumns
                            // already resize the footer data model when it supports IRangeSupport,
                            // so this pass only acts on a difference that remains after the header
                            // pass.
                            cCount = this.dataModel.ColumnCount;
                            dCount = this.columnFooterDataModel.ColumnCount;
                            if (cCount > dCount)
                            {
                                OnAddColumns(dCount, cCount - dCount);
                            }
                            else if (cCount < dCount)
                            {
                                OnRemoveColumns(cCount, dCount - cCount);
                            }
                            // Reapplies automatic cell types now that the bound columns may have
                            // changed.
                            InitColumns();
                        }
                    }
                    else if (sender == this.columnHeaderDataModel)
                    {
                        // Header rows are reconciled only when the header row axis supports
                        // IMovable, because its Count is the reference. For example, 3 header data
                        // rows against an axis count of 1 calls OnAddColumnHeaderRows(1, 2).
                        if (this.columnHeaderRowAxisModel is SpreadModel.IMovable)
                        {
                            tmpCount = this.columnHeaderDataModel.RowCount;
                            tmpCount2 = ((SpreadModel.IMovable)this.columnHeaderRowAxisModel).Count;
                            if (tmpCount > tmpCount2)
                            {
                                OnAddColumnHeaderRows(tmpCount2, tmpCount - tmpCount2);
                            }
                            else if (tmpCount < tmpCount2)
                            {
                                OnRemoveColumnHeaderRows(tmpCount, tmpCount2 - tmpCount);
                            }
                        }
                    }
                    else if (sender == this.columnFooterDataModel)
                    {
                        // Same count comparison as the header branch, using the footer row axis.
                        if (this.columnFooterRowAxisModel is SpreadModel.IMovable)
                        {
                            tmpCount = this.columnFooterDataModel.RowCount;
                            tmpCount2 = ((SpreadModel.IMovable)this.columnFooterRowAxisModel).Count;
                            if (tmpCount > tmpCount2)
                            {
                                OnAddColumnFooterRows(tmpCount2, tmpCount - tmpCount2);
                            }
                            else if (tmpCount < tmpCount2)
                            {
                                OnRemoveColumnFooterRows(tmpCount, tmpCount2 - tmpCount);
                            }
                        }
                    }
                    else if (sender == this.rowHeaderDataModel)
                    {
                        // Row header columns are compared with the row header column axis count.
                        // An excess is added or removed at the end of the axis.
                        if (this.rowHeaderColumnAxisModel is SpreadModel.IMovable)
                        {
                            int tmpDCount = this.rowHeaderDataModel.ColumnCount;
                            int rDCount = ((SpreadModel.IMovable)this.rowHeaderColumnAxisModel).Count;
                            if (tmpDCount > rDCount)
                            {
                                OnAddRowHeaderColumns(rDCount, tmpDCount - rDCount);
                            }
                            else if (tmpDCount < rDCount)
                            {
                                OnRemoveRowHeaderColumns(tmpDCount, rDCount - tmpDCount);
                            }
                        }
                    }
                    else if (sender == this.sheetCornerDataModel)
                    {
                        // Corner rows are matched to the column header row axis and corner columns
                        // to the row header column axis, so both axes must support IMovable.
                        if (this.rowHeaderColumnAxisModel is SpreadModel.IMovable
                            && this.columnHeaderRowAxisModel is SpreadModel.IMovable)
                        {
                            tmpCount = this.sheetCornerDataModel.RowCount;
                            tmpCount2 = ((SpreadModel.IMovable)this.columnHeaderRowAxisModel).Count;
                            if (tmpCount > tmpCount2)
                            {
                                // Setting this flag first tells OnAddColumnHeaderRows to leave the
                                // corner data model alone, because the corner already holds the
                                // new rows.
                                this.cornerDataModelRowsAdded = true;
                                OnAddColumnHeaderRows(tmpCount2, tmpCount - tmpCount2);
                            }
                            else if (tmpCount < tmpCount2)
                            {
                                // Tells OnRemoveColumnHeaderRows not to remove the same rows from
                                // the corner model a second time.
                                this.cornerDataModelRowsRemoved = true;
                                OnRemoveColumnHeaderRows(tmpCount, tmpCount2 - tmpCount);
                            }
                            int tmpDCount = this.sheetCornerDataModel.ColumnCount;
                            int rDCount = ((SpreadModel.IMovable)this.rowHeaderColumnAxisModel).Count;
                            if (tmpDCount > rDCount)
                            {
                                // Same guard for columns. OnAddRowHeaderColumns checks it before
                                // it adds columns to the corner model.
                                this.cornerDataModelColumnsAdded = true;
                                OnAddRowHeaderColumns(rDCount, tmpDCount - rDCount);
                            }
                            else if (tmpDCount < rDCount)
                            {
                                // Keeps OnRemoveRowHeaderColumns from removing the corner's
                                // columns again.
                                this.cornerDataModelColumnsRemoved = true;
                                OnRemoveRowHeaderColumns(tmpDCount, rDCount - tmpDCount);
                            }
                        }

                    }
                    break;
            }
        }
        /// <summary>
        /// columnIndexes holds stored column numbers in its slots, and NextNonNull skips empty
        /// slots. Every stored number at or after the insertion point rises by count, then count
        /// empty slots are inserted at column. For example, inserting 2 at 3 turns a stored 5 into
        /// 7, leaves 2 unchanged, and moves a sortedColumn of 4 to 6.
        /// </summary>
        [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
        protected void SyncIndexOnAddColumns(int column, int count)
        {
            if (sortedColumn >= 0 && sortedColumn >= column)
            {
                sortedColumn += count;
            }

            // Starting at -1 makes the first NextNonNull call land on the first filled slot. The
            // loop ends when it hands back -1.
            int index = -1;
            columnIndexes.NextNonNull(ref index);
            while (index > -1)
            {
                if ((int)columnIndexes[index] >= column)
                {
                    columnIndexes[index] = (int)columnIndexes[index] + count;
                }
                columnIndexes.NextNonNull(ref index);
            }
            // The slots are inserted after the values are shifted. Inserting first would move
            // existing entries and change which slots the walk visits.
            columnIndexes.InsertRange(column, count);
        }


        /// <summary>
        /// Responsible for sync index
        /// </summary>
        /// <param name="row">row to sync</param>
        /// <param name="count">count</param>
        [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
        protected void SyncIndexOnAddRows(int row, int count)
        {
            // Same shifting as for columns, applied to rowIndexes. There is no sorted row to
            // adjust.
            int index = -1;
            rowIndexes.NextNonNull(ref index);
            while (index > -1)
            {
                if ((int)rowIndexes[index] >= row)
                {
                    rowIndexes[index] = (int)rowIndexes[index] + count;
                }
                rowIndexes.NextNonNull(ref index);
            }
            rowIndexes.InsertRange(row, count);
            // rowState gets matching empty slots, so its per-row entries stay aligned by position
            // with the rows.
            rowState.InsertRange(row, count);
        }



        /// <summary>
        /// Synchronize index after columns removed
        /// </summary>
        /// <param name="column">column</param>
        /// <param name="count">count</param>
        [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
        protected void SyncIndexOnRemoveColumns(int column, int count)
        {
            // A sorted column inside the removed range is cleared to -1, and one after it moves
            // down. For example, removing 2 columns at 3 turns a sortedColumn of 4 into -1 and one
            // of 6 into 4.
            if (sortedColumn >= 0 && sortedColumn >= column)
            {
                if (sortedColumn < column + count)
                {
                    sortedColumn = -1;
                }
                else
                {
                    sortedColumn -= count;
                }
            }
            // Empty slots are filled with their own position so every entry can be unboxed as an
            // int below. Unboxing a null entry would throw.
            int i = 0;
            for (i = 0; i < columnIndexes.DataLength; i++)
            {
                if (columnIndexes[i] == null)
                {
                    columnIndexes[i] = i;
                }
            }
            // The full length is saved before entries are deleted, so the final length can be set
            // to exactly count fewer than before.
            int count2 = columnIndexes.Length;
            // Deletes every entry whose stored number lies in [column, column + count). The index
            // only advances when nothing is removed, because a removal shifts the next entry into
            // the current slot.
            for (i = 0; i < columnIndexes.DataLength; )
            {
                int tmp = (int)columnIndexes[i];
                if (tmp >= column && tmp < column + count)
                {
                    columnIndexes.RemoveRange(i, 1);
                }
                else
                {
                    i++;
                }
            }
            // The entries left are outside the removed range, so those greater than column lie
            // after it and move down by count. For example, removing 2 at 3 turns a stored 6 into
            // 4.
            for (i = 0; i < columnIndexes.DataLength; i++)
            {
                if ((int)columnIndexes[i] > column)
                {
                    columnIndexes[i] = (int)columnIndexes[i] - count;
                }
            }
            // Setting Length fixes the logical size at the old length minus count, however many
            // filled entries were actually deleted.
            columnIndexes.Length = count2 - count;
        }

        /// <summary>
        /// Synchronize indexes after rows removed
        /// </summary>
        /// <param name="row">row</param>
        /// <param name="count">count</param>
        [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
        protected void SyncIndexOnRemoveRows(int row, int count)
        {
            // Fills empty row slots with their own position for the same reason as in
            // SyncIndexOnRemoveColumns, so each value can be unboxed below.
            int i = 0;
            for (i = 0; i < rowIndexes.DataLength; i++)
            {
                if (rowIndexes[i] == null)
                {
                    rowIndexes[i] = i;
                }
            }
            int count2 = rowIndexes.Length;
            // Removes entries whose stored row falls in the deleted range, without advancing past
            // the entry that shifts into the freed slot.
            for (i = 0; i < rowIndexes.DataLength; )
            {
                int tmp = (int)rowIndexes[i];
                if (tmp >= row && tmp < row + count)
                {
                    rowIndexes.RemoveRange(i, 1);
                }
                else
                {
                    i++;
                }
            }
            // Surviving rows after the removed range move down by count. For example, removing 3
            // rows at 2 turns a stored 7 into 4.
            for (i = 0; i < rowIndexes.DataLength; i++)
            {
                if ((int)rowIndexes[i] > row)
                {
                    rowIndexes[i] = (int)rowIndexes[i] - count;
                }
            }
            rowIndexes.Length = count2 - count;
            // rowState is trimmed by position, not by stored value, so it stays aligned with the
            // remaining rows.
            rowState.RemoveRange(row, count);
        }

        /// <summary>
        /// Called when colums added
        /// </summary>
        /// <param name="column">colum to add</param>
        /// <param name="count">count</param>
        protected virtual void OnAddColumns(int column, int count)
        {
            // The index maps are synced first, then every model that implements IMovable or
            // IRangeSupport gets the same range. Models that don't implement them are skipped. Row
            // header models are left alone because columns are added only to the main area, column
            // header and column footer.
            SyncIndexOnAddColumns(column, count);

            if (this.columnAxisModel is SpreadModel.IMovable)
            {
                ((SpreadModel.IMovable)this.columnAxisModel).Add(column, count);
            }
            if (this.columnHeaderDataModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnHeaderDataModel).AddColumns(column, count);
            }
            if (this.columnHeaderStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnHeaderStyleModel).AddColumns(column, count);
            }
            if (this.columnHeaderSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnHeaderSpanModel).AddColumns(column, count);
            }
            if (this.selectionModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.selectionModel).AddColumns(column, count);
            }
            if (this.spanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.spanModel).AddColumns(column, count);
            }
            if (this.styleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.styleModel).AddColumns(column, count);
            }
            // Resizing the footer data model here keeps its column count equal to the main area's,
            // which the ModelUpdated footer check relies on.
            if (this.columnFooterDataModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnFooterDataModel).AddColumns(column, count);
            }
            if (this.columnFooterStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnFooterStyleModel).AddColumns(column, count);
            }
            if (this.columnFooterSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnFooterSpanModel).AddColumns(column, count);
            }
        }

        /// <summary>
        /// Called when row header columns added
        /// </summary>
        /// <param name="column">column to add</param>
        /// <param name="count">count to add</param>
        protected virtual void OnAddRowHeaderColumns(int column, int count)
        {
            // Only row header axis, style and span models are changed here, plus the corner data
            // model, whose columns track the row header's columns.
            if (this.rowHeaderColumnAxisModel is SpreadModel.IMovable)
            {
                ((SpreadModel.IMovable)this.rowHeaderColumnAxisModel).Add(column, count);
            }
            if (this.rowHeaderStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.rowHeaderStyleModel).AddColumns(column, count);
            }
            if (this.rowHeaderSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.rowHeaderSpanModel).AddColumns(column, count);
            }
            // This flag is raised only while the corner update below runs and is cleared straight
            // after.
            this.rowHeaderDataModelColumnsAdded = true;
            // The corner data model is skipped when the corner itself raised the change
            // (cornerDataModelColumnsAdded), because it already has the columns.
            if (!this.cornerDataModelColumnsAdded)
            {
                ((SpreadModel.IRangeSupport)this.sheetCornerDataModel).AddColumns(column, count);
            }
            this.rowHeaderDataModelColumnsAdded = false;

        }

        /// <summary>
        /// Called before rows added
        /// </summary>
        /// <param name="row">row index</param>
        /// <param name="count">count</param>
        protected virtual void OnAddRows(int row, int count)
        {
            // Updates the row index map and rowState before the models grow, so stored row numbers
            // already point past the new rows.
            SyncIndexOnAddRows(row, count);

            if (this.rowAxisModel is SpreadModel.IMovable)
            {
                ((SpreadModel.IMovable)this.rowAxisModel).Add(row, count);
            }
            // The row header data model gains the rows as well. Its row count is the reference
            // that ModelUpdated compares the main data model against.
            if (this.rowHeaderDataModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.rowHeaderDataModel).AddRows(row, count);
            }
            if (this.rowHeaderStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.rowHeaderStyleModel).AddRows(row, count);
            }
            if (this.rowHeaderSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.rowHeaderSpanModel).AddRows(row, count);
            }
            // The same range goes to the selection, span and style models so their cell ranges
            // shift with the rows. Column header and footer models aren't touched because they
            // have no data rows.
            if (this.selectionModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.selectionModel).AddRows(row, count);
            }
            if (this.spanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.spanModel).AddRows(row, count);
            }
            if (this.styleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.styleModel).AddRows(row, count);
            }
        }

        /// <summary>
        /// Called when column Header rows added 
        /// </summary>
        /// <param name="row">row to add</param>
        /// <param name="count">count to add</param>
        protected virtual void OnAddColumnHeaderRows(int row, int count)
        {
            // Column header rows are added to the header's axis, style and span models, and to the
            // corner data model, whose rows track the column header's rows.
            if (this.columnHeaderRowAxisModel is SpreadModel.IMovable)
            {
                ((SpreadModel.IMovable)this.columnHeaderRowAxisModel).Add(row, count);
            }
            if (this.columnHeaderStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnHeaderStyleModel).AddRows(row, count);
            }
            if (this.columnHeaderSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnHeaderSpanModel).AddRows(row, count);
            }
            // The flag is raised around the corner update and cleared right after, so it is only
            // true while that update runs.
            this.columnHeaderDataModelRowsAdded = true;
            // Skipped when the change started from the sheet corner (cornerDataModelRowsAdded),
            // which already holds the new rows.
            if (!this.cornerDataModelRowsAdded)
            {
                ((SpreadModel.IRangeSupport)this.sheetCornerDataModel).AddRows(row, count);
            }
            this.columnHeaderDataModelRowsAdded = false;

        }

        /// <summary>
        ///  Called when column footer rows added
        /// </summary>
        /// <param name="row">row to add</param>
        /// <param name="count">count to add</param>
        protected virtual void OnAddColumnFooterRows(int row, int count)
        {
            // Footer rows affect only the footer's own axis, style and span models. The corner is
            // not involved.
            if (this.columnFooterRowAxisModel is SpreadModel.IMovable)
            {
                ((SpreadModel.IMovable)this.columnFooterRowAxisModel).Add(row, count);
            }
            if (this.columnFooterStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnFooterStyleModel).AddRows(row, count);
            }
            if (this.columnFooterSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnFooterSpanModel).AddRows(row, count);
            }
        }

        /// <summary>
        /// Forwards aggregate requests to RalraNo when it is set; otherwise the request is ignored.
        /// </summary>
        private void OnAggregate(object sender, SpreadModel.AggregateArgs e)
        {
            if (this.RalraNo != null)
            {
                this.RalraNo.OnAggregate(e);
            }
        }

        /// <summary>
        /// Called when columns removed
        /// </summary>
        /// <param name="column">column to remove</param>
        /// <param name="count">count to remove</param>
        protected virtual void OnRemoveColumns(int column, int count)
        {
            // The index maps are synced before the models shrink. This also clears sortedColumn
            // when the sorted column itself is removed.
            SyncIndexOnRemoveColumns(column, count);

            if (this.columnAxisModel is SpreadModel.IMovable)
            {
                ((SpreadModel.IMovable)this.columnAxisModel).Remove(column, count);
            }
            if (this.columnHeaderDataModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnHeaderDataModel).RemoveColumns(column, count);
            }
            if (this.columnHeaderStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnHeaderStyleModel).RemoveColumns(column, count);
            }
            if (this.columnHeaderSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnHeaderSpanModel).RemoveColumns(column, count);
            }
            if (this.selectionModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.selectionModel).RemoveColumns(column, count);
            }
            if (this.spanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.spanModel).RemoveColumns(column, count);
            }
            if (this.styleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.styleModel).RemoveColumns(column, count);
            }
            // The footer data model is trimmed too, keeping its column count equal to the main
            // area's.
            if (this.columnFooterDataModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnFooterDataModel).RemoveColumns(column, count);
            }
            if (this.columnFooterStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnFooterStyleModel).RemoveColumns(column, count);
            }
            if (this.columnFooterSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnFooterSpanModel).RemoveColumns(column, count);
            }
        }

        /// <summary>
        /// Called when row header columns removed
        /// </summary>
        /// <param name="column">column to remove</param>
        /// <param name="count">count to remove</param>
        protected virtual void OnRemoveRowHeaderColumns(int column, int count)
        {

            // Mirrors OnAddRowHeaderColumns: the row header axis, style and span models shrink,
            // and the corner follows unless it started the change.
            if (this.rowHeaderColumnAxisModel is SpreadModel.IMovable)
            {
                ((SpreadModel.IMovable)this.rowHeaderColumnAxisModel).Remove(column, count);
            }
            if (this.rowHeaderStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.rowHeaderStyleModel).RemoveColumns(column, count);
            }
            if (this.rowHeaderSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.rowHeaderSpanModel).RemoveColumns(column, count);
            }
            // Raised only for the duration of the corner update below.
            this.rowHeaderDataModelColumnsRemoved = true;
            // The corner model is skipped when cornerDataModelColumnsRemoved shows it already lost
            // these columns.
            if (!this.cornerDataModelColumnsRemoved)
            {
                ((SpreadModel.IRangeSupport)this.sheetCornerDataModel).RemoveColumns(column, count);
            }
            this.rowHeaderDataModelColumnsRemoved = false;
        }

        /// <summary>
        /// Calles when rows removed
        /// </summary>
        /// <param name="row">row index</param>
        /// <param name="count">count</param>
        protected virtual void OnRemoveRows(int row, int count)
        {
            // Stored row numbers inside the removed block are dropped and later ones shift down
            // before the models themselves remove the rows.
            SyncIndexOnRemoveRows(row, count);
            if (this.rowAxisModel is SpreadModel.IMovable)
            {
                ((SpreadModel.IMovable)this.rowAxisModel).Remove(row, count);
            }
            // Shrinking the row header data model keeps its row count equal to the data model's,
            // the comparison ModelUpdated depends on.
            if (this.rowHeaderDataModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.rowHeaderDataModel).RemoveRows(row, count);
            }
            if (this.rowHeaderStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.rowHeaderStyleModel).RemoveRows(row, count);
            }
            if (this.rowHeaderSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.rowHeaderSpanModel).RemoveRows(row, count);
            }
            if (this.selectionModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.selectionModel).RemoveRows(row, count);
            }
            if (this.spanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.spanModel).RemoveRows(row, count);
            }
            if (this.styleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.styleModel).RemoveRows(row, count);
            }
        }

        /// <summary>
        /// Called when column header rows removed
        /// </summary>
        /// <param name="row">row to remove</param>
        /// <param name="count">count to remove</param>
        protected virtual void OnRemoveColumnHeaderRows(int row, int count)
        {
            // Column header rows are removed from the header's axis, style and span models, and
            // from the corner unless the corner started the removal.
            if (this.columnHeaderRowAxisModel is SpreadModel.IMovable)
            {
                ((SpreadModel.IMovable)this.columnHeaderRowAxisModel).Remove(row, count);
            }
            if (this.columnHeaderStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnHeaderStyleModel).RemoveRows(row, count);
            }
            if (this.columnHeaderSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnHeaderSpanModel).RemoveRows(row, count);
            }
            // Raised only while the corner removal below runs.
            this.columnHeaderDataModelRowsRemoved = true;
            // Skipped when the sheet corner raised the change, so the rows aren't removed from it
            // twice.
            if (!this.cornerDataModelRowsRemoved)
            {
                ((SpreadModel.IRangeSupport)this.sheetCornerDataModel).RemoveRows(row, count);
            }
            this.columnHeaderDataModelRowsRemoved = false;
        }

        /// <summary>
        /// Called when column footer rows removed
        /// </summary>
        /// <param name="row">row to remove</param>
        /// <param name="count">count to remove</param>
        protected virtual void OnRemoveColumnFooterRows(int row, int count)
        {
            // Footer rows are removed only from the footer's own axis, style and span models.
            if (this.columnFooterRowAxisModel is SpreadModel.IMovable)
            {
                ((SpreadModel.IMovable)this.columnFooterRowAxisModel).Remove(row, count);
            }
            if (this.columnFooterStyleModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnFooterStyleModel).RemoveRows(row, count);
            }
            if (this.columnFooterSpanModel is SpreadModel.IRangeSupport)
            {
                ((SpreadModel.IRangeSupport)this.columnFooterSpanModel).RemoveRows(row, count);
            }
        }


        #endregion



        #region setup SheetCornerModel
        /// <summary>
        /// Setup default style
        /// </summary>
        protected virtual void InitStyle()
        {
            // Old default styles are detached from their Changed handlers before being replaced,
            // so they stop calling back into this sheet.
            if (this.rowHeaderDefault != null)
            {
                this.rowHeaderDefault.Changed -= rowHeaderDefault_Changed;
            }
            if (this.columnHeaderDefault != null)
            {
                this.columnHeaderDefault.Changed -= columnHeaderDefault_Changed;
            }
            if (this.dataAreaDefault != null)
            {
                this.dataAreaDefault.Changed -= dataAreaDefault_Changed;
            }
            if (this.sheetCornerStyle != null)
            {
                this.sheetCornerStyle.Changed -= this.sheetCornerStyle_Changed;
            }
            if (this.columnFooterDefault != null)
            {
                this.columnFooterDefault.Changed -= columnFooterDefault_Changed;
            }

            // Fresh named styles are created on each call, so any earlier default style settings
            // are discarded.
            this.rowHeaderDefault = new NamedStyle(null, "RowHeaderDefault");
            this.columnHeaderDefault = new NamedStyle(null, "ColumnHeaderDefault");
            this.sheetCornerStyle = new NamedStyle(null, "CornerDefault");
            this.columnFooterDefault = new NamedStyle(null, "ColumnFooterDefault");
            this.dataAreaDefault = new NamedStyle(null, "DataAreaDefault");

            this.rowHeaderDefault.Changed += rowHeaderDefault_Changed;
            this.columnHeaderDefault.Changed += columnHeaderDefault_Changed;
            this.dataAreaDefault.Changed += dataAreaDefault_Changed;
            this.sheetCornerStyle.Changed += this.sheetCornerStyle_Changed;

            // Each new default is installed at (-1, -1) of its style model, the same coordinates
            // InitColumns uses with a real column index for per-column settings.
            this.columnHeaderStyleModel.SetDirectInfo(-1, -1, this.columnHeaderDefault);
            this.rowHeaderStyleModel.SetDirectInfo(-1, -1, this.rowHeaderDefault);
            this.styleModel.SetDirectInfo(-1, -1, this.dataAreaDefault);
            this.sheetCornerStyleModel.SetDirectInfo(-1, -1, this.sheetCornerStyle);

            // The footer default gets its handler and is installed after the other four; the
            // effect is the same as the others.
            this.columnFooterDefault.Changed += columnFooterDefault_Changed;
            this.columnFooterStyleModel.SetDirectInfo(-1, -1, this.columnFooterDefault);

            //init colors for the message
            this.messageRowAppearance.ForeColor = System.Drawing.Color.Red;
            this.messageRowAppearance.BackColor = System.Drawing.Color.LightYellow;

            //init other stuff
            this.activeSkin = null;
            // Header and corner defaults get their built-in background images. The corner image is
            // set both through SheetCorner.DefaultStyle and through SheetCornerStyle.
            this.ColumnHeader.DefaultStyle.Background.BackgroundImageUrl = DefaultColumnHeaderBackgroundImage;
            this.ColumnHeader.DefaultStyle.Background.SelectedBackgroundImageUrl = DefaultColumnHeaderSelectedBackgroundImage;
            this.SheetCorner.DefaultStyle.Background.BackgroundImageUrl = DefaultSheetCornerBackgroundImage;
            this.SheetCorner.DefaultStyle.Background.SelectedBackgroundImageUrl = DefaultSheetCornerSelectedBackgroundImage;
            SheetCornerStyle.Background.BackgroundImageUrl = DefaultSheetCornerBackgroundImage;

            // Resets the preview row style to a new PreviewRowInfo.
            this.previewRowStyle = new PreviewRowInfo();
        }

        /// <summary>
        /// Init columns
        /// </summary>
        private void InitColumns()
        {
            // Runs only when DataAutoCellTypes is on and the data model supports
            // IDataSourceSupport; otherwise existing cell types stay as they are.
            if (this.DataAutoCellTypes)
            {
                if (this.dataModel is SpreadModel.IDataSourceSupport)
                {
                    DataView dataView = ((SpreadModel.IDataSourceSupport)this.dataModel).GetDataView(false);
                    // With no data view there are no column types to read, so nothing changes.
                    if (dataView == null)
                    {
                        //No data view. Just return.
                        return;
                    }
                    StyleInfo info = new StyleInfo();
                    int count = this.ColumnCount;
                    int realIndex;
                    DataColumn column;
                    ICellType cellType;
                    // Walks view columns, maps each to its model column, and skips columns not
                    // bound to the data source. Unbound columns keep their cell types.
                    for (int i = 0; i < count; i++)
                    {
                        realIndex = GetModelColumnFromViewColumn(i);
                        if (((SpreadModel.IDataSourceSupport)this.dataModel).IsColumnBound(realIndex))
                        {
                            // The bound data column is found through the model's column mapping,
                            // not by the view position i.
                            column = dataView.Table.Columns[((SpreadModel.IDataSourceSupport)this.dataModel).GetDataColumnFromModelColumn(realIndex)];
                            // Each branch reads the column's existing direct style at (-1,
                            // realIndex), changes only CellType, and writes it back, so other
                            // style settings on the column are kept. For example, a bool column
                            // gets a CheckBoxCellType.
                            if (column.DataType == typeof(bool))
                            {
                                CheckBoxCellType boolType = new CheckBoxCellType();
                                info = new StyleInfo();
                                this.StyleModel.GetDirectInfo(-1, realIndex, info);
                                info.CellType = boolType;
                                this.StyleModel.SetDirectInfo(-1, realIndex, info);
                            }
                            else if (column.DataType == typeof(DateTime))
                            {
                                cellType = new DateTimeCellType();
                                info = new StyleInfo();
                                this.StyleModel.GetDirectInfo(-1, realIndex, info);
                                info.CellType = cellType;
                                this.StyleModel.SetDirectInfo(-1, realIndex, info);
                            }
                            else if (column.DataType == typeof(decimal) || column.DataType == typeof(double) || column.DataType == typeof(float))
                            {
                                cellType = new DoubleCellType();
                                info = new StyleInfo();
                                this.StyleModel.GetDirectInfo(-1, realIndex, info);
                                info.CellType = cellType;
                                this.StyleModel.SetDirectInfo(-1, realIndex, info);
                            }
                            else if (column.DataType == typeof(short) || column.DataType == typeof(int) || column.DataType == typeof(long)
                                || column.DataType == typeof(ushort) || column.DataType == typeof(uint) || column.DataType == typeof(ulong))
                            {
                                cellType = new IntegerCellType();
                                info = new StyleInfo();
                                this.StyleModel.GetDirectInfo(-1, realIndex, info);
                                info.CellType = cellType;
                                this.StyleModel.SetDirectInfo(-1, realIndex, info);
                            }
                            else
                            {
                                info = new StyleInfo();
                                this.StyleModel.GetDirectInfo(-1, realIndex, info);
                                info.CellType = null;
                                this.StyleModel.SetDirectInfo(-1, realIndex, info);
                            }
                        }
                    }
                }
            }
        }





        #endregion


        #region public properties
        [ComponentModel.Description("Gets or sets protection for cells.")]
        [ComponentModel.DefaultValue(true)]
        [ComponentModel.DesignerSerializationVisibility(ComponentModel.DesignerSerializationVisibility.Hidden)]
        [ComponentModel.Browsable(true)]
        public bool Protect
        {
            // The getter and setter only read and store the field; nothing else is raised or
            // refreshed.
            get { return this.protect; }
            set {
                this.protect = value;
            }
        }

        /// <summary>
        /// Specifies whether bound columns are created at run time and generate cell types.
        /// </summary>
        [FpDescription("SheetView.DataAutoCellTypes")]
        [ComponentModel.DefaultValue(true)]
        [ComponentModel.Category("Data")]
        public bool DataAutoCellTypes
        {
            get
            {
                return this.dataAutoCellTypes;
            }
            set
            {
                // Only stores the value. Cell types are applied when InitColumns runs on a
                // ModelUpdated from the main data model.
                if (this.dataAutoCellTypes != value)
                {
                    this.dataAutoCellTypes = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the ID that specifies the data source that contains the data source control and that FarPoint Spread binds to.
        /// </summary>
        [ComponentModel.Browsable(false)]
        public string DataSourceID
        {
            get { return this.dataID; }
            set {
                // Setting this always clears relationNames and childViews, even when the new ID
                // equals the current one.
                this.relationNames.Clear();
                this.childViews.Clear();
                this.dataID = value;
            }
        }

        /// <summary>
        /// Gets or sets an array of field names from the specified data source that uniquely identify records in the SheetView.
        /// </summary>
        [ComponentModel.Category("Data")]
        [ComponentModel.TypeConverter(typeof(StringArrayConverter))]
        [ComponentModel.Editor("System.Web.UI.Design.WebControls.DataFieldEditor", typeof(UITypeEditor))]
        [ComponentModel.DefaultValue(null)]
        [FpDescription("SheetView.DataKeyNames")]
        public string[] DataKeyNames
        {
            get
            {
                // Returns a copy, so callers can't change the stored keys through it. When
                // DataKeyField does not hold a string array, an empty array is returned.
                string[] value = this.DataKeyField as String[];
                return (value == null) ? new string[0] : (string[])value.Clone();
            }
            set
            {
                // A clone is stored so later changes to the caller's array don't alter the keys.
                // Null is stored as null.
                string[] value2 = null;
                if (value != null)
                {
                    value2 = (string[])value.Clone();
                }
                else
                {
                    value2 = null;
                }
                this.DataKeyField = value2;
            }
        }


        #endregion

    }
}
