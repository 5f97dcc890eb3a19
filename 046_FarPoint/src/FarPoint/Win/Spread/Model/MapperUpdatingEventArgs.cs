using System;
namespace FarPoint.Win.Spread.Model
{
	/// <summary>
    /// Represents the data for a mapper updating event.
	/// </summary>
	public class MapperUpdatingEventArgs : EventArgs
    {
        /// <summary>
        /// The values are passed through as given; this class does not check them.
        /// </summary>
        private int _row;
        private int _column;
        private int _rowCount;
        private int _columnCount;
        private MapperUpdatingEventType _type;

		public MapperUpdatingEventArgs(int row, int column, int rowCount, int columnCount, MapperUpdatingEventType type)
		{
            _row = row;
            _column = column;
            _rowCount = rowCount;
            _columnCount = columnCount;
			_type = type;
		}

		/// <summary>
		/// Returns the row index.
		/// </summary>
		public int Row
		{
            get { return _row; }
		}

		/// <summary>
		/// Returns the column index.
		/// </summary>
		public int Column
		{
            get { return _column; }
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		public int RowCount
		{
            get { return _rowCount; }
		}

		/// <summary>
		/// Gets the column count.
		/// </summary>
		public int ColumnCount
		{
            get { return _columnCount; }
		}

		/// <summary>
		/// Gets the updating type.
		/// </summary>
		public MapperUpdatingEventType Type
		{
			get{return _type;}
		}
    }
}
