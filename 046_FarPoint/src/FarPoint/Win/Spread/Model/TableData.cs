/*
 * TableData keeps one table's position on the sheet, its size, its name, its header and totals
 * visibility bits and its list of column objects. _row, _col, _rowCount and _colCount describe the
 * whole range, header and totals rows included, and DataRange, GetDataAreaRowIndexes and
 * GetTableColumnDataRange strip those rows off again. Public mutators raise
 * tableModelRangeChanging before they touch any field and tableModelRangeChanged afterwards, so
 * listeners see the old state first and the new state second. Showing or hiding the header moves
 * the top edge, while showing or hiding the totals row moves the bottom edge. State is saved
 * either as XML through ISerializeSupport or through ISerializable, and both restore paths point
 * every loaded column's Owner back at this instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Reflection;
using System.Globalization;
using System.Security;

namespace FarPoint.Win.Spread.Model
{
    [Serializable]
    internal class TableData : ISerializeSupport, ISerializable
    {
        #region Fields
        internal bool fromResizing = false;
        /// <summary>
        /// Each member is a separate power of two, so several can be combined in the single short
        /// _flags and tested one at a time with GetFlag and SetFlag.
        /// </summary>
        [Flags]
        public enum TableFlags : short
        {
            IsHeaderRowVisible = 1,
            IsResizing = 2,
            IsTotalsRowVisible = 4,
            HasTotalsRowEverBeenVisible = 8,
            PreventAssigningUniqueColumnNames = 16
        }

        // Fields
        private TableFlags _flags;
        /// <summary>
        /// These strings equal the names of the IsHeaderRowVisible and IsTotalsRowVisible
        /// properties and enum members.
        /// </summary>
        internal const string SHOW_HEADER = "IsHeaderRowVisible";
        internal const string SHOW_TOTAL = "IsTotalsRowVisible";
        private string _name;
        /// <summary>
        /// Sheet index of the top row of the whole range. When the header is visible, this row is
        /// the header row.
        /// </summary>
        private int _row;
        private int _col;
        /// <summary>
        /// Counts every row in the range, including a visible header row and a visible totals row.
        /// </summary>
        private int _rowCount;
        /// <summary>
        /// Number of table columns. Loops such as SyncTableColumnFormula and RemoveTotalRowInternal
        /// index _columns up to this value, so it must not exceed Columns.Count.
        /// </summary>
        private int _colCount;
        /// <summary>
        /// Within this class it only gates SetColumnName, which refuses to rename while it is null.
        /// </summary>
        private ITableModelSupport _dataSource;
        /// <summary>
        /// Stays null after the parameterless constructor until the Columns getter creates it or
        /// deserialization assigns it.
        /// </summary>
        private TableColumnCollection _columns;

        /// <summary>
        /// Raised after a range change, with the new coordinates. Show and hide changes pass -1 for
        /// all of them.
        /// </summary>
        internal event TableRangeChangedEventHandler tableModelRangeChanged;
        /// <summary>
        /// Raised before the fields change, so a handler that reads Range still sees the old
        /// geometry.
        /// </summary>
        internal event TableRangeChangingEventHandler tableModelRangeChanging;
        internal event TablePropertyChangingEventHandler PropertyChanging;
        internal event TablePropertyChangedEventHandler PropertyChanged;
        #endregion

        #region private methods

        /// <summary>
        /// Runs syncFormula on the first _colCount columns while
        /// Parser.LocalSupport.ignoreLocalSupport is forced to true. The finally block puts back
        /// the previous value even if a column throws. GetObjectData calls it just before it stores
        /// the columns.
        /// </summary>
        private void SyncTableColumnFormula()
        {
            bool ignore = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;
            try
            {
                for (int i = 0; i < _colCount; i++)
                {
                    _columns[i].syncFormula();
                }
            }
            finally { Parser.LocalSupport.ignoreLocalSupport = ignore; }
        }

        /// <summary>
        /// Unlike the Changing counterpart, this builds the event args even when nobody is
        /// subscribed.
        /// </summary>
        private void FireTableModelRangeChanged(int row, int column, int rowCount, int columnCount, TableChangeEventType type)
        {
            TableRangeChangedEventArgs e = new TableRangeChangedEventArgs(row, column, rowCount, columnCount, type);
            if (tableModelRangeChanged != null) tableModelRangeChanged(this, e);
        }

        private void FireTableModelRangeChanging(int row, int column, int rowCount, int columnCount, TableChangeEventType type)
        {
            if (tableModelRangeChanging != null)
            {
                TableRangeChangingEventArgs e = new TableRangeChangingEventArgs(row, column, rowCount, columnCount, type);
                tableModelRangeChanging(this, e);
            }
        }

        internal bool HasTotalsRowEverBeenVisible
        {
            get { return GetFlag(TableFlags.HasTotalsRowEverBeenVisible); }
            set { SetFlag(TableFlags.HasTotalsRowEverBeenVisible, value); }
        }
        /// <summary>
        /// Returns true only when every bit of flag is set. For the single-bit members of
        /// TableFlags, that is just that bit.
        /// </summary>
        private bool GetFlag(TableFlags flag)
        {
            return (_flags & flag) == flag;
        }
        private void SetFlag(TableFlags flag, bool value)
        {
            if (value)
                _flags |= flag;
            else
                _flags &= ~flag;
        }

        /// <summary>
        /// Runs after the flag has already been flipped, so IsHeaderRowVisible is the new value.
        /// Example: rows 5..9 (_row 5, _rowCount 5) with the header turned on become rows 4..9
        /// (_row 4, _rowCount 6), so the data rows keep their sheet positions.
        /// </summary>
        private void OnIsHeaderRowVisibleChanged()
        {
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
        /// Matches only boxed built-in integral and floating types and decimal. Null, bool, char
        /// and numeric-looking strings all give false.
        /// </summary>
        public static bool IsNumber(object value)
        {
            return (value is sbyte || value is byte ||
                   value is short || value is ushort || value is int ||
                   value is uint || value is long || value is ulong ||
                   value is float || value is double || value is decimal);
        }

        /// <summary>
        /// Example: _row 4 and _rowCount 6 give rows 4..9. With both header and totals visible,
        /// this yields top 5 and bottom 8.
        /// </summary>
        internal void GetDataAreaRowIndexes(out int dataAreaTopRowIndex, out int dataAreaBottomRowIndex)
        {
            dataAreaTopRowIndex = FirstRowIndex;
            if (IsHeaderRowVisible) dataAreaTopRowIndex++;
            dataAreaBottomRowIndex = LastRowIndex;
            if (IsTotalsRowVisible) dataAreaBottomRowIndex--;
        }

        /// <summary>
        /// A totals row is added below the current last row, so only the count grows and _row stays
        /// put.
        /// </summary>
        private void OnTotalsRowShown()
        {
            _rowCount++;
        }

        private void OnTotalsRowHidden()
        {
            _rowCount--;
        }

        /// <summary>
        /// Does nothing when there is no subscriber or when the property name is null or empty.
        /// </summary>
        private void FirePropertyChanging(string propertyName, object newValue)
        {
            if (PropertyChanging != null
                && propertyName != null && propertyName.Length > 0)
            {
                TablePropertyChangingEventArgs e = new TablePropertyChangingEventArgs(propertyName, newValue);
                this.PropertyChanging(this, e);
            }
        }
        private void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null
                && propertyName != null && propertyName.Length > 0)
            {
                TablePropertyChangedEventArgs e = new TablePropertyChangedEventArgs(propertyName);
                this.PropertyChanged(this, e);
            }
        }
        #endregion

        #region ctor
        /// <summary>
        /// Leaves every field at its default and _columns null. The ISerializable constructor
        /// chains here before it fills fields from the stream.
        /// </summary>
        internal TableData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableData">TableData</see> class with the specified name, row index, column index, row count and column count.
        /// </summary>
        /// <param name="name">The <see cref="FarPoint.Win.Spread.Model.Table">Table</see> name.</param>
        /// <param name="row">The <see cref="FarPoint.Win.Spread.Model.Table">Table</see> range zero-based-row index of upper-left corner.</param>
        /// <param name="rowCount">The <see cref="FarPoint.Win.Spread.Model.Table">Table</see> range row count.</param>
        /// <param name="col">The <see cref="FarPoint.Win.Spread.Model.Table">Table</see> range zero-based-column index of upper-left corner.</param>
        /// <param name="colCount">The <see cref="FarPoint.Win.Spread.Model.Table">Table</see> range column count.</param>
        /// <param name="isHeaderVisible">The <see cref="FarPoint.Win.Spread.Model.Table">Table</see> DataArea visibility.</param>
        /// <param name="isTotalRowVisible">The <see cref="FarPoint.Win.Spread.Model.Table">Table</see> TotalsRow visibility.</param>
        /// <param name="hasTotalRowEverShown">True if the <see cref="FarPoint.Win.Spread.Model.Table">Table</see> has a TotalsRow that shown before. If not set it false.</param>
        public TableData(string name, int row, int rowCount, int col, int colCount, bool isHeaderVisible, bool isTotalRowVisible, bool hasTotalRowEverShown)
            : this()
        {
            // The counts are stored exactly as passed, so row and rowCount must already include
            // any header and totals rows. The flags below are set directly, which skips
            // OnIsHeaderRowVisibleChanged and raises no events.
            _name = name;
            _row = row;
            _rowCount = rowCount;
            _col = col;
            _colCount = colCount;
            // Creates one TableColumn per column, each owned by this table, so Columns.Count
            // starts equal to _colCount.
            for (int i = 0; i < _colCount; i++)
            {
                TableColumn tc = new TableColumn(this);
                Columns.InternalInsert(i, tc);
            }
            SetFlag(TableFlags.IsHeaderRowVisible, isHeaderVisible);
            SetFlag(TableFlags.IsTotalsRowVisible, isTotalRowVisible);
            SetFlag(TableFlags.HasTotalsRowEverBeenVisible, hasTotalRowEverShown);
        }
        #endregion

        #region properties

        internal int Row
        {
            get { return _row; }
            set
            {
                // Applying the difference gives the same result as assigning value. The events
                // fire even when the value is unchanged, with both carrying the new top row.
                int offset = value - _row;
                this.FireTableModelRangeChanging(_row + offset, _col, _rowCount, _colCount, TableChangeEventType.Move);
                _row += offset;
                this.FireTableModelRangeChanged(_row, _col, _rowCount, _colCount, TableChangeEventType.Move);
            }
        }

        internal int Col
        {
            get { return _col; }
            set
            {
                int offset = value - _col;
                this.FireTableModelRangeChanging(_row, _col + offset, _rowCount, _colCount, TableChangeEventType.Move);
                _col += offset;
                this.FireTableModelRangeChanged(_row, _col, _rowCount, _colCount, TableChangeEventType.Move);
            }
        }

        internal int RowCount
        {
            get { return _rowCount; }
            set
            {
                int originRowCount = _rowCount;
                int rowCount = value;
                // Example: _row 2, totals visible, 5 rows grown to 8. Then count is 3, and row is
                // min(5,8)+2-1 = 6, which is the old totals row. The reported rows therefore start
                // where the totals row was. Setting the current value reports RemoveRow with a
                // count of 0.
                int count = Math.Abs(originRowCount - rowCount);
                bool add = originRowCount < rowCount;
                TableChangeEventType type = add ? TableChangeEventType.AddRow : TableChangeEventType.RemoveRow;

                int row = Math.Min(originRowCount, rowCount) + FirstRowIndex;
                // Steps back over the totals row so that the reported range lies just above it
                // instead of below the table's last row.
                if(IsTotalsRowVisible) row--;
                this.FireTableModelRangeChanging(row, _col, count, _colCount, type);
                _rowCount = rowCount;
                this.FireTableModelRangeChanged(row, _col, count, _colCount, type);
            }
        }

        internal int ColCount
        {
            get { return _colCount; }
            set
            {
                int originColCount = _colCount;
                int colCount = value;
                int count = Math.Abs(originColCount - colCount);
                // Example: _col 3, with 4 columns set to 6. Then count is 2 and col is 4+3 = 7,
                // the first new sheet column. Setting the current value reports RemoveColumn with
                // count 0, and RemoveRange removes nothing.
                int col = Math.Min(originColCount, colCount) + FirstColumnIndex;
                bool add = originColCount < colCount;
                TableChangeEventType type = add ? TableChangeEventType.AddColumn : TableChangeEventType.RemoveColumn;

                this.FireTableModelRangeChanging(_row, col, _rowCount, count, type);
                if (add)
                {
                    int addCount = colCount - originColCount;
                    // Appends at the end of the collection. _colCount is updated only after the
                    // loop, because InsertColumn does not touch it.
                    for (int i = 0; i < addCount; i++) InsertColumn();
                }
                else
                {
                    int removeCount = originColCount - colCount;
                    // Drops the trailing columns. Example: going from 6 to 4 removes collection
                    // indexes 4 and 5.
                    this.Columns.internalRemoveRange(colCount, removeCount);
                }

                _colCount = colCount;
                this.FireTableModelRangeChanged(_row, col, _rowCount, count, type);
            }
        }

        /// <summary>
        /// Gets the <see cref="FarPoint.Win.Spread.Model.Table">Table</see> range.
        /// </summary>
        public CellRange Range
        {
            // Covers the full table, including a visible header row and a visible totals row.
            get { return new CellRange(_row, _col, _rowCount, _colCount); }
        }
        internal CellRange DataRange
        {
            get
            {
                // Example: _row 4, _rowCount 6, with header and totals visible, gives data rows
                // starting at 5 with 4 rows, that is rows 5..8.
                int dataAreaTopRowIndex = IsHeaderRowVisible ? _row + 1 : _row;
                int rowCount = IsHeaderRowVisible ? _rowCount - 1 : _rowCount;
                if (IsTotalsRowVisible) rowCount--;
                return new CellRange(dataAreaTopRowIndex, _col, rowCount, _colCount);
            }
        }

        internal ITableModelSupport DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Indexes are relative to the table. Only the column objects are reordered: no events fire
        /// and _colCount is unchanged. The block is removed by reference and then reinserted so
        /// that it lands before the column that was at toColumn.
        /// </summary>
        internal void MoveTableColumnInternal(int fromColumn, int toColumn, int count)
        {
            List<TableColumn> columnsList = new List<TableColumn>();

            for (int i = fromColumn; i < fromColumn + count; i++)
            {
                columnsList.Add(this.Columns[i]);
            }

            foreach (TableColumn tc in columnsList)
            {
                this.Columns.InternalRemoveAt(tc);
            }

            int iFirstColumn = toColumn;
            // When moving right, removing the block has shifted the target left by count. Example:
            // A,B,C,D,E with from 1, count 2, to 4 leaves A,D,E, inserts at 2, and gives
            // A,D,B,C,E. Moving D from 3 to 1 inserts at 1 and gives A,D,B,C,E.
            if (fromColumn < toColumn)
            {
                iFirstColumn = toColumn - count;
            }

            foreach (TableColumn tc in columnsList)
            {
                this.Columns.InternalInsert(iFirstColumn, tc);
                iFirstColumn++;
            }
        }

        /// <summary>
        /// Sets the corner without raising events. MoveTo wraps it with the Changing and Changed
        /// pair.
        /// </summary>
        internal void MoveToInternal(int row, int col)
        {
            _row = row;
            _col = col;
        }

        internal void MoveTo(int row, int col)
        {
            this.FireTableModelRangeChanging(row, col, _rowCount, _colCount, TableChangeEventType.Move);

            MoveToInternal(row, col);

            this.FireTableModelRangeChanged(row, col, _rowCount, _colCount, TableChangeEventType.Move);
        }


        /// <summary>
        /// Appends one column and leaves _colCount as it was. The ColCount setter adjusts the count
        /// after its loop.
        /// </summary>
        internal void InsertColumn()
        {
            TableColumn tc = new TableColumn(this);
            this.Columns.InternalInsert(_columns.Count, tc);


        }

        /// <summary>
        /// Absolute sheet row, for example _row 4 with 6 rows gives 9. With _rowCount 0, this is
        /// _row - 1.
        /// </summary>
        internal int LastRowIndex
        {
            get { return _row + _rowCount - 1; }
        }
        internal int FirstRowIndex
        {
            get { return _row; }
        }
        internal int FirstColumnIndex
        {
            get { return _col; }
        }

        internal int LastColumnIndex
        {
            get { return _col + _colCount - 1; }
        }
        internal int HeaderRowIndex
        {
            get
            {
                // -1 means there is no header row. Otherwise the header is the top row of the
                // range.
                if (!IsHeaderRowVisible) return -1;
                return _row;
            }
        }
        internal int TotalRowIndex
        {
            get
            {
                if (!IsTotalsRowVisible) return -1;
                // -1 means there is no totals row. Otherwise it is the last row of the range.
                return _row + _rowCount - 1;
            }
        }
        internal TableColumnCollection Columns
        {
            get
            {
                // Creating the collection on demand keeps this getter usable on an instance built
                // with the parameterless constructor.
                if (_columns == null)
                {
                    _columns = new TableColumnCollection();
                }
                return _columns;
            }
        }

        /// <summary>Gets or sets the visibility of Dataheader.</summary>
        public bool IsHeaderRowVisible
        {
            get { return GetFlag(TableFlags.IsHeaderRowVisible); }
            internal set
            {
                // Setting the current value is a no-op with no events. Otherwise
                // OnIsHeaderRowVisibleChanged must run after SetFlag, because it reads the new
                // flag to decide which way to shift.
                if (IsHeaderRowVisible != value)
                {
                    this.FireTableModelRangeChanging(-1, -1, -1, -1, TableChangeEventType.ShowHideHeader);
                    SetFlag(TableFlags.IsHeaderRowVisible, value);
                    OnIsHeaderRowVisibleChanged();
                    this.FireTableModelRangeChanged(-1, -1, -1, -1, TableChangeEventType.ShowHideHeader);
                }
            }
        }
        /// <summary>Gets or sets the visibility of DataFooter.</summary>
        public bool IsTotalsRowVisible
        {
            get { return GetFlag(TableFlags.IsTotalsRowVisible); }
            internal set
            {
                if (IsTotalsRowVisible != value)
                {
                    this.FireTableModelRangeChanging(-1, -1, -1, -1, TableChangeEventType.ShowHideTotal);
                    SetFlag(TableFlags.IsTotalsRowVisible, value);
                    // Showing adds a row at the bottom and hiding removes it. The events pass -1
                    // coordinates, so listeners must read the new range from this object.
                    if (value) OnTotalsRowShown();
                    else OnTotalsRowHidden();
                    this.FireTableModelRangeChanged(-1, -1, -1, -1, TableChangeEventType.ShowHideTotal);
                }
            }
        }

        /// <summary>
        /// columnIndex is relative to the table. The result is null when it is out of range or
        /// there are no columns.
        /// </summary>
        internal string GetColumnName(int columnIndex)
        {
            if (this.Columns != null && this.Columns.Count > 0
                && 0 <= columnIndex && columnIndex < this.Columns.Count)
            {
                return this.Columns[columnIndex].Name;

            }
            return null;
        }

        internal int GetColumnIndexInTable(TableColumn tc)
        {
            return this.Columns.IndexOf(tc);
        }

        /// <summary>
        /// Comparison ignores case under the current culture. The first match wins, and -1 means no
        /// match.
        /// </summary>
        internal int GetColumnIndexInTable(string columnName)
        {
            for (int i = 0; i < this.Columns.Count; i++)
            {
                TableColumn column = this.Columns[i];
                if (0 == string.Compare(column.Name, columnName, true))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// dataColIndex is a sheet column, so _col is subtracted. Example: _col 3 and sheet column
        /// 5 set the formula of table column 2. The call is ignored while the totals row is hidden
        /// or when the index falls outside the table.
        /// </summary>
        internal void SetFooterFormula(int dataColIndex, string formula)
        {
            if (!IsTotalsRowVisible) return;

            int index = dataColIndex - _col;
            if (0 <= index && index < this.Columns.Count)
            {
                TableColumn tc = _columns[index];
                if (tc != null)
                {
                    tc.TotalFormula = formula;
                }
            }
        }

        internal void SetFooterValue(int dataColIndex, string value)
        {
            if (!IsTotalsRowVisible) return;

            int index = dataColIndex - _col;
            if (0 <= index && index < this.Columns.Count)
            {
                TableColumn tc = _columns[index];
                if (tc != null)
                {
                    tc.TotalLabel = value;
                }
            }
        }

        /// <summary>
        /// Like SetFooterFormula, this takes a sheet column and converts it to a table index. It
        /// assigns the name without the duplicate check that SetColumnName performs, and returns
        /// false while the header is hidden.
        /// </summary>
        internal bool SetHeader(int dataColIndex, string name)
        {
            if (IsHeaderRowVisible)
            {
                int index = dataColIndex - _col;
                if (_columns != null && 0 <= index && index < _columns.Count)
                {
                    TableColumn tc = _columns[index];
                    tc.Name = name;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the name of the specified <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see> to <paramref name="name"/>.
        /// </summary>
        /// <param name="colIndex">The <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see> index.</param>
        /// <param name="name">The <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see> name to apply.</param>
        /// <returns>true for apply; otherwise, false.</returns>
        public bool SetColumnName(int colIndex, string name)
        {
            // colIndex here is relative to the table, not a sheet column. The duplicate test runs
            // before the range check, and it skips colIndex so that a column can keep its own name
            // in a different case.
            if (name == null || HasColumnName(name, colIndex) || _dataSource == null)
                return false;

            if (_columns != null && 0 <= colIndex && colIndex < _columns.Count)
            {
                TableColumn tc = _columns[colIndex];
                tc.Name = name;
                return true;
            }

            return false;
        }

        /// <summary>
        /// name must not be null, because ToString is called on it. Matching ignores case. Passing
        /// a colIndex outside 0.._colCount-1, such as -1, compares against every column.
        /// </summary>
        internal bool HasColumnName(string name, int colIndex)
        {
            string columnName = name.ToString();

            for (int i = 0; i < _colCount; i++)
            {
                if (i != colIndex && 0 == string.Compare(columnName, Columns[i].Name, true))
                {
                    return true;
                }
            }
            return false;
        }

        internal CellRange GetTableColumnDataRange(TableColumn tc)
        {
            // Expects tc to belong to this table. IndexOf gives -1 otherwise, and the range would
            // then start at _col - 1.
            return GetTableColumnDataRange(_columns.IndexOf(tc));
        }

        internal CellRange GetTableColumnDataRange(int columnIndex)
        {
            // Example: _row 4, _rowCount 6, _col 3, with header and totals shown. Column 2 gives
            // rows 5..8 in sheet column 5, as a one-column range.
            int r = _row;
            int rc = _rowCount;

            if (IsHeaderRowVisible)
            {
                r++;
                rc--;
            }
            if (IsTotalsRowVisible)
            {
                rc--;
            }
            return new CellRange(r, columnIndex + _col, rc, 1);
        }
        #endregion

        #region events and event handler

        public string Name
        {
            get { return _name; }
            set
            {
                // The comparison is ordinal, so a change that only differs in case still raises
                // all four events. The order is NameChanging, PropertyChanging, assignment,
                // PropertyChanged, then NameChanged with the old name.
                if (value != _name)
                {
                    this.FireNameChanging(new TableNameChangingEventArgs(value));
                    FirePropertyChanging("Name", value);

                    string oldName = _name;
                    _name = value;

                    FirePropertyChanged("Name");
                    FireNameChanged(oldName);
                }
            }
        }

        private event TableNameChangingEventHandler _nameChanging;
        /// <summary>
        /// Handlers are kept in private backing events, and this wrapper lets internal code
        /// subscribe while only this class can raise them.
        /// </summary>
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
            if (_nameChanged != null) _nameChanged(this, new TableNameChangedEventArgs(oldName));
        }
        private void FireNameChanging(TableNameChangingEventArgs e)
        {
            if (_nameChanging != null) _nameChanging(this, e);
        }

        /// <summary>
        /// Clears the total labels and formulas of the first _colCount columns. It leaves the
        /// visibility flags and _rowCount unchanged.
        /// </summary>
        internal void RemoveTotalRowInternal()
        {
            for (int i = 0; i < _colCount; i++)
            {
                TableColumn tc = _columns[i];
                tc.TotalFormula = string.Empty;
                tc.TotalLabel = string.Empty;
            }
        }
        internal void RemoveTableRows(int row, int count, bool removeTotalRow)
        {
            // row is relative to the table, and the events receive the absolute sheet row. Column
            // arguments are -1.
            int rowIndex = row + _row;
            this.FireTableModelRangeChanging(rowIndex, -1, count, -1, TableChangeEventType.RemoveRow);

            if (removeTotalRow && IsTotalsRowVisible)
            {
                // The flag is cleared directly rather than through IsTotalsRowVisible, so
                // OnTotalsRowHidden does not run and no ShowHideTotal events fire. count alone
                // must cover the totals row in _rowCount.
                SetFlag(TableFlags.IsTotalsRowVisible, false);
                RemoveTotalRowInternal();
                HasTotalsRowEverBeenVisible = false;
            }

            _rowCount -= count;

            this.FireTableModelRangeChanged(rowIndex, -1, count, -1, TableChangeEventType.RemoveRow);
        }

        /// <summary>
        /// Removes the specified rows from the <see cref="FarPoint.Win.Spread.Model.Table">Table</see>.
        /// </summary>
        /// <param name="row">The zero-based index of the <see cref="FarPoint.Win.Spread.Model.Table">Table</see> range from which to remove rows.</param>
        /// <param name="count">The number of rows to remove.</param>
        public void RemoveTableRows(int row, int count)
        {
            RemoveTableRows(row, count, false);
        }

        /// <summary>
        /// Removes the specified columns from the <see cref="FarPoint.Win.Spread.Model.Table">Table</see>.
        /// </summary>
        /// <param name="column">The zero-based index of the <see cref="FarPoint.Win.Spread.Model.Table">Table</see> range from which to remove columns.</param>
        /// <param name="columnCount">The number of columns to remove.</param>
        public void RemoveTableColumns(int column, int columnCount)
        {
            // column is relative to the table, and the events get the sheet column. _colCount
            // drops before the collection does, and both change between the Changing and Changed
            // events.
            int columnIndex = column + _col;
            this.FireTableModelRangeChanging(-1, columnIndex, -1, columnCount, TableChangeEventType.RemoveColumn);

            _colCount -= columnCount;
            Columns.internalRemoveRange(column, columnCount);
            this.FireTableModelRangeChanged(-1, columnIndex, -1, columnCount, TableChangeEventType.RemoveColumn);
        }

        /// <summary>
        /// Inserts the specified rows into the <see cref="FarPoint.Win.Spread.Model.Table">Table</see> range.
        /// </summary>
        /// <param name="row">The zero-based index of the <see cref="FarPoint.Win.Spread.Model.Table">Table</see> range to insert rows.</param>
        /// <param name="rowCount">The number of rows to insert.</param>
        public void AddTableRows(int row, int rowCount)
        {
            // Only _rowCount grows, and no column objects are involved. rowCount is not validated,
            // so a negative value would shrink the table.
            int rowIndex = row + _row;
            this.FireTableModelRangeChanging(rowIndex, -1, rowCount, -1, TableChangeEventType.AddRow);

            _rowCount += rowCount;

            this.FireTableModelRangeChanged(rowIndex, -1, rowCount, -1, TableChangeEventType.AddRow);
        }

        /// <summary>
        /// Inserts the specified columns into the <see cref="FarPoint.Win.Spread.Model.Table">Table</see> range.
        /// </summary>
        /// <param name="columnIndex">The zero-based index of the <see cref="FarPoint.Win.Spread.Model.Table">Table</see> where columns are to be inserted.</param>
        /// <param name="columnCount">The number of columns to insert. </param>
        public void AddTableColumns(int columnIndex, int columnCount)
        {
            // New columns are inserted at the table-relative index, so the existing columns from
            // columnIndex onward move right by columnCount.
            int columnIndexI = columnIndex + _col;
            this.FireTableModelRangeChanging(-1, columnIndexI, -1, columnCount, TableChangeEventType.AddColumn);

            for (int i = 0; i < columnCount; i++)
            {
                TableColumn tc = new TableColumn(this);
                Columns.InternalInsert(columnIndex + i, tc);
            }

            _colCount += columnCount;

            this.FireTableModelRangeChanged(-1, columnIndexI, -1, columnCount, TableChangeEventType.AddColumn);
        }
        #endregion

        #region ISerializeSupport Member
        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            w.WriteAttributeString("Name", _name);
            // Numbers are written with the invariant culture so that XmlConvert.ToInt32 can read
            // them back on any machine.
            w.WriteAttributeString("Column", _col.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("Row", _row.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("ColumnCount", _colCount.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("RowCount", _rowCount.ToString(CultureInfo.InvariantCulture));
            // Every defined flag is a positive bit below the sign bit of short, so this writes
            // Flags only when at least one flag is set.
            if (((System.Int16)_flags) > 0) Serializer.SerializeEnum(_flags, "Flags", w);
            // An empty or missing collection writes no TableColumnCollection element, and
            // Deserialize then returns false.
            if (_columns != null && _columns.Count > 0)
            {
                Serializer.SerializeObject(_columns, "TableColumnCollection", w, Assembly.GetExecutingAssembly());
            }

            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            // An attribute that is missing leaves its field at the value it already had.
            if (r.MoveToAttribute("Name")) _name = r.Value;
            if (r.MoveToAttribute("Column")) _col = XmlConvert.ToInt32(r.Value);
            if (r.MoveToAttribute("Row")) _row = XmlConvert.ToInt32(r.Value);
            if (r.MoveToAttribute("ColumnCount")) _colCount = XmlConvert.ToInt32(r.Value);
            if (r.MoveToAttribute("RowCount")) _rowCount = XmlConvert.ToInt32(r.Value);

            bool bCallRead = true;
            bool flagsTypeDeserializing = false;
            // Once the column collection has been read, bCallRead is false. The first operand then
            // fails, the assignment yields true, and its negation ends the loop, so nothing after
            // the TableColumnCollection element is visited. The loop also ends when Read returns
            // false.
            while ((bCallRead && r.Read()) || !(bCallRead = true))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // A Flags element switches on a mode in which the next text node is parsed
                        // as TableFlags, and its end tag switches the mode off.
                        if (r.Name.Equals("Flags"))
                            flagsTypeDeserializing = true;
                        else if (r.Name.Equals("TableColumnCollection"))
                        {
                            _columns = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(TableColumnCollection)) as TableColumnCollection;
                            if (_columns != null)
                                for (int i = 0, count = _columns.Count; i < count; i++) _columns[i].Owner = this;
                            bCallRead = false;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (flagsTypeDeserializing) _flags = (TableFlags)Serializer.DeserializeEnumValue(r.Value, typeof(TableFlags));
                        break;
                    case XmlNodeType.EndElement:
                        if (flagsTypeDeserializing)
                            if (r.Name.Equals("Flags")) flagsTypeDeserializing = false;
                        break;
                }
            }

            // Without a TableColumnCollection element, _columns is still null from the
            // parameterless constructor, and the load reports failure.
            if (_columns == null) return false;
            return true;
        }
        #endregion

        #region ISerializable Member
        protected TableData(SerializationInfo info, StreamingContext context)
            : this()
        {
            // Every stored entry is visited in turn. Names that DeserializeEntry does not know are
            // ignored, and absent entries keep their default values.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                DeserializeEntry(entry);
            }
        }

        /// <summary>
        /// A derived class can override this to handle further entry names. Numeric entries must
        /// hold boxed ints, and a missing Flags entry leaves _flags at zero.
        /// </summary>
        protected virtual void DeserializeEntry(SerializationEntry entry)
        {
            switch (entry.Name)
            {
                case "Name": _name = entry.Value as string; break;
                case "Column": _col = (int)entry.Value; break;
                case "Row": _row = (int)entry.Value; break;
                case "ColumnCount": _colCount = (int)entry.Value; break;
                case "RowCount": _rowCount = (int)entry.Value; break;
                case "Flags": _flags = (TableFlags)entry.Value; break;
                case "TableColumnCollection":
                    _columns = entry.Value as TableColumnCollection;
                    int count = _columns.Count;
                    // Restores the back reference from each column to this table, just as the XML
                    // path does.
                    for (int i = 0; i < count; i++) _columns[i].Owner = this;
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
            // Flags is stored only when nonzero, which matches the constructor leaving _flags at
            // zero when the entry is absent.
            if (((System.Int16)_flags) > 0) info.AddValue("Flags", _flags);
            // The column formulas are synchronised before the collection is handed to the
            // formatter, so the stored columns reflect that pass.
            SyncTableColumnFormula();
            info.AddValue("TableColumnCollection", _columns);
        }

        #endregion
    }
}
