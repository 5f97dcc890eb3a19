using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides data for the MapperUpdating event.
    /// </summary>
    public class MapperUpdatingEventArgs : EventArgs
    {
		// (m) private variables
        private int _row;
        /// <summary>
        /// Counts of -1 mean unknown or all, as the property comments below describe.
        /// </summary>
        private int _column;
        private int _rowCount;
        private int _columnCount;
        private MapperUpdatingEventType _type;
		/// <summary>
		/// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.Model.MapperUpdatingEventArgs"/> class.
		/// </summary>
        public MapperUpdatingEventArgs(int row, int column, int rowCount, int columnCount, MapperUpdatingEventType type)
        {
            this._row = row;
            this._column = column;
            this._rowCount = rowCount;
            this._columnCount = columnCount;
            this._type = type;
        }
		/// <summary>
		/// Gets the index of the row where the change occurred. If the start row is unknown, it is set to -1.
		/// </summary>
        public int Row
        {
            get
            {
                return this._row;
            }
        }
		/// <summary>
		/// Gets the index of the column where the change occurred. If the start column is unknown, it is set to -1.
		/// </summary>
		public int Column
        {
            get
            {
                return this._column;
            }
        }
		/// <summary>
		/// Gets the number of rows that changed. If the row count is unknown or if the values of all rows have changed, it is set to -1.
		/// </summary>
		public int RowCount
        {
            get
            {
                return this._rowCount;
            }
        }
		/// <summary>
		/// Gets the number of columns that changed. If the column count is unknown or if the values of all columns have changed, it is set to -1.
		/// </summary>
		public int ColumnCount
        {
            get
            {
                return this._columnCount;
            }
        }
		/// <summary>
		/// Gets the type of the MapperUpdatingEvent.
		/// </summary>
		public MapperUpdatingEventType Type
        {
            get
            {
                return this._type;
            }
        }
	}
}
