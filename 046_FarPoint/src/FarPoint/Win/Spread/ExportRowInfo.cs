/*
 * Describes one exported row and supplies its cells in two parts: the row-header (left) columns
 * and the data (right) columns. The constructor fixes the row's style, height and visibility
 * through ExportOptions, and SetExtent and SetFormat adjust each side's column range and bounds.
 * GetExportCells builds a cached list of non-empty cells once; GetExportCellsEnumerators hands out
 * fresh CellEnumerators instead. A CellEnumerator advances through side-relative columns, taking
 * candidates from a ColumnScanner when the exporter supplies one, or else from model searches or a
 * plain column walk, and merges in border range columns. It builds each cell's value, formula and
 * style only when Current is read.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Excel;
    using FarPoint.Win;
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    internal class ExportRowInfo : IExportExcelRowInfo1, IExportExcelRowInfo
    {
        private SheetExporter exporter;
        private int modelRow;
        private int rowIndex;
        private bool isHeaderRow;
        /// <summary>
        /// Internal because CellEnumerator and exporter code read styleIndex directly; -1 means the
        /// row has no style of its own.
        /// </summary>
        internal StyleInfo rowStyle;
        internal int styleIndex;
        private int height;
        private bool isHidden;
        private byte outlineLevel;
        private bool isZeroHeight;
        private bool isCollapsed;
        /// <summary>
        /// Each flag becomes the visitEveryColumn argument for its side in CreateCellEnumerator.
        /// </summary>
        internal bool hasLeftCells;
        internal bool hasRightCells;
        private bool rowOption;
        private int leftStart;
        private int leftEnd;
        private int rightStart;
        private int rightEnd;
        /// <summary>
        /// Handed to the scanner in CellEnumerator.Reset, so a change takes effect on the next
        /// Reset.
        /// </summary>
        private SheetExporter.ColumnBounds leftBounds;
        private SheetExporter.ColumnBounds rightBounds;
        internal bool hasRowOverride;
        private bool leftEnabled;
        private bool rightEnabled;
        /// <summary>
        /// Null until the first GetExportCells call, then reused by later calls.
        /// </summary>
        private List<IExportExcelCellInfo> exportCells;

        /// <summary>
        /// Start and end are inclusive side-relative columns. A CellEnumerator copies them when it
        /// is constructed, so a call made after CreateCellEnumerator does not reach that
        /// enumerator.
        /// </summary>
        internal void SetExtent(bool left, int start, int end, bool enabled)
        {
            if (left)
            {
                this.leftStart = start;
                this.leftEnd = end;
                this.leftEnabled = enabled;
            }
            else
            {
                this.rightStart = start;
                this.rightEnd = end;
                this.rightEnabled = enabled;
            }
        }

        internal void SetFormat(bool left, SheetExporter.ColumnBounds bounds)
        {
            if (left)
            {
                this.leftBounds = bounds;
            }
            else
            {
                this.rightBounds = bounds;
            }
        }

        /// <summary>
        /// The -1 extents set first are replaced below by ranges covering the whole side.
        /// </summary>
        public ExportRowInfo(SheetExporter exporter, int modelRow, int rowIndex, bool isHeaderRow)
        {
            this.styleIndex = -1;
            this.height = -1;
            this.leftStart = -1;
            this.leftEnd = -1;
            this.rightStart = -1;
            this.rightEnd = -1;
            this.leftEnabled = true;
            this.rightEnabled = true;
            this.exporter = exporter;
            this.modelRow = modelRow;
            this.rowIndex = rowIndex;
            this.isHeaderRow = isHeaderRow;
            this.leftStart = 0;
            // For example, with 2 row-header columns the left extent is 0..1.
            this.leftEnd = exporter.RowHeaderColumns - 1;
            this.rightStart = 0;
            this.rightEnd = exporter.DataColumns - 1;
            // Yields the style index that the size query below takes, so this call must come
            // first.
            this.exporter.ExportOptions.m_cn(exporter, modelRow, isHeaderRow, out this.rowOption, out this.hasLeftCells, out this.hasRightCells, out this.styleIndex, out this.rowStyle);
            // When the data area is omitted the size query is skipped: height stays -1 and the row
            // is not hidden, unless zero height was set earlier.
            if (!exporter.OmitDataArea)
            {
                this.hasRowOverride = this.exporter.ExportOptions.m_bv(exporter, modelRow, true, isHeaderRow, this.styleIndex, out this.height, out this.isHidden, out this.outlineLevel, out this.isZeroHeight, out this.isCollapsed);
            }
            // A zero-height row is always reported hidden, and a stored height of exactly 0
            // becomes -1, the same value as an unset height.
            if (this.isZeroHeight)
            {
                this.isHidden = true;
                if (this.height == 0)
                {
                    this.height = -1;
                }
            }
        }

        public int RowIndex
        {
            get { return this.rowIndex; }
        }

        public int StyleIndex
        {
            get { return this.styleIndex; }
        }

        public int Height
        {
            get { return this.height; }
        }

        public bool IsHidden
        {
            get { return this.isHidden; }
        }

        public byte OutLineLevel
        {
            get { return this.outlineLevel; }
        }

        public bool IsZeroHeight
        {
            get { return this.isZeroHeight; }
        }

        public bool IsCollapsed
        {
            get { return this.isCollapsed; }
        }

        /// <summary>
        /// Row-header cells come before data cells in the list. Data cells are skipped when the
        /// data area is omitted, or when _h is set and this is not a column-header row. An empty
        /// list returns null rather than an empty array, and every call copies the cached list into
        /// a new array.
        /// </summary>
        public IExportExcelCellInfo[] GetExportCells()
        {
            if (this.exportCells == null)
            {
                this.exportCells = new List<IExportExcelCellInfo>();
                if (this.exporter.ExportOptions.p_l)
                {
                    this.CollectCells(true, this.exportCells);
                }
                if (!this.exporter.OmitDataArea && (!this.exporter.ExportOptions._h || this.isHeaderRow))
                {
                    this.CollectCells(false, this.exportCells);
                }
            }
            if (this.exportCells.Count <= 0)
            {
                return null;
            }
            return this.exportCells.ToArray();
        }

        /// <summary>
        /// Each call creates new enumerators, and these are not filtered, so they also visit cells
        /// with no value, formula or style.
        /// </summary>
        public IEnumerator<IExportExcelCellInfo>[] GetExportCellsEnumerators()
        {
            List<IEnumerator<IExportExcelCellInfo>> source = new List<IEnumerator<IExportExcelCellInfo>>();
            if (this.exporter.ExportOptions.p_l)
            {
                source.Add(this.CreateCellEnumerator(true, true));
            }
            source.Add(this.CreateCellEnumerator(false, true));
            if (source.Count <= 0)
            {
                return null;
            }
            return source.ToArray();
        }

        /// <summary>
        /// Reading Current runs the cell query for every visited column; only cells with a formula,
        /// a value or a style index other than -1 are kept.
        /// </summary>
        private void CollectCells(bool rowHeader, List<IExportExcelCellInfo> cells)
        {
            CellEnumerator enumerator = this.CreateCellEnumerator(rowHeader, true);
            while (enumerator.MoveNext())
            {
                IExportExcelCellInfo current = enumerator.Current;
                if ((current.CellFormula != null) || (current.CellValue != null) || (current.StyleIndex != -1))
                {
                    cells.Add(current);
                }
            }
            enumerator.Dispose();
        }

        internal CellEnumerator CreateCellEnumerator(bool rowHeader, bool includeSpans)
        {
            // The side's hasLeftCells or hasRightCells flag is passed on, so that flag decides
            // whether every column of that side is visited.
            return new CellEnumerator(this, rowHeader, rowHeader ? this.hasLeftCells : this.hasRightCells, includeSpans);
        }

        /// <summary>
        /// column is a side-relative position; exportColumn adds columnOffset to it. rangeIndex and
        /// rangeOffset track progress through the border ranges, and itemIndex tracks progress
        /// through exportedItems.
        /// </summary>
        public class CellEnumerator : IEnumerator<IExportExcelCellInfo>, IDisposable, IEnumerator
        {
            private int startColumn;
            private ExportRowInfo row;
            private ExportCell current;
            private bool isFirst;
            private bool hasCurrent;
            private int column;
            private bool spanStarted;
            private int itemIndex;
            private int exportColumn;
            private bool isViewMode;
            private CellRange[] borderRanges;
            private IBorder[] borders;
            private int rangeIndex;
            private int rangeOffset;
            private bool isRowHeader;
            private bool isColumnHeader;
            private bool visitEveryColumn;
            private bool rowOption;
            private bool dataOnly;
            private bool useViewOrder;
            private bool additionalOption;
            private SheetView sheet;
            private int modelRow;
            private int viewRow;
            private int columnCount;
            private int columnEnd;
            private ISheetStyleModel styleModel;
            private ISheetDataModel dataModel;
            private ArrayList exportedItems;
            private int columnOffset;
            private int rowOffset;
            private bool mapColumns;
            private SheetExporter.ColumnScanner scanner;
            private bool scannerStarted;
            private int scannerColumn;
            private bool hasRowStyle;
            private bool enabled;
            private bool includeSpans;

            public CellEnumerator(ExportRowInfo row, bool isRowHeader, bool visitEveryColumn, bool includeSpans)
            {
                this.isFirst = true;
                this.column = -1;
                this.itemIndex = -1;
                this.exportColumn = -1;
                this.row = row;
                this.isRowHeader = isRowHeader;
                this.visitEveryColumn = visitEveryColumn;
                this.includeSpans = includeSpans;
                this.isViewMode = row.exporter.ExportOptions._av == ExcelExportOptions.ViewModes.b;
                row.exporter.GetBorderRanges(isRowHeader, row.isHeaderRow, row.modelRow, out this.borderRanges, out this.borders);
                this.isColumnHeader = row.isHeaderRow;
                this.rowOption = row.rowOption;
                this.dataOnly = row.exporter.ExportOptions.p_h;
                this.useViewOrder = row.exporter.ExportOptions.p_i;
                this.additionalOption = row.exporter.ExportOptions.p_j;
                this.sheet = row.exporter.View;
                this.modelRow = row.modelRow;
                // Model and view row are the same unless view order is used on a non-header row.
                this.viewRow = (this.useViewOrder && !this.isColumnHeader) ? this.sheet.GetViewRowFromModelRow(this.modelRow) : this.modelRow;
                this.styleModel = row.exporter.GetStyleModel(isRowHeader, row.isHeaderRow);
                this.dataModel = row.exporter.GetDataModel(isRowHeader, row.isHeaderRow);
                this.exportedItems = row.exporter.ExportedItems;
                // Data columns are moved past the row-header columns: with 1 row-header column,
                // side column 3 becomes export column 4.
                this.columnOffset = isRowHeader ? 0 : row.exporter.RowHeaderColumns;
                this.rowOffset = this.isColumnHeader ? 0 : row.exporter.ColumnHeaderRows;
                this.startColumn = isRowHeader ? row.leftStart : row.rightStart;
                this.columnCount = isRowHeader ? row.exporter.RowHeaderColumns : row.exporter.DataColumns;
                // Stored one past the inclusive extent end, so comparisons with it use strict
                // less-than.
                this.columnEnd = (isRowHeader ? row.leftEnd : row.rightEnd) + 1;
                this.enabled = isRowHeader ? row.leftEnabled : row.rightEnabled;
                // When set, scanner results are model columns that get converted to view columns
                // before use.
                this.mapColumns = !isRowHeader && (this.useViewOrder && this.sheet.Models.IsAnyColumnViewIndexSet());
                this.hasRowStyle = !isRowHeader && this.row.styleIndex != -1;
                this.scanner = row.exporter.GetSegment(isRowHeader, row.isHeaderRow);
                // A data row that has a row formula visits every column, so every column gets a
                // cell and not just the non-empty ones.
                if ((((!this.dataOnly && (this.scanner != null)) && ((this.scanner.DataReader != null) && !this.isRowHeader)) && (!this.isColumnHeader && (this.modelRow < this.dataModel.RowCount))) && this.scanner.DataReader.HasRowGotRowFormula(this.modelRow))
                {
                    this.visitEveryColumn = true;
                }
                // Sets the start position and primes the scanner; the first MoveNext advances from
                // here.
                this.Reset();
            }

            public IExportExcelCellInfo Current
            {
                get
                {
                    // The cell is built once per position; MoveNext clears it again. Before the
                    // first MoveNext, or after the end, the result is null.
                    if (this.hasCurrent)
                    {
                        if (this.current == null)
                        {
                            object value = null;
                            object formula = null;
                            int cellStyleIndex = -1;
                            CellRange range;
                            IBorder border;
                            this.GetBorderRange(out range, out border);
                            this.row.exporter.ExportOptions.m_co(this.sheet, this.modelRow, this.column, range, border, this.styleModel, this.dataModel, this.rowOffset, this.columnOffset, this.isRowHeader, this.isColumnHeader, this.useViewOrder, this.dataOnly, this.rowOption, this.additionalOption, this.visitEveryColumn, this.hasRowStyle, this.exportedItems, out value, out formula, out cellStyleIndex, this.viewRow);
                            this.current = new ExportCell(this.row.rowIndex, this.exportColumn, value, formula, cellStyleIndex);
                        }
                        return this.current;
                    }
                    return null;
                }
            }

            /// <summary>
            /// Uses the same position, border range and model inputs as Current, without the row
            /// offset and without building a cell; false when not positioned.
            /// </summary>
            internal bool IsDisplayed()
            {
                if (this.hasCurrent)
                {
                    CellRange range;
                    IBorder border;
                    this.GetBorderRange(out range, out border);
                    return this.row.exporter.ExportOptions.m_cr(this.sheet, this.modelRow, this.column, range, border, this.styleModel, this.dataModel, this.columnOffset, this.isRowHeader, this.isColumnHeader, this.useViewOrder, this.dataOnly, this.rowOption, this.additionalOption, this.visitEveryColumn, this.hasRowStyle, this.exportedItems);
                }
                return false;
            }

            /// <summary>
            /// The range at rangeIndex is returned only when the current column is the position in
            /// that range last recorded by NextSpanColumn. For example, with range Column 2 and
            /// rangeOffset 1 it matches column 3; for any other column both outputs are null.
            /// </summary>
            private void GetBorderRange(out CellRange range, out IBorder border)
            {
                range = null;
                border = null;
                if ((this.borderRanges != null) && ((this.rangeIndex >= 0) && (this.rangeIndex < this.borderRanges.Length)))
                {
                    range = this.borderRanges[this.rangeIndex];
                    if ((range.Column + this.rangeOffset) == this.column)
                    {
                        border = this.borders[this.rangeIndex];
                    }
                    else
                    {
                        range = null;
                        return;
                    }
                }
            }

            /// <summary>
            /// Returns the export-coordinate column, which already includes columnOffset, or -1
            /// when not positioned.
            /// </summary>
            internal int CurrentColumn
            {
                get
                {
                    if (this.hasCurrent)
                    {
                        return this.exportColumn;
                    }
                    return -1;
                }
            }

            /// <summary>
            /// Moves the position directly without changing hasCurrent; the next MoveNext continues
            /// its search from this column.
            /// </summary>
            internal void SetPosition(int column, int index)
            {
                this.column = column;
                this.itemIndex = index;
            }

            public void Dispose()
            {
            }

            object IEnumerator.Current
            {
                get { return this.Current; }
            }

            /// <summary>
            /// The first call always advances. Once a call returns false, later calls keep
            /// returning false until Reset.
            /// </summary>
            public bool MoveNext()
            {
                this.current = null;
                if (this.isFirst)
                {
                    this.isFirst = false;
                }
                else if (!this.hasCurrent)
                {
                    return false;
                }
                if (this.scanner != null)
                {
                    this.column = this.NextScannedColumn(this.column);
                }
                else
                {
                    this.column = this.NextColumn(this.column);
                }
                this.hasCurrent = this.column != -1;
                return this.hasCurrent;
            }

            /// <summary>
            /// With visitEveryColumn, every column is returned in turn, and NextSpanColumn is still
            /// called only to keep the range position in step. Otherwise the scanner is advanced
            /// until it lies beyond column, then the smaller of the scanner and span candidates is
            /// returned. For example, with column 2, span candidate 3 and scanner at 5, the result
            /// is 3; on the next call the scanner at 5 already lies beyond 3, so it is not
            /// advanced.
            /// </summary>
            private int NextScannedColumn(int column)
            {
                if (this.visitEveryColumn)
                {
                    this.NextSpanColumn(column);
                    int next = column + 1;
                    if (next >= this.columnCount)
                    {
                        next = -1;
                    }
                    if (next != -1)
                    {
                        this.exportColumn = next + this.columnOffset;
                    }
                    return next;
                }
                int spanColumn = -1;
                if (this.includeSpans)
                {
                    spanColumn = this.NextSpanColumn(column);
                    if (spanColumn >= this.columnCount)
                    {
                        spanColumn = -1;
                    }
                }
                int modelColumn = -1;
                // A disabled side never advances the scanner, and Reset left scannerColumn at -1,
                // so only span columns can be returned.
                if (this.enabled)
                {
                    // The first advance primes the scanner; without it the loop below would
                    // compare against the -1 left by Reset and stop at once.
                    if (!this.scannerStarted)
                    {
                        modelColumn = this.scanner.AdvanceColumn();
                        this.scannerStarted = true;
                        this.scannerColumn = (this.mapColumns && (modelColumn != -1)) ? this.sheet.GetViewColumnFromModelColumn(modelColumn) : modelColumn;
                    }
                    while ((this.scannerColumn != -1) && (this.scannerColumn <= column))
                    {
                        modelColumn = this.scanner.AdvanceColumn();
                        this.scannerColumn = (this.mapColumns && (modelColumn != -1)) ? this.sheet.GetViewColumnFromModelColumn(modelColumn) : modelColumn;
                    }
                }
                if (spanColumn != -1)
                {
                    if ((this.scannerColumn == -1) || ((this.scannerColumn != -1) && (spanColumn < this.scannerColumn)))
                    {
                        this.exportColumn = spanColumn + this.columnOffset;
                        return spanColumn;
                    }
                    this.exportColumn = this.scannerColumn + this.columnOffset;
                    return this.scannerColumn;
                }
                if (this.scannerColumn != -1)
                {
                    this.exportColumn = this.scannerColumn + this.columnOffset;
                }
                return this.scannerColumn;
            }

            /// <summary>
            /// Returns -1 for rows past the data model's row count. The optimized search needs both
            /// models to implement IOptimizedEnumerationSupport, no view order and no
            /// visitEveryColumn, and it is not used for the corner (row header within column
            /// header) or, when rowOption is set, for the data side of a column-header row. Any
            /// other case walks column by column up to columnEnd.
            /// </summary>
            private int NextColumn(int column)
            {
                int next = -1;
                int columnData = -1;
                int columnStyle = -1;
                int cellData = -1;
                int cellStyle = -1;
                if (this.modelRow >= this.dataModel.RowCount)
                {
                    return -1;
                }
                bool optimized = (!this.isRowHeader || !this.isColumnHeader) && (!this.visitEveryColumn && !this.useViewOrder && ((this.dataModel is IOptimizedEnumerationSupport) && (this.styleModel is IOptimizedEnumerationSupport))) && (!this.rowOption || !this.isColumnHeader || this.isRowHeader);
                if (optimized)
                {
                    if (this.enabled && (column < this.columnEnd))
                    {
                        next = column;
                        IOptimizedEnumerationSupport dataSupport = (IOptimizedEnumerationSupport) this.dataModel;
                        IOptimizedEnumerationSupport styleSupport = (IOptimizedEnumerationSupport) this.styleModel;
                        // Searches from next; a hit at next+1 is treated as the nearest possible,
                        // so the style search below is skipped and the hit is reused.
                        cellData = dataSupport.NextNonEmptyColumnInRow(this.modelRow, next);
                        if (!this.dataOnly)
                        {
                            if ((cellData == -1) || (cellData > (next + 1)))
                            {
                                cellStyle = styleSupport.NextNonEmptyColumnInRow(this.modelRow, next);
                            }
                            else
                            {
                                cellStyle = cellData;
                            }
                        }
                        if ((cellData == -1) || (cellData > (next + 1)))
                        {
                            if (!this.dataOnly)
                            {
                                // Repeats the search with row -1; these results are kept as
                                // column-level candidates and merged with the cell candidates
                                // below.
                                columnData = dataSupport.NextNonEmptyColumnInRow(-1, next);
                                if ((columnData == -1) || (columnData > (next + 1)))
                                {
                                    columnStyle = styleSupport.NextNonEmptyColumnInRow(-1, next);
                                }
                                else
                                {
                                    columnStyle = columnData;
                                }
                            }
                        }
                        else
                        {
                            columnData = columnStyle = cellData;
                        }
                        // Keeps the lower of each candidate pair, then prefers the lower of data
                        // and style. For example, cellData 7, columnData 4 and cellStyle 5 give
                        // cellData 4 and next min(4, 5) = 4.
                        if (columnData != -1)
                        {
                            if ((cellData == -1) || (columnData < cellData))
                            {
                                cellData = columnData;
                            }
                        }
                        if (!this.dataOnly && (columnStyle != -1))
                        {
                            if ((cellStyle == -1) || (columnStyle < cellStyle))
                            {
                                cellStyle = columnStyle;
                            }
                        }
                        if (cellData != -1)
                        {
                            next = cellData;
                        }
                        else if (!this.dataOnly && (cellStyle != -1))
                        {
                            next = cellStyle;
                        }
                        else
                        {
                            next = -1;
                        }
                        if ((!this.dataOnly && (cellStyle != -1)) && (cellData != -1))
                        {
                            next = Math.Min(cellData, cellStyle);
                        }
                        // For column headers, exportedItems entries are used as export columns.
                        // When the candidate reaches the next entry, or there is no candidate, the
                        // position jumps to that entry. For example, with columnOffset 1,
                        // itemIndex -1 and entry 3, next becomes 2.
                        if (this.isColumnHeader && ((this.itemIndex + 1) < this.exportedItems.Count))
                        {
                            if (((next > -1) && ((next + this.columnOffset) >= ((int) this.exportedItems[this.itemIndex + 1]))) || (next == -1))
                            {
                                this.itemIndex++;
                                next = ((int) this.exportedItems[this.itemIndex]) - this.columnOffset;
                            }
                        }
                    }
                    if (this.includeSpans)
                    {
                        int spanColumn = this.NextSpanColumn(column);
                        if (spanColumn != -1)
                        {
                            if (next == -1)
                            {
                                next = spanColumn;
                            }
                            else
                            {
                                next = Math.Min(spanColumn, next);
                            }
                        }
                    }
                }
                else
                {
                    // Still advances the range position even though every column is returned
                    // anyway.
                    this.NextSpanColumn(column);
                    if (this.enabled && (column < this.columnEnd))
                    {
                        next = column + 1;
                    }
                }
                // Candidates from spans or exportedItems can pass the side's width, so they are
                // cut to -1 here.
                if (next >= this.columnCount)
                {
                    next = -1;
                }
                if (next != -1)
                {
                    this.exportColumn = next + this.columnOffset;
                }
                return next;
            }

            /// <summary>
            /// Returns the next column, after column, that lies inside a border range, or -1 when
            /// the ranges are used up. Ranges ending at or before that column are skipped, and
            /// rangeOffset records the position inside the current range. For example, with range
            /// Column 5 and ColumnCount 3: column 1 gives 5, column 5 gives 6, and column 7 moves
            /// on to the next range.
            /// </summary>
            private int NextSpanColumn(int column)
            {
                if ((this.borderRanges != null) && (this.rangeIndex < this.borderRanges.Length))
                {
                    int next = column + 1;
                    CellRange range = this.borderRanges[this.rangeIndex];
                    // On the first call, a start that lies past the range's first column backs up
                    // to that first column. For example, with range Column 1 and column 2, the
                    // result is 1, which is earlier than the start.
                    if (!this.spanStarted && (next > range.Column))
                    {
                        next = range.Column;
                    }
                    this.spanStarted = true;
                    if (next >= (range.Column + range.ColumnCount))
                    {
                        do
                        {
                            this.rangeIndex++;
                            if (this.rangeIndex >= this.borderRanges.Length)
                            {
                                return -1;
                            }
                            range = this.borderRanges[this.rangeIndex];
                        }
                        while ((range != null) && (next >= (range.Column + range.ColumnCount)));
                        this.rangeOffset = 0;
                    }
                    if (next <= (range.Column + this.rangeOffset))
                    {
                        return (range.Column + this.rangeOffset);
                    }
                    this.rangeOffset = next - range.Column;
                    return next;
                }
                return -1;
            }

            /// <summary>
            /// Lets the caller read or move the exportedItems position that the column-header
            /// search depends on.
            /// </summary>
            internal int CurrentIndex
            {
                get { return this.itemIndex; }
                set { this.itemIndex = value; }
            }

            public void Reset()
            {
                this.current = null;
                this.isFirst = true;
                this.hasCurrent = false;
                // One before the start column, so that the first advance can return startColumn
                // itself.
                this.column = this.startColumn - 1;
                this.itemIndex = -1;
                this.rangeIndex = 0;
                this.rangeOffset = 0;
                // The scanner is only reset with this side's bounds when the side is enabled;
                // scannerColumn -1 with scannerStarted false makes the next advance prime it
                // again.
                if (this.scanner != null)
                {
                    if (this.enabled)
                    {
                        this.scanner.Reset(this.modelRow, this.isRowHeader ? this.row.leftBounds : this.row.rightBounds, this.hasRowStyle, true);
                    }
                    this.scannerStarted = false;
                    this.scannerColumn = -1;
                }
            }
        }
    }
}
