/*
 * Supplies an Excel exporter with a sheet's default and registered cell formats, its merged-cell
 * ranges and its defined names. Merged ranges come from the column header, row header, sheet
 * corner and data span models. They are shifted by whichever headers are exported and appended to
 * four parallel lists (row, col, row2, col2), with a running span count kept by reference. Defined
 * names are collected the first time ExcelGetNames runs, while SharedFormulaIndexes is empty. They
 * go into SharedFormulaIndexes, columnIndexes and columnIndexMaps, and are resolved into
 * references on calls that pass a ranges list. Calls that pass a ranges list also add each sheet's
 * Print_Area. Name validity is cached in drawingSaveFlags, and table data and custom names are
 * cached for the most recently used data model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using Parser = FarPoint.Win.Spread.Model.Parser;
using CellRange = FarPoint.Win.Spread.Model.CellRange;
using Expression = FarPoint.CalcEngine.Expression;
using Model = FarPoint.Win.Spread.Model;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7,JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5,IOptimizedExcel3,IOptimizedExcel2,IOptimizedMemoryExcelExport,JalneFenRangeGroupSupport,JalneFenBiffRead8,IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    #region Private members

    /// <summary>
    /// Mask tested against saveFlags, with every bit of the mask required. When it matches, data
    /// merges are also built from the used cell area. In Optimized mode it also suppresses header
    /// and data merges for sheets whose row or column view indexes are set.
    /// </summary>
    private const int IgnoreViewMapsFlags = 136;
    /// <summary>
    /// When this bit is set in saveFlags, no Print_Area defined name is produced for any sheet.
    /// </summary>
    private const int NoPrintAreaFlag = 32;

    /// <summary>
    /// Resolves the column-level style of `column`. The row-default branch always takes the
    /// composite style. Otherwise a composite style is taken only when the column has a direct
    /// style. With no style found, num stays -1, childInfo stays null and nothing is added to
    /// addStyle.
    /// </summary>
    internal void GetCellStyleInfo(SheetExporter row, int column, int row2, bool isRowDefaultStyle, System.Collections.ArrayList addStyle, out bool isHyperlink, out int num, out FarPoint.Win.Spread.StyleInfo childInfo)
    {
        Model.ISheetStyleModel tempStyle = row.SelectStyleModel(isRowDefaultStyle, false);

        isHyperlink = false;
        num = -1;
        childInfo = null;
        if(isRowDefaultStyle)
        {
            childInfo = tempStyle.GetCompositeInfo(-1, column, -1, null);
        }else if( tempStyle.GetDirectInfo(-1, column, null) != null)
        {
            childInfo = tempStyle.GetCompositeInfo(-1, column, -1, null);
        }
        if (childInfo != null)
        {
            if (childInfo.CellType is HyperLinkCellType)
            {
                isHyperlink = true;   
            }
            // The second AddStyle argument is true when the view has a background image. num is
            // the index AddStyle returns for this style.
            num = this.AddStyle(childInfo, row.View.GetBackgroundImage(true) != null);
            if (!isRowDefaultStyle)
            {
                // Only non-default rows are recorded, so the caller can tell which row2 values
                // received an explicit column style.
                addStyle.Add(row2);
            }
        }
    }

    //get style information for each worksheet 
    FarPoint.Excel.IExportExcelSheetInfo IOptimizedMemoryExcelExport.GetExportSheetInfo(short sheetIndex)
    {
        // Each call builds a fresh SheetExporter bound to the sheet index and its SheetView.
        return new SheetExporter(this, sheetIndex, this.GetSheetView((short)sheetIndex));
    }       
  
    /// <summary>
    /// Get Default style
    /// </summary>
    /// <returns>Default cell style</returns>
    FarPoint.Excel.JalneFenXF IOptimizedMemoryExcelExport.GetDefaultStyle()
    {
        // The default format comes from the "ExcelDefaultStyle" named style when a control is
        // present, and falls back to a clone of DataAreaDefault. A missing font is filled from the
        // control's font. The style is then converted with itself as the base.
        FarPoint.Excel.ExcelXFormat _format1 = new FarPoint.Excel.ExcelXFormat();
        StyleInfo _info1 = new StyleInfo();
        if (this.spreadControl != null)
        {
            // Find can return null, which sends execution to the DataAreaDefault fallback below.
            _info1 = this.spreadControl.NamedStyles.Find("ExcelDefaultStyle");
        }
        if (_info1 == null)
        {
            _info1 = (StyleInfo)FarPoint.Win.Spread.DefaultStyleCollection.DataAreaDefault.Clone();
        }
        if (_info1.Font == null)
        {
            _info1.Font = this.spreadControl.Font;
        }
        _format1 = (FarPoint.Excel.ExcelXFormat)ToExcelFormat(_info1, _info1, false, false, false);
        return _format1;
    }

    //Get style formats for the entire Ralrano
    System.Collections.ArrayList IOptimizedMemoryExcelExport.GetExportFormats()
    {
        // Builds the full format table. Position 0 always holds the default format, built exactly
        // as in GetDefaultStyle. It is followed by one converted format per registered style, so
        // the list has StyleIndex.Count + 1 entries.
        System.Collections.ArrayList _list = new System.Collections.ArrayList();
        FarPoint.Excel.ExcelXFormat _format = new FarPoint.Excel.ExcelXFormat();
        StyleInfo _baseStyle= new StyleInfo();
        if (this.spreadControl != null)
        {
            _baseStyle = this.spreadControl.NamedStyles.Find("ExcelDefaultStyle");
        }
        if (_baseStyle == null)
        {
            _baseStyle = (StyleInfo)FarPoint.Win.Spread.DefaultStyleCollection.DataAreaDefault.Clone();
        }
        if (_baseStyle.Font == null)
        {
            _baseStyle.Font = this.spreadControl.Font;
        }
        _format = (FarPoint.Excel.ExcelXFormat)ToExcelFormat(_baseStyle, _baseStyle, false, false, false);
        _list.Add(_format);

        int _count = this.StyleIndex.Count;
        for (int i = 0; i < _count; i++)
        {
            // Every registered style is converted with the default style passed as the second
            // argument to ToExcelFormat.
            _format = (FarPoint.Excel.ExcelXFormat)ToExcelFormat(this.StyleList[i], _baseStyle, false, false, false);
            _list.Add(_format);
        }
        if (_list.Count > 0)
            return _list;
        return null;
    }

    #region Merge cells helper methods
    /// <summary>
    /// Returns true as soon as any already-kept range contains r, meaning r would add nothing new.
    /// The scan is linear over sortRanges.
    /// </summary>
    private static bool ContainsRange(ArrayList sortRanges, CellRange r)
    {
        foreach (CellRange range in sortRanges)
        {
            if (range.Contains(r))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Drops every kept range that r contains, so r can replace them.
    /// </summary>
    private static void RemoveContainedRanges(ArrayList sortRanges, CellRange r)
    {
        // Matches are gathered first and removed afterwards, because changing an ArrayList while a
        // foreach walks it makes the enumerator throw.
        ArrayList _toRemove = new ArrayList();

        foreach (CellRange range in sortRanges)
        {
            if (r.Contains(range))
            {
                _toRemove.Add(range);
            }
        }

        foreach (CellRange range in _toRemove)
        {
            sortRanges.Remove(range);
        }
    }

    /// <summary>
    /// Keeps only outermost ranges, in order of first survival. Example: A1:B2 is kept, then A1:C3
    /// removes it and is kept, then B2:B2 is skipped because A1:C3 contains it. The result is A1:C3
    /// alone.
    /// </summary>
    private static System.Collections.IEnumerator DeduplicateRanges(System.Collections.IEnumerator ranges)
    {
        // The source enumerator is reset so deduplication always starts from its first range.
        ranges.Reset();
        ArrayList sortRanges = new ArrayList();
        CellRange ce = null;
        while (ranges.MoveNext())
        {
            ce = (CellRange)ranges.Current;
            if (!ContainsRange(sortRanges, ce))
            {
                RemoveContainedRanges(sortRanges, ce);
                sortRanges.Add(ce);
            }
        }
        return sortRanges.GetEnumerator();
    }
    #endregion

    /// <summary>
    /// Adds merges from the sheet-corner span model. This happens only when both headers are
    /// exported and the sheet allows a table corner. Corner cells sit at the sheet origin, so no
    /// offset is applied, but each end is clamped by the header counts.
    /// </summary>
    internal void AddTableCornerSpans(short index, ref int span, ArrayList row, ArrayList row2, ArrayList col, ArrayList col2)
    {
        SheetView _sheet = this.spreadControl.Sheets[index];
        ISheetSpanModel _spanModel = _sheet.SpanModel;
        System.Collections.IEnumerator _ranges = null;
        CellRange _range = null;
        bool _hasViewIndexer = (((int)this.saveFlags & IgnoreViewMapsFlags) == IgnoreViewMapsFlags);
        // Throughout this file the compatibility flag means column headers are exported and the
        // styles flag means row headers are exported.
        bool _columnHeaderVisbile = this.IsSaveCompatibilityFlagSet();
        bool _rowHeaderVisible = this.IsSaveStylesFlagSet();
        bool _contentOnly = (this.ExportMode == ExportMode2.Optimized);
        if (_rowHeaderVisible && _columnHeaderVisbile && _sheet.AllowTableCorner)
        {
            _spanModel = _sheet.SheetCornerSpanModel;
            if (!_spanModel.IsEmpty())
            {
                // Only spans inside the corner area (column header rows by row header columns) are
                // enumerated, and nested duplicates are removed.
                _ranges = DeduplicateRanges(_spanModel.GetEnumerator(0, 0, _sheet.ColumnHeaderRowCount, _sheet.RowHeaderColumnCount));
                _ranges.Reset();
                while (_ranges.MoveNext())
                {
                    int _row = 0;
                    int _column = 0;

                    // span is incremented once per emitted range, so after the call it counts all
                    // ranges appended to the four lists.
                    span = span + 1;
                    _range = ClipRangeToModel(_sheet.SheetCornerDataModel, (CellRange)_ranges.Current);
                    _row = _range.Row;
                    _column = _range.Column;
                    row.Add(_row);
                    col.Add(_column);
                    // Ends are inclusive. Example: a corner span at row 0 with RowCount 3 on a
                    // sheet with 2 header rows gives row2 = 0 + min(2, 3) - 1 = 1.
                    row2.Add((_row + Math.Min(_sheet.ColumnHeaderRowCount, _range.RowCount)) - 1);
                    col2.Add((_column + Math.Min(_sheet.RowHeaderColumnCount, _range.ColumnCount)) - 1);
                }
            }
        }

    }

    /// <summary>
    /// Get MergeCells information form spread.
    /// </summary>
    /// <param name="sheetIndex">index of sheet object</param>
    /// <param name="span">pass by ref span count</param>
    /// <param name="row">pass by ref arrey list for row</param>
    /// <param name="row2">pass by ref arrey list for row2</param>
    /// <param name="col">pass by ref arrey list for col</param>
    /// <param name="col2">pass by ref arrey list for col2</param>
    /// <returns>true if success</returns>
    public bool ExcelGetMergeCells(short sheetIndex, ref int span, ArrayList row, ArrayList row2, ArrayList col,
        ArrayList col2)
    {
        
        // Emits merges in a fixed order: column header, row header, corner, then data area. Each
        // range appends one entry to all four lists, which therefore stay index-aligned. The
        // caller supplies the starting span count.
        var sheet = spreadControl.Sheets[sheetIndex];
        var spanModel = sheet.SpanModel;
        System.Collections.IEnumerator ranges;
        CellRange range;
        bool _hasViewIndexer = (((int)this.saveFlags & IgnoreViewMapsFlags) == IgnoreViewMapsFlags);
        bool _columnHeaderVisbile = this.IsSaveCompatibilityFlagSet();
        bool _rowHeaderVisible = this.IsSaveStylesFlagSet();
        bool _contentOnly = (this.ExportMode == ExportMode2.Optimized);
     
        
        // Column-header merges are skipped only in Optimized mode with the view-map mask set and a
        // column view index present.
        if (_columnHeaderVisbile && !(_contentOnly && _hasViewIndexer && sheet.Models.IsAnyColumnViewIndexSet()))
        {
            
            spanModel = sheet.ColumnHeaderSpanModel;
            if (!spanModel.IsEmpty())
            {
                ranges = DeduplicateRanges(spanModel.GetEnumerator(0, 0, sheet.ColumnHeaderRowCount, sheet.ColumnCount));
                ranges.Reset();
                // Column-header spans move right past the row header when it is exported. Example:
                // row header 1 column wide, a span at column 2 with 3 columns gives col 3 and col2
                // 5.
                var rowHeaderOffset = _rowHeaderVisible ? sheet.RowHeader.ColumnCount : 0;

                while (ranges.MoveNext())
                {
                    int rowStart = 0;
                    int colStart = 0;
                    
                    span = span + 1;
                    range = ClipRangeToModel(sheet.ColumnHeaderDataModel, (CellRange)ranges.Current);
                    rowStart = range.Row;
                    colStart = range.Column + rowHeaderOffset;
                    row.Add(rowStart);
                    col.Add(colStart);
                    // The end row is clamped by the header row count, so a header span never
                    // reaches into data rows.
                    row2.Add((rowStart + Math.Min(sheet.ColumnHeaderRowCount, range.RowCount)) - 1);
                    col2.Add((colStart + range.ColumnCount) - 1);
                }
            }
        }
      
        if (_rowHeaderVisible)
        {
            if (!(_contentOnly && _hasViewIndexer && sheet.Models.IsAnyRowViewIndexSet()))
            {
                spanModel = sheet.RowHeaderSpanModel;
                if (!spanModel.IsEmpty())
                {
                    // Row-header spans are enumerated over all data rows but only across the row
                    // header's columns.
                    ranges = DeduplicateRanges(spanModel.GetEnumerator(0, 0, sheet.RowCount, sheet.RowHeaderColumnCount));
                    ranges.Reset();
                    // Row-header spans move down past the column header rows when those are
                    // exported.
                    var columnHeaderOffset = _columnHeaderVisbile ? sheet.ColumnHeader.RowCount : 0;

                    while (ranges.MoveNext())
                    {
                        int rowStart = 0;
                        int colStart = 0;
        
                        span = span + 1;
                        range = ClipRangeToModel(sheet.RowHeaderDataModel, (CellRange)ranges.Current);
                        rowStart = range.Row + columnHeaderOffset;
                        colStart = range.Column;
                        row.Add(rowStart);
                        col.Add(colStart);
                        row2.Add((rowStart + range.RowCount) - 1);
                        // The end column is clamped by the row header column count.
                        col2.Add((colStart + Math.Min(sheet.RowHeaderColumnCount, range.ColumnCount)) - 1);
                    }
                }
            }
        }

        // Sheet corner is handled as a special case, and uses a separate span model
        AddTableCornerSpans(sheetIndex, ref span, row, row2, col, col2);

        // Switches back to the data-area span model for the final phase.
        spanModel = sheet.SpanModel;
        // In this mode data merges are not exported at all. Header and corner merges have already
        // been added by this point.
        if (_contentOnly && _hasViewIndexer && ( sheet.Models.IsAnyRowViewIndexSet() || sheet.Models.IsAnyColumnViewIndexSet()))
        {
            return true;
        }

        // Shared by both AddSpanRanges calls, so a range already recorded from the span model is
        // not emitted again from the used-area model.
        var spanCells = new System.Collections.Hashtable();
        ISheetSpanModel indexerModel = null;

        if (((int)this.saveFlags & IgnoreViewMapsFlags) == IgnoreViewMapsFlags)
        {
            // The used-area model is built only when the view-map mask is set. Otherwise
            // indexerModel stays null and is skipped.
            indexerModel = BuildUsedSpanModel(sheet);
        }

        if (!spanModel.IsEmpty())
        {
            AddSpanRanges(sheet, spanModel, spanCells, ref span, row, row2, col, col2);
        }

        if (indexerModel != null && !indexerModel.IsEmpty())
        {
            AddSpanRanges(sheet, indexerModel, spanCells, ref span, row, row2, col, col2);
        }

        return true;
    }

    internal static DefaultSheetSpanModel BuildUsedSpanModel(SheetView _sheet)
    {
        // Finds the bounding box of used cells in view coordinates, then fills a new span model
        // from row spans and auto-merge inside that box. With no used cells, or no non-empty
        // column in any used row, the model is returned empty.
        DefaultSheetSpanModel _indexerModel = new DefaultSheetSpanModel();
        int _minRow = -1;
        int _minCol = -1;
        int _maxRow = -1;
        int _maxCol = -1;
        var _optimizedSupport = _sheet.DataModel as IOptimizedEnumerationSupport2;

        for (int _row = 0; _row < _sheet.RowCount; _row++)
        {
            // Rows are walked in view order but tested in model order, since the data model is
            // indexed by model rows.
            int _modelRow = _sheet.GetModelRowFromViewRow(_row);
            if (_optimizedSupport.IsRowUsed(_modelRow))
            {
                if (_minRow == -1)
                {
                    _minRow = _row;
                }
                _maxRow = _row;
                // Passing -1 asks for the first non-empty column. Each later call continues after
                // the previous column until -1 ends the row.
                int _col = _optimizedSupport.NextNonEmptyColumnInRow(_modelRow, -1);
                if (_col != -1)
                {
                    int _viewCol = _sheet.GetViewColumnFromModelColumn(_col);
                    // The minimum column is updated only from each row's first non-empty model
                    // column, while the maximum is updated from every column found.
                    _minCol = _minCol == -1 ? _viewCol : Math.Min(_minCol, _viewCol);
                    _maxCol = Math.Max(_maxCol, _viewCol);
                    while (true)
                    {
                        _col = _optimizedSupport.NextNonEmptyColumnInRow(_modelRow, _col);
                        if (_col == -1)
                        {
                            break;
                        }
                        _viewCol = _sheet.GetViewColumnFromModelColumn(_col);
                        _maxCol = Math.Max(_maxCol, _viewCol);
                    }
                }
            }
        }

        // Example: used rows 2 and 5 with non-empty view columns 1 through 4 produce the box
        // (2,1)-(5,4), and merging runs only inside it.
        if (_minRow != -1 && _minCol != -1 && _maxRow >= _minRow && _maxCol >= _minCol)
        {
            SpreadView.MergeRowSpans(_sheet, _indexerModel, _minRow, _minCol, _maxRow, _maxCol);
            SpreadView.AutoMergeCells(_sheet, _indexerModel, _minRow, _minCol, _maxRow, _maxCol);
        }

        return _indexerModel;
    }

    private void AddSpanRanges(SheetView _sheet, ISheetSpanModel _spanModel, System.Collections.Hashtable _spanCells, ref int _span,
        ArrayList row, ArrayList row2, ArrayList col, ArrayList col2)
    {
        // Nothing is emitted for an empty model, so the span count is left unchanged.
        if (_spanModel.IsEmpty())
        {
            return;
        }
        System.Collections.IEnumerator _ranges = _spanModel.GetEnumerator(0, 0, _sheet.RowCount, _sheet.ColumnCount);
        _ranges.Reset();
        // The row offset is the column header row count and the column offset is the row header
        // column count. Each applies only when the matching header is exported.
        int _rowHeaderSpan = this.IsSaveCompatibilityFlagSet() ? _sheet.ColumnHeader.RowCount : 0;
        int _columnHeaderSpan = this.IsSaveStylesFlagSet() ? _sheet.RowHeader.ColumnCount : 0;
        while (_ranges.MoveNext())
        {
            CellRange _range = _ranges.Current as CellRange;
            // Entries that are not CellRange are skipped. Ranges already present in _spanCells are
            // also skipped, which prevents duplicates across both span models.
            if (_range != null && !_spanCells.ContainsKey(_range))
            {
                _span = _span + 1;
                int _row1 = _range.Row + _rowHeaderSpan;
                int _col1 = _range.Column + _columnHeaderSpan;
                // The stored value is the span number given to this range.
                _spanCells.Add(_range, _span);
                row.Add(_row1);
                col.Add(_col1);
                row2.Add((_row1 + _range.RowCount) - 1);
                // Example: 1 column-header row, 1 row-header column and a 2x2 span at (0,0) give
                // (1,1)-(2,2).
                col2.Add((_col1 + _range.ColumnCount) - 1);
            }
        }
    }

    /// <summary>
    /// Get Ranges if any thatdefine in spread.
    /// </summary>
    /// <returns>return true if success else false.</returns>
    public bool GetNamesWithoutOutput()
    {
        // With every output list null, only the first-call name collection can run. The resolve
        // and print-area phase requires a non-null ranges list.
        return this.ExcelGetNames(null, null, null, false);
    }

    public bool IsExistOldConditionalFormat(short index)
    {
        var _sheet = spreadControl.Sheets[index];
        var optimized = _sheet.StyleModel as IOptimizedFilterStyleModel;
        // Reports true when the style model does not implement IOptimizedFilterStyleModel, as well
        // as when it reports conditional formats.
        return optimized == null || !optimized.IsConditionalFormatEmpty;
    }

    /// <summary>
    /// Get names with ranges from spread.
    /// </summary>
    /// <param name="codeArray">names</param>
    /// <param name="ranges">ranges</param>
    /// <param name="supbookArray">supbook</param>
    /// <param name="external">if def is external</param>
    /// <returns>true if success</returns>
    public bool ExcelGetNames(ArrayList codeArray, ArrayList ranges, ArrayList supbookArray, bool external)
    {
        // Same as the five-argument overload, without filling a sheet-index output list.
        return ExcelGetNames(codeArray, ranges, supbookArray, external, null);
    }

    public bool ExcelGetNames(ArrayList codeArray, ArrayList ranges, ArrayList supbookArray, bool external, List<short> supbookIndexArray)
    {
        // _helper is created anew before each conversion, so the null passed to CollectNameEntries
        // is never used to convert.
        int _sheetCount = this.spreadControl.Sheets.Count;
        FormulaParser _helper = null;

        // These three lists are indexed by sheet number and handed to every FormulaParser, so they
        // must hold one entry per sheet in sheet order.
        ArrayList _dataModelArray = new ArrayList();
        ArrayList _columnOffsetArray = new ArrayList();
        ArrayList _rowOffsetArray = new ArrayList();

        // Records whether the per-sheet lists were already filled in this call, so they are not
        // filled twice.
        bool _allNamesAdded = false;

        // Collect the defined names only at the first call.
        if (this.SharedFormulaIndexes.Count == 0)
        {
            // Slot 0 maps workbook-level names and slot i + 1 maps names scoped to sheet i. Each
            // value is a position in SharedFormulaIndexes, which is also the matching position in
            // columnIndexes and ranges.
            this.columnIndexMaps = new Dictionary<string, int>[_sheetCount + 1];

            for (int i = 0; i < _sheetCount + 1; ++i)
                this.columnIndexMaps[i] = new Dictionary<string, int>();

            // Gather each sheet's column header count, row header count and data model, in arrays.
            for (short i = 0; i < _sheetCount; i++)
            {
                SheetView _sheet1 = this.spreadControl.Sheets[i];
                if (this.IsSaveCompatibilityFlagSet())
                {
                    // _columnOffsetArray receives the column header row count, which is a row
                    // offset. _rowOffsetArray receives the row header column count.
                    _columnOffsetArray.Add(_sheet1.ColumnHeader.RowCount);
                }
                else
                {
                    _columnOffsetArray.Add(0);
                }
                if (this.IsSaveStylesFlagSet())
                {
                    _rowOffsetArray.Add(_sheet1.RowHeader.ColumnCount);
                }
                else
                {
                    _rowOffsetArray.Add(0);
                }
                _dataModelArray.Add(_sheet1.DataModel);
            }

            _allNamesAdded = true;

            for (short i = 0; i < _sheetCount; i++)
            {
                SheetView _sheet1 = this.spreadControl.Sheets[i];
                // Names are gathered only from data models supporting enhanced custom names, and
                // only when NeedsNameSanitizing is true.
                if ((_sheet1.DataModel is IEnhancedCustomNameSupport) && this.NeedsNameSanitizing())
                {
                    IEnhancedCustomNameSupport _customNames = (IEnhancedCustomNameSupport)_sheet1.DataModel;
                    System.Collections.IEnumerator _iter;

                    // One pass for local, another for global names, for each sheet.
                    _iter = _customNames.GetModelScopeNameEnumerator();
                    CollectNameEntries(_iter, _sheet1.DataModel, i, _sheetCount, _helper, external, true, _dataModelArray, _columnOffsetArray, _rowOffsetArray);
                    _iter = _customNames.GetCustomNameEnumerator();
                    CollectNameEntries(_iter, _sheet1.DataModel, i, _sheetCount, _helper, external, false, _dataModelArray, _columnOffsetArray, _rowOffsetArray);
                }
            }
        }

        // Padding ranges with nulls up to the name count lets positions from columnIndexMaps be
        // assigned directly. Entries that are already present are kept.
        if (ranges != null)
        {
            // Prepare to update defRange.

            while (ranges.Count < this.SharedFormulaIndexes.Count)
                ranges.Add(null);

            // On later calls the collection phase is skipped, so the per-sheet lists must be
            // filled here before any parser reads them.
            if (!_allNamesAdded) // a print area may have been added after using Parse().
            {
                for (short i = 0; i < _sheetCount; i++)
                {
                    SheetView _sheet1 = this.spreadControl.Sheets[i];
                    if (this.IsSaveCompatibilityFlagSet())
                    {
                        _columnOffsetArray.Add(_sheet1.ColumnHeader.RowCount);
                    }
                    else
                    {
                        _columnOffsetArray.Add(0);
                    }
                    if (this.IsSaveStylesFlagSet())
                    {
                        _rowOffsetArray.Add(_sheet1.RowHeader.ColumnCount);
                    }
                    else
                    {
                        _rowOffsetArray.Add(0);
                    }
                    _dataModelArray.Add(_sheet1.DataModel);
                }
            }

            // For each sheet this resolves local and global names into ranges, records the sheet's
            // data model and adds its print area.
            for (short i = 0; i < _sheetCount; i++)
            {
                SheetView _sheet = this.spreadControl.Sheets[i];

                if ((_sheet.DataModel is IEnhancedCustomNameSupport) && this.NeedsNameSanitizing())
                {
                    IEnhancedCustomNameSupport _customNames = (IEnhancedCustomNameSupport)_sheet.DataModel;
                    System.Collections.IEnumerator _iter;

                    // Update defRange for all defined names, using the respective data models.
                    // One pass for local, another for global names, for each sheet.
                    _iter = _customNames.GetModelScopeNameEnumerator();
                    ResolveNameEntries(ranges, _iter, _sheet.DataModel, _helper, i, external, true, _dataModelArray, _columnOffsetArray, _rowOffsetArray, _sheetCount);
                    _iter = _customNames.GetCustomNameEnumerator();
                    ResolveNameEntries(ranges, _iter, _sheet.DataModel, _helper, i, external, false, _dataModelArray, _columnOffsetArray, _rowOffsetArray, _sheetCount);
                }

                // Each sheet's data model is added to dataModels only once.
                if (this.dataModels.IndexOf(_sheet.DataModel) == -1)
                {
                    this.dataModels.Add(_sheet.DataModel);
                }

                var noPrintArea = ((int)saveFlags & NoPrintAreaFlag) == NoPrintAreaFlag;
                if (_sheet.PrintInfo != null && !noPrintArea)
                {
                    string _printAreaStr = "Print_Area";
                    string _printAreaName = "Print_Area" + PrintAreaSeparator + (i + 1).ToString();

                    // add print area, if any
                    if (_sheet.PrintInfo.PrintType == PrintType.CellRange)
                    {
                        // A cell-range print area is exported when any of its four bounds differs
                        // from -1.
                        if (_sheet.PrintInfo.RowStart != -1 || _sheet.PrintInfo.RowEnd != -1 || _sheet.PrintInfo.ColStart != -1 || _sheet.PrintInfo.ColEnd != -1)
                        {
                            PrintInfo printInfo = _sheet.PrintInfo;
                            int rowStart = printInfo.RowStart;
                            // Example: RowStart 2 and RowEnd 5 give rowCount 4. A start of -1
                            // keeps the count at -1.
                            int rowCount = rowStart == -1 ? -1 : printInfo.RowEnd - rowStart + 1;
                            int colStart = printInfo.ColStart;
                            int colCount = colStart == -1 ? -1 : printInfo.ColEnd - colStart + 1;
                            ExternalRangeExpression printArea = new ExternalRangeExpression(_sheet.DataModel, rowStart, colStart, rowCount, colCount, false, false);
                            // Any existing print-area custom name is fetched under its name
                            // without the "_xlnm." prefix, and converted when it is a
                            // SheetExpression.
                            Expression printAreaName = _sheet.GetCustomName(PrintAreaName.Replace("_xlnm.", string.Empty));
                            if (printAreaName is SheetExpression)
                            {
                                printAreaName = ConvertFormulaToExpression(printAreaName as SheetExpression, 0, 0, _sheet.DataModel);
                            }

                            bool _alreadyAdded = false;
                            if (printAreaName != null && printAreaName is ExternalRangeExpression)
                            {
                                var externalRange = (ExternalRangeExpression)printAreaName;
                                // Every position, count, source and relativity field must match
                                // for the print area to count as already defined. Any mismatch
                                // adds or updates the entry.
                                _alreadyAdded = externalRange.Row == printArea.Row &&
                                                externalRange.Column == printArea.Column &&
                                                externalRange.RowCount == printArea.RowCount &&
                                                externalRange.ColumnCount == printArea.ColumnCount &&
                                                externalRange.Source == printArea.Source &&
                                                externalRange.RowRelative == printArea.RowRelative &&
                                                externalRange.ColumnRelative == printArea.ColumnRelative;
                            }

                            // callback to defRange with print area, unless the same print area is already defined
                            if (!_alreadyAdded)
                            {
                                _helper = new FormulaParser(i, 0, 0, _columnOffsetArray, _rowOffsetArray, _dataModelArray);
                                _helper.IsPartiallyEvaluated = true;
                                _helper.ParsedTokens = this.SharedFormulaIndexes;
                                _helper.SheetIndexes = this.columnIndexes;
                                _helper.IsArrayContext = external;
                                // The print area range is converted into a name reference for
                                // sheet i, using the shared token list and sheet indexes.
                                ArrayList reference = _helper.ConvertNameFormula(i, printArea, this.SharedFormulaRecords, this.dataModels);

                                // check if DefinedName exists or not, if exists than update other wise add.
                                if (this.columnIndexMaps[i + 1].ContainsKey(_printAreaStr))
                                {
                                    // An existing per-sheet Print_Area entry is overwritten in
                                    // place. Otherwise the name, its reference and sheet index i
                                    // are appended together, which keeps SharedFormulaIndexes,
                                    // ranges and columnIndexes aligned.
                                    int _printAreaIndx = this.columnIndexMaps[i + 1][_printAreaStr];
                                    ranges[_printAreaIndx] = reference;
                                }
                                else
                                {
                                    this.columnIndexMaps[i + 1].Add(_printAreaStr, this.SharedFormulaIndexes.Count);
                                    this.SharedFormulaIndexes.Add(_printAreaStr);
                                    ranges.Add(reference);
                                    this.columnIndexes.Add(i);
                                }
                            }
                        }
                    }
                }
            }
        }
        if (codeArray != null)
        {
            // Outputs follow: codeArray gets every collected name in index order.
            codeArray.AddRange ( this.SharedFormulaIndexes.ToArray() );
        }
        if (supbookArray != null )
        {
            foreach(object model in this.dataModels )
            {
                // Each recorded data model is written as its position in _dataModelArray, cast to
                // short. A model not found there gives -1.
                supbookArray.Add((short)_dataModelArray.IndexOf(model));
            }
        }
        if(supbookIndexArray != null)
        {
            // The list is cleared first, so it ends holding exactly the current columnIndexes: a
            // sheet index, or -1 for a workbook-level name.
            supbookIndexArray.Clear();
            supbookIndexArray.AddRange(this.columnIndexes);
        }
        return true;
    }

    private void ResolveNameEntries(ArrayList codeArray, System.Collections.IEnumerator iter, ISheetDataModel dataModel, FormulaParser helper, short sheetIndex, bool external, bool localNames,
        ArrayList dataModelArray, ArrayList columnOffsetArray, ArrayList rowOffsetArray, 
        int _sheetCount)
    {
        // Converts each valid name into a reference and stores it at the position that
        // CollectNameEntries assigned. The function returns at once for a null enumerator or a
        // model without enhanced name support.
        IEnhancedCustomNameSupport _customNames = dataModel as IEnhancedCustomNameSupport;
        if (iter == null || _customNames == null)
            return;
        while (iter.MoveNext())
        {
            string defCodeName = (string)iter.Current;
            // drawingSaveFlags caches IsValidName per name, so each name is validated only once
            // across sheets and calls.
            if (this.drawingSaveFlags.ContainsKey(defCodeName))
            {
                if (!(this.drawingSaveFlags[defCodeName]))  // avoid unnecessary works
                    continue;
            }
            else
            {
                bool isReferenced = IsValidName(defCodeName, false);
                this.drawingSaveFlags.Add(defCodeName, isReferenced);
                if (!isReferenced)
                    continue;
            }

            object temp = (localNames) ? _customNames.GetModelScopeCustomName(defCodeName) : ((ICustomNameSupport)_customNames).GetCustomName(defCodeName);

            if (temp != null && temp is Expression)
            {
                if (temp is SheetExpression)
                {
                    // Sheet expressions are turned into model expressions by an unparse and
                    // reparse at cell (0,0).
                    temp = this.ConvertFormulaToExpression(temp as SheetExpression, 0, 0, dataModel);
                }

                // Get the index for this.defName[codeName]
                int defNameIndex;
                string defName = defCodeName;

                // Local names, and global names that reference this sheet's model, are looked up
                // in this sheet's map. Other global names are looked up in the workbook map at
                // slot 0.
                bool addScopeName = ContainsReference(temp as Expression, dataModel);
                if (localNames || addScopeName)
                {
                    if (!this.columnIndexMaps[sheetIndex + 1].TryGetValue(defCodeName, out defNameIndex))
                        defNameIndex = -1;
                    // a global name that refers to its own sheet is not updated again.
                    else if (!localNames && addScopeName && codeArray[defNameIndex] != null)
                        continue;
                }
                else
                {
                    if (!this.columnIndexMaps[0].TryGetValue(defCodeName, out defNameIndex))
                        defNameIndex = -1;
                }

                helper = new FormulaParser(sheetIndex, 0, 0, columnOffsetArray, rowOffsetArray, dataModelArray);
                helper.IsPartiallyEvaluated = true;
                helper.ParsedTokens = this.SharedFormulaIndexes;
                helper.IsArrayContext = external;
                helper.SheetIndexes = this.columnIndexes;

                // dataModels is rebuilt in sheet order whenever its count differs from the
                // control's sheet count.
                if (this.dataModels == null || this.dataModels.Count != spreadControl.SheetCount)
                {
                    this.dataModels = new ArrayList();
                    for (int j = 0; j < _sheetCount; j++)
                    {
                        this.dataModels.Add(spreadControl.Sheets[j].DataModel);
                    }
                }

                helper.DataModel = dataModel;

                // A global def that refers to its own sheet is converted to the model.
                if (!localNames && addScopeName)
                {
                    Parser _parser = new FarPoint.Win.Spread.Model.Parser();
                    // A global name that refers to its own sheet is externalized against that
                    // sheet's model before conversion.
                    temp = _parser.ExternalizeExpressionCore(temp as Expression, dataModel, true);
                }

                ArrayList _defRef = helper.ConvertNameFormula(sheetIndex, temp as Expression, this.SharedFormulaRecords, this.dataModels);

                // check if DefinedName exists or not, if exists than update other wise add.
                if (defNameIndex != -1)
                {
                    codeArray[defNameIndex] = _defRef;

                    bool hasScopeName = Parser.HasScopeName(_customNames, defName);

                    // The sheet index is rewritten except for a self-referencing global name that
                    // also has a same-named scope name. Local and self-referencing names get
                    // sheetIndex and the rest get -1.
                    if (!(!localNames && hasScopeName && addScopeName))
                        this.columnIndexes[defNameIndex] = (localNames || addScopeName) ? sheetIndex : (short)(-1);
                }
            }
        }
    }

    // other file formats are only in worksheet scope, so go for worksheet scope first and if not work with global level.
    private void CollectNameEntries(System.Collections.IEnumerator iter, ISheetDataModel dataModel, short sheetIndex, int _sheetCount,
        FormulaParser helper, bool external, bool localNames,
        ArrayList dataModelArray, ArrayList columnOffsetArray, ArrayList rowOffsetArray)
    {
        // Registers names without storing references. Each new name is appended to
        // SharedFormulaIndexes, its sheet index or -1 to columnIndexes, and its position to the
        // matching columnIndexMaps slot. A name already in that slot is not added again.
        IEnhancedCustomNameSupport _customNames = dataModel as IEnhancedCustomNameSupport;
        if (iter == null)
            return;
        while (iter.MoveNext())
        {
            string defName = (string)iter.Current;
            if (this.drawingSaveFlags.ContainsKey(defName))
            {
                if (!(this.drawingSaveFlags[defName]))  // avoid unnecessary works
                    continue;
            }
            else
            {
                bool isReferenced = IsValidName(defName, false);
                this.drawingSaveFlags.Add(defName, isReferenced);
                if (!isReferenced)
                    continue;
            }

            object t = (localNames) ? _customNames.GetModelScopeCustomName(defName) : ((ICustomNameSupport)_customNames).GetCustomName(defName);
            if (t != null && t is Expression)
            {
                SheetView sheet = this.GetSheetView((short)sheetIndex);
                // In Standard mode, table references are converted before the reference check
                // below, on sheets that have tables.
                if (this.ExportMode == ExportMode2.Standard && sheet.TableViewManager.Count > 0)
                {
                    t = TableUtils.ConvertTableReferences(null, -1, -1, (Expression)t, true, null,
                        new ConvertTableToRangeEventArgs(-1, -1), true, true);
                }

                helper = new FormulaParser(sheetIndex, 0, 0, columnOffsetArray, rowOffsetArray, dataModelArray);
                helper.IsPartiallyEvaluated = true;
                helper.ParsedTokens = this.SharedFormulaIndexes;
                helper.SheetIndexes = this.columnIndexes;
                helper.IsArrayContext = external;

                bool hasScopeName = Parser.HasScopeName(sheet.DataModel, defName);
                // addScopeName decides the scope: true routes a global name to this sheet's map
                // instead of the workbook map.
                bool addScopeName = ContainsReference((Expression)t, dataModel);
                // Add any local defs and any global defs that refer to a local sheet. 
                if (_sheetCount > 0)
                {
                    // Example: a local name on sheet 1 at position 7 gives
                    // columnIndexMaps[2][name] = 7, SharedFormulaIndexes[7] = name and
                    // columnIndexes[7] = 1.
                    if (localNames || addScopeName)
                    {
                        if (localNames)
                        {
                            // check if DefinedName exists or not, if exists than update other wise add.
                            if (!this.columnIndexMaps[sheetIndex + 1].ContainsKey(defName))
                            {
                                this.columnIndexMaps[sheetIndex + 1].Add(defName, this.SharedFormulaIndexes.Count);
                                this.SharedFormulaIndexes.Add(defName);
                                this.columnIndexes.Add((localNames || addScopeName) ? sheetIndex : (short)(-1));
                            }
                        }
                        else
                        {
                            // A global def that is internally referenced is kept with the current sheet.
                            if (!this.columnIndexMaps[sheetIndex + 1].ContainsKey(defName))
                            {
                                this.columnIndexMaps[sheetIndex + 1].Add(defName, this.SharedFormulaIndexes.Count);
                                this.SharedFormulaIndexes.Add(defName);
                                this.columnIndexes.Add(sheetIndex);
                            }
                        }
                    }
                    else  // Add any global defs that refers to a global and externam sheets.
                    {
                        // A global name that does not reference this sheet goes to slot 0 with
                        // sheet index -1. The map check keeps it from being added again when a
                        // later sheet lists it.
                        if (!this.columnIndexMaps[0].ContainsKey(defName))
                        {
                            this.columnIndexMaps[0].Add(defName, this.SharedFormulaIndexes.Count);
                            this.SharedFormulaIndexes.Add(defName);
                            this.columnIndexes.Add((short)(-1));
                        }
                    }
                }
                else // Add only the global defs with no scope names, in a single worksheet workbook.
                {
                    // check if DefinedName exists or not, if exists than update other wise add.
                    if (!this.columnIndexMaps[0].ContainsKey(defName))
                    {
                        this.columnIndexMaps[0].Add(defName, this.SharedFormulaIndexes.Count);
                        this.SharedFormulaIndexes.Add(defName);
                        this.columnIndexes.Add((short)(-1));
                    }
                }
            }
        }
    }

    private FarPoint.CalcEngine.Expression ConvertFormulaToExpression(SheetExpression exp, int row, int col, ISheetDataModel dataModel)
    {
        // Round-trips a sheet expression through formula text, parsing it back with conversion to
        // the model. The result is null when the model is not a WorksheetDataModel or the
        // expression is null.
        WorksheetDataModel dm = dataModel as WorksheetDataModel;

        if (dm != null && exp != null)
        {
            string temp = dm._worksheet.UnParseFormula(exp.InnerExpression, row, col, true, true);
            return this.ParseFormulaExpression(temp, row, col, dataModel, true);
        }
        return null;
    }

    private System.Collections.Hashtable GetCachedTableData(ITableModelSupport dataModel)
    {
        // Single-entry cache keyed by model reference. Switching to another model discards the
        // previous table data and fetches anew.
        if (this.tableDataCache == null || this.tableDataCache.Item1 != dataModel)
            this.tableDataCache = new Tuple<ITableModelSupport, System.Collections.Hashtable>(dataModel, dataModel.GetAllTableData());
        return this.tableDataCache.Item2;
    }

    private System.Collections.Hashtable GetCachedCustomNames(WorksheetDataModel dataModel)
    {
        // Same single-entry caching as the table data, applied to the worksheet's custom names.
        if (this.customNameCache == null || this.customNameCache.Item1 != dataModel)
            this.customNameCache = new Tuple<WorksheetDataModel, System.Collections.Hashtable>(dataModel, dataModel.GetCustomNames());
        return this.customNameCache.Item2;
    }

    private FarPoint.CalcEngine.Expression ParseFormulaExpression(string textStr, int row, int col, ISheetDataModel dataModel, bool convertToModel)
    {
        var worksheetModel = dataModel as WorksheetDataModel;
        if (worksheetModel != null)
        {
            // The parser runs in Excel 12 mode and receives every sheet's data model, so
            // cross-sheet references can resolve.
            var parser = new Parser();
            parser.IsExcel12 = true;
            Expression _temp;
            var dataModelList = new ArrayList();
            for (int i = 0; i < this.spreadControl.Sheets.Count; i++)
            {
                dataModelList.Add(this.spreadControl.Sheets[i].DataModel);
            }

            Hashtable customFunctions = worksheetModel != null ? worksheetModel.GetCustomFunctions() : null;
            Hashtable customNames = worksheetModel != null ? GetCachedCustomNames(worksheetModel) : null;
            ITableModelSupport tableSupport = worksheetModel as ITableModelSupport;
            Hashtable tables = null;
            if (tableSupport != null && tableSupport.TableRangeManager != null)
            {
                // When a table manager exists, the table containing (row, col) becomes the
                // parser's base table, and cached table data is supplied as well.
                parser.baseTable = tableSupport.TableRangeManager.Find(row, col);
                tables = GetCachedTableData(worksheetModel);
            }

            try
            {
                _temp = parser.Parse(textStr, row, col, convertToModel, customFunctions, customNames, dataModelList, tables);
            }
            catch (System.Exception)
            {
                // Any parse exception yields a reference-error expression instead of propagating.
                _temp = new ErrorExpression(CalcError.Reference);
            }
            return _temp;
        }
        return null;
    }

    /// <summary>
    ///  Get reference style of sheet.
    /// </summary>
    /// <param name="index"> sheet Index</param>
    /// <param name="refmode1">refrence style mode</param>
    /// <returns>true if success</returns>
    public bool ExcelGetRefMode(short index, ref int refmode1)
    {
        ReferenceStyle refStyle = this.spreadControl.Sheets[index].ReferenceStyle;
        // Reports 0 for R1C1 style and 1 for every other reference style.
        refmode1 = refStyle != ReferenceStyle.R1C1 ? 1 : 0;
        return true;
    }

    private void ExpandParentGroups(SheetView sheet, byte level, int dim, bool isRow)
    {
        // Walks outward from level + 1, looking at each level for the group that contains dim - 1.
        // It stops at the first group whose every index is collapsed and expands it, or stops when
        // no group is found at the next level.
        bool noBlockFound = false;
        int nextLevel = level + 1;

        RangeGroupInfo group = null;

        do
        {
            group = sheet.RangeGroupModel.FindGroup(nextLevel, dim - 1, isRow);
            if (group != null)
            {
                //look for group where start and entire group are collapsed.
                bool goOtherWay = true;

                // The loop ends early at the first index that is not collapsed.
                for (int i = group.Start; i <= group.End && goOtherWay; i++)
                {
                    bool collapsed = (bool)sheet.RangeGroupModel.IsCollapsed(i, isRow);
                    if (!collapsed)
                    {
                        goOtherWay = false;
                    }
                }

                noBlockFound = goOtherWay;
                nextLevel++;
            }
        } while (group != null && !noBlockFound);
        
        // Expansion happens only when a fully collapsed group was found, and only at that group's
        // level.
        if(noBlockFound && group != null)
        {
            sheet.RangeGroupModel.ExpandGroup(group.Level, dim - 1, isRow, false);
        }
    }

    private void ExpandRangeGroup(SheetView sheet, byte level, int dim, bool isRow)
    {
        // Expands the group one level below `level` that contains index dim - 1, addressing it by
        // its End index.
        RangeGroupInfo group = sheet.RangeGroupModel.FindGroup(level + 1, dim - 1, isRow);
        if (group != null)
        {
            sheet.RangeGroupModel.ExpandGroup(group.Level, group.End, isRow, false);
        }
    }

    #endregion //Private Methods
}
