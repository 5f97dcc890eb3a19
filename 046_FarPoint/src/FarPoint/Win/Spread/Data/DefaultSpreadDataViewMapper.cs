/*
 * Maps between a data view, whose rows and columns count from zero, and a rectangular block of the
 * sheet's model held as one CellRange. Forward lookups add the range's start row or column.
 * Reverse lookups subtract it and return -1 outside the block. The owning view calls
 * OnDataRowAdded and OnDataRowDeleted to grow or shrink the block when a row inside it comes or
 * goes, and calls OnDataModelRowInserted and OnDataModelRowRemoved to slide its start when rows
 * above it change. Replacing the whole range raises PropertyChanged, and a listening view rebuilds
 * its rows in response.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Data
{
    [Serializable]
    public  class DefaultSpreadDataViewMapper : ISpreadDataViewMapper, INotifyPropertyChanged
    {
        /// <summary>
        /// Property name reported by PropertyChanged when CellRange is replaced.
        /// </summary>
        private const string MODEL_DATASOURCERANG = "ModelDataSourceRange";
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Starts at row 0, column 0 with zero rows and columns, so the view is empty until a range
        /// is assigned. The constructor arguments are row, column, row count and column count, in
        /// the order the calls below use them.
        /// </summary>
        private CellRange _modelDataSourceRange = new CellRange(0, 0, 0, 0);

        public DefaultSpreadDataViewMapper()
        {
        }

        public CellRange CellRange
        {
            get
            {
                return _modelDataSourceRange;
            }
            // Null is rejected so every lookup below can read the range without a null check. A
            // new value always raises PropertyChanged, even when it equals the old one.
            set
            {
                if (value == null)
                    throw new System.Data.NoNullAllowedException(SpreadResources.ResourceStrings2.GetString("DefaultSpreadDataViewMapper.NullDataSourceRange"));
                _modelDataSourceRange = value;
                OnPropertyChanged(MODEL_DATASOURCERANG);
            }
        }

        /// <summary>
        /// Lock-free subscription: the current delegate is combined with the new handler and
        /// swapped in with CompareExchange. The loop retries when another thread changed the field
        /// between the read and the swap.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = this._propertyChanged;
                PropertyChangedEventHandler comparand;
                
                do
                {
                    comparand = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)System.Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, value2, comparand);
                }
                while (handler != comparand);
            }
            // Same retry loop as add, removing the handler instead.
            remove
            {
                PropertyChangedEventHandler handler = this._propertyChanged;
                PropertyChangedEventHandler comparand;
                
                do
                {
                    comparand = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)System.Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, value2, comparand);
                }
                while (handler != comparand);
            }
        }

        public int DataViewColumnCount
        {
            get 
            {
                return _modelDataSourceRange.ColumnCount;
            }
        }

        public int DataViewRowCount
        {
            get 
            {
                return _modelDataSourceRange.RowCount;
            }
        }

        /// <summary>
        /// Example: with a range starting at column 2, view column 0 maps to model column 2. No
        /// bounds check is done here.
        /// </summary>
        public int GetModelColumnFromDataViewColumn(int dataViewColumn)
        {
            return _modelDataSourceRange.Column + dataViewColumn;
        }

        public int GetModelRowFromDataViewRow(int dataViewRow)
        {
            return _modelDataSourceRange.Row + dataViewRow;
        }

        /// <summary>
        /// Returns -1 for a model column left of the range or at or past its end. With start 2 and
        /// 3 columns, model columns 2..4 map to 0..2 and column 5 gives -1.
        /// </summary>
        public int GetDataViewColumnFromModelColumn(int modelColumn)
        {
            if (modelColumn < _modelDataSourceRange.Column 
                || 
                modelColumn >= _modelDataSourceRange.Column + _modelDataSourceRange.ColumnCount 
              )
                return -1;
            return modelColumn - _modelDataSourceRange.Column;
        }

        public int GetDataViewRowFromModelRow(int modelRow)
        {
            if (modelRow < _modelDataSourceRange.Row 
                || 
                modelRow >= _modelDataSourceRange.Row + _modelDataSourceRange.RowCount )
                return -1;
            return modelRow - _modelDataSourceRange.Row;
        }

        /// <summary>
        /// Unlike GetDataViewRowFromModelRow, the upper bound is inclusive, so the row just past
        /// the range's end counts as inside. With start 2 and 3 rows, model row 5 yields 3, which
        /// lets a row inserted there be appended to the view.
        /// </summary>
        public int GetDataViewRowFromModelRowWhenAddNew(int modelRow)
        {
            if (modelRow < _modelDataSourceRange.Row
                ||
                modelRow > _modelDataSourceRange.Row + _modelDataSourceRange.RowCount)
                return -1;
            return modelRow - _modelDataSourceRange.Row;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this._propertyChanged != null)
            {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Assigns the field directly rather than through CellRange, so no PropertyChanged is
        /// raised and a listening view does not rebuild while it inserts a single row. Only the row
        /// count grows; the start stays where it is.
        /// </summary>
        public void OnDataRowAdded(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor)
        {
            _modelDataSourceRange = new CellRange(_modelDataSourceRange.Row, _modelDataSourceRange.Column, _modelDataSourceRange.RowCount + 1, _modelDataSourceRange.ColumnCount);
        }

        public void OnDataRowChanged(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor)
        {
        }

        /// <summary>
        /// Shrinks the row count by one without raising PropertyChanged. The start row is
        /// unchanged.
        /// </summary>
        public void OnDataRowDeleted(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor)
        {
            _modelDataSourceRange = new CellRange(_modelDataSourceRange.Row, _modelDataSourceRange.Column, _modelDataSourceRange.RowCount - 1, _modelDataSourceRange.ColumnCount);
        }

        public void OnDataRowMoved(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor)
        {
        }

        public void OnDataReset(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor)
        {
        }

        /// <summary>
        /// A model row inserted at or above the start pushes the block down one row. With start 3,
        /// inserting at 3 moves the start to 4, so the new row at 3 lies outside the block.
        /// Inserting below the start leaves the block alone.
        /// </summary>
        public void OnDataModelRowInserted(int index)
        {
            if (index <= _modelDataSourceRange.Row)
            {
                _modelDataSourceRange = new CellRange(_modelDataSourceRange.Row + 1, _modelDataSourceRange.Column, _modelDataSourceRange.RowCount, _modelDataSourceRange.ColumnCount);
            }
        }

        /// <summary>
        /// Only rows strictly above the start shift it up. A removed row at the start or inside the
        /// block is handled through OnDataRowDeleted instead, and a row after the block changes
        /// nothing.
        /// </summary>
        public void OnDataModelRowRemoved(int index)
        {
            if (index < _modelDataSourceRange.Row)
            {
                _modelDataSourceRange = new CellRange(_modelDataSourceRange.Row - 1, _modelDataSourceRange.Column, _modelDataSourceRange.RowCount, _modelDataSourceRange.ColumnCount);
            }
        }

        /// <summary>
        /// Validity against the sheet is decided by the range's own IsValidRange.
        /// </summary>
        public bool IsValid(SheetView sheetView)
        {
            return CellRange.IsValidRange(sheetView);
        }
    }
}
