using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread.Data
{
    /// <summary>
    /// Represents a set of rules for mapping a view representation of the data to the cell range used by the RalraNo control for displaying that data.
    /// </summary>
    public class DefaultSpreadDataViewMapper : ISpreadDataViewMapper, INotifyPropertyChanged
    {
        // Fields
        /// <summary>
        /// Specifies the ModelDataSourceRange property to call when a property change notification is raised.
        /// </summary>
        private const string MODEL_DATA_SOURCE_RANGE_PROP_NAME = "ModelDataSourceRange";

        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// Starts as an empty range at the origin so that every getter has a range before one is
        /// set. The setter's null check keeps it non-null.
        /// </summary>
        private CellRange cellRange = new CellRange(0, 0, 0, 0);

        /// <summary>
        /// Gets or sets the cell range.
        /// </summary>
        /// <value>The cell range.</value>
        /// <exception cref="System.Data.NoNullAllowedException">When setting the value, the CellRange cannot be null.</exception>
        public CellRange CellRange
        {
            get { return this.cellRange; }
            set
            {
                if (value == null)
                {
                    // GetResourceString returns the id unchanged, so the message text is the key
                    // itself.
                    throw new NoNullAllowedException(GetResourceString("DefaultSpreadDataViewMapper.NullDataSourceRange"));
                }
                this.cellRange = value;
                // The event carries "ModelDataSourceRange", not "CellRange", so listeners must
                // match that name. It fires after the field is stored, so handlers read the new
                // range.
                OnPropertyChanged(MODEL_DATA_SOURCE_RANGE_PROP_NAME);

            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            // For an instance member, Synchronized locks on this object, so adds and removes on
            // the same mapper do not race.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.propertyChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.propertyChanged -= value; }
        }





        // Methods

        /// <summary>
        /// Retrieves the number of columns in the data source view that is mapped to the cell range.
        /// </summary>
        /// <value>An <see cref="int" /> number representing the number of columns in the data source view that is mapped to the cell range.</value>
        public int DataViewColumnCount 
        {
            // Follows the range, so it changes when rows are added or deleted.
            get { return this.cellRange.ColumnCount; }
        }

        /// <summary>
        /// Retrieves the number of rows in the data source view that is mapped to the cell range.
        /// </summary>
        /// <value>An <see cref="int" /> number representing the number of rows in the data source view that is mapped to the cell range.</value>
        public int DataViewRowCount
        {
            get { return this.cellRange.RowCount; }
        }

        /// <summary>
        /// Returns the model column index of a data source view column.
        /// </summary>
        /// <param name="dataViewColumn">The data source view column index.</param>
        /// <returns>An <see cref="int"/> value that represents the model column index value of the data source view.</returns>
        public int GetModelColumnFromDataViewColumn(int dataViewColumn)
        {
            return this.cellRange.Column + dataViewColumn;
        }

        /// <summary>
        /// Returns the model row index of a data source view row.
        /// </summary>
        /// <param name="dataViewRow">The data source view row index.</param>
        /// <returns>An <see cref="int" /> value that represents the model row index value of the data source view.</returns>
        public int GetModelRowFromDataViewRow(int dataViewRow)
        {
            // No range check, so an index past RowCount still yields a sheet row. With Row 2, view
            // row 3 gives 5.
            return this.cellRange.Row + dataViewRow;
        }

        /// <summary>
        /// Returns the data source view column index when the model column is part of the data source view.
        /// </summary>
        /// <param name="modelColumn">The model column.</param>
        /// <returns>An <see cref="int"/> value representing the data source view's column index if the model column is part of the data source view; otherwise it returns -1.</returns>
        public int GetDataViewColumnFromModelColumn(int modelColumn)
        {
            // Half-open bounds: with Column 3 and ColumnCount 2, columns 3 and 4 map to 0 and 1,
            // and 5 gives -1.
            if ((modelColumn < cellRange.Column) || (modelColumn >= (cellRange.Column + cellRange.ColumnCount)))
            {
                return -1;
            }
            return (modelColumn - cellRange.Column);
        }

        /// <summary>
        /// Returns the data source view row index when the model row is part of the data source view.
        /// </summary>
        /// <param name="modelRow">The model row.</param>
        /// <returns>An <see cref="int" /> value representing the data source view's row index if the model row is part of the data source view; otherwise it returns -1.</returns>
        public int GetDataViewRowFromModelRow(int modelRow)
        {
            // Half-open bounds: Row is inside and Row + RowCount is not. With Row 2 and RowCount
            // 3, model rows 2 to 4 map to 0 to 2.
            if ((modelRow < cellRange.Row) || (modelRow >= (cellRange.Row + cellRange.RowCount)))
            {
                return -1;
            }
            return (modelRow - cellRange.Row);
        }

        /// <summary>
        /// Returns the model data source view row index when the model row is part of the data source view.
        /// </summary>
        /// <param name="modelRow">The model row.</param>
        /// <returns>An <see cref="int" /> value representing the data source view's row index if the model row is part of the data source view; otherwise it returns -1.</returns>
        public int GetDataViewRowFromModelRowWhenAddNew(int modelRow)
        {
            // Unlike GetDataViewRowFromModelRow, the upper bound here is inclusive, so the row
            // just below the block maps to RowCount, the slot a new item takes before
            // OnDataRowAdded counts it. With Row 2 and RowCount 3, model row 5 gives 3 here but -1
            // there.
            if ((modelRow < cellRange.Row) || (modelRow > (cellRange.Row + cellRange.RowCount)))
            {
                return -1;
            }
            return (modelRow - cellRange.Row);
        }

        /// <summary>
        /// Occurs when the value of a property of a data source view changes.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Occurs when a list item is added in the data source view.
        /// </summary>
        /// <param name="newIndex">The new list index value.</param>
        /// <param name="oldIndex">The old list index value.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        public void OnDataRowAdded(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor)
        {
            // The list index is ignored: the top-left corner stays fixed and the block grows by
            // one row at its end. The field is assigned directly, so no PropertyChanged is raised.
            this.cellRange = new CellRange(this.cellRange.Row, this.cellRange.Column, (this.cellRange.RowCount + 1), this.cellRange.ColumnCount);
        }

        /// <summary>
        /// Occurs when a list item is changed in the data source view.
        /// </summary>
        /// <param name="newIndex">The new list index value.</param>
        /// <param name="oldIndex">The old list index value.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        public void OnDataRowChanged(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor)
        {
        }

        /// <summary>
        /// Occurs when a list item is delected from the data source view.
        /// </summary>
        /// <param name="newIndex">The new list index value.</param>
        /// <param name="oldIndex">The old list index value.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        public void OnDataRowDeleted(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor)
        {
            // As with adding, only the count changes: the block keeps its corner and loses one row
            // at its end, with no change notification.
            this.cellRange = new CellRange(this.cellRange.Row, this.cellRange.Column, (this.cellRange.RowCount - 1), this.cellRange.ColumnCount);
        }

        /// <summary>
        /// Occurs when a list item is moved in the data source view.
        /// </summary>
        /// <param name="newIndex">The new list index value.</param>
        /// <param name="oldIndex">The old list index value.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        public void OnDataRowMoved(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor)
        {
        }

        /// <summary>
        /// Occurs when the data source view changes.
        /// </summary>
        /// <param name="newIndex">The new list index value.</param>
        /// <param name="oldIndex">The old list index value.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        public void OnDataReset(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor)
        {
        }

        /// <summary>
        /// Occurs when a new row is inserted into the sheet's model.
        /// </summary>
        /// <param name="index">The row index where new row has been inserted.</param>
        public void OnDataModelRowInserted(int index)
        {
            // Only an insert at or above the block's first row moves the block down one row. An
            // insert inside or below it changes neither Row nor RowCount. With Row 4, inserting at
            // 4 gives Row 5, and inserting at 6 leaves it at 4.
            if (index <= this.cellRange.Row)
            {
                this.cellRange = new CellRange((this.cellRange.Row + 1), this.cellRange.Column, this.cellRange.RowCount, this.cellRange.ColumnCount);
            }
        }

        /// <summary>
        /// Occurs when a row is removed from the sheet's model.
        /// </summary>
        /// <param name="index">The remove row index.</param>
        public void OnDataModelRowRemoved(int index)
        {
            // Removing a row above the first row moves the block up one row, so with Row 4,
            // removing row 2 gives Row 3. Removals at or below the first row leave the range
            // unchanged.
            if (index < this.cellRange.Row)
            {
                this.cellRange = new CellRange((this.cellRange.Row - 1), this.cellRange.Column, this.cellRange.RowCount, this.cellRange.ColumnCount);
            }
        }

        /// <summary>
        /// Checks if the cell range is a valid range of the cells in the specified sheet.
        /// </summary>
        /// <param name="sheetView">The worksheet view to check.</param>
        /// <returns>Returns true if the cell range is valid; otherwise false.</returns>
        public bool IsValid(SheetView sheetView)
        {
            return this.CellRange.IsValidRange(sheetView);
        }

        /// <summary>
        /// Gets a string resource.
        /// </summary>
        /// <param name="id">string resource.</param>
        /// <returns>The specified string resource to get back.</returns>
        public string GetResourceString(string id)
        {
            return id;
        }
    }
}
