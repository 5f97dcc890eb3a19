/*
 * Works out which part of a spreadsheet view goes into an Excel workbook: the row and column
 * bounds, per-row and per-column export descriptors, and the borders of merged cells in the
 * corner, header and data parts. A constructor first clips header and data counts to the format's
 * grid. It then collects span borders, which also switch the models into an export state, then
 * column descriptors, then row descriptors. Each step widens the shared ExportFirst/Last bounds,
 * and later steps read what earlier ones set. In the row pass, ColumnScanner merges sorted
 * per-column lists of values, formulas and styles to find each row's first and last used column
 * without visiting every cell. Callers read GetExportRange, GetExportRows and GetExportColumns,
 * and Dispose then restores the model flags and drops the row and column arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

#region ExportExcelSheetInfo

/// <summary>
/// Represents the sheet information of excel export.
/// </summary>
internal class SheetExporter : IExportExcelSheetInfo1, IExportExcelSheetInfo, IDisposable
{
    /// <summary>
    /// Scanner for the data area, rebuilt on each data pass of GetExportRowInfos. It is null when
    /// CreateCacheInfo finds the models can't be read through the index readers, and the row pass
    /// then falls back to per-cell enumeration.
    /// </summary>
    internal ColumnScanner DataSegment;
    /// <summary>
    /// Same as DataSegment, but for the row header columns; it is built only when the row header is
    /// included.
    /// </summary>
    internal ColumnScanner RowHeaderSegment;
    /// <summary>
    /// Start column of the loop in GetExportColumnInfos; being static, it is shared by every
    /// instance, and nothing in this class assigns it.
    /// </summary>
    static int _firstColumn;
    ExcelExportOptions _options;
    int _sheetIndex;
    SheetView _sheetView;
    StyleInfo _style;
    int _styleIndex;
    internal bool HasCustomSpans;
    /// <summary>
    /// Clipped sizes of each part. In xls mode, for example, 3 header rows on a sheet of 70000 rows
    /// give ColumnHeaderRows 3 and DataRows min(65536 - 3, 70000) = 65533.
    /// </summary>
    internal int ColumnHeaderRows;
    internal int RowHeaderColumns;
    internal int DataRows;
    internal int DataColumns;
    /// <summary>
    /// Export bounds in export coordinates, where header rows come before data rows and row-header
    /// columns before data columns. They start inverted (first at the total count, last at -1) so
    /// any real index widens them, and they collapse to 0..0 when nothing widens them.
    /// </summary>
    internal int ExportFirstRow;
    internal int ExportLastRow;
    internal int ExportFirstColumn;
    internal int ExportLastColumn;
    /// <summary>
    /// Row and column caps of the target format; the header and data counts are clipped so that
    /// their sums stay within them.
    /// </summary>
    internal int MaxRowCount;
    internal int MaxColumnCount;
    bool _includeRowHeader;
    bool _includeColumnHeader;
    bool _dataOnly;
    bool _alternatingRows;
    bool _viewOrder;
    /// <summary>
    /// Borders of multi-cell spans for each part, keyed in that part's own coordinates. A map is
    /// null when the part has no bordered span or was not scanned.
    /// </summary>
    SpanBorderMap<IBorder> _dataBorders;
    SpanBorderMap<IBorder> _rowHeaderBorders;
    SpanBorderMap<IBorder> _columnHeaderBorders;
    SpanBorderMap<IBorder> _cornerBorders;
    /// <summary>
    /// Descriptors handed out by GetExportRows and GetExportColumns; null when nothing qualified,
    /// and again after Dispose.
    /// </summary>
    IExportExcelRowInfo[] _rows;
    IExportExcelColumnInfo[] _columns;
    /// <summary>
    /// Set when any column has a style override; the row pass then starts every row as used on the
    /// data side.
    /// </summary>
    bool _hasColumnOverrides;
    internal bool OmitDataArea;
    /// <summary>
    /// Builds the column info shared by columns without their own entry. The axis size at index -1
    /// serves as the default width, a negative size becomes -1, and the last argument tells whether
    /// the sheet has a style index.
    /// </summary>
    public IExportExcelColumnInfo GetDefaultColumnInfo()
    {
        ExportColumnInfo xinfo = null;
        int defaultWidth = this._sheetView.ColumnAxisModel.GetSize(-1);
        xinfo = new ExportColumnInfo(StyleIndex, defaultWidth >= 0 ? defaultWidth : -1, (StyleIndex >= 0));
        return xinfo;
    }
    internal ArrayList ExportedItems = new ArrayList();
    /// <summary>
    /// IgnoreFormula values saved from each part's DefaultSheetDataModel by GetTotalRange and
    /// written back by Dispose; they stay true when the part has no such model or was not scanned.
    /// </summary>
    bool _dataIgnoreFormula = true;
    bool _rowHeaderIgnoreFormula = true;
    bool _columnHeaderIgnoreFormula = true;
    bool _cornerIgnoreFormula = true;

    #region constructors

    /// <summary>
    /// Sets bounds for an export driven by explicit flags. Limits are always the xlsx ones, and
    /// only row-header column descriptors are gathered. When omitDataArea is false, the data rows
    /// are walked with isVirtualLoop set, so their loop bound comes from the clipped view row count
    /// and not from the data model.
    /// </summary>
    public SheetExporter(ExcelExportOptions options, SheetView sheetView, bool includeRowHeader, bool includeColumnHeader, bool dataOnly, bool viewOrder, bool alternatingRows, bool omitDataArea)
    {
        this.OmitDataArea = omitDataArea;

        _options = options;
        _options.SheetInfoCreated = true;

        _sheetView = sheetView;
        _includeRowHeader = includeRowHeader;
        _includeColumnHeader = includeColumnHeader;
        _dataOnly = dataOnly;
        _alternatingRows = alternatingRows;
        _viewOrder = viewOrder;

        // Xlsx grid limits: 2^20 rows and 2^14 columns.
        MaxRowCount = 1048576;
        MaxColumnCount = 16384;

        ColumnHeaderRows = _includeColumnHeader ? Math.Min(MaxRowCount, sheetView.ColumnHeader.RowCount) : 0;
        RowHeaderColumns = _includeRowHeader ? Math.Min(MaxColumnCount, sheetView.RowHeader.ColumnCount) : 0;
        // Data gets what the headers leave: 2 header rows, for example, leave at most 1048574 data
        // rows.
        DataRows = Math.Min(MaxRowCount - ColumnHeaderRows, sheetView.RowCount);
        DataColumns = Math.Min(MaxColumnCount - RowHeaderColumns, sheetView.ColumnCount);

        // Inverted start values, so that any index found below widens them.
        ExportFirstRow = ColumnHeaderRows + DataRows;
        ExportLastRow = -1;
        ExportFirstColumn = RowHeaderColumns + DataColumns;
        ExportLastColumn = -1;

        // Corner borders matter only when both headers are exported.
        if (_includeColumnHeader && _includeRowHeader)
        {
            GetTotalRange(true, true, out _cornerBorders, out _cornerIgnoreFormula);
        }

        List<IExportExcelColumnInfo> columns = new List<IExportExcelColumnInfo>();
        // Column header borders are collected only when the data area is exported too; Dispose
        // uses the same test when it restores the column header models.
        if (!omitDataArea && _includeColumnHeader)
        {
            GetTotalRange(false, true, out _columnHeaderBorders, out _columnHeaderIgnoreFormula);
        }
        if (_includeRowHeader)
        {
            GetTotalRange(true, false, out _rowHeaderBorders, out _rowHeaderIgnoreFormula);
        }
        if (_includeRowHeader)
        {
            // Only row header column descriptors are gathered here, so data columns add no
            // descriptors and cannot widen the column bounds through overrides.
            GetExportColumnInfos(true, columns);
        }
        if (columns.Count > 0)
            _columns = columns.ToArray();

        List<IExportExcelRowInfo> rows = new List<IExportExcelRowInfo>();
        if (_includeColumnHeader)
        {
            // Column header rows are added before data rows, so the list is in export-row order,
            // which the bound assignment below relies on.
            GetExportRowInfos(true, rows, false);
        }

        if (!omitDataArea)
        {
            GetExportRowInfos(false, rows, true);
        }

        if (rows.Count > 0)
        {
            _rows = rows.ToArray();
            // Row bounds come from the first and last collected rows, replacing any row bounds set
            // earlier by span borders.
            ExportFirstRow = rows[0].RowIndex;
            ExportLastRow = rows[rows.Count - 1].RowIndex;
        }
        // Nothing widened the bounds, so they collapse to a one-cell range at the origin.
        if (ExportFirstRow > ExportLastRow)
        {
            ExportFirstRow = 0;
            ExportLastRow = 0;
        }
        if (ExportFirstColumn > ExportLastColumn)
        {
            ExportFirstColumn = 0;
            ExportLastColumn = 0;
        }
    }

    /// <summary>
    /// Full-sheet constructor: it takes its flags from the options, picks grid limits by output
    /// mode, fetches the sheet style and span info, and then runs Init.
    /// </summary>
    public SheetExporter(ExcelExportOptions options, int sheetIndex, SheetView sheetView)
    {
        _options = options;
        _sheetIndex = sheetIndex;
        _sheetView = sheetView;
        _includeRowHeader = options.ExportIncludeRowHeader;
        _includeColumnHeader = options.ExportIncludeColumnHeader;
        _dataOnly = options.ExportDataOnly;
        _alternatingRows = options.ExportAlternatingRows;
        _viewOrder = options.ExportInViewOrder;

        // Xlsx allows 1048576 x 16384; any other mode uses the 65536 x 256 grid.
        if (ExportOptions.Mode == ExcelExportOptions.ViewModes.Xlsx)
        {
            MaxRowCount = 1048576;
            MaxColumnCount = 16384;
        }
        else
        {
            MaxRowCount = 65536;
            MaxColumnCount = 256;
        }

        ColumnHeaderRows = _includeColumnHeader ? Math.Min(MaxRowCount, sheetView.ColumnHeader.RowCount) : 0;
        RowHeaderColumns = _includeRowHeader ? Math.Min(MaxColumnCount, sheetView.RowHeader.ColumnCount) : 0;
        DataRows = Math.Min(MaxRowCount - ColumnHeaderRows, sheetView.RowCount);
        DataColumns = Math.Min(MaxColumnCount - RowHeaderColumns, sheetView.ColumnCount);
        // Fills _styleIndex and _style through out parameters.
        options.GetStyleAndStyleIndex(sheetView, out _styleIndex, out _style);
        HasCustomSpans = options.HasCustomSpans(sheetView);
        Init();
    }

    internal ExcelExportOptions ExportOptions
    {
        get { return _options; }
    }

    internal SheetView View
    {
        get { return _sheetView; }
    }
    #endregion

    #region IExportExcelSheetInfo Members

    public int SheetIndex
    {
        get { return _sheetIndex; }
    }

    /// <summary>
    /// Returns inclusive export bounds, or 0..0 on both axes when the sheet had nothing to export.
    /// </summary>
    public void GetExportRange(out int exportStartRow, out int exportEndRow, out int exportStartColumn, out int exportEndColumn)
    {
        exportStartRow = this.ExportFirstRow;
        exportEndRow = ExportLastRow;
        exportStartColumn = ExportFirstColumn;
        exportEndColumn = ExportLastColumn;
    }

    #endregion

    #region Private

    #region GetXXXX

    /// <summary>
    /// Picks the style model for a part: both flags mean the corner, one flag a header, and none
    /// the data area.
    /// </summary>
    internal ISheetStyleModel GetStyleModel(bool isRowHeader, bool isColumnHeader)
    {
        ISheetStyleModel sheetStyleModel;

        if (isRowHeader && isColumnHeader)
            sheetStyleModel = _sheetView.SheetCornerStyleModel;
        else if (isColumnHeader)
            sheetStyleModel = _sheetView.ColumnHeaderStyleModel;
        else if (isRowHeader)
            sheetStyleModel = _sheetView.RowHeaderStyleModel;
        else
            sheetStyleModel = _sheetView.StyleModel;
        // A mapper wrapper is replaced by its target; if the target is not an ISheetStyleModel,
        // the `as` cast yields null.
        if (sheetStyleModel is IMapperSupport)
            sheetStyleModel = ((IMapperSupport)sheetStyleModel).Target as ISheetStyleModel;

        return sheetStyleModel;
    }

    /// <summary>
    /// Uses the same part selection as GetStyleModel, but for data models; a grouping wrapper is
    /// replaced by its target model.
    /// </summary>
    internal ISheetDataModel GetDataModel(bool isRowHeader, bool isColumnHeader)
    {
        ISheetDataModel sheetDataModel;

        if (isRowHeader && isColumnHeader)
            sheetDataModel = _sheetView.SheetCornerDataModel;
        else if (isColumnHeader)
            sheetDataModel = _sheetView.ColumnHeaderDataModel;
        else if (isRowHeader)
            sheetDataModel = _sheetView.RowHeaderDataModel;
        else
            sheetDataModel = _sheetView.DataModel;
        if (sheetDataModel is IGroupSupport)
            sheetDataModel = ((IGroupSupport)sheetDataModel).TargetModel;

        return sheetDataModel;
    }

    /// <summary>
    /// Returns a part's span model, or null when its spans are not used. Header spans are dropped
    /// once any view index is set on their axis. Data spans are dropped only when exporting in view
    /// order with any row or column view index set. A null result means no span borders are
    /// collected for that part.
    /// </summary>
    internal ISheetSpanModel GetSpanModel(bool isRowHeader, bool isColumnHeader)
    {
        ISheetSpanModel sheetSpanModel = null;

        if (isRowHeader && isColumnHeader)
            sheetSpanModel = this._sheetView.SheetCornerSpanModel;
        else if (isColumnHeader)
        {
            if (!this._sheetView.Models.IsAnyColumnViewIndexSet())
                sheetSpanModel = this._sheetView.ColumnHeaderSpanModel;
        }
        else if (isRowHeader)
        {
            if (!this._sheetView.Models.IsAnyRowViewIndexSet())
                sheetSpanModel = this._sheetView.RowHeaderSpanModel;
        }
        else
        {
            if (!this._viewOrder || (!this._sheetView.Models.IsAnyColumnViewIndexSet() && !this._sheetView.Models.IsAnyRowViewIndexSet()))
                sheetSpanModel = this._sheetView.SpanModel;
        }

        return sheetSpanModel;
    }

    /// <summary>
    /// Column header rows never get a scanner; only the row header and data parts do.
    /// </summary>
    internal ColumnScanner GetSegment(bool isRowHeader, bool isColumnHeader)
    {
        if (isColumnHeader)
            return null;
        else if (isRowHeader)
            return RowHeaderSegment;
        else
            return DataSegment;
    }

    SpanBorderMap<IBorder> GetBorderList(bool isRowHeader, bool isColumnHeader)
    {
        if (isRowHeader && isColumnHeader)
        {
            return _cornerBorders;
        }
        if (isColumnHeader)
        {
            return _columnHeaderBorders;
        }
        if (isRowHeader)
        {
            return _rowHeaderBorders;
        }
        return _dataBorders;
    }

    /// <summary>
    /// Returns true when the part's border map yields any border for the row, queried with -1 as
    /// column and column count and a row count of 1. It is false when the part has no map.
    /// </summary>
    bool GetIsBorderUsed(bool isRowHeader, bool isColumnHeader, int row)
    {
        SpanBorderMap<IBorder> borderList = GetBorderList(isRowHeader, isColumnHeader);
        if (borderList == null)
            return false;
        List<IBorder> borders = borderList.GetValues(-1, row, -1, 1);
        if (borders != null && borders.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gives the span borders found for a row as parallel arrays sorted by left column; both stay
    /// null when the part has no map or the lookup returns null.
    /// </summary>
    internal void GetBorderRanges(bool isRowHeader, bool isColumnHeader, int row, out CellRange[] ranges, out IBorder[] borders)
    {
        ranges = null;
        borders = null;

        SpanBorderMap<IBorder> bList = GetBorderList(isRowHeader, isColumnHeader);
        if (bList == null)
            return;

        List<SpanBorderMap<IBorder>.Entry> values = bList.GetEntries(-1, row, -1, 1);
        if (values != null)
        {
            values.Sort(CompareGetBorderAndRange);

            ranges = new CellRange[values.Count];
            borders = new IBorder[values.Count];

            int j = 0;
            foreach (SpanBorderMap<IBorder>.Entry npv in values)
            {
                SpanBorderMap<IBorder>.Bounds rtv = ((SpanBorderMap<IBorder>.RangeEntry)npv).Range;
                // Bounds become a start plus counts, so right and bottom act as exclusive: Top 2
                // and Bottom 5 give a range of 3 rows.
                ranges[j] = new CellRange(rtv.Top, rtv.Left, rtv.Bottom - rtv.Top, rtv.Right - rtv.Left);
                borders[j] = npv.Value;
                j++;
            }
        }
    }

    /// <summary>
    /// Orders span entries by left column only; List.Sort is not stable, so entries with the same
    /// left column come in no set order.
    /// </summary>
    int CompareGetBorderAndRange(SpanBorderMap<IBorder>.Entry a, SpanBorderMap<IBorder>.Entry b)
    {
        return ((SpanBorderMap<IBorder>.RangeEntry)a).Range.Left.CompareTo(((SpanBorderMap<IBorder>.RangeEntry)b).Range.Left);
    }

    /// <summary>
    /// Builds a scanner for the row header or data part, or returns null. The data model must be a
    /// ValueIndexReader that supports value lookup, and outside data-only mode the style model must
    /// also be a StyleIndexReader. In data-only mode the style reader stays null, and the scanner
    /// reads it only outside that mode.
    /// </summary>
    ColumnScanner CreateCacheInfo(bool isRowHeader, bool isColumnHeader)
    {
        if (isColumnHeader)
        {
            return null;
        }
        ColumnScanner info = null;
        System.Drawing.Size partialSize = GetPartialSize(isRowHeader, isColumnHeader);
        ISheetStyleModel styleModel = GetStyleModel(isRowHeader, isColumnHeader);
        ISheetDataModel dataModel = GetDataModel(isRowHeader, isColumnHeader);

        ValueIndexReader dataTable = null;
        StyleIndexReader styleTable = null;

        ValueIndexReader dm = dataModel as ValueIndexReader;
        dataTable = dm;
        bool useAsDataTable = (dm != null && dataTable.IsSupportedFindingValueDataUsed());
        bool hasDataTable = false;
        bool hasStyleTable = false;
        if (!_dataOnly)
        {
            hasDataTable = dataTable != null;
            hasStyleTable = (styleTable = styleModel as StyleIndexReader) != null;
        }

        if (useAsDataTable)
        {
            // In data-only mode only the data reader is used; otherwise a scanner needs both the
            // data and the style reader.
            if (this._dataOnly || (hasDataTable && hasStyleTable))
            {
                // Only the data part, when exported in view order with column view indexes set,
                // scans in view order; row headers keep model order.
                bool colVirtual = !isRowHeader && _viewOrder && _sheetView.Models.IsAnyColumnViewIndexSet();
                info = new ColumnScanner(dataTable, styleTable, _sheetView, partialSize.Width, isRowHeader, colVirtual, this._dataOnly);
            }
        }
        return info;
    }

    /// <summary>
    /// Size of a part, with its column count as width and its row count as height:
    /// GetPartialSize(true, false), for example, is RowHeaderColumns by DataRows.
    /// </summary>
    System.Drawing.Size GetPartialSize(bool isRowHeader, bool isColumnHeader)
    {
        return new System.Drawing.Size(isRowHeader ? RowHeaderColumns : DataColumns, isColumnHeader ? ColumnHeaderRows : DataRows);
    }

    /// <summary>
    /// The order matters. Span borders come first because they also switch the models into export
    /// state. Columns come next, since they may set _hasColumnOverrides and stretch the row bounds.
    /// Rows come last, as they read both _hasColumnOverrides and ExportLastColumn.
    /// </summary>
    void Init()
    {
        ExportFirstRow = ColumnHeaderRows + DataRows;
        ExportLastRow = -1;
        ExportFirstColumn = RowHeaderColumns + DataColumns;
        ExportLastColumn = -1;

        if (_includeColumnHeader && _includeRowHeader)
        {
            GetTotalRange(true, true, out _cornerBorders, out _cornerIgnoreFormula);
        }
        if (_includeColumnHeader)
        {
            GetTotalRange(false, true, out _columnHeaderBorders, out _columnHeaderIgnoreFormula);
        }
        if (_includeRowHeader)
        {
            GetTotalRange(true, false, out _rowHeaderBorders, out _rowHeaderIgnoreFormula);

        }
        // The data area's spans are always scanned here, whatever the header flags.
        GetTotalRange(false, false, out _dataBorders, out _dataIgnoreFormula);
        _hasColumnOverrides = false;

        List<IExportExcelColumnInfo> columns = new List<IExportExcelColumnInfo>();
        if (_includeRowHeader)
        {
            GetExportColumnInfos(true, columns);
        }
        // Data columns follow row-header columns, so the list stays in export-column order.
        GetExportColumnInfos(false, columns);

        if (columns.Count > 0)
            _columns = columns.ToArray();

        List<IExportExcelRowInfo> rows = new List<IExportExcelRowInfo>();
        if (_includeColumnHeader)
        {
            GetExportRowInfos(true, rows, false);
        }
        GetExportRowInfos(false, rows, false);

        if (rows.Count > 0)
        {
            _rows = rows.ToArray();
            ExportFirstRow = rows[0].RowIndex;
            ExportLastRow = rows[rows.Count - 1].RowIndex;
        }
        if (ExportFirstRow > ExportLastRow)
        {
            ExportFirstRow = 0;
            ExportLastRow = 0;
        }
        if (ExportFirstColumn > ExportLastColumn)
        {
            ExportFirstColumn = 0;
            ExportLastColumn = 0;
        }
    }

    /// <summary>
    /// Collects column descriptors for the row header or data part; it does nothing in data-only
    /// mode. The export column index is the part offset plus the loop index, and in view order each
    /// data view column is mapped to the model column behind it. A style override widens the column
    /// bounds and marks _hasColumnOverrides. Only columns with a custom width are kept in the list.
    /// </summary>
    void GetExportColumnInfos(bool isRowHeader, List<IExportExcelColumnInfo> columnInfos)
    {
        if (!_dataOnly)
        {
            int colInfoIndex;
            int absColIndex;
            int colIndexBase = isRowHeader ? 0 : RowHeaderColumns;
            int count = isRowHeader ? RowHeaderColumns : DataColumns;
            for (int j = _firstColumn; j < count; j++)
            {
                if (_viewOrder && !isRowHeader)
                    absColIndex = _sheetView.GetModelColumnFromViewColumn(j);
                else
                    absColIndex = j;
                colInfoIndex = j + colIndexBase;

                ExportColumnInfo xinfo = new ExportColumnInfo(this, absColIndex, colInfoIndex, isRowHeader);

                if (xinfo.HasStyleOverride)
                {
                    if (ExportFirstColumn > colInfoIndex)
                        ExportFirstColumn = colInfoIndex;
                    if (ExportLastColumn < colInfoIndex)
                        ExportLastColumn = colInfoIndex;
                    _hasColumnOverrides = true;
                }
                if (xinfo.hasCustomWidth)
                    columnInfos.Add(xinfo);
            }
            if (_hasColumnOverrides)
            {
                // With overrides, the row bounds cover every data row: 2 header rows and 50 data
                // rows make them at least 2..51.
                if (ExportFirstRow > ColumnHeaderRows)
                    ExportFirstRow = ColumnHeaderRows;
                if (ExportLastRow < ColumnHeaderRows + DataRows - 1)
                    ExportLastRow = ColumnHeaderRows + DataRows - 1;
            }
        }
    }

    /// <summary>
    /// Collects row descriptors for the column header rows or the data rows, and widens the column
    /// bounds. Each row has a left side (row header columns) and a right side (data columns). For
    /// each side, it first decides cheaply whether anything may be there, then finds the first and
    /// last used column through a scanner or by cell enumeration, and finally falls back to span
    /// borders.
    /// </summary>
    void GetExportRowInfos(bool isColumnHeader, List<IExportExcelRowInfo> rowInfos, bool isVirtualLoop = false)
    {
        if (isColumnHeader && !_includeColumnHeader)
            return;
        int rowIndexBase = isColumnHeader ? 0 : ColumnHeaderRows;
        int count = isColumnHeader ? ColumnHeaderRows : DataRows;
        ISheetStyleModel styleModel = null;
        ISheetDataModel dataModel = null;
        int loop = count;
        // For model-order data rows, the loop bound becomes the data model's row count, so rows
        // past it are never probed. With isVirtualLoop, the models stay null and the clipped view
        // count is used.
        if (!isColumnHeader && !isVirtualLoop)
        {
            styleModel = GetStyleModel(false, false);
            dataModel = GetDataModel(false, false);

            loop = dataModel.RowCount;
        }

        bool rowHeaderInfoCached = false, dataModelInfoCached = false;
        // Scanners are rebuilt on every data pass and stored in the fields; the column header pass
        // builds none.
        if (!isColumnHeader)
        {
            if (_includeRowHeader)
            {
                RowHeaderSegment = CreateCacheInfo(true, false);
                if (RowHeaderSegment != null)
                    rowHeaderInfoCached = true;

            }
            DataSegment = CreateCacheInfo(false, false);
            if (DataSegment != null)
                dataModelInfoCached = true;
        }

        int absRowIndex;
        int rowInfoIndex;
        bool styled;
        bool rowBased;
        bool hasData;
        bool columnBased;
        bool hasRowStyle;
        ExportRowInfo rowInfo;
        // Shared across data rows: GetLastNonEmptyIndex stores the last enumerator index it
        // visited and passes it to SetPosition for the next row.
        int lastScannedIndex = -1;
        int fst;
        int lst;
        // Rows between relFirst and relLast are taken as holding data without a probe; by default
        // this window spans every row of the part.
        int relFirst = 0;
        int relLast = count - 1;

        // With worksheet models, the window shrinks to rows holding any stored style or data.
        if (dataModelInfoCached && styleModel is WorksheetStyleModel && dataModel is WorksheetDataModel)
        {
            WorksheetStyleModel dss = (WorksheetStyleModel)styleModel;
            WorksheetDataModel ddm = (WorksheetDataModel)dataModel;
            int firstNonEmptyRowStyle = dss.FirstNonEmptyStyleRow();
            int firstNonEmptyRowData = ddm.FirstNonEmptyDataRow();

            // An empty side reports -1, which is mapped to int.MaxValue so it can't win the
            // minimum. First rows 4 (style) and -1 (data) with last rows 9 and 7 give the window
            // 4..9. Two empty sides give int.MaxValue..-1, which holds no row.
            firstNonEmptyRowStyle = firstNonEmptyRowStyle == -1 ? int.MaxValue : firstNonEmptyRowStyle;
            firstNonEmptyRowData = firstNonEmptyRowData == -1 ? int.MaxValue : firstNonEmptyRowData;

            relFirst = Math.Min(firstNonEmptyRowStyle, firstNonEmptyRowData);
            relLast = Math.Max(dss.LastNonEmptyStyleRow(), ddm.LastNonEmptyDataRow());
        }
        for (int i = 0; i < count; i++)
        {
            // Column overrides make every row start as used on the data side. rowBased starts true
            // when there is no row header, which turns off the left-side probes.
            columnBased = _hasColumnOverrides;
            hasData = _hasColumnOverrides;
            rowBased = !_includeRowHeader;
            styled = false;
            // In view order, data rows are read from the model row behind view row i; header rows
            // are never reordered.
            if (_viewOrder && !isColumnHeader)
                absRowIndex = _sheetView.GetModelRowFromViewRow(i);
            else
                absRowIndex = i;
            rowInfoIndex = i + rowIndexBase;
            rowInfo = new ExportRowInfo(this, absRowIndex, rowInfoIndex, isColumnHeader);
            // A row with its own style is later passed to GetCacheInfo as colVirtual, so column
            // styles count for it.
            hasRowStyle = rowInfo.StyleIndex != -1;
            // When hasLeftCells is already set, the whole row header width is taken as used.
            if (rowInfo.hasLeftCells)
            {
                SetRange(0, this.RowHeaderColumns - 1);
                rowBased = true;
                styled = true;
            }
            // With a scanner, GetCacheInfo uses row-level flags to decide whether the left side is
            // worth a column search.
            if (!rowBased && rowHeaderInfoCached)
            {
                rowBased = true;
                if (GetCacheInfo(true, absRowIndex, false, RowHeaderSegment, ref rowInfo.hasLeftCells))
                    styled = true;
            }
            // With a row header but no scanner, styled is set so that the enumeration below looks
            // for cells.
            if (!rowBased)
                styled = true;

            // When hasRightCells is already set, the whole data width is used.
            if (rowInfo.hasRightCells)
            {
                SetRange(RowHeaderColumns, RowHeaderColumns + DataColumns - 1);
                columnBased = true;
                hasData = true;
            }
            if (!columnBased && dataModelInfoCached)
            {
                columnBased = true;
                // Rows at or past the data model's row count are not probed.
                if (absRowIndex < loop)
                {
                    // Inside the non-empty window the row is assumed to hold data; a row formula
                    // also sets hasRightCells, so the whole data width is exported.
                    if (absRowIndex >= relFirst && absRowIndex <= relLast)
                    {
                        ValueIndexReader dataTable = DataSegment.DataReader;
                        if (!_dataOnly && dataTable.HasRowGotRowFormula(absRowIndex))
                            rowInfo.hasRightCells = true;

                        hasData = true;
                        if (rowInfo.hasRightCells)
                        {
                            SetRange(RowHeaderColumns, RowHeaderColumns + DataColumns - 1);
                        }
                    }
                    else if (GetCacheInfo(false, absRowIndex, hasRowStyle, DataSegment, ref rowInfo.hasRightCells))
                    {
                        hasData = true;
                        if (rowInfo.hasRightCells)
                        {
                            SetRange(RowHeaderColumns, RowHeaderColumns + DataColumns - 1);
                        }
                    }
                }
            }
            // With no scanner and no override, header rows always count as having data. Data rows
            // ask a model that supports optimized enumeration whether the row is used, and any
            // other model is assumed used. The style model is asked only when the data model said
            // no.
            if (!columnBased)
            {
                if (isColumnHeader)
                    hasData = true;
                else if (i < loop)
                {
                    if (dataModel is IOptimizedEnumerationSupport)
                    {
                        if (dataModel.IsRowUsed(absRowIndex))
                            hasData = true;
                    }
                    else
                        hasData = true;
                    if (!hasData)
                    {
                        if (styleModel is IOptimizedEnumerationSupport)
                        {
                            if (styleModel.IsRowUsed(absRowIndex))
                                hasData = true;
                        }
                        else
                            hasData = true;
                    }
                }
            }

            // On the left side, part-relative and export column indexes are the same, because row
            // header columns start at export column 0.
            if (rowInfo.hasLeftCells)
            {
                rowInfo.SetExtent(true, 0, this.RowHeaderColumns - 1, true);
            }
            else if (styled)
            {
                if (rowHeaderInfoCached)
                {
                    // Scanner path: the first and last used columns come from one forward and one
                    // backward step, and the list positions recorded in range go to SetFormat.
                    ColumnBounds range = new ColumnBounds();
                    if ((fst = GetFirstCachedColumn(true, absRowIndex, false, RowHeaderSegment, range)) != -1)
                    {
                        lst = GetLastCachedColumn(true, absRowIndex, false, RowHeaderSegment, range);
                        SetRange(fst, lst);
                        rowInfo.SetExtent(true, fst, lst, true);
                        rowInfo.SetFormat(true, range);
                        styled = true;
                    }
                    else
                    {
                        // Nothing was found, so the side is empty, and only a span border on this
                        // row keeps it styled.
                        rowInfo.SetExtent(true, -1, -1, false);
                        styled = GetIsBorderUsed(true, isColumnHeader, absRowIndex);
                    }
                }
                else
                {
                    // Enumeration path; the row header side uses a fresh resume index of -1 each
                    // time.
                    if ((fst = GetFirstNonEmptyIndex(true, rowInfo)) != -1)
                    {
                        int ignore = -1;
                        lst = GetLastNonEmptyIndex(true, rowInfo, ref ignore);
                        SetRange(fst, lst);
                        rowInfo.SetExtent(true, fst, lst, true);
                        styled = true;
                    }
                    else
                    {
                        rowInfo.SetExtent(true, -1, -1, false);
                        styled = GetIsBorderUsed(true, isColumnHeader, absRowIndex);
                    }
                }
            }
            else
            {
                rowInfo.SetExtent(true, -1, -1, false);
                // For column header rows both flags are true here, so the corner's border map is
                // consulted.
                styled = GetIsBorderUsed(true, isColumnHeader, absRowIndex);
            }

            // Extents given to SetExtent on this side are data-relative (0 is the first data
            // column), while SetRange takes export columns.
            if (rowInfo.hasRightCells)
            {
                rowInfo.SetExtent(false, 0, DataColumns - 1, true);
            }
            else if (hasData)
            {
                if (dataModelInfoCached)
                {
                    ColumnBounds range = new ColumnBounds();
                    // Scanner columns are data-relative, so the bounds shift them by
                    // RowHeaderColumns: with 2 row header columns, scanner column 3 is export
                    // column 5.
                    if ((fst = GetFirstCachedColumn(false, absRowIndex, hasRowStyle, DataSegment, range)) != -1)
                    {
                        lst = GetLastCachedColumn(false, absRowIndex, hasRowStyle, DataSegment, range);
                        SetRange(fst + this.RowHeaderColumns, lst + this.RowHeaderColumns);
                        rowInfo.SetExtent(false, fst, lst, true);
                        rowInfo.SetFormat(false, range);
                        hasData = true;
                    }
                    else
                    {
                        rowInfo.SetExtent(false, -1, -1, false);
                        hasData = GetIsBorderUsed(false, isColumnHeader, absRowIndex);
                    }
                }
                else
                {
                    // Enumerator columns are export columns, so the extent shifts them the other
                    // way: with 2 row header columns, export column 5 becomes data column 3.
                    if ((fst = GetFirstNonEmptyIndex(false, rowInfo)) != -1)
                    {
                        lst = GetLastNonEmptyIndex(false, rowInfo, ref lastScannedIndex);
                        SetRange(fst, lst);
                        rowInfo.SetExtent(false, fst - this.RowHeaderColumns, lst - this.RowHeaderColumns, true);
                        hasData = true;
                    }
                    else
                    {
                        rowInfo.SetExtent(false, -1, -1, false);
                        hasData = GetIsBorderUsed(false, isColumnHeader, absRowIndex);
                    }
                }
            }
            else
            {
                rowInfo.SetExtent(false, -1, -1, false);
                hasData = GetIsBorderUsed(false, isColumnHeader, absRowIndex);
            }

            // Unused rows are left out, so row indexes in the list can have gaps; hasRowOverride
            // keeps a row even when both sides are empty.
            if (styled || hasData || rowInfo.hasRowOverride)
            {
                rowInfos.Add(rowInfo);
            }
        }
    }

    /// <summary>
    /// Widens the export column bounds to cover the given inclusive export columns; it never
    /// narrows them.
    /// </summary>
    void SetRange(int firstColumnNo, int lastColumnNo)
    {
        if (ExportFirstColumn > firstColumnNo)
            ExportFirstColumn = firstColumnNo;
        if (ExportLastColumn < lastColumnNo)
            ExportLastColumn = lastColumnNo;
    }

    /// <summary>
    /// Row-level test of whether a scanner side may have content, checked from whole-row flags down
    /// to per-row lookups. On the data side, a row formula also sets hasStyle, which the caller
    /// passes as hasRightCells. Any column formula on the part makes every row count. Column styles
    /// count only with colVirtual. In data-only mode, only values matter.
    /// </summary>
    bool GetCacheInfo(bool isRowHeader, int row, bool colVirtual, ColumnScanner info, ref bool hasStyle)
    {
        ValueIndexReader padDataModel = info.DataReader;
        StyleIndexReader styleModel = info.StyleReader;
        if (!_dataOnly)
        {
            if (!isRowHeader)
            {
                if (padDataModel.HasRowGotRowFormula(row))
                {
                    hasStyle = true;
                    return true;
                }
                if (padDataModel.HasAnyCellInRowGotDirectFormula(row))
                    return true;
            }
            if (info.HasColumnFormulas)
                return true;
            if (colVirtual && info.HasColumnStyles)
                return true;
            if (styleModel.HasAnyCellInRowGotDirectStyle(row))
                return true;
        }
        if (padDataModel.HasAnyCellInRowGotValue(row))
            return true;
        return false;
    }

    /// <summary>
    /// Finds a row's first used column by resetting the scanner forward and taking one step. In
    /// view-ordered mode it stores the usage index in bounds and returns the view column. Otherwise
    /// it stores each list's current position in bounds and returns the part-relative column. It
    /// returns -1 when the row has nothing.
    /// </summary>
    int GetFirstCachedColumn(bool isRowHeader, int row, bool colVirtual, ColumnScanner info, ColumnBounds bounds)
    {
        // For the data part this matches the scanner's own view-ordered setting; for the row
        // header it is always false.
        bool isColumnHeaderVirtual = !isRowHeader && _viewOrder && _sheetView.Models.IsAnyColumnViewIndexSet();

        info.Reset(row, null, colVirtual, true);
        int column = info.AdvanceColumn();
        if (column != -1)
        {
            if (isColumnHeaderVirtual)
            {
                bounds.StartIndex = info.GetCurrentColumn();
                return this._sheetView.GetViewColumnFromModelColumn(column);
            }
            bounds.ValueStart = info.GetValueColumn();
            bounds.FormulaStart = info.GetFormulaColumn();
            bounds.FormulaListStart = info.GetFormulaRunColumn();
            bounds.StyleStart = info.GetStyleColumn();
            bounds.StyleListStart = info.GetHyperlinkColumn();
            return column;
        }
        return -1;
    }

    /// <summary>
    /// Mirror of GetFirstCachedColumn: a backward Reset and one RetreatColumn give the last used
    /// column, and the end positions go into bounds.
    /// </summary>
    int GetLastCachedColumn(bool isRowHeader, int row, bool colVirtual, ColumnScanner info, ColumnBounds bounds)
    {
        bool isColumnHeaderVirtual = !isRowHeader && _viewOrder && _sheetView.Models.IsAnyColumnViewIndexSet();

        info.Reset(row, null, colVirtual, false);
        int column = info.RetreatColumn();
        if (column != -1)
        {
            if (isColumnHeaderVirtual)
            {
                bounds.EndIndex = info.GetCurrentColumn();
                return this._sheetView.GetViewColumnFromModelColumn(column);
            }
            bounds.ValueEnd = info.GetValueColumn();
            bounds.FormulaEnd = info.GetFormulaColumn();
            bounds.FormulaListEnd = info.GetFormulaRunColumn();
            bounds.StyleEnd = info.GetStyleColumn();
            bounds.StyleListEnd = info.GetHyperlinkColumn();
            return column;
        }
        return -1;
    }

    /// <summary>
    /// Cell-level form of the row test for one ColumnUsage. A value is enough in any mode. Outside
    /// data-only mode, a column or direct formula on the data side, a column style when colVirtual
    /// is set, or a direct style also count.
    /// </summary>
    bool GetCacheInfo(bool isRowHeader, int row, bool colVirtual, ColumnUsage binfo, ValueIndexReader dataModel, StyleIndexReader styleModel)
    {
        int col = binfo.ColumnIndex;
        if (dataModel.HasCellGotValue(row, col))
            return true;
        if (!_dataOnly)
        {
            if (!isRowHeader)
            {
                if (binfo.HasFormula)
                    return true;
                if (dataModel.HasCellGotDirectFormula(row, col))
                    return true;
            }
            if (colVirtual && binfo.HasStyle)
                return true;
            if (styleModel.HasCellGotDirectStyle(row, col))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the export column of the first displayed cell on the side, or -1; the enumerator is
    /// disposed on both paths.
    /// </summary>
    int GetFirstNonEmptyIndex(bool isRowHeader, ExportRowInfo rowInfo)
    {
        ExportRowInfo.CellEnumerator enumerator = rowInfo.CreateCellEnumerator(isRowHeader, false);
        while (enumerator.MoveNext())
        {
            if (enumerator.IsDisplayed())
            {
                enumerator.Dispose();
                return enumerator.CurrentColumn;
            }
        }
        enumerator.Dispose();
        return -1;
    }

    /// <summary>
    /// Finds a last column for the side without going over columns the bounds already cover. When
    /// ExportLastColumn already reaches the side's last column, nothing is enumerated. Otherwise
    /// the enumerator is placed at ExportLastColumn's offset within the side (-1 when it lies left
    /// of the side), and the last displayed column it then yields wins. If none is displayed,
    /// ExportLastColumn itself is returned.
    /// </summary>
    int GetLastNonEmptyIndex(bool isRowHeader, ExportRowInfo rowInfo, ref int latestNonEmptyIndexInHeader)
    {
        int startIndex = isRowHeader ? 0 : this.RowHeaderColumns;
        int count = isRowHeader ? this.RowHeaderColumns : this.DataColumns;
        int loc = ExportLastColumn;

        // With 2 row header columns and 10 data columns, the side's last export column is 11, and
        // an ExportLastColumn of 6 sets the enumerator at data offset 4.
        if (ExportLastColumn < startIndex + count - 1)
        {
            ExportRowInfo.CellEnumerator enumerator = rowInfo.CreateCellEnumerator(isRowHeader, false);
            enumerator.SetPosition(ExportLastColumn < startIndex ? -1 : (ExportLastColumn - startIndex), latestNonEmptyIndexInHeader);
            while (enumerator.MoveNext())
            {
                latestNonEmptyIndexInHeader = enumerator.CurrentIndex;
                if (enumerator.IsDisplayed())
                {
                    loc = enumerator.CurrentColumn;
                }
            }
            enumerator.Dispose();
        }

        return loc;
    }

    /// <summary>
    /// Puts one part into export state and collects its span borders. The data model's
    /// IgnoreFormula value is returned through useData and then set to false, and a default style
    /// model gets its filter suspended. ResetIncompleteFunctions undoes both during Dispose.
    /// </summary>
    void GetTotalRange(bool isRowHeader, bool isColumnHeader, out SpanBorderMap<IBorder> borders, out bool useData)
    {
        ISheetDataModel dataModel = this.GetDataModel(isRowHeader, isColumnHeader);
        ISheetStyleModel styleModel = this.GetStyleModel(isRowHeader, isColumnHeader);
        // Part offsets in export coordinates: headerTopRow is the part's first export row and
        // headerLeftRow its first export column.
        int headerTopRow = isColumnHeader ? 0 : this.ColumnHeaderRows;
        int headerLeftRow = isRowHeader ? 0 : this.RowHeaderColumns;

        borders = null;

        DefaultSheetDataModel ddm = dataModel is DefaultSheetDataModel ? (DefaultSheetDataModel)dataModel : null;

        useData = true;
        if (ddm != null)
        {
            useData = ddm.IgnoreFormula;
            ddm.IgnoreFormula = false;
        }
        if (styleModel is DefaultSheetStyleModel)
            ((DefaultSheetStyleModel)styleModel).SuspendFilter = true;

        GetStyleModelRange(isRowHeader, headerLeftRow, isColumnHeader, headerTopRow, styleModel, ref borders);
    }

    /// <summary>
    /// Records the border of each multi-cell span in the part and widens the last export row and
    /// column to cover it; single cells and data-only exports are skipped. Only the last bounds
    /// grow here; the row and column passes set the first bounds.
    /// </summary>
    private void GetStyleModelRange(bool isRowHeader, int headerLeftRow, bool isColumnHeader, int headerTopRow, ISheetStyleModel styleModel, ref SpanBorderMap<IBorder> borders)
    {
        if (this._dataOnly)
            return;

        ISheetSpanModel spanModel = GetSpanModel(isRowHeader, isColumnHeader);
        if (spanModel != null && !spanModel.IsEmpty())
        {
            Size partSize = GetPartialSize(isRowHeader, isColumnHeader);
            CellRange limit = new CellRange(0, 0, partSize.Height, partSize.Width);
            IEnumerator ie = spanModel.GetEnumerator(0, 0, partSize.Height, partSize.Width);
            ie.Reset();
            while (ie.MoveNext())
            {
                CellRange span = (CellRange)ie.Current;
                // Spans are clipped to the part first, so a span running past the exported rows or
                // columns counts only up to the part's edge.
                span = span.IntersectWith(limit);
                if (span != null && (span.RowCount > 1 || span.ColumnCount > 1))
                {
                    StyleInfo s;
                    // The span's style is read at its top-left cell. With alternating rows, the
                    // row's place in the cycle is passed: row 5 with AltRowCount 2 gives 1.
                    if (_alternatingRows)
                        s = styleModel.GetCompositeInfo(span.Row, span.Column, span.Row % styleModel.AltRowCount, null);
                    else
                        s = styleModel.GetCompositeInfo(span.Row, span.Column, -1, null);

                    if (s.Border != null)
                    {
                        if (borders == null)
                            borders = new SpanBorderMap<IBorder>();

                        // The map is keyed in part coordinates, but the bounds use export
                        // coordinates. For example, a data span at row 3, column 2 covering 2 rows
                        // and 3 columns, with one header row and one row header column, reaches
                        // export column 1 + 2 + 3 - 1 = 5 and row 1 + 3 + 2 - 1 = 5.
                        borders.SetValue(span.Column, span.Row, span.ColumnCount, span.RowCount, s.Border);
                        int toColumn = headerLeftRow + span.Column + span.ColumnCount - 1;
                        int toRow = headerTopRow + span.Row + span.RowCount - 1;
                        if (this.ExportLastColumn < toColumn)
                            this.ExportLastColumn = toColumn;
                        if (this.ExportLastRow < toRow)
                            this.ExportLastRow = toRow;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores the models of each covered part and then drops the row and column arrays, so
    /// GetExportRows and GetExportColumns return null after Dispose.
    /// </summary>
    void ResetIncompleteFunctions()
    {
        if (_includeColumnHeader && _includeRowHeader)
            ResetIncompleteFunctions(true, true, this._cornerIgnoreFormula);
        if (!OmitDataArea && _includeColumnHeader)
            ResetIncompleteFunctions(false, true, this._columnHeaderIgnoreFormula);
        if (_includeRowHeader)
            ResetIncompleteFunctions(true, false, this._rowHeaderIgnoreFormula);
        ResetIncompleteFunctions(false, false, this._dataIgnoreFormula);

        _rows = null;
        _columns = null;
    }

    /// <summary>
    /// Lifts the style filter suspension and writes back the given IgnoreFormula value; models of
    /// other types are left as they are.
    /// </summary>
    void ResetIncompleteFunctions(bool isRowHeader, bool isColumnHeader, bool useDataModel)
    {
        ISheetDataModel dataModel = GetDataModel(isRowHeader, isColumnHeader);
        ISheetStyleModel styleModel = GetStyleModel(isRowHeader, isColumnHeader);

        DefaultSheetStyleModel dss = styleModel as DefaultSheetStyleModel;
        if (dss != null)
            dss.SuspendFilter = false;

        DefaultSheetDataModel ddm = dataModel as DefaultSheetDataModel;
        if (ddm != null)
            ddm.IgnoreFormula = useDataModel;
    }

    #endregion

    /// <summary>
    /// Returns the descriptors built by the constructor; null when none qualified or after Dispose.
    /// </summary>
    public IExportExcelColumnInfo[] GetExportColumns()
    {
        return _columns;
    }

    public IExportExcelRowInfo[] GetExportRows()
    {
        return _rows;
    }

    public int StyleIndex
    {
        get { return _styleIndex; }
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Ends the export state of the models; call it once the row and column descriptors have been
    /// used.
    /// </summary>
    public void Dispose()
    {
        ResetIncompleteFunctions();
    }

    #endregion

    /// <summary>
    /// Finds used columns in one row of a part without visiting every cell. Outside view order, it
    /// keeps ascending lists of columns holding values, direct formulas, column formulas, direct
    /// styles and column styles, and AdvanceColumn and RetreatColumn merge them one candidate at a
    /// time. In view order, it keeps one ColumnUsage list in view-column order and checks each cell
    /// directly. Reset must be called before stepping.
    /// </summary>
    internal class ColumnScanner
    {
        internal ValueIndexReader DataReader;
        internal StyleIndexReader StyleReader;
        SheetView _view;
        bool _isRowHeader;
        bool _dataOnly;
        bool _viewOrdered;
        List<ColumnUsage> _usages;
        List<int> _valueColumns;
        List<int> _formulaColumns;
        List<int> _columnFormulaColumns;
        List<int> _styleColumns;
        List<int> _columnStyleColumns;
        List<bool> _columnStyleIsHyperlink;
        /// <summary>
        /// Part-wide flags read by the row-level GetCacheInfo: a column formula makes every row a
        /// candidate, and so does a column style when colVirtual is set.
        /// </summary>
        public bool HasColumnStyles;
        public bool HasColumnFormulas;
        /// <summary>
        /// Set by Reset from colVirtual; when it is false, a column style yields a column only if
        /// its cell type is a hyperlink.
        /// </summary>
        bool _includeColumnStyles;
        bool _forward = true;

        /// <summary>
        /// Per-list cursors; -1 marks a list as exhausted or unused for the current scan.
        /// </summary>
        int _row = -1;
        int _usageIndex = -1;
        int _valueIndex = -1;
        int _formulaIndex = -1;
        int _columnFormulaIndex = -1;
        int _styleIndex = -1;
        int _columnStyleIndex = -1;

        /// <summary>
        /// Window of list positions a scan may visit, set by Reset either to whole lists or to
        /// stored ColumnBounds.
        /// </summary>
        int _usageStart = -1;
        int _valueStart = -1;
        int _formulaStart = -1;
        int _columnFormulaStart = -1;
        int _styleStart = -1;
        int _columnStyleStart = -1;

        int _usageEnd = -1;
        int _valueEnd = -1;
        int _formulaEnd = -1;
        int _columnFormulaEnd = -1;
        int _styleEnd = -1;
        int _columnStyleEnd = -1;

        /// <summary>
        /// Last column returned. It is -1 right after Reset, which makes the first step take each
        /// list's first candidate as it is.
        /// </summary>
        int _currentColumn = -1;

        /// <summary>
        /// columnCount is the part width, isColumnHeaderVirtual selects view-ordered mode, and
        /// isVirtualLoop is stored as the data-only flag.
        /// </summary>
        public ColumnScanner(ValueIndexReader padDataModel, StyleIndexReader styleModel, SheetView view, int columnCount, bool isRowHeader, bool isColumnHeaderVirtual, bool isVirtualLoop)
        {
            this.DataReader = padDataModel;
            StyleReader = styleModel;
            _view = view;
            _isRowHeader = isRowHeader;
            _dataOnly = isVirtualLoop;
            _viewOrdered = isColumnHeaderVirtual;

            int modelColumn;
            bool formulaExportable;
            bool styleExportable;
            bool isHyperLink;
            List<ColumnUsage> firstRowCellInfo;
            int viewColumn;
            StyleInfo styleInfo;

            // In view-ordered mode, a view column is listed when it has a column formula or column
            // style, or any value, direct style or (on the data side) direct formula. Columns with
            // none are left out, so usage indexes are not view columns.
            if (isColumnHeaderVirtual)
            {
                firstRowCellInfo = new List<ColumnUsage>();
                for (viewColumn = 0; viewColumn < columnCount; viewColumn++)
                {
                    isHyperLink = false;
                    modelColumn = view.GetModelColumnFromViewColumn(viewColumn);
                    // Column formulas are tracked only for the data part and outside data-only
                    // mode.
                    formulaExportable = !isVirtualLoop && !isRowHeader && padDataModel.HasColumnGotColumnFormula(modelColumn);
                    if (formulaExportable)
                        HasColumnFormulas = true;
                    styleExportable = !isVirtualLoop && styleModel.HasColumnGotColumnStyle(modelColumn);
                    if (styleExportable)
                    {
                        this.HasColumnStyles = true;
                        styleInfo = ((ISheetStyleModel)styleModel).GetDirectInfo(-1, modelColumn, null);
                        // A column style with a hyperlink cell type is exported even when column
                        // styles are otherwise left out.
                        isHyperLink = styleInfo != null && styleInfo.CellType is HyperLinkCellType;
                    }
                    // Flags are set only for column-wide formulas or styles; columns used by
                    // single cells get both false, and ExportCell checks those cells row by row.
                    if (formulaExportable || styleExportable)
                        firstRowCellInfo.Add(new ColumnUsage(modelColumn, formulaExportable, styleExportable, isHyperLink));
                    else if (padDataModel.HasAnyCellInColumnGotValue(modelColumn) ||
                        (!isVirtualLoop && (styleModel.HasAnyCellInColumnGotDirectStyle(modelColumn) || (!isRowHeader && padDataModel.HasAnyCellInColumnGotDirectFormula(modelColumn)))))
                        firstRowCellInfo.Add(new ColumnUsage(modelColumn, false, false, isHyperLink));
                }
                this._usages = firstRowCellInfo;
                return;
            }

            // The defaults make every column eligible. With worksheet models, the value, formula
            // and style checks are limited to the models' non-empty column windows, and a -1 first
            // column becomes int.MaxValue, so an empty model skips every column.
            int firstDataColumn = 0;
            int lastStyleColumn = columnCount - 1;
            int firstStyleColumn = 0;
            int lastDataColumn = columnCount;

            if (padDataModel is WorksheetDataModel && styleModel is WorksheetStyleModel)
            {
                WorksheetDataModel ddm = (WorksheetDataModel)padDataModel;
                WorksheetStyleModel dss = (WorksheetStyleModel)styleModel;

                firstDataColumn = ddm.FirstNonEmptyDataColumn();
                firstDataColumn = firstDataColumn == -1 ? int.MaxValue : firstDataColumn;

                lastDataColumn = ddm.LastNonEmptyDataColumn();

                firstStyleColumn = dss.FirstNonEmptyStyleColumn();
                firstStyleColumn = firstStyleColumn == -1 ? int.MaxValue : firstStyleColumn;

                lastStyleColumn = dss.LastNonEmptyStyleColumn();
            }
            this._valueColumns = new List<int>();
            this._formulaColumns = new List<int>();
            this._columnFormulaColumns = new List<int>();
            this._styleColumns = new List<int>();
            this._columnStyleColumns = new List<int>();
            this._columnStyleIsHyperlink = new List<bool>();
            for (int i = 0; i < columnCount; i++)
            {
                bool hasValue = false;
                bool hasDirectFormula;
                bool hasColumnFormula;
                bool hasDirectStyle;
                bool hasColumnStyle = false;
                bool columnStyleIsHyperLink = false;
                if (i >= firstDataColumn && i <= lastDataColumn)
                {
                    hasValue = padDataModel.HasAnyCellInColumnGotValue(i);
                    if (hasValue)
                        this._valueColumns.Add(i);
                }
                if (!isVirtualLoop)
                {
                    if (!isRowHeader)
                    {
                        // Column formulas are checked for every column, not only inside the data
                        // window.
                        hasColumnFormula = padDataModel.HasColumnGotColumnFormula(i);
                        if (hasColumnFormula)
                        {
                            _columnFormulaColumns.Add(i);
                            HasColumnFormulas = true;
                        }
                        if (i >= firstDataColumn && i <= lastDataColumn)
                        {
                            hasDirectFormula = padDataModel.HasAnyCellInColumnGotDirectFormula(i);
                            if (hasDirectFormula)
                            {
                                this._formulaColumns.Add(i);
                                // Columns with direct formulas join the value list as well as the
                                // formula list.
                                this._valueColumns.Add(i);
                            }
                        }
                    }
                    hasColumnStyle = styleModel.HasColumnGotColumnStyle(i);
                    if (hasColumnStyle)
                    {
                        this._columnStyleColumns.Add(i);
                        StyleInfo columnStyleInfo = ((ISheetStyleModel)styleModel).GetDirectInfo(-1, i, null);
                        if (columnStyleInfo != null)
                            columnStyleIsHyperLink = columnStyleInfo.CellType is HyperLinkCellType;
                        // Kept parallel to _columnStyleColumns: entry k tells whether column
                        // _columnStyleColumns[k] has a hyperlink cell type.
                        _columnStyleIsHyperlink.Add(columnStyleIsHyperLink);
                    }
                    if (i >= firstStyleColumn && i <= lastStyleColumn)
                    {
                        hasDirectStyle = styleModel.HasAnyCellInColumnGotDirectStyle(i);
                        if (hasDirectStyle)
                        {
                            this._styleColumns.Add(i);
                        }
                    }
                }
            }
            if (this._columnStyleColumns.Count > 0)
                this.HasColumnStyles = true;
        }

        /// <summary>
        /// Returns the next used column after the current one, or -1. Each list whose candidate the
        /// scan has reached moves on: value, formula and style lists through the reader's row-aware
        /// lookup, and column lists by one step. The smallest remaining candidate then wins. Values
        /// at 2 and 7 and a direct style at 4 in this row, for example, give 2, then 4, then 7,
        /// then -1.
        /// </summary>
        public int AdvanceColumn()
        {
            ColumnUsage cellInfo;
            // View-ordered mode walks the usage list, checks each cell, and returns model columns.
            if (_viewOrdered)
            {
                _usageIndex++;
                while (_usageIndex <= _usageEnd)
                {
                    cellInfo = this._usages[_usageIndex];
                    if (ExportCell(cellInfo))
                        return cellInfo.ColumnIndex;
                    _usageIndex++;
                }
                return -1;
            }
            // int.MaxValue means no candidate yet; it becomes -1 when no list offers one.
            int vc = int.MaxValue;
            if (_valueIndex != -1)
            {
                int col = this._valueColumns[this._valueIndex];
                if (this._currentColumn >= col)
                {
                    col = DataReader.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(this._row, this._valueColumns, ref _valueIndex);
                    // Stepping past the window's end turns the list off for the rest of the scan.
                    if (_valueIndex > _valueEnd)
                    {
                        _valueIndex = -1;
                        col = -1;
                    }
                }
                if (col != -1 && vc > col)
                    vc = col;
            }
            if (!_dataOnly)
            {
                if (!_isRowHeader)
                {
                    if (_formulaIndex != -1)
                    {
                        int col = this._formulaColumns[_formulaIndex];
                        if (this._currentColumn >= col)
                        {
                            col = DataReader.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(this._row, this._formulaColumns, ref _formulaIndex);
                            if (_formulaIndex > _formulaEnd)
                            {
                                _formulaIndex = -1;
                                col = -1;
                            }
                        }
                        if (col != -1 && vc > col)
                            vc = col;
                    }
                    if (_columnFormulaIndex != -1)
                    {
                        int col = this._columnFormulaColumns[_columnFormulaIndex];
                        if (this._currentColumn >= col)
                        {
                            // Column formula cursors just step, because the list holds no per-row
                            // data.
                            _columnFormulaIndex++;
                            if (_columnFormulaIndex > _columnFormulaEnd)
                            {
                                _columnFormulaIndex = -1;
                                col = -1;
                            }
                            else
                                col = this._columnFormulaColumns[_columnFormulaIndex];
                        }
                        if (col != -1 && vc > col)
                            vc = col;
                    }
                }
                if (_styleIndex != -1)
                {
                    int col = this._styleColumns[_styleIndex];
                    if (this._currentColumn >= col)
                    {
                        col = StyleReader.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(this._row, this._styleColumns, ref _styleIndex);
                        if (_styleIndex > _styleEnd)
                        {
                            _styleIndex = -1;
                            col = -1;
                        }
                    }
                    if (col != -1 && vc > col)
                        vc = col;
                }
                if (_columnStyleIndex != -1)
                {
                    int col = this._columnStyleColumns[_columnStyleIndex];
                    if (this._currentColumn >= col)
                    {
                        _columnStyleIndex++;
                        if (_columnStyleIndex > _columnStyleEnd)
                        {
                            _columnStyleIndex = -1;
                            col = -1;
                        }
                        else
                            col = this._columnStyleColumns[_columnStyleIndex];
                    }
                    if (col != -1 && vc > col)
                    {
                        // Column styles count only when Reset turned them on or the style is a
                        // hyperlink; otherwise the candidate is passed over, and its cursor moves
                        // on once the scan goes past it.
                        if (_includeColumnStyles || this._columnStyleIsHyperlink[_columnStyleIndex])
                            vc = col;
                    }
                }
            }
            if (vc == int.MaxValue)
                _currentColumn = -1;
            else
                _currentColumn = vc;

            return _currentColumn;
        }

        /// <summary>
        /// Backward counterpart of AdvanceColumn: lists whose candidate is at or beyond the current
        /// column step back, and the largest remaining candidate wins. It returns -1 when there is
        /// no earlier used column.
        /// </summary>
        public int RetreatColumn()
        {
            ColumnUsage cellInfo;
            if (_viewOrdered)
            {
                _usageIndex--;
                while (_usageIndex >= 0)
                {
                    cellInfo = this._usages[_usageIndex];
                    if (ExportCell(cellInfo))
                        return cellInfo.ColumnIndex;
                    _usageIndex--;
                }
                return -1;
            }
            int vc = -1;
            if (_valueIndex != -1)
            {
                int col = this._valueColumns[this._valueIndex];
                // On the first call after Reset, _currentColumn is -1, so the candidates Reset
                // found are used without stepping.
                if (_currentColumn > -1 && _currentColumn <= col)
                {
                    col = DataReader.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(this._row, this._valueColumns, ref _valueIndex);
                    if (_valueIndex < _valueStart)
                    {
                        _valueIndex = -1;
                        col = -1;
                    }
                }
                if (col != -1 && vc < col)
                    vc = col;
            }
            if (!_dataOnly)
            {
                if (!_isRowHeader)
                {
                    if (_formulaIndex != -1)
                    {
                        int col = this._formulaColumns[_formulaIndex];
                        if (_currentColumn > -1 && _currentColumn <= col)
                        {
                            col = DataReader.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(this._row, this._formulaColumns, ref _formulaIndex);
                            if (_formulaIndex < _formulaStart)
                            {
                                _formulaIndex = -1;
                                col = -1;
                            }
                        }
                        if (col != -1 && vc < col)
                            vc = col;
                    }
                    if (_columnFormulaIndex != -1)
                    {
                        int col = this._columnFormulaColumns[_columnFormulaIndex];
                        if (_currentColumn > -1 && _currentColumn <= col)
                        {
                            _columnFormulaIndex--;
                            if (_columnFormulaIndex < _columnFormulaStart)
                            {
                                _columnFormulaIndex = -1;
                                col = -1;
                            }
                            else
                                col = this._columnFormulaColumns[_columnFormulaIndex];
                        }
                        if (col != -1 && vc < col)
                            vc = col;
                    }
                }
                if (_styleIndex != -1)
                {
                    int col = this._styleColumns[_styleIndex];
                    if (_currentColumn > -1 && _currentColumn <= col)
                    {
                        col = StyleReader.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(this._row, this._styleColumns, ref _styleIndex);
                        if (_styleIndex < _styleStart)
                        {
                            _styleIndex = -1;
                            col = -1;
                        }
                    }
                    if (col != -1 && vc < col)
                        vc = col;
                }
                if (_columnStyleIndex != -1)
                {
                    int col = this._columnStyleColumns[_columnStyleIndex];
                    if (_currentColumn > -1 && _currentColumn >= col)
                    {
                        _columnStyleIndex--;
                        if (_columnStyleIndex < _columnStyleStart)
                        {
                            _columnStyleStart = -1;
                            _columnStyleIndex = -1;
                        }
                        else
                            col = this._columnStyleColumns[_columnStyleIndex];
                    }
                    if (col != -1 && vc < col)
                    {
                        if (_includeColumnStyles || this._columnStyleIsHyperlink[_columnStyleIndex])
                            vc = col;
                    }
                }
            }
            _currentColumn = vc;
            return _currentColumn;
        }

        /// <summary>
        /// Cell test for view-ordered mode. A value always counts. Outside data-only mode, formulas
        /// on the data side, direct styles, and column styles (when turned on or a hyperlink) also
        /// count.
        /// </summary>
        bool ExportCell(ColumnUsage cellInfo)
        {
            int loc = cellInfo.ColumnIndex;
            if (DataReader.HasCellGotValue(_row, loc))
                return true;
            if (!_dataOnly)
            {
                if (!_isRowHeader)
                {
                    if (cellInfo.HasFormula)
                        return true;
                    if (DataReader.HasCellGotDirectFormula(_row, loc))
                        return true;
                }

                if (StyleReader.HasCellGotDirectStyle(_row, loc))
                    return true;

                if (cellInfo.HasStyle)
                {
                    if (_includeColumnStyles || cellInfo.IsHyperlink)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// In view-ordered mode, returns the usage position, or -1 when it lies outside the window;
        /// GetFirstCachedColumn stores it as the row's start. In any other mode it throws
        /// InvalidOperationException, and the list getters below are used instead.
        /// </summary>
        public int GetCurrentColumn()
        {
            if (_viewOrdered)
            {
                if (this._usageIndex >= this._usageStart && this._usageIndex <= this._usageEnd)
                    return this._usageIndex;
                return -1;
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Current position in the value list, or -1 when no column is current; it is valid only
        /// outside view-ordered mode. The other getters follow the same rule and also return -1
        /// where their list is unused in this mode.
        /// </summary>
        public int GetValueColumn()
        {
            if (_viewOrdered)
                throw new InvalidOperationException();
            else if (this._currentColumn == -1)
                return -1;
            return _valueIndex;
        }

        public int GetFormulaColumn()
        {
            if (_viewOrdered)
                throw new InvalidOperationException();
            else if (this._currentColumn == -1 || this._dataOnly || _isRowHeader)
                return -1;
            return _formulaIndex;
        }

        public int GetFormulaRunColumn()
        {
            if (_viewOrdered)
                throw new InvalidOperationException();
            else if (this._currentColumn == -1 || this._dataOnly || _isRowHeader)
                return -1;
            return _columnFormulaIndex;
        }

        public int GetStyleColumn()
        {
            if (_viewOrdered)
                throw new InvalidOperationException();
            else if (this._currentColumn == -1 || this._dataOnly)
                return -1;
            return _styleIndex;
        }

        /// <summary>
        /// Returns the cursor in the column-style list, which GetFirstCachedColumn stores as
        /// StyleListStart.
        /// </summary>
        public int GetHyperlinkColumn()
        {
            if (_viewOrdered)
                throw new InvalidOperationException();
            else if (this._currentColumn == -1 || this._dataOnly)
                return -1;
            return _columnStyleIndex;
        }

        /// <summary>
        /// Prepares a scan of one row. rtl true scans forward, starting before the first entry;
        /// false scans backward, starting after the last. With null ranges each window is a whole
        /// list, and with ranges it is the positions recorded earlier. colVirtual decides whether
        /// column styles are included.
        /// </summary>
        public void Reset(int row, ColumnBounds ranges, bool colVirtual, bool rtl)
        {
            _forward = rtl;
            _row = row;
            _includeColumnStyles = colVirtual;
            if (_viewOrdered)
            {
                if (ranges == null)
                {
                    _usageStart = 0;
                    _usageEnd = this._usages.Count - 1;
                }
                else
                {
                    _usageStart = ranges.StartIndex;
                    _usageEnd = ranges.EndIndex;
                }
                // The cursor starts one outside the window, so the first step lands on its edge.
                this._usageIndex = rtl ? (this._usageStart - 1) : (this._usageEnd + 1);
                return;
            }
            if (ranges == null)
            {
                _valueStart = 0;
                _valueEnd = this._valueColumns.Count - 1;

                _formulaStart = 0;
                this._formulaEnd = this._formulaColumns.Count - 1;

                _columnFormulaStart = 0;
                _columnFormulaEnd = this._columnFormulaColumns.Count - 1;

                _styleStart = 0;
                this._styleEnd = this._styleColumns.Count - 1;

                _columnStyleStart = 0;
                _columnStyleEnd = this._columnStyleColumns.Count - 1;
                if (rtl)
                {
                    // Starts before the window and lets the reader move to the first listed column
                    // that is non-empty in this row; landing past the end means the row has no
                    // value.
                    _valueIndex = this._valueStart - 1;
                    this.DataReader.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(this._row, this._valueColumns, ref _valueIndex);
                    if (_valueIndex > _valueEnd)
                        _valueIndex = -1;

                    if (!_dataOnly)
                    {
                        if (!_isRowHeader)
                        {
                            _formulaIndex = this._formulaStart - 1;
                            if (this._formulaColumns.Count > 0)
                            {
                                this.DataReader.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(this._row, this._formulaColumns, ref _formulaIndex);
                                if (_formulaIndex > _formulaEnd)
                                    _formulaIndex = -1;
                            }
                            else
                                _formulaIndex = -1;

                            // Column lists are stepped without a row lookup, so their cursor
                            // simply starts at the first entry, or at -1 when the list is empty.
                            _columnFormulaIndex = this._columnFormulaStart > this._columnFormulaEnd ? -1 : this._columnFormulaStart;
                        }

                        _styleIndex = this._styleStart - 1;
                        this.StyleReader.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(this._row, this._styleColumns, ref _styleIndex);
                        if (_styleIndex > this._styleEnd)
                            _styleIndex = -1;
                        _columnStyleIndex = this._columnStyleStart > this._columnStyleEnd ? -1 : this._columnStyleStart;
                    }
                }
                else
                {
                    _valueIndex = this._valueEnd + 1;
                    this.DataReader.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(this._row, this._valueColumns, ref _valueIndex);
                    if (_valueIndex < this._valueStart)
                        _valueIndex = -1;

                    if (!_dataOnly)
                    {
                        if (!_isRowHeader)
                        {
                            _formulaIndex = this._formulaEnd + 1;
                            this.DataReader.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(this._row, this._formulaColumns, ref _formulaIndex);
                            if (_formulaIndex < this._formulaStart)
                                _formulaIndex = -1;

                            _columnFormulaIndex = this._columnFormulaEnd < this._columnFormulaStart ? -1 : this._columnFormulaEnd;
                        }

                        _styleIndex = this._styleEnd + 1;
                        this.StyleReader.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(this._row, this._styleColumns, ref _styleIndex);
                        if (_styleIndex < this._styleStart)
                            _styleIndex = -1;

                        _columnStyleIndex = this._columnStyleEnd < this._columnStyleStart ? -1 : this._columnStyleEnd;
                    }
                }
            }
            else
            {
                this._valueStart = ranges.ValueStart;
                this._valueEnd = ranges.ValueEnd;

                this._formulaStart = ranges.FormulaStart;
                this._formulaEnd = ranges.FormulaEnd;

                this._columnFormulaStart = ranges.FormulaListStart;
                this._columnFormulaEnd = ranges.FormulaListEnd;

                this._styleStart = ranges.StyleStart;
                this._styleEnd = ranges.StyleEnd;

                this._columnStyleStart = ranges.StyleListStart;
                this._columnStyleEnd = ranges.StyleListEnd;
                if (rtl)
                {
                    // With recorded ranges, the cursors start directly at the stored edge without
                    // a reader lookup; an empty window (start above end) gives -1.
                    _valueIndex = this._valueStart > this._valueEnd ? -1 : this._valueStart;
                    if (!_dataOnly)
                    {
                        if (!_isRowHeader)
                        {
                            _formulaIndex = this._formulaStart > this._formulaEnd ? -1 : this._formulaStart;
                            _columnFormulaIndex = this._columnFormulaStart > this._columnFormulaEnd ? -1 : this._columnFormulaStart;
                        }

                        _styleIndex = this._styleStart > this._styleEnd ? -1 : this._styleStart;
                        _columnStyleIndex = this._columnStyleStart > this._columnStyleEnd ? -1 : this._columnStyleStart;
                    }
                }
                else
                {
                    _valueIndex = this._valueEnd < this._valueStart ? -1 : this._valueEnd;
                    if (!_dataOnly)
                    {
                        if (!_isRowHeader)
                        {
                            _formulaIndex = this._formulaEnd < this._formulaStart ? -1 : this._formulaEnd;
                            _columnFormulaIndex = this._columnFormulaEnd < this._columnFormulaStart ? -1 : this._columnFormulaEnd;
                        }

                        _styleIndex = this._styleEnd < this._styleStart ? -1 : this._styleEnd;
                        _columnStyleIndex = this._columnStyleEnd < this._columnStyleStart ? -1 : this._columnStyleEnd;
                    }
                }
            }
            // Clearing the current column makes the first step use the starting candidates.
            this._currentColumn = -1;
        }
    }

    /// <summary>
    /// One listed column in view-ordered mode: its model column, and whether it carries a column
    /// formula, a column style, and a hyperlink column style.
    /// </summary>
    internal class ColumnUsage
    {
        public ColumnUsage(int modelIndex, bool formula, bool style, bool hyperlink)
        {
            ColumnIndex = modelIndex;
            this.HasFormula = formula;
            this.HasStyle = style;
            this.IsHyperlink = hyperlink;
        }
        public int ColumnIndex;
        public bool HasFormula;
        public bool HasStyle;
        public bool IsHyperlink;
    }

    /// <summary>
    /// Positions recorded by GetFirstCachedColumn and GetLastCachedColumn for one row, in the form
    /// Reset accepts as ranges; -1 means unset.
    /// </summary>
    internal class ColumnBounds
    {
        public ColumnBounds()
        {
        }

        /// <summary>
        /// In view-ordered mode, the usage window shares ValueStart and ValueEnd, so one object
        /// serves both modes.
        /// </summary>
        public int StartIndex
        {
            get { return ValueStart; }
            set { ValueStart = value; }
        }

        public int EndIndex
        {
            get { return ValueEnd; }
            set { ValueEnd = value; }
        }

        public int ValueStart = -1;
        public int ValueEnd = -1;
        public int FormulaStart = -1;
        public int FormulaEnd = -1;
        public int FormulaListStart = -1;
        public int FormulaListEnd = -1;
        public int StyleStart = -1;
        public int StyleEnd = -1;
        public int StyleListStart = -1;
        public int StyleListEnd = -1;
    }

}

#endregion
