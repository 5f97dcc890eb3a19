/*
 * Reads and writes cell values, data keys, tags, notes and formulas for a spreadsheet sheet model
 * that draws on up to three stores: an ADO.NET DataView, an IList list source whose item
 * properties act as columns, and an in-memory SparseMatrix table for unbound cells. GetValue and
 * SetValue choose the store on each call: the DataView when GetDataView returns one, otherwise the
 * list source (for reads, only when the cell has no expression), with the table as fallback. The
 * RowCount and ColumnCount setters resize every per-cell, per-row and per-column store together,
 * then tell the calculation controller and raise change events. Formula text is parsed into
 * Expression objects kept per cell, per row or per column, and GetExpression resolves them with
 * cell taking precedence over row, then column. GetProperties caches item property descriptors in
 * cachedPropertyDescriptors, which GetKey, GetValue, SetValue, IsEditable and ItemPropertyCount
 * all share.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread.Model
{
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IDataKeySupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, IEditableObjectSupport, IDataSourceSupport, IAggregationSupport, INameSupport, IItemTypeSupport
    {
        /// <summary>
        /// Returns the data key for a model row, taking one of three paths. If a DataView is bound
        /// and dataKeyField is a column ordinal or name, it returns that field, e.g. dataKeyField
        /// "Id" gives dataView[dr]["Id"]. For web IDataSource or IHierarchyData sources it returns
        /// a Hashtable holding a "key" table and a "value" table. For other list sources it reads
        /// the key property of the item. When no path yields a key, the model row index itself is
        /// returned.
        /// </summary>
        public object GetKey(int index)
        {
            #region code
            DataView dataView = GetDataView();
            // dataKeyField is used here only as an int ordinal or a string column name; any other
            // type, such as an IList of names, skips this block.
            if (dataView != null && dataKeyField != null)
            {
                int dataRowFromModelRow = GetDataRowFromModelRow(index);
                // The model row is mapped to a data row first, and only a mapped index inside the
                // view is read; negative or past-the-end indexes fall through to the later paths.
                if (dataRowFromModelRow >= 0 && dataRowFromModelRow < dataView.Count)
                {
                    if (dataKeyField is int)
                    {
                        return dataView[dataRowFromModelRow][(int)dataKeyField];
                    }
                    else if (dataKeyField is string)
                    {
                        return dataView[dataRowFromModelRow][(string)dataKeyField];
                    }
                }
            }

            IList listSource = GetListSource();

            // Web data source controls get a composite result rather than a single value, so
            // callers must expect a Hashtable on this path.
            if (DataSource is System.Web.UI.IDataSource || DataSource is System.Web.UI.IHierarchyData)
            {
                GetView();
                int dataRowFromModelRow = GetDataRowFromModelRow(index);
                if (dataRowFromModelRow >= 0 && dataRowFromModelRow < listSource.Count)
                {
                    Type type = ItemType;
                    object value = listSource[dataRowFromModelRow];
                    PropertyDescriptorCollection properties = GetProperties(type, false);
                    PropertyDescriptor entry = null;
                    // The result has two entries: "key" holds the key field names and values, and
                    // "value" holds a snapshot of the item's properties.
                    Hashtable ht = new Hashtable();
                    Hashtable orderedDict = new Hashtable();
                    Hashtable unorderedDict = new Hashtable();
                    ht.Add("key", orderedDict);
                    ht.Add("value", unorderedDict);
                    foreach (PropertyDescriptor item in properties)
                    {
                        // Only writable properties whose type is serializable are copied into the
                        // "value" table.
                        if (item.PropertyType.IsSerializable && !item.IsReadOnly)
                        {
                            unorderedDict.Add(item.Name, item.GetValue(value));
                        }
                    }

                    // An IList dataKeyField describes a composite key: each entry is looked up by
                    // property name, and Hashtable.Add throws if the same name appears twice.
                    if (dataKeyField is IList)
                    {
                        IList list = dataKeyField as IList;
                        foreach (string key in list)
                        {
                            entry = properties[key];
                            orderedDict.Add(entry.Name, entry.GetValue(value));
                        }
                    }
                    else
                    {
                        if (dataKeyField is int)
                        {
                            // An int key picks a property by position in the descriptor
                            // collection, and a string key picks it by name; if the lookup finds
                            // nothing, the "key" table stays empty.
                            entry = properties[(int)dataKeyField];
                        }
                        else if (dataKeyField is string)
                        {
                            entry = properties[(string)dataKeyField];
                        }

                        if (entry != null)
                        {
                            orderedDict.Add(entry.Name, entry.GetValue(value));
                        }
                    }

                    return ht;
                }
            }
            else
            {
                if (listSource != null && dataKeyField != null)
                {
                    Type type = ItemType;
                    // Items with no bindable properties, such as strings or primitives, have no
                    // field to use, so the model row index serves as the key.
                    if (ItemPropertyCount == 0)
                    {
                        return index;
                    }
                    int dataRowFromModelRow = GetDataRowFromModelRow(index);
                    if (dataRowFromModelRow >= 0 && dataRowFromModelRow < listSource.Count)
                    {
                        object value = listSource[dataRowFromModelRow];
                        PropertyDescriptorCollection properties = GetProperties(type, false);
                        PropertyDescriptor propertyDescriptor = null;
                        if (dataKeyField is int)
                        {
                            propertyDescriptor = properties[(int)dataKeyField];
                        }
                        else if (dataKeyField is string)
                        {
                            propertyDescriptor = properties[(string)dataKeyField];
                        }
                        // When the key names no existing property, control falls through to the
                        // table lookup below and then to the index fallback.
                        if (propertyDescriptor != null)
                        {
                            return propertyDescriptor.GetValue(value);
                        }
                    }
                }
                // For an unbound sheet with an int key, the key is read from the in-memory table,
                // e.g. dataKeyField 2 gives table[index, 2].
                if (table != null && dataKeyField is int)
                {
                    return table[index, (int)dataKeyField];
                }
            }
            return index;
            #endregion
        }

        /// <summary>
        /// Resolves the current data source to an IList, or null when the source is ADO.NET-based
        /// or cannot be treated as a list. A non-null IList in cachedData takes priority over the
        /// live source. The method also records dataLength and keeps OnDataViewChanged subscribed
        /// to ListChanged for binding lists, so every caller refreshes that wiring.
        /// </summary>
        protected IList GetListSource()
        {
            if (cachedData is IList)
            {
                return (IList)cachedData;
            }

            // DataViewManager is excluded even though it is an IBindingList, so its list events
            // are not hooked here.
            if (dataSource is IBindingList && !(dataSource is DataViewManager))
            {
                ((IBindingList)dataSource).ListChanged -= new ListChangedEventHandler(this.OnDataViewChanged);
                ((IBindingList)dataSource).ListChanged += new ListChangedEventHandler(this.OnDataViewChanged);
                dataLength = ((IBindingList)dataSource).Count;
            }
            // ADO.NET sources return null so that callers take the GetDataView path instead of the
            // list path.
            if (DataSource is DataSet || DataSource is DataTable || DataSource is DataView)
            {
                return null;
            }
            else if (DataSource is IList)
            {
                return (IList)dataSource;
            }
            else if (DataSource is IListSource)
            {
                return ((IListSource)DataSource).GetList();
            }
            else if (dataSource != null)
            {
                string text1 = dataSource.GetType().FullName;
                // The BindingSource type is matched by its full name and read through reflection,
                // so no compile-time reference to Windows Forms is needed.
                if (text1 == "System.Windows.Forms.BindingSource")
                {
                    // If the wrapped DataSource property is missing, or holds something that is
                    // neither a list nor a list source, the method returns null.
                    PropertyInfo property = dataSource.GetType().GetProperty("DataSource");
                    object o = null;
                    if (property != null)
                    {

                        o = property.GetValue(dataSource, null);
                    }
                    if (o is IBindingList)
                    {
                        ((IBindingList)o).ListChanged -= new ListChangedEventHandler(this.OnDataViewChanged);
                        ((IBindingList)o).ListChanged += new ListChangedEventHandler(this.OnDataViewChanged);
                        dataLength = ((IBindingList)o).Count;
                    }

                    if (o is IList)
                    {
                        return (IList)o;
                    }
                    else if (o is IListSource)
                    {
                        return ((IListSource)o).GetList();
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Number of model rows, which can differ from the number of bound data rows.
        /// </summary>
        public override int RowCount
        {
            get
            {
                return rowCount;
            }
            set
            {
                #region code
                // Negative values and values equal to the current count are ignored, so no events
                // or recalculation happen for them.
                if (0 <= value && value != rowCount)
                {
                    int oldRowCount = rowCount;
                    if (value < oldRowCount)
                    {
                        int row = value;
                        // This cleanup runs while rowCount still holds the old value, so rowCount
                        // - row is the number of rows being removed; e.g. shrinking 10 to 7
                        // unlinks rows 7 to 9, a count of 3.
                        UnlinkCellExpressions(row, 0, rowCount - row, ColumnCount, true);
                        UnlinkRowExpressions(row, rowCount - row, true);
                        AddDependentsToAdjust(row, -1, rowCount - row, -1);
                    }
                    rowCount = value;
                    if (table == null)
                    {
                        // The table is created on first resize if it does not exist yet.
                        table = new SparseMatrix(rowCount, columnCount);
                    }
                    // The value table, formula, note and tag stores and the row formula list are
                    // all resized to the same row count in one chained assignment, keeping them in
                    // step.
                    table.Rows = cellFormulas.Rows = cellnotes.Rows = celltags.Rows = rowFormulas.Length = value;
                    if (DataSource != null)
                    {
                        // With a data source, rowIndexes keeps one entry per model row: extra
                        // entries are cut off, and missing ones are added as -1, e.g. 5 entries
                        // and 8 rows appends three -1 entries.
                        int endDataIndex = rowIndexes.Count - rowCount;
                        if (endDataIndex > 0)
                        {
                            rowIndexes.RemoveRange(rowCount, endDataIndex);
                        }
                        else if (endDataIndex < 0)
                        {
                            for (int startDataIndex = 0; startDataIndex < -endDataIndex; startDataIndex++)
                            {
                                rowIndexes.Add(-1);
                            }
                        }
                    }
                    else
                    {
                        // Without a data source there is no row mapping to keep, so the list is
                        // emptied.
                        rowIndexes.Clear();
                    }
                    // When growing, new rows are marked dirty, the controller shifts formulas for
                    // the inserted block, and RowsAdded is raised with the old count as its start,
                    // e.g. 7 to 10 reports start 7 and count 3.
                    if (oldRowCount < rowCount)
                    {
                        int row = oldRowCount;
                        int count = rowCount - oldRowCount;
                        AddCellsToDirty(row, 0, count, columnCount);
                        AddCellsToAdjust(row, 0, rowCount - row, columnCount);
                        AddRowsToAdjust(row, rowCount - row);
                        calcController.AdjustFormulasOnAddRows(this, row, count);
                        FireChanged(oldRowCount, -1, rowCount - oldRowCount, -1, SheetDataModelEventType.RowsAdded);
                    }
                    else
                    {
                        // When shrinking, the removed block starts at the new count, e.g. 10 to 7
                        // gives row 7 and count 3, and RowsRemoved is raised for that range.
                        int row = rowCount;
                        int count = oldRowCount - rowCount;
                        AddCellsToAdjust(row, 0, rowCount - row, columnCount);
                        AddRowsToAdjust(row, rowCount - row);
                        calcController.AdjustFormulasOnRemoveRows(this, row, count);
                        FireChanged(rowCount, -1, oldRowCount - rowCount, -1, SheetDataModelEventType.RowsRemoved);
                    }
                    // Recalculation runs only when the controller has automatic calculation on;
                    // otherwise formulas stay stale until recalculated elsewhere.
                    if (calcController.AutoCalculation)
                    {
                        Recalculate();
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// The getter returns the larger of the columns metadata length and columnCount, so column
        /// info can make the sheet report more columns than were set.
        /// </summary>
        public override int ColumnCount
        {
            get
            {
                if (columns != null)
                {
                    return Math.Max(columns.Length, columnCount);
                }
                return columnCount;
            }
            set
            {
                #region code

                // Works like the RowCount setter, column-wise: out-of-range or unchanged values
                // are ignored, and expressions in the removed columns are unlinked before
                // columnCount changes.
                if (0 <= value && value != columnCount)
                {
                    int oldColumnCount = columnCount;
                    if (value < oldColumnCount)
                    {
                        int column = value;
                        UnlinkCellExpressions(0, column, RowCount, columnCount - column, true);
                        UnlinkColumnExpressions(column, columnCount - column, true);
                        AddDependentsToAdjust(-1, column, -1, columnCount - column);
                    }
                    columnCount = value;
                    if (table == null)
                    {
                        table = new SparseMatrix(rowCount, columnCount);
                    }
                    // Besides the cell stores, the column formula list, the columns metadata and
                    // the aggregation types are resized to the new count; columns have no
                    // counterpart to rowIndexes.
                    table.Columns = cellFormulas.Columns = cellnotes.Columns = celltags.Columns = columnFormulas.Length = columns.Length = value;
                    columnAggTypes.Length = value;
                    if (oldColumnCount < columnCount)
                    {
                        int column = oldColumnCount;
                        int count = columnCount - oldColumnCount;
                        // New columns span every row, so the dirty and adjust ranges use RowCount
                        // as their height.
                        AddCellsToDirty(0, column, RowCount, count);
                        AddCellsToAdjust(0, column, RowCount, columnCount - column);
                        AddColumnsToAdjust(column, columnCount - column);
                        calcController.AdjustFormulasOnAddColumns(this, column, count);
                        FireChanged(-1, oldColumnCount, -1, columnCount - oldColumnCount, SheetDataModelEventType.ColumnsAdded);
                    }
                    else
                    {
                        int column = columnCount;
                        int count = oldColumnCount - columnCount;
                        AddCellsToAdjust(0, column, RowCount, columnCount - column);
                        AddColumnsToAdjust(column, columnCount - column);
                        // For a removal from 8 to 5 columns, column is 5 and count is 3, and
                        // ColumnsRemoved reports start 5 and count 3.
                        calcController.AdjustFormulasOnRemoveColumns(this, column, count);
                        FireChanged(-1, columnCount, -1, oldColumnCount - columnCount, SheetDataModelEventType.ColumnsRemoved);
                    }
                    if (calcController.AutoCalculation)
                    {
                        Recalculate();
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Returns the highest used column count across the value table, the formula store and the
        /// columns metadata.
        /// </summary>
        public override int NonEmptyColumnCount
        {
            get
            {
                #region code
                int num = Math.Max(Math.Max(table.DataColumns, cellFormulas.DataColumns), columns.DataLength);
                // When nothing is stored but a list of scalar items is bound, one column is
                // reported, because column 0 displays the items themselves.
                if (num == 0)
                {
                    IList sourceList = GetListSource();
                    if ((sourceList != null) && (ItemPropertyCount == 0))
                    {
                        return 1;
                    }
                }

                return num;
                #endregion
            }
        }

        /// <summary>
        /// Returns the highest used row count across the value table, the formula store and the
        /// bound data source rows.
        /// </summary>
        public override int NonEmptyRowCount
        {
            get
            {
                #region code
                int dataSourceRows = 0;

                DataView dataView = GetDataView();
                if (dataView != null)
                {
                    if (dataView.Count > 0)
                    {
                        // Scans rowIndexes backward to find the last used row; e.g. 10 entries
                        // where only the last three are unused stop at row 6, giving 7 rows.
                        int row = rowIndexes.Count - 1;
                        for (; row >= 0 && !IsRowUsed(row); row--)
                        {
                        }
                        // The bound row count is capped at rowCount, since rowIndexes may hold
                        // more entries than there are model rows.
                        dataSourceRows = Math.Min(row + 1, rowCount);
                    }
                }
                else
                {
                    IList listSource = GetListSource();
                    if (listSource != null && listSource.Count > 0)
                    {
                        int row = rowIndexes.Count - 1;
                        for (; row >= 0 && !IsRowUsed(row); row--)
                        {
                        }
                        dataSourceRows = Math.Min(row + 1, rowCount);
                    }
                }

                // The result is the maximum of the three counts, so bound data can report more
                // rows than the table holds.
                return Math.Max(Math.Max(table.DataRows, cellFormulas.DataRows), dataSourceRows);

                #endregion
            }
        }

        /// <summary>
        /// True only when there is no data source, every cell, note, tag, row, column and
        /// aggregation store is empty or absent, the shared controller has no custom names or
        /// functions, and AutoGenerateColumns is on.
        /// </summary>
        public override bool IsEmpty()
        {
            #region code
            bool isNonDataSource = (DataSource == null);
            // Each check narrows the accumulated flag with &=, so one failing condition makes the
            // result false.
            isNonDataSource &= (table == null || (table != null && table.DataRows == 0));
            isNonDataSource &= (cellFormulas == null || (cellFormulas != null && cellFormulas.DataRows == 0));
            isNonDataSource &= (cellnotes == null || (cellnotes != null && cellnotes.DataRows == 0));
            isNonDataSource &= (celltags == null || (celltags != null && celltags.DataRows == 0));
            isNonDataSource &= (rowFormulas == null || (rowFormulas != null && rowFormulas.DataLength == 0));
            isNonDataSource &= (columnFormulas == null || (columnFormulas != null && columnFormulas.DataLength == 0));
            isNonDataSource &= (columnAggTypes == null || (columnAggTypes != null && columnAggTypes.DataLength == 0));
            // The custom names and functions belong to the calculation controller, which
            // ShareCalculations can share with other models.
            isNonDataSource &= calcController.customNames.Count == 0;
            isNonDataSource &= calcController.customFunctions.Count == 0;
            isNonDataSource &= (AutoGenerateColumns);

            return isNonDataSource;
            #endregion
        }

        /// <summary>
        /// Returns whether a cell accepts edits. A column outside the sheet is never editable. A
        /// bound cell is read-only when its DataTable column is ReadOnly or computed, or when its
        /// list item property is read-only. Every other case returns true, including unbound cells.
        /// </summary>
        public override bool IsEditable(int row, int column)
        {
            #region code
            if (column < 0 || column >= ColumnCount)
            {
                return false;
            }

            if (dataSource != null && IsRowBound(row) && IsColumnBound(column))
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dataColumn = GetDataColumnFromModelColumn(column);
                    if (dataColumn >= 0)
                    {
                        DataColumn tableColumn = dataTable.Columns[dataColumn];
                        // A non-empty Expression marks a computed DataColumn, so the cell is
                        // treated as read-only even though the column's ReadOnly flag is false.
                        if (tableColumn.ReadOnly || (tableColumn.Expression != null && tableColumn.Expression.Length > 0))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    IList listSource = GetListSource();
                    if (listSource != null)
                    {
                        int dataColumn = GetDataColumnFromModelColumn(column);
                        if (dataColumn >= 0)
                        {
                            // Scalar list items have no property metadata to check, so they are
                            // editable.
                            if (ItemPropertyCount == 0)
                            {
                                return true;
                            }
                            Type type = ItemType;
                            PropertyDescriptorCollection properties = GetProperties(type, false);
                            // A data column index beyond the property collection falls through to
                            // the default true.
                            if (dataColumn < properties.Count)
                            {
                                return !properties[dataColumn].IsReadOnly;
                            }
                        }
                    }
                }
            }

            return true;

            #endregion
        }

        /// <summary>
        /// Returns a cell's value, or null when row or column is out of range. A cell with a
        /// DataView mapping reads from the view, and DBNull is returned as null. Otherwise, when
        /// the cell has no expression, the list source item or its property is returned. Any cell
        /// not resolved that way is read from the in-memory table.
        /// </summary>
        public override object GetValue(int row, int column)
        {
            #region code
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                DataView dataView = GetDataView();

                if (dataView != null)
                {
                    int dc = GetDataColumnFromModelColumn(column);
                    int dr = GetDataRowFromModelRow(row);

                    // A cell not mapped into the view (negative dc or dr) skips this block and is
                    // read from the table.
                    if (dc >= 0 && dr >= 0 && dr < dataView.Count)
                    {
                        // Any exception thrown while reading from the view is swallowed, and the
                        // cell reads as null.
                        try
                        {
                            object value = dataView[dr][dc];
                            if (value == DBNull.Value)
                            {
                                value = null;
                            }
                            return value;
                        }
                        catch
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    // if expression return null, then fill value 
                    Expression expression = GetExpression(row, column);
                    // A cell with a cell, row or column expression skips the list source and is
                    // read from the table.
                    if (expression == null)
                    {
                        #region listSource
                        IList listSource = GetListSource();
                        if (listSource != null)
                        {
                            int dr = GetDataRowFromModelRow(row);
                            if (dr >= 0 && dr < listSource.Count)
                            {

                                object value = listSource[dr];
                                if (ItemPropertyCount == 0)
                                {
                                    // For scalar items only column 0 shows the item; other columns
                                    // fall through to the table.
                                    if (column == 0)
                                    {
                                        return value;
                                    }
                                }
                                else
                                {
                                    PropertyDescriptorCollection properties = GetProperties(ItemType, false);
                                    int dc = GetDataColumnFromModelColumn(column);
                                    if (dc >= 0)
                                    {
                                        // The property is picked by the mapped data column
                                        // position in the cached descriptor collection.
                                        PropertyDescriptor entry = properties[dc];
                                        return entry.GetValue(value);
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
                if (table != null)
                {
                    return table[row, column];
                }
            }

            return null;
            #endregion

        }

        /// <summary>
        /// The attribute demands unrestricted code access permission from every caller in the stack
        /// before the method body runs.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, Unrestricted = true)]
        public override void SetValue(int row, int column, object value)
        {
            #region code

            object oldValue = null;

            // Cells that IsEditable rejects are ignored without an error, before any range check.
            if (!IsEditable(row, column))
            {
                return;
            }

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                int oldCount = -1;
                int newCount = -1;
                DataView dataView = GetDataView();

                #region DataView
                if (dataView != null)
                {
                    int dc = GetDataColumnFromModelColumn(column);
                    int dr = GetDataRowFromModelRow(row);

                    if (dc >= 0 && dr >= 0 && dr < dataView.Count)
                    {
                        DataColumn tableColumn = dataView.Table.Columns[dc];
                        if (!tableColumn.ReadOnly)
                        {
                            Type valueType = value == null ? null : value.GetType();
                            Type toType = tableColumn.DataType;
                            // Null is stored as DBNull.Value; a column that disallows nulls makes
                            // the whole call return with nothing written or raised.
                            if (value == null)
                            {
                                value = DBNull.Value;
                            }
                            if (value == DBNull.Value)
                            {
                                if (!tableColumn.AllowDBNull)
                                {
                                    return;
                                }
                            }
                            else if (!ReferenceEquals(valueType, toType))
                            {
                                // A value of a different type that is not a subclass of the column
                                // type is converted with Convert.ChangeType, e.g. string "42" into
                                // an Int32 column becomes 42; unconvertible input throws.
                                if (valueType == null || !(valueType.IsSubclassOf(toType)))
                                {
                                    // For a Nullable<T> column the value is converted to T, e.g.
                                    // Nullable<int> converts a string to int.
                                    if (IsNullable(toType))
                                    {
                                        Type type = Nullable.GetUnderlyingType(toType);
                                        if (valueType != null && !ReferenceEquals(type, valueType))
                                        {
                                            value = Convert.ChangeType(value, type);
                                        }
                                    }
                                    else
                                    {
                                        value = Convert.ChangeType(value, toType);
                                    }
                                }
                            }

                            oldValue = dataView[dr][dc];
                            // The write and its row edit happen only when the stored value differs
                            // from the new one.
                            if (!oldValue.Equals(value))
                            {
                                // The view count is sampled before and after the write; if it
                                // changes, the cell-level dirty marking and change events below
                                // are skipped.
                                oldCount = dataView.Count;
                                // ignoreItemChanged is set to true only around this write and
                                // reset right after.
                                ignoreItemChanged = true;
                                DataRowView dataRow = dataView[dr];
                                // BeginEdit is called only when the row is not already being
                                // edited, so a pending edit is extended rather than restarted.
                                if (!dataRow.IsEdit)
                                {
                                    dataRow.BeginEdit();
                                }
                                dataRow.Row[dc] = value;
                                newCount = dataView.Count;
                                ignoreItemChanged = false;
                            }
                        }
                    }
                }
                #endregion

                #region else
                if (dataView == null)
                {
                    IList listSource = GetListSource();
                    if (listSource != null)
                    {
                        int dc = GetDataColumnFromModelColumn(column);
                        int dr = GetDataRowFromModelRow(row);

                        if (dc >= 0 && dr >= 0 && dr < listSource.Count)
                        {
                            object currItem = listSource[dr];
                            // A null slot in a list of property-bearing items is filled with a new
                            // ItemType instance first, which needs a public parameterless
                            // constructor.
                            if ((currItem == null) && (ItemPropertyCount > 0))
                            {
                                Type type = ItemType;
                                object obj3 = Activator.CreateInstance(type);
                                currItem = listSource[dr] = obj3;
                            }
                            if (ItemPropertyCount == 0)
                            {
                                // For scalar items the whole item is the old value, and only
                                // column 0 replaces it; other columns leave the list unchanged.
                                oldValue = listSource[dr];
                                if (column == 0)
                                {
                                    listSource[dr] = value;
                                }
                            }
                            else
                            {
                                PropertyDescriptorCollection properties = GetProperties(ItemType, false);
                                PropertyDescriptor entry = properties[dc];
                                Type propType = entry.PropertyType;
                                Type valueType = value == null ? null : value.GetType();
                                oldValue = entry.GetValue(currItem);
                                // Conversion follows the DataView branch: Nullable<T> properties
                                // convert to T, other types to the property type, and a null value
                                // is passed through unchanged.
                                if (value != null && !ReferenceEquals(valueType, propType))
                                {
                                    if (IsNullable(propType))
                                    {
                                        Type type = Nullable.GetUnderlyingType(propType);
                                        if (!ReferenceEquals(valueType, type))
                                        {
                                            value = Convert.ChangeType(value, type);
                                        }
                                    }
                                    else
                                    {
                                        value = Convert.ChangeType(value, propType);
                                    }
                                }
                                // IEditableObject items get BeginEdit before the property is set.
                                if (currItem is IEditableObject)
                                {
                                    ((IEditableObject)currItem).BeginEdit();
                                }
                                entry.SetValue(currItem, value);
                            }
                            UpdateDataSource(row, column, value, oldValue);
                        }
                    }
                }
                #endregion

                // oldCount and newCount are both -1 unless a DataView write happened, so the list
                // and table paths always reach this block.
                if (oldCount == newCount)
                {
                    // Unbound cells are stored in the table, and the table's previous content
                    // becomes the old value used by the change test.
                    if (!IsRowBound(row) || !IsColumnBound(column))
                    {
                        oldValue = table[row, column];
                        table[row, column] = value;
                    }

                    // The change test handles null on either side, e.g. null to 5 and 5 to null
                    // both count as changes, while 5 to 5 raises nothing.
                    if (((oldValue != null) && !oldValue.Equals(value)) || ((value != null) && !value.Equals(oldValue)))
                    {
                        AddCellsToDirty(row, column, 1, 1);
                        AddCellDependentsToDirty(row, column, 1, 1);
                        FireChanged(row, column);
                        if (calcController.AutoCalculation)
                        {
                            Recalculate();
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Number of bindable properties of the list item type; 0 means the items are treated as
        /// scalars shown in column 0.
        /// </summary>
        private int ItemPropertyCount
        {
            get
            {
                Type itemType = ItemType;
                // string and nullable item types are treated as scalars even though they have
                // properties.
                if (itemType != null && itemType != typeof(string) && !isNullable)
                {

                    PropertyDescriptorCollection properties = GetProperties(itemType, false);
                    return properties.Count;
                }
                IList listSource = GetListSource();
                // An ITypedList source supplies its own properties even when the item type is
                // unusable.
                if (listSource is ITypedList)
                {
                    PropertyDescriptorCollection properties = GetProperties(itemType, false);
                    return properties.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns item property descriptors: bindable scalar properties when collection is false,
        /// or properties whose type is a list or list source when it is true. Only the false case
        /// is cached, and a cached result is returned whatever type is passed. With cachedData
        /// present, the item type comes from the list's int indexer or, when that is object or a
        /// custom type descriptor, from the first element.
        /// </summary>
        private PropertyDescriptorCollection GetProperties(Type type, bool collection)
        {
            #region code

            if (cachedPropertyDescriptors != null && !collection)
            {
                return cachedPropertyDescriptors;
            }

            IEnumerable myListSource = cachedData;
            if (myListSource != null)
            {
                PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
                // On the cachedData path with collection true, the empty collection created above
                // is returned as is.
                if (!collection)
                {
                    if (myListSource is ITypedList)
                    {
                        pdc = ((ITypedList)myListSource).GetItemProperties(new PropertyDescriptor[0]);
                    }
                    else
                    {
                        Type itemType = null;
                        object cached = null;
                        if (cached == null)
                        {
                            // The public int indexer's return type gives the item type for
                            // strongly typed lists.
                            PropertyInfo pi = myListSource.GetType().GetProperty("Item", BindingFlags.Public | BindingFlags.Instance,
                                null, null, new Type[] { typeof(int) }, null);
                            if (pi != null)
                            {
                                itemType = pi.PropertyType;
                            }
                            // An indexer typed as object or as a custom type descriptor says too
                            // little, so the first element's runtime type is used instead, if the
                            // list has one.
                            if ((itemType == null || itemType == typeof(object)
                                || itemType.GetInterface("System.ComponentModel.ICustomTypeDescriptor") != null))
                            {
                                IList list = (IList)cachedData;
                                if (list.Count > 0)
                                {
                                    cached = list[0];
                                }
                                if (cached != null)
                                {
                                    itemType = cached.GetType();
                                }
                            }
                        }

                        if (cached != null && cached is ICustomTypeDescriptor)
                        {
                            pdc = TypeDescriptor.GetProperties(cached);
                            if (AutoGenerateColumns)
                            {
                                for (int i = 0; i < pdc.Count; i++)
                                {
                                    PropertyDescriptor pd = pdc[i];
                                    // With AutoGenerateColumns on, properties whose name starts
                                    // with "#" are dropped from the generated columns.
                                    if (pd.Name != null && pd.Name.StartsWith("#"))
                                    {
                                        pdc.RemoveAt(i);
                                        // The index is stepped back after a removal so the element
                                        // that moved into slot i is not skipped.
                                        i--;
                                    }
                                }
                            }
                        }
                        else if (itemType != null)
                        {
                            ArrayList propList = new ArrayList();
                            pdc = TypeDescriptor.GetProperties(itemType);

                            foreach (PropertyDescriptor pd in pdc)
                            {
                                // Only properties whose type IsBindableType accepts are kept as
                                // columns.
                                if (IsBindableType(pd.PropertyType))
                                {
                                    propList.Add(pd);
                                }
                            }
                            pdc = new PropertyDescriptorCollection((PropertyDescriptor[])propList.ToArray(typeof(PropertyDescriptor)));
                        }
                    }
                }

                if (!collection)
                {
                    cachedPropertyDescriptors = pdc;
                }
                return pdc;
            }
            else
            {
                ArrayList pds = new ArrayList();
                PropertyDescriptorCollection pdc = null;

                IList myList = GetListSource();

                if (myList is ITypedList)
                {
                    pdc = ((ITypedList)myList).GetItemProperties(new PropertyDescriptor[0]);
                }
                else
                {
                    object cached = null;

                    // Without cachedData the first list item, if any, decides whether custom type
                    // descriptor properties are used; otherwise the passed type is reflected.
                    if (myList != null && myList.Count > 0)
                    {
                        cached = myList[0];
                    }

                    if (cached != null && cached is ICustomTypeDescriptor)
                    {
                        PropertyDescriptorCollection pdc2 = new PropertyDescriptorCollection(null);
                        pdc2 = TypeDescriptor.GetProperties(cached);
                        if (AutoGenerateColumns)
                        {
                            for (int i = 0; i < pdc2.Count; i++)
                            {
                                PropertyDescriptor pd = pdc2[i];
                                if (pd.Name != null && pd.Name.StartsWith("#"))
                                {
                                    pdc2.RemoveAt(i);
                                    i--;
                                }
                            }
                        }

                        pdc = pdc2;
                    }
                    else if (type != null)
                    {
                        pdc = TypeDescriptor.GetProperties(type);
                    }

                }

                if (pdc != null)
                {
                    foreach (PropertyDescriptor pd in pdc)
                    {
                        if (!collection)
                        {
                            if (IsBindableType(pd.PropertyType))
                            {
                                pds.Add(pd);
                            }
                        }
                        else
                        {
                            // Child collection properties are found by the simple interface names
                            // IList and IListSource.
                            if (pd.PropertyType.GetInterface("IList") != null ||
                                pd.PropertyType.GetInterface("IListSource") != null)
                            {
                                pds.Add(pd);
                            }
                        }
                    }
                }

                PropertyDescriptorCollection rt = new PropertyDescriptorCollection((PropertyDescriptor[])pds.ToArray(typeof(PropertyDescriptor)));
                if (!collection)
                {
                    cachedPropertyDescriptors = rt;
                }

                return rt;
            }

            #endregion
        }

        /// <summary>
        /// Out-of-range reads return null; tags are kept apart from values and are not part of data
        /// binding.
        /// </summary>
        public override object GetTag(int row, int column)
        {
            #region code
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                return celltags[row, column];
            }

            return null;
            #endregion
        }

        /// <summary>
        /// Out-of-range writes are ignored, and setting a tag raises no change event.
        /// </summary>
        public override void SetTag(int row, int column, object value)
        {
            #region code
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                celltags[row, column] = value;
            }
            #endregion
        }

        /// <summary>
        /// Returns the used extent of the notes store rather than the sheet size.
        /// </summary>
        public virtual int GetNonEmptyNotesRowCount()
        {
            #region code
            return cellnotes.DataRows;
            #endregion
        }

        public virtual int GetNonEmptyNotesColumnCount()
        {
            #region code
            return cellnotes.DataColumns;
            #endregion
        }

        public override string GetNote(int row, int column)
        {
            #region code
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                return (string)cellnotes[row, column];
            }

            return null;
            #endregion
        }

        /// <summary>
        /// An empty note is stored as null, and the change event fires only when the note really
        /// changes; e.g. replacing "a" with "" clears it and fires, while setting null on an empty
        /// cell does nothing.
        /// </summary>
        public override void SetNote(int row, int column, string value)
        {
            #region code
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (value != null && (value.Length == 0))
                {
                    value = null;
                }

                if (((cellnotes[row, column] == null) && (value != null)) || ((cellnotes[row, column] != null) && !cellnotes[row, column].ToString().Equals(value)))
                {
                    cellnotes[row, column] = value;
                    FireChanged(row, column);
                }
            }
            #endregion
        }

        /// <summary>
        /// Copies a block of values through GetValue, so bound, list and table cells all read the
        /// same way. A start outside the sheet returns null. The block is clipped to the sheet
        /// edge, e.g. RowCount 10, row 8 and rowCount 5 gives a 2-row array.
        /// </summary>
        public object[,] GetArray(int row, int column, int rowCount, int columnCount)
        {
            #region code
            object[,] values = null;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if ((row + rowCount) > RowCount)
                {
                    rowCount = RowCount - row;
                }
                if ((column + columnCount) > ColumnCount)
                {
                    columnCount = ColumnCount - column;
                }
                values = new object[rowCount, columnCount];
                for (int r = row; r < (row + rowCount); r++)
                {
                    for (int c = column; c < (column + columnCount); c++)
                    {
                        values[r - row, c - column] = GetValue(r, c);
                    }
                }
            }
            return values;
            #endregion
        }

        /// <summary>
        /// Writes a 2-D array whose top-left corner lands at row and column, honoring the array's
        /// own lower bounds. Each element goes through SetValue, so edit rules, type conversion and
        /// per-cell events apply. Elements past the sheet edge are dropped. Afterward one dirty
        /// marking and one change event cover the written block.
        /// </summary>
        public void SetArray(int row, int column, object[,] value)
        {
            #region code
            if (((value != null) && (0 <= row)) && ((row < this.RowCount) && (0 <= column)) && (column < this.ColumnCount))
            {
                int lowerBound = value.GetLowerBound(0);
                int upperBound = value.GetUpperBound(0);
                int columnLowerBound = value.GetLowerBound(1);
                int columnUpperBound = value.GetUpperBound(1);
                int targetRow = row;
                while ((targetRow < this.RowCount) && (lowerBound <= upperBound))
                {
                    int sourceColumn = value.GetLowerBound(1);
                    int targetColumn = column;
                    for (targetColumn = column; targetColumn < this.ColumnCount && sourceColumn <= columnUpperBound; targetColumn++, sourceColumn++)
                    {
                        this.SetValue(targetRow, targetColumn, value[lowerBound, sourceColumn]);
                    }
                    targetRow++;
                    lowerBound++;
                }
                // The block size is the overlap of array and sheet, e.g. a 3x3 array at row 8 of a
                // 10-row sheet reports 2 rows.
                int rowCount = Math.Min(this.RowCount - row, value.GetLength(0));
                int columnCount = Math.Min(this.ColumnCount - column, value.GetLength(1));
                this.AddCellDependentsToDirty(row, column, rowCount, columnCount);
                this.FireChanged(row, column, rowCount, columnCount);
                if (this.calcController.AutoCalculation)
                {
                    this.Recalculate();
                }
            }
            #endregion
        }

        /// <summary>
        /// Negative row or column, meaning a whole-column or whole-row target, is clamped to 0 as
        /// the base for relative references. The reference style follows the controller, and the
        /// controller's custom functions, names and models are passed so those references can be
        /// resolved.
        /// </summary>
        public Expression ParseFormula(int row, int column, string value)
        {
            #region code
            Parser p = new Parser();
            return p.Parse(value, 0 <= row ? row : 0, 0 <= column ? column : 0, calcController.ReferenceStyle == ReferenceStyle.R1C1,
                calcController.customFunctions, calcController.customNames, calcController.dataModels);
            #endregion
        }

        /// <summary>
        /// Turns an expression back into text, using the same clamped base cell and reference style
        /// as ParseFormula.
        /// </summary>
        public string UnparseFormula(int row, int column, Expression expression)
        {
            #region code
            Parser p = new Parser();
            return p.Unparse(expression, 0 <= row ? row : 0, 0 <= column ? column : 0, calcController.ReferenceStyle == ReferenceStyle.R1C1);
            #endregion
        }

        public object EvaluateExpression(int row, int column, Expression expression)
        {
            #region code
            return EvaluateEx(expression, row, column, false, false);
            #endregion
        }

        /// <summary>
        /// Uses GetExpression, so a cell with no formula of its own returns the text of its row or
        /// column formula.
        /// </summary>
        public string GetFormula(int row, int column)
        {
            #region code

            Parser p = new Parser();
            Expression expression = GetExpression(row, column);
            return p.Unparse(expression, 0 <= row ? row : 0, 0 <= column ? column : 0, calcController.ReferenceStyle == ReferenceStyle.R1C1);
            #endregion
        }

        /// <summary>
        /// Row -1 targets a whole-column formula and column -1 a whole-row formula; indexes below
        /// -1 or past the end throw IndexOutOfRangeException.
        /// </summary>
        public void SetFormula(int row, int column, string value)
        {
            #region code
            if (((row < -1) || (row >= this.RowCount)) || ((column < -1) || (column >= this.ColumnCount)))
            {
                if (((row < -1) || (row >= this.RowCount)))
                {
                    throw new IndexOutOfRangeException("Invalid row index: " + row.ToString() + " (must be between -1 and " + (this.RowCount - 1).ToString() + ")");
                }

                throw new IndexOutOfRangeException("Invalid column index: " + column.ToString() + " (must be between -1 and " + (this.ColumnCount - 1).ToString() + ")");
            }

            // Both indexes at -1 would name the whole sheet, which has no formula store, so it is
            // rejected.
            if ((row == -1) && (column == -1))
            {
                throw new InvalidOperationException("Cannot set formula for row = -1 and column = -1.");
            }

            // An empty string is treated as null, so setting "" clears the formula.
            if ((value != null) && (value.Length == 0))
            {
                value = null;
            }

            string formula = this.GetFormula(row, column);
            if (formula != value)
            {
                // An existing empty formula and an incoming null are treated as equal, so that
                // pair skips parsing.
                if (((formula != string.Empty) || (value != null)) && ((formula != null) || (value != string.Empty)))
                {
                    Parser parser = new Parser();
                    Expression expression = parser.Parse(value, (row >= 0) ? row : 0, (column >= 0) ? column : 0, this.calcController.ReferenceStyle == ReferenceStyle.R1C1, this.calcController.customFunctions, this.calcController.customNames, this.calcController.dataModels);
                    this.SetExpression(row, column, expression);
                }
            }
            #endregion
        }

        /// <summary>
        /// Resolves the effective expression for a position. A cell uses its own formula, then its
        /// row's, then its column's; e.g. with only a column 2 formula set, cell (5, 2) returns it.
        /// Row -1 or column -1 returns only the column or row formula, and other combinations
        /// return null.
        /// </summary>
        public virtual Expression GetExpression(int row, int column)
        {
            #region code

            Expression expression = null;
            if (row >= 0 && column >= 0)
            {
                expression = (Expression)cellFormulas[row, column];
                if (expression == null)
                {
                    expression = (Expression)rowFormulas[row];
                }
                if (expression == null)
                {
                    expression = (Expression)columnFormulas[column];
                }
            }
            else if (row >= 0 && column == -1)
            {
                expression = (Expression)rowFormulas[row];
            }
            else if (row == -1 && column >= 0)
            {
                expression = (Expression)columnFormulas[column];
            }
            return expression;

            #endregion
        }

        /// <summary>
        /// Stores the expression in the cell, row or column store that matches the indexes, then
        /// recalculates if automatic and raises a change. Both indexes at -1 store nothing but
        /// still raise the change event.
        /// </summary>
        public virtual void SetExpression(int row, int column, Expression value)
        {
            if (row >= 0 && column >= 0)
            {
                this.SetCellExpression(row, column, value);
            }
            else if (row >= 0 && column == -1)
            {
                this.SetRowExpression(row, value);
            }
            else if (row == -1 && column >= 0)
            {
                this.SetColumnExpression(column, value);
            }

            if (calcController.AutoCalculation)
            {
                Recalculate();
            }
            FireChanged(row, column);
        }

        /// <summary>
        /// StopListening and StartListening bracket the store, so the formula changes while its
        /// calc object is not listening; the cell is then queued as dirty with the controller.
        /// </summary>
        internal void SetCellExpression(int row, int column, Expression value)
        {
            #region code
            // GetCellCalc is called with true; if it returns null, the formula is not stored at
            // all.
            CellCalc c = GetCellCalc(row, column, true);
            if (c != null)
            {
                c.StopListening(true);
                cellFormulas[row, column] = value;
                c.StartListening(true);
                calcController.AddDirtyCell(c);
            }
            #endregion
        }

        internal void SetRowExpression(int row, Expression value)
        {
            #region code
            RowCalc r = GetRowCalc(row, true);
            if (r != null)
            {
                r.StopListening(true);
                rowFormulas[row] = value;
                r.StartListening(true);
                calcController.AddDirtyRow(r);
            }
            #endregion
        }

        internal void SetColumnExpression(int column, Expression value)
        {
            #region code
            ColumnCalc c = GetColumnCalc(column, true);
            if (c != null)
            {
                c.StopListening(true);
                columnFormulas[column] = value;
                c.StartListening(true);
                calcController.AddDirtyColumn(c);
            }
            #endregion
        }

        /// <summary>
        /// Detaching from the current controller before swapping the reference keeps the old
        /// controller from holding this model; the model is then attached to the shared one.
        /// </summary>
        internal void ShareCalculations(DefaultSheetDataModel model)
        {
            #region code

            calcController.DetachDataModel(this);
            calcController = model.CalcController;
            calcController.AttachDataModel(this);

            #endregion
        }

        /// <summary>
        /// Before leaving a shared controller, every cell, row and column range is queued for
        /// adjustment and the controller adjusts formulas as if this sheet were removed,
        /// recalculating if automatic. The model then gets a new controller built from the old one.
        /// </summary>
        internal void UnshareCalculations()
        {
            #region code

            AddCellsToAdjust(0, 0, RowCount, ColumnCount);
            AddRowsToAdjust(0, RowCount);
            AddColumnsToAdjust(0, ColumnCount);
            AddDependentsToAdjust(-1, -1, -1, -1);
            this.calcController.AdjustFormulasOnRemoveSheet(this);
            if (this.calcController.AutoCalculation)
            {
                this.calcController.Recalculate();
            }
            calcController.DetachDataModel(this);
            calcController = new CalculationController(calcController);
            calcController.AttachDataModel(this);

            #endregion
        }

        /// <summary>
        /// Evaluates a footer formula in a temporary 1x1 model that shares this model's controller,
        /// so names, functions and references to sheets attached to it resolve. The value is read
        /// at (0, 0) after recalculation, and the temporary model leaves the shared controller
        /// before the value is returned.
        /// </summary>
        internal object ComputeColumnFooter(string formula)
        {
            #region code

            DefaultSheetDataModel tempSheetDataModel = new DefaultSheetDataModel(1, 1);
            tempSheetDataModel.ShareCalculations(this);
            tempSheetDataModel.SetFormula(0, 0, formula);
            tempSheetDataModel.RecalculateCell(0, 0);
            object value = tempSheetDataModel.GetValue(0, 0);
            tempSheetDataModel.UnshareCalculations();
            return value;

            #endregion
        }

        /// <summary>
        /// Exposes the controller so ShareCalculations can attach another model to it.
        /// </summary>
        internal CalculationController CalcController
        {
            get
            {
                return calcController;
            }
        }

        /// <summary>
        /// Null names throw ArgumentNullException, and FireNameChanged runs only when the name
        /// actually changes.
        /// </summary>
        public string Name
        {
            #region code
            get
            {

                return name;

            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (name != value)
                {
                    name = value;
                    this.FireNameChanged();
                }
            }
            #endregion
        }


    }

}
