/*
 * Builds the Windows Forms DataObject for copying or cutting cells, taking the range from the
 * argument, an active chart, the last selection or the active cell. A row or column of -1 means
 * whole columns or whole rows, and turns on header, footer, filter-bar and corner capture as the
 * first view's ClipboardOptions allow. The copy option picks the payloads: tab-separated text, a
 * CellInfoRange of values, formulas and styles, and entries for charts, range groups, tables, and
 * row, column and sort settings. Fast worksheet enumerators and a copy command may fill parts
 * first, and flags keep the later per-cell pass from repeating them. ReferenceStyle is switched
 * while formulas are read, then restored.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Text;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;
using FarPoint.CalcEngine;
using System.Globalization;
using FarPoint.Excel;
using FarPoint.Win;


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the distributable component that contains a sheet.
    /// </summary>
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2,
        ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport,
        IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Returns the clipboard payload for a copy (isCut false) or a cut (isCut true). A null
        /// range lets the method pick the source itself. Otherwise the range's Row, Column and
        /// counts are used as given, with -1 in Row or Column standing for whole columns or whole
        /// rows. charts is passed by reference so chart collection can add the charts it copies to
        /// the caller's list. The DataObject starts empty and gains only the entries that the copy
        /// option allows.
        /// </summary>
        internal DataObject CreateClipboardDataObject(bool isCut, CellRange range, ClipboardCopyOptions copyOptions, ref List<SpreadChart> charts, bool reserved = false)
        {
            // row, column, rowCount and columnCount keep the raw source bounds, where -1 marks
            // whole rows or columns. The header decisions and several later calls still read them
            // in that raw form.
            int row, column, rowCount, columnCount;
            // firstRow, rowsToCopy, firstColumn and columnsToCopy hold the same bounds with each
            // -1 expanded to real indexes and counts, and they drive every loop over the copied
            // cells.
            int firstRow, rowsToCopy, firstColumn, columnsToCopy;
            // value, the style variables, note, tag, the parse-format pair, span and
            // conditionalFormats are scratch values shared by the header, footer, corner and cell
            // loops. Each loop sets them through its switches before it tests whether a CellInfo
            // is worth creating.
            object value;
            StyleInfo cellStyle, rowStyle, columnStyle;
            SparklineInfo sparkline;
            string formula = null;
            string note;
            // errorText is only assigned in the row-header, row-setting and cell passes, so the
            // column-header cells, which are built before those passes, see it as null.
            string errorText = null;
            // Sticky-note style, fetched in the cell pass only for cells whose note text is not
            // empty.
            FarPoint.Win.Spread.DrawingSpace.StickyNoteStyleInfo noteStyle = null;
            object tag;
            string parseFormat;
            IFormatProvider formatProvider;
            IParseFormatSupport parseSupport;
            int modelRow, modelColumn;
            CellRange span;
            // A span of 1 by 1 means the cell is not merged. Only the anchor cell of a span
            // receives the span's real row and column counts.
            int rowSpan = 1;
            int columnSpan = 1;
            ClipboardOptions clipboardOptions;
            bool copyRowHeaders, copyColumnHeaders, copyFilterBar;
            // Set when no range is given and the owning control's active windowless object is a
            // chart element. In that case only chart data is copied and the method returns early.
            bool chartsOnly = false;
            // Owning control from GetFirstOwnerSpread, typed RalraNo. When it is null, the
            // chart-only check, chart collection and the worksheet copy command are all skipped.
            RalraNo spread = this.GetFirstOwnerSpread();
            bool copyColumnFooters, copySheetCorner;
            ConditionalFormat[] conditionalFormats = null;
            // Filled step by step below. Each payload is keyed by the full name of its type, or by
            // the object's own type for SetData calls without a format, so the paste side can look
            // it up.
            var dataObject = new DataObject();
            string text;
            // Cells whose values must not be written again. Password cells are added as they are
            // blanked, and the header text export receives the same list.
            List<System.Drawing.Point> copiedCells;
            // Gates every use of copiedCells, because the list is only allocated for a full copy.
            bool trackCopiedCells;
            // An explicit range wins over the selection and the active cell. Its bounds are taken
            // as they are, so callers pass -1 to request whole rows or whole columns.
            if (range != null)
            {
                row = range.Row;
                column = range.Column;
                rowCount = range.RowCount;
                columnCount = range.ColumnCount;
            }
            else if (spread != null && IsChartElement(spread.ActiveWindowlessObject))
            {
                chartsOnly = true;
                row = -1;
                column = -1;
                columnCount = -1;
                rowCount = -1;
            }
            else if (selectionModel.Count > 0)
            {
                var lastSelection = selectionModel[selectionModel.Count - 1];
                row = lastSelection.Row;
                column = lastSelection.Column;
                rowCount = lastSelection.RowCount;
                columnCount = lastSelection.ColumnCount;
                ResolveSpanAnchor(row, column, ref rowCount, ref columnCount);
                CopyCellRanges = new CellRange[] { new CellRange(row, column, rowCount, columnCount) };
            }
            else
            {
                row = ActiveRowIndex;
                column = ActiveColumnIndex;
                rowCount = 1;
                columnCount = 1;
                CopyCellRanges = new CellRange[] { new CellRange(row, column, rowCount, columnCount) };
            }
            // The copy bounds start as the source bounds. The -1 cases are expanded just below,
            // while row and column keep their -1 markers for the header decisions.
            firstRow = row;
            rowsToCopy = rowCount;
            firstColumn = column;
            columnsToCopy = columnCount;
            // Every header kind and the filter bar are allowed unless a view exists, in which case
            // the first view's ClipboardOptions decide.
            clipboardOptions = ClipboardOptions.AllHeadersAndFilterBar;
            if (spreadViews.Count > 0)
            {
                clipboardOptions = ((FarPoint.Win.Spread.SpreadView)spreadViews[0]).ClipboardOptions;
            }
            // Row headers only go with whole rows (column == -1), and column headers and the
            // filter bar only with whole columns (row == -1). For example, selecting all of column
            // C gives row -1 and column 2. With AllHeadersAndFilterBar, copyColumnHeaders and
            // copyFilterBar are then true and copyRowHeaders is false.
            copyRowHeaders = column == -1 && (clipboardOptions & ClipboardOptions.RowHeaders) == ClipboardOptions.RowHeaders;
            copyColumnHeaders = row == -1 && (clipboardOptions & ClipboardOptions.ColumnHeaders) == ClipboardOptions.ColumnHeaders;
            copyFilterBar = row == -1 && (clipboardOptions & ClipboardOptions.FilterBar) == ClipboardOptions.FilterBar;
            // Column footers have no option of their own and are copied exactly when column
            // headers are.
            copyColumnFooters = copyColumnHeaders;
            // The sheet corner needs both -1 markers and every flag in AllHeaders, so it is only
            // taken for a whole-sheet copy.
            copySheetCorner = column == -1 && row == -1 && (clipboardOptions & ClipboardOptions.AllHeaders) == ClipboardOptions.AllHeaders;
            // A -1 start expands to the full data model. For a whole-column copy on a sheet whose
            // data model has 500 rows, firstRow becomes 0 and rowsToCopy 500. Columns are expanded
            // the same way.
            if (firstRow == -1)
            {
                firstRow = 0;
                rowsToCopy = this.dataModel.RowCount;
            }
            if (firstColumn == -1)
            {
                firstColumn = 0;
                columnsToCopy = this.dataModel.ColumnCount;
            }
            // Only a full copy tracks which cells were already written. Other options leave the
            // list null, and the checks below test trackCopiedCells before they touch it.
            copiedCells = null;
            trackCopiedCells = false;
            if (copyOptions == ClipboardCopyOptions.All)
            {
                trackCopiedCells = true;
                copiedCells = new List<System.Drawing.Point>();
            }
            // The finally block empties and drops copiedCells on every exit, including the early
            // chart-only return.
            try
            {
                // Charts join the clipboard only for a full copy, only with an owning control
                // whose EnhancedShapeEngine feature is off, and only when the sheet has charts.
                if (copyOptions == ClipboardCopyOptions.All && spread != null && !spread.Features.EnhancedShapeEngine)
                {
                    if (ChartList != null && ChartList.Count > 0)
                    {
                        // A fresh CellRange is made so that expanding -1 bounds does not change
                        // the caller's object. originalRange keeps the argument for chart
                        // collection.
                        var originalRange = range;
                        range = range == null ? null : new CellRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
                        // Without an argument, the range is built from the bounds resolved above,
                        // which may still hold -1.
                        if (range == null)
                        {
                            range = new CellRange(row, column, rowCount, columnCount);
                        }
                        // A -1 row becomes the whole sheet height from RowCount. For example, row
                        // -1 on a 200-row sheet gives Row 0 and RowCount 200. Columns are handled
                        // the same way.
                        if (range.Row == -1)
                        {
                            range.Row = 0;
                            range.RowCount = RowCount;
                        }
                        if (range.Column == -1)
                        {
                            range.Column = 0;
                            range.ColumnCount = ColumnCount;
                        }
                        // range and dataObject are passed by reference, so chart collection may
                        // replace either one. From here range may be the normalized copy, and the
                        // column-settings block further down reuses it for its lock and sort
                        // checks.
                        CollectClipboardCharts(isCut, spread, originalRange, ref range, ref dataObject, ref charts);
                    }
                }
                // A chart selection carries only chart data. The finally block still runs on this
                // return.
                if (chartsOnly)
                {
                    return dataObject;
                }
                // Outline groups and the preview row count as formatting, so they are stored for
                // full copies and formatting-only copies.
                if ((copyOptions == ClipboardCopyOptions.All) ||
                    (copyOptions == ClipboardCopyOptions.Formatting))
                {
                    // Whole rows need both column and columnCount at -1, and whole columns need
                    // both row and rowCount at -1. In the whole-sheet case, row and column groups
                    // are copied over the full sheet.
                    var wholeRows = column == -1 && columnCount == -1;
                    var wholeColumns = row == -1 && rowCount == -1;
                    var wholeSheet = wholeRows && wholeColumns;
                    RangeGroupInfo rowGroups = null;
                    RangeGroupInfo columnGroups = null;
                    if (wholeSheet)
                    {
                        rowGroups = RangeGroupModel.GetCopy(0, RowCount, true);
                        columnGroups = RangeGroupModel.GetCopy(0, ColumnCount, false);
                    }
                    else if (wholeRows)
                    {
                        // For whole rows, the row groups of the selected rows are copied. The
                        // check skips a row bound that is still -1.
                        if (row != -1 && rowCount != -1)
                        {
                            rowGroups = RangeGroupModel.GetCopy(row, rowCount, true);
                        }
                    }
                    else if (wholeColumns && column != -1 && columnCount != -1)
                    {
                        // Column groups follow the same rule for a whole-column copy.
                        columnGroups = RangeGroupModel.GetCopy(column, columnCount, false);
                    }
                    // Stored only when at least one side has child groups. The array always holds
                    // two entries, row groups first, and either entry may be null.
                    if ((rowGroups != null && rowGroups.HasChildren()) || (columnGroups != null && columnGroups.HasChildren()))
                    {
                        dataObject.SetData(new RangeGroupInfo[] { rowGroups, columnGroups });
                    }
                    if ((copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting))
                    {
                        // Preview row settings travel only with a whole-sheet copy, and only while
                        // the preview row is visible.
                        if (wholeSheet && this.PreviewRowInfo.Visible)
                        {
                            dataObject.SetData(this.PreviewRowInfo);
                        }
                    }
                }
                // Text is built for full copies and both string copies. Values, Formulas and
                // Formatting produce no text entry.
                switch (copyOptions)
                {
                    case ClipboardCopyOptions.All:
                    case ClipboardCopyOptions.AsString:
                    case ClipboardCopyOptions.AsStringSkipHidden:
                        // Lines are written in this order: column-header rows, data rows, then
                        // column-footer rows. Cells are separated by tabs and each line ends with
                        // CRLF.
                        StringBuilder builder = new StringBuilder();

                        // Column-header text is built one header row at a time. When row headers
                        // are copied too, each line is shifted right by one tab per row-header
                        // column so it lines up with the data below.
                        if (copyColumnHeaders)
                        {
                            // row headers are by default exported by actually exporting their visual representations
                            for (int i = 0; i < columnHeaderDataModel.RowCount; i++)
                            {
                                // for column headers exclude row headers area
                                if (copyRowHeaders)
                                {
                                    // For example, with two row-header columns, each header line
                                    // starts with two tabs.
                                    for (int j = 0; j < rowHeaderDataModel.ColumnCount; j++)
                                    {
                                        builder.Append("\t");
                                    }
                                }
                                // Renders one header row across the copied columns. The
                                // skip-hidden flag follows AsStringSkipHidden, and copiedCells is
                                // passed along as well.
                                text = FarPoint.Win.Spread.Model.SpreadSerializer.BuildRangeText(this, i, firstColumn, 1, columnsToCopy, false, false, true, false, "\r\n", "\t", "\"", false, false, copyOptions == ClipboardCopyOptions.AsStringSkipHidden, false, true, copiedCells);
                                // Appended as returned; the padding and line-break checks that
                                // follow only act when the text is empty or lacks its line ending.
                                builder.Append(text);
                                // fill empty ranges with tabs (actual range size)
                                if (text.Length == 0 && columnsToCopy > 1)
                                    for (int j = 0; j < columnsToCopy; j++) builder.Append("\t");
                                // Each line must end with CRLF. Text that already ends with it
                                // gets no second one.
                                if (text.EndsWith("\r\n") == false)
                                    builder.Append("\r\n");
                            }
                        }
                        for (int i = firstRow; i < (firstRow + rowsToCopy); i++)
                        {
                            // AsStringSkipHidden drops rows that are hidden or have zero height.
                            // The other options keep every row in the range.
                            if (copyOptions != ClipboardCopyOptions.AsStringSkipHidden || (this.GetRowVisible(i) && this.GetRowHeight(i) != 0))
                            {
                                if (copyRowHeaders)
                                {
                                    // Row-header text for this row, covering every row-header
                                    // column from column 0.
                                    text = FarPoint.Win.Spread.Model.SpreadSerializer.ExportRangeTextFull(this, i, 0, 1, rowHeaderDataModel.ColumnCount, false, true, false, false, "\r\n", "\t", "\"", false, false, copyOptions == ClipboardCopyOptions.AsStringSkipHidden, false);
                                    builder.Append(text);
                                    // fill empty ranges with tabs (actual range size)
                                    if (text.Length == 0)
                                        for (int j = 0; j < rowHeaderDataModel.ColumnCount; j++) builder.Append("\t");
                                }
                                // The data cells of this row across the copied columns.
                                text = FarPoint.Win.Spread.Model.SpreadSerializer.ExportRangeTextFull(this, i, firstColumn, 1, columnsToCopy, false, false, false, false, "\r\n", "\t", "\"", false, false, copyOptions == ClipboardCopyOptions.AsStringSkipHidden, false);
                                builder.Append(text);
                                // Same empty-text padding as the header lines, one tab per copied
                                // column when more than one is copied.
                                if (text.Length == 0 && columnsToCopy > 1)
                                    for (int j = 0; j < columnsToCopy; j++) builder.Append("\t");
                                // Adds the line break unless the exported text already ends with
                                // one.
                                if (text.EndsWith("\r\n") == false || (String.IsNullOrEmpty(text) && i <= firstRow + rowsToCopy - 1))
                                    builder.Append("\r\n");
                            }
                        }
                        // Footer lines follow the data rows and use the same row-header padding.
                        if (copyColumnFooters)
                        {
                            // for each column footer row
                            for (int i = 0; i < ColumnFooterDataModel2.RowCount; i++)
                            {
                                // for column footers exclude row headers area
                                if (copyRowHeaders)
                                {
                                    for (int j = 0; j < rowHeaderDataModel.ColumnCount; j++)
                                    {
                                        builder.Append("\t");
                                    }
                                }
                                // Differs from the data-row call only in the fourth flag, which is
                                // set here for footer row i.
                                text = FarPoint.Win.Spread.Model.SpreadSerializer.ExportRangeTextFull(this, i, firstColumn, 1, columnsToCopy, false, false, false, true, "\r\n", "\t", "\"", false, false, copyOptions == ClipboardCopyOptions.AsStringSkipHidden, false);
                                builder.Append(text);
                                if (text.Length == 0 && columnsToCopy > 1)
                                    for (int j = 0; j < columnsToCopy; j++) builder.Append("\t");
                                if (text.EndsWith("\r\n") == false)
                                    builder.Append("\r\n");
                            }
                        }
                        // The finished text is stored, keyed by its own type, the string type.
                        dataObject.SetData(builder.ToString());
                        break;
                }
                // Tables to delete after a cut are only gathered here. They are removed at the
                // very end, after every payload has been built from the sheet.
                List<TableView> tablesToRemove = new List<TableView>();
                if ((copyOptions == ClipboardCopyOptions.All) ||
                     (copyOptions == ClipboardCopyOptions.Formatting))
                {
                    if (copyOptions == ClipboardCopyOptions.All)
                    {
                        // Tables are copied only in a full copy and only when the sheet has any.
                        // The raw bounds are passed, so -1 values reach GetTablesInRange as given.
                        if (TableModel.Count > 0)
                        {
                            List<ITableRange> tablesInRange = TableViewManager.GetTablesInRange(row, column, rowCount, columnCount);
                            if (tablesInRange != null && tablesInRange.Count > 0)
                            {
                                // The clipboard entry keeps the raw source row and column together
                                // with the table copies.
                                TableViewClipboardInfo tableClipInfo = new TableViewClipboardInfo(row, column);
                                List<TableView> tableCopies = new List<TableView>();
                                foreach (ITableRange tableRange in tablesInRange)
                                {
                                    // Only TableView ranges are copied; other ITableRange kinds in
                                    // the range are left out. Each one is cloned, and on a cut the
                                    // original is queued for removal.
                                    if (tableRange is TableView)
                                    {
                                        TableView tableCopy = ((ICloneable)tableRange).Clone() as TableView;
                                        tableCopies.Add(tableCopy);
                                        if (isCut)
                                            tablesToRemove.Add((TableView)tableRange);
                                    }
                                }
                                tableClipInfo.tables = tableCopies;
                                // Stored under the full type name of TableViewClipboardInfo.
                                dataObject.SetData(typeof(TableViewClipboardInfo).FullName, tableClipInfo);
                            }
                        }
                    }
                }
                // The structured CellInfoRange is built for every option except the two plain-text
                // ones.
                if (copyOptions != ClipboardCopyOptions.AsString && copyOptions != ClipboardCopyOptions.AsStringSkipHidden)
                {
                    // The grid is rowsToCopy by columnsToCopy and is indexed by offsets from
                    // firstRow and firstColumn. The anchor keeps the raw row and column, which may
                    // be -1.
                    var cellInfoRange = new CellInfoRange(rowsToCopy, columnsToCopy);
                    cellInfoRange.AnchorRow = row;
                    cellInfoRange.AnchorColumn = column;
                    // The previous style is restored in the finally block below, so the switch
                    // lasts only while formulas are read into the clipboard data.
                    var previousReferenceStyle = this.ReferenceStyle;
                    // Formulas read while this is set come out in the chosen style: A1 for a cut,
                    // R1C1 for a copy. R1C1 writes references as offsets from the cell that holds
                    // them, while A1 writes them as addresses.
                    if (isCut)
                    {
                        this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    }
                    else
                    {
                        this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                    }
                    try
                    {
                        // Recorded with the range so formula text can be read back in the same
                        // style.
                        cellInfoRange.ReferenceStyle = this.ReferenceStyle;
                        // Array formulas are kept here once per array range instead of in each
                        // member cell.
                        cellInfoRange.rangeFormulas = new Dictionary<GrapeCity.CalcEngine.RangeReference, string>();
                        // The filter bar is captured only for whole-column copies while
                        // AutoFilterState is FilterBar. It is a one-row range with one entry per
                        // copied column.
                        if (copyFilterBar && AutoFilterState == FarPoint.Win.Spread.AutoFilterMode.FilterBar)
                        {
                            cellInfoRange.FilterBarSettings = new CellInfoRange(1, columnsToCopy);
                            for (int j = firstColumn; j < (firstColumn + columnsToCopy); j++)
                            {
                                modelColumn = GetModelColumnFromViewColumn(j);
                                // Filter-bar styles are read from row 0 of the filter bar's own
                                // style model, at the model column.
                                StyleInfo filterBarStyle = this.FilterBar.styleModel.GetDirectInfo(0, modelColumn, null);
                                // Only the style is carried. Value, formula, note and tag are
                                // empty, and the view column j is recorded.
                                cellInfoRange.FilterBarSettings[0, j - firstColumn] = new CellInfo(null, filterBarStyle, string.Empty, null, null, 0, j, null, null, this, 1, 1, null, string.Empty);
                            }
                        }
                        if (copyColumnHeaders)
                        {
                            // Column headers get one grid row per header row and one column per
                            // copied column. ColumnSettings is a single row that the settings pass
                            // further down fills.
                            cellInfoRange.ColumnHeader = new CellInfoRange(columnHeaderDataModel.RowCount, columnsToCopy);
                            cellInfoRange.ColumnHeader.ReferenceStyle = cellInfoRange.ReferenceStyle;
                            cellInfoRange.ColumnSettings = new CellInfoRange(1, columnsToCopy);
                            // create CellInfo for every cell in the column header
                            for (int i = 0; i < columnHeaderDataModel.RowCount; i++)
                            {
                                for (int j = firstColumn; j < (firstColumn + columnsToCopy); j++)
                                {
                                    // View and model column order can differ, so each header read
                                    // uses the model column while the entry is stored at the view
                                    // offset.
                                    modelColumn = GetModelColumnFromViewColumn(j);
                                    // Header values are copied for full, values and formulas
                                    // copies. Formatting-only copies leave them null.
                                    if ((copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Values) || copyOptions == ClipboardCopyOptions.Formulas)
                                    {
                                        value = columnHeaderDataModel.GetValue(i, modelColumn);
                                    }
                                    else
                                    {
                                        value = null;
                                    }
                                    // Header formulas are read only for full and formulas copies,
                                    // and only from a header model that supports expressions.
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            if (columnHeaderDataModel is IExpressionSupport)
                                                formula = ((IExpressionSupport)columnHeaderDataModel).GetFormula(i, modelColumn);
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    // Style, note, tag, parse format, span and conditional formats
                                    // are formatting. They come only with full or formatting
                                    // copies, and other options clear them.
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            cellStyle = columnHeaderStyleModel.GetDirectInfo(i, modelColumn, null);
                                            note = columnHeaderDataModel.GetNote(i, modelColumn);
                                            tag = columnHeaderDataModel.GetTag(i, modelColumn);
                                            parseFormat = string.Empty;
                                            formatProvider = null;
                                            if (columnHeaderStyleModel is IParseFormatSupport)
                                            {
                                                parseSupport = (IParseFormatSupport)columnHeaderStyleModel;
                                                parseSupport.GetParseFormat(i, modelColumn, ref parseFormat, ref formatProvider);
                                            }
                                            // A span counts only on its anchor cell. For a header
                                            // span at row 0, column 2, one row by three columns,
                                            // cell (0, 2) gets columnSpan 3, while (0, 3) and (0,
                                            // 4) get 1.
                                            span = this.columnHeaderSpanModel.Find(i, modelColumn);
                                            if (span != null && span.Row == i && span.Column == modelColumn)
                                            {
                                                rowSpan = span.RowCount;
                                                columnSpan = span.ColumnCount;
                                            }
                                            else
                                            {
                                                rowSpan = 1;
                                                columnSpan = 1;
                                            }
                                            if (columnHeaderStyleModel is IConditionalFormatSupport)
                                            {
                                                conditionalFormats = ((IConditionalFormatSupport)columnHeaderStyleModel).GetConditionalFormats(i, modelColumn);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            };
                                            break;
                                        default:
                                            cellStyle = null;
                                            note = null;
                                            tag = null;
                                            parseFormat = string.Empty;
                                            formatProvider = null;
                                            rowSpan = 1;
                                            columnSpan = 1;
                                            conditionalFormats = null;
                                            break;
                                    }
                                    CellInfo headerCell = null;
                                    // An entry is created only when the cell carries something,
                                    // and a 1 by 1 copy always gets one. Cells that carry nothing
                                    // stay null in the grid.
                                    if (value != null ||
                                        (formula != null && formula.Length != 0) ||
                                        (note != null && note.Length != 0) ||
                                        (parseFormat != null && parseFormat.Length != 0) ||
                                        formatProvider != null ||
                                        tag != null ||
                                        cellStyle != null ||
                                        rowSpan != 1 ||
                                        columnSpan != 1 ||
                                        rowsToCopy == 1 && columnsToCopy == 1 ||
                                        conditionalFormats != null || string.IsNullOrEmpty(errorText) == false)
                                    {
                                        // The entry records the header row i and the view column
                                        // j.
                                        headerCell = new CellInfo(value, cellStyle, formula, note, tag, i, j, parseFormat, formatProvider, this, rowSpan, columnSpan, conditionalFormats, errorText);
                                    }
                                    // Stored at the offset of j from firstColumn.
                                    cellInfoRange.ColumnHeader[i, j - firstColumn] = headerCell;
                                }
                            }
                            // Header defaults, alternating row styles, and row and column settings
                            // are only taken when row headers are copied too, which with the flags
                            // above means a whole-sheet copy.
                            if (copyRowHeaders)
                            {
                                if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting)
                                {
                                    // Row and column -1 address the model's default style.
                                    cellInfoRange.ColumnHeader.DefaultStyle = columnHeaderStyleModel.GetDirectInfo(-1, -1, null);
                                    if (columnHeaderStyleModel != null && columnHeaderStyleModel.AltRowCount > 0)
                                    {
                                        // One entry per alternating row style of the header style
                                        // model, read by index.
                                        cellInfoRange.ColumnHeader.AltRowStyles = new StyleInfo[columnHeaderStyleModel.AltRowCount];
                                        for (int k = 0; k < columnHeaderStyleModel.AltRowCount; k++)
                                            cellInfoRange.ColumnHeader.AltRowStyles[k] = columnHeaderStyleModel.GetDirectAltRowInfo(k, null);
                                    }
                                }
                                // One entry per header row for row-level style, tag, formula and
                                // conditional formats, each read with column -1.
                                cellInfoRange.ColumnHeader.RowSettings = new CellInfoRange(columnHeaderDataModel.RowCount, 1);
                                // row sizes
                                for (int i = 0; i < columnHeaderDataModel.RowCount; i++)
                                {
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            rowStyle = columnHeaderStyleModel.GetDirectInfo(i, -1, null);
                                            tag = GetTag(i, -1);
                                            if (columnHeaderStyleModel is IConditionalFormatSupport)
                                            {
                                                conditionalFormats = ((IConditionalFormatSupport)columnHeaderStyleModel).GetConditionalFormats(i, -1);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            };
                                            break;
                                        default:
                                            rowStyle = null;
                                            tag = null;
                                            conditionalFormats = null;
                                            break;
                                    }
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            if (columnHeaderDataModel is IExpressionSupport)
                                                formula = ((IExpressionSupport)columnHeaderDataModel).GetFormula(i, -1);
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    // Row settings are stored only when there is something to
                                    // carry.
                                    if (rowStyle != null ||
                                        (formula != null && formula.Length > 0) ||
                                        tag != null ||
                                        conditionalFormats != null || string.IsNullOrEmpty(errorText) == false)
                                    {
                                        cellInfoRange.ColumnHeader.RowSettings[i, 0] = new CellInfo(null, rowStyle, formula, null, tag, i, -1, null, null, this, 1, 1, conditionalFormats, errorText);
                                    }
                                }
                                // Column settings here cover every column of the header model, not
                                // just the copied ones, and are indexed by absolute column.
                                cellInfoRange.ColumnHeader.ColumnSettings = new CellInfoRange(1, columnHeaderDataModel.ColumnCount);
                                // column sizes
                                for (int j = 0; j < columnHeaderDataModel.ColumnCount; j++)
                                {
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            columnStyle = columnHeaderStyleModel.GetDirectInfo(-1, j, null);
                                            tag = GetTag(-1, j);
                                            if (columnHeaderStyleModel is IConditionalFormatSupport)
                                            {
                                                conditionalFormats = ((IConditionalFormatSupport)columnHeaderStyleModel).GetConditionalFormats(-1, j);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            };
                                            break;
                                        default:
                                            columnStyle = null;
                                            tag = null;
                                            conditionalFormats = null;
                                            break;
                                    }
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            if (columnHeaderDataModel is IExpressionSupport)
                                                formula = ((IExpressionSupport)columnHeaderDataModel).GetFormula(-1, j);
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    // Stored only when the column has a style, formula, tag or
                                    // conditional formats.
                                    if (columnStyle != null ||
                                        (formula != null && formula.Length > 0) ||
                                        tag != null ||
                                        conditionalFormats != null)
                                    {
                                        cellInfoRange.ColumnHeader.ColumnSettings[0, j] = new CellInfo(null, columnStyle, formula, null, tag, -1, j, null, null, this, 1, 1, conditionalFormats);
                                    }
                                }
                            }
                        }
                        if (copyColumnFooters)
                        {
                            // Column footers mirror the column headers, with their own
                            // array-formula dictionary and the reference style of the main range.
                            cellInfoRange.ColumnFooter = new CellInfoRange(ColumnFooterDataModel2.RowCount, columnsToCopy);
                            cellInfoRange.ColumnFooter.rangeFormulas = new Dictionary<GrapeCity.CalcEngine.RangeReference, string>();
                            cellInfoRange.ColumnFooter.ReferenceStyle = cellInfoRange.ReferenceStyle;
                            // create CellInfo for every cell in the column footer
                            for (int i = 0; i < ColumnFooterDataModel2.RowCount; i++)
                            {
                                for (int j = firstColumn; j < (firstColumn + columnsToCopy); j++)
                                {
                                    // Footer reads also use the model column, and entries are
                                    // stored at the view offset.
                                    modelColumn = GetModelColumnFromViewColumn(j);
                                    if ((copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Values) || copyOptions == ClipboardCopyOptions.Formulas)
                                    {
                                        value = ColumnFooterDataModel2.GetValue(i, modelColumn);
                                    }
                                    else
                                    {
                                        value = null;
                                    }
                                    // Footer formulas depend on the footer model. With aggregation
                                    // support, cells without an aggregation take their formula
                                    // from the footer sheet, and cells with one get no formula
                                    // because the aggregation is stored separately. Without
                                    // aggregation support, only a SubDefaultSheetDataModel
                                    // supplies formulas.
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            if (ColumnFooterDataModel2 is IExpressionSupport)
                                            {
                                                IAggregationSupport aggregationSupport = ColumnFooterDataModel2 as IAggregationSupport;
                                                if (aggregationSupport != null)
                                                {
                                                    // Aggregation type of this footer cell; None means
                                                    // it holds ordinary content.
                                                    AggregationType cellAggregation = aggregationSupport.GetCelAggregationType(i, modelColumn);
                                                    if (cellAggregation == AggregationType.None)
                                                    {
                                                        AggregationDataModel aggregationModel = aggregationSupport as AggregationDataModel;
                                                        if (aggregationModel != null)
                                                        {
                                                            SpreadWorksheet2 footerSheet = aggregationModel.footerSheet;
                                                            bool isArrayFormula;
                                                            // Reads the footer sheet's formula for this cell.
                                                            // The array flag is kept and the other outputs are
                                                            // discarded.
                                                            formula = footerSheet.GetFormula(i, modelColumn, out isArrayFormula, out _, true, out _);
                                                            // Without column mapping, an array formula is kept
                                                            // once in the footer's rangeFormulas under its range
                                                            // reference and left off the cell.
                                                            if (isArrayFormula && !HasColumnMapping)
                                                            {
                                                                formula = null;
                                                                GrapeCity.CalcEngine.RangeReference arrayReference;
                                                                string arrayFormula = GetFormulaArray(i, modelColumn, out arrayReference);
                                                                if (cellInfoRange.ColumnFooter.rangeFormulas.ContainsKey(arrayReference) == false)
                                                                    cellInfoRange.ColumnFooter.rangeFormulas.Add(arrayReference, arrayFormula);
                                                            }
                                                        }
                                                        else
                                                            formula = ((IExpressionSupport)ColumnFooterDataModel2).GetFormula(i, modelColumn);
                                                    }
                                                    else
                                                    {
                                                        // A cell with an aggregation carries no formula
                                                        // text.
                                                        formula = null;
                                                    }
                                                }
                                                else
                                                {
                                                    // Without aggregation support, a
                                                    // SubDefaultSheetDataModel footer supplies the
                                                    // formula.
                                                    ISheetDataModel footerModel = ColumnFooterDataModel2;
                                                    SubDefaultSheetDataModel subModel = footerModel as SubDefaultSheetDataModel;
                                                    if (subModel != null)
                                                        formula = subModel.GetFormula(i, modelColumn);
                                                }
                                            }
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    // Footer formatting follows the same rules as the header
                                    // formatting, read from the footer style and span models.
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            cellStyle = this.columnFooterStyleModel.GetDirectInfo(i, modelColumn, null);
                                            note = ColumnFooterDataModel2.GetNote(i, modelColumn);
                                            tag = ColumnFooterDataModel2.GetTag(i, modelColumn);
                                            parseFormat = string.Empty;
                                            formatProvider = null;
                                            if (this.columnFooterStyleModel is IParseFormatSupport)
                                            {
                                                parseSupport = (IParseFormatSupport)this.columnFooterStyleModel;
                                                parseSupport.GetParseFormat(i, modelColumn, ref parseFormat, ref formatProvider);
                                            }
                                            // Same anchor rule as for headers: only the top-left
                                            // cell of a footer span gets its counts.
                                            span = columnFooterSpanModel.Find(i, modelColumn);
                                            if (span != null && span.Row == i && span.Column == modelColumn)
                                            {
                                                rowSpan = span.RowCount;
                                                columnSpan = span.ColumnCount;
                                            }
                                            else
                                            {
                                                rowSpan = 1;
                                                columnSpan = 1;
                                            }
                                            if (this.columnFooterStyleModel is IConditionalFormatSupport)
                                            {
                                                conditionalFormats = ((IConditionalFormatSupport)this.columnFooterStyleModel).GetConditionalFormats(i, modelColumn);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            };
                                            break;
                                        default:
                                            cellStyle = null;
                                            note = null;
                                            tag = null;
                                            parseFormat = string.Empty;
                                            formatProvider = null;
                                            rowSpan = 1;
                                            columnSpan = 1;
                                            conditionalFormats = null;
                                            break;
                                    }
                                    // Aggregation type and format are read for every option, so
                                    // even a values-only copy keeps footer aggregations.
                                    AggregationType footerAggregationType = AggregationType.None;
                                    string footerAggregationFormat = string.Empty;
                                    IAggregationSupport footerAggregation = ColumnFooterDataModel2 as IAggregationSupport;
                                    if (footerAggregation != null)
                                    {
                                        footerAggregationType = footerAggregation.GetCelAggregationType(i, modelColumn);
                                        footerAggregationFormat = footerAggregation.GetCellAggregationFormat(i, modelColumn);
                                    }
                                    CellInfo footerCell = null;
                                    // Besides the header checks, an aggregation type or a
                                    // non-empty aggregation format is enough to create a footer
                                    // entry.
                                    if (value != null ||
                                        (formula != null && formula.Length != 0) ||
                                        (note != null && note.Length != 0) ||
                                        (parseFormat != null && parseFormat.Length != 0) ||
                                        formatProvider != null ||
                                        tag != null ||
                                        cellStyle != null ||
                                        rowSpan != 1 ||
                                        columnSpan != 1 ||
                                        rowsToCopy == 1 && columnsToCopy == 1 ||
                                        conditionalFormats != null || footerAggregationType != AggregationType.None || footerAggregationFormat != string.Empty)
                                    {
                                        // This overload stores the aggregation type and format
                                        // instead of error text.
                                        footerCell = new CellInfo(value, cellStyle, formula, note, tag, i, j, parseFormat, formatProvider, this, rowSpan, columnSpan, conditionalFormats, footerAggregationType, footerAggregationFormat);
                                    }
                                    cellInfoRange.ColumnFooter[i, j - firstColumn] = footerCell;
                                }
                            }
                            // Footer defaults and row and column settings follow the same rules as
                            // the header ones and are likewise only taken for a whole-sheet copy.
                            if (copyRowHeaders)
                            {
                                if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting)
                                {
                                    cellInfoRange.ColumnFooter.DefaultStyle = this.columnFooterStyleModel.GetDirectInfo(-1, -1, null);
                                    if (this.columnFooterStyleModel != null && this.columnFooterStyleModel.AltRowCount > 0)
                                    {
                                        cellInfoRange.ColumnFooter.AltRowStyles = new StyleInfo[this.columnFooterStyleModel.AltRowCount];
                                        for (int k = 0; k < this.columnFooterStyleModel.AltRowCount; k++)
                                            cellInfoRange.ColumnFooter.AltRowStyles[k] = this.columnFooterStyleModel.GetDirectAltRowInfo(k, null);
                                    }
                                }
                                // One entry per footer row, read with column -1.
                                cellInfoRange.ColumnFooter.RowSettings = new CellInfoRange(ColumnFooterDataModel2.RowCount, 1);
                                for (int i = 0; i < ColumnFooterDataModel2.RowCount; i++)
                                {
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            rowStyle = this.columnFooterStyleModel.GetDirectInfo(i, -1, null);
                                            tag = GetTag(i, -1);
                                            if (this.columnFooterStyleModel is IConditionalFormatSupport)
                                            {
                                                conditionalFormats = ((IConditionalFormatSupport)this.columnFooterStyleModel).GetConditionalFormats(i, -1);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            };
                                            break;
                                        default:
                                            rowStyle = null;
                                            tag = null;
                                            conditionalFormats = null;
                                            break;
                                    }
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            if (ColumnFooterDataModel2 is IExpressionSupport)
                                                formula = ((IExpressionSupport)ColumnFooterDataModel2).GetFormula(i, -1);
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    if (rowStyle != null ||
                                        (formula != null && formula.Length > 0) ||
                                        tag != null ||
                                        conditionalFormats != null)
                                    {
                                        cellInfoRange.ColumnFooter.RowSettings[i, 0] = new CellInfo(null, rowStyle, formula, null, tag, i, -1, null, null, this, 1, 1, conditionalFormats);
                                    }
                                }
                                // Covers every column of the footer model, indexed absolutely.
                                cellInfoRange.ColumnFooter.ColumnSettings = new CellInfoRange(1, ColumnFooterDataModel2.ColumnCount);
                                for (int j = 0; j < ColumnFooterDataModel2.ColumnCount; j++)
                                {
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            columnStyle = this.columnFooterStyleModel.GetDirectInfo(-1, j, null);
                                            tag = GetTag(-1, j);
                                            if (this.columnFooterStyleModel is IConditionalFormatSupport)
                                            {
                                                conditionalFormats = ((IConditionalFormatSupport)this.columnFooterStyleModel).GetConditionalFormats(-1, j);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            };
                                            break;
                                        default:
                                            columnStyle = null;
                                            tag = null;
                                            conditionalFormats = null;
                                            break;
                                    }
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            if (ColumnFooterDataModel2 is IExpressionSupport)
                                                formula = ((IExpressionSupport)ColumnFooterDataModel2).GetFormula(-1, j);
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    if (columnStyle != null ||
                                        (formula != null && formula.Length > 0) ||
                                        tag != null ||
                                        conditionalFormats != null)
                                    {
                                        cellInfoRange.ColumnFooter.ColumnSettings[0, j] = new CellInfo(null, columnStyle, formula, null, tag, -1, j, null, null, this, 1, 1, conditionalFormats);
                                    }
                                }
                            }
                        }
                        // row headers are by default exported by actually exporting their visual representations
                        if (copyRowHeaders)
                        {
                            // Row headers get one grid row per copied row and one column per
                            // row-header column. RowSettings, one column wide, is filled in the
                            // settings pass further down.
                            cellInfoRange.RowHeader = new CellInfoRange(rowsToCopy, rowHeaderDataModel.ColumnCount);
                            cellInfoRange.RowHeader.ReferenceStyle = cellInfoRange.ReferenceStyle;
                            cellInfoRange.RowSettings = new CellInfoRange(rowsToCopy, 1);
                            for (int i = firstRow; i < (firstRow + rowsToCopy); i++)
                            {
                                for (int j = 0; j < rowHeaderDataModel.ColumnCount; j++)
                                {
                                    // Each view row is mapped to its model row before the
                                    // row-header models are read, since view and model order can
                                    // differ.
                                    modelRow = GetModelRowFromViewRow(i);
                                    if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.Formulas)
                                    {
                                        value = rowHeaderDataModel.GetValue(modelRow, j);
                                    }
                                    else
                                    {
                                        value = null;
                                    }
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            if (rowHeaderDataModel is IExpressionSupport)
                                                formula = ((IExpressionSupport)rowHeaderDataModel).GetFormula(modelRow, j);
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            cellStyle = rowHeaderStyleModel.GetDirectInfo(modelRow, j, null);
                                            note = rowHeaderDataModel.GetNote(modelRow, j);
                                            tag = rowHeaderDataModel.GetTag(modelRow, j);
                                            // Error text is taken for full copies only, from the
                                            // main data model's row error, so every row-header
                                            // column of a row carries the same text.
                                            if (copyOptions != ClipboardCopyOptions.Formatting)
                                            {
                                                IErrorTextSupport rowErrorSupport = this.dataModel as IErrorTextSupport;
                                                if (rowErrorSupport != null)
                                                {
                                                    errorText = rowErrorSupport.GetRowErrorText(modelRow);
                                                }
                                            }
                                            parseFormat = string.Empty;
                                            formatProvider = null;
                                            if (rowHeaderStyleModel is IParseFormatSupport)
                                            {
                                                parseSupport = (IParseFormatSupport)rowHeaderStyleModel;
                                                parseSupport.GetParseFormat(modelRow, j, ref parseFormat, ref formatProvider);
                                            }
                                            // Same anchor rule for row-header spans, checked at
                                            // the model row.
                                            span = rowHeaderSpanModel.Find(modelRow, j);
                                            if (span != null && span.Row == modelRow && span.Column == j)
                                            {
                                                rowSpan = span.RowCount;
                                                columnSpan = span.ColumnCount;
                                            }
                                            else
                                            {
                                                rowSpan = 1;
                                                columnSpan = 1;
                                            }
                                            if (rowHeaderStyleModel is IConditionalFormatSupport)
                                            {
                                                conditionalFormats = ((IConditionalFormatSupport)rowHeaderStyleModel).GetConditionalFormats(modelRow, j);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            };
                                            break;
                                        default:
                                            cellStyle = null;
                                            note = null;
                                            tag = null;
                                            parseFormat = string.Empty;
                                            formatProvider = null;
                                            rowSpan = 1;
                                            columnSpan = 1;
                                            conditionalFormats = null;
                                            errorText = null;
                                            break;
                                    }
                                    CellInfo rowHeaderCell = null;
                                    if (value != null ||
                                        (formula != null && formula.Length != 0) ||
                                        (note != null && note.Length != 0) ||
                                        (parseFormat != null && parseFormat.Length != 0) ||
                                        formatProvider != null ||
                                        tag != null ||
                                        cellStyle != null ||
                                        rowSpan != 1 ||
                                        columnSpan != 1 ||
                                        rowsToCopy == 1 && columnsToCopy == 1 ||
                                        conditionalFormats != null || string.IsNullOrEmpty(errorText) == false)
                                    {
                                        // The view row i is recorded, and the entry is stored at
                                        // the offset of i from firstRow.
                                        rowHeaderCell = new CellInfo(value, cellStyle, formula, note, tag, i, j, parseFormat, formatProvider, this, rowSpan, columnSpan, conditionalFormats, errorText);
                                    }
                                    cellInfoRange.RowHeader[i - firstRow, j] = rowHeaderCell;
                                }
                            }
                            // Row-header defaults and settings are only taken together with column
                            // headers, which means a whole-sheet copy.
                            if (copyColumnHeaders)
                            {
                                if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting)
                                {
                                    cellInfoRange.RowHeader.DefaultStyle = rowHeaderStyleModel.GetDirectInfo(-1, -1, null);
                                    if (rowHeaderStyleModel != null && rowHeaderStyleModel.AltRowCount > 0)
                                    {
                                        cellInfoRange.RowHeader.AltRowStyles = new StyleInfo[rowHeaderStyleModel.AltRowCount];
                                        for (int k = 0; k < rowHeaderStyleModel.AltRowCount; k++)
                                            cellInfoRange.RowHeader.AltRowStyles[k] = rowHeaderStyleModel.GetDirectAltRowInfo(k, null);
                                    }
                                }
                                // One entry per row of the row-header model, read with column -1.
                                cellInfoRange.RowHeader.RowSettings = new CellInfoRange(rowHeaderDataModel.RowCount, 1);
                                for (int i = 0; i < rowHeaderDataModel.RowCount; i++)
                                {
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            rowStyle = rowHeaderStyleModel.GetDirectInfo(i, -1, null);
                                            tag = GetTag(i, -1);
                                            if (rowHeaderStyleModel is IConditionalFormatSupport)
                                            {
                                                conditionalFormats = ((IConditionalFormatSupport)rowHeaderStyleModel).GetConditionalFormats(i, -1);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            };
                                            break;
                                        default:
                                            rowStyle = null;
                                            tag = null;
                                            conditionalFormats = null;
                                            errorText = null;
                                            break;
                                    }
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            if (rowHeaderDataModel is IExpressionSupport)
                                                formula = ((IExpressionSupport)rowHeaderDataModel).GetFormula(i, -1);
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    if (rowStyle != null ||
                                        (formula != null && formula.Length > 0) ||
                                        tag != null ||
                                        conditionalFormats != null)
                                    {
                                        cellInfoRange.RowHeader.RowSettings[i, 0] = new CellInfo(null, rowStyle, formula, null, tag, i, -1, null, null, this, 1, 1, conditionalFormats);
                                    }
                                }
                                // One entry per row-header column, read with row -1.
                                cellInfoRange.RowHeader.ColumnSettings = new CellInfoRange(1, rowHeaderDataModel.ColumnCount);
                                for (int j = 0; j < rowHeaderDataModel.ColumnCount; j++)
                                {
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            columnStyle = rowHeaderStyleModel.GetDirectInfo(-1, j, null);
                                            tag = GetTag(-1, j);
                                            if (rowHeaderStyleModel is IConditionalFormatSupport)
                                            {
                                                conditionalFormats = ((IConditionalFormatSupport)rowHeaderStyleModel).GetConditionalFormats(-1, j);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            };
                                            break;
                                        default:
                                            columnStyle = null;
                                            tag = null;
                                            conditionalFormats = null;
                                            break;
                                    }
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            if (rowHeaderDataModel is IExpressionSupport)
                                                formula = ((IExpressionSupport)rowHeaderDataModel).GetFormula(-1, j);
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    if (columnStyle != null ||
                                        (formula != null && formula.Length > 0) ||
                                        tag != null ||
                                        conditionalFormats != null)
                                    {
                                        cellInfoRange.RowHeader.ColumnSettings[0, j] = new CellInfo(null, columnStyle, formula, null, tag, -1, j, null, null, this, 1, 1, conditionalFormats);
                                    }
                                }
                            }
                        }

                        // Alternating row styles of the main style model are stored only for a
                        // whole-sheet copy.
                        if (copyOptions == ClipboardCopyOptions.All ||
                            copyOptions == ClipboardCopyOptions.Formatting)
                        {
                            // headers intersection
                            if (copyRowHeaders && copyColumnHeaders && styleModel != null && styleModel.AltRowCount > 0)
                            {
                                cellInfoRange.AltRowStyles = new StyleInfo[styleModel.AltRowCount];
                                for (int k = 0; k < styleModel.AltRowCount; k++)
                                    cellInfoRange.AltRowStyles[k] = styleModel.GetDirectAltRowInfo(k, null);
                            }
                        }
                        if (copySheetCorner)
                        {
                            // The sheet-corner grid is sized by the number of column-header rows
                            // and row-header columns. Its cells are stored at their own corner
                            // coordinates.
                            cellInfoRange.SheetCorner = new CellInfoRange(columnHeaderDataModel.RowCount, rowHeaderDataModel.ColumnCount);
                            // create CellInfo for every cell of the corner
                            for (int i = 0; i < firstRow + SheetCornerDataModel2.RowCount; i++)
                            {
                                for (int j = 0; j < SheetCornerDataModel2.ColumnCount; j++)
                                {
                                    // Corner coordinates need no view mapping, so the row is used
                                    // directly.
                                    modelRow = i;
                                    if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.Formulas)
                                    {
                                        value = SheetCornerDataModel2.GetValue(modelRow, j);
                                    }
                                    else
                                    {
                                        value = null;
                                    }
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            if (SheetCornerDataModel2 is IExpressionSupport)
                                                formula = ((IExpressionSupport)SheetCornerDataModel2).GetFormula(modelRow, j);
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            // Corner styles and parse formats come from
                                            // styleModel2, and corner spans come from the corner
                                            // span model.
                                            cellStyle = this.styleModel2.GetDirectInfo(modelRow, j, null);
                                            note = SheetCornerDataModel2.GetNote(modelRow, j);
                                            tag = SheetCornerDataModel2.GetTag(modelRow, j);
                                            parseFormat = string.Empty;
                                            formatProvider = null;
                                            if (this.styleModel2 is IParseFormatSupport)
                                            {
                                                parseSupport = (IParseFormatSupport)this.styleModel2;
                                                parseSupport.GetParseFormat(modelRow, j, ref parseFormat, ref formatProvider);
                                            }
                                            span = this.SheetCornerSpanModel2.Find(modelRow, j);
                                            if (span != null && span.Row == modelRow && span.Column == j)
                                            {
                                                rowSpan = span.RowCount;
                                                columnSpan = span.ColumnCount;
                                            }
                                            else
                                            {
                                                rowSpan = 1;
                                                columnSpan = 1;
                                            }
                                            if (this.styleModel2 is IConditionalFormatSupport)
                                            {
                                                // Unlike the other areas, the corner uses
                                                // GetCellConditionalFormats, which takes the row and
                                                // column by reference.
                                                conditionalFormats = ((IConditionalFormatSupport)this.styleModel2).GetCellConditionalFormats(ref modelRow, ref j, false);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            };
                                            break;
                                        default:
                                            cellStyle = null;
                                            note = null;
                                            tag = null;
                                            parseFormat = string.Empty;
                                            formatProvider = null;
                                            rowSpan = 1;
                                            columnSpan = 1;
                                            conditionalFormats = null;
                                            break;
                                    }
                                    CellInfo cornerCell = null;
                                    if (value != null ||
                                        (formula != null && formula.Length != 0) ||
                                        (note != null && note.Length != 0) ||
                                        (parseFormat != null && parseFormat.Length != 0) ||
                                        formatProvider != null ||
                                        tag != null ||
                                        cellStyle != null ||
                                        rowSpan != 1 ||
                                        columnSpan != 1 ||
                                        rowsToCopy == 1 && columnsToCopy == 1 ||
                                        conditionalFormats != null)
                                    {
                                        cornerCell = new CellInfo(value, cellStyle, formula, note, tag, i, j, parseFormat, formatProvider, this, rowSpan, columnSpan, conditionalFormats);
                                    }
                                    cellInfoRange.SheetCorner[i, j] = cornerCell;
                                }
                            }

                            // Alternating row styles and the default style of the corner count as
                            // formatting and come with full or formatting copies.
                            if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting)
                            {
                                if (this.styleModel2 != null && this.styleModel2.AltRowCount > 0)
                                {
                                    cellInfoRange.SheetCorner.AltRowStyles = new StyleInfo[this.styleModel2.AltRowCount];
                                    for (int k = 0; k < this.styleModel2.AltRowCount; k++)
                                        cellInfoRange.SheetCorner.AltRowStyles[k] = this.styleModel2.GetDirectAltRowInfo(k, null);
                                }
                                cellInfoRange.SheetCorner.DefaultStyle = this.styleModel2.GetDirectInfo(-1, -1, null);
                            }
                            // create row settings
                            cellInfoRange.SheetCorner.RowSettings = new CellInfoRange(SheetCornerDataModel2.RowCount, 1);
                            // Corner row settings: one per corner model row, read with column -1.
                            for (int i = 0; i < SheetCornerDataModel2.RowCount; i++)
                            {
                                switch (copyOptions)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formatting:
                                        rowStyle = this.styleModel2.GetDirectInfo(i, -1, null);
                                        tag = SheetCornerDataModel2.GetTag(i, -1);
                                        if (this.styleModel2 is IConditionalFormatSupport)
                                        {
                                            conditionalFormats = ((IConditionalFormatSupport)this.styleModel2).GetConditionalFormats(i, -1);
                                        }
                                        else
                                        {
                                            conditionalFormats = null;
                                        };
                                        break;
                                    default:
                                        rowStyle = null;
                                        tag = null;
                                        conditionalFormats = null;
                                        break;
                                }
                                switch (copyOptions)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formulas:
                                        if (SheetCornerDataModel2 is IExpressionSupport)
                                            formula = ((IExpressionSupport)SheetCornerDataModel2).GetFormula(i, -1);
                                        break;
                                    default:
                                        formula = null;
                                        break;
                                }
                                if (rowStyle != null ||
                                    (formula != null && formula.Length > 0) ||
                                    tag != null ||
                                    conditionalFormats != null)
                                {
                                    cellInfoRange.SheetCorner.RowSettings[i, 0] = new CellInfo(null, rowStyle, formula, null, tag, i, -1, null, null, this, 1, 1, conditionalFormats);
                                }
                            }
                            // create column settings
                            cellInfoRange.SheetCorner.ColumnSettings = new CellInfoRange(1, SheetCornerDataModel2.ColumnCount);
                            // Corner column settings: one per corner model column, read with row
                            // -1.
                            for (int j = 0; j < SheetCornerDataModel2.ColumnCount; j++)
                            {
                                switch (copyOptions)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formatting:
                                        columnStyle = this.styleModel2.GetDirectInfo(-1, j, null);
                                        tag = SheetCornerDataModel2.GetTag(-1, j);
                                        if (this.styleModel2 is IConditionalFormatSupport)
                                        {
                                            conditionalFormats = ((IConditionalFormatSupport)this.styleModel2).GetConditionalFormats(-1, j);
                                        }
                                        else
                                        {
                                            conditionalFormats = null;
                                        };
                                        break;
                                    default:
                                        columnStyle = null;
                                        tag = null;
                                        conditionalFormats = null;
                                        break;
                                }
                                switch (copyOptions)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formulas:
                                        if (SheetCornerDataModel2 is IExpressionSupport)
                                            formula = ((IExpressionSupport)SheetCornerDataModel2).GetFormula(-1, j);
                                        break;
                                    default:
                                        formula = null;
                                        break;
                                }
                                if (columnStyle != null ||
                                    (formula != null && formula.Length > 0) ||
                                    tag != null ||
                                    conditionalFormats != null)
                                {
                                    cellInfoRange.SheetCorner.ColumnSettings[0, j] = new CellInfo(null, columnStyle, formula, null, tag, -1, j, null, null, this, 1, 1, conditionalFormats);
                                }
                            }
                        }
                        FarPoint.Win.Spread.Model.Parser parser = FarPoint.Win.Spread.Model.Parser.LocalSupport;
                        // Settings pass over the copied rows, skipped entirely when the data model
                        // has no rows. Row settings need row headers, and column settings need
                        // column headers.
                        for (int i = firstRow; this.dataModel.RowCount != 0 && i < (firstRow + rowsToCopy); i++)
                        {
                            // The model row is used for the style and conditional-format reads,
                            // while tag and formula use the view row.
                            modelRow = GetModelRowFromViewRow(i);
                            // add row setting information
                            if (copyRowHeaders)
                            {
                                switch (copyOptions)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formatting:
                                        // Row error text is taken only for full copies.
                                        if (copyOptions != ClipboardCopyOptions.Formatting)
                                        {
                                            IErrorTextSupport rowErrorSupport = this.dataModel as IErrorTextSupport;
                                            if (rowErrorSupport != null)
                                            {
                                                errorText = rowErrorSupport.GetRowErrorText(modelRow);
                                            }
                                        }
                                        rowStyle = StyleModel.GetDirectInfo(modelRow, -1, null);
                                        tag = GetTag(i, -1);
                                        if (styleModel is IConditionalFormatSupport)
                                        {
                                            conditionalFormats = ((IConditionalFormatSupport)styleModel).GetConditionalFormats(modelRow, -1);
                                        }
                                        else
                                        {
                                            conditionalFormats = null;
                                        };
                                        break;
                                    default:
                                        rowStyle = null;
                                        tag = null;
                                        conditionalFormats = null;
                                        break;
                                }
                                switch (copyOptions)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formulas:
                                        formula = GetFormula(i, -1);
                                        break;
                                    default:
                                        formula = null;
                                        break;
                                }
                                if (rowStyle != null ||
                                    (formula != null && formula.Length > 0) ||
                                    tag != null ||
                                    conditionalFormats != null || string.IsNullOrEmpty(errorText) == false)
                                {
                                    // Stored at the row's offset from firstRow.
                                    cellInfoRange.RowSettings[i - firstRow, 0] = new CellInfo(null, rowStyle, formula, null, tag, i, -1, null, null, this, 1, 1, conditionalFormats, errorText);
                                }
                            }
                            // add column setting information
                            for (int j = firstColumn; j < (firstColumn + columnsToCopy); j++)
                            {
                                modelColumn = GetModelColumnFromViewColumn(j);
                                if (copyColumnHeaders)
                                {
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            // Column style and conditional formats are read by
                                            // model column, and tag and formula by view column.
                                            columnStyle = StyleModel.GetDirectInfo(-1, modelColumn, null);
                                            tag = GetTag(-1, j);
                                            if (styleModel is IConditionalFormatSupport)
                                            {
                                                conditionalFormats = ((IConditionalFormatSupport)styleModel).GetConditionalFormats(-1, modelColumn);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            };
                                            break;
                                        default:
                                            columnStyle = null;
                                            tag = null;
                                            conditionalFormats = null;
                                            break;
                                    }
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            formula = GetFormula(-1, j);
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    if (columnStyle != null ||
                                        (formula != null && formula.Length > 0) ||
                                        tag != null ||
                                        conditionalFormats != null)
                                    {
                                        cellInfoRange.ColumnSettings[0, j - firstColumn] = new CellInfo(null, columnStyle, formula, null, tag, -1, j, null, null, this, 1, 1, conditionalFormats);
                                    }
                                }
                            }
                        }
                        // These flags record what a fast path or the copy command has already
                        // supplied, so the per-cell pass below fills only the rest.
                        var formattingCopiedByCommand = false;
                        var dataValidationsCopiedByCommand = false;
                        var sparklinesCopiedByCommand = false;
                        var valuesCopied = false;
                        var stylesCopied = false;
                        // Any row or column index mapping turns off both enumerator passes and the
                        // copy command, which all sit inside this branch and store results at
                        // worksheet-position offsets.
                        var hasIndexMapping = RowIndexes.Count != 0 || this.ColumnIndexes.Count != 0;
                        if (hasIndexMapping == false)
                        {
                            if ((copyOptions == ClipboardCopyOptions.All) || (copyOptions == ClipboardCopyOptions.Values) ||
                            (copyOptions == ClipboardCopyOptions.Formulas))
                            {
                                // The value fast path needs a WorksheetDataModel. Other models
                                // fall back to the per-cell reads.
                                WorksheetDataModel worksheetModel = this.dataModel as WorksheetDataModel;
                                if (worksheetModel != null)
                                {
                                    // Invariant culture is set while the range is enumerated, and
                                    // the default culture is restored after the loop.
                                    GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
                                    GrapeCity.Spreadsheet.Win.IWorksheetDataEnumerator enumerator;
                                    // The enumerator covers the inclusive rectangle from firstRow,
                                    // firstColumn to the last copied row and column. Its last
                                    // argument is true only for formulas-only copies.
                                    if (copyOptions == ClipboardCopyOptions.Formulas)
                                        enumerator = WorksheetDataModel.WorksheetDataModelEnumerator.CreateEnumeratorForRange(worksheetModel, firstRow, firstColumn, firstRow + rowsToCopy - 1, firstColumn + columnsToCopy - 1, true);
                                    else
                                        enumerator = WorksheetDataModel.WorksheetDataModelEnumerator.CreateEnumeratorForRange(worksheetModel, firstRow, firstColumn, firstRow + rowsToCopy - 1, firstColumn + columnsToCopy - 1, false);

                                    // Formula text is collected for full copies and formulas
                                    // copies; a values copy keeps only the values.
                                    bool copyFormulas = copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formulas;

                                    while (enumerator.MoveNext())
                                    {
                                        // Each cell the enumerator yields gets a fresh CellInfo
                                        // holding its value.
                                        CellInfo cellInfo = new CellInfo();

                                        cellInfo.Value = enumerator.Current;

                                        if (cellInfo.Value != null)
                                        {
                                            // With tracking on, a cell already in copiedCells is
                                            // blanked, and a password cell is blanked and added to
                                            // the list. Without tracking, a password cell is just
                                            // blanked.
                                            if (trackCopiedCells)
                                            {
                                                if (copiedCells.Contains(new System.Drawing.Point(enumerator.RowIndex, enumerator.ColumnIndex)) == true)
                                                {
                                                    cellInfo.Value = null;
                                                }
                                                else if (this.IsPasswordCell(enumerator.RowIndex, enumerator.ColumnIndex) == true)
                                                {
                                                    cellInfo.Value = null;
                                                    copiedCells.Add(new System.Drawing.Point(enumerator.RowIndex, enumerator.ColumnIndex));
                                                }
                                            }
                                            else
                                            {
                                                if (this.IsPasswordCell(enumerator.RowIndex, enumerator.ColumnIndex) == true)
                                                    cellInfo.Value = null;
                                            }
                                        }

                                        bool isSpilledCell = false;
                                        if (copyFormulas)
                                        {
                                            GrapeCity.CalcEngine.Expression expression = enumerator.CurrentExpression;
                                            if (expression != null)
                                            {
                                                // Looks up the dynamic array covering this cell, if
                                                // any.
                                                GrapeCity.Spreadsheet.Reference arrayRange = ((GrapeCity.Spreadsheet.Worksheet)worksheet).GetDynamicArrayRange(enumerator.RowIndex, enumerator.ColumnIndex, false, false);
                                                if (!arrayRange.IsEmpty() && arrayRange.Column >= 0)
                                                {
                                                    // Cells inside a spill area but not at its top-left
                                                    // corner are spilled results. They are left out of
                                                    // the grid entirely.
                                                    if (arrayRange.Row != enumerator.RowIndex || arrayRange.Column != enumerator.ColumnIndex)
                                                    {
                                                        // Not print overflow array cell.
                                                        isSpilledCell = true;
                                                    }
                                                }
                                                if (false == isSpilledCell)
                                                {
                                                    if (false == enumerator.IsArrayFormula)
                                                    {
                                                        // A plain formula is unparsed relative to its own
                                                        // cell.
                                                        if (enumerator.CurrentExpression != null)
                                                            cellInfo.Formula = GrapeCity.Spreadsheet.Win.WorksheetExtension.UnParseFormula((GrapeCity.Spreadsheet.Worksheet)worksheetModel._worksheet, enumerator.CurrentExpression, enumerator.RowIndex, enumerator.ColumnIndex, false, true);
                                                    }
                                                    else if (!HasColumnMapping && !HasHorizontalGridLines)
                                                    {
                                                        // Without column mapping and horizontal grid lines,
                                                        // an array formula goes once into rangeFormulas
                                                        // under its range reference, and the cell keeps no
                                                        // formula text.
                                                        cellInfo.Formula = null;
                                                        GrapeCity.CalcEngine.RangeReference arrayReference;
                                                        string arrayFormula = GetFormulaArray(enumerator.RowIndex, enumerator.ColumnIndex, out arrayReference);
                                                        if (cellInfoRange.rangeFormulas.ContainsKey(arrayReference) == false)
                                                            cellInfoRange.rangeFormulas.Add(arrayReference, arrayFormula);
                                                    }
                                                }
                                            }
                                        }

                                        if (isSpilledCell == false)
                                        {
                                            // Sheet name and link coordinates are absolute
                                            // worksheet positions.
                                            cellInfo.SheetName = SheetName;

                                            cellInfo.LinkRow = enumerator.RowIndex;
                                            cellInfo.LinkColumn = enumerator.ColumnIndex;

                                            // The grid slot is the offset from firstRow and
                                            // firstColumn.
                                            cellInfoRange[enumerator.RowIndex - firstRow, enumerator.ColumnIndex - firstColumn] = cellInfo;
                                        }

                                    }
                                    // Set even when the enumerator yields nothing, so the per-cell
                                    // pass then skips values and formulas for the whole range.
                                    valuesCopied = true;
                                    GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
                                }
                            }
                            // Style fast path for full and formatting copies on a
                            // WorksheetStyleModel.
                            if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting)
                            {
                                cellStyle = null;
                                WorksheetStyleModel worksheetStyleModel = styleModel as WorksheetStyleModel;

                                if (worksheetStyleModel != null)
                                {
                                    // Enumerates styled cells with the default filter, limited to
                                    // the copied rectangle with inclusive bounds.
                                    GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator styleEnumerator = GrapeCity.Spreadsheet.Win.WorksheetExtension.CreateStyleEnumerator((GrapeCity.Spreadsheet.Worksheet)worksheet, default(GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter));
                                    styleEnumerator.SetRange(firstRow, firstColumn, firstRow + rowsToCopy - 1, firstColumn + columnsToCopy - 1);
                                    while (styleEnumerator.MoveNext())
                                    {
                                        // Converts the enumerator's raw style into the StyleInfo
                                        // kept on the clipboard.
                                        cellStyle = worksheetStyleModel.GetStyleInfoFromObject(styleEnumerator.CurrentStyleInfo);

                                        parseFormat = string.Empty;
                                        formatProvider = null;

                                        // Parse format and provider are read for each styled cell
                                        // from the style model.
                                        if (this.StyleModel is IParseFormatSupport)
                                        {
                                            parseSupport = (IParseFormatSupport)StyleModel;
                                            parseSupport.GetParseFormat(styleEnumerator.RowIndex, styleEnumerator.ColumnIndex, ref parseFormat, ref formatProvider);
                                        }

                                        // Reuses the entry from the value pass, or creates one
                                        // with sheet name and link coordinates.
                                        CellInfo styledCell = cellInfoRange[styleEnumerator.RowIndex - firstRow, styleEnumerator.ColumnIndex - firstColumn];
                                        if (styledCell == null)
                                        {
                                            styledCell = new CellInfo();
                                            cellInfoRange[styleEnumerator.RowIndex - firstRow, styleEnumerator.ColumnIndex - firstColumn] = styledCell;
                                            styledCell.SheetName = SheetName;
                                            styledCell.LinkRow = styleEnumerator.RowIndex;
                                            styledCell.LinkColumn = styleEnumerator.ColumnIndex;
                                        }

                                        styledCell.Style = cellStyle;
                                        styledCell.FormatString = parseFormat;
                                        styledCell.FormatInfo = formatProvider;
                                    }
                                    // Once this is set, the per-cell pass leaves style, parse
                                    // format and provider alone.
                                    stylesCopied = true;
                                }
                            }
                            // The worksheet copy command is used only with an owning control whose
                            // LegacyBehaviors do not include Style.
                            var useCopyCommand = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                            if (useCopyCommand)
                            {
                                var manipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions.None;
                                if (copyOptions == ClipboardCopyOptions.All)
                                {
                                    // A full copy uses a fixed set of flags together with the copy
                                    // and base options, and marks sparklines, formatting and data
                                    // validations as handled by the command.
                                    manipulationOptions |= (GrapeCity.Spreadsheet.ManipulationOptions)2047 | CopyManipulationOptions | BaseManipulationOptions;
                                    sparklinesCopiedByCommand = formattingCopiedByCommand = dataValidationsCopiedByCommand = true;
                                }
                                else if (copyOptions == ClipboardCopyOptions.Formatting)
                                {
                                    // A formatting copy uses a smaller fixed set and marks only
                                    // formatting as handled.
                                    manipulationOptions |= (GrapeCity.Spreadsheet.ManipulationOptions)112;
                                    formattingCopiedByCommand = true;
                                }
                                // Values-only and formulas-only copies leave the options at None
                                // and never run the command.
                                if (manipulationOptions != GrapeCity.Spreadsheet.ManipulationOptions.None)
                                {
                                    // Command bounds start as the raw ones. A -1 column without
                                    // row headers is widened to all worksheet columns, and a -1
                                    // row without column headers to all worksheet rows. With
                                    // headers, the -1 is passed on.
                                    int commandRow = row, commandColumn = column, commandRowCount = rowCount, commandColumnCount = columnCount;
                                    if (copyRowHeaders == false && column < 0)
                                    {
                                        commandColumn = 0;
                                        commandColumnCount = Worksheet.ColumnCount;
                                    }
                                    if (copyColumnHeaders == false && row < 0)
                                    {
                                        commandRow = 0;
                                        commandRowCount = Worksheet.RowCount;
                                    }
                                    // End row and end column are inclusive: a start row of 2 with
                                    // a count of 3 gives end row 4. ClearPasswordCells is passed
                                    // as the closing step, and isCut is forwarded.
                                    GrapeCity.Spreadsheet.Commands.LegacyClipboardCopyCommand copyCommand = new GrapeCity.Spreadsheet.Commands.LegacyClipboardCopyCommand((GrapeCity.Spreadsheet.Worksheet)Worksheet, commandRow, commandColumn, commandRowCount + commandRow - 1, commandColumnCount + commandColumn - 1, manipulationOptions | SupportedManipulationOptions, isCut, false, new GrapeCity.Spreadsheet.Commands.LegacyClipboardCopyCommand.FinalyClipboardCopy(ClearPasswordCells));
                                    // The command's CustomData is stored under the full type name
                                    // of MemoryStream.
                                    dataObject.SetData(typeof(System.IO.MemoryStream).FullName, copyCommand.Execute((GrapeCity.Spreadsheet.Workbook)worksheet.WorkbookImpl).CustomData);
                                }
                            }
                        }

                        // The cursor walks the copied rectangle. MoveNextRow and MoveNextColumn
                        // give the next index, and -1 ends a loop. With UseFastPath, the view
                        // index is used as the model index.
                        var cursor = new ClipboardCellCursor(this, firstRow, firstColumn, rowsToCopy, columnsToCopy, copyOptions);
                        for (int i = firstRow; i != -1 && i < (firstRow + rowsToCopy); i = cursor.MoveNextRow())
                        {
                            if (cursor.UseFastPath)
                                modelRow = i;
                            else
                                modelRow = GetModelRowFromViewRow(i);

                            for (int j = firstColumn; j != -1 && j < (firstColumn + columnsToCopy); j = cursor.MoveNextColumn())
                            {
                                // These scratch values are reset for each cell so the entry tests
                                // below only see this cell's data.
                                value = null;
                                note = null;
                                formula = null;
                                tag = null;
                                errorText = null;
                                cellStyle = null;
                                sparkline = null;

                                if (cursor.UseFastPath)
                                    modelColumn = j;
                                else
                                    modelColumn = GetModelColumnFromViewColumn(j);

                                // Values and formulas are read here only when the enumerator pass
                                // did not run.
                                if (valuesCopied == false)
                                {
                                    if ((copyOptions == ClipboardCopyOptions.All) || (copyOptions == ClipboardCopyOptions.Values) ||
                                        (copyOptions == ClipboardCopyOptions.Formulas))
                                    {
                                        // Value read by view position.
                                        value = GetValue(i, j);
                                    }
                                    else
                                    {
                                        value = null;
                                    }
                                    // Same blanking rules as in the enumerator pass: tracked
                                    // duplicates and password cells lose their value.
                                    if (value != null)
                                    {
                                        if (trackCopiedCells)
                                        {
                                            // skip cells that have already been copied to the clipboard
                                            if (copiedCells.Contains(new System.Drawing.Point(i, j)) == true)
                                            {
                                                value = null;
                                            }
                                            else if (this.IsPasswordCell(i, j) == true)
                                            {
                                                value = null;
                                                copiedCells.Add(new System.Drawing.Point(i, j));
                                            }
                                        }
                                        else
                                        {
                                            if (this.IsPasswordCell(i, j) == true)
                                                value = null;
                                        }
                                    }
                                    // Formulas are read for full and formulas copies from an
                                    // expression-capable data model.
                                    switch (copyOptions)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            formula = null;
                                            if (this.dataModel is IExpressionSupport)
                                            {
                                                // Without column mapping and horizontal grid lines,
                                                // the formula comes from the worksheet at model
                                                // coordinates. An array formula is then stored once
                                                // in rangeFormulas and the cell gets none. Otherwise
                                                // the data model's formula is used.
                                                if (!HasColumnMapping && !HasHorizontalGridLines)
                                                {
                                                    bool isArrayFormula;
                                                    bool unusedFlag;
                                                    GrapeCity.CalcEngine.RangeReference arrayReference;
                                                    string cellFormula = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetFormula((GrapeCity.Spreadsheet.Worksheet)Worksheet, modelRow, modelColumn, out isArrayFormula, out arrayReference, true, out unusedFlag);
                                                    if (isArrayFormula)
                                                    {
                                                        // hold this in the CellInfoRange
                                                        if (cellInfoRange.rangeFormulas.ContainsKey(arrayReference) == false)
                                                            cellInfoRange.rangeFormulas.Add(arrayReference, cellFormula);
                                                    }
                                                    else
                                                        formula = cellFormula;
                                                }
                                                else
                                                    formula = ((IExpressionSupport)this.dataModel).GetFormula(modelRow, modelColumn);
                                            }
                                            break;
                                        default:
                                            formula = null;
                                            break;
                                    }
                                }

                                // Formatting data for full and formatting copies. Style and parse
                                // format are read only when the style pass did not run.
                                switch (copyOptions)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formatting:
                                        parseFormat = string.Empty;
                                        formatProvider = null;
                                        if (stylesCopied == false)
                                        {
                                            cellStyle = StyleModel.GetDirectInfo(modelRow, modelColumn, null);
                                            if (StyleModel is IParseFormatSupport)
                                            {
                                                parseSupport = (IParseFormatSupport)StyleModel;
                                                parseSupport.GetParseFormat(modelRow, modelColumn, ref parseFormat, ref formatProvider);
                                            }
                                        }
                                        // Note and tag are read by view position, while style and
                                        // span are read by model position.
                                        note = GetNote(i, j);
                                        // Cell error text is only read for full copies.
                                        if (copyOptions != ClipboardCopyOptions.Formatting)
                                        {
                                            IErrorTextSupport cellErrorSupport = this.dataModel as IErrorTextSupport;
                                            if (cellErrorSupport != null)
                                            {
                                                errorText = cellErrorSupport.GetCellErrorText(modelRow, modelColumn);
                                            }
                                        }
                                        if (string.IsNullOrEmpty(note) == false)
                                        {
                                            // The sticky-note style is fetched only when the note
                                            // has text.
                                            noteStyle = GetStickyNoteStyleInfo(i, j);
                                        }
                                        tag = GetTag(i, j);
                                        // Same span anchor rule as for the headers, checked at
                                        // model coordinates.
                                        span = spanModel.Find(modelRow, modelColumn);
                                        if (span != null && span.Row == modelRow && span.Column == modelColumn)
                                        {
                                            rowSpan = span.RowCount;
                                            columnSpan = span.ColumnCount;
                                        }
                                        else
                                        {
                                            rowSpan = 1;
                                            columnSpan = 1;
                                        }
                                        if (styleModel is IConditionalFormatSupport)
                                        {
                                            conditionalFormats = ((IConditionalFormatSupport)styleModel).GetConditionalFormats(modelRow, modelColumn);
                                        }
                                        else
                                        {
                                            conditionalFormats = null;
                                        };
                                        break;
                                    default:
                                        cellStyle = null;
                                        tag = null;
                                        note = null;
                                        conditionalFormats = null;
                                        parseFormat = string.Empty;
                                        formatProvider = null;
                                        rowSpan = 1;
                                        columnSpan = 1;
                                        errorText = null;
                                        break;
                                }
                                // Aggregation info is read by view position for every option when
                                // the data model supports it.
                                IAggregationSupport aggregationInfo = this.dataModel as IAggregationSupport;
                                AggregationType aggregationType = AggregationType.None;
                                string aggregationFormat = string.Empty;
                                if (aggregationInfo != null)
                                {
                                    aggregationType = aggregationInfo.GetCelAggregationType(i, j);
                                    aggregationFormat = aggregationInfo.GetCellAggregationFormat(i, j);
                                }
                                // Entry left by the fast passes, or null.
                                var cell = cellInfoRange[i - firstRow, j - firstColumn];
                                // An entry is written when this pass found anything, when the copy
                                // is a single cell, or when the fast passes already gave the slot
                                // a value, formula, format string or style.
                                if (valuesCopied == false && value != null ||
                                    (valuesCopied == false && formula != null && formula.Length != 0) ||
                                    (note != null && note.Length != 0) ||
                                    (stylesCopied == false && parseFormat != null && parseFormat.Length != 0) ||
                                    formatProvider != null ||
                                    (stylesCopied == false && cellStyle != null) ||
                                    tag != null ||
                                    rowSpan != 1 ||
                                    columnSpan != 1 ||
                                    rowsToCopy == 1 && columnsToCopy == 1 ||
                                    aggregationType != AggregationType.None ||
                                    aggregationFormat != string.Empty ||
                                    conditionalFormats != null ||
                                    string.IsNullOrEmpty(errorText) == false ||
                                    cell != null && ((valuesCopied && cell.Value != null) || (valuesCopied && string.IsNullOrEmpty(cell.Formula) == false) || (stylesCopied && string.IsNullOrEmpty(cell.FormatString) == false) || (stylesCopied && cell.Style != null)))
                                {
                                    // Created only when no fast-path entry exists.
                                    if (cell == null)
                                        cell = new CellInfo();
                                    // Values, formulas and styles are written only when the fast
                                    // passes did not already supply them.
                                    if (valuesCopied == false)
                                    {
                                        cell.Value = value;
                                        cell.Formula = formula;
                                    }
                                    if (stylesCopied == false)
                                    {
                                        cell.Style = cellStyle;
                                        cell.FormatString = parseFormat;
                                        cell.FormatInfo = formatProvider;
                                    }
                                    // Note, tag, span and conditional formats always come from
                                    // this pass.
                                    cell.Note = note;
                                    cell.Tag = tag;
                                    cell.RowSpan = rowSpan;
                                    cell.ColumnSpan = columnSpan;
                                    cell.ConditionalFormats = conditionalFormats;
                                    cell.SheetName = SheetName;

                                    // Link coordinates record the view row and column.
                                    cell.LinkRow = i;
                                    cell.LinkColumn = j;
                                    // Aggregation models get the aggregation settings. Other
                                    // models get the sparkline, note style and error text instead.
                                    if (aggregationInfo != null)
                                    {
                                        cell.AggregationType = aggregationType;
                                        cell.AggregationFormatString = aggregationFormat;
                                    }
                                    else
                                    {
                                        if (sparklinesCopiedByCommand == false)
                                        {
                                            // Sparklines are cloned only in a full copy, and only
                                            // when the copy command did not already carry them.
                                            sparkline = copyOptions == ClipboardCopyOptions.All ? CloneSparklineInfo(i, j, isCut) : null;
                                            cell.SparklineInfo = sparkline;
                                        }
                                        cell.NoteStyleInfo = noteStyle;
                                        cell.ErrorText = errorText;
                                    }
                                }
                                else
                                {
                                    // A cell with nothing else to carry is still kept when it
                                    // holds a sparkline.
                                    if (sparklinesCopiedByCommand == false)
                                    {
                                        sparkline = copyOptions == ClipboardCopyOptions.All ? CloneSparklineInfo(i, j, isCut) : null;
                                    }
                                    if (sparkline != null)
                                    {
                                        if (cell == null)
                                            cell = new CellInfo();

                                        cell.SparklineInfo = sparkline;
                                        cell.NoteStyleInfo = noteStyle;

                                        cell.SheetName = SheetName;
                                    }
                                }
                                // Written back so that newly created entries reach the grid.
                                if (cell != null)
                                    cellInfoRange[i - firstRow, j - firstColumn] = cell;
                            }
                        }

                        if (copyOptions == ClipboardCopyOptions.All ||
                            copyOptions == ClipboardCopyOptions.Formatting)
                        {
                            // headers intersection
                            if (copyRowHeaders && copyColumnHeaders)
                            {
                                // The data area's default style is stored for a whole-sheet copy.
                                cellInfoRange.DefaultStyle = styleModel.GetDirectInfo(-1, -1, null);
                            }
                        }

                        if (copyOptions == ClipboardCopyOptions.All ||
                            copyOptions == ClipboardCopyOptions.Formatting)
                        {
                            // The footer-corner style is cloned when both row headers and footers
                            // are copied.
                            if (copyRowHeaders && copyColumnFooters && this.ColumnFooterSheetCornerStyle != null)
                            {
                                cellInfoRange.ColumnFooterSheetCornerStyleInfo = (StyleInfo)this.ColumnFooterSheetCornerStyle.Clone();
                            }
                        }

                        // Conditional formats are saved only for data models without grouping.
                        // When the copy command covered formatting, a cut only records the sheet
                        // name on the range.
                        if (this.dataModel is IGroupSupport == false)
                        {
                            if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting)
                            {
                                if (formattingCopiedByCommand)
                                {
                                    if (isCut)
                                    {
                                        cellInfoRange.SheetName = SheetName;
                                    }
                                }
                                else
                                {
                                    // Otherwise the conditional formats of the raw range are saved
                                    // into the clipboard range.
                                    SaveConditionalFormatting(isCut, row, column, rowCount, columnCount, cellInfoRange);
                                }
                            }
                        }
                        // Data validations are copied here only for full copies that the command
                        // did not handle, and not for grouping data models.
                        if ((dataValidationsCopiedByCommand == false) && (this.dataModel is IGroupSupport == false) && (copyOptions == ClipboardCopyOptions.All))
                        {
                            CopyDataValidationsToInfo(isCut, row, column, rowCount, columnCount, cellInfoRange);
                        }
                        // The finished grid is stored under the full type name of CellInfoRange.
                        dataObject.SetData(typeof(CellInfoRange).FullName, cellInfoRange);
                    }
                    finally
                    {
                        // Restored even when building the grid throws.
                        this.ReferenceStyle = previousReferenceStyle;
                    }
                }

                // always store headers
                if (copyOptions == ClipboardCopyOptions.All ||
                    copyOptions == ClipboardCopyOptions.Formatting)
                {
                    // The sheet-corner style is cloned and stored only for a whole-sheet copy.
                    if (copyRowHeaders && copyColumnHeaders && this.SheetCornerStyle != null)
                    {
                        StyleInfo cornerStyle = (StyleInfo)this.SheetCornerStyle.Clone();
                        dataObject.SetData(typeof(StyleInfo).FullName, cornerStyle);
                    }
                    // add information about columns' autofilter/autosort
                    if (copyColumnHeaders)
                    {
                        // Per-column settings go with whole-column copies. Sort settings are added
                        // only for an unlocked cut that contains the auto-filter sort range.
                        var copySortSettings = false;
                        var suppressSortIndicator = false;
                        var columnClipInfos = new ColumnClipInfoRange(columnsToCopy);

                        var rangeLocked = false;
                        var headerLocked = false;
                        var footerLocked = false;

                        // range is still null only when no argument was given and chart collection
                        // did not build one.
                        if (range == null)
                        {
                            range = new CellRange(row, column, rowCount, columnCount);
                        }

                        // Header and footer locks count only for whole-column copies with column
                        // headers enabled.
                        if (row == -1 && range != null && (clipboardOptions & ClipboardOptions.ColumnHeaders) == ClipboardOptions.ColumnHeaders)
                        {
                            headerLocked = this.IsHeaderRangeLocked(range);
                            footerLocked = this.IsFooterRangeLocked(range);
                        }

                        // A lock anywhere in the range, its header or its footer blocks copying
                        // the sort settings.
                        rangeLocked = this.IsRangeLocked(range) || headerLocked || footerLocked;

                        CellRange sortRange = null;
                        // The worksheet's auto-filter sort range, compared with the copied range
                        // below.
                        var hasAutoFilterSort = HasAutoFilterSort();
                        if (hasAutoFilterSort)
                        {
                            sortRange = new CellRange(((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter.Sort.Range);
                        }

                        // One entry per copied view column, stored at its offset from firstColumn.
                        for (int j = firstColumn; j < (firstColumn + columnsToCopy); j++)
                        {
                            ColumnClipInfo columnClipInfo = new ColumnClipInfo();
                            columnClipInfo.DataField = this.Columns[j].DataField;
                            // Collapse state and column size and visibility are read by view
                            // column.
                            columnClipInfo.Collapsed = RangeGroupModel.IsCollapsed(j, false);
                            columnClipInfo.Width = columnAxisModel.GetSize(j);
                            columnClipInfo.Visible = columnAxisModel.GetVisible(j);
                            columnClipInfo.Resizable = this.GetColumnSizeable(j);
                            columnClipInfo.PageBreak = this.GetColumnPageBreak(j);
                            columnClipInfo.MergePolicy = GetColumnMerge(j);
                            columnClipInfo.AllowAutoSort = GetColumnAllowAutoSort(j);
                            columnClipInfo.ShowSortIndicator = GetColumnShowSortIndicator(j);
                            columnClipInfo.AllowAutoFilter = GetColumnAllowFilter(j);
                            // In enhanced context-menu filter mode with
                            // AutoSortEnhancedContextMenu, a column that allows both filtering and
                            // sorting stores no sort indicator.
                            suppressSortIndicator = this.AutoFilterMode == global::FarPoint.Win.Spread.AutoFilterMode.EnhancedContextMenu && AutoSortEnhancedContextMenu && columnClipInfo.AllowAutoFilter && columnClipInfo.AllowAutoSort;
                            if (!suppressSortIndicator)
                            {
                                columnClipInfo.SortIndicator = this.GetColumnSortIndicator(j);
                            }
                            else
                            {
                                columnClipInfo.SortIndicator = FarPoint.Win.Spread.Model.SortIndicator.None;
                            }
                            if (this.rowFilter != null)
                            {
                                // The filter definition is looked up by model column, and its list
                                // behavior is copied when one exists.
                                var filterColumn = GetModelColumnFromViewColumn(j);
                                FilterColumnDefinition filterDefinition = this.rowFilter.GetFilterColumnDefinition(filterColumn);
                                if (filterDefinition != null)
                                {
                                    columnClipInfo.ListBehavior = filterDefinition.ListBehavior;
                                }
                            }
                            // Auto-filter and auto-sort indexes are read by view column.
                            columnClipInfo.AutoFilterIndex = GetColumnAutoFilterIndex(j);
                            columnClipInfo.AutoSortIndex = GetColumnAutoSortIndex(j);
                            columnClipInfos[j - firstColumn] = columnClipInfo;
                            // Checked until it succeeds: an unlocked cut whose range contains the
                            // whole sort range copies the sort settings.
                            if (!rangeLocked && isCut && !copySortSettings)
                            {
                                if (hasAutoFilterSort && range.Contains(sortRange))
                                {
                                    copySortSettings = true;
                                }
                            }
                        }
                        // Stored under the full type name of ColumnClipInfoRange.
                        dataObject.SetData(typeof(ColumnClipInfoRange).FullName, columnClipInfos);
                        EnhancedSortSettings sortSettings = this.EnhancedSortInfo;
                        // Sort settings are stored with the copied range when the checks passed
                        // and enhanced sort info exists.
                        if (copySortSettings && sortSettings != null)
                        {
                            ColumnSortClipInfo sortClipInfo = new ColumnSortClipInfo(sortSettings, range);
                            dataObject.SetData(typeof(ColumnSortClipInfo).FullName, sortClipInfo);
                        }
                    }
                    // add information about rows' merge policy
                    if (copyRowHeaders)
                    {
                        // Row settings go with whole-row copies. The axis model is consulted for
                        // custom heights when it is a WorksheetAxisModel.
                        WorksheetAxisModel worksheetAxisModel = rowAxisModel as WorksheetAxisModel;
                        RowClipInfoRange rowClipInfos = new RowClipInfoRange(rowsToCopy);
                        for (int i = firstRow; i < (firstRow + rowsToCopy); i++)
                        {
                            RowClipInfo rowClipInfo = new RowClipInfo();
                            var axisRow = this.GetModelRowFromViewRow(i);
                            // Collapse state uses the view row, while height and visibility use
                            // the model row.
                            rowClipInfo.Collapsed = RangeGroupModel.IsCollapsed(i, true);
                            // Any other axis model counts every row as having a custom height.
                            rowClipInfo.HasCustomHeight = worksheetAxisModel == null || worksheetAxisModel.HasCustomSize(axisRow);
                            rowClipInfo.Height = rowAxisModel.GetSize(axisRow);
                            rowClipInfo.Visible = rowAxisModel.GetVisible(axisRow);
                            rowClipInfo.Resizable = GetRowSizeable(i);
                            rowClipInfo.PageBreak = GetRowPageBreak(i);
                            rowClipInfo.MergePolicy = GetRowMerge(i);

                            // Row error text comes with every option except formatting-only.
                            if (copyOptions != ClipboardCopyOptions.Formatting)
                            {
                                if (this.dataModel is IErrorTextSupport)
                                {
                                    modelRow = GetModelRowFromViewRow(axisRow);
                                    rowClipInfo.ErrorText = ((IErrorTextSupport)this.dataModel).GetRowErrorText(modelRow);
                                }
                            }

                            rowClipInfos[i - firstRow] = rowClipInfo;
                        }
                        // Stored under the full type name of RowClipInfoRange.
                        dataObject.SetData(typeof(RowClipInfoRange).FullName, rowClipInfos);
                    }
                }

                if (isCut)
                {
                    // remove temporary tables if applicable
                    foreach (TableView table in tablesToRemove)
                    {
                        // On a cut, the tables queued earlier are removed only now, after their
                        // clones and all other data have been captured.
                        RemoveTable(table.Name, false);
                    }
                }
            }
            finally
            {
                // Clearing memory.
                if (copiedCells != null)
                {
                    // The tracking list is emptied and released whether the method returns
                    // normally, returns early for charts, or throws.
                    copiedCells.Clear();
                }
                copiedCells = null;
            }
            return dataObject;
        }
    }
}
