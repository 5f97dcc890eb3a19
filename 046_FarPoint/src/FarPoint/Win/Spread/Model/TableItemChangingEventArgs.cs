using System;

namespace FarPoint.Win.Spread.Model 
{
    /// <summary>
    /// Indicates the range in the table which headers, data or totals will be added or removed.
    /// </summary>
    public class TableItemChangingEventArgs : EventArgs
    {
        int _row, _column, _rowCount, _columnCount;
        ITableRange _table;
        TableItemChangeEventType _type;

        /// <summary>
        /// Returns the row in the table. The headers, data or totals will be added or removed in the row.
        /// </summary>
        public int Row { get { return this._row; } }

        /// <summary>
        /// Returns the column in the table. The headers, data or totals will be added or removed in the column.
        /// </summary>
        public int Column { get { return this._column; } }

        /// <summary>
        /// Returns the row count of the range where the headers, data or totals will be removed or added.
        /// </summary>
        public int RowCount { get { return this._rowCount; } }

        /// <summary>
        /// Returns the column count of the range where the headers, data or totals will be removed or added.
        /// </summary>
        public int ColumnCount { get { return this._columnCount; } }

        /// <summary>
        /// Returns the table where the headers, data or totals will be added or removed.
        /// </summary>
        public ITableRange Table { get { return this._table; } }


        /// <summary>
        /// Returns the event type: headers, data or totals will be added or removed.
        /// </summary>
        public TableItemChangeEventType Type { get { return this._type; } }


        /// <summary>
        /// Initializes an instance of TableItemChangingEventArgs.
        /// </summary>
        public TableItemChangingEventArgs(int row,int column,int rowCount,int columnCount, ITableRange table,
            TableItemChangeEventType type)
        {
            // Values are stored without validation; row and column counts may be any integer.
            this._row = row;
            this._column = column;
            this._rowCount = rowCount;
            this._columnCount = columnCount;
            this._type = type;
            this._table = table;
        }
    }
}
