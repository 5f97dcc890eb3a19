/*
 * Connects a sheet data model to a worksheet object and its DataManager, which hold the cell
 * values and the bound data source. It maps model rows to data-source rows and forwards
 * DataSource, DataMember and ItemType. It keeps the model's side stores (notes, tags, error texts,
 * row and column formulas) the same size as the worksheet's row and column counts. Every value
 * write first passes IsEditable, then goes to the worksheet when the cell is bound or when the
 * worksheet agrees to take it. The CellValue overload first pushes the value into a DataView or
 * IList through setToDataSource, then updates or notifies the worksheet. GetProperties caches the
 * property descriptors used by list reads and writes, and the ItemType setter clears that cache.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Data;
using FarPoint.Win.Spread.CellType;
using System.Data;
using System.Collections;
using System.Reflection;

namespace FarPoint.Win.Spread.Model
{
    #region WorksheetDataModel
    /// <summary>
    /// Represents a worksheet data model.
    /// </summary>
    /// <remarks>
    /// <para><b>WorksheetDataModel</b> represents a worksheet data model.
    /// It is used by <see cref="FarPoint.Win.Spread.SheetView"/></para>
    /// </remarks>
    internal partial class WorksheetDataModel :DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport,
        IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6,
        IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent,
        IObjectExpressionSupport, IOptimizedEnumerationSupport7, System.Runtime.Serialization.IDeserializationCallback, ISpreadDataSerializer,
        IRangeFormulaSetter, IModelChangeNotifier
    {
        #region Override DefaultSheetDataModel
        #region Index to data index for DataSource
        /// Do not call GetDataRowFromModelRow in this function
        internal override int GetDataRowFromModelRowInternal(int row)
        {
            // Requires a non-null _worksheet, because the manager is reached without a guard; the
            // reverse mapping below is the guarded one.
            return _worksheet.DataManager.GetDataSourceRow(row);
        }

        internal override int GetModelRowFromDataRowInternal(int row)
        {
            // With no worksheet there is no data manager to ask, so -1 is returned as "no model
            // row", the same negative marker the index checks in this class treat as unmapped.
            if (_worksheet == null)
            {
                return -1;
            }
            return _worksheet.DataManager.GetModelRowFromDataRow(row);
        }
        #endregion
        #region Data
        /// <summary>
        /// Only a DataSet with zero tables is rejected, with ArgumentException; null and every
        /// other object pass through unchecked.
        /// </summary>
        private void checkValidDataSource(object value)
        {
            if (value is DataSet)
            {
                DataSet ds = (DataSet)value;
                if (ds.Tables.Count <= 0)
                    throw new ArgumentException( SpreadResources.ResourceStrings2.GetString("RalraNo.EmptyDataSource"));
            }
        }
        internal override object DataSourceIntenral
        {
            get
            {
                // Null is reported both when no worksheet is attached and when the worksheet has
                // no DataHost, even if the manager still holds an object.
                return (_worksheet == null || _worksheet.DataHost == null ) ? null : _worksheet.DataManager.DataSource;
            }
            set
            {
                // Validation comes before the changing event, so an empty DataSet throws without
                // listeners ever hearing of the attempted change.
                checkValidDataSource(value);
                // The changing notification carries the incoming value and is raised before
                // assignment; if _worksheet is null the event still fires but the value is then
                // dropped.
                RaisePropertyChanging(new PropertyChangingEventArgs("DataSource", value));
                if (_worksheet != null)
                    _worksheet.DataManager.DataSource = value;
            }
        }

        internal override string DataMemberIntenal
        {
            get
            {
                // Same guard as DataSource: null unless both the worksheet and its DataHost exist.
                return (_worksheet == null || _worksheet.DataHost == null) ? null : _worksheet.DataManager.DataMember;
            }
            set
            {
                // Unlike the DataSource setter, this setter reaches _worksheet.DataManager without
                // a null check, so a worksheet must be attached before DataMember is assigned.
                RaisePropertyChanging(new PropertyChangingEventArgs("DataMember", value));
                _worksheet.DataManager.DataMember = value;
                // A full recalculation runs only when automatic calculation is on and at least one
                // row formula or column formula is stored; plain cell formulas alone do not
                // trigger it here.
                if (CalcSettingsStore.AutoCalculate)
                {
                    if (rowFormulas.DataLength > 0 || columnFormulas.DataLength > 0)
                    {
                        RecalculateAll();
                    }
                }
                // Coordinates of -1 mark a whole-model update rather than a single cell range, and
                // the event fires whether or not a recalculation ran.
                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        internal override Type ItemTypeInternal
        {
            get
            {
                // Returns null when no worksheet or DataHost is attached.
                return (_worksheet == null || _worksheet.DataHost == null) ? null : _worksheet.DataManager.ItemType;
            }
            set
            {
                // The cache must be cleared first: GetProperties returns cachedPropertyDescriptors
                // for non-collection requests whatever type it is given, so a stale cache would
                // keep describing the old item type.
                this.cachedPropertyDescriptors = null;
                // isNullable is recomputed from the new type before the manager sees it.
                isNullable = IsNullable(value);
                _worksheet.DataManager.ItemType = value;
                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        internal override DataView GetDataViewInternal(bool create)
        {
            // The manager's view is returned only when it is a DataView; any other view object
            // becomes null through the as cast. The create argument is not consulted.
            return (_worksheet == null || _worksheet.DataHost == null) ? null : _worksheet.DataManager.GetDataView() as DataView;
        }

        internal override Type GetDataColumnTypeInternal(int column)
        {
            // The index is checked against the model's ColumnCount, not the data source's column
            // count, so a valid model column beyond the bound columns still reaches the manager.
            if (column < 0 || column >= ColumnCount)
            {
                // The message is the resource text with the offending index appended, for example
                // index 12 gives the text followed by "12".
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());

            }
            // A valid index with no worksheet or DataHost yields null rather than an exception.
            return (_worksheet == null || _worksheet.DataHost == null) ? null : _worksheet.DataManager.GetDataColumnType(column);
        }

        internal override string GetDataColumnNameInternal(int column)
        {
            // Same bounds rule as GetDataColumnTypeInternal: negative or at-or-above ColumnCount
            // throws IndexOutOfRangeException.
            if (column < 0 || column >= ColumnCount)
            {
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());

            }
            return (_worksheet == null || _worksheet.DataHost == null) ? null : _worksheet.DataManager.GetDataColumnName(column);
        }

        internal override string GetDataColumnCaptionInternal(int column)
        {
            // Same bounds rule again; a caption lookup never runs for an out-of-range column.
            if (column < 0 || column >= ColumnCount)
            {
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());

            }
            return (_worksheet == null || _worksheet.DataHost == null) ? null : _worksheet.DataManager.GetDataColumnCaption(column);
        }

        internal override IList GetListSourceInternal()
        {
            // Null when unbound; callers in this file treat a null list as "no list source" and
            // fall back to cell storage.
            return (_worksheet == null || _worksheet.DataHost == null) ? null : _worksheet.DataManager.GetListSource();
        }
        #endregion
        #region Row / Column Count and Image
        /// <summary>
        /// Gets or sets the total number of rows in the model.
        /// </summary>
        public override int RowCount
        {
            get
            {
                // When a worksheet is attached it is the authority for the count; the local
                // rowCount field is used only when detached.
                return _worksheet != null ? _worksheet.RowCount : this.rowCount;
            }
            set
            {
                // Negative values and a value equal to the current count are ignored without any
                // error.
                if (value >= 0 && value != this.RowCount)
                {
                    // oldRowCount is captured only when a data source is bound; otherwise it stays
                    // 0, and the unbound-row step below is skipped anyway because it also requires
                    // a data source.
                    int oldRowCount = 0;
                    if (this.DataSource != null)
                        oldRowCount = this.RowCount;
                    // The worksheet's cell-change flag and inClearModelData are saved here and
                    // restored in the finally block, so they come back even when the count change
                    // throws.
                    bool actionShouldFireCellChange = _worksheet == null ? false : _worksheet.actionShouldFireCellChange;
                    bool oldClearRange = inClearModelData;
                    try
                    {
                        // inClearModelData stays true for the whole resize so that side-store
                        // changes made during it are treated as part of the model clear.
                        inClearModelData = true;
                        if (_worksheet != null)
                        {
                            // Cell-change firing is switched off while the worksheet resizes, so
                            // shrinking or growing does not raise one event per cell.
                            _worksheet.actionShouldFireCellChange = false;
                            _worksheet.RowCount = value;
                            // Each side store is resized to the count the worksheet actually took,
                            // which may differ from value, so the stores always match the
                            // worksheet even on the failure path.
                            if (this.rowErrorTexts.Length != _worksheet.RowCount)
                                this.rowErrorTexts.Length = _worksheet.RowCount;
                            if (this.cellNotes.RowCount != _worksheet.RowCount)
                                this.cellNotes.RowCount = _worksheet.RowCount;
                            if (this.cellErrorTexts.RowCount != _worksheet.RowCount)
                                this.cellErrorTexts.RowCount = _worksheet.RowCount;
                            if (this.cellTags.RowCount != _worksheet.RowCount)
                                this.cellTags.RowCount = _worksheet.RowCount;
                            if (this.rowFormulas.Length != _worksheet.RowCount)
                                this.rowFormulas.Length = _worksheet.RowCount;
                            // The worksheet may refuse or adjust the requested count; in that case
                            // it throws the message and exception type the worksheet supplied, or
                            // an ArgumentException with a default message. The side stores have
                            // already been set to the worksheet's actual count.
                            if (_worksheet.RowCount != value)
                            {
                                string exceptionMessage = _worksheet.exceptionString ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.RowCount");
                                Type exceptionType = _worksheet.exceptionType ?? typeof(System.ArgumentException);
                                ActionExceptions.ThrowException(exceptionMessage, exceptionType);
                            }
                            if (this.DataSource != null)
                            {
                                // Despite its name this is the number of rows removed, old minus
                                // new. Example: old 10, new 7 gives 3, so the unbound-row check
                                // runs; growing from 7 to 10 gives -3 and nothing happens.
                                int newRowCount = oldRowCount - this.RowCount;
                                if (newRowCount > 0)
                                {
                                    // If the unbound "new row" sat at or beyond the new end (say
                                    // index 9 after shrinking to 7 rows), one unbound row is
                                    // appended at index 7 so the new-row slot survives the shrink.
                                    if (_worksheet.DataManager.UnBoundNewRowIndex != -1 && this.RowCount <= _worksheet.DataManager.UnBoundNewRowIndex)
                                    {
                                        this.AddUnboundRows(this.RowCount, 1);
                                        // RowCount is read after AddUnboundRows, so the stored
                                        // index names the last row of whatever count the model
                                        // reports at that point.
                                        _worksheet.DataManager.UnBoundNewRowIndex = this.RowCount - 1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Detached model: the count is only recorded locally; there are no
                            // worksheet-backed stores to keep in step.
                            rowCount = value;
                        }
                        // Runs on both paths; for a detached model this is the only place
                        // rowFormulas follows the new count.
                        if (this.rowFormulas.Length != this.RowCount)
                            this.rowFormulas.Length = this.RowCount;
                    }
                    finally
                    {
                        if (_worksheet != null)
                        {
                            _worksheet.actionShouldFireCellChange = actionShouldFireCellChange;
                        }
                        inClearModelData = oldClearRange;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the total number of columns in the model.
        /// </summary>
        public override int ColumnCount
        {
            get
            {
                // As with rows, the attached worksheet decides the column count and the local
                // field is used only when detached.
                return _worksheet != null ? _worksheet.ColumnCount : columnCount;
            }
            set
            {
                // Besides ignoring negative and unchanged values, the whole change is skipped
                // while ignoreAllModelChanges is set, a guard the row setter does not have.
                if (value >= 0 && value != this.ColumnCount && !ignoreAllModelChanges)
                {
                    bool oldClearRange = inClearModelData;
                    // Saved flags are restored in the finally block whether or not the resize
                    // throws.
                    bool actionShouldFireCellChange = _worksheet == null ? false : _worksheet.actionShouldFireCellChange;
                    try
                    {
                        inClearModelData = true;
                        if (_worksheet != null)
                        {
                            // Cell-change firing is suppressed while the worksheet changes its
                            // column count.
                            _worksheet.actionShouldFireCellChange = false;
                            _worksheet.ColumnCount = value;
                            // Notes, error texts, tags and column formulas follow the worksheet's
                            // real column count; there is no per-column error text store to
                            // resize, unlike rowErrorTexts for rows.
                            if (this.cellNotes.ColumnCount != _worksheet.ColumnCount)
                                this.cellNotes.ColumnCount = _worksheet.ColumnCount;
                            if (this.cellErrorTexts.ColumnCount != _worksheet.ColumnCount)
                                this.cellErrorTexts.ColumnCount = _worksheet.ColumnCount;
                            if (this.cellTags.ColumnCount != _worksheet.ColumnCount)
                                this.cellTags.ColumnCount = _worksheet.ColumnCount;
                            if (this.columnFormulas.Length != _worksheet.ColumnCount)
                                this.columnFormulas.Length = _worksheet.ColumnCount;
                            // A refused or adjusted column count throws with the worksheet's
                            // message and type, or ArgumentException by default, after the stores
                            // already match the actual count.
                            if (_worksheet.ColumnCount != value )
                            {
                                string exceptionMessage = _worksheet.exceptionString ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.ColumnCount");
                                Type exceptionType = _worksheet.exceptionType ?? typeof(System.ArgumentException);
                                ActionExceptions.ThrowException(exceptionMessage, exceptionType);
                            }
                        }
                        else
                        {
                            // Detached model: only the local field changes.
                            columnCount = value;
                        }
                        // Covers both paths, and is the only columnFormulas resize when detached.
                        if (columnFormulas.Length != ColumnCount)
                            columnFormulas.Length = ColumnCount;
                    }
                    finally
                    {
                        if( _worksheet != null )
                            _worksheet.actionShouldFireCellChange = actionShouldFireCellChange;
                        inClearModelData = oldClearRange;
                    }
                }
            }
        }

        internal int GetDataSourceColumnCount()
        {
            // 0 when no worksheet or DataHost is attached, so this counts only data-source
            // columns, never unbound ones.
            return (_worksheet == null || _worksheet.DataHost == null) ? 0 : _worksheet.DataManager.ColumnCount;
        }

        /// <summary>
        /// Gets the total number of non-empty columns in the data model.
        /// </summary>
        [Browsable(false)]
        public override int NonEmptyColumnCount
        {
            get
            {
                // The count comes from the worksheet extension helper, not from this model's side
                // stores.
                return GrapeCity.Spreadsheet.Win.WorksheetExtension.GetDataColumnCount(_worksheet);
            }
        }
        internal int GetDataSourceRowCount()
        {
            // 0 when unbound; otherwise the data manager's row count.
            return (_worksheet == null || _worksheet.DataHost == null) ? 0 : _worksheet.DataManager.RowCount;
        }

        /// <summary>
        /// Gets the total number of non-empty rows in data model.
        /// </summary>
        [Browsable(false)]
        public override int NonEmptyRowCount
        {
            get
            {
                // Computed by the worksheet extension helper from the worksheet's data.
                return GrapeCity.Spreadsheet.Win.WorksheetExtension.GetDataRowCount(_worksheet);
            }
        }

        /// <summary>
        /// Gets a value indicating whether there is any data in the <see cref="FarPoint.Win.Spread.Model.DefaultSheetDataModel"/> . 
        /// </summary>
        public override bool IsEmpty()
        {
            // The result starts true only when no DataSource is set, then each following line ANDs
            // in one more condition, so any single non-empty part makes the model non-empty.
            bool flag = DataSource == null;
            flag &= GrapeCity.Spreadsheet.Win.WorksheetExtension.IsDataEmpty(_worksheet);
            // A store that is null counts as empty, the same as one with zero data rows; the same
            // rule applies to tags and cell error texts below.
            flag &= this.cellNotes == null || this.cellNotes != null && this.cellNotes.DataRows == 0;
            flag &= this.cellTags == null || this.cellTags != null && this.cellTags.DataRows == 0;
            flag &= this.cellErrorTexts == null || this.cellErrorTexts != null && this.cellErrorTexts.DataRows == 0;
            // Row error texts are judged by Count rather than DataRows.
            flag &= this.rowErrorTexts == null || this.rowErrorTexts != null && this.rowErrorTexts.Count == 0;
            // Any workbook or sheet name whose reference contains a cell keeps the model from
            // being empty.
            var names = this.workbook.Names.GetNames(FilterOptions.ContainsCell, FilterScopes.WorkbookAndAllWorksheets, false);
            flag &= names == null || names.Length == 0;
            // Registered custom functions also count as content.
            flag &= this.functionResolver.Count == 0;
            // A model with AutoGenerateColumns turned off is never reported empty, even with no
            // data at all.
            flag &= this.AutoGenerateColumns;
            return flag;
        }
        #endregion

        public override bool IsEditable(int row, int column)
        {
            // Only the column is range-checked here; an out-of-range row goes on to the binding
            // checks.
            if (column < 0 || column >= ColumnCount)
                return false;

            // Only a cell that is bound in both its row and its column can be refused; every
            // unbound cell falls through to true.
            if( DataSource2 != null && IsRowBound(row) && IsColumnBound(column) )
            {
                DataTable dt = this.GetDataTable();
                if (dt != null)
                {
                    int dcol = GetDataColumnFromModelColumn(column);
                    if (dcol >= 0)
                    {
                        DataColumn dc = dt.Columns[dcol];
                        // A read-only DataColumn or one with a non-empty Expression (a computed
                        // column) cannot take edits.
                        if (dc.ReadOnly || (dc.Expression != null && dc.Expression.Length > 0))
                            return false;
                    }
                }
                else
                {
                    // With no DataTable, editability comes from the list item's property
                    // descriptors.
                    IList l = this.GetListSource();
                    if (l != null)
                    {
                        int dcol = GetDataColumnFromModelColumn(column);
                        if (dcol >= 0)
                        {
                            // When items expose no properties the item itself is the cell value,
                            // so the cell is treated as editable.
                            if (this.ItemPropertyCount == 0)
                                return true;

                            Type itemType = this.ItemType;
                            PropertyDescriptorCollection dpcc = GetProperties(itemType, false);
                            // A data column beyond the descriptor count is not refused and falls
                            // through to true.
                            if (dcol < dpcc.Count)
                                return !dpcc[dcol].IsReadOnly;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the value at the specified location in the data model when overridden in a derived class.
        /// </summary>
        public override object GetValue(int row, int column)
        {
            // Out-of-range coordinates return null; in-range reads need an attached _worksheet,
            // which is dereferenced without a check.
            if (0 <= row && row < this.RowCount && 0 <= column && column < ColumnCount)
            {
                var value = _worksheet.GetValue(row, column);

                // Error values are converted to the FarPoint error type only when there is no
                // RalraNo or the legacy calculation engine behavior is on; otherwise the
                // CalcEngine error is returned as is.
                if (value is GrapeCity.CalcEngine.CalcError)
                {
                    var ralraNo = _worksheet.SheetView?.RalraNo;
                    // The flag test is a mask check: the CalculationEngine bit must be set in
                    // LegacyBehaviors, other bits do not matter.
                    if (ralraNo == null || (ralraNo.LegacyBehaviors & LegacyBehaviors.CalculationEngine) == LegacyBehaviors.CalculationEngine)
                    {
                        value = ValueConverter.ToFarPointError((GrapeCity.CalcEngine.CalcError)value);
                    }
                }

                return value;
            }
            return null;
        }
        /// <summary>
        /// Reads the raw data-source value for a cell into externalData; true means the cell maps
        /// to a data-source position, even when the read itself failed.
        /// </summary>
        internal bool GetExternalData(int row, int column, ref object externalData, bool overwrite = false)
        {
            // Only upper bounds are checked here; negative indexes are left to the mapping calls,
            // which the checks below require to be non-negative.
            if (column >= this.ColumnCount || row >= this.RowCount)
                return false;
            DataView dv = this.GetDataView();
            if (dv != null)
            {
                int dataColumn = GetDataColumnFromModelColumn(column);
                int dataRow = GetDataRowFromModelRow(row);
                if (dataColumn >= 0 && dataRow >= 0 && dataRow < dv.Count)
                {
                    try
                    {
                        object dataValue = dv[dataRow][dataColumn];
                        // DBNull leaves the caller's externalData as it was unless overwrite is
                        // set, so a caller can keep a fallback value for null fields.
                        if (overwrite || dataValue != DBNull.Value)
                            externalData = dataValue;
                        return true;
                    }
                    catch
                    {
                        return true;
                    }
                }
            }
            else
            {
                // The list path is used only when the worksheet holds no expression for the cell;
                // a cell with an expression returns false here.
                if( _worksheet.GetExpression(row, column) == null)
                { 
                    IList list = this.GetListSource();
                    if (list != null)
                    {
                        int dataRow = GetDataRowFromModelRow(row);

                        if (dataRow >= 0 && dataRow < list.Count)
                        {
                            object item = list[dataRow];
                            // With no item properties the whole item is the value of column 0; any
                            // other column returns false.
                            if (this.ItemPropertyCount == 0)
                            {
                                if (column == 0)
                                {
                                    externalData = item;
                                    return true;
                                }
                            }
                            else
                            {
                                // Descriptors come from GetProperties, so the cached set is used
                                // and is indexed by the mapped data column.
                                PropertyDescriptorCollection dpcc = GetProperties(ItemType, false);
                                int dataColumn = GetDataColumnFromModelColumn(column);
                                if (dataColumn >= 0)
                                {
                                    PropertyDescriptor dpcc2 = dpcc[dataColumn];

                                    externalData = dpcc2.GetValue(item);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
        public override void SetValue(int row, int column, object value)
        {
            // The public overload never ignores the cell formula and always commits.
            this.SetValue(row, column, value, false);
        }

        internal void SetValue(int row, int column, object value, bool ignoreCellFormula, bool commitChanged = true)
        {
            // Editability is checked before the range check, so a read-only bound cell is rejected
            // without reaching the worksheet.
            if (!IsEditable(row, column))
                return;

            // A FarPoint error is converted through its text; if the text does not parse as a
            // GrapeCity error the original object is passed on unchanged.
            if (value is FarPoint.CalcEngine.CalcError)
                value = GrapeCity.CalcEngine.CalcErrors.TryParse(value.ToString(), out GrapeCity.CalcEngine.CalcError error) ? (object)error : value;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                // Bound cells are always written; unbound cells only when the worksheet agrees
                // through ShouldAssignCellValue, which also receives ignoreCellFormula.
                if ( (IsRowBound(row) && IsColumnBound(column)) ||
                    this._worksheet.ShouldAssignCellValue(row, column, value, ignoreCellFormula))
                    this._worksheet.SetValue(row, column, value, true, commitChanged);
            }
        }

        internal void SetValue(int row, int column, ref GrapeCity.CalcEngine.CellValue cellValue)
        {
            object oldvalue = null;
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                // Both counts start at -1, so when setToDataSource writes nothing they stay equal
                // and the cell-level step below still runs.
                int dvOldCount = -1, dvNewCount = -1;
                DataView dv = GetDataView();
                // Both sources are fetched; setToDataSource prefers the DataView and uses the list
                // only when there is no view.
                IList list = GetListSource();

                object value;
                if (dv != null || list != null)
                {
                    // value is passed by reference, so after the call it holds the converted form
                    // actually written, which the change test below compares.
                    value = cellValue.Box();
                    this.setToDataSource(row, column, ref value, dv, list, ref oldvalue, ref dvOldCount, ref dvNewCount);
                }
                else
                    value = null;

                // If the view's row count changed while the value was written, nothing more is
                // done for this cell.
                if (dvOldCount == dvNewCount)
                {
                    // Unbound cells get a fresh boxed copy of the cell value and are stored in the
                    // worksheet only if it accepts the assignment.
                    if (!IsRowBound(row) || !IsColumnBound(column))
                    {
                        object boxedValue = cellValue.Box();
                        if (this._worksheet.ShouldAssignCellValue(row, column, ref boxedValue))
                            this._worksheet.SetValue(row, column, ref boxedValue);
                    }
                    else if ((oldvalue != null && value == null) ||
                        (oldvalue == null && value != null) ||
                        (oldvalue != null && value != null) && !oldvalue.Equals(value))
                    {
                        this._worksheet.NotifyDataChanged(row, column, row, column, true);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one cell value into a DataView row or a list item, converting it to the target
        /// type, and hands back the previous value and the view's row count before and after the
        /// write.
        /// </summary>
        void setToDataSource(int row, int column, ref object value, DataView dv, IList list, ref object oldvalue, ref int dvOldCount, ref int dvNewCount)
        {
            if (dv != null)
            {
                int dataColumn = GetDataColumnFromModelColumn(column);
                int dataRow = GetDataRowFromModelRow(row);
                // A table outside any DataSet is treated as not enforcing constraints, so a null
                // written to a non-null column is not rejected here.
                bool enforceConstraints = dv.Table.DataSet != null ? dv.Table.DataSet.EnforceConstraints : false;
                if (dataColumn >= 0 && dataRow >= 0)
                {
                    DataColumn col = dv.Table.Columns[dataColumn];
                    // Read-only columns are skipped entirely: nothing is written and oldvalue
                    // keeps the caller's initial value.
                    if (!col.ReadOnly)
                    {
                        // The type is taken before null is replaced by DBNull, so a null input
                        // keeps vt null.
                        Type vt = value == null ? null : value.GetType();
                        Type dataColumnType = col.DataType;

                        if (value == null)
                            value = DBNull.Value;

                        if (value == DBNull.Value)
                        {
                            // DBNull is rejected only when the column disallows null and
                            // constraints are enforced, with NoNullAllowedException naming the
                            // column.
                            if (!col.AllowDBNull & enforceConstraints )
                                throw new System.Data.NoNullAllowedException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.DataModel.DoesNotAllowNULL"), col.ColumnName));
                        }
                        else if (vt != dataColumnType)
                        {
                            // A value of the column type or a subclass of it is written as is;
                            // anything else is converted, and a failed Convert.ChangeType throws
                            // out of this method.
                            if (vt == null || !vt.IsSubclassOf(dataColumnType))
                            {
                                if (IsNullable(dataColumnType))
                                {
                                    Type t2 = Nullable.GetUnderlyingType(dataColumnType);
                                    // For a nullable column a value already of the underlying type
                                    // is kept; other values are converted to the underlying type,
                                    // for example the string "12" into an int? column becomes 12.
                                    if (vt != null && vt != t2)
                                        value = Convert.ChangeType(value, t2);
                                }
                                else
                                {
                                    // Non-nullable target: for example the string "3.5" into a
                                    // Double column becomes 3.5.
                                    value = Convert.ChangeType(value, dataColumnType);
                                }
                            }
                        }

                        oldvalue = dv[dataRow][dataColumn];
                        // Equal values skip the write; DBNull equals DBNull, so writing null over
                        // a null field changes nothing and leaves the counts at -1.
                        if (!oldvalue.Equals(value))
                        {
                            // The view's count is taken before the edit so the caller can tell
                            // whether the edit moved the row in or out of the view's row set.
                            dvOldCount = dv.Count;
                            // ignoreItemChanged is raised only for the duration of the write and
                            // reset in finally, even if the assignment throws.
                            this.ignoreItemChanged = true;
                            try
                            {
                                DataRowView drv = dv[dataRow];
                                // BeginEdit is called only if the row is not already editing; the
                                // edit is not ended in this method.
                                if (!drv.IsEdit)
                                    drv.BeginEdit();
                                drv[dataColumn] = value;
                                dvNewCount = dv.Count;                            
                            }
                            finally
                            {
                                this.ignoreItemChanged = false;
                            }
                        }
                    }
                }
            }
            else if (list != null)
            {
                int dataColumn = GetDataColumnFromModelColumn(column);
                int dataRow = GetDataRowFromModelRow(row);
                if (dataColumn >= 0 && dataRow >= 0 && dataRow < list.Count)
                {
                    object item = list[dataRow];

                    // A null list slot is filled with a new instance of ItemType before a property
                    // is set, which needs a public parameterless constructor.
                    if (item == null && this.ItemPropertyCount > 0)
                    {
                        Type itemType = this.ItemType;
                        object o = Activator.CreateInstance(itemType);
                        item = list[dataRow] = o;
                    }

                    // With no item properties the item itself is the value: column 0 replaces the
                    // list entry, other columns change nothing but still report the old item.
                    if (this.ItemPropertyCount == 0)
                    {
                        oldvalue = list[dataRow];
                        if (column == 0)
                            list[dataRow] = value;
                    }
                    else
                    {
                        PropertyDescriptorCollection dpcc = GetProperties(ItemType, false);
                        PropertyDescriptor dp = dpcc[dataColumn];
                        Type itemType = dp.PropertyType;

                        Type valueType = value == null ? null : value.GetType();
                        oldvalue = dp.GetValue(item);

                        // A null value, or one of the property type or a subclass, is assigned
                        // without conversion.
                        bool acceptValue = valueType == null || (valueType == itemType || valueType.IsSubclassOf(itemType));

                        // For interface-typed properties a value that implements the interface is
                        // also accepted as is.
                        if (!acceptValue && value != null && itemType.IsInterface)
                        {
                            Type[] its = value.GetType().GetInterfaces();
                            foreach (var it in its)
                            {
                                if (it == itemType)
                                {
                                    acceptValue = true;
                                    break;
                                }
                            }
                        }

                        // Anything else is converted as in the DataView branch: to the underlying
                        // type of a nullable property, otherwise to the property type.
                        if (value != null && !acceptValue)
                        {
                            if (IsNullable(itemType))
                            {
                                Type t2 = Nullable.GetUnderlyingType(itemType);
                                if (valueType != t2)
                                    value = Convert.ChangeType(value, t2);
                            }
                            else
                            {
                                value = Convert.ChangeType(value, itemType);
                            }
                        }
                        // Editable items are put into edit mode before the property is set; the
                        // list branch never touches the view counts, so they stay -1 for the
                        // caller.
                        if (item is IEditableObject)
                            ((IEditableObject)item).BeginEdit();

                        dp.SetValue(item, value);
                    }
                }
            }
        }
        #region SetValue() Default
        /// <summary>
        /// Sets the specified value in the location specified by row index and column index.
        /// </summary>
        /// <param name="row">The index of the row for the location of the value.</param>
        /// <param name="column">The index of the column for the location of the value.</param>
        /// <param name="value">Data to be stored.</param>
        public void SetValue(int row, int column, bool value)
        {
            // Each typed overload below repeats the object overload's steps: editability, range
            // check, then write when bound or when the worksheet accepts with ignoreCellFormula
            // false, and no commit flag is passed.
            if (!IsEditable(row, column))
                return;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if( (IsRowBound(row) && IsColumnBound(column)) || 
                    this._worksheet.ShouldAssignCellValue(row, column, value, false))
                    this._worksheet.SetValue(row, column, value);
            }
        }

        /// <summary>
        /// Sets the specified value in the location specified by row index and column index.
        /// </summary>
        /// <param name="row">The index of the row for the location of the value.</param>
        /// <param name="column">The index of the column for the location of the value.</param>
        /// <param name="value">Data to be stored.</param>
        public void SetValue(int row, int column, GrapeCity.CalcEngine.CalcError value)
        {
            if (!IsEditable(row, column))
                return;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                // The GrapeCity error is handed to the worksheet as is; no FarPoint conversion
                // happens on this path.
                if ((IsRowBound(row) && IsColumnBound(column)) ||
                    this._worksheet.ShouldAssignCellValue(row, column, value, false))
                    this._worksheet.SetValue(row, column, value);
            }
        }

        /// <summary>
        /// Sets the specified value in the location specified by row index and column index.
        /// </summary>
        /// <param name="row">The index of the row for the location of the value.</param>
        /// <param name="column">The index of the column for the location of the value.</param>
        /// <param name="value">Data to be stored.</param>
        public void SetValue(int row, int column, System.DateTime value)
        {
            if (!IsEditable(row, column))
                return;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                // The DateTime goes to the worksheet's typed SetValue rather than being boxed
                // through the object overload.
                if( (IsRowBound(row) && IsColumnBound(column)) || 
                    this._worksheet.ShouldAssignCellValue(row, column, value, false ))
                    this._worksheet.SetValue(row, column, value);
            }
        }

        /// <summary>
        /// Sets the specified value in the location specified by row index and column index.
        /// </summary>
        /// <param name="row">The index of the row for the location of the value.</param>
        /// <param name="column">The index of the column for the location of the value.</param>
        /// <param name="value">Data to be stored.</param>
        public void SetValue(int row, int column, double value)
        {
            if (!IsEditable(row, column))
                return;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                // Same acceptance rule: bound cells always take the number, unbound ones only when
                // ShouldAssignCellValue agrees.
                if( (IsRowBound(row) && IsColumnBound(column)) || 
                    this._worksheet.ShouldAssignCellValue(row, column, value, false ))
                    this._worksheet.SetValue(row, column, value);
            }
        }

        /// <summary>
        /// Sets the specified value in the location specified by row index and column index.
        /// </summary>
        /// <param name="row">The index of the row for the location of the value.</param>
        /// <param name="column">The index of the column for the location of the value.</param>
        /// <param name="value">Data to be stored.</param>
        public void SetValue(int row, int column, long value)
        {
            if (!IsEditable(row, column))
                return;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if( (IsRowBound(row) && IsColumnBound(column)) || 
                    this._worksheet.ShouldAssignCellValue(row, column, value, false ))
                    this._worksheet.SetValue(row, column, value);
            }
        }

        /// <summary>
        /// Sets the specified value in the location specified by row index and column index.
        /// </summary>
        /// <param name="row">The index of the row for the location of the value.</param>
        /// <param name="column">The index of the column for the location of the value.</param>
        /// <param name="value">Data to be stored.</param>
        public void SetValue(int row, int column, decimal value)
        {
            if (!IsEditable(row, column))
                return;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if( (IsRowBound(row) && IsColumnBound(column)) || 
                    this._worksheet.ShouldAssignCellValue(row, column, value, false ))
                    this._worksheet.SetValue(row, column, value);
            }
        }

        /// <summary>
        /// Sets the specified value in the location specified by row index and column index.
        /// </summary>
        /// <param name="row">The index of the row for the location of the value.</param>
        /// <param name="column">The index of the column for the location of the value.</param>
        /// <param name="value">Data to be stored.</param>
        public void SetValue(int row, int column, short value)
        {
            if (!IsEditable(row, column))
                return;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if( (IsRowBound(row) && IsColumnBound(column)) || 
                    this._worksheet.ShouldAssignCellValue(row, column, value, false ))
                    this._worksheet.SetValue(row, column, value);
            }
        }

        /// <summary>
        /// Sets the specified value in the location specified by row index and column index.
        /// </summary>
        /// <param name="row">The index of the row for the location of the value.</param>
        /// <param name="column">The index of the column for the location of the value.</param>
        /// <param name="value">Data to be stored.</param>
        public void SetValue(int row, int column, byte value)
        {
            if (!IsEditable(row, column))
                return;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if( (IsRowBound(row) && IsColumnBound(column)) || 
                    this._worksheet.ShouldAssignCellValue(row, column, value, false ))
                    this._worksheet.SetValue(row, column, value);
            }
        }

        /// <summary>
        /// Sets the specified value in the location specified by row index and column index.
        /// </summary>
        /// <param name="row">The index of the row for the location of the value.</param>
        /// <param name="column">The index of the column for the location of the value.</param>
        /// <param name="value">Data to be stored.</param>
        public void SetValue(int row, int column, float value)
        {
            if (!IsEditable(row, column))
                return;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if( (IsRowBound(row) && IsColumnBound(column)) || 
                    this._worksheet.ShouldAssignCellValue(row, column, value, false ))
                    this._worksheet.SetValue(row, column, value);
            }
        }

        /// <summary>
        /// Sets the specified value in the location specified by row index and column index.
        /// </summary>
        /// <param name="row">The index of the row for the location of the value.</param>
        /// <param name="column">The index of the column for the location of the value.</param>
        /// <param name="value">Data to be stored.</param>
        public void SetValue(int row, int column, int value)
        {
            if (!IsEditable(row, column))
                return;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if( (IsRowBound(row) && IsColumnBound(column)) || 
                    this._worksheet.ShouldAssignCellValue(row, column, value, false ))
                    this._worksheet.SetValue(row, column, value);
            }
        }

        /// <summary>
        /// Sets the specified value in the location specified by row index and column index.
        /// </summary>
        /// <param name="row">The index of the row for the location of the value.</param>
        /// <param name="column">The index of the column for the location of the value.</param>
        /// <param name="value">Data to be stored.</param>
        public void SetValue(int row, int column, string value)
        {
            if (!IsEditable(row, column))
                return;

            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                // A null string still passes through ShouldAssignCellValue for unbound cells and
                // is not rejected here.
                if( (IsRowBound(row) && IsColumnBound(column)) || 
                    this._worksheet.ShouldAssignCellValue(row, column, value, false ))
                    this._worksheet.SetValue(row, column, value);
            }
        }
        #endregion

        internal override bool UpdateValueToDataView(DataView dv, int column, int r, object value)
        {
            // GrapeCity errors are turned into FarPoint errors before the base class writes them,
            // so the view stores the FarPoint form, the reverse of the conversion in the object
            // SetValue.
            if (value is GrapeCity.CalcEngine.CalcError)
            {
                value = ValueConverter.ToFarPointError((GrapeCity.CalcEngine.CalcError)value);
            }
            return base.UpdateValueToDataView(dv, column, r, value);
        }

        internal int ItemPropertyCount
        {
            get
            {
                // 0 when unbound; the list paths read 0 as "items have no properties, the item
                // itself is column 0".
                return (_worksheet == null || _worksheet.DataHost == null) ? 0 : _worksheet.DataManager.ItemPropertyCount;
            }
        }

        /// <summary>
        /// With collection false the result is cached and reused regardless of the type argument
        /// until the ItemType setter clears it; with collection true only list-valued properties
        /// are kept and nothing is cached.
        /// </summary>
        internal PropertyDescriptorCollection GetProperties( Type type, bool collection )
        {
            if (this.cachedPropertyDescriptors != null && !collection)
                return this.cachedPropertyDescriptors;
            ArrayList l = new ArrayList();
            PropertyDescriptorCollection c = null;
            IList list = this.GetListSource();
            if (list is ITypedList)
            {
                // An empty accessor array asks an ITypedList for the properties of its top-level
                // items.
                c = ((ITypedList)list).GetItemProperties(new PropertyDescriptor[0]);
            }
            else
            {
                object o = null;
                // Only the first item is inspected; an empty list or a null first item falls
                // through to the type-based lookup.
                if (list != null && list.Count > 0)
                    o = list[0];
                if (o != null && o is ICustomTypeDescriptor)
                {
                    PropertyDescriptorCollection pc = new PropertyDescriptorCollection(null);
                    pc = TypeDescriptor.GetProperties(o);
                    if (this.AutoGenerateColumns)
                    {
                        for (int i = 0; i < pc.Count; i++)
                        {
                            PropertyDescriptor p = pc[i];
                            // When columns are generated automatically, properties whose names
                            // begin with "#" are removed; the index steps back after each removal
                            // so the next property is not skipped.
                            if (p.Name != null && p.Name.StartsWith("#"))
                            {
                                pc.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                    c = pc;
                }
                else if( type != null )
                {
                    SpreadDataView sdv = list as SpreadDataView;
                    // A SpreadDataView supplies its own column descriptors; any other list, or no
                    // list, is described from the given type.
                    if (list != null && sdv != null)
                        c = sdv.Columns.DataColumnPropertyDescriptors;
                    else
                        c = TypeDescriptor.GetProperties(type);
                }
            }
            if (c != null)
            {
                foreach (PropertyDescriptor p in c)
                {
                    if (collection)
                    {
                        // Interfaces are matched by name. Example: List<int> is kept, string[] is
                        // kept because string is not primitive, but int[] is dropped as an array
                        // of a primitive type.
                        if (p.PropertyType.GetInterface("IList") != null || p.PropertyType.GetInterface("IListSource") != null)
                        {
                            if( !p.PropertyType.IsArray
                                || !p.PropertyType.HasElementType
                                || !p.PropertyType.GetElementType().IsPrimitive )
                                l.Add(p);
                        }
                    }
                    else
                    {
                        l.Add(p);
                    }
                }
            }

            // When no source was found c is null and the result is an empty collection, which is
            // cached like any other non-collection result.
            PropertyDescriptorCollection c2 = new PropertyDescriptorCollection((PropertyDescriptor[])l.ToArray(typeof(PropertyDescriptor)));
            if (!collection)
                this.cachedPropertyDescriptors = c2;
            return c2;
        }
        #region Tag
        /// <summary>
        /// Gets a user-defined value for the specified cell.
        /// </summary>
        /// <param name="row">The row index of the cell.</param>
        /// <param name="column">The column index of the cell.</param>
        /// <returns>The user-defined tag value for this cell.</returns>
        public override object GetTag(int row, int column)
        {
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                // Tags live in the model's own cellTags store, not in the worksheet, so they are
                // unaffected by data binding.
                return cellTags[row, column];
            }

            return null;
        }

        /// <summary>
        /// Sets a user-defined tag value for the specified cell.
        /// </summary>
        /// <param name="row">The index of row.</param>
        /// <param name="column">The index of column.</param>
        /// <param name="value">The user-defined tag value for this cell.</param>
        public override void SetTag(int row, int column, object value)
        {
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                // Out-of-range writes are ignored without an error.
                cellTags[row, column] = value;
            }
        }
        #endregion
        #region Notes
        /// <summary>
        /// Returns the number of non-empty notes rows in the model.
        /// </summary>
        /// <returns>The number of rows in the model that contain any value.</returns>
        public override int GetNonEmptyNotesRowCount()
        {
            // Counts rows holding notes in the cellNotes store, not all model rows.
            return cellNotes.DataRows;
        }
        /// <summary>
        /// Returns the number of non-empty notes columns in a model.
        /// </summary>
        /// <returns>The number of columns in the model that contain any value.</returns>
        public override int GetNonEmptyNotesColumnCount()
        {
            return cellNotes.DataColumns;
        }

        /// <summary>
        /// If there are any error texts, returns the total number of error text rows in the <see cref="FarPoint.Win.Spread.Model.DefaultSheetDataModel"/> .
        /// </summary>
        /// <returns>The total number of rows containing error texts.</returns>
        public override int GetNonEmptyErrorTextsRowCount()
        {
            // Counts rows of the per-cell error text store only; row-level error texts are not
            // included.
            return cellErrorTexts.DataRows;
        }

        /// <summary>
        /// Returns the number of columns containing error texts.
        /// </summary>
        /// <returns>The number of columns containing error texts.</returns>
        public override int GetNonEmptyErrorTextsColumnCount()
        {
            return cellErrorTexts.DataColumns;
        }

        internal override string GetCellErrorTextInternal( int row, int column )
        {
            string msg = System.String.Empty;
            // Out-of-range cells give String.Empty, while an in-range cell with no stored text can
            // give null through the cast.
            if (0 <= row && row < this.RowCount && 0 <= column && column < ColumnCount)
            {
                msg = (string)cellErrorTexts[row, column];
            }
            return msg;
        }

        internal override string GetRowErrorTextInternal( int row )
        {
            string msg = System.String.Empty;
            // Same rule for row error texts: String.Empty outside the row range, the stored entry,
            // possibly null, inside it.
            if (0 <= row && row < this.RowCount)
            {
                    msg = (string)rowErrorTexts[row];
            }
            return msg;
        }
        #endregion

        #endregion
    }
    #endregion
}
