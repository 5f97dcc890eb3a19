/*
 * Builds the column, row and cell records that the FarPoint.Excel export interfaces read for one
 * sheet. ColumnExportInfo and RowExportInfo pull style, size, visibility and outline data from the
 * SheetExporter's Context when constructed. Each row then produces its cells lazily through
 * CellEnumerator, which picks the next column position from a cell scanner, from optimized
 * non-empty-column lookups, or from a plain one-step walk, merged with the row's border ranges. A
 * cell's value and style are resolved only when Current is first read after a MoveNext.
 * GetExportCells caches a filtered list once per row, while GetExportCellsEnumerators hands out
 * fresh, unfiltered enumerators on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Snapshot of one column's export settings. All fields are fixed at construction and only read
/// afterwards, through the properties.
/// </summary>
internal class ColumnExportInfo : FarPoint.Excel.IExportExcelColumnInfo
{
    private SheetExporter _excelInfo;
    private int _modelIndex;
    private int _viewIndex;
    private bool _viewIndexIsInt;
    private StyleInfo _styleInfo;
    /// <summary>
    /// The -1 defaults only survive through the second constructor, which leaves the style unset
    /// when given -1; the sheet-based constructor overwrites both through out parameters.
    /// </summary>
    private int _styleIndex = -1, _width = -1;
    private bool _hidden, _isZeroWidth, _isCollapsed, _hasStyleOverride;
    private byte _outlineLevel;
    /// <summary>
    /// Holds the return value of GetAxisEntry for sheet-based columns, or the caller's flag for
    /// synthetic ones; it is independent of IsHidden.
    /// </summary>
    internal bool Visible;

    public ColumnExportInfo(SheetExporter excelInfo, int modelIndex, int viewIndex, bool viewIndexIsInt)
    {
        _excelInfo = excelInfo;
        _modelIndex = modelIndex;
        _viewIndex = viewIndex;
        _viewIndexIsInt = viewIndexIsInt;
        // Style is resolved before size and visibility because the resolved style index is passed
        // into GetAxisEntry on the next line; swapping the two calls would send -1.
        excelInfo.Context.GetCellStyleInfo(excelInfo, modelIndex, _viewIndex, viewIndexIsInt, excelInfo.rowInfoList, out _hasStyleOverride, out _styleIndex, out _styleInfo);
        Visible = excelInfo.Context.GetAxisEntry(excelInfo, modelIndex, false, viewIndexIsInt, _styleIndex, out _width, out _hidden, out _outlineLevel, out _isZeroWidth, out _isCollapsed);
    }

    /// <summary>
    /// Builds a synthetic column with no model or view position, so ColumnIndex reports -1. Outline
    /// level, zero-width, collapsed and style-override flags keep their default false or 0 values.
    /// </summary>
    public ColumnExportInfo(int styleIndex, int width, bool visible)
    {
        _styleIndex = styleIndex;
        _width = width;
        Visible = visible;
        // Only an exact zero width hides the column: width 0 gives IsHidden true, width 20 gives
        // false. IsZeroWidth stays false in either case.
        _hidden = (width == 0);
        _modelIndex = -1;
        _viewIndex = -1;
    }
    /// <summary>
    /// Returns the view index, not the model index, and -1 for a synthetic column.
    /// </summary>
    public int ColumnIndex
    {
        get { return _viewIndex; }
    }
    public int StyleIndex
    {
        get { return _styleIndex; }
    }
    public int Width
    {
        get { return _width; }
    }
    public bool IsHidden
    {
        get { return _hidden; }
    }
    public byte OutLineLevel
    {
        get { return _outlineLevel; }
    }
    public bool IsZeroWidth
    {
        get { return _isZeroWidth; }
    }
    public bool IsCollapsed
    {
        get { return _isCollapsed; }
    }
    internal bool HasStyleOverride
    {
        get { return _hasStyleOverride; }
    }
}

/// <summary>
/// Export record for one row. It resolves the row format and height once, holds the header and data
/// spans plus the scan boundaries that CellEnumerator copies, and caches the filtered cell list
/// built by GetExportCells.
/// </summary>
internal class RowExportInfo : FarPoint.Excel.IExportExcelRowInfo1, FarPoint.Excel.IExportExcelRowInfo
{
    private SheetExporter _excelInfo;
    private int _modelIndex;
    private int _viewIndex;
    private bool _viewIndexIsInt;
    internal StyleInfo Style;
    private List<FarPoint.Excel.IExportExcelCellInfo> _cells;

    /// <summary>
    /// When iscol is true, this sets the span used by header-cell enumeration (usesRowRanges true);
    /// otherwise it sets the data span. UsesStartStop becomes the enumerator's _hasSettings flag,
    /// and when it is false the step and scanner paths yield no positions. Enumerators copy these
    /// values in their constructor, so call this before CreateCellEnumerator or GetExportCells.
    /// </summary>
    internal void SetBounds(bool iscol, int start, int stop, bool UsesStartStop)
    {
        if (iscol)
        {
            _colCellStart = start;
            _colCellStop = stop;
            _viewColumnsHaveSettings = UsesStartStop;
        }
        else
        {
            _rowCellStart = start;
            _rowCellStop = stop;
            _viewRowsHaveSettings = UsesStartStop;
        }
    }

    /// <summary>
    /// Stores the boundary passed to the scanner. Unlike the spans, it is read again on every Reset
    /// of an enumerator, not only at construction.
    /// </summary>
    internal void SetBoundary(bool iscol, SheetExporter.ScanBounds value)
    {
        if (iscol)
        {
            _colBoundary = value;
        }
        else
        {
            _rowBoundary = value;
        }
    }
    /// <summary>
    /// HasLeftCells feeds the header enumerator's enumerate-all-columns flag, and HasRightCells
    /// feeds the data enumerator's flag (see CreateCellEnumerator).
    /// </summary>
    internal bool HasLeftCells;
    internal bool HasRightCells;
    internal bool HasCustomHeight;
    /// <summary>
    /// -1 means the row has no row style; data enumerators then pass _hasRowStyle as false.
    /// </summary>
    internal int styleId = -1;
    private int _height = -1;
    private int _colCellStart = -1, _colCellStop = -1, _rowCellStart = -1, _rowCellStop = -1;
    private bool _viewColumnsHaveSettings = true, _viewRowsHaveSettings = true, _hidden, _isZeroHeight, _collapsed, _hasDataStyleInfos;
    private byte _outlineLevel;
    private SheetExporter.ScanBounds _colBoundary, _rowBoundary;

    public RowExportInfo(SheetExporter excelInfo, int modelIndex, int viewIndex, bool viewIndexIsInt)
    {
        _excelInfo = excelInfo;
        _modelIndex = modelIndex;
        _viewIndex = viewIndex;
        _viewIndexIsInt = viewIndexIsInt;

        // Default spans cover every header column and every data column. For example, DataColumns
        // 10 gives data span 0..9, and the enumerator's exclusive end becomes 10. With 0 columns
        // the stop is -1, so the end is 0 and nothing is stepped.
        _colCellStart = 0;
        _colCellStop = excelInfo.RowHeaderColumns - 1;
        _rowCellStart = 0;
        _rowCellStop = excelInfo.DataColumns - 1;
        _excelInfo.Context.GetRowFormatInfo(excelInfo, modelIndex, viewIndexIsInt, out _hasDataStyleInfos, out HasLeftCells, out HasRightCells, out styleId, out Style);
        // With SkipBody set, height is not resolved: Height stays -1, the row is not hidden, and
        // HasCustomHeight stays false.
        if (!excelInfo.SkipBody)
        {
            HasCustomHeight = _excelInfo.Context.GetAxisEntry(excelInfo, modelIndex, true, viewIndexIsInt, styleId, out _height, out _hidden, out _outlineLevel, out _isZeroHeight, out _collapsed);
        }
        // A zero-height row is always reported as hidden. An explicit height of 0 is turned into
        // -1 so the row carries no height value: height 0 gives Height -1, while height 15 is
        // kept.
        if (_isZeroHeight)
        {
            _hidden = true;
            if (_height == 0)
            {
                _height = -1;
            }
        }
    }

    /// <summary>
    /// Gets the zero-based view index of the row.
    /// </summary>
    public int RowIndex
    {
        get { return _viewIndex; }
    }
    public int StyleIndex
    {
        get { return styleId; }
    }
    public int Height
    {
        get { return _height; }
    }
    public bool IsHidden
    {
        get { return _hidden; }
    }
    public byte OutLineLevel
    {
        get { return _outlineLevel; }
    }
    public bool IsZeroHeight
    {
        get { return _isZeroHeight; }
    }
    public bool IsCollapsed
    {
        get { return _collapsed; }
    }
    /// <summary>
    /// The first call builds the list, header cells before data cells, and later calls reuse it, so
    /// bound changes made afterwards are not seen. Each call returns a new array, or null when no
    /// cell qualified.
    /// </summary>
    public FarPoint.Excel.IExportExcelCellInfo[] GetExportCells()
    {
        if (_cells is null)
        {
            _cells = new List<FarPoint.Excel.IExportExcelCellInfo>();
            if (_excelInfo.Context.HasRowHeader)
            {
                AddExportCells(true, _cells);
            }
            if (!_excelInfo.SkipBody)
            {
                // Data cells are added only when the context is not yet initialized or the row's
                // view index is an integer index.
                if (!_excelInfo.Context.IsInitialized || _viewIndexIsInt)
                {
                    AddExportCells(false, _cells);
                }
            }
        }
        if (_cells.Count > 0)
        {
            return _cells.ToArray();
        }
        return null;
    }
    /// <summary>
    /// Returns new enumerators on every call, header first when a row header exists. Unlike
    /// GetExportCells, it ignores SkipBody and does not drop empty cells, so consumers may see
    /// cells with null value and formula and style -1.
    /// </summary>
    public IEnumerator<FarPoint.Excel.IExportExcelCellInfo>[] GetExportCellsEnumerators()
    {
        List<IEnumerator<FarPoint.Excel.IExportExcelCellInfo>> ret = new List<IEnumerator<FarPoint.Excel.IExportExcelCellInfo>>();

        if (_excelInfo.Context.HasRowHeader)
        {
            ret.Add(CreateCellEnumerator(true, true));
        }
        ret.Add(CreateCellEnumerator(false, true));
        if (ret.Count > 0)
        {
            return ret.ToArray();
        }
        return null;
    }
    /// <summary>
    /// Keeps only cells that carry a formula, a value or a style. Reading Current here resolves
    /// every visited position through the Context, so the cost grows with the number of positions
    /// walked, not with the number of cells kept.
    /// </summary>
    private void AddExportCells(bool usesRowRanges, List<FarPoint.Excel.IExportExcelCellInfo> cellList)
    {
        CellEnumerator enumerator = CreateCellEnumerator(usesRowRanges, true);
        while (enumerator.MoveNext())
        {
            FarPoint.Excel.IExportExcelCellInfo info = enumerator.Current;
            if (info.CellFormula != null || info.CellValue != null || info.StyleIndex != -1)
            {
                cellList.Add(info);
            }
        }
        enumerator.Dispose();
    }
    /// <summary>
    /// Header enumerators use HasLeftCells and data enumerators use HasRightCells to decide whether
    /// every column position is visited.
    /// </summary>
    internal CellEnumerator CreateCellEnumerator(bool usesRowRanges, bool useUnionTableRange)
    {
        return new CellEnumerator(this, usesRowRanges, usesRowRanges ? HasLeftCells : HasRightCells, useUnionTableRange);
    }
    /// <summary>
    /// Enumerates the exported cells of a row.
    /// </summary>
    public class CellEnumerator : IEnumerator<FarPoint.Excel.IExportExcelCellInfo>, IEnumerator, IDisposable
    {
        /// <summary>
        /// Position at which enumeration starts; Reset places _styleKeyIndex one below it.
        /// </summary>
        int _start;
        RowExportInfo _rowInfo;
        CellExportInfo _current;
        bool firstTime = true;
        bool _isCurrent;
        /// <summary>
        /// Zero-based position inside the enumerated block (header or data). -1 after the walk
        /// ends.
        /// </summary>
        int _styleKeyIndex = -1;
        bool _isWithinBorderRange;
        /// <summary>
        /// Index into _rowInfoList of the last break column passed; -1 before the first break.
        /// </summary>
        int _breakIndex = -1;
        /// <summary>
        /// Absolute column reported for the current cell: the position plus _modelColStart.
        /// </summary>
        int _cellColumnIndex = -1;
        bool _isExtendedMode;
        /// <summary>
        /// Parallel arrays from GetBorderRanges; _borders[i] belongs to _ranges[i].
        /// </summary>
        CellRange[] _ranges;
        IBorder[] _borders;
        int _rangeIndex;
        /// <summary>
        /// How far into the current range the walk has already advanced, so a range spanning
        /// several columns yields each of its columns once.
        /// </summary>
        int _rangeColumnOffset;
        bool _isRowEnum;
        bool _viewIndexIsInt;
        bool _enumerateAllColumns;
        bool _hasDataStyleInfos;
        bool _backwardCompatible;
        bool _hasRowHeaders;
        bool _saveData;
        SheetView _view;
        int _modelRowIndex;
        int _viewRowIndex;
        int _count;
        int _end;

        ISheetStyleModel _styleModel;
        ISheetDataModel _dataModel;

        ArrayList _rowInfoList;
        int _modelColStart;
        int _headerRowOffset;
        bool _mapViewColumns;

        SheetExporter.CellScanner _scanner;
        bool _scannerStarted;
        int _scannerColumn;
        bool _hasRowStyle;
        bool _hasSettings;
        bool _useUnionTableRange;

        /// <summary>
        /// Copies everything it needs from the row and exporter up front, then calls Reset. Later
        /// changes to the row's spans do not reach an existing enumerator.
        /// </summary>
        internal CellEnumerator(RowExportInfo rowInfo, bool usesRowRanges, bool enumerateAllColumns, bool useUnionTableRange)
        {
            _rowInfo = rowInfo;
            _isRowEnum = usesRowRanges;
            _enumerateAllColumns = enumerateAllColumns;
            _useUnionTableRange = useUnionTableRange;
            _isExtendedMode = rowInfo._excelInfo.Context.ExportMode == SpreadExcelExporter.ExportMode2.Optimized;
            rowInfo._excelInfo.GetBorderRanges(usesRowRanges, rowInfo._viewIndexIsInt, rowInfo._modelIndex, out _ranges, out _borders);
            _viewIndexIsInt = rowInfo._viewIndexIsInt;
            _hasDataStyleInfos = rowInfo._hasDataStyleInfos;
            _backwardCompatible = rowInfo._excelInfo.Context.IsBackwardCompatible;
            _hasRowHeaders = rowInfo._excelInfo.Context.HasRowHeaders;
            _saveData = rowInfo._excelInfo.Context.SaveData;
            _view = rowInfo._excelInfo.View;
            _modelRowIndex = rowInfo._modelIndex;
            // For a data row with row headers, the model row is mapped to its view row; otherwise
            // the model index is used unchanged.
            _viewRowIndex = _hasRowHeaders && !_viewIndexIsInt ? _view.GetViewRowFromModelRow(_modelRowIndex) : _modelRowIndex;
            _styleModel = rowInfo._excelInfo.SelectStyleModel(usesRowRanges, rowInfo._viewIndexIsInt);
            _dataModel = rowInfo._excelInfo.SelectDataModel(usesRowRanges, rowInfo._viewIndexIsInt);
            _rowInfoList = rowInfo._excelInfo.rowInfoList;
            // Header cells are numbered from 0, and data cells are shifted past the header
            // columns: with 2 header columns, data position 0 is reported as column 2.
            _modelColStart = usesRowRanges ? 0 : rowInfo._excelInfo.RowHeaderColumns;
            _headerRowOffset = _viewIndexIsInt ? 0 : rowInfo._excelInfo.ColumnHeaderRows;
            _start = usesRowRanges ? rowInfo._colCellStart : rowInfo._rowCellStart;
            _count = usesRowRanges ? rowInfo._excelInfo.RowHeaderColumns : rowInfo._excelInfo.DataColumns;
            // Exclusive end: a stop of 9 gives an end of 10.
            _end = (usesRowRanges ? rowInfo._colCellStop : rowInfo._rowCellStop) + 1;
            _hasSettings = usesRowRanges ? rowInfo._viewColumnsHaveSettings : rowInfo._viewRowsHaveSettings;
            // Scanner columns are model columns; they are mapped to view columns only for data
            // cells when some column has a view index set.
            _mapViewColumns = !usesRowRanges && _hasRowHeaders && _view.Models.IsAnyColumnViewIndexSet();
            _hasRowStyle = !usesRowRanges && _rowInfo.styleId != -1;
            _scanner = rowInfo._excelInfo.SelectScanner(usesRowRanges, rowInfo._viewIndexIsInt);
            // A data row that has a row formula, outside backward-compatible mode and within the
            // data model's rows, is walked column by column so every formula cell is reached.
            if (!_backwardCompatible && _scanner != null && _scanner.DataModel != null && !_isRowEnum && !_viewIndexIsInt &&
                _modelRowIndex < _dataModel.RowCount && _scanner.DataModel.HasRowGotRowFormula(_modelRowIndex))
            {
                _enumerateAllColumns = true;
            }
            Reset();
        }
        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        public FarPoint.Excel.IExportExcelCellInfo Current
        {
            // The value is resolved on first read and cached until the next MoveNext clears
            // _current. It returns null before the first MoveNext and after the walk ends.
            get
            {
                if (_isCurrent)
                {
                    if (_current == null)
                    {
                        object cellValue = null;
                        object cellFormulaText = null;
                        int styleIndex = -1;
                        CellRange range;
                        IBorder border;
                        // The range and border are passed only when the current range lines up
                        // with this exact position.
                        GetCurrentRangeAndBorder(out range, out border);
                        _rowInfo._excelInfo.Context.ResolveCellValueAndStyle(
                            _view,
                            _modelRowIndex,
                            _styleKeyIndex,
                            range,
                            border,
                            _styleModel,
                            _dataModel,
                            _headerRowOffset,
                            _modelColStart,
                            _isRowEnum,
                            _viewIndexIsInt,
                            _hasRowHeaders,
                            _backwardCompatible,
                            _hasDataStyleInfos,
                            _saveData,
                            _enumerateAllColumns,
                            _hasRowStyle,
                            _rowInfoList,
                            out cellValue,
                            out cellFormulaText,
                            out styleIndex,
                            _viewRowIndex);
                        // The row is identified by the row's view index, while the column is the
                        // absolute column that includes the header offset.
                        _current = new CellExportInfo(_rowInfo._viewIndex, _cellColumnIndex, cellValue, cellFormulaText, styleIndex);
                    }
                    return _current;
                }
                return null;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the current cell has content to export.
        /// </summary>
        /// <returns>true if the current cell has content; false otherwise.</returns>
        internal bool HasCellContent()
        {
            // Answers the same question as reading Current and checking it, without building a
            // CellExportInfo. It returns false when no cell is current.
            if (_isCurrent)
            {
                CellRange range;
                IBorder border;
                GetCurrentRangeAndBorder(out range, out border);
                return _rowInfo._excelInfo.Context.HasCellContent(
                    _view,
                    _modelRowIndex,
                    _styleKeyIndex,
                    range,
                    border,
                    _styleModel,
                    _dataModel,
                    _modelColStart,
                    _isRowEnum,
                    _viewIndexIsInt,
                    _hasRowHeaders,
                    _backwardCompatible,
                    _hasDataStyleInfos,
                    _saveData,
                    _enumerateAllColumns,
                    _hasRowStyle,
                    _rowInfoList);
            }
            return false;
        }

        /// <summary>
        /// The current range is reported only when its start plus the offset already walked equals
        /// the position. For a range at column 3 with offset 2, position 5 gets the range and
        /// border, while position 6 gets neither.
        /// </summary>
        private void GetCurrentRangeAndBorder(out CellRange range, out IBorder border)
        {
            range = null;
            border = null;
            if (_ranges != null && _rangeIndex >= 0 && _rangeIndex < _ranges.Length)
            {
                range = _ranges[_rangeIndex];
                if (range.Column + _rangeColumnOffset == _styleKeyIndex)
                {
                    border = _borders[_rangeIndex];
                }
                else
                {
                    range = null;
                }
            }
        }
        /// <summary>
        /// Gets the column index of the Current cell.
        /// </summary>
        /// <returns>
        /// the column index of the Current cell. If there is no Current cell it will return -1.
        /// </returns>
        internal int CellColumnIndex
        {
            get
            {
                if (_isCurrent)
                {
                    return _cellColumnIndex;
                }
                return -1;
            }
        }
        /// <summary>
        /// Moves the walk externally; the next MoveNext continues after styleKeyIndex. It does not
        /// clear the ended state, so after MoveNext has returned false this alone does not resume
        /// the walk.
        /// </summary>
        internal void SetPosition(int styleKeyIndex, int breakIndex)
        {
            _styleKeyIndex = styleKeyIndex;
            _breakIndex = breakIndex;
        }
        /// <summary>
        /// Releases all resources used by the CellEnumerator.
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// Supports a simple iteration over a non-generic collection.
        /// </summary>
        /// <returns></returns>
        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }
        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.</returns>
        public bool MoveNext()
        {
            _current = null;
            if (firstTime)
            {
                firstTime = false;
            }
            else if (!_isCurrent)
            {
                return false;
            }

            if (_scanner != null)
            {
                _styleKeyIndex = GetNextStyleKeyIntersection(_styleKeyIndex);
            }
            else
            {
                _styleKeyIndex = GetNextStyleKeySpan(_styleKeyIndex);
            }

            _isCurrent = _styleKeyIndex != -1;
            return _isCurrent;
        }

        /// <summary>
        /// Used when a scanner exists. In the enumerate-all-columns case every position up to
        /// _count is returned in turn, and the range state still advances. Otherwise the next
        /// border-range position and the next scanner column are compared, and the smaller one
        /// wins.
        /// </summary>
        private int GetNextStyleKeyIntersection(int nextStyleKeyIndex)
        {
            int ret;
            if (_enumerateAllColumns)
            {
                GetNewRangeIntersection(nextStyleKeyIndex);
                ret = nextStyleKeyIndex;
                // Example: _start 0 makes the first step go from -1 to 0; with _count 5 the
                // positions are 0 to 4, then -1.
                ++ret;
                if (ret >= _count)
                {
                    ret = -1;
                }
                if (ret != -1)
                {
                    _cellColumnIndex = ret + _modelColStart;
                }
                return ret;
            }

            int nextStyleKeyIndexWithinRange = -1;
            if (_useUnionTableRange)
            {
                nextStyleKeyIndexWithinRange = GetNewRangeIntersection(nextStyleKeyIndex);
                if (nextStyleKeyIndexWithinRange >= _count)
                {
                    nextStyleKeyIndexWithinRange = -1;
                }
            }

            if (_hasSettings)
            {
                int column;
                if (!_scannerStarted)
                {
                    column = _scanner.NextColumn();
                    _scannerStarted = true;
                    _scannerColumn = _mapViewColumns && column != -1 ? _view.GetViewColumnFromModelColumn(column) : column;
                }

                // Discards scanner columns at or before the current position, so each column is
                // produced once even after ranges have moved ahead of the scanner.
                while (_scannerColumn != -1 && _scannerColumn <= nextStyleKeyIndex)
                {
                    column = _scanner.NextColumn();
                    _scannerColumn = _mapViewColumns && column != -1 ? _view.GetViewColumnFromModelColumn(column) : column;
                }
            }

            // Example: range candidate 4 and scanner column 7 give 4. On the next call the scanner
            // still holds 7, because it is only advanced past positions it has reached. A tie
            // returns the scanner column, which has the same value.
            if (nextStyleKeyIndexWithinRange != -1)
            {
                if (_scannerColumn == -1 ||
                    (_scannerColumn != -1 &&
                    nextStyleKeyIndexWithinRange < _scannerColumn))
                {
                    _cellColumnIndex = nextStyleKeyIndexWithinRange + _modelColStart;
                    return nextStyleKeyIndexWithinRange;
                }
                _cellColumnIndex = _scannerColumn + _modelColStart;
                return _scannerColumn;
            }
            // Without settings the scanner never starts and _scannerColumn stays -1, so only
            // ranges can supply positions.
            if (_scannerColumn != -1)
            {
                _cellColumnIndex = _scannerColumn + _modelColStart;
            }
            return _scannerColumn;
        }

        /// <summary>
        /// Used when there is no scanner. The optimized branch jumps to the nearest non-empty data
        /// or style column found by lookups for this row and for row -1. Any other combination
        /// steps through every position from _start to _end - 1.
        /// </summary>
        private int GetNextStyleKeySpan(int previous)
        {
            int next = -1;
            int columnData = -1;
            int columnStyle = -1;
            int rowData = -1;
            int rowStyle = -1;
            // A row past the data model's row count has no cells at all, including range cells.
            if (_modelRowIndex >= _dataModel.RowCount)
            {
                return -1;
            }
            if ((!_isRowEnum || !_viewIndexIsInt) &&
                !_enumerateAllColumns && !_hasRowHeaders &&
                _dataModel is IOptimizedEnumerationSupport && _styleModel is IOptimizedEnumerationSupport &&
                (!_hasDataStyleInfos || !_viewIndexIsInt || _isRowEnum))
            {
                if (_hasSettings && previous < _end)
                {
                    next = previous;
                    IOptimizedEnumerationSupport dataEnum = (IOptimizedEnumerationSupport)_dataModel;
                    IOptimizedEnumerationSupport styleEnum = (IOptimizedEnumerationSupport)_styleModel;
                    rowData = dataEnum.NextNonEmptyColumnInRow(_modelRowIndex, next);
                    // The style lookup is skipped when data already sits at the very next column,
                    // because nothing can come earlier. Backward-compatible mode ignores styles
                    // entirely.
                    if (!_backwardCompatible)
                    {
                        if (rowData == -1 || rowData > next + 1)
                        {
                            rowStyle = styleEnum.NextNonEmptyColumnInRow(_modelRowIndex, next);
                        }
                        else
                        {
                            rowStyle = rowData;
                        }
                    }
                    if (rowData == -1 || rowData > next + 1)
                    {
                        if (!_backwardCompatible)
                        {
                            columnData = dataEnum.NextNonEmptyColumnInRow(-1, next);
                            if (columnData == -1 || columnData > next + 1)
                            {
                                columnStyle = styleEnum.NextNonEmptyColumnInRow(-1, next);
                            }
                            else
                            {
                                columnStyle = columnData;
                            }
                        }
                    }
                    else
                    {
                        columnData = columnStyle = rowData;
                    }
                    // The row and row -1 results are merged by taking the smaller column,
                    // separately for data and for style.
                    if (columnData != -1)
                    {
                        if (rowData == -1 || columnData < rowData)
                        {
                            rowData = columnData;
                        }
                    }
                    if (!_backwardCompatible && columnStyle != -1)
                    {
                        if (rowStyle == -1 || columnStyle < rowStyle)
                        {
                            rowStyle = columnStyle;
                        }
                    }
                    if (rowData != -1)
                    {
                        next = rowData;
                    }
                    else if (!_backwardCompatible && rowStyle != -1)
                    {
                        next = rowStyle;
                    }
                    else
                    {
                        next = -1;
                    }
                    // When both data and style are found, the earlier one wins. For example,
                    // previous 2, data 5 and style 3 give 3.
                    if (!_backwardCompatible && rowStyle != -1 && rowData != -1)
                    {
                        next = Math.Min(rowData, rowStyle);
                    }
                    // With an integer view index, _rowInfoList holds absolute break columns.
                    // Reaching or passing the next break, or finding nothing, jumps to that break
                    // so it is always produced. For example, _modelColStart 1 and next break 6
                    // turn a found 7 (absolute 8) into position 5.
                    if (_viewIndexIsInt && _breakIndex + 1 < _rowInfoList.Count)
                    {
                        if (next > -1 && next + _modelColStart >= (int)_rowInfoList[_breakIndex + 1] || next == -1)
                        {
                            _breakIndex++;
                            next = (int)_rowInfoList[_breakIndex] - _modelColStart;
                        }
                    }
                }
                // Border ranges can pull the next position earlier than the next non-empty column.
                if (_useUnionTableRange)
                {
                    int rangeColumn = GetNewRangeIntersection(previous);
                    if (rangeColumn != -1)
                    {
                        if (next == -1)
                        {
                            next = rangeColumn;
                        }
                        else
                        {
                            next = Math.Min(rangeColumn, next);
                        }
                    }
                }
            }
            else
            {
                // The range state is still advanced so that GetCurrentRangeAndBorder stays
                // aligned, but its result is not used. Without settings no position is produced.
                GetNewRangeIntersection(previous);
                if (_hasSettings && previous + 1 < _end)
                {
                    next = previous + 1;
                }
            }
            // Positions at or past _count end the walk.
            if (next >= _count)
            {
                next = -1;
            }
            if (next != -1)
            {
                _cellColumnIndex = next + _modelColStart;
            }
            return next;
        }

        /// <summary>
        /// Returns the next range position after previous, or -1 when the ranges are exhausted.
        /// _rangeIndex only grows, so ranges are visited in array order and depend on being ordered
        /// by column.
        /// </summary>
        internal int GetNewRangeIntersection(int previous)
        {
            if (_ranges == null || _rangeIndex >= _ranges.Length)
            {
                return -1;
            }
            int nextStyleKeyIndex = previous + 1;
            CellRange range = _ranges[_rangeIndex];
            // On the first call, a position already past the range start is pulled back to the
            // start. For example, previous 4 with a range at column 2 returns 2, even when that
            // lies before _start.
            if (!_isWithinBorderRange && nextStyleKeyIndex > range.Column)
            {
                nextStyleKeyIndex = range.Column;
            }
            _isWithinBorderRange = true;
            // Skips every range that ends at or before the position and restarts the offset for
            // the new range.
            if (nextStyleKeyIndex >= range.Column + range.ColumnCount)
            {
                do
                {
                    ++_rangeIndex;
                    if (_rangeIndex < _ranges.Length)
                    {
                        range = _ranges[_rangeIndex];
                    }
                    else
                    {
                        return -1;
                    }
                }
                while (range != null && nextStyleKeyIndex >= range.Column + range.ColumnCount);
                _rangeColumnOffset = 0;
            }
            // Example: a range at column 3 with 4 columns and previous 4 gives position 5. That is
            // past 3 plus offset 0, so the offset becomes 2 and 5 is returned.
            if (nextStyleKeyIndex <= range.Column + _rangeColumnOffset)
            {
                return range.Column + _rangeColumnOffset;
            }

            _rangeColumnOffset = nextStyleKeyIndex - range.Column;
            return nextStyleKeyIndex;
        }
        /// <summary>
        /// Gets or sets the current index in the break list.
        /// </summary>
        internal int BreakIndex
        {
            get { return _breakIndex; }
            set { _breakIndex = value; }
        }
        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        public void Reset()
        {
            _current = null;
            firstTime = true;
            _isCurrent = false;
            // Starting one below _start makes the first step land exactly on _start.
            _styleKeyIndex = _start - 1;
            _breakIndex = -1;
            _rangeIndex = 0;
            _rangeColumnOffset = 0;
            if (_scanner != null)
            {
                // The scanner is reset only when the span has settings, using the row's current
                // boundary, so SetBoundary must come before Reset for the new boundary to apply.
                if (_hasSettings)
                {
                    _scanner.Reset(_modelRowIndex, _isRowEnum ? _rowInfo._colBoundary : _rowInfo._rowBoundary, _hasRowStyle, true);
                }
                _scannerStarted = false;
                _scannerColumn = -1;
            }
        }
    }
}

/// <summary>
/// Immutable cell record built by CellEnumerator.Current. RowIndex is the row's view index, and
/// ColumnIndex is absolute, including any row-header columns.
/// </summary>
internal class CellExportInfo : FarPoint.Excel.IExportExcelCellInfo
{
    private int rowIndex;
    private int columnIndex;
    private int styleIndex;
    private object cellValue;
    private object cellFormulaText;
    public CellExportInfo(int rowIndex, int columnIndex, object cellValue, object cellFormulaText, int styleIndex)
    {
        this.rowIndex = rowIndex;
        this.columnIndex = columnIndex;
        this.cellValue = cellValue;
        this.cellFormulaText = cellFormulaText;
        this.styleIndex = styleIndex;
    }
    public int RowIndex
    {
        get { return rowIndex; }
    }
    public int ColumnIndex
    {
        get { return columnIndex; }
    }
    public object CellValue
    {
        get { return cellValue; }
    }
    public object CellFormula
    {
        get { return cellFormulaText; }
    }
    public int StyleIndex
    {
        get { return styleIndex; }
    }
}
