/*
 * Pastes a CellInfoRange clipboard payload into this sheet. The paste covers the filter bar,
 * column and row settings, column header, column footer, row header, sheet corner, alternating row
 * styles and the cell area. The ClipboardPasteOptions value decides which facets are written:
 * formatting, formulas, values, tags and notes and spans, or link formulas. A null source cell
 * clears the matching target cell. The method validates and normalises the target indices, opens
 * workbook-set batching and suspends range events, then walks each section in a fixed order. A
 * finally block then restores the formula culture, resumes events, rebuilds conditional formats
 * and data validations and raises the data-changed event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SheetView :
        Component,
        ISerializeSupport,
        ISerializeSettings,
        ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation,
        ISerializable, IDeserializationCallback, ISupportInitialize,
        IFilterSupport,
        ISerializeDrawing,
        ICloneable,
        IRangeGroupSupport,
        IDisposable,
        ISerializeSupport3, ISerializeStyles2,
        global::IImportState,
        ICustomTypeDescriptor
    {
        /// <summary>
        /// Pastes data into the block starting at view row and column. A row or column of -1 means
        /// the whole axis, and a count of -1 means everything up to the sheet's end. The header,
        /// footer and filter flags pick which sections of the payload are applied. pasteToRowHeader
        /// and pasteToColumnHeader send the cell-area writes into a header instead. keepLocked
        /// preserves Locked settings from the payload. skipSpanClear, skipWorksheetData and
        /// pasteFromExcel leave parts of worksheet-backed models untouched.
        /// </summary>
        internal void PasteCellInfoRange(
             int row,
             int column,
             int rowCount,
             int columnCount,
             object data,
             ClipboardPasteOptions option,
             bool pasteRowHeaderData,
             bool pasteColumnHeaderData,
             bool pasteToRowHeader,
             bool pasteToColumnHeader,
             bool pasteFilterData,
             Dictionary<string, FarPoint.Win.Spread.Model.ITableRange> spreadTableDic,
             List<TableView> tableViews,
             bool pasteCell = true, bool skipWorksheetData = false, bool pasteFromExcel = false, bool keepLocked = false, bool skipSpanClear = false)
        {
            // With allowRowAdd false, the sheet's RowCount is never grown by the main-area and row
            // loops. Each loop that tests it stops at RowCount and at row + rowCount.
            bool allowRowAdd = false;
            // With allowColAdd false, the column loops stop at ColumnCount and at column +
            // columnCount, so a payload wider than the target is truncated rather than adding
            // columns.
            bool allowColAdd = false;
            // With allowHeaderRowAdd true, the column-header and footer row loops run over every
            // payload header row and raise the header's RowCount to fit. For example, a one-row
            // header receiving a three-row payload ends with three rows.
            bool allowHeaderRowAdd = true;
            // With allowHeaderColumnAdd true, the row-header loop grows the row header's
            // ColumnCount until every payload header column has a place.
            bool allowHeaderColumnAdd = true;
            // Anything other than exactly a CellInfoRange is ignored without error. GetType()
            // compares exact types, so a subclass of CellInfoRange is rejected as well as null.
            if (data == null || data.GetType() != typeof(CellInfoRange)) return;

            CellInfoRange cells = (CellInfoRange)data;
            // Row must be -1 (whole column axis) or a valid model row. The message reports the
            // largest valid index, so a 10-row model that receives row 10 throws with "9" in the
            // text.
            if ((row < -1) || (this.dataModel.RowCount <= row))
            {
                throw new ArgumentOutOfRangeException("row", row, String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (this.dataModel.RowCount - 1).ToString()));
            }
            // Same check for the column. -1 selects every column and any other value must be below
            // the model's ColumnCount.
            if ((column < -1) || (this.dataModel.ColumnCount <= column))
            {
                throw new ArgumentOutOfRangeException("column", column, String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (this.dataModel.ColumnCount - 1).ToString()));
            }
            // A count of -1 means "to the end" and is resolved below. A count of 0 passes, and the
            // loops then simply do nothing for that axis.
            if (rowCount < -1)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            if (columnCount < -1)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }
            // supportUndo is true only when the payload carries the Undo clipboard behavior and
            // the option is not All. It turns on extra value writes after formula writes, and it
            // lets a link that points back to its own cell restore the original formula and value.
            bool supportUndo = ((cells.ClipboardBehavior & ClipboardBehavior.Undo) == ClipboardBehavior.Undo && option != ClipboardPasteOptions.All);
            // startRow and startColumn keep the caller's original arguments, including -1. The row
            // and column values are rewritten to 0 below, and the finally block still needs to
            // know whether a whole axis was targeted when it builds the conditional-formatting and
            // validation ranges.
            int startRow = row;
            int startColumn = column;

            // lockedCheck is allocated once, below, and reused as the output buffer of every
            // GetCompositeInfo call in the header, footer, corner and cell loops. Each call
            // overwrites it with the current cell's composite style.
            StyleInfo lockedCheck = null;
            StyleInfo temStyle = null;
            // formulaContextSet records whether the invariant culture and strict R1C1 boundary
            // were switched on. The finally block undoes them only when this is true, because an
            // exception can escape before they are set.
            bool formulaContextSet = false;

            // spread is null when the sheet has no owning control. Both of the following lines
            // then fall back to the sheet's own worksheet workbook.
            RalraNo spread = GetFirstOwnerSpread();
            // flatten is true when the owner's LegacyBehaviors lacks the Style flag, or, with no
            // owner, when the workbook styles report IsFlattenStyles. It decides whether a cleared
            // row or column gets an explicit Locked=false style instead of null.
            bool flatten = (spread != null ? ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0) : ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.IsFlattenStyles);
            // The workbook set is taken from the same source as flatten, so batching is opened on
            // the workbook that the edits below go to.
            GrapeCity.Spreadsheet.IWorkbookSet wkSet = spread != null ? ((GrapeCity.Spreadsheet.WorkbookBase)spread.Workbook).WorkbookSet : ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.Workbook).WorkbookSet;
            // Batching groups all the edits below into one recalculation, ended by
            // TerminateBatching in the outer finally block.
            wkSet.InitializeBatching();
            try
            {

            // pasteCellArea is false when the target is the row header or column header. It then
            // skips the entire cell-area block and the final default-style write at the end.
            bool pasteCellArea = !(pasteToRowHeader | pasteToColumnHeader);
            // The inner try lets its finally restore the formula context and resume range events.
            // That finally also runs the conditional-formatting, validation and change-event
            // post-processing, even when a section above throws.
            try
            {
                // Range events stay suspended for the whole paste and are resumed as the first
                // step of post-processing in the finally below, so listeners see one batch of
                // changes and not one per cell.
                SuspendRangeEvents();
                // These type tests are taken once before the loops. isWorksheetModel and the
                // header flags decide whether Excel pastes and skipWorksheetData bypass a model.
                // The span flags decide whether a span is removed before a new one is added.
                bool isWorksheetModel = IsWorksheetDataModel;
                bool isColumnHeaderDataModel = this.columnHeaderDataModel is SubDefaultSheetDataModel;
                bool isRowHeaderDataModel = this.rowHeaderDataModel is SubDefaultSheetDataModel;
                // The footer reuses the column-header flag, so footer data is pasted exactly when
                // column-header data is.
                bool pasteColumnFooterData = pasteColumnHeaderData;
                // When a span model is IRangeSupport, the per-cell Remove calls below are skipped
                // or limited to spans anchored at the cell. For the other models every target
                // cell's span is removed.
                bool isSpanModel = this.spanModel is IRangeSupport;
                bool isColumnHeaderSpan = this.columnHeaderSpanModel is IRangeSupport;
                bool isColumnFooterSpan = this.columnFooterSpanModel is IRangeSupport;
                bool isRowHeaderSpan = this.rowHeaderSpanModel is IRangeSupport;

                // Spans in the target are cleared up front only for All and Formatting pastes that
                // are not from Excel, with pasteCell set and skipSpanClear unset. The call
                // receives the caller's row and column before the -1 normalization below.
                if (!skipSpanClear && pasteCell && !pasteFromExcel)
                {
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                    {
                        ClearRangeSpans(cells, row, column, rowCount, columnCount, pasteColumnHeaderData, pasteRowHeaderData, pasteToRowHeader, pasteToColumnHeader);
                    }
                }

                // A whole-column target (row -1) becomes row 0 over every model row. For example,
                // with a 100-row model, row -1 gives row 0 and rowCount 100. startRow keeps -1 for
                // the later range logic.
                if (row == -1)
                {
                    row = 0;
                    startRow = -1;
                    rowCount = this.dataModel.RowCount;
                }
                if (rowCount == -1)
                {
                    // An open-ended count covers the rest of the sheet as the view reports it. For
                    // example, row 5 on a 20-row sheet gives rowCount 15.
                    rowCount = RowCount - row;
                }
                // Same normalization for columns. Column -1 becomes 0 across every model column,
                // and startColumn keeps -1.
                if (column == -1)
                {
                    column = 0;
                    startColumn = -1;
                    columnCount = this.dataModel.ColumnCount;
                }
                if (columnCount == -1)
                {
                    columnCount = ColumnCount - column;
                }

                lockedCheck = new StyleInfo();
                int modelRow;
                int modelCol;
                CellInfo cell;
                IEditor editor = null;

                // In All mode the target column header gains rows so that every payload header row
                // fits. It never shrinks here: a 1-row header and a 2-row payload give 2 rows,
                // while a 3-row header stays at 3.
                if (pasteColumnHeaderData && option == ClipboardPasteOptions.All &&
                    (ColumnHeader.RowCount < cells.ColumnHeader.RowCount))
                {
                    ColumnHeader.RowCount = cells.ColumnHeader.RowCount;
                }
                // Same growth rule for the row header's column count, again only in All mode and
                // only upward.
                if (pasteRowHeaderData && option == ClipboardPasteOptions.All &&
                    (RowHeader.ColumnCount < cells.RowHeader.ColumnCount))
                {
                    RowHeader.ColumnCount = cells.RowHeader.ColumnCount;
                }
                // Footer rows grow the same way, guarded by a null check because a payload may
                // carry no footer.
                if (pasteColumnFooterData && option == ClipboardPasteOptions.All && cells.ColumnFooter != null
                     && (ColumnFooter.RowCount < cells.ColumnFooter.RowCount))
                {
                    ColumnFooter.RowCount = cells.ColumnFooter.RowCount;
                }

                // Filter-bar styles are copied only when the caller asks for filter data and the
                // payload has them. Only Formatting and All carry them, since the filter bar has
                // no values or formulas here.
                if (pasteFilterData && cells.FilterBarSettings != null)
                {
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                    {
                        // The loop walks target view columns from column, limited by the payload
                        // width, the sheet's ColumnCount and the target width. For example, column
                        // 3 with 5 payload columns, columnCount 2 and ColumnCount 10 visits
                        // columns 3 and 4.
                        for (int i = column; ((i - column) < cells.FilterBarSettings.ColumnCount) && (allowColAdd || ((i < ColumnCount) && (i < (column + columnCount)))); i++)
                        {
                            modelCol = this.GetModelColumnFromViewColumn(i);
                            // Filter settings hold a single row, so row 0 is read, offset by the
                            // distance from the first target column.
                            CellInfo filterCell = cells.FilterBarSettings[0, i - column];
                            this.FilterBar.styleModel.SetDirectInfo(0, modelCol, filterCell.Style);
                        }
                    }
                }

                // Column-level settings (row index -1) come from the payload's ColumnSettings.
                // These are the style, formula, tag, conditional formats and links that apply to a
                // whole column.
                if (pasteColumnHeaderData)
                {
                    if (cells.ColumnSettings != null)
                    {
                        for (int i = column; ((i - column) < cells.ColumnSettings.ColumnCount) && (allowColAdd || ((i < ColumnCount) && (i < (column + columnCount)))); i++)
                        {
                            // The column count grows only when allowColAdd is set. The i <
                            // ColumnCount test below guards the writes either way.
                            if (allowColAdd && (i >= ColumnCount))
                                ColumnCount = i + 1;
                            if (i < ColumnCount)
                            {
                                // In Values mode a column whose cell type is Static or ReadOnly is
                                // skipped entirely. In the other modes such columns are still
                                // written.
                                if (!(option == ClipboardPasteOptions.Values && ((this.Columns[i].CellType is IStaticSupport &&
                                    ((IStaticSupport)this.Columns[i].CellType).Static) || (this.Columns[i].CellType is IReadOnlySupport &&
                                    ((IReadOnlySupport)this.Columns[i].CellType).ReadOnly))))
                                {
                                    modelCol = this.GetModelColumnFromViewColumn(i);
                                    // On a protected sheet, a column whose composite column style
                                    // is Locked is left unchanged.
                                    if (!this.Protect || !this.styleModel.GetCompositeInfo(-1, modelCol, -1, null).Locked)
                                    {
                                        // ColumnSettings is a single-row table indexed by the
                                        // offset from the first target column. A null entry means
                                        // the source column had no settings and leads to the
                                        // clearing branch further down.
                                        cell = cells.ColumnSettings[0, i - column];
                                        if (cell != null)
                                        {
                                            // A payload marked containsFormulas skips every
                                            // formatting write. Here that covers column styles and
                                            // conditional formats.
                                            if (!cells.containsFormulas)
                                            {
                                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                                {
                                                    // Excel pastes into a worksheet-backed model leave
                                                    // column styles alone. The other combinations write
                                                    // them.
                                                    if (!pasteFromExcel || !isWorksheetModel)
                                                    {
                                                        // Unless keepLocked is set, an explicit Locked=true
                                                        // in the pasted style is reset. If the target column
                                                        // is Locked, the style is forced to Locked=false, so
                                                        // pasting formatting does not lock the column.
                                                        temStyle = cell.Style;
                                                        if (!keepLocked)
                                                        {
                                                            if (temStyle != null && temStyle.IsLockedSet() &&
                                                                temStyle.Locked)
                                                            {
                                                                temStyle.ResetLocked();
                                                            }
                                                            if (Columns[i].Locked)
                                                            {
                                                                if (temStyle == null)
                                                                    temStyle = new StyleInfo();
                                                                temStyle.Locked = false;
                                                            }
                                                        }
                                                        // The column style is stored by model column, so it
                                                        // follows the data if view and model order differ.
                                                        this.styleModel.SetDirectInfo(-1, modelCol, temStyle);
                                                        // When the sheet is protected and the written style
                                                        // still reports Locked, the view column's Locked
                                                        // flag is cleared afterwards so the column stays
                                                        // editable.
                                                        if (!keepLocked && Protect && temStyle != null && temStyle.Locked)
                                                        {
                                                            this.Columns[i].Locked = false;
                                                        }
                                                    }

                                                    // Conditional formats are copied one rule at a time,
                                                    // and only into a DefaultSheetStyleModel. With any
                                                    // other style model, or with no rules, the column's
                                                    // existing conditional formats are cleared instead.
                                                    if ((this.styleModel is DefaultSheetStyleModel)
                                                        && (cell.ConditionalFormats != null)
                                                        && (cell.ConditionalFormats.Length > 0))
                                                    {
                                                        for (int k = 0; k < cell.ConditionalFormats.Length; k++)
                                                        {
                                                            ((DefaultSheetStyleModel)this.styleModel).SetConditionalFormat(-1, modelCol, cell.ConditionalFormats[k].Style, cell.ConditionalFormats[k].ComparisonOperator, cell.ConditionalFormats[k].FirstCondition, cell.ConditionalFormats[k].LastCondition);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The clear uses the view column i while
                                                        // SetConditionalFormat above uses modelCol.
                                                        this.ClearConditionalFormats(-1, i);
                                                    }
                                                }
                                            }
                                            // Column formulas are written only by All and Formulas
                                            // pastes into a model that supports expressions.
                                            if (this.dataModel is IExpressionSupport)
                                            {
                                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                                {
                                                    // The model's reference style is switched to the
                                                    // payload's so an A1 or R1C1 formula parses as it
                                                    // was copied, then put back afterwards.
                                                    FarPoint.Win.Spread.Model.ReferenceStyle rs = ((IExpressionSupport)this.dataModel).ReferenceStyle;
                                                    ((IExpressionSupport)this.dataModel).ReferenceStyle = cells.ReferenceStyle;
                                                    try
                                                    {
                                                        ((IExpressionSupport)this.dataModel).SetFormula(-1, modelCol, cell.Formula);
                                                    }
                                                    catch (ParseException)
                                                    {
                                                        // A formula that does not parse is kept as the
                                                        // column's text, so the source content is not lost.
                                                        SetText(-1, modelCol, cell.Formula);
                                                    }
                                                    ((IExpressionSupport)this.dataModel).ReferenceStyle = rs;
                                                }
                                            }
                                            // Column tags travel with formatting, not with values.
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                            {
                                                this.columnAxisModel.SetTag(modelCol, cell.Tag);
                                            }

                                            // A link paste writes a formula that refers back to
                                            // the source column. The model is switched to A1 first
                                            // because GetLinkString's text is parsed in that
                                            // style.
                                            if ((this.dataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                            {
                                                IExpressionSupport expressionSupport = this.dataModel as IExpressionSupport;
                                                FarPoint.Win.Spread.Model.ReferenceStyle rs = expressionSupport.ReferenceStyle;
                                                expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                                // When undo is in effect and the link points at this
                                                // same column, the paste is restoring the original
                                                // content. The stored formula is re-applied in the
                                                // payload's reference style instead of linking the
                                                // column to itself.
                                                if (supportUndo && cell.LinkColumn == modelCol && cell.LinkRow == -1)
                                                {
                                                    expressionSupport.ReferenceStyle = cells.ReferenceStyle;
                                                    expressionSupport.SetFormula(-1, modelCol, cell.Formula);
                                                    if (string.IsNullOrEmpty(cell.Formula))
                                                    {
                                                        // Option is AsLink inside this block, so this
                                                        // reduces to "the model is not a
                                                        // WorksheetDataModel". Worksheet models do not get
                                                        // the column value restored here.
                                                        if (option == ClipboardPasteOptions.All || !(this.dataModel is WorksheetDataModel))
                                                        {
                                                            this.dataModel.SetValue(-1, modelCol, cell.Value);
                                                        }
                                                    }
                                                    expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                                }
                                                else
                                                {
                                                    expressionSupport.SetFormula(-1, modelCol, cell.GetLinkString());
                                                }
                                                expressionSupport.ReferenceStyle = rs;
                                            }
                                        }
                                        else if (i < this.dataModel.ColumnCount)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                            {
                                                if (!cells.containsFormulas)
                                                {
                                                    if (!pasteFromExcel || !isWorksheetModel)
                                                    {
                                                        StyleInfo temp = null;
                                                        // With flattened styles on a WorksheetStyleModel
                                                        // whose default format is Locked, the cleared column
                                                        // gets an explicit Locked=false style instead of
                                                        // null. For example, a sheet default of Locked=true
                                                        // would otherwise leave the emptied column locked.
                                                        if (flatten)
                                                        {
                                                            ISheetStyleModel ss = this.styleModel;
                                                            WorksheetStyleModel ws = ss as WorksheetStyleModel;
                                                            if (ws != null)
                                                            {
                                                                GrapeCity.Spreadsheet.StyleFormat sf = ws.GetStyleFormat(-1, -1);
                                                                GrapeCity.Spreadsheet.CellProtection lk = sf.Protection;
                                                                if (lk.Locked)
                                                                {
                                                                    temp = new StyleInfo();
                                                                    temp.Locked = false;
                                                                }
                                                            }
                                                        }
                                                        this.styleModel.SetDirectInfo(-1, modelCol, temp);
                                                    }
                                                }
                                            }
                                            // Clearing the formula also clears the value when undo
                                            // is in effect. Worksheet models are the exception in
                                            // Formulas mode, because their values are left in
                                            // place there.
                                            if (this.dataModel is IExpressionSupport)
                                            {
                                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                                {
                                                    ((IExpressionSupport)this.dataModel).SetFormula(-1, modelCol, null);
                                                    if (supportUndo)
                                                    {
                                                        if (option == ClipboardPasteOptions.All || !(this.dataModel is WorksheetDataModel))
                                                        {
                                                            this.dataModel.SetValue(-1, modelCol, null);
                                                        }
                                                    }
                                                }
                                            }
                                            // Values are cleared for All and Values, except when
                                            // an Excel paste lands in a worksheet-backed model.
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                            {
                                                if (!pasteFromExcel || !isWorksheetModel)
                                                {
                                                    this.dataModel.SetValue(-1, modelCol, null);
                                                }
                                            }
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                            {
                                                this.columnAxisModel.SetTag(modelCol, null);
                                            }
                                            // Conditional formats are cleared for an empty source
                                            // column whatever the option, unless the payload is
                                            // marked containsFormulas.
                                            if (!cells.containsFormulas)
                                            {
                                                ClearConditionalFormats(-1, i);
                                            }
                                            // A link paste from an empty source column removes any
                                            // formula, and under undo the value too.
                                            if ((this.dataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                            {
                                                ((IExpressionSupport)this.dataModel).SetFormula(-1, modelCol, null);
                                                if (supportUndo)
                                                {
                                                    this.dataModel.SetValue(-1, modelCol, null);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Column-header cells are pasted row by row. Because header rows may be added,
                    // the loop covers every payload header row even when the target header started
                    // smaller.
                    if (cells.ColumnHeader != null)
                    {
                        for (int i = 0; (i < cells.ColumnHeader.RowCount) && (allowHeaderRowAdd || (i < this.columnHeaderDataModel.RowCount)); i++)
                        {
                            if (allowHeaderRowAdd && (i >= this.columnHeaderDataModel.RowCount))
                                this.columnHeaderDataModel.RowCount = i + 1;
                            // Header columns follow the same bounds as the cell area: the payload
                            // width, the sheet's ColumnCount and the target width.
                            for (int j = column; ((j - column) < cells.ColumnHeader.ColumnCount) && (allowColAdd || ((j < ColumnCount) && (j < (column + columnCount)))); j++)
                            {
                                if (allowColAdd && (j >= ColumnCount))
                                    ColumnCount = j + 1;
                                modelCol = this.GetModelColumnFromViewColumn(j);
                                // The composite header style lands in lockedCheck. The
                                // alternating-row slot is the header row modulo AltRowCount, so
                                // row 3 with AltRowCount 2 uses slot 1.
                                this.columnHeaderStyleModel.GetCompositeInfo(i, modelCol, i % this.columnHeaderStyleModel.AltRowCount, lockedCheck);

                                // Protected sheets skip locked header cells. Unprotected sheets
                                // write every header cell regardless of Locked.
                                if (!lockedCheck.Locked || !Protect)
                                {
                                    // In Values mode, header cells with a Static or ReadOnly cell
                                    // type keep their current content.
                                    if (!(option == ClipboardPasteOptions.Values && ((lockedCheck.CellType is IStaticSupport &&
                                        ((IStaticSupport)lockedCheck.CellType).Static) || (lockedCheck.CellType is IReadOnlySupport &&
                                        ((IReadOnlySupport)lockedCheck.CellType).ReadOnly))))
                                    {
                                        // Payload header cells are indexed by header row and by
                                        // the offset from the first target column.
                                        cell = cells.ColumnHeader[i, j - column];
                                        if (cell != null)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                            {
                                                if (!cells.containsFormulas)
                                                {
                                                    if (!pasteFromExcel || !isColumnHeaderDataModel)
                                                    {
                                                        temStyle = cell.Style;
                                                        // Under SkipGridLineUpdate, a copy of the style is
                                                        // written, so the payload's own StyleInfo keeps its
                                                        // CellType. If the copy constructor throws, the
                                                        // empty catch leaves the original style in temStyle.
                                                        if (SkipGridLineUpdate && temStyle != null)
                                                        {
                                                            try
                                                            {
                                                                temStyle = new StyleInfo(temStyle);
                                                                // Reset its value since the CellType is likely non-serializable
                                                                temStyle.CellType = null;
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        // Same unlock rule as for columns. An explicit
                                                        // Locked=true is reset, and a locked header row or
                                                        // column forces Locked=false.
                                                        if (!keepLocked)
                                                        {
                                                            if (temStyle != null && temStyle.IsLockedSet() &&
                                                                temStyle.Locked)
                                                            {
                                                                temStyle.ResetLocked();
                                                            }
                                                            if (this.ColumnHeader.Rows[i].Locked ||
                                                            this.ColumnHeader.Columns[j].Locked)
                                                            {
                                                                if (temStyle == null)
                                                                    temStyle = new StyleInfo();
                                                                temStyle.Locked = false;
                                                            }
                                                        }

                                                        // The header style is stored by model column, while
                                                        // the Locked fix-up below addresses the header cell
                                                        // by view column j.
                                                        this.columnHeaderStyleModel.SetDirectInfo(i, modelCol, temStyle);
                                                        if (!keepLocked && Protect && temStyle != null && temStyle.Locked)
                                                            this.ColumnHeader.Cells[i, j].Locked = false;

                                                        // The parse format string and format info go with
                                                        // the style when the header style model supports
                                                        // them.
                                                        if (this.columnHeaderStyleModel is IParseFormatSupport)
                                                        {
                                                            IParseFormatSupport t = (IParseFormatSupport)this.columnHeaderStyleModel;
                                                            t.SetParseFormat(i, modelCol, cell.FormatString, cell.FormatInfo);
                                                        }
                                                    }
                                                }
                                            }

                                            // valueSet records that a formula already produced
                                            // this header cell's value, so the value phase below
                                            // does not overwrite it with the stored literal.
                                            bool valueSet = false;
                                            if (this.columnHeaderDataModel is IExpressionSupport)
                                            {
                                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                                {
                                                    // skipWorksheetData bypasses header formulas when
                                                    // the header model is SubDefaultSheetDataModel.
                                                    // Other header models are still written.
                                                    if (!skipWorksheetData || !isColumnHeaderDataModel)
                                                    {
                                                        FarPoint.Win.Spread.Model.ReferenceStyle rs =
                                                        ((IExpressionSupport)this.columnHeaderDataModel).ReferenceStyle;
                                                        ((IExpressionSupport)this.columnHeaderDataModel).ReferenceStyle = cells.ColumnHeader.ReferenceStyle;
                                                        try
                                                        {
                                                            // valueSet becomes true only for a non-empty formula
                                                            // on a SubDefaultSheetDataModel header. Those models
                                                            // compute the value from the formula.
                                                            valueSet = (!string.IsNullOrEmpty(cell.Formula) &&
                                                                       this.columnHeaderDataModel is SubDefaultSheetDataModel);
                                                            ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(i, modelCol, cell.Formula);
                                                            // Under undo, an empty formula means the source cell
                                                            // held a plain value, so that value is written back.
                                                            // In Formulas mode this is limited to header models
                                                            // that are not SubDefaultSheetDataModel.
                                                            if (supportUndo && string.IsNullOrEmpty(cell.Formula))
                                                            {
                                                                if (option == ClipboardPasteOptions.All || !(this.columnHeaderDataModel is SubDefaultSheetDataModel))
                                                                {
                                                                    this.columnHeaderDataModel.SetValue(i, modelCol, cell.Value);
                                                                }
                                                            }
                                                        }
                                                        catch (ParseException)
                                                        {
                                                            // An unparsable header formula lands as the header
                                                            // cell's text.
                                                            this.ColumnHeader.Cells[i, j].Text = cell.Formula;
                                                        }
                                                        ((IExpressionSupport)this.columnHeaderDataModel).ReferenceStyle = rs;
                                                    }
                                                }
                                            }

                                            // Value writes run inside a catch-all, so a value the
                                            // header model rejects is dropped and the paste
                                            // carries on with the next cell.
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                            {
                                                try
                                                {
                                                    if (!skipWorksheetData || !isColumnHeaderDataModel)
                                                    {
                                                        // A Values paste under undo with a source formula
                                                        // re-applies that formula on a
                                                        // SubDefaultSheetDataModel header instead of the
                                                        // literal value. valueSet is raised before
                                                        // SetFormula, so the literal is skipped even if that
                                                        // call throws.
                                                        if (supportUndo && option == ClipboardPasteOptions.Values && !string.IsNullOrEmpty(cell.Formula))
                                                        {
                                                            ISheetDataModel obj = this.columnHeaderDataModel;
                                                            SubDefaultSheetDataModel model = obj as SubDefaultSheetDataModel;
                                                            if (model != null)
                                                            {
                                                                FarPoint.Win.Spread.Model.ReferenceStyle oldStyle = ((IExpressionSupport)model).ReferenceStyle;
                                                                ((IExpressionSupport)model).ReferenceStyle = cells.ReferenceStyle;
                                                                try
                                                                {
                                                                    valueSet = true;
                                                                    model.SetFormula(i, modelCol, cell.Formula);
                                                                }
                                                                finally
                                                                {
                                                                    ((IExpressionSupport)model).ReferenceStyle = oldStyle;
                                                                }
                                                            }
                                                        }
                                                        // The literal value is written only when no formula
                                                        // supplied it and the paste is not from Excel.
                                                        if (!valueSet && !pasteFromExcel)
                                                        {
                                                            this.columnHeaderDataModel.SetValue(i, modelCol, cell.Value);
                                                        }
                                                    }
                                                }
                                                catch { }
                                            }

                                            // Tags, notes and spans move only in All mode.
                                            if (option == ClipboardPasteOptions.All)
                                            {
                                                this.columnHeaderDataModel.SetTag(i, modelCol, cell.Tag);
                                                this.columnHeaderDataModel.SetNote(i, modelCol, cell.Note);
                                                // For a span model that is not IRangeSupport, any
                                                // span at this header cell is removed first. A 1x1
                                                // source cell then leaves the cell unspanned.
                                                if (!isColumnHeaderSpan)
                                                    this.columnHeaderSpanModel.Remove(i, modelCol);

                                                // Only real spans are added. For example, a payload
                                                // cell with RowSpan 2 and ColumnSpan 1 adds a
                                                // two-row span anchored here, while 1x1 adds
                                                // nothing.
                                                if ((cell.RowSpan != 1) || (cell.ColumnSpan != 1))
                                                {
                                                    this.columnHeaderSpanModel.Add(i, modelCol, cell.RowSpan, cell.ColumnSpan);
                                                }
                                            }

                                            if ((this.columnHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                            {
                                                IExpressionSupport expressionSupport = this.columnHeaderDataModel as IExpressionSupport;
                                                FarPoint.Win.Spread.Model.ReferenceStyle rs = expressionSupport.ReferenceStyle;
                                                expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                                // The undo-restore case for header links needs the
                                                // link to name this exact header cell (LinkRow == i,
                                                // LinkColumn == modelCol). Any other link gets a
                                                // link formula.
                                                if (supportUndo && cell.LinkColumn == modelCol && cell.LinkRow == i)
                                                {
                                                    expressionSupport.ReferenceStyle = cells.ReferenceStyle;
                                                    expressionSupport.SetFormula(i, modelCol, cell.Formula);
                                                    if (string.IsNullOrEmpty(cell.Formula))
                                                    {
                                                        this.columnHeaderDataModel.SetValue(i, modelCol, cell.Value);
                                                    }
                                                    expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                                }
                                                else
                                                {
                                                    expressionSupport.SetFormula(i, modelCol, cell.GetLinkString());
                                                }
                                                expressionSupport.ReferenceStyle = rs;
                                            }
                                        }
                                        else if (i < this.columnHeaderDataModel.RowCount && j < this.columnHeaderDataModel.ColumnCount)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                            {
                                                if (!cells.containsFormulas)
                                                {
                                                    this.columnHeaderStyleModel.SetDirectInfo(i, modelCol, null);
                                                }
                                            }

                                            if (this.columnHeaderDataModel is IExpressionSupport)
                                            {
                                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                                {
                                                    ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(i, modelCol, null);
                                                    if (supportUndo)
                                                    {
                                                        this.columnHeaderDataModel.SetValue(i, modelCol, null);
                                                    }
                                                }
                                            }
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                            {
                                                this.columnHeaderDataModel.SetValue(i, modelCol, null);
                                            }
                                            if (option == ClipboardPasteOptions.All)
                                            {
                                                this.columnHeaderDataModel.SetTag(i, modelCol, null);
                                                this.columnHeaderDataModel.SetNote(i, modelCol, null);
                                                // An empty source header cell also drops any span at
                                                // this position when the span model is not
                                                // IRangeSupport.
                                                if (!isColumnHeaderSpan)
                                                    this.columnHeaderSpanModel.Remove(i, modelCol);
                                            }
                                            if ((this.columnHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                            {
                                                ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(i, modelCol, null);
                                                if (supportUndo)
                                                {
                                                    this.columnHeaderDataModel.SetValue(i, modelCol, null);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Header-wide settings (the default style, alternating styles and row and
                        // column settings) are replaced only when row-header data is pasted as
                        // well as column-header data.
                        if (pasteRowHeaderData)
                        {
                            // When the header model is SubDefaultSheetDataModel, the row- and
                            // column-level formula and link writes in this block are skipped.
                            // Styles, tags and notes still apply.
                            SubDefaultSheetDataModel subColumnHeaderModel = this.columnHeaderDataModel as SubDefaultSheetDataModel;
                            if (!cells.containsFormulas)
                            {
                                if (!pasteFromExcel || !isColumnHeaderDataModel)
                                {
                                    // The payload's default header style replaces the target's.
                                    // With no alternating styles in the payload, the target is
                                    // reset to two empty alternating slots.
                                    this.columnHeaderStyleModel.SetDirectInfo(-1, -1, cells.ColumnHeader.DefaultStyle);
                                    if (cells.ColumnHeader.AltRowStyles != null)
                                    {
                                        StyleInfo[] styles = cells.ColumnHeader.AltRowStyles;
                                        this.columnHeaderStyleModel.AltRowCount = styles.Length;
                                        for (int i = 0; i < styles.Length; i++)
                                        {
                                            this.columnHeaderStyleModel.SetDirectAltRowInfo(i, styles[i]);
                                        }
                                    }
                                    else
                                    {
                                        this.columnHeaderStyleModel.AltRowCount = 2;
                                        this.columnHeaderStyleModel.SetDirectAltRowInfo(0, null);
                                        this.columnHeaderStyleModel.SetDirectAltRowInfo(1, null);
                                    }
                                }
                            }
                            if (cells.ColumnHeader.RowSettings != null)
                            {
                                // The header row count is set to the payload's row-settings count,
                                // so it can shrink as well as grow. For example, a 3-row header
                                // receiving 1 row of settings ends with 1.
                                this.columnHeaderDataModel.RowCount = cells.ColumnHeader.RowSettings.RowCount;
                                for (int i = 0; i < this.columnHeaderDataModel.RowCount; i++)
                                {
                                    // RowSettings is a single-column table. Each entry holds one
                                    // header row's level settings, and null means that row had
                                    // none in the source.
                                    cell = cells.ColumnHeader.RowSettings[i, 0];
                                    if (cell != null)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!cells.containsFormulas)
                                            {
                                                if (!pasteFromExcel || !isColumnHeaderDataModel)
                                                {
                                                    this.columnHeaderStyleModel.SetDirectInfo(i, -1, cell.Style);
                                                }
                                            }
                                        }

                                        if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport))
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                FarPoint.Win.Spread.Model.ReferenceStyle rs =
                                                       ((IExpressionSupport)this.columnHeaderDataModel).ReferenceStyle;
                                                ((IExpressionSupport)this.columnHeaderDataModel).ReferenceStyle = cells.ColumnHeader.ReferenceStyle;
                                                try
                                                {
                                                    ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(i, -1, cell.Formula);
                                                    if (supportUndo && string.IsNullOrEmpty(cell.Formula))
                                                    {
                                                        if (option == ClipboardPasteOptions.All || !(this.columnHeaderDataModel is SubDefaultSheetDataModel))
                                                        {
                                                            this.columnHeaderDataModel.SetValue(i, -1, cell.Value);
                                                        }
                                                    }
                                                }
                                                catch (ParseException)
                                                {
                                                }
                                                ((IExpressionSupport)this.columnHeaderDataModel).ReferenceStyle = rs;
                                            }
                                        }

                                        // Row-level tags and notes are copied in All mode only.
                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            this.columnHeaderDataModel.SetTag(i, -1, cell.Tag);
                                            this.columnHeaderDataModel.SetNote(i, -1, cell.Note);
                                        }

                                        if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            IExpressionSupport expressionSupport = this.columnHeaderDataModel as IExpressionSupport;
                                            FarPoint.Win.Spread.Model.ReferenceStyle rs = expressionSupport.ReferenceStyle;
                                            expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            // Undo restore applies when the link targets this
                                            // header row's own row-level slot (LinkColumn -1,
                                            // LinkRow i).
                                            if (supportUndo && cell.LinkColumn == -1 && cell.LinkRow == i)
                                            {
                                                expressionSupport.ReferenceStyle = cells.ReferenceStyle;
                                                expressionSupport.SetFormula(i, -1, cell.Formula);
                                                if (string.IsNullOrEmpty(cell.Formula))
                                                {
                                                    this.columnHeaderDataModel.SetValue(i, -1, cell.Value);
                                                }
                                                expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            }
                                            else
                                            {
                                                expressionSupport.SetFormula(i, -1, cell.GetLinkString());
                                            }
                                            expressionSupport.ReferenceStyle = rs;
                                        }
                                    }
                                    else
                                    {
                                        // A null row-settings entry clears that header row's level
                                        // style, formula, tag and note according to the option.
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!cells.containsFormulas)
                                            {
                                                this.columnHeaderStyleModel.SetDirectInfo(i, -1, null);
                                            }
                                        }

                                        if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport))
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(i, -1, null);
                                                if (supportUndo)
                                                {
                                                    this.columnHeaderDataModel.SetValue(i, -1, null);
                                                }
                                            }
                                        }
                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            this.columnHeaderDataModel.SetTag(i, -1, null);
                                            this.columnHeaderDataModel.SetNote(i, -1, null);
                                        }

                                        if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(i, -1, null);
                                            if (supportUndo)
                                            {
                                                if (option == ClipboardPasteOptions.All || !(this.columnHeaderDataModel is SubDefaultSheetDataModel))
                                                {
                                                    this.columnHeaderDataModel.SetValue(i, -1, null);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no row settings in the payload, the header's row count is
                                // set to 0 before row 0's level settings are cleared.
                                this.columnHeaderDataModel.RowCount = 0;
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    if (!cells.containsFormulas)
                                    {
                                        this.columnHeaderStyleModel.SetDirectInfo(0, -1, null);
                                    }
                                }

                                if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport))
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                    {
                                        ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(0, -1, null);
                                        if (supportUndo)
                                        {
                                            this.columnHeaderDataModel.SetValue(0, -1, null);
                                        }
                                    }
                                }

                                if (option == ClipboardPasteOptions.All)
                                {
                                    this.columnHeaderDataModel.SetTag(0, -1, null);
                                    this.columnHeaderDataModel.SetNote(0, -1, null);
                                }

                                if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                {
                                    ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(0, -1, null);
                                    if (supportUndo)
                                    {
                                        this.columnHeaderDataModel.SetValue(0, -1, null);
                                    }
                                }
                            }

                            // Column-level header settings are applied from column 0 and are not
                            // offset by the target column. The loop is capped by ColumnCount and
                            // by the payload header's column count.
                            if (cells.ColumnHeader.ColumnSettings != null)
                            {
                                // With allowColAdd false this never grows the sheet, so extra
                                // payload columns beyond ColumnCount are ignored.
                                if (allowColAdd && ColumnCount < cells.ColumnHeader.ColumnSettings.ColumnCount)
                                    ColumnCount = cells.ColumnHeader.ColumnSettings.ColumnCount;
                                for (int i = 0; i < ColumnCount && i < cells.ColumnHeader.ColumnCount; i++)
                                {
                                    cell = cells.ColumnHeader.ColumnSettings[0, i];
                                    if (cell != null)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!cells.containsFormulas)
                                            {
                                                if (!pasteFromExcel || !isColumnHeaderDataModel)
                                                {
                                                    // These writes use the loop index i directly as the
                                                    // column index, without a view-to-model mapping.
                                                    this.columnHeaderStyleModel.SetDirectInfo(-1, i, cell.Style);
                                                }
                                            }
                                        }

                                        if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport))
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                FarPoint.Win.Spread.Model.ReferenceStyle rs =
                                                       ((IExpressionSupport)this.columnHeaderDataModel).ReferenceStyle;
                                                ((IExpressionSupport)this.columnHeaderDataModel).ReferenceStyle = cells.ColumnHeader.ReferenceStyle;
                                                try
                                                {
                                                    ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(-1, i, cell.Formula);
                                                    // Unlike the row-level case, the value is restored
                                                    // under undo only for header models that are not
                                                    // SubDefaultSheetDataModel, whatever the option.
                                                    if (supportUndo && string.IsNullOrEmpty(cell.Formula) && !(this.columnHeaderDataModel is SubDefaultSheetDataModel))
                                                    {
                                                        this.columnHeaderDataModel.SetValue(-1, i, cell.Value);
                                                    }
                                                }
                                                catch (ParseException)
                                                {
                                                }
                                                ((IExpressionSupport)this.columnHeaderDataModel).ReferenceStyle = rs;
                                            }
                                        }

                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            this.columnHeaderDataModel.SetTag(-1, i, cell.Tag);
                                            this.columnHeaderDataModel.SetNote(-1, i, cell.Note);
                                        }

                                        if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            IExpressionSupport expressionSupport = this.columnHeaderDataModel as IExpressionSupport;
                                            FarPoint.Win.Spread.Model.ReferenceStyle rs = expressionSupport.ReferenceStyle;
                                            expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            // Undo restore applies when the link targets this
                                            // column-level slot (LinkRow -1, LinkColumn i).
                                            if (supportUndo && cell.LinkRow == -1 && cell.LinkColumn == i)
                                            {
                                                expressionSupport.ReferenceStyle = cells.ReferenceStyle;
                                                expressionSupport.SetFormula(-1, i, cell.Formula);
                                                if (string.IsNullOrEmpty(cell.Formula))
                                                {
                                                    this.columnHeaderDataModel.SetValue(-1, i, cell.Value);
                                                }
                                                expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            }
                                            else
                                            {
                                                expressionSupport.SetFormula(-1, i, cell.GetLinkString());
                                            }
                                            expressionSupport.ReferenceStyle = rs;
                                        }
                                    }
                                    else
                                    {
                                        // A null column-settings entry clears that column's
                                        // header-level settings for the facets the option covers.
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!cells.containsFormulas)
                                            {
                                                this.columnHeaderStyleModel.SetDirectInfo(-1, i, null);
                                            }
                                        }

                                        if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport))
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(-1, i, null);
                                                if (supportUndo)
                                                {
                                                    this.columnHeaderDataModel.SetValue(-1, i, null);
                                                }
                                            }
                                        }

                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            this.columnHeaderDataModel.SetTag(-1, i, null);
                                            this.columnHeaderDataModel.SetNote(-1, i, null);
                                        }

                                        if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(-1, i, null);
                                            if (supportUndo)
                                            {
                                                this.columnHeaderDataModel.SetValue(-1, i, null);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no column settings in the payload, every column-level
                                // header setting in the target header model is cleared.
                                for (int i = 0; i < this.columnHeaderDataModel.ColumnCount; i++)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        if (!cells.containsFormulas)
                                        {
                                            this.columnHeaderStyleModel.SetDirectInfo(-1, i, null);
                                        }
                                    }

                                    if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport))
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                        {
                                            ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(-1, i, null);
                                            if (supportUndo)
                                            {
                                                this.columnHeaderDataModel.SetValue(-1, i, null);
                                            }
                                        }
                                    }

                                    if (option == ClipboardPasteOptions.All)
                                    {
                                        this.columnHeaderDataModel.SetTag(-1, i, null);
                                        this.columnHeaderDataModel.SetNote(-1, i, null);
                                    }

                                    if (subColumnHeaderModel == null && (this.columnHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                    {
                                        ((IExpressionSupport)this.columnHeaderDataModel).SetFormula(-1, i, null);
                                        if (supportUndo)
                                        {
                                            this.columnHeaderDataModel.SetValue(-1, i, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Footer cells paste like column-header cells, plus aggregation settings and array
                // formulas held on the footer's own sheet.
                if (pasteColumnFooterData && cells.ColumnFooter != null)
                {
                    // This flag lets Excel pastes leave a SubDefaultSheetDataModel footer's styles
                    // untouched.
                    bool isColumnFooterSubDefaultSheetDataModel = ColumnFooterDataModel2 is SubDefaultSheetDataModel;
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                    {
                        // Before footer formulas are written, array formulas in the range are
                        // cleared on the aggregation model's footer sheet. A false result means
                        // only part of an array would be changed, and the paste stops with
                        // NotSupportedException.
                        if (ColumnFooterDataModel2 is AggregationDataModel)
                        {
                            AggregationDataModel aggregationModel = (AggregationDataModel)ColumnFooterDataModel2;
                            if (!aggregationModel.footerSheet.ClearAllArrayFormulaInRange(row, column, rowCount, columnCount, false, false))
                            {
                                throw new NotSupportedException(global::SpreadResources.ResourceStrings2.GetString("ArrayFormula.ChangePartOfArray"));
                            }
                        }
                    }

                    // Footer rows grow to fit the payload like header rows. Footer columns follow
                    // the target column bounds and never add sheet columns.
                    for (int i = 0; (i < cells.ColumnFooter.RowCount) && (allowHeaderRowAdd || (i < ColumnFooterDataModel2.RowCount)); i++)
                    {
                        if (allowHeaderRowAdd && (i >= ColumnFooterDataModel2.RowCount))
                            ColumnFooterDataModel2.RowCount = i + 1;

                        for (int j = column; ((j - column) < cells.ColumnFooter.ColumnCount) && (allowColAdd || ((j < ColumnCount) && (j < (column + columnCount)))); j++)
                        {
                            modelCol = GetModelColumnFromViewColumn(j);
                            // The footer composite style lands in lockedCheck, with the
                            // alternating slot picked from the footer row modulo its AltRowCount.
                            this.columnFooterStyleModel.GetCompositeInfo(i, modelCol, i % this.columnFooterStyleModel.AltRowCount, lockedCheck);
                            if (!lockedCheck.Locked || !Protect)
                            {
                                if (!(option == ClipboardPasteOptions.Values && ((lockedCheck.CellType is IStaticSupport &&
                                    ((IStaticSupport)lockedCheck.CellType).Static) || (lockedCheck.CellType is IReadOnlySupport &&
                                    ((IReadOnlySupport)lockedCheck.CellType).ReadOnly))))
                                {
                                    cell = cells.ColumnFooter[i, j - column];
                                    if (cell != null)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!cells.containsFormulas)
                                            {
                                                if (!pasteFromExcel || !isColumnFooterSubDefaultSheetDataModel)
                                                {
                                                    // Same unlock rule as the headers, checked against
                                                    // the footer's row and column Locked flags.
                                                    temStyle = cell.Style;
                                                    if (!keepLocked)
                                                    {
                                                        if (temStyle != null && temStyle.IsLockedSet() &&
                                                            temStyle.Locked)
                                                        {
                                                            temStyle.ResetLocked();
                                                        }
                                                        if (ColumnFooter.Rows[i].Locked ||
                                                            ColumnFooter.Columns[j].Locked)
                                                        {
                                                            if (temStyle == null)
                                                                temStyle = new StyleInfo();
                                                            temStyle.Locked = false;
                                                        }
                                                    }

                                                    this.columnFooterStyleModel.SetDirectInfo(i, modelCol, temStyle);
                                                    if (!keepLocked && Protect && temStyle != null && temStyle.Locked)
                                                        ColumnFooter.Cells[i, j].Locked = false;

                                                    if (this.columnFooterStyleModel is IParseFormatSupport)
                                                    {
                                                        IParseFormatSupport t = (IParseFormatSupport)this.columnFooterStyleModel;
                                                        t.SetParseFormat(i, modelCol, cell.FormatString, cell.FormatInfo);
                                                    }
                                                }
                                            }
                                        }
                                        // valueSet plays the same role as in the header. A formula
                                        // on a SubDefaultSheetDataModel footer supplies the value,
                                        // so the literal is not written.
                                        bool valueSet = false;
                                        if (ColumnFooterDataModel2 is IExpressionSupport)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                FarPoint.Win.Spread.Model.ReferenceStyle rs =
                                                ((IExpressionSupport)ColumnFooterDataModel2).ReferenceStyle;
                                                ((IExpressionSupport)ColumnFooterDataModel2).ReferenceStyle =
                                                    cells.ColumnFooter.ReferenceStyle;
                                                try
                                                {
                                                    valueSet = (!string.IsNullOrEmpty(cell.Formula) &&
                                                               ColumnFooterDataModel2 is SubDefaultSheetDataModel);
                                                    ((IExpressionSupport)ColumnFooterDataModel2).SetFormula(i, modelCol, cell.Formula);
                                                    if (supportUndo && string.IsNullOrEmpty(cell.Formula))
                                                    {
                                                        if (option == ClipboardPasteOptions.All || !(ColumnFooterDataModel2 is SubDefaultSheetDataModel))
                                                        {
                                                            ColumnFooterDataModel2.SetValue(i, modelCol, cell.Value);
                                                        }
                                                    }
                                                }
                                                catch (ParseException)
                                                {
                                                }
                                                ((IExpressionSupport)ColumnFooterDataModel2).ReferenceStyle = rs;
                                            }
                                        }

                                        // Footer value writes are wrapped so a rejected value is
                                        // dropped without aborting the paste.
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                        {
                                            try
                                            {
                                                // Under undo, a Values paste of a cell that had a
                                                // formula re-applies the formula on a
                                                // SubDefaultSheetDataModel footer instead of writing
                                                // the computed value.
                                                if (supportUndo && option == ClipboardPasteOptions.Values && !string.IsNullOrEmpty(cell.Formula))
                                                {
                                                    ISheetDataModel obj = ColumnFooterDataModel2;
                                                    SubDefaultSheetDataModel model = obj as SubDefaultSheetDataModel;
                                                    if (model != null)
                                                    {
                                                        FarPoint.Win.Spread.Model.ReferenceStyle oldStyle = ((IExpressionSupport)model).ReferenceStyle;
                                                        ((IExpressionSupport)model).ReferenceStyle = cells.ReferenceStyle;
                                                        try
                                                        {
                                                            valueSet = true;
                                                            model.SetFormula(i, modelCol, cell.Formula);
                                                        }
                                                        finally
                                                        {
                                                            ((IExpressionSupport)model).ReferenceStyle = oldStyle;
                                                        }
                                                    }
                                                }
                                                if (!valueSet)
                                                {
                                                    ColumnFooterDataModel2.SetValue(i, modelCol, cell.Value);
                                                }
                                            }
                                            catch { }
                                        }

                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            ColumnFooterDataModel2.SetTag(i, modelCol, cell.Tag);
                                            ColumnFooterDataModel2.SetNote(i, modelCol, cell.Note);
                                            if (!isColumnFooterSpan)
                                                this.columnFooterSpanModel.Remove(i, modelCol);

                                            if ((cell.RowSpan != 1) || (cell.ColumnSpan != 1))
                                            {
                                                this.columnFooterSpanModel.Add(i, modelCol, cell.RowSpan, cell.ColumnSpan);
                                            }
                                            // Aggregation footers also receive the cell's
                                            // aggregation format string and aggregation type in
                                            // All mode.
                                            IAggregationSupport aggregationSupport = ColumnFooterDataModel2 as IAggregationSupport;
                                            if (aggregationSupport != null)
                                            {
                                                aggregationSupport.SetCellAggregationFormat(i, modelCol, cell.AggregationFormatString);
                                                aggregationSupport.SetCellAggregationType(i, modelCol, cell.AggregationType);
                                            }
                                        }

                                        if ((ColumnFooterDataModel2 is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            IExpressionSupport expressionSupport = ColumnFooterDataModel2 as IExpressionSupport;
                                            FarPoint.Win.Spread.Model.ReferenceStyle rs = expressionSupport.ReferenceStyle;
                                            expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            if (supportUndo && cell.LinkRow == i && cell.LinkColumn == modelCol)
                                            {
                                                expressionSupport.ReferenceStyle = cells.ReferenceStyle;
                                                expressionSupport.SetFormula(i, modelCol, cell.Formula);
                                                if (string.IsNullOrEmpty(cell.Formula))
                                                {
                                                    ColumnFooterDataModel2.SetValue(i, modelCol, cell.Value);
                                                }
                                                expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            }
                                            else
                                            {
                                                expressionSupport.SetFormula(i, modelCol, cell.GetLinkString());
                                            }
                                            expressionSupport.ReferenceStyle = rs;
                                        }
                                    }
                                    else if (i < ColumnFooterDataModel2.RowCount && j < ColumnFooterDataModel2.ColumnCount)
                                    {
                                        if (ColumnFooterDataModel2 is IExpressionSupport)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ((IExpressionSupport)ColumnFooterDataModel2).SetFormula(i, modelCol, null);
                                                if (supportUndo)
                                                {
                                                    ColumnFooterDataModel2.SetValue(i, modelCol, null);
                                                }
                                            }
                                        }
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                        {
                                            ColumnFooterDataModel2.SetValue(i, modelCol, null);
                                        }

                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!cells.containsFormulas)
                                            {
                                                this.columnFooterStyleModel.SetDirectInfo(i, modelCol, null);
                                            }
                                        }
                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            ColumnFooterDataModel2.SetTag(i, modelCol, null);
                                            ColumnFooterDataModel2.SetNote(i, modelCol, null);
                                            if (!isColumnFooterSpan)
                                                this.columnFooterSpanModel.Remove(i, modelCol);
                                            // An emptied footer cell loses its aggregation: the
                                            // format becomes an empty string and the type becomes
                                            // None.
                                            IAggregationSupport aggregationSupport = ColumnFooterDataModel2 as IAggregationSupport;
                                            if (aggregationSupport != null)
                                            {
                                                aggregationSupport.SetCellAggregationFormat(i, modelCol, string.Empty);
                                                aggregationSupport.SetCellAggregationType(i, modelCol, AggregationType.None);
                                            }
                                        }
                                        if ((ColumnFooterDataModel2 is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            ((IExpressionSupport)ColumnFooterDataModel2).SetFormula(i, modelCol, null);
                                            if (supportUndo)
                                            {
                                                ColumnFooterDataModel2.SetValue(i, modelCol, null);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Array formulas from the payload footer are re-created after the cell loop,
                    // and only when the sheet has neither column mapping nor
                    // HasHorizontalGridLines set.
                    if (ColumnFooterDataModel2 is IExpressionSupport)
                    {
                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                        {
                            if (!this.HasColumnMapping && !this.HasHorizontalGridLines)
                            {
                                FarPoint.Win.Spread.Model.ReferenceStyle rs = ((IExpressionSupport)ColumnFooterDataModel2).ReferenceStyle;
                                ((IExpressionSupport)ColumnFooterDataModel2).ReferenceStyle = cells.ColumnFooter.ReferenceStyle;
                                // Each array range shifts by the distance from the payload anchor
                                // to the target, with an anchor of -1 counted as 0. For example,
                                // anchor (2,1) pasted at (5,4) gives a shift of 3 rows and 3
                                // columns.
                                int vChange = row - (cells.AnchorRow == -1 ? 0 : cells.AnchorRow);
                                int hChange = column - (cells.AnchorColumn == -1 ? 0 : cells.AnchorColumn);
                                CellRange targetArea = new CellRange(row, column, rowCount, columnCount);
                                if (cells.ColumnFooter.rangeFormulas != null)
                                {
                                    foreach (KeyValuePair<GrapeCity.CalcEngine.RangeReference, string> kvp in cells.ColumnFooter.rangeFormulas)
                                    {
                                        CellRange tmpScope = new CellRange(kvp.Key);
                                        // A shifted range is clipped to the target area. A range
                                        // that falls entirely outside it yields null and is
                                        // skipped.
                                        tmpScope.Offset(vChange, hChange);
                                        tmpScope = tmpScope.IntersectWith(targetArea);
                                        if (tmpScope == null)
                                            continue;
                                        // Setting an array over mapped rows or columns is refused
                                        // with NotSupportedException.
                                        if (IsColumnRangeMapped(tmpScope.Column, tmpScope.Column + tmpScope.ColumnCount - 1) ||
                                            IsRowRangeMapped(tmpScope.Row, tmpScope.Row + tmpScope.RowCount - 1))
                                            throw new NotSupportedException(global::SpreadResources.ResourceStrings2.GetString("ArrayFormula.SetArrayFormula.NotSuccess"));
                                        if (ColumnFooterDataModel2 is AggregationDataModel)
                                        {
                                            AggregationDataModel tmpAM = (AggregationDataModel)ColumnFooterDataModel2;
                                            ((GrapeCity.Spreadsheet.Worksheet)tmpAM.footerSheet).SetFormulaArray(tmpScope.Row, tmpScope.Column, tmpScope.Row + tmpScope.RowCount - 1, tmpScope.Column + tmpScope.ColumnCount - 1, kvp.Value, false);
                                        }
                                    }
                                }
                                ((IExpressionSupport)ColumnFooterDataModel2).ReferenceStyle = rs;
                            }
                        }
                    }

                    // Footer-wide settings are replaced only when row-header data is pasted too,
                    // matching the column-header rule.
                    if (pasteRowHeaderData)
                    {
                        if (!cells.containsFormulas)
                        {
                            this.columnFooterStyleModel.SetDirectInfo(-1, -1, cells.ColumnFooter.DefaultStyle);
                            if (cells.ColumnFooter.AltRowStyles != null)
                            {
                                StyleInfo[] styles = cells.ColumnFooter.AltRowStyles;
                                this.columnFooterStyleModel.AltRowCount = styles.Length;
                                for (int i = 0; i < styles.Length; i++)
                                {
                                    this.columnFooterStyleModel.SetDirectAltRowInfo(i, styles[i]);
                                }
                            }
                            else
                            {
                                this.columnFooterStyleModel.AltRowCount = 2;
                                this.columnFooterStyleModel.SetDirectAltRowInfo(0, null);
                                this.columnFooterStyleModel.SetDirectAltRowInfo(1, null);
                            }
                        }
                        if (cells.ColumnFooter.RowSettings != null)
                        {
                            // The footer row count is set to the payload's row-settings count and
                            // can shrink. Only row-level styles are restored for the footer.
                            ColumnFooterDataModel2.RowCount = cells.ColumnFooter.RowSettings.RowCount;
                            for (int i = 0; i < ColumnFooterDataModel2.RowCount; i++)
                            {
                                cell = cells.ColumnFooter.RowSettings[i, 0];
                                if (cell != null)
                                {
                                    if ((option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting) &&
                                        !cells.containsFormulas)
                                        this.columnFooterStyleModel.SetDirectInfo(i, -1, cell.Style);
                                }
                                else if ((option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        && !cells.containsFormulas)
                                {
                                    this.columnFooterStyleModel.SetDirectInfo(i, -1, null);
                                }
                            }
                        }
                        else
                        {
                            // With no footer row settings the footer is emptied to zero rows, then
                            // row 0's level style is cleared.
                            ColumnFooterDataModel2.RowCount = 0;
                            if ((option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                && !cells.containsFormulas)
                            {
                                this.columnFooterStyleModel.SetDirectInfo(0, -1, null);
                            }
                        }
                        // Footer column-level styles are applied from column 0, capped by
                        // ColumnCount and by the payload footer's column count.
                        if (cells.ColumnFooter.ColumnSettings != null)
                        {
                            if (allowColAdd && ColumnCount < cells.ColumnFooter.ColumnSettings.ColumnCount)
                                ColumnCount = cells.ColumnFooter.ColumnSettings.ColumnCount;
                            for (int i = 0; i < ColumnCount && i < cells.ColumnFooter.ColumnCount; i++)
                            {
                                cell = cells.ColumnFooter.ColumnSettings[0, i];
                                if (cell != null)
                                {
                                    if ((option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting) && !cells.containsFormulas && (!pasteFromExcel || !isColumnFooterSubDefaultSheetDataModel))
                                        this.columnFooterStyleModel.SetDirectInfo(-1, i, cell.Style);
                                }
                                else if ((option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        && !cells.containsFormulas)
                                {
                                    if (!pasteFromExcel || !isColumnFooterSubDefaultSheetDataModel)
                                    {
                                        this.columnFooterStyleModel.SetDirectInfo(-1, i, null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no footer column settings, every footer column-level style is
                            // cleared, except on Excel pastes into a SubDefaultSheetDataModel
                            // footer.
                            for (int i = 0; i < ColumnFooterDataModel2.ColumnCount; i++)
                            {
                                if ((option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting) &&
                                    !cells.containsFormulas)
                                {
                                    if (!pasteFromExcel || !isColumnFooterSubDefaultSheetDataModel)
                                    {
                                        this.columnFooterStyleModel.SetDirectInfo(-1, i, null);
                                    }
                                }
                            }
                        }
                    }
                }

                // Row-level settings (column index -1) come from the payload's RowSettings and
                // mirror the column-settings pass above, with rows in place of columns.
                if (pasteRowHeaderData)
                {
                    if (cells.RowSettings != null)
                    {
                        // Target view rows run from row, capped by the payload's row count, the
                        // sheet's RowCount and the target height.
                        for (int i = row; ((i - row) < cells.RowSettings.RowCount) && (allowRowAdd || ((i < RowCount) && (i < (row + rowCount)))); i++)
                        {
                            if (allowRowAdd && (i >= RowCount))
                                RowCount = i + 1;

                            if (i < RowCount)
                            {
                                // In Values mode, rows whose cell type is Static or ReadOnly are
                                // skipped.
                                if (!(option == ClipboardPasteOptions.Values && ((Rows[i].CellType is IStaticSupport &&
                                    ((IStaticSupport)Rows[i].CellType).Static) || (Rows[i].CellType is IReadOnlySupport &&
                                    ((IReadOnlySupport)Rows[i].CellType).ReadOnly))))
                                {
                                    modelRow = this.GetModelRowFromViewRow(i);
                                    // On a protected sheet, a row whose composite row style is
                                    // Locked is not changed.
                                    if (!Protect || !this.styleModel.GetCompositeInfo(modelRow, -1, -1, null).Locked)
                                    {
                                        // RowSettings is a single-column table indexed by the
                                        // offset from the first target row.
                                        cell = cells.RowSettings[i - row, 0];
                                        if (cell != null)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                            {
                                                if (!cells.containsFormulas)
                                                {
                                                    if (!pasteFromExcel || !isWorksheetModel)
                                                    {
                                                        temStyle = cell.Style;
                                                        if (!keepLocked)
                                                        {
                                                            if (temStyle != null && temStyle.IsLockedSet() &&
                                                                temStyle.Locked)
                                                            {
                                                                temStyle.ResetLocked();
                                                            }
                                                            // A locked target row forces the pasted row style to
                                                            // Locked=false, unless keepLocked is set.
                                                            if (Rows[i].Locked)
                                                            {
                                                                if (temStyle == null)
                                                                    temStyle = new StyleInfo();
                                                                temStyle.Locked = false;
                                                            }
                                                        }
                                                        // Row styles are stored by model row, while the
                                                        // Locked fix-up below uses the view row.
                                                        this.styleModel.SetDirectInfo(modelRow, -1, temStyle);
                                                        if (!keepLocked && Protect && temStyle != null && temStyle.Locked)
                                                            Rows[i].Locked = false;
                                                    }

                                                    if ((this.styleModel is DefaultSheetStyleModel)
                                                        && cell.ConditionalFormats != null
                                                        && cell.ConditionalFormats.Length > 0)
                                                    {
                                                        for (int k = 0; k < cell.ConditionalFormats.Length; k++)
                                                        {
                                                            ((DefaultSheetStyleModel)this.styleModel).SetConditionalFormat(modelRow, -1, cell.ConditionalFormats[k].Style, cell.ConditionalFormats[k].ComparisonOperator, cell.ConditionalFormats[k].FirstCondition, cell.ConditionalFormats[k].LastCondition);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Without rules to copy, or without a
                                                        // DefaultSheetStyleModel, the row's conditional
                                                        // formats are cleared, addressed by view row i.
                                                        ClearConditionalFormats(i, -1);
                                                    }
                                                }
                                            }

                                            if (this.dataModel is IExpressionSupport)
                                            {
                                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                                {
                                                    FarPoint.Win.Spread.Model.ReferenceStyle rs = ((IExpressionSupport)this.dataModel).ReferenceStyle;
                                                    ((IExpressionSupport)this.dataModel).ReferenceStyle = cells.ReferenceStyle;
                                                    try
                                                    {
                                                        ((IExpressionSupport)this.dataModel).SetFormula(modelRow, -1, cell.Formula);
                                                        if (supportUndo && string.IsNullOrEmpty(cell.Formula))
                                                        {
                                                            if (option == ClipboardPasteOptions.All || !(this.dataModel is WorksheetDataModel))
                                                            {
                                                                this.dataModel.SetValue(modelRow, -1, cell.Value);
                                                            }
                                                        }
                                                    }
                                                    catch (ParseException)
                                                    {
                                                        // An unparsable row formula is kept as text for that
                                                        // row.
                                                        SetText(modelRow, -1, cell.Formula);
                                                    }
                                                    ((IExpressionSupport)this.dataModel).ReferenceStyle = rs;
                                                }
                                            }

                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                            {
                                                // Row tags go with formatting, like column tags.
                                                this.rowAxisModel.SetTag(modelRow, cell.Tag);
                                            }

                                            if (option == ClipboardPasteOptions.All)
                                            {
                                                // Row error text is restored in All mode when the
                                                // data model supports error text.
                                                IErrorTextSupport rowModel = this.dataModel as IErrorTextSupport;
                                                if (rowModel != null)
                                                {
                                                    rowModel.SetRowErrorText(modelRow, cell.ErrorText);
                                                }
                                            }

                                            if ((this.dataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                            {
                                                IExpressionSupport expressionSupport = this.dataModel as IExpressionSupport;
                                                FarPoint.Win.Spread.Model.ReferenceStyle rs = expressionSupport.ReferenceStyle;
                                                expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                                // The undo-restore case for row links needs the link
                                                // to point at this same model row with column -1.
                                                if (supportUndo && cell.LinkRow == modelRow && cell.LinkColumn == -1)
                                                {
                                                    expressionSupport.ReferenceStyle = cells.ReferenceStyle;
                                                    expressionSupport.SetFormula(modelRow, -1, cell.Formula);
                                                    if (string.IsNullOrEmpty(cell.Formula))
                                                    {
                                                        this.dataModel.SetValue(modelRow, -1, cell.Value);
                                                    }
                                                    expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                                }
                                                else
                                                {
                                                    expressionSupport.SetFormula(modelRow, -1, cell.GetLinkString());
                                                }
                                                expressionSupport.ReferenceStyle = rs;
                                            }
                                        }
                                        else if (i < this.dataModel.RowCount)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                            {
                                                // Unlike the column branch, an Excel paste skips
                                                // clearing the row style whatever the model type.
                                                if (!cells.containsFormulas && !pasteFromExcel)
                                                {
                                                    StyleInfo temp = null;
                                                    // With flattened styles, a locked worksheet default
                                                    // gets an explicit Locked=false style here too, so
                                                    // the emptied row stays unlocked.
                                                    if (flatten)
                                                    {
                                                        ISheetStyleModel ss = this.styleModel;
                                                        WorksheetStyleModel ws = ss as WorksheetStyleModel;
                                                        if (ws != null)
                                                        {
                                                            GrapeCity.Spreadsheet.StyleFormat sf = ws.GetStyleFormat(-1, -1);
                                                            GrapeCity.Spreadsheet.CellProtection lk = sf.Protection;
                                                            if (lk.Locked)
                                                            {
                                                                temp = new StyleInfo();
                                                                temp.Locked = false;
                                                            }
                                                        }
                                                    }
                                                    this.styleModel.SetDirectInfo(modelRow, -1, temp);
                                                }
                                            }

                                            if (this.dataModel is IExpressionSupport)
                                            {
                                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                                {
                                                    ((IExpressionSupport)this.dataModel).SetFormula(modelRow, -1, null);
                                                    if (supportUndo)
                                                    {
                                                        this.dataModel.SetValue(modelRow, -1, null);
                                                    }
                                                }
                                            }
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                            {
                                                this.dataModel.SetValue(modelRow, -1, null);
                                            }
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                            {
                                                this.rowAxisModel.SetTag(modelRow, null);
                                            }

                                            // Row error text is cleared for an empty source row
                                            // whatever the option.
                                            IErrorTextSupport rowModel = this.dataModel as IErrorTextSupport;
                                            if (rowModel != null)
                                            {
                                                rowModel.SetRowErrorText(modelRow, null);
                                            }
                                            // Conditional formats on an empty source row are
                                            // cleared unless the payload is marked
                                            // containsFormulas.
                                            if (!cells.containsFormulas)
                                            {
                                                ClearConditionalFormats(i, -1);
                                            }

                                            if (this.dataModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                            {
                                                ((IExpressionSupport)this.dataModel).SetFormula(modelRow, -1, null);
                                                if (supportUndo)
                                                {
                                                    this.dataModel.SetValue(modelRow, -1, null);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Row-header cells are pasted for each target row. Header columns are added as
                    // needed because allowHeaderColumnAdd is true.
                    if (cells.RowHeader != null)
                    {
                        for (int i = row; ((i - row) < cells.RowHeader.RowCount) && (allowRowAdd || ((i < RowCount) && (i < (row + rowCount)))); i++)
                        {
                            if (allowRowAdd && (i >= RowCount))
                                RowCount = i + 1;

                            // Row-header data and style are addressed by model row, which is
                            // looked up once per view row.
                            modelRow = this.GetModelRowFromViewRow(i);

                            for (int j = 0; (j < cells.RowHeader.ColumnCount) && (allowHeaderColumnAdd || (j < this.rowHeaderDataModel.ColumnCount)); j++)
                            {
                                if (allowHeaderColumnAdd && (j >= this.rowHeaderDataModel.ColumnCount))
                                    this.rowHeaderDataModel.ColumnCount = j + 1;

                                // The alternating slot uses the view row i modulo the row header's
                                // AltRowCount.
                                this.rowHeaderStyleModel.GetCompositeInfo(modelRow, j, i % this.rowHeaderStyleModel.AltRowCount, lockedCheck);

                                if (!lockedCheck.Locked || !Protect)
                                {
                                    if (!(option == ClipboardPasteOptions.Values && ((lockedCheck.CellType is IStaticSupport &&
                                        ((IStaticSupport)lockedCheck.CellType).Static) || (lockedCheck.CellType is IReadOnlySupport &&
                                        ((IReadOnlySupport)lockedCheck.CellType).ReadOnly))))
                                    {
                                        // Payload row-header cells are indexed by the offset from
                                        // the first target row and by the header column.
                                        cell = cells.RowHeader[i - row, j];
                                        if (cell != null)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                            {
                                                if (!cells.containsFormulas)
                                                {
                                                    temStyle = cell.Style;
                                                    // The style copy without CellType happens before the
                                                    // Excel test, so it applies even when the write
                                                    // below is skipped.
                                                    if (SkipGridLineUpdate && temStyle != null)
                                                    {
                                                        try
                                                        {
                                                            temStyle = new StyleInfo(temStyle);
                                                            // Reset its value since the CellType is likely non-serializable
                                                            temStyle.CellType = null;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }

                                                    if (!pasteFromExcel || !isRowHeaderDataModel)
                                                    {
                                                        if (!keepLocked)
                                                        {
                                                            if (temStyle != null && temStyle.IsLockedSet() &&
                                                                temStyle.Locked)
                                                            {
                                                                temStyle.ResetLocked();
                                                            }
                                                            // A locked row-header row or column forces the
                                                            // pasted style to Locked=false, unless keepLocked is
                                                            // set.
                                                            if (RowHeader.Rows[i].Locked || RowHeader.Columns[j].Locked)
                                                            {
                                                                if (temStyle == null)
                                                                    temStyle = new StyleInfo();
                                                                temStyle.Locked = false;
                                                            }
                                                        }
                                                        this.rowHeaderStyleModel.SetDirectInfo(modelRow, j, temStyle);
                                                        if (!keepLocked && Protect && temStyle != null && temStyle.Locked)
                                                            RowHeader.Cells[i, j].Locked = false;

                                                        if (this.rowHeaderStyleModel is IParseFormatSupport)
                                                        {
                                                            IParseFormatSupport t = (IParseFormatSupport)this.rowHeaderStyleModel;
                                                            t.SetParseFormat(modelRow, j, cell.FormatString, cell.FormatInfo);
                                                        }
                                                    }
                                                }
                                            }

                                            // valueSet marks a formula-supplied value on a
                                            // SubDefaultSheetDataModel row header, so the value
                                            // phase skips the literal.
                                            bool valueSet = false;
                                            if (this.rowHeaderDataModel is IExpressionSupport)
                                            {
                                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                                {
                                                    if (!skipWorksheetData || !isRowHeaderDataModel)
                                                    {
                                                        FarPoint.Win.Spread.Model.ReferenceStyle rs =
                                                        ((IExpressionSupport)this.rowHeaderDataModel).ReferenceStyle;
                                                        ((IExpressionSupport)this.rowHeaderDataModel).ReferenceStyle = cells.RowHeader.ReferenceStyle;
                                                        try
                                                        {
                                                            valueSet = (!string.IsNullOrEmpty(cell.Formula) &&
                                                                       this.rowHeaderDataModel is SubDefaultSheetDataModel);
                                                            ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(modelRow, j, cell.Formula);
                                                            if (supportUndo && string.IsNullOrEmpty(cell.Formula))
                                                            {
                                                                if (option == ClipboardPasteOptions.All || !(this.rowHeaderDataModel is SubDefaultSheetDataModel))
                                                                {
                                                                    this.rowHeaderDataModel.SetValue(modelRow, j, cell.Value);
                                                                }
                                                            }
                                                        }
                                                        catch (ParseException)
                                                        {
                                                        }
                                                        ((IExpressionSupport)this.rowHeaderDataModel).ReferenceStyle = rs;
                                                    }
                                                }
                                            }

                                            // Row-header values are written inside a catch-all, so
                                            // rejected values are dropped.
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                            {
                                                try
                                                {
                                                    if (!skipWorksheetData || !isRowHeaderDataModel)
                                                    {
                                                        // Under undo, a Values paste of a source formula
                                                        // re-applies the formula instead of the literal
                                                        // value on a SubDefaultSheetDataModel row header.
                                                        if (supportUndo && option == ClipboardPasteOptions.Values && !string.IsNullOrEmpty(cell.Formula))
                                                        {
                                                            ISheetDataModel obj = this.rowHeaderDataModel;
                                                            SubDefaultSheetDataModel model = obj as SubDefaultSheetDataModel;
                                                            if (model != null)
                                                            {
                                                                FarPoint.Win.Spread.Model.ReferenceStyle oldStyle = ((IExpressionSupport)model).ReferenceStyle;
                                                                ((IExpressionSupport)model).ReferenceStyle = cells.ReferenceStyle;
                                                                try
                                                                {
                                                                    valueSet = true;
                                                                    model.SetFormula(modelRow, j, cell.Formula);
                                                                }
                                                                finally
                                                                {
                                                                    ((IExpressionSupport)model).ReferenceStyle = oldStyle;
                                                                }
                                                            }
                                                        }
                                                        if (!valueSet)
                                                        {
                                                            this.rowHeaderDataModel.SetValue(modelRow, j, cell.Value);
                                                        }
                                                    }
                                                }
                                                catch { }
                                            }

                                            if (option == ClipboardPasteOptions.All)
                                            {
                                                this.rowHeaderDataModel.SetTag(modelRow, j, cell.Tag);
                                                this.rowHeaderDataModel.SetNote(modelRow, j, cell.Note);
                                                // An existing span at this row-header cell is
                                                // removed for span models that are not
                                                // IRangeSupport. A new span is added only when the
                                                // payload cell spans more than one cell.
                                                if (!isRowHeaderSpan)
                                                    this.rowHeaderSpanModel.Remove(modelRow, j);

                                                if ((cell.RowSpan != 1) || (cell.ColumnSpan != 1))
                                                {
                                                    this.rowHeaderSpanModel.Add(modelRow, j, cell.RowSpan, cell.ColumnSpan);
                                                }
                                            }

                                            if ((this.rowHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                            {
                                                IExpressionSupport expressionSupport = this.rowHeaderDataModel as IExpressionSupport;
                                                FarPoint.Win.Spread.Model.ReferenceStyle rs = expressionSupport.ReferenceStyle;
                                                expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                                // The undo-restore case for row-header links needs
                                                // LinkRow to equal the model row and LinkColumn the
                                                // header column.
                                                if (supportUndo && cell.LinkRow == modelRow && cell.LinkColumn == j)
                                                {
                                                    expressionSupport.ReferenceStyle = cells.ReferenceStyle;
                                                    expressionSupport.SetFormula(modelRow, j, cell.Formula);
                                                    if (string.IsNullOrEmpty(cell.Formula))
                                                    {
                                                        this.rowHeaderDataModel.SetValue(modelRow, j, cell.Value);
                                                    }
                                                    expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                                }
                                                else
                                                {
                                                    expressionSupport.SetFormula(modelRow, j, cell.GetLinkString());
                                                }
                                                expressionSupport.ReferenceStyle = rs;
                                            }
                                        }
                                        else if (i < this.rowHeaderDataModel.RowCount && j < this.rowHeaderDataModel.ColumnCount)
                                        {
                                            // This clears the row-header style even when the
                                            // payload is marked containsFormulas, unlike the
                                            // column-header branch.
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                            {
                                                this.rowHeaderStyleModel.SetDirectInfo(modelRow, j, null);
                                            }
                                            if (this.rowHeaderDataModel is IExpressionSupport)
                                            {
                                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                                {
                                                    ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(modelRow, j, null);
                                                    if (supportUndo)
                                                    {
                                                        this.rowHeaderDataModel.SetValue(modelRow, j, null);
                                                    }
                                                }
                                            }
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                            {
                                                if (!pasteFromExcel || !isRowHeaderDataModel)
                                                {
                                                    this.rowHeaderDataModel.SetValue(modelRow, j, null);
                                                }
                                            }
                                            if (option == ClipboardPasteOptions.All)
                                            {
                                                this.rowHeaderDataModel.SetTag(modelRow, j, null);
                                                this.rowHeaderDataModel.SetNote(modelRow, j, null);
                                                if (!isRowHeaderSpan)
                                                    this.rowHeaderSpanModel.Remove(modelRow, j);
                                            }

                                            if ((this.rowHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                            {
                                                ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(modelRow, j, null);
                                                if (supportUndo)
                                                {
                                                    this.rowHeaderDataModel.SetValue(modelRow, j, null);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Row-header-wide settings are replaced only when column-header data is
                        // pasted too.
                        if (pasteColumnHeaderData)
                        {
                            // When the row-header model is SubDefaultSheetDataModel, the row- and
                            // column-level formula and link writes in this block are skipped.
                            SubDefaultSheetDataModel subRowHeaderModel = this.rowHeaderDataModel as SubDefaultSheetDataModel;
                            if (!cells.containsFormulas)
                            {
                                if (!pasteFromExcel || !isRowHeaderDataModel)
                                {
                                    // The default row-header style and alternating styles are
                                    // replaced. With no alternating styles in the payload, two
                                    // empty slots are set.
                                    this.rowHeaderStyleModel.SetDirectInfo(-1, -1, cells.RowHeader.DefaultStyle);
                                    if (cells.RowHeader.AltRowStyles != null)
                                    {
                                        StyleInfo[] styles = cells.RowHeader.AltRowStyles;
                                        this.rowHeaderStyleModel.AltRowCount = styles.Length;
                                        for (int i = 0; i < styles.Length; i++)
                                        {
                                            this.rowHeaderStyleModel.SetDirectAltRowInfo(i, styles[i]);
                                        }
                                    }
                                    else
                                    {
                                        this.rowHeaderStyleModel.AltRowCount = 2;
                                        this.rowHeaderStyleModel.SetDirectAltRowInfo(0, null);
                                        this.rowHeaderStyleModel.SetDirectAltRowInfo(1, null);
                                    }
                                }
                            }
                            if (cells.RowHeader.RowSettings != null)
                            {
                                // With allowRowAdd false the sheet keeps its RowCount. Row-level
                                // row-header settings are applied from row 0, capped by RowCount
                                // and by the payload row header's row count.
                                if (allowRowAdd && RowCount < cells.RowHeader.RowSettings.RowCount)
                                    RowCount = cells.RowHeader.RowSettings.RowCount;
                                for (int i = 0; i < RowCount && i < cells.RowHeader.RowCount; i++)
                                {
                                    cell = cells.RowHeader.RowSettings[i, 0];
                                    if (cell != null)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!cells.containsFormulas)
                                            {
                                                if (!pasteFromExcel || !isRowHeaderDataModel)
                                                {
                                                    this.rowHeaderStyleModel.SetDirectInfo(i, -1, cell.Style);
                                                }
                                            }
                                        }

                                        if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport))
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                FarPoint.Win.Spread.Model.ReferenceStyle rs =
                                                       ((IExpressionSupport)this.rowHeaderDataModel).ReferenceStyle;
                                                ((IExpressionSupport)this.rowHeaderDataModel).ReferenceStyle = cells.RowHeader.ReferenceStyle;
                                                try
                                                {
                                                    ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(i, -1, cell.Formula);
                                                    if (supportUndo && string.IsNullOrEmpty(cell.Formula))
                                                    {
                                                        if (option == ClipboardPasteOptions.All || !(this.rowHeaderDataModel is SubDefaultSheetDataModel))
                                                        {
                                                            this.rowHeaderDataModel.SetValue(i, -1, cell.Value);
                                                        }
                                                    }
                                                }
                                                catch (ParseException)
                                                {
                                                }
                                                ((IExpressionSupport)this.rowHeaderDataModel).ReferenceStyle = rs;
                                            }
                                        }

                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            this.rowHeaderDataModel.SetTag(i, -1, cell.Tag);
                                            this.rowHeaderDataModel.SetNote(i, -1, cell.Note);
                                        }

                                        if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            IExpressionSupport expressionSupport = this.rowHeaderDataModel as IExpressionSupport;
                                            FarPoint.Win.Spread.Model.ReferenceStyle rs = expressionSupport.ReferenceStyle;
                                            expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            // Undo restore applies when the link targets this
                                            // row-level slot (LinkRow i, LinkColumn -1).
                                            if (supportUndo && cell.LinkRow == i && cell.LinkColumn == -1)
                                            {
                                                expressionSupport.ReferenceStyle = cells.ReferenceStyle;
                                                expressionSupport.SetFormula(i, -1, cell.Formula);
                                                if (string.IsNullOrEmpty(cell.Formula))
                                                {
                                                    this.rowHeaderDataModel.SetValue(i, -1, cell.Value);
                                                }
                                                expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            }
                                            else
                                            {
                                                expressionSupport.SetFormula(i, -1, cell.GetLinkString());
                                            }
                                            expressionSupport.ReferenceStyle = rs;
                                        }
                                    }
                                    else
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!cells.containsFormulas)
                                            {
                                                this.rowHeaderStyleModel.SetDirectInfo(i, -1, null);
                                            }
                                        }

                                        if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport))
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(i, -1, null);
                                                if (supportUndo)
                                                {
                                                    this.rowHeaderDataModel.SetValue(i, -1, null);
                                                }
                                            }
                                        }
                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            this.rowHeaderDataModel.SetTag(i, -1, null);
                                            this.rowHeaderDataModel.SetNote(i, -1, null);
                                        }

                                        if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(i, -1, null);
                                            if (supportUndo)
                                            {
                                                this.rowHeaderDataModel.SetValue(i, -1, null);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no row settings in the payload, every row-level setting in
                                // the target row header is cleared.
                                for (int i = 0; i < this.rowHeaderDataModel.RowCount; i++)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        if (!cells.containsFormulas)
                                        {
                                            if (!pasteFromExcel || !isRowHeaderDataModel)
                                            {
                                                this.rowHeaderStyleModel.SetDirectInfo(i, -1, null);
                                            }
                                        }
                                    }

                                    if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport))
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                        {
                                            ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(i, -1, null);
                                            if (supportUndo)
                                            {
                                                this.rowHeaderDataModel.SetValue(i, -1, null);
                                            }
                                        }
                                    }

                                    if (option == ClipboardPasteOptions.All)
                                    {
                                        this.rowHeaderDataModel.SetTag(i, -1, null);
                                        this.rowHeaderDataModel.SetNote(i, -1, null);
                                    }

                                    if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                    {
                                        ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(i, -1, null);
                                        if (supportUndo)
                                        {
                                            this.rowHeaderDataModel.SetValue(i, -1, null);
                                        }
                                    }
                                }
                            }

                            if (cells.RowHeader.ColumnSettings != null)
                            {
                                // The row header's column count is set to the payload's
                                // column-settings count and can shrink as well as grow.
                                this.rowHeaderDataModel.ColumnCount = cells.RowHeader.ColumnSettings.ColumnCount;
                                for (int i = 0; i < this.rowHeaderDataModel.ColumnCount; i++)
                                {
                                    cell = cells.RowHeader.ColumnSettings[0, i];
                                    if (cell != null)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!cells.containsFormulas)
                                            {
                                                if (!pasteFromExcel || !isRowHeaderDataModel)
                                                {
                                                    this.rowHeaderStyleModel.SetDirectInfo(-1, i, cell.Style);
                                                }
                                            }
                                        }

                                        if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport))
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                FarPoint.Win.Spread.Model.ReferenceStyle rs =
                                                       ((IExpressionSupport)this.rowHeaderDataModel).ReferenceStyle;
                                                ((IExpressionSupport)this.rowHeaderDataModel).ReferenceStyle = cells.RowHeader.ReferenceStyle;
                                                try
                                                {
                                                    ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(-1, i, cell.Formula);
                                                    if (supportUndo && string.IsNullOrEmpty(cell.Formula))
                                                    {
                                                        if (option == ClipboardPasteOptions.All || !(this.rowHeaderDataModel is SubDefaultSheetDataModel))
                                                        {
                                                            this.rowHeaderDataModel.SetValue(-1, i, cell.Value);
                                                        }
                                                    }
                                                }
                                                catch (ParseException)
                                                {
                                                }
                                                ((IExpressionSupport)this.rowHeaderDataModel).ReferenceStyle = rs;
                                            }
                                        }

                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            this.rowHeaderDataModel.SetTag(-1, i, cell.Tag);
                                            this.rowHeaderDataModel.SetNote(-1, i, cell.Note);
                                        }

                                        if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            IExpressionSupport expressionSupport = this.rowHeaderDataModel as IExpressionSupport;
                                            FarPoint.Win.Spread.Model.ReferenceStyle rs = expressionSupport.ReferenceStyle;
                                            expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            // Undo restore applies when the link targets this
                                            // column-level slot (LinkRow -1, LinkColumn i).
                                            if (supportUndo && cell.LinkRow == -1 && cell.LinkColumn == i)
                                            {
                                                expressionSupport.ReferenceStyle = cells.ReferenceStyle;
                                                expressionSupport.SetFormula(-1, i, cell.Formula);
                                                if (string.IsNullOrEmpty(cell.Formula))
                                                {
                                                    this.rowHeaderDataModel.SetValue(-1, i, cell.Value);
                                                }
                                                expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            }
                                            else
                                            {
                                                expressionSupport.SetFormula(-1, i, cell.GetLinkString());
                                            }
                                            expressionSupport.ReferenceStyle = rs;
                                        }
                                    }
                                    else
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!cells.containsFormulas)
                                            {
                                                this.rowHeaderStyleModel.SetDirectInfo(-1, i, null);
                                            }
                                        }

                                        if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport))
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(-1, i, null);
                                                if (supportUndo)
                                                {
                                                    this.rowHeaderDataModel.SetValue(-1, i, null);
                                                }
                                            }
                                        }

                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            this.rowHeaderDataModel.SetTag(-1, i, null);
                                            this.rowHeaderDataModel.SetNote(-1, i, null);
                                        }

                                        if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(-1, i, null);
                                            if (supportUndo)
                                            {
                                                this.rowHeaderDataModel.SetValue(-1, i, null);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no column settings in the payload, the row header is
                                // emptied to zero columns before column 0's level settings are
                                // cleared.
                                this.rowHeaderDataModel.ColumnCount = 0;
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    if (!cells.containsFormulas)
                                    {
                                        this.rowHeaderStyleModel.SetDirectInfo(-1, 0, null);
                                    }
                                }

                                if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport))
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                    {
                                        ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(-1, 0, null);
                                        if (supportUndo)
                                        {
                                            this.rowHeaderDataModel.SetValue(-1, 0, null);
                                        }
                                    }
                                }

                                if (option == ClipboardPasteOptions.All)
                                {
                                    this.rowHeaderDataModel.SetTag(-1, 0, null);
                                    this.rowHeaderDataModel.SetNote(-1, 0, null);
                                }

                                if (subRowHeaderModel == null && (this.rowHeaderDataModel is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                {
                                    ((IExpressionSupport)this.rowHeaderDataModel).SetFormula(-1, 0, null);
                                    if (supportUndo)
                                    {
                                        this.rowHeaderDataModel.SetValue(-1, 0, null);
                                    }
                                }
                            }
                        }
                    }
                }

                // The footer's sheet-corner style is replaced only when both the row-header and
                // footer sections are pasted. A clone is stored so later changes to the payload do
                // not reach the sheet.
                if (pasteRowHeaderData && pasteColumnFooterData)
                {
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                    {
                        if (!cells.containsFormulas && cells.ColumnFooterSheetCornerStyleInfo != null)
                        {
                            ColumnFooterSheetCornerStyle = (StyleInfo)cells.ColumnFooterSheetCornerStyleInfo.Clone();
                        }
                    }
                }

                // The sheet corner is pasted only when both header sections are pasted and the
                // payload has a corner. Its rows are capped by the target height.
                if (pasteRowHeaderData && pasteColumnHeaderData && cells.SheetCorner != null)
                {
                    for (int i = row; ((i - row) < cells.SheetCorner.RowCount) && (i < (row + rowCount)); i++)
                    {
                        // Unlike the other loops, this grows the sheet's RowCount directly when
                        // the corner row index reaches it.
                        if (i >= RowCount)
                            RowCount = i + 1;
                        // Corner cells are addressed by view row, with no model-row mapping.
                        modelRow = i;
                        for (int j = 0; (j < cells.SheetCorner.ColumnCount) && (j < this.SheetCornerDataModel2.ColumnCount); j++)
                        {
                            // The corner composite style is read into lockedCheck with the
                            // alternating slot from the row modulo the corner's AltRowCount.
                            this.styleModel2.GetCompositeInfo(modelRow, j, i % this.styleModel2.AltRowCount, lockedCheck);

                            if (!lockedCheck.Locked || !Protect)
                            {
                                if (!(option == ClipboardPasteOptions.Values && ((lockedCheck.CellType is IStaticSupport &&
                                    ((IStaticSupport)lockedCheck.CellType).Static) || (lockedCheck.CellType is IReadOnlySupport &&
                                    ((IReadOnlySupport)lockedCheck.CellType).ReadOnly))))
                                {
                                    cell = cells.SheetCorner[i - row, j];
                                    if (cell != null)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            // Corner styles are written when formatting applies
                                            // and the payload is not marked containsFormulas.
                                            if (!cells.containsFormulas)
                                                this.styleModel2.SetDirectInfo(modelRow, j, cell.Style);
                                        }
                                        if (this.SheetCornerDataModel2 is IExpressionSupport)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                FarPoint.Win.Spread.Model.ReferenceStyle rs =
                                                    ((IExpressionSupport)this.SheetCornerDataModel2).ReferenceStyle;
                                                ((IExpressionSupport)this.SheetCornerDataModel2).ReferenceStyle = cells.SheetCorner.ReferenceStyle;
                                                try
                                                {
                                                    ((IExpressionSupport)this.SheetCornerDataModel2).SetFormula(modelRow, j, cell.Formula);
                                                    // Under undo, a corner cell without a formula gets
                                                    // its value back.
                                                    if (supportUndo && string.IsNullOrEmpty(cell.Formula))
                                                    {
                                                        this.SheetCornerDataModel2.SetValue(modelRow, j, cell.Value);
                                                    }
                                                }
                                                catch (ParseException)
                                                {
                                                    SetText(modelRow, j, cell.Formula);
                                                }
                                                ((IExpressionSupport)this.SheetCornerDataModel2).ReferenceStyle = rs;
                                            }
                                        }
                                        // Corner values are written in a catch-all, so a rejected
                                        // value is dropped.
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                        {
                                            try
                                            {
                                                this.SheetCornerDataModel2.SetValue(modelRow, j, cell.Value);
                                            }
                                            catch { }
                                        }

                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            this.SheetCornerDataModel2.SetTag(modelRow, j, cell.Tag);
                                            this.SheetCornerDataModel2.SetNote(modelRow, j, cell.Note);
                                            // Corner spans are always removed before the payload
                                            // span is re-added, with no IRangeSupport test as in
                                            // the other sections.
                                            this.SheetCornerSpanModel2.Remove(modelRow, j);

                                            if ((cell.RowSpan != 1) || (cell.ColumnSpan != 1))
                                            {
                                                this.SheetCornerSpanModel2.Add(modelRow, j, cell.RowSpan, cell.ColumnSpan);
                                            }
                                        }

                                        if ((this.SheetCornerDataModel2 is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            IExpressionSupport expressionSupport = this.SheetCornerDataModel2 as IExpressionSupport;
                                            FarPoint.Win.Spread.Model.ReferenceStyle rs = expressionSupport.ReferenceStyle;
                                            expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            // The undo-restore case for corner links needs LinkRow
                                            // and LinkColumn to match this corner cell.
                                            if (supportUndo && cell.LinkRow == modelRow && cell.LinkColumn == j)
                                            {
                                                expressionSupport.ReferenceStyle = cells.ReferenceStyle;
                                                expressionSupport.SetFormula(modelRow, j, cell.Formula);
                                                if (string.IsNullOrEmpty(cell.Formula))
                                                {
                                                    this.SheetCornerDataModel2.SetValue(modelRow, j, cell.Value);
                                                }
                                                expressionSupport.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                            }
                                            else
                                            {
                                                expressionSupport.SetFormula(modelRow, j, cell.GetLinkString());
                                            }
                                            expressionSupport.ReferenceStyle = rs;
                                        }
                                    }
                                    else if (i < this.SheetCornerDataModel2.RowCount && j < this.SheetCornerDataModel2.ColumnCount)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            this.styleModel2.SetDirectInfo(modelRow, j, null);
                                        }
                                        if (this.rowHeaderDataModel is IExpressionSupport)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ((IExpressionSupport)this.SheetCornerDataModel2).SetFormula(modelRow, j, null);
                                            }
                                        }
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                        {
                                            this.SheetCornerDataModel2.SetValue(modelRow, j, null);
                                        }
                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            this.SheetCornerDataModel2.SetTag(modelRow, j, null);
                                            this.SheetCornerDataModel2.SetNote(modelRow, j, null);
                                            this.SheetCornerSpanModel2.Remove(modelRow, j);
                                        }

                                        if ((this.SheetCornerDataModel2 is IExpressionSupport) && option == ClipboardPasteOptions.AsLink)
                                        {
                                            ((IExpressionSupport)this.SheetCornerDataModel2).SetFormula(modelRow, j, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Corner-wide settings follow. When the payload has no row or column settings,
                    // the corner is reset to one row or one column.
                    if (!cells.containsFormulas)
                    {
                        this.styleModel2.SetDirectInfo(-1, -1, cells.SheetCorner.DefaultStyle);
                        if (cells.SheetCorner.RowSettings != null)
                        {
                            // The corner row count comes from the payload's row settings. Each
                            // non-null entry's style becomes that corner row's level style.
                            this.SheetCornerDataModel2.RowCount = cells.SheetCorner.RowSettings.RowCount;
                            for (int i = 0; i < cells.SheetCorner.RowCount; i++)
                            {
                                if (cells.SheetCorner.RowSettings[i, 0] != null)
                                    this.styleModel2.SetDirectInfo(i, -1, cells.SheetCorner.RowSettings[i, 0].Style);
                            }
                        }
                        else
                        {
                            this.SheetCornerDataModel2.RowCount = 1;
                        }
                        if (cells.SheetCorner.ColumnSettings != null)
                        {
                            // The corner column count comes from the payload's column settings,
                            // and their styles are applied per column.
                            this.SheetCornerDataModel2.ColumnCount = cells.SheetCorner.ColumnSettings.ColumnCount;
                            for (int i = 0; i < cells.SheetCorner.ColumnCount; i++)
                            {
                                if (cells.SheetCorner.ColumnSettings[0, i] != null)
                                    this.styleModel2.SetDirectInfo(-1, i, cells.SheetCorner.ColumnSettings[0, i].Style);
                            }
                        }
                        else
                        {
                            this.SheetCornerDataModel2.ColumnCount = 1;
                        }
                        // Corner alternating styles are replaced, or reset to two empty slots when
                        // the payload has none.
                        if (cells.SheetCorner.AltRowStyles != null)
                        {
                            StyleInfo[] styles = cells.SheetCorner.AltRowStyles;
                            this.styleModel2.AltRowCount = styles.Length;
                            for (int i = 0; i < styles.Length; i++)
                            {
                                this.styleModel2.SetDirectAltRowInfo(i, styles[i]);
                            }
                        }
                        else
                        {
                            this.styleModel2.AltRowCount = 2;
                            this.styleModel2.SetDirectAltRowInfo(0, null);
                            this.styleModel2.SetDirectAltRowInfo(1, null);
                        }
                    }
                }

                // Sheet-level alternating row styles are pasted only when both the row-header and
                // column-header sections were pasted with data.
                if (pasteRowHeaderData && cells.RowHeader != null && pasteColumnHeaderData && cells.ColumnHeader != null)
                {
                    // The branch runs when the payload has styles, or when it has none but the
                    // sheet has alternating rows to reset. A sheet without alternating rows is
                    // left alone when the payload has none.
                    if (cells.AltRowStyles != null || (cells.AltRowStyles == null && this.AlternatingRows != null))
                    {
                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                        {
                            if (!cells.containsFormulas)
                            {
                                if (cells.AltRowStyles != null)
                                {
                                    // AltRowCount is set to the payload's array length, so each
                                    // payload style gets its own slot.
                                    this.styleModel.AltRowCount = cells.AltRowStyles.Length;
                                    for (int i = 0; i < cells.AltRowStyles.Length; i++)
                                    {
                                        this.styleModel.SetDirectAltRowInfo(i, cells.AltRowStyles[i]);
                                    }
                                }
                                else
                                {
                                    this.styleModel.AltRowCount = 2;
                                    this.styleModel.SetDirectAltRowInfo(0, null);
                                    this.styleModel.SetDirectAltRowInfo(1, null);
                                }
                            }
                        }
                    }
                }

                // Despite the names, these are view indices after normalization. Each cell
                // converts them with GetModelRowFromViewRow and GetModelColumnFromViewColumn.
                int startModelRow = row;
                int startModelCol = column;
                if (pasteCellArea)
                {
                    // Sparkline data collected while cells are pasted is shared across every call
                    // to ApplySparklineInfo in this paste.
                    Hashtable sparklineInfos = new Hashtable();
                    // Array formulas inside the target are cleared before All and Formulas pastes.
                    // Here the return value is not checked, unlike the footer case.
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                    {
                        worksheet.ClearAllArrayFormulaInRange(row, column, rowCount, columnCount, false, false);
                    }

                    // Formula text is parsed under the invariant culture with strict R1C1 bounds
                    // during the cell loop. Setting formulaContextSet right after lets the outer
                    // finally undo both.
                    GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
                    ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.Workbook).FormulaEngine.StrictR1C1Boundary();
                    formulaContextSet = true;
                    bool isTableHeader = false;
                    // With a group style model, the underlying WorksheetStyleModel is used only
                    // when the group is targeted. A non-targeted group falls back to the StyleInfo
                    // path below.
                    GroupStyleModel groupStyleModel = this.styleModel as GroupStyleModel;
                    bool isGroupStyle = groupStyleModel != null;
                    WorksheetStyleModel worksheetStyleModel = isGroupStyle
                        ? (groupStyleModel.IsTargetted() ? groupStyleModel.Target as WorksheetStyleModel : null)
                        : this.styleModel as WorksheetStyleModel;

                    // Cells run row by row over the target. For example, start row 4, rowCount 3,
                    // 5 payload rows and a 6-row sheet visit rows 4 and 5, because row 6 fails i <
                    // RowCount.
                    for (int i = startModelRow; ((i - startModelRow) < cells.RowCount) && (allowRowAdd || ((i < RowCount) && (i < (startModelRow + rowCount)))); i++)
                    {
                        if (allowRowAdd && (i >= RowCount))
                            RowCount = i + 1;
                        modelRow = this.GetModelRowFromViewRow(i);
                        // A view row without a model row ends the paste of the cell area.
                        if (modelRow == -1) break;
                        // Columns are bounded like the rows: the payload width, ColumnCount and
                        // the target width.
                        for (int j = startModelCol; ((j - startModelCol) < cells.ColumnCount) && (allowColAdd || ((j < ColumnCount) && (j < (startModelCol + columnCount)))); j++)
                        {
                            bool valueSet = false;
                            if (allowColAdd && (j >= ColumnCount))
                                ColumnCount = j + 1;

                            modelCol = this.GetModelColumnFromViewColumn(j);
                            ICellType cellType = null;
                            if (worksheetStyleModel != null)
                            {
                                // Group style models keep their own coordinates. GetGroupIndexes
                                // turns the model indices into the group's before the worksheet
                                // style is read.
                                int modelRowItem = modelRow;
                                int modelColumnItem = modelCol;
                                if (isGroupStyle)
                                {
                                    groupStyleModel.GetGroupIndexes(ref modelRowItem, ref modelColumnItem);
                                }
                                GrapeCity.Spreadsheet.StyleFormat sf = worksheetStyleModel.GetCompositeStyleFormat(modelRowItem, modelColumnItem, -1, false, false);
                                // The editor is taken from the composite style format and passed
                                // to SetValueWithEditor later, so values go through the same
                                // editor a user would use.
                                editor = global::CellPainter.GetEditor(ref sf);
                                // A locked cell on a protected sheet is skipped entirely: no
                                // formula, value, style, tag or span is written to it.
                                if (Protect && global::CellPainter.IsLocked(ref sf, flatten))
                                    continue;
                                cellType = global::CellPainter.GetCellType(ref sf);
                            }
                            else
                            {
                                // Without a worksheet style model, the locked flag and cell type
                                // come from the composite StyleInfo. The alternating slot is the
                                // view row modulo AltRowCount.
                                this.styleModel.GetCompositeInfo(modelRow, modelCol, i % this.styleModel.AltRowCount, lockedCheck);
                                if (lockedCheck.Locked && Protect)
                                    continue;
                                cellType = lockedCheck.CellType;
                            }

                            // In Values mode a Static or ReadOnly cell type keeps the target
                            // cell's content.
                            if (!(option == ClipboardPasteOptions.Values && ((cellType is IStaticSupport &&
                                ((IStaticSupport)cellType).Static) || (cellType is IReadOnlySupport &&
                                ((IReadOnlySupport)cellType).ReadOnly))))
                            {
                                // A view column without a model column ends this row's column
                                // loop. Later columns in the same row are not visited.
                                if (modelCol == -1) break;
                                // Payload cells are indexed by their offset from the top-left of
                                // the target.
                                cell = cells[i - startModelRow, j - startModelCol];
                                if (cell != null)
                                {
                                    isTableHeader = false;
                                    // In All and Values modes, a cell in a visible table header
                                    // row, inside that table's column span, is flagged. Its value
                                    // is then written as the payload's FormattedValue and not as
                                    // the raw Value.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                    {
                                        if (tableViews != null && tableViews.Count > 0)
                                        {
                                            foreach (TableView table in tableViews)
                                            {
                                                // For example, a table with HeaderRowIndex 2
                                                // spanning columns 1 to 4 flags target cells (2,1)
                                                // to (2,4).
                                                if (table.HeaderRowVisible && i == table.HeaderRowIndex && j >= table.FirstColumnIndex && j <= table.LastColumnIndex)
                                                {
                                                    isTableHeader = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                    {
                                        // The sheet's reference style is switched to the payload's
                                        // for the formula writes and restored in the finally, even
                                        // when a write throws.
                                        FarPoint.Win.Spread.Model.ReferenceStyle rs = ReferenceStyle;
                                        ReferenceStyle = cells.ReferenceStyle;
                                        try
                                        {
                                            if (pasteToRowHeader)
                                            {
                                                this.RowHeader.Cells[i, j].Formula = cell.Formula;
                                            }
                                            else if (pasteToColumnHeader)
                                            {
                                                this.ColumnHeader.Cells[i, j].Formula = cell.Formula;
                                            }
                                            else
                                            {
                                                // An aggregation data model gets the cell's
                                                // aggregation type when one is set. Otherwise it
                                                // gets the formula, and a non-empty formula marks
                                                // the value as supplied.
                                                if (this.dataModel is IAggregationSupport)
                                                {
                                                    if (cell.AggregationType != AggregationType.None)
                                                    {
                                                        ((IAggregationSupport)this.dataModel).SetCellAggregationType(i, j, cell.AggregationType);
                                                    }
                                                    else
                                                    {
                                                        if (!skipWorksheetData || !isWorksheetModel)
                                                        {
                                                            SetFormula(i, j, cell.Formula);
                                                        }
                                                        valueSet = !string.IsNullOrEmpty(cell.Formula);
                                                    }
                                                }
                                                else if (!skipWorksheetData || !isWorksheetModel)
                                                {
                                                    // A formula write marks valueSet when the formula is
                                                    // non-empty, so the later value phase does not
                                                    // overwrite the computed result.
                                                    SetFormula(i, j, cell.Formula);
                                                    valueSet = !string.IsNullOrEmpty(cell.Formula);
                                                    // The source sheet is looked up by the payload
                                                    // cell's SheetName. A missing sheet skips the name
                                                    // handling.
                                                    SheetView sourceSheet = GetFirstOwnerSpread().Sheets.Find(cell.SheetName);
                                                    if (sourceSheet != null)
                                                    {
                                                        ISheetDataModel sourceModel = sourceSheet.dataModel;
                                                        // When both sheets are worksheet-backed, the
                                                        // worksheet re-creates any custom names this cell's
                                                        // formula needs from the source sheet.
                                                        if (sourceModel is WorksheetDataModel && this.dataModel is WorksheetDataModel)
                                                        {
                                                            worksheet.CreateCustomNameWhenClipBoardPaste(i, j, (GrapeCity.Spreadsheet.Worksheet)sourceSheet.worksheet);
                                                        }
                                                        else if (this.dataModel is IExpressionSupport && this.dataModel is ICustomNameSupport && this.dataModel is IEnhancedCustomNameSupport
                                                            && sourceModel is IExpressionSupport && sourceModel is IEnhancedCustomNameSupport)
                                                        {
                                                            // For other expression models, a formula that is
                                                            // just a name is checked. If the name exists neither
                                                            // in this model's custom names nor in its
                                                            // model-scope names, the source's model-scope
                                                            // definition is rebound to this model and added.
                                                            FarPoint.CalcEngine.NameExpression nameExpression = (this.dataModel as IExpressionSupport).GetExpression(i, j) as FarPoint.CalcEngine.NameExpression;
                                                            if (nameExpression != null)
                                                            {
                                                                ICustomNameSupport customNameSupport = this.dataModel as ICustomNameSupport;
                                                                FarPoint.CalcEngine.Expression customName = customNameSupport.GetCustomName(nameExpression.Name);
                                                                if (customName == null && (this.dataModel as IEnhancedCustomNameSupport).GetModelScopeCustomName(nameExpression.Name) == null)
                                                                {
                                                                    FarPoint.CalcEngine.Expression sourceName = (sourceModel as IEnhancedCustomNameSupport).GetModelScopeCustomName(nameExpression.Name);
                                                                    if (sourceName != null)
                                                                    {
                                                                        Parser parser = new Parser();
                                                                        FarPoint.CalcEngine.Expression convertedName = parser.RebindExternalExpression(sourceName, this.dataModel, sourceModel);
                                                                        (this.dataModel as IEnhancedCustomNameSupport).AddModelScopeCustomName(nameExpression.Name, convertedName, string.Empty);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // Under undo, a cell that had no formula gets its
                                                // value back here, unless a formula or aggregation
                                                // already supplied it or the paste is from Excel.
                                                if (!pasteFromExcel && !valueSet && supportUndo && string.IsNullOrEmpty(cell.Formula))
                                                {
                                                    SetValue(i, j, cell.Value, false);
                                                }
                                            }
                                        }
                                        catch (ParseException)
                                        {
                                            // An unparsable formula is kept as the cell's text, so
                                            // the pasted content is not lost.
                                            SetText(i, j, cell.Formula);
                                        }
                                        finally
                                        {
                                            ReferenceStyle = rs;
                                        }
                                    }

                                    // Value writes and validity checks run in one try. Any
                                    // exception, including the ones thrown on purpose below, is
                                    // reported as InvalidCellData for this cell.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                    {
                                        try
                                        {
                                            if (pasteToRowHeader)
                                            {
                                                this.RowHeader.Cells[i, j].Value = cell.Value;
                                            }
                                            else if (pasteToColumnHeader)
                                            {
                                                this.ColumnHeader.Cells[i, j].Value = cell.Value;
                                            }
                                            else
                                            {
                                                // The composite style for the target cell is read
                                                // with alternating slot 0. It supplies the cell type
                                                // used to validate and format the value.
                                                StyleInfo compositeStyle = new StyleInfo();
                                                compositeStyle = StyleModel.GetCompositeInfo(i, j, 0, compositeStyle);
                                                if (option == ClipboardPasteOptions.All)
                                                {
                                                    if (!skipWorksheetData || !isWorksheetModel)
                                                    {
                                                        // In All mode, a string pasted into a text cell with
                                                        // upper or lower character casing is stored through
                                                        // the cell type's Format, so the casing rule
                                                        // applies.
                                                        if (compositeStyle.CellType is TextCellType && ((TextCellType)compositeStyle.CellType).CharacterCasing != CharacterCasing.Normal && cell.Value is string)
                                                        {
                                                            this.dataModel.SetValue(i, j, compositeStyle.CellType.Format(cell.Value));
                                                        }
                                                        else if (!pasteFromExcel && !valueSet && (!skipWorksheetData || !isWorksheetModel))
                                                        {
                                                            // Table-header cells store the formatted text, and
                                                            // other cells store the raw value. Both go through
                                                            // SetValueCore without the editor.
                                                            if (isTableHeader && cell.Value != null)
                                                            {
                                                                SetValueCore(i, j, cell.FormattedValue, false, false);
                                                            }
                                                            else
                                                            {
                                                                SetValueCore(i, j, cell.Value, false, false);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Outside All mode, an invalid string in a text cell
                                                    // is parsed, recased if needed and stored through
                                                    // the editor. The throw that follows then sends it
                                                    // to the error report below.
                                                    if (compositeStyle.CellType is TextCellType && !compositeStyle.CellType.IsValid(cell.Value) && cell.Value is string)
                                                    {
                                                        TextCellType textCellType = (TextCellType)compositeStyle.CellType;
                                                        object parsedValue = textCellType.Parse((string)cell.Value);
                                                        if (textCellType.CharacterCasing != CharacterCasing.Normal)
                                                        {
                                                            parsedValue = textCellType.Format(cell.Value);
                                                        }
                                                        if (!pasteFromExcel && !valueSet)
                                                        {
                                                            SetValueWithEditor(i, j, parsedValue, true, editor);
                                                        }
                                                        throw new Exception();
                                                    }
                                                    // Any other value the cell type rejects is not
                                                    // written at all and is reported as invalid.
                                                    if (cell.Value != null && compositeStyle.CellType != null && !compositeStyle.CellType.IsValid(cell.Value))
                                                    {
                                                        throw new Exception();
                                                    }
                                                    if (!valueSet)
                                                    {
                                                        bool formulaRestored = false;
                                                        // Under undo, a Values paste of a source formula on
                                                        // a worksheet model re-applies the formula instead
                                                        // of the literal. formulaRestored is set even when
                                                        // skipWorksheetData suppresses that write, so the
                                                        // literal is skipped in both cases.
                                                        if (supportUndo && option == ClipboardPasteOptions.Values && !string.IsNullOrEmpty(cell.Formula))
                                                        {
                                                            ISheetDataModel obj = this.dataModel;
                                                            WorksheetDataModel worksheetModel = obj as WorksheetDataModel;
                                                            if (worksheetModel != null)
                                                            {
                                                                formulaRestored = true;
                                                                if (!skipWorksheetData || !isWorksheetModel)
                                                                {
                                                                    FarPoint.Win.Spread.Model.ReferenceStyle oldStyle = ((IExpressionSupport)this.dataModel).ReferenceStyle;
                                                                    ((IExpressionSupport)worksheetModel).ReferenceStyle = cells.ReferenceStyle;
                                                                    try
                                                                    {
                                                                        SetFormula(i, j, cell.Formula);
                                                                    }
                                                                    finally
                                                                    {
                                                                        ((IExpressionSupport)this.dataModel).ReferenceStyle = oldStyle;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        if (!formulaRestored)
                                                        {
                                                            // Plain values go through the editor with
                                                            // SetValueWithEditor. Table-header cells use the
                                                            // formatted text, except on Excel pastes.
                                                            if (!pasteFromExcel && isTableHeader && cell.Value != null)
                                                            {
                                                                SetValueWithEditor(i, j, cell.FormattedValue, true, editor);
                                                            }
                                                            else
                                                            {
                                                                SetValueWithEditor(i, j, cell.Value, true, editor);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // The error goes to the first view whose owner control
                                            // contains the keyboard focus. With no focused view,
                                            // the invalid value is dropped silently.
                                            SpreadView focusedView = null;
                                            foreach (SpreadView view in spreadViews)
                                            {
                                                if (view.Owner.ContainsFocus)
                                                {
                                                    focusedView = view;
                                                    break;
                                                }
                                            }
                                            // RaiseErrorWithDefaults is tried first. Only when it
                                            // returns false is the plain RaiseEditError raised as
                                            // well.
                                            if (focusedView != null && !focusedView.Owner.RaiseErrorWithDefaults(focusedView, true, EditError.InvalidCellData, i, j, "Invalid value.", ex, false))
                                            {
                                                focusedView.Owner.RaiseEditError(focusedView, EditError.InvalidCellData, i, j);
                                            }
                                        }
                                    }

                                    // Cell formatting is skipped for payloads marked
                                    // containsFormulas and for Values, Formulas and link pastes.
                                    if (!cells.containsFormulas)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            temStyle = cell.Style;
                                            if (!keepLocked)
                                            {
                                                if (temStyle != null && temStyle.IsLockedSet() &&
                                                    temStyle.Locked)
                                                {
                                                    temStyle.ResetLocked();
                                                }
                                                // A locked target row or column forces the pasted
                                                // cell style to Locked=false, unless keepLocked is
                                                // set.
                                                if (this.Rows[i].Locked || this.Columns[j].Locked)
                                                {
                                                    if (temStyle == null)
                                                        temStyle = new StyleInfo();
                                                    temStyle.Locked = false;
                                                }
                                            }

                                            // Excel pastes skip the style, parse-format and
                                            // aggregation-format writes. Conditional formats below
                                            // are still handled.
                                            if (!pasteFromExcel)
                                            {
                                                if (pasteToRowHeader)
                                                {
                                                    RowHeaderStyleModel.SetDirectInfo(i, j, temStyle);
                                                    if (!keepLocked && Protect && temStyle != null && temStyle.Locked)
                                                        this.RowHeader.Cells[i, j].Locked = false;
                                                }
                                                else if (pasteToColumnHeader)
                                                {
                                                    ColumnHeaderStyleModel.SetDirectInfo(i, j, temStyle);
                                                    if (!keepLocked && Protect && temStyle != null && temStyle.Locked)
                                                        this.ColumnHeader.Cells[i, j].Locked = false;
                                                }
                                                else
                                                {
                                                    // The cell style is set by view indices, while the
                                                    // parse format below uses the model row and column.
                                                    SetStyleInfo(i, j, temStyle);
                                                    if (!keepLocked && Protect && temStyle != null && temStyle.Locked)
                                                        this.Cells[i, j].Locked = false;
                                                    if (StyleModel is IParseFormatSupport)
                                                    {
                                                        IParseFormatSupport t = (IParseFormatSupport)StyleModel;
                                                        t.SetParseFormat(modelRow, modelCol, cell.FormatString, cell.FormatInfo);
                                                    }
                                                    // Aggregation models also receive the cell's
                                                    // aggregation format string along with the style.
                                                    if (this.dataModel is IAggregationSupport)
                                                    {
                                                        ((IAggregationSupport)this.dataModel).SetCellAggregationFormat(i, j, cell.AggregationFormatString);
                                                    }
                                                }
                                            }

                                            // Cell conditional formats are copied as a whole array
                                            // into a DefaultSheetStyleModel. Otherwise the cell's
                                            // existing conditional formats are cleared.
                                            if ((this.styleModel is DefaultSheetStyleModel)
                                                && cell.ConditionalFormats != null
                                                && cell.ConditionalFormats.Length > 0)
                                            {
                                                ((DefaultSheetStyleModel)this.styleModel).SetConditionalFormat(i, j, cell.ConditionalFormats);
                                            }
                                            else
                                            {
                                                ClearConditionalFormats(i, j);
                                            }
                                        }
                                    }

                                    // Tags, notes, error text, note styles, sparklines and span
                                    // removal are handled in All mode only.
                                    if (option == ClipboardPasteOptions.All)
                                    {
                                        if (pasteToRowHeader)
                                        {
                                            this.RowHeader.Cells[i, j].Tag = cell.Tag;
                                        }
                                        if (pasteToColumnHeader)
                                        {
                                            this.ColumnHeader.Cells[i, j].Tag = cell.Tag;
                                        }
                                        else
                                        {
                                            SetTag(i, j, cell.Tag);
                                        }

                                        if (pasteToRowHeader)
                                        {
                                            this.RowHeader.Cells[i, j].Note = cell.Note;
                                        }
                                        else if (pasteToColumnHeader)
                                        {
                                            this.ColumnHeader.Cells[i, j].Note = cell.Note;
                                        }
                                        else
                                        {
                                            // Notes and tags use view indices, and error text uses
                                            // model indices.
                                            SetNote(i, j, cell.Note);
                                            IErrorTextSupport errorTextSupport = this.dataModel as IErrorTextSupport;
                                            if (errorTextSupport != null)
                                            {
                                                errorTextSupport.SetCellErrorText(modelRow, modelCol, cell.ErrorText);
                                            }
                                            // A cell with a sticky-note style gets it applied. Its
                                            // direct style is then written again, unless the paste
                                            // is from Excel.
                                            if (cell.NoteStyleInfo != null && !cells.containsFormulas)
                                            {
                                                SetStickyNoteStyleInfo(i, j, cell.NoteStyleInfo);
                                                if (cell.Style != null && !pasteFromExcel)
                                                {
                                                    StyleModel.SetDirectInfo(i, j, cell.Style);
                                                }
                                            }
                                            // Sparklines are applied under the payload's reference
                                            // style so their data ranges resolve as they were
                                            // copied. Excel pastes and containsFormulas payloads
                                            // skip them.
                                            if (!pasteFromExcel && !cells.containsFormulas)
                                            {
                                                FarPoint.Win.Spread.Model.ReferenceStyle rs = ReferenceStyle;
                                                ReferenceStyle = cells.ReferenceStyle;
                                                ApplySparklineInfo(i, j, cell, sparklineInfos);
                                                ReferenceStyle = rs;
                                            }
                                        }

                                        // With an IRangeSupport span model, the span is removed
                                        // only when it is anchored at this cell. For example, a
                                        // 2x2 span at (3,3) is kept while pasting (3,4). Other
                                        // span models always remove the span here.
                                        CellRange span = isSpanModel ? GetSpanCell(i, j) : null;
                                        if (!isSpanModel || (span != null && span.Row == i && span.Column == j))
                                        {
                                            RemoveSpanCell(i, j);
                                        }
                                    }

                                    // Spans are added in All and Formatting modes when the payload
                                    // cell spans more than one cell. In Formatting mode nothing
                                    // removed the old span first.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        if (cell.RowSpan != 1 || cell.ColumnSpan != 1)
                                        {
                                            if (pasteToRowHeader)
                                            {
                                                this.rowHeaderSpanModel.Add(i, j, cell.RowSpan, cell.ColumnSpan);
                                            }
                                            else if (pasteToColumnHeader)
                                            {
                                                this.columnHeaderSpanModel.Add(i, j, cell.RowSpan, cell.ColumnSpan);
                                            }
                                            else
                                            {
                                                AddSpanCell(i, j, cell.RowSpan, cell.ColumnSpan);
                                            }
                                        }
                                    }

                                    // A link paste writes a reference formula built in A1 style.
                                    if (option == ClipboardPasteOptions.AsLink)
                                    {
                                        FarPoint.Win.Spread.Model.ReferenceStyle rs = ReferenceStyle;
                                        ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                        // Under undo, a link that points at this same cell means
                                        // the original content is being restored, so its formula,
                                        // or its value when the formula is empty, is written back
                                        // instead.
                                        if (supportUndo && cell.LinkRow == i && cell.LinkColumn == j)
                                        {
                                            ReferenceStyle = cells.ReferenceStyle;
                                            SetFormula(i, j, cell.Formula);
                                            if (string.IsNullOrEmpty(cell.Formula))
                                            {
                                                SetValue(i, j, cell.Value, false);
                                            }
                                            ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                                        }
                                        else
                                        {
                                            SetFormula(i, j, cell.GetLinkString());
                                        }
                                        ReferenceStyle = rs;
                                    }
                                }
                                else if (i < this.dataModel.RowCount && j < this.dataModel.ColumnCount)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                    {
                                        if (pasteToRowHeader)
                                        {
                                            this.rowHeader.Cells[i, j].Formula = null;
                                        }
                                        else if (pasteToColumnHeader)
                                        {
                                            this.columnHeader.Cells[i, j].Formula = null;
                                        }
                                        else if (!skipWorksheetData || !(this.dataModel is WorksheetDataModel))
                                        {
                                            // The formula is cleared, and under undo the value
                                            // too, except for worksheet models in Formulas mode.
                                            SetFormula(i, j, null);
                                            if (supportUndo)
                                            {
                                                if (option == ClipboardPasteOptions.All || !(this.dataModel is WorksheetDataModel))
                                                {
                                                    SetValue(i, j, (object)null, false);
                                                }
                                            }
                                        }
                                    }
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        // The style is cleared unless the payload is marked
                                        // containsFormulas or the paste is from Excel.
                                        if (!cells.containsFormulas && !pasteFromExcel)
                                        {
                                            if (pasteToRowHeader)
                                            {
                                                RowHeaderStyleModel.SetDirectInfo(i, j, null);
                                            }
                                            else if (pasteToColumnHeader)
                                            {
                                                ColumnHeaderStyleModel.SetDirectInfo(i, j, null);
                                            }
                                            else
                                            {
                                                SetStyleInfo(i, j, null);
                                            }
                                        }
                                    }
                                    // Conditional formats on a cell whose source was empty are
                                    // cleared whatever the option.
                                    ClearConditionalFormats(i, j);
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                    {
                                        if (pasteToRowHeader)
                                        {
                                            this.rowHeader.Cells[i, j].Value = null;
                                        }
                                        else if (pasteToColumnHeader)
                                        {
                                            this.columnHeader.Cells[i, j].Value = null;
                                        }
                                        else if (!pasteFromExcel && !valueSet)
                                        {
                                            // The value is cleared through the editor, except on
                                            // Excel pastes, when a value was already supplied, or
                                            // with skipWorksheetData on a worksheet model.
                                            if (!skipWorksheetData || !(this.dataModel is WorksheetDataModel))
                                            {
                                                SetValueWithEditor(i, j, null, true, editor);
                                            }
                                        }
                                    }
                                    if (option == ClipboardPasteOptions.All)
                                    {
                                        SetCellErrorText(i, j, null);
                                        // The sparkline at the cell's model position is removed,
                                        // unless the paste is from Excel or the payload is marked
                                        // containsFormulas.
                                        if (!pasteFromExcel && !cells.containsFormulas && SparklineContainer != null)
                                        {
                                            SparklineContainer.RemoveSparkline(GetModelRowFromViewRow(i), GetModelColumnFromViewColumn(j));
                                        }
                                        if (pasteToRowHeader)
                                        {
                                            this.rowHeader.Cells[i, j].Tag = null;
                                            this.rowHeader.Cells[i, j].Note = null;
                                            if (!isRowHeaderSpan)
                                                RowHeaderSpanModel.Remove(i, j);
                                        }
                                        else if (pasteToColumnHeader)
                                        {
                                            this.columnHeader.Cells[i, j].Tag = null;
                                            this.columnHeader.Cells[i, j].Note = null;
                                            if (!isColumnHeaderSpan)
                                                ColumnHeaderSpanModel.Remove(i, j);
                                        }
                                        else
                                        {
                                            SetTag(i, j, null);
                                            SetNote(i, j, null);
                                            // For span models that are not IRangeSupport, the span
                                            // at the emptied cell is removed.
                                            if (!isSpanModel)
                                                RemoveSpanCell(i, j);
                                        }
                                    }
                                    if (option == ClipboardPasteOptions.AsLink)
                                    {
                                        // A link paste from an empty source cell clears the
                                        // formula, and under undo the value too.
                                        SetFormula(i, j, null);
                                        if (!valueSet && supportUndo)
                                        {
                                            SetValue(i, j, (object)null, false);
                                        }
                                    }
                                }
                            }
                        }
                        // Each target row is finished with EndPasteEdits after its columns,
                        // including rows whose column loop stopped early or skipped locked cells.
                        EndPasteEdits(option, modelRow, i);
                    }

                    // The payload's array formulas are re-created for All and Formulas pastes, and
                    // for Values pastes under undo, when the sheet has neither
                    // HasHorizontalGridLines nor column mapping set.
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas ||
                        (supportUndo && option == ClipboardPasteOptions.Values))
                    {
                        if (!this.HasHorizontalGridLines && !this.HasColumnMapping)
                        {
                            GrapeCity.CalcEngine.FormulaEngine fe = ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.Workbook).FormulaEngine;
                            // The formula engine gets a context with no reference source at origin
                            // 0,0, in A1 mode when the payload uses A1. ExitContext in the finally
                            // closes it even if a formula fails.
                            fe.EnterContext((GrapeCity.CalcEngine.IReferenceSource)null, 0, 0, cells.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1);
                            try
                            {
                                // The shift from the payload anchor to the target, with -1 counted
                                // as 0. For example, anchor (1,1) pasted at (6,3) gives 5 rows and
                                // 2 columns.
                                int vChange = row - (cells.AnchorRow == -1 ? 0 : cells.AnchorRow);
                                int hChange = column - (cells.AnchorColumn == -1 ? 0 : cells.AnchorColumn);
                                CellRange targetArea = new CellRange(row, column, rowCount, columnCount);
                                if (!pasteToRowHeader && !pasteToColumnHeader && cells.rangeFormulas != null)
                                {
                                    if (!skipWorksheetData || !isWorksheetModel)
                                    {
                                        // Array ranges are clipped to the payload's recorded
                                        // source range when it has one, otherwise to the target
                                        // area.
                                        CellRange scope = cells.sourceRange ?? targetArea;
                                        foreach (KeyValuePair<GrapeCity.CalcEngine.RangeReference, string> kvp in cells.rangeFormulas)
                                        {
                                            CellRange tmpScope = new CellRange(kvp.Key);
                                            tmpScope.Offset(vChange, hChange);
                                            tmpScope = tmpScope.IntersectWith(scope);
                                            if (tmpScope != null)
                                            {
                                                // The end indexes are inclusive. A scope at row 5
                                                // with RowCount 2 fills rows 5 to 6.
                                                SetArrayFormulaCore(tmpScope.Row, tmpScope.Column, tmpScope.RowCount + tmpScope.Row - 1, tmpScope.Column + tmpScope.ColumnCount - 1, kvp.Value, true);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                fe.ExitContext();
                            }
                        }
                    }
                }
            }
            finally
            {
                // The invariant culture and R1C1 bounds are undone only if the cell-area block set
                // them.
                if (formulaContextSet)
                {
                    ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.Workbook).FormulaEngine.UnstrictR1C1Boundary();
                    GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
                }
                // Range events resume before post-processing, so the conditional-formatting and
                // validation changes below are raised normally.
                ResumeRangeEvents();
                // Conditional formats and the change event are updated only for pastes into the
                // cell area that are not from Excel, are not raised while loading, and do not
                // target grouped data models.
                if (!pasteFromExcel && !this.IsLoading && !(this.dataModel is IGroupSupport) && !pasteToColumnHeader && !pasteToRowHeader)
                {
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                    {
                        // Payloads that use the undo behavior skip the conditional-formatting
                        // rebuild here.
                        bool isClipBoardPasteUsingUndoManager = ((cells.ClipboardBehavior & ClipboardBehavior.Undo) == ClipboardBehavior.Undo);
                        if (!isClipBoardPasteUsingUndoManager)
                        {
                            // oldCellRange is the source block, and an anchor of -1 means the
                            // whole axis with count -1. newCellRange keeps -1 for a whole-axis
                            // target the same way.
                            CellRange oldCellRange = new CellRange(cells.AnchorRow, cells.AnchorColumn, cells.AnchorRow == -1 ? -1 : cells.RowCount, cells.AnchorColumn == -1 ? -1 : cells.ColumnCount);
                            CellRange newCellRange = new CellRange(startRow, startColumn, startRow == -1 ? -1 : rowCount, startColumn == -1 ? -1 : columnCount);
                            // The target is clipped to the sheet. For example, start row 8 with
                            // rowCount 5 on a 10-row sheet becomes 2 rows.
                            if (newCellRange.Row != -1 && (newCellRange.Row + newCellRange.RowCount) > this.RowCount)
                                newCellRange.RowCount = this.RowCount - newCellRange.Row;
                            if (newCellRange.Column != -1 && (newCellRange.Column + newCellRange.ColumnCount) > this.ColumnCount)
                                newCellRange.ColumnCount = this.ColumnCount - newCellRange.Column;

                            // These are the formats on the sheet that touch the target. They start
                            // as removal candidates.
                            ConditionalFormatting[] cfsToBeRemoved = conditionalFormattingModel.Find(newCellRange.Row, newCellRange.Column,
                                newCellRange.RowCount, newCellRange.ColumnCount);
                            ConditionalFormatting[] cfsInTheClip = cells.ConditionalFormattings;
                            bool isCfsExists = false;
                            Hashtable cfsHTToBeRemoved = new Hashtable();
                            Hashtable cfsHTToBeRetained = new Hashtable();
                            // Candidates are keyed by runtimeId. A format that also appears in the
                            // payload and touches the source block moves to the retained set,
                            // because the pasted copy will extend it instead of duplicating it.
                            if (cfsToBeRemoved != null && cfsToBeRemoved.Length > 0)
                            {
                                foreach (ConditionalFormatting cf in cfsToBeRemoved)
                                {
                                    cfsHTToBeRemoved.Add(cf.runtimeId, cf);
                                }
                                if (cfsInTheClip != null && cfsInTheClip.Length > 0)
                                {
                                    foreach (ConditionalFormatting cf in cfsInTheClip)
                                    {
                                        if (cfsHTToBeRemoved.Contains(cf.runtimeId))
                                        {
                                            ConditionalFormatting cfToBeRetained = (ConditionalFormatting)cfsHTToBeRemoved[cf.runtimeId];
                                            if (cfToBeRetained.IntersectsArea(oldCellRange.Row, oldCellRange.Column, oldCellRange.RowCount, oldCellRange.ColumnCount))
                                            {
                                                cfsHTToBeRetained.Add(cf.runtimeId, cfToBeRetained);
                                                cfsHTToBeRemoved.Remove(cf.runtimeId);
                                            }
                                        }
                                    }
                                    // isCfsExists is true when at least one candidate was
                                    // retained. For example, 3 found with 1 retained leaves 2 to
                                    // remove, and 2 < 3 gives true.
                                    isCfsExists = cfsHTToBeRemoved.Count < cfsToBeRemoved.Length;
                                }
                            }

                            FarPoint.Win.Spread.Model.ReferenceStyle rs = this.ReferenceStyle;
                            this.ReferenceStyle = cells.ReferenceStyle;
                            try
                            {
                                ConditionalFormattingModel cfm = conditionalFormattingModel as ConditionalFormattingModel;
                                // Each removed format is replaced by a clone whose ranges exclude
                                // the target block. A format that lay entirely in the target is
                                // not re-added.
                                foreach (ConditionalFormatting cf in cfsHTToBeRemoved.Values)
                                {
                                    ConditionalFormatting newCf = cf.CloneInternal(false);
                                    ((ICollection<ConditionalFormatting>)conditionalFormattingModel).Remove(cf);
                                    List<CellRange> ranges = global::CellRangeConverter2.ExcludeBlockFromRanges(cf.RangesInternal,
                                        newCellRange.Row, newCellRange.Column, newCellRange.RowCount, newCellRange.ColumnCount, this.RowCount, this.ColumnCount);
                                    if (ranges != null && ranges.Count > 0)
                                    {
                                        newCf.SetRanges(ranges, true);
                                        // IgnoreRuntimeID is raised only while the clone is added,
                                        // then lowered again.
                                        newCf.IgnoreRuntimeID = true;
                                        (conditionalFormattingModel as SheetConditionalFormattingModel).AddFormatting(false, newCf, true);
                                        newCf.IgnoreRuntimeID = false;
                                    }
                                }
                                if (cfsInTheClip != null && cfsInTheClip.Length > 0)
                                {
                                    try
                                    {
                                        // The shift between the source anchor and the target
                                        // start, with -1 on either side counted as 0.
                                        int vChange = (startRow == -1 ? 0 : startRow) - (cells.AnchorRow == -1 ? 0 : cells.AnchorRow);
                                        int hChange = (startColumn == -1 ? 0 : startColumn) - (cells.AnchorColumn == -1 ? 0 : cells.AnchorColumn);

                                        bool hasOverlap = false;
                                        // Source and target overlap is tested only when some
                                        // formats were retained. It is passed to ApplyRangeChange.
                                        if (isCfsExists)
                                        {
                                            hasOverlap = oldCellRange.Intersects(newCellRange);
                                        }

                                        for (int i = 0; i < cfsInTheClip.Length; i++)
                                        {
                                            ConditionalFormatting cf = cfsInTheClip[i];
                                            ConditionalFormatting newCf = null;
                                            // A retained format that already covers both the
                                            // source and the target block needs no change.
                                            // Otherwise ApplyRangeChange extends it from the
                                            // source block to the target.
                                            if (cfsHTToBeRetained.Contains(cf.runtimeId))
                                            {
                                                cf = (ConditionalFormatting)cfsHTToBeRetained[cf.runtimeId];
                                                if (cf.ContainsArea(oldCellRange.Row, oldCellRange.Column, oldCellRange.RowCount, oldCellRange.ColumnCount) &&
                                                    cf.ContainsArea(newCellRange.Row, newCellRange.Column, newCellRange.RowCount, newCellRange.ColumnCount))
                                                {
                                                    continue;
                                                }
                                                ConditionalFormattingModel.ApplyRangeChange(conditionalFormattingModel, vChange, hChange, hasOverlap, cf, oldCellRange, newCellRange, out newCf, false, true, true);
                                            }
                                            else
                                            {
                                                // Other payload formats are cloned and restricted to
                                                // the source block, shifted by the anchor-to-target
                                                // offset and clipped to the target.
                                                newCf = cf.CloneInternal(false);
                                                // In A1 style, each source reference is intersected
                                                // with the source block by taking the larger start
                                                // and smaller end. For example, rows 1-10 of column
                                                // 1 against block rows 3-5, columns 0-2 give rows
                                                // 3-5 of column 1.
                                                if (ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1)
                                                {
                                                    GrapeCity.Spreadsheet.Reference[] origRefs = cf.RangeReferences;
                                                    List<CellRange> tmpRanges = new List<CellRange>();
                                                    for (int j = 0; j < origRefs.Length; j++)
                                                    {
                                                        CellRange tmpCr = new CellRange(origRefs[j]);
                                                        if (tmpCr.Intersects(oldCellRange))
                                                        {
                                                            int orRangesMaxRow = Math.Max(tmpCr.Row, oldCellRange.Row);
                                                            int orRangesMaxColumn = Math.Max(tmpCr.Column, oldCellRange.Column);
                                                            int orRangesMinRow = Math.Min(tmpCr.Row + tmpCr.RowCount - 1, oldCellRange.Row + oldCellRange.RowCount - 1);
                                                            int orRangesMinColumn = Math.Min(tmpCr.Column + tmpCr.ColumnCount - 1, oldCellRange.Column + oldCellRange.ColumnCount - 1);
                                                            CellRange range = new CellRange(orRangesMaxRow, orRangesMaxColumn, orRangesMinRow - orRangesMaxRow + 1, orRangesMinColumn - orRangesMaxColumn + 1);
                                                            tmpRanges.Add(range);
                                                        }
                                                    }
                                                    if (tmpRanges.Count != 0)
                                                    {
                                                        GrapeCity.Spreadsheet.Reference[] array = global::CellRangeConverter2.ToReferenceArray(tmpRanges);
                                                        int tmpRow, tmpColumn;
                                                        // The top-left of the clipped ranges, with the
                                                        // original format as parent, becomes the clone's
                                                        // anchor, so relative rule formulas keep their
                                                        // reference point.
                                                        GrapeCity.Spreadsheet.ArrayHelper.FindTopLeft(array, out tmpRow, out tmpColumn);
                                                        newCf.parentFormatting = cf;
                                                        newCf.topRow = tmpRow;
                                                        newCf.leftColumn = tmpColumn;
                                                    }
                                                    newCf.IntersectWithArea(oldCellRange.Row, oldCellRange.Column, oldCellRange.RowCount, oldCellRange.ColumnCount);
                                                }
                                                if (vChange != 0 || hChange != 0)
                                                {
                                                    newCf.OffsetRanges(vChange, hChange);
                                                }
                                                newCf.IntersectWithArea(newCellRange.Row, newCellRange.Column, newCellRange.RowCount, newCellRange.ColumnCount);
                                            }
                                            if (newCf != null)
                                            {
                                                if (!newCf.IsEmpty)
                                                {
                                                    // When the format was copied from another worksheet,
                                                    // every rule value formula is parsed on the source
                                                    // sheet. The custom names it uses are then
                                                    // re-created in this worksheet.
                                                    SheetView copySheet = GetFirstOwnerSpread().Sheets.Find(cells.SheetName);
                                                    if (copySheet != null && worksheet != copySheet.worksheet)
                                                    {
                                                        List<GrapeCity.CalcEngine.Expression> expressions = new List<GrapeCity.CalcEngine.Expression>();
                                                        GrapeCity.Spreadsheet.CfRule[] cfRules = newCf.SpreadCommonRules;
                                                        int ruleCount = newCf.GetRuleLength();
                                                        for (int j = 0; j < ruleCount; j++)
                                                        {
                                                            GrapeCity.Spreadsheet.CfRule cfRule = cfRules[j];
                                                            // Each rule carries a number of condition values,
                                                            // and each value's formula text is parsed
                                                            // separately.
                                                            int valueCount = GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.GetValuesCount(cfRule);
                                                            for (int v = 0; v < valueCount; v++)
                                                            {
                                                                GrapeCity.Spreadsheet.CfValue cfValue = cfRule.GetValue(v);
                                                                string formula = GrapeCity.Spreadsheet.Win.ConditionalFormatting.CfUtils.GetFormula(cfValue, (GrapeCity.CalcEngine.FormulaEngine)null, false);
                                                                GrapeCity.CalcEngine.Expression expression = ((GrapeCity.Spreadsheet.Worksheet)copySheet.worksheet).ParseFormula(formula, 0, 0, false, false);
                                                                if (expression != null)
                                                                    expressions.Add(expression);
                                                            }
                                                        }

                                                        foreach (GrapeCity.CalcEngine.Expression ep in expressions)
                                                        {
                                                            worksheet.CreateCustomNameWhenClipBoardPaste(ep, (GrapeCity.Spreadsheet.Worksheet)copySheet.worksheet);
                                                        }
                                                    }
                                                }
                                                (conditionalFormattingModel as SheetConditionalFormattingModel).AddFormatting(false, newCf, true);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        // Priorities are renumbered after the additions, even when
                                        // one of them throws.
                                        cfm.NormalizePriorities();
                                    }
                                }
                            }
                            finally
                            {
                                ReferenceStyle = rs;
                            }
                        }
                    }
                    // A CellsUpdated event covering the normalized target is raised unless the
                    // paste only carried formatting or shapes.
                    if (option != ClipboardPasteOptions.Formatting && option != ClipboardPasteOptions.Shape)
                    {
                        OnModelDataChanged(new SheetDataModelEventArgs(row, column, rowCount, columnCount, SheetDataModelEventType.CellsUpdated));
                    }
                }

                // Data validations are rebuilt only for All pastes into the cell area that are not
                // from Excel or grouped models and whose payload has no undo behavior.
                if (!pasteFromExcel && !(this.dataModel is IGroupSupport) && !pasteToColumnHeader && !pasteToRowHeader && option == ClipboardPasteOptions.All)
                {
                    bool isClipBoardPasteUsingUndoManager = ((cells.ClipboardBehavior & ClipboardBehavior.Undo) == ClipboardBehavior.Undo);
                    if (!isClipBoardPasteUsingUndoManager)
                    {
                        // Here a -1 anchor or start counts as index 0, with the real counts, so
                        // validation ranges are translated by a concrete offset.
                        CellRange oldCellRange = new CellRange(cells.AnchorRow == -1 ? 0 : cells.AnchorRow, cells.AnchorColumn == -1 ? 0 : cells.AnchorColumn, cells.RowCount, cells.ColumnCount);
                        CellRange newCellRange = new CellRange(startRow == -1 ? 0 : startRow, startColumn == -1 ? 0 : startColumn, rowCount, columnCount);
                        if (newCellRange.Row != -1 && (newCellRange.Row + newCellRange.RowCount) > this.RowCount)
                            newCellRange.RowCount = this.RowCount - newCellRange.Row;
                        if (newCellRange.Column != -1 && (newCellRange.Column + newCellRange.ColumnCount) > this.ColumnCount)
                            newCellRange.ColumnCount = this.ColumnCount - newCellRange.Column;

                        // Existing validations over the target block are removed first, using the
                        // unclipped rowCount and columnCount for the end indices.
                        global::DataValidationSnapshot[] validationInfos = cells.DataValidationInfos;
                        ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).DataValidations).Clear(new[] { new GrapeCity.Spreadsheet.Reference(newCellRange.Row, newCellRange.Column, newCellRange.Row + rowCount - 1, newCellRange.Column + columnCount - 1) });

                        FarPoint.Win.Spread.Model.ReferenceStyle rs = this.ReferenceStyle;
                        this.ReferenceStyle = cells.ReferenceStyle;
                        try
                        {
                            if (validationInfos != null && validationInfos.Length > 0)
                            {
                                DataValidationManager dataValidatorManager = (DataValidationManager)this.Validations;
                                for (int i = 0; i < validationInfos.Length; i++)
                                {
                                    global::DataValidationSnapshot validationInfo = validationInfos[i];
                                    GrapeCity.Spreadsheet.Reference[] ranges = validationInfo.RangeRefs;
                                    List<CellRange> tmpRanges = new List<CellRange>();
                                    for (int j = 0; j < ranges.Length; j++)
                                    {
                                        // Each validation range is intersected with the source
                                        // block, then moved by the target-minus-source offset. For
                                        // example, rows 3-4 of column 2 copied from (2,2) to
                                        // (10,5) land at rows 11-12 of column 5.
                                        CellRange tmpCr = new CellRange(ranges[j]);
                                        if (tmpCr.Intersects(oldCellRange))
                                        {
                                            int orRangesMaxRow = Math.Max(tmpCr.Row, oldCellRange.Row);
                                            int orRangesMaxColumn = Math.Max(tmpCr.Column, oldCellRange.Column);
                                            int orRangesMinRow = Math.Min(tmpCr.Row + tmpCr.RowCount - 1, oldCellRange.Row + oldCellRange.RowCount - 1);
                                            int orRangesMinColumn = Math.Min(tmpCr.Column + tmpCr.ColumnCount - 1, oldCellRange.Column + oldCellRange.ColumnCount - 1);
                                            CellRange range = new CellRange(orRangesMaxRow, orRangesMaxColumn, orRangesMinRow - orRangesMaxRow + 1, orRangesMinColumn - orRangesMaxColumn + 1);
                                            orRangesMaxRow = newCellRange.Row + range.Row - oldCellRange.Row;
                                            orRangesMaxColumn = newCellRange.Column + range.Column - oldCellRange.Column;
                                            orRangesMinRow = newCellRange.Row + range.Row + range.RowCount - 1 - oldCellRange.Row;
                                            orRangesMinColumn = newCellRange.Column + range.Column + range.ColumnCount - 1 - oldCellRange.Column;
                                            tmpRanges.Add(new CellRange(orRangesMaxRow, orRangesMaxColumn, orRangesMinRow - orRangesMaxRow + 1, orRangesMinColumn - orRangesMaxColumn + 1));
                                        }
                                    }

                                    if (tmpRanges.Count != 0)
                                    {
                                        // Built-in validations (ValidationType other than -1) are
                                        // re-created with their type, operator, formulas, messages
                                        // and display flags.
                                        if (validationInfo.ValidationType != -1)
                                        {
                                            GrapeCity.Spreadsheet.Reference[] array = global::CellRangeConverter2.ToReferenceArray(tmpRanges);
                                            GrapeCity.Spreadsheet.BuiltInDataValidation dataValidationNew = (GrapeCity.Spreadsheet.BuiltInDataValidation)((GrapeCity.Spreadsheet.DataValidations)dataValidatorManager).Add(array, (GrapeCity.Spreadsheet.DataValidationType)(byte)validationInfo.ValidationType, validationInfo.AlertStyle, validationInfo.Operator, validationInfo.Formula1, validationInfo.Formula2);
                                            if (dataValidationNew != null)
                                            {
                                                dataValidationNew.ErrorMessage = validationInfo.ErrorMessage;
                                                dataValidationNew.ErrorTitle = validationInfo.ErrorTitle;
                                                dataValidationNew.IgnoreBlank = validationInfo.IgnoreBlank;
                                                dataValidationNew.InCellDropdown = validationInfo.InCellDropdown;
                                                dataValidationNew.InputMessage = validationInfo.InputMessage;
                                                dataValidationNew.InputTitle = validationInfo.InputTitle;
                                                dataValidationNew.ShowError = validationInfo.ShowError;
                                                dataValidationNew.ShowInput = validationInfo.ShowInput;
                                                dataValidationNew.IMEMode = validationInfo.ImeModeSetting;
                                            }
                                        }
                                        else
                                        {
                                            // Validations of type -1 are custom validators. Their
                                            // array is copied and attached to the translated
                                            // ranges.
                                            int len = validationInfos[i].Validators.Length;
                                            BaseDataValidator[] bases = new BaseDataValidator[len];
                                            validationInfos[i].Validators.CopyTo(bases, 0);
                                            dataValidatorManager.AddValidators(tmpRanges.ToArray(), true, bases);
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            ReferenceStyle = rs;
                        }
                    }
                }
            }

            // A full-sheet paste that includes both headers copies the payload's default style to
            // the sheet, except when styles are flattened or the payload is marked
            // containsFormulas. It runs only when the inner block completed without throwing.
            if (pasteCellArea && pasteColumnHeaderData && pasteRowHeaderData && !cells.containsFormulas && !flatten)
            {
                this.styleModel.SetDirectInfo(-1, -1, cells.DefaultStyle);
            }
            }
            finally
            {
            // Batching opened at the start ends here, even when an exception escapes above.
            wkSet.TerminateBatching();
            }

            // After batching ends, the formula text box is re-synced with the active cell's model
            // position so it shows the pasted content.
            if (spread != null && spread.FormulaEditor != null)
            {
                spread.ActiveView.SyncFormulaTextBox(GetModelRowFromViewRow(ActiveRowIndex), GetModelColumnFromViewColumn(ActiveColumnIndex), true);
            }
        }
    }
}
