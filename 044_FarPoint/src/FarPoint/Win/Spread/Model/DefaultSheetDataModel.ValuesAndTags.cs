/*
 * Reads and writes cell data for a spreadsheet sheet model, along with cell tags, notes, error
 * texts, rectangular blocks of values or formulas, and formula text. A cell value comes from one
 * of three places: a bound DataView, a bound list whose items are read through property
 * descriptors, or the sparse cellValues matrix that holds unbound data. Writes go from SetValue to
 * SetCellValue. SetCellValue converts the value to the target column or property type, writes it
 * to the source, and mirrors unbound cells into cellValues. It then resets the cell, fires a
 * change and can trigger recalculation. Changing the column count resizes every column-dimension
 * store together and shifts formula references in the calculation context. Property descriptors
 * for list items are cached in cachedProperties and shared by the read, write, editability and
 * count paths.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Data;

namespace FarPoint.Win.Spread.Model
{
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport,
        IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport,
        IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3,
        ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport,
        ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport,
        INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2,
        IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport,
        IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2,
  IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport,
  IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1,
  IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
    {
        /// <summary>
        /// The getter reports the larger of the binding array length and columnCount2 when bindings
        /// exist. For example, 5 bound columns and a columnCount2 of 3 report 5.
        /// </summary>
        public override int ColumnCount
        {
            get
            {
                if (columnBindings != null)
                    return Math.Max(columnBindings.Length, columnCount2);
                return columnCount2;
            }
            set
            {
                // A negative value, or one equal to the current count, does nothing: no resize, no
                // events and no recalculation.
                if (0 <= value && value != columnCount2)
                {
                    // The variable newColumnCount holds the count from before the change, and
                    // every later comparison uses it as the old count.
                    int newColumnCount = columnCount2;
                    // When shrinking, formulas in the doomed columns are detached and expressions
                    // updated before the stores are truncated, because those cells stop being
                    // addressable once the Length and Columns assignments run. Going from 10 to 6
                    // columns handles columns 6 through 9, a width of 4.
                    if (value < newColumnCount)
                    {
                        int columnIndex = value;
                        this.DetachFormulasInArea(0, columnIndex, this.RowCount, columnCount2 - columnIndex, true);
                        this.DetachColumnFormulas(columnIndex, columnCount2 - columnIndex, true);
                        this.UpdateExpressionsInRange(0, columnIndex, this.RowCount, columnCount2 - columnIndex, true);
                        this.NotifyRangeChanged(-1, columnIndex, -1, columnCount2 - columnIndex);
                    }

                    columnCount2 = value;
                    // cellValues is created lazily with the current row count and the new column
                    // count, so the Columns assignment below always has a target.
                    if (cellValues == null)
                        cellValues = new SparseMatrix(rowCount2, columnCount2);
                    // All column-dimension stores receive the same width so that a column index
                    // means the same column in bindings, formulas, tags, error texts, notes and
                    // values.
                    columnBindings.Length = value;
                    columnFormulas2.Length = value;
                    cellTags.Columns = value;
                    cellErrorTexts.Columns = value;
                    cellNotes.Columns = value;
                    cellFormulas2.Columns = value;
                    cellValues.Columns = value;

                    // Growth branch. Going from 6 to 10 columns gives columnIndex 6 and addedCount
                    // 4, so the four new columns are marked dirty and have their expressions
                    // invalidated, and references are shifted by 4 starting at column 6.
                    if (newColumnCount < columnCount2)
                    {
                        int columnIndex = newColumnCount;
                        int addedCount = (columnCount2 - newColumnCount);
                        this.NotifyRangeRemoving(0, columnIndex, rowCount2, addedCount);
                        this.MarkCellsDirty(0, columnIndex, rowCount2, columnCount2 - columnIndex);
                        this.MarkColumnsDirty(columnIndex, columnCount2 - columnIndex);
                        this.InvalidateExpressionsInRange(0, columnIndex, rowCount2, addedCount);

                        this.calcContext.ShiftReferences(this, columnIndex, addedCount);

                        // The ColumnsAdded event starts at the old count and spans the added
                        // width. It is skipped while suppressChangeEvents is set, but the change
                        // log below is still forwarded.
                        if (!suppressChangeEvents)
                            FireChanged(-1, newColumnCount, -1, columnCount2 - newColumnCount, SheetDataModelEventType.ColumnsAdded);
                        this.ForwardChangeLog(0, columnIndex, rowCount2, addedCount);
                    }
                    else
                    {
                        // Shrink branch. removedCount is old minus new: going from 10 to 6 gives
                        // 4, which is passed to UpdateColumnReferences starting at column 6.
                        int columnIndex = columnCount2;
                        int removedCount = newColumnCount - columnCount2;
                        this.MarkCellsDirty(0, columnIndex, rowCount2, this.columnCount2 - columnIndex);
                        this.MarkColumnsDirty(columnIndex, this.columnCount2 - columnIndex);
                        this.InvalidateExpressionsInRange(0, columnIndex, rowCount2, this.columnCount2 - columnIndex);
                        this.calcContext.UpdateColumnReferences(this, columnIndex, removedCount);
                        if (!suppressChangeEvents)
                            FireChanged(-1, columnCount2, -1, newColumnCount - columnCount2, SheetDataModelEventType.ColumnsRemoved);
                    }
                    // Recalculation follows both growth and shrinkage, but only when the
                    // calculation context has AutoRecalc on.
                    if (calcContext.AutoRecalc)
                    {
                        Recalculate();
                    }
                }
            }
        }

        /// <summary>
        /// This is the maximum of the used column extents of values, formulas and bindings. When
        /// that is 0 but a list source exists whose items expose no properties, the result is 1,
        /// because such items are shown whole in column 0.
        /// </summary>
        public override int NonEmptyColumnCount
        {
            get
            {
                int count = Math.Max(Math.Max(this.cellValues.UsedColumns, this.cellFormulas2.UsedColumns), this.columnBindings.UsedLength);
                if (count == 0)
                {
                    IList list = GetListSource();
                    if (list != null && this.ItemPropertyCount == 0)
                    {
                        return 1;
                    }
                }
                return count;
            }
        }

        public override int NonEmptyRowCount
        {
            get
            {
                // num stays 0 when there is no bound source or the source has no rows.
                int num = 0;
                DataView dataView = GetDataView();
                if (dataView != null)
                {
                    if (dataView.Count > 0)
                    {
                        // Scans rowIndexes backwards for the last row IsRowUsed accepts, then caps
                        // the result at rowCount2. With 8 entries, the last used row at index 4
                        // and rowCount2 of 10, num is 5. If no row is used the loop ends at -1 and
                        // num is 0.
                        int row = rowIndexes.Count - 1;
                        for (; row >= 0; row--)
                        {
                            if (IsRowUsed(row))
                            {
                                break;
                            }
                        }
                        num = Math.Min(row + 1, this.rowCount2);
                    }
                }
                else
                {
                    // Without a DataView the same backward scan runs when a non-empty list source
                    // is bound.
                    IList list = GetListSource();
                    if (list != null && list.Count > 0)
                    {
                        int row = rowIndexes.Count - 1;

                        for (; row >= 0; row--)
                        {
                            if (IsRowUsed(row))
                            {
                                break;
                            }
                        }
                        num = Math.Min(row + 1, this.rowCount2);
                    }
                }
                // The bound extent is combined with the used rows of values and formulas. For
                // example, num 5 and cellValues.UsedRows 7 return 7.
                return Math.Max(Math.Max(this.cellValues.UsedRows, this.cellFormulas2.UsedRows), num);
            }
        }

        /// <summary>
        /// Returns true only when there is no data source, and every sparse store is either null or
        /// has nothing used. Named formulas and custom functions must also be absent, and
        /// AutoGenerateColumns must be true, so turning that flag off alone makes the model
        /// non-empty.
        /// </summary>
        public override bool IsEmpty()
        {
            bool isEmpty = DataSource == null;
            isEmpty &= (cellValues == null || (cellValues != null && cellValues.UsedRows == 0));
            isEmpty &= (cellFormulas2 == null || (cellFormulas2 != null && cellFormulas2.UsedRows == 0));
            isEmpty &= (cellNotes == null || (cellNotes != null && cellNotes.UsedRows == 0));
            isEmpty &= (cellTags == null || (cellTags != null && cellTags.UsedRows == 0));
            isEmpty &= (cellErrorTexts == null || (cellErrorTexts != null && cellErrorTexts.UsedRows == 0));
            isEmpty &= (rowErrorTexts == null || (rowErrorTexts != null && rowErrorTexts.UsedLength == 0));
            isEmpty &= (rowFormulas3 == null || (rowFormulas3 != null && rowFormulas3.UsedLength == 0));
            isEmpty &= (columnFormulas2 == null || (columnFormulas2 != null && columnFormulas2.UsedLength == 0));
            isEmpty &= (calcContext.NamedFormulas.Count == 0);
            isEmpty &= (calcContext.functions.Count == 0);
            isEmpty &= AutoGenerateColumns;
            return isEmpty;
        }

        public override bool IsEditable(int row, int column)
        {
            // Only the column is range-checked here. An out-of-range row reaches the binding
            // checks, and if those don't reject it the method returns true.
            if ((column < 0) || (column >= ColumnCount))
                return false;

            // Only a cell bound in both row and column can be refused. Unbound cells, and bound
            // columns that map to no data column, fall through to true.
            if (dataSource != null && IsRowBound(row) && IsColumnBound(column))
            {
                DataTable dt = GetDataTable();
                if (dt != null)
                {
                    int col = GetDataColumnFromModelColumn(column);
                    if (col >= 0)
                    {
                        DataColumn dc = dt.Columns[col];
                        // A DataColumn with a non-empty Expression is a computed column, so it is
                        // treated like a read-only one.
                        if (dc.ReadOnly || (dc.Expression != null && dc.Expression.Length > 0))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    IList list = GetListSource();
                    if (list != null)
                    {
                        int col = GetDataColumnFromModelColumn(column);
                        if (col >= 0)
                        {
                            // Items that expose no properties are editable as a whole.
                            if (ItemPropertyCount == 0)
                                return true;
                            Type type = this.ItemType;
                            PropertyDescriptorCollection properties = GetItemProperties2(type, false);

                            // A data column index beyond the property count falls through to true.
                            if (col < properties.Count)
                                return !properties[col].IsReadOnly;
                        }
                    }
                }
            }
            return true;
        }

        public override object GetValue(int row, int column)
        {
            // Passing isexp1 false with a null expression makes GetCellValue look up the cell's
            // expression itself before consulting a bound list.
            return GetCellValue(row, column, false, null);
        }

        /// <summary>
        /// The lookup order is as follows. An out-of-range cell gives null. A cell mapped into a
        /// bound DataView gives the view's value, with DBNull turned into null and any exception
        /// swallowed as null. Otherwise a list-bound cell without an expression gives the item or
        /// its property. Everything else falls back to cellValues.
        /// </summary>
        private object GetCellValue(int row, int column, bool isexp1, FarPoint.CalcEngine.Expression exp)
        {
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                // With bypassDataView set, both the DataView and the list lookups are skipped, so
                // only cellValues is read.
                DataView dataView = bypassDataView ? null : GetDataView();
                if (dataView != null)
                {
                    int col = GetDataColumnFromModelColumn(column);
                    int innerRow = GetDataRowFromModelRow(row);
                    // Unmapped columns and rows past the view's Count fall through to cellValues
                    // rather than returning null.
                    if (col >= 0 && innerRow >= 0 && innerRow < dataView.Count)
                    {
                        try
                        {
                            object ret = dataView[innerRow][col];
                            if (ret == DBNull.Value)
                                ret = null;
                            return ret;
                        }
                        catch
                        {
                            return null;
                        }
                    }
                }
                else if (!bypassDataView)
                {
                    // The list is read only when the cell has no expression. A cell holding a
                    // formula returns its stored value from cellValues instead. A caller that
                    // passes a non-null exp with isexp1 false skips the list altogether.
                    if (isexp1 || exp == null)
                    {
                        if ((exp = GetExpression(row, column)) == null)
                        {
                            IList list = GetListSource();
                            if (list != null)
                            {
                                int innerRow = GetDataRowFromModelRow(row);
                                if (innerRow >= 0 && innerRow < list.Count)
                                {
                                    object obj = list[innerRow];
                                    // Items without properties occupy column 0 only. Any other
                                    // column falls through to cellValues.
                                    if (ItemPropertyCount == 0)
                                    {
                                        if (column == 0)
                                            return obj;
                                    }
                                    else
                                    {
                                        PropertyDescriptorCollection properties = this.GetItemProperties2(this.ItemType, false);
                                        int col = GetDataColumnFromModelColumn(column);
                                        if (col >= 0)
                                        {
                                            PropertyDescriptor property = properties[col];
                                            return property.GetValue(obj);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (cellValues != null)
                    return cellValues[row, column];
            }
            return null;
        }

        /// <summary>
        /// count1 and count2 both start at -1 and change only when a DataView write happens. If the
        /// view's Count differs after the write, the cellValues mirror, reset, change event and
        /// recalculation are all skipped.
        /// </summary>
        internal void SetCellValue(int row, int column, object value, bool formulaChanged, ITableRange tableRange)
        {
            object oldValue = null;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                int count1 = -1;
                int count2 = -1;
                DataView dataView = GetDataView();
                if (dataView != null)
                {
                    int col = GetDataColumnFromModelColumn(column);
                    int innerRow = GetDataRowFromModelRow(row);

                    // EnforceConstraints is false when the table belongs to no DataSet, and it
                    // gates only the null check below.
                    bool enforceConstraints = dataView.Table.DataSet != null ? dataView.Table.DataSet.EnforceConstraints : false;

                    if (col >= 0 && innerRow >= 0)
                    {
                        DataColumn dc = dataView.Table.Columns[col];
                        if (!dc.ReadOnly)
                        {
                            // The value type is captured before null is replaced by DBNull, so a
                            // null input is not converted.
                            Type valueType = (value == null) ? null : value.GetType();
                            Type colType = dc.DataType;

                            if (value == null)
                                value = DBNull.Value;

                            if (value == DBNull.Value)
                            {
                                // NoNullAllowedException is thrown only when the column disallows
                                // null and constraints are enforced. Otherwise DBNull is written.
                                if (!dc.AllowDBNull && enforceConstraints)
                                    throw new NoNullAllowedException(string.Format(SpreadResources.Strings.GetString("RalraNo.DataModel.DoesNotAllowNULL"), dc.ColumnName));
                            }
                            else if (valueType != colType)
                            {
                                // A value of the exact column type or a subclass is written as is.
                                // A Nullable<T> column converts the value to T unless it is
                                // already T. Any other column goes through Convert.ChangeType,
                                // which throws for input such as the string "abc" into an Int32
                                // column.
                                if (valueType == null || !valueType.IsSubclassOf(colType))
                                {
                                    if (IsNullableType(colType))
                                    {
                                        Type nullableType = Nullable.GetUnderlyingType(colType);
                                        if ((valueType != null) && (valueType != nullableType))
                                            value = Convert.ChangeType(value, nullableType);
                                    }
                                    else
                                        value = Convert.ChangeType(value, colType);
                                }
                            }
                            // An unchanged value skips the write entirely, so no row edit is begun
                            // and no change is reported.
                            oldValue = dataView[innerRow][col];

                            if (!oldValue.Equals(value))
                            {
                                count1 = dataView.Count;
                                // alwaysRecalculate is true only while the row assignment runs, so
                                // code reached from that write sees it set.
                                alwaysRecalculate = true;
                                var dataRowView = dataView[innerRow];
                                // BeginEdit is called only when the row is not already in edit,
                                // and the edit is left open here.
                                if (!dataRowView.IsEdit)
                                {
                                    dataRowView.BeginEdit();
                                }
                                dataRowView[col] = value;
                                count2 = dataView.Count;
                                alwaysRecalculate = false;
                            }
                        }
                    }
                }
                // The list path is used only when no DataView is bound.
                if (dataView == null)
                {
                    IList list = GetListSource();
                    if (list != null)
                    {
                        int col = GetDataColumnFromModelColumn(column);
                        int innerRow = GetDataRowFromModelRow(row);

                        if (col >= 0 && innerRow >= 0 && innerRow < list.Count)
                        {
                            object obj = list[innerRow];

                            // A null item is replaced by a new instance of ItemType when items
                            // have properties. Activator.CreateInstance needs a public
                            // parameterless constructor for this.
                            if (obj == null && ItemPropertyCount > 0)
                            {
                                Type type = this.ItemType;
                                object newObj = Activator.CreateInstance(type);
                                obj = list[innerRow] = newObj;
                            }
                            // For property-less items the old value is the item itself, and only a
                            // write to column 0 replaces it.
                            if (ItemPropertyCount == 0)
                            {
                                oldValue = list[innerRow];
                                if (column == 0)
                                    list[innerRow] = value;
                            }
                            else
                            {
                                PropertyDescriptorCollection properties = this.GetItemProperties2(this.ItemType, false);
                                PropertyDescriptor property = properties[col];

                                Type propertyType = property.PropertyType;
                                Type valueType = (value == null) ? null : value.GetType();

                                oldValue = property.GetValue(obj);

                                // No conversion happens when the value is null, of the property's
                                // type, a subclass of it, or an implementation of an
                                // interface-typed property.
                                bool isSameType = valueType == null;
                                isSameType = isSameType || (valueType == propertyType || valueType.IsSubclassOf(propertyType));
                                if (!isSameType && value != null && propertyType.IsInterface)
                                {
                                    Type[] types = value.GetType().GetInterfaces();
                                    foreach (Type type in types)
                                    {
                                        if (type == propertyType)
                                        {
                                            isSameType = true;
                                            break;
                                        }
                                    }
                                }
                                if (value != null && !isSameType)
                                {
                                    // Conversion follows the same rules as the DataView path.
                                    if (IsNullableType(propertyType))
                                    {
                                        Type nullableType = Nullable.GetUnderlyingType(propertyType);
                                        if (valueType != nullableType)
                                            value = Convert.ChangeType(value, nullableType);
                                    }
                                    else
                                        value = Convert.ChangeType(value, propertyType);
                                }
                                // Items implementing IEditableObject are put into edit before the
                                // property is set.
                                if (obj is IEditableObject)
                                    ((IEditableObject)obj).BeginEdit();
                                property.SetValue(obj, value);
                            }
                        }
                    }
                }

                if (count1 == count2)
                {
                    // For a cell that is not bound in both row and column, the value is stored in
                    // cellValues. oldValue then becomes the previous cellValues entry, so the
                    // comparison below reflects the sparse store.
                    if (!IsRowBound(row) || !IsColumnBound(column))
                    {
                        oldValue = cellValues[row, column];
                        cellValues[row, column] = value;
                    }
                    // The comparison is made in both directions so that null on either side still
                    // counts as a change. For example, old null and new 5 fails the first test but
                    // passes the second.
                    if ((oldValue != null && !oldValue.Equals(value)) || (value != null && !value.Equals(oldValue)))
                    {
                        this.NotifyRangeRemoving(row, column, 1, 1);
                        this.ResetRange(row, column, 1, 1);
                        var tableView = tableRange as TableView;
                        // Writing into the visible header row of a table view resynchronises that
                        // table's column names.
                        if (tableView != null && tableRange.HeaderRowVisible && row == tableRange.HeaderRowIndex)
                            tableView.SyncColumnNames(true, true, false, true);
                        FireChanged(row, column);
                        // Recalculation runs only when the caller sets formulaChanged, which
                        // SetValue always does.
                        if (calcContext.AutoRecalc && formulaChanged)
                        {
                            Recalculate();
                        }
                    }
                }
            }
        }

        public override void SetValue(int row, int column, object value)
        {
            // Writes to non-editable cells are ignored without an error.
            if (!IsEditable(row, column))
                return;

            ITableRange tableRange = null;
            // Table lookup is skipped while isFormulaParsing is set, so no total-row handling
            // takes place then.
            if (!isFormulaParsing)
            {
                tableRange = ((ITableModelSupport)this).TableRangeManager != null ? ((ITableModelSupport)this).TableRangeManager.Find(row, column) : null;
                // A write into a table's visible total row sets that column's TotalLabel to the
                // value's string form, with an empty string becoming null, and stores the same
                // string in the cell.
                if (tableRange != null && tableRange.TotalRowVisible && row == tableRange.TotalRowIndex)
                {
                    if (value != null)
                    {
                        string str = value.ToString();
                        if (string.IsNullOrEmpty(str))
                            str = null;
                        value = str;
                        // The table column index is relative to the table's first column. A table
                        // starting at column 2 with the cell in column 5 gives table column 3.
                        tableRange.Columns[column - tableRange.FirstColumnIndex].Source.TotalLabel = str;
                    }
                    else
                    {
                        tableRange.Columns[column - tableRange.FirstColumnIndex].Source.TotalLabel = null;
                    }
                    // tableRange is cleared so that SetCellValue does not treat the total row as a
                    // header row.
                    tableRange = null;
                }
            }
            SetCellValue(row, column, value, true, tableRange);
        }

        /// <summary>
        /// For an item type other than string, with elementNeedsConversion false, this is the
        /// number of item properties. Otherwise only an ITypedList source can supply properties. A
        /// result of 0 means each item is shown whole in column 0.
        /// </summary>
        int ItemPropertyCount
        {
            get
            {
                Type type = ItemType;
                if (type != null && type != typeof(string) && elementNeedsConversion == false)
                {
                    var properties = this.GetItemProperties2(type, false);
                    return properties.Count;
                }
                else
                {
                    IList list = GetListSource();
                    if (list is ITypedList)
                    {
                        var properties = this.GetItemProperties2(type, false);
                        return properties.Count;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// A non-binding call returns cachedProperties once it has been set, so the first
        /// non-binding result is reused until that field is reset. The descriptors are resolved in
        /// this order: an ITypedList source, then a first item implementing ICustomTypeDescriptor,
        /// then SpreadDataView columns, and finally TypeDescriptor on the type.
        /// </summary>
        private PropertyDescriptorCollection GetItemProperties2(Type type, bool forBinding)
        {
            if (cachedProperties != null && !forBinding)
                return cachedProperties;
            ArrayList list = new ArrayList();
            PropertyDescriptorCollection properties = null;
            IList rlist = GetListSource();
            if (rlist is ITypedList)
            {
                properties = ((ITypedList)rlist).GetItemProperties(new PropertyDescriptor[] { });
            }
            else
            {
                object obj = null;
                // Only the first item is inspected. An empty list leaves obj null and falls to the
                // type-based lookup.
                if (rlist != null && rlist.Count > 0)
                    obj = rlist[0];
                if (obj != null && obj is ICustomTypeDescriptor)
                {
                    PropertyDescriptorCollection newp = new PropertyDescriptorCollection(null);
                    newp = TypeDescriptor.GetProperties(obj);
                    // When AutoGenerateColumns is on, properties whose names start with "#" are
                    // removed. The i-- re-examines the same index after a removal shifts later
                    // items down.
                    if (AutoGenerateColumns)
                    {
                        for (int i = 0; i < newp.Count; i++)
                        {
                            PropertyDescriptor prop = newp[i];
                            if (prop.Name != null && prop.Name.StartsWith("#"))
                            {
                                newp.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                    properties = newp;
                }
                else
                {
                    if (type != null)
                    {
                        SpreadDataView view;
                        if ((rlist != null) && (view = rlist as SpreadDataView) != null)
                        {
                            properties = view.Columns.DataColumnPropertyDescriptors;
                        }
                        else
                        {
                            properties = TypeDescriptor.GetProperties(type);
                        }
                    }
                }
            }

            if (properties != null)
            {
                foreach (PropertyDescriptor prop in properties)
                {
                    if (forBinding)
                    {
                        // Binding mode keeps only properties whose type implements IList or
                        // IListSource, excluding arrays of primitives. A List<Order> property is
                        // kept, while int[] and string are dropped.
                        if ((prop.PropertyType.GetInterface("IList") != null
                            || prop.PropertyType.GetInterface("IListSource") != null)
                            && ((prop.PropertyType.IsArray
                            && prop.PropertyType.HasElementType
                            && prop.PropertyType.GetElementType().IsPrimitive)) == false)
                        {
                            list.Add(prop);
                        }
                    }
                    else
                        list.Add(prop);
                }
            }


            // A fresh collection is built each time, and only non-binding results are cached, so a
            // binding query never replaces the general cache.
            PropertyDescriptorCollection result = new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
            if (!forBinding)
                cachedProperties = result;
            return result;
        }


        public override object GetTag(int row, int column)
        {
            // Out-of-range reads return null. Out-of-range writes in SetTag are ignored, and a tag
            // write fires no change event.
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
                return cellTags[row, column];
            return null;
        }

        public override void SetTag(int row, int column, object value)
        {
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                cellTags[row, column] = value;
            }
        }


        #region Notes Members

        public virtual int GetNonEmptyNotesRowCount()
        {
            // The used row and column extents of cellNotes give the note counts.
            return cellNotes.UsedRows;
        }

        public virtual int GetNonEmptyNotesColumnCount()
        {
            return cellNotes.UsedColumns;
        }

        #endregion

        #region Event Members

        /// <summary>
        /// The CellErrorTextChanged event will be triggered, when the CellErrorText is changed.
        /// </summary>
        public event DataModelCellErrorTextEventHandler CellErrorTextChanged
        {
            // MethodImplOptions.Synchronized makes each accessor lock on the instance, so
            // concurrent subscribe and unsubscribe calls on the handler field are serialised.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.cellErrorTextHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.cellErrorTextHandler -= value;
            }
        }

        internal void OnCellErrorTextChanged(CellEventArgs e)
        {
            // The handler is raised only when at least one subscriber is attached.
            if (this.cellErrorTextHandler != null)
            {
                this.cellErrorTextHandler(this, e);
            }
        }

        /// <summary>
        /// The RowErrorTextChanged event will be triggered, when the RowErrorText is changed.
        /// </summary>
        public event DataModelRowErrorTextEventHandler RowErrorTextChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.rowErrorTextHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.rowErrorTextHandler -= value;
            }
        }

        internal void OnRowErrorTextChanged(RowEventArgs e)
        {
            if (this.rowErrorTextHandler != null)
            {
                this.rowErrorTextHandler(this, e);
            }
        }

        #endregion
        #region IErrorTextSupport Members

        public virtual int GetNonEmptyErrorTextsRowCount()
        {
            // These counts are the used row and column extents of cellErrorTexts.
            return cellErrorTexts.UsedRows;
        }

        public virtual int GetNonEmptyErrorTextsColumnCount()
        {
            return cellErrorTexts.UsedColumns;
        }

        /// <summary>
        /// Get cell error text
        /// </summary>
        public string GetCellErrorText(int row, int column)
        {
            return GetCellErrorTextInternal(row, column);
        }

        /// <summary>
        /// Get cell error text internal
        /// </summary>
        internal virtual string GetCellErrorTextInternal(int row, int column)
        {
            // An out-of-range cell returns string.Empty, while an in-range cell with no text
            // returns the stored null, so callers can see either form for "no text".
            string strReturn = string.Empty;
            if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
            {
                strReturn = (string)cellErrorTexts[row, column];
            }
            return strReturn;
        }

        /// <summary>
        /// Get row error text
        /// </summary>
        public string GetRowErrorText(int row)
        {
            return GetRowErrorTextInternal(row);
        }

        /// <summary>
        /// Get row error text internal
        /// </summary>
        internal virtual string GetRowErrorTextInternal(int row)
        {
            // Same behaviour for rows: string.Empty when out of range, and the stored entry,
            // possibly null, otherwise.
            string strReturn = string.Empty;
            if (0 <= row && row < this.RowCount)
            {
                strReturn = (string)rowErrorTexts[row];
            }
            return strReturn;
        }

        /// <summary>
        /// Set cell error text
        /// </summary>
        public void SetCellErrorText(int row, int column, string value)
        {
            SetCellErrorTextInternal(row, column, value);
        }

        /// <summary>
        /// Set cell error text internal
        /// </summary>
        internal virtual void SetCellErrorTextInternal(int row, int column, string value)
        {
            if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
            {
                // An empty string is normalised to null, so clearing a text and setting it to ""
                // store the same thing.
                if (value != null && value.Length == 0)
                    value = null;

                // A change is detected through ToString comparison. Only a real change stores the
                // text, raises CellErrorTextChanged and then fires the cell change. Repeating the
                // same text raises nothing.
                if ((cellErrorTexts[row, column] == null && value != null) || (cellErrorTexts[row, column] != null && cellErrorTexts[row, column].ToString() != value))
                {
                    cellErrorTexts[row, column] = value;
                    OnCellErrorTextChanged(new CellEventArgs(row, column));
                    FireChanged(row, column);
                }
            }
        }

        /// <summary>
        /// Set row error text
        /// </summary>
        public void SetRowErrorText(int row, string value)
        {
            SetRowErrorTextInternal(row, value);
        }

        /// <summary>
        /// Set row error text internal
        /// </summary>
        internal virtual void SetRowErrorTextInternal(int row, string value)
        {
            if (0 <= row && row < this.RowCount)
            {
                // Row error texts use the same normalisation, but a change raises only
                // RowErrorTextChanged, with no FireChanged.
                if (string.IsNullOrEmpty(value))
                    value = null;

                if ((rowErrorTexts[row] == null && value != null) || (rowErrorTexts[row] != null && (string)rowErrorTexts[row] != value))
                {
                    rowErrorTexts[row] = value;
                    OnRowErrorTextChanged(new RowEventArgs(row));
                }
            }
        }

        #endregion

        #region Notes Members

        /// <summary>
        /// Get Note
        /// </summary>
        public override string GetNote(int row, int column)
        {
            // Unlike error texts, an out-of-range note returns null.
            if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
            {
                return (string)cellNotes[row, column];
            }
            return null;
        }

        /// <summary>
        /// Set Note
        /// </summary>
        public override void SetNote(int row, int column, string value)
        {
            if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
            {
                // Notes get the same empty-to-null normalisation. A real change fires only the
                // generic cell change.
                if (value != null && value.Length == 0)
                    value = null;

                if ((cellNotes[row, column] == null && value != null) || (cellNotes[row, column] != null && cellNotes[row, column].ToString() != value))
                {
                    cellNotes[row, column] = value;
                    FireChanged(row, column);
                }
            }
        }
        #endregion

        #region IArraySupport Members

        public object[,] GetArray(int row, int column, int rowCount, int columnCount)
        {
            return GetArray(row, column, rowCount, columnCount, false);
        }

        /// <summary>
        /// The start cell must be in range, otherwise the result is null. The size is clipped to
        /// the sheet: RowCount 10, row 8 and rowCount 5 give 2 rows.
        /// </summary>
        public object[,] GetArray(int row, int column, int rowCount, int columnCount, bool formula)
        {
            object[,] values = null;
            if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
            {
                if (row + rowCount > this.RowCount)
                    rowCount = this.RowCount - row;
                if (column + columnCount > this.ColumnCount)
                    columnCount = this.ColumnCount - column;

                values = new object[rowCount, columnCount];

                ReferenceStyle referenceStyle = ReferenceStyle.A1;
                // In formula mode the sheet's ReferenceStyle is switched to R1C1 for the read and
                // restored afterwards, so the returned formula text is in R1C1 form.
                if (formula)
                {
                    referenceStyle = this.ReferenceStyle;
                    this.ReferenceStyle = ReferenceStyle.R1C1;
                }
                for (int i = row; i < row + rowCount; i++)
                {
                    for (int j = column; j < column + columnCount; j++)
                    {
                        if (formula)
                            values[i - row, j - column] = GetFormula(i, j);
                        else
                            values[i - row, j - column] = GetValue(i, j);
                    }
                }
                if (formula)
                    this.ReferenceStyle = referenceStyle;
            }
            return values;
        }

        public void SetArray(int row, int column, object[,] value)
        {
            SetArray(row, column, value, false);
        }

        public void SetArray(int row, int column, object[,] value, bool formula)
        {
            // The two-argument form has formula false. This overload uses R1C1 as the style of
            // supplied formula text.
            SetArray(row, column, value, formula, ReferenceStyle.R1C1);
        }

        public void SetArray(int row, int column, object[,] value, bool formula, ReferenceStyle referenceStyle)
        {
            SetArrayInternal(row, column, value, formula, referenceStyle);
        }

        /// <summary>
        /// SetArray internal
        /// </summary>
        internal virtual void SetArrayInternal(int row, int column, object[,] value, bool formula, ReferenceStyle referenceStyle)
        {
            // The array's own lower bounds are respected, so arrays created with non-zero bounds
            // work. Cells are written one by one through SetValue or SetFormula, so non-editable
            // cells are skipped and each SetValue can recalculate on its own. Writing stops at the
            // sheet edge.
            if (value != null && 0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
            {
                int i1 = value.GetLowerBound(0);
                int i2 = value.GetUpperBound(0);
                int j1 = value.GetLowerBound(1);
                int j2 = value.GetUpperBound(1);

                ReferenceStyle oldReferenceStyle = ReferenceStyle.A1;
                bool toRestore = false;
                // The sheet's reference style is swapped only when formulas are written and the
                // requested style differs, and it is restored after the loop.
                if (formula && (this.ReferenceStyle != referenceStyle))
                {
                    toRestore = true;
                    oldReferenceStyle = this.ReferenceStyle;
                    this.ReferenceStyle = referenceStyle;
                }
                for (int i = row; (i < this.RowCount) && (i1 <= i2); i++, i1++)
                {
                    // j1 is reset for each row because the inner loop advanced it.
                    j1 = value.GetLowerBound(1);
                    for (int j = column; (j < this.ColumnCount) && (j1 <= j2); j++, j1++)
                    {
                        if (formula)
                        {
                            // A non-string entry is passed to SetFormula as null.
                            string str = value[i1, j1] as string;
                            SetFormula(i, j, str);
                        }
                        else
                            SetValue(i, j, value[i1, j1]);
                    }
                }
                if (toRestore)
                {
                    this.ReferenceStyle = oldReferenceStyle;
                }
                // The block reset and change event cover the clipped size. Row 7 of a 10-row sheet
                // with a 5-row array covers 3 rows.
                int rowCount = Math.Min(RowCount - row, value.GetLength(0));
                int columnCount = Math.Min(ColumnCount - column, value.GetLength(1));
                this.ResetRange(row, column, rowCount, columnCount);
                FireChanged(row, column, rowCount, columnCount);
                // One final recalculation under AutoRecalc follows the block-wide reset and change
                // event.
                if (calcContext.AutoRecalc)
                {
                    Recalculate();
                }
            }
        }

        public FarPoint.CalcEngine.Expression ParseFormula(int row, int column, string value)
        {
            return ParseFormulaWrapper(row, column, value, false);
        }

        private FarPoint.CalcEngine.Expression ParseFormulaWrapper(int row, int column, string value, bool isexcel12)
        {
            return ParseFormulaInternal(row, column, value, isexcel12);
        }

        /// <summary>
        /// Parse Formula internal
        /// </summary>
        internal virtual FarPoint.CalcEngine.Expression ParseFormulaInternal(int row, int column, string value, bool isexcel12)
        {
            // Each call uses a new Parser set either to Excel12 mode or to the local culture. The
            // parser's baseTable is the table containing the cell, so table references resolve
            // against it.
            Parser parser = new Parser();
            if (isexcel12)
                parser.IsExcel12 = true;
            else
                parser.UseLocalCulture = true;
            parser.Source = this;
            parser.baseTable = ((ITableModelSupport)this).TableRangeManager != null ? ((ITableModelSupport)this).TableRangeManager.Find(row, column) : null;
            // A negative row or column, as used for row or column formulas, is parsed as 0. R1C1
            // parsing follows the calculation context's active reference style.
            FarPoint.CalcEngine.Expression exp = parser.Parse(value, (0 <= row) ? row : 0,
                (0 <= column) ? column : 0, this.calcContext.ActiveReferenceStyle == ReferenceStyle.R1C1, this.calcContext.functions, this.calcContext.NamedFormulas, this.calcContext.Sheets, this.calcContext.Lookup);
            //Remove previous setted sheet, avoid GC can't collect.
            parser.Source = null;
            return exp;
        }

        public string UnparseFormula(int row, int column, FarPoint.CalcEngine.Expression expression)
        {
            return UnparseFormulaWrapper(row, column, expression, false);
        }

        private string UnparseFormulaWrapper(int row, int column, FarPoint.CalcEngine.Expression expression, bool isexcel12)
        {
            return UnparseFormulaInternal(row, column, expression, isexcel12);
        }

        /// <summary>
        /// Unparse Formula internal
        /// </summary>
        internal virtual string UnparseFormulaInternal(int row, int column, FarPoint.CalcEngine.Expression expression, bool isexcel12)
        {
            // Unparsing uses one of the shared static parsers and sets no baseTable, unlike
            // GetFormulaInternal.
            Parser parser = isexcel12 ? Parser.Excel12 : Parser.LocalSupport;
            return parser.Unparse(expression, (0 <= row) ? row : 0, (0 <= column) ? column : 0,
                this.calcContext.ActiveReferenceStyle == ReferenceStyle.R1C1);
        }

        public object EvaluateExpression(int row, int column, FarPoint.CalcEngine.Expression expression)
        {
            return EvaluateExpressionInternal(row, column, expression);
        }

        /// <summary>
        /// EvaluateExpression internal
        /// </summary>
        internal virtual object EvaluateExpressionInternal(int row, int column, FarPoint.CalcEngine.Expression expression)
        {
            return EvaluateExpression3(expression, row, column, false, false, null);
        }

        #endregion

        #region Formula Members


        public string GetFormula(int row, int column)
        {
            return GetFormulaInternal(row, column, false);
        }

        /// <summary>
        /// GetFormula internal
        /// </summary>
        internal virtual string GetFormulaInternal(int row, int column, bool forPersist)
        {
            // A cell without an expression yields string.Empty rather than null.
            var exp = GetExpression(row, column);
            if (exp == null)
                return string.Empty;

            Parser parser = Parser.LocalSupport;

            ITableRange found = null;
            // For persistence no table is set, so table context is not applied while unparsing.
            // The finally block clears baseTable on the shared parser even if unparsing throws.
            if (!forPersist && tableRangeManager != null) found = tableRangeManager.Find(row, column);
            parser.baseTable = found;

            string str = null;
            try
            {
                str = parser.Unparse(exp, (0 <= row) ? row : 0, (0 <= column) ? column : 0,
                    this.calcContext.ActiveReferenceStyle == ReferenceStyle.R1C1);
            }
            finally
            {
                parser.baseTable = null;
            }
            return str;
        }

        private void SetFormulaInternal(int row, int column, string expression)
        {
            // -1 is accepted as a whole-row or whole-column marker, but both set to -1 is
            // rejected.
            if (row < -1 || row >= this.RowCount)
                throw new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (this.RowCount - 1).ToString()));
            if (column < -1 || column >= this.ColumnCount)
                throw new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (this.ColumnCount - 1).ToString()));
            if (row == -1 && column == -1)
                throw new System.InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.InvalidIndexForFormula"));
            // An empty string is treated as null.
            if (expression != null && expression.Length == 0)
                expression = null;

            // Column -1 targets a row formula, row -1 targets a column formula, and both indexes
            // valid targets a cell formula. Each store is created or grown to the current row or
            // column count before being written.
            if (row != -1 && column == -1)
            {
                if (rowFormulas2 == null)
                {
                    rowFormulas2 = new SparseArray2(this.RowCount);
                }
                else if (rowFormulas2.Length < this.RowCount)
                {
                    rowFormulas2.Length = this.RowCount;
                }
                bool modify = true;
                // When the slot already holds a formula whose expression is a reference error
                // (CalcError.Reference), the existing entry is kept and the new text is not
                // stored.
                if (rowFormulas2[row] != null)
                {
                    var exp = (FarPoint.CalcEngine.Expression)rowFormulas3[row];
                    if (exp is ErrorExpression && ((ErrorExpression)exp).ErrorValue == CalcError.Reference)
                    {
                        modify = false;
                    }
                }
                if (modify)
                {
                    rowFormulas2[row] = expression;
                    return;
                }
            }
            else if (row == -1 && column != -1)
            {
                if (columnFormulas3 == null)
                {
                    columnFormulas3 = new SparseArray2(this.ColumnCount);
                }
                else if (columnFormulas3.Length < this.ColumnCount)
                {
                    columnFormulas3.Length = this.ColumnCount;
                }
                bool modify = true;
                if (columnFormulas3[column] != null)
                {
                    var exp = (FarPoint.CalcEngine.Expression)columnFormulas2[column];
                    if (exp is ErrorExpression && ((ErrorExpression)exp).ErrorValue == CalcError.Reference)
                    {
                        modify = false;
                    }
                }
                if (modify)
                {
                    columnFormulas3[column] = expression;
                    return;
                }
            }
            else if (row != -1 && column != -1)
            {
                // Cell formula storage grows in each dimension independently and is never shrunk
                // here.
                if (this.cellFormulas == null)
                {
                    this.cellFormulas = new SparseMatrix(this.RowCount, this.ColumnCount);
                }
                else
                {
                    if (this.cellFormulas.Rows < this.RowCount)
                        this.cellFormulas.Rows = this.RowCount;
                    if (this.cellFormulas.Columns < this.ColumnCount)
                        this.cellFormulas.Columns = this.ColumnCount;
                }
                bool modify = true;
                if (this.cellFormulas[row, column] != null)
                {
                    var exp = (FarPoint.CalcEngine.Expression)cellFormulas2[row, column];
                    if (exp is ErrorExpression && ((ErrorExpression)exp).ErrorValue == CalcError.Reference)
                    {
                        modify = false;
                    }
                }
                if (modify)
                {
                    this.cellFormulas[row, column] = expression;
                }
            }
        }

        public void SetFormula(int row, int column, string value)
        {
            // Whether the text is read as R1C1 follows the sheet's current ReferenceStyle. The
            // remaining flags are passed as fixed values.
            SetFormula(row, column, value, this.ReferenceStyle == ReferenceStyle.R1C1, true, false, true);
        }


        #endregion
    }
}
