/*
 * Inserts, removes, clears, copies, moves and swaps rows, columns and cell ranges of the sheet
 * model. It keeps several things aligned: the sparse cell stores (values, expressions, notes,
 * tags, error texts), the row and column formula arrays, the RowIndexes map from model rows to
 * data rows, ColumnBindings, and a bound DataTable/DataView or IList source when there is one.
 * Each structural operation follows the same order. First it resets and unregisters the affected
 * cells at their old positions. Then it shifts the stores and updates rowCount2 or columnCount2,
 * re-notifies and invalidates at the new positions, and updates formula references through
 * CalcSettingsStore. Last it fires a Changed event and recalculates when AutoCalculate is on.
 * isInitialized is set for most structural operations and cleared in a finally block, and
 * addingRow is set only while the data source itself is being changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents default data implementation for the Spread ControlModel.  
    /// It provides a list of supported features for Spread for Windows cell types.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IChangeRangeInfo
    {
        /// <summary>
        /// Inserts count model rows before model row row, or appends them when row is negative or
        /// past the end. addItem makes it create new items in the data source, and addData makes it
        /// map the new model rows to data rows; without addData the rows map to -1. With a
        /// DataTable, itemIndex is recomputed from the data view, so the caller's value is only
        /// used when the view is empty or the view row is not found in the table.
        /// </summary>
        internal virtual void AddRows(int row, int count, int itemIndex, bool addItem, bool addData)
        {
            // A non-positive count returns before isInitialized is touched, so no store changes
            // and no event fires.
            if (count <= 0)
                return;

            try
            {
                // The flag stays set for the whole insert and is cleared in the finally block,
                // even when an exception or the early return below ends the method.
                isInitialized = true;
                // The caller's index is kept before clamping, because the list-source path without
                // addItem maps and shifts RowIndexes by this unclamped value rather than by the
                // clamped row.
                int oldRow = row;
                // adjust the insert index if it's out of range
                if (row < 0 || row > rowCount2)
                    row = rowCount2;
                // The data view is read before the table, and it must not be null on the DataTable
                // path, because the code uses its Count and row order to turn a model position
                // into a table position.
                DataView dataView = GetDataView(addItem);
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    // insertOp is true when row points at an existing view row, and the new data
                    // rows then go before that view row's table row. Otherwise they go right after
                    // the table row of the last view row. For example, with 5 view rows, row 2
                    // gives insertIndex 2, while row 5 gives insertIndex 4 and itemIndex is that
                    // row's table index plus one.
                    bool insertOp = (row >= 0 && row < dataView.Count);
                    int insertIndex = insertOp ? row : dataView.Count - 1;
                    // With an empty view the search is skipped and itemIndex keeps whatever the
                    // caller passed.
                    if (dataView.Count > 0)
                    {
                        // The view row is found in the table by comparing DataRow references,
                        // scanning the table from the start.
                        for (int i = 0; i < dataTable.Rows.Count; i++)
                        {
                            if (dataTable.Rows[i] == dataView[insertIndex].Row)
                            {
                                itemIndex = insertOp ? i : i + 1;
                                break;
                            }
                        }
                    }

                    // addingRow is raised only while rows are written into the table, and it is
                    // lowered again both on the early return and after the loop.
                    addingRow = true;
                    // count2 is the visible row count before any insert. It is used to detect
                    // whether an insert became visible, and as the base view index when appending.
                    int count2 = GetDataView().Count;
                    // When row is at or past the old view end, the new model rows map to view
                    // indexes count2, count2+1, and so on instead of row+i.
                    bool after = (row >= count2);
                    for (int i = 0; i < count; i++)
                    {
                        // In this branch each new model row gets a fresh DataRow that is inserted
                        // into the table and then mapped in RowIndexes.
                        if (addItem)
                        {
                            int rowIndex = dataTable.Rows.Count;
                            DataRow dataRow = dataTable.NewRow();
                            // section to set default value
                            for (int j = 0; j < dataTable.Columns.Count; j++)
                            {
                                // Column defaults are copied into the new row only when they are
                                // neither null nor DBNull.
                                if (dataTable.Columns[j].DefaultValue != null && dataTable.Columns[j].DefaultValue != DBNull.Value)
                                    dataRow[j] = dataTable.Columns[j].DefaultValue;
                            }

                            // update parent columns to match childs
                            DataRelation parentRelation = dataTable.ParentRelations[ParentRelationName];
                            // When the table is the child side of the relation named
                            // ParentRelationName, each child key column is filled with the
                            // matching parent column value. That value is read from the parent
                            // model's data row that corresponds to ParentRowIndex.
                            if (parentRelation != null)
                            {
                                for (int j = 0; j < parentRelation.ParentColumns.Length; j++)
                                {
                                    var parentColumn = parentRelation.ParentColumns.GetValue(j);
                                    if (parentColumn is DataColumn)
                                    {
                                        DataColumn parentCol = (DataColumn)parentColumn;
                                        // If parentModel does not implement IDataSourceSupport,
                                        // the child key columns keep the values set above.
                                        if (parentModel is IDataSourceSupport)
                                        {
                                            // ParentRowIndex is a model row, so it is first
                                            // translated to a data row index and then read through
                                            // the parent's data view.
                                            int parentRow = ((IDataSourceSupport)parentModel).GetDataRowFromModelRow(ParentRowIndex);
                                            var parentValue = ((IDataSourceSupport)parentModel).GetDataView(true)[parentRow][parentCol.ColumnName];
                                            if (parentRelation.ChildColumns.GetValue(j) is DataColumn)
                                            {
                                                dataRow[(DataColumn)parentRelation.ChildColumns.GetValue(j)] = parentValue;
                                            }
                                        }
                                    }
                                }
                            }

                            // Adding i keeps the new rows in order, with the first at itemIndex,
                            // the next after it, and so on.
                            dataTable.Rows.InsertAt(dataRow, itemIndex + i);
                            // If the view count did not grow, the new row is not visible in the
                            // view, for example because a row filter excludes it. The method then
                            // returns without shifting any cell store, changing rowCount2 or
                            // firing an event. Rows added in earlier iterations stay in the table.
                            if (GetDataView().Count == count2)
                            {
                                addingRow = false;
                                return;
                            }

                            // dataCount grows by one for each row that became visible in the view.
                            dataCount++;

                            // The new data row takes view position row+i, so every mapping at or
                            // past it moves up by one before the new mapping is inserted. For
                            // example, RowIndexes [0,1,2] with row 1 becomes [0,2,3] and then
                            // [0,1,2,3].
                            for (int j = 0; j < RowIndexes.Count; j++)
                            {
                                if ((int)RowIndexes[j] >= row + i)
                                    RowIndexes[j] = (int)RowIndexes[j] + 1;
                            }
                            // When appending, the mapping points at the new view index. For
                            // example, with count2 3 and two rows appended, the mappings are 3 and
                            // 4.
                            RowIndexes.Insert(row + i, after ? count2 + i : row + i);
                        }
                        else
                        {
                            // No data row is created here. The new model row is mapped to view
                            // index row+i, and the mappings at or past it shift up as on the
                            // addItem path.
                            if (addData)
                            {
                                for (int j = 0; j < RowIndexes.Count; j++)
                                {
                                    if ((int)RowIndexes[j] >= row + i)
                                        RowIndexes[j] = (int)RowIndexes[j] + 1;
                                }
                                RowIndexes.Insert(row + i, row + i);
                            }
                            else
                            {
                                // A mapping of -1 marks a model row that has no data row behind
                                // it.
                                RowIndexes.Insert(row + i, -1);
                            }
                        }
                    }
                    addingRow = false;
                }
                else
                {
                    // Without a DataTable the IList source is used. If it is null too, only the
                    // cell stores below are shifted.
                    IList listSource = GetListSource();
                    if (listSource != null)
                    {
                        int itemCount = listSource.Count;
                        addingRow = true;
                        if (addItem)
                        {
                            // ItemType decides what object each new list item is.
                            Type type = this.ItemType;
                            // With zero item properties, new items are inserted at the matching
                            // list position and later mappings shift. Otherwise they are appended
                            // with Add and mapped to itemCount+i, so no existing mapping changes.
                            if (ItemPropertyCount == 0)
                            {
                                // Appending applies when row is at or past the list end. For
                                // example, with itemCount 4 and row 4, the items are inserted at
                                // 4, 5, and so on.
                                bool after = (row >= itemCount);
                                int j = (after) ? itemCount : row;
                                for (int i = 0; i < count; i++)
                                {
                                    if (addData)
                                    {
                                        // string has no parameterless constructor for
                                        // Activator.CreateInstance to call, so an empty string is
                                        // inserted for string lists.
                                        if (type != typeof(string))
                                            listSource.Insert(j + i, Activator.CreateInstance(type));
                                        else
                                            listSource.Insert(j + i, string.Empty);
                                        // Mappings at or past the inserted list position move up
                                        // by one, the same rule as on the DataTable path.
                                        for (int k = 0; k < RowIndexes.Count; k++)
                                        {
                                            if ((int)RowIndexes[k] >= row + i)
                                                RowIndexes[k] = (int)RowIndexes[k] + 1;
                                        }
                                        // After the shift, the new model row points at the new
                                        // list index. For example, with itemCount 3, row 1 and
                                        // count 2, model rows 1 and 2 map to list indexes 1 and 2.
                                        RowIndexes.Insert(row + i, after ? itemCount + i : row + i);
                                    }
                                    else
                                    {
                                        RowIndexes.Insert(row + i, -1);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    if (addData)
                                    {
                                        object obj = string.Empty;
                                        if (type != typeof(string))
                                            obj = Activator.CreateInstance(type);
                                        listSource.Add(obj);
                                        // Appended items sit at the end of the list, so the model
                                        // row points at itemCount+i. For example, with itemCount 5
                                        // the first new row maps to 5.
                                        RowIndexes.Insert(row + i, itemCount + i);
                                    }
                                    else
                                    {
                                        RowIndexes.Insert(row + i, -1);
                                    }
                                }
                            }
                            // dataCount is taken straight from the list after the additions rather
                            // than counted up.
                            dataCount = listSource.Count;
                        }
                        else
                        {
                            // Here no list items are created. With addData, the mappings are
                            // shifted and inserted using oldRow, the unclamped index.
                            for (int i = 0; i < count; i++)
                            {
                                if (addData)
                                {
                                    for (int j = 0; j < RowIndexes.Count; j++)
                                    {
                                        if ((int)RowIndexes[j] >= oldRow + i)
                                            RowIndexes[j] = (int)RowIndexes[j] + 1;
                                    }
                                    RowIndexes.Insert(row + i, oldRow + i);
                                }
                                else
                                {
                                    RowIndexes.Insert(row + i, -1);
                                }
                            }
                        }

                        addingRow = false;
                    }
                }

                // These four calls run on the rows from row to the old end while rowCount2 still
                // has its old value, so they work on the cells at their pre-insert positions.
                ResetCellsInRange(row, 0, rowCount2 - row, ColumnCount, true);
                ResetRows(row, rowCount2 - row, true);
                UpdateExpressionStates(row, 0, rowCount2 - row, ColumnCount, true);
                RegisterRangeDependents(row, -1, rowCount2 - row, -1);

                // Each store opens count empty rows at row. All of them shift by the same amount
                // so they stay aligned with each other and with RowIndexes.
                cellValues.InsertRows(row, count);
                CellExpressions.InsertRows(row, count);
                rowFormulas2.Insert(row, count);
                rowErrorTexts.Insert(row, count);
                cellErrorTexts.InsertRows(row, count);
                cellNotes.InsertRows(row, count);
                cellTags.InsertRows(row, count);

                // rowCount2 grows only after the stores have shifted. For example, with rowCount2
                // 10, row 4 and count 2, the resets above covered 6 rows. NotifyCellsInRange now
                // covers 8 rows, and InvalidateExpressions covers 12-4-2 = 6 rows starting at 4.
                rowCount2 += count;
                CollectRangeCells(row, 0, count, columnCount2);
                NotifyCellsInRange(row, 0, rowCount2 - row, columnCount2);
                NotifyRowsInRange(row, rowCount2 - row);
                InvalidateExpressions(row, 0, rowCount2 - row - count, columnCount2);

                // insertingColumns is forced true only while the formulas are shifted, and its
                // previous value is restored in finally, even if ShiftFormulas throws.
                bool oldTemp = insertingColumns;
                insertingColumns = true;
                try
                {
                    CalcSettingsStore.ShiftFormulas(this, row, count);
                }
                finally { insertingColumns = oldTemp; }

                // RowsAdded fires only after the stores, the row count and the formula references
                // are all updated.
                FireChanged(row, -1, count, -1, SheetDataModelEventType.RowsAdded);
                // Spans are refreshed for the last count rows of the sheet. For example, with
                // rowCount2 now 12 and count 2, that is rows 10 and 11.
                RefreshSpans(rowCount2 - count, 0, count, columnCount2);

                // Recalculation is skipped while formula parsing is suspended (see
                // IImportState.Importing) or AutoCalculate is off.
                if (!formulaParsingSuspended && CalcSettingsStore.AutoCalculate)
                {
                    Recalculate();
                }
            }
            finally
            {
                isInitialized = false;
            }
        }

        /// <summary>
        /// Importing reads and writes formulaParsingSuspended directly. In this part of the class
        /// only AddRows checks that flag before recalculating.
        /// </summary>
        bool IImportState.Importing
        {
            get
            {
                return formulaParsingSuspended;
            }
            set
            {
                formulaParsingSuspended = value;
            }
        }

        /// <summary>
        /// Removes the specified row from the model.
        /// </summary>
        /// <param name="row">The index of the row to remove from the model.</param>
        public void RemoveRow(int row)
        {
            this.RemoveRows(row, 1);
        }

        /// <summary>
        /// Removes a specified range of rows from the model.
        /// </summary>
        /// <param name="row">The index of the first row to remove.</param>
        /// <param name="count">The number of rows to remove.</param>
        public void RemoveRows(int row, int count)
        {
            RemoveRowsInternal(row, count);
        }


        /// <summary>
        /// Unlike RemoveRowRange, which silently ignores or clamps bad input, this checks the
        /// arguments strictly. row must be in [0, rowCount2), count must be at least 1, and
        /// row+count must not pass rowCount2. For example, with 10 rows, row 8 and count 3 throw
        /// for count.
        /// </summary>
        internal virtual void RemoveRowsInternal(int row, int count)
        {
            if (row < 0 || rowCount2 <= row)
                throw new ArgumentOutOfRangeException("row");
            if (count <= 0 || rowCount2 < row + count)
                throw new ArgumentOutOfRangeException("count");

            // If the pending unbound new row lies inside the removed block, it is forgotten by
            // setting it to -1. An index after the block is left unchanged here.
            if (unboundNewRowIndex != -1 && unboundNewRowIndex >= row && unboundNewRowIndex < row + count)
                unboundNewRowIndex = -1;

            // Passing true makes the data rows or list items behind the removed model rows be
            // deleted as well.
            RemoveRowRange(row, count, true);

        }

        /// <summary>
        /// Removes model rows and, when autoKillData is true, the data rows behind them. An
        /// out-of-range row or a non-positive count does nothing, and a count that runs past the
        /// end is clamped instead of throwing.
        /// </summary>
        private void RemoveRowRange(int row, int count, bool autoKillData)
        {
            try
            {
                isInitialized = true;
                if (row >= 0 && row < rowCount2 && count > 0)
                {
                    // Clamping example: with 10 rows, row 8 and count 5 become count 2.
                    if (row + count > rowCount2)
                        count = rowCount2 - row;

                    // GetDataView receives autoKillData. On the DataTable path, deletes go through
                    // this view.
                    DataView dataView = GetDataView(autoKillData);
                    if (dataView != null)
                    {
                        addingRow = true;
                        // Every iteration removes model row row, because each RemoveAt slides the
                        // next model row into that slot. For example, removing rows 3 and 4
                        // removes row 3 twice.
                        for (int i = 0; i < count; i++)
                        {
                            // The data index is read before RowIndexes changes. A value of -1
                            // means the model row has no data row, and then nothing is deleted or
                            // shifted.
                            int index = GetDataRowFromModelRow(row);
                            // check whether is autoKillData
                            if (autoKillData && index >= 0)
                                //  data removal is done through underlying table 's DefaultView
                                dataView[index].Delete();
                            // remove the record in RowIndexes.
                            if (row < RowIndexes.Count)
                                RowIndexes.RemoveAt(row);
                            // Every mapping above the removed view index moves down by one,
                            // whether or not the data row was actually deleted. For example,
                            // removing model row 1 from [0,1,2,3] gives [0,2,3] and then [0,1,2].
                            if (index >= 0)
                            {
                                for (int j = 0; j < RowIndexes.Count; j++)
                                {
                                    if ((int)RowIndexes[j] > index)
                                        RowIndexes[j] = (int)RowIndexes[j] - 1;
                                }
                            }
                        }

                        // dataCount is re-read from the view after the deletes rather than counted
                        // down.
                        dataCount = dataView.Count;
                        addingRow = false;
                    }
                    else
                    {
                        // The list-source path follows the same remove-then-shift steps, using
                        // list indexes.
                        IList listSource = GetListSource();
                        if (listSource != null)
                        {
                            addingRow = true;
                            for (int i = 0; i < count; i++)
                            {
                                int index = GetDataRowFromModelRow(row);
                                if (autoKillData && index >= 0)
                                    listSource.RemoveAt(index);
                                if (row < RowIndexes.Count)
                                    RowIndexes.RemoveAt(row);
                                if (index >= 0)
                                {
                                    for (int j = 0; j < RowIndexes.Count; j++)
                                    {
                                        if ((int)RowIndexes[j] > index)
                                            RowIndexes[j] = (int)RowIndexes[j] - 1;
                                    }
                                }
                            }

                            dataCount = listSource.Count;
                            addingRow = false;
                        }
                    }

                    // As in AddRows, these run on the rows from row to the old end before any
                    // store shifts.
                    ResetCellsInRange(row, 0, rowCount2 - row, ColumnCount, true);
                    ResetRows(row, rowCount2 - row, true);
                    UpdateExpressionStates(row, 0, rowCount2 - row, ColumnCount, true);
                    RegisterRangeDependents(row, -1, rowCount2 - row, -1);

                    // Each store drops the same count rows at row so they stay aligned.
                    cellValues.RemoveRows(row, count);
                    CellExpressions.RemoveRows(row, count);
                    rowFormulas2.RemoveRange(row, count);
                    rowErrorTexts.RemoveRange(row, count);
                    cellErrorTexts.RemoveRows(row, count);
                    cellNotes.RemoveRows(row, count);
                    cellTags.RemoveRows(row, count);

                    // For example, with rowCount2 10, row 3 and count 2, the resets covered 7
                    // rows. After the decrement, NotifyCellsInRange covers 5 rows, and
                    // InvalidateExpressions covers 8-3+2 = 7 rows starting at 3.
                    rowCount2 -= count;
                    NotifyCellsInRange(row, 0, rowCount2 - row, columnCount2);
                    NotifyRowsInRange(row, rowCount2 - row);
                    InvalidateExpressions(row, 0, rowCount2 - row + count, columnCount2);

                    bool oldTemp = insertingColumns;
                    insertingColumns = true;
                    try
                    {
                        // Formula references to the removed rows are updated while
                        // insertingColumns is forced true, and its previous value comes back in
                        // finally.
                        CalcSettingsStore.UpdateRowReferences(this, row, count);
                    }
                    finally { insertingColumns = oldTemp; }

                    FireChanged(row, -1, count, -1, SheetDataModelEventType.RowsRemoved);

                    // This recalculation checks only AutoCalculate and ignores
                    // formulaParsingSuspended.
                    if (CalcSettingsStore.AutoCalculate)
                    {
                        Recalculate();
                    }
                }
            }
            finally
            {
                isInitialized = false;
            }
        }

        /// <summary>
        /// Removes a column from the model.
        /// </summary>
        /// <param name="column"> The index of the column to remove.</param>
        public void RemoveColumn(int column)
        {
            RemoveColumns(column, 1);
        }

        /// <summary>
        /// Removes a range of columns from the model.
        /// </summary>
        /// <param name="column">The index of the first column to remove.</param>
        /// <param name="count">The number of columns to remove.</param>
        public void RemoveColumns(int column, int count)
        {
            RemoveColumnsInternal(column, count);
        }

        /// <summary>
        /// Validation runs inside the try block, so isInitialized is cleared even when an argument
        /// is rejected. The rules mirror RemoveRowsInternal: column must be in [0, columnCount2),
        /// count at least 1, and column+count no more than columnCount2. No data rows or list items
        /// are touched.
        /// </summary>
        internal virtual void RemoveColumnsInternal(int column, int count)
        {
            try
            {
                isInitialized = true;
                if (column < 0 || columnCount2 <= column)
                    throw new ArgumentOutOfRangeException("column");
                if (count <= 0 || columnCount2 < column + count)
                    throw new ArgumentOutOfRangeException("count");

                // The resets cover the columns from column to the old end, before the stores
                // shift. The row extent comes from the RowCount property.
                ResetCellsInRange(0, column, RowCount, columnCount2 - column, true);
                ResetColumns(column, columnCount2 - column, true);
                UpdateExpressionStates(0, column, RowCount, columnCount2 - column, true);
                RegisterRangeDependents(-1, column, -1, columnCount2 - column);

                cellValues.RemoveColumns(column, count);
                CellExpressions.RemoveColumns(column, count);
                columnFormulas2.RemoveRange(column, count);
                cellNotes.RemoveColumns(column, count);
                cellErrorTexts.RemoveColumns(column, count);
                cellTags.RemoveColumns(column, count);
                // ColumnBindings entries for the removed columns are dropped, so the bindings of
                // later columns move left along with their cells.
                ColumnBindings.RemoveRange(column, count);

                // For example, with columnCount2 8, column 2 and count 3, the resets covered 6
                // columns. Notify then covers 3 columns, and InvalidateExpressions covers 3+3 = 6
                // columns starting at 2.
                columnCount2 -= count;
                NotifyCellsInRange(0, column, rowCount2, columnCount2 - column);
                NotifyColumnsInRange(column, columnCount2 - column);
                InvalidateExpressions(0, column, rowCount2, columnCount2 - column + count);

                bool oldTemp = insertingColumns;
                insertingColumns = true;
                try
                {
                    CalcSettingsStore.UpdateColumnReferences(this, column, count);
                }
                finally { insertingColumns = oldTemp; }

                FireChanged(-1, column, -1, count, SheetDataModelEventType.ColumnsRemoved);

                if (CalcSettingsStore.AutoCalculate)
                {
                    Recalculate();
                }
            }
            finally
            {
                isInitialized = false;
            }
        }

        /// <summary>
        /// Clears the cell stores of a rectangle without writing to the data source and without
        /// firing a Changed event. A row of -1 means all rows, which counts as whole columns, and a
        /// column of -1 means all columns, which counts as whole rows. Other ranges that run past
        /// the end are clamped.
        /// </summary>
        private void ClearRangeContents(int row, int column, int rowCount, int columnCount)
        {
            // A start index of -1 is accepted on either axis, but a start at or past the end skips
            // the whole method, including recalculation.
            if (-1 <= row && row < rowCount2 && -1 <= column && column < columnCount2)
            {
                bool wholeColumns = false;
                bool wholeRows = false;
                if (row == -1)
                {
                    row = 0;
                    rowCount = rowCount2;
                    wholeColumns = true;
                }
                else
                {
                    // Clamping example: with 10 rows, row 8 and rowCount 5 become rowCount 2.
                    if (row + rowCount > rowCount2)
                        rowCount = rowCount2 - row;
                }

                if (column == -1)
                {
                    column = 0;
                    columnCount = columnCount2;
                    wholeRows = true;
                }
                else
                {
                    if (column + columnCount > columnCount2)
                        columnCount = columnCount2 - column;
                }
                // ResetRange and ResetCellsInRange run on the clamped rectangle before the stores
                // are cleared.
                ResetRange(row, column, rowCount, columnCount);
                ResetCellsInRange(row, column, rowCount, columnCount, true);

                // ClearRange takes inclusive end coordinates. For example, row 2 with rowCount 3
                // clears rows 2 to 4.
                if (rowCount > 0 && columnCount > 0)
                {
                    cellValues.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    CellExpressions.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    cellNotes.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    cellTags.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    cellErrorTexts.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    SyncTableRanges(row, column, rowCount, columnCount);
                }

                // Column formulas are cleared only when row was -1, and row formulas and row error
                // texts only when column was -1. With both -1, all of these are cleared.
                if (wholeColumns && columnCount > 0)
                    columnFormulas2.ClearRange(column, columnCount);

                if (wholeRows && rowCount > 0)
                {
                    rowFormulas2.ClearRange(row, rowCount);
                    rowErrorTexts.ClearRange(row, rowCount);
                }

                if (CalcSettingsStore.AutoCalculate)
                {
                    Recalculate();
                }
            }
        }


        /// <summary>
        /// Deletes the contents of the a specified range of cells.
        /// </summary>
        /// <param name="row">Index, in the model, of the first row in the range.</param>
        /// <param name="column">Index of the column, in the model, of the first column in the range.</param>
        /// <param name="rowCount">Number of rows in the range.</param>
        /// <param name="columnCount">Number of columns in the range.</param>
        public void Clear(int row, int column, int rowCount, int columnCount)
        {
            ClearInternal(row, column, rowCount, columnCount);
        }


        /// <summary>
        /// Same range rules as ClearRangeContents. In addition, every editable bound cell in the range is
        /// set to DBNull in the data source.
        /// </summary>
        internal virtual void ClearInternal(int row, int column, int rowCount, int columnCount)
        {
            if (-1 <= row && row < rowCount2 && -1 <= column && column < columnCount2)
            {
                bool wholeColumns = false;
                bool wholeRows = false;
                if (row == -1)
                {
                    row = 0;
                    rowCount = rowCount2;
                    wholeColumns = true;
                }
                else
                {
                    if (row + rowCount > rowCount2)
                        rowCount = rowCount2 - row;
                }

                if (column == -1)
                {
                    column = 0;
                    columnCount = columnCount2;
                    wholeRows = true;
                }
                else
                {
                    if (column + columnCount > columnCount2)
                        columnCount = columnCount2 - column;
                }
                ResetRange(row, column, rowCount, columnCount);
                ResetCellsInRange(row, column, rowCount, columnCount, true);

                if (rowCount > 0 && columnCount > 0)
                {
                    cellValues.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    CellExpressions.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    cellNotes.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    cellTags.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    cellErrorTexts.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    SyncTableRanges(row, column, rowCount, columnCount);
                }

                if (wholeColumns && columnCount > 0)
                    columnFormulas2.ClearRange(column, columnCount);

                if (wholeRows && rowCount > 0)
                {
                    rowFormulas2.ClearRange(row, rowCount);
                    rowErrorTexts.ClearRange(row, rowCount);
                }

                // After the cell stores are cleared, bound cells also get DBNull written into
                // their data rows.
                DataView dataView = GetDataView();
                if (dataView != null)
                {
                    // Without a DataSet, constraints count as enforced. A column that disallows
                    // DBNull is only written when constraints are not enforced.
                    bool enforceConstraints = dataView.Table.DataSet == null || dataView.Table.DataSet.EnforceConstraints;
                    // The data rows are visited from the last model row of the range up to the
                    // first.
                    for (int i = row + rowCount - 1; i >= row; i--)
                    {
                        DataRowView dataRowView = null;
                        // A model row with no data row, or one that maps outside the view, leaves
                        // dataRowView null, and the row is skipped.
                        int dataIndex = GetDataRowFromModelRow(i);
                        if (dataIndex >= 0 && dataIndex < dataView.Count)
                            dataRowView = dataView[dataIndex];

                        for (int j = column; j < column + columnCount; j++)
                        {
                            // Only columns that are bound and cells that are editable receive
                            // DBNull. Other cells in the range keep their data value.
                            if (dataRowView != null && IsColumnBound(j) && IsEditable(i, j))
                            {
                                int dataColumn = GetDataColumnFromModelColumn(j);
                                if (dataView.Table.Columns[dataColumn].AllowDBNull || !enforceConstraints)
                                {
                                    // IsDirty is forced true during the write only when
                                    // AutoCalculate is on. The saved value is restored in finally,
                                    // even if the assignment throws.
                                    bool old = CalcSettingsStore.IsDirty;
                                    try
                                    {
                                        if (CalcSettingsStore.AutoCalculate)
                                            CalcSettingsStore.IsDirty = true;
                                        dataRowView.Row[dataColumn] = DBNull.Value;
                                    }
                                    finally { CalcSettingsStore.IsDirty = old; }
                                }
                            }
                        }
                    }
                }

                // Changed fires with the clamped range, and only when the range check at the top
                // passed.
                FireChanged(row, column, rowCount, columnCount);

                if (CalcSettingsStore.AutoCalculate)
                {
                    Recalculate();
                }
            }
        }

        /// <summary>
        /// Deletes the contents, formulas and notes of the a specified range of cells.
        /// </summary>
        /// <param name="row">Index, in the model, of the first row in the range.</param>
        /// <param name="column">Index of the column, in the model, of the first column in the range.</param>
        /// <param name="rowCount">Number of rows in the range.</param>
        /// <param name="columnCount">Number of columns in the range.</param>
        public virtual void ClearData(int row, int column, int rowCount, int columnCount)
        {
            // ClearBoundValues gets the caller's raw arguments and does its own -1 expansion and
            // clamping.
            ClearBoundValues(row, column, rowCount, columnCount);

            // Here -1 is expanded without clamping the counts, so ResetRange can receive a count
            // that runs past the end.
            if (column == -1)
            {
                column = 0;
                columnCount = columnCount2;
            }
            if (row == -1)
            {
                row = 0;
                rowCount = rowCount2;
            }

            if (0 <= row && row < rowCount2 && 0 <= column && column < columnCount2)
            {
                // Besides ResetRange, the store cleared on this path is cellValues, inside
                // ClearBoundValues. Recalculation runs before Changed fires here.
                ResetRange(row, column, rowCount, columnCount);
                if (CalcSettingsStore.AutoCalculate)
                {
                    Recalculate();
                }
                FireChanged(row, column, rowCount, columnCount);
            }

        }

        /// <summary>
        /// Clears cellValues for the rectangle and writes DBNull into the data rows of bound,
        /// editable cells that have no formula. A -1 start is expanded through the RowCount and
        /// ColumnCount properties, and the counts are clamped to the sheet.
        /// </summary>
        private void ClearBoundValues(int row, int column, int rowCount, int columnCount)
        {
            if (row == -1)
            {
                row = 0;
                rowCount = RowCount;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = ColumnCount;
            }
            if (0 <= row && row < rowCount2 && 0 <= column && column < columnCount2)
            {
                // Clamping example: with 8 columns, column 6 and columnCount 4 become columnCount
                // 2.
                if (row + rowCount > rowCount2)
                    rowCount = rowCount2 - row;
                if (column + columnCount > columnCount2)
                    columnCount = columnCount2 - column;

                cellValues.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);

                // Table ranges are synchronized after cellValues is cleared and before the data
                // rows are written.
                SyncTableRanges(row, column, rowCount, columnCount);
                DataView dataView = GetDataView();
                if (dataView != null)
                {
                    bool enforceConstraints = dataView.Table.DataSet == null || dataView.Table.DataSet.EnforceConstraints;
                    // Unlike ClearInternal, the rows are visited from the top down.
                    for (int i = row; i < row + rowCount; i++)
                    {
                        DataRowView dataRowView = null;
                        int dataIndex = GetDataRowFromModelRow(i);
                        if (dataIndex >= 0 && dataIndex < dataView.Count)
                            dataRowView = dataView[dataIndex];

                        for (int j = column; j < column + columnCount; j++)
                        {
                            if (dataRowView != null && IsColumnBound(j) && IsEditable(i, j))
                            {
                                int dataColumn = GetDataColumnFromModelColumn(j);
                                // A cell that has a formula keeps its data value, so only
                                // formula-free bound cells become DBNull. For example, a bound
                                // cell holding "=A1" is left as it is.
                                var formula = GetFormula(i, j);
                                if (dataView.Table.Columns[dataColumn].AllowDBNull || !enforceConstraints)
                                {
                                    // Need to exclude refers from other cells
                                    if (formula == null || formula.Length == 0)
                                    {
                                        dataRowView.Row[dataColumn] = DBNull.Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delete only the formulas of the specified cells.
        /// </summary>
        /// <param name="row">Index, in the model, of the first row in the range.</param>
        /// <param name="column">Index of the column, in the model, of the first column in the range.</param>
        /// <param name="rowCount">Number of rows in the range.</param>
        /// <param name="columnCount">Number of columns in the range.</param>
        public virtual void ClearFormulas(int row, int column, int rowCount, int columnCount)
        {
            // Three cases. With row -1 and a valid column, the column formulas and cell
            // expressions of whole columns are cleared. With column -1 and a valid row, the same
            // is done for whole rows. Otherwise a clamped rectangle is cleared. If both are -1, or
            // an index is out of range, nothing is cleared.
            if (-1 == row && 0 <= column && column < columnCount2)
            {
                if (column + columnCount > columnCount2)
                    columnCount = columnCount2 - column;
                columnFormulas2.ClearRange(column, columnCount);
                CellExpressions.ClearRange(0, column, rowCount2 - 1, column + columnCount - 1);
            }
            else if (-1 == column && 0 <= row && row < rowCount2)
            {
                if (row + rowCount > rowCount2)
                    rowCount = rowCount2 - row;
                rowFormulas2.ClearRange(row, rowCount);
                CellExpressions.ClearRange(row, 0, row + rowCount - 1, columnCount2 - 1);
            }
            else if (0 <= row && row < rowCount2 && 0 <= column && column < columnCount2)
            {
                if (row + rowCount > rowCount2)
                    rowCount = rowCount2 - row;
                if (column + columnCount > columnCount2)
                    columnCount = columnCount2 - column;

                CellExpressions.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
            }

            // Changed fires with the caller's raw arguments in every case, even when nothing was
            // cleared. No recalculation follows.
            FireChanged(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// Copies the formatting, contents and notes of a range of cells to a different range of cells.
        /// </summary>
        /// <param name="fromRow">The index, in the model, of the first row in the range to copy.</param>
        /// <param name="fromColumn">The index, in the model, of the first column in the range to copy.</param>
        /// <param name="toRow">The index of the row to which to copy within the model.</param>
        /// <param name="toColumn">The index of the column to which to copy within the model.</param>
        /// <param name="rowCount">The number of rows to copy.</param>
        /// <param name="columnCount">The number of columns to copy.</param>
        public void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            CopyCore(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
        }

        private protected virtual void CopyCore(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            CopyInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
        }

        /// <summary>
        /// A -1 on an axis is only accepted when both the source and the destination are -1 on that
        /// axis. For example, fromRow -1 with toRow 3 throws ArgumentException because of the check
        /// 0 &gt; fromRow.
        /// </summary>
        internal virtual void CopyInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            bool rowHeadCopy = false;
            if (fromRow != -1 || toRow != -1)
            {
                if (0 > fromRow || fromRow + rowCount > RowCount || 0 > toRow || toRow + rowCount > RowCount || 0 > rowCount)
                    throw new ArgumentException();
            }
            if (fromColumn != -1 || toColumn != -1)
            {
                if (0 > fromColumn || fromColumn + columnCount > ColumnCount || 0 > toColumn || toColumn + columnCount > ColumnCount || 0 > columnCount)
                    throw new ArgumentException();
            }

            // An empty count, or a copy onto the same position, returns without any change or
            // event.
            if ((0 <= fromRow && rowCount < 1) || (0 <= fromColumn && columnCount < 1))
                return;
            if (fromRow == toRow && fromColumn == toColumn)
                return;

            // A whole-column copy first copies the column formulas and refreshes the destination
            // columns, then widens the row span to all rows.
            if (fromRow == -1)
            {
                fromRow = 0;
                toRow = 0;
                rowCount = rowCount2;
                ResetColumns(toColumn, columnCount, true);
                SparseArray2.CopyRange(columnFormulas2, fromColumn, columnFormulas2, toColumn, columnCount, false);
                NotifyColumns(toColumn, columnCount, true);
                CollectColumns(toColumn, columnCount);
                ResetColumns(toColumn, columnCount);
                rowHeadCopy = true;
            }
            // A whole-row copy copies the row formulas and row error texts first, then widens the
            // column span to all columns. If both axes are -1, this runs after the rows were
            // already widened.
            if (fromColumn == -1)
            {
                fromColumn = 0;
                toColumn = 0;
                columnCount = columnCount2;
                ResetRows(toRow, rowCount, true);
                SparseArray2.CopyRange(rowFormulas2, fromRow, rowFormulas2, toRow, rowCount, false);
                SparseArray2.CopyRange(rowErrorTexts, fromRow, rowErrorTexts, toRow, rowCount, false);
                NotifyRows(toRow, rowCount, true);
                CollectRows(toRow, rowCount);
                ResetRows(toRow, rowCount);

            }

            // The clamps are applied again after the -1 expansion, first for the source and then
            // for the destination. For example, with 10 columns, toColumn 8 and columnCount 4 give
            // columnCount 2.
            if (fromColumn + columnCount > columnCount2)
                columnCount = columnCount2 - fromColumn;
            if (toColumn + columnCount > columnCount2)
                columnCount = columnCount2 - toColumn;
            if (fromRow + rowCount > rowCount2)
                rowCount = rowCount2 - fromRow;
            if (toRow + rowCount > rowCount2)
                rowCount = rowCount2 - toRow;


            // With a data source, all values are first read into a snapshot, so a destination that
            // overlaps the source still receives the original values. They are then written
            // through SetValue.
            if (GetDataView() != null || GetListSource() != null)
            {
                SparseMatrix v = new SparseMatrix(rowCount, columnCount);
                for (int i = fromRow; i < fromRow + rowCount; i++)
                {
                    for (int j = fromColumn; j < fromColumn + columnCount; j++)
                    {
                        v[i - fromRow, j - fromColumn] = GetValue(i, j);
                    }
                }

                // In a whole-column copy, the destination columns take the source columns'
                // bindings before any value is written.
                if (rowHeadCopy)
                {
                    SparseArray2.CopyRange(ColumnBindings, fromColumn, ColumnBindings, toColumn, columnCount, false);
                }

                for (int i = fromRow; i < fromRow + rowCount; i++)
                {
                    for (int j = fromColumn; j < fromColumn + columnCount; j++)
                    {
                        // Argument, format and data errors from SetValue are ignored for each
                        // cell, so one rejected value does not stop the rest of the copy.
                        object obj = v[i - fromRow, j - fromColumn];
                        try
                        {
                            SetValue(toRow + i - fromRow, toColumn + j - fromColumn, obj);
                        }
                        catch (ArgumentException) { }
                        catch (FormatException) { }
                        catch (DataException) { }
                    }
                }
            }
            else
            {
                // Without a data source, the values stay in cellValues and are copied with the
                // same MoveRange call used for the other stores.
                cellValues.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            }

            // The other stores are copied in both the bound and the unbound case. On the bound
            // path, cellValues is not copied directly.
            ResetCellsInRange(toRow, toColumn, rowCount, columnCount, true);
            CellExpressions.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            cellNotes.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            cellTags.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            cellErrorTexts.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);


            // Only the destination range is notified, collected, reset and reported, because the
            // source is unchanged.
            NotifyCellsInRange(toRow, toColumn, rowCount, columnCount, true);
            CollectRangeCells(toRow, toColumn, rowCount, columnCount);
            ResetRange(toRow, toColumn, rowCount, columnCount);

            FireChanged(toRow, toColumn, rowCount, columnCount);

            if (CalcSettingsStore.AutoCalculate)
            {
                Recalculate();
            }
        }

        /// <summary>
        /// Moves a range of cells to a different range of cells.
        /// </summary>
        /// <param name="fromRow">The index, in the model, of the first row in the range to move.</param>
        /// <param name="fromColumn">The index, in the model, of the first column in the range to move.</param>
        /// <param name="toRow">The destination row</param>
        /// <param name="toColumn">The destination column</param>
        /// <param name="rowCount">the number of rows to move</param>
        /// <param name="columnCount">the number of columns to move</param>
        public void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            MoveInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
        }

        /// <summary>
        /// Moves the cells of a range to another position. The caller's arguments are saved before
        /// any -1 expansion, because ShiftReferences and both Changed events need them as given,
        /// including -1.
        /// </summary>
        internal virtual void MoveInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            try
            {
                isInitialized = true;

                int baseFromRow = fromRow;
                int baseFromColumn = fromColumn;
                int baseToRow = toRow;
                int baseToColumn = toColumn;
                int baseRowCount = rowCount;
                int baseColumnCount = columnCount;

                bool rowHeadMove = false;
                if (fromRow != -1 || toRow != -1)
                {
                    if (0 > fromRow || fromRow + rowCount > RowCount || 0 > toRow || toRow + rowCount > RowCount || 0 > rowCount)
                        throw new ArgumentException();
                }
                if (fromColumn != -1 || toColumn != -1)
                {
                    if (0 > fromColumn || fromColumn + columnCount > ColumnCount || 0 > toColumn || toColumn + columnCount > ColumnCount || 0 > columnCount)
                        throw new ArgumentException();
                }

                // A null cellValues returns immediately, as do empty counts and moves onto the
                // same position.
                if (cellValues == null || (0 <= fromRow && rowCount < 1) || (0 <= fromColumn && columnCount < 1))
                    return;
                if (fromRow == toRow && fromColumn == toColumn)
                    return;

                // For a whole-column move, both the source and the destination columns are reset
                // and re-registered before the column formulas move. The row span is then widened
                // to all rows.
                if (fromRow == -1)
                {
                    ResetColumns(fromColumn, columnCount, true);
                    ResetColumns(toColumn, columnCount, true);
                    UpdateExpressionStates(0, fromColumn, RowCount, columnCount, true);
                    UpdateExpressionStates(0, toColumn, RowCount, columnCount, true);
                    RegisterRangeDependents(fromRow, fromColumn, rowCount, columnCount);
                    RegisterRangeDependents(toRow, toColumn, rowCount, columnCount);
                    SparseArray2.MoveRange(columnFormulas2, fromColumn, columnFormulas2, toColumn, columnCount);
                    InvalidateExpressions(0, fromColumn, RowCount, columnCount);
                    NotifyColumnsInRange(fromColumn, columnCount);
                    NotifyColumnsInRange(toColumn, columnCount);
                    fromRow = 0;
                    toRow = 0;
                    rowCount = rowCount2;
                    rowHeadMove = true;
                }
                // A whole-row move does the same with row formulas and row error texts. If both
                // axes were -1, the row span was already widened above.
                if (fromColumn == -1)
                {
                    ResetRows(fromRow, rowCount, true);
                    ResetRows(toRow, rowCount, true);
                    UpdateExpressionStates(fromRow, 0, rowCount, ColumnCount, true);
                    UpdateExpressionStates(toRow, 0, rowCount, ColumnCount, true);
                    RegisterRangeDependents(fromRow, fromColumn, rowCount, columnCount);
                    RegisterRangeDependents(toRow, toColumn, rowCount, columnCount);
                    SparseArray2.MoveRange(rowFormulas2, fromRow, rowFormulas2, toRow, rowCount);
                    SparseArray2.MoveRange(rowErrorTexts, fromRow, rowErrorTexts, toRow, rowCount);
                    InvalidateExpressions(fromRow, 0, rowCount, ColumnCount);
                    NotifyRowsInRange(fromRow, rowCount);
                    NotifyRowsInRange(toRow, rowCount);
                    fromColumn = 0;
                    toColumn = 0;
                    columnCount = columnCount2;
                }

                // On the bound path, the source values are captured first. The source is then
                // cleared through ClearBoundValues, and the destination is written last, so where
                // the ranges overlap the moved values win. For example, moving rows 0-1 to 1-2
                // leaves row 0 cleared and rows 1-2 holding the old rows 0-1.
                if (GetDataView() != null || GetListSource() != null)
                {
                    SparseMatrix v = new SparseMatrix(rowCount, columnCount);
                    for (int i = fromRow; i < fromRow + rowCount; i++)
                    {
                        for (int j = fromColumn; j < fromColumn + columnCount; j++)
                        {
                            v[i - fromRow, j - fromColumn] = GetValue(i, j);
                        }
                    }
                    if (0 <= fromRow && fromRow < rowCount2 && 0 <= fromColumn && fromColumn < columnCount2)
                        ClearBoundValues(fromRow, fromColumn, rowCount, columnCount);
                    // In a whole-column move, the bindings move with the columns before any value
                    // is written.
                    if (rowHeadMove)
                    {
                        SparseArray2.MoveRange(ColumnBindings, fromColumn, ColumnBindings, toColumn, columnCount);
                    }

                    for (int i = fromRow; i < fromRow + rowCount; i++)
                    {
                        for (int j = fromColumn; j < fromColumn + columnCount; j++)
                        {
                            // Argument, format and data errors from SetValue are ignored for each
                            // cell, as in CopyInternal.
                            object obj = v[i - fromRow, j - fromColumn];
                            try
                            {
                                SetValue(toRow + i - fromRow, toColumn + j - fromColumn, obj);
                            }
                            catch (ArgumentException) { }
                            catch (FormatException) { }
                            catch (DataException) { }
                        }
                    }
                }
                else
                {
                    // The zero-count guard prevents inclusive end coordinates from falling before
                    // the start.
                    if (rowCount != 0 && columnCount != 0)
                        cellValues.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                }

                // Both the source and the destination are reset and re-registered, because both
                // changed.
                ResetCellsInRange(fromRow, fromColumn, rowCount, columnCount, true);
                ResetCellsInRange(toRow, toColumn, rowCount, columnCount, true);
                UpdateExpressionStates(fromRow, fromColumn, rowCount, columnCount, true);
                UpdateExpressionStates(toRow, toColumn, rowCount, columnCount, true);
                RegisterRangeDependents(fromRow, fromColumn, rowCount, columnCount);
                RegisterRangeDependents(toRow, toColumn, rowCount, columnCount);
                if (rowCount != 0 && columnCount != 0)
                {
                    CellExpressions.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                    cellNotes.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                    cellErrorTexts.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                    cellTags.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                }

                SyncTableRanges(fromRow, fromColumn, rowCount, columnCount);
                SyncTableRanges(toRow, toColumn, rowCount, columnCount);
                NotifyCellsInRange(fromRow, fromColumn, rowCount, columnCount);
                NotifyCellsInRange(toRow, toColumn, rowCount, columnCount);
                InvalidateExpressions(fromRow, fromColumn, rowCount, columnCount);
                InvalidateExpressions(toRow, toColumn, rowCount, columnCount);

                // Formula references are shifted with the original arguments, so a -1 still means
                // the whole row or column span.
                CalcSettingsStore.ShiftReferences(this, baseFromRow, baseFromColumn, this, baseToRow, baseToColumn, baseRowCount, baseColumnCount);

                // Two Changed events fire, first for the source range and then for the
                // destination.
                FireChanged(baseFromRow, baseFromColumn, baseRowCount, baseColumnCount);
                FireChanged(baseToRow, baseToColumn, baseRowCount, baseColumnCount);

                if (CalcSettingsStore.AutoCalculate)
                {
                    Recalculate();
                }
            }
            finally
            {
                isInitialized = false;
            }
        }



        /// <summary>
        /// Asks tableRangeManager.Find for the table ranges matching the rectangle and makes each
        /// one sync its data. Only when at least one is found is -1 expanded to the full span. Rows
        /// are clamped to RowCount, while a columnCount past the end is passed on unchanged.
        /// </summary>
        private void SyncTableRanges(int row, int column, int rowCount, int columnCount)
        {
            if (tableRangeManager != null)
            {
                List<ITableRange> tableRanges = tableRangeManager.Find(row, column, rowCount, columnCount);
                if (tableRanges != null && tableRanges.Count > 0)
                {
                    if (row == -1)
                    {
                        row = 0;
                        rowCount = RowCount;
                    }
                    else
                    {
                        if (row + rowCount > RowCount)
                            rowCount = RowCount - row;
                    }

                    if (column == -1)
                    {
                        column = 0;
                        columnCount = ColumnCount;
                    }
                    foreach (ITableRange tableRange in tableRanges)
                    {
                        tableRange.SyncDataInRange(row, column, rowCount, columnCount);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps a range of cells of the model with another range.
        /// </summary>
        /// <param name="fromRow">The index, in the model, of the first row in the range to swap.</param>
        /// <param name="fromColumn">The index, in the model, of the first column in the range to swap.</param>
        /// <param name="toRow">The destination row</param>
        /// <param name="toColumn">The destination column</param>
        /// <param name="rowCount">the number of rows to swap</param>
        /// <param name="columnCount">the number of columns to swap</param>
        public void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            SwapInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
        }

        /// <summary>
        /// Exchanges the contents of two equal-sized ranges. The validation and -1 rules are the
        /// same as in MoveInternal. An empty sheet or overlapping ranges return silently, without
        /// any event.
        /// </summary>
        internal virtual void SwapInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            try
            {
                isInitialized = true;
                int baseFromRow = fromRow;
                int baseFromColumn = fromColumn;
                int baseToRow = toRow;
                int baseToColumn = toColumn;
                int baseRowCount = rowCount;
                int baseColumnCount = columnCount;
                bool isHeadSwap = false;
                if (fromRow != -1 || toRow != -1)
                {
                    if (0 > fromRow || fromRow + rowCount > RowCount || 0 > toRow || toRow + rowCount > RowCount || 0 > rowCount)
                        throw new ArgumentException();
                }
                if (fromColumn != -1 || toColumn != -1)
                {
                    if (0 > fromColumn || fromColumn + columnCount > ColumnCount || 0 > toColumn || toColumn + columnCount > ColumnCount || 0 > columnCount)
                        throw new ArgumentException();
                }

                if (cellValues == null || (0 <= fromRow && rowCount < 1) || (0 <= fromColumn && columnCount < 1))
                    return;
                if (fromRow == toRow && fromColumn == toColumn)
                    return;

                if (rowCount2 == 0 || columnCount2 == 0)
                    return;

                // Overlapping ranges are not swapped. The check reads -1 as the whole span, so it runs
                // before the row or column formulas are touched below.
                int checkRow = fromRow == -1 ? 0 : fromRow;
                int checkToRow = toRow == -1 ? 0 : toRow;
                int checkRowCount = fromRow == -1 ? rowCount2 : rowCount;
                int checkColumn = fromColumn == -1 ? 0 : fromColumn;
                int checkToColumn = toColumn == -1 ? 0 : toColumn;
                int checkColumnCount = fromColumn == -1 ? columnCount2 : columnCount;
                // Either start lying inside the other range counts as overlap, and the source
                // counts are used for both ranges. For example, a source at (2,2) sized 3x3 and a
                // destination at (4,3) overlap, because 2≤3<5 and 2≤4<5.
                if (checkColumn <= checkToColumn && checkToColumn < checkColumn + checkColumnCount && checkRow <= checkToRow && checkToRow < checkRow + checkRowCount)
                    return;
                if (checkToColumn <= checkColumn && checkColumn < checkToColumn + checkColumnCount && checkToRow <= checkRow && checkRow < checkToRow + checkRowCount)
                    return;

                // A whole-column swap exchanges the column formulas and refreshes both column
                // ranges, then widens the row span to all rows.
                if (fromRow == -1)
                {

                    ResetColumns(fromColumn, columnCount, true);
                    ResetColumns(toColumn, columnCount, true);
                    UpdateExpressionStates(0, fromColumn, RowCount, columnCount, true);
                    UpdateExpressionStates(0, toColumn, RowCount, columnCount, true);
                    RegisterRangeDependents(-1, fromColumn, -1, columnCount);
                    RegisterRangeDependents(-1, toColumn, -1, columnCount);
                    SparseArray2.SwapRange(columnFormulas2, fromColumn, columnFormulas2, toColumn, columnCount);
                    NotifyColumnsInRange(fromColumn, columnCount);
                    NotifyColumnsInRange(toColumn, columnCount);

                    fromRow = 0;
                    toRow = 0;
                    rowCount = rowCount2;
                    isHeadSwap = true;
                }
                // A whole-row swap exchanges the row formulas and row error texts the same way,
                // then widens the column span to all columns.
                if (fromColumn == -1)
                {
                    ResetRows(fromRow, rowCount, true);
                    ResetRows(toRow, rowCount, true);
                    UpdateExpressionStates(fromRow, 0, rowCount, ColumnCount, true);
                    UpdateExpressionStates(toRow, 0, rowCount, ColumnCount, true);
                    RegisterRangeDependents(fromRow, -1, rowCount, -1);
                    RegisterRangeDependents(toRow, -1, rowCount, -1);
                    SparseArray2.SwapRange(rowFormulas2, fromRow, rowFormulas2, toRow, rowCount);
                    SparseArray2.SwapRange(rowErrorTexts, fromRow, rowErrorTexts, toRow, rowCount);
                    NotifyRowsInRange(fromRow, rowCount);
                    NotifyRowsInRange(toRow, rowCount);
                    fromColumn = 0;
                    toColumn = 0;
                    columnCount = columnCount2;
                }

                // On the bound path, both ranges are captured before any write, so each side
                // receives the other's original values.
                if (GetDataView() != null || GetListSource() != null)
                {
                    object[,] oldFrom = new object[rowCount, columnCount];
                    object[,] oldTo = new object[rowCount, columnCount];
                    for (int i = fromRow; i < fromRow + rowCount; i++)
                    {
                        for (int j = fromColumn; j < fromColumn + columnCount; j++)
                        {
                            oldFrom[i - fromRow, j - fromColumn] = GetValue(i, j);
                            oldTo[i - fromRow, j - fromColumn] = GetValue(toRow + i - fromRow, toColumn + j - fromColumn);
                        }
                    }

                    // In a whole-column swap, the two column groups exchange their bindings before
                    // the values are written back.
                    if (isHeadSwap)
                    {
                        SparseArray2.SwapRange(ColumnBindings, fromColumn, ColumnBindings, toColumn, columnCount);
                    }

                    // No exceptions are caught here, unlike in Copy and Move. A rejected SetValue
                    // stops the swap with earlier cells already exchanged, and isInitialized is
                    // still cleared in finally.
                    for (int i = fromRow; i < fromRow + rowCount; i++)
                    {
                        for (int j = fromColumn; j < fromColumn + columnCount; j++)
                        {
                            SetValue(toRow + i - fromRow, toColumn + j - fromColumn, oldFrom[i - fromRow, j - fromColumn]);
                            SetValue(i, j, oldTo[i - fromRow, j - fromColumn]);
                        }
                    }
                }
                else
                {
                    cellValues.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                }

                // Table ranges are synced before the resets here, while MoveInternal syncs them
                // after the stores are copied.
                SyncTableRanges(fromRow, fromColumn, rowCount, columnCount);
                SyncTableRanges(toRow, toColumn, rowCount, columnCount);
                ResetCellsInRange(fromRow, fromColumn, rowCount, columnCount, true);
                ResetCellsInRange(toRow, toColumn, rowCount, columnCount, true);
                UpdateExpressionStates(fromRow, fromColumn, rowCount, columnCount, true);
                UpdateExpressionStates(toRow, toColumn, rowCount, columnCount, true);
                RegisterRangeDependents(fromRow, fromColumn, rowCount, columnCount);
                RegisterRangeDependents(toRow, toColumn, rowCount, columnCount);
                CellExpressions.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                cellNotes.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                cellTags.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                cellErrorTexts.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                NotifyCellsInRange(fromRow, fromColumn, rowCount, columnCount);
                NotifyCellsInRange(toRow, toColumn, rowCount, columnCount);
                InvalidateExpressions(fromRow, fromColumn, rowCount, columnCount);
                InvalidateExpressions(toRow, toColumn, rowCount, columnCount);

                // ApplyShift receives the caller's original arguments, so whole-row and
                // whole-column swaps are reported with -1.
                CalcSettingsStore.ApplyShift(this, baseFromRow, baseFromColumn, this, baseToRow, baseToColumn, baseRowCount, baseColumnCount);

                // Two Changed events fire, one for each range, using the original arguments.
                FireChanged(baseFromRow, baseFromColumn, baseRowCount, baseColumnCount);
                FireChanged(baseToRow, baseToColumn, baseRowCount, baseColumnCount);

                if (CalcSettingsStore.AutoCalculate)
                {
                    Recalculate();
                }
            }
            finally
            {
                isInitialized = false;
            }
        }

        /// <summary>
        /// Determines whether the specified row has any data, formulas, tags, or notes.
        /// </summary>
        /// <param name="row">The index of the row in the model to check.</param>
        /// <param name="includeFormula"><b>true</b>  to check for formulas; otherwise, <b>false</b> .</param>
        /// <param name="includeTag"><b>true</b>  to check for tags; otherwise, <b>false</b> .</param>
        /// <param name="includeNote"><b>true</b>  to check for notes; otherwise, <b>false</b> .</param>
        /// <returns><b>true</b>  indicates the specified row has data; otherwise, <b>false</b> .</returns>
        public bool IsRowUsed(int row, bool includeFormula, bool includeTag, bool includeNote)
        {
            return IsRowUsedCore(row, includeFormula, includeTag, includeNote);
        }

        /// <summary>
        /// The trailing true is passed to IsRowUsedInternal along with the caller's three flags.
        /// </summary>
        private bool IsRowUsedCore(int row, bool includeFormula, bool includeTag, bool includeNote)
        {
            return IsRowUsedInternal(row, includeFormula, includeTag, includeNote, true);
        }
    }
}
