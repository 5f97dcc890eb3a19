/// <summary>
/// Adapts a Spread sheet's columns, rows and cells to the FarPoint Excel export interfaces.
/// ExportColumnInfo and ExportRowInfo ask the SheetExportInfo's Context for style index, size,
/// hidden state, outline level and collapse state when they are constructed. ExportRowInfo then
/// produces cells through CellEnumerator, which walks column positions from an export cell cursor
/// or from the models' next-non-empty-column search, combined with the border ranges from
/// GetBorderRanges. Each produced cell is an ExportCellInfo whose value, formula and style index
/// come from Context.ResolveCellValue. SetColumnRange and SetSpan on a row take effect only for
/// enumerators created afterwards, because the enumerator copies the ranges in its constructor and
/// reads the bounds in Reset.
/// </summary>
internal class ExportColumnInfo : FarPoint.Excel.IExportExcelColumnInfo {
	private SheetExportInfo _info;
	private int _index;
	private int _colIndex;
	private bool _useViewport;
	private FarPoint.Win.Spread.StyleInfo _style;

	private bool _isHidden;
	private byte _level;
	private bool _isZeroWidth;
	private bool _isCollapsed;
	private bool _styleApplied;
	internal bool isVisible;
	/// <summary>
	/// Stays -1 until ResolveCellStyle or the second constructor sets it; the first constructor
	/// passes it on to GetAxisEntryInfo.
	/// </summary>
	private int _sI = -1;
	private int _width = -1;

	public ExportColumnInfo(SheetExportInfo info, int index, int column, bool useViewport)
	{
	    _info = info;
	    _index = index;
	    _colIndex = column;
	    _useViewport = useViewport;
	    // Must run before GetAxisEntryInfo, because the _sI it writes is an input to that call.
	    info.Context.ResolveCellStyle(info, index, _colIndex, useViewport, info.ExtraColumnInfos, out _styleApplied, out _sI, out _style);
	    // The return value of the axis lookup becomes isVisible; width, hidden, outline level,
	    // zero-width and collapsed flags come back as out parameters.
	    isVisible = info.Context.GetAxisEntryInfo(info, index, false, useViewport, _sI, out _width, out _isHidden, out _level, out _isZeroWidth, out _isCollapsed);
	}

	/// <summary>
	/// Builds a column with no sheet lookup: hidden is derived only from width, so width 0 gives
	/// IsHidden true and width 64 gives false. ColumnIndex reports -1, and the outline level,
	/// zero-width, collapsed and StyleApplied values keep their defaults of 0 and false.
	/// </summary>
	public ExportColumnInfo(int st, int width, bool visible)
	{
	    _sI = st;
	    _width = width;
	    isVisible = visible;
	    _isHidden = (width == 0);
	    _index = -1;
	    _colIndex = -1;
	}

	public int ColumnIndex
    {
		get {
            return this._colIndex;
        }
	}

	public int StyleIndex
	{
		get
		{
			return _sI;
		}
	}

	public int Width
	{
		get
		{
            return _width;
		}
	}

	public bool IsHidden
	{
		get
		{
            return _isHidden;
		}
	}

	public byte OutLineLevel
	{
		get
		{
            return _level;
		}
	}

	public bool IsZeroWidth
	{
		get
		{
            return this._isZeroWidth;
		}
	}

	public bool IsCollapsed
	{
		get
		{
            return this._isCollapsed;
		}
	}

	/// <summary>
	/// Set only by ResolveCellStyle in the first constructor; it stays false for columns built from
	/// a style index and width.
	/// </summary>
	internal bool StyleApplied => this._styleApplied;
}

/// <summary>
/// Describes one exported row, which holds two column ranges: one for row-header columns and one
/// for data columns. Each range is enumerated separately by CellEnumerator.
/// </summary>
internal class ExportRowInfo : FarPoint.Excel.IExportExcelRowInfo1, FarPoint.Excel.IExportExcelRowInfo {

    private SheetExportInfo _info;
    private int _index;
    private int _rowIndex;
    private bool _useViewportRows;
    /// <summary>
    /// Filled by GetRowStyleInfo together with styleIndex; a styleIndex of -1 means the row has no
    /// row style, and CellEnumerator reads it as _hasRowStyle.
    /// </summary>
    internal FarPoint.Win.Spread.StyleInfo styleInfo;

    private bool _isHidden;
    private byte _level;
    private bool _isZeroHeight;
    private bool _isCollapsed;
    /// <summary>
    /// Passed to CellEnumerator as allCells for the header or data part, which makes the enumerator
    /// visit every column instead of only non-empty ones.
    /// </summary>
    internal bool hasHeaderCells;
    internal bool hasBodyCells;
    private bool _emptyDataCol;
    private SheetExportInfo.CellIndexBounds _headerBounds;
    private SheetExportInfo.CellIndexBounds _dataBounds;
    internal bool hasCustomHeight;
    private System.Collections.Generic.List<FarPoint.Excel.IExportExcelCellInfo> _exportCellList;

    internal int styleIndex = -1;
    private int _height = -1;
    /// <summary>
    /// These -1 values are replaced in the constructor by the full header and data column ranges.
    /// </summary>
    private int _headerStart = -1;
    private int _headerEnd = -1;
    private int _dataStart = -1;
    private int _dataEnd = -1;
    /// <summary>
    /// Defaults to true, so a range stays enabled unless SetColumnRange turns it off.
    /// </summary>
    private bool _headerUseViewport = true;
    private bool _dataUseViewport = true;

    /// <summary>
    /// start and end are inclusive indexes within the header or data area. The enumerator uses end
    /// + 1 as its exclusive limit. useViewport becomes the enumerator's _rangeEnabled flag; when it
    /// is false, the cursor is neither reset nor read, and NextCell yields no columns apart from
    /// merged ones.
    /// </summary>
    internal void SetColumnRange(bool isHeader, int start, int end, bool useViewport)
    {
        if (isHeader)
        {
            this._headerStart = start;
            this._headerEnd = end;
            this._headerUseViewport = useViewport;
        }
        else
        {
            this._dataStart = start;
            this._dataEnd = end;
            this._dataUseViewport = useViewport;
        }
    }

    /// <summary>
    /// Stores the bounds that CellEnumerator.Reset hands to the export cell cursor for the header
    /// or data part.
    /// </summary>
    internal void SetSpan(bool isHeader, SheetExportInfo.CellIndexBounds bounds)
    {
        if (isHeader)
        {
            this._headerBounds = bounds;
        }
        else
        {
            this._dataBounds = bounds;
        }
    }

    public ExportRowInfo(SheetExportInfo info, int index, int rowIndex, bool useViewportRow)
    {
        this._info = info;
        this._index = index;
        this._rowIndex = rowIndex;
        this._useViewportRows = useViewportRow;

        // Starts with the full ranges. For example, HeaderColumnCount 2 gives 0..1;
        // DataColumnCount 0 gives an end of -1, so the enumerator's exclusive end is 0.
        this._headerStart = 0;
        this._headerEnd = info.HeaderColumnCount - 1;
        this._dataStart = 0;
        this._dataEnd = info.DataColumnCount - 1;

        this._info.Context.GetRowStyleInfo(info, index, useViewportRow, out this._emptyDataCol, out this.hasHeaderCells, out this.hasBodyCells, out this.styleIndex, out this.styleInfo);

        // With OmitDataArea set, height stays -1, hasCustomHeight stays false and the hidden and
        // outline fields keep their defaults.
        if (!info.OmitDataArea)
        {
            this.hasCustomHeight = this._info.Context.GetAxisEntryInfo(info, index, true, useViewportRow, this.styleIndex, out this._height, out this._isHidden, out this._level, out this._isZeroHeight, out this._isCollapsed);
        }
        // A zero-height row is always reported as hidden. A stored height of 0 becomes -1, while
        // any other height is kept.
        if (_isZeroHeight)
        {
            _isHidden = true;
            if (_height == 0)
                _height = -1;
        }
    }

    /// <summary>
    /// Return the row index.
    /// </summary>
    public int RowIndex
    {
        get
        {
            return _rowIndex;
        }
    }

    /// <summary>
    /// Return the IStyleInfo index.
    /// </summary>
    public int StyleIndex
    {
        get
        {
            return styleIndex;
        }
    }

    /// <summary>
    /// Return the row height.
    /// </summary>
    public int Height
    {
        get
        {
            return _height;
        }
    }

    /// <summary>
    /// Return true if row is hidden.
    /// </summary>
    public bool IsHidden
    {
        get
        {
            return this._isHidden;
        }
    }

    /// <summary>
    /// Return the level the row is at.
    /// </summary>
    public byte OutLineLevel
    {
        get
        {
            return this._level;
        }
    }

    /// <summary>
    /// Return true if row height is zero.
    /// </summary>
    public bool IsZeroHeight
    {
        get
        {
            return this._isZeroHeight;
        }
    }

    /// <summary>
    /// Return true if the row is collapsed.
    /// </summary>
    public bool IsCollapsed
    {
        get
        {
            return this._isCollapsed;
        }
    }

    /// <summary>
    /// Builds the cell list on the first call and reuses it afterwards, so later SetColumnRange
    /// calls do not change the result. Header cells come first, then data cells, each filtered by
    /// AddCellsInternal. An empty list yields null rather than an empty array.
    /// </summary>
    public FarPoint.Excel.IExportExcelCellInfo[] GetExportCells()
    {
        if (this._exportCellList == null)
        {
            this._exportCellList = new System.Collections.Generic.List<FarPoint.Excel.IExportExcelCellInfo>();

            // row head cells
            if (this._info.Context.HasRowHeader)
                this.AddCellsInternal(true, this._exportCellList);

            // normal/data cells
            if (!this._info.OmitDataArea)
            {
                // During an export, data cells are collected here only for rows that use viewport
                // rows.
                if (!this._info.Context.IsExporting || this._useViewportRows)
                    this.AddCellsInternal(false, this._exportCellList);
            }
        }
        if (this._exportCellList.Count > 0)
            return this._exportCellList.ToArray();

        return null;
    }

    /// <summary>
    /// Creates new enumerators on every call: the header enumerator first when a row header exists,
    /// then the data enumerator, both including merges. Unlike GetExportCells, the cells from these
    /// enumerators are not filtered.
    /// </summary>
    public System.Collections.Generic.IEnumerator<FarPoint.Excel.IExportExcelCellInfo>[] GetExportCellsEnumerators()
    {
        System.Collections.Generic.List<System.Collections.Generic.IEnumerator<FarPoint.Excel.IExportExcelCellInfo>> list = new System.Collections.Generic.List<System.Collections.Generic.IEnumerator<FarPoint.Excel.IExportExcelCellInfo>>();
        if (this._info.Context.HasRowHeader)
            list.Add(this.CreateCellEnumerator(true, true));
        list.Add(this.CreateCellEnumerator(false, true));
        if (list.Count <= 0)
            return null;
        return list.ToArray();
    }

    /// <summary>
    /// Keeps a cell only if it has a formula, a value or a style index other than -1. Reading
    /// Current resolves the cell once through Context.ResolveCellValue.
    /// </summary>
    private void AddCellsInternal(bool isRowHeader, System.Collections.Generic.List<FarPoint.Excel.IExportExcelCellInfo> list)
    {
        ExportRowInfo.CellEnumerator enumerator = this.CreateCellEnumerator(isRowHeader, true);
        while (enumerator.MoveNext())
        {
            FarPoint.Excel.IExportExcelCellInfo cell = enumerator.Current;
            if (cell.CellFormula != null || cell.CellValue != null || cell.StyleIndex != -1)
                list.Add(cell);
        }
        enumerator.Dispose();
    }

    internal ExportRowInfo.CellEnumerator CreateCellEnumerator(bool isRowHeaders, bool includeMerges)
    {
        // allCells comes from hasHeaderCells or hasBodyCells, depending on which part is
        // enumerated.
        return new ExportRowInfo.CellEnumerator(this, isRowHeaders, isRowHeaders ? this.hasHeaderCells : this.hasBodyCells, includeMerges);
    }

    /// <summary>
    /// Enumerator of the cells in this row.
    /// </summary>
    public class CellEnumerator : System.Collections.Generic.IEnumerator<FarPoint.Excel.IExportExcelCellInfo>, System.IDisposable, System.Collections.IEnumerator
    {
        private int _startIndex;
        private ExportRowInfo _parent;
        private ExportCellInfo _current;
        private bool _hasNext;
        private bool _mergeStarted;
        /// <summary>
        /// Parallel to _borders. _rangeIndex selects the current range, and _rangeOffset is the
        /// column within that range that the enumerator has reached.
        /// </summary>
        private FarPoint.Win.Spread.Model.CellRange[] _ranges;
        private FarPoint.Win.IBorder[] _borders;
        private int _rangeIndex;
        private int _rangeOffset;
        private bool _isHeader;
        private bool _useViewport;
        private bool _allCells;
        private bool _emptyDataCol;
        private bool _optimized;
        private bool _exportAllStyles;
        private bool _exportValues;
        private FarPoint.Win.Spread.SheetView _sheet;
        private int _modelRow;
        private int _viewRow;
        private int _count;
        private int _end;
        private FarPoint.Win.Spread.Model.ISheetStyleModel _styleModel;
        private FarPoint.Win.Spread.Model.ISheetDataModel _dataModel;
        private System.Collections.ArrayList _extraColumns;
        /// <summary>
        /// 0 for header columns and HeaderColumnCount for data columns. For example, with 2 header
        /// columns, data index 3 is reported as column 5.
        /// </summary>
        private int _columnOffset;
        private int _rowOffset;
        private bool _mapToView;
        private SheetExportInfo.ExportCellCursor _cursor;
        private bool _cursorStarted;
        private int _cursorIndex;
        private bool _hasRowStyle;
        private bool _rangeEnabled;
        private bool _includeMerges;
        /// <summary>
        /// Lets the first MoveNext proceed even though _hasNext starts false.
        /// </summary>
        private bool _firstEntry = true;
        /// <summary>
        /// Position inside the header or data area, whereas _column is the absolute column that
        /// goes into ExportCellInfo.
        /// </summary>
        private int _index = -1;
        private int _spanIndex = -1;
        private int _column = -1;

        public CellEnumerator(ExportRowInfo parent, bool isHeader, bool allCells, bool includeMerges)
        {
            this._parent = parent;
            this._isHeader = isHeader;
            this._allCells = allCells;
            this._includeMerges = includeMerges;
            parent._info.GetBorderRanges(isHeader, parent._useViewportRows, parent._index, out this._ranges, out this._borders);
            this._useViewport = parent._useViewportRows;
            this._emptyDataCol = parent._emptyDataCol;
            this._optimized = parent._info.Context.IsOptimized2;
            this._exportAllStyles = parent._info.Context.ExportAllStyles;
            this._exportValues = parent._info.Context.ExportValues;
            this._sheet = parent._info.View;
            this._modelRow = parent._index;
            // Maps the model row to a view row only when all styles are exported outside the
            // viewport; otherwise both are the same.
            this._viewRow = this._exportAllStyles && !this._useViewport ? this._sheet.GetViewRowFromModelRow(this._modelRow) : this._modelRow;
            this._styleModel = parent._info.GetStyleModel(isHeader, parent._useViewportRows);
            this._dataModel = parent._info.GetDataModel(isHeader, parent._useViewportRows);
            this._extraColumns = parent._info.ExtraColumnInfos;
            this._columnOffset = isHeader ? 0 : parent._info.HeaderColumnCount;
            // Outside the viewport the models are offset by the header rows; viewport models need
            // no row offset.
            this._rowOffset = this._useViewport ? 0 : parent._info.HeaderRowCount;
            this._startIndex = isHeader ? parent._headerStart : parent._dataStart;
            this._count = isHeader ? parent._info.HeaderColumnCount : parent._info.DataColumnCount;
            // Stored as an exclusive limit.
            this._end = (isHeader ? parent._headerEnd : parent._dataEnd) + 1;
            this._rangeEnabled = isHeader ? parent._headerUseViewport : parent._dataUseViewport;
            // Cursor positions are translated from model to view columns only for data cells with
            // ExportAllStyles, and only when some column view index is set.
            this._mapToView = !isHeader && this._exportAllStyles && this._sheet.Models.IsAnyColumnViewIndexSet();
            this._hasRowStyle = !isHeader && this._parent.styleIndex != -1;
            this._cursor = parent._info.GetCellCursor(isHeader, parent._useViewportRows);
            // A non-optimized data row outside the viewport whose cursor data model reports a row
            // formula is walked column by column, like an all-cells row.
            if (!this._optimized && this._cursor != null && this._cursor.DataModel != null && !this._isHeader && !this._useViewport && this._modelRow < this._dataModel.RowCount && this._cursor.DataModel.HasRowGotRowFormula(this._modelRow))
            {
                this._allCells = true;
            }
            // Must come last, because Reset reads _startIndex, _cursor, _rangeEnabled and
            // _hasRowStyle, which are set above.
            this.Reset();
        }

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        public FarPoint.Excel.IExportExcelCellInfo Current
        {
            get
            {
                // The cell is resolved on first access and cached until the next MoveNext. Before
                // the first MoveNext, or after the end, the result is null.
                if (this._hasNext)
                {
                    if (this._current == null)
                    {
                        object cellVal = null;
                        object cellForm = null;
                        int sInd = -1;
                        FarPoint.Win.Spread.Model.CellRange cr;
                        FarPoint.Win.IBorder b;
                        // A range and border are passed on only when the current index is the
                        // position reached within the current merge range.
                        this.GetCellRangeAndBorder(out cr, out b);

                        this._parent._info.Context.ResolveCellValue(this._sheet, this._modelRow, this._index, cr, b, this._styleModel, this._dataModel, this._rowOffset, this._columnOffset, this._isHeader, this._useViewport, this._exportAllStyles, this._optimized, this._emptyDataCol, this._exportValues, this._allCells, this._hasRowStyle, this._extraColumns, out cellVal, out cellForm, out sInd, this._viewRow);

                        this._current = new ExportCellInfo(this._parent._rowIndex, this._column, cellVal, cellForm, sInd);
                    }
                    return this._current;
                }
                return null;
            }
        }

        /// <summary>
        /// Uses the same inputs as Current but asks HasCellContent, so no ExportCellInfo is
        /// created. It returns false when there is no current cell.
        /// </summary>
        internal bool IsCellVisible()
        {
            if (this._hasNext)
            {
                FarPoint.Win.Spread.Model.CellRange cr;
                FarPoint.Win.IBorder b;
                this.GetCellRangeAndBorder(out cr, out b);

                return this._parent._info.Context.HasCellContent(this._sheet, this._modelRow, this._index, cr, b, this._styleModel, this._dataModel, this._columnOffset, this._isHeader, this._useViewport, this._exportAllStyles, this._optimized, this._emptyDataCol, this._exportValues, this._allCells, this._hasRowStyle, this._extraColumns);
            }
            return false;
        }

        /// <summary>
        /// Matches when range column plus _rangeOffset equals _index. For example, with a range at
        /// Column 3 and offset 1, the match is at index 4. In every other case both outputs are
        /// null.
        /// </summary>
        private void GetCellRangeAndBorder(out FarPoint.Win.Spread.Model.CellRange cr, out FarPoint.Win.IBorder b)
        {
            cr = null;
            b = null;

            if (this._ranges != null && this._rangeIndex >= 0 && this._rangeIndex < this._ranges.Length)
            {
                cr = this._ranges[this._rangeIndex];
                if (cr.Column + this._rangeOffset == this._index)
                {
                    b = this._borders[this._rangeIndex];
                    return;
                }
                cr = null;
            }
        }

        /// <summary>
        /// Returns the absolute column of the current cell, or -1 when there is none.
        /// </summary>
        internal int CellIndex
        {
            get
            {
                if (this._hasNext)
                    return this._column;
                return -1;
            }
        }

        /// <summary>
        /// Moves the search position and span index directly. It changes neither _hasNext, the
        /// cached cell nor the merge-range state.
        /// </summary>
        internal void SetPosition(int column, int spanIndex)
        {
            this._index = column;
            this._spanIndex = spanIndex;
        }

        /// <summary>
        /// Dispose of the enumerator.
        /// </summary>
        public void Dispose()
        {
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                return this.Current;
            }
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns> True if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection. </returns>
        public bool MoveNext()
        {
            // Drops the cached cell so that Current resolves the new position.
            this._current = null;
            if (this._firstEntry)
                this._firstEntry = false;
            else if (!this._hasNext)
                return false;

            // A cursor, when one exists, decides which columns are visited; otherwise the model
            // search in NextCell does.
            if (this._cursor != null)
                this._index = this.NextCursorCell(this._index);
            else
                this._index = this.NextCell(this._index);

            this._hasNext = this._index != -1;

            return this._hasNext;
        }

        /// <summary>
        /// In all-cells mode this steps one column at a time, up to _count, and calls
        /// NextMergedCell only to keep the range position in step. Otherwise it returns the smaller
        /// of the next merged column and the next cursor column beyond index. For example, index 2
        /// with merged 4 and cursor 6 returns 4; cursor 6 is kept because the cursor advances only
        /// past entries at or before index.
        /// </summary>
        private int NextCursorCell(int index)
        {
            if (this._allCells)
            {
                this.NextMergedCell(index);
                int next = index + 1;
                if (next >= this._count)
                    next = -1;
                if (next != -1)
                    this._column = next + this._columnOffset;
                return next;
            }

            int merged = -1;
            if (this._includeMerges)
            {
                merged = this.NextMergedCell(index);
                if (merged >= this._count)
                    merged = -1;
            }

            int cursorCell = -1;
            if (this._rangeEnabled)
            {
                // The first cursor entry is fetched lazily on the first step and translated to a
                // view column when _mapToView is set.
                if (!this._cursorStarted)
                {
                    cursorCell = this._cursor.NextCellIndex();
                    this._cursorStarted = true;
                    this._cursorIndex = this._mapToView && cursorCell != -1 ? this._sheet.GetViewColumnFromModelColumn(cursorCell) : cursorCell;
                }
                // Skips cursor entries at or before the current index so that the same column is
                // never returned twice.
                while (this._cursorIndex != -1 && this._cursorIndex <= index)
                {
                    cursorCell = this._cursor.NextCellIndex();
                    this._cursorIndex = this._mapToView && cursorCell != -1 ? this._sheet.GetViewColumnFromModelColumn(cursorCell) : cursorCell;
                }
            }

            if (merged != -1)
            {
                if (this._cursorIndex == -1 || merged < this._cursorIndex)
                {
                    this._column = merged + this._columnOffset;
                    return merged;
                }
                this._column = this._cursorIndex + this._columnOffset;
                return this._cursorIndex;
            }
            if (this._cursorIndex != -1)
                this._column = this._cursorIndex + this._columnOffset;
            return this._cursorIndex;
        }

        /// <summary>
        /// When both models support optimized enumeration and none of the all-cells conditions
        /// apply, this jumps to the next column with data, or with style when not optimized, in the
        /// row or at row -1. Otherwise it steps one column at a time up to _end. The result is
        /// clipped to _count and sets _column.
        /// </summary>
        private int NextCell(int index)
        {
            int next = -1;
            int globalData = -1;
            int globalStyle = -1;
            int rowData = -1;
            int rowStyle = -1;

            // Rows beyond the data model have no cells.
            if (this._modelRow >= this._dataModel.RowCount)
                return -1;

            if ((!this._isHeader || !this._useViewport) && !this._allCells && !this._exportAllStyles
                && this._dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport
                && this._styleModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport
                && (!this._emptyDataCol || !this._useViewport || this._isHeader))
            {
                // Runs only while the range is enabled and index is below the exclusive end;
                // otherwise only merges can supply a column.
                if (this._rangeEnabled && index < this._end)
                {
                    next = index;
                    FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport dataSupport = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)this._dataModel;
                    FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport styleSupport = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)this._styleModel;
                    rowData = dataSupport.NextNonEmptyColumnInRow(this._modelRow, next);
                    if (!this._optimized)
                    {
                        // The style model is queried only when row data is absent or beyond next +
                        // 1; otherwise the data hit doubles as the style hit.
                        if (rowData == -1 || rowData > next + 1)
                            rowStyle = styleSupport.NextNonEmptyColumnInRow(this._modelRow, next);
                        else
                            rowStyle = rowData;
                    }
                    if (rowData == -1 || rowData > next + 1)
                    {
                        if (!this._optimized)
                        {
                            globalData = dataSupport.NextNonEmptyColumnInRow(-1, next);
                            if (globalData == -1 || globalData > next + 1)
                                globalStyle = styleSupport.NextNonEmptyColumnInRow(-1, next);
                            else
                                globalStyle = globalData;
                        }
                    }
                    else
                    {
                        globalData = globalStyle = rowData;
                    }
                    // The earliest candidate wins. For example, rowData 7 and globalData 5 give 5.
                    // When not optimized and rowStyle is 3, next becomes min(5, 3) = 3. In
                    // optimized mode style positions are not looked up.
                    if (globalData != -1)
                    {
                        if (rowData == -1 || globalData < rowData)
                            rowData = globalData;
                    }
                    if (!this._optimized && globalStyle != -1)
                    {
                        if (rowStyle == -1 || globalStyle < rowStyle)
                            rowStyle = globalStyle;
                    }
                    if (rowData != -1)
                        next = rowData;
                    else if (!this._optimized && rowStyle != -1)
                        next = rowStyle;
                    else
                        next = -1;
                    if (!this._optimized && rowStyle != -1 && rowData != -1)
                        next = System.Math.Min(rowData, rowStyle);
                    // In the viewport, reaching or passing the next extra-column entry, or finding
                    // nothing, jumps to that entry. For example, with offset 2, entry 10 and next
                    // 9, the absolute column 11 ≥ 10, so _spanIndex advances and next becomes 8.
                    if (this._useViewport && this._spanIndex + 1 < this._extraColumns.Count)
                    {
                        if (next > -1 && next + this._columnOffset >= (int)this._extraColumns[this._spanIndex + 1] || next == -1)
                        {
                            this._spanIndex++;
                            next = (int)this._extraColumns[this._spanIndex] - this._columnOffset;
                        }
                    }
                }
                // A merged column earlier than the model hit takes precedence, so merge ranges are
                // visited even without content.
                if (this._includeMerges)
                {
                    int merged = this.NextMergedCell(index);
                    if (merged != -1)
                    {
                        if (next == -1)
                            next = merged;
                        else
                            next = System.Math.Min(merged, next);
                    }
                }
            }
            else
            {
                // Fallback path: it still advances the merge ranges, then steps by one while below
                // _end. For example, with _end 5, index 3 gives 4, and index 4 gives -1.
                this.NextMergedCell(index);
                if (this._rangeEnabled && index + 1 < this._end)
                    next = index + 1;
            }

            // Columns beyond the area's column count end the enumeration.
            if (next >= this._count)
                next = -1;
            if (next != -1)
                this._column = next + this._columnOffset;
            return next;
        }

        /// <summary>
        /// Returns the next column at or after index + 1 that lies in a merge range, skipping
        /// ranges that end before it, or -1 once all ranges are passed. On the first call, a range
        /// that starts before the search point is entered at its first column. For example, next 4
        /// with a range at Column 2, Count 4 returns 2.
        /// </summary>
        private int NextMergedCell(int index)
        {
            if (this._ranges == null || this._rangeIndex >= this._ranges.Length)
                return -1;

            int next = index + 1;
            FarPoint.Win.Spread.Model.CellRange cr = this._ranges[this._rangeIndex];
            if (!this._mergeStarted && next > cr.Column)
                next = cr.Column;
            this._mergeStarted = true;
            if (next >= cr.Column + cr.ColumnCount)
            {
                do
                {
                    this._rangeIndex++;
                    if (this._rangeIndex < this._ranges.Length)
                        cr = this._ranges[this._rangeIndex];
                    else
                        return -1;
                } while (cr != null && next >= cr.Column + cr.ColumnCount);
                this._rangeOffset = 0;
            }
            // In a gap before a range, this jumps to the range's current position without changing
            // the offset. For example, a range at Column 6 with next 3 returns 6. Later, next 7
            // inside that range sets the offset to 1 and returns 7.
            if (next <= cr.Column + this._rangeOffset)
                return cr.Column + this._rangeOffset;
            // Records how far into the range the search has moved so that GetCellRangeAndBorder
            // matches this column.
            this._rangeOffset = next - cr.Column;
            return next;
        }

        internal int SpanIndex
        {
            get
            {
                return this._spanIndex;
            }
            set
            {
                this._spanIndex = value;
            }
        }

        /// <summary>
        /// Rewinds to one before the start index so that the first step lands on or after
        /// _startIndex. The cursor is reset with the row's stored bounds only when the range is
        /// enabled, and its position is cleared either way.
        /// </summary>
        public void Reset()
        {
            this._current = null;
            this._firstEntry = true;
            this._hasNext = false;
            this._index = this._startIndex - 1;
            this._spanIndex = -1;
            this._rangeIndex = 0;
            this._rangeOffset = 0;
            if (this._cursor != null)
            {
                if (this._rangeEnabled)
                    this._cursor.Reset(this._modelRow, this._isHeader ? this._parent._headerBounds : this._parent._dataBounds, this._hasRowStyle, true);
                this._cursorStarted = false;
                this._cursorIndex = -1;
            }
        }
    }
}

/// <summary>
/// Holds the values resolved for one cell. RowIndex is the parent row's export row index, and
/// ColumnIndex is the absolute column, header offset included.
/// </summary>
internal class ExportCellInfo : FarPoint.Excel.IExportExcelCellInfo
{
    private int _rowIndex;
    private int _columnIndex;
    /// <summary>
    /// A value of -1 is treated by AddCellsInternal as having no style.
    /// </summary>
    private int _stLo;
    private object _cellValue;
    private object _cellFormula;

    public ExportCellInfo(int rowIndex, int col, object cellValue, object cellFormula, int stLo)
    {
        this._rowIndex = rowIndex;
        this._columnIndex = col;
        this._cellValue = cellValue;
        this._cellFormula = cellFormula;
        this._stLo = stLo;
    }

    #region IExportExcelCellInfo Members

    public int RowIndex
    {
        get
        {
            return this._rowIndex;
        }
    }

    public int ColumnIndex
    {
        get
        {
            return this._columnIndex;
        }
    }

    public object CellValue
    {
        get
        {
            return this._cellValue;
        }
    }

    public object CellFormula
    {
        get
        {
            return this._cellFormula;
        }
    }

    public int StyleIndex
    {
        get
        {
            return this._stLo;
        }
    }
    #endregion
}
