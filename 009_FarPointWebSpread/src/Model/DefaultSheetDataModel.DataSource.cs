/*
 * Binds the sheet model to external data: ADO.NET DataSet, DataTable, DataView and DataViewManager
 * objects, a BindingSource recognised by its type name, ASP.NET flat and hierarchical data
 * sources, and plain lists or enumerables. Assigning DataSource or DataMember unhooks the old
 * change handlers, drops the cached view and row data, builds a DataView or runs a select against
 * the source, calls ReInit with the new row and column counts and then raises ModelUpdated. A
 * child model has no source of its own: it reads its parent's source and view, narrows them to the
 * parent row held in activeRow through ParentRelationName, and keeps activeRow in step with the
 * parent's row changes. The fields dataSource, dataView, cachedView, cachedData,
 * cachedPropertyDescriptors and itemType form shared cached state, and the setters and select
 * paths reset them before rebinding. LinqDataSource views can be selected and updated through a
 * temporary clone that is added to the page and removed again afterwards.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace FarPoint.Web.Spread.Model
{
    /// <summary>
    /// Represents the default sheet data model.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IDataKeySupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, IEditableObjectSupport, IDataSourceSupport, IAggregationSupport, INameSupport, IItemTypeSupport
    {
        #region Methods
        #region Parent Child Handling

        /// <summary>
        /// Handles the parent model's Changed event for a child model, where activeRow is the
        /// parent row this child shows. Row inserts and removals in the parent shift activeRow so
        /// that it keeps pointing at the same parent row. When that row goes away, the child sets
        /// activeRow to -1, stops listening to the parent and raises ModelUpdated to its own
        /// listeners.
        /// </summary>
        private void OnParentChanged(object sender, SheetDataModelEventArgs e)
        {
            switch (e.Type)
            {
                case SheetDataModelEventType.RowsAdded:
                    // Rows inserted at or above the active row push it down by the inserted count;
                    // with activeRow 5 and 2 rows added at row 3, activeRow becomes 7. Rows added
                    // below it leave it unchanged.
                    if (activeRow >= e.Row)
                        activeRow += e.RowCount;
                    break;
                case SheetDataModelEventType.RowsRemoved:
                    // The removed block covers rows e.Row through e.Row + e.RowCount - 1. With Row
                    // 3 and RowCount 3 it covers rows 3 to 5: activeRow 4 falls inside it and the
                    // child detaches, while activeRow 8 lies below it and becomes 5.
                    if (activeRow >= e.Row)
                    {
                        if (activeRow < e.Row + e.RowCount)
                        {
                            // The child's own parent row was deleted, so it detaches. It
                            // unsubscribes so that later parent events no longer reach it, and
                            // raises ModelUpdated so that its view can refresh.
                            activeRow = -1;
                            ((ISheetDataModel)sender).Changed -= new SheetDataModelEventHandler(OnParentChanged);
                            OnChanged(new SheetDataModelEventArgs(-1, -1, 1, -1, SheetDataModelEventType.ModelUpdated));
                        }
                        else
                        {
                            activeRow -= e.RowCount;
                        }
                    }
                    break;
                // Column changes in the parent do not move the active row.
                case SheetDataModelEventType.ColumnsAdded:
                case SheetDataModelEventType.ColumnsRemoved:
                    break;
                case SheetDataModelEventType.ModelUpdated:		// Change the cachedPropertyDescriptors to Null to force for an update
                    cachedPropertyDescriptors = null;
                    itemType = null;
                    // The parent's row count is read after the refresh and checked against
                    // activeRow below.
                    ISheetDataModel pModel = (ISheetDataModel)sender;
                    int pRowCount = pModel.RowCount;
                    // A child with no source of its own asks the parent for the hierarchy data of
                    // its row. parentModel is cleared first because the DataSource setter ignores
                    // assignments while a parent is set. It is then set back from the event
                    // sender.
                    if (dataSource == null)
                    {
                        cachedData = null;
                        // The cast requires the parent to be a DefaultSheetDataModel whenever this
                        // branch runs.
                        IHierarchyData oChild = ((DefaultSheetDataModel)parentModel).GetHierarchyData(ParentRowIndex);
                        if (oChild != null)
                        {
                            parentModel = null;
                            this.DataSource = oChild;
                            parentModel = sender as IChildModelSupport;
                        }
                    }
                    // A refresh can shrink the parent below the active row. For example, if the
                    // parent now has 3 rows and activeRow is 3, the child detaches in the same way
                    // as when its row is removed.
                    if (activeRow >= pRowCount)
                    {
                        activeRow = -1;
                        ((ISheetDataModel)sender).Changed -= new SheetDataModelEventHandler(OnParentChanged);
                        OnChanged(new SheetDataModelEventArgs(-1, -1, 1, -1, SheetDataModelEventType.ModelUpdated));
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Gets or sets the parent sheet data model.
        /// </summary>
        /// <value>An <see cref="IChildModelSupport"/> object that represents
        ///  the parent sheet data model.</value>
        /// <remarks>This member overrides the <see cref="IChildModelSupport.Parent"/> interface member.</remarks>
        public IChildModelSupport Parent
        {
            get
            {
                return parentModel;
            }
            // A null value is ignored, so this setter cannot clear the parent, and assigning the
            // current parent again does nothing. When the parent changes, the child unsubscribes
            // from the old parent, rebuilds its data view and then subscribes to the new one.
            set
            {
                if (value != null)
                {
                    if (value != parentModel)
                    {
                        if (parentModel is ISheetDataModel)
                        {
                            ((ISheetDataModel)parentModel).Changed -= new SheetDataModelEventHandler(OnParentChanged);
                        }
                        parentModel = value;
                        // With create set to true, GetDataView drops the current view and derives
                        // a new one from the new parent. It reads ParentRowIndex and
                        // ParentRelationName, so both are used as they stand at this point. If
                        // activeRow maps to no parent data row, the parent's whole view is kept.
                        GetDataView(true);
                        // The handler is removed before it is added so that the child never ends
                        // up subscribed twice to the same parent.
                        if (value is ISheetDataModel)
                        {
                            ((ISheetDataModel)value).Changed -= new SheetDataModelEventHandler(OnParentChanged);
                            ((ISheetDataModel)value).Changed += new SheetDataModelEventHandler(OnParentChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the index of the selected parent row.
        /// </summary>
        /// <value>An <see cref="Int32"/> that represents 
        /// the index of the selected parent row.</value>
        /// <remarks>This member overrides the <see cref="IChildModelSupport.ParentRowIndex"/> interface member.</remarks>
        public int ParentRowIndex
        {
            get
            {
                // This is -1 after the child has detached because its parent row was removed.
                return activeRow;
            }
        }

        /// <summary>
        /// Gets the name of the relation to the parent sheet data model.
        /// </summary>
        /// <value>A <see cref="String"/> that represents 
        /// the name of the relation to the parent sheet data model.</value>
        /// <remarks>This member overrides the <see cref="IChildModelSupport.ParentRelationName"/> interface member.</remarks>
        public string ParentRelationName
        {
            get
            {
                return relationName;
            }
        }

        /// <summary>
        /// Gets the number of child relations.
        /// </summary>
        /// <value>An <see cref="Int32"/> that represents 
        /// the number of child relations.</value>
        /// <remarks>This member overrides the <see cref="IChildModelSupport.ChildRelationCount"/> interface member.</remarks>
        public int ChildRelationCount
        {
            get 
            {
                // Checks are tried in order and the first match wins. A DataTable returns its
                // ChildRelations count, a source in design mode returns 0, and a hierarchical
                // source or hierarchy data returns 1. Otherwise the count comes from the
                // properties of ItemType.
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    return dataTable.ChildRelations.Count;
                }
                if (dataSource is IComponent && ((IComponent)dataSource).Site != null && ((IComponent)dataSource).Site.DesignMode)
                {
                    return 0;
                }

                System.Web.UI.IHierarchicalDataSource ds = 
                    dataSource as System.Web.UI.IHierarchicalDataSource;
                if (ds != null)
                {
                    return 1;
                }
                System.Web.UI.IHierarchyData hdata = 
                    dataSource as System.Web.UI.IHierarchyData;
                if (hdata != null)
                {
                    return 1;
                }
                Type t = ItemType;
                if (t != null)
                {
                    PropertyDescriptorCollection list = GetProperties(t, true);
                    if (this.AutoGenerateColumns)
                    {
                        return list.Count;
                    }
                    else
                    {
                        int count = 0;
                        foreach (PropertyDescriptor p in list)
                        {
                            bool bFound = false;
                            for (int i=0; i<columns.DataLength; i++)
                            {
                                if (columns[i] is ColumnInfo)
                                {
                                    ColumnInfo ci = (ColumnInfo)columns[i];
                                    if ((p.Name != null) && (ci.ColumnName != null) && (p.Name.Equals(ci.ColumnName)))
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }
                            }
                            if (bFound)
                            {
                                ++count;
                            }
                        }
                        return count;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the name of the child relation at the specified index.
        /// </summary>
        /// <param name="index">Specifies the child relation index.</param>
        /// <returns>Name of the child relation.</returns>
        public string GetChildRelation(int index)
        {
            // When the index is out of range for the table's relations, or there is no table, the
            // method falls through to the item-type lookup below.
            DataTable dataTable = GetDataTable();
            if (dataTable != null && index >= 0 && index < dataTable.ChildRelations.Count)
            {
                return dataTable.ChildRelations[index].RelationName;
            }
            int count = 0;
            Type t = ItemType;
            if (t != null)
            {
                PropertyDescriptorCollection list = GetProperties(t, true);
                // Properties are filtered in the same way as in ChildRelationCount, so index n
                // selects the nth counted property and returns its DisplayName. It returns null
                // when no property matches.
                foreach (PropertyDescriptor p in list)
                {
                    if (!this.AutoGenerateColumns)
                    {
                        bool bFound = false;
                        for (int i = 0; i < columns.DataLength; i++)
                        {
                            if (columns[i] is ColumnInfo)
                            {
                                ColumnInfo ci = (ColumnInfo)columns[i];
                                if ((p.Name != null) && (ci.ColumnName != null) && (p.Name.Equals(ci.ColumnName)))
                                {
                                    bFound = true;
                                    break;
                                }
                            }
                        }
                        if (!bFound)
                        {
                            continue;
                        }
                    }

                    if (index == count)
                    {
                        return p.DisplayName;
                    }
                    ++count;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the data row index from the model row index.
        /// </summary>
        /// <param name="row">Index of the model row.</param>
        /// <returns>Data row index.</returns>
        public int GetDataRowFromModelRow(int row)
        {
            // rowIndexes maps each model row to a data row. The result is -1 outside that range,
            // or when neither this model nor its parent has a data source.
            if (row >= 0 && row < this.rowIndexes.Count && DataSource != null)
            {
                return (int)rowIndexes[row];
            }
            return -1;
        }

        /// <summary>
        /// Gets the model row index based on the data row index.
        /// </summary>
        /// <param name="row">Index of the data row.</param>
        /// <returns>Model row index.</returns>
        public int GetModelRowFromDataRow(int row)
        {
            // This is a linear reverse lookup, and a data row with no mapping comes back
            // unchanged. With rowIndexes [2, 0, 1], data row 0 gives model row 1, while data row 7
            // gives 7.
            for (int i = 0; i < rowIndexes.Count; i++)
            {
                if (row == (int)rowIndexes[i])
                    return i;
            }
            return row;
        }
        #endregion
        #region IDataSource Methods
        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>An <see cref="Object"/> that represents 
        /// the data source.</value>
        /// <remarks>This member overrides the <see cref="IDataSourceSupport.DataSource"/> interface member.</remarks>
        public object DataSource
        {
            get
            {
                // A child without a source of its own reports its parent's source. Callers that
                // read this property, such as UpdateDataSource and CloneDataSource, therefore work
                // on the parent's source for child models.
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
                // An empty DataSet is rejected before the parent check, so the setter throws even
                // for a child model.
                if (value is DataSet)
                {
                    DataSet dataSet = (DataSet)value;
                    if (dataSet.Tables.Count <= 0)
                    {
                        throw new ArgumentException("Data source is empty!");
                    }
                }

                // Assignments are ignored while a parent is set. OnParentChanged clears
                // parentModel for the duration of its own assignment to get past this check.
                if (parentModel != null)
                {
                    return;
                }
                // Assigning the same reference again does nothing: there is no rebind and no
                // event.
                if (dataSource == value)
                {
                    return;
                }
                // Handlers on the old source are removed before it is replaced, so the old list no
                // longer drives this model.
                if (dataSource is IBindingList)
                {
                    ((IBindingList)dataSource).ListChanged -= new ListChangedEventHandler(this.OnDataViewChanged);
                }
                string fullName = null;
                if (dataSource != null)
                {
                    fullName = dataSource.GetType().FullName;
                    // A BindingSource is matched by its full type name, and its DataSourceChanged
                    // event is reached through reflection rather than a typed reference.
                    if (fullName == "System.Windows.Forms.BindingSource")
                    {
                        EventInfo eventInfo = dataSource.GetType().GetEvent("DataSourceChanged");
                        if (eventInfo != null)
                        {
                            eventInfo.RemoveEventHandler(dataSource, new EventHandler(this.OnDataSourceChanged));
                        }
                    }
                }

                dataSource = value;
                cachedPropertyDescriptors = null;
                cachedData = null;
                // Binding lists seed dataLength from their count and report changes through
                // ListChanged. A DataViewManager is excluded here; its rows come from the table
                // view that GetDataView creates.
                if ((dataSource is IBindingList) && !(dataSource is DataViewManager))
                {
                    dataLength = ((IBindingList)dataSource).Count;

                    ((IBindingList)dataSource).ListChanged += new ListChangedEventHandler(OnDataViewChanged);
                }

                Type type = null;
                if (dataSource != null)
                {
                    type = dataSource.GetType();
                    fullName = type.FullName;
                    if (fullName == "System.Windows.Forms.BindingSource")
                    {
                        EventInfo eventInfo = type.GetEvent("DataSourceChanged");
                        if (eventInfo != null)
                        {
                            eventInfo.AddEventHandler(dataSource, new EventHandler(this.OnDataSourceChanged));
                        }
                    }
                }

                // The old view is unhooked and dropped so that GetDataView builds a new one from
                // the new source.
                if (dataView != null)
                {
                    dataView.ListChanged -= new ListChangedEventHandler(OnDataViewChanged);
                }
                dataView = null;
                if (autoGenerateColumns && (columns != null))
                {
                    columns.Clear();
                }

                // Data is loaded along one of these paths. A resolvable DataView gives rows and
                // table columns directly. Hierarchy data or an IDataSource go through DoSelect,
                // whose callback calls ReInit. Any other enumerable that is not a list is passed
                // straight to the select callback. Otherwise the list source is used.
                DataView dv = GetDataView();
                
                if (dv != null)
                {
                    ReInit(dv.Count, dv.Table.Columns.Count);
                }
                else
                {
                    System.Web.UI.IHierarchyData childData = value as System.Web.UI.IHierarchyData;
                    System.Web.UI.IDataSource childDS = value as System.Web.UI.IDataSource;
                    if (childData != null || childDS != null)
                    {
                        DoSelect(childData, childDS, null);
                    }
                    else if (dataSource is IEnumerable && !(dataSource is IList))
                    {
                        OnDataSourceViewSelectCallback((IEnumerable)dataSource);
                    }
                    else
                    {                         
                        IList lis = GetListSource();
                        if (lis != null)
                        {
                            // A list whose items expose no properties still gets one column.
                            ReInit(lis.Count, Math.Max(ItemPropertyCount, 1));
                        }
                    }
                }

                // Listeners get this after any ModelUpdated that the select callback already
                // raised on the DoSelect and enumerable paths.
                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        internal void DoSelect()
        {
            // Passing null arguments makes the core overload build them from the view's
            // capabilities.
            DoSelect((DataSourceSelectArguments)null);
        }

        /// <summary>
        /// The cached descriptors, item type, row data and view are cleared so that GetView asks
        /// the source for a fresh view and the callback rebuilds everything.
        /// </summary>
        internal void DoSelect(DataSourceSelectArguments args)
        {
            cachedPropertyDescriptors = null;
            itemType = null;
            cachedData = null;

            IHierarchyData hdata =
                dataSource as System.Web.UI.IHierarchyData;
            System.Web.UI.IDataSource ds = 
                dataSource as System.Web.UI.IDataSource;

            cachedView = null;

            DoSelect(hdata, ds, args);
        }

        /// <summary>
        /// Runs a select and lets OnDataSourceViewSelectCallback load the rows. The
        /// ignoreDataSourceViewChanged flag is raised for the duration, so view-changed events
        /// fired by the select itself do not start a nested reselect. It is lowered on normal exit
        /// and before rethrowing.
        /// </summary>
        private void DoSelect(IHierarchyData hdata, System.Web.UI.IDataSource ds, DataSourceSelectArguments args)
        {
            ignoreDataSourceViewChanged = true;
            if (hdata != null)
            {
                // Hierarchy data loads its direct children as the rows.
                IHierarchicalEnumerable ie = hdata.GetChildren();
                OnDataSourceViewSelectCallback(ie);
            }
            else if (ds != null)
            {
                IHierarchicalDataSource hierarchicalDs =
                    ds as IHierarchicalDataSource;
                if (hierarchicalDs != null)
                {
                    // A hierarchical source is read at its root, using the empty view path.
                    HierarchicalDataSourceView view = hierarchicalDs.GetHierarchicalView(string.Empty);
                    IHierarchicalEnumerable ie = view.Select();
                    OnDataSourceViewSelectCallback(ie);
                }
                else
                {

                    // A flat source uses the cached view for DataMember, or the parent's view for
                    // a child model. A missing view throws.
                    DataSourceView view = GetView();
                    if (view == null)
                    {
                        throw new InvalidOperationException("DataControl_ViewNotFound");
                    }

                    IDataSource tempLinqDataSource = null;
                    // A LinqDataSourceView is matched by type name. When cloneDataSource is set,
                    // the select runs against a temporary clone instead. Errors while cloning are
                    // swallowed and the original view is kept.
                    if (view.GetType().Name == "LinqDataSourceView")
                    {
                        try
                        {
                            if (cloneDataSource)
                            {
                                tempLinqDataSource = CloneDataSource((IDataSource)this.DataSource);
                            }
                            if (tempLinqDataSource != null)
                            {
                                view = tempLinqDataSource.GetView("");
                            }
                        }
                        catch 
                        { 
                        }
                    }


                    // Caller-supplied arguments are used as given; otherwise paging and
                    // total-count requests are derived from the view.
                    if (args == null)
                    {
                        args = CreateDataSourceSelectArguments(view);
                    }

                    /**
                     * Bind to the DataSourceView. This will launch a process the identify the data.
                     */
                    try
                    {
                        // Select delivers its rows through the callback. TotalRowCount is read
                        // once Select returns, and it holds a value only if the view agreed to
                        // retrieve it.
                        view.Select(args, new DataSourceViewSelectCallback(this.OnDataSourceViewSelectCallback));
                        this.totalRowCount = args.TotalRowCount;
                    }
                    catch 
                    {
                        // Someone changed the LinqDataSource during paging or other operation.
                        // We need to clone the new one
                        if (!this.cloneDataSource && view.GetType().Name == "LinqDataSourceView")
                        {
                            try
                            {
                                tempLinqDataSource = CloneDataSource((IDataSource)this.DataSource);
                                if (tempLinqDataSource != null)
                                {
                                    view = tempLinqDataSource.GetView("");
                                }
                            }
                            catch { }
                            // This retry runs without its own handler. It uses the clone's view
                            // when cloning succeeded and the original view otherwise.
                            view.Select(args, new DataSourceViewSelectCallback(this.OnDataSourceViewSelectCallback));
                            this.totalRowCount = args.TotalRowCount;
                        }
                        else
                        {
                            // For other failures, the temporary clone is removed and the flag is
                            // lowered before the original exception propagates.
                            RemoveDataSource(tempLinqDataSource);
                            this.ignoreDataSourceViewChanged = false;
                            throw;
                        }
                    }

                    // The temporary clone is removed from the page once the select has finished.
                    RemoveDataSource(tempLinqDataSource);
                }
            }
            this.ignoreDataSourceViewChanged = false;

        }

        private void RemoveDataSource(IDataSource ds)
        {
            // Only a LinqDataSource, matched by type name, is removed; it is taken out of its
            // parent control's Controls. A null argument does nothing.
            if (ds != null && ds.GetType().Name == "LinqDataSource")
            {
                Control ctl = (Control)ds;
                ctl.Parent.Controls.Remove(ctl);
            }
        }

        /// <summary>
        /// Returns a non-Linq source unchanged. For a LinqDataSource it creates a new instance
        /// through reflection from the same assembly and adds it to the page. It then copies the
        /// query, clause and enable settings and the parameter collections listed below, and
        /// returns the new instance, which callers later pass to RemoveDataSource.
        /// </summary>
        private IDataSource CloneDataSource(System.Web.UI.IDataSource ds)
        {
            if (ds == null) return null;
            if (ds.GetType().Name == "LinqDataSource")
            {
                IDataSource tempLinqDataSource = ds.GetType().Assembly.CreateInstance("System.Web.UI.WebControls.LinqDataSource") as IDataSource;
                if (tempLinqDataSource != null)
                {
                    // The page is taken from this.DataSource, which for a child model is the
                    // parent's source control.
                    Control dataControl = this.DataSource as Control;
                    dataControl.Page.Controls.Add((Control)tempLinqDataSource);
                    CopyProperty(ds, tempLinqDataSource, "ContextTypeName");
                    CopyProperty(ds, tempLinqDataSource, "TableName");
                    CopyProperty(ds, tempLinqDataSource, "OrderBy");
                    CopyProperty(ds, tempLinqDataSource, "GroupBy");
                    CopyProperty(ds, tempLinqDataSource, "OrderGroupsBy");
                    CopyProperty(ds, tempLinqDataSource, "Select");
                    CopyProperty(ds, tempLinqDataSource, "Where");
                    CopyProperty(ds, tempLinqDataSource, "AutoGenerateOrderByClause");
                    CopyProperty(ds, tempLinqDataSource, "AutoGenerateWhereClause");

                    CopyProperty(ds, tempLinqDataSource, "EnableDelete");
                    CopyProperty(ds, tempLinqDataSource, "EnableInsert");
                    CopyProperty(ds, tempLinqDataSource, "EnableUpdate");

                    CopyCollectionProperty(ds, tempLinqDataSource, "WhereParameters");
                    CopyCollectionProperty(ds, tempLinqDataSource, "DeleteParameters");
                    CopyCollectionProperty(ds, tempLinqDataSource, "GroupByParameters");
                    CopyCollectionProperty(ds, tempLinqDataSource, "InsertParameters");
                    CopyCollectionProperty(ds, tempLinqDataSource, "OrderByParameters");
                    CopyCollectionProperty(ds, tempLinqDataSource, "OrderGroupsByParameters");
                    CopyCollectionProperty(ds, tempLinqDataSource, "SelectParameters");
                    CopyCollectionProperty(ds, tempLinqDataSource, "UpdateParameters");

                    ds = tempLinqDataSource;
                }
            }
            return ds;
        }

        /// <summary>
        /// Assigns the source property's current value to the property of the same name on the
        /// destination. It does nothing if either object or the name is null, or if either type
        /// lacks the property.
        /// </summary>
        private void CopyProperty(object src, object dest, string pname)
        {
            if (src == null || dest == null || pname == null)
                return;

            PropertyInfo destPi = dest.GetType().GetProperty(pname);
            PropertyInfo srcPi = src.GetType().GetProperty(pname);
            if (destPi != null && srcPi != null)
            {
                destPi.SetValue(dest, srcPi.GetValue(src, null), null);
            }
        }

        /// <summary>
        /// Adds each Parameter in the source's named ParameterCollection to the destination's
        /// collection of the same name.
        /// </summary>
        private void CopyCollectionProperty(object src, object dest, string pname)
        {
            if (src == null || dest == null || pname == null)
                return;

            PropertyInfo srcPi = src.GetType().GetProperty(pname);
            PropertyInfo destPi = dest.GetType().GetProperty(pname);
            ParameterCollection srcParams = srcPi.GetValue(src, null) as ParameterCollection;
            ParameterCollection destParams = destPi.GetValue(dest, null) as ParameterCollection;
            foreach(Parameter p in srcParams)
            {
                destParams.Add(p);
            }
        }

        private DataSourceView GetView()
        {
            // Child models defer to their parent, so the root model's view serves the whole
            // hierarchy.
            if (parentModel != null && parentModel is DefaultSheetDataModel)
            {
                return ((DefaultSheetDataModel)parentModel).GetView();
            }
            // The view is fetched once and cached until DoSelect or OnDataSourceViewChanged clears
            // it. A null DataMember is treated as the default, empty view name.
            if (cachedView == null)
	        {
		        string dataMemberInternal = DataMember;
                if (dataMemberInternal == null)
                {
                    dataMemberInternal = string.Empty;
                }
                System.Web.UI.IDataSource ds = dataSource as System.Web.UI.IDataSource;
                if (ds != null)
                {
                    cachedView = ds.GetView(dataMemberInternal);
                    // Removing the handler before adding it keeps one subscription per view.
                    // Sources that are not an IDataSource leave cachedView null.
                    cachedView.DataSourceViewChanged -= new EventHandler(OnDataSourceViewChanged);
                    cachedView.DataSourceViewChanged += new EventHandler(OnDataSourceViewChanged);
                }
	        }
	        return cachedView;
        }

        /// <summary>
        /// Gets or sets whether the View needs to <b>Select</b> again when <see cref="OnDataSourceViewChanged"/> method is called.
        /// </summary>
        public bool IgnoreDataSourceViewChanged
        {
            // DoSelect sets and clears this same flag around each select. If a caller leaves it
            // true, changes reported by the view no longer trigger a reselect.
            get { return ignoreDataSourceViewChanged; }
            set { ignoreDataSourceViewChanged = value; }
        }

        /// <summary>
        /// DataSourceViewDataSourceViewChanged handling
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnDataSourceViewChanged(object sender, EventArgs e)
        {
            // When the view reports a change, the caches are cleared and data is selected again
            // with freshly built arguments, unless the flag is set.
            if (!ignoreDataSourceViewChanged)
            {
                cachedPropertyDescriptors = null;
                itemType = null;
                cachedData = null;

                IHierarchyData hdata =
                    dataSource as System.Web.UI.IHierarchyData;
                System.Web.UI.IDataSource ds =
                    dataSource as System.Web.UI.IDataSource;

                cachedView = null;

                DoSelect(hdata, ds, null);
            }

        }

        private void OnDataSourceViewSelectCallback(IEnumerable data)
        {
            cachedPropertyDescriptors = null;
            // Lists are kept as they are. Any other enumerable is wrapped in a CachedList that is
            // tied to the current view.
            if (data is IList)
            {
                this.cachedData = data;
            }
            else
            {
                this.cachedData = new CachedList(data, this.GetView());
            }
            // The row count comes from the collection when there is one, otherwise from the
            // wrapping CachedList. At least one column is kept.
            ICollection col = data as ICollection;
            if (col != null)
            {
                ReInit(col.Count, Math.Max(ItemPropertyCount, 1));
            }
            else
            {
                ReInit(((CachedList)cachedData).Count, Math.Max(ItemPropertyCount, 1));
            }
            OnChanged(new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));
        }

        internal IPagingSupport GetPagingSupport()
        {
            // A single DataSourcePaging is created lazily and reused for the life of the model.
            if (this.pagingSupport == null)
            {
                this.pagingSupport = new DataSourcePaging(this);
            }
            return this.pagingSupport;
        }

        protected DataSourceSelectArguments CreateDataSourceSelectArguments(DataSourceView dview)
        {
            // The arguments always declare support for paging and total-row retrieval; the view's
            // own abilities decide what is actually requested.
            DataSourceSelectArguments args = new DataSourceSelectArguments();
            args.AddSupportedCapabilities(DataSourceCapabilities.Page);
            args.AddSupportedCapabilities(DataSourceCapabilities.RetrieveTotalRowCount);

            if (dview.CanRetrieveTotalRowCount)
            {
                args.RetrieveTotalRowCount = true;
            }

            // A view that can page, other than a LinqDataSourceView, receives the stored window.
            // For example, maximumRows 20 and startRowIndex 40 request rows 40 to 59. A
            // maximumRows of 0 or less leaves MaximumRows at its default.
            if (dview.CanPage && dview.GetType().Name != "LinqDataSourceView")
            {
                if (maximumRows > 0)
                {
                    args.MaximumRows = maximumRows;
                }
                args.StartRowIndex = startRowIndex;
            }
            else
            {
                // Otherwise the full range is requested, starting at row 0 with MaximumRows set to
                // -1.
                args.StartRowIndex = 0;
                args.MaximumRows = -1;
            }
            return args;
        }

        /// <summary>
        /// Writes one cell edit back through the source view's Update. The row's key entry from
        /// GetKey supplies the "key" and "value" dictionaries. The new values are a snapshot of the
        /// "value" dictionary, while the old values have the edited column replaced by oldValue.
        /// For example, a stored value Name "B" and oldValue "A" send new Name "B" and old Name
        /// "A".
        /// </summary>
        private void UpdateDataSource(int row, int column, object value, object oldValue)
        {
           IDataSource dataSource = this.DataSource as IDataSource;
            if (dataSource != null)
            {
                DataSourceView tempView = dataSource.GetView("");
                IDataSource tempLinqDataSource = null;
                // A LinqDataSource is updated through a temporary clone. If cloning fails, the
                // plain view obtained above is used.
                if (dataSource.GetType().Name == "LinqDataSource")
                {
                    try
                    {
                        tempLinqDataSource = CloneDataSource(dataSource);
                        tempView = tempLinqDataSource.GetView("");
                    }
                    catch { }
                }
                // Unbound columns have nothing to write back.
                if (!IsColumnBound(column))
                {
                    return;
                }
                IDictionary newValues = new Hashtable();
                IDictionary oldKeys = null;
                IDictionary oldValues = null;
                // Rows without a key entry are skipped.
                Hashtable key = GetKey(row) as Hashtable;
                if (key == null)
                {
                    return;
                }
                oldKeys = key["key"] as IDictionary;
                oldValues = key["value"] as IDictionary;
                if (oldValues != null)
                {
                    foreach (String cKey in oldValues.Keys)
                    {
                        newValues.Add(cKey, oldValues[cKey]);
                    }
                }
                // Model indexes are mapped to data indexes; if either mapping gives a negative
                // value, nothing is sent.
                int column2 = GetDataColumnFromModelColumn(column);
                int row2 = GetDataRowFromModelRow(row);
                if (column2 >= 0 && row2 >= 0)
                {
                    // The edited field is the ItemType property at the data column index, and its
                    // name is the dictionary key that receives oldValue.
                    PropertyDescriptor property = GetProperties(ItemType, false)[column2];
                    oldValues.Remove(property.Name);
                    oldValues.Add(property.Name, oldValue);
                    // The temporary clone is removed only after Update has returned.
                    tempView.Update(oldKeys, newValues, oldValues, new DataSourceViewOperationCallback(dataSourceCallback));
                    if (tempLinqDataSource != null)
                    {
                        RemoveDataSource(tempLinqDataSource);
                    }
                }
            }
        }

        /// <summary>
        /// Returning false for an update exception leaves it unhandled, so the view rethrows it.
        /// </summary>
        private bool dataSourceCallback(int rows, Exception e)
        {
            return e == null;
        }
      #endregion
        #region IArraySupport

        private bool IsBindableType(Type type)
		{
			// Only primitives, types that IsNullable accepts, string, DateTime, decimal and Guid
			// count as bindable.
			return (type.IsPrimitive || IsNullable(type) || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal) || type == typeof(Guid));
        }
 
        #endregion
        #region IDataKeySupport
        /// <summary>
        /// Gets or sets the name used to look up data on data source. Not in action for a dissociative sheet data model.
        /// </summary>
        /// <returns>A name of the data source.</returns>
        public string DataMember
        {
            get
            {
                return dataMember;
            }
            set
            {
                // The name and cleared caches are stored even when there is no source yet, so a
                // later DataSource assignment picks them up. In that case the method returns
                // before rebinding and no event is raised.
                dataMember = value;
                cachedPropertyDescriptors = null;
                itemType = null;
                if (dataSource == null)
                {
                    return;
                }
                if (dataView != null)
                {
                    dataView.ListChanged -= new ListChangedEventHandler(this.OnDataViewChanged);
                }
                dataView = null;
                if (autoGenerateColumns && (columns != null))
                {
                    columns.Clear();
                }

                // The rebuild follows the DataSource setter. A DataView is used when one resolves.
                // An IDataSource must yield a view, or the setter throws, and then data is
                // selected again with select errors swallowed. Any other source falls back to the
                // list source.
                DataView dv = GetDataView();

                if (dv != null)
                {
                    ReInit(dv.Count, dv.Table.Columns.Count);
                }
                else
                {
                    System.Web.UI.IDataSource ds = dataSource as System.Web.UI.IDataSource;
                    if (ds != null)
                    {
                        DataSourceView view = GetView();
                        if (view == null)
                        {
                            throw new InvalidOperationException("DataControl_ViewNotFound");
                        }
                        try
                        {
                            DoSelect();
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        IList lis = GetListSource();
                        if (lis != null)
                        {
                            ReInit(lis.Count, Math.Max(ItemPropertyCount, 1));
                        }
                    }
                }

                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        /// <summary>
        /// Gets or sets the key field used to look up data keys.
        /// </summary>
        /// <value>
        /// An <see cref="Object"/> that represents the key field. 
        /// The object is typically a <see cref="String"/>. 
        /// </value>
        public object DataKeyField
        {
            get
            {
                return dataKeyField;
            }
            set
            {
                dataKeyField = value;
            }
        }
      
      #endregion
        #region IItemTypeSupport

        /// <summary>
        /// Gets or sets the data item type.
        /// </summary>
        /// <returns>A type that indicates the data item type.</returns>
		public Type ItemType
		{
			get
			{
				// The cached type is returned first. For an array, the element type is used; for
				// example, string[] gives string, which is cached together with isNullable.
				if (itemType != null)
				{
					return itemType;
				}
                IList list = GetListSource();
                if (list != null)
                {
                    Type elementType = list.GetType().GetElementType();
                    if (elementType != null)
                    {
                        isNullable = IsNullable(elementType);
                        itemType = elementType;
                        return elementType;
                    }
                    try
                    {
                            // A typed Item(int) indexer gives the type; for example,
                            // List<Customer> gives Customer. This result is returned without being
                            // cached.
                            PropertyInfo property = list.GetType().GetProperty("Item", new Type[] { typeof(Int32) });
                            if (property != null && !property.PropertyType.Equals(typeof(System.Object)))
                            {
                                return property.PropertyType;
                            }
                            // For untyped lists such as ArrayList, the runtime type of the first
                            // non-null item is used and cached. Reflection errors are swallowed,
                            // and an empty or all-null list yields null.
                            foreach (Object item in list)
                            {
                                if (item != null)
                                {
                                    elementType = item.GetType();
                                    isNullable = IsNullable(elementType);
                                    itemType = elementType;
                                    return elementType;
                                }
                            }
                    }
                    catch
                    {
                    }
                }
				return null;
			}
			set
			{
                // An explicit type replaces the inferred one and clears the cached descriptors.
                // The list is then reinitialised with at least one column, and ModelUpdated is
                // raised.
                cachedPropertyDescriptors = null;
                itemType = value;
                isNullable = IsNullable(itemType);
                IList list = GetListSource();
                if (list != null)
                {
                    ReInit(list.Count, Math.Max(ItemPropertyCount, 1));
                }
                FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
			}
		}
      #endregion
        #region Other Methods
        private DataSet GetDataSet()
        {
            // A DataSet is taken directly, from a DataViewManager, or from a BindingSource whose
            // DataSource property holds one. Anything else gives null.
            if (dataSource is System.Data.DataSet)
            {
                return (DataSet)dataSource;
            }
            if (dataSource is System.Data.DataViewManager)
            {
                return ((DataViewManager)dataSource).DataSet;
            }
            if (dataSource != null)
            {
                String s = dataSource.GetType().FullName;
                if (s == "System.Windows.Forms.BindingSource")
                {
                    PropertyInfo pi = dataSource.GetType().GetProperty("DataSource");
                    Object obj = null;
                    if (pi != null)
                    {
                        obj = pi.GetValue(dataSource, null);
                    }
                    if (obj is System.Data.DataSet)
                    {
                        return (DataSet)obj;
                    }
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Gets the data view for this Spread sheet model.
        /// </summary>
        /// <returns>A <see cref="DataView"/> that represents the data view for this Spread sheet model.</returns>
        public DataView GetDataView()
        {
            return GetDataView(false);
        }

        /// <summary>
        /// Gets the data view for this Spread sheet model.
        /// If create method is called, gets a new data view for this Spread sheet model.
        /// </summary>
        /// <returns>A <see cref="System.Data.DataView"/> that represents the data view for this Spread sheet model.</returns>
        public DataView GetDataView(bool create)
        {
            string filter = null;
            string sort = null;
            DataViewRowState rowState = DataViewRowState.None;
            bool resetRowStateFilter = false;

            // The cached view is returned unless a new one is requested.
            if (dataView != null && !create)
            {
                return dataView;
            }

            if (dataView != null)
            {
                // When the view is recreated, its RowFilter, Sort and RowStateFilter are saved and
                // applied to the new view further down, so rebuilding keeps the current filtering
                // and ordering.
                if (create)
                {
                    dataView.ListChanged -= new ListChangedEventHandler(this.OnDataViewChanged);
                    filter = dataView.RowFilter;
                    sort = dataView.Sort;
                    rowState = dataView.RowStateFilter;
                    resetRowStateFilter = true;
                    dataView = null;
                }
            }

            // A child recreates its parent's view and narrows it below to the rows related to its
            // parent row.
            if (parentModel != null)
            {
                if (parentModel is IDataSourceSupport)
                {
                    dataView = ((IDataSourceSupport)parentModel).GetDataView(true);
                }
            }
            else
            {
                // For a root model, later checks can replace earlier results: a BindingSource's
                // List, if it is a DataView, then a table view from a DataSet, then a DataTable
                // source, then a DataView source.
                if (dataSource != null)
                {
                    String s = dataSource.GetType().FullName;
                    if (s == "System.Windows.Forms.BindingSource")
                    {
                        PropertyInfo pi = dataSource.GetType().GetProperty("List");
                        Object obj = null;
                        if (pi != null)
                        {
                            obj = pi.GetValue(dataSource, null);
                        }
                        if (obj is System.Data.DataView)
                        {
                            dataView = (DataView)obj;
                        }
                    }
                }
                if (dataView == null)
                {
                    DataSet dataSet = GetDataSet();
                    if (dataSet != null)
                    {
                        if (dataSet.Tables.Count == 0)
                        {
                            return null;
                        }
                        System.Data.DataViewManager manager = dataSet.DefaultViewManager;
                        if (dataSource is System.Data.DataViewManager)
                        {
                            manager = (DataViewManager)dataSource;
                        }
                        // The table is looked up by the exact DataMember name. Failing that, the
                        // text before the first dot is tried, so "Orders.Lines" selects the table
                        // "Orders". Otherwise, or when DataMember is null, the first table is
                        // used.
                        if (dataMember != null)
                        {
                            if (dataSet.Tables.Contains(dataMember))
                            {
                                dataView = manager.CreateDataView(dataSet.Tables[dataMember]);
                            }
                            else
                            {
                                int pos = dataMember.IndexOf(".");
                                string tbl = pos > -1 ? dataMember.Substring(0, pos) : null;
                                if (tbl != null && dataSet.Tables.Contains(tbl))
                                {
                                    dataView = manager.CreateDataView(dataSet.Tables[tbl]);
                                }
                                else
                                {
                                    dataView = manager.CreateDataView(dataSet.Tables[0]);
                                }
                            }
                        }
                        else
                        {
                            dataView = manager.CreateDataView(dataSet.Tables[0]);
                        }
                    }
                    if (dataSource != null && dataSource is DataTable)
                    {
                        // A table that belongs to no DataSet is placed in a new one. The view then
                        // comes from its DefaultView's manager when there is one, and from
                        // DefaultView otherwise.
                        if (((DataTable)dataSource).DataSet == null)
                        {
                            DataSet dataSetTmp = new DataSet();
                            dataSetTmp.Tables.Add((DataTable)dataSource);
                        }
                        if (((DataTable)dataSource).DefaultView.DataViewManager != null)
                        {
                            dataView = ((DataTable)dataSource).DefaultView.DataViewManager.CreateDataView((DataTable)dataSource);
                        }
                        else
                        {
                            dataView = ((DataTable)dataSource).DefaultView;
                        }
                    }
                    if (dataSource != null && dataSource is DataView)
                    {
                        dataView = (DataView)dataSource;
                    }
                }
            }

            if (dataView != null && parentModel != null && parentModel is IDataSourceSupport)
            {
                // The parent's model row is mapped to a data row. With a valid row and a non-empty
                // relation name, the view becomes that row's child view; for example, parent data
                // row 5 yields the rows related to dataView[5].
                int parentDataRow = ((IDataSourceSupport)parentModel).GetDataRowFromModelRow(ParentRowIndex);
                if (parentDataRow >= 0 && parentDataRow < dataView.Count && ParentRelationName != null && ParentRelationName.Length > 0)
                {
                    dataView = dataView[parentDataRow].CreateChildView(ParentRelationName);
                }
            }

            if (dataView != null)
            {
                // Saved settings are applied again only when they are non-empty or differ, which
                // avoids resetting the new view needlessly.
                if (filter != null && filter.Length > 0)
                {
                    dataView.RowFilter = filter;
                }
                if (sort != null && sort.Length > 0)
                {
                    dataView.Sort = sort;
                }
                if (resetRowStateFilter && !rowState.Equals(dataView.RowStateFilter))
                {
                    dataView.RowStateFilter = rowState;
                }
                // dataLength follows the current view's row count each time the view is built.
                dataLength = dataView.Count;
                // DataView.ListChanged does not support multicast delegates.
                dataView.ListChanged -= new ListChangedEventHandler(OnDataViewChanged);
                dataView.ListChanged += new ListChangedEventHandler(OnDataViewChanged);
            }
            return dataView;
        }

        /// <summary>
        /// Gets the data table for this Spread sheet model.
        /// </summary>
        /// <returns>A <see cref="DataTable"/> that represents the data table for this Spread sheet model.</returns>
        public DataTable GetDataTable()
        {
            // For a child model, this is the table behind the child view, that is, the related
            // child table.
            DataView dataView = GetDataView();
            if (dataView != null)
            {
                return dataView.Table;
            }
            return null;
        }

        /// <summary>
        /// Gets the data column type.
        /// </summary>
        /// <param name="column">Specifies the index of the data column.</param>
        /// <returns>A <see cref="Type"/> that represents the data column type.</returns>
        public Type GetDataColumnType(int column)
        {
            // An out-of-range column throws. Otherwise the type comes from the mapped DataTable
            // column, then from the list item's property, then from the column's ColumnInfo, and
            // null if none applies.
            if (column < 0 || column >= ColumnCount)
            {
                throw new IndexOutOfRangeException("Invalid column index: " + column);
            }
            if (0 <= column && column < ColumnCount)
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dataColumn = GetDataColumnFromModelColumn(column);
                    if (dataColumn >= 0)
                    {
                        return dataTable.Columns[dataColumn].DataType;
                    }
                }
                IList list = GetListSource();
                if (list != null)
                {
                    // A list whose items have no properties returns null at once, without checking
                    // ColumnInfo.
                    if (ItemPropertyCount == 0)
                    {
                        return null;
                    }
                    Type modelType = ItemType;
                    PropertyDescriptorCollection props = GetProperties(modelType, false);
                    int dataColumn = GetDataColumnFromModelColumn(column);
                    if (dataColumn >= 0 && dataColumn < props.Count)
                    {
                        return props[dataColumn].PropertyType;
                    }
                }
                if (columns.Length > column && columns[column] is ColumnInfo)
                {
                    return ((ColumnInfo)columns[column]).DataType;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the data column name.
        /// </summary>
        /// <param name="column">Specifies the index of the data column.</param>
        /// <returns>A <see cref="String"/> that represents the data column name.</returns>
        public string GetDataColumnName(int column)
        {
            // This uses the same order as GetDataColumnType: the DataTable column name, then the
            // item property Name, then the ColumnInfo ColumnName.
            if (column < 0 || column >= ColumnCount)
            {
                throw new IndexOutOfRangeException("Invalid column index: " + column);
            }
            if (0 <= column && column < ColumnCount)
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dataColumn = GetDataColumnFromModelColumn(column);
                    if (dataColumn >= 0)
                    {
                        return dataTable.Columns[dataColumn].ColumnName;
                    }
                }
                IList list = GetListSource();
                if (list != null)
                {
                    if (ItemPropertyCount == 0)
                    {
                        return null;
                    }
                    Type modelType = ItemType;
                    PropertyDescriptorCollection props = GetProperties(modelType, false);
                    int dataColumn = GetDataColumnFromModelColumn(column);
                    if (dataColumn >= 0 && dataColumn < props.Count)
                    {
                        return props[dataColumn].Name;
                    }
                }
                if (columns.Length > column && columns[column] is ColumnInfo)
                {
                    return ((ColumnInfo)columns[column]).ColumnName;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the data column caption.
        /// </summary>
        /// <param name="column">Specifies the index of the data column.</param>
        /// <returns>A <see cref="String"/> that represents the data column caption.</returns>
        public string GetDataColumnCaption(int column)
        {
            // This uses the same order, but returns the table column's Caption or the property's
            // DisplayName. For the ColumnInfo case it returns ColumnName.
            if (column < 0 || column >= ColumnCount)
            {
                throw new IndexOutOfRangeException("Invalid column index: " + column);
            }
            if (0 <= column && column < ColumnCount)
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dataColumn = GetDataColumnFromModelColumn(column);
                    if (dataColumn >= 0)
                    {
                        return dataTable.Columns[dataColumn].Caption;
                    }
                }
                IList list = GetListSource();
                if (list != null)
                {
                    if (ItemPropertyCount == 0)
                    {
                        return null;
                    }
                    Type modelType = ItemType;
                    PropertyDescriptorCollection props = GetProperties(modelType, false);
                    int dataColumn = GetDataColumnFromModelColumn(column);
                    if (dataColumn >= 0 && dataColumn < props.Count)
                    {
                        return props[dataColumn].DisplayName;
                    }
                }
                if (columns.Length > column && columns[column] is ColumnInfo)
                {
                    return ((ColumnInfo)columns[column]).ColumnName;
                }
            }
            return null;
        }

        #endregion
        #region IRangeSupport

        /// <summary>
        /// Gets a value indicating whether the indexes of partial data are used.
        /// </summary>
        /// <value><c>true</c> if partial data is used; otherwise, <c>false</c>.</value>
        /// <remarks>This member overrides the <see cref="IRangeSupport.UseRowIndex"/> interface member.</remarks>
        public bool UseRowIndex
        {
            get
            {
                // This is always true for this model.
                return true;
            }
        }

      #endregion
        #endregion

    }

}
