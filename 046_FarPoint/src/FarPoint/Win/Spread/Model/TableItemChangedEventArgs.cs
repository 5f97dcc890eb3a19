using System;
using System.Text;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Indicates the range in the table which the headers, data or totals were added or removed.
    /// </summary>
    public class TableItemChangedEventArgs : EventArgs
    {
        int _row, _column, _rowCount, _columnCount;
        ITableRange _table;
        TableItemChangeEventType _type;
        ConvertTableToRangeEventArgs _convertargs;


        /// <summary>
        /// Returns the row where the headers, data or totals were added or removed.
        /// </summary>
        public int Row { get { return this._row; } }

        /// <summary>
        /// Returns the column where the headers, data or totals were added or removed.
        /// </summary>
        public int Column { get { return this._column; } }

        /// <summary>
        /// Returns the row count of the range where the headers, data or totals were added or removed.
        /// </summary>
        public int RowCount { get { return this._rowCount; } }

        /// <summary>
        /// Returns the column count of the range where the headers, data or totals were added or removed.
        /// </summary>
        public int ColumnCount { get { return this._columnCount; } }

        /// <summary>
        /// Returns the table where the headers, data or totals were added or removed.
        /// </summary>
        public ITableRange Table { get { return this._table; } }

        /// <summary>
        /// Returns whether the headers, data or totals were added or removed.
        /// </summary>
        public TableItemChangeEventType Type { get { return this._type; } }


        /// <summary>
        /// Returns the active cell information used when the table is converted to a range.
        /// </summary>
        public ConvertTableToRangeEventArgs ConvertingToRange { get { return this._convertargs; } }

        /// <summary>
        /// Initializes an instance of TableItemChangedEventArgs.
        /// </summary>
        public TableItemChangedEventArgs(int row, int column, int rowCount, int columnCount,  ITableRange table,
            TableItemChangeEventType type, ConvertTableToRangeEventArgs convertingToRange)
        {
            // Conversion data is only allowed with RemoveItem, since converting a table to a range
            // removes its items; any other type with conversion data throws ArgumentException.
            if (convertingToRange != null && type != TableItemChangeEventType.RemoveItem)
            {
                throw new System.ArgumentException(global::SpreadResources.ResourceStrings2.GetString("Table.ConvertToRangeMessage"));
            }

            // Fields are assigned only after that check, so an invalid call creates no instance.
            this._convertargs=convertingToRange;
            this._row = row;
            this._column = column;
            this._rowCount = rowCount;
            this._columnCount = columnCount;
            this._type = type;
            this._table = table;
        }

        /// <summary>
        /// Initializes an instance of TableItemChangedEventArgs.
        /// </summary>
        public TableItemChangedEventArgs(int row, int column, int rowCount, int columnCount, ITableRange table,
            TableItemChangeEventType type):this(row, column, rowCount, columnCount, table, type, null)
        {
 
        }


    }
}
