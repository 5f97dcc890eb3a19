/*
 * Keeps a BindingList of row views in step with a block of one sheet, in both directions. Sheet
 * data-model and cell events arrive in the handlers, which set isHandlingEvent so the list changes
 * they make are not sent back to the sheet. List changes made by callers reach OnListChanged,
 * which turns them into sheet row inserts, removals and moves while _modifyingSpreadModel is set,
 * so the sheet's echoing events are ignored. The mapper decides which model rows and columns
 * belong to the view and is told of every insert and removal. Replacing the mapper or its range
 * rebuilds all row views, and Dispose detaches the sheet handlers.
 */
using System;

using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using FarPoint.Win.Spread.Model;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Data
{
    public class SpreadDataView : BindingList<SpreadDataRowView>, System.IDisposable
    {
        #region Fields
        private RalraNo _spread ;
        private SheetView _sheet;
        private string _SheetViewName;
        private SpreadDataColumnCollection _columns  = new SpreadDataColumnCollection();
        private ISpreadDataViewMapper _mapper;

        /// <summary>
        /// True while this view itself changes the sheet. Both sheet handlers return early so the
        /// change is not applied twice.
        /// </summary>
        private bool _modifyingSpreadModel;
        /// <summary>
        /// Set by a row view while it writes a cell; only the CellChanged handler checks it.
        /// </summary>
        internal bool isWritingValue;
        /// <summary>
        /// True while the view applies a change that came from the sheet or rebuilds its rows.
        /// OnListChanged then forwards the change to bound controls without touching the sheet.
        /// </summary>
        internal bool isHandlingEvent;
        /// <summary>
        /// Set by ClearItems so the Reset that follows removes the bound rows from the sheet
        /// instead of rebuilding the list.
        /// </summary>
        private bool _needClearAllRow;
        #endregion

        #region Constructors and Destructors
        public SpreadDataView(RalraNo spread, string sheetViewName) : this(spread, sheetViewName, new DefaultSpreadDataViewMapper())
        {
        }

        public SpreadDataView(RalraNo spread, string sheetViewName, ISpreadDataViewMapper mapper)
        {
            _spread = spread;
            _SheetViewName = sheetViewName;
            _sheet = spread.Sheets[sheetViewName];
            // Sheet handlers are attached first. Setting the mapper last runs Reset, which fills
            // the list with one row view per mapped row.
            AttachEventsToSheetView();
            Mapper  = mapper;
        }

        public void Dispose()
        {
            // Removing a freshly created delegate works because delegates compare equal when their
            // target and method match.
            DetachEventsFromSheetView();
        }
        #endregion

        #region Methods

        #region Hook and Unhook SheetView Events Methods
        private void AttachEventsToSheetView()
        {
            _sheet.Models.Data.Changed += new SheetDataModelEventHandler (_sheetModel_Changed);
            _sheet.CellChanged += new SheetViewEventHandler (_sheet_Changed);
        }

        private void DetachEventsFromSheetView()
        {
            _sheet.Models.Data.Changed -= new SheetDataModelEventHandler (_sheetModel_Changed);
            _sheet.CellChanged -= new SheetViewEventHandler (_sheet_Changed);
        }
        #endregion
        
        #region Update
        /// <summary>
        /// Ignores changes made by this view or by a row view's own write; any other cell change
        /// refreshes the affected row views.
        /// </summary>
        private void _sheet_Changed(object sender, SheetViewEventArgs e)
        {
            if (_modifyingSpreadModel)
                return;
            if (isWritingValue)
                return;

            // The previous flag is restored afterwards, so a nested call keeps the outer state.
            bool oldRaiseListChangedEvents = isHandlingEvent;
            isHandlingEvent = true;
            
            UpdateCells(e.Row, e.Column, e.RowCount, e.ColumnCount);

            isHandlingEvent = oldRaiseListChangedEvents;  
        }

        private void _sheetModel_Changed(object sender, SheetDataModelEventArgs e)
        {
            if (_modifyingSpreadModel)
                return;

            bool oldRaiseListChangedEvents = isHandlingEvent;
            isHandlingEvent = true;
            
            // Column inserts and removals are routed but change nothing here. A model update only
            // tells bound controls to reset.
            switch (e.Type)
            { 
                case SheetDataModelEventType.RowsAdded:
                    InsertRows(e.Row, e.RowCount);
                    break;
                case SheetDataModelEventType.RowsRemoved:
                    RemoveRows(e.Row, e.RowCount);
                    break;
                case SheetDataModelEventType.ColumnsAdded:
                    InsertColumns(e.Column, e.ColumnCount);
                    break;
                case SheetDataModelEventType.ColumnsRemoved:
                    RemoveColumns(e.Column, e.ColumnCount);
                    break;
                case SheetDataModelEventType.ModelUpdated:
                    UpdateCellsWhenModelReset();
                    break;
            }

            isHandlingEvent = oldRaiseListChangedEvents;         
        }

        /// <summary>
        /// The event's rows and columns are in the sheet's view coordinates and are mapped first to
        /// model indexes, then to data view indexes. A start column of -1 means starting from
        /// column 0, and a column count of -1 means all sheet columns.
        /// </summary>
        private void UpdateCells(int startRow, int startColumn, int rowCount, int columnCount)
        {
            int viewStartColumn;
            int viewEndColumn;
            int viewRow;

            if (startColumn == -1)
            {
                viewStartColumn = 0;
            }
            else
            {
                viewStartColumn = startColumn;
            }

            if (columnCount == -1)
            {
                viewEndColumn = _sheet.Columns.Count;
            }
            else
            {
                viewEndColumn = columnCount;
            }

            // Each event row is mapped from sheet view row to model row and then to data view row.
            // A result of -1 means the row lies outside the mapped block.
            for (int modelRow = startRow;  modelRow < startRow + rowCount; modelRow++)           
            {
                viewRow = Mapper.GetDataViewRowFromModelRow(_sheet.GetModelRowFromViewRow(modelRow));
                
                for (int i = viewStartColumn; i < viewStartColumn + viewEndColumn; i++)
                {
                    int column = Mapper.GetDataViewColumnFromModelColumn(_sheet.GetModelColumnFromViewColumn(i));

                    if (column != -1 && viewRow != -1 && column < this.Columns.DataColumnPropertyDescriptors.Count)
                    {
                        var name = this.Columns.DataColumnPropertyDescriptors[column].Name;
                        // Cells in columns marked IsLocked are locked in the sheet whenever they
                        // change, indexed by the event's row and the sheet column.
                        if (Columns[column].IsLocked && !_sheet.Cells[modelRow , i].Locked)
                        {
                            _sheet.Cells[modelRow , i].Locked = true;
                        }
                    }
                }

                // One PropertyChanged per affected row view, named "ItemChanged", tells bound
                // controls to refresh it.
                if (viewRow > - 1 && viewRow < Count)
                    this[viewRow].RaisePropertyChanged(ListChangedType.ItemChanged.ToString());
            }
        }

        /// <summary>
        /// For each new model row, the mapper first slides its start if the row lands at or above
        /// it, then decides whether the row falls inside or just after the block. Example: for a
        /// block starting at row 2 with 3 rows, inserting at 5 gives view row 3 and grows the block
        /// to 4 rows. Inserting at 2 instead moves the block to start at 3 and adds nothing.
        /// InsertItem runs with isHandlingEvent set, so the new row view is not written back to the
        /// sheet.
        /// </summary>
        private void InsertRows(int row, int rowCount)
        {
            for (int i = row; i < row + rowCount; i++)
            {
                Mapper.OnDataModelRowInserted(i);
                int viewrow = Mapper.GetDataViewRowFromModelRowWhenAddNew(i);
                if (viewrow != -1)
                {
                    Mapper.OnDataRowAdded(viewrow, -1, null);
                    this.InsertItem(viewrow, new SpreadDataRowView(this));
                }
            }
        }

        /// <summary>
        /// Rows are processed from last to first, so the view indexes of lower rows stay valid
        /// while higher ones are removed. Example: with block rows 2..4, removing model row 3
        /// deletes view row 1 and shrinks the block to 2 rows.
        /// </summary>
        private void RemoveRows(int row, int rowCount)
        {
            for (int i = (row + rowCount - 1) ; i >= (row); i--)
            {
                int viewrow = Mapper.GetDataViewRowFromModelRow(i);
                
                if (viewrow != -1)
                {
                    Mapper.OnDataRowDeleted(viewrow, -1, null);
                    this.RemoveAt(viewrow);
                }
                else
                {
                    // A removed row outside the range only shifts the range; with the default
                    // mapper a row above the start moves it up by one.
                    Mapper.OnDataModelRowRemoved(i);
                }

            }
        }

        private void InsertColumns(int column, int columnCount)
        {
        }

        private void RemoveColumns(int column, int columnCount)
        {
        }

        private void UpdateCellsWhenModelReset()
        {
            // Raised while isHandlingEvent is set, so bound controls reload without the Reset
            // clearing any sheet rows.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        #endregion

        #region Other Changed

        /// <summary>
        /// Respond the event when single row is added
        /// </summary>
        private void AddRow(ListChangedEventArgs e)
        {
            // Runs after BindingList has inserted the row view at NewIndex. The sheet row is added
            // at the model row for that index before the block is grown, so the mapping used is
            // the one from before the insert. Example: with the block starting at model row 4, a
            // new item at index 2 inserts sheet row 6.
            try
            {
                _modifyingSpreadModel = true;

                this[e.NewIndex].OwnerDataView = this;

                SheetView.Rows.Add(this.Mapper.GetModelRowFromDataViewRow(e.NewIndex), 1);
                this.Mapper.OnDataRowAdded(e.NewIndex, e.OldIndex, e.PropertyDescriptor);
            }
            finally
            {
                _modifyingSpreadModel = false;
            }
        }

        /// <summary>
        /// Respond the event when single row is deleted
        /// </summary>
        private void RemoveRow(ListChangedEventArgs e)
        {
            try
            {
                _modifyingSpreadModel = true;
                // The model row is computed before the mapper shrinks the block.
                int modelRow = Mapper.GetModelRowFromDataViewRow(e.NewIndex);
                SheetView.Rows.Remove(modelRow, 1);
                Mapper.OnDataRowDeleted(e.NewIndex, e.OldIndex, e.PropertyDescriptor);
            }
            finally
            {
                _modifyingSpreadModel = false;
            }
        }

        private void MoveRow(ListChangedEventArgs e)
        {
            try
            {
                _modifyingSpreadModel = true;
                
                SheetView.MoveRow(e.OldIndex, e.NewIndex, true);
            }
            finally
            {
                _modifyingSpreadModel = false;
            }
        }

        private void CancelEdit(ListChangedEventArgs e)
        {
        }

        /// <summary>
        /// A Reset that follows ClearItems removes the bound sheet rows; any other Reset rebuilds
        /// the list from the mapper.
        /// </summary>
        private void ClearAllRows(ListChangedEventArgs e)
        {
            if (_needClearAllRow)
                RemoveAllRows(e);
            else
                Reset();
        }

        /// <summary>
        /// Clears with base.ClearItems, which bypasses the override, so _needClearAllRow stays
        /// false and no sheet rows are removed. The list is then refilled with one row view per
        /// mapped row. Because isHandlingEvent is set, none of these list events touch the sheet.
        /// </summary>
        private void Reset()
        {
            try
            {
                isHandlingEvent = true;
                base.ClearItems();
                if (_mapper != null)
                {
                    for (int i = 0; i < _mapper.DataViewRowCount; i++)
                    {
                        this.Add(new SpreadDataRowView(this));
                    }
                }
            }
            finally
            {
                isHandlingEvent = false;
            }
        }

        private void RemoveAllRows(ListChangedEventArgs e)
        {
            bool oldModifyingSpreadModel = _modifyingSpreadModel;
            bool oldRaiseListChangedEvents = isHandlingEvent;
            isHandlingEvent = true;
            _modifyingSpreadModel = true;

            // By now BindingList has emptied the list, but the mapper still holds the old row
            // count, which gives the number of sheet rows to remove.
            int startModelRow = Mapper.GetModelRowFromDataViewRow(0);
            int removedRowCount = Mapper.DataViewRowCount;
            SheetView.Rows.Remove(startModelRow, removedRowCount);
            // The default mapper shrinks the row count by one per call, so it is called once
            // for each removed row.
            for (int i = removedRowCount - 1; i >= 0; i--)
                Mapper.OnDataRowDeleted(i, -1, e.PropertyDescriptor);
            
            _modifyingSpreadModel = oldModifyingSpreadModel;
            isHandlingEvent = oldRaiseListChangedEvents;

            _needClearAllRow = false;
        }

        /// <summary>
        /// Any mapper property change, such as a new CellRange, rebuilds every row view.
        /// </summary>
        private void _mapper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Reset();
        }
        #endregion

        #region Other app_codes

        private void UpdateColumn(int dataViewColumn)
        {
            for (int i = 0; i < Count; i++)
            {
                int modelRow = Mapper.GetModelRowFromDataViewRow(i);
                object value = this[i][dataViewColumn];
                
            }
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Row views created by AddNew get this view as owner before they are returned.
        /// </summary>
        protected override object AddNewCore()
        {
            SpreadDataRowView addedRowView = ((SpreadDataRowView)(base.AddNewCore()));
            addedRowView.OwnerDataView = this;
            return addedRowView;
        }

        protected override void ClearItems()
        {
            _needClearAllRow = true;
            base.ClearItems();
        }

        /// <summary>
        /// Only changes made while isHandlingEvent is false are applied to the sheet. The base call
        /// always runs, so bound controls are notified either way.
        /// </summary>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            if (!isHandlingEvent)
            {
                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                        AddRow(e);
                        break;
                    case ListChangedType.ItemDeleted:
                        RemoveRow(e);
                        break;
                    case ListChangedType.ItemMoved:
                        MoveRow(e);
                        break;
                    case ListChangedType.PropertyDescriptorAdded:
                    case ListChangedType.PropertyDescriptorChanged:
                    case ListChangedType.PropertyDescriptorDeleted:
                        break;
                    case ListChangedType.ItemChanged:
                        CancelEdit(e);
                        break;

                    case ListChangedType.Reset:
                        ClearAllRows(e);
                        break;
                    default:
                        break;
                }
            }
            base.OnListChanged(e);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Checks that the column collection matches the mapper's column count and that the mapper
        /// fits the sheet. It then reads every cell of every column through the row views, so a
        /// missing value in a column that disallows DBNull throws here.
        /// </summary>
        public void EnsureDataBound()
        {
            if (Columns.Count != Mapper.DataViewColumnCount)
                throw new Exception(SpreadResources.ResourceStrings2.GetString("RangeDataBinding.NotEqualColumnCount"));
            if (!Mapper.IsValid(SheetView))
                throw new Exception(SpreadResources.ResourceStrings2.GetString("RangeDataBinding.InvalidMapper"));
            for (int i = 0; i < Columns.Count; i++)
            {
                UpdateColumn(i);
            }
        }
        #endregion

        #endregion

        #region Properties

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool RaiseListChangedEvents
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Setting a different mapper moves the PropertyChanged subscription from the old mapper to
        /// the new one and rebuilds all row views. Setting the same instance does nothing.
        /// </summary>
        public ISpreadDataViewMapper Mapper
        {
            get
            {
                return _mapper;
            }
            set
            {
                if (_mapper != value)
                {
                    if (_mapper != null)
                        _mapper.PropertyChanged -= new PropertyChangedEventHandler(_mapper_PropertyChanged);
                    _mapper = value;
                    if (_mapper != null)
                        _mapper.PropertyChanged += new PropertyChangedEventHandler(_mapper_PropertyChanged);
                    Reset();
                }
            }
        }

        public SheetView SheetView
        {
            get
            {
                return this._sheet;
            }
        }

        public SpreadDataColumnCollection Columns
        {
            get
            {
                return this._columns;
            }
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Lets assembly code suppress the sheet handlers while it changes the sheet itself.
        /// </summary>
        internal bool IgnoreSheetEvents
        {
            get { return _modifyingSpreadModel; }
            set { _modifyingSpreadModel = value; }
        }

        /// <summary>
        /// These helpers change only the sheet: they translate data view indexes to model rows and
        /// suppress the sheet handlers. The list and the mapper's block are left as they are.
        /// </summary>
        internal void MoveRowInSheet(int index1, int index2)
        {
            int modelRow1 = Mapper.GetModelRowFromDataViewRow(index1);
            int modelRow2 = Mapper.GetModelRowFromDataViewRow(index2);

            _modifyingSpreadModel = true;
            this._sheet.MoveRow(modelRow1, modelRow2, true);
            _modifyingSpreadModel = false;
        }

        internal void RemoveRowFromSheet(int index1)
        {
            int modelRow = Mapper.GetModelRowFromDataViewRow(index1);

            _modifyingSpreadModel = true;
            this._sheet.RemoveRows(modelRow, 1);
            _modifyingSpreadModel = false;
        }

        internal void InsertRowInSheet(int row)
        {
            int modelRow = Mapper.GetModelRowFromDataViewRow(row);

            _modifyingSpreadModel = true;
            this._sheet.AddRows(modelRow, 1);
            _modifyingSpreadModel = false;
        }
        #endregion
    }
}
