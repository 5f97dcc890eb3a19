/*
 * Binds the sheet data model to an external data source, keeps its rows in step with that source,
 * and builds child models for master-detail relations. Setting DataSource or DataMember resolves a
 * DataView through GetDataViewInternal (from a DataSet, DataViewManager, BindingSource, DataTable
 * or DataView), or otherwise an IList through GetListSourceInternal. It then resizes the model and
 * subscribes OnBindingListChanged to the list's ListChanged event. OnBindingListChanged compares
 * the stored dataCount with the new count to add or remove rows, or to reset cells. A child model
 * holds a parent model, a parent row index and a relation name, and listens to the parent's
 * Changed event through OnChildModelChanged to keep that row index current. Column type, name and
 * caption lookups try the data table first, then the item properties, then ColumnBindings.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using FarPoint.CalcEngine;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;


namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// 提供表格默认数据模型类。
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IChangeRangeInfo
    {
        /// <summary>
        /// Builds a child model for one parent row. The three parent fields are set first because
        /// GetDataView and GetListSource both read them.
        /// </summary>
        private DefaultSheetDataModel(DefaultSheetDataModel childModelSupport, int parentRowIndex, string relation)
        {
            this.parentModel = childModelSupport;
            this.parentRowIndex = parentRowIndex;
            this.parentRelationName = relation;
            // With parentModel set, GetDataViewInternal takes the parent's view and narrows it to
            // the child rows of parentRowIndex through the relation, so a DataSet-backed child is
            // sized from that child view.
            DataView dataView = GetDataView();
            if (dataView != null)
            {
                ResetDimensions(dataView.Count, dataView.Table.Columns.Count);
                return;
            }
            // This is the list path, used when no DataView exists. Here the relation name is the
            // display name of a property on the parent list's item.
            IList listSource = childModelSupport.GetListSource();
            if (listSource != null)
            {
                // The parent's model row is mapped to its data-source row before indexing, because
                // model rows and list positions can differ.
                object list = listSource[childModelSupport.GetDataRowFromModelRow(parentRowIndex)];
                if (list != null)
                {
                    Type listType = list.GetType();
                    PropertyDescriptorCollection pdc = GetItemProperties2(listType, true);
                    foreach (PropertyDescriptor i in pdc)
                    {
                        // The match is on DisplayName, the same value GetChildRelationInternal
                        // returns for an object-list relation, so names it hands out can be passed
                        // back here.
                        if ((i.DisplayName == relation))
                        {
                            // The child's own DataSource2 is set directly. The DataSource setter
                            // returns early on a model that has a parent, so it cannot be used for
                            // this.
                            DataSource2 = i.GetValue(list);
                            if ((DataSource2 != null))
                            {
                                IList childListSource = GetListSource();
                                // The column count is never below 1. A list whose item type
                                // exposes no properties still gets one column, and an unreadable
                                // list gives zero rows.
                                ResetDimensions(((childListSource != null) ? childListSource.Count : 0), ((ItemPropertyCount > 1) ? ItemPropertyCount : 1));
                                // The handler is removed before it is added, so building a child
                                // over the same list twice does not subscribe it twice.
                                if (((DataSource2 is IBindingList)
                                            && (!(DataSource2 is DataViewManager))))
                                {
                                    ((IBindingList)(DataSource2)).ListChanged -= new ListChangedEventHandler(this.OnBindingListChanged);
                                    ((IBindingList)(DataSource2)).ListChanged += new ListChangedEventHandler(this.OnBindingListChanged);
                                    // dataCount is the baseline that OnBindingListChanged
                                    // subtracts from to find how many rows a change added or
                                    // removed.
                                    this.dataCount = ((IBindingList)(DataSource2)).Count;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shares its flag with IsLoadingFormulas, so setting either one sets both.
        /// </summary>
        internal virtual bool IsModelUpdating
        {
            get { return IsLoadingFormulas; }
            set { IsLoadingFormulas = value; }
        }

        /// <summary>
        /// Reacts to ListChanged from the bound list or view. It recomputes dataCount, takes delta
        /// = new count − old count, and turns the change type into row inserts, row removals, cell
        /// resets or a full resize. For example, old 5 rows and new 7 after ItemAdded gives delta
        /// 2, so two rows are inserted at e.NewIndex.
        /// </summary>
        private void OnBindingListChanged(object sender, ListChangedEventArgs e)
        {
            // Changes raised while the model itself is adding a row are ignored, so that row is
            // not inserted a second time.
            if (addingRow)
            {
                return;
            }
            // The count is captured before the view is refreshed, because the refresh below
            // overwrites dataCount.
            int oldRowCount = this.dataCount;
            DataView dataView = sender as DataView;
            if (dataView != null)
            {
                try
                {
                    // A view whose first row has no DataRow is rebuilt, and the event is dropped.
                    // An ArgumentNullException from that probe also drops the event.
                    if ((dataView.Count > 0) && (dataView[0].Row == null))
                    {
                        this.GetDataView(true);
                        return;
                    }
                }
                catch (ArgumentNullException)
                {
                    return;
                }
            }

            // On ItemDeleted the view is re-created, so the count reflects the removal. Other
            // change types reuse the cached view.
            var newView = GetDataView(e.ListChangedType == ListChangedType.ItemDeleted);
            if (newView != null)
                dataCount = newView.Count;
            else
                dataCount = ((IBindingList)sender).Count;

            // A positive delta means rows were added and a negative delta means rows were removed.
            // Zero means only contents or positions changed.
            int delta = dataCount - oldRowCount;

            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                if (delta > 0)
                {
                    AddRowsCore(e.NewIndex, delta, false);
                    // When the model had no rows before, bound columns are matched to data columns
                    // again by name once the first rows arrive.
                    if (oldRowCount == 0 && ColumnBindings != null)
                    {
                        RebindColumnIndexes();
                    }
                }
            }
            else if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                if (delta < 0)
                {
                    // NewIndex is a data-row index, so it is mapped to a model row first. Example:
                    // old 5 and new 4 gives delta −1, so one row is removed there.
                    RemoveRowRange(GetModelRowFromDataRow(e.NewIndex), -delta, false);
                }
            }
            else if (e.ListChangedType == ListChangedType.ItemMoved)
            {
                // A move that also changes the count is handled like an add or a delete.
                if (delta > 0)
                {
                    AddRowsCore(e.NewIndex, delta, false);
                    if (oldRowCount == 0 && ColumnBindings != null)
                    {
                        RebindColumnIndexes();
                    }
                }
                else if (delta < 0)
                {
                    RemoveRowRange(GetModelRowFromDataRow(e.NewIndex), -delta, false);
                }
                else if (e.NewIndex != e.OldIndex)
                {
                    // A pure move (same count, different index) changes no row count, so the whole
                    // sheet is reported as updated with −1 for row, column and counts.
                    OnChanged(new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.CellsUpdated));
                }
            }
            else if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                // Rows gained during an item change are appended after the old last row
                // (oldRowCount), not at NewIndex.
                if (delta > 0)
                {
                    AddRowsCore(oldRowCount, delta, false);
                    if (oldRowCount == 0 && ColumnBindings != null)
                    {
                        RebindColumnIndexes();
                    }
                }
                else if (delta < 0)
                {
                    RemoveRowRange(GetModelRowFromDataRow(e.NewIndex), -delta, false);
                }

                // b becomes true when any bound column is a DataColumn with an Expression, since
                // computed columns can change when another column in the row changes.
                bool b = false;
                DataTable dt = GetDataTable();
                if (dt != null)
                {
                    for (int i = 0; i < columnCount2; i++)
                    {
                        int dcno = GetDataColumnFromModelColumn(i);
                        if (dcno >= 0)
                        {
                            string exp = dt.Columns[dcno].Expression;
                            if (exp != null && exp != string.Empty)
                            {
                                b = true;
                                break;
                            }
                        }
                    }
                }

                // Cells are refreshed when an expression column exists or when alwaysRefresh is
                // off. With alwaysRefresh on and no expression column, nothing below runs.
                if (b || !alwaysRefresh)
                {
                    // GetModelRowFromDataRowInternal returns its input unchanged when no mapping
                    // exists, so mrow can still be ≥ 0 for an unmapped row.
                    int mrow = GetModelRowFromDataRow(e.NewIndex);
                    if (mrow >= 0 && dt != null)
                    {
                        for (int i = 0; i < columnCount2; i++)
                        {
                            int dcno = GetDataColumnFromModelColumn(i);
                            if (dcno >= 0)
                            {
                                // Only the bound cells of the changed row are collected and reset.
                                // Unbound columns keep their values.
                                CollectRangeCells(mrow, i, 1, 1);
                                ResetRange(mrow, i, 1, 1);
                            }
                        }
                    }
                    else
                    {
                        // Without a data table or a valid row, every cell in the sheet is
                        // collected and reset.
                        CollectRangeCells(0, 0, RowCount, ColumnCount);
                        ResetRange(0, 0, RowCount, ColumnCount);
                    }

                    if (CalcSettingsStore.AutoCalculate)
                    {
                        this.Recalculate();
                    }
                    // The event carries mrow with a row count of 1 and −1 for the column, marking
                    // one whole row as updated.
                    OnChanged(new SheetDataModelEventArgs(mrow, -1, 1, -1, SheetDataModelEventType.CellsUpdated));
                }
            }
            else if (e.ListChangedType == ListChangedType.Reset || e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorChanged || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
            {
                this.PropertyDescriptors = null;
                itemType = null;
                if (autoGenerateColumns)
                {
                    ColumnBindings.Clear();
                }
                // Auto-calculation is off while the model is resized and restored afterwards, so
                // the resize does not trigger recalculation.
                bool oldAutoCalcEnabled = autoCalcEnabled;
                autoCalcEnabled = false;
                // For a BindingSource the cached view is dropped and rebuilt, since the underlying
                // list may now be a different view.
                if (sender is BindingSource)
                {
                    DataView = null;
                    var view = GetDataView(true);
                    if (view != null)
                        ResizeModel(view.Count, view.Table.Columns.Count);
                    else if (sender is IBindingList)
                        ResizeModel(((IBindingList)sender).Count, ColumnCount);
                }
                else if (sender is DataView)
                {
                    var view = (DataView)sender;
                    ResizeModel(view.Count, view.Table.Columns.Count);
                }
                else
                {
                    // A plain binding list keeps the current column count and only follows the
                    // item count.
                    ResizeModel(((IBindingList)sender).Count, ColumnCount);
                }

                autoCalcEnabled = oldAutoCalcEnabled;

                OnChanged(new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));
                // After a reset, an unbound new-row placeholder that is not bound to data is
                // removed and added again at the end. This keeps it after all the data rows.
                if (this.unboundNewRowIndex != -1 && this.rowCount2 > 1 && !IsRowBound(unboundNewRowIndex) && e.ListChangedType == ListChangedType.Reset)
                {
                    RemoveRow(unboundNewRowIndex);
                    AddUnboundRows(rowCount2, 1);
                    unboundNewRowIndex = rowCount2 - 1;
                }
            }

        }
        /// <summary>
        /// Walks every non-null entry of ColumnBindings. NextNonNullIndex advances index and leaves
        /// it negative when no entry remains. Each ColumnInfo gets its Index looked up again by its
        /// Name.
        /// </summary>
        private void RebindColumnIndexes()
        {
            int index = -1;
            ColumnBindings.NextNonNullIndex(ref index);
            while (index >= 0)
            {
                ColumnInfo count = (ColumnInfo)ColumnBindings[index];
                count.Index = GetColumnIndex(count.Name);
                // The updated entry is stored back into ColumnBindings after its Index is changed.
                ColumnBindings[index] = count;
                ColumnBindings.NextNonNullIndex(ref index);
            }
        }
        /// <summary>
        /// 根据行和关系返回子数据模型
        /// </summary>
        public ISheetDataModel GetChildDataModel(int row, string relation)
        {
            return GetChildDataModelInternal(row, relation);
        }
        /// <seealso cref="ISheetDataModel.GetChildDataModel"/>	
        internal virtual ISheetDataModel GetChildDataModelInternal(int row, string relation)
        {
            // A model row that is not bound to a data row (mapped to −1) has no child data, so
            // null is returned.
            if (GetDataRowFromModelRow(row) < 0)
            {
                return null;
            }
            // Each call builds a new child model. The child subscribes to this model's Changed
            // event so it can follow inserts and removals of its parent row.
            DefaultSheetDataModel newDataModel = new DefaultSheetDataModel(this, row, relation);
            Changed -= newDataModel.OnChildModelChanged;
            Changed += newDataModel.OnChildModelChanged;
            return newDataModel;
        }

        /// <summary>
        /// Keeps parentRowIndex pointing at the same parent row. Example: index 5 and 2 rows added
        /// at 3 gives 7. Rows 3–4 removed gives 3. If row 5 itself is removed, the index becomes
        /// −1, the child unsubscribes and it raises ModelUpdated.
        /// </summary>
        private void OnChildModelChanged(object sender, SheetDataModelEventArgs e)
        {
            switch (e.Type)
            {
                case SheetDataModelEventType.RowsAdded:
                    if (this.parentRowIndex >= e.Row)
                    {
                        this.parentRowIndex += e.RowCount;
                    }
                    break;
                case SheetDataModelEventType.RowsRemoved:
                    if (this.parentRowIndex >= e.Row)
                    {
                        // The parent row is inside the removed range [e.Row, e.Row + e.RowCount).
                        // The child is then orphaned and stops listening.
                        if (this.parentRowIndex < e.Row + e.RowCount)
                        {
                            this.parentRowIndex = -1;
                            ((ISheetDataModel)sender).Changed -= this.OnChildModelChanged;
                            OnChanged(new SheetDataModelEventArgs(-1, -1, 1, -1, SheetDataModelEventType.ModelUpdated));
                        }
                        else
                        {
                            this.parentRowIndex -= e.RowCount;
                        }
                    }
                    break;
                case SheetDataModelEventType.ModelUpdated:
                    // A parent model update clears the cached schema. If the parent now has fewer
                    // rows than the stored index, the child detaches the same way as when its row
                    // is removed.
                    this.PropertyDescriptors = null;
                    this.itemType = null;
                    ISheetDataModel m = (ISheetDataModel)sender;
                    int parentRowCount = m.RowCount;
                    if (this.parentRowIndex >= parentRowCount)
                    {
                        this.parentRowIndex = -1;
                        ((ISheetDataModel)sender).Changed -= this.OnChildModelChanged;
                        OnChanged(new SheetDataModelEventArgs(-1, -1, 1, -1, SheetDataModelEventType.ModelUpdated));
                    }

                    break;
            }
        }
        /// <summary>
        /// 获取或设置此数据模型的父数据模型。   
        /// </summary>
        /// <seealso cref="ISheetDataModel.Parent"/>	
        public IChildModelSupport Parent
        {
            get { return ParentInternal; }
            set { ParentInternal = value; }
        }
        /// <summary>
        /// Assigning a different value always unsubscribes from the old parent. Null or the same
        /// parent then returns at once, so null detaches from events but leaves parentModel
        /// unchanged.
        /// </summary>
        internal virtual IChildModelSupport ParentInternal
        {
            get { return this.parentModel; }
            set
            {
                if (value != this.parentModel && this.parentModel is ISheetDataModel)
                {
                    ((ISheetDataModel)this.parentModel).Changed -= OnChildModelChanged;
                }
                if ((value == null) || (value == this.parentModel))
                {
                    return;
                }
                this.parentModel = value;
                // The view is rebuilt so it derives from the new parent before the new
                // subscription is made.
                GetDataView(true);
                if (value is ISheetDataModel)
                {
                    ((ISheetDataModel)value).Changed -= OnChildModelChanged;
                    ((ISheetDataModel)value).Changed += OnChildModelChanged;
                }
            }
        }
        /// <summary>
        /// 如果父数据模型正在使用此数据模型，则获取父数据模型行的索引。  
        /// </summary>
        /// <seealso cref="ISheetDataModel.ParentRowIndex"/>	
        public int ParentRowIndex
        {
            get { return ParentRowIndexInternal; }
        }
        internal virtual int ParentRowIndexInternal
        {
            get { return this.parentRowIndex; }
        }
        /// <summary>
        /// 获取与父数据模型关联的关系名称。  
        /// </summary>
        /// <seealso cref="ISheetDataModel.ParentRelationName"/>	
        public string ParentRelationName
        {
            get { return ParentRelationNameInternal; }
        }
        internal virtual string ParentRelationNameInternal
        {
            get { return this.parentRelationName; }
        }
        /// <summary>
        /// 获取此数据模型的子关系数。   
        /// </summary>
        /// <seealso cref="ISheetDataModel.ChildRelationCount"/>	
        public int ChildRelationCount
        {
            get { return ChildRelationCountInternal; }
        }
        /// <summary>
        /// A DataTable reports its DataRelation count. An object list counts the item type's
        /// properties: all of them when AutoGenerateColumns is on, otherwise only those whose Name
        /// matches a ColumnInfo in ColumnBindings. With no table and no item type the result is 0.
        /// </summary>
        internal virtual int ChildRelationCountInternal
        {
            get
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    return dataTable.ChildRelations.Count;
                }
                Type type = ItemType;
                if (type != null)
                {
                    PropertyDescriptorCollection propertyDescriptors = GetItemProperties2(type, true);
                    if (AutoGenerateColumns)
                    {
                        return propertyDescriptors.Count;
                    }
                    else
                    {
                        int count = 0;
                        foreach (PropertyDescriptor pd in propertyDescriptors)
                        {
                            bool found = false;
                            // Only entries below PopulatedEnd are scanned. Entries that are not
                            // ColumnInfo are skipped.
                            for (int i = 0; i < ColumnBindings.PopulatedEnd; i++)
                            {
                                if (ColumnBindings[i] is ColumnInfo)
                                {
                                    ColumnInfo col = (ColumnInfo)ColumnBindings[i];
                                    if ((pd.Name != null) && (col.Name != null) && (pd.Name.Equals(col.Name)))
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            if (found)
                            {
                                count++;
                            }
                        }
                        return count;
                    }
                }
                return 0;
            }
        }
        /// <summary>
        /// 返回此数据模型的关系名称。 
        /// </summary>
        /// <seealso cref="ISheetDataModel.GetChildRelation"/>	
        public string GetChildRelation(int index)
        {
            return GetChildRelationInternal(index);
        }
        /// <summary>
        /// Returns the name at position index, using the same filtering as
        /// ChildRelationCountInternal. For a table that is the DataRelation name. For a list it is
        /// the DisplayName of the index-th property that survives the filter.
        /// </summary>
        internal virtual string GetChildRelationInternal(int index)
        {
            DataTable dataTable = GetDataTable();
            // An index outside the table's relations does not return here. It falls through to the
            // item-type path, which yields null when no item type exists.
            if (((dataTable != null) && (index >= 0)) && (index < dataTable.ChildRelations.Count))
            {
                return dataTable.ChildRelations[index].RelationName;
            }
            int i = 0;
            Type type = ItemType;
            if (type != null)
            {
                PropertyDescriptorCollection pdc = GetItemProperties2(type, true);
                foreach (PropertyDescriptor pd in pdc)
                {
                    if (!AutoGenerateColumns)
                    {
                        bool found = false;
                        for (int j = 0; j < ColumnBindings.PopulatedEnd; j++)
                        {
                            if (ColumnBindings[j] is ColumnInfo)
                            {
                                ColumnInfo col = (ColumnInfo)ColumnBindings[j];
                                if ((pd.Name != null) && (col.Name != null) && (pd.Name.Equals(col.Name)))
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (!found)
                            continue;
                    }
                    // i counts only properties that pass the ColumnBindings filter, so index is a
                    // position within the filtered list.
                    if (index == i)
                    {
                        return pd.DisplayName;
                    }
                    i++;
                }
            }
            return null;
        }
        /// <summary>
        /// 返回数据源行的索引。 
        /// </summary>
        /// <seealso cref="ISheetDataModel.GetDataRowFromModelRow"/>	
        public int GetDataRowFromModelRow(int row)
        {
            return GetDataRowFromModelRowInternal(row);
        }
        /// <summary>
        /// Looks the row up in RowIndexes. The result is −1 for a negative row, a row past
        /// RowIndexes, or a model with no data source.
        /// </summary>
        internal virtual int GetDataRowFromModelRowInternal(int row)
        {
            if ((row >= 0) && (row < this.RowIndexes.Count) && (this.DataSource != null))
            {
                return (int)this.RowIndexes[row];
            }
            return -1;
        }
        /// <summary>
        /// 返回此数据模型中行的索引。 
        /// </summary>
        /// <seealso cref="ISheetDataModel.GetModelRowFromDataRow"/>	
        public int GetModelRowFromDataRow(int row)
        {
            return GetModelRowFromDataRowInternal(row);
        }
        /// <summary>
        /// Linear search over RowIndexes for the model row holding that data row. When none
        /// matches, the data row is returned as is; for example, data row 9 with no entry gives 9.
        /// </summary>
        internal virtual int GetModelRowFromDataRowInternal(int row)
        {
            for (int i = 0; i < RowIndexes.Count; i++)
            {
                if (row == (int)RowIndexes[i])
                {
                    return i;
                }
            }
            return row;
        }
        /// <summary>
        /// 将数据源分配到数据模型。
        /// </summary>
        /// <seealso cref="ISheetDataModel.DataSource"/>	
        public object DataSource
        {
            get { return DataSourceIntenral; }
            set { DataSourceIntenral = value; }
        }
        /// <summary>
        /// A model without its own source reports its parent's DataSource, so a child answers with
        /// the root source.
        /// </summary>
        internal virtual object DataSourceIntenral
        {
            get
            {
                if (DataSource2 != null)
                {
                    return DataSource2;
                }
                if ((this.parentModel != null) && (this.parentModel is IDataSourceSupport))
                {
                    return ((IDataSourceSupport)(this.parentModel)).DataSource;
                }
                return DataSource2;
            }
            set
            {
                if (value != null)
                {
                    if (value is DataSet)
                    {
                        DataSet ds = (DataSet)value;
                        // A DataSet with no tables is rejected before any state changes.
                        if (ds.Tables.Count <= 0) throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.EmptyDataSource"));
                    }
                }
                // Listeners hear of the change before the early return below, so they are told
                // even when the same source is set again.
                RaisePropertyChanging(new PropertyChangingEventArgs("DataSource", value));

                // Setting the current source again stops here, before any formulas are unbound.
                if (this.parentModel == null && this.DataSource2 == value)
                {
                    return;
                }
                // Formulas that depend on this model are unbound before the source changes and
                // rebound after the resize.
                if (expressionConsumers != null)
                {
                    foreach (DependentFormulaSet bi in expressionConsumers.Values)
                    {
                        if (bi != null) bi.Unbind(true);
                    }
                }
                // The old list and the cached view stop sending ListChanged to this model, so a
                // replaced source cannot change the rows any more.
                if ((this.DataSource2 != value) && (this.DataSource2 is IBindingList))
                {
                    ((IBindingList)(this.DataSource2)).ListChanged -= new ListChangedEventHandler(this.OnBindingListChanged);
                    if (DataView != null)
                    {
                        DataView.ListChanged -= new ListChangedEventHandler(this.OnBindingListChanged);
                        DataView = null;
                    }
                }
                // A BindingSource also had its DataSourceChanged hooked and its inner binding list
                // subscribed, so both are detached.
                if ((this.DataSource2 != value) && this.DataSource2 is BindingSource)
                {
                    ((BindingSource)this.DataSource2).DataSourceChanged -= HandleDataChanged;
                    BindingSource bs = (BindingSource)this.DataSource2;
                    if (bs.DataSource is IBindingList && !(this.DataSource2 is DataViewManager))
                    {
                        ((IBindingList)bs.DataSource).ListChanged -= new ListChangedEventHandler(OnBindingListChanged);
                    }
                }
                // A child model never takes a source of its own: a set on it (a disposed child sheet
                // sets null) only unhooks its lists above.
                if (this.parentModel != null)
                {
                    return;
                }
                // Unhooks the cached view when the source changes. This also covers a view that
                // came from a DataTable or a DataSet.
                if ((this.DataSource2 != value) && DataView != null)
                {
                    DataView.ListChanged -= new ListChangedEventHandler(this.OnBindingListChanged);
                }

                this.DataSource2 = value;
                this.PropertyDescriptors = null;
                // Any unbound new-row placeholder index is forgotten, since it belonged to the old
                // rows.
                unboundNewRowIndex = -1;
                // DataViewManager is excluded, so DataSet-based sources are watched through the
                // DataView built below instead.
                if (DataSource2 is IBindingList && !(DataSource2 is DataViewManager))
                {
                    dataCount = ((IBindingList)DataSource2).Count;
                    ((IBindingList)DataSource2).ListChanged += new ListChangedEventHandler(this.OnBindingListChanged);
                }
                if (this.DataSource2 is BindingSource)
                {
                    ((BindingSource)this.DataSource2).DataSourceChanged += HandleDataChanged;
                }
                // The cached view is cleared so GetDataView builds it again from the new source.
                this.DataView = null;
                if (autoGenerateColumns && ColumnBindings != null)
                {
                    ColumnBindings.Clear();
                }
                DataView dv = GetDataView();
                if (dv != null)
                {
                    // The model takes the view's row count and the table's full column count.
                    ResizeModel(dv.Count, dv.Table.Columns.Count);
                }
                else
                {
                    IList lv = GetListSource();
                    if (lv != null)
                    {
                        // A list source gets one column per item property, and at least one.
                        ResizeModel(lv.Count, Math.Max(ItemPropertyCount, 1));
                    }
                }

                if (expressionConsumers != null)
                {
                    foreach (DependentFormulaSet bi in expressionConsumers.Values)
                    {
                        if (bi != null) bi.Rebind(true);
                    }
                }
                // Reports a change to the whole range, with −1 for every bound.
                ApplyRangeChange(-1, -1, -1, -1, false, true);

                // A recalculation runs only when a calculation settings store exists and
                // auto-calculate is on.
                if (CalcSettingsStore != null && CalcSettingsStore.AutoCalculate)
                {
                    CalcSettingsStore.Recalculate2();
                }
                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }
        /// <summary>
        /// 如果正在使用 <see cref="DataSource"/> 中的数据集，则获取或设置数据源中列表的名称。    
        /// </summary>
        /// <seealso cref="ISheetDataModel.DataMember"/>	
        public string DataMember
        {
            get { return DataMemberIntenal; }
            set { DataMemberIntenal = value; }
        }
        internal virtual string DataMemberIntenal
        {
            get { return this.DataMember2; }
            set
            {
                // The listener notification comes first. Setting DataMember with no source only
                // stores the name, clears the schema cache and returns.
                RaisePropertyChanging(new PropertyChangingEventArgs("DataMember", value));

                this.DataMember2 = value;
                this.PropertyDescriptors = null;
                this.itemType = null;
                if (DataSource2 == null)
                {
                    return;
                }

                // The current view is unhooked and discarded, because the member picks which table
                // the view is built on.
                if (DataView != null)
                {
                    DataView.ListChanged -= new ListChangedEventHandler(this.OnBindingListChanged);
                }
                this.DataView = null;
                if (autoGenerateColumns && ColumnBindings != null)
                {
                    ColumnBindings.Clear();
                }
                DataView dv = GetDataView();
                if (dv != null)
                {
                    ResizeModel(dv.Count, dv.Table.Columns.Count);
                }
                else
                {
                    IList lv = GetListSource();
                    if (lv != null)
                    {
                        ResizeModel(lv.Count, Math.Max(ItemPropertyCount, 1));
                    }
                }
                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }
        /// <summary>
        /// 获取或设置数据源中对象的类型 (<see cref="DataSource"/>)。    
        /// </summary>
        /// <seealso cref="ISheetDataModel.ItemType"/>	
        public Type ItemType
        {
            get { return ItemTypeInternal; }
            set { ItemTypeInternal = value; }
        }
        /// <summary>
        /// The result comes from the cache, or from the list's array element type, or from a typed
        /// int indexer named Item, or from the first non-null element. The result is null when no
        /// list exists, when the list is empty and untyped, or when reflection throws.
        /// </summary>
        internal virtual Type ItemTypeInternal
        {
            get
            {
                if (itemType != null)
                {
                    return this.itemType;
                }
                IList source = GetListSource();
                if (source != null)
                {
                    Type type = null;
                    // GetElementType returns a type only for arrays. That result is cached, and
                    // itemTypeIsSimple is recorded with it.
                    type = source.GetType().GetElementType();
                    if (type != null)
                    {
                        itemTypeIsSimple = IsNullableType(type);
                        itemType = type;
                        return type;
                    }
                    try
                    {
                        PropertyInfo p = source.GetType().GetProperty("Item", new Type[] { typeof(int) });
                        if (p != null)
                        {
                            // An indexer typed as object gives no information, so the element scan
                            // follows. A typed indexer's type is returned without being cached.
                            if (!p.PropertyType.Equals(typeof(Object)))
                            {
                                return p.PropertyType;
                            }
                        }
                        foreach (object o in source)
                        {
                            if (o != null)
                            {
                                type = o.GetType();
                                itemTypeIsSimple = IsNullableType(type);
                                itemType = type;
                                return type;
                            }
                        }
                    }
                    catch { }
                }
                return null;
            }
            set
            {
                // Setting the type clears the property cache and resizes the model to one column
                // per property, with a minimum of one.
                PropertyDescriptors = null;
                this.itemType = value;
                itemTypeIsSimple = IsNullableType(itemType);
                IList v = GetListSource();
                if (v != null)
                {
                    ResizeModel(v.Count, Math.Max(ItemPropertyCount, 1));
                }
                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }
        /// <summary>
        /// Finds the DataSet behind the source, whether it is given directly, through a
        /// DataViewManager or through a BindingSource over a DataSet. Any other source gives null.
        /// </summary>
        private DataSet GetDataSet()
        {
            if (DataSource2 is DataSet)
            {
                return (DataSet)DataSource2;
            }
            if (DataSource2 is DataViewManager)
            {
                return ((DataViewManager)DataSource2).DataSet;
            }
            else if (DataSource2 is BindingSource)
            {
                BindingSource bs = (BindingSource)DataSource2;
                if (bs.DataSource is DataSet)
                {
                    return (DataSet)bs.DataSource;
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// 返回用于从数据源构成数据模型的数据视图。
        /// </summary>
        /// <seealso cref="ISheetDataModel.GetDataView"/>	
        public DataView GetDataView()
        {
            return GetDataView(false);
        }

        /// <summary>
        /// The add and remove accessors are synchronized, so concurrent subscriptions do not lose
        /// handlers.
        /// </summary>
        internal event PropertyChangingEventHandler ModelPropertyChanging
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.propertyChangingHandlers += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.propertyChangingHandlers -= value;
            }
        }

        internal void RaisePropertyChanging(PropertyChangingEventArgs args)
        {
            if (propertyChangingHandlers != null)
            {
                propertyChangingHandlers(this, args);
            }
        }

        /// <summary>
        /// 返回指定的数据视图。此视图用于从数据源构成数据模型。
        /// </summary>
        /// <seealso cref="ISheetDataModel.GetDataView"/>	
        public DataView GetDataView(bool create)
        {
            return GetDataViewInternal(create);
        }
        /// <summary>
        /// Returns the cached view unless create is true. With create true, the old view is
        /// unhooked and its RowFilter, Sort and RowStateFilter are kept so they can be applied to
        /// the new view. The new view comes from the parent for a child model, or from the source
        /// otherwise.
        /// </summary>
        internal virtual DataView GetDataViewInternal(bool create)
        {
            string filter = null;
            string sorting = null;
            DataViewRowState rowfilter = (DataViewRowState)0;
            bool dontCreateView = false;
            if ((this.DataView != null) && !create)
            {
                return this.DataView;
            }
            if ((this.DataView != null) && create)
            {
                this.DataView.ListChanged -= new ListChangedEventHandler(this.OnBindingListChanged);
                filter = this.DataView.RowFilter;
                sorting = this.DataView.Sort;
                rowfilter = this.DataView.RowStateFilter;
                // dontCreateView marks that a view was replaced. Only then is the saved
                // RowStateFilter reapplied.
                dontCreateView = true;
                this.DataView = null;
            }
            if (this.parentModel != null)
            {
                if (this.parentModel is IDataSourceSupport)
                {
                    // A child asks its parent to rebuild the parent view (create true). The child
                    // rows are cut from that view further down.
                    this.DataView = ((IDataSourceSupport)(this.parentModel)).GetDataView(true);
                }
            }
            else
            {
                if (this.DataSource2 is BindingSource)
                {
                    BindingSource bs = (BindingSource)this.DataSource2;
                    // A BindingSource whose List is already a DataView is used directly, keeping
                    // the binding source's own sort and filter.
                    if (bs.List is DataView)
                    {
                        this.DataView = (DataView)bs.List;
                    }
                }
                if (this.DataView == null)
                {
                    DataSet ds = GetDataSet();
                    if (ds != null)
                    {
                        if (ds.Tables.Count == 0)
                        {
                            return null;
                        }
                        var dvm = ds.DefaultViewManager;
                        if (DataSource2 is DataViewManager)
                        {
                            dvm = (DataViewManager)DataSource2;
                        }

                        bool dataMemberJustSetForward = false;
                        // A DataMember set on the BindingSource is borrowed for this lookup only
                        // and cleared again afterwards, so the model's own DataMember stays null.
                        if (DataMember2 == null && DataSource2 is BindingSource)
                        {
                            BindingSource bs = (BindingSource)DataSource2;
                            dataMemberJustSetForward = !string.IsNullOrEmpty(bs.DataMember);
                            if (dataMemberJustSetForward)
                                DataMember2 = bs.DataMember;
                        }
                        if (DataMember2 != null)
                        {
                            if (ds.Tables.Contains(DataMember2))
                            {
                                this.DataView = dvm.CreateDataView(ds.Tables[DataMember2]);
                            }
                            else
                            {
                                // A dotted member such as "Orders.Details" falls back to the table
                                // named before the first dot, "Orders". An unknown name with no
                                // such table uses the first table.
                                int pos = DataMember2.IndexOf(".");
                                string tableName = pos > -1 ? DataMember2.Substring(0, pos) : null;
                                if (tableName != null && ds.Tables.Contains(tableName))
                                {
                                    this.DataView = dvm.CreateDataView(ds.Tables[tableName]);
                                }
                                else
                                {
                                    this.DataView = dvm.CreateDataView(ds.Tables[0]);
                                }
                            }
                            if (dataMemberJustSetForward)
                                this.DataMember2 = null;
                        }
                        else
                        {
                            this.DataView = dvm.CreateDataView(ds.Tables[0]);
                        }
                    }
                    // A DataTable that is not part of a DataSet is added to a new DataSet before
                    // its DefaultView becomes the model's view.
                    if (this.DataSource2 != null && this.DataSource2 is DataTable)
                    {
                        if (((DataTable)this.DataSource2).DataSet == null)
                        {
                            DataSet mydataset = new DataSet();
                            mydataset.Tables.Add((DataTable)this.DataSource2);
                        }
                        this.DataView = ((DataTable)this.DataSource2).DefaultView;
                    }
                    if ((this.DataSource2 != null) && (this.DataSource2 is DataView))
                    {
                        this.DataView = (DataView)this.DataSource2;
                    }
                }
            }
            if ((((this.DataView != null) && (this.parentModel != null))
                        && (this.parentModel is IDataSourceSupport)))
            {
                // For a child model, the parent's model row is mapped to a data row. A child view
                // is created from that row for the relation only when the row lies inside the view
                // and a relation name is set.
                int rowInDataModel = ((IDataSourceSupport)(this.parentModel)).GetDataRowFromModelRow(ParentRowIndex);
                if (((((rowInDataModel >= 0) && (rowInDataModel < this.DataView.Count))
                            && (ParentRelationName != null)) && (ParentRelationName.Length > 0)))
                {
                    this.DataView = this.DataView[rowInDataModel].CreateChildView(ParentRelationName);
                }
            }
            // The saved filter and sort are reapplied only when they are non-empty, so a new view
            // keeps its own settings otherwise.
            if ((this.DataView != null))
            {
                if (((filter != null) && (filter.Length > 0)))
                {
                    this.DataView.RowFilter = filter;
                }
                if (((sorting != null) && (sorting.Length > 0)))
                {
                    this.DataView.Sort = sorting;
                }
                if (dontCreateView && !rowfilter.Equals(this.DataView.RowStateFilter))
                {
                    this.DataView.RowStateFilter = rowfilter;
                }
                // dataCount is reset from the view here, so every view rebuild gives
                // OnBindingListChanged a new baseline.
                this.dataCount = this.DataView.Count;

                // Removing before adding keeps exactly one subscription, however often the view is
                // fetched.
                this.DataView.ListChanged -= new ListChangedEventHandler(this.OnBindingListChanged);
                this.DataView.ListChanged += new ListChangedEventHandler(this.OnBindingListChanged);
            }
            return this.DataView;
        }
        /// <summary>
        /// 根据数据视图返回数据表。
        /// </summary>
        /// <seealso cref="ISheetDataModel.GetDataTable"/>	
        public DataTable GetDataTable()
        {
            return GetDataTableInternal();
        }
        internal virtual DataTable GetDataTableInternal()
        {
            DataView dv = GetDataView();
            if (dv == null)
            {
                return null;
            }
            return dv.Table;
        }
        /// <summary>
        /// 构成数据模型时，返回列数据类型。
        /// </summary>
        /// <seealso cref="ISheetDataModel.GetDataColumnType"/>	
        public Type GetDataColumnType(int column)
        {
            return GetDataColumnTypeInternal(column);
        }
        /// <summary>
        /// Throws for a column outside [0, ColumnCount). Otherwise it tries, in order: the
        /// DataColumn type, string for a string list shown in one column, the mapped property's
        /// type, and the ColumnInfo ValueType. If none applies it returns null.
        /// </summary>
        internal virtual Type GetDataColumnTypeInternal(int column)
        {
            if (column < 0 || column >= ColumnCount)
                throw new System.IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());

            if ((0 <= column) && (column < ColumnCount))
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dcolumn = GetDataColumnFromModelColumn(column);
                    if (dcolumn >= 0)
                    {
                        return dataTable.Columns[dcolumn].DataType;
                    }
                }
                IList source = GetListSource();
                if (source != null)
                {
                    // A list of strings shown in a single column reports string directly, without
                    // reading any properties.
                    if (ItemType == typeof(string) && columnCount2 == 1)
                    {
                        return (System.Type)typeof(string);
                    }
                    if (ItemPropertyCount > 0)
                    {
                        Type elementType = this.ItemType;
                        PropertyDescriptorCollection col = GetItemProperties2(elementType, false);
                        int ncolumn = GetDataColumnFromModelColumn(column);
                        if (ncolumn >= 0 && ncolumn < col.Count)
                            return col[ncolumn].PropertyType;
                    }
                }
                if (ColumnBindings.Length > column && ColumnBindings[column] is ColumnInfo)
                    return ((ColumnInfo)ColumnBindings[column]).ValueType;
            }
            return null;
        }
        /// <summary>
        /// 根据模型索引返回数据列的名称。
        /// </summary>
        /// <seealso cref="ISheetDataModel.GetDataColumnName"/>	
        public string GetDataColumnName(int column)
        {
            return GetDataColumnNameInternal(column);
        }
        /// <summary>
        /// Same lookup order as the column type lookup, but it returns the DataColumn ColumnName or
        /// the property Name. A list whose item has no properties gives null before ColumnBindings
        /// is consulted.
        /// </summary>
        internal virtual string GetDataColumnNameInternal(int column)
        {
            if (column < 0 || column >= ColumnCount)
                throw new System.IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());

            if ((0 <= column) && (column < ColumnCount))
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dcolumn = GetDataColumnFromModelColumn(column);
                    if (dcolumn >= 0)
                    {
                        return dataTable.Columns[dcolumn].ColumnName;
                    }
                }
                IList source = GetListSource();
                if (source != null)
                {
                    if (ItemPropertyCount == 0)
                    {
                        return null;
                    }
                    Type elementType = this.ItemType;
                    PropertyDescriptorCollection col = GetItemProperties2(elementType, false);
                    int ncolumn = GetDataColumnFromModelColumn(column);
                    if (ncolumn >= 0 && ncolumn < col.Count)
                        return col[ncolumn].Name;
                }
                if (ColumnBindings.Length > column && ColumnBindings[column] is ColumnInfo)
                    return ((ColumnInfo)ColumnBindings[column]).Name;
            }
            return null;
        }
        /// <summary>
        /// 根据模型索引返回数据列显示的标题
        /// </summary>
        /// <seealso cref="ISheetDataModel.GetDataColumnName"/>	
        public string GetDataColumnCaption(int column)
        {
            return GetDataColumnCaptionInternal(column);
        }
        /// <summary>
        /// Returns the DataColumn Caption or the property DisplayName. The final fallback is the
        /// ColumnInfo Name, because ColumnInfo is not shown to hold a caption.
        /// </summary>
        internal virtual string GetDataColumnCaptionInternal(int column)
        {
            if (column < 0 || column >= ColumnCount)
                throw new System.IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());

            if ((0 <= column) && (column < ColumnCount))
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dcolumn = GetDataColumnFromModelColumn(column);
                    if (dcolumn >= 0)
                    {
                        return dataTable.Columns[dcolumn].Caption;
                    }
                }
                IList source = GetListSource();
                if (source != null)
                {
                    if (ItemPropertyCount == 0)
                    {
                        return null;
                    }
                    Type elementType = this.ItemType;
                    PropertyDescriptorCollection col = GetItemProperties2(elementType, false);
                    int ncolumn = GetDataColumnFromModelColumn(column);
                    if (ncolumn >= 0 && ncolumn < col.Count)
                        return col[ncolumn].DisplayName;
                }
                if (ColumnBindings.Length > column && ColumnBindings[column] is ColumnInfo)
                    return ((ColumnInfo)ColumnBindings[column]).Name;
            }
            return null;
        }
        /// <summary>
        /// 返回数据模型的 <see cref="DataSource"/> 包含的数据源对象。
        /// </summary>
        protected IList GetListSource()
        {
            return GetListSourceInternal();
        }
        /// <summary>
        /// DataSet, DataTable and DataView sources are served by the view path, so they yield no
        /// list here. Otherwise the source is used as an IList, or unwrapped through
        /// IListSource.GetList, or taken from a BindingSource's inner source.
        /// </summary>
        internal virtual IList GetListSourceInternal()
        {
            if (DataSource is DataSet || DataSource is DataTable || DataSource is DataView)
                return null;
            if ((DataSource is IList)) return (IList)DataSource2;
            if (DataSource is IListSource) return ((IListSource)DataSource).GetList();
            if (DataSource2 is BindingSource)
            {
                BindingSource bs = (BindingSource)DataSource2;
                if (bs.DataSource is IList) return (IList)bs.DataSource;
                if (bs.DataSource is IListSource) return ((IListSource)bs.DataSource).GetList();
            }
            return null;
        }
    }
}
