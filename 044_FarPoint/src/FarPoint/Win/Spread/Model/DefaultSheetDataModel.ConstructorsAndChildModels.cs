using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
// Using alias to differentiate data bound binding sources.
using WinFormsBindingSource = System.Windows.Forms.BindingSource;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents a data model that is used by an SheetView instance.
    /// This type supports the .NET Framework infrastructure and is not intended to be used directly from your code.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, System.Runtime.Serialization.ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, global::IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, global::ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, global::IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, global::IUnionChangeTracker
    {
        /// <summary>
        /// Initializes a new instance of the DefaultSheetDataModel class to bind to the specified parent data model at the specified parent row using
        /// the specified property name.
        /// </summary>
        /// <param name="parentDataModel">The parent data model to bind to.</param>
        /// <param name="parentRow">The parent row in the parent data model to bind to.</param>
        /// <param name="name">The name of the property that is bound to in the parent data model,</param>
        private DefaultSheetDataModel(DefaultSheetDataModel parentDataModel, int parentRow, string name)
        {
            parentModel = parentDataModel;
            parentRowIndex = parentRow;
            parentRelationName = name;

            DataView dataView = GetDataView();
            if (dataView != null)
            {
                InitializeGrids(dataView.Count, dataView.Table.Columns.Count);
            }
            else
            {
                IList dataList = parentDataModel.GetListSource();
                if (dataList != null)
                {
                    object data = dataList[parentDataModel.GetDataRowFromModelRow(parentRow)];
                    if (data != null)
                    {
                        Type dataType = data.GetType();
                        PropertyDescriptorCollection properties = GetItemProperties2(dataType, true);

                        foreach (PropertyDescriptor property in properties)
                        {
                            if (property.DisplayName == name)
                            {
                                dataSource = property.GetValue(data);
                                if (dataSource != null)
                                {
                                    InitializeGrids(GetListSource().Count, Math.Max(ItemPropertyCount, 1));
                                    if (dataSource is IBindingList && !(dataSource is DataViewManager))
                                    {
                                        ((IBindingList)dataSource).ListChanged -= OnListChanged;
                                        ((IBindingList)dataSource).ListChanged += OnListChanged;
                                        cachedItemCount = ((IBindingList)dataSource).Count;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        internal virtual bool ChangeEventsSuspended
        {
            get { return SuspendChangeEvents; }
            set { SuspendChangeEvents = value; }
        }
        /// <summary>
        /// Keeps the grid rows in step with the bound list. The difference between the new count
        /// and cachedItemCount decides whether rows are added or deleted, so cachedItemCount must
        /// hold the count from before this change when the method starts.
        /// </summary>
        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // Changes raised while this model is adding a row itself are ignored, so that the row
            // is not added a second time.
            if (this.isAddingRow)
            {
                return;
            }
            int oldRowCount = cachedItemCount;

            DataView newDataView = sender as DataView;
            if (newDataView != null)
            {
                try
                {
                    // A view whose first item has no row is not usable yet, so only the view is
                    // rebuilt and the change is otherwise ignored. The ArgumentNullException
                    // handler below treats the same state in the same way.
                    if (newDataView.Count > 0 && newDataView[0].Row == null)
                    {
                        GetDataView(/*create*/true);
                        return;
                    }
                }
                catch (ArgumentNullException)
                {
                    return;
                }
            }

            // On a delete the view is recreated, so the new count is read from a fresh view.
            DataView dataView = GetDataView(e.ListChangedType == ListChangedType.ItemDeleted /*create*/);
            if (dataView != null)
            {
                cachedItemCount = dataView.Count;
            }
            else
            {
                cachedItemCount = ((IBindingList)sender).Count;
            }

            // For example, with an old count of 5 and a new count of 7, two rows are inserted at
            // NewIndex. With a new count of 3, two model rows are deleted starting at the row
            // mapped from NewIndex.
            int rowDiff = cachedItemCount - oldRowCount;
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                if (rowDiff > 0)
                {
                    AddRowsSilently(e.NewIndex, rowDiff, false);
                    // When the first rows arrive in an empty list, the data column indexes of the
                    // column bindings are resolved again, because they can be resolved only once
                    // the source has items.
                    if (oldRowCount == 0 && columnBindings != null)
                    {
                        RefreshColumnIndexes();
                    }
                }
            }
            else if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                if (rowDiff < 0)
                {
                    DeleteRows(GetModelRowFromDataRow(e.NewIndex), -rowDiff, false);
                }
            }
            else if (e.ListChangedType == ListChangedType.ItemMoved)
            {
                if (rowDiff > 0)
                {
                    AddRowsSilently(e.NewIndex, rowDiff, false);
                    if (oldRowCount == 0 && columnBindings != null)
                    {
                        RefreshColumnIndexes();
                    }
                }
                else if (rowDiff < 0)
                {
                    DeleteRows(GetModelRowFromDataRow(e.NewIndex), -rowDiff, false);
                }
                else if (e.NewIndex != e.OldIndex)
                {
                    // A pure move does not change the row count, so the cells are only reported as
                    // updated.
                    OnChanged(new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.CellsUpdated));
                }
            }
            else if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                if (rowDiff > 0)
                {
                    // An ItemChanged event that grows the list appends the new rows after the old
                    // last row, not at NewIndex.
                    AddRowsSilently(oldRowCount, rowDiff, false);
                    if (oldRowCount == 0 && columnBindings != null)
                    {
                        RefreshColumnIndexes();
                    }
                }
                else if (rowDiff < 0)
                {
                    DeleteRows(GetModelRowFromDataRow(e.NewIndex), -rowDiff, false);
                }

                // Check for dependencies
                bool checkForDependency = false;
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    // Cells have to be cleared again when any bound column is computed by a
                    // DataColumn expression, because such a column can change together with the
                    // edited row.
                    for (int column = 0; column < columnCount2; column++)
                    {
                        int dataIndex = GetDataColumnFromModelColumn(column);
                        if (dataIndex >= 0)
                        {
                            string expression = dataTable.Columns[dataIndex].Expression;
                            if (expression != null && expression != string.Empty)
                            {
                                checkForDependency = true;
                                break;
                            }
                        }
                    }
                }

                if (checkForDependency || !alwaysRecalculate)
                {
                    // The cached values of only the changed row are reset when it maps to a model
                    // row. Otherwise the whole sheet is reset.
                    int row = GetModelRowFromDataRow(e.NewIndex);

                    if (row >= 0 && dataTable != null)
                    {
                        for (int column = 0; column < columnCount2; column++)
                        {
                            int dataIndex = GetDataColumnFromModelColumn(column);
                            if (dataIndex >= 0)
                            {
                                NotifyRangeRemoving(row, column, 1, 1);
                                ResetRange(row, column, 1, 1);
                            }
                        }
                    }
                    else
                    {
                        NotifyRangeRemoving(0, 0, RowCount, ColumnCount);
                        ResetRange(0, 0, RowCount, ColumnCount);
                    }

                    if (calcContext.AutoRecalc)
                    {
                        Recalculate();
                    }
                    OnChanged(new SheetDataModelEventArgs(row, -1, 1, -1, SheetDataModelEventType.CellsUpdated));
                }
            }
            else if (e.ListChangedType == ListChangedType.Reset ||
                e.ListChangedType == ListChangedType.PropertyDescriptorAdded ||
                e.ListChangedType == ListChangedType.PropertyDescriptorChanged ||
                e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
            {
                // this is used when the underlying list has done a meta data change
                cachedProperties = null;
                elementType = null;
                if (autoGenerateColumns)
                {
                    columnBindings.Clear();
                }
                // The calculating flag is cleared while the model is resized and then restored, so
                // the resize runs while the model is not marked as calculating.
                bool wasCalculating = this.isCalculating;
                this.isCalculating = false;
                if (sender is WinFormsBindingSource)
                {
                    // For a binding source the cached view is discarded so that the view of the
                    // binding source's current list is picked up again.
                    this.dataView = null;
                    DataView dataView2 = GetDataView(/*create*/true);
                    if (dataView2 != null)
                    {
                        ResizeModel(dataView2.Count, dataView2.Table.Columns.Count);
                    }
                    else if (sender is IBindingList)
                    {
                        ResizeModel(((IBindingList)sender).Count, ColumnCount);
                    }
                }
                else if (sender is DataView)
                {
                    DataView newDataView2 = (DataView)sender;
                    ResizeModel(newDataView2.Count, newDataView2.Table.Columns.Count);
                }
                else
                {
                    ResizeModel(((IBindingList)sender).Count, ColumnCount);
                }
                this.isCalculating = wasCalculating;

                OnChanged(new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));

                // If we are in a new row
                if (unboundNewRowIndex != -1 &&
                    this.rowCount2 > 1 && !IsRowBound(unboundNewRowIndex) &&
                    e.ListChangedType == ListChangedType.Reset)
                {
                    RemoveRow(unboundNewRowIndex);
                    AddUnboundRows(this.rowCount2, 1);
                    unboundNewRowIndex = this.rowCount2 - 1;
                }
            }
        }
        /// <summary>
        /// Looks up the data column index again for every non-null column binding, matched by name.
        /// The spec is written back because it is read out of the collection as a separate value.
        /// </summary>
        private void RefreshColumnIndexes()
        {
            int i = -1;
            columnBindings.SeekNextNonNull(ref i);
            while (i >= 0)
            {
                ColumnSpec spec = (ColumnSpec)columnBindings[i];
                spec.Index = GetColumnIndex(spec.Name);
                columnBindings[i] = spec;
                columnBindings.SeekNextNonNull(ref i);
            }
        }

        /// <summary>
        /// Gets the child data model associated with the specified parent row and relation name.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="row">The parent row.</param>
        /// <param name="relation">The relation name.</param>
        /// <returns>The child data model.</returns>
        public ISheetDataModel GetChildDataModel(int row, string relation)
        {
            return GetChildDataModelInternal(row, relation);
        }
        /// <summary>
        /// A child model is created only for a model row that maps to a data row; otherwise the
        /// result is null. The child listens to this model's Changed event so that it can follow
        /// row inserts and deletes.
        /// </summary>
        internal virtual ISheetDataModel GetChildDataModelInternal(int row, string relation)
        {
            if (GetDataRowFromModelRow(row) >= 0)
            {
                DefaultSheetDataModel dataModel = new DefaultSheetDataModel(this, row, relation);
                // Removing the handler before adding it keeps a single subscription.
                Changed -= dataModel.OnChildModelChanged;
                Changed += dataModel.OnChildModelChanged;
                return dataModel;
            }

            return null;
        }
        /// <summary>
        /// Moves parentRowIndex along with rows inserted or removed in the parent. For example,
        /// with parentRowIndex 5, inserting 2 rows at row 3 moves it to 7, and removing rows 2 to 4
        /// moves it to 2.
        /// </summary>
        private void OnChildModelChanged(object sender, SheetDataModelEventArgs e)
        {
            switch (e.Type)
            {
            case SheetDataModelEventType.RowsAdded:
                if (parentRowIndex >= e.Row)
                {
                    parentRowIndex += e.RowCount;
                }
                break;

            case SheetDataModelEventType.RowsRemoved:
                if (parentRowIndex >= e.Row)
                {
                    // When the removed range contains the parent row, the child model has no
                    // parent row any more. It stops listening and reports a model update.
                    if (parentRowIndex < e.Row + e.RowCount)
                    {
                        // removed our parent row, so we're now bad
                        parentRowIndex = -1;
                        ((ISheetDataModel)sender).Changed -= OnChildModelChanged;

                        OnChanged(new SheetDataModelEventArgs(-1, -1, 1, -1, SheetDataModelEventType.ModelUpdated));
                    }
                    else
                    {
                        parentRowIndex -= e.RowCount;
                    }
                }
                break;

            case SheetDataModelEventType.ModelUpdated:
                // invalidate our properties
                cachedProperties = null;
                elementType = null;

                // regardless, the new row count needs to be gotten
                ISheetDataModel model = (ISheetDataModel)sender;
                int rows = model.RowCount;

                // After a model update the parent row may lie beyond the new row count. In that
                // case the child is detached in the same way as when its parent row is removed.
                if (parentRowIndex >= rows)
                {
                    // removed our parent row, so we're now bad
                    parentRowIndex = -1;
                    ((ISheetDataModel)sender).Changed -= OnChildModelChanged;

                    OnChanged(new SheetDataModelEventArgs(-1, -1, 1, -1, SheetDataModelEventType.ModelUpdated));
                }
                break;
            }

        }


        /// <summary>
        /// Gets or sets the parent model for this model.
        /// This property supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>A class that implements the <see cref="T:FarPoint.Win.Spread.Model.IChildModelSupport"></see> interface.</value>
        public IChildModelSupport Parent
        {
            get 
            {
                return ParentInternal;
            }
            set 
            {
                ParentInternal = value;
            }
        }
        /// <summary>
        /// Gets or sets the parent model for this model.
        /// This property supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>A class that implements the <see cref="T:FarPoint.Win.Spread.Model.IChildModelSupport"></see> interface.</value>
        internal virtual IChildModelSupport ParentInternal
        {
            get
            {
                return parentModel;
            }
            set
            {
                // The handler is moved from the old parent to the new one, and the view is rebuilt
                // against the new parent. Setting null detaches from the old parent but leaves the
                // field unchanged.
                if (value != parentModel)
                {
                    if (parentModel is ISheetDataModel)
                    {
                        ((ISheetDataModel)parentModel).Changed -= OnChildModelChanged;
                    }

                    if (value != null && value != parentModel)
                    {
                        parentModel = value;
                        GetDataView(/*create*/true);
                        if (value is ISheetDataModel)
                        {
                            ((ISheetDataModel)value).Changed -= OnChildModelChanged;
                            ((ISheetDataModel)value).Changed += OnChildModelChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Parent Row Index.
        /// This property supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>The parent row index of the underlying Data Source.</value>
        public int ParentRowIndex
        {
            get
            {
                return ParentRowIndexInternal;
            }
        }
        /// <summary>
        /// Gets the Parent Row Index.
        /// This property supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>The parent row index of the underlying Data Source.</value>
        internal virtual int ParentRowIndexInternal
        {
            get
            {
                return parentRowIndex;
            }
        }

        /// <summary>
        /// Gets the name of the target relation.
        /// This property supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>The relation name.</value>
        public string ParentRelationName
        {
            get
            {
                return ParentRelationNameInternal;
            }
        }
        /// <summary>
        /// Gets the name of the target relation.
        /// This property supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>The relation name.</value>
        internal virtual string ParentRelationNameInternal
        {
            get
            {
                return parentRelationName;
            }
        }

        /// <summary>
        /// Gets the number of relations.
        /// This property supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>The number of relations.</value>
        public int ChildRelationCount
        {
            get
            {
                return ChildRelationCountInternal;
            }
        }
        /// <summary>
        /// Gets the number of relations.
        /// This property supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>The number of relations.</value>
        internal virtual int ChildRelationCountInternal
        {
            get
            {
                // A DataTable source reports its child relations. A list source reports the
                // properties of its item type; when columns are not generated automatically, only
                // properties that have a column binding of the same name are counted.
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    return dataTable.ChildRelations.Count;
                }
                else
                {
                    // get related properties for "one" to "many" relationship
                    Type itemType = ItemType;
                    if (itemType != null)
                    {
                        PropertyDescriptorCollection properties = GetItemProperties2(itemType, true);
                        if (AutoGenerateColumns)
                        {
                            // return number of related props found in data type
                            return properties.Count;
                        }
                        else
                        {
                            // return the column count of the related source
                            int count = 0;
                            foreach (PropertyDescriptor property in properties)
                            {
                                bool found = false;
                                for (int i = 0; i < columnBindings.UsedLength; i++)
                                {
                                    if (columnBindings[i] is ColumnSpec)
                                    {
                                        ColumnSpec spec = (ColumnSpec)(columnBindings[i]);
                                        if (property.Name != null &&
                                            spec.Name != null &&
                                            property.Name.Equals(spec.Name))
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
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the name of the target relation.
        /// This property supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="index">Index of relation.</param>
        /// <returns>The relation name.</returns>
        public string GetChildRelation(int index)
        {
            return GetChildRelationInternal(index);
        }
        /// <summary>
        /// Gets the name of the target relation.
        /// This property supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="index">Index of relation.</param>
        /// <returns>The relation name.</returns>
        internal virtual string GetChildRelationInternal(int index)
        {
            // The index counts only the properties that GetChildRelationCount counts, so an index
            // here matches that count. The display name of the property is returned.
            DataTable dataTable = GetDataTable();
            if (dataTable != null && index >= 0 && index < dataTable.ChildRelations.Count)
            {
                return dataTable.ChildRelations[index].RelationName;
            }
            else
            {
                int count = 0;
                Type itemType = ItemType;
                if (itemType != null)
                {
                    PropertyDescriptorCollection properties = GetItemProperties2(itemType, true);
                    foreach (PropertyDescriptor property in properties)
                    {
                        if (!AutoGenerateColumns)
                        {
                            bool found = false;
                            for (int i = 0; i < columnBindings.UsedLength; i++)
                            {
                                if (columnBindings[i] is ColumnSpec)
                                {
                                    ColumnSpec spec = (ColumnSpec)(columnBindings[i]);
                                    if (property.Name != null &&
                                        spec.Name != null &&
                                        property.Name.Equals(spec.Name))
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            if (!found)
                            {
                                continue;
                            }
                        }

                        if (index == count)
                        {
                            return property.DisplayName;
                        }
                        count++;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the data row that is associated with the specified model row.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="row">The model row.</param>
        /// <returns>The data row.</returns>
        public int GetDataRowFromModelRow(int row)
        {
            return GetDataRowFromModelRowInternal(row);
        }
        /// <summary>
        /// Returns the data row that is associated with the specified model row.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="row">The model row.</param>
        /// <returns>The data row.</returns>
        internal virtual int GetDataRowFromModelRowInternal(int row)
        {
            // Returns -1 for a row that is out of range or when there is no data source. Unbound
            // rows are stored as -1 in rowIndexes.
            if (0 <= row && row < rowIndexes.Count && DataSource != null)
            {
                return (int)rowIndexes[row];
            }
            return -1;
        }

        /// <summary>
        /// Returns the model row that is associated with a specified data row.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <returns>The model row.</returns>
        public int GetModelRowFromDataRow(int row)
        {
            return GetModelRowFromDataRowInternal(row);
        }
        /// <summary>
        /// Returns the model row that is associated with a specified data row.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <returns>The model row.</returns>
        internal virtual int GetModelRowFromDataRowInternal(int row)
        {
            // This is a linear search of the mapping. A data row that no model row maps to is
            // returned unchanged.
            for (int i = 0; i < rowIndexes.Count; i++)
            {
                if (row == (int)rowIndexes[i])
                {
                    return i;
                }
            }

            return row;
        }

        /// <summary>
        /// Gets or sets the list of items that the <see cref="N:FarPoint.Win.Spread.Model.DefaultSheetDataModel"></see> instance supports.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>The list.</value>
        public object DataSource
        {
            get
            {
                return DataSourceIntenral;
            }
            set
            {
                DataSourceIntenral = value;
            }
        }

        /// <summary>
        /// Gets or sets the list of items that the <see cref="N:FarPoint.Win.Spread.Model.DefaultSheetDataModel"></see> instance supports.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>The list.</value>
        internal virtual object DataSourceIntenral
        {
            get
            {
                // A child model that has no source of its own uses the data source of its parent.
                if (dataSource != null)
                {
                    return dataSource;
                }
                if (parentModel != null && parentModel is IDataSourceSupport)
                {
                    return ((IDataSourceSupport)parentModel).DataSource;
                }
                return dataSource;
            }
            set
            {
                // if a dataset, and no table exists, throw exception.
                if (value is DataSet)
                {
                    DataSet ds = (DataSet)value;
                    // A DataSet that has no tables is rejected before anything changes.
                    if (ds.Tables.Count <= 0)
                    {
                        throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.EmptyDataSource"));
                    }
                }

                RaisePropertyChanging(new PropertyChangingEventArgs("DataSource", value));

                // Formula ranges are cleared even when the same source is assigned again, before
                // the comparison below.
                if (expressionConsumers != null)
                {
                    foreach (FormulaManager formulaManager in expressionConsumers.Values)
                    {
                        if (formulaManager != null)
                        {
                            formulaManager.ClearAllFormulaRanges(true);
                        }
                    }
                }

                if (dataSource != value)
                {
                    // Unhook the events from the old data source
                    if (dataSource is IBindingList)
                    {
                        ((IBindingList)dataSource).ListChanged -= OnListChanged;
                        if (this.dataView != null)
                        {
                            this.dataView.ListChanged -= OnListChanged;
                            this.dataView = null;
                        }
                    }
                    if (dataSource is WinFormsBindingSource)
                    {
                        ((WinFormsBindingSource)dataSource).DataSourceChanged -= HandleDataChanged;
                        if (((WinFormsBindingSource)dataSource).DataSource is IBindingList && !(dataSource is DataViewManager))
                        {
                            ((IBindingList)((WinFormsBindingSource)dataSource).DataSource).ListChanged -= OnListChanged;
                        }
                    }
                }

                // Child models take their source from the parent, so a set on a child only unhooks
                // events and does not store the value. Assigning the same source stops here as
                // well.
                if (parentModel != null || dataSource == value)
                {
                    return;
                }

                if (this.dataView != null)
                {
                    this.dataView.ListChanged -= OnListChanged;
                }

                dataSource = value;
                cachedProperties = null;
                unboundNewRowIndex = -1;
                // A DataViewManager is excluded because its list changes are followed through the
                // DataView created from it.
                if (dataSource is IBindingList && !(dataSource is DataViewManager))
                {
                    cachedItemCount = ((IBindingList)dataSource).Count;
                    ((IBindingList)dataSource).ListChanged += OnListChanged;
                }
                if (dataSource is WinFormsBindingSource)
                {
                    ((WinFormsBindingSource)dataSource).DataSourceChanged += HandleDataChanged;
                }

                // The view is reset so that the GetDataView call below builds it from the new
                // source and subscribes to it.
                this.dataView = null;

                if (autoGenerateColumns && columnBindings != null)
                {
                    columnBindings.Clear();
                }

                DataView dataView = GetDataView();
                if (dataView != null)
                {
                    ResizeModel(dataView.Count, dataView.Table.Columns.Count);
                }
                else
                {
                    IList dataList = GetListSource();
                    if (dataList != null)
                    {
                        // A list that exposes no item properties still gets one column.
                        ResizeModel(dataList.Count, Math.Max(ItemPropertyCount, 1));
                    }
                }

                if (expressionConsumers != null)
                {
                    foreach (FormulaManager formulaManager in expressionConsumers.Values)
                    {
                        if (formulaManager != null)
                        {
                            formulaManager.RebuildAllExternalReferences(true);
                        }
                    }
                }

                // The order below matters: formulas are rebuilt against the new source, then the
                // range state is applied, then the model is recalculated, and only after that do
                // listeners hear of the update.
                ApplyRangeStateChange(-1, -1, -1, -1, false, true);

                if (calcContext != null && calcContext.AutoRecalc)
                {
                    calcContext.Recalculate2();
                }

                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        /// <summary>
        /// Gets or sets the name of the list to bind to, within the data source specified by the <see cref="P:FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataSource"></see> property.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>The name of the data table.</value>
        public string DataMember
        {
            get
            {
                return DataMemberIntenal;
            }
            set
            {
                DataMemberIntenal = value;
            }
        }
        /// <summary>
        /// Gets or sets the name of the list to bind to, within the data source specified by the <see cref="P:FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataSource"></see> property.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>The name of the data table.</value>
        internal virtual string DataMemberIntenal
        {
            get
            {
                return dataMember;
            }
            // Changing the member rebuilds the view and resizes the model only when a source is
            // set. Without a source only the value and the caches change.
            set
            {
                RaisePropertyChanging(new PropertyChangingEventArgs("DataMember", value));

                dataMember = value;
                cachedProperties = null;
                elementType = null;
                if (dataSource != null)
                {
                    if (this.dataView != null)
                    {
                        this.dataView.ListChanged -= OnListChanged;
                    }
                    this.dataView = null;
                    if (autoGenerateColumns && columnBindings != null)
                    {
                        columnBindings.Clear();
                    }

                    DataView dataView = GetDataView();
                    if (dataView != null)
                    {
                        ResizeModel(dataView.Count, dataView.Table.Columns.Count);
                    }
                    else
                    {
                        IList dataList = GetListSource();
                        if (dataList != null)
                        {
                            ResizeModel(dataList.Count, Math.Max(ItemPropertyCount, 1));
                        }
                    }
                    FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type that is contained in the collection of items.
        /// </summary>
        /// <value>The type.</value>
        public Type ItemType
        {
            get
            {
                return ItemTypeInternal;
            }
            set
            {
                ItemTypeInternal = value;
            }
        }
        /// <summary>
        /// Gets or sets the type that is contained in the collection of items.
        /// </summary>
        /// <value>The type.</value>
        internal virtual Type ItemTypeInternal
        {
            // A cached or user-set type is returned first. Then the element type of an array is
            // used, then the type of an int indexer named Item when it is not object, and at last
            // the type of the first non-null item. The result of the indexer lookup is not cached.
            get
            {
                // if the user set an item type, return that
                if (this.elementType != null)
                {
                    return this.elementType;
                }

                IList dataList = GetListSource();
                if (dataList != null)
                {
                    // if the DataSource is type-safe anyway, return its type in a fast fashion
                    Type elementType = dataList.GetType().GetElementType();
                    if (elementType != null)
                    {
                        elementNeedsConversion = IsNullableType(elementType);
                        this.elementType = elementType;
                        return elementType;
                    }

                    try
                    {
                        PropertyInfo getItem = dataList.GetType().GetProperty("Item", new Type[] { typeof(int) });
                        if (getItem != null && !getItem.PropertyType.Equals(typeof(object)))
                        {
                            return getItem.PropertyType;
                        }
                        else
                        {
                            // slow way of checking type
                            foreach (object o in dataList)
                            {
                                if (o != null)
                                {
                                    // we have found it; return it
                                    elementType = o.GetType();
                                    elementNeedsConversion = IsNullableType(elementType);
                                    this.elementType = elementType;
                                    return elementType;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // if all else fails, return null
                    }
                }
                return null;
            }
            // Setting the type resizes the model to the list, using the properties of the new type
            // as columns.
            set
            {
                cachedProperties = null;

                elementType = value;
                elementNeedsConversion = IsNullableType(elementType);

                IList dataList = GetListSource();
                if (dataList != null)
                {
                    ResizeModel(dataList.Count, Math.Max(ItemPropertyCount, 1));
                }

                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        private DataSet GetDataSet()
        {
            if (dataSource is DataSet)
            {
                return (DataSet)dataSource;
            }
            if (dataSource is DataViewManager)
            {
                return ((DataViewManager)dataSource).DataSet;
            }
            if (dataSource is WinFormsBindingSource)
            {
                WinFormsBindingSource source = (WinFormsBindingSource)dataSource;
                if (source.DataSource is DataSet)
                {
                    return (DataSet)source.DataSource;
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the selected <see cref="T:System.Data.DataView"></see>.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <returns>The selected data view.</returns>
        public DataView GetDataView()
        {
            return GetDataView(false);
        }


        internal event PropertyChangingEventHandler InternalPropertyChanging
        { [MethodImpl(MethodImplOptions.Synchronized)] add { this.propertyChangingHandler += value; } [MethodImpl(MethodImplOptions.Synchronized)] remove { this.propertyChangingHandler -= value; } }
        internal void RaisePropertyChanging(PropertyChangingEventArgs e)
        {
            if (this.propertyChangingHandler != null)
            {
                this.propertyChangingHandler(this, e);
            }
        }


        /// <summary>
        /// Gets the selected <see cref="T:System.Data.DataView"></see>.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="create">If <c>true</c>, indicates to create a new data view.</param>
        /// <returns>The selected data view.</returns>
        public DataView GetDataView(bool create)
        {
            return GetDataViewInternal(create);
        }
        /// <summary>
        /// Gets the selected <see cref="T:System.Data.DataView"></see>.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="create">If <c>true</c>, indicates to create a new data view.</param>
        /// <returns>The selected data view.</returns>
        internal virtual DataView GetDataViewInternal(bool create)
        {
            string filter = null;
            string sort = null;
            DataViewRowState rowState = DataViewRowState.None;
            bool getState = false;

            if (this.dataView != null && !create)
            {
                return this.dataView;
            }
            else if (this.dataView != null && create)
            {
                this.dataView.ListChanged -= OnListChanged;
                filter = this.dataView.RowFilter;
                sort = this.dataView.Sort;
                rowState = this.dataView.RowStateFilter;
                getState = true;
                this.dataView = null;
            }

            if (parentModel != null)
            {
                if (parentModel is IDataSourceSupport)
                {
                    this.dataView = ((IDataSourceSupport)parentModel).GetDataView(true);
                }
            }
            else
            {
                // use the data source as a hint for finding the right DataView to use
                if (dataSource is WinFormsBindingSource && ((WinFormsBindingSource)dataSource).List is DataView)
                {
                    this.dataView = (DataView)((WinFormsBindingSource)dataSource).List;
                }

                if (this.dataView == null)
                {
                    DataSet dataSet = GetDataSet();
                    if (dataSet != null)
                    {
                        if (dataSet.Tables.Count == 0)
                        {
                            return null;
                        }
                        DataViewManager manager = dataSet.DefaultViewManager;
                        if (dataSource is DataViewManager)
                        {
                            manager = (DataViewManager)dataSource;
                        }
                        // A binding source's DataMember is borrowed only for this lookup when this
                        // model has none. It is cleared again afterwards so that a later change of
                        // the binding source's member is picked up on the next call.
                        bool removeMemberAfterwards = false;
                        if (dataMember == null && dataSource is WinFormsBindingSource)
                        {
                            WinFormsBindingSource bsource = (WinFormsBindingSource)dataSource;
                            removeMemberAfterwards = !string.IsNullOrEmpty(bsource.DataMember);
                            if (removeMemberAfterwards)
                            {
                                dataMember = bsource.DataMember;
                            }
                        }
                        if (dataMember != null)
                        {
                            if (dataSet.Tables.Contains(dataMember))
                            {
                                this.dataView = manager.CreateDataView(dataSet.Tables[dataMember]);
                            }
                            else
                            {
                                // A member such as "Table.Relation" falls back to the part before
                                // the first dot when that part names a table. Any other unknown
                                // member falls back to the first table.
                                int dotIndex = dataMember.IndexOf(".");
                                string tableName = dotIndex > -1 ? dataMember.Substring(0, dotIndex) : null;
                                if (tableName != null && dataSet.Tables.Contains(tableName))
                                {
                                    this.dataView = manager.CreateDataView(dataSet.Tables[tableName]);
                                }
                                else
                                {
                                    this.dataView = manager.CreateDataView(dataSet.Tables[0]);
                                }
                            }
                            if (removeMemberAfterwards)
                            {
                                dataMember = null;
                            }
                        }
                        else
                        {
                            this.dataView = manager.CreateDataView(dataSet.Tables[0]);
                        }
                    }
                    // These checks are not exclusive: a DataTable or DataView source replaces any
                    // view found above, and a DataView source wins over a DataTable because it is
                    // tested last.
                    if (dataSource != null && dataSource is DataTable)
                    {
                        if (((DataTable)dataSource).DataSet == null)
                        {
                            DataSet ds = new DataSet();
                            ds.Tables.Add((DataTable)dataSource);
                        }
                        this.dataView = ((DataTable)dataSource).DefaultView;
                    }
                    if (dataSource != null && dataSource is DataView)
                    {
                        this.dataView = (DataView)dataSource;
                    }
                }
            }

            if (this.dataView != null)
            {
                if (parentModel != null && parentModel is IDataSourceSupport)
                {
                    // For a child model the parent's view is narrowed to the child rows of the
                    // parent row through the named relation. This happens only when the parent row
                    // maps to a data row inside the view and a relation name is set; otherwise the
                    // parent's whole view is kept.
                    int parentDataRowIndex =
                        ((IDataSourceSupport)parentModel).GetDataRowFromModelRow(this.ParentRowIndex);
                    if (parentDataRowIndex >= 0 && parentDataRowIndex < this.dataView.Count &&
                        this.ParentRelationName != null && this.ParentRelationName.Length > 0)
                    {
                        this.dataView = this.dataView[parentDataRowIndex].CreateChildView(this.ParentRelationName);
                    }
                }
                if (this.dataView != null)
                {
                    if (filter != null && filter.Length > 0)
                    {
                        this.dataView.RowFilter = filter;
                    }
                    if (sort != null && sort.Length > 0)
                    {
                        this.dataView.Sort = sort;
                    }
                    if (getState && !rowState.Equals(this.dataView.RowStateFilter))
                    {
                        this.dataView.RowStateFilter = rowState;
                    }
                    // The cached count is the baseline that OnListChanged compares against to find
                    // how many rows a change added or removed. It must be refreshed whenever the
                    // view is replaced.
                    cachedItemCount = this.dataView.Count;
                    // Removing the handler before adding it keeps a single subscription when the
                    // same view object is returned again.
                    this.dataView.ListChanged -= OnListChanged;
                    this.dataView.ListChanged += OnListChanged;
                }
            }

            return this.dataView;
        }


        /// <summary>
        /// Gets the data table.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <returns>The data table.</returns>
        public DataTable GetDataTable()
        {
            return GetDataTableInternal();
        }
        /// <summary>
        /// Gets the data table.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <returns>The data table.</returns>
        internal virtual DataTable GetDataTableInternal()
        {
            DataView dataView = GetDataView();
            if (dataView != null)
            {
                return dataView.Table;
            }

            return null;
        }

        /// <summary>
        /// Gets the type of the data column.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>The type of the column.</returns>
        public Type GetDataColumnType(int column)
        {
            return GetDataColumnTypeInternal(column);
        }
        /// <summary>
        /// Gets the type of the data column.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>The type of the column.</returns>
        internal virtual Type GetDataColumnTypeInternal(int column)
        {
            // The range check throws before anything is looked up, so the inner range test always
            // holds. The lookup order is table column, then a single-string list, then item
            // property, then unbound column spec.
            if (column < 0 || column >= ColumnCount)
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex2") + column);
            }
            if (0 <= column && column < ColumnCount)
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dataIndex = GetDataColumnFromModelColumn(column);
                    if (dataIndex >= 0)
                    {
                        return dataTable.Columns[dataIndex].DataType;
                    }
                }

                IList dataList = GetListSource();
                if (dataList != null)
                {
                    if (ItemType == typeof(string) && columnCount2 == 1)
                    {
                        return typeof(string);
                    }
                    else if (ItemPropertyCount > 0)
                    {
                        Type type = ItemType;
                        PropertyDescriptorCollection properties = GetItemProperties2(type, false);
                        int dataIndex = GetDataColumnFromModelColumn(column);
                        if (dataIndex >= 0 && dataIndex < properties.Count)
                        {
                            return properties[dataIndex].PropertyType;
                        }
                    }
                }
                // determine if we are in unbound mode and can determine the type
                if (columnBindings.Length > column && columnBindings[column] is ColumnSpec)
                {
                    return ((ColumnSpec)columnBindings[column]).ValueType;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the name of the data column.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>The name of the column.</returns>
        public string GetDataColumnName(int column)
        {
            return GetDataColumnNameInternal(column);
        }
        /// <summary>
        /// Gets the name of the data column.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>The name of the column.</returns>
        internal virtual string GetDataColumnNameInternal(int column)
        {
            if (column < 0 || column >= ColumnCount)
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex2") + column);
            }
            if (0 <= column && column < ColumnCount)
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dataIndex = GetDataColumnFromModelColumn(column);
                    if (dataIndex >= 0)
                    {
                        return dataTable.Columns[dataIndex].ColumnName;
                    }
                }

                IList dataList = GetListSource();
                if (dataList != null)
                {
                    if (ItemPropertyCount == 0)
                    {
                        return null;
                    }

                    Type type = ItemType;
                    PropertyDescriptorCollection properties = GetItemProperties2(type, false);
                    int dataIndex = GetDataColumnFromModelColumn(column);
                    if (dataIndex >= 0 && dataIndex < properties.Count)
                    {
                        return properties[dataIndex].Name;
                    }
                }
                // determine if we are in unbound mode and can determine the name
                if (columnBindings.Length > column && columnBindings[column] is ColumnSpec)
                {
                    return ((ColumnSpec)columnBindings[column]).Name;
                }
            }
            return null;
        }


        /// <summary>
        /// Gets the caption of the data column.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>The caption of the column.</returns>
        public string GetDataColumnCaption(int column)
        {
            return GetDataColumnCaptionInternal(column);
        }
        /// <summary>
        /// Gets the caption of the data column.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>The caption of the column.</returns>
        internal virtual string GetDataColumnCaptionInternal(int column)
        {
            if (column < 0 || column >= ColumnCount)
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex2") + column);
            }
            if (0 <= column && column < ColumnCount)
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dataIndex = GetDataColumnFromModelColumn(column);
                    if (dataIndex >= 0)
                    {
                        return dataTable.Columns[dataIndex].Caption;
                    }
                }

                IList dataList = GetListSource();
                if (dataList != null)
                {
                    if (ItemPropertyCount == 0)
                    {
                        return null;
                    }

                    Type type = ItemType;
                    PropertyDescriptorCollection properties = GetItemProperties2(type, false);
                    int dataIndex = GetDataColumnFromModelColumn(column);
                    if (dataIndex >= 0 && dataIndex < properties.Count)
                    {
                        return properties[dataIndex].DisplayName;
                    }
                }
                // determine if we are in unbound mode and can determine the caption
                if (columnBindings.Length > column && columnBindings[column] is ColumnSpec)
                {
                    return ((ColumnSpec)columnBindings[column]).Name;
                }
            }
            return null;
        }


        /// <summary>
        /// Gets the list source.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <returns>The list.</returns>
        protected IList GetListSource()
        {
            return GetListSourceInternal();
        }
        /// <summary>
        /// Gets the list source.
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <returns>The list.</returns>
        internal virtual IList GetListSourceInternal()
        {
            // Data sets, tables and views are handled through GetDataView and never as a list. A
            // binding source is looked through to the list it wraps.
            if ((DataSource is DataSet) || (DataSource is DataTable) || (DataSource is DataView))
            {
                return null;
            }
            else if (DataSource is IList)
            {
                // This returns the field and not the DataSource property, so a child model that
                // inherits its parent's list gets the parent's list only through other paths.
                return (IList)dataSource;
            }
            else if (DataSource is IListSource)
            {
                return ((IListSource)DataSource).GetList();
            }

            if (dataSource is WinFormsBindingSource)
            {
                WinFormsBindingSource src = (WinFormsBindingSource)dataSource;

                // the source behind this binding source
                if (src.DataSource is IList)
                {
                    return (IList)src.DataSource;
                }
                else if (src.DataSource is IListSource)
                {
                    return ((IListSource)src.DataSource).GetList();
                }
            }
            return null;
        }


        /// <summary>
        /// Gets or sets the number of rows that contain data in the data model.
        /// This property supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <value>The count of rows. The valid range is 0 - Int32.MaxValue.</value>
        public override int RowCount
        {
            get
            {
                return rowCount2;
            }
            set
            {
                // Negative values and an unchanged count are ignored. When the sheet shrinks, the
                // formulas in the rows being cut off are detached and updated before the count
                // changes.
                if (0 <= value && value != rowCount2)
                {
                    int oldRowCount = rowCount2;
                    int oriCount2 = 0;
                    if (oldRowCount > value)
                    {
                        int row1 = value;
                        DetachFormulasInArea(row1, 0, rowCount2 - row1, ColumnCount, true);
                        DetachRowFormulas(row1, rowCount2 - row1, true);
                        UpdateExpressionsInRange(row1, 0, rowCount2 - row1, ColumnCount, true);
                        NotifyRangeChanged(row1, -1, rowCount2 - row1, -1);
                    }
                    rowCount2 = value;

                    if (cellValues == null)
                    {
                        cellValues = new SparseMatrix(rowCount2, columnCount2);
                    }
                    // Every per-row store is resized to the new count so that all of them stay the
                    // same length as the row count.
                    cellValues.Rows = cellFormulas2.Rows = cellNotes.Rows = cellErrorTexts.Rows = rowErrorTexts.Length = cellTags.Rows = rowFormulas3.Length = value;
                    if (DataSource != null)
                    {
                        oriCount2 = rowIndexes.Count;
                        // With a data source, rowIndexes is trimmed or padded with -1 so that new
                        // rows count as unbound. Without a source the mapping is cleared.
                        int diff = rowIndexes.Count - rowCount2;
                        if (diff > 0)
                        {
                            rowIndexes.RemoveRange(rowCount2, diff);
                        }
                        else if (diff < 0)
                        {
                            for (int i = 0; i < -diff; i++)
                            {
                                rowIndexes.Add(-1);
                            }
                        }
                    }
                    else
                    {
                        rowIndexes.Clear();
                    }
                    if (oldRowCount < rowCount2)
                    {
                        int row1 = oldRowCount;
                        int count1 = rowCount2 - oldRowCount;
                        NotifyRangeRemoving(row1, 0, count1, columnCount2);
                        MarkCellsDirty(row1, 0, rowCount2 - row1, columnCount2);
                        MarkRowsDirty(row1, rowCount2 - row1);
                        InvalidateExpressionsInRange(row1, 0, count1, columnCount2);
                        calcContext.AdjustAllFormulas(this, row1, count1);
                        FireChanged(oldRowCount, -1, rowCount2 - oldRowCount, -1, SheetDataModelEventType.RowsAdded);
                        ForwardChangeLog(row1, 0, count1, columnCount2);
                    }
                    else
                    {
                        int row2 = rowCount2;
                        int count2 = oldRowCount - rowCount2;
                        // Here row2 equals rowCount2, so the dirty ranges have zero rows. Only the
                        // expressions and row references in the removed rows are updated.
                        MarkCellsDirty(row2, 0, rowCount2 - row2, columnCount2);
                        MarkRowsDirty(row2, rowCount2 - row2);
                        InvalidateExpressionsInRange(row2, 0, count2, columnCount2);
                        calcContext.UpdateRowReferences(this, row2, count2);
                        FireChanged(rowCount2, -1, oldRowCount - rowCount2, -1, SheetDataModelEventType.RowsRemoved);
                    }

                    if (calcContext.AutoRecalc)
                    {
                        Recalculate();
                    }
                    if (DataSource != null)
                    {
                        // When bound rows were dropped and the new-row placeholder lay at or past
                        // the new end, the placeholder is appended again as the last row.
                        int diff = oriCount2 - rowCount2;
                        if (diff > 0 && unboundNewRowIndex != -1 && rowCount2 <= unboundNewRowIndex)
                        {
                            AddUnboundRows(rowCount2, 1);
                            unboundNewRowIndex = rowCount2 - 1;
                        }
                    }
                }
            }
        }
    }
}
