/*
 * Copies a sheet range to the Windows clipboard along two paths. CopyToClipboard builds
 * tab-separated text of the last selection, or of the active cell. It adds header, row-header and
 * footer lines when whole rows or columns are selected and the view's ClipboardOptions allow them.
 * Alongside the text it stores a CellInfoRange snapshot holding values, R1C1 formulas, notes, tags
 * and error text. CopySelectionToClipboard either hands the copy to the worksheet when the owner's
 * RichClipboard feature is on, or places the DataObject from BuildClipboardData on the clipboard;
 * CollectChartsForClipboard attaches charts within a range to a DataObject and removes them when
 * cutting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
	{
        /// <summary>
        /// The chart list starts null and is dropped after the call, so any charts placed in it
        /// through the ref argument never reach this method's caller.
        /// </summary>
        internal void CopyRangeWithCharts(bool fromCutting, CellRange cellRange, ClipboardCopyOptions copyOptions)
        {
            List<FarPoint.Win.Spread.Chart.SpreadChart> charts = null;
            this.CopySelectionToClipboard(fromCutting, cellRange, copyOptions, ref charts);
        }

        /// <summary>
        /// When the model implements IExpressionSupport, the result is the model's own formula for
        /// that cell. Otherwise the formula argument is returned unchanged, so callers get back
        /// exactly the value they passed in.
        /// </summary>
        private static string GetModelFormula(ISheetDataModel model, int row, int column, string formula)
        {
            IExpressionSupport expressionSupport = model as IExpressionSupport;
            if (expressionSupport != null)
            {
                return expressionSupport.GetFormula(row, column);
            }
            return formula;
        }

        /// <summary>
        /// Gives target a one-column RowSettings sized to model.RowCount and a one-row
        /// ColumnSettings sized to model.ColumnCount. Each entry reads settings at index -1 on the
        /// other axis. An entry is written only when a non-empty formula or a tag exists; other
        /// slots stay as the new CellInfoRange left them. Because formula is passed by ref, the
        /// caller sees the last value looked up here once the method returns.
        /// </summary>
        private void CopyHeaderSettings(ISheetDataModel model, CellInfoRange target, ref string formula)
        {
            target.RowSettings = new CellInfoRange(model.RowCount, 1);
            for (int row = 0; row < model.RowCount; row++)
            {
                // Column -1 addresses the row as a whole rather than a single cell in it; the
                // column loop below uses row -1 the same way.
                object tag = model.GetTag(row, -1);
                formula = GetModelFormula(model, row, -1, formula);
                if (((formula != null) && (formula.Length > 0)) || (tag != null))
                {
                    target.RowSettings[row, 0] = new CellInfo(null, null, formula, null, tag, row, -1, null, null, this, 1, 1, null);
                }
            }
            target.ColumnSettings = new CellInfoRange(1, model.ColumnCount);
            for (int column = 0; column < model.ColumnCount; column++)
            {
                object tag = model.GetTag(-1, column);
                formula = GetModelFormula(model, -1, column, formula);
                if (((formula != null) && (formula.Length > 0)) || (tag != null))
                {
                    target.ColumnSettings[0, column] = new CellInfo(null, null, formula, null, tag, -1, column, null, null, this, 1, 1, null);
                }
            }
        }

        internal void CopyToClipboard()
        {
            // GetFirstOwner may return null, and then copying goes ahead. With an owner whose
            // active view shows a modeless form, the method returns before anything is copied or
            // any event is raised.
            RalraNo spread = this.GetFirstOwner();
            if (spread != null && spread.ActiveView.IsModelessFormShowing)
            {
                return;
            }
            // Every view that has an owner raises ClipboardChanging before any data is gathered.
            foreach (SpreadView spreadView in this.SpreadViews)
            {
                if (spreadView.Owner != null)
                {
                    spreadView.Owner.RaiseClipboardChanging();
                }
            }
            DataFormats.Format format = DataFormats.GetFormat(typeof(CellInfoRange).FullName);
            // The cursor in use is saved so the finally block can put it back. It is switched to
            // the wait cursor only when it is not one already.
            Cursor current = Cursor.Current;
            if (current != Cursors.WaitCursor)
            {
                Cursor.Current = Cursors.WaitCursor;
            }
            // The sheet's ReferenceStyle is switched to R1C1 further down while formulas are read.
            // The old style is kept here and restored in finally, even when copying throws.
            FarPoint.Win.Spread.Model.ReferenceStyle oldReferenceStyle = this.ReferenceStyle;
            try
            {
                int modelRow;
                int modelRowCount;
                int modelColumn;
                int modelColumnCount;
                int modelRowIndex;
                int modelColumnIndex;
                object value;
                string note;
                object tag;
                string formula = null;
                string errorText;
                // Only the last range in the selection model is copied; earlier ranges of a
                // multiple selection are left out. With no selection at all, the active cell is
                // copied as a 1x1 range.
                if (this.selectionModel.Count > 0)
                {
                    CellRange selection = this.selectionModel[this.selectionModel.Count - 1];
                    modelRow = selection.Row;
                    modelColumn = selection.Column;
                    modelRowCount = selection.RowCount;
                    modelColumnCount = selection.ColumnCount;
                }
                else
                {
                    modelRow = this.ActiveRowIndex;
                    modelColumn = this.ActiveColumnIndex;
                    modelRowCount = 1;
                    modelColumnCount = 1;
                }
                int startRow = modelRow;
                int rowCount = modelRowCount;
                int startColumn = modelColumn;
                int columnCount = modelColumnCount;
                // Defaults to AllHeaders when the sheet has no views; otherwise the first view's
                // setting governs the whole copy.
                ClipboardOptions clipboardOptions = ClipboardOptions.AllHeaders;
                if (this.spreadViews.Count > 0)
                {
                    clipboardOptions = ((SpreadView)this.spreadViews[0]).ClipboardOptions;
                }
                // A -1 start marks a whole-row or whole-column selection. Row headers go along
                // only when Column is -1, and column headers only when Row is -1, each subject to
                // the options. Footers follow column headers. Example: columns 2 to 4 selected
                // (Row -1, Column 2, ColumnCount 3) under AllHeaders copies column headers and
                // footers but no row headers.
                bool copyRowHeaders = (modelColumn == -1) && ((clipboardOptions == ClipboardOptions.AllHeaders) || (clipboardOptions == ClipboardOptions.RowHeaders));
                bool copyColumnHeaders = (modelRow == -1) && ((clipboardOptions == ClipboardOptions.AllHeaders) || (clipboardOptions == ClipboardOptions.ColumnHeaders));
                bool copyColumnFooters = copyColumnHeaders;
                bool copyCorner = ((modelColumn == -1) && (modelRow == -1)) && (clipboardOptions == ClipboardOptions.AllHeaders);
                // A -1 start widens the copy to the data model's full extent: row 0 and RowCount
                // rows, and likewise for columns below.
                if (startRow == -1)
                {
                    startRow = 0;
                    rowCount = this.dataModel.RowCount;
                }
                if (startColumn == -1)
                {
                    startColumn = 0;
                    columnCount = this.dataModel.ColumnCount;
                }
                // builder collects the plain-text form. Cells are separated by tabs, lines end
                // with CRLF, and the double quote is the quoting character passed to
                // GetRangeTextWithFlags.
                StringBuilder builder = new StringBuilder();
                int row;
                if (copyColumnHeaders)
                {
                    for (row = 0; row < this.columnHeaderModel.RowCount; row++)
                    {
                        // When row headers are copied too, each column-header line begins with one
                        // tab per row-header column, so header text sits above the data columns.
                        if (copyRowHeaders)
                        {
                            for (int column = 0; column < this.rowHeaderModel.ColumnCount; column++)
                            {
                                builder.Append("\t");
                            }
                        }
                        string headerText;
                        // The GetRangeTextWithFlags calls in this method differ only in which of
                        // the four flags after the counts is true. The second is true for row
                        // headers, the third for column headers, the fourth for footers, and none
                        // for data cells.
                        headerText = SpreadSerializer.GetRangeTextWithFlags(this, row, startColumn, 1, columnCount, false, false, true, false, "\r\n", "\t", "\"", false, false, false, false);
                        builder.Append(headerText);
                        // An empty result for a multi-column line is replaced by one tab per
                        // column, so the line keeps its cell separators. A single-column empty
                        // line gets no tab.
                        if ((headerText.Length == 0) && (columnCount > 1))
                        {
                            for (int i = 0; i < columnCount; i++)
                            {
                                builder.Append("\t");
                            }
                        }
                        // Each header line ends with exactly one CRLF, whether or not the
                        // serializer already added it.
                        if (!headerText.EndsWith("\r\n"))
                        {
                            builder.Append("\r\n");
                        }
                    }
                }
                row = startRow;
                // Visits view rows startRow through startRow + rowCount - 1 inclusive. For
                // example, startRow 3 and rowCount 2 copy rows 3 and 4.
                while (row <= (startRow + rowCount) - 1)
                {
                    if (copyRowHeaders)
                    {
                        string rowHeaderText;
                        rowHeaderText = SpreadSerializer.GetRangeTextWithFlags(this, row, 0, 1, this.rowHeaderModel.ColumnCount, false, true, false, false, "\r\n", "\t", "\"", false, false, false, false);
                        builder.Append(rowHeaderText);
                        // An empty row-header result becomes one tab per row-header column, so the
                        // data cells after it stay in their columns.
                        if (rowHeaderText.Length == 0)
                        {
                            for (int j = 0; j < this.rowHeaderModel.ColumnCount; j++)
                            {
                                builder.Append("\t");
                            }
                        }
                    }
                    string cellText;
                    cellText = SpreadSerializer.GetRangeTextWithFlags(this, row, startColumn, 1, columnCount, false, false, false, false, "\r\n", "\t", "\"", false, false, false, false);
                    builder.Append(cellText);
                    if ((cellText.Length == 0) && (columnCount > 1))
                    {
                        for (int i = 0; i < columnCount; i++)
                        {
                            builder.Append("\t");
                        }
                    }
                    // A CRLF is added when the serializer's text lacks one. Empty text never ends
                    // with CRLF, so a blank row still produces its own line.
                    if (!cellText.EndsWith("\r\n") || ((string.IsNullOrEmpty(cellText) && row <= (startRow + rowCount) - 1)))
                    {
                        builder.Append("\r\n");
                    }
                    row++;
                }
                // Footer lines come after the data lines and follow the same padding and
                // line-ending rules as the header lines.
                if (copyColumnFooters)
                {
                    for (row = 0; row < this.columnFooterDataModel.RowCount; row++)
                    {
                        if (copyRowHeaders)
                        {
                            for (int column = 0; column < this.rowHeaderModel.ColumnCount; column++)
                            {
                                builder.Append("\t");
                            }
                        }
                        string footerText;
                        footerText = SpreadSerializer.GetRangeTextWithFlags(this, row, startColumn, 1, columnCount, false, false, false, true, "\r\n", "\t", "\"", false, false, false, false);
                        builder.Append(footerText);
                        if ((footerText.Length == 0) && (columnCount > 1))
                        {
                            for (int i = 0; i < columnCount; i++)
                            {
                                builder.Append("\t");
                            }
                        }
                        if (!footerText.EndsWith("\r\n"))
                        {
                            builder.Append("\r\n");
                        }
                    }
                }
                // The text goes in under the default text format. The CellInfoRange snapshot is
                // added under its type's full name only after all parts are filled.
                DataObject dataObject = new DataObject();
                dataObject.SetData(builder.ToString());
                // The snapshot's data area is rowCount by columnCount. It is indexed relative to
                // startRow and startColumn, so view cell (startRow, startColumn) lands at [0, 0].
                CellInfoRange infoRange = new CellInfoRange(rowCount, columnCount);
                infoRange.SheetName = this.SheetName;
                infoRange.isPartial = true;
                // Formulas read from here on come back in R1C1 style, and the snapshot and each
                // header part record that style with them.
                this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                infoRange.ReferenceStyle = this.ReferenceStyle;
                if (copyColumnHeaders)
                {
                    // Column-header cells are indexed [header row, column - startColumn]. A slot
                    // is filled only when it has a value, formula, note or tag. When exactly one
                    // cell is copied, every slot is filled, even empty ones.
                    infoRange.ColumnHeader = new CellInfoRange(this.columnHeaderModel.RowCount, columnCount);
                    infoRange.ColumnHeader.ReferenceStyle = infoRange.ReferenceStyle;
                    infoRange.ColumnSettings = new CellInfoRange(1, columnCount);
                    for (row = 0; row < this.columnHeaderModel.RowCount; row++)
                    {
                        for (int column = startColumn; column < startColumn + columnCount; column++)
                        {
                            // Header models are addressed by model column, so each view column is
                            // mapped first. The CellInfo still records the view column.
                            modelColumnIndex = this.GetModelColumnFromViewColumn(column);
                            value = this.columnHeaderModel.GetValue(row, modelColumnIndex);
                            note = this.columnHeaderModel.GetNote(row, modelColumnIndex);
                            formula = GetModelFormula(this.columnHeaderModel, row, modelColumnIndex, formula);
                            tag = this.columnHeaderModel.GetTag(row, modelColumnIndex);
                            if (value != null || (formula != null && formula.Length != 0) || (note != null && note.Length != 0) || tag != null || (rowCount == 1 && columnCount == 1))
                            {
                                infoRange.ColumnHeader[row, column - startColumn] = new CellInfo(value, null, formula, note, tag, row, column, null, null, this, 1, 1, null);
                            }
                        }
                    }
                    // When row headers are copied as well, the column-header model's own row and
                    // column settings are captured into the ColumnHeader part.
                    if (copyRowHeaders)
                    {
                        this.CopyHeaderSettings(this.columnHeaderModel, infoRange.ColumnHeader, ref formula);
                    }
                }
                if (copyColumnFooters)
                {
                    infoRange.ColumnFooter = new CellInfoRange(this.columnFooterDataModel.RowCount, columnCount);
                    infoRange.ColumnFooter.ReferenceStyle = infoRange.ReferenceStyle;
                    // rangeReferences keeps each array formula once, keyed by the range it covers.
                    // Cells sharing one array formula therefore add a single entry rather than one
                    // each.
                    infoRange.ColumnFooter.rangeReferences = new Dictionary<GrapeCity.CalcEngine.RangeReference, string>();
                    for (row = 0; row < this.columnFooterDataModel.RowCount; row++)
                    {
                        for (int column = startColumn; column < startColumn + columnCount; column++)
                        {
                            modelColumnIndex = this.GetModelColumnFromViewColumn(column);
                            value = this.columnFooterDataModel.GetValue(row, modelColumnIndex);
                            // Footer formulas are read only when the footer model supports
                            // expressions. A cell whose aggregation type is not None gets a null
                            // formula. An AggregationDataModel supplies formulas from its footer
                            // sheet, and any other model from IExpressionSupport.GetFormula.
                            if (this.columnFooterDataModel is IExpressionSupport)
                            {
                                IAggregationSupport aggregationSupport = this.columnFooterDataModel as IAggregationSupport;
                                if (aggregationSupport != null)
                                {
                                    if (aggregationSupport.GetCelAggregationType(row, modelColumnIndex) == AggregationType.None)
                                    {
                                        AggregationDataModel aggregationModel = aggregationSupport as AggregationDataModel;
                                        if (aggregationModel != null)
                                        {
                                            SpreadWorksheetAdapter footerSheet = aggregationModel.footerSheet;
                                            bool isArrayFormula;
                                            formula = footerSheet.GetFormula(row, modelColumnIndex, out isArrayFormula, true);
                                            // When no column is mapped, an array formula is moved
                                            // into rangeReferences and the cell itself keeps a
                                            // null formula.
                                            if (isArrayFormula && !this.HasMappedColumn)
                                            {
                                                formula = null;
                                                GrapeCity.CalcEngine.RangeReference reference;
                                                string arrayFormula = this.GetFormulaArray(row, modelColumnIndex, out reference);
                                                if (!infoRange.ColumnFooter.rangeReferences.ContainsKey(reference))
                                                {
                                                    infoRange.ColumnFooter.rangeReferences.Add(reference, arrayFormula);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            formula = ((IExpressionSupport)this.columnFooterDataModel).GetFormula(row, modelColumnIndex);
                                        }
                                    }
                                    else
                                    {
                                        formula = null;
                                    }
                                }
                            }
                            note = this.columnFooterDataModel.GetNote(row, modelColumnIndex);
                            tag = this.columnFooterDataModel.GetTag(row, modelColumnIndex);
                            // Footer cells use the same keep-or-skip rule as column headers and
                            // are stored with AggregationType.None.
                            if (value != null || (note != null && note.Length != 0) || (rowCount == 1 && columnCount == 1) || (formula != null && formula.Length != 0) || tag != null)
                            {
                                infoRange.ColumnFooter[row, column - startColumn] = new CellInfo(value, null, formula, note, tag, row, column, null, null, this, 1, 1, null, AggregationType.None, null);
                            }
                        }
                    }
                    // With row headers also copied, the footer model's own row and column settings
                    // go into the ColumnFooter part.
                    if (copyRowHeaders)
                    {
                        this.CopyHeaderSettings(this.columnFooterDataModel, infoRange.ColumnFooter, ref formula);
                    }
                }
                if (copyRowHeaders)
                {
                    // Row-header cells are indexed [row - startRow, header column]. Unlike column
                    // headers, every slot is assigned, with null where the cell has nothing worth
                    // keeping.
                    infoRange.RowHeader = new CellInfoRange(rowCount, this.rowHeaderModel.ColumnCount);
                    infoRange.RowHeader.ReferenceStyle = infoRange.ReferenceStyle;
                    infoRange.RowSettings = new CellInfoRange(rowCount, 1);
                    for (row = startRow; row < startRow + rowCount; row++)
                    {
                        for (int column = 0; column < this.rowHeaderModel.ColumnCount; column++)
                        {
                            // Row headers are addressed by model row, so each view row is mapped
                            // before reading.
                            modelRowIndex = this.GetModelRowFromViewRow(row);
                            value = this.rowHeaderModel.GetValue(modelRowIndex, column);
                            formula = GetModelFormula(this.rowHeaderModel, modelRowIndex, column, formula);
                            note = this.rowHeaderModel.GetNote(modelRowIndex, column);
                            tag = this.rowHeaderModel.GetTag(modelRowIndex, column);
                            CellInfo info = null;
                            if (value != null || (formula != null && formula.Length != 0) || (note != null && note.Length != 0) || tag != null || (rowCount == 1 && columnCount == 1))
                            {
                                info = new CellInfo(value, null, formula, note, tag, row, column, null, null, this, 1, 1, null);
                            }
                            infoRange.RowHeader[row - startRow, column] = info;
                        }
                    }
                    // When column headers are copied too, the row-header model's own settings are
                    // captured into the RowHeader part.
                    if (copyColumnHeaders)
                    {
                        this.CopyHeaderSettings(this.rowHeaderModel, infoRange.RowHeader, ref formula);
                    }
                }
                if (copyCorner)
                {
                    // The corner part is sized by the column header's row count and the row
                    // header's column count. It is copied only when a whole-sheet selection meets
                    // AllHeaders.
                    infoRange.SheetCorner = new CellInfoRange(this.columnHeaderModel.RowCount, this.rowHeaderModel.ColumnCount);
                    for (row = 0; row < startRow + this.cornerModel.RowCount; row++)
                    {
                        for (int column = 0; column < this.cornerModel.ColumnCount; column++)
                        {
                            value = this.cornerModel.GetValue(row, column);
                            formula = GetModelFormula(this.cornerModel, row, column, formula);
                            note = this.cornerModel.GetNote(row, column);
                            tag = this.cornerModel.GetTag(row, column);
                            CellInfo info = null;
                            if (value != null || (formula != null && formula.Length != 0) || tag != null || (note != null && note.Length != 0) || (rowCount == 1 && columnCount == 1))
                            {
                                info = new CellInfo(value, null, formula, note, tag, row, column, null, null, this, 1, 1, null);
                            }
                            infoRange.SheetCorner[row, column] = info;
                        }
                    }
                    // Corner settings are captured whenever the corner itself is copied, with no
                    // further condition.
                    this.CopyHeaderSettings(this.cornerModel, infoRange.SheetCorner, ref formula);
                }
                // Nothing is stored for data cells when the data model has no rows, even if
                // rowCount is larger.
                for (row = startRow; (this.dataModel.RowCount != 0) && (row < (startRow + rowCount)); row++)
                {
                    modelRowIndex = this.GetModelRowFromViewRow(row);
                    if (copyRowHeaders)
                    {
                        // Row settings, including the row's error text, are stored at [row -
                        // startRow, 0]. An entry is written only when a formula, tag or error text
                        // exists.
                        tag = this.GetTag(row, -1);
                        formula = this.GetFormula(row, -1);
                        errorText = this.GetRowErrorText(row);
                        if ((formula != null && formula.Length > 0) || tag != null || (errorText != null && errorText.Length > 0))
                        {
                            infoRange.RowSettings[row - startRow, 0] = new CellInfo(null, null, formula, null, tag, row, -1, null, null, this, 1, 1, null, null, null, errorText);
                        }
                    }
                    for (int column = startColumn; column < (startColumn + columnCount); column++)
                    {
                        modelColumnIndex = this.GetModelColumnFromViewColumn(column);
                        if (copyColumnHeaders)
                        {
                            // Column settings are read again for each data row. They give the same
                            // values each time, so the slot ends up holding the last row's read.
                            tag = this.GetTag(-1, column);
                            formula = this.GetFormula(-1, column);
                            if (((formula != null) && (formula.Length > 0)) || (tag != null))
                            {
                                infoRange.ColumnSettings[0, column - startColumn] = new CellInfo(null, null, formula, null, tag, -1, column, null, null, this, 1, 1, null);
                            }
                        }
                        value = this.GetValue(row, column);
                        note = this.GetNote(row, column);
                        tag = this.GetTag(row, column);
                        formula = this.GetFormula(row, column);
                        errorText = this.GetCellErrorText(row, column);
                        CellInfo info = null;
                        // A data cell is kept only when it has a value or a note, or when exactly
                        // one cell is copied. Formula, tag and error text travel only with kept
                        // cells; every other slot is set to null.
                        if (value != null || (note != null && note.Length != 0) || (rowCount == 1 && columnCount == 1))
                        {
                            info = new CellInfo(value, null, formula, note, tag, row, column, null, null, this, 1, 1, null, null, null, errorText);
                        }
                        infoRange[row - startRow, column - startColumn] = info;
                    }
                }
                // The snapshot is stored under the CellInfoRange type's full name, the same name
                // registered with DataFormats above.
                dataObject.SetData(typeof(CellInfoRange).FullName, infoRange);
                // The one-argument SetDataObject does not keep the data on the clipboard after the
                // application exits.
                Clipboard.SetDataObject(dataObject);
            }
            finally
            {
                // Runs on every exit path, so the cursor and reference style come back even when
                // reading a cell throws.
                Cursor.Current = current;
                this.ReferenceStyle = oldReferenceStyle;
            }
        }

        internal void CopySelectionToClipboard(bool fromCutting, CellRange cellRange, ClipboardCopyOptions copyOptions, ref List<FarPoint.Win.Spread.Chart.SpreadChart> cutCharts)
        {
            // With no owner, the plain copy path below is taken. While a modeless form shows in
            // the owner's active view, nothing is copied.
            RalraNo spread = this.GetFirstOwner();
            if (spread != null)
            {
                if (spread.ActiveView.IsModelessFormShowing)
                {
                    return;
                }
                // With RichClipboard on, the worksheet's own range Copy does the work and the
                // method returns. The ClipboardChanging events below are not raised on this path.
                // A null range falls back to the active selection, and failing that to the active
                // cell alone.
                if (spread.Features.RichClipboard)
                {
                    if (cellRange == null)
                    {
                        cellRange = this.GetActiveSelectionRange();
                    }
                    if (cellRange != null)
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Cells[cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2].Copy(false, false);
                        return;
                    }
                    ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Cells[ActiveRowIndex, ActiveColumnIndex].Copy(false, false);
                    return;
                }
            }
            // Every owning view raises ClipboardChanging before the data is built.
            foreach (SpreadView view in this.SpreadViews)
            {
                if (view.Owner != null)
                {
                    view.Owner.RaiseClipboardChanging();
                }
            }
            DataFormats.Format format = DataFormats.GetFormat(typeof(CellInfoRange).FullName);
            format = DataFormats.GetFormat(typeof(ConditionalFormatting).FullName);
            // Any exception while building or placing the data is caught by the empty catch below,
            // so the caller sees none.
            try
            {
                DataObject dataObject = this.BuildClipboardData(fromCutting, cellRange, copyOptions, ref cutCharts, false);
                Clipboard.SetDataObject(dataObject);
                // After a cut of whole columns (Row -1) from a sheet with a data source, each cut
                // column's model data column is set to an empty string. Example: cutting 2 columns
                // from view column 5 maps view columns 5 and 6 to model columns and clears both.
                if (fromCutting && ((cellRange != (CellRange)null) && (cellRange.Row == -1)))
                {
                    IDataSourceSupport dataSourceSupport = this.DataModel as IDataSourceSupport;
                    if (dataSourceSupport != null && dataSourceSupport.DataSource != null)
                    {
                        for (int i = 0; i < cellRange.ColumnCount; i++)
                        {
                            dataSourceSupport.SetModelDataColumn(this.GetModelColumnFromViewColumn(cellRange.Column + i), string.Empty);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        internal DataObject GetAllClipData(bool fromCutting, CellRange cellRange)
        {
            // Uses ClipboardCopyOptions.All, so every aspect the options cover is included.
            return this.GetClipDataObject(fromCutting, cellRange, ClipboardCopyOptions.All);
        }

        /// <summary>
        /// Returns a DataObject that contains the data from the specified sheet view range.
        /// </summary>
        /// <param name="fromCutting">Indicates whether the clipboard data is being cut or copied.</param>
        /// <param name="cellRange">The range of cells to put into the clipboard data.</param>
        /// <param name="copyOptions">Indicate the aspects to copy; sheet text, and sheet shapes/charts.</param>
        public DataObject GetClipDataObject(bool fromCutting, CellRange cellRange, ClipboardCopyOptions copyOptions)
        {
            List<FarPoint.Win.Spread.Chart.SpreadChart> charts = null;
            // Builds the DataObject without placing it on the clipboard, and the chart list is
            // discarded afterwards.
            return this.BuildClipboardData(fromCutting, cellRange, copyOptions, ref charts, false);
        }

        private void CollectChartsForClipboard(bool isCutting, RalraNo spread, CellRange originalRange, ref CellRange range, ref DataObject dataObject, ref List<FarPoint.Win.Spread.Chart.SpreadChart> cutCharts)
        {
            // Charts and ChartIndexes are parallel lists: entry i of ChartIndexes is the position
            // of chart i within DrawingContainer.ContainedObjects.
            FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo clipboardInfo = new FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo();
            clipboardInfo.Charts = new List<FarPoint.Win.Spread.Chart.SpreadChart>();
            clipboardInfo.ChartIndexes = new List<int>();
            SpreadView view = spread.ActiveView;
            // With no active windowless object, each chart in chartList is tested against the
            // range using inclusive last row and column. For example, Row 2 with RowCount 3 gives
            // a last row of 4.
            if (spread.ActiveWindowlessObject == null)
            {
                int rowPane = this.ViewportInfo.ActiveRowPane;
                int columnPane = this.ViewportInfo.ActiveColumnPane;
                // The loop runs backwards so that RemoveAt during a cut does not shift charts not
                // yet visited.
                for (int index = this.chartList.Count - 1; index >= 0; index--)
                {
                    FarPoint.Win.Spread.Chart.SpreadChart chart = this.Charts[index];
                    if (!chart.p_g && this.DrawingContainer.m_cw(chart, range.Row, range.Column, (range.Row + range.RowCount) - 1, (range.Column + range.ColumnCount) - 1))
                    {
                        Rectangle chartRect = chart.Rectangle;
                        // The range's top-left cell rectangle in the active pane is adjusted for
                        // the viewport, then serves as the origin for each chart's offset.
                        Rectangle cellRect = view.GetCellRectangle(rowPane, columnPane, range.Row, range.Column);
                        cellRect.Location = this.DrawingContainer.AdjustPointForViewport(cellRect.Location);
                        float zoom = this.worksheet.ZoomFactor;
                        // Dividing by the zoom factor takes cell coordinates back to unzoomed
                        // units. For example, zoom 2 turns X 200 into 100, and zoom 0.5 turns it
                        // into 400.
                        if (zoom != 1f)
                        {
                            double scale = 1.0 / zoom;
                            cellRect.X = (int)Math.Round((double)(scale * cellRect.X));
                            cellRect.Y = (int)Math.Round((double)(scale * cellRect.Y));
                            cellRect.Width = (int)Math.Round((double)(scale * cellRect.Width));
                            cellRect.Height = (int)Math.Round((double)(scale * cellRect.Height));
                        }
                        // The clone goes to the clipboard, while cutCharts receives the original
                        // chart when a list was supplied. The clone's _hp is set to the chart's
                        // offset from the range's top-left cell.
                        FarPoint.Win.Spread.Chart.SpreadChart copy = (FarPoint.Win.Spread.Chart.SpreadChart)chart.Clone();
                        copy._hp = new Point(chartRect.X - cellRect.X, chartRect.Y - cellRect.Y);
                        clipboardInfo.Charts.Add(copy);
                        clipboardInfo.ChartIndexes.Add(this.DrawingContainer.ContainedObjects.IndexOf(chart));
                        if (cutCharts != null)
                        {
                            cutCharts.Add(chart);
                        }
                        if (isCutting)
                        {
                            this.chartList.RemoveAt(index);
                        }
                    }
                }
            }
            else if (spread.windowlessElement is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                // When the active windowless object is a chart, only that chart is taken. It is
                // added itself rather than cloned, is not added to cutCharts, and is removed
                // through Charts when cutting.
                FarPoint.Win.Spread.Chart.SpreadChart activeChart = (FarPoint.Win.Spread.Chart.SpreadChart)spread.windowlessElement;
                if (!activeChart.p_g)
                {
                    clipboardInfo.Charts.Add(activeChart);
                    clipboardInfo.ChartIndexes.Add(this.DrawingContainer.ContainedObjects.IndexOf(activeChart));
                    if (isCutting)
                    {
                        this.Charts.Remove(activeChart);
                    }
                }
            }
            // Chart data is attached only when at least one chart was collected, so a range
            // without charts leaves the DataObject unchanged.
            if (clipboardInfo.Charts.Count > 0)
            {
                dataObject.SetData(FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo.ClipboardFormat.Name, false, clipboardInfo);
            }
            // range is set back to originalRange before returning, so the caller continues with
            // the original range.
            range = originalRange;
        }

        internal void NormalizeSpanForCell(int row, int column, ref int rowCount, ref int columnCount)
        {
            // Header positions (-1) are left alone. For a cell whose span equals the given block
            // exactly, the counts become 1x1. For example, a span at (2, 3) covering 2 rows and 4
            // columns, called with counts 2 and 4, yields 1 and 1; called with 2 and 2 it stays
            // unchanged.
            if ((row != -1) && (column != -1))
            {
                CellRange span = this.GetSpanCell(row, column);
                if ((span != null) && span.Equals(row, column, rowCount, columnCount))
                {
                    rowCount = 1;
                    columnCount = 1;
                }
            }
        }

        /// <summary>
        /// Gets and sets the cellRanges field directly; the setter stores the array reference it is
        /// given.
        /// </summary>
        internal CellRange[] SelectedRanges
        {
            get
            {
                return this.cellRanges;
            }
            set
            {
                this.cellRanges = value;
            }
        }
	}
}
