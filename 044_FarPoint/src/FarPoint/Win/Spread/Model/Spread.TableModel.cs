using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.Globalization;
using System.Runtime.Serialization;


namespace FarPoint.Win.Spread.Model
{
    #region event argument classes

    /// <summary>
    /// Provides data for the event raised before the range of a table changes.
    /// </summary>
    public class TableRangeChangingEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        /// creates a new range changing event args object
        /// </summary>
        /// <param name="row">rowIndex to the left corner cell of the region</param>
        /// <param name="column">columnIndex to the left corner of the region</param>
        /// <param name="rowCount">row count of the region</param>
        /// <param name="columnCount">column count of the region</param>
        /// <param name="type">range change event type</param>
        public TableRangeChangingEventArgs(int row, int column, int rowCount, int columnCount, TableChangeEventType type)
        {
            _row = row;
            _column = column;
            _rowCount = rowCount;
            _columnCount = columnCount;
            _type = type;
        }

        #endregion

        private int _row;
        private int _column;
        private int _rowCount;
        private int _columnCount;
        private TableChangeEventType _type;

        /// <summary>
        /// Gets the row index where the range changed. 
        /// </summary>
        public int Row
        {
            get { return _row; }
        }

        /// <summary>
        /// Gets the column index where the range changed.
        /// </summary>
        public int Column
        {
            get { return _column; }
        }

        /// <summary>
        /// Gets the row count in the range.
        /// </summary>
        public int RowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// Gets the column count in the range.
        /// </summary>
        public int ColumnCount
        {
            get { return _columnCount; }
        }

        /// <summary>
        /// Gets the event type. Such as RemoveRow.
        /// </summary>
        public TableChangeEventType Type
        {
            get { return _type; }
        }
    }
    #endregion
}

namespace FarPoint.Win.Spread.Model
{
    [Serializable]
    internal class TableColumnCollection : ISerializeSupport
    {
        private List<ITableDataColumn> _columns = new List<ITableDataColumn>();

        internal TableColumnCollection()
        {
        }

        public bool Contains(ITableDataColumn column)
        {
            return _columns.Contains(column);
        }

        public int IndexOf(ITableDataColumn column)
        {
            return _columns.IndexOf(column);
        }

        internal void InternalInsert(int index, ITableDataColumn column)
        {
            _columns.Insert(index, column);
        }

        internal void internalRemoveRange(int index, int count)
        {
            _columns.RemoveRange(index, count);
        }

        internal void InternalRemoveAt(ITableDataColumn tc)
        {
            _columns.Remove(tc);
        }

        internal void InternalRemoveAt(int index)
        {
            _columns.RemoveAt(index);
        }

        public int Count
        {
            get { return _columns.Count; }
        }

        public TableColumn this[int index]
        {
            get
            {
                // The getter checks bounds and throws with a localized message. The internal
                // setter does not check.
                if (index < 0 || Count <= index) { throw new ArgumentOutOfRangeException("index", global::SpreadResources.Strings.GetString("Table.ColumnOutOfRangeIndex")); }
                return ((TableColumn)_columns[index]);
            }
            internal set { _columns[index] = value; }
        }

        public TableColumn this[string name]
        {
            get
            {
                foreach (ITableDataColumn col in _columns)
                {
                    // The match ignores case under the current culture. The result is null when no
                    // column matches.
                    if (String.Compare(col.Name, name, System.Globalization.CultureInfo.CurrentCulture, CompareOptions.IgnoreCase) == 0) { return (TableColumn)col; }
                }
                return null;
            }
        }

        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            int count = _columns.Count;
            for (int i = 0; i < count; i++)
            {
                // Each column is written as a TableColumn element, which is the only element
                // Deserialize accepts.
                Serializer.SerializeObject(_columns[i], "TableColumn", w, assembly);
            }

            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            bool moveNextFlag = true;

            while (true)
            {
                if (moveNextFlag)
                {
                    if (false == r.Read()) { break; }
                }
                else
                {
                    // forcibly set flag
                    moveNextFlag = true;
                }

                XmlNodeType nodeType = r.NodeType;
                switch (nodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("TableColumn"))
                        {
                            _columns.Add(Serializer.CreateObjectInstanceAndDeserialize(r, typeof(TableColumn)) as TableColumn);
                            // The next pass skips Read and examines the node the reader now rests
                            // on, so a following TableColumn element is not passed over.
                            moveNextFlag = false;
                        }
                        else
                        {
                            // Any element other than TableColumn ends deserialization with
                            // failure. Non-element nodes are ignored.
                            return false;
                        }
                        break;
                }
            }

            return true;
        }
    }

    [Serializable]
    internal class TableData :
        ISerializeSupport,
        ISerializable
    {
        #region Constructor

        internal TableData()
        {
        }

        /// <summary>
        /// create table with given cells
        /// </summary>
        /// <param name="name">name of table</param>
        /// <param name="row">rowIndex to the left corner of the region</param>
        /// <param name="col">columnIndex to the left corner of the region</param>
        /// <param name="rowCount">row number of the table</param>
        /// <param name="colCount">column count of the table</param>
        /// <param name="isHeaderVisible">value indicates whether show the header</param>
        /// <param name="isTotalRowVisible">value indicates whether to show total row</param>
        /// <param name="hasTotalRowEverShown">value indicates whether the total row has ever shown</param>
        public TableData(string name, int row, int rowCount, int col, int colCount, bool isHeaderVisible, bool isTotalRowVisible, bool hasTotalRowEverShown)
            : this()
        {
            _name = name;
            _row = row;
            _rowCount = rowCount;
            _col = col;
            _colCount = colCount;

            // One column object is created per column. The flags are set directly, so no events
            // fire and the counts are not adjusted. rowCount must already include any header and
            // totals row.
            for (int i = 0; i < _colCount; i++)
            {
                TableColumn col2 = new TableColumn(this);
                Columns.InternalInsert(i, col2);
            }

            SetFlag(TableFlags.IsHeaderRowVisible, isHeaderVisible);
            SetFlag(TableFlags.IsTotalsRowVisible, isTotalRowVisible);
            SetFlag(TableFlags.HasTotalsRowEverBeenVisible, hasTotalRowEverShown);
        }

        #endregion

        [Flags]
        public enum TableFlags : short
        {
            IsHeaderRowVisible = 0x0001,
            IsResizing = 0x0002,
            IsTotalsRowVisible = 0x0004,
            HasTotalsRowEverBeenVisible = 0x0008,
            PreventAssigningUniqueColumnNames = 0x0010,
        }

        internal bool fromResizing = false;
        private TableFlags _flags;
        internal const string SHOW_HEADER = "IsHeaderRowVisible";
        internal const string SHOW_TOTAL = "IsTotalsRowVisible";

        private string _name;
        private int _row;
        private int _col;
        /// <summary>
        /// Per the field comment, the count includes the header and totals rows, so the visibility
        /// flags and this count must change together.
        /// </summary>
        private int _rowCount; // Indicates the total row count of the table. Including the header, and totals row.
        private int _colCount;
        private ITableModelSupport _dataSource;
        private TableColumnCollection _columns;

        internal event TableRangeChangedEventHandler tableModelRangeChanged;
        internal event TableRangeChangingEventHandler tableModelRangeChanging;
        internal event TablePropertyChangingEventHandler PropertyChanging;
        internal event TablePropertyChangedEventHandler PropertyChanged;

        private void SyncTableColumnFormula()
        {
            // if an add/remove row is cause by calc engine, possible the column formula is stale, we must sync them
            bool ignoreLocalSupport = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;
            try
            {
                // Loops over _colCount, so _columns must hold at least that many entries.
                for (int i = 0; i < _colCount; i++)
                {
                    _columns[i].syncFormula();
                }
            }
            finally
            {
                Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
            }
        }

        private void FireTableModelRangeChanged(int row, int column, int rowCount, int columnCount, TableChangeEventType type)
        {
            TableRangeChangedEventArgs rc = new TableRangeChangedEventArgs(row, column, rowCount, columnCount, type);
            if (tableModelRangeChanged != null)
            {
                tableModelRangeChanged(this, rc);
            }
        }

        private void FireTableModelRangeChanging(int row, int column, int rowCount, int columnCount, TableChangeEventType type)
        {
            // The args object is built only when a handler is attached.
            if (tableModelRangeChanging != null)
            {
                TableRangeChangingEventArgs rc = new TableRangeChangingEventArgs(row, column, rowCount, columnCount, type);
                tableModelRangeChanging(this, rc);
            }
        }

        internal bool HasTotalsRowEverBeenVisible
        {
            get { return GetFlag(TableFlags.HasTotalsRowEverBeenVisible); }
            set { SetFlag(TableFlags.HasTotalsRowEverBeenVisible, value); }
        }

        private bool GetFlag(TableFlags flag)
        {
            // True only if every bit of flag is set.
            return ((_flags & flag) == flag);
        }

        private void SetFlag(TableFlags flag, bool value)
        {
            if (value)
                _flags |= flag;
            else
                _flags = (TableFlags)(((short)_flags) & ~((short)flag));
        }

        /// <summary>
        /// Contols whether the WHOLE table's RowIndex is sets to the up position or the down position.
        /// Meaning table's header row is visible - Row - 1, RowCount + 1.
        /// Table header row is invisible - Row + 1, RowCount - 1.
        /// </summary>
        private void OnIsHeaderRowVisibleChanged()
        {
            // Showing the header moves the top up one and grows the count by one, so the last row
            // stays put. Example: Row 5 with 10 rows becomes Row 4 with 11 rows, and the last row
            // stays 14. Hiding does the reverse.
            if (IsHeaderRowVisible)
            {
                _row--;
                _rowCount++;
            }
            else
            {
                _row++;
                _rowCount--;
            }
        }

        internal bool IsResizing
        {
            get { return GetFlag(TableFlags.IsResizing); }
            set { SetFlag(TableFlags.IsResizing, value); }
        }

        /// <summary>
        /// True only for boxed primitive numeric types and decimal. Numeric text and null give
        /// false.
        /// </summary>
        public static bool IsNumber(object value)
        {
            return (value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong
                    || value is float
                    || value is double
                    || value is decimal);
        }

        /// <summary>
        /// Example: a table at row 5 with 10 rows, header and totals shown, has data rows 6 through
        /// 13.
        /// </summary>
        internal void GetDataAreaRowIndexes(out int dataAreaTopRowIndex, out int dataAreaBottomRowIndex)
        {
            dataAreaTopRowIndex = FirstRowIndex;
            dataAreaBottomRowIndex = LastRowIndex;
            if (IsHeaderRowVisible)
            {
                dataAreaTopRowIndex++;
            }
            if (IsTotalsRowVisible)
            {
                dataAreaBottomRowIndex--;
            }
        }

        /// <summary>
        /// Called when total row is shown. Meaning table contains one more row.
        /// </summary>
        private void OnTotalsRowShown()
        {
            _rowCount++;
        }

        /// <summary>
        /// Called when total row is hidden. Meaning table contains one less row.
        /// </summary>
        private void OnTotalsRowHidden()
        {
            _rowCount--;
        }

        private void FirePropertyChanging(string propertyName, object newValue)
        {
            // No event fires for a null or empty property name, or when there are no handlers.
            if (PropertyChanging != null && !String.IsNullOrEmpty(propertyName))
            {
                TablePropertyChangingEventArgs e = new TablePropertyChangingEventArgs(propertyName, newValue);
                PropertyChanging(this, e);
            }
        }

        private void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null && !String.IsNullOrEmpty(propertyName))
            {
                TablePropertyChangedEventArgs e = new TablePropertyChangedEventArgs(propertyName);
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Gets or sets the row index for the table
        /// </summary>
        internal int Row
        {
            get { return _row; }
            set
            {
                int offset = value - _row;
                // The changing event carries the target row while _row still holds the old one.
                // The changed event carries the new row.
                FireTableModelRangeChanging(_row + offset, _col, _rowCount, _colCount, TableChangeEventType.Move);
                _row += offset;
                FireTableModelRangeChanged(_row, _col, _rowCount, _colCount, TableChangeEventType.Move);
            }
        }

        /// <summary>
        /// Gets or sets the column index for this table
        /// </summary>
        internal int Col
        {
            get { return _col; }
            set
            {
                // Just move them.
                int offset = value - _col;
                // The changing event carries the target column while _col still holds the old one.
                FireTableModelRangeChanging(_row, _col + offset, _rowCount, _colCount, TableChangeEventType.Move);
                _col += offset;
                FireTableModelRangeChanged(_row, _col, _rowCount, _colCount, TableChangeEventType.Move);
            }
        }

        /// <summary>
        /// Gets or sets the number of rows in this table
        /// </summary>
        internal int RowCount
        {
            get { return _rowCount; }
            set
            {
                int olRowCount = _rowCount;
                int newRowCount = value;
                int changeCount = Math.Abs(olRowCount - newRowCount);
                bool added = olRowCount < newRowCount;
                TableChangeEventType eventType = added ? TableChangeEventType.AddRow : TableChangeEventType.RemoveRow;
                // Row where rows are added or removed: the end of the shorter extent. With totals
                // shown it steps back one so it lands on the totals row. Example: table at row 5
                // with 10 rows grown to 12 gives 10 + 5 - 1 = 14, the current totals row.
                int row = Math.Min(olRowCount, newRowCount) + FirstRowIndex;
                if (IsTotalsRowVisible)
                {
                    row = row - 1;
                }
                FireTableModelRangeChanging(row, _col, changeCount, _colCount, eventType);
                _rowCount = newRowCount;
                FireTableModelRangeChanged(row, _col, changeCount, _colCount, eventType);
            }
        }

        /// <summary>
        /// Gets or sets the number of columns in this table
        /// </summary>
        internal int ColCount
        {
            get { return _colCount; }
            set
            {
                // Columns are added or removed only at the right end of the table. The reported
                // column is the first index past the shorter width.
                int oldColCount = _colCount;
                int newColCount = value;
                int changeCount = Math.Abs(oldColCount - newColCount);
                int column = Math.Min(oldColCount, newColCount) + FirstColumnIndex;
                bool added = oldColCount < newColCount;
                TableChangeEventType eventType = added ? TableChangeEventType.AddColumn : TableChangeEventType.RemoveColumn;
                FireTableModelRangeChanging(_row, column, _rowCount, changeCount, eventType);

                if (added)
                {
                    int addCols = newColCount - oldColCount;
                    for (int i = 0; i < addCols; i++)
                    {
                        // Each added column is appended after the existing ones.
                        InsertColumn();
                    }
                }
                else
                {
                    List<int> list = new List<int>();
                    int removeCounts = oldColCount - newColCount;
                    for (int i = 0; i < removeCounts; i++)
                    {
                        if (Columns[(i + newColCount)].IsDefaultName())
                        {
                            list.Add((i + newColCount));
                        }
                    }
                    // Removes the trailing columns beyond the new count, so columns 0 through
                    // newColCount - 1 keep their objects and names.
                    Columns.internalRemoveRange(newColCount, removeCounts);
                }
                _colCount = newColCount;
                FireTableModelRangeChanged(_row, column, _rowCount, changeCount, eventType);
            }
        }

        /// <summary>
        /// Gets the Cell Range of the table.  This includes the header and totals area if they are shown.
        /// </summary>
        public CellRange Range
        {
            get { return new CellRange(_row, _col, _rowCount, _colCount); }
        }

        /// <summary>
        /// Gets the table data area.
        /// </summary>
        internal CellRange DataRange
        {
            get
            {
                // Example: row 5, 10 rows, header and totals shown gives a range starting at row 6
                // with 8 rows. With both hidden it gives row 5 with 10 rows.
                int startRow = (IsHeaderRowVisible ? _row + 1 : _row);
                int rows = (IsHeaderRowVisible ? _rowCount - 1 : _rowCount);
                if (IsTotalsRowVisible) rows--;
                return new CellRange(startRow, _col, rows, _colCount);
            }
        }


        /// <summary>
        /// Gets or sets the data source object.
        /// </summary>
        internal ITableModelSupport DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; }
        }

        internal void MoveTableColumnInternal(int fromColumn, int toColumn, int count)
        {
            List<TableColumn> moveList = new List<TableColumn>();
            for (int i = fromColumn; i < fromColumn + count; i++)
            {
                moveList.Add(this.Columns[i]);
            }

            foreach (var mColumn in moveList)
            {
                this.Columns.InternalRemoveAt(mColumn);
            }

            // When moving right, removing the block first shifts later columns left by count.
            // Example: from 1, count 2, to 5 inserts at 3.
            int toIndex = toColumn;
            if (fromColumn < toColumn)
            {
                toIndex = toColumn - count;
            }

            foreach (var mColumn in moveList)
            {
                this.Columns.InternalInsert(toIndex, mColumn);
                toIndex++;
            }
        }

        internal void MoveToInternal(int row, int col)
        {
            _row = row;
            _col = col;
        }

        internal void MoveTo(int row, int col)
        {
            // Both events carry the new position. The old position is still readable from the
            // table during the changing event.
            FireTableModelRangeChanging(row, col, _rowCount, _colCount, TableChangeEventType.Move);
            MoveToInternal(row, col);
            FireTableModelRangeChanged(row, col, _rowCount, _colCount, TableChangeEventType.Move);
        }

        /// <summary>
        /// Insert a column at the end of the table datasource
        /// </summary>
        internal void InsertColumn()
        {
            TableColumn col = new TableColumn(this);
            this.Columns.InternalInsert(_columns.Count, col);
        }

        /// <summary>
        /// Gets the row index for the last row in the table
        /// </summary>
        internal int LastRowIndex
        {
            // Example: Row 5 with 10 rows gives a last row of 14.
            get { return _row + _rowCount - 1; }
        }

        /// <summary>
        /// Gets the row index for the first row in the table.
        /// </summary>
        internal int FirstRowIndex
        {
            get { return _row; }
        }

        /// <summary>
        /// Gets the column index for the first column in the table.
        /// </summary>
        internal int FirstColumnIndex
        {
            get { return _col; }
        }

        /// <summary>
        /// Gets the column index for the last column in the table.
        /// </summary>
        internal int LastColumnIndex
        {
            get { return _col + _colCount - 1; }
        }

        /// <summary>
        /// Gets the row index for the header area for the table
        /// </summary>
        internal int HeaderRowIndex
        {
            get
            {
                // Returns -1 when the header is hidden, and the first table row otherwise.
                if (!this.IsHeaderRowVisible) return -1;
                return _row;
            }
        }

        /// <summary>
        /// Gets the row index for the totals area for the table
        /// </summary>
        internal int TotalRowIndex
        {
            get
            {
                // Returns -1 when the totals row is hidden, and the last table row otherwise.
                if ((!this.IsTotalsRowVisible)) return -1;
                return _row + _rowCount - 1;
            }
        }

        /// <summary>
        /// Gets the collection of columns in the table
        /// </summary>
        internal TableColumnCollection Columns
        {
            // Created on first access, so Columns is never null, though _columns may be.
            get { return _columns ?? (_columns = new TableColumnCollection()); }
        }

        /// <summary>
        /// Gets or sets whether the header row is visible in the table
        /// </summary>
        public bool IsHeaderRowVisible
        {
            get
            {
                return GetFlag(TableFlags.IsHeaderRowVisible);
            }
            internal set
            {
                if (IsHeaderRowVisible != value)
                {
                    // Header toggles pass -1 for every range value. Listeners read the new state
                    // from the table, not the event.
                    FireTableModelRangeChanging(-1, -1, -1, -1, TableChangeEventType.ShowHideHeader);
                    SetFlag(TableFlags.IsHeaderRowVisible, value);
                    OnIsHeaderRowVisibleChanged();
                    FireTableModelRangeChanged(-1, -1, -1, -1, TableChangeEventType.ShowHideHeader);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the totals row is visible in this table.
        /// </summary>
        public bool IsTotalsRowVisible
        {
            get
            {
                return GetFlag(TableFlags.IsTotalsRowVisible);
            }
            internal set
            {
                if (IsTotalsRowVisible != value)
                {
                    // Totals toggles pass -1 for every range value. The row count changes by one
                    // between the two events.
                    FireTableModelRangeChanging(-1, -1, -1, -1, TableChangeEventType.ShowHideTotal);
                    SetFlag(TableFlags.IsTotalsRowVisible, value);
                    if (value)
                    {
                        OnTotalsRowShown();
                    }
                    else
                    {
                        OnTotalsRowHidden();
                    }
                    FireTableModelRangeChanged(-1, -1, -1, -1, TableChangeEventType.ShowHideTotal);
                }
            }
        }

        /// <summary>
        /// Gets the name of the column.
        /// </summary>
        /// <param name="columnIndex">the index of a column</param>
        /// <returns>return the name of the column</returns>
        internal string GetColumnName(int columnIndex)
        {
            // Returns null for an index outside the table rather than throwing.
            if (Columns != null && Columns.Count > 0 && 0 <= columnIndex && columnIndex < Columns.Count)
            {
                TableColumn column = this.Columns[columnIndex];
                return column.Name;
            }

            return null;
        }

        /// <summary>
        /// Finds the column index.
        /// </summary>
        /// <param name="tc">the column object for which to find the index</param>
        /// <returns>return the index of the column</returns>
        internal int GetColumnIndexInTable(TableColumn tc)
        {
            return Columns.IndexOf(tc);
        }

        /// <summary>
        /// Finds the column index
        /// </summary>
        /// <param name="columnName">the name of a column</param>
        /// <returns>return the index of the column</returns>
        internal int GetColumnIndexInTable(string columnName)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                TableColumn col = Columns[i];
                // The comparison ignores case. The result is -1 when no column matches.
                if (String.Compare(col.Name, columnName, true) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Sets the footer formula.
        /// </summary>
        /// <param name="dataColIndex">the index of a column in data area</param>
        /// <param name="formula">the formula of a column</param>
        internal void SetFooterFormula(int dataColIndex, string formula)
        {
            // Does nothing while the totals row is hidden.
            if (!IsTotalsRowVisible)
            {
                return;
            }
            // dataColIndex is a sheet column. It is made table-relative here, and columns outside
            // the table are ignored.
            int columnIndex = dataColIndex - _col;
            if (0 <= columnIndex && columnIndex < Columns.Count)
            {
                TableColumn column = _columns[columnIndex];

                if (column != null)
                {
                    column.TotalFormula = formula;
                }
            }
        }

        /// <summary>
        /// Sets the footer value.
        /// </summary>
        /// <param name="dataColIndex">the index of a column in data area</param>
        /// <param name="value">the footer text of a column</param>
        internal void SetFooterValue(int dataColIndex, string value)
        {
            // If totals row is not visible, then will do nothing.
            if (!IsTotalsRowVisible)
            {
                return;
            }
            // dataColIndex is a sheet column made table-relative. Columns outside the table are
            // ignored.
            int columnIndex = dataColIndex - _col;
            if (0 <= columnIndex && columnIndex < Columns.Count)
            {
                TableColumn column = _columns[columnIndex];

                if (column != null)
                {
                    column.TotalLabel = value;
                }
            }
        }

        /// <summary>
        /// Sets the header label.
        /// </summary>
        /// <param name="dataColIndex">the index of a column in data area</param>
        /// <param name="name">the header text of a column</param>
        internal bool SetHeader(int dataColIndex, string name)
        {
            // Header text is applied only while the header row is visible. It returns false
            // otherwise or when the column is outside the table.
            if (IsHeaderRowVisible)
            {
                int columnIndex = dataColIndex - _col;
                if (_columns != null && 0 <= columnIndex && columnIndex < _columns.Count)
                {
                    TableColumn tc = _columns[columnIndex];
                    tc.Name = name;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the table column name in a table.
        /// </summary>
        /// <param name="colIndex">the index of a column</param>
        /// <param name="name">the name of a table column</param>
        /// <returns>a value indicating whether this is succeeded</returns>
        public bool SetColumnName(int colIndex, string name)
        {
            // Fails on a null name, a name already used by another column (compared ignoring
            // case), or a table with no data source. colIndex is table-relative.
            if (name == null || HasColumnName(name, colIndex) || _dataSource == null)
            {
                return false;
            }

            if (_columns != null && 0 <= colIndex && colIndex < _columns.Count)
            {
                TableColumn tc = _columns[colIndex];
                tc.Name = name;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check the column name whether exist or not.
        /// </summary>
        /// <param name="name">the name of column</param>
        /// <param name="colIndex">the index of column</param>
        /// <returns>true if another column already has the name</returns>
        internal bool HasColumnName(string name, int colIndex)
        {
            // name must be non-null here. SetColumnName checks this before calling.
            string columnName = name.ToString();

            for (int i = 0; i < _colCount; i++)
            {
                // The column being renamed is skipped, so keeping its own name, or changing only
                // its case, is not a conflict.
                if (i != colIndex)
                {
                    if (0 == String.Compare(columnName, Columns[i].Name, true))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        internal CellRange GetTableColumnDataRange(TableColumn tc)
        {
            // A column not in this table gives index -1, which yields a range one column left of
            // the table.
            return GetTableColumnDataRange(_columns.IndexOf(tc));
        }

        internal CellRange GetTableColumnDataRange(int columnIndex)
        {
            // Same data-row bounds as DataRange, narrowed to one column. columnIndex is
            // table-relative and is offset by _col to give the sheet column.
            int dataRowIndex = _row;
            int dataRowCount = _rowCount;

            if (IsHeaderRowVisible)
            {
                dataRowIndex++;
                dataRowCount--;
            }
            if (IsTotalsRowVisible)
            {
                dataRowCount--;
            }

            return new CellRange(dataRowIndex, columnIndex + _col, dataRowCount, 1);
        }

        ///<summary>
        ///gets or sets the name of the table
        ///</summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Assigning the current name fires no events.
                if (value != _name)
                {
                    // Both changing notifications run before _name is assigned. The changed
                    // notifications run after, with the old name passed to NameChanged.
                    FireNameChanging(new TableNameChangingEventArgs(value));
                    FirePropertyChanging("Name", value);

                    string oldValue = _name;
                    _name = value;

                    FirePropertyChanged("Name");
                    FireNameChanged(oldValue);
                }
            }
        }

        private event TableNameChangingEventHandler _nameChanging;
        internal event TableNameChangingEventHandler NameChanging
        {
            add { _nameChanging += value; }
            remove { _nameChanging -= value; }
        }

        private event TableNameChangedEventHandler _nameChanged;
        internal event TableNameChangedEventHandler NameChanged
        {
            add { _nameChanged += value; }
            remove { _nameChanged -= value; }
        }

        private void FireNameChanged(string oldName)
        {
            if (_nameChanged != null)
            {
                _nameChanged(this, new TableNameChangedEventArgs(oldName));
            }
        }

        private void FireNameChanging(TableNameChangingEventArgs e)
        {
            if (_nameChanging != null)
                _nameChanging(this, e);
        }

        /// <summary>
        /// Empties each column's totals formula and label. It does not change the flag or the row
        /// count.
        /// </summary>
        internal void RemoveTotalRowInternal()
        {
            for (int i = 0; i < this._colCount; i++)
            {
                TableColumn col = this.Columns[i];
                col.TotalFormula = string.Empty;
                col.TotalLabel = string.Empty;
            }
        }

        internal void RemoveTableRows(int row, int count, bool removeTotalRow)
        {
            // row is relative to the table's first row. Column arguments are -1 because whole rows
            // are affected.
            int absoluteRow = row + _row;
            FireTableModelRangeChanging(absoluteRow, -1, count, -1, TableChangeEventType.RemoveRow);

            // The flag is cleared directly rather than through IsTotalsRowVisible. That means no
            // ShowHideTotal events fire, and _rowCount changes only by count below.
            if (removeTotalRow && IsTotalsRowVisible)
            {
                // Hide total row
                SetFlag(TableFlags.IsTotalsRowVisible, false);
                RemoveTotalRowInternal();
                // Clearing this records that the totals row has not been shown since the removal.
                HasTotalsRowEverBeenVisible = false;
            }

            _rowCount -= count;
            FireTableModelRangeChanged(absoluteRow, -1, count, -1, TableChangeEventType.RemoveRow);
        }

        public void RemoveTableRows(int row, int count)
        {
            RemoveTableRows(row, count, false);
        }

        public void RemoveTableColumns(int column, int columnCount)
        {
            // column is relative to the table's first column. Row arguments are -1 because whole
            // columns are affected.
            int absoluteColumn = column + _col;
            FireTableModelRangeChanging(-1, absoluteColumn, -1, columnCount, TableChangeEventType.RemoveColumn);
            // The count drops before the column objects are removed. Both changes happen between
            // the changing and changed events.
            _colCount -= columnCount;
            Columns.internalRemoveRange(column, columnCount);
            FireTableModelRangeChanged(-1, absoluteColumn, -1, columnCount, TableChangeEventType.RemoveColumn);
        }

        public void AddTableRows(int row, int rowCount)
        {
            int absoluteRow = row + _row;
            FireTableModelRangeChanging(absoluteRow, -1, rowCount, -1, TableChangeEventType.AddRow);
            // The count grows by rowCount. No column objects change, because rows do not carry
            // per-column state here.
            _rowCount += rowCount;
            FireTableModelRangeChanged(absoluteRow, -1, rowCount, -1, TableChangeEventType.AddRow);
        }

        public void AddTableColumns(int columnIndex, int columnCount)
        {
            // New columns are inserted at the given table-relative index, in order, before the
            // count is raised.
            int absoluteColumn = columnIndex + _col;
            FireTableModelRangeChanging(-1, absoluteColumn, -1, columnCount, TableChangeEventType.AddColumn);
            for (int i = 0; i < columnCount; i++)
            {
                TableColumn col = new TableColumn(this);
                Columns.InternalInsert(columnIndex + i, col);
            }
            _colCount += columnCount;
            FireTableModelRangeChanged(-1, absoluteColumn, -1, columnCount, TableChangeEventType.AddColumn);
        }

        #region ISerializeSupport Members

        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            // Integers are written in invariant culture so XmlConvert.ToInt32 can read them back.
            w.WriteAttributeString("Name", _name);
            w.WriteAttributeString("Column", _col.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("Row", _row.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("ColumnCount", _colCount.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("RowCount", _rowCount.ToString(CultureInfo.InvariantCulture));

            // Serialize flags only when it has value
            if ((short)_flags > 0)
            {
                Serializer.SerializeEnum(_flags, "Flags", w);
            }

            // Serialize TableColumnCollection
            if (_columns != null && _columns.Count > 0)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                // The column collection is written only when it holds columns.
                Serializer.SerializeObject(_columns, "TableColumnCollection", w, assembly);
            }

            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            if (r.MoveToAttribute("Name"))
                _name = r.Value;
            if (r.MoveToAttribute("Column"))
                _col = XmlConvert.ToInt32(r.Value);
            if (r.MoveToAttribute("Row"))
                _row = XmlConvert.ToInt32(r.Value);
            if (r.MoveToAttribute("ColumnCount"))
                _colCount = XmlConvert.ToInt32(r.Value);
            if (r.MoveToAttribute("RowCount"))
                _rowCount = XmlConvert.ToInt32(r.Value);

            bool moveNextFlag = true;
            bool readFlag = false;
            while (true)
            {
                if (moveNextFlag)
                {
                    if (false == r.Read()) { break; }
                }
                else
                {
                    // forcibly set flag
                    moveNextFlag = true;
                }

                XmlNodeType nodeType = r.NodeType;
                switch (nodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Flags"))
                        {
                            // readFlag stays set until the matching Flags end element, so only the
                            // text inside Flags is parsed as the enum.
                            readFlag = true;
                        }
                        else if (r.Name.Equals("TableColumnCollection"))
                        {
                            _columns = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(TableColumnCollection)) as TableColumnCollection;
                            if (_columns != null)
                            {
                                int count = _columns.Count;
                                for (int i = 0; i < count; i++)
                                {
                                    // Restored columns are rebound to this table as their owner.
                                    _columns[i].Owner = this;
                                }
                            }
                            // The column collection has already been read, so the next pass skips
                            // Read and examines the node the reader now rests on instead of
                            // passing over it.
                            moveNextFlag = false;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (readFlag)
                        {
                            _flags = (TableFlags)Serializer.DeserializeEnumValue(r.Value, typeof(TableFlags));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (readFlag)
                        {
                            if (r.Name.Equals("Flags"))
                            {
                                readFlag = false;
                            }
                        }
                        break;
                }
            }

            // Deserialization reports failure when no TableColumnCollection element produced a
            // collection. Attribute values are kept either way.
            if (_columns == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Entries are applied in whatever order they appear, each through DeserializeEntry.
        /// </summary>
        protected TableData(SerializationInfo info, StreamingContext context)
            : this()
        {
            SerializationInfoEnumerator infoEnumerator = info.GetEnumerator();
            while (infoEnumerator.MoveNext())
            {
                SerializationEntry entry = infoEnumerator.Current;
                DeserializeEntry(entry);
            }
        }

        ///<summary>
        /// Restores the value held by a serialization entry.
        ///</summary>
        ///<param name="entry">entry of the SerializationInfo object containing all the information list.</param>
        protected virtual void DeserializeEntry(SerializationEntry entry)
        {
            // Unknown entry names are ignored. A missing Flags entry leaves _flags at zero.
            switch (entry.Name)
            {
                case "Name":
                    _name = entry.Value as string;
                    break;
                case "Column":
                    // Unboxing casts require the stored values to be int, as written by
                    // GetObjectData.
                    _col = (int)entry.Value;
                    break;
                case "Row":
                    _row = (int)entry.Value;
                    break;
                case "ColumnCount":
                    _colCount = (int)entry.Value;
                    break;
                case "RowCount":
                    _rowCount = (int)entry.Value;
                    break;
                case "Flags":
                    _flags = (TableFlags)entry.Value;
                    break;
                case "TableColumnCollection":
                    _columns = entry.Value as TableColumnCollection;
                    int count = _columns.Count;
                    for (int i = 0; i < count; i++)
                    {
                        // Restored columns are rebound to this table as their owner.
                        _columns[i].Owner = this;
                    }
                    break;
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", _name);
            info.AddValue("Column", _col);
            info.AddValue("Row", _row);
            info.AddValue("ColumnCount", _colCount);
            info.AddValue("RowCount", _rowCount);
            // Serialize flags only when it has value
            if ((short)_flags > 0)
            {
                info.AddValue("Flags", _flags);
            }

            // if an add/remove row is cause by calc engine, possible the column formula is stale, we must sync them
            SyncTableColumnFormula();
            info.AddValue("TableColumnCollection", _columns);
        }

        #endregion
    }
}
