namespace FarPoint.Win.Spread.Model
{
    using System;

    /// <summary>
    /// Represents parameters used for the TableChanging and TableChanged events.
    /// </summary>
    public class TableChangedEventArgs : EventArgs
    {
        TableChangeType _type;
        ITableRange _table;

        /// <summary>
        /// Gets the table for which events data.
        /// </summary>
        public ITableRange Table { get { return this._table; } }

        /// <summary>
        /// Gets the type of change that occurred to the table.
        /// </summary>
        public TableChangeType Type { get { return this._type; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.Model.TableChangedEventArgs"/> class.
        /// </summary>
        /// <param name="table">The table that changed.</param>
        /// <param name="type">Type of change.</param>
        public TableChangedEventArgs(ITableRange table, TableChangeType type)
        {
            this._table = table;
            this._type = type;
        }
    }

    /// <summary>
    /// Represents parameters generated when user need to convert a table to range.
    /// </summary>
    public class ConvertTableToRangeEventArgs
    {
        /// <summary>
        /// Both indexes are relative to the table, not the sheet.
        /// </summary>
        int _activeRowIndex;
        int _activeColumnIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.Model.ConvertTableToRangeEventArgs"/> class.
        /// </summary>
        /// <param name="activeRowIndex">The TableRowIndex of the clicked cell before convert to range.</param>
        /// <param name="activeColumnIndex">The TableColumnIndex of the clicked cell before convert to range.</param>
        public ConvertTableToRangeEventArgs(int activeRowIndex, int activeColumnIndex)
        {
            this._activeRowIndex = activeRowIndex;
            this._activeColumnIndex = activeColumnIndex;
        }

        /// <summary>
        /// Gets the TableRowIndex of the clicked cell before convert to range.
        /// </summary>
        public int ActiveRowIndex
        {
            get
            {
                return this._activeRowIndex;
            }
        }

        /// <summary>
        /// Gets the TableColumnIndex of the clicked cell before convert to range.
        /// </summary>
        public int ActiveColumnIndex
        {
            get
            {
                return this._activeColumnIndex;
            }
        }


    }

    /// <summary>
    /// Represents parameters used for TableItemChange events.
    /// </summary>
    public class TableItemChangedEventArgs : EventArgs
    {
        int _row;
        int _column;
        int _rowCount;
        int _columnCount;
        ITableRange _table;
        TableItemChangeEventType _type;
        ConvertTableToRangeEventArgs _convertingToRange;

        public int Row { get { return this._row; } }

        public int Column { get { return this._column; } }

        public int RowCount { get { return this._rowCount; } }

        public int ColumnCount { get { return this._columnCount; } }

        public ITableRange Table { get { return this._table; } }

        public TableItemChangeEventType Type { get { return this._type; } }
        public ConvertTableToRangeEventArgs ConvertingToRange { get { return this._convertingToRange; } }

        public TableItemChangedEventArgs(int row, int column, int rowCount, int columnCount, ITableRange table, TableItemChangeEventType type, ConvertTableToRangeEventArgs convertingToRange)
        {
            // Converting-to-range data is allowed only with RemoveItem. Any other type with it
            // throws.
            if (convertingToRange != null && type != TableItemChangeEventType.RemoveItem)
            {
                throw new ArgumentException(SpreadResources.Strings.GetString("Table.ConvertToRangeMessage"));
            }
            this._convertingToRange = convertingToRange;
            this._row = row;
            this._column = column;
            this._rowCount = rowCount;
            this._columnCount = columnCount;
            this._type = type;
            this._table = table;

        }
        /// <summary>
        /// This overload carries no converting-to-range data, so it is valid for every change type.
        /// </summary>
        public TableItemChangedEventArgs(int row, int column, int rowCount, int columnCount, ITableRange table, TableItemChangeEventType type)
            : this(row, column, rowCount, columnCount, table, type, null)
        {

        }
    }

    /// <summary>
    /// Represents parameters used for TableItemChange events.
    /// </summary>
    public class TableItemChangingEventArgs : EventArgs
    {
        int _row;
        int _column;
        int _rowCount;
        int _columnCount;
        ITableRange _table;
        TableItemChangeEventType _type;

        public int Row { get { return this._row; } }

        public int Column { get { return this._column; } }

        public int RowCount { get { return this._rowCount; } }

        public int ColumnCount { get { return this._columnCount; } }

        public ITableRange Table { get { return this._table; } }

        public TableItemChangeEventType Type { get { return this._type; } }

        public TableItemChangingEventArgs(int row, int column, int rowCount, int columnCount, ITableRange table, TableItemChangeEventType type)
        {
            this._row = row;
            this._column = column;
            this._rowCount = rowCount;
            this._columnCount = columnCount;
            this._type = type;
            this._table = table;

        }
    }

    /// <summary>
    /// Represents parameters used for TableNameChanged events.
    /// </summary>
    public class TableNameChangedEventArgs : EventArgs
    {
        string _oldName;

        public string OldName { get { return this._oldName; } }

        public TableNameChangedEventArgs(string oldName)
        {
            this._oldName = oldName;
        }
    }

    /// <summary>
    /// Represents parameters used for TableNameChanging events.
    /// </summary>
    public class TableNameChangingEventArgs : EventArgs
    {
        string _newName;

        public string NewName { get { return this._newName; } }

        public TableNameChangingEventArgs(string newName)
        {
            this._newName = newName;
        }
    }

    /// <summary>
    /// Represents parameters used for TableItemNameChanged events.
    /// </summary>
    public class TableItemNameChangedEventArgs : EventArgs
    {
        ITableRange _table;
        string _name;
        string _oldName;

        public ITableRange Table { get { return this._table; } }
        public string Name { get { return this._name; } }
        public string OldName { get { return this._oldName; } }

        public TableItemNameChangedEventArgs(ITableRange table, string oldName, string name)
        {
            this._table = table;
            this._name = name;
            this._oldName = oldName;

        }
    }

    /// <summary>
    /// Represents parameters used for TableItemNameChanging events.
    /// </summary>
    public class TableItemNameChangingEventArgs
    {
        ITableRange _table;
        string _name;

        public ITableRange Table { get { return this._table; } }
        public string NewName { get { return this._name; } }

        public TableItemNameChangingEventArgs(ITableRange table, string newName)
        {
            this._table = table;
            this._name = newName;
        }
    }

    public class TableRangeChangedEventArgs : EventArgs
    {
        int _row;
        int _column;
        int _rowCount;
        int _columnCount;

        TableChangeEventType _type;


        /// <summary>
        /// Gets the row of the table range.
        /// </summary>
        public int Row { get { return this._row; } }
        /// <summary>
        /// Gets the column of the table range.
        /// </summary>
        public int Column { get { return this._column; } }

        /// <summary>
        /// Gets the row count of the table range.
        /// </summary>
        public int RowCount { get { return this._rowCount; } }
        /// <summary>
        /// Gets the column count of the table range.
        /// </summary>
        public int ColumnCount { get { return this._columnCount; } }

        public TableChangeEventType Type { get { return this._type; } }

        /// <summary>
        /// The four values describe the table range as given by the caller, and no check is made on
        /// them.
        /// </summary>
        public TableRangeChangedEventArgs(int row, int column, int rowCount, int columnCount, TableChangeEventType type)
        {
            this._row = row;
            this._column = column;
            this._rowCount = rowCount;
            this._columnCount = columnCount;
            this._type = type;

        }
    }
}
