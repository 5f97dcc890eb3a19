/*
 * Routes data-binding queries (data source, data member, item type, data view, column names, types
 * and captions, list source) through the worksheet's DataManager, and returns null or 0 when no
 * worksheet or book set is attached. The row and column count setters resize the worksheet first,
 * then bring the model's own per-cell stores (error texts, notes, tags, row and column formulas)
 * to the worksheet's actual size, and throw if the worksheet did not reach the requested size.
 * Reads come from the worksheet, with calc errors mapped when legacy calculation applies. Writes
 * go through IsEditable and then either to the worksheet or, for bound cells, through
 * setToDataSource, which converts the value to the DataColumn or property type before storing it.
 * Tags and error texts live in stores the model owns, indexed by row and column.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Spreadsheet.Data;

#pragma warning disable 0067

namespace FarPoint.Win.Spread.Model
{
    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing,
        IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport, 
        IOptimizedEnumerationSupport7, global::System.Runtime.Serialization.IDeserializationCallback, ISerializationHost, IExtendedModelSupport, IModelChangeNotifier
    {
        #region DataModel
        /// <summary>
        /// Maps a data-source row index to a model row through the worksheet's DataManager; -1 is
        /// returned when no worksheet is attached.
        /// </summary>
        internal override int GetModelRowFromDataRowInternal(int row)
        {
            if (_worksheet == null)
                return -1;
            return _worksheet.DataManager.GetModelRowFromDataRow(row);
        }

        /// <summary>
        /// Rejects a DataSet that has no tables, since no table could be bound. Every other value,
        /// including null, passes without a check.
        /// </summary>
        private void checkValidDataSource(object value)
        {
            if (value is DataSet)
            {
                DataSet ds = (DataSet)value;
                if (ds.Tables.Count <= 0)
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.EmptyDataSource"));
            }
        }

        /// <summary>
        /// The getter returns null when unattached. The setter validates first, so an empty DataSet
        /// throws before listeners get PropertyChanging. The changing event is raised even without
        /// a worksheet, and in that case this setter stores the value nowhere.
        /// </summary>
        internal override object DataSourceIntenral
        {
            get
            {
                if (_worksheet == null || _worksheet.BookSet == null)
                    return null;
                return _worksheet.DataManager.DataSource;
            }
            set
            {
                checkValidDataSource(value);
                RaisePropertyChanging(new PropertyChangingEventArgs("DataSource", value));
                if (_worksheet != null)
                {
                    _worksheet.DataManager.DataSource = value;
                }
            }
        }

        /// <summary>
        /// The setter dereferences _worksheet directly, so it needs an attached worksheet. During
        /// deserialization RecalculateAll runs only if at least one row or column formula is
        /// stored. The ModelUpdated change with all coordinates at -1 is fired every time.
        /// </summary>
        internal override string DataMemberIntenal
        {
            get
            {
                if (_worksheet == null || _worksheet.BookSet == null)
                    return null;
                return _worksheet.DataManager.DataMember;
            }
            set
            {
                RaisePropertyChanging(new PropertyChangingEventArgs("DataMember", value));
                _worksheet.DataManager.DataMember = value;
                if (this.calcContext.IsDeserializing)
                {
                    if (rowFormulas.DataLength > 0 || columnFormulas.DataLength > 0)
                        RecalculateAll();
                }
                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        /// <summary>
        /// Clearing cachedPropertyDescriptors makes the next GetProperties call rebuild
        /// descriptors, because the cache is returned whatever type is asked for. isNullable is
        /// recomputed before the type is handed to DataManager.
        /// </summary>
        internal override System.Type ItemTypeInternal
        {
            get
            {
                if (_worksheet == null || _worksheet.BookSet == null)
                    return null;
                return _worksheet.DataManager.ItemType;
            }
            set
            {
                cachedPropertyDescriptors = null;
                isNullable = IsNullable(value);
                _worksheet.DataManager.ItemType = value;
                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        /// <summary>
        /// The create flag is passed unchanged to DataManager.GetDataView; null is returned when
        /// unattached.
        /// </summary>
        internal override DataView GetDataViewInternal(bool create)
        {
            if (_worksheet == null || _worksheet.BookSet == null)
                return null;
            return _worksheet.DataManager.GetDataView(create);
        }

        /// <summary>
        /// The index is checked against the model's ColumnCount before the attachment check, so a
        /// bad index throws even when unattached. Example: with ColumnCount 5, column 5 throws with
        /// the resource message followed by "5".
        /// </summary>
        internal override Type GetDataColumnTypeInternal(int column)
        {
            if ((column < 0) || (column >= this.ColumnCount))
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());
            }

            if (_worksheet == null || _worksheet.BookSet == null)
                return null;
            return _worksheet.DataManager.GetDataColumnType(column);
        }

        /// <summary>
        /// Same bounds and attachment rules as GetDataColumnTypeInternal; the name comes from
        /// DataManager.
        /// </summary>
        internal override string GetDataColumnNameInternal(int column)
        {
            if ((column < 0) || (column >= this.ColumnCount))
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());
            }

            if (_worksheet == null || _worksheet.BookSet == null)
                return null;
            return _worksheet.DataManager.GetDataColumnName(column);
        }

        /// <summary>
        /// Same bounds and attachment rules as GetDataColumnTypeInternal; the caption comes from
        /// DataManager.
        /// </summary>
        internal override string GetDataColumnCaptionInternal(int column)
        {
            if ((column < 0) || (column >= this.ColumnCount))
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());
            }

            if (_worksheet == null || _worksheet.BookSet == null)
                return null;
            return _worksheet.DataManager.GetDataColumnCaption(column);
        }

        /// <summary>
        /// Returns the DataManager's list source, or null when unattached. GetValue,
        /// setToDataSource and GetProperties use this list when there is no DataView.
        /// </summary>
        internal override IList GetListSourceInternal()
        {
            if (_worksheet == null || _worksheet.BookSet == null)
                return null;
            return _worksheet.DataManager.GetListSource();
        }
        #endregion       

        /// <summary>
        /// When attached, the worksheet's count is the real one; the rowCount field is used only
        /// while no worksheet exists.
        /// </summary>
        public override int RowCount
        {
            get
            {
                if (_worksheet != null)
                    return _worksheet.RowCount;
                else
                    return rowCount;
            }
            // Negative values and values equal to the current count are ignored without error.
            set
            {
                if (0 <= value && value != this.RowCount)
                {
                    // old is captured only with a data source, because only the unbound new-row
                    // adjustment below reads it.
                    int old = 0;
                    if (this.DataSource != null)
                    {
                        old = this.RowCount;
                    }
                    // The worksheet's change-firing flag and inClearModelData are saved here and
                    // restored in finally. The resize therefore runs with cell-change firing off,
                    // and the flags come back even when the resize throws.
                    bool actionShouldFireCellChange = _worksheet != null ? _worksheet.actionShouldFireCellChange : false;
                    bool oldIsInClear = inClearModelData;
                    try
                    {
                        inClearModelData = true;
                        if (_worksheet != null)
                        {
                            _worksheet.actionShouldFireCellChange = false;
                            _worksheet.RowCount = value;
                            // Each parallel store is sized to the worksheet's actual RowCount, not
                            // to value, so the stores match the worksheet even if it settled on a
                            // different count.
                            if (this.rowErrorTexts.Length != _worksheet.RowCount)
                            {
                                this.rowErrorTexts.Length = _worksheet.RowCount;
                            }
                            if (this.cellErrorTexts.Length != _worksheet.RowCount)
                            {
                                this.cellErrorTexts.Length = _worksheet.RowCount;
                            }
                            if (this.cellNotes.DataRows != _worksheet.RowCount)
                            {
                                this.cellNotes.DataRows = _worksheet.RowCount;
                            }
                            if (this.cellTags.DataRows != _worksheet.RowCount)
                            {
                                this.cellTags.DataRows = _worksheet.RowCount;
                            }
                            if (rowFormulas.Length != _worksheet.RowCount)
                                rowFormulas.Length = _worksheet.RowCount;
                            // If the worksheet ended at a different count, this throws using the
                            // text and type the worksheet recorded, or else the resource message
                            // and ArgumentException. The stores above are already sized to the
                            // actual count.
                            if (_worksheet.RowCount != value)
                            {
                                string msg = _worksheet.exceptionString ?? SpreadResources.Strings.GetString("Exception.NotSuccess.RowCount");
                                Type type = _worksheet.exceptionType ?? typeof(ArgumentException);
                                ActionResultThrower.ThrowException(msg, type);
                            }
                            if (this.DataSource != null)
                            {
                                // change is the number of rows removed. Example: old 10, new 8,
                                // UnBoundNewRowIndex 9 gives change 2 and 8 <= 9, so one unbound
                                // row is added at index 8 and the index is moved to RowCount - 1.
                                int change = old - this.RowCount;
                                if ((change > 0) && (_worksheet.DataManager.UnBoundNewRowIndex != -1) && (this.RowCount <= _worksheet.DataManager.UnBoundNewRowIndex))
                                {
                                    AddUnboundRows(this.RowCount, 1);
                                    _worksheet.DataManager.UnBoundNewRowIndex = this.RowCount - 1;
                                }
                            }
                        }
                        else
                        {
                            // Without a worksheet only the local field changes; no other store is
                            // resized.
                            rowCount = value;
                        }
                        // Runs in both branches, so rowFormulas also follows the local count when
                        // no worksheet is attached.
                        if (rowFormulas.Length != this.RowCount)
                            rowFormulas.Length = this.RowCount;
                    }
                    finally
                    {
                        if (_worksheet != null)
                            _worksheet.actionShouldFireCellChange = actionShouldFireCellChange;
                        inClearModelData = oldIsInClear;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the worksheet's count when attached, otherwise the columnCount field.
        /// </summary>
        public override int ColumnCount
        {
            get
            {
                if (_worksheet != null)
                    return _worksheet.ColumnCount;
                else
                    return columnCount;
            }
            set
            {
                // Besides negative and unchanged values, every change is dropped while
                // ignoreAllModelChanges is set.
                if (0 <= value && value != this.ColumnCount && !ignoreAllModelChanges)
                {
                    // Same flag save and restore as the RowCount setter, so a failed resize still
                    // restores both flags.
                    bool actionShouldFireCellChange = _worksheet != null ? _worksheet.actionShouldFireCellChange : false;
                    bool oldIsInClear = inClearModelData;
                    try
                    {
                        inClearModelData = true;
                        if (_worksheet != null)
                        {
                            _worksheet.actionShouldFireCellChange = false;
                            _worksheet.ColumnCount = value;
                            // Only the stores with a column dimension are resized; rowErrorTexts
                            // is indexed by row alone and has no column dimension.
                            if (this.cellErrorTexts.ColumnsCount != _worksheet.ColumnCount)
                            {
                                this.cellErrorTexts.ColumnsCount = _worksheet.ColumnCount;
                            }
                            if (this.cellNotes.DataColumns != _worksheet.ColumnCount)
                            {
                                this.cellNotes.DataColumns = _worksheet.ColumnCount;
                            }
                            if (this.cellTags.DataColumns != _worksheet.ColumnCount)
                            {
                                this.cellTags.DataColumns = _worksheet.ColumnCount;
                            }
                            if (columnFormulas.Length != _worksheet.ColumnCount)
                                columnFormulas.Length = _worksheet.ColumnCount;
                            // Throws with the worksheet's recorded text and type when its column
                            // count differs from the request, after the stores were synced to the
                            // actual count.
                            if (_worksheet.ColumnCount != value)
                            {
                                string msg = _worksheet.exceptionString ?? SpreadResources.Strings.GetString("Exception.NotSuccess.ColumnCount");
                                Type type = _worksheet.exceptionType ?? typeof(ArgumentException);
                                ActionResultThrower.ThrowException(msg, type);
                            }
                        }
                        else
                        {
                            columnCount = value;
                        }
                        // Runs in both branches, so columnFormulas follows the count even without
                        // a worksheet.
                        if (columnFormulas.Length != this.ColumnCount)
                            columnFormulas.Length = this.ColumnCount;
                    }
                    finally
                    {
                        if (_worksheet != null)
                            _worksheet.actionShouldFireCellChange = actionShouldFireCellChange;
                        inClearModelData = oldIsInClear;
                    }
                }
            }
        }

        /// <summary>
        /// Counts the data source's columns as DataManager reports them, rather than the model's
        /// ColumnCount; 0 when unattached.
        /// </summary>
        internal int GetDataSourceColumnCount()
        {
            if (_worksheet == null || _worksheet.BookSet == null)
                return 0;
            return _worksheet.DataManager.ColumnCount;
        }

        /// <summary>
        /// Delegates to the worksheet with no null check, so a worksheet must be attached.
        /// </summary>
        public override int NonEmptyColumnCount
        {
            get
            {
                return _worksheet.GetDataColumnCount();
            }
        }

        /// <summary>
        /// Counts the data source's rows as DataManager reports them; 0 when unattached.
        /// </summary>
        internal int GetDataSourceRowCount()
        {
            if (_worksheet == null || _worksheet.BookSet == null)
                return 0;
            return _worksheet.DataManager.RowCount;
        }

        /// <summary>
        /// Delegates to the worksheet with no null check, so a worksheet must be attached.
        /// </summary>
        public override int NonEmptyRowCount
        {
            get
            {
                return _worksheet.GetDataRowCount();
            }
        }

        /// <summary>
        /// Every condition is ANDed into one flag, so a single false makes the model non-empty. A
        /// missing store counts as empty. Examples of non-empty: a single tag or note, a
        /// workbook-scoped name, a registered custom function, or AutoGenerateColumns turned off.
        /// </summary>
        public override bool IsEmpty()
        {
            bool empty = this.DataSource == null;
            empty &= _worksheet.IsDataEmpty();

            empty &= (this.cellNotes == null) || (this.cellNotes != null && this.cellNotes.ActiveRowCount == 0);
            empty &= (this.cellTags == null) || (this.cellTags != null && this.cellTags.ActiveRowCount == 0);
            empty &= (this.cellErrorTexts == null) || (this.cellErrorTexts != null && this.cellErrorTexts.ActiveRowCount == 0);
            empty &= (this.rowErrorTexts == null) || (this.rowErrorTexts != null && this.rowErrorTexts.ActiveRowCount == 0);

            // Only named entries at workbook scope are counted; sheet-scoped names do not affect
            // emptiness.
            GrapeCity.Spreadsheet.IName[] names = workbook.Names.GetNames(GrapeCity.Spreadsheet.FilterOptions.Named,
                GrapeCity.Spreadsheet.FilterScopes.WorkbookScope, false);
            empty &= names == null || names.Length == 0;
            empty &= functionResolver.Count == 0;

            // AutoGenerateColumns set to false counts as a change from the empty state.
            empty &= this.AutoGenerateColumns;
            return empty;
        }

        /// <summary>
        /// Columns out of range are never editable, but rows are not range-checked here. Only a
        /// bound row in a bound column can be read-only; every other cell falls through to true.
        /// </summary>
        public override bool IsEditable(int row, int column)
        {
            if (column < 0 || column >= this.ColumnCount)
                return false;

            if (this.dataSource != null && IsRowBound(row) && IsColumnBound(column))
            {
						// For a DataTable source, a read-only column or a computed column (one
						// with a non-empty Expression) blocks editing.
						DataTable dt = GetDataTable();
						if (dt != null)
						{
							int dataColumn = this.GetDataColumnFromModelColumn(column);
							if (dataColumn >= 0)
							{
								DataColumn dc = dt.Columns[dataColumn];
								if (dc.ReadOnly || (dc.Expression != null && dc.Expression.Length > 0))
									return false;
							}
						}
						else
						{
							// For a list source, items with no properties are editable, because
							// the item itself is the value. Otherwise the property descriptor's
							// IsReadOnly decides, and an index past the descriptors falls through
							// to true.
							IList list = this.GetListSource();
							if (list != null)
							{
								int dataColumn = this.GetDataColumnFromModelColumn(column);
								if (dataColumn >= 0)
								{
									if (this.ItemPropertyCount == 0)
										return true;
									Type type = this.ItemType;
									PropertyDescriptorCollection pdc = this.GetProperties(type, false);
									if (dataColumn < pdc.Count)
									{
										return !pdc[dataColumn].IsReadOnly;
									}
								}
							}
						}
            }
            return true;
        }

        /// <summary>
        /// Out-of-range cells return null. A CalcError is mapped through CalcValueHelper.MapError
        /// when there is no view or when the view's legacy flags include CalculationEngine;
        /// otherwise the CalcError is returned as is.
        /// </summary>
        public override object GetValue(int row, int column)
        {
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                var ret = _worksheet.GetValue(row, column);
                if (ret is CalcError)
                {
                    var fp = _worksheet.ActiveView?.RalraNo;
                    if ((fp == null) || ((fp.LegacyBehaviors & LegacyBehaviors.CalculationEngine) == LegacyBehaviors.CalculationEngine))
                    {
                        ret = CalcValueHelper.MapError((CalcError)ret);
                    }
                }
                return ret;
            }
            return null;
        }

        /// <summary>
        /// Reads a cell's value straight from the bound source. It returns true when the cell maps
        /// to a position in the source, even if externalData was left unchanged.
        /// </summary>
        internal bool GetExternalData(int row, int column, ref object externalData, bool overwrite = false)
        {
            if (column >= this.ColumnCount || row >= this.RowCount)
                return false;
            DataView dv = this.GetDataView();
            if (dv != null)
            {
                int dataColumn = this.GetDataColumnFromModelColumn(column);
                int dataRow = this.GetDataRowFromModelRow(row);
                if (dataColumn >= 0
                    && dataRow >= 0
                    && dataRow < dv.Count)
                {
                    try
                    {
                        // A DBNull leaves externalData alone unless overwrite is set. An exception
                        // while reading still returns true, with externalData unchanged.
                        object tmp = dv[dataRow][dataColumn];
                        if (overwrite || tmp != DBNull.Value)
                            externalData = tmp;
                        return true;
                    }
                    catch
                    {
                        return true;
                    }
                }
            }
            else if (_worksheet.GetExpression(row, column) == null)
            {
                // The list path is taken only with no DataView and when the cell has no
                // expression. With no item properties only column 0 maps, and it returns the whole
                // item.
                IList list = GetListSource();
                if (list != null)
                {
                    int dataRow = GetDataRowFromModelRow(row);
                    if (dataRow >= 0 && dataRow < list.Count)
                    {
                        object item = list[dataRow];
                        if (ItemPropertyCount == 0)
                        {
                            if (column == 0)
                            {
                                externalData = item;
                                return true;
                            }
                        }
                        else
                        {
                            PropertyDescriptorCollection pdc = GetProperties(ItemType, false);
                            int dataColumn = GetDataColumnFromModelColumn(column);
                            if (dataColumn >= 0)
                            {
                                PropertyDescriptor pd = pdc[dataColumn];
                                externalData = pd.GetValue(item);
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The public object overload never ignores a cell formula.
        /// </summary>
        public override void SetValue(int row, int column, object value)
        {
            SetValue(row, column, value, false);
        }

        /// <summary>
        /// Writes to non-editable cells are dropped silently. A FarPoint.CalcEngine.CalcError is
        /// unwrapped to its Error value first. Bound cells are always forwarded to the worksheet;
        /// unbound cells only when ShouldAssignCellValue allows it.
        /// </summary>
        internal void SetValue(int row, int column, object value, bool ignoreCellFormula, bool commitChanged = true)
        {
            if (!IsEditable(row, column))
                return;

            if (value is FarPoint.CalcEngine.CalcError)
                value = ((FarPoint.CalcEngine.CalcError)value).Error;
            object oldValue = null;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, ignoreCellFormula))
                {
                    _worksheet.SetValue(row, column, value, true, commitChanged, true);
                }
            }
        }

        /// <summary>
        /// When a DataView or list exists, the value is boxed and written to the source first;
        /// setToDataSource may convert it, so the comparison below uses the converted value. The
        /// counts stay at -1 unless a DataView cell really changed, which keeps them equal on the
        /// list path and on no-op writes.
        /// </summary>
        internal void SetValue(int row, int column, ref CellValue cellValue)
        {
            object oldValue = null;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                int dvOldCount = -1;
                int dvNewCount = -1;
                DataView dv = GetDataView();
                IList list = GetListSource();
                object value;
                if (dv != null || list != null)
                {
                    value = cellValue.Box();
                    setToDataSource(row, column, ref value, dv, list,
                        ref oldValue, ref dvOldCount, ref dvNewCount);
                }
                else value = null;

                // When the edit changed the DataView's row count, neither branch runs, so no
                // worksheet write and no notification happen.
                if (dvOldCount == dvNewCount)
                {
                    if (!IsRowBound(row) || !IsColumnBound(column))
                    {
                        if (_worksheet.ShouldAssignCellValue(row, column, ref cellValue))
                        {
                            _worksheet.SetValue(row, column, ref cellValue);
                            return;
                        }
                    }
                    else
                    {
                        // A bound cell is notified only when old and new values differ. Example:
                        // old 5 and new 5 sends nothing; old null and new 5 notifies that single
                        // cell.
                        if (oldValue != null && value == null 
                            || (oldValue == null && value != null)
                            || oldValue != null && value != null && !oldValue.Equals(value))
                        {
                            _worksheet.NotifyDataChanged(row, column, row, column, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes value into the DataView row or list item that the model cell maps to. Conversion
        /// failures from Convert.ChangeType and null-constraint failures propagate to the caller.
        /// </summary>
        private void setToDataSource(
            int row, int column, ref object value, DataView dv, IList list,
            ref object oldvalue, ref int dvOldCount, ref int dvNewCount)
        {
            if (dv != null)
            {
                int dataColumn = this.GetDataColumnFromModelColumn(column);
                int dataRow = this.GetDataRowFromModelRow(row);
                bool enforceConstraints = dv.Table.DataSet != null && dv.Table.DataSet.EnforceConstraints;
                // Unmapped cells and read-only columns are skipped silently, leaving the counts at
                // -1.
                if (dataColumn < 0 || dataRow < 0)
                    return;
                DataColumn dc = dv.Table.Columns[dataColumn];
                if (dc.ReadOnly)
                    return;
                Type typeFrom = (value == null) ? null : value.GetType();
                Type typeTo = dc.DataType;
                // null is stored as DBNull. A DBNull is rejected only when the column disallows
                // nulls and its table belongs to a DataSet that enforces constraints.
                if (value == null)
                    value = DBNull.Value;
                if (value == DBNull.Value)      // NULL
                {
                    if (!dc.AllowDBNull && enforceConstraints)
                        throw new NoNullAllowedException(string.Format(SpreadResources.Strings.GetString("RalraNo.DataModel.DoesNotAllowNULL"), dc.ColumnName));
                }
                else
                {
                    // A value of a different type that is not a subclass is converted to the
                    // column type, or to the underlying type for a Nullable column. Example: the
                    // string "12" into an Int32 column becomes the int 12.
                    if (typeFrom != typeTo)
                    {
                        if (typeFrom == null || typeFrom.IsSubclassOf(typeTo) == false)
                        {
                            if (IsNullable(typeTo))
                            {
                                Type subType = Nullable.GetUnderlyingType(typeTo);
                                if (typeFrom != null && typeFrom != subType)
                                {
                                    value = Convert.ChangeType(value, subType);
                                }
                            }
                            else
                            {
                                value = Convert.ChangeType(value, typeTo);
                            }
                        }
                    }
                }
                // The old value is compared with the converted value; an equal value writes
                // nothing and leaves both counts at -1.
                oldvalue = dv[dataRow][dataColumn];
                if (!oldvalue.Equals(value))
                {
                    dvOldCount = dv.Count;
                    // ignoreItemChanged is true only while the row is written, and finally resets
                    // it even if the assignment throws.
                    ignoreItemChanged = true;
                    try
                    {
                        DataRowView drv = dv[dataRow];
                        // BeginEdit is called only when the row is not already being edited. No
                        // EndEdit follows here, so the row stays in edit mode after return.
                        if (!drv.IsEdit)
                        {
                            drv.BeginEdit();
                        }
                        drv[dataColumn] = value;
                        // The count is read after the assignment, so SetValue can tell when the
                        // edit changed how many rows the view shows.
                        dvNewCount = dv.Count;
                    }
                    finally
                    {
                        ignoreItemChanged = false;
                    }
                    return;
                }
            }
            else if (list != null)
            {
                int dataColumn = this.GetDataColumnFromModelColumn(column);
                int dataRow = this.GetDataRowFromModelRow(row);
                // Indices that do not map, or that point past the end of the list, are skipped.
                // This path never sets the counts.
                if (dataColumn < 0 || dataRow < 0 || dataRow >= list.Count)
                    return;
                object item = list[dataRow];
                // A null slot in a list of typed items is filled with a new ItemType instance from
                // Activator.CreateInstance, so that type needs a public parameterless constructor.
                if (item == null && this.ItemPropertyCount > 0)
                {
                    // then try to create a new instance.
                    Type type = ItemType;
                    object obj = Activator.CreateInstance(type);
                    item = list[dataRow] = obj;
                }

                // With no item properties, only column 0 is writable and the whole item is
                // replaced; oldvalue is still recorded for the other columns.
                if (this.ItemPropertyCount == 0)
                {
                    oldvalue = list[dataRow];
                    if (column == 0)
                    {
                        list[dataRow] = value;
                        return;
                    }
                }
                else
                {
                    PropertyDescriptorCollection pdc = GetProperties(ItemType, false);
                    PropertyDescriptor pd = pdc[dataColumn];
                    Type typeTo = pd.PropertyType;
                    Type typeFrom = (value == null) ? null : value.GetType();
                    oldvalue = pd.GetValue(item);
                    // Assignable means null, the same type, a subclass, or, for an interface
                    // property, a value whose type implements that interface. Anything else is
                    // converted. Example: 3.0 into an int? property becomes the int 3.
                    bool canBeSet = typeFrom == null || (typeFrom == typeTo || typeFrom.IsSubclassOf(typeTo));
                    if (canBeSet == false && value != null && typeTo.IsInterface)
                    {
                        foreach (Type type in value.GetType().GetInterfaces())
                        {
                            if (type == typeTo)
                            {
                                canBeSet = true;
                                break;
                            }
                        }
                    }
                    if (value != null && canBeSet == false)
                    {
                        if (IsNullable(typeTo))
                        {
                            Type subType = Nullable.GetUnderlyingType(typeTo);
                            if (typeFrom != subType)
                            {
                                value = Convert.ChangeType(value, subType);
                            }
                        }
                        else
                        {
                            value = Convert.ChangeType(value, typeTo);
                        }
                    }
                    // IEditableObject items get BeginEdit before the property is set; no EndEdit
                    // is called here.
                    if (item is IEditableObject)
                    {
                        ((IEditableObject)item).BeginEdit();
                    }
                    pd.SetValue(item, value);
                }
            }
        }

        /// <summary>
        /// Typed overloads use the same editability, range and bound-or-allowed gate as the object
        /// overload. They pass the value straight to the typed worksheet SetValue, with cell
        /// formulas not ignored.
        /// </summary>
        public void SetValue(int row, int column, bool value)
        {
            if (!IsEditable(row, column))
                return;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, false))
                {
                    _worksheet.SetValue(row, column, value);
                }
            }
        }

        /// <summary>
        /// Unlike the object overload, this overload does no unwrapping; the error value goes to
        /// the worksheet unchanged.
        /// </summary>
        public void SetValue(int row, int column, CalcError value)
        {
            if (!IsEditable(row, column))
                return;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, false))
                {
                    _worksheet.SetValue(row, column, value);
                }
            }
        }

        public void SetValue(int row, int column, DateTime value)
        {
            if (!IsEditable(row, column))
                return;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, false))
                {
                    _worksheet.SetValue(row, column, value);
                }
            }
        }

        public void SetValue(int row, int column, double value)
        {
            if (!IsEditable(row, column))
                return;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, false))
                {
                    _worksheet.SetValue(row, column, value);
                }
            }
        }

        public void SetValue(int row, int column, long value)
        {
            if (!IsEditable(row, column))
                return;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, false))
                {
                    _worksheet.SetValue(row, column, value);
                }
            }
        }

        public void SetValue(int row, int column, decimal value)
        {
            if (!IsEditable(row, column))
                return;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, false))
                {
                    _worksheet.SetValue(row, column, value);
                }
            }
        }

        public void SetValue(int row, int column, short value)
        {
            if (!IsEditable(row, column))
                return;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, false))
                {
                    _worksheet.SetValue(row, column, value);
                }
            }
        }

        public void SetValue(int row, int column, byte value)
        {
            if (!IsEditable(row, column))
                return;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, false))
                {
                    _worksheet.SetValue(row, column, value);
                }
            }
        }

        public void SetValue(int row, int column, float value)
        {
            if (!IsEditable(row, column))
                return;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, false))
                {
                    _worksheet.SetValue(row, column, value);
                }
            }
        }

        public void SetValue(int row, int column, int value)
        {
            if (!IsEditable(row, column))
                return;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, false))
                {
                    _worksheet.SetValue(row, column, value);
                }
            }
        }

        public void SetValue(int row, int column, string value)
        {
            if (!IsEditable(row, column))
                return;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (IsRowBound(row) && IsColumnBound(column) || _worksheet.ShouldAssignCellValue(row, column, value, false))
                {
                    _worksheet.SetValue(row, column, value);
                }
            }
        }

        /// <summary>
        /// Maps a CalcError before the base class writes the value into the DataView.
        /// </summary>
        internal override bool UpdateValueToDataView(DataView dv, int column, int r, object value)
        {
            if (value is CalcError)
            {
                value = CalcValueHelper.MapError((CalcError)value);
            }
            return base.UpdateValueToDataView(dv, column, r, value);
        }

        /// <summary>
        /// 0 when unattached. A 0 also switches reads and writes to the mode where the list item
        /// itself is the value at column 0.
        /// </summary>
        internal int ItemPropertyCount
        {
            get
            {
                if (_worksheet == null || _worksheet.BookSet == null)
                    return 0;
                return _worksheet.DataManager.ItemPropertyCount;
            }
        }

        /// <summary>
        /// Builds property descriptors for the bound items. Results are cached only when collection
        /// is false, and the cache is returned whatever type is passed. The descriptors come from
        /// an ITypedList source, else from the first item if it implements ICustomTypeDescriptor,
        /// else from a SpreadDataView's columns or from type.
        /// </summary>
        internal PropertyDescriptorCollection GetProperties(Type type, bool collection)
        {
            if (cachedPropertyDescriptors != null && collection == false)
                return cachedPropertyDescriptors;

            ArrayList list = new ArrayList();
            PropertyDescriptorCollection pdc = null;
            IList ilist = GetListSource();
            if (ilist is ITypedList)
            {
                pdc = ((ITypedList)ilist).GetItemProperties(new PropertyDescriptor[0]);
            }
            else
            {
                object obj = null;
                if (ilist != null && ilist.Count > 0)
                    obj = ilist[0];

                if (obj != null && obj is ICustomTypeDescriptor)
                {
                    PropertyDescriptorCollection pdc2 = new PropertyDescriptorCollection(null);
                    pdc2 = TypeDescriptor.GetProperties(obj);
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
                    FarPoint.Win.Spread.Data.SpreadDataView spdv = ilist as FarPoint.Win.Spread.Data.SpreadDataView;
                    // A SpreadDataView provides its own column descriptors; other lists fall back
                    // to the descriptors of the given type.
                    if (ilist != null && spdv != null)
                        pdc = spdv.Columns.DataColumnPropertyDescriptors;
                    else
                        pdc = TypeDescriptor.GetProperties(type);
                }
            }
            if (pdc != null)
            {
                // With collection set, only properties whose type implements IList or IListSource
                // are kept, and arrays of primitives are left out. Example: a List<Order> property
                // is kept, while int[] and byte[] are dropped.
                foreach (PropertyDescriptor pd in pdc)
                {
                    if (collection)
                    {
                        if ((pd.PropertyType.GetInterface("IList") != null || pd.PropertyType.GetInterface("IListSource") != null)
                            && !(pd.PropertyType.IsArray && pd.PropertyType.HasElementType && pd.PropertyType.GetElementType().IsPrimitive))
                            list.Add(pd);
                    }
                    else
                        list.Add(pd);
                }
            }
            PropertyDescriptorCollection result
                = new PropertyDescriptorCollection(
                    (PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
            // Only the full, unfiltered set is cached, so the filtered collection result never
            // replaces it.
            if (collection == false)
                cachedPropertyDescriptors = result;
            return result;
        }

        /// <summary>
        /// Out-of-range cells return null; cellTags is kept sized by the RowCount and ColumnCount
        /// setters.
        /// </summary>
        public override object GetTag(int row, int column)
        {
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                return this.cellTags[row, column];
            }
            return null;
        }

        /// <summary>
        /// Out-of-range writes are ignored silently.
        /// </summary>
        public override void SetTag(int row, int column, object value)
        {
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                this.cellTags[row, column] = value;
            }
        }

        /// <summary>
        /// Counts come straight from the notes store's active extent.
        /// </summary>
        public override int GetNonEmptyNotesRowCount()
        {
            return this.cellNotes.ActiveRowCount;
        }

        public override int GetNonEmptyNotesColumnCount()
        {
            return this.cellNotes.ActiveColumnCount;
        }

        #region IErrorModel
        /// <summary>
        /// Counts come straight from the cell error store's active extent; row error texts are not
        /// included.
        /// </summary>
        public override int GetNonEmptyErrorTextsRowCount()
        {
            return this.cellErrorTexts.ActiveRowCount;
        }

        public override int GetNonEmptyErrorTextsColumnCount()
        {
            return this.cellErrorTexts.ActiveColumnCount;
        }

        /// <summary>
        /// Out-of-range cells give string.Empty. In range, a cleared cell gives whatever the store
        /// holds, which can be null, since the setter stores null for empty text.
        /// </summary>
        internal override string GetCellErrorTextInternal(int row, int column)
        {
            string error = string.Empty;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                error = (string)this.cellErrorTexts[row, column];
            }
            return error;
        }

        /// <summary>
        /// Same rules as the cell version, indexed by row only.
        /// </summary>
        internal override string GetRowErrorTextInternal(int row)
        {
            string error = string.Empty;
            if (0 <= row && row < RowCount)
            {
                error = (string)this.rowErrorTexts[row];
            }
            return error;
        }

        /// <summary>
        /// Empty text becomes null, so "" and null both mean cleared. The event and FireChanged run
        /// only on a real change. Example: stored "bad", then set "", gives null, so the text is
        /// cleared and the event fires. Setting "" on a cell with no text fires nothing.
        /// </summary>
        internal override void SetCellErrorTextInternal(int row, int column, string value)
        {
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (value != null && value.Length == 0)
                    value = null;
                if (this.cellErrorTexts[row, column] == null && value != null
                    || this.cellErrorTexts[row, column] != null && !string.Equals(this.cellErrorTexts[row, column].ToString(), value))
                {
                    this.cellErrorTexts[row, column] = value;
                    OnCellErrorTextChanged(new CellEventArgs(row, column));
                    FireChanged(row, column);
                }
            }
        }
        #endregion

    }
}
