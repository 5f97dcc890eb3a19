#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Resources;

#endregion

namespace FarPoint.Web.Spread.Model
{
    #region public class DefaultSheetDataModel
    /// <summary>
    /// Represents the data model for a <see cref="T:FarPoint.Web.Spread.SheetView"/>.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel,
        IArraySupport,
        IChildModelSupport,
        IDataKeySupport,
        IRangeSupport,
        IExpressionSupport,
        IExpressionSupport2,
        ICalculationSupport,
        IIterationSupport,
        ICustomFunctionSupport,
        ICustomFunctionSupport2,
        ICustomNameSupport,
        ICustomNameSupport2,
        ISerializable,
        ICanSerializeXml,
        ISerializeSupport,
        ISerializeData,
        IUnboundRowSupport,
        IEditableObjectSupport,
        IDataSourceSupport,
        IAggregationSupport,
        INameSupport,
        IItemTypeSupport
    {
        #region Events
        /// <summary>
        /// Occurs when the name of a defined name is changed.
        /// </summary>
        public event EventHandler NameChanged
        {
            // Add and remove lock the instance, so handlers subscribed from several threads at
            // once are not lost.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { nameChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { nameChanged -= value; }
        }
        /// <summary>
        /// Raises NameChanged with empty arguments. It does nothing when no handler is attached.
        /// </summary>
        private void FireNameChanged()
        {
            if (nameChanged != null)
            {
                nameChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Properties

        [DefaultValue(ReferenceStyle.A1)]
        public ReferenceStyle ReferenceStyle
        {
            get { return calcController.ReferenceStyle; }
            set { calcController.ReferenceStyle = value; }
        }

        [DefaultValue(true)]
        public bool AutoCalculation
        {
            get { return calcController.AutoCalculation; }
            set { calcController.AutoCalculation = value; }
        }

        [DefaultValue(false)]
        public bool Iteration
        {
            get { return calcController.Iteration; }
            set { calcController.Iteration = value; }
        }

        [DefaultValue(1)]
        public int MaximumIterations
        {
            get { return calcController.MaximumIterations; }
            set { calcController.MaximumIterations = value; }
        }

        [DefaultValue(0.001)]
        public double MaximumChange
        {
            get { return calcController.MaximumChange; }
            set { calcController.MaximumChange = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Inserts a column at the end of the columns.
        /// </summary>
        /// <remarks>
        /// <para class="Remarks">The <b>AddColumn</b> method inserts a column at the end of the columns.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example">The following example inserts a column at the end of the columns.
        /// <code>
        ///' Visual Basic .NET
        /// DefaultyourDataModel.AddColumn()
        ///
        /// ////C#
        /// DefaultyourDataModel.AddColumn();
        /// </code>
        /// </para>
        /// </example>
        public void AddColumn()
        {
            AddColumn(ColumnCount);
        }

        /// <summary>
        /// Inserts a column at the specified index.
        /// </summary>
        /// <param name="column">The index of the cell to insert.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>AddColumn</b> method inserts a column at the specified index.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example">The following example inserts a column at index 4.
        /// <code>
        /// yourDataModel.AddColumn(4)
        ///
        /// 		    ////C#
        /// yourDataModel.AddColumn(4);
        /// </code>
        /// </para>
        /// </example>
        public void AddColumn(int column)
        {
            AddColumns(column, 1);
        }

        /// <summary>
        /// Inserts a specified number of columns at the specified index of the columns.
        /// </summary>
        /// <param name="column">The index of the cell to insert.</param>
        /// <param name="count">The number to insert.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>AddColumns</b> method inserts a specified number of columns at the specified index of the columns.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example">The following example insert 5 columns at the index 8.
        /// <code>
        ///' Visual Basic .NET
        /// yourDataModel.AddColumns(8, 5)
        ///
        /// ////C#
        /// yourDataModel.AddColumns(8, 5);
        /// </code>
        /// </para>
        /// </example>
        public void AddColumns(int column, int count)
        {
            // A column equal to the current count is accepted and appends at the end. Anything
            // past the end or negative throws.
            if (column < 0 || columnCount < column)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            // Zero or negative counts throw rather than doing nothing.
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // Every cell from the insertion column to the right edge is about to shift, so its
            // expressions are unlinked first, while they still sit at their old positions.
            // Example: with 10 columns and an insert at 4, columns 4 through 9 (6 columns) are
            // unlinked.
            UnlinkCellExpressions(0, column, rowCount, columnCount - column, true);
            UnlinkColumnExpressions(column, columnCount - column, true);

            // Dependents of the shifting columns are recorded before the insert, while their old
            // addresses are still valid, so their references can be adjusted afterwards.
            AddDependentsToAdjust(-1, column, -1, columnCount - column);

            table.InsertColumns(column, count);
            // Every per-column store must be shifted by the same amount, or values, formulas,
            // notes, tags and column settings fall out of step.
            cellFormulas.InsertColumns(column, count);
            columnFormulas.InsertRange(column, count);
            columnAggTypes.InsertRange(column, count);
            cellnotes.InsertColumns(column, count);
            celltags.InsertColumns(column, count);
            columns.InsertRange(column, count);

            // The count must grow before the adjust calls below, because they use the new width.
            // Example: 10 columns plus 2 inserted at 4 gives 12, so columns 4 through 11 (8
            // columns) are adjusted.
            columnCount += count;

            // Only the newly inserted columns are marked dirty. The shifted columns keep their
            // values and are only adjusted.
            AddCellsToDirty(0, column, rowCount, count);
            AddCellsToAdjust(0, column, rowCount, columnCount - column);
            AddColumnsToAdjust(column, columnCount - column);

            // Formula references are rewritten only after every store has been shifted and the new
            // column count is set.
            calcController.AdjustFormulasOnAddColumns(this, column, count);

            // The event is raised before the recalculation, so handlers see the new layout with
            // values that have not yet been recalculated.
            FireChanged(-1, column, -1, count, SheetDataModelEventType.ColumnsAdded);
            if (calcController.AutoCalculation)
            {
                Recalculate();
            }
        }

        /// <summary>
        /// Gets the specified <see cref="DataRowView"/>.
        /// </summary>
        /// <param name="row"> The index of the row. </param>
        /// <returns> The <see cref="DataRowView"/> based on the index.</returns>
        /// <example>
        ///<para class="Example"> This example shows the get the DataRowView when clicked in the Spread control.
        /// <code>
        ///' Visual Basic.NET
        ///  Dim rowView4 As System.Data.DataRowView
        ///   rowView4 = Me.RalraNo1.Sheets(0).GetDataRow(RalraNo1.ActiveSheetView.ActiveRowIndex)
        ///   MsgBox("DataRowView is [" + rowView4.Item.ToString() + "]" & "")
        ///                         
        ///////C#
        ///  DataRowView rowView4;
        ///  rowView4 = this.RalraNo1.Sheets(0).GetDataRow(RalraNo1.ActiveSheetView.ActiveRowIndex);
        ///  MsgBox("DataRowView is [" + rowView4.Item.ToString() + "]" + "");
        /// </code>
        /// </para>
        /// </example>
        public DataRowView GetDataRow(int row)
        {
            // The model row is used directly as the view position, with no model-to-data row
            // mapping. It returns null for out-of-range rows, for rows past the view's end, or
            // when no view exists.
            if (row >= 0 && row < RowCount)
            {
                DataView view = GetDataView();
                if (view != null && row < view.Count)
                {
                    return (view[row] as DataRowView);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the <see cref="IEditableObject"/> at the specified row.
        /// </summary>
        /// <param name="row">The row from which to get the <see cref="IEditableObject"/>.</param>
        /// <returns>A <see cref="IEditableObject"/> representing the editable object at the specified row.</returns>
        public IEditableObject GetItem(int row)
        {
            // Unlike GetDataRow, this maps the model row to its data row first. A DataView source
            // is tried before a list source. Unbound rows map to a negative index and yield null.
            if (row >= 0 && row < RowCount)
            {
                // Given an item in the model, get the index within the source.
                int index = GetDataRowFromModelRow(row);
                DataView dataView = GetDataView();
                if (dataView != null && index >= 0 && index < dataView.Count)
                {
                    return dataView[index];
                }
                // get underlying list
                IList list = GetListSource();
                if (list != null && index >= 0 && index < list.Count)
                {
                    // A list item that does not implement IEditableObject also yields null.
                    return list[index] as IEditableObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a specified number of unbound rows at the specified index.
        /// </summary>
        /// <param name="row">The index of the cell to insert.</param>
        /// <param name="count">The number to insert.</param>
        public void AddUnboundRows(int row, int count)
        {
            AddRows(row, count, false, false);
        }

        /// <summary>
        /// Inserts a row at the specified index.
        /// </summary>
        /// <param name="row"> The index of the row to insert. </param>
        /// <param name="autoFillData">True to fill the data; otherwise, false.</param>
        public void AddRowToDataSource(int row, bool autoFillData)
        {
            // A row that already has a data row is left alone. Only unbound rows get a new record.
            if (IsRowBound(row))
            {
                return;
            }

            DataTable dataTable = GetDataTable();
            if (dataTable != null)
            {
                DataView dataView = GetDataView();
                // The view count is captured before the insert. A larger count afterwards shows
                // the filter let the new row through.
                int count = dataView.Count;
                int tableCount = dataTable.Rows.Count;

                // create new row for data source and set defaults
                DataRow row2 = dataTable.NewRow();
                int i;
                for (i = 0; i < dataTable.Columns.Count; ++i)
                {
                    // Defaults that are null or DBNull are skipped, so the column keeps whatever
                    // NewRow gave it.
                    if ((dataTable.Columns[i].DefaultValue != null) && (dataTable.Columns[i].DefaultValue != DBNull.Value))
                    {
                        row2[i] = dataTable.Columns[i].DefaultValue;
                    }
                }

                // update row in data source using _sheet parent relation
                DataRelation relation = dataTable.ParentRelations[ParentRelationName];
                if (relation != null)
                {
                    for (int k = 0; k < relation.ParentColumns.Length; ++k)
                    {
                        object field = relation.ParentColumns.GetValue(k);
                        if (field is DataColumn)
                        {
                            DataColumn column = (DataColumn)field;

                            if (parentModel is IDataSourceSupport)
                            {
                                // get the value
                                int parentViewIndex = ((IDataSourceSupport)parentModel).GetDataRowFromModelRow(ParentRowIndex);
                                object oo = ((IDataSourceSupport)parentModel).GetDataView(true)[parentViewIndex][column.ColumnName];
                                if (relation.ChildColumns.GetValue(k) is DataColumn)
                                {
                                    row2[(DataColumn)relation.ChildColumns.GetValue(k)] = oo;
                                }
                            }
                        }
                    }
                }

                if (autoFillData)
                {
                    // This copies the sheet's current unbound values for bound columns into the
                    // new record, so the cell contents become the row's data.
                    for (int c = 0; c < ColumnCount; c++)
                    {
                        if (IsColumnBound(c))
                        {
                            object o = GetUnboundValue(row, c);
                            int column = GetDataColumnFromModelColumn(c);
                            DataColumn dataColumn = row2.Table.Columns[column];
                            // Null values and read-only columns are skipped and keep their
                            // defaults or relation values.
                            if ((o != null) && (!dataColumn.ReadOnly))
                            {
                                if (o.GetType() != dataColumn.DataType)
                                {
                                    // A value of another type is converted with
                                    // Convert.ChangeType. A value that cannot be converted throws
                                    // here, before the row is added to the table.
                                    o = Convert.ChangeType(o, dataColumn.DataType);
                                }
                                row2[column] = o;
                            }
                        }
                    }
                }

                // This flag stays set while this method edits the source itself. The finally block
                // clears it even when the insert throws.
                ignoreListChange = true;
                try
                {
                    // add new row to the model datasource
                    dataTable.Rows.InsertAt(row2, tableCount);
                    if (GetDataView().Count > count)
                    {
                        // added row will only display if there is no filter or if the filter allows the added row to be displayed.
                        rowIndexes[row] = count;
                    }
                    else
                    {
                        // if the row filter prevents the new row from appearing, there is no matching data row in the list.
                        ClearModelData(row, -1, 1, 1);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    ignoreListChange = false;
                }
            }
            else
            {
                // get underlying list
                IList list = GetListSource();
                if (list != null)
                {
                    int count = list.Count;
                    Type itemType = ItemType;
                    ignoreListChange = true;
                    // AddNew is used when the binding list supports it, so the list creates its
                    // own item.
                    if ((list is IBindingList) && ((IBindingList)list).AllowNew)
                    {
                        ignoreListChange = true;
                        ((IBindingList)list).AddNew();
                    }
                    else
                    {
                        // An item type with no properties cannot be built member by member, so a
                        // null placeholder is added.
                        if (ItemPropertyCount == 0)
                        {
                            // no properties, add null
                            list.Add(null);
                        }
                        else
                        {
                            // This requires the item type to have a public parameterless
                            // constructor. Otherwise Activator throws.
                            object element = Activator.CreateInstance(itemType);
                            // add new row to the model datasource
                            list.Add(element);
                        }
                    }
                    // update rowIndexes
                    rowIndexes[row] = count;
                }

                // The list is used below without a null check, so this path expects a list source
                // to be present when filling data.
                if (autoFillData)
                {
                    for (int c = 0; c < ColumnCount; c++)
                    {
                        if (IsColumnBound(c))
                        {
                            object o = GetUnboundValue(row, c);
                            int column = GetDataColumnFromModelColumn(c);
                            int rowIndex = GetDataRowFromModelRow(row);
                            object item = list[rowIndex];
                            // A null item, such as the placeholder added above, is replaced by a
                            // new instance when the type has properties. The value can then be set
                            // on it.
                            if (item == null)
                            {
                                // this only happens when the underlying list contains a null item and does not support AddNew.
                                // in this cases, we add a new element to the list and update it.
                                Type itemType = ItemType;
                                if (ItemPropertyCount > 0)
                                {
                                    var element = Activator.CreateInstance(itemType);
                                    item = list[rowIndex] = element;
                                }
                            }
                            if (ItemPropertyCount == 0)
                            {
                                // With no properties the item itself is the value, so only column
                                // 0 is written and the other columns are ignored.
                                if (c == 0) {
                                    // no properties, set value
                                    // for now, if there is more than one column, only set the value for the first column.
                                    list[rowIndex] = o;
                                }
                            }
                            else
                            {
                                // The data column index is used as a position in the property
                                // collection, so column order must match property order.
                                PropertyDescriptorCollection ps = GetProperties(ItemType, false);
                                PropertyDescriptor pd = ps[column];
                                if ((o != null) && (o.GetType() != pd.PropertyType))
                                {
                                    o = Convert.ChangeType(o, pd.PropertyType);
                                }
                                pd.SetValue(item, o);
                            }
                        }
                    }
                }
                ignoreListChange = false;
            }
        }

        /// <summary>
        /// Gets the unbound value at the specified index of the SheetDataModel.
        /// </summary>
        /// <param name="row">The index of the row.</param>
        /// <param name="column">The index of the column.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>GetUnboundValue</b> method gets the unbound value at the specified index of the SheetDataModel.</para>
        /// </remarks>
        /// <example>
        ///<para class="Example"> This example shows the use of the GetUnboundValue method. Set the column and row count, set vaules and then get the vaules.
        /// <code>
        ///' Visual Basic .NET
        /// FP1_Sheet1.ColumnCount = 10
        /// FP1_Sheet1.RowCount = 10
        /// FP1_Sheet1.Cells(1, 0).Value = "test"
        /// 		   
        /// Dim dataModel As FarPoint.Web.Spread.Model.DefaultSheetDataModel = DirectCast(FP1_Sheet1.GetModel(), FarPoint.Web.Spread.Model.DefaultSheetDataModel)
        /// dataModel.GetUnboundValue(1, 0)
        ///
        ///        ////C#
        ///FP1_Sheet1.ColumnCount = 10;
        ///FP1_Sheet1.RowCount = 10;
        ///FP1_Sheet1.Cells(1, 0).Value = "test";
        /// FarPoint.Web.Spread.Model.DefaultSheetDataModel dataModel = (FarPoint.Web.Spread.Model.DefaultSheetDataModel)FP1_Sheet1.GetModel();
        /// dataModel.GetUnboundValue(1, 0);
        /// </code></para>
        /// </example>
        public object GetUnboundValue(int row, int column)
        {
            // It returns null for out-of-range cells or when no value table exists, and never
            // throws.
            if ((0 <= row) && (row < RowCount) && (0 <= column) && (column < ColumnCount) && (table != null))
            {
                return table[row, column];
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified row is bound.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>
        /// <c>true</c> if the specified row is bound; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRowBound(int row)
        {
            // do not have to check for Items here because Items are only available for bound datasources.
            // i.e. if this method returns false, calling GetDataRowFromModelRow will always return -1.
            return (row >= 0 && row < rowIndexes.Count) && (DataSource != null) && ((int)rowIndexes[row] >= 0);
        }

        /// <summary>
        /// Inserts a row at the end of the rows.
        /// </summary>
        /// <remarks>
        /// <para class="Remarks">The <b>AddRow</b> method inserts a row at the end of the rows.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example">The following example inserts a row at the end of the rows.
        /// <code>
        ///' Visual Basic .NET
        ///  yourDataModel.AddRow()
        ///
        /// ////C#
        /// yourDataModel.AddRow();
        /// </code>
        /// </para>
        /// </example>
        public void AddRow()
        {
            // Appending passes the current row count, which AddRows accepts as the end position.
            AddRows(RowCount, 1);
        }

        /// <summary>
        /// Inserts a row at the specified index.
        /// </summary>
        /// <param name="row"> The index of the row to insert. </param>
        /// <remarks>
        /// <para class="Remarks">The <b>AddRow</b> method inserts a row at the specified index.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example"> The following example inserts a row at the specified index.
        /// <code>
        ///' Visual Basic .NET
        /// Model.AddRow(4)
        ///	     
        /// ////C#
        /// Model.AddRow(4);
        /// </code>
        /// </para>
        /// </example>
        public void AddRow(int row)
        {
            AddRows(row, 1);
        }

        /// <summary>
        /// Inserts a specified number of rows at the specified index.
        /// </summary>
        /// <param name="row">The index of the rows to insert.</param>
        /// <param name="count">The number of insertions.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>AddRows</b> method inserts a specified number of rows at the specified index.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example">The following example inserts 5 rows at the index 8.
        /// <code>
        ///' Visual Basic .NET
        /// yourDataModel.AddRows (8, 5)
        ///			    
        /// ////C#
        ///
        /// yourDataModel.AddRows(8, 5);
        /// </code>
        /// </para>
        /// </example>
        public void AddRows(int row, int count)
        {
            // The public overload validates strictly. The private overloads below are lenient and
            // clamp the position instead.
            if (row < 0 || rowCount < row)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            AddRows(row, count, true);
        }

        private void AddRows(int row, int count, bool updateDataSource)
        {
            AddRows(row, count, updateDataSource, true);
        }

        private void AddRows(int row, int count, bool updateDataSource, bool boundRow)
        {
            // The private path treats a zero or negative count as a no-op rather than an error.
            if (count <= 0)
            {
                return;
            }
            int origRow = row;
            // A position out of range is clamped to append at the end.
            if (row < 0 || row > rowCount)
            {
                row = rowCount;
            }
            DataView dataView = GetDataView(updateDataSource);
            DataTable dataTable = GetDataTable();
            if (dataTable != null)
            {
                ignoreListChange = true;
                // The view count before the loop gives the data position of each new record:
                // viewCount + j for the j-th inserted row.
                int viewCount = GetDataView().Count;
                int j = 0;
                while (j < count)
                {
                    if (updateDataSource)
                    {
                        // The table count is taken again on each pass, so every new record is
                        // appended after the one before it.
                        int num3 = dataTable.Rows.Count;

                        // create new row for data source and set defaults
                        DataRow row2 = dataTable.NewRow();
                        int i;
                        for (i = 0; i < dataTable.Columns.Count; ++i)
                        {
                            if ((dataTable.Columns[i].DefaultValue != null) && (dataTable.Columns[i].DefaultValue != DBNull.Value))
                            {
                                row2[i] = dataTable.Columns[i].DefaultValue;
                            }
                        }

                        // update row in data source using _sheet parent relation
                        DataRelation relation = dataTable.ParentRelations[ParentRelationName];
                        if (relation != null)
                        {
                            for (int k = 0; k < relation.ParentColumns.Length; ++k)
                            {
                                object field = relation.ParentColumns.GetValue(k);
                                if (field is DataColumn)
                                {
                                    DataColumn column = (DataColumn)field;

                                    if (parentModel is IDataSourceSupport)
                                    {
                                        int parentViewIndex = ((IDataSourceSupport)parentModel).GetDataRowFromModelRow(ParentRowIndex);
                                        object oo = ((IDataSourceSupport)parentModel).GetDataView(true)[parentViewIndex][column.ColumnName];
                                        if (relation.ChildColumns.GetValue(k) is DataColumn)
                                        {
                                            row2[(DataColumn)relation.ChildColumns.GetValue(k)] = oo;
                                        }
                                    }
                                }
                            }
                        }

                        // add new row to the model datasource
                        dataTable.Rows.InsertAt(row2, num3);

                        // If the filter hides the new record, the method returns before any sheet
                        // rows are inserted or formulas adjusted. No model rows are added, even
                        // for a count above one.
                        if (GetDataView().Count == viewCount)
                        {
                            // if the row filter prevents the new row from appearing, there is no matching data row in the list.
                            ignoreListChange = false;
                            return;
                        }
                        rowIndexes.Insert(row + j, viewCount + j);
                    }
                    else
                    {
                        // With updateDataSource false, the source already holds the new records.
                        // Each data index at or past the insert point moves up by one, and the new
                        // sheet row maps to the matching data index. Example: inserting at 2 turns
                        // the mapping 0,1,2,3 into 0,1,2,3,4 with the old 2 and 3 now 3 and 4.
                        if (boundRow)
                        {
                            // There will always be a new row in this DefaultSheetDataModel. So we update the indexes.
                            for (int i = 0; i < rowIndexes.Count; i++)
                            {
                                if ((int)rowIndexes[i] >= (row + j))
                                {
                                    rowIndexes[i] = (int)rowIndexes[i] + 1;
                                }
                            }

                            rowIndexes.Insert(row + j, row + j);
                        }
                        else
                        {
                            // An unbound row gets -1 and leaves every existing mapping unchanged.
                            rowIndexes.Insert(row + j, -1);
                        }
                    }
                    j++;
                }
                ignoreListChange = false;
            }
            else
            {
                // get underlying list
                IList list = GetListSource();
                if (list != null)
                {
                    int listCount = list.Count;
                    ignoreListChange = true;
                    if (updateDataSource)
                    {
                        Type itemType = ItemType;
                        if (ItemPropertyCount == 0)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                if (boundRow)
                                {
                                    // no properties, add null
                                    list.Add(null);
                                    // New list items are appended, so the i-th one sits at the
                                    // original list count plus i.
                                    rowIndexes.Insert(row + i, (listCount + i));
                                }
                                else
                                {
                                    rowIndexes.Insert(row + i, -1);
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < count; i++)
                            {
                                if (boundRow)
                                {
                                    object element = Activator.CreateInstance(itemType);
                                    // add new row to the model datasource
                                    list.Add(element);
                                    rowIndexes.Insert(row + i, (listCount + i));
                                }
                                else
                                {
                                    rowIndexes.Insert(row + i, -1);
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            if (boundRow)
                            {
                                // There will be a new row in the DefaultSheetDataModel. So we update the indexes.
                                for (int j = 0; j < rowIndexes.Count; j++)
                                {
                                    // On this list path the comparison and the new mapping use the
                                    // unclamped row, while the sheet position uses the clamped
                                    // one.
                                    if ((int)rowIndexes[j] >= (origRow + i))
                                    {
                                        rowIndexes[j] = (int)rowIndexes[j] + 1;
                                    }
                                }

                                rowIndexes.Insert(row + i, origRow + i);
                            }
                            else
                            {
                                rowIndexes.Insert(row + i, -1);
                            }
                        }
                    }
                    ignoreListChange = false;
                }
            }

            // Every row from the insertion point down shifts, so its expressions are unlinked at
            // their old positions before the stores move. Example: with 20 rows and an insert at
            // 5, rows 5 through 19 (15 rows) are unlinked.
            UnlinkCellExpressions(row, 0, rowCount - row, ColumnCount, true);
            UnlinkRowExpressions(row, rowCount - row, true);

            AddDependentsToAdjust(row, -1, rowCount - row, -1);

            table.InsertRows(row, count);
            cellFormulas.InsertRows(row, count);
            rowFormulas.InsertRange(row, count);
            cellnotes.InsertRows(row, count);
            celltags.InsertRows(row, count);

            rowCount += count;
            // Only the inserted rows are marked dirty. The adjust calls cover the inserted rows
            // and every row pushed down, using the new row count.
            AddCellsToDirty(row, 0, count, columnCount);
            AddCellsToAdjust(row, 0, rowCount - row, columnCount);
            AddRowsToAdjust(row, rowCount - row);

            // Formula references are rewritten only after the stores have been shifted and the row
            // count is updated.
            calcController.AdjustFormulasOnAddRows(this, row, count);

            FireChanged(row, -1, count, -1, SheetDataModelEventType.RowsAdded);
            if (calcController.AutoCalculation)
            {
                Recalculate();
            }
        }

        /// <summary>
        /// Removes a row at the specified index.
        /// </summary>
        /// <param name="row">The index of the row to remove.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>RemoveRow</b> method removes a row at the specified index.</para>
        /// </remarks>
        /// <example>
        ///<para class="Example"> This example demonstrates how to use the RemoveRow method. Add five rows, delete third row at index 2 and get the row count.
        /// <code>
        ///' Visual Basic .NET
        ///   FpSheetView1.Rows.Count = 5
        ///   FpSheetView1.RemoveRow(2) ' third row will delete
        ///   Dim rowCount1 As Integer = FpSheetView1.Rows.Count
        ///   Response.Write("rowCount1=" & rowCount1 & "")
        ///		  
        /// ////C#
        ///  FpSheetView1.Rows.Count = 5;
        ///  FpSheetView1.RemoveRow(2); // third row will delete
        ///  int rowCount1 = FpSheetView1.Rows.Count;
        ///  Response.Write("rowCount1=" + rowCount1 + "");
        ///</code>
        /// </para>
        /// </example>
        public void RemoveRow(int row)
        {
            RemoveRows(row, 1);
        }

        /// <summary>
        /// Removes a specified number of rows at the specified index in the rows.
        /// </summary>
        /// <param name="row">The index of the rows to remove.</param>
        /// <param name="count">The number of removals.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>RemoveRows</b> method removes a specified number of rows at the specified index in the rows.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example">The following example removes 5 rows at the specified index.
        /// <code>
        ///' Visual Basic .NET
        /// yourDataModel.RemoveRows(8, 5)
        ///			    
        /// ////C#
        ///
        /// yourDataModel.RemoveRows(8, 5);
        /// </code>
        /// </para>
        /// </example>
        public void RemoveRows(int row, int count)
        {
            // The start row must be an existing row, and the whole range must fit. Example: with
            // 10 rows, RemoveRows(8, 3) throws on count.
            if ((row < 0) || (rowCount <= row))
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if ((count <= 0) || (rowCount < row + count))
            {
                throw new ArgumentOutOfRangeException("count");
            }

            RemoveRows(row, count, true);
        }

        private void RemoveRows(int row, int count, bool updateDataSource)
        {
            if (0 <= row && row < rowCount && count > 0)
            {
                // The private path clamps an overlong range instead of throwing.
                if (row + count > rowCount)
                {
                    count = rowCount - row;
                }

                DataView view = GetDataView(updateDataSource);
                if (view != null)
                {
                    ignoreListChange = true;
                    for (int i = 0; i < count; i++)
                    {
                        // The index is looked up again on each pass. Removing the mapping at this
                        // position moves the next row into it, so the loop always works on the
                        // same sheet position.
                        int index = GetDataRowFromModelRow(row);
                        if (updateDataSource && index >= 0)
                        {
                            // Deleting through the DataRowView takes the record out of the view,
                            // which shifts later view positions down by one.
                            view[index].Delete();
                        }
                        if (row < this.rowIndexes.Count)
                        {
                            this.rowIndexes.RemoveAt(row);
                        }
                        // After a bound row is removed, every data index above it moves down by
                        // one to match the source. Example: removing data index 3 turns mappings 4
                        // and 5 into 3 and 4. Unbound rows (-1) are never shifted.
                        if (index >= 0)
                        {
                            for (int j = 0; j < rowIndexes.Count; j++)
                            {
                                if ((int)rowIndexes[j] > index)
                                {
                                    rowIndexes[j] = (int)rowIndexes[j] - 1;
                                }
                            }
                        }
                    }
                    ignoreListChange = false;
                }
                else
                {
                    IList list = GetListSource();
                    if (list != null)
                    {
                        ignoreListChange = true;
                        for (int i = 0; i < count; i++)
                        {
                            int index = GetDataRowFromModelRow(row);
                            // When the source is not updated, the record stays in the list and
                            // only the sheet mapping is removed.
                            if (updateDataSource && index >= 0)
                            {
                                list.RemoveAt(index);
                            }
                            if (row < this.rowIndexes.Count)
                            {
                                this.rowIndexes.RemoveAt(row);
                            }
                            if (index >= 0)
                            {
                                for (int j = 0; j < rowIndexes.Count; j++)
                                {
                                    if ((int)rowIndexes[j] > index)
                                    {
                                        rowIndexes[j] = (int)rowIndexes[j] - 1;
                                    }
                                }
                            }
                        }
                        ignoreListChange = false;
                    }
                }

                // Expressions of the removed and following rows are unlinked at their old
                // addresses before the stores shrink.
                UnlinkCellExpressions(row, 0, rowCount - row, ColumnCount, true);
                UnlinkRowExpressions(row, rowCount - row, true);

                AddDependentsToAdjust(row, -1, rowCount - row, -1);

                table.RemoveRows(row, count);
                cellFormulas.RemoveRows(row, count);
                rowFormulas.RemoveRange(row, count);
                cellnotes.RemoveRows(row, count);
                celltags.RemoveRows(row, count);

                // After the decrement, rowCount - row is the number of rows that moved up into the
                // gap. Only those are adjusted.
                rowCount -= count;
                AddCellsToAdjust(row, 0, rowCount - row, columnCount);
                AddRowsToAdjust(row, rowCount - row);

                // References into the removed rows are handled by the calc controller once the
                // stores and count reflect the removal.
                calcController.AdjustFormulasOnRemoveRows(this, row, count);

                FireChanged(row, -1, count, -1, SheetDataModelEventType.RowsRemoved);
                if (calcController.AutoCalculation)
                {
                    Recalculate();
                }
            }
        }

        /// <summary>
        /// Removes a column at the specified index.
        /// </summary>
        /// <param name="column">The removal column index.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>RemoveColumn</b> method removes a column at the specified index.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example"> The following example removes the column at index 6.
        /// <code>
        ///' Visual Basic .NET
        ///  yourDataModel.RemoveColumn(6)
        ///
        /// ////C#
        /// yourDataModel.RemoveColumn(6);
        /// </code>
        /// </para>
        /// </example>
        public void RemoveColumn(int column)
        {
            RemoveColumns(column, 1);
        }

        /// <summary>
        /// Removes a specified number of columns at the specified index.
        /// </summary>
        /// <param name="column">The removal column index.</param>
        /// <param name="count">The number of removals.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>RemoveColumns</b> method removes a specified number of columns at the specified index.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example">The following example removes 3 columns at index 10.
        /// <code>
        ///' Visual Basic .NET
        ///
        /// yourDataModel.RemoveColumns(10, 3)
        ///
        /// ////C#
        ///
        /// yourDataModel.RemoveColumns(10, 3);
        /// </code>
        /// </para>
        /// </example>
        public void RemoveColumns(int column, int count)
        {
            // The start column must exist, and column + count must not pass the current count. An
            // overlong range throws here.
            if ((column < 0) || (columnCount <= column))
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if ((count <= 0) || (columnCount < column + count))
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // Columns from the removal point to the right edge shift left, so their expressions
            // are unlinked at their old addresses first.
            UnlinkCellExpressions(0, column, RowCount, columnCount - column, true);
            UnlinkColumnExpressions(column, columnCount - column, true);

            AddDependentsToAdjust(-1, column, -1, columnCount - column);

            table.RemoveColumns(column, count);
            cellFormulas.RemoveColumns(column, count);
            columnFormulas.RemoveRange(column, count);
            columnAggTypes.RemoveRange(column, count);
            cellnotes.RemoveColumns(column, count);
            celltags.RemoveColumns(column, count);

            // Column settings are removed along with the cell stores, so the per-column lists stay
            // the same length as columnCount.
            columns.RemoveRange(column, count);
            columnCount -= count;

            // After the decrement, columnCount - column is the number of columns that moved left
            // into the gap.
            AddCellsToAdjust(0, column, rowCount, columnCount - column);
            AddColumnsToAdjust(column, columnCount - column);

            calcController.AdjustFormulasOnRemoveColumns(this, column, count);

            FireChanged(-1, column, -1, count, SheetDataModelEventType.ColumnsRemoved);
            if (calcController.AutoCalculation)
            {
                Recalculate();
            }
        }

        /// <summary>
        /// This clears the model's own cell data only. It does not touch the data source and does
        /// not raise Changed. A -1 row or column means the whole sheet in that direction.
        /// </summary>
        private void ClearModelData(int row, int column, int rowCount, int columnCount)
        {
            if ((-1 <= row) && (row < this.rowCount) && (-1 <= column) && (column < this.columnCount))
            {
                // The flags follow the code: a -1 row sets rowFormulas, which clears column
                // formulas and aggregation types. A -1 column sets parentFormulas, which clears
                // row formulas.
                bool parentFormulas = false;
                bool rowFormulas = false;
                if (row == -1)
                {
                    // clear all rows and the column formulas
                    row = 0;
                    rowCount = this.rowCount;
                    rowFormulas = true;
                }
                else if (row + rowCount > this.rowCount)
                {
                    // A range running past the last row or column is clamped rather than rejected.
                    rowCount = this.rowCount - row;
                }

                if (column == -1)
                {
                    // clear all columns and the row formulas
                    column = 0;
                    columnCount = this.columnCount;
                    parentFormulas = true;
                }
                else if (column + columnCount > this.columnCount)
                {
                    columnCount = this.columnCount - column;
                }

                // Dependents are marked dirty before the expressions are unlinked, while the links
                // that find them still exist.
                AddCellDependentsToDirty(row, column, rowCount, columnCount);
                UnlinkCellExpressions(row, column, rowCount, columnCount, true);

                // A zero or negative count after clamping skips the range clears but still
                // recalculates.
                if (rowCount > 0 && columnCount > 0)
                {
                    table.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    cellFormulas.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    cellnotes.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    celltags.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                }
                if (rowFormulas && columnCount > 0)
                {
                    columnFormulas.Clear(column, columnCount);
                    columnAggTypes.Clear(column, columnCount);
                }
                if (parentFormulas && rowCount > 0)
                {
                    this.rowFormulas.Clear(row, rowCount);
                }

                if (calcController.AutoCalculation)
                {
                    Recalculate();
                }
            }
        }

        /// <summary>
        /// Removes the specified rectangular range in the model data.
        /// </summary>
        /// <param name="row">The index of first row.</param>
        /// <param name="column">The index of first column.</param>
        /// <param name="rowCount">The number of rows in the rectangular range.</param>
        /// <param name="columnCount">The number of columns in the rectangular range.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>Clear</b> method removes the specified rectangular range in the model data and fires a <see cref="T:System.ChangedEvent"/>.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example"> This example clears the contents of range from row 3 to row 5 and columns 2 to 4.
        /// <code>
        ///' Visual Basic .NET
        /// Dim selectionModel2 As FarPoint.Web.Spread.SelectionModel = RalraNo1.ActiveSheetView.SelectionModel
        /// Model = RalraNo1.ActiveSheetView.Model
        /// Model.Clear(3, 2, 5, 4)
        /// Response.Write("Cleared selected Range..")
        ///
        /// ////C#
        /// FarPoint.Web.Spread.SelectionModel selectionModel2 = RalraNo1.ActiveSheetView.SelectionModel;
        /// Model = RalraNo1.ActiveSheetView.Model;
        /// Model.Clear(3, 2, 5, 4);
        /// Response.Write("Cleared selected Range..");
        /// </code>
        ///  
        /// </para>
        /// </example>
        public void Clear(int row, int column, int rowCount, int columnCount)
        {
            // The same clearing as ClearModelData, but this public version also writes DBNull to
            // bound cells and raises Changed.
            if ((-1 <= row) && (row < this.rowCount) && (-1 <= column) && (column < this.columnCount))
            {
                bool parentFormulas = false;
                bool rowFormulas = false;
                if (row == -1)
                {
                    // clear all rows and the column formulas
                    row = 0;
                    rowCount = this.rowCount;
                    rowFormulas = true;
                }
                else if (row + rowCount > this.rowCount)
                {
                    rowCount = this.rowCount - row;
                }

                if (column == -1)
                {
                    // clear all columns and the row formulas
                    column = 0;
                    columnCount = this.columnCount;
                    parentFormulas = true;
                }
                else if (column + columnCount > this.columnCount)
                {
                    columnCount = this.columnCount - column;
                }

                // Dependents are marked dirty before unlinking, so formulas that read the cleared
                // cells get recalculated.
                AddCellDependentsToDirty(row, column, rowCount, columnCount);
                UnlinkCellExpressions(row, column, rowCount, columnCount, true);

                if (rowCount > 0 && columnCount > 0)
                {
                    table.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    cellFormulas.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    cellnotes.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                    celltags.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                }
                if (rowFormulas && columnCount > 0)
                {
                    columnFormulas.Clear(column, columnCount);
                    columnAggTypes.Clear(column, columnCount);
                }
                if (parentFormulas && rowCount > 0)
                {
                    this.rowFormulas.Clear(row, rowCount);
                }

                // set bound cells back to DBNull.
                DataView view = GetDataView();
                // Bound cells are reset in the source as well. Otherwise the next read would show
                // the old data again.
                if (view != null)
                {
                    for (int i = row; i < row + rowCount; i++)
                    {
                        DataRowView rowView = null;
                        // A sheet row with no data row, or one outside the view, is skipped.
                        int index = GetDataRowFromModelRow(i);
                        if (index >= 0 && index < view.Count)
                        {
                            rowView = view[index];
                        }
                        for (int j = column; j < column + columnCount; j++)
                        {
                            // Only bound, editable cells are reset, and only in columns that allow
                            // DBNull. Non-nullable columns keep their stored value.
                            if (rowView != null && IsColumnBound(j) && IsEditable(i, j))
                            {
                                int n = GetDataColumnFromModelColumn(j);
                                if (view.Table.Columns[n].AllowDBNull)
                                {
                                    rowView.Row[n] = DBNull.Value;
                                }
                            }
                        }
                    }
                }

                FireChanged(row, column, rowCount, columnCount);
                if (calcController.AutoCalculation)
                {
                    Recalculate();
                }
            }
        }

        /// <summary>
        /// Removes the data in the specified rectangular range.
        /// </summary>
        /// <param name="row">The index of the first row.</param>
        /// <param name="column">The index of the first column.</param>
        /// <param name="rowCount">The number of rows in the rectangular range.</param>
        /// <param name="columnCount">The number of columns in the rectangular range.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>Clear</b> method removes the data in the specified rectangular range and fires a <see cref="T:System.ChangedEvent"/>.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example"> This example clears the data of range from row 3 to row 5 and columns 2 to 4.
        /// <code>
        ///' Visual Basic .NET
        ///  Dim selectionModel2 As FarPoint.Web.Spread.SelectionModel = RalraNo1.ActiveSheetView.SelectionModel
        ///			   Model = RalraNo1.ActiveSheetView.Model
        ///  Model.ClearData(3, 2, 5, 4)
        ///			    Response.Write("Cleared selected data Range..")
        ///		  	
        /// ////C#
        /// FarPoint.Web.Spread.SelectionModel selectionModel2 = RalraNo1.ActiveSheetView.SelectionModel;
        ///			   Model = RalraNo1.ActiveSheetView.Model;
        /// Model.ClearData(3, 2, 5, 4);
        ///			    Response.Write("Cleared selected data Range..");
        /// </code>
        /// </para>
        /// </example>
        public virtual void ClearData(int row, int column, int rowCount, int columnCount)
        {
            // Unlike Clear, -1 is not accepted here, and formulas, notes and tags are kept. Only
            // values are cleared, in the sheet and in bound, editable, nullable columns.
            if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
            {
                if (row + rowCount > this.rowCount)
                {
                    rowCount = this.rowCount - row;
                }
                if (column + columnCount > this.columnCount)
                {
                    columnCount = this.columnCount - column;
                }

                table.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);

                // set bound cells back to DBNull.
                DataView view = GetDataView();
                if (view != null)
                {
                    for (int i = row; i < row + rowCount; i++)
                    {
                        DataRowView rowView = null;
                        int index = GetDataRowFromModelRow(i);
                        if (index >= 0 && index < view.Count)
                        {
                            rowView = view[index];
                        }
                        for (int j = column; j < column + columnCount; j++)
                        {
                            if (rowView != null && IsColumnBound(j) && IsEditable(i, j))
                            {
                                int n = GetDataColumnFromModelColumn(j);
                                if (view.Table.Columns[n].AllowDBNull)
                                {
                                    rowView.Row[n] = DBNull.Value;
                                }
                            }
                        }
                    }
                }

                // The recalculation runs before Changed is raised, so handlers see the
                // recalculated values.
                AddCellDependentsToDirty(row, column, rowCount, columnCount);
                if (calcController.AutoCalculation)
                {
                    Recalculate();
                }
                FireChanged(row, column, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Clears the formulas in the specified range.
        /// </summary>
        /// <param name="row">The index of the first row.</param>
        /// <param name="column">The index of the first column.</param>
        /// <param name="rowCount">The number of rows in the rectangular range.</param>
        /// <param name="columnCount">The number of columns in the rectangular range.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>ClearFormulas</b> method clears the formulas in the specified range and fires a <see cref="T:System.ChangedEvent"/>.</para>
        /// </remarks>
        /// <example>
        /// <para class="Example"> This example clears the range formula from row 3 to row 5 and columns 2 to 4.
        /// <code>
        ///' Visual Basic .NET
        ///   Dim selectionModel2 As FarPoint.Web.Spread.SelectionModel = RalraNo1.ActiveSheetView.SelectionModel
        ///			   Model = RalraNo1.ActiveSheetView.Model
        ///  Model.ClearFormulas(3, 2, 5, 4)
        ///			    Response.Write("Cleared selected Range Of Formulas..")
        ///  		
        /// ////C#
        /// FarPoint.Web.Spread.SelectionModel selectionModel2 = RalraNo1.ActiveSheetView.SelectionModel;
        ///			   Model = RalraNo1.ActiveSheetView.Model;
        /// Model.ClearFormulas(3, 2, 5, 4);
        ///			    Response.Write("Cleared selected Range Of Formulas..");
        /// </code>
        /// </para>
        /// </example>
        public virtual void ClearFormulas(int row, int column, int rowCount, int columnCount)
        {
            // A -1 row means whole columns: the column formulas and the cell formulas in those
            // columns are cleared.
            if (-1 == row && 0 <= column && column < this.columnCount)
            {
                if (column + columnCount > this.columnCount)
                {
                    columnCount = this.columnCount - column;
                }

                this.columnFormulas.Clear(column, columnCount);
                this.cellFormulas.ClearRange(0, column, this.rowCount, column + columnCount - 1);
            }
            else if (-1 == column && 0 <= row && row < this.rowCount)
            {
                if (row + rowCount > this.rowCount)
                {
                    rowCount = this.rowCount - row;
                }

                this.rowFormulas.Clear(row, rowCount);
                this.cellFormulas.ClearRange(row, 0, row + rowCount - 1, this.columnCount);
            }
            else if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
            {
                if (row + rowCount > this.rowCount)
                {
                    rowCount = this.rowCount - row;
                }
                if (column + columnCount > this.columnCount)
                {
                    columnCount = this.columnCount - column;
                }

                this.cellFormulas.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
            }

            // Changed is raised even when no branch matched, with the arguments passed in.
            FireChanged(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// Copies a rectangular range of model data to another range of model data.
        /// </summary>
        /// <param name="fromRow">The index of first row to copy from.</param>
        /// <param name="fromColumn">The index of first column to copy from.</param>
        /// <param name="toRow">The new index of the first row.</param>
        /// <param name="toColumn">The new index of the first column.</param>
        /// <param name="rowCount">The number of rows in the rectangular range.</param>
        /// <param name="columnCount">The number of columns in the rectangular range.</param>
        /// <remarks>
        /// <para class="Remarks">The <b>Copy</b> method copies a rectangular range of model data to another range of model data and fires a <see cref="T:System.ChangedEvent"/>.</para>
        /// </remarks>
        public void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // This is set only for whole-column copies, so per-column settings travel with the
            // data.
            bool copyRow = false;

            // A -1 on both sides means whole rows or columns and skips the bounds check for that
            // direction. If only one side is -1, the check fails and it throws.
            if ((fromRow != -1) || (toRow != -1))
            {
                if ((0 > fromRow) || (fromRow + rowCount > RowCount) || (0 > toRow) || (toRow + rowCount > RowCount) || (0 > rowCount))
                {
                    throw new ArgumentException();
                }
            }
            if ((fromColumn != -1) || (toColumn != -1))
            {
                if ((0 > fromColumn) || (fromColumn + columnCount > ColumnCount) || (0 > toColumn) || (toColumn + columnCount > ColumnCount) || (0 > columnCount))
                {
                    throw new ArgumentException();
                }
            }

            // An empty range in either direction is a no-op.
            if ((0 <= fromRow && rowCount < 1) || (0 <= fromColumn && columnCount < 1))
            {
                return;
            }
            // Copying onto itself is a no-op.
            if ((fromRow == toRow) && (fromColumn == toColumn))
            {
                return;
            }

            if (fromRow == -1)
            {
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;

                // For whole-column copies the destination column formulas are unlinked before
                // being overwritten, then linked again so they point to the new positions.
                UnlinkColumnExpressions(toColumn, columnCount, true);
                SparseArray.Copy(columnFormulas, fromColumn, columnFormulas, toColumn, columnCount, false);
                SparseArray.Copy(columnAggTypes, fromColumn, columnAggTypes, toColumn, columnCount, false);
                LinkColumnExpressions(toColumn, columnCount, true);

                // Both the copied columns and their dependents are marked dirty, so formulas that
                // read them get recalculated.
                AddColumnsToDirty(toColumn, columnCount);
                AddColumnDependentsToDirty(toColumn, columnCount);

                copyRow = true;
            }

            if (fromColumn == -1)
            {
                fromColumn = 0;
                toColumn = 0;
                columnCount = this.columnCount;

                // For whole-row copies the destination row formulas are unlinked, overwritten and
                // linked again, the same way as for columns.
                UnlinkRowExpressions(toRow, rowCount, true);
                SparseArray.Copy(rowFormulas, fromRow, rowFormulas, toRow, rowCount, false);
                LinkRowExpressions(toRow, rowCount, true);

                AddRowsToDirty(toRow, rowCount);
                AddRowDependentsToDirty(toRow, rowCount);
            }

            // The count is clamped so both source and destination fit. Example: 10 columns, from 2
            // to 7 with count 5 leaves a count of 3.
            if (fromColumn + columnCount > this.columnCount)
            {
                columnCount = this.columnCount - fromColumn;
            }
            if (toColumn + columnCount > this.columnCount)
            {
                columnCount = this.columnCount - toColumn;
            }
            if (fromRow + rowCount > this.rowCount)
            {
                rowCount = this.rowCount - fromRow;
            }
            if (toRow + rowCount > this.rowCount)
            {
                rowCount = this.rowCount - toRow;
            }

            // copy values
            if (GetDataView() != null || GetListSource() != null)
            {
                // All source values are buffered before any write. Overlapping ranges are then
                // read before they are overwritten.
                SparseMatrix _SparseMatrix = new SparseMatrix(rowCount, columnCount);

                for (int i = fromRow; i < fromRow + rowCount; i++)
                {
                    for (int j = fromColumn; j < fromColumn + columnCount; j++)
                    {
                        _SparseMatrix[i - fromRow, j - fromColumn] = this.GetValue(i, j);
                    }
                }

                if (copyRow)
                {
                    SparseArray.Copy(columns, fromColumn, columns, toColumn, columnCount, false);
                }

                for (int i = fromRow; i < fromRow + rowCount; i++)
                {
                    for (int j = fromColumn; j < fromColumn + columnCount; j++)
                    {
                        object value = _SparseMatrix[i - fromRow, j - fromColumn];
                        try
                        {
                            // A cell that fails conversion or a data constraint is skipped, so one
                            // bad value does not stop the rest of the copy.
                            SetValue(toRow + i - fromRow, toColumn + j - fromColumn, value);
                        }
                        catch (ArgumentException)
                        { }
                        catch (FormatException)
                        { }
                        catch (DataException)
                        { }
                    }
                }
            }
            else
            {
                // Unbound sheets copy the value table directly.
                table.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            }
            // Destination expressions are unlinked before cell formulas are overwritten, then
            // linked again after the copy, so the dependency graph matches the new formulas.
            UnlinkCellExpressions(toRow, toColumn, rowCount, columnCount, true);
            this.cellFormulas.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            cellnotes.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            celltags.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            LinkCellExpressions(toRow, toColumn, rowCount, columnCount, true);
                        
            // The destination cells and their dependents are marked dirty before the optional
            // recalculation.
            AddCellsToDirty(toRow, toColumn, rowCount, columnCount);
            AddCellDependentsToDirty(toRow, toColumn, rowCount, columnCount);

            FireChanged(toRow, toColumn, rowCount, columnCount);
            if (calcController.AutoCalculation)
            {
                Recalculate();
            }            
        }

        #endregion        
    }
    #endregion
}
