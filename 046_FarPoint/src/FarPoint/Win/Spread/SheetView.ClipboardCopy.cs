/*
 * Copies sheet cells to the Windows clipboard and marks the cut or copy area on the active view.
 * The public ClipboardCopy overloads pass through CopyRangeWithOptions into CopyCellsWithCharts.
 * When the owning RalraNo has RichClipboard on, that method hands the copy to the worksheet;
 * otherwise it builds a DataObject with CreateClipboardDataObject, puts it on the clipboard and,
 * after a cut of whole data-bound columns, clears their column mappings. CopyCellsAsText builds
 * its own DataObject from tab-separated text plus a CellInfoRange snapshot of headers, footers,
 * sheet corner and cells, restoring the cursor and ReferenceStyle afterwards. MarkCopySelection
 * stores CopyCellRanges and sets the view's copy flag, CollectClipboardCharts attaches charts that
 * lie in a range, and ResolveSpanAnchor resets span counts to 1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread
{
    public partial class SheetView :
        Component,
        ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation,
        System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, ISupportInitialize, IFilterSupport,
        ISerializeDrawing, System.ICloneable,
        IRangeGroupSupport,
        System.IDisposable,
        ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
    {

        /// <summary>
        /// Marks the ranges being cut or copied on the active view. Does nothing when the sheet has
        /// no owning RalraNo, or when there is no selection and no forced ranges.
        /// </summary>
        internal void MarkCopySelection(bool cutCells, Model.CellRange[] forceCopyCellRanges = null)
        {
            // The owner is read once; without one there is no active view on which to draw the
            // copy marquee.
            RalraNo ralraNo = this.RalraNo;
            if (ralraNo == null)
                return;

            // The count is read before the branch, but it only matters when the caller passes no
            // forced ranges.
            var count = this.selectionModel.Count;

            FarPoint.Win.Spread.Model.CellRange[] cellRanges;
            // Forced ranges are stored exactly as given, and the merged-cell check below is
            // skipped for them even when cutCells is true.
            if (forceCopyCellRanges != null)
            {
                cellRanges = forceCopyCellRanges;
            }
            else
            {
                if (count > 0)
                {
                    // The output array has one entry per selected range, in selection order.
                    cellRanges = new FarPoint.Win.Spread.Model.CellRange[count];
                    for (int i = 0; i < count; i++)
                    {
                        var range = this.selectionModel[i];
                        // Only a cut checks merged cells. A negative Row or Column means whole
                        // columns or whole rows are selected, and it is widened to the full sheet
                        // extent. For example, Row -1 with columns 2..4 becomes rows 0..RowCount-1
                        // and columns 2..4.
                        if (cutCells)
                        {
                            SpreadWorksheet2 sheet = this.worksheet;
                            int startRow = range.Row;
                            int endRow;
                            if (startRow < 0)
                            {
                                startRow = 0;
                                endRow = ((GrapeCity.Spreadsheet.WorksheetBase)sheet).RowCount - 1;
                            }
                            else
                            {
                                endRow = range.Row2;
                            }
                            int startColumn = range.Column;
                            int endColumn;
                            if (startColumn < 0)
                            {
                                startColumn = 0;
                                endColumn = ((GrapeCity.Spreadsheet.WorksheetBase)sheet).ColumnCount - 1;
                            }
                            else
                            {
                                endColumn = range.Column2;
                            }
                            GrapeCity.Spreadsheet.Reference mergedCell;
                            // The layout looks for a merged cell that touches the rectangle built
                            // from the widened bounds.
                            if (((GrapeCity.Spreadsheet.LayoutManager)sheet.Layout).FindMergedCell(startRow, startColumn, endRow, endColumn, out mergedCell))
                            {
                                // A merge that does not match the rectangle exactly ends the whole
                                // method, even if earlier ranges passed, and the old marquee is
                                // left as it was. For example, cutting B2:C3 when B2:D3 is merged
                                // gives a ColumnCount of 3 against a width of 2, so the method
                                // returns.
                                if (mergedCell.RowCount != endRow - startRow + 1 || mergedCell.ColumnCount != endColumn - startColumn + 1 || mergedCell.Row != startRow || mergedCell.Column != startColumn)
                                {
                                    return;
                                }
                            }
                        }
                        // The stored range keeps the original Row and Column, including any -1
                        // values, and not the widened bounds used for the merge check.
                        cellRanges[i] = new FarPoint.Win.Spread.Model.CellRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
                    }
                }
                else
                {
                    // With no selection and no forced ranges, nothing is marked.
                    return;
                }
            }

            // The previous marquee is cleared before CopyCellRanges is replaced.
            var activeControl = ralraNo.ActiveView2;
            activeControl.ClearCopyingSelection();
            this.CopyCellRanges = cellRanges;
            // Each new range is invalidated so the view repaints it with the copy marquee.
            for (int j = 0; j < cellRanges.Length; j++)
            {
                var cellRange = cellRanges[j];
                activeControl.InvalidateCells(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
            }
            // The sheet being marked is made the active sheet so the marquee appears on the
            // visible sheet.
            if (ralraNo.ActiveSheet != this)
            {
                ralraNo.ActiveSheet = this;
            }
            // The flag is 2 for a cut and 1 for a copy.
            activeControl.IsUICopySelecting = cutCells ? (byte)2 : (byte)1;
        }

        /// <summary>
        /// Copies the current selection with all options, as a copy and not a cut.
        /// </summary>
        public void ClipboardCopy()
        {
            this.CopySelectionToClipboard(false);
        }

        /// <summary>
        /// A null range here means the selection is resolved further down the call chain.
        /// </summary>
        internal void CopySelectionToClipboard(bool cutCells)
        {
            this.CopyRangeToClipboard(cutCells, null);
        }

        /// <summary>
        /// Copies the current selection with the given options instead of ClipboardCopyOptions.All.
        /// </summary>
        public void ClipboardCopy(FarPoint.Win.Spread.ClipboardCopyOptions copyOptions)
        {
            this.CopyRangeWithOptions(false, null, copyOptions);
        }

        /// <summary>
        /// Copies an explicit range with all options.
        /// </summary>
        public void ClipboardCopy(FarPoint.Win.Spread.Model.CellRange cellRange)
        {
            this.CopyRangeWithOptions(false, cellRange, ClipboardCopyOptions.All);
        }

        public void ClipboardCopy(FarPoint.Win.Spread.Model.CellRange cellRange, FarPoint.Win.Spread.ClipboardCopyOptions copyOptions)
        {
            this.CopyRangeWithOptions(false, cellRange, copyOptions);
        }

        /// <summary>
        /// Used for cut and copy of an explicit or null range with all options.
        /// </summary>
        internal void CopyRangeToClipboard(bool cutCells, FarPoint.Win.Spread.Model.CellRange cellRange)
        {
            this.CopyRangeWithOptions(cutCells, cellRange, ClipboardCopyOptions.All);
        }

        /// <summary>
        /// A null chart list means the copy does not collect which charts were taken.
        /// </summary>
        internal void CopyRangeWithOptions(bool cutCells, Model.CellRange cellRange, ClipboardCopyOptions copyOptions)
        {
            List<SpreadChart> charts = null;
            CopyCellsWithCharts(cutCells, cellRange, copyOptions, ref charts);
        }

        /// <summary>
        /// Writes text and a CellInfoRange straight to the clipboard, without the RichClipboard
        /// path or CreateClipboardDataObject.
        /// </summary>
        internal void CopyCellsAsText()
        {
            // Nothing is copied while a modeless form is showing on the active view.
            if (GetFirstOwnerSpread() is RalraNo ralraNo && ralraNo.ActiveView.IsModelessFormShowing)
                return;

            // Each view's owner raises ClipboardChanging before the clipboard content is replaced.
            foreach (SpreadView sheetView in this.SpreadViews)
            {
                if (sheetView.Owner != null)
                {
                    sheetView.Owner.RaiseClipboardChanging();
                }
            }
            // GetFormat registers the format name with Windows if it is not registered already.
            DataFormats.Format format = DataFormats.GetFormat(typeof(CellInfoRange).FullName);
            System.Windows.Forms.Cursor previousCursor;
            // The current cursor is saved, and the wait cursor is set only if it is not already
            // showing; the finally block puts the saved cursor back.
            if ((previousCursor = System.Windows.Forms.Cursor.Current) != System.Windows.Forms.Cursors.WaitCursor)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            }
            // The sheet's reference style is saved because it is switched to R1C1 further down and
            // restored in the finally block.
            FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle = this.ReferenceStyle;
            try
            {
                int row = 1;
                int column = 1;
                int rowCount;
                int colCount;
                // Only the last selected range is copied. With no selection, the active cell is
                // copied as a 1x1 range.
                if (this.selectionModel.Count > 0)
                {
                    FarPoint.Win.Spread.Model.CellRange lastRange = this.selectionModel[this.selectionModel.Count - 1];
                    row = lastRange.Row;
                    column = lastRange.Column;
                    rowCount = lastRange.RowCount;
                    colCount = lastRange.ColumnCount;
                }
                else
                {
                    row = this.ActiveRowIndex;
                    column = this.ActiveColumnIndex;
                    rowCount = (colCount = 1);
                }
                int firstRow = row;
                int numRows = rowCount;
                int firstColumn = column;
                int numColumns = colCount;
                // AllHeaders is the default when the sheet has no views; otherwise the first
                // view's setting decides.
                ClipboardOptions clipboardOptions = ClipboardOptions.AllHeaders;
                if (this.spreadViews.Count > 0)
                {
                    clipboardOptions = ((SpreadView)this.spreadViews[0]).ClipboardOptions;
                }
                // Row headers are included only when whole rows are selected (Column -1), and
                // column headers only when whole columns are selected (Row -1). Footers follow the
                // column-header choice, and the sheet corner needs both plus AllHeaders.
                bool copyRowHeaders = column == -1 && (clipboardOptions == ClipboardOptions.AllHeaders || clipboardOptions == ClipboardOptions.RowHeaders);
                bool copyColumnHeaders = row == -1 && (clipboardOptions == ClipboardOptions.AllHeaders || clipboardOptions == ClipboardOptions.ColumnHeaders);
                bool copyColumnFooters = copyColumnHeaders;
                bool copySheetCorner = column == -1 && row == -1 && clipboardOptions == ClipboardOptions.AllHeaders;
                // A -1 start is widened to the whole data model. For example, selecting columns
                // 3..5 gives firstRow 0 and numRows equal to dataModel.RowCount.
                if (firstRow == -1)
                {
                    firstRow = 0;
                    numRows = this.dataModel.RowCount;
                }
                if (firstColumn == -1)
                {
                    firstColumn = 0;
                    numColumns = this.dataModel.ColumnCount;
                }
                System.Text.StringBuilder text;
                text = new System.Text.StringBuilder();
                // Header text comes first, one line per header row. Each line starts with one tab
                // per row-header column when row headers are included, so header text lines up
                // over the data columns.
                if (copyColumnHeaders)
                {
                    for (int i = 0; i < this.columnHeaderDataModel.RowCount; i++)
                    {
                        if (copyRowHeaders)
                        {
                            for (int j = 0; j < this.rowHeaderDataModel.ColumnCount; j++)
                            {
                                text.Append("\t");
                            }
                        }
                        // The text is built with CRLF between rows, tabs between columns and
                        // double quotes as quote marks. The four flags after the counts differ
                        // between calls only in which header or footer part is read; when all are
                        // false, data cells are read.
                        string str = FarPoint.Win.Spread.Model.SpreadSerializer.ExportRangeTextFull(this, i, firstColumn, 1, numColumns, false, false, true, false, "\r\n", "\t", "\"", false, false, false, false);
                        text.Append(str);
                        // An empty export of several columns is replaced by one tab per column.
                        // For example, three blank columns give "\t\t\t".
                        if (str.Length == 0 && numColumns > 1)
                        {
                            for (int j = 0; j < numColumns; j++)
                            {
                                text.Append("\t");
                            }
                        }
                        // Each exported row is made to end with exactly one CRLF.
                        if (!str.EndsWith("\r\n"))
                        {
                            text.Append("\r\n");
                        }

                    }
                }
                // Data rows run from firstRow to firstRow + numRows - 1 inclusive.
                for (int i2 = firstRow; i2 <= firstRow + numRows - 1; i2++)
                {
                    if (copyRowHeaders)
                    {
                        // The row-header cells for this row are written before the data, so they
                        // form the leading columns of the line.
                        string str2 = FarPoint.Win.Spread.Model.SpreadSerializer.ExportRangeTextFull(this, i2, 0, 1, this.rowHeaderDataModel.ColumnCount, false, true, false, false, "\r\n", "\t", "\"", false, false, false, false);
                        text.Append(str2);
                        // A blank row header still gets one tab per row-header column so the data
                        // stays aligned.
                        if (str2.Length == 0)
                        {
                            for (int k = 0; k < this.rowHeaderDataModel.ColumnCount; k++)
                            {
                                text.Append("\t");
                            }
                        }
                    }
                    string str3 = FarPoint.Win.Spread.Model.SpreadSerializer.ExportRangeTextFull(this, i2, firstColumn, 1, numColumns, false, false, false, false, "\r\n", "\t", "\"", false, false, false, false);
                    text.Append(str3);
                    if (str3.Length == 0 && numColumns > 1)
                    {
                        for (int j = 0; j < numColumns; j++)
                        {
                            text.Append("\t");
                        }
                    }
                    // A CRLF is added when the export did not end with one, which includes an
                    // empty export.
                    if (!str3.EndsWith("\r\n") || (string.IsNullOrEmpty(str3) && i2 <= firstRow + numRows - 1))
                    {
                        text.Append("\r\n");
                    }
                }
                // Footer rows are written last, laid out the same way as header rows.
                if (copyColumnFooters)
                {
                    for (int i = 0; i < this.ColumnFooterDataModel2.RowCount; i++)
                    {
                        if (copyRowHeaders)
                        {
                            for (int k = 0; k < this.rowHeaderDataModel.ColumnCount; k++)
                            {
                                text.Append("\t");
                            }
                        }
                        string str = FarPoint.Win.Spread.Model.SpreadSerializer.ExportRangeTextFull(this, i, firstColumn, 1, numColumns, false, false, false, true, "\r\n", "\t", "\"", false, false, false, false);
                        text.Append(str);
                        if (str.Length == 0 && numColumns > 1)
                        {
                            for (int k = 0; k < numColumns; k++)
                            {
                                text.Append("\t");
                            }
                        }
                        if (!str.EndsWith("\r\n"))
                        {
                            text.Append("\r\n");
                        }
                    }
                }
                // The text goes into the data object first; the CellInfoRange is added at the end
                // under its own type-name format.
                DataObject dataObject = new DataObject();
                dataObject.SetData(text.ToString());
                // The main range covers only the data block; headers, footers and the corner get
                // their own nested CellInfoRange objects.
                CellInfoRange cellInfoRange = new CellInfoRange(numRows, numColumns);
                cellInfoRange.SheetName = this.SheetName;
                cellInfoRange.containsFormulas = true;
                // Formulas read below are taken while the sheet is in R1C1 style, and the range
                // records that style.
                this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                cellInfoRange.ReferenceStyle = this.ReferenceStyle;
                // Despite its name, cellType holds formula text, and every loop below reuses it.
                string cellType = null;
                if (copyColumnHeaders)
                {
                    // The header block is header rows by numColumns. ColumnSettings is 1 by
                    // numColumns and is filled in the data loop near the end.
                    cellInfoRange.ColumnHeader = new CellInfoRange(this.columnHeaderDataModel.RowCount, numColumns);
                    cellInfoRange.ColumnHeader.ReferenceStyle = cellInfoRange.ReferenceStyle;
                    cellInfoRange.ColumnSettings = new CellInfoRange(1, numColumns);
                    for (int i3 = 0; i3 < this.columnHeaderDataModel.RowCount; i3++)
                    {
                        for (int num = firstColumn; num < firstColumn + numColumns; num++)
                        {
                            // The header model is indexed by model column, but the result is
                            // stored at the view-relative column num - firstColumn.
                            int modelColumn = this.GetModelColumnFromViewColumn(num);
                            object value = this.columnHeaderDataModel.GetValue(i3, modelColumn);
                            string note = this.columnHeaderDataModel.GetNote(i3, modelColumn);
                            if (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                            {
                                cellType = ((FarPoint.Win.Spread.Model.IExpressionSupport)this.columnHeaderDataModel).GetFormula(i3, modelColumn);
                            }
                            object tag = this.columnHeaderDataModel.GetTag(i3, modelColumn);
                            int columnSpan = 1;
                            int rowSpan = 1;
                            // Only cells with content are stored, except a single-cell copy, which
                            // always stores its cell.
                            if (value != null || (cellType != null && cellType.Length != 0) || note != null && note.Length != 0 || tag != null || (numRows == 1 && numColumns == 1))
                            {
                                var cellInfo = new FarPoint.Win.Spread.CellInfo(value, null, cellType, note, tag, i3, num, null, null, this, columnSpan, rowSpan, null);
                                cellInfoRange.ColumnHeader[i3, num - firstColumn] = cellInfo;
                            }
                        }
                    }
                    // With row headers also copied, the header model's per-row settings (column
                    // -1) and per-column settings (row -1) are saved. The column settings span the
                    // header model's full ColumnCount and not just numColumns.
                    if (copyRowHeaders)
                    {
                        FarPoint.Win.Spread.CellInfo settingInfo = null;
                        cellInfoRange.ColumnHeader.RowSettings = new CellInfoRange(this.columnHeaderDataModel.RowCount, 1);
                        for (int i3 = 0; i3 < this.columnHeaderDataModel.RowCount; i3++)
                        {
                            object tag2 = this.columnHeaderDataModel.GetTag(i3, -1);
                            if (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                            {
                                cellType = ((FarPoint.Win.Spread.Model.IExpressionSupport)this.columnHeaderDataModel).GetFormula(i3, -1);
                            }
                            if (cellType != null && cellType.Length > 0 || tag2 != null)
                            {
                                settingInfo = new FarPoint.Win.Spread.CellInfo(null, null, cellType, null, tag2, i3, -1, null, null, this, 1, 1, null);
                                cellInfoRange.ColumnHeader.RowSettings[i3, 0] = settingInfo;
                            }
                        }
                        // One slot is made per header model column, indexed by model column j.
                        cellInfoRange.ColumnHeader.ColumnSettings = new CellInfoRange(1, this.columnHeaderDataModel.ColumnCount);
                        for (int j = 0; j < this.columnHeaderDataModel.ColumnCount; j++)
                        {
                            object tag3 = this.columnHeaderDataModel.GetTag(-1, j);
                            if (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                            {
                                cellType = ((FarPoint.Win.Spread.Model.IExpressionSupport)this.columnHeaderDataModel).GetFormula(-1, j);
                            }
                            if (cellType != null && cellType.Length > 0 || tag3 != null)
                            {
                                settingInfo = new FarPoint.Win.Spread.CellInfo(null, null, cellType, null, tag3, -1, j, null, null, this, 1, 1, null);
                                cellInfoRange.ColumnHeader.ColumnSettings[0, j] = settingInfo;
                            }
                        }
                    }
                }
                if (copyColumnFooters)
                {
                    // The footer block matches the copied columns. rangeFormulas collects array
                    // formulas keyed by their range.
                    cellInfoRange.ColumnFooter = new CellInfoRange(this.ColumnFooterDataModel2.RowCount, numColumns);
                    cellInfoRange.ColumnFooter.ReferenceStyle = cellInfoRange.ReferenceStyle;
                    cellInfoRange.ColumnFooter.rangeFormulas = new Dictionary<GrapeCity.CalcEngine.RangeReference, string>();
                    for (int i3 = 0; i3 < this.ColumnFooterDataModel2.RowCount; i3++)
                    {
                        for (int num = firstColumn; num < firstColumn + numColumns; num++)
                        {
                            int modelColumn = this.GetModelColumnFromViewColumn(num);
                            object value = this.ColumnFooterDataModel2.GetValue(i3, modelColumn);
                            // Aggregated footer cells keep no formula; only cells with aggregation
                            // type None get formula text.
                            if (this.ColumnFooterDataModel2 is Model.IExpressionSupport)
                            {
                                Model.IAggregationSupport aggregationSupport = (this.ColumnFooterDataModel2 as Model.IAggregationSupport);
                                if (aggregationSupport != null)
                                {
                                    var aggregationType = aggregationSupport.GetCelAggregationType(i3, modelColumn);
                                    if (aggregationType == FarPoint.Win.Spread.Model.AggregationType.None)
                                    {
                                        Model.AggregationDataModel model = aggregationSupport as Model.AggregationDataModel;
                                        if (model != null)
                                        {
                                            var calcSheet = model.footerSheet;
                                            bool isArrayFormula;
                                            // Formulas are read from the footer's calc sheet. An
                                            // array formula, when there is no column mapping, is
                                            // stored once in rangeFormulas instead of on the cell.
                                            cellType = calcSheet.GetFormula(i3, modelColumn, out isArrayFormula, out _, true, out _);
                                            if (isArrayFormula && !this.HasColumnMapping)
                                            {
                                                cellType = null;
                                                GrapeCity.CalcEngine.RangeReference arrayRange;
                                                string formulaArray = GetFormulaArray(i3, modelColumn, out arrayRange);
                                                // A range reached from several of its cells is added
                                                // only once.
                                                if (!cellInfoRange.ColumnFooter.rangeFormulas.ContainsKey(arrayRange))
                                                {
                                                    cellInfoRange.ColumnFooter.rangeFormulas.Add(arrayRange, formulaArray);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Other aggregation-capable models fall back to the
                                            // IExpressionSupport formula.
                                            cellType = ((FarPoint.Win.Spread.Model.IExpressionSupport)this.ColumnFooterDataModel2).GetFormula(i3, modelColumn);
                                        }
                                    }
                                    else
                                    {
                                        cellType = null;
                                    }
                                }
                            }
                            string note = this.ColumnFooterDataModel2.GetNote(i3, modelColumn);
                            object tag = this.ColumnFooterDataModel2.GetTag(i3, modelColumn);
                            int columnSpan = 1;
                            int rowSpan = 1;
                            // The rule for keeping a cell is the same as for headers: content, or
                            // a single-cell copy.
                            if (value != null || ((note != null && note.Length != 0) || ((numRows == 1 && numColumns == 1) || (cellType != null && cellType.Length != 0 || tag != null))))
                            {
                                // This overload passes aggregation type None explicitly, alongside
                                // the formula text.
                                var cellInfo = new FarPoint.Win.Spread.CellInfo(value, null, cellType, note, tag, i3, num, null, null, this, columnSpan, rowSpan, null, FarPoint.Win.Spread.Model.AggregationType.None, null);
                                cellInfoRange.ColumnFooter[i3, num - firstColumn] = cellInfo;
                            }
                        }
                    }
                    // Footer row and column settings are copied only when row headers are part of
                    // the copy.
                    if (copyRowHeaders)
                    {
                        FarPoint.Win.Spread.CellInfo settingInfo = null;
                        cellInfoRange.ColumnFooter.RowSettings = new CellInfoRange(this.ColumnFooterDataModel2.RowCount, 1);
                        for (int i3 = 0; i3 < this.ColumnFooterDataModel2.RowCount; i3++)
                        {
                            object tag4 = this.ColumnFooterDataModel2.GetTag(i3, -1);
                            if (this.ColumnFooterDataModel2 is Model.IExpressionSupport)
                            {
                                cellType = ((Model.IExpressionSupport)this.ColumnFooterDataModel2).GetFormula(i3, -1);
                            }
                            if (cellType != null && cellType.Length > 0 || tag4 != null)
                            {
                                settingInfo = new FarPoint.Win.Spread.CellInfo(null, null, cellType, null, tag4, i3, -1, null, null, this, 1, 1, null);
                                cellInfoRange.ColumnFooter.RowSettings[i3, 0] = settingInfo;
                            }
                        }
                        cellInfoRange.ColumnFooter.ColumnSettings = new CellInfoRange(1, this.ColumnFooterDataModel2.ColumnCount);
                        for (int j = 0; j < this.ColumnFooterDataModel2.ColumnCount; j++)
                        {
                            object tag5 = this.ColumnFooterDataModel2.GetTag(-1, j);
                            if (this.ColumnFooterDataModel2 is Model.IExpressionSupport)
                            {
                                cellType = ((Model.IExpressionSupport)this.ColumnFooterDataModel2).GetFormula(-1, j);
                            }
                            if (cellType != null && cellType.Length > 0 || tag5 != null)
                            {
                                settingInfo = new FarPoint.Win.Spread.CellInfo(null, null, cellType, null, tag5, -1, j, null, null, this, 1, 1, null);
                                cellInfoRange.ColumnFooter.ColumnSettings[0, j] = settingInfo;
                            }
                        }
                    }
                }
                if (copyRowHeaders)
                {
                    // The row-header block is numRows by row-header columns. RowSettings is
                    // numRows by 1 and is filled in the data loop.
                    cellInfoRange.RowHeader = new CellInfoRange(numRows, this.rowHeaderDataModel.ColumnCount);
                    cellInfoRange.RowHeader.ReferenceStyle = cellInfoRange.ReferenceStyle;
                    cellInfoRange.RowSettings = new CellInfoRange(numRows, 1);
                    for (int k = firstRow; k < firstRow + numRows; k++)
                    {
                        for (int j = 0; j < this.rowHeaderDataModel.ColumnCount; j++)
                        {
                            // View rows are mapped to model rows because the row-header model is
                            // indexed by model row.
                            int modelRow = this.GetModelRowFromViewRow(k);
                            object value = this.rowHeaderDataModel.GetValue(modelRow, j);
                            if (this.rowHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                            {
                                cellType = ((FarPoint.Win.Spread.Model.IExpressionSupport)this.rowHeaderDataModel).GetFormula(modelRow, j);
                            }
                            string note = this.rowHeaderDataModel.GetNote(modelRow, j);
                            object tag = this.rowHeaderDataModel.GetTag(modelRow, j);
                            int columnSpan = 1;
                            int rowSpan = 1;
                            FarPoint.Win.Spread.CellInfo cellInfo = null;
                            if (value != null || (cellType != null && cellType.Length != 0) || (note != null && note.Length != 0) || tag != null || (numRows == 1 && numColumns == 1))
                            {
                                cellInfo = new FarPoint.Win.Spread.CellInfo(value, null, cellType, note, tag, k, j, null, null, this, columnSpan, rowSpan, null);
                            }
                            // Unlike the header and footer loops, a null entry is written here
                            // when the cell has no content.
                            cellInfoRange.RowHeader[k - firstRow, j] = cellInfo;
                        }
                    }
                    // The row-header model's own settings are saved only when column headers are
                    // copied too, and they are indexed over its full RowCount.
                    if (copyColumnHeaders)
                    {
                        FarPoint.Win.Spread.CellInfo settingInfo = null;
                        cellInfoRange.RowHeader.RowSettings = new CellInfoRange(this.rowHeaderDataModel.RowCount, 1);
                        for (int k = 0; k < this.rowHeaderDataModel.RowCount; k++)
                        {
                            object tag6 = this.rowHeaderDataModel.GetTag(k, -1);
                            if (this.rowHeaderDataModel is Model.IExpressionSupport)
                            {
                                cellType = ((Model.IExpressionSupport)this.rowHeaderDataModel).GetFormula(k, -1);
                            }
                            if ((cellType != null && cellType.Length > 0) || tag6 != null)
                            {
                                settingInfo = new FarPoint.Win.Spread.CellInfo(null, null, cellType, null, tag6, k, -1, null, null, this, 1, 1, null);
                                cellInfoRange.RowHeader.RowSettings[k, 0] = settingInfo;
                            }
                        }
                        cellInfoRange.RowHeader.ColumnSettings = new CellInfoRange(1, this.rowHeaderDataModel.ColumnCount);
                        for (int j = 0; j < this.rowHeaderDataModel.ColumnCount; j++)
                        {
                            object tag7 = this.rowHeaderDataModel.GetTag(-1, j);
                            if (this.rowHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                            {
                                cellType = ((FarPoint.Win.Spread.Model.IExpressionSupport)this.rowHeaderDataModel).GetFormula(-1, j);
                            }
                            if (cellType != null && cellType.Length > 0 || tag7 != null)
                            {
                                settingInfo = new FarPoint.Win.Spread.CellInfo(null, null, cellType, null, tag7, -1, j, null, null, this, 1, 1, null);
                                cellInfoRange.RowHeader.ColumnSettings[0, j] = settingInfo;
                            }
                        }
                    }
                }
                if (copySheetCorner)
                {
                    // The corner block is column-header rows by row-header columns.
                    cellInfoRange.SheetCorner = new CellInfoRange(this.columnHeaderDataModel.RowCount, this.rowHeaderDataModel.ColumnCount);
                    // The corner is copied only when Row is -1, and that case set firstRow to 0,
                    // so the loop bound equals the corner model's RowCount.
                    for (int l = 0; l < firstRow + this.SheetCornerDataModel2.RowCount; l++)
                    {
                        for (int j = 0; j < this.SheetCornerDataModel2.ColumnCount; j++)
                        {
                            int cornerRow = l;
                            object value = this.SheetCornerDataModel2.GetValue(cornerRow, j);
                            if (this.SheetCornerDataModel2 is FarPoint.Win.Spread.Model.IExpressionSupport)
                            {
                                cellType = ((FarPoint.Win.Spread.Model.IExpressionSupport)this.SheetCornerDataModel2).GetFormula(cornerRow, j);
                            }
                            string note = this.SheetCornerDataModel2.GetNote(cornerRow, j);
                            object tag = this.SheetCornerDataModel2.GetTag(cornerRow, j);
                            int columnSpan = 1;
                            int rowSpan = 1;
                            FarPoint.Win.Spread.CellInfo cellInfo = null;
                            if (value != null || (cellType != null && cellType.Length != 0) || tag != null || (note != null && note.Length != 0) || (numRows == 1 && numColumns == 1))
                            {
                                cellInfo = new FarPoint.Win.Spread.CellInfo(value, null, cellType, note, tag, l, j, null, null, this, columnSpan, rowSpan, null);
                            }
                            cellInfoRange.SheetCorner[l, j] = cellInfo;
                        }
                    }
                    FarPoint.Win.Spread.CellInfo settingInfo = null;
                    // Corner row and column settings use -1 on the other axis, as the header
                    // settings do.
                    cellInfoRange.SheetCorner.RowSettings = new CellInfoRange(this.SheetCornerDataModel2.RowCount, 1);
                    for (int l = 0; l < this.SheetCornerDataModel2.RowCount; l++)
                    {
                        object tag8 = this.SheetCornerDataModel2.GetTag(l, -1);
                        if (this.SheetCornerDataModel2 is FarPoint.Win.Spread.Model.IExpressionSupport)
                        {
                            cellType = ((FarPoint.Win.Spread.Model.IExpressionSupport)this.SheetCornerDataModel2).GetFormula(l, -1);
                        }
                        if (cellType != null && cellType.Length > 0 || tag8 != null)
                        {
                            settingInfo = new FarPoint.Win.Spread.CellInfo(null, null, cellType, null, tag8, l, -1, null, null, this, 1, 1, null);
                            cellInfoRange.SheetCorner.RowSettings[l, 0] = settingInfo;
                        }
                    }
                    cellInfoRange.SheetCorner.ColumnSettings = new CellInfoRange(1, this.SheetCornerDataModel2.ColumnCount);
                    for (int j = 0; j < this.SheetCornerDataModel2.ColumnCount; j++)
                    {
                        object tag9 = this.SheetCornerDataModel2.GetTag(-1, j);
                        if (this.SheetCornerDataModel2 is FarPoint.Win.Spread.Model.IExpressionSupport)
                        {
                            cellType = ((FarPoint.Win.Spread.Model.IExpressionSupport)this.SheetCornerDataModel2).GetFormula(-1, j);
                        }
                        if (cellType != null && cellType.Length > 0 || tag9 != null)
                        {
                            settingInfo = new FarPoint.Win.Spread.CellInfo(null, null, cellType, null, tag9, -1, j, null, null, this, 1, 1, null);
                            cellInfoRange.SheetCorner.ColumnSettings[0, j] = settingInfo;
                        }
                    }
                }
                // The data loop is skipped entirely when the data model has no rows.
                FarPoint.Win.Spread.CellInfo rowColumnInfo = null;
                for (int k = firstRow; this.dataModel.RowCount != 0 && k < firstRow + numRows; k++)
                {
                    int modelRow = this.GetModelRowFromViewRow(k);
                    // For whole-row copies, each row's formula, tag and row error text are read
                    // from the sheet at column -1. They are stored only when at least one of them
                    // is present.
                    if (copyRowHeaders)
                    {
                        object tag10 = this.GetTag(k, -1);
                        cellType = this.GetFormula(k, -1);
                        string rowErrorText = this.GetRowErrorText(k);
                        if ((cellType != null && cellType.Length > 0) || tag10 != null || (rowErrorText != null && rowErrorText.Length > 0))
                        {
                            rowColumnInfo = new FarPoint.Win.Spread.CellInfo(null, null, cellType, null, tag10, k, -1, null, null, this, 1, 1, null, null, null, rowErrorText);
                            cellInfoRange.RowSettings[k - firstRow, 0] = rowColumnInfo;
                        }
                    }
                    for (int j = firstColumn; j < firstColumn + numColumns; j++)
                    {
                        int view2modelColumn = this.GetModelColumnFromViewColumn(j);
                        // For whole-column copies, each column's settings are read at row -1 and
                        // stored at its offset within the copied columns.
                        if (copyColumnHeaders)
                        {
                            object tag11 = this.GetTag(-1, j);
                            cellType = this.GetFormula(-1, j);
                            if ((cellType != null && cellType.Length > 0) || tag11 != null)
                            {
                                rowColumnInfo = new FarPoint.Win.Spread.CellInfo(null, null, cellType, null, tag11, -1, j, null, null, this, 1, 1, null);
                                cellInfoRange.ColumnSettings[0, j - firstColumn] = rowColumnInfo;
                            }
                        }
                        // Data cells are read through the sheet with view indices k and j. The
                        // model column computed above is not used for these reads.
                        object value = this.GetValue(k, j);
                        string note = this.GetNote(k, j);
                        object tag = this.GetTag(k, j);
                        int columnSpan = 1;
                        int rowSpan = 1;
                        cellType = this.GetFormula(k, j);
                        string cellErrorText = this.GetCellErrorText(k, j);
                        FarPoint.Win.Spread.CellInfo cellInfo = null;
                        // A data cell is kept when it has a value or a note, or when the copy is a
                        // single cell. Otherwise null is written, even if the cell has a formula
                        // or a tag.
                        if (value != null || (note != null && note.Length != 0) || (numRows == 1 && numColumns == 1))
                        {
                            cellInfo = new FarPoint.Win.Spread.CellInfo(value, null, cellType, note, tag, k, j, null, null, this, columnSpan, rowSpan, null, null, null, cellErrorText);
                        }
                        cellInfoRange[k - firstRow, j - firstColumn] = cellInfo;
                    }
                }

                // The snapshot is added under the CellInfoRange type name. SetDataObject without a
                // copy flag does not keep the data on the clipboard after the application exits.
                dataObject.SetData(typeof(CellInfoRange).FullName, cellInfoRange);
                System.Windows.Forms.Clipboard.SetDataObject(dataObject);
            }
            finally
            {
                // The cursor and reference style are restored even if building or setting the
                // clipboard data throws.
                System.Windows.Forms.Cursor.Current = previousCursor;
                this.ReferenceStyle = referenceStyle;
            }
        }

        /// <summary>
        /// Shared by all copy and cut entry points. The removeCharts list is passed by reference
        /// down to clipboard building.
        /// </summary>
        internal void CopyCellsWithCharts(bool cutCells, Model.CellRange cellRange, ClipboardCopyOptions copyOptions, ref List<SpreadChart> removeCharts)
        {
            // The owner checks apply only when GetFirstOwnerSpread returns a RalraNo; otherwise
            // the DataObject path runs directly.
            if (GetFirstOwnerSpread() is RalraNo ralraNo)
            {
                // As in CopyCellsAsText, nothing is copied while a modeless form is showing.
                if (ralraNo.ActiveView.IsModelessFormShowing)
                {
                    return;
                }

                // With RichClipboard on, the worksheet's own Copy handles the clipboard, and the
                // method returns before the ClipboardChanging events and the cut handling below.
                if (ralraNo.Features.RichClipboard)
                {
                    if (cellRange == null)
                    {
                        // A null range falls back to the selection; if that is also null, only the
                        // active cell is copied.
                        cellRange = GetSelectedRange();
                    }

                    if (cellRange != null)
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Cells[cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2].Copy(false, false);
                    }
                    else
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Cells[this.ActiveRowIndex, this.ActiveColumnIndex].Copy(false, false);
                    }

                    return;
                }
            }

            // Each view's owner raises ClipboardChanging before the data object is built and set.
            foreach (SpreadView sheetView in this.SpreadViews)
            {
                if (sheetView.Owner != null)
                {
                    sheetView.Owner.RaiseClipboardChanging();
                }
            }
            // The CellInfoRange and ConditionalFormatting format names are registered with the
            // clipboard before the data object is built.
            DataFormats.Format format = DataFormats.GetFormat(typeof(CellInfoRange).FullName);
            format = DataFormats.GetFormat(typeof(ConditionalFormatting).FullName);

            // Any exception from building or setting the data, or from the cut handling, is caught
            // and dropped, so the method returns without reporting it.
            try
            {
                // The final false argument is the same one that GetClipDataObject passes.
                var dataObject = CreateClipboardDataObject(cutCells, cellRange, copyOptions, ref removeCharts, false);

                System.Windows.Forms.Clipboard.SetDataObject(dataObject);
                // After a cut of whole columns on a model bound to a data source, each cut
                // column's mapping is set to an empty string. For example, Column 2 with
                // ColumnCount 2 clears the model columns behind view columns 2 and 3.
                if (cutCells)
                {
                    if (cellRange != null && cellRange.Row == -1)
                    {
                        if (this.DataModel is Model.IDataSourceSupport dataSourceSupport && dataSourceSupport.DataSource != null)
                        {
                            for (int num = 0; num < cellRange.ColumnCount; num++)
                            {
                                dataSourceSupport.SetModelDataColumn(this.GetModelColumnFromViewColumn(cellRange.Column + num), string.Empty);
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds the data object with all copy options and no chart list, without touching the
        /// clipboard.
        /// </summary>
        internal System.Windows.Forms.DataObject CreateClipDataObject(bool fromCutting, FarPoint.Win.Spread.Model.CellRange cellRange)
        {
            return GetClipDataObject(fromCutting, cellRange, ClipboardCopyOptions.All);
        }


        /// <summary>
        /// Returns the data object that would go on the clipboard, without putting it there,
        /// raising ClipboardChanging or collecting removed charts.
        /// </summary>
        public System.Windows.Forms.DataObject GetClipDataObject(bool fromCutting, Model.CellRange cellRange, ClipboardCopyOptions copyOptions)
        {
            List<SpreadChart> removeCharts = null;
            return CreateClipboardDataObject(fromCutting, cellRange, copyOptions, ref removeCharts, false);
        }

        /// <summary>
        /// Charts come from one of two sources. With no active windowless object, every unlocked
        /// chart within targetRange is cloned. When the active windowless element is a chart, only
        /// that chart is taken.
        /// </summary>
        void CollectClipboardCharts(bool cutCells, RalraNo ralraNo, Model.CellRange cellRange, ref Model.CellRange targetRange, ref DataObject dataObject, ref List<SpreadChart> removeCharts)
        {
            var clipboardInfo = new SpreadChartClipboardInfo();
            clipboardInfo.Charts = new List<SpreadChart>();
            clipboardInfo.ChartIndexes = new List<int>();
            SpreadView activeControl = ralraNo.ActiveView;
            if (ralraNo.ActiveWindowlessObject == null)
            {
                int activeRowPane = ViewportInfo.ActiveRowPane;
                int activeColumnPane = ViewportInfo.ActiveColumnPane;
                // The loop runs from the end so that RemoveAt during a cut does not shift charts
                // that have not been visited yet.
                for (int i = this.ChartList.Count - 1; i >= 0; i--)
                {
                    var spreadChart = this.Charts[i];
                    // The range end is inclusive: Row 2 with RowCount 3 checks rows 2..4. Locked
                    // charts are never copied.
                    if (!spreadChart.IsLockObject && this.DrawingContainer.IsShapeWithinRange(spreadChart, targetRange.Row, targetRange.Column, targetRange.Row + targetRange.RowCount - 1, targetRange.Column + targetRange.ColumnCount - 1))
                    {
                        Rectangle rectangle = spreadChart.Rectangle;
                        // The top-left cell of the range is measured in the active pane and then
                        // moved into viewport coordinates.
                        Rectangle cellRectangle = activeControl.GetCellRectangle(activeRowPane, activeColumnPane, targetRange.Row, targetRange.Column);
                        cellRectangle.Location = this.DrawingContainer.AdjustPointForViewport(cellRectangle.Location);
                        float zoomFactor = this.worksheet.ZoomFactor;

                        // The cell rectangle is scaled by 1/zoom before the offset is taken. At
                        // zoom 2, an X of 300 becomes 150.
                        if (zoomFactor != 1f)
                        {
                            double num = 1d / zoomFactor;
                            cellRectangle.X = (int)Math.Round(num * cellRectangle.X);
                            cellRectangle.Y = (int)Math.Round(num * cellRectangle.Y);
                            cellRectangle.Width = (int)Math.Round(num * cellRectangle.Width);
                            cellRectangle.Height = (int)Math.Round(num * cellRectangle.Height);
                        }

                        // The clone records its offset from the range's top-left cell. A chart at
                        // X 250 over a cell at X 150 gets an X offset of 100.
                        var spreadChart2 = (SpreadChart)spreadChart.Clone();
                        spreadChart2.clipboardOffset = new Point(rectangle.X - cellRectangle.X, rectangle.Y - cellRectangle.Y);
                        clipboardInfo.Charts.Add(spreadChart2);
                        // The index of the original chart in ContainedObjects is stored alongside
                        // the clone, at the same position in the list.
                        clipboardInfo.ChartIndexes.Add(this.DrawingContainer.ContainedObjects.IndexOf(spreadChart));
                        // The caller's list, when there is one, receives the original chart and
                        // not the clone.
                        if (removeCharts != null)
                        {
                            removeCharts.Add(spreadChart);
                        }

                        // A cut removes the chart from the sheet after its clone has been taken.
                        if (cutCells)
                        {
                            this.ChartList.RemoveAt(i);
                        }
                    }
                }
            }
            else if (ralraNo.windowlessElement is SpreadChart)
            {
                // The selected chart is added itself, not a clone, and no clipboard offset is set
                // for it.
                var spreadChart4 = (SpreadChart)ralraNo.windowlessElement;
                if (!spreadChart4.IsLockObject)
                {
                    clipboardInfo.Charts.Add(spreadChart4);
                    clipboardInfo.ChartIndexes.Add(this.DrawingContainer.ContainedObjects.IndexOf(spreadChart4));
                    if (cutCells)
                    {
                        this.Charts.Remove(spreadChart4);
                    }
                }
            }
            // Chart data is added only when at least one chart was collected, with autoConvert set
            // to false.
            if (clipboardInfo.Charts.Count > 0)
            {
                dataObject.SetData(SpreadChartClipboardInfo.ClipboardFormat.Name, false, clipboardInfo);
            }
            // On return, the caller's targetRange is replaced with cellRange.
            targetRange = cellRange;
        }

        /// <summary>
        /// Header indices (-1) are left alone. When GetSpanCell returns a span that Equals the
        /// given row, column and counts, both counts are reset to 1.
        /// </summary>
        internal void ResolveSpanAnchor(int row, int column, ref int colSpan, ref int rowSpan)
        {
            if (row != -1 && column != -1)
            {
                var spanCell = this.GetSpanCell(row, column);
                if (spanCell != null && spanCell.Equals(row, column, colSpan, rowSpan))
                {
                    colSpan = 1;
                    rowSpan = 1;
                }
            }
        }
    }
}
