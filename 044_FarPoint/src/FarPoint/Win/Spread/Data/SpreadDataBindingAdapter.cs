/*
 * Connects a data source to a named sheet of a RalraNo control. Whenever the control, sheet name,
 * data source, data member or range changes, it tears down and rebuilds a SpreadDataView and a
 * SpreadBindingConnector. The connector pushes source changes into the view. This class handles
 * the other direction: it listens to the view's ListChanged and applies inserts, deletes and moves
 * to the bound DataTable or IList, or writes edited rows back through SaveRow. SuppressListChanged
 * is shared with the connector so that rows the connector writes into the view are not sent back.
 * BeginInit and EndInit hold off the rebuild until all properties are set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;


namespace FarPoint.Win.Spread.Data
{
    [ToolboxItem(false)]
    public class SpreadDataBindingAdapter : Component, IBindableComponent, ISupportInitializeNotification 
    {
        #region Fields

        /// <summary>
        /// True between BeginInit and EndInit. While it is set, ResetBinding returns at once, so
        /// property setters do not rebuild the binding.
        /// </summary>
        bool _isInitializing = false;
        bool _isInitialized = false;
        RalraNo _spread = null;
        string _sheetName = null;
        SpreadDataView _spreadDataView = null;
        object _dataSource = null;
        string _dataMember = null;
        BindingContext _bindingContext = null;
        ControlBindingsCollection _dataBindings = null;
        SpreadBindingConnector _dataBindingConnection = null;
        /// <summary>
        /// Shared suppression flag, read by _spreadDataView_ListChanged and set by the connector
        /// while it writes source data into the view.
        /// </summary>
        bool _isInternalSetting = false;
        /// <summary>
        /// Holds one ICellType per SpreadDataView column, in column order. LoadColumnCellTypes
        /// rebuilds it on each rebind.
        /// </summary>
        ArrayList _columnCellType = new ArrayList();
        /// <summary>
        /// The range used to build the next mapper. The getter overwrites it with the live mapper's
        /// range whenever a view exists.
        /// </summary>
        MapperInfo _mapperInfo = new MapperInfo(0,0,0,0);
        bool _autoGenerateRow = true;
        EventHandler Initialized_;
        bool _dataAutoCellTypes = true;

        #endregion
        #region Constructor
        public SpreadDataBindingAdapter()
        {
        }
        #endregion

        #region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(MapperInfo), "0, 0, 0, 0")]
        [FpDescription("SpreadDataBindingAdapter.MapperInfoPropDesc")]
        public MapperInfo MapperInfo
        {
            get 
            {
                // With a live view, the range is read back from the mapper's CellRange and cached
                // in _mapperInfo, so it reflects the mapper actually in use. The casts expect the
                // DefaultSpreadDataViewMapper that CreateMapperFromMapperInfo creates.
                if (_spreadDataView != null && _spreadDataView.Mapper != null)
                {
                    MapperInfo mapperInfo = new MapperInfo();

                    mapperInfo.Row = ((DefaultSpreadDataViewMapper)(_spreadDataView.Mapper)).CellRange.Row;
                    mapperInfo.Column = ((DefaultSpreadDataViewMapper)(_spreadDataView.Mapper)).CellRange.Column;
                    mapperInfo.RowCount = ((DefaultSpreadDataViewMapper)(_spreadDataView.Mapper)).CellRange.RowCount;
                    mapperInfo.ColumnCount = ((DefaultSpreadDataViewMapper)(_spreadDataView.Mapper)).CellRange.ColumnCount;

                    _mapperInfo = mapperInfo;

                    return mapperInfo;
                }
                else
                    return _mapperInfo; 
            }
            set
            {                
                if (_mapperInfo == null)
                    throw new System.ArgumentNullException();

                // Compares by value, so assigning an equal range (for example a new 0,0,0,0 over
                // the default) keeps the current binding.
                if (!_mapperInfo.Equals(value))
                {
                    _mapperInfo = value;
                    ResetBinding();
                }
            }
        }

        [DefaultValue(null)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [AttributeProvider(typeof(IListSource))]
        [Category("Data")]
        [FpDescription("SpreadDataBindingAdapter.DataSourcePropDesc")]
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                // Uses reference comparison, so assigning the same object again does nothing. Any
                // other value rebuilds the whole binding through ResetBinding.
                if (_dataSource != value)
                {
                    _dataSource = value;
                    ResetBinding();
                }
            }
        }

        [DefaultValue("")]
        [Editor("System.Windows.Forms.Design.DataMemberListEditor", typeof(UITypeEditor))]
        [Category("Data")]
        [FpDescription("SpreadDataBindingAdapter.DataMemberPropDesc")]
        public string DataMember
        {
            get { return _dataMember; }
            set
            {
                if (_dataMember != value)
                {
                    _dataMember = value;
                    ResetBinding();
                }
            }
        }

        [DefaultValue(null)]
        [FpDescription("SpreadDataBindingAdapter.SpreadPropDesc")]
        [RefreshProperties(RefreshProperties.All)]
        public RalraNo Spread
        {
            get { return _spread; }
            set
            {
                if (_spread != value)
                {
                    _spread = value;
                    ResetBinding();
                }
            }
        }

        [TypeConverter(typeof(SheetNameConverter))]
        [DefaultValue("")]
        [FpDescription("SpreadDataBindingAdapter.SheetNamePropDesc")]
        public string SheetName
        {
            get { return _sheetName; }
            set
            {
                if (_sheetName != value)
                {
                    _sheetName = value;
                    ResetBinding();
                }
            }
        }

        [DefaultValue(true)]
        public bool DataAutoCellTypes
        {
            // The connector reads this on every row load and on every clear. Changing it does not
            // rebind, so it takes effect from the next load.
            get { return _dataAutoCellTypes; }
            set { _dataAutoCellTypes = value; }
        }

        [DefaultValue(true)]
        public bool AutoGenerateRow
        {
            get { return _autoGenerateRow; }
            set 
            { 
                _autoGenerateRow = value;
                // Also pushed to the live connector, so its next LoadAllRows sees the new value. A
                // rebind copies it again from the field.
                if (_dataBindingConnection != null)
                    _dataBindingConnection.AutoGenerateRows = value;
            }
        }

        #endregion
        #region Internal Properties
        internal bool SuppressListChanged
        {
            get { return _isInternalSetting; }
            set { _isInternalSetting = value; }
        }

        internal SpreadDataView CurrentDataView
        {
            get { return _spreadDataView; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Rebuilds the whole binding in a fixed order. First it detaches and disposes the old view
        /// and disposes the old connector. It stops if anything required is missing. Otherwise it
        /// creates a view whose mapper comes from _mapperInfo, hooks its ListChanged and binds a
        /// new connector. It then adds one SpreadDataColumn per source property, up to the mapper's
        /// column count. Only after that does it compute cell types, set IsInitialized and raise
        /// Initialized. This method loads no rows itself.
        /// </summary>
        private void ResetBinding()
        {
            if (_isInitializing)
                return;

            if (_spreadDataView != null)
            {
                // The handler is removed before Dispose, so the discarded view no longer calls
                // _spreadDataView_ListChanged.
                _spreadDataView.ListChanged -= new ListChangedEventHandler(_spreadDataView_ListChanged);
                _spreadDataView.Dispose();
                _spreadDataView = null;
            }

            if (_dataBindingConnection != null)
            {
                _dataBindingConnection.Dispose();
                _dataBindingConnection = null;
            }

            // If the Spread, sheet name, sheet or data source is missing, the adapter stays
            // unbound with both view and connector null. IsInitialized keeps its previous value.
            if (_spread == null || _sheetName == null || _spread.Sheets[_sheetName] == null || _dataSource == null)
                return;

            _spreadDataView = new SpreadDataView(_spread, _sheetName);
            _spreadDataView.Mapper = CreateMapperFromMapperInfo(_mapperInfo);
            _spreadDataView.ListChanged += new ListChangedEventHandler(_spreadDataView_ListChanged);

            _dataBindingConnection = new SpreadBindingConnector(this);
            _dataBindingConnection.Bind(_dataSource, _dataMember);
            _dataBindingConnection.AutoGenerateRows = _autoGenerateRow;

            // ListManager is null when the source is null or DBNull, when the source is still
            // initializing and the connector waits for its Initialized event, or when the binding
            // context returns no CurrencyManager. In those cases no columns are built.
            if (_dataBindingConnection.ListManager == null)
                return;

            PropertyDescriptorCollection propertyDescriptorCollection = _dataBindingConnection.ListManager.GetItemProperties();

            // Stops at the smaller of the source property count and the mapper's
            // DataViewColumnCount. For example, 5 properties with a 3-column range give view
            // columns for properties 0 to 2. A property whose type is exactly IBindingList gets no
            // column.
            for (int i = 0; i < propertyDescriptorCollection.Count && i < _spreadDataView.Mapper.DataViewColumnCount; i++)
            {
                if (propertyDescriptorCollection[i].PropertyType != typeof(IBindingList))
                {
                    SpreadDataColumn dataColumn = new SpreadDataColumn(propertyDescriptorCollection[i].Name, propertyDescriptorCollection[i].PropertyType);
                    // For a DataView source, the read-only flag comes from the table column at the
                    // same index i. LoadRow later copies it into the cell's Locked state.
                    if( _dataBindingConnection.ListManager.List is System.Data.DataView )
                    {
                        dataColumn.propertyReadOnly_ = ((System.Data.DataView)_dataBindingConnection.ListManager.List).Table.Columns[i].ReadOnly;
                    }
                    _spreadDataView.Columns.Add(dataColumn); 
                }
            }

            LoadColumnCellTypes();

            _isInitialized = true;
            
            OnInitialized();
        }

        /// <summary>
        /// Builds a DefaultSpreadDataViewMapper whose CellRange takes the four MapperInfo numbers
        /// in the order row, column, row count, column count.
        /// </summary>
        private ISpreadDataViewMapper CreateMapperFromMapperInfo(MapperInfo mapperInfo)
        {
            ISpreadDataViewMapper mapper = new DefaultSpreadDataViewMapper();

            ((DefaultSpreadDataViewMapper)(mapper)).CellRange = new FarPoint.Win.Spread.Model.CellRange(mapperInfo.Row, mapperInfo.Column, mapperInfo.RowCount, mapperInfo.ColumnCount);

            return mapper;
        }

        private void _spreadDataView_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Skipped while the connector is writing source data into the view, so those writes
            // are not sent back to the source.
            if (SuppressListChanged)
                return;

            // Mirrors sheet-side changes into the source. ItemChanged saves that one row through
            // the connector, and Reset reloads every row from the source. Any other change type is
            // ignored.
            switch( e.ListChangedType )
            {
                case ListChangedType.ItemAdded:
                    InsertImpl(e);
                    break;
                case ListChangedType.ItemDeleted:
                    RemoveAtImpl(e);
                    break;
                case ListChangedType.ItemMoved:
                    MoveImpl(e);
                    break;
                case ListChangedType.ItemChanged:
                    FillSpreadDataItem(e.NewIndex);
                    break;
                case ListChangedType.Reset:
                    FillSpreadDataByDataSource();
                    break;
            }
        }

        /// <summary>
        /// Loads every mapped row from the source into the sheet. Suppression keeps the view's
        /// resulting ListChanged events from being treated as sheet edits. LoadAllRows throws
        /// NoNullAllowedException when the connector has no CurrencyManager.
        /// </summary>
        public void FillSpreadDataByDataSource()
        {
            try
            {
                SuppressListChanged = true;
                _dataBindingConnection.LoadAllRows();
            }
            finally
            {
                SuppressListChanged = false;
            }
        }

        internal void SetColumnCellType(int index, ICellType cellType)
        {
            // The index must already exist in _columnCellType, which LoadColumnCellTypes fills.
            // Otherwise the ArrayList indexer throws ArgumentOutOfRangeException.
            _columnCellType[index] = cellType;
        }

        public ICellType GetColumnCellType(int colIndex)
        {
            // The connector calls this for view column i when it assigns cell types. The same
            // index rules as SetColumnCellType apply.
            return (ICellType)_columnCellType[colIndex];
        }

        public void Reset()
        {
            // Forces a full rebuild even though no property changed. It is ignored between
            // BeginInit and EndInit.
            ResetBinding();
        }

        private void FillSpreadDataItem(int index)
        {
            // Pushes the changed view row to the source. SaveRow ignores any index at or beyond
            // ViewRowCount.
            _dataBindingConnection.SaveRow(index);
        }

        // Binding data <-> Spread
        #region DataBinding

        private DataTable GetDataTable()
        {
            // Returns the backing table only when the currency list is a DataView. For any other
            // IList source, the callers edit the list directly instead.
            IList currencyManagerList = GetCurrencyManagerList();

            DataView dv = currencyManagerList as DataView;
            if (dv != null)
            {
                return dv.Table;
            }
            return null;
        }

        private IList GetCurrencyManagerList()
        {
            if (_dataBindingConnection == null)
                return null;

            if (_dataBindingConnection.ListManager == null)
                return null;

            return _dataBindingConnection.ListManager.List;
        }

        private DataRow CreateData(DataTable table)
        {
            // NewRow creates a row that is not yet in the table. Each column's DefaultValue that
            // is neither null nor DBNull is then copied in.
            DataRow row = table.NewRow();

            for( int i = 0; i < table.Columns.Count; i ++ )
            {
                if (table.Columns[i].DefaultValue != null &&
                    table.Columns[i].DefaultValue != DBNull.Value)
                {
                    row[i] = table.Columns[i].DefaultValue;
                }
            }
            return row;
        }

        /// <summary>
        /// Turns a row inserted in the sheet view into a new DataRow at the same position, or into
        /// a null item in a plain IList.
        /// </summary>
        private void InsertImpl( ListChangedEventArgs e )
        {
            if (_dataBindingConnection == null)
                return;

            try
            { 
                // SuppressEvents sets the connector's _spreadDataChanged, so the source's
                // ItemAdded echo does not insert a second view row through DataSourceInserting.
                // The finally block clears it even if the insert throws.
                _dataBindingConnection.SuppressEvents = true;

                DataTable table = GetDataTable();

                if (table != null)
                {
                    DataRow newRow = CreateData(table);
                    table.Rows.InsertAt(newRow, e.NewIndex);
                    // Sets the column cell types on the new sheet row at e.NewIndex.
                    _dataBindingConnection.ApplyCellTypes(e.NewIndex);
                }
                else
                {
                    IList list = GetCurrencyManagerList();
                    if (list != null)
                        list.Insert(e.NewIndex, null);
                }
            }
            finally
            {
                _dataBindingConnection.SuppressEvents = false;
            }
        }

        private void RemoveAtImpl(ListChangedEventArgs e)
        {
            if (_dataBindingConnection == null)
                return;

            // An index above ViewRowCount is ignored. An index equal to it passes this check, but
            // the table or list count below filters it again.
            if (e.NewIndex > _dataBindingConnection.ViewRowCount)
                return;
            try
            {
                _dataBindingConnection.SuppressEvents = true;

                DataTable table = GetDataTable();

                if (table != null)
                {
                    if (e.NewIndex < table.Rows.Count)
                    {
                        // The row is looked up through the DataView's DataRowView at the view
                        // index. So the item's position in the DataView, not its position in the
                        // table, decides which DataRow is removed.
                        DataRowView drView = _dataBindingConnection.ListManager.List[e.NewIndex] as DataRowView;
                        if (drView != null)
                        {
                            table.Rows.Remove(drView.Row);
                        }
                    }
                }
                else
                {
                    IList list = GetCurrencyManagerList();

                    if (list != null && e.NewIndex < list.Count )
                        list.RemoveAt(e.NewIndex);
                }
            }
            finally
            {
                _dataBindingConnection.SuppressEvents = false;
            }
        }

        private void MoveImpl(ListChangedEventArgs e)
        {
            if (_dataBindingConnection == null)
                return;

            try
            {
                _dataBindingConnection.SuppressEvents = true;

                DataTable table = GetDataTable();

                if (table != null)
                {
                    // The values are copied out before RemoveAt. A new DataRow carrying them is
                    // then inserted at NewIndex, so the moved row is a different DataRow object.
                    object[] values = table.Rows[e.OldIndex].ItemArray;
                    table.Rows.RemoveAt(e.OldIndex);
                    DataRow row = table.NewRow();
                    row.ItemArray = values;
                    table.Rows.InsertAt(row, e.NewIndex);
                }
                else
                {
                    IList list = GetCurrencyManagerList();
                    if (list != null)
                    {
                        // The item is read before RemoveAt so it can be reinserted. NewIndex then
                        // applies to the list after the removal.
                        object item = list[e.OldIndex];
                        list.RemoveAt(e.OldIndex);
                        list.Insert(e.NewIndex, item);
                    }
                }
            }
            finally
            {
                _dataBindingConnection.SuppressEvents = false;
            }
        }

        private void LoadColumnCellTypes()
        {
            // Rebuilt from scratch to match the current view columns: one entry per column, chosen
            // from that column's property type.
            _columnCellType.Clear();
            for (int col = 0; col < _spreadDataView.Columns.Count; col++)
            { 
                _columnCellType.Add(GetCellTypeByDataType(_spreadDataView.Columns.DataColumnPropertyDescriptors[col].PropertyType)); 
            }
        }

        private ICellType GetCellTypeByDataType(Type type)
        {
            // Matches exact types only. Nullable types such as int? do not equal int and fall
            // through to GeneralCellType.
            if( type == typeof(bool))
            {
                return new CheckBoxCellType();
            }
            else if (type == typeof(DateTime))
            {
                return new DateTimeCellType();
            }
            else if (type == typeof(Decimal) || type == typeof(Double) || type == typeof(Single))
            {
                return new NumberCellType();
            }
            else if (type == typeof(Int16) || type == typeof(Int32) || type == typeof(Int64) ||
                     type == typeof(UInt16) || type == typeof(UInt32) || type == typeof(UInt64))
            {
                // Integer types get a number cell with no decimal places and a leading zero.
                NumberCellType cellType = new NumberCellType();
                cellType.DecimalPlaces = 0;
                cellType.LeadingZero = LeadingZero.Yes;
                return cellType;
            }
            else if (type == typeof(string))
            {
                return new TextCellType();
            }
            else
            {
                return new GeneralCellType();
            }
        }
        #endregion
        #region IBindableComponent 
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BindingContext BindingContext
        {
            get 
            {
                // Created on first read through the setter, which also runs
                // OnBindingContextChanged. The connector's Bind reads this property, so a context
                // exists by the time it binds.
                if (_bindingContext == null)
                {
                    BindingContext = new BindingContext();
                }
                return _bindingContext;
            }
            set
            {
                if (_bindingContext != value)
                {
                    _bindingContext = value;
                    OnBindingContextChanged();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnBindingContextChanged()
        {
            // Re-applies each entry in DataBindings against the new context. Nothing happens while
            // no binding has been added.
            if (_dataBindings != null && _dataBindings.Count > 0)
            {
                UpdateBindings();
            }
        }

        private void UpdateBindings()
        {
            for( int i = 0; i < _dataBindings.Count; i ++ )
            {
                BindingContext.UpdateBinding(BindingContext, _dataBindings[i]);

            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ControlBindingsCollection DataBindings
        {
            get 
            {
                if (_dataBindings == null)
                {
                    // Created on first access, with this component as its owner.
                    _dataBindings = new ControlBindingsCollection(this);
                }
                return _dataBindings;
            }
        }
        #endregion
        #region ISupportInitialize
        public event EventHandler Initialized
        {
            add { Initialized_ += value; }
            remove { Initialized_ -= value; }
        }
        protected virtual void OnInitialized()
        {
            // Raised at the end of a ResetBinding that built its columns, after cell types are
            // ready.
            if (Initialized_ != null)
                Initialized_(this, EventArgs.Empty);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsInitialized
        {
            get { return _isInitialized; }
        }
        public void BeginInit()
        {
            _isInitializing = true;
        }

        public void EndInit()
        {
            // The flag is cleared before ResetBinding. Otherwise the rebuild would return at once.
            _isInitializing = false;

            ResetBinding();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // When a Spread was set, assigning null goes through the setter's ResetBinding,
                // which disposes the view and the connector and builds nothing new.
                Spread = null;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
