/*
 * Holds the CurrencyManager for the adapter's data source and member and copies source changes
 * into the adapter's SpreadDataView and sheet. Inserts, deletes, moves, single-item changes and
 * resets each map to a DataSource* method. SaveRow and SaveAllRows go the other way, writing view
 * rows into the source items. Two flags keep changes from echoing back and forth.
 * _spreadDataChanged, exposed as SuppressEvents, is set while the adapter or SaveRow writes to the
 * source, so the ListChanged that follows is ignored. The owner's SuppressListChanged is set while
 * this class writes into the view. A source that is not yet initialized is bound later, from its
 * Initialized event.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using FarPoint.Win.Spread.Data;

/// <summary>
/// SpreadBindingConnector 做資料來源端與SpreadDataView端之間的連結功能
/// </summary>
internal class SpreadBindingConnector : IDisposable
{
    #region Fields

    CurrencyManager _currencyManager = null;
    SpreadDataBindingAdapter _owner = null;
    object _dataSource = null;
    string _dataMember = null;
    /// <summary>
    /// True while this instance is subscribed to the source's Initialized event. Bind uses it to
    /// avoid subscribing twice and to unsubscribe when the source is replaced.
    /// </summary>
    bool _waitingEndInit;

    /// <summary>
    /// Set while sheet-side changes are written to the source. Meanwhile, inserts, deletes, item
    /// changes and resets from the source are not copied into the view.
    /// </summary>
    bool _spreadDataChanged = false;
    bool _autoGenerateRow = true;
    bool _rowMovered = false;
    #endregion

    #region Constructor
    public SpreadBindingConnector(SpreadDataBindingAdapter owner)
    {
        if (owner == null)
            throw new System.ArgumentNullException();

        _owner = owner;
    }
    #endregion

    #region Dispose

    public void Dispose()
    {
        // Removes both CurrencyManager handlers before dropping the manager.
        UnSubscribeCurrencyManagerEvent();

        _currencyManager = null;
    }

    #endregion

    #region Properties
    public CurrencyManager ListManager
    {
        get { return _currencyManager; }
    }

    public object DataSourceObject
    {
        get { return _dataSource; }
    }

    public string DataMemberName
    {
        get { return _dataMember; }
    }

    public bool AutoGenerateRows
    {
        get { return _autoGenerateRow; }
        set { _autoGenerateRow = value; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Runs before every full load. Each view column must map to an existing sheet column, or it
    /// throws with a resource message; for example, mapped column 7 on a 6-column sheet throws.
    /// With AutoGenerateRow off, the mapper must also be valid for the sheet.
    /// </summary>
    private void CheckMapper()
    {
        for (int col = 0; col < _owner.CurrentDataView.Columns.Count; col++)
        {
            int modelCol = _owner.CurrentDataView.Mapper.GetModelColumnFromDataViewColumn(col);

            if (_owner.Spread.Sheets[_owner.SheetName].Columns.Count <= modelCol)
            { 
                throw new System.Exception(ResourceHolder.Resources.GetString("SpreadDataBindingAdapterConnection.ColumnCollectionOutOfRange")); 
            }
        }

        if(!_autoGenerateRow && !_owner.CurrentDataView.Mapper.IsValid(_owner.CurrentDataView.SheetView))
            throw new System.Exception(ResourceHolder.Resources.GetString("RangeDataBinding.InvalidMapper")); 
    }

    /// <summary>
    /// Runs once the source finishes initializing. It unsubscribes, clears the wait flag and calls
    /// Bind again, which can now get a CurrencyManager.
    /// </summary>
    private void OnOwnerInitialized(object sender, EventArgs e)
    {
        ISupportInitializeNotification sp = _dataSource as ISupportInitializeNotification;
        if (sp != null)
        {
            sp.Initialized -= new EventHandler(OnOwnerInitialized);
        }
        _waitingEndInit = false;
        Bind(_dataSource, _dataMember);
    }

    private void SubscribeCurrencyManagerEvent()
    {
        // Handlers attach only when a manager exists. UnSubscribeCurrencyManagerEvent removes them
        // by target and method, so the two calls must stay paired or the events would be handled
        // twice.
        if (_currencyManager != null)
        {
            _currencyManager.ListChanged += new ListChangedEventHandler(CurrencyManager_ListChanged);
            _currencyManager.PositionChanged += new EventHandler(CurrencyManager_PositionChanged);
        }
    }

    private void UnSubscribeCurrencyManagerEvent()
    {
        if (_currencyManager != null)
        {
            _currencyManager.ListChanged -= new ListChangedEventHandler(CurrencyManager_ListChanged);
            _currencyManager.PositionChanged -= new EventHandler(CurrencyManager_PositionChanged);
        }
    }

    #region Inserting, Removing, Moving
    /// <summary>
    /// Sets _rowMovered during the insert, so source-side ItemMoved events raised meanwhile are
    /// ignored. The sheet row is only inserted when the index lies in the mapped range. For a
    /// DataView, it is also inserted only when the view and the table hold the same number of rows
    /// and the row is attached.
    /// </summary>
    private void DataSourceInserting(int index)
    {
        try
        {
            _rowMovered = true;
            _owner.SuppressListChanged = true;

            // An index equal to ViewRowCount is accepted, so an item added right after the loaded
            // rows still gets a view row.
            if (index <= ViewRowCount)
            {
                int dataSourceRows = _currencyManager.Count;
                int dataTableRows = _currencyManager.Count;

                DataView dv = _currencyManager.List as DataView;
                if (dv != null)
                {
                    dataTableRows = dv.Table.Rows.Count;

                    if (dataSourceRows == dataTableRows &&
                        dv.Table.Rows[index].RowState != DataRowState.Detached)
                    {
                        _owner.CurrentDataView.Insert(index, new SpreadDataRowView(_owner.CurrentDataView));

                        // Copies the new source item's values into the blank view row just
                        // inserted.
                        LoadRow(index);
                    }
                }
                else
                {
                    if (dataSourceRows == dataTableRows)
                    {
                        _owner.CurrentDataView.Insert(index, new SpreadDataRowView(_owner.CurrentDataView));

                        LoadRow(index);
                    }
                }
            }
        }
        finally
        {
            _rowMovered = false;
            _owner.SuppressListChanged = false;
        }
    }

    /// <summary>
    /// Removes the view row when the index is inside the loaded rows, or when it equals
    /// ViewRowCount and the view still has a row there. The source count has already dropped by
    /// then. For example, with 5 items and 5 view rows, deleting index 4 gives ViewRowCount 4 and a
    /// view Count of 5, so view row 4 is removed.
    /// </summary>
    private void DataSourceRemoveAt(int index)
    {
        try
        {
            _owner.SuppressListChanged = true;

            if (index < ViewRowCount)
            {
                _owner.CurrentDataView.RemoveAt(index);
            }
            else if (index == ViewRowCount && index < _owner.CurrentDataView.Count)
            {
                _owner.CurrentDataView.RemoveAt(index);
            }
        }
        finally
        {
            _owner.SuppressListChanged = false;
        }
    }

    private void DataSourceMoving(int oldIndex, int newIndex)
    {
        try
        {
            _owner.SuppressListChanged = true;

            // Moves are compared against the mapped row count. A move that leaves the range pushes
            // in a blank last row. A move that enters the range drops the last row. Indexes equal
            // to RowCount count as outside the range.
            if (oldIndex >= _owner.MapperInfo.RowCount && newIndex >= _owner.MapperInfo.RowCount)
                return;

            // Example with RowCount 10 and a move from 3 to 12: view row 3 is dropped, a blank row
            // is inserted at 9, and it is loaded from source index 9, which now holds the item
            // that was at 10.
            if (oldIndex < _owner.MapperInfo.RowCount && newIndex >= _owner.MapperInfo.RowCount)
            {
                _owner.CurrentDataView.RemoveRow(oldIndex);
                _owner.CurrentDataView.InsertRow(_owner.MapperInfo.RowCount - 1);

                LoadRow(_owner.MapperInfo.RowCount - 1);
            }
            else if (oldIndex >= _owner.MapperInfo.RowCount && newIndex < _owner.MapperInfo.RowCount)
            { 
                _owner.CurrentDataView.RemoveRow(_owner.MapperInfo.RowCount -1);
                _owner.CurrentDataView.InsertRow(newIndex);

                LoadRow(newIndex);
            }
            else
            {
                SpreadDataRowView rowview = _owner.CurrentDataView[oldIndex];

                _owner.CurrentDataView.Move(oldIndex, newIndex);

                LoadRow(newIndex); 
            }

        }
        finally
        {
            _owner.SuppressListChanged = false;
        }
    }

    /// <summary>
    /// Blanks every mapped cell and then reloads all rows. View notifications are suppressed so the
    /// adapter does not write them back.
    /// </summary>
    private void DataSourceReset()
    {
        try
        {
            _owner.SuppressListChanged = true;

            DataRowsClear();
            LoadAllRows();
        }
        finally
        {
            _owner.SuppressListChanged = false;
        }
    }

    private void DataSourceItemChanged(int index)
    {
        try
        {
            _owner.SuppressListChanged = true;

            // Only rows inside the loaded range are reloaded. Changes to items beyond it do not
            // reach the sheet.
            if (index < ViewRowCount)
            {
                LoadRow(index);
            }
        }
        finally
        {
            _owner.SuppressListChanged = false;
        }
    }
    #endregion

    #region Event Handler
    private void CurrencyManager_ListChanged(object sender, ListChangedEventArgs e)
    {
        switch (e.ListChangedType)
        {
            case ListChangedType.ItemAdded:
                if (!_spreadDataChanged)
                    DataSourceInserting(e.NewIndex);
                break;
            case ListChangedType.ItemDeleted:
                if (!_spreadDataChanged)
                    DataSourceRemoveAt(e.NewIndex);
                break;
            case ListChangedType.ItemMoved:
                // Moves are gated only by _rowMovered, so _spreadDataChanged does not suppress
                // them, unlike the other change types.
                if(!_rowMovered)
                    DataSourceMoving(e.OldIndex, e.NewIndex);
                break;
            case ListChangedType.ItemChanged:
                if (!_spreadDataChanged)
                    DataSourceItemChanged(e.NewIndex);
                break;
            case ListChangedType.Reset:
                if (!_spreadDataChanged)
                    DataSourceReset();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Subscribed alongside ListChanged but takes no action, so position changes leave the sheet
    /// unchanged.
    /// </summary>
    private void CurrencyManager_PositionChanged(object sender, EventArgs e)
    {
    }
    #endregion

    #region Methods
    public void Bind(Object dataSource, string dataMember)
    {
        // An empty member asks the BindingContext for the data source's own list.
        if (dataMember == null)
            dataMember = string.Empty;

        // 若前一次呼叫仍在等待 Initialized，先取消該註冊
        ISupportInitializeNotification si = _dataSource as ISupportInitializeNotification;
        if (si != null && _waitingEndInit)
        {
            si.Initialized -= new EventHandler(OnOwnerInitialized);
            _waitingEndInit = false;
        }

        _dataSource = dataSource;
        _dataMember = dataMember;

        if (_owner.BindingContext != null)
        {
            UnSubscribeCurrencyManagerEvent();

            if (_dataSource != null && (_owner.BindingContext != null) && (_dataSource != System.Convert.DBNull))
            {
                si = _dataSource as ISupportInitializeNotification;
                if (si != null && !si.IsInitialized)
                {
                    // Waiting _dataSource is initialized, then we bind _dataSource when _dataSource is initialized
                    if (!_waitingEndInit)
                    {
                        si.Initialized += new EventHandler(OnOwnerInitialized);
                        _waitingEndInit = true;
                    }

                    _currencyManager = null;
                }
                else
                {
                    // The as-cast yields null when the context returns a PropertyManager, as it
                    // does for a source that is not a list.
                    _currencyManager = _owner.BindingContext[_dataSource, _dataMember] as CurrencyManager;
                }
            }
            else
            {
                _currencyManager = null;
            }

            // The old manager's handlers were removed above, so the new manager, if any, gets one
            // pair.
            SubscribeCurrencyManagerEvent();
        }
    }

    public void LoadAllRows()
    {
        if (_currencyManager == null)
        {
            throw new System.Data.NoNullAllowedException("CurrencyManager");
        }
        if (_owner == null)
        {
            throw new System.Data.NoNullAllowedException("SpreadDataBindingAdapter");
        }
        if (_owner.CurrentDataView == null)
        {
            throw new System.Data.NoNullAllowedException("SpreadDataView");
        }

        // The order matters. Rows are added to the sheet first if needed, CheckMapper then
        // validates the range against the grown sheet, and only then are rows loaded.
        CheckAutoGenerateRow();

        CheckMapper();

        // ViewRowCount is read once into count before the loop starts.
        for (int count = ViewRowCount, i = 0; i < count; i++)
        {
            LoadRow(i);
        }
    }

    /// <summary>
    /// Copies source property i of item index into view column i, by position, for as many
    /// properties as both collections hold. SuspendAutoGenerateColumns is held during the copy and
    /// cleared in finally even if a setter throws.
    /// </summary>
    public void LoadRow(int index)
    {
        PropertyDescriptorCollection dataSourcePropertyDescriptorCollection = _currencyManager.GetItemProperties();
        PropertyDescriptorCollection spreadDataPropertyDescriptorCollection = _owner.CurrentDataView.Columns.DataColumnPropertyDescriptors;

        try
        {
            _owner.CurrentDataView.SuspendAutoGenerateColumns = true;

            for (int i = 0; i < dataSourcePropertyDescriptorCollection.Count && i < spreadDataPropertyDescriptorCollection.Count; i++)
            {
                object value;
                value = dataSourcePropertyDescriptorCollection[i].GetValue(_currencyManager.List[index]);
                spreadDataPropertyDescriptorCollection[i].SetValue(_owner.CurrentDataView[index], value);

                if (_owner.DataAutoCellTypes)
                {
                    int modelRow = _owner.CurrentDataView.Mapper.GetModelRowFromDataViewRow(index);
                    int modelCol = _owner.CurrentDataView.Mapper.GetModelColumnFromDataViewColumn(i);

                    // 這個地方要設定CellType, 因為當Data建立時，CellType不會被更動
                    _owner.CurrentDataView.SheetView.Cells[modelRow, modelCol].CellType = _owner.GetColumnCellType(i);
                    // The cell's Locked state follows the read-only flag that ResetBinding took
                    // from the DataTable column at the same index.
                    _owner.CurrentDataView.SheetView.Cells[modelRow, modelCol].Locked = _owner.CurrentDataView.Columns[i].propertyReadOnly_;
                }
            }
        }
        finally
        {
            _owner.CurrentDataView.SuspendAutoGenerateColumns = false;
        }
    }

    public void SaveAllRows()
    {
        // Stops at the shorter of source and view. SaveRow then limits the index to ViewRowCount.
        for (int index = 0; index < _currencyManager.Count && index < _owner.CurrentDataView.Count; index++)
        {
            SaveRow(index);
        }
    }

    /// <summary>
    /// Writes view row index back to the source and ends the edit. For read-only source properties,
    /// the sheet cell is set back to the source value when they differ, so the grid matches the
    /// source. A null read-only source value is compared like any other value.
    /// </summary>
    public void SaveRow(int index)
    {
        if (index >= ViewRowCount)
            return;

        try
        {
            // While this is set, the ListChanged raised by the setters and by EndCurrentEdit is
            // ignored instead of reloading the row.
            _spreadDataChanged = true;

            PropertyDescriptorCollection dataSourcePropertyDescriptorCollection = _currencyManager.GetItemProperties();
            PropertyDescriptorCollection spreadDataPropertyDescriptorCollection = _owner.CurrentDataView.Columns.DataColumnPropertyDescriptors;

            for (int i = 0; i < dataSourcePropertyDescriptorCollection.Count && i < spreadDataPropertyDescriptorCollection.Count; i++)
            {
                object value = spreadDataPropertyDescriptorCollection[i].GetValue(_owner.CurrentDataView[index]);

                if (dataSourcePropertyDescriptorCollection[i].IsReadOnly)
                {

                    object v = dataSourcePropertyDescriptorCollection[i].GetValue(_currencyManager.List[index]);
                    if (!object.Equals(v, value))
                    {
                        _owner.CurrentDataView.SheetView.SetValue(_owner.CurrentDataView.Mapper.GetModelRowFromDataViewRow(index),
                                                                 _owner.CurrentDataView.Mapper.GetModelColumnFromDataViewColumn(i),
                                                                 v);
                    }
                }
                else
                    dataSourcePropertyDescriptorCollection[i].SetValue(_currencyManager.List[index], value);

            }

            // EndCurrentEdit commits the edit on the CurrencyManager's current item.
            _currencyManager.EndCurrentEdit();
        }
        finally
        {
            _spreadDataChanged = false;
        }
    }

    /// <summary>
    /// The number of rows both sides can hold: the smaller of the source count and the mapper's row
    /// count. For example, 25 items with a 10-row range give 10, and 4 items give 4. It is 0 when
    /// there is no manager or view.
    /// </summary>
    internal int ViewRowCount
    {
        get
        {
            if (_currencyManager == null)
                return 0;

            if (_owner == null ||
                _owner.CurrentDataView == null)
                return 0;

            if (_currencyManager.Count < _owner.CurrentDataView.Mapper.DataViewRowCount)
            {
                return _currencyManager.Count;
            }
            else
            {
                return _owner.CurrentDataView.Mapper.DataViewRowCount;
            }
        }
    }

    internal bool SuppressEvents
    {
        get { return _spreadDataChanged; }
        set { _spreadDataChanged = value; }
    }

    /// <summary>
    /// With AutoGenerateRow on, grows the sheet so the highest model row mapped for the current
    /// ViewRowCount exists; for example, a maximum model row of 14 on a 12-row sheet adds 3 rows.
    /// The sheet is never shrunk here. _spreadDataChanged, _autoMapper and column suspension are
    /// set around the resize and restored in finally.
    /// </summary>
    private void CheckAutoGenerateRow()
    {
        if (!_autoGenerateRow)
            return;

        // Starting at 0 means at least one sheet row is required, even when there are no items.
        int maxModelRow = 0;

        for (int i = 0; i < ViewRowCount; ++i)
        {
            int modelRow = _owner.CurrentDataView.Mapper.GetModelRowFromDataViewRow(i);
            if(maxModelRow < modelRow)
                maxModelRow = modelRow;
        }

        int needRows = maxModelRow + 1;

        if (needRows > _owner.CurrentDataView.SheetView.RowCount)
        {
            bool backup = _spreadDataChanged;
            _spreadDataChanged = true;

            bool backup2 = _owner.CurrentDataView._autoMapper;
            _owner.CurrentDataView._autoMapper = true;

            _owner.CurrentDataView.SuspendAutoGenerateColumns = true;

            try
            {
                int rowcount = needRows - _owner.CurrentDataView.SheetView.RowCount;
                _owner.CurrentDataView.SheetView.RowCount += rowcount;
            }
            finally
            {
                _spreadDataChanged = backup;

                _owner.CurrentDataView._autoMapper = backup2;

                _owner.CurrentDataView.SuspendAutoGenerateColumns = false;
            }
        }
    }

    /// <summary>
    /// Nulls every cell the mapper covers, for all DataViewRowCount rows rather than just
    /// ViewRowCount. Rows left over from a larger earlier list are blanked as well. Cells mapped to
    /// -1 or past the sheet's rows or columns are skipped.
    /// </summary>
    private void DataRowsClear()
    {
        int modelRow;

        bool backup = _spreadDataChanged;
        _spreadDataChanged = true;

        bool backup2 = _owner.CurrentDataView._autoMapper;
        _owner.CurrentDataView._autoMapper = true;

        _owner.CurrentDataView.SuspendAutoGenerateColumns = true;

        try
        {
            for (int row = 0; row < _owner.CurrentDataView.Mapper.DataViewRowCount; row++)
            {
                modelRow = _owner.CurrentDataView.Mapper.GetModelRowFromDataViewRow(row);

                if (modelRow > -1 && modelRow < _owner.CurrentDataView.SheetView.Rows.Count)
                {
                    for (int col = 0; col < _owner.CurrentDataView.Columns.Count; col++)
                    {
                        int modelCol = _owner.CurrentDataView.Mapper.GetModelColumnFromDataViewColumn(col);

                        if (modelCol > -1 && modelCol < _owner.CurrentDataView.SheetView.Columns.Count)
                        {
                            _owner.CurrentDataView.SheetView.DataModel.SetValue(modelRow, modelCol, null); 

                            // Cell types are reset only when the adapter manages them, the same
                            // condition under which LoadRow assigns them.
                            if (_owner.DataAutoCellTypes)
                               _owner.CurrentDataView.SheetView.Cells[modelRow, modelCol].CellType = null;
                        }
                    }
                }
            }
        }
        finally
        {
            _spreadDataChanged = backup;

            _owner.CurrentDataView._autoMapper = backup2;

            _owner.CurrentDataView.SuspendAutoGenerateColumns = false;
        }
    }

    /// <summary>
    /// The adapter calls this after inserting a row from the sheet side. It sets each column's cell
    /// type on view row index and throws when a column maps past the sheet's column count. Unlike
    /// LoadRow, it ignores DataAutoCellTypes and does not set Locked.
    /// </summary>
    internal void ApplyCellTypes(int index)
    {
        PropertyDescriptorCollection dataSourcePropertyDescriptorCollection = _currencyManager.GetItemProperties();
        PropertyDescriptorCollection spreadDataPropertyDescriptorCollection = _owner.CurrentDataView.Columns.DataColumnPropertyDescriptors;

        for (int i = 0; i < dataSourcePropertyDescriptorCollection.Count && i < spreadDataPropertyDescriptorCollection.Count; i++)
        {
            int modelRow = _owner.CurrentDataView.Mapper.GetModelRowFromDataViewRow(index);
            int modelCol = _owner.CurrentDataView.Mapper.GetModelColumnFromDataViewColumn(i);
            if (_owner.CurrentDataView.SheetView.ColumnCount <= modelCol)
            {
                throw new System.Exception(ResourceHolder.Resources.GetString("SpreadDataBindingAdapterConnection.ColumnCollectionOutOfRange"));
            }

            _owner.CurrentDataView.SheetView.Cells[modelRow, modelCol].CellType = _owner.GetColumnCellType(i);
        }
    }
    #endregion
    #endregion
}
