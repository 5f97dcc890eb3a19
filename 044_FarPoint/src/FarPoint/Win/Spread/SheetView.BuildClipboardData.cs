/*
 * Builds the Windows Forms DataObject that a copy or cut of this sheet puts on the clipboard. The
 * source range comes from the explicit argument, an active chart, the last selection, or the
 * active cell, in that order; a row or column of -1 means whole columns or whole rows. The
 * ClipboardCopyOptions value then picks what is added: charts, outline groups, the preview row,
 * tab-delimited text, table clones, a CellInfoRange snapshot of cells, headers, footers and
 * corner, a stream from a copy command, and per-column and per-row layout. ReferenceStyle is
 * switched while the snapshot is built and restored in a finally block. On a cut, captured tables
 * are removed only after everything else is stored.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Drawing = FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using FarPoint.Excel;
using FarPoint.Excel.Export.Excel;
using FarPoint.Win.Spread.ExpressionDesigner;
using FarPoint.Win.Spread.Graph;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;


namespace FarPoint.Win.Spread
{
    public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {

        /// <summary>
        /// Returns the data object for the copy; charts is passed by reference so the chart step
        /// can fill it. A null copyRange tells the method to derive the range from the sheet state.
        /// The method returns early when only a chart is active.
        /// </summary>
        internal DataObject BuildClipboardData(bool isCut, CellRange copyRange, ClipboardCopyOptions options, ref List<Chart.SpreadChart> charts, bool additionalOption = false)
        {
            // These four hold the source range in view coordinates and keep -1 for a whole axis,
            // so later checks can tell header-inclusive copies apart from plain ranges.
            int row, column, rowCount, columnCount;
            bool chartsOnly = false;
            // The owner can be null when the sheet has no control; every later use of spread
            // checks for null first.
            RalraNo spread = GetFirstOwner();
            DataObject dataObject = new DataObject();
            // An explicit range wins over selection, chart and active cell, and is used exactly as
            // given, spans included.
            if (copyRange != null)
            {
                row = copyRange.Row;
                column = copyRange.Column;
                rowCount = copyRange.RowCount;
                columnCount = copyRange.ColumnCount;
            }
            else if (spread != null && IsChartObject(spread.ActiveWindowlessObject))
            {
                // With no range given and a chart as the active windowless object, only chart data
                // is wanted; the -1 placeholders are never used for cells, because the method
                // returns right after the chart step.
                chartsOnly = true;
                row = -1;
                column = -1;
                columnCount = (-1);
                rowCount = -1;
            }
            else if (selectionModel.Count > 0)
            {
                // Only the last selected range is copied; earlier ranges in a multi-selection are
                // ignored.
                CellRange i = selectionModel[selectionModel.Count - 1];
                row = i.Row;
                column = i.Column;
                rowCount = i.RowCount;
                columnCount = i.ColumnCount;
                // The counts are passed by reference, so a selection that starts on a spanned cell
                // can grow to cover the whole span before copying.
                NormalizeSpanForCell(row, column, ref rowCount, ref columnCount);
                // Replacing SelectedRanges is a side effect on the sheet: after a copy, the
                // selection is reduced to the single, possibly widened, range that was copied.
                SelectedRanges = new CellRange[] { new CellRange(row, column, rowCount, columnCount) };
            }
            else
            {
                // With nothing selected, the active cell is copied as a 1x1 range, and it also
                // becomes the selection.
                row = ActiveRowIndex;
                column = ActiveColumnIndex;
                rowCount = 1;
                columnCount = 1;
                SelectedRanges = new CellRange[] { new CellRange(row, column, rowCount, columnCount) };
            }
            // The start* copies are the resolved bounds used for loops and array sizes, while row
            // and column keep their -1 markers for header decisions and for the command and table
            // calls.
            int startRow = row;
            int selectedRowCount = rowCount;
            int startCol = column;
            int selectedColCount = columnCount;
            // Without a view, every header part and the filter bar are allowed; otherwise the
            // first view's ClipboardOptions decides which header parts may be copied.
            var clipboardOptions = ClipboardOptions.AllHeadersAndFilterBar;
            if (spreadViews.Count > 0) { clipboardOptions = ((SpreadView)spreadViews[0]).ClipboardOptions; };
            // Row headers come along only when whole rows are copied, which means column is -1.
            // For example, row -1 and column -1 with AllHeadersAndFilterBar make every include
            // flag true.
            var includeRowHeader = (column == -1 && (clipboardOptions & ClipboardOptions.RowHeaders) == ClipboardOptions.RowHeaders);
            var includeColumnHeaders = (row == -1 && (clipboardOptions & ClipboardOptions.ColumnHeaders) == ClipboardOptions.ColumnHeaders);
            var includeFilterBar = (row == -1 && (clipboardOptions & ClipboardOptions.FilterBar) == ClipboardOptions.FilterBar);
            // Footer rows follow the column-header decision; they have no clipboard flag of their
            // own here.
            bool includeFooterHeaders = includeColumnHeaders;
            // The sheet corner needs both axes at -1 and every AllHeaders bit, so a copy of whole
            // rows alone never includes it.
            var includeSheetCorner = (column == -1 && row == -1 && (clipboardOptions & ClipboardOptions.AllHeaders) == ClipboardOptions.AllHeaders);
            // A -1 start becomes 0 with the data model's full count. For example, row -1 on a
            // 100-row model gives startRow 0 and selectedRowCount 100.
            if (startRow == -1) { startRow = 0; selectedRowCount = dataModel.RowCount; };
            if (startCol == -1) { startCol = 0; selectedColCount = dataModel.ColumnCount; };
            // lCell and hideFormulaTags are active only for All. They record the cells whose value
            // was blanked because of a password, so a cell found once is treated the same way on
            // later passes.
            List<Point> lCell = null;
            bool hideFormulaTags = false;
            if (options == ClipboardCopyOptions.All)
            {
                hideFormulaTags = true;
                lCell = new List<Point>();
            }
            // The outer finally clears lCell whether the method returns early, finishes, or
            // throws.
            try
            {
                // Charts are collected here only for a full copy, when the enhanced shape engine
                // is off and the sheet has at least one chart.
                if (options == ClipboardCopyOptions.All && spread != null
                    && !spread.Features.EnhancedShapeEngine && chartList != null && chartList.Count > 0)
                {
                    // range keeps the caller's object unchanged. copyRange is replaced by a copy,
                    // so the -1 expansion below never changes the CellRange the caller passed in.
                    var range = copyRange;
                    copyRange = copyRange == null ? null : new CellRange(copyRange.Row, copyRange.Column, copyRange.RowCount, copyRange.ColumnCount);
                    // With no explicit range, a range is made from the derived values, which may
                    // still hold -1 at this point.
                    if (copyRange == null) { copyRange = new CellRange(row, column, rowCount, columnCount); }
                    // A -1 axis is widened to the sheet's RowCount and ColumnCount here, unlike
                    // the data model counts used for startRow and startCol above.
                    if (copyRange.Row == -1)
                    {
                        copyRange.Row = 0; copyRange.RowCount = RowCount;
                    }
                    if (copyRange.Column == -1)
                    { copyRange.Column = 0; copyRange.ColumnCount = ColumnCount; }
                    // Both the original and the normalized range are passed. dataObject and charts
                    // go by reference, so this call can add chart data or replace either one.
                    CollectChartsForClipboard(isCut, spread, range, ref copyRange, ref dataObject, ref charts);
                }

                // For a chart-only copy, the data object holds just what the chart step produced;
                // the outer finally still runs.
                if (chartsOnly)
                    return dataObject;

                // Outline groups and preview row settings are formatting, so they are copied only
                // for All or Formatting.
                if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                {
                    // wholeRows means entire rows were selected (no column bounds); wholeColumns
                    // means entire columns were selected (no row bounds).
                    var wholeRows = column == -1 & columnCount == -1;
                    var wholeColumns = row == -1 & rowCount == -1;

                    // Both markers together mean the whole sheet, which is the only case that
                    // copies both outline axes.
                    var wholeSheet = wholeColumns & wholeRows;
                    RangeGroupInfo copyRows = null;
                    RangeGroupInfo copyColumns = null;
                    if (wholeSheet)
                    {
                        // For the whole sheet, outline groups over every row and every column are
                        // copied; the boolean picks the row or column axis.
                        copyRows = RangeGroupModel.GetCopy(0, RowCount, true);
                        copyColumns = RangeGroupModel.GetCopy(0, ColumnCount, false);
                    }
                    else if (wholeRows)
                    {
                        // For whole rows, row is a real index (the -1 check keeps a sheet-wide
                        // marker out) and the row outline for just those rows is copied.
                        if (row != -1 && rowCount != -1)
                            copyRows = RangeGroupModel.GetCopy(row, rowCount, true);
                    }
                    else if (wholeColumns)
                    {
                        // For whole columns, the same guard makes sure only a real column range is
                        // asked for.
                        if (column != -1 && columnCount != -1)
                            copyColumns = RangeGroupModel.GetCopy(column, columnCount, false);
                    }

                    // Outline data is added only when at least one axis has groups. The array
                    // always has two slots, row first and then column, and either slot can be
                    // null.
                    if ((copyRows != null && copyRows.HasChildren()) || (copyColumns != null && copyColumns.HasChildren()))
                    {
                        dataObject.SetData(new RangeGroupInfo[] { copyRows, copyColumns });
                    }

                    // The preview row settings travel only with a whole-sheet copy, and only when
                    // the preview row is visible.
                    if ((options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting) && wholeSheet && PreviewRowInfo.Visible)
                    {
                        dataObject.SetData(PreviewRowInfo);
                    }

                }

                // Plain text goes on the clipboard for All and for both string-only options;
                // Values, Formulas and Formatting add no text.
                if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.AsString || options == ClipboardCopyOptions.AsStringSkipHidden)
                {
                    // The text is tab-separated with CRLF line ends: column header rows first,
                    // then data rows, then footer rows.
                    StringBuilder sb = new StringBuilder();
                    // Each column header row becomes one text line. When row headers are included,
                    // the line starts with one tab per row-header column, so header text lines up
                    // above the data columns.
                    if (includeColumnHeaders)
                        for (var i = 0; i < columnHeaderModel.RowCount; i++)
                        {
                            if (includeRowHeader)
                                for (var j = 0; j < rowHeaderModel.ColumnCount; j++)
                                    sb.Append("\t");
                            // Column header text comes from BuildRangeText with the same tab, CRLF
                            // and quote settings as the data rows; lCell is passed along, and
                            // hidden parts are skipped only for AsStringSkipHidden.
                            var temp = SpreadSerializer.BuildRangeText(this, i, startCol, 1, selectedColCount, false, false, true, false, "\r\n", "\t", "\"", false, false, options == ClipboardCopyOptions.AsStringSkipHidden, false, true, lCell);
                            sb.Append(temp);
                            // Empty text for a multi-column header row is padded with one tab per
                            // column to keep the column count. For example, three empty columns
                            // give three tabs, while a single empty column adds nothing.
                            if (temp.Length == 0 && selectedColCount > 1)
                            {
                                for (var j = 0; j < selectedColCount; j++)
                                    sb.Append("\t");
                            }
                            // Every header line is made to end in CRLF, whether or not the
                            // serializer added one.
                            if (!temp.EndsWith("\r\n"))
                                sb.Append("\r\n");
                        }
                    // Data rows run from startRow to the last selected row inclusive, so
                    // selectedRowCount rows are visited.
                    for (var i = startRow; i <= startRow + selectedRowCount - 1; i++)
                    {
                        // Rows are dropped from the text only for AsStringSkipHidden, and then
                        // both hidden rows and rows of zero height are left out.
                        if (options != ClipboardCopyOptions.AsStringSkipHidden || GetRowVisible(i) && 0 != GetRowHeight(i))
                        {
                            if (includeRowHeader)
                            {
                                // The row header cells of this row are written before the data
                                // cells, covering every row-header column.
                                var temp = SpreadSerializer.GetRangeTextWithFlags(this, i, 0, 1, rowHeaderModel.ColumnCount, false, true, false, false, "\r\n", "\t", "\"", false, false, options == ClipboardCopyOptions.AsStringSkipHidden, false);
                                sb.Append(temp);
                                // An empty row header is padded with one tab per row-header column
                                // so the data cells stay in their columns.
                                if (temp.Length == 0)
                                {
                                    for (var j = 0; j < rowHeaderModel.ColumnCount; j++)
                                        sb.Append("\t");
                                }
                            }
                            // The selected data cells of this row are serialized as one line
                            // segment, with hidden columns skipped only for AsStringSkipHidden.
                            var temp2 = SpreadSerializer.GetRangeTextWithFlags(this, i, startCol, 1, selectedColCount, false, false, false, false, "\r\n", "\t", "\"", false, false, options == ClipboardCopyOptions.AsStringSkipHidden, false);
                            sb.Append(temp2);
                            // Same padding rule as the header rows: empty text over more than one
                            // column becomes one tab per column.
                            if (temp2.Length == 0 && selectedColCount > 1)
                            {
                                for (var j = 0; j < selectedColCount; j++)
                                    sb.Append("\t");
                            }
                            // The line is closed with CRLF when the serializer did not end it with
                            // one; empty text gets CRLF too, so an empty row still adds a line.
                            if (!temp2.EndsWith("\r\n") || (String.IsNullOrEmpty(temp2) && i <= startRow + selectedRowCount - 1))
                                sb.Append("\r\n");
                        }
                    }
                    // Footer rows are written after the data, laid out the same way as the column
                    // header rows, including the row-header tab prefix.
                    if (includeFooterHeaders)
                        for (var i = 0; i < columnFooterDataModel.RowCount; i++)
                        {
                            if (includeRowHeader)
                                for (var j = 0; j < rowHeaderModel.ColumnCount; j++)
                                    sb.Append("\t");
                            // The flag in the fourth boolean position differs from the data-row
                            // call; it is the one set for footer text.
                            var temp = SpreadSerializer.GetRangeTextWithFlags(this, i, startCol, 1, selectedColCount, false, false, false, true, "\r\n", "\t", "\"", false, false, options == ClipboardCopyOptions.AsStringSkipHidden, false);
                            sb.Append(temp);
                            if (temp.Length == 0 && selectedColCount > 1)
                            {
                                for (var j = 0; j < selectedColCount; j++)
                                    sb.Append("\t");
                            }
                            if (!temp.EndsWith("\r\n"))
                                sb.Append("\r\n");
                        }
                    // The finished text is added to the data object, even when every line is
                    // empty.
                    dataObject.SetData(sb.ToString());
                }

                // tableViews holds the original tables to remove at the end of a cut; it stays
                // empty for a plain copy.
                List<TableView> tableViews = new List<TableView>();
                if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                {
                    // Tables are copied only for a full copy, and only when the sheet has any
                    // table ranges.
                    if (options == ClipboardCopyOptions.All && tableRanges3.Count > 0)
                    {
                        // The lookup uses the raw row and column, so -1 markers for whole rows or
                        // columns reach the table manager unchanged.
                        List<ITableRange> list = TableViewManager.GetTableRanges(row, column, rowCount, columnCount);
                        if (list != null && list.Count > 0)
                        {
                            // The clipboard table info is anchored at the raw source position,
                            // which a paste can use to shift tables.
                            TableViewClipboardInfo ti = new TableViewClipboardInfo(row, column);
                            List<TableView> tables = new List<TableView>();

                            foreach (var tran in list)
                            {
                                // Only table ranges that are TableView objects are copied; other
                                // ITableRange kinds in the list are skipped.
                                var tt = tran as TableView;
                                if (tt != null)
                                {
                                    // A clone goes on the clipboard so that later edits to the
                                    // live table, or its removal on cut, do not change the copied
                                    // data.
                                    var copyTableView = tt.Clone() as TableView;
                                    tables.Add(copyTableView);
                                    // The live table is only remembered here; it is removed at the
                                    // very end, after every other format has been captured.
                                    if (isCut == true)
                                        tableViews.Add(tt);
                                }
                            }
                            ti.tables = tables;
                            // The table info is stored under its type's full name, which is the
                            // format a paste must ask for.
                            dataObject.SetData(typeof(TableViewClipboardInfo).FullName, ti);
                        }
                    }
                }

                // The CellInfoRange snapshot is built for every option except the two string-only
                // ones.
                if (options != ClipboardCopyOptions.AsString && options != ClipboardCopyOptions.AsStringSkipHidden)
                {
                    // The snapshot is sized from the resolved counts, while the anchor keeps the
                    // raw row and column, so a whole-axis copy keeps its -1 marker.
                    CellInfoRange rangeInfo = new CellInfoRange(selectedRowCount, selectedColCount);
                    rangeInfo.AnchorRow = row;
                    rangeInfo.AnchorColumn = column;
                    // ReferenceStyle is saved, then set to A1 for a cut and R1C1 for a copy while
                    // the snapshot is built. The formula text gathered below is produced under
                    // that style, and the inner finally puts the old style back.
                    var tmepRefStyleReset = ReferenceStyle;
                    if (isCut)
                        ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    else
                        ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;

                    try
                    {
                        // The style in force is stored on the snapshot so a reader knows how its
                        // formula text is written.
                        rangeInfo.ReferenceStyle = ReferenceStyle;
                        // rangeReferences maps each array-formula range to its formula text;
                        // duplicate ranges are skipped, so one array formula appears once however
                        // many of its cells are visited.
                        rangeInfo.rangeReferences = new Dictionary<GrapeCity.CalcEngine.RangeReference, string>();
                        // Filter bar styles are copied only when the filter bar is part of the
                        // copy and the sheet's auto-filter mode is FilterBar.
                        if (includeFilterBar && autoFilterMode == FarPoint.Win.Spread.AutoFilterMode.FilterBar)
                        {
                            rangeInfo.FilterBarSettings = new CellInfoRange(1, selectedColCount);

                            for (var j = startCol; j < startCol + selectedColCount; j++)
                            {
                                // Styles are read at the model column, but each entry is stored at
                                // its offset within the selected view columns.
                                var mc = GetModelColumnFromViewColumn(j);
                                var fbStyle = FilterBar.styleModel.GetDirectInfo(0, mc, null);
                                // Each filter bar entry carries only a style; value, formula, note
                                // and tag are left empty.
                                rangeInfo.FilterBarSettings[0, j - startCol] = new CellInfo(null, fbStyle, string.Empty, null, null, 0, j, null, null, this, 1, 1, (ConditionalFormat[])null, string.Empty);
                            }
                        }
                        // Column header cells are captured for every header row across the
                        // selected columns; ColumnSettings is created here and filled later in the
                        // data-row pass.
                        if (includeColumnHeaders)
                        {
                            rangeInfo.ColumnHeader = new CellInfoRange(columnHeaderModel.RowCount, selectedColCount);
                            rangeInfo.ColumnHeader.ReferenceStyle = rangeInfo.ReferenceStyle;
                            rangeInfo.ColumnSettings = new CellInfoRange(1, selectedColCount);
                            // The outer loop walks header rows and the inner loop walks view
                            // columns; model columns are used for every model lookup.
                            for (var i = 0; i < columnHeaderModel.RowCount; i++)
                            {
                                for (var j = startCol; j < startCol + selectedColCount; j++)
                                {
                                    var mc = GetModelColumnFromViewColumn(j);
                                    object value;
                                    // Header values travel with All, Values and Formulas;
                                    // Formatting copies no values.
                                    if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Values || options == ClipboardCopyOptions.Formulas)
                                        value = columnHeaderModel.GetValue(i, mc);
                                    else value = null;
                                    string formula;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                // A header formula is read only when the header
                                                // model supports IExpressionSupport; otherwise it
                                                // stays null.
                                                if (columnHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                    formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)columnHeaderModel).GetFormula(i, mc);
                                                else
                                                    formula = null;
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    StyleInfo style;
                                    string note;
                                    object tag;
                                    string cellAppliedFormatString;
                                    System.IFormatProvider cellAppliedFormatObject;
                                    int rowSpan, colSpan;
                                    CellRange range;
                                    ConditionalFormat[] conditionalFormats;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            {
                                                // For All or Formatting, the header cell's style,
                                                // note, tag, parse format, span and conditional
                                                // formats are all read from the column header
                                                // models.
                                                style = columnHeaderStyleModel.GetDirectInfo(i, mc, null);
                                                note = columnHeaderModel.GetNote(i, mc);
                                                tag = columnHeaderModel.GetTag(i, mc);
                                                // Because && binds tighter than ||, a tag is kept
                                                // only when its runtime type is serializable or it
                                                // implements ISerializable; a null or
                                                // non-serializable tag becomes null, so the snapshot
                                                // holds no tag it cannot serialize.
                                                tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                                cellAppliedFormatString = string.Empty;
                                                cellAppliedFormatObject = null;
                                                // The parse format string and provider are filled
                                                // only when the style model supports
                                                // IParseFormatSupport; otherwise the empty string
                                                // and null stay.
                                                if (columnHeaderStyleModel is FarPoint.Win.Spread.Model.IParseFormatSupport)
                                                {
                                                    var fs = (IParseFormatSupport)columnHeaderStyleModel;
                                                    fs.GetParseFormat(i, mc, ref cellAppliedFormatString, ref cellAppliedFormatObject);
                                                }
                                                // A span is recorded only on its anchor cell. A cell
                                                // that is covered by a span but is not its top-left
                                                // corner gets 1x1, so the span is not copied twice.
                                                range = columnHeaderSpanModel.Find(i, mc);
                                                if (range != null && range.Row == i && range.Column == mc)
                                                {
                                                    rowSpan = range.RowCount;
                                                    colSpan = range.ColumnCount;
                                                }
                                                else
                                                {
                                                    rowSpan = 1;
                                                    colSpan = 1;
                                                }
                                                if (columnHeaderStyleModel is IConditionalFormatSupport)
                                                {
                                                    conditionalFormats = ((IConditionalFormatSupport)columnHeaderStyleModel).GetConditionalFormats(i, mc);
                                                }
                                                else
                                                {
                                                    conditionalFormats = null;
                                                }
                                                break;
                                            }
                                        default:
                                            style = null;
                                            note = null;
                                            tag = null;
                                            cellAppliedFormatString = string.Empty;
                                            cellAppliedFormatObject = null;
                                            rowSpan = 1;
                                            colSpan = 1;
                                            conditionalFormats = null;
                                            break;
                                    }

                                    CellInfo c1 = null;
                                    // An entry is created only when the cell carries something. In
                                    // a 1x1 copy an entry is always created, even for an empty
                                    // cell, so a single-cell paste still has a source cell.
                                    if (value != null || (formula != null && formula.Length > 0)
                                        || (note != null && note.Length > 0)
                                        || (cellAppliedFormatString != null && cellAppliedFormatString.Length > 0)
                                        || (cellAppliedFormatObject != null) || (tag != null) || (style != null) || (rowSpan != 1) || (colSpan != 1) || (selectedRowCount == 1 && selectedColCount == 1) || (conditionalFormats != null))
                                    {
                                        c1 = new CellInfo(value, style, formula, note, tag, i, j, cellAppliedFormatString, cellAppliedFormatObject, this, rowSpan, colSpan, conditionalFormats);
                                    }
                                    // Empty cells leave a null slot in the header grid.
                                    rangeInfo.ColumnHeader[i, j - startCol] = c1;
                                }
                            }
                            // Header defaults, alternating styles and row and column settings are
                            // added only when row headers are included too, which, together with
                            // column headers, means a whole-sheet copy.
                            if (includeRowHeader)
                            {
                                if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                                {
                                    // Row -1 and column -1 ask the header style model for its
                                    // sheet-wide default.
                                    rangeInfo.ColumnHeader.DefaultStyle = columnHeaderStyleModel.GetDirectInfo(-1, -1, null);
                                    if (columnHeaderStyleModel != null && columnHeaderStyleModel.AltRowCount > 0)
                                    {
                                        // One alternating style is copied for each alternating row
                                        // defined on the column header style model.
                                        rangeInfo.ColumnHeader.AltRowStyles = new StyleInfo[columnHeaderStyleModel.AltRowCount];
                                        for (var i = 0; i < columnHeaderStyleModel.AltRowCount; i++)
                                            rangeInfo.ColumnHeader.AltRowStyles[i] = columnHeaderStyleModel.GetDirectAltRowInfo(i, null);
                                    }
                                }

                                // Per-row settings of the column header area, one entry per header
                                // row, kept only when a style, formula, tag or conditional format
                                // exists.
                                rangeInfo.ColumnHeader.RowSettings = new CellInfoRange(columnHeaderModel.RowCount, 1);
                                for (var i = 0; i < columnHeaderModel.RowCount; i++)
                                {
                                    StyleInfo rowStyle;
                                    object tag;
                                    ConditionalFormat[] colFormats;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            {
                                                rowStyle = columnHeaderStyleModel.GetDirectInfo(i, -1, null);
                                                tag = GetTag(i, -1);
                                                tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                                if (columnHeaderStyleModel is IConditionalFormatSupport)
                                                {
                                                    colFormats = ((IConditionalFormatSupport)columnHeaderStyleModel).GetConditionalFormats(i, -1);
                                                }
                                                else
                                                {
                                                    colFormats = null;
                                                }
                                                break;
                                            }
                                        default:
                                            rowStyle = null;
                                            tag = null;
                                            colFormats = null;
                                            break;
                                    }

                                    string formula;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                if (columnHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                    formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)columnHeaderModel).GetFormula(i, -1);
                                                else
                                                    formula = null;
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    // Rows of the header with no settings keep a null entry.
                                    if (rowStyle != null || (formula != null && formula.Length > 0) || (tag != null) || (colFormats != null))
                                        rangeInfo.ColumnHeader.RowSettings[i, 0] = new CellInfo(null, rowStyle, formula, null, tag, i, -1, null, null, this, 1, 1, colFormats);
                                }


                                // Column settings of the header area cover every header model
                                // column, not just the selected ones, which matches the
                                // whole-sheet case this block runs in.
                                rangeInfo.ColumnHeader.ColumnSettings = new CellInfoRange(1, columnHeaderModel.ColumnCount);
                                for (var i = 0; i < columnHeaderModel.ColumnCount; i++)
                                {
                                    StyleInfo colStyle;
                                    object tag;
                                    ConditionalFormat[] colFormats;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            {
                                                colStyle = columnHeaderStyleModel.GetDirectInfo(-1, i, null);
                                                tag = GetTag(-1, i);
                                                tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                                if (columnHeaderStyleModel is IConditionalFormatSupport)
                                                {
                                                    colFormats = ((IConditionalFormatSupport)columnHeaderStyleModel).GetConditionalFormats(-1, i);
                                                }
                                                else
                                                {
                                                    colFormats = null;
                                                }
                                                break;
                                            }
                                        default:
                                            colStyle = null;
                                            tag = null;
                                            colFormats = null;
                                            break;
                                    }

                                    string formula;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                if (columnHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                    formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)columnHeaderModel).GetFormula(-1, i);
                                                else
                                                    formula = null;
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    // Header columns with nothing to copy keep a null entry.
                                    if (colStyle != null || (formula != null && formula.Length > 0) || (tag != null) || (colFormats != null))
                                        rangeInfo.ColumnHeader.ColumnSettings[0, i] = new CellInfo(null, colStyle, formula, null, tag, -1, i, null, null, this, 1, 1, colFormats);
                                }
                            }
                        }

                        // Footer rows are captured like column header rows, with aggregation types
                        // and array formulas handled on top.
                        if (includeFooterHeaders)
                        {
                            rangeInfo.ColumnFooter = new CellInfoRange(columnFooterDataModel.RowCount, selectedColCount);
                            // The footer has its own rangeReferences, so its array formulas stay
                            // apart from those of the cell area.
                            rangeInfo.ColumnFooter.rangeReferences = new Dictionary<GrapeCity.CalcEngine.RangeReference, string>();
                            rangeInfo.ColumnFooter.ReferenceStyle = rangeInfo.ReferenceStyle;
                            for (var i = 0; i < columnFooterDataModel.RowCount; i++)
                            {
                                for (var j = startCol; j < startCol + selectedColCount; j++)
                                {
                                    var mc = GetModelColumnFromViewColumn(j);
                                    object value;
                                    if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Values || options == ClipboardCopyOptions.Formulas)
                                        value = columnFooterDataModel.GetValue(i, mc);
                                    else
                                        value = null;

                                    string formula = null;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                // Footer formulas for All or Formulas: with
                                                // aggregation support, only cells without an
                                                // aggregation type carry a formula; with none, only
                                                // a SubDefaultSheetDataModel can supply one, and
                                                // otherwise the formula stays null from its
                                                // declaration.
                                                if (columnFooterDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                {
                                                    var get = columnFooterDataModel as FarPoint.Win.Spread.Model.IAggregationSupport;
                                                    if (get != null)
                                                    {
                                                        var aggreation = get.GetCelAggregationType(i, mc);
                                                        // A cell with an aggregation type keeps a null
                                                        // formula, because the aggregation type itself is
                                                        // copied further down.
                                                        if (aggreation == FarPoint.Win.Spread.Model.AggregationType.None)
                                                        {
                                                            var undo = get as AggregationDataModel;
                                                            if (undo != null)
                                                            {
                                                                // When the model is an AggregationDataModel, the
                                                                // formula comes from its footerSheet, which also
                                                                // reports whether the cell belongs to an array
                                                                // formula.
                                                                var agreationModel = undo.footerSheet;
                                                                bool isArray;
                                                                formula = agreationModel.GetFormula(i, mc, out isArray, true);
                                                                // An array formula is not stored per cell when no
                                                                // column is mapped: the cell's formula becomes null
                                                                // and the array's range and text go into
                                                                // rangeReferences once.
                                                                if (isArray && !HasMappedColumn)
                                                                {
                                                                    formula = null;
                                                                    GrapeCity.CalcEngine.RangeReference rang;
                                                                    var formulaB = GetFormulaArray(i, mc, out rang);
                                                                    if (!rangeInfo.ColumnFooter.rangeReferences.ContainsKey(rang))
                                                                    {
                                                                        rangeInfo.ColumnFooter.rangeReferences.Add(rang, formulaB);
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Aggregation support without an
                                                                // AggregationDataModel falls back to the general
                                                                // IExpressionSupport lookup.
                                                                formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)columnFooterDataModel).GetFormula(i, mc);
                                                            }
                                                        }
                                                        else
                                                            formula = null;
                                                    }
                                                    else
                                                    {
                                                        // Without aggregation support, a formula is read
                                                        // only from a SubDefaultSheetDataModel; any other
                                                        // model leaves it null.
                                                        FarPoint.Win.Spread.Model.SubDefaultSheetDataModel getF;
                                                        var model = columnFooterDataModel;
                                                        getF = model as Model.SubDefaultSheetDataModel;
                                                        if (getF != null)
                                                        {
                                                            formula = getF.GetFormula(i, mc);
                                                        }
                                                    }

                                                }
                                                else
                                                    formula = null;
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }

                                    StyleInfo style;
                                    string note;
                                    object tag;
                                    string cellAppliedFormatString;
                                    System.IFormatProvider cellAppliedFormatObject;
                                    int rowSpan, colSpan;
                                    CellRange range;
                                    ConditionalFormat[] conditionalFormats;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            {

                                                // Footer formatting comes from the footer style and
                                                // span models, read the same way as for header
                                                // cells.
                                                style = this.columnFooterStyleModel.GetDirectInfo(i, mc, null);
                                                note = columnFooterDataModel.GetNote(i, mc);
                                                tag = columnFooterDataModel.GetTag(i, mc);
                                                tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                                cellAppliedFormatString = string.Empty;
                                                cellAppliedFormatObject = null;
                                                if (this.columnFooterStyleModel is FarPoint.Win.Spread.Model.IParseFormatSupport)
                                                {
                                                    var fs = (IParseFormatSupport)this.columnFooterStyleModel;
                                                    fs.GetParseFormat(i, mc, ref cellAppliedFormatString, ref cellAppliedFormatObject);
                                                }
                                                range = columnFooterSpanModel.Find(i, mc);
                                                if (range != null && range.Row == i && range.Column == mc)
                                                {
                                                    rowSpan = range.RowCount;
                                                    colSpan = range.ColumnCount;
                                                }
                                                else
                                                {
                                                    rowSpan = 1;
                                                    colSpan = 1;
                                                }
                                                if (this.columnFooterStyleModel is IConditionalFormatSupport)
                                                {
                                                    conditionalFormats = ((IConditionalFormatSupport)this.columnFooterStyleModel).GetConditionalFormats(i, mc);
                                                }
                                                else
                                                {
                                                    conditionalFormats = null;
                                                }
                                                break;
                                            }
                                        default:
                                            style = null;
                                            note = null;
                                            tag = null;
                                            cellAppliedFormatString = string.Empty;
                                            cellAppliedFormatObject = null;
                                            rowSpan = 1;
                                            colSpan = 1;
                                            conditionalFormats = null;
                                            break;

                                    }

                                    // Aggregation type and format are read for every option, so a
                                    // footer cell with an aggregation keeps it even in a Values or
                                    // Formatting copy.
                                    AggregationType type = AggregationType.None;
                                    string formatString = string.Empty;
                                    var aggrationSupport = columnFooterDataModel as FarPoint.Win.Spread.Model.IAggregationSupport;
                                    if (aggrationSupport != null)
                                    {
                                        type = aggrationSupport.GetCelAggregationType(i, mc);
                                        formatString = aggrationSupport.GetCellAggregationFormat(i, mc);
                                    }

                                    CellInfo c1 = null;
                                    // Same rule as the header cells, plus an entry for any footer
                                    // cell with an aggregation type or aggregation format.
                                    if ((value != null) || (formula != null && formula.Length > 0)
                                        || (note != null && note.Length > 0)
                                        || (cellAppliedFormatString != null && cellAppliedFormatString.Length > 0)
                                        || (cellAppliedFormatObject != null) || (tag != null) || (style != null) || (rowSpan != 1) || (colSpan != 1) || (selectedRowCount == 1 && selectedColCount == 1) || (conditionalFormats != null)
                                        || type != AggregationType.None || formatString != string.Empty)
                                    {
                                        // The footer overload of CellInfo also carries the
                                        // aggregation type and format.
                                        c1 = new CellInfo(value, style, formula, note, tag, i, j, cellAppliedFormatString, cellAppliedFormatObject, this, rowSpan, colSpan, conditionalFormats, type, formatString);
                                    }

                                    rangeInfo.ColumnFooter[i, j - startCol] = c1;
                                }
                            }
                            // Footer defaults and row and column settings are added only together
                            // with row headers, as for the column header area.
                            if (includeRowHeader)
                            {
                                if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                                {
                                    rangeInfo.ColumnFooter.DefaultStyle = this.columnFooterStyleModel.GetDirectInfo(-1, -1, null);
                                    if (this.columnFooterStyleModel != null && this.columnFooterStyleModel.AltRowCount > 0)
                                    {
                                        rangeInfo.ColumnFooter.AltRowStyles = new StyleInfo[this.columnFooterStyleModel.AltRowCount];
                                        for (var i = 0; i < this.columnFooterStyleModel.AltRowCount; i++)
                                            rangeInfo.ColumnFooter.AltRowStyles[i] = this.columnFooterStyleModel.GetDirectAltRowInfo(i, null);
                                    }
                                }

                                // One settings entry per footer row, holding only what is set on
                                // that row.
                                rangeInfo.ColumnFooter.RowSettings = new CellInfoRange(columnFooterDataModel.RowCount, 1);
                                for (var i = 0; i < columnFooterDataModel.RowCount; i++)
                                {
                                    StyleInfo rowStyle;
                                    object tag;
                                    ConditionalFormat[] colFormats;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            {
                                                rowStyle = this.columnFooterStyleModel.GetDirectInfo(i, -1, null);
                                                tag = GetTag(i, -1);
                                                tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                                if (this.columnFooterStyleModel is IConditionalFormatSupport)
                                                {
                                                    colFormats = ((IConditionalFormatSupport)this.columnFooterStyleModel).GetConditionalFormats(i, -1);
                                                }
                                                else
                                                {
                                                    colFormats = null;
                                                }
                                                break;
                                            }
                                        default:
                                            rowStyle = null;
                                            tag = null;
                                            colFormats = null;
                                            break;
                                    }

                                    string formula;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                if (columnFooterDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                    formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)columnFooterDataModel).GetFormula(i, -1);
                                                else
                                                    formula = null;
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    if (rowStyle != null || (formula != null && formula.Length > 0) || (tag != null) || (colFormats != null))
                                        rangeInfo.ColumnFooter.RowSettings[i, 0] = new CellInfo(null, rowStyle, formula, null, tag, i, -1, null, null, this, 1, 1, colFormats);
                                }
                                // Column settings of the footer cover every footer model column.
                                rangeInfo.ColumnFooter.ColumnSettings = new CellInfoRange(1, columnFooterDataModel.ColumnCount);
                                for (var i = 0; i < columnFooterDataModel.ColumnCount; i++)
                                {
                                    StyleInfo colStyle;
                                    object tag;
                                    ConditionalFormat[] colFormats;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            {
                                                colStyle = this.columnFooterStyleModel.GetDirectInfo(-1, i, null);
                                                tag = GetTag(-1, i);
                                                tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                                if (this.columnFooterStyleModel is IConditionalFormatSupport)
                                                {
                                                    colFormats = ((IConditionalFormatSupport)this.columnFooterStyleModel).GetConditionalFormats(-1, i);
                                                }
                                                else
                                                {
                                                    colFormats = null;
                                                }
                                                break;
                                            }
                                        default:
                                            colStyle = null;
                                            tag = null;
                                            colFormats = null;
                                            break;
                                    }

                                    string formula;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                if (columnFooterDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                    formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)columnFooterDataModel).GetFormula(-1, i);
                                                else
                                                    formula = null;
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    if (colStyle != null || (formula != null && formula.Length > 0) || (tag != null) || (colFormats != null))
                                        rangeInfo.ColumnFooter.ColumnSettings[0, i] = new CellInfo(null, colStyle, formula, null, tag, -1, i, null, null, this, 1, 1, colFormats);
                                }
                            }
                        }

                        // Row header cells are captured for each selected row across every
                        // row-header column; RowSettings is created here and filled later in the
                        // data-row pass.
                        if (includeRowHeader)
                        {
                            // The grid is selected rows by row-header columns; entries are stored
                            // at the row's offset from startRow.
                            rangeInfo.RowHeader = new CellInfoRange(selectedRowCount, rowHeaderModel.ColumnCount);
                            rangeInfo.RowHeader.ReferenceStyle = rangeInfo.ReferenceStyle;
                            rangeInfo.RowSettings = new CellInfoRange(selectedRowCount, 1);
                            for (var i = startRow; i < startRow + selectedRowCount; i++)
                            {
                                for (var j = 0; j < rowHeaderModel.ColumnCount; j++)
                                {
                                    // Each view row is mapped to its model row for value, style,
                                    // note and span lookups, so sorted or filtered rows read the
                                    // right data.
                                    var mr = GetModelRowFromViewRow( i);
                                    object value;
                                    if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Values || options == ClipboardCopyOptions.Formulas)
                                        value = rowHeaderModel.GetValue(mr, j);
                                    else
                                        value = null;
                                    string formula;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                if (rowHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                    formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)rowHeaderModel).GetFormula(mr, j);
                                                else
                                                    formula = null;
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    StyleInfo style;
                                    string note;

                                    object tag;
                                    string cellAppliedFormatString;
                                    System.IFormatProvider cellAppliedFormatObject;
                                    int rowSpan, colSpan;
                                    CellRange range;
                                    ConditionalFormat[] conditionalFormats;
                                    string rowErrorText = null;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            {

                                                style = rowHeaderStyleModel.GetDirectInfo(mr, j, null);
                                                note = rowHeaderModel.GetNote(mr, j);
                                                tag = rowHeaderModel.GetTag(mr, j);
                                                tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;

                                                // Row error text is copied only for All; this case
                                                // block also runs for Formatting, which excludes it.
                                                if (options != ClipboardCopyOptions.Formatting)
                                                {
                                                    // Error text is read only when the data model
                                                    // supports IErrorTextSupport.
                                                    if (dataModel is IErrorTextSupport ie)
                                                    {
                                                        rowErrorText = ie.GetRowErrorText(mr);
                                                    }
                                                }


                                                cellAppliedFormatString = string.Empty;
                                                cellAppliedFormatObject = null;
                                                if (rowHeaderStyleModel is FarPoint.Win.Spread.Model.IParseFormatSupport)
                                                {
                                                    var fs = (IParseFormatSupport)rowHeaderStyleModel;
                                                    fs.GetParseFormat(mr, j, ref cellAppliedFormatString, ref cellAppliedFormatObject);
                                                }
                                                // As with headers, only the anchor cell of a span
                                                // records its size.
                                                range = rowHeaderSpanModel.Find(mr, j);
                                                if (range != null && range.Row == mr && range.Column == j)
                                                {
                                                    rowSpan = range.RowCount;
                                                    colSpan = range.ColumnCount;
                                                }
                                                else
                                                {
                                                    rowSpan = 1;
                                                    colSpan = 1;
                                                }
                                                if (rowHeaderStyleModel is IConditionalFormatSupport)
                                                {
                                                    conditionalFormats = ((IConditionalFormatSupport)rowHeaderStyleModel).GetConditionalFormats(mr, j);
                                                }
                                                else
                                                {
                                                    conditionalFormats = null;
                                                }
                                                break;
                                            }
                                        default:
                                            style = null;
                                            note = null;
                                            tag = null;
                                            cellAppliedFormatString = string.Empty;
                                            cellAppliedFormatObject = null;
                                            rowSpan = 1;
                                            colSpan = 1;
                                            conditionalFormats = null;
                                            break;
                                    }

                                    CellInfo c1 = null;
                                    // Same rule as the other header areas, plus an entry for any
                                    // row that has error text.
                                    if (value != null || (formula != null && formula.Length > 0)
                                        || (note != null && note.Length > 0)
                                        || (cellAppliedFormatString != null && cellAppliedFormatString.Length > 0)
                                        || (cellAppliedFormatObject != null) || (tag != null) || (style != null) || (rowSpan != 1) || (colSpan != 1) || (selectedRowCount == 1 && selectedColCount == 1)
                                        || (conditionalFormats != null) || !string.IsNullOrEmpty(rowErrorText))
                                    {
                                        c1 = new CellInfo(value, style, formula, note, tag, i, j, cellAppliedFormatString, cellAppliedFormatObject, this, rowSpan, colSpan, conditionalFormats, rowErrorText);
                                    }
                                    // Rows with nothing to copy keep a null entry in the row
                                    // header grid.
                                    rangeInfo.RowHeader[i - startRow, j] = c1;
                                }
                            }

                            // Row header defaults and settings need column headers too, which
                            // again means a whole-sheet copy.
                            if (includeColumnHeaders)
                            {
                                if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                                {
                                    rangeInfo.RowHeader.DefaultStyle = rowHeaderStyleModel.GetDirectInfo(-1, -1, null);
                                    if (rowHeaderStyleModel != null && rowHeaderStyleModel.AltRowCount > 0)
                                    {
                                        rangeInfo.RowHeader.AltRowStyles = new StyleInfo[rowHeaderStyleModel.AltRowCount];
                                        for (var i = 0; i < rowHeaderStyleModel.AltRowCount; i++)
                                            rangeInfo.RowHeader.AltRowStyles[i] = rowHeaderStyleModel.GetDirectAltRowInfo(i, null);
                                    }
                                }

                                // Settings for the row header area's rows cover every row of the
                                // row header model, not just the selected rows.
                                rangeInfo.RowHeader.RowSettings = new CellInfoRange(rowHeaderModel.RowCount, 1);
                                for (var i = 0; i < rowHeaderModel.RowCount; i++)
                                {
                                    StyleInfo rowStyle;
                                    object tag;
                                    ConditionalFormat[] colFormats;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            {
                                                rowStyle = rowHeaderStyleModel.GetDirectInfo(i, -1, null);
                                                tag = GetTag(i, -1);
                                                tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                                if (rowHeaderStyleModel is IConditionalFormatSupport)
                                                {
                                                    colFormats = ((IConditionalFormatSupport)rowHeaderStyleModel).GetConditionalFormats(i, -1);
                                                }
                                                else
                                                {
                                                    colFormats = null;
                                                }
                                                break;
                                            }
                                        default:
                                            rowStyle = null;
                                            tag = null;
                                            colFormats = null;
                                            break;
                                    }

                                    string formula;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                if (rowHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                    formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)rowHeaderModel).GetFormula(i, -1);
                                                else
                                                    formula = null;
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    if (rowStyle != null || (formula != null && formula.Length > 0) || (tag != null) || (colFormats != null))
                                        rangeInfo.RowHeader.RowSettings[i, 0] = new CellInfo(null, rowStyle, formula, null, tag, i, -1, null, null, this, 1, 1, colFormats);
                                }


                                // Column settings of the row header area cover every row-header
                                // column.
                                rangeInfo.RowHeader.ColumnSettings = new CellInfoRange(1, rowHeaderModel.ColumnCount);
                                for (var i = 0; i < rowHeaderModel.ColumnCount; i++)
                                {
                                    StyleInfo colStyle;
                                    object tag;
                                    ConditionalFormat[] colFormats;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            {
                                                colStyle = rowHeaderStyleModel.GetDirectInfo(-1, i, null);
                                                tag = GetTag(-1, i);
                                                tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                                if (rowHeaderStyleModel is IConditionalFormatSupport)
                                                {
                                                    colFormats = ((IConditionalFormatSupport)rowHeaderStyleModel).GetConditionalFormats(-1, i);
                                                }
                                                else
                                                {
                                                    colFormats = null;
                                                }
                                                break;
                                            }
                                        default:
                                            colStyle = null;
                                            tag = null;
                                            colFormats = null;
                                            break;
                                    }
                                    string formula;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                if (rowHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                    formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)rowHeaderModel).GetFormula(-1, i);
                                                else
                                                    formula = null;
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    if (colStyle != null || (formula != null && formula.Length > 0) || (tag != null) || (colFormats != null))
                                        rangeInfo.RowHeader.ColumnSettings[0, i] = new CellInfo(null, colStyle, formula, null, tag, -1, i, null, null, this, 1, 1, colFormats);

                                }
                            }
                        }

                        // Alternating row styles of the sheet itself are copied only for a
                        // whole-sheet copy with All or Formatting.
                        if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                        {
                            if (includeRowHeader && includeColumnHeaders)
                            {
                                var altStyleModel = styleModel;
                                if (altStyleModel != null && altStyleModel.AltRowCount > 0)
                                {
                                    rangeInfo.AltRowStyles = new StyleInfo[altStyleModel.AltRowCount];
                                    for (var i = 0; i < altStyleModel.AltRowCount; i++)
                                        rangeInfo.AltRowStyles[i] = altStyleModel.GetDirectAltRowInfo(i, null);
                                }
                            }
                        }

                        // The sheet corner is captured only when every header part is in the copy.
                        if (includeSheetCorner)
                        {
                            // The grid is sized from the column-header row count and the
                            // row-header column count, while the loops below use the corner
                            // model's own sizes.
                            rangeInfo.SheetCorner = new CellInfoRange(columnHeaderModel.RowCount, rowHeaderModel.ColumnCount);
                            // startRow is always 0 here, because the corner needs row -1, which
                            // was resolved to 0; the loop therefore covers each corner model row.
                            for (var i = 0; i < startRow + cornerModel.RowCount; i++)
                            {
                                for (var j = 0; j < cornerModel.ColumnCount; j++)
                                {
                                    var mr = i;
                                    object value;
                                    if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Values || options == ClipboardCopyOptions.Formulas)
                                        value = cornerModel.GetValue(mr, j);
                                    else
                                        value = null;
                                    string formula;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                if (cornerModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                    formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)cornerModel).GetFormula(mr, j);
                                                else
                                                    formula = null;
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }
                                    StyleInfo style;
                                    string note;
                                    object tag;
                                    string cellAppliedFormatString;
                                    System.IFormatProvider cellAppliedFormatObject;
                                    int rowSpan, colSpan;
                                    CellRange range;
                                    ConditionalFormat[] conditionalFormats;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            {
                                                // Corner formatting comes from FilterStyleModel and
                                                // extraSpanModelD, not from the header style models.
                                                style = this.FilterStyleModel.GetDirectInfo(mr, j, null);
                                                note = cornerModel.GetNote(mr, j);
                                                tag = cornerModel.GetTag(mr, j);
                                                tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                                cellAppliedFormatString = string.Empty;
                                                cellAppliedFormatObject = null;
                                                if (this.FilterStyleModel is FarPoint.Win.Spread.Model.IParseFormatSupport)
                                                {
                                                    var fs = (IParseFormatSupport)this.FilterStyleModel;
                                                    fs.GetParseFormat(mr, j, ref cellAppliedFormatString, ref cellAppliedFormatObject);
                                                }
                                                range = extraSpanModelD.Find(mr, j);
                                                if (range != null && range.Row == mr && range.Column == j)
                                                {
                                                    rowSpan = range.RowCount;
                                                    colSpan = range.ColumnCount;
                                                }
                                                else
                                                {
                                                    rowSpan = 1;
                                                    colSpan = 1;
                                                }
                                                if (this.FilterStyleModel is IConditionalFormatSupport)
                                                {
                                                    // Row and column are passed by reference in this
                                                    // lookup, unlike the other conditional-format calls,
                                                    // so whatever the call does to them also reaches the
                                                    // CellInfo below and the loop counter j.
                                                    conditionalFormats = ((IConditionalFormatSupport)this.FilterStyleModel).GetCellConditionalFormats(ref mr, ref j, false);
                                                }
                                                else
                                                {
                                                    conditionalFormats = null;
                                                }
                                                break;
                                            }
                                        default:
                                            style = null;
                                            note = null;
                                            tag = null;
                                            cellAppliedFormatString = string.Empty;
                                            cellAppliedFormatObject = null;
                                            rowSpan = 1;
                                            colSpan = 1;
                                            conditionalFormats = null;
                                            break;

                                    }
                                    CellInfo c1 = null;
                                    if (value != null || (formula != null && formula.Length > 0)
                                        || (note != null && note.Length > 0)
                                        || (cellAppliedFormatString != null && cellAppliedFormatString.Length > 0)
                                        || (cellAppliedFormatObject != null) || (tag != null) || (style != null) || (rowSpan != 1) || (colSpan != 1) || (selectedRowCount == 1 && selectedColCount == 1) || conditionalFormats != null)
                                    {
                                        // Corner entries follow the same rule as header cells,
                                        // including an entry for a 1x1 copy.
                                        c1 = new CellInfo(value, style, formula, note, tag, i, j, cellAppliedFormatString, cellAppliedFormatObject, this, rowSpan, colSpan, conditionalFormats);
                                    }
                                    rangeInfo.SheetCorner[i, j] = c1;
                                }
                            }

                            // Corner default and alternating styles come from FilterStyleModel as
                            // well.
                            if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                            {
                                var altStyleModel = this.FilterStyleModel;
                                if (altStyleModel != null && altStyleModel.AltRowCount > 0)
                                {
                                    rangeInfo.SheetCorner.AltRowStyles = new StyleInfo[altStyleModel.AltRowCount];
                                    for (var i = 0; i < altStyleModel.AltRowCount; i++)
                                        rangeInfo.SheetCorner.AltRowStyles[i] = altStyleModel.GetDirectAltRowInfo(i, null);
                                }
                                rangeInfo.SheetCorner.DefaultStyle = this.FilterStyleModel.GetDirectInfo(-1, -1, null);
                            }

                            // Per-row corner settings, one entry per corner model row, with tags
                            // read from the corner model.
                            rangeInfo.SheetCorner.RowSettings = new CellInfoRange(cornerModel.RowCount, 1);
                            for (var i = 0; i < cornerModel.RowCount; i++)
                            {
                                StyleInfo rowStyle;
                                object tag;
                                ConditionalFormat[] colFormats;
                                switch (options)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formatting:
                                        {
                                            rowStyle = this.FilterStyleModel.GetDirectInfo(i, -1, null);
                                            tag = cornerModel.GetTag(i, -1);
                                            tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                            if (this.FilterStyleModel is IConditionalFormatSupport)
                                            {
                                                colFormats = ((IConditionalFormatSupport)this.FilterStyleModel).GetConditionalFormats(i, -1);
                                            }
                                            else
                                            {
                                                colFormats = null;
                                            }
                                            break;
                                        }
                                    default:
                                        rowStyle = null;
                                        tag = null;
                                        colFormats = null;
                                        break;
                                }

                                string formula;
                                switch (options)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formulas:
                                        {
                                            if (cornerModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)cornerModel).GetFormula(i, -1);
                                            else
                                                formula = null;
                                            break;
                                        }
                                    default:
                                        formula = null;
                                        break;
                                }
                                if (rowStyle != null || (formula != null && formula.Length > 0) || (tag != null) || (colFormats != null))
                                    rangeInfo.SheetCorner.RowSettings[i, 0] = new CellInfo(null, rowStyle, formula, null, tag, i, -1, null, null, this, 1, 1, colFormats);
                            }


                            // Per-column corner settings, one entry per corner model column.
                            rangeInfo.SheetCorner.ColumnSettings = new CellInfoRange(1, cornerModel.ColumnCount);
                            for (var i = 0; i < cornerModel.ColumnCount; i++)
                            {
                                StyleInfo colStyle;
                                object tag;
                                ConditionalFormat[] colFormats;
                                switch (options)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formatting:
                                        {
                                            colStyle = this.FilterStyleModel.GetDirectInfo(-1, i, null);
                                            tag = cornerModel.GetTag(-1, i);
                                            tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                            if (this.FilterStyleModel is IConditionalFormatSupport)
                                            {
                                                colFormats = ((IConditionalFormatSupport)this.FilterStyleModel).GetConditionalFormats(-1, i);
                                            }
                                            else
                                            {
                                                colFormats = null;
                                            }
                                            break;
                                        }
                                    default:
                                        colStyle = null;
                                        tag = null;
                                        colFormats = null;
                                        break;
                                }
                                string formula;
                                switch (options)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formulas:
                                        {
                                            if (cornerModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                formula = ((FarPoint.Win.Spread.Model.IExpressionSupport)cornerModel).GetFormula(-1, i);
                                            else
                                                formula = null;
                                            break;
                                        }
                                    default:
                                        formula = null;
                                        break;
                                }
                                if (colStyle != null || (formula != null && formula.Length > 0) || (tag != null) || (colFormats != null))
                                    rangeInfo.SheetCorner.ColumnSettings[0, i] = new CellInfo(null, colStyle, formula, null, tag, -1, i, null, null, this, 1, 1, colFormats);
                            }
                        }


                        // This pass fills the sheet's row and column settings for the selected
                        // rows; an empty data model skips it entirely.
                        for (var i = startRow; dataModel.RowCount != 0 && i < startRow + selectedRowCount; i++)
                        {
                            // The model row is used for style and conditional-format lookups,
                            // while the tag and formula calls below take the view row.
                            var mr = GetModelRowFromViewRow(i);
                            // Row settings exist only when row headers are included, meaning whole
                            // rows are copied.
                            if (includeRowHeader)
                            {
                                StyleInfo rowStyle;
                                object tag;
                                ConditionalFormat[] colFormats;
                                string rowErrorText = null;
                                switch (options)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formatting:
                                        {
                                            // Row error text is again copied only for All, not for
                                            // Formatting.
                                            if (options != ClipboardCopyOptions.Formatting)
                                            {
                                                if (dataModel is IErrorTextSupport ie)
                                                {
                                                    rowErrorText = ie.GetRowErrorText(mr);
                                                }
                                            }


                                            rowStyle = StyleModel.GetDirectInfo(mr, -1, null);
                                            tag = GetTag(i, -1);
                                            tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                            if (styleModel is IConditionalFormatSupport)
                                            {
                                                colFormats = ((IConditionalFormatSupport)styleModel).GetConditionalFormats(mr, -1);
                                            }
                                            else
                                            {
                                                colFormats = null;
                                            }
                                            break;
                                        }
                                    default:
                                        rowStyle = null;
                                        tag = null;
                                        colFormats = null;
                                        break;
                                }

                                string formula;
                                switch (options)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formulas:
                                        {
                                            // The row-level formula is read through the sheet with
                                            // column -1, which addresses the whole row.
                                            formula = GetFormula(i, -1);
                                            break;
                                        }
                                    default:
                                        formula = null;
                                        break;

                                }
                                // An entry is stored only when the row carries a style, formula,
                                // tag, conditional format or error text.
                                if (rowStyle != null || (formula != null && formula.Length > 0) || (tag != null) || (colFormats != null) || !string.IsNullOrEmpty(rowErrorText))
                                    rangeInfo.RowSettings[i - startRow, 0] = new CellInfo(
                                        null, rowStyle, formula, null, tag, i, -1, null, null, this, 1, 1, colFormats, rowErrorText);
                            }

                            // This column pass sits inside the row loop, so each column's settings
                            // are worked out again for every copied row, and the last pass's entry
                            // is the one that remains.
                            for (var j = startCol; j < startCol + selectedColCount; j++)
                            {
                                var mc = GetModelColumnFromViewColumn(j);
                                // Column settings exist only when column headers are included,
                                // meaning whole columns are copied.
                                if (includeColumnHeaders)
                                {
                                    StyleInfo colStyle;
                                    object tag;
                                    ConditionalFormat[] colFormats;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formatting:
                                            {
                                                colStyle = StyleModel.GetDirectInfo(-1, mc, null);
                                                tag = GetTag(-1, j);
                                                tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;

                                                if (styleModel is IConditionalFormatSupport)
                                                {
                                                    colFormats = ((IConditionalFormatSupport)styleModel).GetConditionalFormats(-1, mc);
                                                }
                                                else
                                                {
                                                    colFormats = null;
                                                }
                                                break;
                                            }
                                        default:
                                            colStyle = null;
                                            tag = null;
                                            colFormats = null;
                                            break;
                                    }

                                    string formula;
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                formula = GetFormula(-1, j);
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }

                                    // Entries are stored at the column's offset from startCol in
                                    // the single settings row.
                                    if (colStyle != null || (formula != null && formula.Length > 0) || (tag != null) || (colFormats != null))
                                        rangeInfo.ColumnSettings[0, j - startCol] = new CellInfo(null, colStyle, formula, null, tag, -1, j, null, null, this, 1, 1, colFormats);

                                }
                            }
                        }

                        // These flags record which parts the enumerators or the copy command
                        // already produced, so the per-cell pass and the closing steps skip them.
                        bool conditionalFormatsByCommand = false;
                        bool validationsByCommand = false;
                        bool sparklinesByCommand = false;
                        bool valuesByEnumerator = false;
                        bool stylesByEnumerator = false;
                        // Any custom row or column layout turns off both enumerator paths and the
                        // copy command; everything is then gathered by the per-cell pass.
                        bool hasCustomLayout = rowLayout.Count != 0 || columnLayout.Count != 0;
                        if (!hasCustomLayout)
                        {
                            // The value enumerator is used for All, Values and Formulas, and only
                            // when the data model is a WorksheetDataModel.
                            if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Values || options == ClipboardCopyOptions.Formulas)
                            {
                                var worksheetDataModel = dataModel as WorksheetDataModel;
                                if (worksheetDataModel != null)
                                {
                                    // The formula engine is switched to the invariant culture
                                    // while formula text is produced, and switched back after the
                                    // loop.
                                    worksheet.SpreadBook.FormulaEngine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
                                    // The enumerator bounds are inclusive. For example, startRow 2
                                    // with 3 rows gives rows 2 to 4. The last argument is true
                                    // only for a Formulas copy.
                                    var enumerator = WorksheetDataModel.WorksheetDataModelEnumerator.CreateEnumeratorForRange(worksheetDataModel, startRow, startCol, startRow + selectedRowCount - 1, startCol + selectedColCount - 1, options == ClipboardCopyOptions.Formulas);
                                    // Formula text is captured for All and Formulas; a Values copy
                                    // keeps only the values.
                                    bool copyFormulas = options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formulas;
                                    while (enumerator.MoveNext())
                                    {
                                        CellInfo cellInfo = new CellInfo();
                                        cellInfo.Value = enumerator.Current;
                                        // Password handling matches the per-cell pass: with All,
                                        // cells already in lCell are blanked and newly found
                                        // protected cells are blanked and added; otherwise the
                                        // password is checked directly.
                                        if (cellInfo.Value != null)
                                        {
                                            var cellPoint = new Point(enumerator.RowIndex, enumerator.ColumnIndex);
                                            if (hideFormulaTags)
                                            {
                                                if (lCell.Contains(cellPoint))
                                                    cellInfo.Value = null;
                                                else if (CellHasPassword(enumerator.RowIndex, enumerator.ColumnIndex))
                                                {
                                                    cellInfo.Value = null;
                                                    lCell.Add(cellPoint);
                                                }
                                            }
                                            else if (CellHasPassword(enumerator.RowIndex, enumerator.ColumnIndex))
                                                cellInfo.Value = null;
                                        }
                                        // A spilled cell is a cell of a dynamic array that is not
                                        // the array's anchor. Such cells get no entry at all, so
                                        // only the anchor carries the formula.
                                        bool isSpilledCell = false;
                                        if (copyFormulas && enumerator.CurrentExpression != null)
                                        {
                                            var dynamicRange = worksheet.GetDynamicArrayRange(enumerator.RowIndex, enumerator.ColumnIndex, false, false);
                                            // For example, an array anchored at row 2, column 3
                                            // that spills into column 4: at row 2, column 4 the
                                            // range starts at column 3, which differs, so that
                                            // cell counts as spilled.
                                            if (!dynamicRange.IsEmpty() && dynamicRange.Column >= 0
                                                && (dynamicRange.Row != enumerator.RowIndex || dynamicRange.Column != enumerator.ColumnIndex))
                                                isSpilledCell = true;
                                            if (!isSpilledCell)
                                            {
                                                // An ordinary formula is turned back into text at
                                                // its own cell, under the reference style set above.
                                                if (!enumerator.IsArrayFormula)
                                                {
                                                    cellInfo.Formula = GrapeCity.Spreadsheet.Win.WorksheetExtension.UnParseFormula(worksheetDataModel._worksheet, enumerator.CurrentExpression, enumerator.RowIndex, enumerator.ColumnIndex, false, GrapeCity.CalcEngine.RangeReference.Empty, true);
                                                }
                                                else if (!HasMappedColumn && !HasMappedRow)
                                                {
                                                    // An array formula is not stored per cell. Without
                                                    // row or column mapping, its range and text are
                                                    // added to rangeReferences once; with mapping, no
                                                    // formula is recorded here.
                                                    cellInfo.Formula = null;
                                                    GrapeCity.CalcEngine.RangeReference arrayRange;
                                                    string arrayFormula = GetFormulaArray(enumerator.RowIndex, enumerator.ColumnIndex, out arrayRange);
                                                    if (!rangeInfo.rangeReferences.ContainsKey(arrayRange))
                                                        rangeInfo.rangeReferences.Add(arrayRange, arrayFormula);
                                                }
                                            }
                                        }
                                        if (!isSpilledCell)
                                        {
                                            // Each entry records the source sheet name and source
                                            // row and column alongside the value.
                                            cellInfo.SheetName = SheetName;
                                            cellInfo.LinkRow = enumerator.RowIndex;
                                            cellInfo.LinkColumn = enumerator.ColumnIndex;
                                            // Entries are stored at their offset from the copy's
                                            // start; spilled cells leave their slot untouched.
                                            rangeInfo[enumerator.RowIndex - startRow, enumerator.ColumnIndex - startCol] = cellInfo;
                                        }
                                    }
                                    // From here on, the per-cell pass leaves Value and Formula as
                                    // the enumerator set them.
                                    valuesByEnumerator = true;
                                    // The engine's default culture is restored once the
                                    // enumeration has finished.
                                    worksheet.SpreadBook.FormulaEngine.RestoreDefaultCulture();
                                }
                            }
                            // The style enumerator is used for All and Formatting when the style
                            // model is a WorksheetStyleModel.
                            if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                            {
                                var worksheetStyleModel = styleModel as WorksheetStyleModel;
                                if (worksheetStyleModel != null)
                                {
                                    var styleEnumerator = GrapeCity.Spreadsheet.Win.WorksheetExtension.CreateStyleEnumerator(worksheet, default(GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter));
                                    // The range given to the style enumerator has the same
                                    // inclusive bounds as the value enumerator.
                                    styleEnumerator.SetRange(startRow, startCol, startRow + selectedRowCount - 1, startCol + selectedColCount - 1);
                                    while (styleEnumerator.MoveNext())
                                    {
                                        // Each enumerated style is converted into a StyleInfo; the
                                        // parse format is then read at the same worksheet
                                        // position.
                                        StyleInfo cellStyle = worksheetStyleModel.GetStyleInfoFromObject(styleEnumerator.CurrentStyleInfo);
                                        string cellFormatString = string.Empty;
                                        System.IFormatProvider cellFormatObject = null;
                                        if (StyleModel is FarPoint.Win.Spread.Model.IParseFormatSupport)
                                        {
                                            var fs = (IParseFormatSupport)StyleModel;
                                            fs.GetParseFormat(styleEnumerator.RowIndex, styleEnumerator.ColumnIndex, ref cellFormatString, ref cellFormatObject);
                                        }
                                        // A cell the value pass already created is reused, so
                                        // value and style end up in one CellInfo; otherwise a new
                                        // entry is created with its source link.
                                        CellInfo cellInfo = rangeInfo[styleEnumerator.RowIndex - startRow, styleEnumerator.ColumnIndex - startCol];
                                        if (cellInfo == null)
                                        {
                                            cellInfo = new CellInfo();
                                            rangeInfo[styleEnumerator.RowIndex - startRow, styleEnumerator.ColumnIndex - startCol] = cellInfo;
                                            cellInfo.SheetName = SheetName;
                                            cellInfo.LinkRow = styleEnumerator.RowIndex;
                                            cellInfo.LinkColumn = styleEnumerator.ColumnIndex;
                                        }
                                        cellInfo.Style = cellStyle;
                                        cellInfo.FormatString = cellFormatString;
                                        cellInfo.FormatInfo = cellFormatObject;
                                    }
                                    // From here on, the per-cell pass leaves Style, FormatString
                                    // and FormatInfo as set here.
                                    stylesByEnumerator = true;
                                }
                            }
                            // The copy command runs only when a control owns the sheet and its
                            // legacy Style behavior is off.
                            bool copyWithCommand = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                            if (copyWithCommand)
                            {
                                var manipulation = default(GrapeCity.Spreadsheet.ManipulationOptions);
                                if (options == ClipboardCopyOptions.All)
                                {
                                    // A full copy combines a numeric option set with the column
                                    // and chart options, and hands sparklines, conditional formats
                                    // and validations to the command, so the later steps skip
                                    // them.
                                    manipulation |= (GrapeCity.Spreadsheet.ManipulationOptions)2047 | ColumnManipulationOption | ChartManipulationOption;
                                    sparklinesByCommand = true;
                                    conditionalFormatsByCommand = true;
                                    validationsByCommand = true;
                                }
                                else if (options == ClipboardCopyOptions.Formatting)
                                {
                                    // A Formatting copy uses a smaller numeric option set and
                                    // hands over only conditional formats.
                                    manipulation |= (GrapeCity.Spreadsheet.ManipulationOptions)112;
                                    conditionalFormatsByCommand = true;
                                }
                                // Values and Formulas set no options, so no command runs for them.
                                if (manipulation != default(GrapeCity.Spreadsheet.ManipulationOptions))
                                {
                                    int copyRow = row;
                                    int copyColumn = column;
                                    int copyRowCount = rowCount;
                                    int copyColumnCount = columnCount;
                                    // Without row headers, a -1 column becomes the worksheet's
                                    // full column range. For example, row 5, column -1 and
                                    // rowCount 2 become rows 5 to 6 across columns 0 to
                                    // ColumnCount-1.
                                    if (!includeRowHeader && column < 0)
                                    {
                                        copyColumn = 0;
                                        copyColumnCount = Worksheet.ColumnCount;
                                    }
                                    // The same widening applies to a -1 row when column headers
                                    // are not included.
                                    if (!includeColumnHeaders && row < 0)
                                    {
                                        copyRow = 0;
                                        copyRowCount = Worksheet.RowCount;
                                    }
                                    // The command takes inclusive end positions: row 5 with count
                                    // 2 ends at row 6. ViewManipulationOption is always added, and
                                    // ClearUnformulaPasswordCells is passed as the command's final
                                    // callback.
                                    var copyCommand = new GrapeCity.Spreadsheet.Commands.LegacyClipboardCopyCommand(Worksheet, copyRow, copyColumn, copyRowCount + copyRow - 1, copyColumnCount + copyColumn - 1, manipulation | ViewManipulationOption, isCut, false, new GrapeCity.Spreadsheet.Commands.LegacyClipboardCopyCommand.FinalyClipboardCopy(ClearUnformulaPasswordCells));
                                    // The command runs right away on the workbook, and its
                                    // CustomData is stored under the MemoryStream type's full
                                    // name.
                                    dataObject.SetData(typeof(MemoryStream).FullName, copyCommand.Execute(worksheet.SpreadBook).CustomData);
                                }
                            }
                        }

                        // The cursor drives the per-cell pass: MoveToNextRow and MoveToNextColumn
                        // return the next index or -1, so the loops stop on -1 as well as at the
                        // range end.
                        var cursor = new SheetCopyCursor(this, startRow, startCol, selectedRowCount, selectedColCount, options);
                        Drawing.StickyNoteStyleInfo noteStyle = null;
                        for (var i = startRow; i != -1 && i < startRow + selectedRowCount; i = cursor.MoveToNextRow())
                        {
                            // When the cursor reports a direct copy, view indices are used as
                            // model indices without mapping.
                            var mr = cursor.isDirectCopy ? i : GetModelRowFromViewRow(i);
                            for (var j = startCol; j != -1 && j < startCol + selectedColCount; j = cursor.MoveToNextColumn())
                            {
                                var mc = cursor.isDirectCopy ? j : GetModelColumnFromViewColumn(j);
                                object value = null;
                                string note = null;
                                string formula = null;
                                object tag = null;
                                string rowErrorText = null;
                                StyleInfo style = null;
                                SparklineInfo sparklineStyle = null;
                                string cellAppliedFormatString;
                                System.IFormatProvider cellAppliedFormatObject;
                                int rowSpan, colSpan;
                                CellRange range;
                                ConditionalFormat[] conditionalFormats;

                                // This branch runs only when the value enumerator did not; values
                                // and formulas come from the sheet and the data model one cell at
                                // a time.
                                if (!valuesByEnumerator)
                                {
                                    // Values are read at view coordinates for All, Values and
                                    // Formulas only.
                                    if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Values || options == ClipboardCopyOptions.Formulas)
                                        value = GetValue(i, j);
                                    else
                                        value = null;
                                    if (value != null)
                                    {
                                        // With All, cells already recorded in lCell are blanked
                                        // here, and other protected cells are blanked and
                                        // recorded. Without All, the password is checked
                                        // directly.
                                        if (hideFormulaTags)
                                        {
                                            if (lCell.Contains(new Point(i, j)))
                                                value = null;
                                            else if (CellHasPassword(i, j))
                                            {
                                                value = null;
                                                lCell.Add(new Point(i, j));
                                            }
                                        }
                                        else
                                            if (CellHasPassword(i, j))
                                            value = null;
                                    }

                                    // The formula is read for All and Formulas; Values and
                                    // Formatting leave it null.
                                    switch (options)
                                    {
                                        case ClipboardCopyOptions.All:
                                        case ClipboardCopyOptions.Formulas:
                                            {
                                                formula = null;
                                                if (dataModel is IExpressionSupport)
                                                {
                                                    // Without row or column mapping, the formula is read
                                                    // from the worksheet at model coordinates; array
                                                    // formulas go into rangeReferences once per range
                                                    // instead of onto the cell.
                                                    if (!HasMappedColumn && !HasMappedRow)
                                                    {
                                                        bool isArray, otherFlag;
                                                        GrapeCity.CalcEngine.RangeReference range1;
                                                        string cellFormula = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetFormula(Worksheet, mr, mc, out isArray, out range1, true, out otherFlag);
                                                        if (isArray)
                                                        {
                                                            if (!rangeInfo.rangeReferences.ContainsKey(range1))
                                                            {
                                                                rangeInfo.rangeReferences.Add(range1, cellFormula);
                                                            }
                                                        }
                                                        else
                                                            formula = cellFormula;
                                                    }
                                                    else
                                                        formula = ((IExpressionSupport)dataModel).GetFormula(mr, mc);
                                                }
                                                break;
                                            }
                                        default:
                                            formula = null;
                                            break;
                                    }
                                }



                                switch (options)
                                {
                                    case ClipboardCopyOptions.All:
                                    case ClipboardCopyOptions.Formatting:
                                        {
                                            cellAppliedFormatString = string.Empty;
                                            cellAppliedFormatObject = null;
                                            // Style and parse format are read from the style model
                                            // only when the style enumerator did not run.
                                            if (!stylesByEnumerator)
                                            {
                                                style = StyleModel.GetDirectInfo(mr, mc, null);
                                                if (StyleModel is FarPoint.Win.Spread.Model.IParseFormatSupport)
                                                {
                                                    var fs = (IParseFormatSupport)StyleModel;
                                                    fs.GetParseFormat(mr, mc, ref cellAppliedFormatString, ref cellAppliedFormatObject);
                                                }
                                            }
                                            // Notes are read for All and Formatting at view
                                            // coordinates.
                                            note = GetNote(i, j);

                                            if (options != ClipboardCopyOptions.Formatting)
                                            {
                                                if (dataModel is IErrorTextSupport ie)
                                                {
                                                    rowErrorText = ie.GetCellErrorText(mr, mc);
                                                }
                                            }


                                            // noteStyle is declared outside both loops and is set
                                            // only when a cell has a note, so a later cell without
                                            // a note keeps the last value set.
                                            if (!string.IsNullOrEmpty(note))
                                            {
                                                noteStyle = GetStickyNoteStyleInfo(i, j);
                                            }
                                            // The same serializable check as above drops tags that
                                            // cannot be serialized.
                                            tag = GetTag(i, j);
                                            tag = tag != null && tag.GetType().IsSerializable || tag is ISerializable ? tag : null;
                                            // Only the anchor of a span records its size; covered
                                            // cells stay 1x1.
                                            range = spanModel.Find(mr, mc);
                                            if (range != null && range.Row == mr && range.Column == mc)
                                            {
                                                rowSpan = range.RowCount;
                                                colSpan = range.ColumnCount;
                                            }
                                            else
                                            {
                                                rowSpan = 1;
                                                colSpan = 1;
                                            }

                                            if (styleModel is IConditionalFormatSupport)
                                            {
                                                conditionalFormats = ((IConditionalFormatSupport)styleModel).GetConditionalFormats(mr, mc);
                                            }
                                            else
                                            {
                                                conditionalFormats = null;
                                            }
                                            break;
                                        }
                                    // Values, Formulas and the string options copy no formatting,
                                    // note, tag, span or error text.
                                    default:
                                        cellAppliedFormatString = string.Empty;
                                        cellAppliedFormatObject = null;
                                        note = null;
                                        rowErrorText = null;
                                        tag = null;
                                        rowSpan = 1;
                                        colSpan = 1;
                                        conditionalFormats = null;
                                        break;
                                }


                                // Aggregation type and format are read at view coordinates, for
                                // every option, whenever the data model supports aggregation.
                                IAggregationSupport get = dataModel as IAggregationSupport;
                                AggregationType type = AggregationType.None;
                                string formatString = string.Empty;
                                if (get != null)
                                {
                                    type = get.GetCelAggregationType(i, j);
                                    formatString = get.GetCellAggregationFormat(i, j);
                                }


                                // exist is the entry the enumerators may already have stored for
                                // this cell; this pass merges into it instead of replacing it.
                                CellInfo exist = rangeInfo[i - startRow, j - startCol];
                                // An entry is written when this pass found anything for the cell,
                                // when the copy is a single cell, or when an enumerator already
                                // stored a value, formula, format string or style there; parts an
                                // enumerator produced are not tested again here.
                                if ((!valuesByEnumerator && value != null) ||
                                    (!valuesByEnumerator && formula != null && formula.Length > 0) ||
                                    (note != null && note.Length > 0) ||
                                    (!stylesByEnumerator && cellAppliedFormatString != null && cellAppliedFormatString.Length > 0) ||
                                    (cellAppliedFormatObject != null) || (!stylesByEnumerator && style != null) ||
                                    (tag != null) || (rowSpan != 1) || (colSpan != 1) || (selectedRowCount == 1 && selectedColCount == 1)
                                    || (type != AggregationType.None || formatString != string.Empty || conditionalFormats != null
                                    || !string.IsNullOrEmpty(rowErrorText)
                                    || (exist != null && ((valuesByEnumerator && exist.Value != null) ||
                                    (valuesByEnumerator && !string.IsNullOrEmpty(exist.Formula)) ||
                                    (stylesByEnumerator && !string.IsNullOrEmpty(exist.FormatString)) ||
                                    (stylesByEnumerator && exist.Style != null))))
                                    )
                                {
                                    if (exist == null)
                                        exist = new CellInfo();
                                    // Fields an enumerator filled are left alone; only the parts
                                    // this pass owns are written.
                                    if (!valuesByEnumerator)
                                    {
                                        exist.Value = value;
                                        exist.Formula = formula;
                                    }
                                    if (!stylesByEnumerator)
                                    {
                                        exist.Style = style;
                                        exist.FormatString = cellAppliedFormatString;
                                        exist.FormatInfo = cellAppliedFormatObject;
                                    }
                                    exist.Note = note;
                                    exist.Tag = tag;
                                    exist.RowSpan = rowSpan;
                                    exist.ColumnSpan = colSpan;
                                    exist.ConditionalFormats = conditionalFormats;
                                    // Every written entry gets the source sheet name and the view
                                    // row and column as its link.
                                    exist.SheetName = SheetName;
                                    exist.LinkRow = i;
                                    exist.LinkColumn = j;
                                    // With aggregation support, the aggregation settings are
                                    // stored, and sparkline, note style and error text are not
                                    // set; without it, those three are set.
                                    if (get != null)
                                    {
                                        exist.AggregationType = type;
                                        exist.AggregationFormatString = formatString;
                                    }
                                    else
                                    {
                                        // Sparklines are copied per cell only for a full copy the
                                        // command did not handle; CopySparklineInfo also receives
                                        // the cut flag.
                                        if (!sparklinesByCommand)
                                        {
                                            sparklineStyle = (options == ClipboardCopyOptions.All) ? CopySparklineInfo(i, j, isCut) : null;
                                            exist.SparklineInfo = sparklineStyle;
                                        }
                                        exist.NoteStyleInfo = noteStyle;
                                        exist.ErrorText = rowErrorText;
                                    }
                                }
                                else
                                {
                                    // A cell that has nothing else still gets an entry when a
                                    // sparkline was found for it.
                                    if (!sparklinesByCommand)
                                    {
                                        sparklineStyle = (options == ClipboardCopyOptions.All) ? CopySparklineInfo(i, j, isCut) : null;
                                    }
                                    if (sparklineStyle != null)
                                    {
                                        if (exist == null)
                                            exist = new CellInfo();
                                        exist.SparklineInfo = sparklineStyle;
                                        exist.NoteStyleInfo = noteStyle;
                                        exist.SheetName = SheetName;
                                    }
                                }
                                // A null slot stays null; a reused or new entry is written back at
                                // its offset.
                                if (exist != null)
                                    rangeInfo[i - startRow, j - startCol] = exist;
                            }
                        }

                        if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                        {
                            if (includeRowHeader && includeColumnHeaders)
                            {
                                // The sheet's default style travels only with a whole-sheet copy.
                                rangeInfo.DefaultStyle = styleModel.GetDirectInfo(-1, -1, null);
                            }
                        }

                        if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                        {
                            // The footer corner style is cloned, so later changes on the sheet do
                            // not reach the clipboard copy.
                            if (includeRowHeader && includeColumnHeaders && includeFooterHeaders)
                            {
                                if (ColumnFooterSheetCornerStyle != null)
                                    rangeInfo.ColumnFooterSheetCornerStyleInfo = (StyleInfo)ColumnFooterSheetCornerStyle.Clone();
                            }
                        }

                        // Conditional formats are skipped for grouped data models. When the
                        // command already handled them, a cut only records the sheet name;
                        // otherwise FillConditionalFormattingInfo adds them to the snapshot.
                        if (!(dataModel is IGroupSupport))
                        {
                            if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                            {
                                if (conditionalFormatsByCommand)
                                {
                                    if (isCut)
                                    {
                                        rangeInfo.SheetName = SheetName;
                                    }
                                }
                                else
                                {
                                    FillConditionalFormattingInfo(isCut, row, column, rowCount, columnCount, rangeInfo);
                                }
                            }
                        }

                        // Data validations are copied here only for a full copy the command did
                        // not handle, and never for grouped data models.
                        if (!validationsByCommand && !(dataModel is IGroupSupport))
                        {
                            if (options == ClipboardCopyOptions.All)
                            {
                                CopyDataValidations(isCut, row, column, rowCount, columnCount, rangeInfo);
                            }
                        }


                        // The snapshot is stored under CellInfoRange's full type name.
                        dataObject.SetData(typeof(CellInfoRange).FullName, rangeInfo);
                    }
                    finally
                    {
                        // Runs even when building the snapshot throws, so the sheet never keeps
                        // the temporary A1 or R1C1 style.
                        ReferenceStyle = tmepRefStyleReset;
                    }
                }

                // Column and row layout are formatting, so they are copied only for All or
                // Formatting.
                if (options == ClipboardCopyOptions.All || options == ClipboardCopyOptions.Formatting)
                {
                    if (includeRowHeader && includeColumnHeaders && SheetCornerStyle != null)
                    {
                        // The sheet corner style is cloned and stored under StyleInfo's full type
                        // name, only for a whole-sheet copy.
                        var sheetCorner = (StyleInfo)SheetCornerStyle.Clone();
                        dataObject.SetData(typeof(StyleInfo).FullName, sheetCorner);
                    }
                    // Column layout travels with whole-column copies: one ColumnClipInfo per
                    // selected view column.
                    if (includeColumnHeaders)
                    {
                        bool copyDirtyRegion = false;
                        bool includeFilterInfo = false;
                        var cib = new ColumnClipInfoRange(selectedColCount);

                        bool hasAutoSortHeaderDirtyRegion = false;
                        bool hasAutoFilterHeaderDirtyRegion = false;
                        bool includeDirtyRegion = false;

                        // copyRange may still be null here when no explicit range was given and
                        // the chart step did not run; it is then built from the raw values, -1
                        // markers included.
                        if (copyRange == null)
                        {
                            copyRange = new CellRange(row, column, rowCount, columnCount);
                        }

                        // Locked header and footer checks are made only for whole-column copies
                        // when the view allows column headers.
                        if (row == -1 && copyRange != null && (clipboardOptions & ClipboardOptions.ColumnHeaders) == ClipboardOptions.ColumnHeaders)
                        {
                            hasAutoFilterHeaderDirtyRegion = IsColumnHeaderRangeLocked(copyRange);
                            hasAutoSortHeaderDirtyRegion = IsColumnFooterRangeLocked(copyRange);
                        }

                        // A locked range in the cells, the header or the footer stops the sort
                        // region from being copied below.
                        includeDirtyRegion = IsRangeLocked(copyRange) || hasAutoFilterHeaderDirtyRegion || hasAutoSortHeaderDirtyRegion;


                        CellRange dirtySortRegion = null;
                        // When the sheet has an auto-filter sort, its range is kept to test
                        // whether the copy contains it.
                        bool selectionContainsDirtySort = HasAutoFilterSort();
                        if (selectionContainsDirtySort)
                            dirtySortRegion = new CellRange(worksheet.AutoFilter.Sort.Range);

                        for (var i = startCol; i < startCol + selectedColCount; i++)
                        {
                            var temp = new ColumnClipInfo();
                            temp.DataField = this.Columns[i].DataField;
                            temp.Collapsed = RangeGroupModel.IsCollapsed(i, false);
                            // Width and visibility are read from rowAxisModel2 at the view column
                            // index.
                            temp.Width = rowAxisModel2.GetSize(i);
                            temp.Visible = rowAxisModel2.GetVisible(i);
                            temp.Resizable = GetColumnSizeable(i);
                            temp.PageBreak = GetColumnPageBreak(i);
                            temp.MergePolicy = GetColumnMerge(i);
                            temp.AllowAutoSort = GetColumnAllowAutoSort(i);
                            temp.ShowSortIndicator = GetColumnShowSortIndicator(i);
                            temp.AllowAutoFilter = GetColumnAllowFilter(i);
                            // When the enhanced context menu handles both filtering and sorting
                            // for the column, its sort indicator is copied as None instead of the
                            // current one.
                            includeFilterInfo = AutoFilterMode == FarPoint.Win.Spread.AutoFilterMode.EnhancedContextMenu
                                &&
                                AutoSortEnhancedContextMenu && temp.AllowAutoFilter && temp.AllowAutoSort;
                            if (!includeFilterInfo)
                            {
                                temp.SortIndicator = GetColumnSortIndicator(i);
                            }
                            else
                            {
                                temp.SortIndicator = FarPoint.Win.Spread.Model.SortIndicator.None;
                            }
                            // A filter definition is looked up by model column, and its list
                            // behavior is copied when one exists.
                            if (rowFilter != null)
                            {
                                var mc = GetModelColumnFromViewColumn(i);
                                var definition = rowFilter.GetFilterColumnDefinition(mc);
                                if (definition != null)
                                {
                                    temp.ListBehavior = definition.ListBehavior;
                                }
                            }
                            temp.AutoFilterIndex = GetColumnAutoFilterIndex(i);
                            temp.AutoSortIndex = GetColumnAutoSortIndex(i);
                            cib[i - startCol] = temp;
                            // On a cut with no locked region, the sort region is copied when the
                            // copy range fully contains it; the test depends only on copyRange, so
                            // its result is the same for every column.
                            if (!includeDirtyRegion && isCut && !copyDirtyRegion && selectionContainsDirtySort)
                            {
                                if (copyRange.Contains(dirtySortRegion)) { copyDirtyRegion = true; }
                            }


                        }
                        dataObject.SetData(typeof(ColumnClipInfoRange).FullName, cib);

                        var enhInfo = EnhancedSortInfo;
                        // Enhanced sort info goes on the clipboard only when the sort region was
                        // found to be inside the cut range and the sheet has such info.
                        if (copyDirtyRegion && enhInfo != null)
                        {
                            var original = new EnhancedSortClipboardInfo(enhInfo, copyRange);

                            dataObject.SetData(typeof(EnhancedSortClipboardInfo).FullName, original);
                        }
                    }
                    // Row layout travels with whole-row copies: one RowClipInfo per selected view
                    // row.
                    if (includeRowHeader)
                    {
                        #region build row info

                        // When the row axis is not a WorksheetAxisModel, every row is marked as
                        // having a custom height.
                        var sr = rowAxisModel as WorksheetAxisModel;

                        var rowInfo = new RowClipInfoRange(selectedRowCount);
                        for (var i = startRow; i < startRow + selectedRowCount; i++)
                        {
                            var temp = new RowClipInfo();
                            var mr = GetModelRowFromViewRow(i);
                            // Outline state and the getter calls use the view row, while size,
                            // visibility and custom height use the model row.
                            temp.Collapsed = RangeGroupModel.IsCollapsed(i, true);
                            temp.HasCustomHeight = sr == null || sr.HasCustomSize(mr);
                            temp.Height = rowAxisModel.GetSize(mr);
                            temp.Visible = rowAxisModel.GetVisible(mr);
                            temp.Resizable = GetRowSizeable(i);
                            temp.PageBreak = GetRowPageBreak(i);
                            temp.MergePolicy = GetRowMerge(i);
                            // Row error text is copied for All and excluded for Formatting, as in
                            // the snapshot.
                            if (options != ClipboardCopyOptions.Formatting)
                            {
                                if (dataModel is IErrorTextSupport ie)
                                {
                                    temp.ErrorText = ie.GetRowErrorText(mr);
                                }
                            }
                            rowInfo[i - startRow] = temp;
                        }
                        // The row layout is stored under RowClipInfoRange's full type name.
                        dataObject.SetData(typeof(RowClipInfoRange).FullName, rowInfo);

                        #endregion
                    }
                }

                // On a cut, the original tables are removed only now, after their clones and every
                // other format are already in the data object.
                if (isCut)
                {
                    foreach (TableView tt in tableViews)
                    {
                        RemoveTable(tt.Name, false);
                    }
                }
            }
            finally
            {
                // Clearing lCell drops the recorded protected positions on every exit path, the
                // chart-only return included.
                if (lCell != null)
                {
                    lCell.Clear();
                }
                lCell = null;
            }

            // The caller receives the data object with every format added above; a chart-only copy
            // returned earlier.
            return dataObject;
        }

    }
}
